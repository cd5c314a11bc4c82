/*
 * Reduces a matrix by averaging groups of consecutive columns or rows, either through the
 * frmReduceAverage dialog or, when no dialog is requested, from string parameters. ApplyTransform
 * picks the path. The dialog path hands the user's selection, factor and direction to
 * ReduceAverageWrapper, then copies headers (CopyHeaders) and metadata (SetAllMetadata) and writes
 * an audit line. The parameter path (ApplyAutoPretreatment) checks each parameter in turn and
 * returns either the reduced matrix or a warning matrix. Either way a non-null matrix is wrapped
 * in a Result with a single root Node.
 */
using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.Transform
{
    public class ReduceAverage : ITransform, IPlugin
    {
        /// <summary>
        /// Set by Initialize, which must run before a dialog-driven ApplyTransform, because that
        /// path passes app to the dialog and calls app.Audit on it.
        /// </summary>
        private IApplication app;
        #region ITransform Members

        /// <summary>
        /// Returns null when matrix is null, when the dialog is cancelled, or when the reduction
        /// yields no matrix. The dialog path is taken only when parameter holds "showdialog" with
        /// exactly "true". On that path the passed matrix only has to be non-null, since the data
        /// actually reduced is the dialog's SelectedMatrix.
        /// </summary>
        public IResult ApplyTransform(IMatrix matrix, Dictionary<string, string> parameter)
        {
            IResult result = null;
            IMatrix resultMatrix = null;

            if (matrix != null)
            {
                if (DictionaryContains("showdialog", parameter) && parameter["showdialog"] == "true") //show dialog
                {
                    using (frmReduceAverage dlg = new frmReduceAverage(app))
                    {
                        if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            ReduceAverageWrapper ravg = new ReduceAverageWrapper();
                            // The wait cursor covers the reduction and the metadata work, and is
                            // set back to Default once they finish.
                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                            resultMatrix = ravg.ReduceAverage(dlg.SelectedMatrix, dlg.Factor, dlg.Direction);                            
                            // Headers are copied only on success, and from the selected submatrix
                            // rather than InputMatrix, so header positions line up with the data
                            // that was reduced.
                            if (resultMatrix != null)
                                this.CopyHeaders(dlg.SelectedMatrix, resultMatrix, dlg.Factor, dlg.Direction);

                            // Metadata of the input matrix is copied first, skipping
                            // "internalname" so the new matrix keeps its own. This copy must come
                            // before SetAllMetadata, which reads the copied "numpretreat" to
                            // number the new pretreatment entry.
                            Dictionary<string, string> metadata = dlg.InputMatrix.GetAllMetadata();
                            foreach (string key in metadata.Keys)
                            {
                                if (key.CompareTo("internalname") != 0 && resultMatrix != null)
                                {
                                    resultMatrix.SetMetadata(key, metadata[key]);
                                }
                            }

                            if (resultMatrix != null)
                            {
                                // A selected matrix named "Spectra" yields "Spectra_Reduced".
                                resultMatrix.SetName(dlg.SelectedMatrix.GetName() + "_Reduced");
                                this.SetAllMetadata(resultMatrix, dlg.InputMatrix, dlg.SelectedRowRange, dlg.SelectedColumnRange, dlg.Direction, dlg.Factor);
                                this.app.Audit(GetUserLogString(dlg.InputMatrix, dlg.SelectedRowRange, dlg.SelectedColumnRange, dlg.Direction, dlg.Factor));
                            }

                            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        }
                    }
                }
                else
                {
                    resultMatrix = this.ApplyAutoPretreatment(matrix, parameter);
                }
            }

            // A warning matrix from the parameter path is non-null as well, so it is returned in a
            // Result just like a reduced matrix.
            if (resultMatrix != null)
            {
                result = new Result(resultMatrix.GetName());
                result.SetMetadata("creator", this.GetType().FullName);
                Node node = new Node(resultMatrix);
                result.AddRootNode(node);
            }
            return result;
        }

        /// <summary>
        /// Checks parameters in a fixed order (DIRECTION, then FACTOR, then ROWRANGE and COLRANGE)
        /// and returns a warning matrix naming the first one that fails. The result is null only
        /// when the native reduction itself returns null.
        /// </summary>
        private IMatrix ApplyAutoPretreatment(IMatrix matrix, Dictionary<String, String> parameters)
        {
            IMatrix retMatrix = null;
            long numVariables = matrix.GetSize(RC.COL);
            int direction = 0; //0 is vertical
            // A missing or unparsable DIRECTION gives the same warning as a value that is neither
            // ReduceDirection value.
            if (DictionaryContains("DIRECTION", parameters) && int.TryParse(parameters["DIRECTION"], out direction))
            {
                if (direction == (int)ReduceDirection.ALONG_COLUMNS || direction == (int)ReduceDirection.ALONG_ROWS)
                {
                    // totalLines is the length of the dimension being reduced: the column count
                    // for ALONG_COLUMNS, otherwise the row count. FACTOR must lie in
                    // 2..totalLines, so for a 100×10 matrix reduced along columns, 10 passes and
                    // 11 fails. This bound uses the full matrix, before ROWRANGE and COLRANGE
                    // narrow it.
                    long totalLines = 0;
                    if (direction == (int)ReduceDirection.ALONG_COLUMNS)
                        totalLines = matrix.GetSize(RC.COL);
                    else
                        totalLines = matrix.GetSize(RC.ROW);
                    long factor = 0;
                    if (DictionaryContains("FACTOR", parameters) && long.TryParse(parameters["FACTOR"], out factor)
                            && factor >= 2 && factor <= totalLines)
                    {
                        //row range and column range produce selected range
                        if (DictionaryContains("ROWRANGE", parameters) && DictionaryContains("COLRANGE", parameters))
                        {
                            String rowRangeStr = parameters["ROWRANGE"];
                            String colRangeStr = parameters["COLRANGE"];
                            // Both ranges are required and must parse to non-empty lists. The
                            // submatrix built from them, not the full matrix, is what gets
                            // reduced.
                            List<int> rowList = RangeParserControl.GetList(rowRangeStr);
                            List<int> colList = RangeParserControl.GetList(colRangeStr);
                            if (rowList != null && colList != null && rowList.Count > 0 && colList.Count > 0)
                            {
                                ReduceAverageWrapper ravg = new ReduceAverageWrapper();
                                MatrixRange range = new MatrixRange("range", new List<int>[] { rowList, colList }, matrix);
                                IMatrix selectedMatrix = range.GetAsMatrix(false);
                                IMatrix result = ravg.ReduceAverage(selectedMatrix, factor, direction);
                                if (result != null)
                                {
                                    retMatrix = result;
                                    // This path records only SOURCE, FACTOR and DIRECTION under
                                    // upper-case keys. It does not copy input metadata, set
                                    // headers or write an audit line.
                                    retMatrix.SetName(matrix.GetName() + "_Reduced");
                                    retMatrix.SetMetadata("SOURCE", matrix.GetInternalName());
                                    retMatrix.SetMetadata("FACTOR", factor.ToString());
                                    retMatrix.SetMetadata("DIRECTION", direction.ToString());
                                }
                            }
                            else
                                retMatrix = Matrix.CreateWarningMatrix("Specified row or column range(s) are invalid.");
                        }
                        else
                            retMatrix = Matrix.CreateWarningMatrix("Row and column range not specified or specified range(s) are invalid.");
                    }
                    else
                        retMatrix = Matrix.CreateWarningMatrix("Reduction factor not specified or specified reduction factor is invalid.");
                }
                else
                {
                    retMatrix = Matrix.CreateWarningMatrix("Reduction direction not specified or specified reduction direction is invalid.");
                }
            }
            else
            {
                retMatrix = Matrix.CreateWarningMatrix("Reduction direction not specified or specified reduction direction is invalid.");
            }

            return retMatrix;
        }


        /// <summary>
        /// True only when the dictionary exists, holds the key and the value is non-null. A null
        /// parameter dictionary therefore sends ApplyTransform to the parameter path, which answers
        /// with its direction warning.
        /// </summary>
        private bool DictionaryContains(String key, Dictionary<String, String> parameter)
        {
            if (parameter != null && parameter.ContainsKey(key) && parameter[key] != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives the reduced matrix one header per averaged group, taking for each header line the
        /// header of the group's middle element along the reduced dimension; headers on the other
        /// dimension are copied whole. Nothing happens for a factor below 2 or an unknown
        /// direction.
        /// </summary>
        private void CopyHeaders(IMatrix inputMatrix, IMatrix outputMatrix, long factor, int direction)
        {
            if (factor >= 2)
            {
                if (direction == (int)ReduceDirection.ALONG_COLUMNS || direction == (int)ReduceDirection.ALONG_ROWS)
                {
                    int nRows = (int)inputMatrix.GetSize(RC.ROW);
                    int nCols = (int)inputMatrix.GetSize(RC.COL);
                    int nRowHeaders = inputMatrix.GetHeaderCount(RC.ROW);
                    int nColHeaders = inputMatrix.GetHeaderCount(RC.COL);
                    outputMatrix.SetHeaderCount(RC.ROW, nRowHeaders);
                    outputMatrix.SetHeaderCount(RC.COL, nColHeaders);
                    // offset is the zero-based position of the chosen element within a group.
                    // Factor 3 gives 1, the middle of three; factor 4 gives 2-1 = 1, the lower of
                    // the two middle elements.
                    int offset = (int)factor / 2;
                    if (factor % 2 == 0)
                        offset--; //special case for even factor - use lower value of two "middle" values

                    if (direction == (int)ReduceDirection.ALONG_COLUMNS)
                    {
                        for (int i = 0; i < nColHeaders; i++)
                        {
                            List<object> headerList = new List<object>();
                            // count runs from 1 to factor through each group and wraps back to 1;
                            // a header is taken when count equals offset+1. With 10 columns and
                            // factor 3, columns 2, 5 and 8 (1-based) are taken.
                            int count = 1;
                            for (int j = 1; j <= nCols; j++)
                            {
                                if (count == (offset + 1))
                                {
                                    object header = inputMatrix.GetHeader(RC.COL, i, j - 1);
                                    headerList.Add(header);
                                }
                                if (count == factor)
                                {
                                    count = 1;
                                }
                                else
                                {
                                    count++;
                                }
                            }

                            //handle if remainder
                            if (headerList.Count == outputMatrix.GetSize(RC.COL) - 1)
                            {
                                // A final partial group shorter than offset+1 contributes no
                                // header, which leaves the list one short, so the last input
                                // header fills the gap. In the example the output has (10-1)/3+1 =
                                // 4 columns but only three were picked, so column 10 supplies the
                                // fourth.
                                headerList.Add(inputMatrix.GetHeader(RC.COL, i, nCols - 1));
                            }

                            if (headerList.Count == outputMatrix.GetSize(RC.COL))
                            {
                                // Headers are set only when the count matches the output size
                                // exactly; otherwise this header line is left as the output
                                // already had it.
                                outputMatrix.SetHeaders(RC.COL, i, headerList.ToArray());
                            }
                        }

                        // A column reduction leaves rows untouched, so row headers are copied
                        // unchanged.
                        Matrix.CopyRowHeaders(inputMatrix, outputMatrix);
                    }
                    else
                    {
                        // Same selection as the column branch, applied to row headers; column
                        // headers are then copied unchanged.
                        for (int i = 0; i < nRowHeaders; i++)
                        {
                            List<object> headerList = new List<object>();
                            int count = 1;
                            for (int j = 1; j <= nRows; j++)
                            {
                                if (count == (offset + 1))
                                {
                                    object header = inputMatrix.GetHeader(RC.ROW, i, j - 1);
                                    headerList.Add(header);
                                }
                                if (count == factor)
                                {
                                    count = 1;
                                }
                                else
                                {
                                    count++;
                                }
                            }

                            //handle if remainder
                            if (headerList.Count == outputMatrix.GetSize(RC.ROW) - 1)
                            {
                                headerList.Add(inputMatrix.GetHeader(RC.ROW, i, nRows - 1));
                            }
                            if (headerList.Count == outputMatrix.GetSize(RC.ROW))
                            {
                                outputMatrix.SetHeaders(RC.ROW, i, headerList.ToArray());
                            }
                        }

                        Matrix.CopyColumnHeaders(inputMatrix, outputMatrix);
                    }
                }
            }
        }

        /// <summary>
        /// Records provenance on the result: a "source" link to the input, a numbered pretreatment
        /// entry for this step and a readable "origin" text. A null row or column range is recorded
        /// as the full span, e.g. "1-50" for a 50-row input.
        /// </summary>
        private void SetAllMetadata(IMatrix outputMatrix, IMatrix inputMatrix, MatrixRowRange rowRange, MatrixColumnRange colRange, int direction, long factor)
        {
            outputMatrix.SetMetadata("source", inputMatrix.GetInternalName());
            int nRows = (int)inputMatrix.GetSize(RC.ROW);
            int nCols = (int)inputMatrix.GetSize(RC.COL);
            string rowRangeString = string.Empty;
            string colRangeString = string.Empty;

            if (rowRange == null)
            {
                rowRangeString = "1-" + nRows;
            }
            else
            {
                rowRangeString = rowRange.Range;
            }

            if (colRange == null)
            {
                colRangeString = "1-" + nCols;
            }
            else
            {
                colRangeString = colRange.Range;
            }

            //Handle multiple Pretreatment Info
            //get the number of pretreatment
            Dictionary<string, string> allMetaData = outputMatrix.GetAllMetadata();
            // The counter continues the chain carried over in the copied input metadata. An
            // existing "numpretreat" of 2 becomes 3 and the entry is stored as "pretreatment3";
            // with no counter present the entry is "pretreatment1".
            int iNumPretreat = 1;
            if (allMetaData != null && allMetaData.ContainsKey("numpretreat") && int.TryParse(allMetaData["numpretreat"], out iNumPretreat))
            {
                iNumPretreat = iNumPretreat + 1;
            }
            outputMatrix.SetMetadata("numpretreat", iNumPretreat.ToString());
            //create corresponding metadata for pretreatment and pretreatment information
            string strPretreat = "pretreatment" + iNumPretreat.ToString();

            // Semicolon-separated KEY=value pairs ending with a URS text. ROWS and COLS give the
            // input matrix's full size, not the selection's.
            string pretreatment = "TRANS=" + this.GetType().Name + ";CREATOR=" + this.GetType().FullName + ";VERSION=" + this.GetVersion() + ";ROWRANGE=" + rowRangeString + ";COLRANGE=" + colRangeString
                                                + ";ROWS=" + nRows + ";COLS=" + nCols + ";DIRECTION=" + direction + ";FACTOR=" + factor + ";";
            string userStudyLog = "Direction : " + direction + ", Factor : " + factor;
            pretreatment += "URS=" + userStudyLog;
            outputMatrix.SetMetadata(strPretreat, pretreatment);

            // Size here is the reduced output's, while the pretreatment entry above records the
            // input's size.
            string origin = "Name : " + outputMatrix.GetName() + Environment.NewLine
                                + "Size : " + outputMatrix.GetSize(RC.ROW) + " X " + outputMatrix.GetSize(RC.COL) + Environment.NewLine
                                + "Created : " + DateTime.Now.ToString() + Environment.NewLine
                                + "Applied Transformation : " + this.GetType().Name + Environment.NewLine
                                + "Direction : " + direction + Environment.NewLine
                                + "Factor : " + factor + Environment.NewLine;
            outputMatrix.SetMetadata("origin", origin);

        }

        /// <summary>
        /// Builds the line passed to app.Audit, using the same full-span default for a null range
        /// as SetAllMetadata.
        /// </summary>
        private string GetUserLogString(IMatrix inputMatrix, MatrixRowRange rowRange, MatrixColumnRange colRange, int direction, long factor)
        {
            string log = string.Empty;
            log += "Applied " + this.GetType().Name + " transformation on \"" + inputMatrix.GetName() + "\"";
            log += ";Row range : " + (rowRange == null ? "1-" + inputMatrix.GetSize(RC.ROW) : rowRange.Range);
            log += ";Column range : " + (colRange == null ? "1-" + inputMatrix.GetSize(RC.COL) : colRange.Range);
            log += ";Direction : " + direction;
            log += ";Factor : " + factor;
            return log;
        }

        /// <summary>
        /// The reduced dimension shrinks to n/factor rounded up, so dimensions always change.
        /// </summary>
        public bool IsDimensionChanged()
        {
            return true;
        }

        public bool IsAutopretreatment()
        {
            return false;
        }

        public string GetShortName()
        {
            return "Reduce Average Transform";
        }

        public string GetDescription()
        {
            return "Reduce Average Transformation";
        }

        public string GetMenuText()
        {
            return "&Reduce (Average)...";
        }

        public string GetHintText()
        {
            return "Reduces the matrix size by averaging samples or variables";
        }

        #endregion

        #region IPlugIn Member

        /// <summary>
        /// Stores the host used for the dialog, audit logging and help, and reports success
        /// unconditionally.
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
        /// This string is written as VERSION into each pretreatment metadata entry.
        /// </summary>
        public string GetVersion()
        {
            return "1.0";
        }

        public System.Drawing.Image GetIcon()
        {
            return Properties.Resources.Reduce_average_16;
        }

        #endregion

        #region ITransform Member

        /// <summary>
        /// Accepts any parameters; all checking happens in ApplyTransform.
        /// </summary>
        public bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        #endregion

    }
}
