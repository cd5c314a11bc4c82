/*
 * Adds header rows and columns, appends and inserts data rows and columns, and writes the grid's
 * contents back into the bound matrix, all on the partial GridEditor grid. The add and insert
 * methods share one pattern: suspend Redraw, change the grid, record the change in a
 * GridColumnRange or GridRowRange, then optionally push it with AddUndo, write an audit line,
 * refresh headers and raise UpdateStatus. Insertions also shift the matrix's stored keep-out
 * positions so they keep pointing at the same data. SaveMatrix builds a fresh matrix from the
 * fixed header cells, the data cells, the column types and the categories, then hands it to
 * matrix.UpdateMatrix.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ELROTIA.Interfaces;
using System.Drawing;

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class GridEditor : C1FlexGrid
    {
        /// <summary>
        /// Adds one header line: a fixed column when header is 0, otherwise a fixed row. It returns
        /// the undo entries so that a batch caller can push them itself, or null when nothing is
        /// added. When data is given it fills the new line, and no audit entry is written in that
        /// case. A nonzero val puts the new line after index instead of at it.
        /// </summary>
        public List<IUndoRedo> AddHeader(bool isBatch, int header, int val, int index,object[] data)
        {
            // This returns early only when both conditions hold: editing is off and the grid is in
            // its default mode.
            if (!AllowEditing && mode == default(GridMode))
            {
                return null;
            }
            List<IUndoRedo> undoList = new List<IUndoRedo>();
            try
            {
                #region add Vertical

                if (header == 0)
                {
                    // At most six fixed columns are allowed. This return sits inside the try, so
                    // it returns null and not the empty list.
                    if (Cols.Fixed >= 6)
                        return null;
                    if (val != 0)
                    {
                        index = index + 1;
                    }
                    // Fixed is raised before the insert, so the new column falls inside the fixed
                    // (header) area and not among the data columns.
                    Cols.Fixed++;
                    Cols.Insert(index);
                    AddCategoryData(index, null);
                    Cols[index].DataType = typeof(string);
                    // After the insert, the column that was at index has moved to index + 1.
                    // UserData is copied from the column two places to the right of the new one.
                    Cols[index].UserData = Cols[index + 2].UserData;
                    GridColumnRange range = new GridColumnRange(ActionType.Add, SelectionType.RowHeader);
                    range.AssignControl = this;
                    if (data == null)
                    {
                        // With no data, the undo entry holds an all-null array sized to the
                        // current row count.
                        range.Add(new GridColumn(new object[Rows.Count], index));
                    }
                    else
                    {
                        range.Add(new GridColumn(data, index));
                        // The loop writes data[i] into every row, fixed rows included, so data
                        // must have at least Rows.Count entries.
                        for (int i = 0, j = Rows.Count; i < Rows.Count; i++)
                        {
                           
                            this[i, index] = data[i];
                        }
                    }
                    undoList.Add(range);
                    RefreshRowHeader();
                    if (data == null)
                        AddAudit(string.Format("Added row header on {0}", matrix.GetName()));
                }

                #endregion

                #region add Horizental

                else
                {
                    // The same six-line limit applies to fixed rows.
                    if (Rows.Fixed >= 6)
                        return null;
                    if (val != 0) 
                    {
                        index = index + 1;
                    }
                  
                    Rows.Fixed++;
                    Rows.Insert(index);
                    // This mirrors the column branch: UserData comes from the row two places below
                    // the new one.
                    Rows[index].UserData = Rows[index + 2].UserData;
                    
                    Rows[index].DataType = typeof(string);

                    GridRowRange range = new GridRowRange(ActionType.Add, SelectionType.ColumnHeader);
                    range.AssignControl = this;
                    if (data == null)
                    {
                        range.Add(new GridRow(new object[Cols.Count], index));
                    }
                    else
                    {
                        range.Add(new GridRow(data, index));
                        // Every column, fixed columns included, is filled from data, so data needs
                        // at least Cols.Count entries.
                        for (int i = 0, j = Cols.Count; i < Cols.Count; i++)
                        {
                            this[index, i] = data[i];
                        }
                    }
                    undoList.Add(range);
                    RefreshColumnHeader();
                    if (data == null)
                        AddAudit(string.Format("Added column header on {0}", matrix.GetName()));
                }
                #endregion

                #region add
                
                // In batch mode nothing reaches the undo stack here. The caller gets undoList back
                // and decides what to push.
                if (!isBatch)
                {
                    if (undoList.Count > 0)
                    {
                        foreach (IUndoRedo undo in undoList)
                        {
                            AddUndo(undo);
                        }
                    }
                }
                #endregion

                // Merging is recomputed after the header change, and the matrix is flagged as
                // modified.
                DoMerging();
                IsMatrixChanged = true;
                if (AfterSelectionChaged != null)
                {
                    AfterSelectionChaged();
                }

            }
            catch (Exception e)
            {
                // Any exception is logged and swallowed, and the method still returns whatever
                // undo entries it had collected.
                Logger.Log("Add header method " + e.StackTrace, LogLevel.Error);
            }
            return undoList;
        }

        /// <summary>
        /// Appends count data columns at the right edge, each typed from the matrix's data type.
        /// The combined range is returned whether or not it was pushed to the undo stack.
        /// </summary>
        public IUndoRedo AddColumn(int count, bool shouldAddtoUndoStack)
        {
            if (!AllowEditing || mode != default(GridMode))
            {
                return null;
            }
            Redraw = false;
            GridColumnRange range = new GridColumnRange(ActionType.Add, selectionType);
            range.AssignControl = this;
            
            // One array is allocated and passed to every new GridColumn, so all entries in the
            // range share the same instance.
            object[] emptyData = new object[Rows.Count];
            try
            {
                for (int i = 0; i < count; i++)
                {
                   
                    Cols.Add();
                    DataType type = matrix.GetDataType();
                    // The type is read from the matrix on every pass, and the last column gets the
                    // matching system type.
                    Cols[Cols.Count - 1].DataType = MappedCustomTypeToSystemType(type);
                    
                    if (type == DataType.Numeric)
                    {
                        Cols[Cols.Count - 1].Format = numericFormat;                        
                        // For numeric matrices, each data cell of the new column is set to null,
                        // and the shared array slot for that row is set to null as well.
                        for (int j = Rows.Fixed; j < Rows.Count; j++)
                        {
                            this[j, Cols.Count - 1] = emptyData[j] = null;
                        }
                    }
                    else if (type == DataType.Logical)
                    {
                        Cols[Cols.Count - 1].ComboList = "|";
                        
                    }
                    else if (type == DataType.Datetime)
                    {
                        Cols[Cols.Count - 1].Format = datetimeFormat;                        
                    }
                    // The handler is given the same type and the same format for both its pairs,
                    // since a new column has no earlier state to go back to.
                    DataTypeHandler handler = new DataTypeHandler(1, Cols.Count - 1, 
                        MappedSystemTypeToCustomType(Cols[Cols.Count - 1].DataType,
                        Cols[Cols.Count - 1].ComboList), 
                        MappedSystemTypeToCustomType(Cols[Cols.Count - 1].DataType,
                        Cols[Cols.Count - 1].ComboList), 
                        Cols[Cols.Count - 1].Format, Cols[Cols.Count - 1].Format);
                    GridColumn ncolumn = new GridColumn(emptyData, Cols.Count - 1);
                    ncolumn.TypeHandler = handler;
                    range.Add(ncolumn);
                }
              
                // Deleting is offered once there is more than one data column. For example, with 1
                // fixed column and Cols.Count of 3, there are two data columns.
                if (Cols.Count > Cols.Fixed + 1)
                {
                    parent.ChangeDeleteMenu(true);
                }
            }
            catch (Exception e)
            {
                Logger.Log("Add Column have issue " + e.StackTrace, LogLevel.Error);
            }
            // Redraw is switched back on outside the try, so a failed add does not leave the grid
            // frozen.
            Redraw = true;
            RefreshColumnHeader();
            if (shouldAddtoUndoStack)
            {
                AddAudit(string.Format("{0} column(s) added on {1}", count, matrix.GetName()));
                AddUndo(range);
            }
            if (UpdateStatus != null)
            {
                // UpdateStatus receives counts of data rows and data columns, with the fixed lines
                // excluded.
                UpdateStatus(Rows.Count - Rows.Fixed, Cols.Count - Cols.Fixed);
            }
            isMatrixChanged = true;
            return range;
        }

        /// <summary>
        /// Appends count empty data rows at the bottom and records each row, with an all-null array
        /// of Cols.Count entries, in one undo range.
        /// </summary>
        public IUndoRedo AddRow(int count, bool shouldAddtoUndoStack)
        {
            if (!AllowEditing || mode != default(GridMode))
            {
                return null;
            }
            Redraw = false;
            GridRowRange range = new GridRowRange(ActionType.Add, selectionType);
            range.AssignControl = this;
            try
            {
                for (int i = 0; i < count; i++)
                {
                    Rows.Add();
                    range.Add(new GridRow(new object[Cols.Count], Rows.Count - 1));
                }
                // As with columns, Delete is enabled when more than one data row exists.
                if (Rows.Count > Rows.Fixed + 1)
                {
                    parent.ChangeDeleteMenu(true);
                }
            }
            catch (Exception e)
            {
                Logger.Log("Add Row has issue " + e.StackTrace, LogLevel.Error);
            }
            Redraw = true;
            if (shouldAddtoUndoStack)
            {
                AddUndo(range);
                AddAudit(string.Format("{0} row(s) added on {1}", count, matrix.GetName()));
            }
            RefreshRowHeader();
            if (UpdateStatus != null)
            {
                UpdateStatus(Rows.Count - Rows.Fixed, Cols.Count - Cols.Fixed);
            }
            isMatrixChanged = true;
            return range;
        }

        /// <summary>
        /// Inserts count columns at grid position index with an undo entry, and writes an audit
        /// message that lists the inserted positions counted from the first data column.
        /// </summary>
        public void InsertColumn(int index, int count)
        {
            List<int> columnList = new List<int>();
            for (int i = 0; i < count; i++)
            {
                // The positions are zero-based data indices. For example, index 3 with one fixed
                // column and count 2 gives 2 and 3.
                columnList.Add(index + i - Cols.Fixed);
            }                
            
            // Passing Unassigned makes the helper take the type from the matrix.
            IUndoRedo undo = InsertColumnWithoutUndo(index, count, DataType.Unassigned);
            // A null result means editing was blocked. In that case there is no undo, no status
            // update and no audit.
            if (undo != null)
            {
                AddUndo(undo);
                if (UpdateStatus != null)
                {
                    UpdateStatus(Rows.Count - Rows.Fixed, Cols.Count - Cols.Fixed);
                }
                isMatrixChanged = true;

                string columnString = RangeParserControl.GetRangeString(columnList);
                AddAudit(string.Format("Inserted column(s) {0} on {1}", columnString, matrix.GetName()));
                RefreshColumnHeader();
            }
        }

        /// <summary>
        /// Inserts count columns at index without touching the undo stack, and returns the range so
        /// the caller can push it. It also shifts the column keep-outs and the categories to allow
        /// for the new columns.
        /// </summary>
        public IUndoRedo InsertColumnWithoutUndo(int index, int count, DataType datatype)
        {
            if (!AllowEditing || mode != default(GridMode))
            {
                return null;
            }
            Redraw = false;
            GridColumnRange range = new GridColumnRange(ActionType.Add, selectionType);
            range.AssignControl = this;
           
            for (int i = 0; i < count; i++)
            {
                // Each column is inserted at the same index, so earlier new columns move right.
                // The count new columns end up side by side, starting at index.
                Column column = Cols.Insert(index);
                
                // datatype is resolved only on the first pass and then kept for the rest. An
                // Unassigned or Logical matrix type becomes Numeric, so inserted columns are never
                // logical.
                if (datatype == DataType.Unassigned)
                {
                    datatype = matrix.GetDataType();
                    if (datatype == DataType.Unassigned || datatype == DataType.Logical)
                    {
                        datatype = DataType.Numeric;
                    }
                }

                Cols[index].DataType = MappedCustomTypeToSystemType(datatype);
                
                object[] emptyData = new object[Rows.Count];

                if (datatype == DataType.Numeric)
                {
                    Cols[index].Format = numericFormat;
                }

                else if (datatype == DataType.Datetime)
                {
                    Cols[index].Format = datetimeFormat;
                }

                // Both handler pairs use the new column's own type and format, in the same way as
                // AddColumn.
                DataTypeHandler handler = new DataTypeHandler(1, column.Index, MappedSystemTypeToCustomType(column.DataType, column.ComboList), MappedSystemTypeToCustomType(column.DataType, column.ComboList), column.Format, column.Format);
                GridColumn ncolumn = new GridColumn(emptyData, column.Index);
                ncolumn.TypeHandler = handler;
                range.Add(ncolumn);
            }

            // Keep-out 1 holds column positions. Those at or after the insertion point, counted
            // from the first data column, move right by count. An empty string is left as it is.
            string rowString = matrix.GetKeepOut(1);
            string newRow;
            if (string.CompareOrdinal(rowString, string.Empty) != 0)
            {
                newRow = InsertRange(rowString, index - Cols.Fixed, count);
                matrix.AddKeepOut(newRow, 1, false);
            }

            List<MatrixColumnRange> columnKeepOuts = matrix.GetColumnRanges();
            if (columnKeepOuts.Count > 0)
            {
                for (int i = 0; i < columnKeepOuts.Count; i++)
                {
                    // The per-range column keep-outs are shifted by the same rule, in place.
                    columnKeepOuts[i].Range = InsertRange(columnKeepOuts[i].Range, index - Cols.Fixed, count);
                }
            }
            // Categories are realigned to the new column positions before Redraw comes back on.
            UpdateCategoryAfterInsertion(index, count);
            
            if (Cols.Count > Cols.Fixed + 1)
            {
                parent.ChangeDeleteMenu(true);
            }
            Redraw = true;
            return range;
        }

        /// <summary>
        /// Inserts count rows at index. Unlike InsertColumn, it adds the undo entry and the audit
        /// itself when asked, and it also shifts row keep-outs.
        /// </summary>
        public void InsertRow(int index, int count, bool sholudAddtoUndoStack)
        {
            if (!AllowEditing || mode != default(GridMode))
            {
                return;
            }
            Redraw = false;
            GridRowRange range = new GridRowRange(ActionType.Add, selectionType);
            range.AssignControl = this;
            var list = new List<int>();
            for (int i = 0; i < count; i++)
            {   
                // Every row goes in at index, pushing the previous new rows down, so the block is
                // contiguous from index.
                Row row = Rows.Insert(index);               
                object[] newRow = new object[Cols.Count];
                range.Add(new GridRow(newRow, row.Index));
                list.Add(row.Index - Rows.Fixed);                             
            }
            // Keep-out 0 holds row positions. They are shifted in the same way as the column
            // keep-outs in InsertColumnWithoutUndo.
            string rowString = matrix.GetKeepOut(0);
            string newRow1;
            if (string.CompareOrdinal(rowString, string.Empty) != 0)
            {
                newRow1 = InsertRange(rowString, index - Rows.Fixed, count);
                matrix.AddKeepOut(newRow1, 0, false);
            }

            List<MatrixRowRange> rowKeepOuts = matrix.GetRowRanges();
            if (rowKeepOuts.Count > 0)
            {
                for (int i = 0; i < rowKeepOuts.Count; i++)
                {
                    rowKeepOuts[i].Range = InsertRange(rowKeepOuts[i].Range, index - Rows.Fixed, count);
                }
            }
            if (Rows.Count > Rows.Fixed + 1)
            {
                parent.ChangeDeleteMenu(true);
            }
            Redraw = true;
            if (sholudAddtoUndoStack)
            {
                AddUndo(range);
                string rangeText = RangeParserControl.GetRangeString(list);
                AddAudit(string.Format("Inserted row(s) {0} on {1}", rangeText, matrix.GetName()));
            }

            RefreshRowHeader();
            isMatrixChanged = true;
            if (UpdateStatus != null)
            {
                UpdateStatus(Rows.Count - Rows.Fixed, Cols.Count - Cols.Fixed);
            }
        }

        /// <summary>
        /// Shifts every position at or after index by siftNo and rebuilds the range string. For
        /// example, parsed positions 1, 4 and 7 with index 4 and siftNo 2 become 1, 6 and 9. A
        /// position equal to index moves too, because it is now the inserted block.
        /// </summary>
        private string InsertRange(string rang, int index, int siftNo)
        {
            var list = RangeParserControl.GetList(rang);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] >= index)
                {
                    list[i] = list[i] + siftNo;
                }
            }
            return RangeParserControl.GetRangeString(list);
        }

        #region Save and Refresh

        /// <summary>
        /// Builds a new matrix from the current grid state and passes it to matrix.UpdateMatrix. It
        /// returns false and changes nothing when there is no matrix, no fixed row or column, or an
        /// empty grid.
        /// </summary>
        public bool SaveMatrix()
        {
            // Check if data grid is valid for save or not
            if (matrix == null)
                return false;

            if (Rows.Fixed == 0 || Cols.Fixed == 0 || Rows.Count == 0 || Cols.Count == 0)
                return false;

            int dataRows = Rows.Count - Rows.Fixed;
            int datacolumns = Cols.Count - Cols.Fixed;

            IMatrix tempmatrix = null;

            // The last fixed column and the last fixed row are not saved as headers. With
            // Cols.Fixed of 3, header columns 0 and 1 are written and column 2 is left out.
            int headerColumns = Cols.Fixed - 1;
            int headerRows = Rows.Fixed - 1;
            int i, j, k;
            // Create New matrix and adjust parameters.
            if (matrix.GetDimensionCount() == 2)
            {
                // A 2-D matrix starts with its data type Unassigned. It gets a real type below
                // only if all of its columns agree.
                tempmatrix = new Matrix(matrix.GetName(), DataType.Unassigned, new long[] { dataRows, datacolumns });
            }
            else if (matrix.GetDimensionCount() == 3)
            {
                // A 3-D matrix keeps the source data type and uses one plane per planBox item,
                // with that many headers on dimension 2.
                tempmatrix = new Matrix(matrix.GetName(), matrix.GetDataType(), new long[] { dataRows, datacolumns, planBox.Items.Count });
                tempmatrix.SetHeaderCount(2, planBox.Items.Count);
            }
            tempmatrix.SetHeaderCount(0, headerColumns);
            tempmatrix.SetHeaderCount(1, headerRows);

            for (i = 0; i < headerColumns; i++)
            {
                // Only the default mode takes header types from the grid lines. Any other mode
                // stores headers as Text.
                if (mode == default(GridMode))
                {
                    tempmatrix.SetHeaderType(0, i, MappedSystemTypeToCustomType(Cols[i].DataType,Cols[i].ComboList));
                }
                else
                {
                    tempmatrix.SetHeaderType(0, i, DataType.Text);
                }
                for (j = 0; j < dataRows; j++)
                {
                    // Row headers come from the fixed columns: each value is read at the data row
                    // j, offset past the fixed rows.
                    tempmatrix.SetHeader(0, i, j, this[j + Rows.Fixed, i]);
                   
                }
            }

            for (i = 0; i < headerRows; i++)
            {
                if (mode == default(GridMode))
                {
                    tempmatrix.SetHeaderType(1, i, MappedSystemTypeToCustomType(Rows[i].DataType, Rows[i].ComboList));
                }
                else
                {
                    tempmatrix.SetHeaderType(1, i, DataType.Text);
                }
                for (j = 0; j < datacolumns; j++)
                {
                    // Column headers come from the fixed rows, read at each data column j offset
                    // past the fixed columns.
                    tempmatrix.SetHeader(1, i, j, this[i, j + Cols.Fixed]);
                }
            }
            // In Preview mode the column types are inferred from the first data row. Null gives
            // string, double or float gives float, text that parses as a float gives float, and
            // anything else gives string. This is skipped when the source matrix is Text.
            if (Mode == GridMode.Preview)
            {
                if (matrix.GetDataType() != DataType.Text)
                {
                    for (i = 0; i < datacolumns; i++)
                    {
                        object o = this[Rows.Fixed, (i + Cols.Fixed)];

                        if (o == null)
                        {
                            Cols[(i + Cols.Fixed)].DataType = typeof(string);
                        }
                        else
                        {
                            if (o != null)
                            {
                                if (o.GetType() == typeof(double) || o.GetType() == typeof(float))
                                {
                                    Cols[(i + Cols.Fixed)].DataType = typeof(float);
                                    continue;
                                }
                            }

                            var value = o == null ? string.Empty : o.ToString();
                            float data;
                            if (float.TryParse(value, out data))
                            {
                                Cols[(i + Cols.Fixed)].DataType = typeof(float);
                            }
                            else
                            {
                                Cols[(i + Cols.Fixed)].DataType = typeof(string);
                            }
                        }
                    }
                }
            }
            DataType columnDataType = DataType.Unassigned; 
            // The first data column sets the reference type. A string column with a non-empty
            // ComboList counts as Logical.
            if (Cols[Cols.Fixed].DataType == typeof(string) && Cols[Cols.Fixed].ComboList != string.Empty)
            {
                columnDataType = DataType.Logical;

                tempmatrix.SetColumnDataType(0, columnDataType);
            }
            else
            {
                columnDataType =MappedSystemTypeToCustomType(Cols[Cols.Fixed].DataType, Cols[Cols.Fixed].ComboList);
                tempmatrix.SetColumnDataType(0,columnDataType);
            }

            bool isColumnSame = true;
            // Every later column gets its own type. Any column whose type differs from the first
            // column's clears isColumnSame.
            for (i = Cols.Fixed + 1; i < Cols.Count; i++)
            {
                if (Cols [ i].DataType == typeof(string ) && (Cols [ i].ComboList.Contains("|")))
                {
                    if (columnDataType != DataType.Logical)
                    {
                        isColumnSame = false;
                    }
                    tempmatrix.SetColumnDataType(i - Cols.Fixed, DataType.Logical);
                }
                else
                {
                    DataType systemToCustom = MappedSystemTypeToCustomType(Cols [ i].DataType, Cols [ i].ComboList);
                    if (columnDataType != systemToCustom)
                    {
                        isColumnSame = false;
                    }
                    tempmatrix.SetColumnDataType(i - Cols.Fixed, MappedSystemTypeToCustomType(Cols [ i].DataType ,Cols [ i].ComboList));
                }
            }

            // The matrix-wide data type is set only when every data column matches the first one.
            // For example, Numeric, Numeric and Text columns leave it unset.
            if (isColumnSame)
            {
                tempmatrix.SetDataType(columnDataType);
            }

            var category = new Dictionary<int, int[]>();
            DataType info = matrix.GetDataType();
            bool isDesign = false;
            if (matrix.GetMetadata("isdesign") == "true")
            {
                isDesign = true;
            }
            if (matrix.GetDimensionCount() == 2)
            {
                // For a design matrix with a pending row order, the categories are copied from the
                // old matrix and reordered. New row a2 takes the category of old row
                // lstRowOrder[a2], so an order of 2, 0, 1 makes new row 0 use old row 2's
                // category.
                if (lstRowOrder != null&&isDesign&&lstRowOrder.Count > 0)
                {
                    for (int a1 = 0; a1 < datacolumns; a1++)
                    {
                        int[] rowCategory = new int[dataRows];
                        List<Category> lstCategory = new List<Category>();
                        matrix.GetCategory(a1, ref lstCategory, ref rowCategory);
                        int[] newRowCategory = new int[dataRows];
                        for (int a2 = 0; a2 < dataRows; a2++)
                        {
                            newRowCategory[a2] = rowCategory[lstRowOrder[a2]];
                        }
                        tempmatrix.SetCategory(a1, lstCategory, newRowCategory);
                    }
                    // The order is cleared, so the reordering is applied only on this save.
                    lstRowOrder.Clear();
                }
                else
                {
                    for (j = 0; j < datacolumns; j++)
                    {
                        var lstRowsCategory = new List<int>();
                        for (k = 0; k < dataRows; k++)
                        {
                            // A cell in a combo-list string column, when HasCategoryColumn is set,
                            // is stored only as a category index and is not written as an element.
                            if (Cols[j+ Cols.Fixed].DataType == typeof(string ) &&(Cols [j + Cols.Fixed].ComboList != string.Empty ) && HasCategoryColumn)
                            {
                                object value = this[k + Rows.Fixed, j + Cols.Fixed];
                                float data = float.NaN ;
                                if (isShowLevel)
                                {
                                    if (value != null && value.ToString() != string.Empty)
                                    {
                                        // With levels shown, the cell value is converted to a
                                        // float and matched by Value against the column's active
                                        // categories. An empty cell stays NaN.
                                        data = (float)Convert.ToDouble(value);
                                    }
                                    // The index of the first matching category is recorded. A cell
                                    // with no match adds nothing to the list.
                                    for (int indexCounter = 0; indexCounter < ActiveIndices[j + Cols.Fixed].Count; indexCounter++)
                                    {
                                        if (ActiveIndices[j + Cols.Fixed][indexCounter].Value.CompareTo(data) == 0)
                                        {
                                            lstRowsCategory.Add(indexCounter);
                                            break;
                                        }
                                    }                          
                                }
                                else
                                {
                                    // Without levels, the cell's text is matched against each
                                    // category Label.
                                    var label = value == null ? string.Empty : value.ToString();
                                    for (int indexCounter = 0; indexCounter < ActiveIndices[j + Cols.Fixed].Count; indexCounter++)
                                    {
                                        var temp = ActiveIndices[j + Cols.Fixed][indexCounter];
                                        if (string.Compare(temp.Label, label) == 0)
                                        {
                                            lstRowsCategory.Add(indexCounter);
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (this[k + Rows.Fixed, j + Cols.Fixed] != null && (this[k + Rows.Fixed, j + Cols.Fixed]).ToString().Trim() == string.Empty)
                            {
                                tempmatrix.SetElement (null ,new long[] { k,j});
                            }
                            else if (Cols[j + Cols.Fixed].DataType == typeof(float))
                            {
                                // A null cell in a float column is saved as NaN and not as null.
                                var value = this[k + Rows.Fixed, j + Cols.Fixed] == null ? float.NaN : (object)this[k + Rows.Fixed, j + Cols.Fixed];
                                tempmatrix.SetElement(value, new long[] { k, j });
                            }
                           
                            else
                            {
                                tempmatrix.SetElement(this[k + Rows.Fixed, j + Cols.Fixed], new long[] { k, j });
                            }
                        }

                        if (lstRowsCategory.Count > 0)
                        {
                            category.Add(j, lstRowsCategory.ToArray());
                        }
                    }

                    // Each column that collected category indices gets them together with that
                    // column's active category list.
                    foreach (KeyValuePair<int ,int []> item in category)
                    {
                        if (item.Value.Length > 0)
                        {
                            List<Category> tempCategory = ActiveIndices[item.Key + Cols.Fixed];
                            tempmatrix.SetCategory(item.Key, tempCategory, item.Value);
                        }
                    }
                }
            }
            else if (matrix.GetDimensionCount() == 3)
            {
                for (i = 0; i < planBox.Items.Count; i++)
                {
                    // Each plane is named in the dimension 2 header after its planBox item.
                    tempmatrix.SetHeader(2, 0, i, planBox.Items[i]);
                }
                for (int l = 0; l < dataRows; l++)
                {
                    for (int m = 0; m < datacolumns; m++)
                    {
                        for (int n = 0; n < planBox.Items.Count; n++)
                        {
                            // The same grid cell value is written into every plane n.
                            tempmatrix.SetElement(this[l + Rows.Fixed, m + Cols.Fixed], new long[] { l, m, n });
                        }
                    }
                }
             
            }
            tempmatrix.SetEditable(AllowEditing);
            // The matrix's editability follows AllowEditing, and the new matrix is passed to
            // UpdateMatrix.
            matrix.UpdateMatrix(tempmatrix); 
            return true;
        }
            
        #endregion

        /// <summary>
        /// Picks the foreground colour for a data type. Text uses stringColor, and every other type
        /// uses the default colour. In Preview mode the default colour is used for all types.
        /// </summary>
        public Color GetTextColor(DataType type)
        {
            if (mode == GridMode.Preview)
            {
                return defaultForeColor;
            }
            Color txtColor = Color.Empty;
            switch (type)
            {
                case DataType.Numeric:
                    txtColor = defaultForeColor;
                    break;
                case DataType.Text:
                    txtColor = stringColor;
                    break;
                case DataType.Datetime:
                    txtColor = defaultForeColor;
                    break;
                case DataType.Unassigned:
                    txtColor = defaultForeColor;
                    break;
                case DataType.Logical:
                    txtColor = defaultForeColor;
                    break;
                default:
                    txtColor = defaultForeColor;
                    break;
            }
            return txtColor;
        }
    }
}
