/*
 * Normalizes a chosen block of a matrix, either through an interactive dialog or from a parameter
 * dictionary, and returns the result wrapped for the host. ApplyTransform picks the path: if
 * "showdialog" is "true" it shows frmNormalizeTypeSelection and takes its output matrix. Otherwise
 * ApplyAutoPretreatment reads TYPE, ROWRANGE, COLRANGE and, for peak, PEAK, passes the selected
 * block to NormalizeWrapper and combines the normalized block with the input. A non-null output
 * becomes a Result with one root Node. The app reference stored by Initialize is used only on the
 * dialog path, so Initialize must run before a dialog call.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Collections.Generic;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.Transform.Properties;

namespace ELROTIA.Plugins.Transform
{
    public class Normalize : ITransform, IPlugin
    {
        /// <summary>
        /// Null until Initialize runs; the dialog path passes it to the form and uses it for the
        /// status bar and refresh.
        /// </summary>
        IApplication app;

        #region ITransform Members

        /// <summary>
        /// Returns null when the input matrix is null, when the dialog is closed without OK, or
        /// when the automatic path yields null. A warning matrix from the automatic path is
        /// non-null, so it still becomes a Result.
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix outputMatrix = null;
            // The type name and plugin version are only handed to the dialog form.
            string fullname = this.GetType().FullName;
            string pluginVersion = this.GetVersion();
            if (matrix != null)
            {
                // Only the exact string "true" opens the dialog; a value such as "True" or "yes"
                // falls through to the automatic path.
                if (DictionaryContains("showdialog", parameter) &&
                    parameter["showdialog"] == "true")
                {
                    using (frmNormalizeTypeSelection form 
                        = new frmNormalizeTypeSelection(app, fullname, pluginVersion))
                    {
                        if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                            app.SetStatusBarText("Applying Normalization on data, please wait...", 0);
                            app.Refresh();
                            // With preview checked, OutputMatrix is read as it stands and
                            // PerformNormalize is not called again.
                            if (!form.WasPreviewChecked)
                            {
                                form.PerformNormalize();
                                outputMatrix = form.OutputMatrix;
                            }
                            else
                            {
                                outputMatrix = form.OutputMatrix;
                            }
                        }
                    } 
                }
                else // To perform automatic pretreatment
                {
                    outputMatrix = ApplyAutoPretreatment(matrix, parameter);
                }
            }
            // One root node holds the output matrix, and the Result takes its name from that
            // matrix.
            if (outputMatrix != null)
            {
                result = new Result(outputMatrix.GetName());
                Node newNode = new Node(outputMatrix);
                result.AddRootNode(newNode);
            }
            return result;
        }

        /// <summary>
        /// Performs Normalization automatically (with no user interaction)
        /// using given parameters.
        /// </summary>
        /// <param name="matrix">Input Matrix</param>
        /// <param name="parameters">Pretreatment Parameters</param>
        /// <returns>Normalized Matrix</returns>
        private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<string, string> parameters)
        {
            // Possible results: a warning matrix for a bad TYPE or a bad PEAK, null for missing or
            // empty ranges or a failed native call, otherwise the normalized copy.
            IMatrix outputMatrix = null;
            int type = 0;
            // TYPE 1 to 6 selects Area, Unit vector, Mean, Max, Range or Peak; "7", "0" or "abc"
            // all go to the warning at the end.
            if (DictionaryContains("TYPE", parameters) &&
                int.TryParse(parameters["TYPE"], out type) &&
                type >= 1 && type <= 6)
            {
                if (DictionaryContains("ROWRANGE", parameters) &&
                    DictionaryContains("COLRANGE", parameters))
                {
                    string rowstr = parameters["ROWRANGE"];
                    string colstr = parameters["COLRANGE"];
                    // A null or empty list on either axis ends the method with a null output and
                    // no warning matrix.
                    List<int> rowindice = RangeParserControl.GetList(rowstr);
                    List<int> colindice = RangeParserControl.GetList(colstr);
                    if (rowindice != null && colindice != null &&
                        rowindice.Count > 0 && colindice.Count > 0)
                    {
                        NormalizeWrapper wrapper = new NormalizeWrapper();
                        // The range pairs the row list with the column list over the input, and
                        // GetAsMatrix extracts just that block for the native routines.
                        MatrixRange range = new MatrixRange("range", new List<int>[] { rowindice, colindice }, matrix);
                        IMatrix normalized_submatrix = null;
                        switch (type) // performs respective normalization
                        {
                            case 1: // Area
                                normalized_submatrix = wrapper.NormalizeArea(range.GetAsMatrix(false));
                                if (normalized_submatrix != null)
                                {
                                    // The normalized block goes to CopySubsetMatrix with the same
                                    // row and column indices that selected it, and the input's
                                    // headers are then copied so the output keeps its labels. The
                                    // same steps repeat in each case.
                                    outputMatrix = matrix.CopySubsetMatrix(normalized_submatrix, rowindice, colindice);
                                    // TYPE metadata records the method by name, not by its number.
                                    outputMatrix.SetMetadata("TYPE", "Area");
                                    Matrix.CopyColumnHeaders(matrix, outputMatrix);
                                    Matrix.CopyRowHeaders(matrix, outputMatrix);
                                }
                                break;
                            case 2: // Unit vector
                                normalized_submatrix = wrapper.NormalizeUnit(range.GetAsMatrix(false));
                                if (normalized_submatrix != null)
                                {
                                    outputMatrix = matrix.CopySubsetMatrix(normalized_submatrix, rowindice, colindice);
                                    outputMatrix.SetMetadata("TYPE", "Unit vector");
                                    Matrix.CopyColumnHeaders(matrix, outputMatrix);
                                    Matrix.CopyRowHeaders(matrix, outputMatrix);
                                }
                                break;
                            case 3: // Mean
                                normalized_submatrix = wrapper.NormalizeMean(range.GetAsMatrix(false));
                                if (normalized_submatrix != null)
                                {
                                    outputMatrix = matrix.CopySubsetMatrix(normalized_submatrix, rowindice, colindice);
                                    outputMatrix.SetMetadata("TYPE", "Mean");
                                    Matrix.CopyColumnHeaders(matrix, outputMatrix);
                                    Matrix.CopyRowHeaders(matrix, outputMatrix);
                                }
                                break;
                            case 4: // Max
                                normalized_submatrix = wrapper.NormalizeMax(range.GetAsMatrix(false));
                                if (normalized_submatrix != null)
                                {
                                    outputMatrix = matrix.CopySubsetMatrix(normalized_submatrix, rowindice, colindice);
                                    outputMatrix.SetMetadata("TYPE", "Max");
                                    Matrix.CopyColumnHeaders(matrix, outputMatrix);
                                    Matrix.CopyRowHeaders(matrix, outputMatrix);
                                }
                                break;
                            case 5: // Range
                                normalized_submatrix = wrapper.NormalizeRange(range.GetAsMatrix(false));
                                if (normalized_submatrix != null)
                                {
                                    outputMatrix = matrix.CopySubsetMatrix(normalized_submatrix, rowindice, colindice);
                                    outputMatrix.SetMetadata("TYPE", "Range");
                                    Matrix.CopyColumnHeaders(matrix, outputMatrix);
                                    Matrix.CopyRowHeaders(matrix, outputMatrix);
                                }
                                break;
                            case 6: // Peak
                                // PEAK is 1-based and counts the selected columns, as the dialog
                                // records it. It is passed 0-based, so PEAK "3" becomes index 2.
                                string peakstr = DictionaryContains("PEAK", parameters) ? parameters["PEAK"] : null;
                                long peak = 0;
                                if (peakstr != null && long.TryParse(peakstr, out peak) &&
                                    peak >= 1 && peak <= colindice.Count)
                                {
                                    normalized_submatrix = wrapper.NormalizePeak(range.GetAsMatrix(false), peak - 1);
                                    if (normalized_submatrix != null)
                                    {
                                        outputMatrix = matrix.CopySubsetMatrix(normalized_submatrix, rowindice, colindice);
                                        outputMatrix.SetMetadata("TYPE", "Peak");
                                        // The stored value is the parsed 1-based number, so PEAK
                                        // "03" is recorded as "3".
                                        outputMatrix.SetMetadata("PEAK", peak.ToString());
                                        Matrix.CopyColumnHeaders(matrix, outputMatrix);
                                        Matrix.CopyRowHeaders(matrix, outputMatrix);
                                    }
                                }
                                else
                                {
                                    // This warning matrix is non-null, so the renaming below
                                    // applies to it as well.
                                    outputMatrix = Matrix.CreateWarningMatrix("Peak not specified or specified peak is invalid.");
                                }
                                break;
                        }

                        // This runs for every case that produced a matrix. A null return from a
                        // wrapper call leaves it null, and then no result is produced.
                        if (outputMatrix != null)
                        {
                            // An input named "Spectra" yields "Spectra_Normalize"; the source
                            // metadata links the output to the input's internal name.
                            outputMatrix.SetName(matrix.GetName() + "_Normalize");
                            outputMatrix.SetMetadata("source", matrix.GetInternalName());
                        }
                    }
                }
            }
            else
            {
                // This warning skips the renaming block, so it keeps whatever name
                // CreateWarningMatrix gives it.
                outputMatrix = Matrix.CreateWarningMatrix("Normalization type not specified or specified type is invalid.");
            }

            return outputMatrix;
        }
        
        /// <summary>
        /// Returns false for a null dictionary, a missing key or a null value; an empty string
        /// still counts as present.
        /// </summary>
        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
            if (parameter != null && parameter.ContainsKey(key) && parameter[key] != null)
            {
                return true;
            }
            return false;
        }

        public bool IsDimensionChanged()
        {
            return false;
        }

        /// <summary>
        /// Always returns true; the parameter-driven path through ApplyAutoPretreatment is what
        /// handles calls without the dialog.
        /// </summary>
        public bool IsAutopretreatment()
        {
            return true;
        }

        public string GetShortName()
        {
            return "Normalize transform";
        }

        public string GetDescription()
        {
            return "Normalize Transformation";
        }

        public string GetMenuText()
        {
            return "&Normalize...";
        }

        public string GetHintText()
        {
            return "Makes the area below each sample equal";
        }

        #endregion

        #region IPlugin Members

        /// <summary>
        /// Stores the host reference used by the dialog path; never reports failure.
        /// </summary>
        public bool Initialize(IApplication app)
        {
            this.app = app;
            return true;
        }

        /// <summary>
        /// Refresh, Terminate and Activate do no work here; Activate returns true for any
        /// parameters.
        /// </summary>
        public void Refresh(Dictionary<string, string> type)
        {
        }

        public void Terminate()
        {
        }

        /// <summary>
        /// This version string is passed to the dialog form by ApplyTransform.
        /// </summary>
        public string GetVersion()
        {
            return "1.0";
        }

        public Image GetIcon()
        {
            return Resources.normalize_16;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        #endregion

    }
}
