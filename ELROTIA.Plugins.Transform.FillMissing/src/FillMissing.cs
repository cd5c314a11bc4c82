/*
 * Fills missing values in a matrix, either interactively through frmFillMissing or automatically
 * from a pretreatment parameter string. ApplyTransform picks the path: a "showdialog" value of
 * "true" lets the dialog produce the output; otherwise each key starting with "pretreatment" is
 * split into semicolon-separated NAME=value entries and passed to ApplyAutoPretreatment. That
 * method checks METHOD and SCALE, cuts the ROWRANGE/COLRANGE subset, runs FillMissingWrapper on it
 * and merges the result back through CopySubsetMatrix with headers and metadata. Any non-null
 * output is wrapped in a Result holding one root node.
 */
#region references

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.Transform.Properties;

#endregion

namespace ELROTIA.Plugins.Transform
{
    public class FillMissing : ITransform, IPlugin
    {
        /// <summary>
        /// Host application set by Initialize; the dialog path uses it for the status bar and
        /// refresh, so Initialize must run before a dialog-driven ApplyTransform.
        /// </summary>
        private IApplication app;

        #region ITransform Members

        /// <summary>
        /// Returns null when matrix is null, the dialog is cancelled, no pretreatment key exists,
        /// or no output matrix is produced.
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IMatrix outputMatrix = null;
            IResult outResult = null;

            string typeName = GetType().FullName;
            string version = GetVersion();

            if (matrix != null)
            {
                // DictionaryContains checks for a null dictionary, a missing key and a null value
                // before the indexer is read, so the lookup cannot throw KeyNotFoundException.
                if (DictionaryContains("showdialog", parameter) &&
                    parameter["showdialog"] == "true")
                {
                    using (frmFillMissing dlg = new frmFillMissing(app, typeName, version))
                    {
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            app.SetStatusBarText("Applying FillMissing on data, please wait...");
                            app.Refresh();

                            // Either way the result is read from OutputMatrix; ApplyFillMissing is
                            // called only when WasPreviewChecked is false.
                            if (!dlg.WasPreviewChecked)
                            {
                                dlg.ApplyFillMissing();
                                outputMatrix = dlg.OutputMatrix;
                            }
                            else
                                outputMatrix = dlg.OutputMatrix;
                        }
                    }
                }
                else
                {
                    // Every matching key overwrites outputMatrix, so with several pretreatment
                    // keys the one enumerated last decides the result.
                    string[] keyArray = new string[parameter.Keys.Count];
                    parameter.Keys.CopyTo(keyArray, 0);
                    foreach (string name in keyArray)
                        if (name.StartsWith("pretreatment")) 
                            outputMatrix = ApplyAutoPretreatment(matrix, parameter[name]);
                }
            }

            if (outputMatrix != null)
            {
                outResult = new Result(outputMatrix.GetName());
                Node outNode = new Node(outputMatrix);
                outResult.AddRootNode(outNode);
            }

