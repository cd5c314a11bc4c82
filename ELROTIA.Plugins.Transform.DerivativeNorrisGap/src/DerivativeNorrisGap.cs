/*
 * Applies a Norris gap derivative to a matrix as a host transform plug-in, either through a dialog
 * or straight from a parameter dictionary. ApplyTransform picks the route from the "showdialog"
 * entry, takes the resulting matrix from the dialog or from ApplyAutoPretreatment, and wraps it in
 * a result with a single root node. The parameter route checks the order and gap, cuts the
 * selected rows and columns out of the input, derives that block with DerivativeNorrisGapWrapper
 * and writes it back into a copy of the whole input. Initialize must run first, since the dialog
 * route uses the stored application.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Norris gap derivative plug-in. It runs either through frmDerivativeNorrisGap with preview
    /// or from parameters (DERIVORDER 1-4, GAPSIZE, ROWRANGE, COLRANGE).
    /// </summary>
    public class DerivativeNorrisGap : ITransform, IPlugin
    {
        /// <summary>
        /// Set by Initialize; the dialog route passes it to the dialog and writes status text
        /// through it.
        /// </summary>
        private IApplication app;

        /// <summary>
        /// Returns null when the matrix is null or the dialog is cancelled; failed parameter checks
        /// still give a result, holding a warning matrix.
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix outputMatrix = null;

            if (matrix != null)
            {
                // Only the exact string "true" opens the dialog; a missing dictionary or key falls
                // through to the parameter route.
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    // The dialog is given the number of columns of the input.
                    using (frmDerivativeNorrisGap dlg = new frmDerivativeNorrisGap(app, matrix.GetSize(1), GetType().FullName, GetVersion()))
                    {
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            app.SetStatusBarText("Applying Norris Gap Derivative on data, please wait...", 0);
                            app.Refresh();

                            // With preview checked the dialog already holds the result.
                            if (!dlg.WasPreviewChecked)
                            {
                                // Otherwise the dialog's settings are derived only now, after OK.
                                dlg.PerformDerivativeNorrisGap();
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
            int order = 0, gap = 0;
            // Both keys must parse as integers, the order must lie in 1..4, the gap must not be
            // negative, and an odd order needs an odd gap: order 1 with gap 0 fails, while order 1
            // with gap 1 or order 2 with gap 0 passes.
            if (!(DictionaryContains("DERIVORDER", parameters) && DictionaryContains("GAPSIZE", parameters)
                && int.TryParse(parameters["DERIVORDER"], out order) && int.TryParse(parameters["GAPSIZE"], out gap)
                && order >= 1 && order <= 4 && gap >= 0 && (order % 2 == 0 || gap % 2 == 1)))
            {
                return Matrix.CreateWarningMatrix("Derivative order or gap size not specified or invalid.");
            }
            List<int> rowRange = DictionaryContains("ROWRANGE", parameters) ? RangeParserControl.GetList(parameters["ROWRANGE"]) : null;
            List<int> colRange = DictionaryContains("COLRANGE", parameters) ? RangeParserControl.GetList(parameters["COLRANGE"]) : null;
            // At least five columns are needed, and the gap may be at most (columns - order - 1) /
            // order in integer division: with 10 columns and order 2 that is 7 / 2 = 3, so gap 4
            // is refused.
            if (rowRange == null || colRange == null || rowRange.Count == 0 || colRange.Count < 5
                || gap > (colRange.Count - order - 1) / order)
            {
                return Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
            }

            // The selected block becomes a matrix of its own, so the native routine sees only
            // those rows and columns.
            IMatrix data = new MatrixRange("range", new List<int>[] { rowRange, colRange }, matrix).GetAsMatrix(false);
            // CopySubsetMatrix puts the derived block back at rowRange and colRange of the input,
            // so the output keeps the input's size.
            IMatrix outputMatrix = matrix.CopySubsetMatrix(new DerivativeNorrisGapWrapper().DerivativeNorrisGap(data, order, gap), rowRange, colRange);
            outputMatrix.SetName(matrix.GetName() + "_NorrisGap");
            // SOURCE links back to the input by internal name; order and gap are stored beside it.
            outputMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
            outputMatrix.SetMetadata("DERIVORDER", order.ToString());
            outputMatrix.SetMetadata("GAPSIZE", gap.ToString());
            Matrix.CopyColumnHeaders(matrix, outputMatrix);
            Matrix.CopyRowHeaders(matrix, outputMatrix);
            return outputMatrix;
        }

        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
            // False for a null dictionary, an absent key or a null value, so callers can index the
            // dictionary right after a true result.
            return parameter != null && parameter.ContainsKey(key) && parameter[key] != null;
        }

        public bool IsDimensionChanged()
        {
            // The parameter route writes the derived block back into a table of the input's size.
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
            return "Derivates the samples by the Norris Gap algorithm";
        }

        public Image GetIcon()
        {
            return null;
        }

        public string GetMenuText()
        {
            return "Derivative|&Norris Gap...";
        }

        public string GetShortName()
        {
            return "Derivative Norris Gap Transform";
        }

        public string GetHintText()
        {
            return "Derivates the samples by the Norris Gap algorithm";
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public bool Initialize(IApplication app)
        {
            // Kept for the dialog route of ApplyTransform.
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
