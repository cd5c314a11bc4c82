/*
 * Applies a Savitzky-Golay derivative to a matrix as a host transform plug-in, through
 * frmDerivativeSGolay or directly from a parameter dictionary. ApplyTransform reads "showdialog"
 * to pick the route and wraps the matrix it gets in a result with one root node. The parameter
 * route validates with frmDerivativeSGolay.CheckParameters, the same rules the dialog applies. It
 * then derives the selected block through DerivativeSGolayWrapper and copies it back into a table
 * shaped like the input. Initialize has to be called before the dialog route, which relies on the
 * stored application.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Savitzky-Golay derivative plug-in. It runs either through frmDerivativeSGolay with preview
    /// or from parameters (DERIVORDER, LEFT, RIGHT, POLORDER, ROWRANGE, COLRANGE).
    /// </summary>
    public class DerivativeSGolay : ITransform, IPlugin
    {
        /// <summary>
        /// Stored by Initialize; used to build the dialog and to set status text.
        /// </summary>
        private IApplication app;

        /// <summary>
        /// Gives null for a null matrix or a cancelled dialog; invalid parameters give a result
        /// holding a warning matrix instead.
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix outputMatrix = null;

            if (matrix != null)
            {
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    // The dialog chooses its data through its own selector; on this route the
                    // matrix passed in only has to be non-null.
                    using (frmDerivativeSGolay dlg = new frmDerivativeSGolay(app, GetType().FullName, GetVersion()))
                    {
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            app.SetStatusBarText("Applying S.Golay Derivative on data, please wait...", 0);
                            app.Refresh();

                            // With preview checked the dialog already holds the result.
                            if (!dlg.WasPreviewChecked)
                            {
                                // Without preview nothing has been derived yet, so the dialog
                                // computes OutputMatrix now from its current settings.
                                dlg.PerformDerivativeSGolay();
                            }
                            outputMatrix = dlg.OutputMatrix;
                        }
                    }
                }
                else
                {
                    outputMatrix = ApplyAutoPretreatment(matrix, parameter);
                }
            }

            if (outputMatrix != null)
            {
                result = new Result(outputMatrix.GetName());
                result.AddRootNode(new Node(outputMatrix));
            }
            return result;
        }

        private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<string, string> parameters)
        {
            int order = 0, left = 0, right = 0, polynomialOrder = 0;
            // All four values must be present integers and pass CheckParameters; the derivative
            // order's upper bound here comes only from CheckParameters, which allows at most the
            // polynomial order.
            if (!(DictionaryContains("DERIVORDER", parameters) && DictionaryContains("LEFT", parameters)
                && DictionaryContains("RIGHT", parameters) && DictionaryContains("POLORDER", parameters)
                && int.TryParse(parameters["DERIVORDER"], out order) && int.TryParse(parameters["LEFT"], out left)
                && int.TryParse(parameters["RIGHT"], out right) && int.TryParse(parameters["POLORDER"], out polynomialOrder)
                && frmDerivativeSGolay.CheckParameters(order, left, right, polynomialOrder) == null))
            {
                return Matrix.CreateWarningMatrix("Derivative order, points or polynomial order not specified or invalid.");
            }
            List<int> rowRange = DictionaryContains("ROWRANGE", parameters) ? RangeParserControl.GetList(parameters["ROWRANGE"]) : null;
            List<int> colRange = DictionaryContains("COLRANGE", parameters) ? RangeParserControl.GetList(parameters["COLRANGE"]) : null;
            // The column range must cover the whole window: LEFT 3 and RIGHT 3 need at least 7
            // columns.
            if (rowRange == null || colRange == null || rowRange.Count == 0 || colRange.Count < left + right + 1)
            {
                return Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
            }

            // Only the selected rows and columns go to the wrapper.
            IMatrix data = new MatrixRange("range", new List<int>[] { rowRange, colRange }, matrix).GetAsMatrix(false);
            IMatrix result = new DerivativeSGolayWrapper().DerivativeSGolay(data, order, left, right, polynomialOrder);
            // The derived block replaces its place in the input, so the output has the input's
            // size.
            IMatrix outputMatrix = matrix.CopySubsetMatrix(result, rowRange, colRange);
            outputMatrix.SetName(matrix.GetName() + "_SGolay");
            // Only the source and the derivative order are stored on this route; window and
            // polynomial order are not.
            outputMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
            outputMatrix.SetMetadata("DERIVORDER", order.ToString());
            Matrix.CopyColumnHeaders(matrix, outputMatrix);
            Matrix.CopyRowHeaders(matrix, outputMatrix);
            return outputMatrix;
        }

        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
            // A null dictionary, a missing key or a null value all count as absent, so a true
            // result lets callers index the dictionary directly.
            return parameter != null && parameter.ContainsKey(key) && parameter[key] != null;
        }

        public bool IsDimensionChanged()
        {
            // The parameter route writes the block back into a table of the input's size.
            return false;
        }

        public bool IsAutopretreatment()
        {
            return true;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        public string GetDescription()
        {
            return "Derivates the samples by the Savitzky-Golay algorithm";
        }

        public Image GetIcon()
        {
            return null;
        }

        public string GetMenuText()
        {
            return "Derivative|S.&Golay...";
        }

        public string GetShortName()
        {
            return "Derivative SGolay Transform";
        }

        public string GetHintText()
        {
            return "Derivates the samples by the Savitzky-Golay algorithm";
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public bool Initialize(IApplication app)
        {
            // Needed by the dialog route of ApplyTransform.
            this.app = app;
            return true;
        }

        public void Refresh(Dictionary<string, string> type)
        {
        }

        public void Terminate()
        {
        }
    }
}