            return outResult;
        }

        /// <summary>
        /// Example: "METHOD=1;SCALE=TRUE;ROWRANGE=...;COLRANGE=..." gives methodNo 1 and scale 1,
        /// then fills the chosen cells by the row/column mean method. A null pretreatValue yields a
        /// null paramArray, every lookup returns null, and the method warning matrix is returned.
        /// </summary>
        private IMatrix ApplyAutoPretreatment(IMatrix matrix, string pretreatValue)
        {
            string[] paramArray = ParsePretreatmentString(pretreatValue);
            //Determine size of matrix
            matrix.GetSize(1);

            IMatrix outputMatrix = null;
            string method = GetParameterValue("METHOD", paramArray);
            int methodNo = 0;

            // A missing, non-numeric or out-of-range METHOD such as "2" produces a warning matrix
            // instead of a null result.
            if (method != null && Int32.TryParse(method, out methodNo) && (methodNo == 0 ||methodNo == 1))
            {
                string scaleValue = GetParameterValue("SCALE", paramArray);
                int scale = 0;

                if (scaleValue == "TRUE" || scaleValue == "1")
                    scale = 1;
                else
                    scale = 0;

                // "TRUE", or the "1" that frmFillMissing records, turns scaling on; any other present
                // value means no scaling, so this check fails only when SCALE is absent.
                if (scaleValue != null && (scale == 0 || scale == 1))
                {
                    string rowRange = GetParameterValue("ROWRANGE", paramArray);
                    string colRange = GetParameterValue("COLRANGE", paramArray);

                    List<int> rowList = RangeParserControl.GetList(rowRange);
                    List<int> colList = RangeParserControl.GetList(colRange);

                    // Empty or unparsed ranges leave outputMatrix null without a warning, and
                    // ApplyTransform then returns null.
                    if (rowList != null && colList != null && rowList.Count > 0 && colList.Count > 0)
                    {
                        // Only the subset built from rowList and colList reaches the wrapper;
                        // cells outside those ranges are not passed in.
                        FillMissingWrapper wrapper = new FillMissingWrapper();

                        //Calculate the contentmatrix
                        IMatrix subsetMatrix = new MatrixRange("range", new List<int>[] { rowList, colList }, matrix).GetAsMatrix(false);

                        IMatrix outputMatrix1;
                        IMatrix outputMatrix2;

                        // Both cases pass the same methodNo and scale to the wrapper and differ
                        // only in the METHOD metadata text they record.
                        switch (methodNo)
                        {
                            case 0:
                                outputMatrix1 = wrapper.FillMissing(subsetMatrix, methodNo, scale);
                                if (outputMatrix1 != null)
                                {
                                    // The filled subset is written back at the rowList/colList
                                    // positions; the name gets a "_Fillmissing" suffix, SOURCE
                                    // records the input's internal name, and SCALE keeps the raw
                                    // string, so "TRUE" and "1" are stored as given.
                                    outputMatrix = matrix.CopySubsetMatrix(outputMatrix1, rowList, colList);
                                    outputMatrix.SetName(matrix.GetName() + "_Fillmissing");
                                    outputMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
                                    outputMatrix.SetMetadata("METHOD", "Principal Component Analysis");
                                    outputMatrix.SetMetadata("SCALE", scaleValue);
                                    Matrix.CopyColumnHeaders(matrix, outputMatrix);
                                    Matrix.CopyRowHeaders(matrix, outputMatrix);
                                }

                                break;
                            case 1:
                                outputMatrix2 = wrapper.FillMissing(subsetMatrix, methodNo, scale);
                                if (outputMatrix2 != null)
                                {
                                    outputMatrix = matrix.CopySubsetMatrix(outputMatrix2, rowList, colList);
                                    outputMatrix.SetName(matrix.GetName() + "_Fillmissing");
                                    outputMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
                                    outputMatrix.SetMetadata("METHOD", "Row Column Mean Analysis");
                                    outputMatrix.SetMetadata("SCALE", scaleValue);
                                    Matrix.CopyColumnHeaders(matrix, outputMatrix);
                                    Matrix.CopyRowHeaders(matrix, outputMatrix);
                                }

                                break;
                            default:
                                break;
                        }


                    }
                }
                else
                    outputMatrix = Matrix.CreateWarningMatrix("Scale not specified or specified scale is invalid.");
            }
            else
                outputMatrix = Matrix.CreateWarningMatrix("Method not specified or specified method is invalid.");

            return outputMatrix;
        }

        /// <summary>
        /// Splits on ';' and drops empty entries: "METHOD=0;;SCALE=1;" becomes ["METHOD=0",
        /// "SCALE=1"]; a null string gives null.
        /// </summary>
        private string[] ParsePretreatmentString(string preatmentString)
        {
            if (preatmentString != null)
            {
                char[] delimiter = new char[] { ';' };
                string[] paramArray = preatmentString.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                return paramArray;
            }
            else
                return null;
        }

        /// <summary>
        /// First entry wins, matched by a case-insensitive prefix "NAME=" and returning the text
        /// after '=' untrimmed: "scale=TRUE" for "SCALE" gives "TRUE", while "SCALE= TRUE" gives "
        /// TRUE", which later counts as no scaling. An entry like "METHOD =0" does not match at
        /// all.
        /// </summary>
        private string GetParameterValue(string parameter, string[] paramArray)
        {
            if (parameter != null && paramArray != null && paramArray.Length > 0)
            {
                foreach (string paramLine in paramArray)
                {
                    if (paramLine.StartsWith(parameter + "=", StringComparison.CurrentCultureIgnoreCase))
                        return paramLine.Substring(parameter.Length + 1);
                }

            }
            return null;

        }

        /// <summary>
        /// True only when the key exists and maps to a non-null value.
        /// </summary>
        private bool DictionaryContains(string key, Dictionary<string, string> parameter)
        {
            if (parameter != null && parameter.ContainsKey(key) && parameter[key] != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Constant answers to the host; IsDimensionChanged and IsAutopretreatment both report
        /// false regardless of parameters.
        /// </summary>
        public bool IsDimensionChanged()
        {
            return false;
        }

        public bool IsAutopretreatment()
        {
            return false;
        }

        public string GetShortName()
        {
            return "Fill Missing";
        }

        public string GetDescription()
        {
            return "Fill Missing";
        }

        public string GetMenuText()
        {
            // In Windows Forms menu text the '&' marks the following letter F as the access key.
            return "&Fill Missing...";
        }

        public string GetHintText()
        {
            return "Fill the missing value with Data";
        }

        #endregion

        #region IPlugin Members

        /// <summary>
        /// Keeps the host reference for the dialog path and always reports success.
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

        /// <summary>
        /// This version string is passed with the full type name into frmFillMissing.
        /// </summary>
        public string GetVersion()
        {
            return "1.0";
        }

        public Image GetIcon()
        {
            return Resources.fill_missing_16;
        }

        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        #endregion
    }
}
