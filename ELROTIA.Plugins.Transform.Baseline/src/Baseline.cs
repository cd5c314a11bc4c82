using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Baseline correction plug-in: offset and/or linear baseline. It runs either through
    /// frmBaseline with preview or from parameters (TYPE 1 offset, 2 linear, 3 both; FIRSTVAR,
    /// LASTVAR one-based; ROWRANGE, COLRANGE).
    /// </summary>
    public class Baseline : ITransform, IPlugin
    {
        private IApplication app;

        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix outputMatrix = null;

            if (matrix != null)
            {
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true")
                {
                    using (frmBaseline dlg = new frmBaseline(app, (int)matrix.GetSize(1), GetType().FullName, GetVersion()))
                    {
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            app.SetStatusBarText("Applying Baseline transformation on data, please wait...", 0);
                            app.Refresh();

                            // With preview checked the dialog already holds the result.
                            if (!dlg.WasPreviewChecked)
                            {
                                dlg.PerformBaselineTransform();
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
            int type = 0, firstVariable = 0, lastVariable = 0;
            if (!DictionaryContains("TYPE", parameters) || !int.TryParse(parameters["TYPE"], out type) || type < 1 || type > 3)
            {
                return Matrix.CreateWarningMatrix("Baseline method not specified or specified method is invalid.");
            }
            if (type != 1 && !(DictionaryContains("FIRSTVAR", parameters) && DictionaryContains("LASTVAR", parameters)
                && int.TryParse(parameters["FIRSTVAR"], out firstVariable) && int.TryParse(parameters["LASTVAR"], out lastVariable)
                && firstVariable >= 1 && lastVariable >= 1 && firstVariable != lastVariable))
            {
                return Matrix.CreateWarningMatrix("First and last variables not specified or specified variables are invalid.");
            }
            List<int> rowRange = DictionaryContains("ROWRANGE", parameters) ? RangeParserControl.GetList(parameters["ROWRANGE"]) : null;
            List<int> colRange = DictionaryContains("COLRANGE", parameters) ? RangeParserControl.GetList(parameters["COLRANGE"]) : null;
            if (rowRange == null || colRange == null || rowRange.Count == 0 || colRange.Count == 0
                || Math.Max(firstVariable, lastVariable) > colRange.Count)
            {
                return Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
            }

            BaselineWrapper wrapper = new BaselineWrapper();
            IMatrix data = new MatrixRange("range", new List<int>[] { rowRange, colRange }, matrix).GetAsMatrix(false);
            if (type != 1)
            {
                data = wrapper.LinearBaselineCorrection(data, firstVariable, lastVariable);
            }
            if (type != 2)
            {
                data = wrapper.BaselineOffset(data);
            }

            IMatrix outputMatrix = matrix.CopySubsetMatrix(data, rowRange, colRange);
            outputMatrix.SetName(matrix.GetName() + "_Baseline");
            outputMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
            outputMatrix.SetMetadata("TYPE", type.ToString());
            Matrix.CopyColumnHeaders(matrix, outputMatrix);
            Matrix.CopyRowHeaders(matrix, outputMatrix);
            return outputMatrix;
        }

        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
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
            return "Removes a baseline offset and/or a linear baseline";
        }

        public Image GetIcon()
        {
            return null;
        }

        public string GetMenuText()
        {
            return "&Baseline...";
        }

        public string GetShortName()
        {
            return "Baseline Transform";
        }

        public string GetHintText()
        {
            return "Removes a baseline offset and/or a linear baseline";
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

        public void Refresh(Dictionary<string, string> type)
        {
        }

        public void Terminate()
        {
        }
    }
}
