/*
 * Provides in-place editing, keyboard navigation, row and column deletion, and selection
 * highlighting for a C1FlexGrid-based grid. OnKeyPress stores the typed character in keyChar, and
 * OnStartEdit uses it to seed its editor, then resets it. OnStartEdit sends float cells to the
 * txtDouble text box, sends string cells with a pipe-separated combo list to cmbCategory, and
 * leaves all other cells to the grid's own editor. OnValidateEdit compares the old and new text,
 * records the change, writes the cell, and continues header navigation using the key captured by
 * Editor_KeyDown. The Move methods, OnAfterSelChange and the delete helpers share rowIndex,
 * colIndex, rowList, columnList and selectionType, which IsCellHighlighted and
 * HightLightSelectedRange read while painting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using System.Drawing.Drawing2D;
using ELROTIA.Interfaces;
using System.Collections;

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class GridEditor : C1FlexGrid
    {
        /// <summary>
        /// Chooses the editor for the cell being edited. When txtDouble or cmbCategory is laid over
        /// the cell, e.Cancel is set so the grid's built-in editor does not open as well, but
        /// base.OnStartEdit is still called with the cancelled arguments.
        /// </summary>
        protected override void OnStartEdit(RowColEventArgs e)
        {

            // Three float cases are covered: a content cell in a float column, a fixed row above
            // the last fixed row in a float row, and a fixed column left of the last fixed column
            // in a float column. With Rows.Fixed = 3, "> 2" selects content rows and "< 2" selects
            // header rows 0 and 1, so fixed row 2 falls in none of the cases.
            if ((e.Row > this.Rows.Fixed - 1 && colIndex > this.Cols.Fixed - 1 && (Type)this.Cols[e.Col].DataType == typeof(float)) || (e.Row < this.Rows.Fixed - 1 && e.Col > this.Cols.Fixed - 1 && (Type)this.Rows[e.Row].DataType == typeof(float)) ||
                (e.Row > this.Rows.Fixed - 1 && e.Col < this.Cols.Fixed - 1 && (Type)this.Cols[e.Col].DataType == typeof(float)))
            {
                // The text box is placed over the cell's on-screen rectangle so it looks like an
                // in-place editor.
                this.txtDouble.Bounds = this.GetCellRect(e.Row, e.Col);
                // keyChar holds the character that started the edit, as recorded by OnKeyPress.
                // Enter or '\0' means the edit began without a typed character, so the cell's
                // current value is loaded instead.
                if (keyChar != '\r' && keyChar != 0)
                {
                    string strTxt = keyChar.ToString();
                    // ValidatingDouble may rewrite the string through ref. If the first typed
                    // character is rejected, the box opens empty rather than holding that
                    // character.
                    if (ValidatingDouble(ref strTxt))
                    {
                        this.txtDouble.Text = strTxt;
                    }
                    else
                    {
                        this.txtDouble.Text = string.Empty;
                    }
                }
                else
                {
                    this.txtDouble.Text = this[e.Row, e.Col] == null ? string.Empty : this[e.Row, e.Col].ToString();
                }
                this.txtDouble.Show();
                this.txtDouble.Focus();
                // Clearing keyChar stops a later edit that starts without typing from being seeded
                // with this stale character.
                keyChar = '\0';
                e.Cancel = true;
            }
            else
            {
                oldData = this[e.Row, e.Col];
                // Captures the last key pressed inside the built-in editor, so OnValidateEdit can
                // continue moving through header cells once the edit closes.
                this.Editor.KeyDown += new KeyEventHandler(Editor_KeyDown);
                // The category combo is used only when all of these hold: the column is
                // string-typed, its ComboList contains "|", and the cell lies in the scrollable
                // area.
                if ((Type)this.Cols[e.Col].DataType == typeof(string) && this.Cols[e.Col].ComboList.Contains("|") && e.Row >= this.Rows.Fixed && e.Col >= this.Cols.Fixed)
                {
                    this.cmbCategory.Bounds = this.GetCellRect(e.Row, e.Col);
                    // ActiveIndices is indexed by column number, and that column's Category list
                    // becomes the drop-down items, each displayed by its Label property.
                    List<Category> triggrs = ActiveIndices[e.Col];
                    this.cmbCategory.DataSource = triggrs;
                    this.cmbCategory.DisplayMember = "Label";
                    this.cmbCategory.Show();
                    if (!this.cmbCategory.Focused)
                    {
                        this.cmbCategory.Focus();
                    }
                    // This follows the same rule as the float box: a typed character seeds the
                    // combo text, while Enter or no character loads the current cell value.
                    if (keyChar != '\r' && keyChar != 0)
                    {
                        this.cmbCategory.Text = keyChar.ToString();
                    }
                    else
                    {
                        this.cmbCategory.Text = this[e.Row, e.Col] == null ? string.Empty : this[e.Row, e.Col].ToString();
                    }
                    keyChar = '\0';
                    // With isShowLevel set, DropDownList restricts the combo to listed items.
                    // Otherwise DropDown also accepts free typing.
                    if (!isShowLevel)
                    {
                        this.cmbCategory.DropDownStyle = ComboBoxStyle.DropDown;
                    }
                    else
                    {
                        this.cmbCategory.DropDownStyle = ComboBoxStyle.DropDownList;
                    }
                    // Cancelling hands the edit entirely to cmbCategory, so the grid's editor does
                    // not open under it.
                    e.Cancel = true;
                }
            }
            // isInEditMode is set even when the edit was handed to an overlay control.
            // OnValidateEdit clears it when the edit ends.
            isInEditMode = true;
            base.OnStartEdit(e);
        }
        /// <summary>
        /// Stores the editor's last key code in editorKey, which the switch in OnValidateEdit reads
        /// after the edit ends.
        /// </summary>
        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            editorKey = e.KeyCode;
        }
        /// <summary>
        /// Commits the edited value, raises the ValidateEdit event, and ends edit mode. It first
        /// copies the edit position into rowIndex and colIndex, which the key and mouse handlers
        /// also use.
        /// </summary>
        protected override void OnValidateEdit(ValidateEditEventArgs e)
        {
            this.rowIndex = e.Row;
            this.colIndex = e.Col;
            // The commit is skipped only when all three hold: a string column, a ComboList
            // containing "|", and Cell selection. In every other case the value is compared and
            // written here.
            if (this.Cols[colIndex].DataType != typeof(string) || !this.Cols[colIndex].ComboList.Contains("|") || this.selectionType != SelectionType.Cell)
            {
                object oldValue = this[rowIndex, colIndex];
                object newValue = null;
                // A DateTimePicker supplies its Value, and any other editor supplies its Text.
                // Empty text becomes null, so a cleared cell stores null rather than "".
                if (this.Editor is DateTimePicker)
                {
                    newValue = (this.Editor as DateTimePicker).Value;
                }
                else
                {
                    newValue = this.Editor.Text == string.Empty ? null : this.Editor.Text;
                }
                string oldValueString = string.Empty;
                // A stored float is formatted with G17 before comparison. Re-entering "0.1" over a
                // stored 0.1f therefore counts as a change, because the long form shows the
                // float's binary rounding.
                if (oldValue != null && oldValue.GetType() == typeof(float))
                {
                    float value1 = (float)Convert.ToDouble(oldValue);
                    oldValueString = value1.ToString("G17");
                }
                else
                {
                    oldValueString = oldValue == null ? string.Empty : oldValue.ToString();
                }
                string newValueString1 = newValue == null ? string.Empty : newValue.ToString();
                // Text is committed whole if the cell lies strictly beyond the first scrollable
                // row and column, or if the text is under 256 characters. With Fixed = 2 for both,
                // 300 characters typed at cell (5,5) are kept, but the same text at cell (2,5)
                // goes to the else branch and is cut.
                if ((rowIndex > this.Rows.Fixed && colIndex > this.Cols.Fixed) || newValueString1.Length < 256)
                {
                    // When the text is unchanged, no ModifiedContent call is made, no audit line
                    // is written and the cell is not written.
                    if (oldValueString.CompareTo(newValueString1) != 0)
                    {
                        this.ModifiedContent(rowIndex, colIndex, oldValue, newValue);
                        // The audit reports 1-based positions counted from the first scrollable
                        // cell, so with Rows.Fixed = 2 grid row 2 is reported as row 1. The "Old"
                        // value is read from the cell before the assignment below overwrites it.
                        this.AddAudit(string.Format("Cell {0},{1} value changed: Old:{2} New: {3}", this.rowIndex - this.Rows.Fixed + 1, e.Col - this.Cols.Fixed + 1, this[rowIndex, e.Col], newValue));
                        this.Editor.Text = newValueString1;
                        this[rowIndex, e.Col] = newValue;
                    }
                }
                else
                {
                    // Reaching this branch means the text is at least 256 characters long, so
                    // cutting it to the first 255 cannot go out of range.
                    newValueString1 = newValueString1.Substring(0, 255);
                    if (oldValueString.CompareTo(newValueString1) != 0)
                    {
                        this.ModifiedContent(rowIndex, colIndex, oldValue, newValueString1);
                        this.AddAudit(string.Format("Cell {0},{1} value changed: Old:{2} New: {3}", this.rowIndex - this.Rows.Fixed + 1, e.Col - this.Cols.Fixed + 1, this[rowIndex, e.Col], newValueString1));
                        this[rowIndex, e.Col] = newValueString1;
                        this.Editor.Text = newValueString1;
                    }
                }
            }
            // In header-cell selections, the key that closed the editor keeps navigating. Arrow
            // keys move in their direction. Tab and Return move along the header: rightward in
            // column headers and downward in row headers.
            if (this.selectionType == SelectionType.ColumnHeaderCell || this.selectionType == SelectionType.RowHeaderCell)
            {
                switch (editorKey)
                {
                    case Keys.Left:
                        MoveLeft();
                        break;
                    case Keys.Right:
                        MoveRight();
                        break;
                    case Keys.Up:
                        MoveUP();
                        break;
                    case Keys.Down:
                        MoveDown();
                        break;
                    case Keys.Tab:
                        if (this.selectionType == SelectionType.ColumnHeaderCell)
                        {
                            MoveRight();
                        }
                        else if (this.selectionType == SelectionType.RowHeaderCell)
                        {
                            MoveDown();
                        }
                        break;
                    case Keys.Return:
                        if (this.selectionType == SelectionType.ColumnHeaderCell)
                        {
                            MoveRight();
                        }
                        else if (this.selectionType == SelectionType.RowHeaderCell)
                        {
                            MoveDown();
                        }
                        break;
                    default:
                        break;
                }
            }
            // Subscribers receive the same arguments, after the value has been written and any
            // navigation is done, and before the base handler runs.
            if (this.ValidateEdit != null)
            {
                ValidateEdit(this, e);
            }
            this.isInEditMode = false;
            base.OnValidateEdit(e);
        }

        /// <summary>
        /// Only ASCII digits, ASCII letters and Enter can start or seed an edit. Any other
        /// character clears keyChar, so OnStartEdit does not place it in its editor.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if ((e.KeyChar >= '0' && e.KeyChar <= '9')
                || (e.KeyChar >= 'a' && e.KeyChar <= 'z')
                || (e.KeyChar >= 'A' && e.KeyChar <= 'Z') || e.KeyChar == (char)'\r')
            {
                // In Preview mode, or when editing is disabled, keyChar is cleared so no later
                // edit is seeded with this key.
                if (this.AllowEditing && this.mode == GridMode.Original)
                {
                    // For non-Cell selections the edit is started explicitly at the first selected
                    // cell (rowList[0], columnList[0]). For Cell selection the key is only
                    // recorded here, and OnStartEdit later picks it up.
                    if (this.selectionType != SelectionType.Cell)
                    {
                        // When IsDesign is "true", typing never starts an edit here. When it is
                        // null, typing always starts one. Any other value starts one only while
                        // rowIndex is 0.
                        if (this.parent.IsDesign != "true" && rowIndex == 0)
                        {
                            this.StartEditing(rowList[0], columnList[0]);
                            // keyChar is stored only for header-cell selections, the case where
                            // OnStartEdit seeds txtDouble or cmbCategory. For Row or Column
                            // selection it keeps its previous value.
                            if (this.selectionType == SelectionType.ColumnHeaderCell || this.selectionType == SelectionType.RowHeaderCell)
                            {
                                keyChar = e.KeyChar;
                            }
                            isInEditMode = true;
                        }
                        else
                        {
                            // A null IsDesign allows the edit. Otherwise the key is marked handled
                            // so it is not passed on as input.
                            if (this.parent.IsDesign == null)
                            {
                                this.StartEditing(rowList[0], columnList[0]);
                                if (this.selectionType == SelectionType.ColumnHeaderCell || this.selectionType == SelectionType.RowHeaderCell)
                                {
                                    keyChar = e.KeyChar;
                                }
                                isInEditMode = true;
                            }
                            else
                                e.Handled = true;
                        }
                    }
                    else
                    {
                        keyChar = e.KeyChar;
                    }
                }
                else
                {
                    keyChar = '\0';
                }
            }
            else
            {
                keyChar = '\0';
            }
            base.OnKeyPress(e);
        }
        /// <summary>
        /// Setting SuppressKeyPress on the arrow keys stops a KeyPress from following. Navigation
        /// goes through the Move methods, which keep rowIndex, colIndex and the selection lists in
        /// step.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                    e.SuppressKeyPress = true;
                    MoveLeft();
                    break;
                case Keys.Right:
                    e.SuppressKeyPress = true;
                    MoveRight();
                    break;
                case Keys.Up:
                    e.SuppressKeyPress = true;
                    MoveUP();
                    break;
                case Keys.Down:
                    e.SuppressKeyPress = true; ;
                    MoveDown();
                    break;
                // The context menu is anchored at the bottom-right corner of the stored cell,
                // offset by the control's Left and Top into parent coordinates. The whole step
                // runs only when AfterSelectionTypeChaged has a subscriber.
                case Keys.Apps:
                    if (this.AfterSelectionTypeChaged != null)
                    {
                        this.contextMenuPosition = new Point(this.Cols[colIndex].Right + this.Left, this.Rows[rowIndex].Bottom + this.Top);
                        this.AfterSelectionTypeChaged(selectionType);
                        if (this.ShowContextMenu != null)
                            this.ShowContextMenu(contextMenuPosition);
                    }
                    break;
                case Keys.Delete:
                    // In Preview mode, Delete removes whole rows or columns, and only when
                    // isDeleteRowColumn is set. In Original mode it clears cell content and
                    // records an undo step.
                    if (this.mode == GridMode.Preview)
                    {
                        if (isDeleteRowColumn)
                        {
                            if (this.selectionType == SelectionType.Row)
                            {
                                DeletePreviewRow();
                            }
                            else if (this.selectionType == SelectionType.Column)
                            {
                                DeletePreviewColumn();
                            }
                        }
                    }
                    else if (this.mode == GridMode.Original)
                    {
                        // Content may be cleared unless IsDesign is "true" and rowIndex is above
                        // 0.
                        if (parent.IsDesign != "true" || rowIndex <= 0)
                        {
                            if (this.AllowEditing)
                            {
                                List<GridCell> gridCell = DeleteSelectedCellContent();
                                GridCellRange gData = new GridCellRange(gridCell);
                                gData.AssignControl = this;
                                // An undo entry is added only when at least one cell was cleared,
                                // so a Delete over empty cells leaves no empty undo step.
                                if (gridCell.Count > 0)
                                {
                                    this.AddUndo(gData);
                                }
                            }
                        }
                    }
                    break;
                // Tab moves along header rows or columns like the arrow keys. In Cell selection it
                // only updates the stored indices: rowIndex becomes RowSel, and colIndex becomes
                // ColSel + 1 while colIndex is below the last column. For example, ColSel 3 gives
                // colIndex 4.
                case Keys.Tab:
                    if (this.selectionType == SelectionType.ColumnHeaderCell)
                    {
                        MoveRight();
                    }
                    else if (this.selectionType == SelectionType.RowHeaderCell)
                    {
                        MoveDown();
                    }
                    else if (this.selectionType == SelectionType.Cell)
                    {
                        if (this.RowSel < this.Rows.Count)
                        {
                            rowIndex = this.RowSel;
                        }
                        if (colIndex < this.Cols.Count - 1)
                        {
                            colIndex = this.ColSel + 1;
                        }
                    }
                    break;
                // Shift+F10 behaves like the Apps key but anchors the menu at RowSel and ColSel,
                // then copies them into rowIndex and colIndex. The modifier test is exact, so
                // Ctrl+Shift+F10 does nothing here.
                case Keys.F10:
                    if (Control.ModifierKeys == Keys.Shift)
                    {
                        this.contextMenuPosition = new Point(this.Cols[this.ColSel].Right + this.Left, this.Rows[this.RowSel].Bottom + this.Top);
                        if (this.AfterSelectionTypeChaged != null)
                            this.AfterSelectionTypeChaged(selectionType);
                        if (this.ShowContextMenu != null)
                            this.ShowContextMenu(contextMenuPosition);
                        colIndex = this.ColSel;
                        rowIndex = this.RowSel;
                    }
                    break;
            }
            // Undo and redo are checked after the switch. e.Control is true whenever Ctrl is held,
            // so Ctrl+Shift+Z also undoes.
            if (e.Control && e.KeyCode == Keys.Z)
            {
                this.Undo();
            }
            else if (e.Control && e.KeyCode == Keys.Y)
            {
                this.Redo();
            }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// Moves the selection down by the rules of the current selection type, and does nothing
        /// while isSelection is false.
        /// </summary>
        private void MoveDown()
        {
            if (!isSelection)
                return;
            if (this.selectionType == SelectionType.Cell || this.selectionType == SelectionType.Row)
            {
                // ModifierKeys is compared exactly, so Shift together with Ctrl does not extend
                // the selection and falls to the plain move.
                if (Control.ModifierKeys == Keys.Shift)
                {
                    this.MoveSelection(MoveCursorEnum.CellDown, true);
                }
                else if (Control.ModifierKeys == Keys.Control)
                {
                    // Ctrl+Down jumps to the last row and collapses both selection lists to the
                    // single cell in the current column. It returns before the Invalidate call at
                    // the end.
                    rowIndex = this.Rows.Count - 1;

                    rowList.Clear();
                    rowList.Add(rowIndex);
                    columnList.Clear();
                    columnList.Add(colIndex);

                    this.MoveSelection(MoveCursorEnum.CellDown, false, rowIndex, colIndex);
                    return;
                }
                else
                    this.MoveSelection(MoveCursorEnum.CellDown, false);
                // rowIndex is tracked separately from the grid cursor and is clamped so it never
                // passes the last row.
                if (rowIndex < this.Rows.Count - 1)
                {
                    rowIndex++;
                }
            }
            else if (this.selectionType == SelectionType.RowHeaderCell)
            {
                // Row-header cells move down through the rows until the last row is reached.
                if (this.rowList[0] < this.Rows.Count - 1)
                {
                    this.RowHeaderCellSelection(this.GetCellRange(rowList[0] + 1, columnList[0]));
                }
            }
            else if (this.selectionType == SelectionType.ColumnHeaderCell)
            {
                // Column-header cells move down only while below Rows.Fixed - 2. With Rows.Fixed =
                // 3, the move goes from row 0 to row 1 and stops there, so the last fixed row is
                // never entered.
                if (this.rowList[0] < this.Rows.Fixed - 2)
                {
                    this.ColumnHeaderCellSelection(this.GetCellRange(rowList[0] + 1, columnList[0]));
                }
            }

            this.Invalidate();
        }
        /// <summary>
        /// Mirrors MoveDown upward. Ctrl jumps to the first scrollable row (Rows.Fixed), and plain
        /// moves never take rowIndex above that row.
        /// </summary>
        private void MoveUP()
        {
            if (!isSelection) return;
            if (this.selectionType == SelectionType.Cell || this.selectionType == SelectionType.Row)
            {
                if (Control.ModifierKeys == Keys.Shift)
                {

                    this.MoveSelection(MoveCursorEnum.CellUp, true);
                }
                else if (Control.ModifierKeys == Keys.Control)
                {
                    rowIndex = this.Rows.Fixed;

                    rowList.Clear();
                    rowList.Add(rowIndex);
                    columnList.Clear();
                    columnList.Add(colIndex);

                    this.MoveSelection(MoveCursorEnum.CellUp, false, rowIndex, colIndex);
                    return;

                }
                else
                    this.MoveSelection(MoveCursorEnum.CellUp, false);
                if (rowIndex > this.Rows.Fixed)
                {
                    rowIndex--;
                }
            }
            else if (this.selectionType == SelectionType.RowHeaderCell)
            {
                // Row-header cells move up only while above the first scrollable row.
                if (this.rowList[0] > this.Rows.Fixed)
                {
                    this.RowHeaderCellSelection(this.GetCellRange(rowList[0] - 1, columnList[0]));
                }
            }
            else if (this.selectionType == SelectionType.ColumnHeaderCell)
            {
                // Column-header cells can move up to fixed row 0. The grid's own selection is
                // first reset to the cursor cell, so the earlier range does not stay selected.
                if (this.rowList[0] > 0)
                {
                    this.Select(this.GetCellRange(this.Row, this.Col));
                    this.ColumnHeaderCellSelection(this.GetCellRange(rowList[0] - 1, columnList[0]));
                }
            }

            this.Invalidate();
        }
        /// <summary>
        /// Moves the selection left for Cell and Column selections. Ctrl jumps to the first
        /// scrollable column (Cols.Fixed), and plain moves never take colIndex left of it.
        /// </summary>
        private void MoveLeft()
        {
            if (!isSelection) return;
            if (this.selectionType == SelectionType.Cell || this.selectionType == SelectionType.Column)
            {
                if (Control.ModifierKeys == Keys.Shift)
                {
                    this.MoveSelection(MoveCursorEnum.CellLeft, true);
                }
                else if (Control.ModifierKeys == Keys.Control)
                {
                    colIndex = this.Cols.Fixed;

                    rowList.Clear();
                    rowList.Add(rowIndex);
                    columnList.Clear();
                    columnList.Add(colIndex);

                    this.MoveSelection(MoveCursorEnum.CellLeft, false, rowIndex, colIndex);
                    return;
                }
                else
                    this.MoveSelection(MoveCursorEnum.CellLeft, false);
                if (colIndex > this.Cols.Fixed)
                {
                    colIndex--;
                }
            }
            else if (this.selectionType == SelectionType.RowHeaderCell)
            {
                // Row-header cells can move left down to fixed column 0.
                if (this.columnList[0] > 0)
                {
                    this.RowHeaderCellSelection(this.GetCellRange(rowList[0], columnList[0] - 1));
                }
            }
            else if (this.selectionType == SelectionType.ColumnHeaderCell)
            {
                // Column-header cells stop at the first scrollable column. The grid selection is
                // reset to the cursor cell before the header cell is selected.
                if (this.columnList[0] > this.Cols.Fixed)
                {
                    this.Select(this.GetCellRange(this.Row, this.Col));
                    this.ColumnHeaderCellSelection(this.GetCellRange(rowList[0], columnList[0] - 1));
                }
            }

            this.Invalidate();
        }
        /// <summary>
        /// Moves the selection right for Cell and Column selections. Ctrl jumps to the last column,
        /// and plain moves clamp colIndex to the last column.
        /// </summary>
        private void MoveRight()
        {
            if (!isSelection) return;
            if (this.selectionType == SelectionType.Cell || this.selectionType == SelectionType.Column)
            {
                if (Control.ModifierKeys == Keys.Shift)
                {
                    this.MoveSelection(MoveCursorEnum.CellRight, true);
                }
                else if (Control.ModifierKeys == Keys.Control)
                {
                    colIndex = this.Cols.Count - 1;

                    rowList.Clear();
                    rowList.Add(rowIndex);
                    columnList.Clear();
                    columnList.Add(colIndex);

                    this.MoveSelection(MoveCursorEnum.CellRight, false, rowIndex, colIndex);
                    return;
                }
                else
                    this.MoveSelection(MoveCursorEnum.CellRight, false);
                if (colIndex < this.Cols.Count - 1)
                {
                    colIndex++;
                }
            }
            else if (this.selectionType == SelectionType.RowHeaderCell)
            {
                // Row-header cells move right only while left of Cols.Fixed - 2. With Cols.Fixed =
                // 3, the move goes from column 0 to column 1 and stops there, so the last fixed
                // column is never entered.
                if (this.columnList[0] < this.Cols.Fixed - 2)
                {
                    this.RowHeaderCellSelection(this.GetCellRange(rowList[0], columnList[0] + 1));
                }
            }
            else if (this.selectionType == SelectionType.ColumnHeaderCell)
            {
                // Unlike the other header moves, this one steps from the grid cursor (Row, Col)
                // rather than from rowList and columnList, up to the last column.
                if (this.Col < this.Cols.Count - 1)
                {
                    this.Select(this.GetCellRange(this.Row, this.Col));
                    this.ColumnHeaderCellSelection(this.GetCellRange(this.Row, this.Col + 1));
                }
            }

            this.Invalidate();
        }

        /// <summary>
        /// Handles a left double-click on the stored rowIndex and colIndex, where -1 in either
        /// means no cell. The base handler runs only while isSelection is set.
        /// </summary>
        protected
        override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (rowIndex == -1 || colIndex == -1)
                    return;
                // Editing needs at least one index in the scrollable range and neither index on
                // the last fixed row or column. With Rows.Fixed = 3 and Cols.Fixed = 2: (1,5) is
                // edited, while (2,5) and (1,0) fall to the else branch and size the column to fit
                // instead.
                if ((rowIndex >= this.Rows.Fixed || colIndex >= this.Cols.Fixed) && rowIndex != this.Rows.Fixed - 1 && colIndex != this.Cols.Fixed - 1)
                {
                    if (this.AllowEditing && this.mode == GridMode.Original)
                    {

                        // This is the same three-case float test as in OnStartEdit, applied to the
                        // stored indices.
                        if ((rowIndex > this.Rows.Fixed - 1 && colIndex > this.Cols.Fixed - 1 && (Type)this.Cols[colIndex].DataType == typeof(float)) || (rowIndex < this.Rows.Fixed - 1 && colIndex > this.Cols.Fixed - 1 && (Type)this.Rows[rowIndex].DataType == typeof(float)) ||
                            (rowIndex > this.Rows.Fixed - 1 && colIndex < this.Cols.Fixed - 1 && (Type)this.Cols[colIndex].DataType == typeof(float)))
                        {
                            // The float box opens on double-click only for non-Cell selections,
                            // and is seeded with the current value or "" when the cell is null.
                            if (this.selectionType != SelectionType.Cell)
                            {
                                object data = this[rowIndex, colIndex] == null ? "" : this[rowIndex, colIndex];
                                txtDouble.Text = data.ToString() == "" ? string.Empty : data.ToString();
                                txtDouble.Bounds = this.GetCellRect(rowIndex, colIndex);
                                txtDouble.Show();
                                txtDouble.Focus();
                            }
                        }
                        else
                        {
                            // With IsDesign "true", double-clicking row 1 does not start an edit.
                            if (!(this.parent.IsDesign == "true" && rowIndex == 1))
                                this.StartEditing(rowIndex, colIndex);
                        }
                    }
                }
                else
                {
                    this.AutoSizeCol(colIndex, 8);
                }
            }

            if (isSelection)
                base.OnMouseDoubleClick(e);
        }
        /// <summary>
        /// Removes every selected row in Preview mode. The list is copied and sorted with
        /// IntegerComparer, and the sorted list's last entry decides which row is selected
        /// afterwards. An empty rowList removes nothing and skips the follow-up.
        /// </summary>
        private void DeletePreviewRow()
        {
            int[] sortedList = null;
            sortedList = new int[rowList.Count];

            rowList.CopyTo(sortedList);

            IComparer<int> myComparer = new IntegerComparer();
            Array.Sort(sortedList, myComparer);
            bool deleted = false;

            foreach (int item in sortedList)
            {
                // A row is removed only while more than one scrollable row exists, so at least one
                // content row always remains.
                if (this.Rows.Count > this.Rows.Fixed + 1)
                {
                    deleted = true;
                    this.Rows.Remove(item);
                }
            }
            if (deleted)
            {
                rowList.Clear();
                // If the last sorted index still exists it stays selected, and otherwise the row
                // before it is selected. For example, with 5 rows left and a last entry of 5, row
                // 4 is selected.
                if (this.Rows.Count > sortedList[sortedList.Length - 1])
                {
                    rowList.Add(sortedList[sortedList.Length - 1]);
                }
                else
                {
                    rowList.Add(sortedList[sortedList.Length - 1] - 1);
                }

                if (this.RowColumnDelete != null)
                {
                    // The first argument marks the kind removed, 0 for rows and 1 for columns as
                    // in DeletePreviewColumn. The second is how many non-fixed rows remain.
                    this.RowColumnDelete(0, this.Rows.Count - this.Rows.Fixed);
                }
                RefreshRowHeader();
                // The selection is repaired afterwards, because the remembered row may now sit on
                // the last fixed row or past the end.
                SelectwithInteligence();
            }
        }

        /// <summary>
        /// This is the column counterpart of DeletePreviewRow: at least one scrollable column is
        /// kept, and the reselection follows the same rule. It refreshes the column header but does
        /// not call SelectwithInteligence.
        /// </summary>
        private void DeletePreviewColumn()
        {
            int[] sortedList = null;
            sortedList = new int[columnList.Count];

            columnList.CopyTo(sortedList);

            IComparer<int> myComparer = new IntegerComparer();
            Array.Sort(sortedList, myComparer);
            bool deleted = false;

            foreach (int item in sortedList)
            {
                if (this.Cols.Count > this.Cols.Fixed + 1)
                {
                    deleted = true;
                    this.Cols.Remove(item);
                }
            }

            if (deleted)
            {
                columnList.Clear();
                if (this.Cols.Count > sortedList[sortedList.Length - 1])
                {
                    columnList.Add(sortedList[sortedList.Length - 1]);
                }
                else
                {
                    columnList.Add(sortedList[sortedList.Length - 1] - 1);
                }
                if (this.RowColumnDelete != null)
                {
                    this.RowColumnDelete(1, this.Cols.Count - this.Cols.Fixed);
                }
                RefreshColumnHeader();
            }
        }


        /// <summary>
        /// Answers, per cell while painting, whether the cell is highlighted. In Original mode it
        /// also rebuilds the drag outline from the current selection lists. It returns false when
        /// drawing is suspended, highlighting is off, in design mode, or for the cursor cell while
        /// an editor exists.
        /// </summary>
        public override bool IsCellHighlighted(int row, int col)
        {
            if (!this.Redraw == true)
                return false;

            if (!isHighLight)
            {
                return false;
            }
            // The outline flag is cleared first, so it ends up true only when a single range is
            // computed below.
            this.isDragRectVisible = false;
            if (this.DesignMode)
                return false;

            base.IsCellHighlighted(row, col);

            if (this.IsCellCursor(row, col) && this.Editor != null)
            {
                return false;
            }

            if (this.mode == GridMode.Original)
            {
                // Only when the row and column lists form exactly one range is a drag outline
                // built. Any other selection clears the outline path.
                List<CellRange> lstCellRange = this.CreateRanges(rowList, columnList);
                if (lstCellRange.Count == 1)
                {
                    this.isDragRectVisible = true;
                    path = new GraphicsPath();
                    try
                    {
                        //top left cell
                        Rectangle rect1 = this.GetCellRect(lstCellRange[0].TopRow, lstCellRange[0].LeftCol);

                        //bottom right cell
                        Rectangle rect2 = this.GetCellRect(lstCellRange[0].BottomRow, lstCellRange[0].RightCol);

                        this.dragRectangle.X = rect1.X;
                        this.dragRectangle.Y = rect1.Y;
                        // The rectangle spans from the top-left cell's left edge to the
                        // bottom-right cell's right edge, minus 3 pixels. With rect1.X = 100,
                        // rect2.X = 160 and a width of 40, the result is 160 + 40 − 100 − 3 = 97.
                        this.dragRectangle.Width = rect2.X + rect2.Width - this.dragRectangle.X - 3;
                        this.dragRectangle.Height = rect2.Y + rect2.Height - this.dragRectangle.Y - 3;

                        path.AddRectangle(this.dragRectangle);

                        this.dragRange.r1 = lstCellRange[0].TopRow;
                        this.dragRange.r2 = lstCellRange[0].BottomRow;
                        this.dragRange.c1 = lstCellRange[0].LeftCol;
                        this.dragRange.c2 = lstCellRange[0].RightCol;

                    }
                    catch
                    {
                        // If GetCellRect throws, the outline rectangle is emptied and painting
                        // continues.
                        this.dragRectangle = Rectangle.Empty;
                    }
                }
                else
                {
                    this.isDragRectVisible = false;
                    path = null;
                }
            }

            // The result comes only from rowList and columnList membership and the selection
            // types.
            return HightLightSelectedRange(row, col);

        }

        /// <summary>
        /// Invalidating after the base selection repaints the cells, so IsCellHighlighted reflects
        /// the new cursor.
        /// </summary>
        public void Select(int row, int col)
        {
            base.Select(row, col);
            this.Invalidate();
        }
        /// <summary>
        /// Repairs the selection after rows or columns are removed. It needs non-empty rowList and
        /// columnList, and acts only when the grid has scrollable rows and columns.
        /// </summary>
        public void SelectwithInteligence()
        {
            if (this.Rows.Count > this.Rows.Fixed && this.Cols.Count > this.Cols.Fixed)
            {
                // The first selected row is treated as invalid when it lies on the last fixed row
                // or equals Rows.Count. Row and ColumnHeader selections become the whole first
                // scrollable row, and ColumnHeaderCell becomes a Cell in that row.
                if (this.Rows.Fixed - 1 == rowList[0] || this.Rows.Count == rowList[0])
                {
                    if (SelectedType == SelectionType.ColumnHeader || SelectedType == SelectionType.Row)
                    {
                        SelectedType = SelectionType.Row;
                        rowList.Clear();
                        columnList.Clear();
                        this.rowList.Add(this.Rows.Fixed);
                        for (int j = this.Cols.Fixed; j < this.Cols.Count; j++)
                        {
                            this.columnList.Add(j);
                        }
                    }
                    else if (SelectedType == SelectionType.ColumnHeaderCell)
                    {
                        SelectedType = SelectionType.Cell;
                        rowList.Clear();
                        rowList.Add(this.Rows.Fixed);
                    }
                }
                else
                {
                    Select(rowList[0], columnList[0]);
                }
                // The column side applies the same rule. RowHeader becomes the whole first
                // scrollable column, and RowHeaderCell becomes a Cell in that column. A valid
                // first entry is simply reselected.
                if (this.Cols.Fixed - 1 == columnList[0] || this.Cols.Count == columnList[0])
                {
                    if (SelectedType == SelectionType.RowHeader)
                    {
                        SelectedType = SelectionType.Column;
                        rowList.Clear();
                        columnList.Clear();
                        this.columnList.Add(this.Cols.Fixed);
                        for (int j = this.Rows.Fixed; j < this.Rows.Count; j++)
                        {
                            this.rowList.Add(j);
                        }
                    }
                    else if (SelectedType == SelectionType.RowHeaderCell)
                    {
                        SelectedType = SelectionType.Cell;
                        columnList.Clear();
                        columnList.Add(this.Cols.Fixed);
                    }
                }
                else
                {
                    Select(rowList[0], columnList[0]);
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// A cell in both lists is highlighted. A last-fixed-row cell over a selected column, or a
        /// last-fixed-column cell beside a selected row, is highlighted for Row, Column, Cell and
        /// None selections, so the selection shows on the headers.
        /// </summary>
        private bool HightLightSelectedRange(int row, int col)
        {
            if (this.rowList.Contains(row) && this.columnList.Contains(col))
            {

                return true;
            }
            else if ((this.columnList.Contains(col) && this.Rows.Fixed - 1 == row) ||
                (this.rowList.Contains(row) && this.Cols.Fixed - 1 == col))
            {
                if (this.selectionType == SelectionType.Row || this.selectionType == SelectionType.Column
                    || this.selectionType == SelectionType.Cell || this.selectionType == SelectionType.None)
                {
                    return true;
                }
                else
                {
                    // Under header selection types, the header strips stay unhighlighted here.
                    if (previousSel == SelectionType.RowHeader || previousSel == SelectionType.RowHeaderCell
                            || previousSel == SelectionType.ColumnHeader || previousSel == SelectionType.ColumnHeaderCell)
                    {
                        return false;
                    }
                    else
                    {
                        if(this.selectionType==SelectionType.None)
                        {
                            if (previousSel == SelectionType.Row || previousSel == SelectionType.Column
                                || previousSel == SelectionType.Cell || previousSel == SelectionType.None)
                                return true;
                        }
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds rowList and columnList from the new range according to selectionMode, then
        /// repaints. Nothing changes while Redraw is off, and the lists are untouched when the
        /// range is invalid, although the base handler has already run. AfterSelectionChaged is
        /// raised only when the lists were rebuilt.
        /// </summary>
        protected override void OnAfterSelChange(RangeEventArgs e)
        {
            if (!this.Redraw == true)
                return;

            base.OnAfterSelChange(e);
            CellRange newCellRange = e.NewRange;

            if (!newCellRange.IsValid)
                return;
            switch (this.selectionMode)
            {
                // Mode 0 selects a single row, the range's end row r2, across every scrollable
                // column.
                case 0:
                    if (this.selectionType == SelectionType.Cell || this.selectionType == SelectionType.Row)
                    {
                        rowList.Clear();
                        rowList.Add(e.NewRange.r2);
                        columnList.Clear();
                        for (int i = this.Cols.Fixed; i < this.Cols.Count; i++)
                        {
                            columnList.Add(i);
                        }
                        if (this.AfterSelectionChaged != null)
                        {
                            this.AfterSelectionChaged();
                        }
                    }
                    break;
                // Mode 1 selects a single column, the range's end column c2, down every scrollable
                // row.
                case 1:
                    if (this.selectionType == SelectionType.Cell || this.selectionType == SelectionType.Column)
                    {
                        rowList.Clear();
                        columnList.Clear();
                        for (int i = this.Rows.Fixed; i < this.Rows.Count; i++)
                        {

                            rowList.Add(i);
                        }
                        columnList.Add(e.NewRange.c2);
                        if (this.AfterSelectionChaged != null)
                        {
                            this.AfterSelectionChaged();
                        }
                    }
                    break;
                case 2:  //only selection entire row(s) for preview and original
                    if (this.selectionType == SelectionType.Cell || this.selectionType == SelectionType.Row)
                    {
                        RowSelection();
                        if (this.AfterSelectionChaged != null)
                        {
                            this.AfterSelectionChaged();
                        }
                    }
                    break;
                case 3: //selection entire column(s) for preview and original
                    if (this.selectionType == SelectionType.Cell || this.selectionType == SelectionType.Column)
                    {
                        ColumnSelection();
                        if (this.AfterSelectionChaged != null)
                        {
                            this.AfterSelectionChaged();
                        }
                    }
                    break;
                // Any other mode follows the current selection type: Cell selects the range
                // itself, while Column and Row select whole columns or rows.
                default:
                    if (this.selectionType == SelectionType.Cell)
                    {
                        ContentCellSelection(e.NewRange);
                        if (this.AfterSelectionChaged != null)
                        {
                            this.AfterSelectionChaged();
                        }
                    }
                    else if (this.selectionType == SelectionType.Column)
                    {
                        ColumnSelection();
                        if (this.AfterSelectionChaged != null)
                        {
                            this.AfterSelectionChaged();
                        }

                    }
                    else if (this.selectionType == SelectionType.Row)
                    {
                        RowSelection();
                        if (this.AfterSelectionChaged != null)
                        {
                            this.AfterSelectionChaged();
                        }
                    }
                    break;
            }
            this.Invalidate();
        }

    }
}
