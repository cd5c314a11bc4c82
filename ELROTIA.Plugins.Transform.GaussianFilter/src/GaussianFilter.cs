using ELROTIA.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Plugins.Transform.Properties;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Class for Gaussian Filter Transform.
    /// </summary>
    public class GaussianFilter : ITransform, IPlugin
    {
        /// <summary>
        /// Reference to ELROTIA Application interface.
        /// </summary>
        private IApplication app;

        /// <summary>
        /// Perform Gaussian Filter Transform
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix resultMatrix = null;
            String name = this.GetType().FullName;
            String version = this.GetVersion();
            
            int ncols = 0;
            
            if (matrix != null)
            {
                // Dimension 1 is taken as the column count and passed to the dialog.
                ncols = (int)matrix.GetSize(1);

                // if the parameter["showdialog"] == false, than perform the transfoarm on all samples
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    using (frmGaussianFilter frmOptions = new frmGaussianFilter(this.app, ncols, name, version))
                    {
                        // If the dialog is cancelled, resultMatrix stays null and ApplyTransform
                        // returns null instead of a result.
                        if (frmOptions.ShowDialog() == DialogResult.OK)
                        {
                            // Change cursor
                            Cursor.Current = Cursors.WaitCursor;
                            app.SetStatusBarText("Applying Gaussian Filter transformation on data, please wait...", 0);
                            app.Refresh();

                            // do the calcualtion if not yet performed
                            if (!frmOptions.WasPreviewChecked)
                            {
                                frmOptions.PerformGaussianFilter();
                                resultMatrix = frmOptions.OutputMatrix;
                            }
                            else
                            {
                                resultMatrix = frmOptions.OutputMatrix;
                            }
                        }
                    }
                }
                else
                {
                    resultMatrix = this.ApplyAutoPretreatment(matrix, parameter);
                }
            }

            // Return result
            if (resultMatrix != null)
            {
                // Warning matrices come back through this path too, so a failed automatic run
                // still produces a named result rather than null.
                result = new Result(resultMatrix.GetName());
                Node root = new Node(resultMatrix);
                result.AddRootNode(root);
            }

            return result;
        }
        // private function containing the calculation !
        private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<string, string> parameters)
        {
            IMatrix A = null;
            int mWidthToUse = 0;

            // if the segemntsize doesn't exist or it has an unvalid value, return a warning !
            if (DictionaryContains("SEGSIZE", parameters) && int.TryParse(parameters["SEGSIZE"], out mWidthToUse)
                && mWidthToUse >= 3 && mWidthToUse % 2 == 1)
            {
                if (DictionaryContains("ROWRANGE", parameters) && DictionaryContains("COLRANGE", parameters))
                {
                    String rowRangeStr = parameters["ROWRANGE"];
                    String colRangeStr = parameters["COLRANGE"];

                    List<int> rowRange = RangeParserControl.GetList(rowRangeStr);
                    List<int> colRange = RangeParserControl.GetList(colRangeStr);

                    // if the row- or the columnrange doesn't exist or is invalid, return a warning. else perform the calculation
                    if (rowRange != null && colRange != null && rowRange.Count > 0 && colRange.Count > 0)
                    {
                        GaussianFilterWrapper gauAlgo = new GaussianFilterWrapper();

                        MatrixRange range = new MatrixRange("range", new List<int>[] { rowRange, colRange }, matrix);
                        IMatrix B = gauAlgo.GaussianFilter(range.GetAsMatrix(false), mWidthToUse);

                        // When the filter returns no matrix, A stays null, no warning is produced
                        // and the caller gets a null result.
                        if (B != null)
                        {
                            // Only the cells at the listed rows and columns are replaced with the
                            // smoothed values from B; all other cells keep the source values, so
                            // the result has the same size as the input.
                            A = matrix.CopySubsetMatrix(B, rowRange, colRange);
                            A.SetName(matrix.GetName() + "_GaussianFilter");
                            // The SOURCE and SEGSIZE metadata record which matrix and which window
                            // width produced this result.
                            A.SetMetadata("SOURCE", matrix.GetInternalName());
                            A.SetMetadata("SEGSIZE", mWidthToUse.ToString());
                            // Row and column headers are copied after the subset copy so the
                            // result carries the source labels.
                            Matrix.CopyColumnHeaders(matrix, A);
                            Matrix.CopyRowHeaders(matrix, A);
                        }
                    }
                    else
                    {
                        A = Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
                    }


                }
                else
                {
                    A = Matrix.CreateWarningMatrix("Row and column range not specified or specified range(s) are invalid.");
                }

            }
            else
            {
                A = Matrix.CreateWarningMatrix("Segment size not specified or specified segment size is invalid.");
            }


            return A;
        }


        /// <summary>
        /// A key whose value is null counts as absent, so callers can index the dictionary without
        /// a null check.
        /// </summary>
        private bool DictionaryContains(String key, Dictionary<String, String> parameter)
        {
            if (parameter != null && parameter.ContainsKey(key) && parameter[key] != null)
            {
                return true;
            }
            return false;
        }

        #region IPlugin Members

        /// <summary>
        /// Does this plugin change the no of columns.
        /// </summary>
        /// <returns>False</returns>
        public bool IsDimensionChanged()
        {
            // The filter keeps the number of columns unchanged.
            return false;
        }

        /// <summary>
        /// Determines if this plugin is an Autopretreatment algo.
        /// </summary>
        /// <returns>True</returns>
        public bool IsAutopretreatment()
        {
            // Returning true makes this plugin available for automatic pretreatment, which goes
            // through ApplyAutoPretreatment with the SEGSIZE, ROWRANGE and COLRANGE parameters.
            return true;
        }

        /// <summary>
        /// Plugin initialization method.
        /// </summary>
        public bool Activate(Dictionary<String, String> parameter)
        {
            return true;
        }

        /// <summary>
        /// Returns plugin descriptions
        /// </summary>
        public String GetDescription()
        {
            return "Smooths the samples by Gaussian Filtering";
        }

        /// <summary>
        /// Returns plugin icon
        /// </summary>
        public System.Drawing.Image GetIcon()
        {
            return Resources.Gaussian_Filter_16;
        }

        /// <summary>
        /// Returns plugin menu text.
        /// </summary>
        public String GetMenuText()
        {
            return "&Smoothing|&Gaussian Filter...";
        }

        /// <summary>
        /// Return Plugin's friendly name.
        /// </summary>
        public String GetShortName()
        {
            return "Gaussian Filter Transform";
        }

        /// <summary>
        /// Returns Plugin's hint
        /// </summary>
        public String GetHintText()
        {
            return "Smooths the samples by Gaussian Filtering";
        }

        /// <summary>
        /// Plugin's version number.
        /// </summary>
        public String GetVersion()
        {
            return "1.0";
        }

        /// <summary>
        /// Plugin initialization
        /// </summary>
        /// <param name="app"></param>
        public bool Initialize(IApplication app)
        {
            // The application reference is used by the dialog path for the status bar and refresh,
            // so Initialize must run before ApplyTransform is called with showdialog set to
            // "true".
            this.app = app;
            return true;
        } 

        /// <summary>
        /// Plugin refresh method.
        /// </summary>
        public void Refresh(Dictionary<String, String> type)
        {
        }

        /// <summary>
        /// Plugin terminater.
        /// </summary>
        public void Terminate()
        {
        }

        #endregion

    }
}
