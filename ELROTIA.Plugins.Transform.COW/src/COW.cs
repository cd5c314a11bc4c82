/*
 * Correlation optimised warping plug-in that aligns a matrix's samples either through the frmCOW
 * dialog or from a parameter dictionary, and wraps any output matrix in a Result whose root node
 * holds it. The dialog path uses the application handle stored by Initialize, so Initialize must
 * run before ApplyTransform is asked to show the dialog. The parameter path checks every value
 * first and returns a warning matrix instead of throwing when one is missing or out of range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Correlation optimised warping plug-in: aligns the samples to a reference sample. It runs
    /// either through frmCOW with preview or from parameters (REFSAMPLE one-based, SEGMENT, SLACK,
    /// ROWRANGE, COLRANGE).
    /// </summary>
    public class COW : ITransform, IPlugin
    {
        /// <summary>
        /// Set only by Initialize; the dialog path passes it to frmCOW and uses it for the status
        /// bar and refresh.
        /// </summary>
        private IApplication app;

        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix outputMatrix = null;

            if (matrix != null)
            {
                // Only the exact lowercase string "true" opens the dialog; a missing key or any
                // other value runs the parameter path.
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    using (frmCOW dlg = new frmCOW(app, GetType().FullName, GetVersion()))
                    {
                        // A cancelled dialog leaves outputMatrix null, so the method returns a
                        // null result.
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            app.SetStatusBarText("Applying Correlation Optimized Warping on data, please wait...", 0);
                            app.Refresh();

                            // With preview checked the dialog already holds the result.
                            if (!dlg.WasPreviewChecked)
                            {
                                dlg.PerformCOW();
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

            // Null only when the input matrix was null or the dialog was cancelled; warning
            // matrices from the parameter path are non-null and are wrapped like real output.
            if (outputMatrix != null)
            {
                result = new Result(outputMatrix.GetName());
                result.AddRootNode(new Node(outputMatrix));
            }
            return result;
        }

        private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<string, string> parameters)
        {
            int reference = 0, segment = 0, slack = 0;
            // The && chain short-circuits, so each TryParse runs only if all three keys exist; for
            // example SEGMENT 10 with SLACK 12 fails because slack may not exceed segment.
            if (!(DictionaryContains("REFSAMPLE", parameters) && DictionaryContains("SEGMENT", parameters) && DictionaryContains("SLACK", parameters)
                && int.TryParse(parameters["REFSAMPLE"], out reference) && int.TryParse(parameters["SEGMENT"], out segment)
                && int.TryParse(parameters["SLACK"], out slack) && segment >= 1 && slack >= 0 && slack <= segment))
            {
                return Matrix.CreateWarningMatrix("Reference sample, segment or slack not specified or invalid.");
            }
            List<int> rowRange = DictionaryContains("ROWRANGE", parameters) ? RangeParserControl.GetList(parameters["ROWRANGE"]) : null;
            List<int> colRange = DictionaryContains("COLRANGE", parameters) ? RangeParserControl.GetList(parameters["COLRANGE"]) : null;
            // The reference is a one-based position within the selected rows, not the whole
            // matrix. With 42 selected columns, integer division allows a segment of at most 10;
            // fewer than 20 columns always fails.
            if (rowRange == null || colRange == null || rowRange.Count == 0 || colRange.Count < 20
                || reference < 1 || reference > rowRange.Count || segment > colRange.Count / 4)
            {
                return Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
            }

            // Only the selected rows and columns are extracted and warped; the warped data then
            // goes to CopySubsetMatrix with the same two ranges to build the output.
            IMatrix data = new MatrixRange("range", new List<int>[] { rowRange, colRange }, matrix).GetAsMatrix(false);
            IMatrix outputMatrix = matrix.CopySubsetMatrix(new COWWrapper().COW(data, reference, segment, slack), rowRange, colRange);
            outputMatrix.SetName(matrix.GetName() + "_COW");
            outputMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
            Matrix.CopyColumnHeaders(matrix, outputMatrix);
            Matrix.CopyRowHeaders(matrix, outputMatrix);
            return outputMatrix;
        }

        /// <summary>
        /// Treats a null dictionary, a missing key and a null value all as absent, so later
        /// indexing by that key cannot fail.
        /// </summary>
        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
            return parameter != null && parameter.ContainsKey(key) && parameter[key] != null;
        }

        /// <summary>
        /// Reports that the transform keeps the matrix dimensions.
        /// </summary>
        public bool IsDimensionChanged()
        {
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
            return "Aligns the samples to a reference sample by correlation optimized warping";
        }

        public Image GetIcon()
        {
            return null;
        }

        public string GetMenuText()
        {
            return "&Correlation Optimized Warping...";
        }

        public string GetShortName()
        {
            return "COW Transform";
        }

        public string GetHintText()
        {
            return "Aligns the samples to a reference sample by correlation optimized warping";
        }

        public string GetVersion()
        {
            return "1.0";
        }

        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        /// <summary>
        /// Refresh and Terminate have no work to do; the plug-in holds no resources beyond the
        /// application handle.
        /// </summary>
        public void Refresh(Dictionary<string, string> type)
        {
        }

        public void Terminate()
        {
        }
    }
}
