/*
 * Runs the Deresolve transform in one of two ways: a dialog (frmDerivativeDeresolve is not
 * involved; frmDeresolve is used) when the "showdialog" parameter is "true", or otherwise straight
 * from the CHANNELS, ROWRANGE and COLRANGE parameters. The parameter path cuts out the selected
 * block, has DeresolveWrapper convolve it, writes the result back into a copy of the source at the
 * same rows and columns, and adds metadata and headers. Either way, a non-null output matrix is
 * wrapped as the root node of a new Result. Initialize must run first, because both the dialog and
 * the status bar use the stored application.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Deresolve plug-in: lowers the spectral resolution. It runs either through frmDeresolve with
    /// preview or from parameters (CHANNELS, ROWRANGE, COLRANGE).
    /// </summary>
    public class Deresolve : ITransform, IPlugin
    {
        private IApplication app;

        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix outputMatrix = null;

            if (matrix != null)
            {
                // The dialog opens only when the value is exactly "true". Any other value takes
                // the parameter path.
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    // The dialog gets the column count, together with this type's full name and
                    // version.
                    using (frmDeresolve dlg = new frmDeresolve(app, (int)matrix.GetSize(1), GetType().FullName, GetVersion()))
                    {
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            app.SetStatusBarText("Applying Deresolve transformation on data, please wait...", 0);
                            app.Refresh();

                            // With preview checked the dialog already holds the result.
                            if (!dlg.WasPreviewChecked)
                            {
                                // Without a preview the dialog has not computed anything yet, so
                                // the result is computed here before it is read.
                                dlg.PerformDeresolve();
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

            // A null matrix, a cancelled dialog or a dialog with no output gives a null result.
            if (outputMatrix != null)
            {
                result = new Result(outputMatrix.GetName());
                result.AddRootNode(new Node(outputMatrix));
            }
            return result;
        }

        private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<string, string> parameters)
        {
            int channels = 0;
            // Missing, non-integer or values below 2 all give a warning matrix.
            if (!DictionaryContains("CHANNELS", parameters) || !int.TryParse(parameters["CHANNELS"], out channels) || channels < 2)
            {
                return Matrix.CreateWarningMatrix("Number of channels not specified or specified number is invalid.");
            }
            List<int> rowRange = DictionaryContains("ROWRANGE", parameters) ? RangeParserControl.GetList(parameters["ROWRANGE"]) : null;
            List<int> colRange = DictionaryContains("COLRANGE", parameters) ? RangeParserControl.GetList(parameters["COLRANGE"]) : null;
            // Integer division sets the upper limit: 9 selected columns allow up to 4 channels,
            // and 5 channels would be rejected.
            if (rowRange == null || colRange == null || rowRange.Count == 0 || colRange.Count == 0 || channels > colRange.Count / 2)
            {
                return Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
            }

            // Copies only the selected rows and columns into a standalone matrix for the
            // convolution.
            IMatrix data = new MatrixRange("range", new List<int>[] { rowRange, colRange }, matrix).GetAsMatrix(false);
            // Places the convolved block at rowRange and colRange within a copy of the full source
            // matrix.
            IMatrix outputMatrix = matrix.CopySubsetMatrix(new DeresolveWrapper().Deresolv(data, channels), rowRange, colRange);
            outputMatrix.SetName(matrix.GetName() + "_Deresolve");
            outputMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
            outputMatrix.SetMetadata("CHANNELS", channels.ToString());
            Matrix.CopyColumnHeaders(matrix, outputMatrix);
            Matrix.CopyRowHeaders(matrix, outputMatrix);
            return outputMatrix;
        }

        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
            // Treats a null dictionary, a missing key and a null value the same way.
            return parameter != null && parameter.ContainsKey(key) && parameter[key] != null;
        }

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
            return "Lowers the spectral resolution by a triangular convolution";
        }

        public Image GetIcon()
        {
            return null;
        }

        public string GetMenuText()
        {
            return "De&resolve...";
        }

        public string GetShortName()
        {
            return "Deresolve Transform";
        }

        public string GetHintText()
        {
            return "Lowers the spectral resolution by a triangular convolution";
        }

        public string GetVersion()
        {
            return "1.0";
        }

        /// <summary>
        /// Stores the application that ApplyTransform later uses for the dialog, the status bar and
        /// refresh.
        /// </summary>
        public bool Initialize(IApplication app)
        {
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
