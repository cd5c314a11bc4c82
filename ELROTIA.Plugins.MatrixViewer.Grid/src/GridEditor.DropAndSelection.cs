/*
 * Handles drag-and-drop onto an editable grid and keeps the row and column index lists that record
 * the current selection. During a drag, OnDragOver hit-tests the pointer, stores the target in
 * dragRow and dragCol, picks the drag effect and scrolls near the edges. OnDragDrop then reads
 * that stored target together with selectionType, rowList and columnList. It either pastes parsed
 * text through Paste or inserts copies of the selected rows or columns, and it records each change
 * as a BatchUndo on the grid's undo stack. The selection methods rebuild rowList and columnList
 * from the Control and Shift modifiers and previousSel, then set selectionType. OnBeforeEdit
 * records rowIndex and colIndex, which OnDragOver and the header selection methods read.
 * CreateRanges turns the two index lists into rectangular CellRange blocks.
 */
using System;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using System.Collections.Generic;

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class GridEditor : C1FlexGrid
    {       
        #region DRAG DROP
        /// <summary>
        /// Acts only when editing is allowed and the grid is in Editable mode; otherwise nothing is
        /// changed but the base handler still runs. The target cell is not hit-tested here: it
        /// comes from dragRow and dragCol, which OnDragOver stored during the drag.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            if (this.AllowEditing && mode == GridMode.Editable)
            {
                // File drops never touch cells here. Only OnDropFiles is raised, and only when it
                // has subscribers.
                if (e.Data.GetDataPresent(DataFormats.FileDrop)) 
                {
                    if (OnDropFiles != null) OnDropFiles(); 
                }
                
                else
                {
                    // Branch for data dragged in from outside the grid; the dropped text is split
                    // by ParseRangeData into rows of string cells.
                    if (this.isOutsideDrag)
                    {
                        // Paste fills pcoll with the cells it touches, and that list then becomes
                        // the GridCellRange undo entry, so it must be created before Paste runs.
                        List<GridCell> pcoll = new List<GridCell>();
                        BatchUndo batch = new BatchUndo();
                        batch.isExtendable = true; 
                        string DataString = (string)e.Data.GetData(typeof(string));
                        List<string[]> dataArray = ParseRangeData(DataString);
                        List<string[]> dataColl = new List<string[]>();
                        string[] newItem = null; 
                        // Target is a row-header column, left of the last fixed column and below
                        // the header rows. The data is reshaped so that each output row has at
                        // most Cols.Fixed - 1 entries, one for each header column left of it.
                        if (dragRow > Rows.Fixed - 1 && dragCol < Cols.Fixed - 1)
                        {
                            // Tall data, with more rows than the first row has cells, keeps its
                            // orientation: each source row is cut to the header width. Example:
                            // Cols.Fixed = 3, a 5x4 block and 10 non-fixed rows give max = 2 and
                            // ccount = 5, so there are five rows of two strings each.
                            if (dataArray.Count > dataArray[0].Length)
                            {
                                int max;
                                if (dataArray[0].Length > Cols.Fixed - 1)
                                    max = Cols.Fixed - 1;
                                else
                                    max = dataArray[0].Length;

                                int ccount;
                                // The row count is capped at the number of non-fixed rows, so the
                                // paste cannot run past the bottom of the grid.
                                if (dataArray.Count > Rows.Count - Rows.Fixed) ccount = Rows.Count - Rows.Fixed;
                                else ccount = dataArray.Count;
                                for (int i = 0; i < ccount; i++)
                                {
                                    newItem = new string[max];
                                    for (int j = 0; j < max; j++)
                                        newItem[j] = dataArray[i][j];
                                    dataColl.Add(newItem);
                                }
                            }
                            else
                            {
                                // Wide data is transposed through dataArray[j][i], so each source
                                // column becomes an output row. Example: a 2x6 block with
                                // Cols.Fixed = 3 gives max = 2 and ccount = 6 when at least six
                                // non-fixed rows exist, so there are six rows of two values.
                                int max;
                                if (dataArray.Count > Cols.Fixed - 1)
                                    max = Cols.Fixed - 1;
                                else
                                    max = dataArray.Count;

                                int ccount;
                                if (dataArray[0].Length > Rows.Count - Rows.Fixed) ccount = Rows.Count - Rows.Fixed;
                                else ccount = dataArray[0].Length;

                                for (int i = 0; i < ccount; i++)
                                {
                                    newItem = new string[max];
                                    for (int j = 0; j < max; j++)
                                        newItem[j] = dataArray[j][i];
                                    dataColl.Add(newItem);
                                }
                            }
                            Paste(pcoll, dragRow, dragCol, dataColl, true);
                        }
                        else if (dragRow < Rows.Fixed - 1 && dragCol > Cols.Fixed - 1)
                        {
                            // Tall data is transposed, so source column i becomes header row i.
                            // Example: a 6x2 block with Rows.Fixed = 3 gives max = 2 and ccount =
                            // 6, provided at least six non-fixed columns exist, so there are two
                            // rows of six values.
                            if (dataArray.Count > dataArray[0].Length)
                            {
                                int max;
                                if (dataArray[0].Length > Rows.Fixed - 1)
                                    max = Rows.Fixed - 1;
                                else
                                    max = dataArray[0].Length;

                                int ccount;
                                if (dataArray.Count > Cols.Count - Cols.Fixed) ccount = Cols.Count - Cols.Fixed;
                                else ccount = dataArray.Count;

                                for (int i = 0; i < max; i++)
                                {
                                    newItem = new string[ccount];
                                    for (int j = 0; j < ccount; j++)
                                        newItem[j] = dataArray[j][i];
                                    dataColl.Add(newItem);
                                }
                            }
                            else
                            {
                                // Wide data keeps its orientation: the first max source rows are
                                // copied, and each is cut to the non-fixed column count.
                                int max;
                                if (dataArray.Count > Rows.Fixed - 1)
                                    max = Rows.Fixed - 1;
                                else
                                    max = dataArray.Count;

                                int ccount;
                                if (dataArray[0].Length > Cols.Count - Cols.Fixed) ccount = Cols.Count - Cols.Fixed;
                                else ccount = dataArray[0].Length;

                                for (int i = 0; i < max; i++)
                                {
                                    newItem = new string[ccount];
                                    for (int j = 0; j < ccount; j++)
                                        newItem[j] = dataArray[i][j];
                                    dataColl.Add(newItem);
                                }
                            }
                            Paste(pcoll, dragRow, dragCol, dataColl, false);
                        }
                        else
                        {
                            // Any other target, usually the content area, receives the parsed
                            // block unchanged.
                            Paste(pcoll, dragRow, dragCol, dataArray, true);
                        }
                        GridCellRange undoRedoCoord = new GridCellRange(pcoll);
                        undoRedoCoord.AssignControl = this;
                        // An undo entry is pushed only if Paste recorded at least one cell, so a
                        // drop that changes nothing leaves the undo stack as it was.
                        if (pcoll.Count > 0)
                        {
                            batch.AddUndoRedo(undoRedoCoord);
                            this.AddUndo(batch);                           
                        }
                    }

                    else if (selectionType == SelectionType.Cell || selectionType == SelectionType.ColumnHeaderCell
                        || selectionType == SelectionType.RowHeaderCell || selectionType == SelectionType.RowHeader
                        || selectionType == SelectionType.ColumnHeader)
                    {
                        // An internal drag of a cell or header selection pastes the dragged text
                        // as-is at the drop target, with the same undo handling as an outside
                        // drop.
                        List<GridCell> pcoll = new List<GridCell>();
                        BatchUndo batch = new BatchUndo();
                        batch.isExtendable = true;
                        string DataString = (string)e.Data.GetData(typeof(string));
                        List<string[]> dataArray = ParseRangeData(DataString);
                        Paste(pcoll, dragRow, dragCol, dataArray, true);
                        GridCellRange undoRedoCoord = new GridCellRange(pcoll);
                        undoRedoCoord.AssignControl = this;
                        if (pcoll.Count > 0)
                        {
                            batch.AddUndoRedo(undoRedoCoord);
                            this.AddUndo(batch);
                        }
                    }

                    else if (this.selectionType == SelectionType.Column || this.selectionType == SelectionType.None)
                    {
                        // Every selected column is captured as strings, with null cells stored as
                        // String.Empty, before any column is inserted. Later Cols.Insert calls
                        // shift indexes, but they cannot change this captured data.
                        List<string[]> serialColumn = new List<string[]>();
                        int[] newColArray = new int[columnList.Count];
                        columnList.CopyTo(newColArray);
                        // The selected indexes are copied into an array and ordered with
                        // IntegerComparer. The insertion loop below reads the columns in that
                        // order.
                        IComparer<int> compareColList = new IntegerComparer();
                        Array.Sort<int>(newColArray, compareColList);                        
                        for (int i = 0; i < newColArray.Length; i++)
                        {
                            string[] column = new string[this.Rows.Count];
                            for (int j = 0; j < this.Rows.Count; j++)
                            {
                                if (this[j, newColArray[i]] == null)
                                    column[j] = String.Empty;
                                else
                                    column[j] = this[j, newColArray[i]].ToString();
                            }
                            serialColumn.Add(column);
                        }

                        // A column dropped onto the column-header rows is not inserted. Instead
                        // the dragged text is pasted starting at the first non-fixed column of the
                        // hit row.
                        if(dragRow < this.Rows.Fixed - 1 && dragCol > this.Cols.Fixed - 1)
                        {
                            BatchUndo batch = new BatchUndo();
                            batch.isExtendable = true;
                            List<GridCell> pcoll = new List<GridCell>();
                            string DataString = (string)e.Data.GetData(typeof(string));
                            List<string[]> dataArray = ParseRangeData(DataString);
                            Paste(pcoll, dragRow, this.Cols.Fixed, dataArray , false);
                            GridCellRange undoRedoCoord = new GridCellRange(pcoll);
                            undoRedoCoord.AssignControl = this; 
                            batch.AddUndoRedo(undoRedoCoord);
                            if (pcoll.Count > 0)
                            {
                                this.AddUndo(batch);
                            }
                        }
                        else if(dragCol < this.Cols.Fixed - 1 && dragRow > this.Rows.Fixed - 1)
                        {
                            // A column dropped onto the row-header columns pastes the dragged text
                            // starting at the first non-fixed row of the hit column.
                            BatchUndo batch = new BatchUndo();
                            batch.isExtendable = true;
                            List<GridCell> pcoll = new List<GridCell>();
                            string DataString = (string)e.Data.GetData(typeof(string));
                            List<string[]> dataArray = ParseRangeData(DataString);
                            Paste(pcoll, this.Rows.Fixed, dragCol, dataArray, true);
                            GridCellRange undoRedoCoord = new GridCellRange(pcoll);
                            undoRedoCoord.AssignControl = this;
                            batch.AddUndoRedo(undoRedoCoord);
                            if (pcoll.Count > 0)
                            {
                                this.AddUndo(batch);
                            }
                        }
                        else
                        {
                            // Otherwise a copy of each selected column is inserted at dragCol.
                            // This method never removes a source column.
                            BatchUndo batch = new BatchUndo();
                            batch.isExtendable = true; 
                            GridColumnRange colRng = new GridColumnRange(ActionType.Add, selectionType);
                            colRng.AssignControl = this;
                            int count = columnList.Count;
                            for (int i = 0; i < count; i++)
                            {
                                // Every earlier insert at dragCol shifted columns at or right of
                                // dragCol by one, so a source at or beyond dragCol is now i places
                                // further right. Example: selected columns 5 and 7 with dragCol =
                                // 6. For i = 0 the source is column 5; after the insert at 6, the
                                // original column 7 sits at index 8, which is 7 + 1.
                                Column srcCol = this.Cols[newColArray[i] + (newColArray[i] >= dragCol ? i : 0)];
                                // Each copy is inserted at the same index dragCol, so it pushes
                                // the copy inserted before it one place right. The copies
                                // therefore end up in the reverse of newColArray order.
                                Column newCol = this.Cols.Insert(dragCol);
                                // Only DataType, Format and ComboList are copied from the source
                                // column. The cell values come from the strings in serialColumn.
                                newCol.DataType = srcCol.DataType;
                                newCol.Format = srcCol.Format;
                                newCol.ComboList = srcCol.ComboList;
                                for (int j = 0; j < this.Rows.Count; j++)
                                {
                                    this[j, newCol.Index] = serialColumn[i][j];
                                }
                                // Called once per inserted column with a count of 1, so it runs
                                // for every copy in turn.
                                UpdateCategoryAfterInsertion(dragCol, 1);
                                // The old and new type and format are given the same values,
                                // because the new column already has its source's settings.
                                DataTypeHandler typeH = new DataTypeHandler(
                                    1, newCol.Index, MappedSystemTypeToCustomType(newCol.DataType, newCol.ComboList),
                                    MappedSystemTypeToCustomType(newCol.DataType, newCol.ComboList),
                                    newCol.Format, newCol.Format);

                                // The undo record keeps the column's string values and its index
                                // at the time of insertion.
                                GridColumn col = new GridColumn(serialColumn[i], newCol.Index);
                                col.TypeHandler = typeH;
                                colRng.Add(col);
                            }
                            // All inserted columns go into one GridColumnRange inside a single
                            // batch, so one undo step covers the whole drop.
                            batch.AddUndoRedo(colRng);
                            this.AddUndo(batch);
                            // The column headers are refreshed once, after every insertion is
                            // done.
                            RefreshColumnHeader();
                        }
                    }
                    else if (this.selectionType == SelectionType.Row)
                    {
                        // Row values are kept as objects rather than strings, so the cell values
                        // are written back into the new rows unconverted.
                        List<object[]> serialRow = new List<object[]>();
                        int[] newRowArray = new int[rowList.Count];
                        rowList.CopyTo(newRowArray);                        
                        IComparer<int> compareRowList = new IntegerComparer();
                        Array.Sort<int>(newRowArray, compareRowList);                        
                        Type[] dataTypes = new Type[newRowArray.Length]; 
                        for (int i = 0; i < newRowArray.Length; i++)
                        {
                            dataTypes[i] = Rows[newRowArray[i]].DataType;
                            object[] row = new object[this.Cols.Count];
                            for (int j = 0; j < this.Cols.Count; j++)
                            {
                                row[j] =  this[newRowArray[i], j];
                            }
                            serialRow.Add(row);
                        }

                        // A row dropped onto the column-header rows pastes the dragged text
                        // starting at the first non-fixed column.
                        if (dragRow < this.Rows.Fixed - 1 && dragCol > this.Cols.Fixed - 1)
                        {
                            BatchUndo batch = new BatchUndo();
                            batch.isExtendable = true;
                            List<GridCell> pcoll = new List<GridCell>();
                            string DataString = (string)e.Data.GetData(typeof(string));
                            List<string[]> dataArray = ParseRangeData(DataString);
                            Paste(pcoll, dragRow, this.Cols.Fixed, dataArray,true);
                            GridCellRange undoRedoCoord = new GridCellRange(pcoll);
                            undoRedoCoord.AssignControl = this;
                            batch.AddUndoRedo(undoRedoCoord);
                            if (pcoll.Count > 0)
                            {
                                this.AddUndo(batch);
                            }
                        }
                        else if (dragCol < this.Cols.Fixed - 1 && dragRow > this.Rows.Fixed - 1)
                        {
                            // A row dropped onto the row-header columns also pastes starting at
                            // the first non-fixed column of the hit row.
                            BatchUndo batch = new BatchUndo();
                            batch.isExtendable = true;
                            List<GridCell> pcoll = new List<GridCell>();
                            string DataString = (string)e.Data.GetData(typeof(string));
                            List<string[]> dataArray = ParseRangeData(DataString);
                            Paste(pcoll, dragRow, this.Cols.Fixed, dataArray, false);
                            GridCellRange undoRedoCoord = new GridCellRange(pcoll);
                            undoRedoCoord.AssignControl = this;
                            batch.AddUndoRedo(undoRedoCoord);
                            if (pcoll.Count > 0)
                            {
                                this.AddUndo(batch);
                            }
                        }
                        else
                        {                            
                            // Otherwise a copy of each selected row is inserted at dragRow, and
                            // all of them are collected into one GridRowRange for a single undo
                            // step.
                            GridRowRange rowRng = new GridRowRange(ActionType.Add, selectionType); 
                            rowRng.AssignControl = this; 
                            BatchUndo batch = new BatchUndo();
                            batch.isExtendable = true;
                            int count = rowList.Count;
                            for (int i = 0; i < count; i++)
                            {
                                // Each new row is inserted at dragRow, so it pushes earlier copies
                                // down; the copies end up in the reverse of newRowArray order. No
                                // DataType or Format is copied from the source row, so the type
                                // handler is built from the new row's own settings.
                                Row newRow = this.Rows.Insert(dragRow);                                
                                for (int j = 0; j < this.Cols.Count; j++)
                                {
                                    this[newRow.Index, j] =  serialRow[i][j];
                                }
                                DataTypeHandler typeH = new DataTypeHandler(
                                    0, newRow.Index, MappedSystemTypeToCustomType(newRow.DataType, newRow.ComboList),
                                    MappedSystemTypeToCustomType(newRow.DataType, newRow.ComboList),
                                    newRow.Format, newRow.Format);

                                // The undo record keeps the row's object values and the row's
                                // index at the time of insertion.
                                GridRow row = new GridRow(serialRow[i], newRow.Index); 
                                row.TypeHandler = typeH;
                                rowRng.Add(row);
                            }
                            batch.AddUndoRedo(rowRng);
                            this.AddUndo(batch);
                            // The row headers are refreshed once, after all rows are inserted.
                            RefreshRowHeader();
                        }
                    }
                    // Set for every non-file drop in editable mode, including drops where Paste
                    // recorded no cells.
                    isMatrixChanged = true;
                }
            }
            // Always called, so DragDrop subscribers run whatever branch was taken.
            base.OnDragDrop(e);
        }

        /// <summary>
        /// Picks e.Effect while the drag moves and stores the hovered cell in dragRow and dragCol,
        /// which OnDragDrop later uses as the drop target.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            // isFileDrop and isValidFileDrop are set elsewhere. A valid file drop is offered as
            // Copy; for an invalid one, e.Effect is left unchanged here.
            if (isFileDrop) {

                if (isValidFileDrop)
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
            else
            {
                // A grid that is read-only or not in Editable mode refuses every non-file drop.
                if (!this.AllowEditing || mode != GridMode.Editable)
                {
                    e.Effect = DragDropEffects.None;
                    base.OnDragEnter(e);
                    return;
                }

                // The hit-test result is kept in fields, because OnDragDrop does not hit-test
                // again.
                HitTestInfo HT = this.HitTest(); 
                dragRow = HT.Row; dragCol = HT.Column;
                // A row or column of -1 means the pointer is not over any cell.
                if (dragRow == -1 || dragCol == -1)
                {
                    e.Effect = DragDropEffects.None;
                }

                else if (dragRow == rowIndex && dragCol == this.ColIndex)
                {
                    // Dropping onto the cell that OnBeforeEdit recorded as being edited is
                    // refused.
                    e.Effect = DragDropEffects.None;
                }

                else if (dragRow == this.Rows.Fixed - 1 || dragCol == this.Cols.Fixed - 1)
                {
                    // The last fixed row and the last fixed column are never drop targets.
                    e.Effect = DragDropEffects.None;        
                }

                else if (dragRow < this.Rows.Fixed && dragCol < this.Cols.Fixed)
                {
                    // The fixed corner, where both row and column are fixed, is refused.
                    e.Effect = DragDropEffects.None; 
                }

                else if (selectionType == SelectionType.Column)
                {
                    // Dragged columns must fit in the header columns right of dragCol. Example:
                    // Cols.Fixed = 4 and dragCol = 1 leave 4 - 1 - 1 = 2 slots, so dragging three
                    // columns is refused and dragging two is allowed.
                    if (columnList.Count > this.Cols.Fixed - dragCol - 1 && dragCol < this.Cols.Fixed - 1)
                    {
                        e.Effect = DragDropEffects.None;
                    }
                    else
                    {
                        // Control alone gives Copy; Control combined with another modifier does
                        // not, because the test uses ==. If the source allows every effect, Move
                        // is chosen; otherwise the source's allowed effect is passed through.
                        if (Control.ModifierKeys == Keys.Control)
                            e.Effect = DragDropEffects.Copy;

                        else if (e.AllowedEffect == DragDropEffects.All)
                            e.Effect = DragDropEffects.Move;
                        else
                            e.Effect = e.AllowedEffect;
                    }
                }
                else if (selectionType == SelectionType.Row)
                {
                    // A row drag uses the same Copy/Move rule with no further target check.
                    if (Control.ModifierKeys == Keys.Control)
                        e.Effect = DragDropEffects.Copy;
                    else if (e.AllowedEffect == DragDropEffects.All)
                        e.Effect = DragDropEffects.Move;
                    else
                        e.Effect = e.AllowedEffect;
                }
                else
                {
                    if (dragCol < this.Cols.Fixed - 1 || dragRow < this.Rows.Fixed - 1)
                    {
                        if (Control.ModifierKeys == Keys.Control)
                            e.Effect = DragDropEffects.Copy;
                        else if (e.AllowedEffect == DragDropEffects.All)
                            e.Effect = DragDropEffects.Move;
                        else
                            e.Effect = e.AllowedEffect;
                    }

                    // Cell and header drags are refused over a content column typed as string or
                    // with a "|" in its ComboList. This check only applies when dragCol is greater
                    // than Cols.Fixed.
                    if (dragCol > this.Cols.Fixed && (this.Cols[dragCol].DataType == typeof(string) || this.Cols[dragCol].ComboList.Contains("|")))
                    {
                        e.Effect = DragDropEffects.None;

                    }
                    else
                    {
                        if (Control.ModifierKeys == Keys.Control)
                        {
                            e.Effect = DragDropEffects.Copy;
                        }
                        else
                        {
                            // Unlike the other branches, when the source does not allow every
                            // effect this branch falls back to Copy rather than to
                            // e.AllowedEffect.
                            if (e.AllowedEffect == DragDropEffects.All)
                                e.Effect = DragDropEffects.Move;
                            else
                                e.Effect = DragDropEffects.Copy;
                        }
                    }
                }

                // Auto-scroll: near the fixed area, or within 40 pixels of the right or bottom
                // edge, the adjacent cell is brought into view, so dragging toward an edge scrolls
                // the grid.
                if (HT.X < rowFixedRighPosition) {
                    this.ShowCell(HT.Row, HT.Column - 1); 
                }
                if (HT.X > this.Width - 40)
                {
                    this.ShowCell(HT.Row, HT.Column + 1);
                }
                if (HT.Y < colFixedBottomPosition)
                {
                    this.ShowCell(HT.Row - 1, HT.Column);
                }
                if (HT.Y > this.Height - 40)
                {
                    this.ShowCell(HT.Row + 1, HT.Column);
                }
            }
            // The base handler runs for file drops and normal drags alike; it is skipped only by
            // the early return above.
            base.OnDragOver(e); 
        }
        #endregion DRAG DROP

        #region CELL SELECTION

        /// <summary>
        /// Without Control the lists start again. With Control they accumulate, but only while
        /// selectionType matches previousSel; a change of selection type clears them even with
        /// Control held.
        /// </summary>
        private void CellSelection(CellRange range)
        {
            #region PIN SELECTION          
            if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            {
                columnList.Clear();
                rowList.Clear();
            }
            else
            {
                if (previousSel != selectionType)
                {
                    columnList.Clear();
                    rowList.Clear();
                }
            }
            #endregion

            #region SELECT CELLS
            // A range with any negative bound adds nothing. The lists may already have been
            // cleared above, so such a range still empties the selection.
            if (range.TopRow < 0 || range.BottomRow < 0 || range.LeftCol < 0 || range.RightCol < 0)
            {
                return;
            }
            // Rows and columns are added to separate lists without duplicates. Control-adding two
            // ranges therefore selects the cross product of their rows and columns. Example: rows
            // 2–3 × column 1, then rows 5 × column 4, gives rows {2,3,5} and columns {1,4}.
            for (int i = range.TopRow; i <= range.BottomRow; i++)
            {
                if (!rowList.Contains(i))
                {
                    rowList.Add(i);
                }
            }
            for (int j = range.LeftCol; j <= range.RightCol; j++)
            {
                if (!columnList.Contains(j))
                {
                    columnList.Add(j);
                }
            }
            // ActualValue is raised only when both lists are non-empty, with the value at the first
            // selected row and column.
            if(ActualValue != null && rowList.Count > 0 && columnList.Count > 0)
                ActualValue(this[rowList[0], columnList[0]], 2);
            #endregion
        }

        /// <summary>
        /// Rebuilds the selection for whole-column picks. Shift extends a column run, Control adds
        /// or removes columns, and a plain click starts again. rowList is always refilled with
        /// every non-fixed row.
        /// </summary>
        private void ColumnSelection()
        {
            #region SHIFT KEY
            if (Control.ModifierKeys == Keys.Shift)
            {
                rowList.Clear();
                // When coming from a non-column selection, Shift starts again from the left column
                // of the current selection.
                if(previousSel != SelectionType.Column && previousSel != SelectionType.None)
                {
                    columnList.Clear();
                    columnList.Add(this.Selection.LeftCol);
                }
                else 
                {
                    // last becomes the largest index in columnList, starting from 0. Every column
                    // between last and Selection.LeftCol is then added in either direction.
                    // Example: columnList {3,4} and a Shift-click on column 7 add columns 4
                    // through 7.
                    int last = 0;
                    foreach (int i in columnList)
                    {
                        if (last < i) last = i;
                    }
                    if (last > this.Selection.LeftCol)
                    {
                        for (int i = this.Selection.LeftCol; i <= last; i++)
                        {
                            if (!columnList.Contains(i))
                            {
                                columnList.Add(i);
                            }
                        }
                    }
                    else
                    {
                        for (int i = last; i <= this.Selection.LeftCol; i++)
                        {
                            if (!columnList.Contains(i))
                            {
                                columnList.Add(i);
                            }
                        }
                    }
                }
            }
            #endregion
            #region CONTROL KEY
            else if (Control.ModifierKeys == Keys.Control)
            {
                // Control after a column selection keeps the previous columns but drops fixed
                // ones. After any other selection type, both lists start empty.
                if (previousSel == SelectionType.Column || previousSel == SelectionType.None)
                {
                    rowList.Clear();
                    int[] temp = new int[columnList.Count];
                    columnList.CopyTo(temp);
                    columnList.Clear();
                    foreach (int i in temp)
                    {
                        if (i >= this.Cols.Fixed)
                            columnList.Add(i);
                    }
                }
                else
                {
                    columnList.Clear();
                    rowList.Clear();
                }
            }
            else
            {
                columnList.Clear();
                rowList.Clear();
            }

            #endregion

            #region SELECT WHOLE COLUMNS
            // With isColDeselection set, a column already in the list is removed, but only while
            // more than one column is selected, so the last column cannot be removed. An empty
            // list always receives the column. Example: {3,5}, then deselecting 5, gives {3}.
            for (int i = this.Selection.LeftCol; i <= this.Selection.RightCol; i++)
            {
                #region
                if (!columnList.Contains(i) && !isColDeselection)
                {
                    columnList.Add(i);
                }
                else
                {
                    if (columnList.Count > 1 && isColDeselection)
                    {
                        columnList.Remove(i);
                    }
                    else if (columnList.Count == 0)
                    {
                        columnList.Add(i);
                    }
                }
                #endregion
            }

            // Every branch above cleared rowList, so adding each non-fixed row here cannot create
            // duplicates.
            for (int j = this.Rows.Fixed; j < this.Rows.Count; j++)
            {
                rowList.Add(j);
            }
            #endregion SELECT WHOLE COLUMNS

            #region SELECTION TYPE
            selectionType = SelectionType.Column;
            #endregion

            #region POPULATE DUMMY COORDINATES
            // Raised with the value at the first selected row and column, once the lists are
            // complete.
            if (ActualValue != null && rowList.Count > 0 && columnList.Count > 0)
                ActualValue(this[rowList[0], columnList[0]], 2); 
            #endregion
        }

        /// <summary>
        /// Mirror of ColumnSelection for whole rows: Shift extends a row run from the largest
        /// selected row, Control adds or removes rows, and columnList is always refilled with every
        /// non-fixed column.
        /// </summary>
        private void RowSelection()
        {
            #region SHIFT KEY
            if (Control.ModifierKeys == Keys.Shift)
            {
                columnList.Clear();
                // When coming from a non-row selection, Shift starts again from the top row of the
                // current selection.
                if(previousSel != SelectionType.Row && previousSel != SelectionType.None)
                {
                    rowList.Clear();
                    rowList.Add(this.Selection.TopRow);
                }
                else
                {
                    // last is the largest selected row, starting from 0. Example: rowList {2} and
                    // a Shift-click on row 6 add rows 2 through 6.
                    int last = 0;
                    foreach (int i in rowList)
                    {
                        if (last < i) last = i;
                    }
                    if (last > this.Selection.TopRow)
                    {
                        for (int i = this.Selection.TopRow; i <= last; i++)
                        {
                            if (!rowList.Contains(i))
                            {
                                rowList.Add(i);
                            }
                        }
                    }
                    else
                    {
                        for (int i = last; i <= this.Selection.TopRow; i++)
                        {
                            if (!rowList.Contains(i))
                            {
                                rowList.Add(i);
                            }
                        }
                    }
                }            
            }
            #endregion
            
            #region CONTROL KEY
            else if (Control.ModifierKeys == Keys.Control)
            {
                // Control after a row selection keeps the previous rows but drops fixed ones;
                // after other selection types, both lists start empty.
                if (previousSel == SelectionType.Row || previousSel == SelectionType.None)
                {
                    columnList.Clear();
                    int[] temp = new int[rowList.Count];
                    rowList.CopyTo(temp);
                    rowList.Clear();
                    foreach (int i in temp)
                    {
                        if (i >= this.Rows.Fixed)
                            rowList.Add(i);
                    }
                }
                else
                {
                    rowList.Clear();
                    columnList.Clear();
                }
            }
            #endregion

            #region NO KEY
            else
            {
                columnList.Clear();
                rowList.Clear();
            }

            #endregion 

            #region SELECT ROWS
            for (int i = this.Selection.TopRow; i <= this.Selection.BottomRow; i++)
            {
                #region
                // With isRowDeselection set, an already-selected row is removed while more than
                // one row remains; an empty list always receives the row.
                if (!rowList.Contains(i) && !isRowDeselection)
                {
                    rowList.Add(i);
                }
                else
                {
                    if (rowList.Count > 1 && isRowDeselection)
                    {
                        rowList.Remove(i);
                    }
                    else if (rowList.Count == 0)
                    {
                        rowList.Add(i);
                    }
                }

                #endregion
            }
            //the column list must be selected completely since the rows are selected.
            for (int j = this.Cols.Fixed; j < this.Cols.Count; j++)
            {
                // columnList was cleared in every branch above, so no duplicates arise here.
                columnList.Add(j);
            }
            #endregion SELECT ROWS

            #region SELECTION TYPE
            selectionType = SelectionType.Row;
            #endregion 

            #region POPULATE DUMMY COORDINATES
            if (ActualValue != null && rowList.Count > 0 && columnList.Count > 0)
                ActualValue(this[rowList[0], columnList[0]], 2); 
            #endregion
        }
        
        /// <summary>
        /// Outside Editable mode neither selectionType nor the lists change.
        /// </summary>
        private void RowHeaderCellSelection(CellRange range)
        {
            if (this.mode == GridMode.Editable)
            {
                selectionType = SelectionType.RowHeaderCell;
                CellSelection(range);
            }
        }

        /// <summary>
        /// Like the row-header version, this selects only in Editable mode.
        /// </summary>
        private void ColumnHeaderCellSelection(CellRange range)
        {
            if (this.mode == GridMode.Editable)
            {
                selectionType = SelectionType.ColumnHeaderCell;
                CellSelection(range);
            }                
        }

        /// <summary>
        /// Content cells are selectable in every mode; there is no mode check here.
        /// </summary>
        private void ContentCellSelection(CellRange range)
        {
            selectionType = SelectionType.Cell; 
            this.CellSelection(range);
        }

        /// <summary>
        /// Selects a row-header column across all non-fixed rows. With Control, only previously
        /// selected header (fixed) columns are kept; the test uses a bit mask, so Control with
        /// Shift also counts. colIndex is the column recorded by OnBeforeEdit.
        /// </summary>
        private void RowHeaderSelection()
        {
            #region
            if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            {
                columnList.Clear();
                rowList.Clear();
            }
            else
            {
                rowList.Clear();
                int[] temp = new int[columnList.Count];
                columnList.CopyTo(temp);
                columnList.Clear();
                foreach (int i in temp)
                {
                    if (i < this.Cols.Fixed)
                        columnList.Add(i);
                }
            }
            #endregion

            #region
            if (!columnList.Contains(colIndex))
            {
                columnList.Add(colIndex);
            }

            // The Contains check prevents duplicates, because rowList may not be empty on this
            // path.
            for (int i = this.Rows.Fixed; i < this.Rows.Count; i++)
            {
                if (!rowList.Contains(i))
                {
                    rowList.Add(i);
                }
            }
            selectionType = SelectionType.RowHeader;
            #endregion
        }

        /// <summary>
        /// Selects a column-header row across all non-fixed columns. With Control, previously
        /// selected fixed rows are kept, and rowIndex from OnBeforeEdit is added.
        /// </summary>
        private void ColumnHeaderSelection()
        {
            #region
            if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            {
                columnList.Clear();
                rowList.Clear();
            }
            else
            {
                columnList.Clear();
                int[] temp = new int[rowList.Count];
                rowList.CopyTo(temp);
                rowList.Clear();
                foreach (int i in temp)
                {
                    if (i < this.Rows.Fixed)
                        rowList.Add(i);
                }
            }
            #endregion

            #region
            if (!rowList.Contains(rowIndex))
            {
                rowList.Add(rowIndex);
            }
            
            for (int i = this.Cols.Fixed; i < this.Cols.Count; i++)
            {
                if (!columnList.Contains(i))
                {
                    columnList.Add(i);
                }
            }

            selectionType = SelectionType.ColumnHeader;
            #endregion
        }

        #endregion

        /// <summary>
        /// Splits the selection into rectangles, one for each pair of a run of consecutive rows and
        /// a run of consecutive columns. Both lists are sorted in place, so the caller's lists come
        /// back reordered. Example: rows {2,3,6} and columns {1,2,5} give four ranges: 2–3×1–2,
        /// 2–3×5, 6×1–2 and 6×5.
        /// </summary>
        private List<CellRange> CreateRanges(List<int> rowlist, List<int> collist)
        {
            List<CellRange> ranges = new List<CellRange>();
            // If either list is empty, no ranges are returned, because no cell can be formed.
            if (rowlist.Count == 0 || collist.Count == 0)
                return ranges;
            rowlist.Sort();
            collist.Sort();
            int startRow = rowlist[0];
            for (int i = 0; i < rowlist.Count; i++)
            {
                // The column run restarts for each row, so every row run is cut by the same column
                // breaks.
                int startCol = collist[0];
                if (i + 1 != rowlist.Count)
                {
                    // Ranges are emitted only where the row run ends. Rows inside a run are
                    // skipped, and their span is kept in startRow.
                    if (rowlist[i] + 1 != rowlist[i + 1])
                    {
                        for (int j = 0; j < collist.Count; j++)
                        {
                            if (j + 1 != collist.Count)
                            {
                                if (collist[j] + 1 != collist[j + 1])
                                {
                                    CellRange range = new CellRange { r1 = startRow, c1 = startCol, r2 = rowlist[i], c2 = collist[j] };
                                    startCol = collist[j + 1];
                                    ranges.Add(range);
                                }
                            }
                            else
                            {
                                CellRange range = new CellRange { r1 = startRow, c1 = startCol, r2 = rowlist[i], c2 = collist[j] };
                                // After the last column run of a row run is emitted, startRow
                                // jumps to the first row of the next run.
                                startRow = rowlist[i + 1];
                                ranges.Add(range);
                            }
                        }
                    }
                }
                else
                {
                    // The last row always closes the current row run, so its column runs are
                    // emitted with no gap check on rows.
                    for (int j = 0; j < collist.Count; j++)
                    {
                        if (j + 1 != collist.Count)
                        {
                            if (collist[j] + 1 != collist[j + 1])
                            {
                                CellRange range = new CellRange { r1 = startRow, c1 = startCol, r2 = rowlist[i], c2 = collist[j] };
                                startCol = collist[j + 1];
                                ranges.Add(range);
                            }
                        }
                        else
                        {
                            CellRange range = new CellRange { r1 = startRow, c1 = startCol, r2 = rowlist[i], c2 = collist[j] };
                            ranges.Add(range);
                        }
                    }
                }
            }
            return ranges;
        }

        /// <summary>
        /// While the floating editors txtDouble and cmbCategory are visible, they are repositioned
        /// so they stay over their cell as the grid scrolls.
        /// </summary>
        protected override void OnScroll(ScrollBars sb)
        {
            if (txtDouble.Visible)
            {
                this.UpdateControlPositionOnScrolling(txtDouble);
            }

            if (cmbCategory.Visible)
            {
                this.UpdateControlPositionOnScrolling(cmbCategory); 
            }

            base.OnScroll(sb);
        }

        /// <summary>
        /// Records the cell about to be edited before the base handler runs, so BeforeEdit
        /// subscribers, drag checks and header selections all see the same rowIndex and colIndex.
        /// </summary>
        protected override void OnBeforeEdit(RowColEventArgs e)
        {
            rowIndex = e.Row;
            colIndex = e.Col;
            base.OnBeforeEdit(e);
        }
    }
}
