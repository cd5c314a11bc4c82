/*
 * Provides a plugin transform that builds a center-and-scale result from a matrix, either through
 * a dialog or from parameter values alone. ApplyTransform picks the route: a "showdialog" value of
 * "true" opens the form, and anything else goes to ApplyAutoPretreatment. Both routes produce an
 * output matrix or null, and a non-null output is wrapped in a Result with one root Node. The
 * IApplication stored by Initialize is used by the dialog route, so Initialize must run before
 * that route is taken.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    public class CenterAndScale : ITransform, IPlugin
    {
        private IApplication app;

        /// <summary>
        /// Returns null when the input matrix is null, the dialog is not confirmed with OK, or the
        /// automatic route yields no matrix.
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IMatrix outputMatrix = null;
            IResult result = null;
            string type = this.GetType().FullName;
            string version = this.GetVersion();
            if (matrix != null)
            {
                CenterAndScaleWrapper wrapper = new CenterAndScaleWrapper();
                // The comparison is exact and case-sensitive, so "True" or "1" takes the automatic
                // route.
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    using (frmCenterAndScale frm = new frmCenterAndScale(app, type, version))
                    {
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            // The wait cursor and the status bar text are set before the form's
                            // work runs, so they show during that work.
                            Cursor.Current = Cursors.WaitCursor;
                            app.SetStatusBarText("Applying Center and Scale transformation on data, please wait...", 0);
                            app.Refresh();
                            // When preview was not checked, PerformCenterAndScale runs before
                            // OutputMatrix is read; with preview checked, OutputMatrix is read as
                            // it stands.
                            if (!frm.WasPreviewChecked)
                            {
                                frm.PerformCenterAndScale();
                                outputMatrix = frm.OutputMatrix;
                            }
                            else
                            {
                                outputMatrix = frm.OutputMatrix;
                            }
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
                Node root = new Node(outputMatrix);
                result.AddRootNode(root);
            }
            return result;
        }

        /// <summary>
        /// Returns a warning matrix when the method values are unusable, null when the ranges are
        /// empty or the wrapper returns null, and otherwise the transformed matrix.
        /// </summary>
        private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<string, string> parameters)
        {
            IMatrix outputMatrix = null;
            // A null dictionary or an absent "SPH", "CENTER" or "SCALE" key yields a null value;
            // missing or unparsable values reach the warning-matrix branch below.
            string spheringMethod = DictionaryContains("SPH", parameters) ? parameters["SPH"] : null;
            string centerMethod = DictionaryContains("CENTER", parameters) ? parameters["CENTER"] : null;
            string scalingMethod = DictionaryContains("SCALE", parameters) ? parameters["SCALE"] : null;
            int centerValue = 0;
            int scalingValue = 0;
            int spheringValue = 0;
            // The && chain stops at the first missing or unparsable value; for example, SPH "1"
            // with CENTER "x" falls to the else branch and produces the warning matrix.
            if (spheringMethod != null && int.TryParse(spheringMethod, out spheringValue) && centerMethod != null && int.TryParse(centerMethod, out centerValue) &&
                scalingMethod != null && int.TryParse(scalingMethod, out scalingValue))
            {
                // These two keys are read through the indexer with no presence check, so each must
                // exist or a KeyNotFoundException is thrown.
                string rows = parameters["ROWRANGE"];
                string cols = parameters["COLRANGE"];

                List<int> rowList = RangeParserControl.GetList(rows);
                List<int> colList = RangeParserControl.GetList(cols);

                // An empty or null row or column list skips the transform and returns null, not
                // the warning matrix.
                if (rowList != null && colList != null && rowList.Count > 0 && colList.Count > 0)
                {
                    CenterAndScaleWrapper wrapper = new CenterAndScaleWrapper();
                    MatrixRange range = new MatrixRange("range", new List<int>[] {rowList, colList}, matrix);
                    // The sphering, center and scale integers are passed to the wrapper in that
                    // order, together with the selected block as a matrix.
                    IMatrix originalResult = wrapper.CenterAndScale(range.GetAsMatrix(false), spheringValue, centerValue, scalingValue);
                    if (originalResult != null)
                    {
                        // The output is built with the same row and column lists that selected the
                        // range, which ties the result back to those positions of the input.
                        outputMatrix = matrix.CopySubsetMatrix(originalResult, rowList, colList);
                        outputMatrix.SetName(matrix.GetName() + "_CenterAndScale");
                        // The source name and the three method values are recorded as metadata,
                        // and the headers are then copied from the input.
                        outputMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
                        outputMatrix.SetMetadata("SPH", spheringValue.ToString());
                        outputMatrix.SetMetadata("CENTER", centerValue.ToString());
                        outputMatrix.SetMetadata("SCALE", scalingValue.ToString());
                        Matrix.CopyColumnHeaders(matrix, outputMatrix);
                        Matrix.CopyRowHeaders(matrix, outputMatrix);
                    }
                }
            }
            else
            {
                outputMatrix = Matrix.CreateWarningMatrix("Center And Scale transformation method not specified or invalid method specified.");
            }
            return outputMatrix;
        }

        /// <summary>
        /// Returns true only when the dictionary is non-null, holds the key, and maps it to a
        /// non-null value.
        /// </summary>
        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
            if(parameter != null && parameter.ContainsKey(key) && parameter[key] != null){
                return true;
            }
            return false;
        }

        #region ITransform Members

        public bool IsDimensionChanged()
        {
            return false;
        }

        public bool IsAutopretreatment()
        {
            return true;
        }
        #endregion

        #region IPlugin Members

        public string GetShortName()
        {
            return "Center and Scale Transform";
        }

        public string GetDescription()
        {
            return "Center and Scale Transformation";
        }

        public string GetMenuText()
        {
            return "C&enter and Scale...";
        }

        public string GetHintText()
        {
            return "Center and Scale Transformation";
        }

        /// <summary>
        /// Stores the application host that the dialog route needs, and always reports success.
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

        public string GetVersion()
        {
            return "1.0";
        }

        public Image GetIcon()
        {
            return ELROTIA.Plugins.Transform.Properties.Resources.center_and_scale_16;
        }
        #endregion

        #region IPlugin Members


        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        #endregion
    }
}
