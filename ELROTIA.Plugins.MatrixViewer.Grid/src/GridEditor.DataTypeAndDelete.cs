/*
 * Converts the data type of selected grid rows or columns to date, numeric, category or plain
 * text, deletes selected rows or columns, and fills the grid from one layer of a three-dimensional
 * matrix. ChangeDataType works in two passes. The first walks the sorted selection and builds one
 * DataTypeHandler per changed row or column, plus a GridCell per affected cell holding the old
 * text and the parsed value. The second writes those values back, resets each touched row's or
 * column's editor, format, combo list and type, and packs cells and handlers into one undo entry.
 * Selecting column headers converts rows, and other selections convert columns. Delete routes to
 * row or column deletion in the same way, then either pushes the undo entries itself or hands them
 * back for batch use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using System.Diagnostics;
using System.Globalization;
using ELROTIA.Interfaces;
using TooltipControl;

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class GridEditor : C1FlexGrid
    {
        /// <summary>
        /// Basically handle what will be done when Change Data Type toolstripmenu item is clicked
        /// </summary>
        /// <param name="type"></param>
        /// <param name="list"></param>
        #region Specific data type change
        public void ChangeDataType(Type type, Object list)
        {
            // The whole conversion runs inside one try block. An exception at any step is logged
            // and swallowed, and steps already applied to the grid stay in place. That includes
            // reading rowList[0] or columnList[0] when the selection is empty.
            try
            {
                // dataType stays Unknown through the column-header path. In the column path it
                // ends as the type of the last column that was actually changed.
                DataType dataType = DataType.Unknown;
                List<GridCell> dirty = new List<GridCell>();
                // Both selection lists are sorted ascending first, so the cells in dirty come
                // grouped by row or by column in index order. The apply pass relies on this
                // grouping when it detects the start of a new row or column.
                rowList.Sort();
                columnList.Sort();

                // One handler per converted row or column, carrying the orientation (0 for a row,
                // 1 for a column), the index, the new and old custom type, and the new and old
                // format. This lets undo restore the type settings as well as the values.
                List<DataTypeHandler> dataTypeHandler = new List<DataTypeHandler>();
                bool isGernalChange = false;
                // With column headers selected, each selected row is converted across every
                // non-fixed column. Row cells are tagged through GridCell.RowDataType, which is
                // how the apply pass tells them apart from column cells.
                if (selectionType == SelectionType.ColumnHeader)
                {
                    DataType headerDataType = DataType.Unknown;
                    // Row indices go into the audit range text as they are, unlike the column path
                    // below, which first shifts them by Cols.Fixed.
                    string rangeString = ELROTIA.Interfaces.RangeParserControl.GetRangeString(rowList);
                    int rowIndex = 0;
                    int index = rowList[0];
                    for (; rowIndex < rowList.Count; rowIndex++)
                    {
                        index = rowList[rowIndex];//when mouse is selected and drag, the index is not in order
                        // Date target: every non-fixed cell of the row is recorded. Text that
                        // DateTime.TryParse accepts keeps its parsed value. Anything else,
                        // including an empty cell, gets null as new data and is cleared when
                        // applied, while its old text stays in the GridCell for undo. Rows already
                        // typed DateTime get no handler and no cells.
                        if (type == typeof(DateTime))
                        {
                            if (Rows[index].DataType != type)
                            {
                                DataTypeHandler handler = new DataTypeHandler(0, index, DataType.Date, MappedSystemTypeToCustomType(Rows[index].DataType, Rows[index].ComboList), 
                                                       datetimeFormat,Rows[index].Format);
                                dataTypeHandler.Add(handler);

                                for (int columnIndex = Cols.Fixed; columnIndex < Cols.Count; columnIndex++)
                                {
                                    String value = this[index, columnIndex] == null ? String.Empty : this[index, columnIndex].ToString();
                                    DateTime result;
                                    bool succeed = DateTime.TryParse(value, out result);
                                    if (succeed)
                                    {
                                        GridCell cell = new GridCell(index, columnIndex, value, result);
                                        cell.RowDataType = DataType.Date;
                                        dirty.Add(cell);
                                    }
                                    else
                                    {
                                        GridCell cell = new GridCell(index, columnIndex, value, null);
                                        cell.RowDataType = DataType.Date;
                                        dirty.Add(cell);
                                        isGernalChange = true;
                                    }
                                }
                                headerDataType = DataType.Date;
                            }
                        }
                        else if (type == typeof(float))
                        {
                            //will not handle convert from category to numeric by still contain values \
                            //such conversion will cause data loss
                            if (Rows[index].DataType != type)
                            {
                                // Numeric target, following the same pattern with float.TryParse
                                // in the current culture. For example, "3.5" is recorded with new
                                // data 3.5f, while "n/a" or an empty cell is recorded with null
                                // and will be cleared.
                                DataTypeHandler handler = new DataTypeHandler(0, index, DataType.Numeric, MappedSystemTypeToCustomType(Rows[index].DataType, Rows[index].ComboList), numericFormat,Rows[index].Format);
                                dataTypeHandler.Add(handler);

                                for (int columnIndex = Cols.Fixed; columnIndex < Cols.Count; columnIndex++)
                                {
                                    String value = this[index, columnIndex] == null ? String.Empty : this[index, columnIndex].ToString();
                                    float result;
                                    bool succeed = float.TryParse(value, out result);
                                    if (succeed)
                                    {
                                        GridCell cell = new GridCell(index, columnIndex, value, result);
                                        cell.RowDataType = DataType.Numeric;
                                        dirty.Add(cell);
                                    }
                                    else
                                    {
                                        GridCell cell = new GridCell(index, columnIndex, value, null);
                                        cell.RowDataType = DataType.Numeric;
                                        dirty.Add(cell);
                                        isGernalChange = true;
                                    }
                                }
                                headerDataType = DataType.Numeric;
                            }
                        }
                        else if (type == typeof(string) && list != null)
                        {
                            // Category target for rows. Cell values are left untouched. Only the
                            // null cells of a previously numeric row are recorded, with null old
                            // and new data, so they belong to the undo range.
                            if (Rows[index].DataType != type || list == null)
                            {
                                DataTypeHandler handler = new DataTypeHandler(0, index, DataType.Category, MappedSystemTypeToCustomType(Rows[index].DataType, Rows[index].ComboList),
                                                                               list.ToString(),Rows[index].Format);
                                dataTypeHandler.Add(handler);

                                if (Rows[index].DataType == typeof(float))
                                {
                                    for (int columnIndex = Cols.Fixed; columnIndex < Cols.Count; columnIndex++)
                                    {
                                        if (this[index, columnIndex] == null)
                                        {
                                            GridCell cell = new GridCell(index, columnIndex, null, null);
                                            cell.RowDataType = DataType.Category;
                                            dirty.Add(cell);
                                            isGernalChange = true;  
                                        }                                      
                                    }
                                }
                                // The row's editor, format, combo list and type are changed right
                                // here. A row that records no dirty cells is therefore still
                                // converted, even though the apply pass never visits it.
                                Rows[index].Editor = null;
                                Rows[index].Format = null;
                                Rows[index].ComboList = list.ToString();
                                Rows[index].DataType = typeof(string);
                                headerDataType = DataType.Category;
                            }
                        }
                        else
                        {
                            // Plain text target for rows. It also runs for a row already typed
                            // string that still carries a combo list, which turns a category row
                            // back into plain text. As with category, only null cells from a
                            // numeric row are recorded, and the row settings are changed directly
                            // below.
                            if (Rows[index].DataType != type || Rows[index].ComboList != string.Empty)
                            {
                                DataTypeHandler handler = new DataTypeHandler(0, index, DataType.String, MappedSystemTypeToCustomType(Rows[index].DataType, Rows[index].ComboList), 
                                                                              String.Empty,Rows[index].Format);
                                dataTypeHandler.Add(handler);

                                if (Rows[index].DataType == typeof(float))// previous is numeric
                                {
                                    for (int columnIndex = Cols.Fixed; columnIndex < Cols.Count; columnIndex++)
                                    {
                                        if (this[index, columnIndex] == null)
                                        {
                                            GridCell cell = new GridCell(index, columnIndex, null, null);
                                            cell.RowDataType = DataType.String;
                                            dirty.Add(cell);
                                            isGernalChange = true;
                                        }
                                    }
                                }

                                Rows[index].DataType = typeof(string);
                                Rows[index].Format = null;
                                Rows[index].ComboList = "";
                                headerDataType = DataType.String;

                            }
                        }
                    }

                    // One audit line covers the whole selection and names the last type set. If no
                    // row needed changing, Unknown is written.
                    AddAudit(String.Format("column headers {0} changed to {1} on {2}", rangeString, headerDataType.ToString(), matrix.GetName()));       
                }
                else
                {
                    // For every other selection the selected columns are converted. The range text
                    // shows positions relative to the first non-fixed column: with Cols.Fixed = 1,
                    // selected columns 1, 2 and 5 appear as 0, 1 and 4. An index below Cols.Fixed
                    // is kept as is.
                    List<Int32> tempRowList = new List<Int32>();
                    for (int k = 0; k < columnList.Count; k++)
                    {
                        if ((columnList[k] - Cols.Fixed) >= 0)
                        {
                            tempRowList.Add(columnList[k] - Cols.Fixed);
                        }
                        else
                        {
                            tempRowList.Add(columnList[k]);
                        }
                    }
                    string rangeString = ELROTIA.Interfaces.RangeParserControl.GetRangeString(tempRowList);
                    // Converting columns to category goes through the frmCategoryConvertor dialog,
                    // which is handed this grid. No cells or handlers are recorded here, so the
                    // apply pass and the undo step below do nothing for this case. On OK, an audit
                    // line is written and EnableLevel learns whether any category column exists.
                    if (type == typeof(string) && list != null)
                    {

                            frmCategoryConvertor cai = new frmCategoryConvertor(this);

                            if (cai.ShowDialog() == DialogResult.OK)
                            {
                                AddAudit(String.Format("columns {0} changed to category on {1}", rangeString, matrix.GetName()));

                                if (EnableLevel != null)
                                {
                                    EnableLevel(HasCategoryColumn);
                                }
                            }
                    }
                    else
                    {
                        int columnIndex = 0;
                        int index = columnList[0];
                        // Each selected column is compared with its current settings and skipped
                        // when it already has the requested type.
                        for (; columnIndex < columnList.Count; columnIndex++)
                        {
                            index = columnList[columnIndex];//when mouse is selected and drag, the index is not in order
                            // Date target for a column. If the column was category and level mode
                            // is on, each non-empty cell holds a number that getLebelofCategory
                            // turns into its label, and the label is what gets parsed as a date.
                            // Otherwise the raw cell text is parsed.
                            if (type == typeof(DateTime))
                            {
                                if (Cols[index].DataType != type)
                                {
                                    //if it is from category convert to Datetime, display the data as the level data
                                    DataType dtOld = MappedSystemTypeToCustomType(Cols[index].DataType, Cols[index].ComboList);
                                    DataTypeHandler handler = new DataTypeHandler(1, index, DataType.Date, dtOld,
                                                                                   datetimeFormat, Cols[index].Format);

                                    for (int rowIndex = Rows.Fixed; rowIndex < Rows.Count; rowIndex++)
                                    {
                                        String temp = this[rowIndex, index] == null ? String.Empty : this[rowIndex, index].ToString();
                                        if (dtOld == DataType.Category && IsLevelMode)
                                        {
                                            if (temp.CompareTo(string.Empty) == 0)
                                            {
                                                temp = string.Empty;

                                            }
                                            else
                                            {
                                                temp = getLebelofCategory(index, (float)Convert.ToDouble(temp));
                                            }
                                        }
                                        DateTime result;
                                        bool succeed = DateTime.TryParse(temp, out result);
                                        if (succeed)
                                        {
                                            GridCell cell = new GridCell(rowIndex, index, temp, result);
                                            cell.ColumnDataType = DataType.Date;
                                            dirty.Add(cell);
                                        }
                                        else
                                        {
                                            GridCell cell = new GridCell(rowIndex, index, temp, null);
                                            cell.ColumnDataType = DataType.Date;
                                            dirty.Add(cell);
                                            isGernalChange = true;
                                        }
                                    }
                                    // After converting away from category, the column's
                                    // ActiveIndices entry is kept on the handler so undo can bring
                                    // the category back. The column's category record is then
                                    // removed.
                                    if (dtOld == DataType.Category)
                                    {
                                        //store the index of that column, use it for resuming the category.
                                        handler.CategoryData = ActiveIndices[index];
                                        //categary option is removed from the edit list, so record is removed and it does not have any effect for resume.
                                        RemoveCategoryDataWithoutUpdateIndex(index);
                                    }

                                    dataTypeHandler.Add(handler);
                                    // EnableLevel receives whether any category column is left.
                                    // When none is, level display is switched off, so isShowLevel
                                    // never stays on without a category column.
                                    if (EnableLevel != null)
                                    {
                                        EnableLevel(HasCategoryColumn);
                                        if (!HasCategoryColumn)
                                        {
                                            isShowLevel = false;
                                        }
                                    }
                                    dataType = DataType.Date;
                                    // Numeric and date columns drop back to the default text
                                    // color, replacing any color a previous type applied.
                                    Cols[index].StyleNew.ForeColor = defaultForeColor;
                                }
                            }
                            else if (type == typeof(float))
                            {
                                // Numeric target for a column. For a former category column with
                                // level mode off, GetIndexofCategory supplies the cell's category
                                // index as the number, and a NaN index yields an empty string.
                                // With level mode on, the cell text is parsed as it is.
                                if (Cols[index].DataType != type)
                                {
                                    DataType dtOld = MappedSystemTypeToCustomType(Cols[index].DataType, Cols[index].ComboList);
                                    DataTypeHandler handler
                                        = new DataTypeHandler(1, index, DataType.Numeric, dtOld, numericFormat, Cols[index].Format);

                                    for (int rowIndex = Rows.Fixed; rowIndex < Rows.Count; rowIndex++)
                                    {
                                        String temp = this[rowIndex, index] == null ? String.Empty : this[rowIndex, index].ToString();
                                        String displayData = temp;
                                        if (dtOld == DataType.Category)
                                        {
                                            if (IsLevelMode)
                                            {
                                                if (temp.CompareTo(string.Empty) == 0)
                                                {
                                                    temp = string.Empty;
                                                }


                                            }
                                            else
                                            {
                                                double value = GetIndexofCategory(rowIndex, index);

                                                // Double.CompareTo treats NaN as equal to NaN, so
                                                // this test is true exactly when the index is NaN,
                                                // which an == comparison would never detect.
                                                if (value.CompareTo(double.NaN) == 0)
                                                {
                                                    temp = string.Empty;
                                                }
                                                else
                                                {
                                                    temp = value.ToString();
                                                }
                                            }
                                        }

                                        float result;
                                        // The parse reads temp, which holds the category index for
                                        // a category column and the original text otherwise. temp
                                        // is kept as DisplayData, and the numeric apply step writes
                                        // DisplayData into the grid.
                                        bool succeed = float.TryParse(temp, out result);
                                        if (succeed)
                                        {
                                            // Old data is the original cell text and new data is
                                            // the parsed float. For a column that was plain text
                                            // and holds "4.2", old data and DisplayData are both
                                            // "4.2" and new data is 4.2f. For a former category
                                            // column, DisplayData is the index text instead.
                                            GridCell cell = new GridCell(rowIndex, index, displayData, result);
                                            cell.DisplayData = temp;
                                            cell.ColumnDataType = DataType.Numeric;
                                            dirty.Add(cell);
                                        }
                                        else
                                        {
                                            GridCell cell = new GridCell(rowIndex, index, displayData, null);
                                            // A failed parse gets null DisplayData, and since the
                                            // apply pass writes DisplayData for numeric columns,
                                            // the cell is cleared.
                                            cell.DisplayData = null;
                                            cell.ColumnDataType = DataType.Numeric;
                                            dirty.Add(cell);
                                            isGernalChange = true;
                                        }
                                    }

                                    if (dtOld == DataType.Category)
                                    {
                                        //store the index of that column, use it for resuming the category.
                                        handler.CategoryData = ActiveIndices[index];
                                        //categary option is removed from the edit list, so record is removed and it does not have any effect for resume.
                                        RemoveCategoryDataWithoutUpdateIndex(index);
                                    }
                                    dataTypeHandler.Add(handler);

                                    if (EnableLevel != null)
                                    {
                                        EnableLevel(HasCategoryColumn);
                                        if (!HasCategoryColumn)
                                        {
                                            isShowLevel = false;
                                        }
                                    }
                                    dataType = DataType.Numeric;
                                    Cols[index].StyleNew.ForeColor = defaultForeColor;
                                }
                            }
                            else
                            {
                                // Plain text target for a column. It also runs for a string column
                                // that still has a combo list.
                                if (Cols[index].DataType != type || Cols[index].ComboList != String.Empty)
                                {
                                    DataType dtOld = MappedSystemTypeToCustomType(Cols[index].DataType, Cols[index].ComboList);
                                    DataTypeHandler handler = new DataTypeHandler(1, index, DataType.String, dtOld, String.Empty,Cols[index].Format);

                                    if (dtOld == DataType.Category)//if Category, need to update the text value of the cell
                                    {


                                        // Every row of a former category column is recorded with
                                        // the same text as old and new data. In level mode that
                                        // text is the label from getLebelofCategory in place of
                                        // the stored number.
                                        for (int rowIndex = Rows.Fixed; rowIndex < Rows.Count; rowIndex++)
                                        {
                                            String temp = this[rowIndex, index] == null ? String.Empty : this[rowIndex, index].ToString();
                                            if (IsLevelMode)
                                            {
                                                if (temp.CompareTo(string.Empty) == 0)
                                                {
                                                    temp = string.Empty;

                                                }
                                                else
                                                {
                                                    temp = getLebelofCategory(index, (float)Convert.ToDouble(temp));
                                                }
                                            }
                                            GridCell cell = new GridCell(rowIndex, index, temp, temp);
                                            cell.ColumnDataType = DataType.String;
                                            dirty.Add(cell);
                                            isGernalChange = true;
                                        }
                                    }
                                    // A column that was numeric records only its null cells, so
                                    // they join the undo range with null old and new data.
                                    if (Cols[index].DataType == typeof(float))
                                    {
                                        for (int rowIndex = Rows.Fixed; rowIndex < Rows.Count; rowIndex++)
                                        {
                                            if (this[rowIndex, index] == null)
                                            {
                                                GridCell cell = new GridCell(rowIndex, index, null, null);
                                                cell.ColumnDataType = DataType.String;
                                                dirty.Add(cell);
                                                isGernalChange = true;
                                            }
                                        }
                                    }

                                    // The column's settings switch to string here. A column that
                                    // records no cells, such as a former date column, is therefore
                                    // still converted even though the apply pass never visits it.
                                    Cols[index].DataType = typeof(string);
                                    Cols[index].Format = null;
                                    Cols[index].ComboList = "";
                                    if (dtOld == DataType.Category)
                                    {
                                        //store the index of that column, use it for resuming the category.
                                        handler.CategoryData = ActiveIndices[index];
                                        //categary option is removed from the edit list, so record is removed and it does not have any effect for resume.
                                        RemoveCategoryDataWithoutUpdateIndex(index);
                                    }
                                    dataTypeHandler.Add(handler);

                                    if (EnableLevel != null)
                                    {
                                        EnableLevel(HasCategoryColumn);
                                        if (!HasCategoryColumn)
                                        {
                                            isShowLevel = false;
                                        }
                                    }
                                    dataType = DataType.String;
                                    // Only non-fixed columns get the string foreground color;
                                    // fixed header columns keep their style.
                                    if (index >= Cols.Fixed)
                                    {
                                       Cols[index].StyleNew.ForeColor = stringColor;

                                    }
                                }
                            }
                        }
                        // Row-header selections also come through this column path. They are
                        // audited as row headers even though columns were converted.
                        if (selectionType == SelectionType.RowHeader)
                        {
                            AddAudit(String.Format("row headers {0} changed to {1} on {2}",
                                rangeString, dataType.ToString(), matrix.GetName()));
                        }
                        else
                        {
                            // A numeric change writes the literal "Numeric" into the audit text,
                            // while other types use the enum name of dataType.
                            if (dataType.ToString() == DataType.Numeric.ToString())
                            {
                                AddAudit(String.Format("columns {0} changed to {1} on {2}",
                                    rangeString, "Numeric", matrix.GetName()));
                            }
                            else
                            {
                                AddAudit(String.Format("columns {0} changed to {1} on {2}",
                                    rangeString, dataType.ToString(), matrix.GetName()));
                            }
                        }
                    }
                }

                DialogResult dialogResult = System.Windows.Forms.DialogResult.OK;

                if (dialogResult == DialogResult.OK)
                {
                    // The apply pass runs when any cell or handler was recorded. Cells from the
                    // row path carry a RowDataType. Cells from the column path keep RowDataType
                    // Unknown and set only ColumnDataType, and that difference picks the branch
                    // for each cell.
                    if (dirty.Count > 0 || dataTypeHandler.Count > 0)
                    {
                        GridCellRange cellRange = new GridCellRange(dirty);
                        // current holds the last row or column whose settings were reset. Because
                        // dirty is grouped by line, each row or column is reset once, when its
                        // first cell is reached.
                        int current = -1;
                        foreach (GridCell cell in dirty)
                        {
                            if (cell.RowDataType == DataType.Unknown)
                            {
                                if (dataType == DataType.Category)
                                {
                                    if (!isShowLevel)
                                    {
                                        // A category write happens only while level display is
                                        // off; otherwise the cell keeps what it shows.
                                        this[cell.RowIndex, cell.ColumnIndex] = cell.NewData;
                                    }
                                }
                                else if (dataType == DataType.Numeric)
                                {
                                    // Numeric column cells receive DisplayData, which for a former
                                    // category column is the index text rather than the category
                                    // text.
                                    this[cell.RowIndex, cell.ColumnIndex] = cell.DisplayData;
                                }
                                else
                                {
                                    this[cell.RowIndex, cell.ColumnIndex] = cell.NewData;
                                }

                                // A column's settings are reset after its first cell has been
                                // written. list is reassigned from the column's current combo list
                                // before that list is cleared, so for a string target the combo
                                // list the column had at this point is written back, not the
                                // caller's argument.
                                if (current != cell.ColumnIndex)
                                {
                                    current = cell.ColumnIndex;
                                    Cols[cell.ColumnIndex].Editor = null;
                                    Cols[cell.ColumnIndex].Format = null;
                                    list = Cols[cell.ColumnIndex].ComboList;
                                    Cols[cell.ColumnIndex].ComboList = string.Empty;
                                    if (type == typeof(float))
                                    {
                                        Cols[cell.ColumnIndex].Format = numericFormat;
                                    }
                                    else if (type == typeof(DateTime))
                                    {
                                        Cols[cell.ColumnIndex].Format = datetimeFormat;
                                    }
                                    else if (list != null && type == typeof(string))
                                    {
                                        Cols[cell.ColumnIndex].ComboList = list.ToString();
                                    }
                                    Cols[cell.ColumnIndex].DataType = type;
                                }
                            }
                            else
                            {
                                // Row cells reset their row before any cell of it is written. The
                                // type is set to the requested one, and a format or combo list is
                                // chosen by type in the same way as for columns.
                                if (current != cell.RowIndex)
                                {
                                    current = cell.RowIndex;
                                    Rows[cell.RowIndex].Editor = null;
                                    Rows[cell.RowIndex].Format = null;
                                    Rows[cell.RowIndex].ComboList = string.Empty;
                                    Rows[cell.RowIndex].DataType = type;
                                    if (type == typeof(float))
                                    {
                                        Rows[cell.RowIndex].Format = numericFormat;
                                    }
                                    else if (type == typeof(DateTime))
                                    {
                                        Rows[cell.RowIndex].Format = datetimeFormat;
                                    }
                                    else if (list != null && type == typeof(string))
                                    {
                                        Rows[cell.RowIndex].ComboList = list.ToString();
                                    }
                                }
                                // In the row path dataType is still Unknown, so the else branch
                                // writes NewData, which is null for every failed parse.
                                if (dataType == DataType.Category)
                                {
                                    if (!isShowLevel)
                                    {
                                        this[cell.RowIndex, cell.ColumnIndex] = cell.NewData;
                                    }
                                }
                                else
                                {
                                    this[cell.RowIndex, cell.ColumnIndex] = cell.NewData;
                                }
                            }
                        }
                        // All cells and handlers form one undo entry bound to this grid. A single
                        // undo therefore restores both the values and the type settings of the
                        // whole selection.
                        cellRange.AddTypeHandler(dataTypeHandler);
                        cellRange.AssignControl = this;
                        AddUndo(cellRange);

                        // isMatrixChanged is set only when something was recorded; a call that
                        // changes nothing leaves it as it was.
                        isMatrixChanged = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, and the exception is not rethrown to the caller.
                Logger.Log("ChangeDataType() have issue " + ex.StackTrace,LogLevel.Exception);
            }
        }
        #endregion

        /// <summary>
        /// Deletes the selected rows or columns and returns their undo entries. It returns null
        /// when editing is off, when the delete dialog is cancelled, or when nothing is selected.
        /// When the selection matches neither row nor column deletion, it returns an empty list.
        /// With isBatch true the entries are only returned, so a caller can group several
        /// deletions; otherwise each one is pushed onto the undo stack here.
        /// </summary>
        public List<IUndoRedo> Delete(bool isBatch, int count)
            {
                // Check whether the whole view is readOnly or not...
                if (!(AllowEditing))
                {
                    return null;
                }
                List<IUndoRedo> items = new List<IUndoRedo>();
                SelectionType sType = SelectionType.None;
                // A plain cell selection could mean rows or columns, so frmDeleteDialog asks
                // which. Its DeletionType then decides the branch below.
                if (selectionType == SelectionType.Cell)
                {
                    Redraw = true;
                    frmDeleteDialog deleteDialog = new frmDeleteDialog();
                    if (deleteDialog.ShowDialog() == DialogResult.OK)
                    {
                        sType = deleteDialog.DeletionType;
                        Redraw = true;
                    }
                    else
                    {
                        Redraw = true;
                        return null;
                    }
                }
                else if (selectionType == SelectionType.None)
                {
                    // With no selection, the ActualValue callback, if subscribed, gets an error
                    // message and nothing is deleted.
                    if (ActualValue != null)
                    {
                        ActualValue("Invalid selection", 1);//error,be careful with the parameter here
                    }
                    return null;
                }

                // Column-header selections delete rows and row-header selections delete columns,
                // matching how ChangeDataType treats header selections. Redraw stays off while
                // DeleteRow runs and is switched back on afterwards.
                if (sType == SelectionType.Row || selectionType == SelectionType.Row || selectionType == SelectionType.ColumnHeader)
                {
                    Redraw = false;
                    List<IUndoRedo> rowDeletion = DeleteRow(count);
                    if (rowDeletion != null)
                    {
                        foreach (IUndoRedo undo in rowDeletion)
                        {
                            items.Add(undo);
                        }
                    }
                    // When at most one non-fixed row remains, the parent's delete menu is
                    // disabled. For example, with one fixed row and Rows.Count of 2, the last data
                    // row cannot be offered for deletion.
                    if (Rows.Count <= Rows.Fixed + 1)
                    {
                        parent.ChangeDeleteMenu(false);
                    }
                    Redraw = true;
                }
                else if (sType == SelectionType.Column || selectionType == SelectionType.Column || selectionType == SelectionType.RowHeader)
                {
                    Redraw = false;
                    List<IUndoRedo> columnDeletion = DeleteColumn(count);
                    if (columnDeletion != null)
                    {
                        foreach (IUndoRedo undo in columnDeletion)
                        {
                            items.Add(undo);
                        }
                    }
                    // Same rule for columns: with one fixed column and Cols.Count of 2, the delete
                    // menu is disabled.
                    if (Cols.Count <= Cols.Fixed + 1)
                    {
                        parent.ChangeDeleteMenu(false);
                    }
                    Redraw = true;
                }

                if (UpdateStatus != null)
                {
                    // The status handler receives the counts of non-fixed rows and columns left
                    // after the deletion.
                    UpdateStatus(Rows.Count - Rows.Fixed, Cols.Count - Cols.Fixed);
                }

                // Batch callers get the entries back without them being pushed, so they can record
                // the whole batch as they choose.
                if (!isBatch && items.Count > 0)
                {
                    foreach (IUndoRedo item in items)
                    {
                        AddUndo(item);
                    }
                }
                return items;
            }

        #region Utilities
        /// <summary>
        /// Fills the grid from one layer of the matrix, passed as the third index of each element,
        /// converting each value to the system type that matches the matrix's custom data type.
        /// Matrix position (row, column) goes to grid row row + GetHeaderCount(1) + 1 and grid
        /// column column + GetHeaderCount(0) + 1. With GetHeaderCount(1) = 2, matrix row 0 lands in
        /// grid row 3. Cells are written directly through the indexer, with no undo or audit entry.
        /// </summary>
        public void Set3DMatrix(int layer)
        {
            DataType dataType = matrix.GetDataType();
            DataType dType = dataType;

            Type type = MappedCustomTypeToSystemType(dType);
            for (int row = 0; row < matrix.GetSize(0); row++)
            {
                for (int column = 0; column < matrix.GetSize(1); column++)
                {
                    Object value = matrix.GetElement(new long[3] { row, column, layer });
                    string dValue = value == null ? string.Empty : value.ToString();

                    // Numeric matrix: a float that is not NaN is stored as it is. float.CompareTo
                    // treats NaN as equal to NaN, so a NaN value fails this test and falls through
                    // to parsing.
                    if (type == typeof(float))
                    {
                        if (value != null && value.GetType() == typeof(float))
                        {
                            if (((float)value).CompareTo(float.NaN) != 0)
                            {
                                this[row + matrix.GetHeaderCount(1) + 1, column + matrix.GetHeaderCount(0) + 1] = value;

                                continue;
                            }
                        }

                        float numericResult;
                        // Any other value is parsed from its text with NumberStyles.Any in the
                        // current culture. A NaN result or a failed parse leaves the cell null, so
                        // missing numbers show as empty cells.
                        bool isNumericSucceed = float.TryParse(dValue, NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out numericResult);
                        if (isNumericSucceed)
                        {
                            if (numericResult.CompareTo(float.NaN) == 0)
                            {
                                this[row + matrix.GetHeaderCount(1) + 1, column + matrix.GetHeaderCount(0) + 1] = null;
                            }
                            else
                            {
                                this[row + matrix.GetHeaderCount(1) + 1, column + matrix.GetHeaderCount(0) + 1] = numericResult;
                            }
                        }
                        else
                        {
                            this[row + matrix.GetHeaderCount(1) + 1, column + matrix.GetHeaderCount(0) + 1] = null;
                        }

                    }
                    else if (type == typeof(DateTime))
                    {
                        // Date matrix: DateTime values are stored directly. Other values are
                        // parsed from their text, and one that cannot be parsed, including null,
                        // leaves the cell null.
                        if (value != null && value.GetType() == typeof(DateTime))
                        {
                            this[row + matrix.GetHeaderCount(1) + 1, column + matrix.GetHeaderCount(0) + 1] = value;
                        }
                        else
                        {
                            DateTime timeResult;
                            bool isTimeSucceed = DateTime.TryParse(dValue, out timeResult);
                            if (isTimeSucceed)
                            {
                                this[row + matrix.GetHeaderCount(1) + 1, column + matrix.GetHeaderCount(0) + 1] = timeResult;
                            }
                            else
                            {
                                this[row + matrix.GetHeaderCount(1) + 1, column + matrix.GetHeaderCount(0) + 1] = null;
                            }
                        }
                        
                    }
                    else
                    {
                        // For any other matrix type the value is stored unchanged, null included.
                        this[row + matrix.GetHeaderCount(1) + 1, column + matrix.GetHeaderCount(0) + 1] = value;
                    }
                }
            }

        }
        #endregion
    }
}
