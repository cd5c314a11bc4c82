/*
 * Handles pointer and drag input for a C1FlexGrid-based editor. Moving the pointer picks a cursor
 * and flags the select-all corner. A press either starts a drag of the selected block or turns the
 * click into a selection kind, and a release reports that selection and can clamp a resize.
 * OnResize keeps MaxRowResize and MaxColumnResize at about nine tenths of the control's size, and
 * OnMouseMove and OnMouseUp hold a row or column resize to those limits while MoveType names a
 * resize. Fields carry state between handlers: isSelectAll from the last move is read on the next
 * press, and selectionType, rowIndex and colIndex from a press are read on release. OnDragEnter
 * either hands existing file paths to OnEnterFiles or parses dropped text into dragedData.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using ELROTIA.Interfaces;

using C1.Win.C1FlexGrid;

#endregion // Using

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class GridEditor : C1FlexGrid
    {
        #region Mouse Move and Resize

        /// <summary>
        /// Sets the cursor from where the pointer sits relative to the last fixed row and the last
        /// fixed column. During a left-button drag it then limits the pointer position that the
        /// base grid sees, so a resize stops at the computed maximum.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            #region VS.NETBUG: Bug workaround

            // In the designer only the base behaviour runs, so none of the editor's fields or
            // cursors are touched there.
            if (base.DesignMode == true)
            {
                base.OnMouseMove(e);
                return;
            }

            #endregion // VS.NETBUG: Bug workaround

            // MouseRow and MouseCol are -1 when the pointer is not over a cell, and the cursor
            // logic below needs both to be valid.
            int mouseRow = this.MouseRow;
            int mouseCol = this.MouseCol;

            if ((mouseCol != -1) && (mouseRow != -1))
            {
                // isSelectAll is cleared on every move over a cell and set again only over the
                // corner, so OnMouseDown always sees the pointer's latest position.
                isSelectAll = false;
                // Matches data cells and fixed cells outside the last fixed row and column. For
                // example, with two fixed rows and two fixed columns, cell (0,4) passes, but (1,4)
                // lies in the last fixed row and falls through to the next branch.
                if (((mouseRow >= this.Rows.Fixed) || (mouseCol >= this.Cols.Fixed)) &&
                    ((mouseRow != this.Rows.Fixed - 1) && (mouseCol != this.Cols.Fixed - 1)))
                {
                    // path outlines the current selection. A pointer on its border, hit-tested
                    // with the width of cellBoarderPen, gets SizeAll, and OnMouseDown reads that
                    // cursor as the signal to start a drag.
                    if ((path != null) && (path.IsOutlineVisible(this.PointToClient(Control.MousePosition), cellBoarderPen)))
                        this.Cursor = Cursors.SizeAll;
                    else
                    {
                        if (this.AllowEditing)
                            this.Cursor = Cursors.IBeam;
                    }
                }
                else if ((mouseRow == this.Rows.Fixed - 1) && (mouseCol > this.Cols.Fixed - 1))
                {
                    // The column cursor is withheld in selectionMode 0 and 2. This matches
                    // OnMouseDown, which selects whole columns only in modes 1, 3 and 4.
                    if (selectionMode != 0 && selectionMode != 2)
                        this.Cursor = ColCursor;
                }
                else if ((mouseRow > this.Rows.Fixed - 1) && (mouseCol == this.Cols.Fixed - 1))
                {
                    // The row cursor is withheld in selectionMode 1 and 3, matching the modes 0, 2
                    // and 4 in which OnMouseDown selects whole rows.
                    if (selectionMode != 1 && selectionMode != 3)
                        this.Cursor = RowCursor;
                }
                else if ((mouseRow < this.Rows.Fixed - 1) && (mouseCol == this.Cols.Fixed - 1))
                {
                    // Cells above the last fixed row, inside the last fixed column.
                    if (this.AllowEditing)
                        this.Cursor = RowCursor;
                }
                else if (((mouseRow == this.Rows.Fixed - 1) && (mouseCol < this.Cols.Fixed - 1)))
                {
                    // Cells left of the last fixed column, inside the last fixed row.
                    if (this.AllowEditing)
                        this.Cursor = ColCursor;
                }
                else if (this.Rows.Fixed > 1 && (this.Cols.Fixed) > 1)
                {
                    // With several fixed rows and columns, the select-all area is the block above
                    // and left of the last fixed row and column. For example, with three fixed
                    // rows and two fixed columns, cells (0,0) and (1,0) qualify, while cell (2,1)
                    // gets no cursor change.
                    if (mouseRow < this.Rows.Fixed - 1 && mouseCol < this.Cols.Fixed - 1)
                    {
                        this.Cursor = FullCursor;
                        isSelectAll = true;
                    }
                }
                else if ((this.Rows.Fixed == 1) && (this.Cols.Fixed == 1))
                {
                    // With one fixed row and one fixed column, the single corner cell (0,0) is the
                    // select-all cell.
                    if ((mouseRow == 0) && (mouseCol == 0))
                    {
                        this.Cursor = FullCursor;
                        isSelectAll = true;
                    }
                }
                else if ((this.Rows.Fixed == 1) && (this.Cols.Fixed > 1))
                {
                    // With one fixed row and several fixed columns, the select-all cell is where
                    // row 0 meets the last fixed column.
                    if (mouseRow == 0 && mouseCol == this.Cols.Fixed - 1)
                    {
                        this.Cursor = FullCursor;
                        isSelectAll = true;
                    }
                }
                else if ((this.Rows.Fixed > 1) && (this.Cols.Fixed == 1))
                {
                    // With several fixed rows and one fixed column, the select-all cell is where
                    // the last fixed row meets column 0.
                    if (mouseRow == this.Rows.Fixed - 1 && mouseCol == 0)
                    {
                        this.Cursor = FullCursor;
                        isSelectAll = true;
                    }
                }
                else
                {
                    if (this.AllowEditing)
                        this.Cursor = Cursors.IBeam;
                }
            }
            else
            {
                // Off the cells the cursor goes back to the default.
                this.Cursor = Cursors.Default;
            }

            HitTestInfo hInfo = this.HitTest();

            // On a resize edge of the last fixed column or row, the base handler is not called for
            // this move.
            if ((mouseCol == this.Cols.Fixed - 1) && hInfo.Type == HitTestTypeEnum.ColumnResize ||
                (mouseRow == this.Rows.Fixed - 1) && hInfo.Type == HitTestTypeEnum.RowResize)
            {
                return;
            }

            MouseEventArgs arg = null;

            // The clamp applies only while the left button is held and MoveType names a resize.
            if (e.Button == MouseButtons.Left)
            {
                HitTestInfo info = this.HitTest();
                // The pointer's Y is replaced by MaxRowResize before the base sees it. For
                // example, with Height 400 the limit is 360, so a pointer at y=380 is passed on as
                // y=360.
                if ((info.Y > MaxRowResize) && (MoveType == HitTestTypeEnum.RowResize))
                {
                    arg = new MouseEventArgs(e.Button, e.Clicks, e.X, MaxRowResize, e.Delta);
                    base.OnMouseMove(arg);
                    return;
                }
                else if ((info.X > MaxColumnResize) && (MoveType == HitTestTypeEnum.ColumnResize))
                {
                    // The same clamp for a column resize replaces the pointer's X with
                    // MaxColumnResize.
                    arg = new MouseEventArgs(e.Button, e.Clicks, MaxColumnResize, e.Y, e.Delta);
                    base.OnMouseMove(arg);
                    return;
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnResize(EventArgs e)
        {
            // Integer division takes one tenth off each size. For example, a Height of 455 gives
            // 455 - 45 = 410, and a Width of 1000 gives 900. Both limits are recomputed before the
            // base resize runs.
            MaxRowResize = this.Height - this.Height / 10;
            MaxColumnResize = this.Width - this.Width / 10;
            base.OnResize(e);
        }

        #endregion // Mouse Move and Resize

        #region Mouse Down and Up

        /// <summary>
        /// Two outcomes are possible for a left press. If the cursor is SizeAll, the single
        /// selected range is dragged and, when the drop reports Move, removed with an undo entry.
        /// Otherwise the clicked area sets the selection kind. Clicks off the cells, and grids with
        /// only fixed rows or columns, stop early without reaching the base.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.Focused == false)
            {
                // Focus is taken on every press so later keyboard input goes to the grid.
                this.Focus();
            }
            // previousSel keeps the last selection kind that was not None.
            if (selectionType != SelectionType.None)
                previousSel = selectionType;
            // Runs when editing is off or the grid is not in Spreadsheet mode; otherwise
            // highlighting is simply switched on.
            if (!this.AllowEditing || mode != GridMode.Spreadsheet)
            {
                // With no matrix the dimension count is taken as 2, so the planBox branch below
                // cannot open.
                int matrixType = matrix == null ? 2 : matrix.GetDimensionCount();
                rowIndex = MouseRow;
                colIndex = MouseCol;
                // For a three-dimensional matrix, a click on the header corner shows planBox. This
                // uses the position of the current mouse-down, as rowIndex and colIndex are
                // updated before this block.
                if (matrixType == 3 && rowIndex == this.Rows.Fixed - 1 && colIndex == this.Cols.Fixed - 1)
                {
                    // With more than one fixed column, planBox takes the bounds of the cell left
                    // of the corner. With only one, it keeps its size and is placed so its right
                    // edge touches the corner cell.
                    if (this.Cols.Fixed > 1)
                    {
                        Rectangle rect = this.GetCellRect(rowIndex, colIndex - 1);
                        planBox.Bounds = rect;

                    }
                    else
                    {
                        Rectangle rect = this.GetCellRect(rowIndex, colIndex);
                        planBox.Location = new Point(rect.Left - planBox.Width, rect.Top);
                    }
                    // planBox is shown and focused only for a plain cell hit, not for a resize
                    // edge.
                    HitTestInfo hitInfo = this.HitTest(e.Location);
                    if (hitInfo.Type == HitTestTypeEnum.Cell)
                    {
                        planBox.Show();
                        isHighLight = false;
                        planBox.Focus();
                    }
                }
                else
                {
                    // Outside the corner, a click at or beyond the last fixed row and column that
                    // is not on a resize edge turns highlighting on. planBox is hidden for every
                    // such click.
                    if (MouseRow >= Rows.Fixed - 1 && MouseCol >= Cols.Fixed - 1)
                    {
                        HitTestInfo hitInfo = this.HitTest(e.Location);
                        if (hitInfo.Type != HitTestTypeEnum.ColumnResize && hitInfo.Type != HitTestTypeEnum.RowResize)
                        {
                            isHighLight = true;
                        }
                    }
                    planBox.Hide();
                }
            }
            else
            {
                isHighLight = true;
            }
            // type starts as the current selection kind and is replaced by the branch that matches
            // the clicked area. It is stored back into selectionType only near the end of the
            // selection path.
            SelectionType type = selectionType;

            // Both indices are set again here because the block above sets them only on one path.
            // OnMouseUp uses them to pick the row or column it clamps.
            rowIndex = MouseRow;
            colIndex = MouseCol;

            if (rowIndex == -1 || colIndex == -1)
            {
                return;
            }

            if (this.Rows.Count == this.Rows.Fixed || this.Cols.Count == this.Cols.Fixed)
            {
                return;
            }

            // The SizeAll cursor comes from OnMouseMove when the pointer is on the selection
            // border. CreateRanges builds ranges from rowList and columnList, and only a single
            // range is dragged.
            if (e.Button == MouseButtons.Left && this.Cursor == Cursors.SizeAll)
            {
                List<CellRange> ranges = CreateRanges(rowList, columnList);

                if (ranges.Count == 1)
                {
                    DataObject data = new DataObject();
                    string dataInClipboard = string.Empty;
                    // Ctrl+Shift drags header data as well. The DataObject gets text with headers
                    // plus "rHeader", "cHeader" and "content" from the three parts that
                    // MergeWithHeaderSelection returns, and dataInClipboard stays empty.
                    if (Control.ModifierKeys == (Keys.Shift | Keys.Control))
                    {
                        List<StringBuilder[]> headerData = MergeWithHeaderSelection();
                        string dataWithHeader = GetdataWithHeader(headerData);
                        data.SetData(DataFormats.Text, dataWithHeader);
                        data.SetData("rHeader", headerData[0]);
                        data.SetData("cHeader", headerData[1]);
                        data.SetData("content", headerData[2]);
                    }
                    else
                    {
                        // Otherwise the range becomes tab-separated text, each row ending in
                        // Environment.NewLine and null cells written as empty strings. For
                        // example, a 2x2 range holding 1, 2 / null, 4 gives "1", tab, "2",
                        // newline, tab, "4", newline.
                        StringBuilder sb = new StringBuilder();
                        for (int y = ranges[0].TopRow; y <= ranges[0].BottomRow; y++)
                        {
                            for (int x = ranges[0].LeftCol; x <= ranges[0].RightCol; x++)
                            {
                                sb.Append(this[y, x] == null ? string.Empty : this[y, x].ToString());
                                if (x != ranges[0].RightCol) sb.Append("\t");
                            }
                            sb.Append(Environment.NewLine);
                        }
                        dataInClipboard = sb.ToString();
                    }
                    // isOutsideDrag is cleared before the drag and read after DoDragDrop returns,
                    // where it decides whether a Move clears cell content.
                    isOutsideDrag = false;
                    DragDropEffects dde = DragDropEffects.None;
                    // These drags only copy and nothing is removed afterwards: no selection kind,
                    // a column or row selection when it is the only data column or row, or a whole
                    // header selection. For example, with one fixed column and Cols.Count 2, a
                    // Column drag only copies.
                    if (selectionType == SelectionType.None ||
                        (selectionType == SelectionType.Column && this.Cols.Count == this.Cols.Fixed + 1) ||
                        (selectionType == SelectionType.Row && this.Rows.Count == this.Rows.Fixed + 1) ||
                        (selectionType == SelectionType.RowHeader || selectionType == SelectionType.ColumnHeader))
                    {
                        // An empty dataInClipboard means the header formats were built, so the
                        // DataObject is dragged; otherwise the plain text is dragged.
                        if (string.CompareOrdinal(dataInClipboard, string.Empty) == 0)
                            dde = DoDragDrop(data, DragDropEffects.Copy);
                        else
                            dde = DoDragDrop(dataInClipboard, DragDropEffects.Copy);
                    }
                    else
                    {
                        // Here only the plain-text drag allows every effect, so only it can come
                        // back as Move.
                        if (string.CompareOrdinal(dataInClipboard, string.Empty) == 0)
                            dde = DoDragDrop(data, DragDropEffects.Copy);
                        else
                            dde = DoDragDrop(dataInClipboard, DragDropEffects.All);

                        // Painting is paused while the source is removed and turned back on after
                        // this block, including on the copy-only path.
                        this.Redraw = false;
                        if (dde == DragDropEffects.Move)
                        {
                            // A Move removes the source. Cell and header-cell selections, or a
                            // drag with isOutsideDrag set, have their content cleared, while whole
                            // column or row selections are deleted.
                            if (selectionType == SelectionType.Cell || selectionType == SelectionType.ColumnHeaderCell
                                || selectionType == SelectionType.RowHeaderCell || isOutsideDrag == true)
                            {
                                // The cleared cells are wrapped in a GridCellRange linked to this
                                // grid, which becomes the undo step.
                                List<GridCell> list = DeleteSelectedCellContent();
                                GridCellRange range = new GridCellRange(list);

                                range.AssignControl = this;
                                // If the top undo entry is an extendable BatchUndo, the step joins
                                // it, and the batch is popped and pushed back through AddUndo.
                                // Otherwise, or with an empty stack, a new batch holds the step.
                                if (undoStack.Count > 0)
                                {
                                    BatchUndo lastUndo = undoStack.Peek() as BatchUndo;
                                    if (lastUndo != null && lastUndo.isExtendable)
                                    {
                                        lastUndo.AddUndoRedo(range);
                                        undoStack.Pop();
                                        AddUndo(lastUndo);
                                    }
                                    else
                                    {
                                        BatchUndo newBatchAdd = new BatchUndo();
                                        newBatchAdd.AddUndoRedo(range);
                                        AddUndo(newBatchAdd);
                                    }
                                }
                                else
                                {
                                    BatchUndo newBatchAdd = new BatchUndo();
                                    newBatchAdd.AddUndoRedo(range);
                                    AddUndo(newBatchAdd);
                                }
                            }
                            else if (selectionType == SelectionType.Column)
                            {

                                // DeleteColumn(0) returns the undo steps of the deletion, and they
                                // are merged into the undo stack the same way as cleared cells.
                                List<IUndoRedo> colUndos = DeleteColumn(0);
                                if (undoStack.Count > 0)
                                {
                                    BatchUndo lastUndo = undoStack.Peek() as BatchUndo;
                                    if (lastUndo != null && lastUndo.isExtendable)
                                    {
                                        foreach (IUndoRedo undo in colUndos)
                                        {
                                            lastUndo.AddUndoRedo(undo);
                                        }
                                        undoStack.Pop();
                                        AddUndo(lastUndo);
                                    }
                                    else
                                    {
                                        BatchUndo newBatchAdd = new BatchUndo();
                                        foreach (IUndoRedo undo in colUndos)
                                        {
                                            newBatchAdd.AddUndoRedo(undo);
                                        }
                                        AddUndo(newBatchAdd);
                                    }
                                }
                                else
                                {
                                    BatchUndo newBatchAdd = new BatchUndo();
                                    foreach (IUndoRedo undo in colUndos)
                                    {
                                        newBatchAdd.AddUndoRedo(undo);
                                    }
                                    AddUndo(newBatchAdd);

                                }
                                // The column list is reset to the column under the pointer. If
                                // that column lies left of the last fixed column, the kind becomes
                                // RowHeader.
                                columnList.Clear();
                                if (MouseCol < this.Cols.Fixed - 1)
                                    selectionType = SelectionType.RowHeader;
                                columnList.Add(MouseCol);
                                // UpdateStatus receives the new data size: rows and columns
                                // excluding fixed ones.
                                if (UpdateStatus != null) UpdateStatus.Invoke(this.Rows.Count - this.Rows.Fixed, this.Cols.Count - this.Cols.Fixed);
                            }
                            else if (selectionType == SelectionType.Row)
                            {
                                // DeleteRow(0) returns the row deletion's undo steps, which join
                                // an extendable top batch or start a new one.
                                List<IUndoRedo> rowUndos = DeleteRow(0);

                                if (undoStack.Count > 0)
                                {
                                    BatchUndo lastUndo = undoStack.Peek() as BatchUndo;
                                    if (lastUndo != null && lastUndo.isExtendable)
                                    {
                                        foreach (IUndoRedo undo in rowUndos)
                                        {
                                            lastUndo.AddUndoRedo(undo);
                                        }

                                        undoStack.Pop();
                                        AddUndo(lastUndo);
                                    }
                                    else
                                    {
                                        BatchUndo newBatchAdd = new BatchUndo();
                                        foreach (IUndoRedo undo in rowUndos)
                                        {
                                            newBatchAdd.AddUndoRedo(undo);
                                        }

                                        AddUndo(newBatchAdd);
                                    }
                                }
                                else
                                {
                                    BatchUndo newBatchAdd = new BatchUndo();
                                    foreach (IUndoRedo undo in rowUndos)
                                    {
                                        newBatchAdd.AddUndoRedo(undo);
                                    }

                                    AddUndo(newBatchAdd);
                                }

                                // The row list is reset to the row under the pointer, and a row
                                // above the last fixed row turns the kind into ColumnHeader.
                                rowList.Clear();
                                if (MouseRow < this.Rows.Fixed - 1)
                                    selectionType = SelectionType.ColumnHeader;
                                rowList.Add(MouseRow);
                                if (UpdateStatus != null) UpdateStatus.Invoke(this.Rows.Count - this.Rows.Fixed, this.Cols.Count - this.Cols.Fixed);
                            }
                        }
                    }
                    this.Redraw = true;
                }
            }
            else
            {
                #region Spreadsheet Selection
                // Every press that does not start a drag marks isOutsideDrag.
                isOutsideDrag = true;
                if (previousSel == SelectionType.None)
                {
                    if (selectionType == SelectionType.Row)
                        isRowDeselection = true;
                    if (selectionType == SelectionType.Column)
                        isColDeselection = true;
                }
                else
                {
                    isRowDeselection = false;
                    isColDeselection = false;
                }
                // A press on a resize edge or outside the cells goes straight to the base grid, so
                // the selection is left unchanged.
                HitTestInfo info = this.HitTest();
                if (info.Type == HitTestTypeEnum.ColumnResize ||
                    info.Type == HitTestTypeEnum.RowResize ||
                    info.Type == HitTestTypeEnum.None)
                {
                    type = SelectionType.None;
                    base.OnMouseDown(e);
                    return;
                }
                // Data cell. The selection is redone unless this is a right-click inside both
                // lists, so right-clicking a selected cell keeps the selection that OnMouseUp
                // reports with the context menu.
                if (rowIndex > this.Rows.Fixed - 1 && colIndex > this.Cols.Fixed - 1)
                {
                    if (!(rowList.Contains(rowIndex) && columnList.Contains(colIndex)) || e.Button != MouseButtons.Right)
                    {
                        type = SelectionType.Cell;
                        // Only selectionMode 4 selects single content cells here. A left press on
                        // an unhighlighted cell, or any right press, selects that cell's range;
                        // with no earlier selection kind, a highlighted cell is selected again as
                        // well.
                        if (selectionMode == 4)
                        {
                            if (!IsCellHighlighted(rowIndex, ColIndex) || e.Button == MouseButtons.Right)
                            {
                                ContentCellSelection(GetCellRange(rowIndex, ColIndex));
                                this.Invalidate(false);
                            }
                            else if (previousSel == SelectionType.None)
                            {
                                ContentCellSelection(GetCellRange(rowIndex, ColIndex));
                                this.Invalidate(false);
                            }
                        }
                    }
                }
                else if (rowIndex == this.Rows.Fixed - 1 && colIndex > this.Cols.Fixed - 1)
                {
                    // Column header in the last fixed row. A right-click on a selected column
                    // keeps the selection only while rowList covers every data row. For example,
                    // with one fixed row and Rows.Count 11, rowList must hold 10 entries.
                    if (!columnList.Contains(colIndex) || e.Button != MouseButtons.Right || rowList.Count != this.Rows.Count - this.Rows.Fixed)
                    {
                        type = SelectionType.Column;
                        if (selectionMode == 1 || selectionMode == 3 || selectionMode == 4)
                        {
                            // An unhighlighted column or a right press selects the column from its
                            // first data cell. A Ctrl+left press on a highlighted column, while
                            // more than one is selected, removes it from columnList and sets
                            // isColDeselection.
                            if (!IsCellHighlighted(this.Rows.Fixed, colIndex) || e.Button == MouseButtons.Right)
                            {
                                this.Select(this.Rows.Fixed, colIndex);
                                ColumnSelection();
                            }
                            else if (columnList.Count > 1 && Control.ModifierKeys == Keys.Control)
                            {
                                isColDeselection = true;
                                columnList.Remove(colIndex);
                            }
                            this.Invalidate(false);
                        }
                    }
                }
                else if (rowIndex > this.Rows.Fixed - 1 && colIndex == this.Cols.Fixed - 1)
                {
                    // Row header in the last fixed column. A right-click keeps the selection only
                    // when columnList holds every data column.
                    if (!(rowList.Contains(rowIndex)) || e.Button != MouseButtons.Right || columnList.Count != this.Cols.Count - this.Cols.Fixed)
                    {
                        type = SelectionType.Row;
                        if (selectionMode == 0 || selectionMode == 2 || selectionMode == 4)
                        {
                            // An unhighlighted row or a right press selects the row from its first
                            // data cell. A Ctrl+left press on a highlighted row, while more than
                            // one is selected, drops it from rowList.
                            if (!IsCellHighlighted(rowIndex, this.Cols.Fixed) || e.Button == MouseButtons.Right)
                            {
                                this.Select(rowIndex, this.Cols.Fixed);
                                RowSelection();
                            }
                            else if (rowList.Count > 1 && Control.ModifierKeys == Keys.Control)
                            {
                                isRowDeselection = true;
                                rowList.Remove(rowIndex);
                            }
                            this.Invalidate(false);
                        }
                    }
                }
                else if (rowIndex == this.Rows.Fixed - 1 && colIndex < this.Cols.Fixed - 1)
                {
                    // Cells in the last fixed row left of the last fixed column select the row
                    // headers, but only in Spreadsheet mode; in other modes the press returns
                    // without reaching the base.
                    if (mode == GridMode.Spreadsheet)
                    {
                        if (!columnList.Contains(colIndex) || e.Button != MouseButtons.Right || rowList.Count != this.Rows.Count - this.Rows.Fixed)
                        {
                            if (mode == GridMode.Spreadsheet)
                            {
                                type = SelectionType.RowHeader;
                                RowHeaderSelection();
                                this.Invalidate(false);
                            }
                            else
                                type = SelectionType.None;
                        }
                        else
                        {
                            type = SelectionType.RowHeader;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                #region LeftHeaderCell
                else if (rowIndex > this.Rows.Fixed - 1 && colIndex < this.Cols.Fixed - 1)
                {
                    // Row header cells, meaning data rows in fixed columns left of the last fixed
                    // column. A right press inside both lists keeps the current selection.
                    if (mode == GridMode.Spreadsheet)
                    {
                        if (!columnList.Contains(colIndex) || !rowList.Contains(rowIndex) || e.Button != MouseButtons.Right)
                        {
                            if (mode == GridMode.Spreadsheet)
                            {
                                type = SelectionType.RowHeaderCell;
                                RowHeaderCellSelection(GetCellRange(rowIndex, colIndex));
                                this.Invalidate(false);
                            }
                            else
                                type = SelectionType.None;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                #endregion // LeftHeaderCell
                else if (colIndex == this.Cols.Fixed - 1 && rowIndex < this.Rows.Fixed - 1)
                {
                    // Cells in the last fixed column above the last fixed row select the column
                    // headers, unless this is a right-click on a held selection that spans every
                    // data column.
                    if (mode == GridMode.Spreadsheet)
                    {
                        if (!(rowList.Contains(rowIndex)) || columnList.Count != this.Cols.Count - this.Cols.Fixed || e.Button != MouseButtons.Right)
                        {
                            if (mode == GridMode.Spreadsheet)
                            {
                                type = SelectionType.ColumnHeader;
                                ColumnHeaderSelection();
                                this.Invalidate(false);
                            }
                            else
                                type = SelectionType.None;
                        }
                        else
                        {
                            type = SelectionType.ColumnHeader;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                #region ColumnHeaderCell
                else if (colIndex > this.Cols.Fixed - 1 && rowIndex < this.Rows.Fixed - 1)
                {
                    if (mode == GridMode.Spreadsheet)
                    {
                        if (!(rowList.Contains(rowIndex)) || !(columnList.Contains(colIndex)) || e.Button != MouseButtons.Right)
                        {
                            if (mode == GridMode.Spreadsheet)
                            {
                                type = SelectionType.ColumnHeaderCell;
                                ColumnHeaderCellSelection(GetCellRange(rowIndex, colIndex));
                                this.Invalidate(false);
                            }
                            else
                                type = SelectionType.None;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                #endregion // ColumnHeaderCell
                else if (isSelectAll == true)
                {
                    type = SelectionType.All;
                    SelectAll();
                    this.Invalidate(false);
                }
                else
                {
                    // No area matched. Outside Spreadsheet mode the base handles the press; in
                    // Spreadsheet mode the kind None is stored.
                    type = SelectionType.None;
                    if (mode != GridMode.Spreadsheet)
                    {
                        base.OnMouseDown(e);
                        return;
                    }
                }

                // OnMouseUp reports this kind, and the next press reads it.
                selectionType = type;

                if (info.Type == HitTestTypeEnum.RowResize && info.Row < this.Rows.Fixed ||
                    info.Type == HitTestTypeEnum.ColumnResize && info.Column < this.Cols.Fixed)
                {
                    MoveType = info.Type;
                }
                else
                {
                    MoveType = HitTestTypeEnum.None;
                }
                #endregion // Spreadsheet Selection
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// The base runs first so the grid's own selection is final. A read-only Spreadsheet grid
        /// reports the kind on every release and shows the menu on right release. Afterwards a left
        /// release saves the selection for find, and other buttons report the kind only over a cell
        /// with a selection.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (this.AllowEditing == false && mode == GridMode.Spreadsheet)
            {
                // The release point is kept in contextMenuPosition and passed to ShowContextMenu.
                contextMenuPosition = new Point(e.X, e.Y);
                if (AfterSelectionTypeChaged != null) AfterSelectionTypeChaged(selectionType);
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    if (ShowContextMenu != null) ShowContextMenu(contextMenuPosition);
                }
            }

            HitTestInfo info = this.HitTest();
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // findRange takes the grid's current Selection on every left release.
                findRange = this.Selection;
            }
            else
            {
                if (AfterSelectionTypeChaged != null && info.Column != -1 && info.Row != -1 && selectionType != ELROTIA.Plugins.MatrixViewer.SelectionType.None)
                {
                    contextMenuPosition = new Point(e.X, e.Y);
                    AfterSelectionTypeChaged(selectionType);
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        if (ShowContextMenu != null) ShowContextMenu(contextMenuPosition);
                    }
                }
            }
            // When isFindSelection is set, a full repaint runs after the release.
            if (isFindSelection == true)
                this.Refresh();

            MouseEventArgs arg = null;
            // A row resize released below MaxRowResize is shortened so its bottom lands on the
            // limit. For example, with the limit 360 and the row's Top 300, Height becomes 60, and
            // the base gets a second release at the row's top.
            if ((info.Y > MaxRowResize) && (MoveType == HitTestTypeEnum.RowResize))
            {
                this.Rows[rowIndex].Height = MaxRowResize - this.Rows[rowIndex].Top;
                arg = new MouseEventArgs(e.Button, e.Clicks, e.X, this.Rows[rowIndex].Top, e.Delta);
                base.OnMouseUp(arg);
                return;
            }
            else if ((info.X > MaxColumnResize) && (MoveType == HitTestTypeEnum.ColumnResize))
            {
                // The column clamp sets Width so the right edge lands on MaxColumnResize, then
                // reports the release at the column's left edge.
                this.Cols[colIndex].Width = MaxColumnResize - this.Cols[colIndex].Left;
                arg = new MouseEventArgs(e.Button, e.Clicks, this.Cols[colIndex].Left, e.Y, e.Delta);
                base.OnMouseUp(arg);
                return;
            }
        }

        #endregion // Mouse Down and Up

        protected override void OnMouseLeaveCell(RowColEventArgs e)
        {
            // Leaving a cell restores the default cursor, so a cursor chosen in OnMouseMove does
            // not stay after the pointer moves on.
            this.Cursor = Cursors.Default;
            base.OnMouseLeaveCell(e);
        }

        #region DragDrop

        protected override void OnDragEnter(DragEventArgs e)
        {
            // isFileDrop is reset on each enter and set again only when files are offered.
            isFileDrop = false;

            // Drops are handled only when editing is on and the grid is in Spreadsheet mode;
            // otherwise only the base runs.
            if (!this.AllowEditing || mode != GridMode.Spreadsheet)
            {
                base.OnDragEnter(e);
                return;
            }

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                isFileDrop = true;
                // Only paths that exist as files are passed to OnEnterFiles, which decides
                // through its ref result whether the drop is allowed.
                String[] data = (string[])e.Data.GetData(DataFormats.FileDrop);
                List<string> fileNames = new List<string>();
                for (int i = 0; i < data.Length; i++)
                {
                    // Folders and missing paths are left out, since File.Exists is false for them.
                    if (File.Exists(data[i]))
                        fileNames.Add(data[i]);
                }

                if (fileNames.Count > 0)
                {
                    // result starts false, so with no OnEnterFiles subscriber the drop is refused
                    // with Effect None. isValidFileDrop is set only when the drop is accepted.
                    bool result = false;
                    if (OnEnterFiles != null) OnEnterFiles(fileNames, ref result);

                    if (result == true)
                    {
                        e.Effect = DragDropEffects.Copy;
                        isValidFileDrop = true;
                    }
                    else
                        e.Effect = DragDropEffects.None;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                // These positions lie 10 px inside the first data column and row. They are set
                // only when at least one non-fixed row and column exist.
                if (this.Cols.Count > this.Cols.Fixed && this.Rows.Count > this.Rows.Fixed)
                {
                    // Left edge of the first data column plus 10, and top edge of the first data
                    // row plus 10.
                    rowFixedRighPosition = this.Cols[this.Cols.Fixed].Left + 10;
                    colFixedBottomPosition = this.Rows[this.Rows.Fixed].Top + 10;
                }
                // Data with no string form yields null and is treated as empty, which leaves
                // dragedData unchanged.
                string dragData = (string)e.Data.GetData(typeof(string));
                dragData = (dragData == null) ? string.Empty : dragData;
                if (dragData != String.Empty)
                {
                    // ParseRangeData returns rows of values. The parsed block is dropped when its
                    // first row is wider than Cols.Count - 1 or it has more rows than Rows.Count -
                    // 1. For example, a grid with 5 columns accepts at most 4 values per row.
                    dragedData = ParseRangeData(dragData);

                    if (dragedData[0].Length > (this.Cols.Count - 1) || dragedData.Count > (this.Rows.Count - 1))
                        dragedData = null;
                }
            }

            base.OnDragEnter(e);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
        }

        #endregion // DragDrop
    }
}
