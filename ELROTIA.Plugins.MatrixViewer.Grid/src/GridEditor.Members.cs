/*
 * Holds shared pieces of the grid editor: the dimension enum, the mode constant, matrix loading,
 * row deletion, clipboard parsing, editor housekeeping and a cell comparer for sorting. SetMatrix
 * resets undo history, selection and change state. It then lays the matrix out with column headers
 * in the top fixed rows, row headers in the left fixed columns, and one numbering row and column
 * next to the data. DeleteRow records each removed row for undo before removing it, then rewrites
 * the matrix's keep-out list and row ranges. GridCellCompare orders cells by their new value and
 * keeps empty cells at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>Dimension counts of a matrix (IMatrix.GetDimensionCount).</summary>
    public enum DimensionType
    {
        Two = 2,
        Three = 3
    }

    /// <summary>
    /// Members of the grid that its other parts use and no part holds: the matrix loader,
    /// row deletion and clipboard parsing.
    /// </summary>
    public partial class GridEditor
    {
        /// <summary>The editor's own mode (GridEditorMode.GridEditor is the spreadsheet editor).</summary>
        public static class GridEditorMode
        {
            public const GridMode GridEditor = GridMode.Editor;
        }

        /// <summary>
        /// Layout is set between BeginInit and EndInit, and free merging lets DoMerging join cells.
        /// </summary>
        private void InitializeComponent()
        {
            ((ISupportInitialize)this).BeginInit();
            this.Rows.DefaultSize = 17;
            this.AllowMerging = AllowMergingEnum.Free;
            ((ISupportInitialize)this).EndInit();
        }

        public GridMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>True while the selection is shown highlighted (find results, a chosen range).</summary>
        [DefaultValue(false)]
        public bool IsHighLight
        {
            get { return isHighLight; }
            // Invalidate repaints so that the change in highlighting shows at once.
            set { isHighLight = value; Invalidate(); }
        }

        /// <summary>
        /// Shows a matrix: dimension-1 headers in the fixed rows above the numbering row, dimension-0
        /// headers in the fixed columns left of the numbering column. An editable grid holds the
        /// values in its cells (written back by SaveMatrix); a read-only one is bound to the matrix.
        /// </summary>
        public void SetMatrix(IMatrix mat, bool isReadOnly)
        {
            this.matrix = mat;
            this.matData = null;
            // Painting stays off until the layout is finished at the end of this method.
            this.Redraw = false;
            // The old binding is dropped before the row and column counts are reset.
            this.DataSource = null;
            this.Rows.Fixed = 0;
            this.Cols.Fixed = 0;
            this.Rows.Count = 0;
            this.Cols.Count = 0;
            // InitializeDefault runs only on the first load, when undoStack is still null.
            if (undoStack == null)
                this.InitializeDefault();
            undoStack.Clear();
            redoStack.Clear();
            ActiveIndices = new Dictionary<int, List<Category>>();
            isMatrixChanged = false;
            isShowLevel = false;
            if (mat is Matrix)
                ((Matrix)mat).showLevel = false;

            int rowHeaders = mat.GetHeaderCount(0);
            int colHeaders = mat.GetHeaderCount(1);
            int numRows = (int)mat.GetSize(0);
            int numCols = (int)mat.GetSize(1);
            // Cells are editable only when the caller allows it and the matrix is editable.
            this.AllowEditing = !isReadOnly && mat.IsEditable();

            if (this.AllowEditing)
            {
                // There is one row per data row, one per column header and one numbering row: 10
                // data rows with 2 column headers give 13 rows, of which 3 are fixed.
                this.Rows.Count = numRows + colHeaders + 1;
                this.Cols.Count = numCols + rowHeaders + 1;
            }
            else
            {
                // A read-only grid binds to an ArrayDataView instead of copying the values into
                // cells.
                this.DataSource = new ArrayDataView(mat);
            }
            this.Rows.Fixed = colHeaders + 1;
            this.Cols.Fixed = rowHeaders + 1;

            for (int i = 0; i < rowHeaders; i++)
            {
                this.Cols[i].DataType = MappedCustomTypeToSystemType(mat.GetHeaderType(0, i));
                // Row header i fills grid column i from the first data row down: with Rows.Fixed
                // at 3, matrix row 0 lands in grid row 3.
                for (int j = 0; j < numRows; j++)
                    this[j + Rows.Fixed, i] = mat.GetHeader(0, i, j);
            }
            for (int i = 0; i < colHeaders; i++)
            {
                this.Rows[i].DataType = MappedCustomTypeToSystemType(mat.GetHeaderType(1, i));
                for (int j = 0; j < numCols; j++)
                    this[i, j + Cols.Fixed] = mat.GetHeader(1, i, j);
            }

            for (int j = 0; j < numCols; j++)
            {
                int col = j + Cols.Fixed;
                // A mixed matrix types each column; otherwise the matrix type holds for all.
                DataType type = mat.GetDataType() == DataType.Mixed && mat.GetDimensionCount() == 2 ? mat.GetColumnDataType(j) : mat.GetDataType();
                Cols[col].DataType = MappedCustomTypeToSystemType(type);
                Cols[col].StyleNew.ForeColor = GetTextColor(type);
                // UserData keeps the matrix column index j on the grid column, just as row
                // UserData below keeps the matrix row index.
                Cols[col].UserData = j;
                if (type == DataType.Double)
                    Cols[col].Format = numericFormat;
                else if (type == DataType.DateTime)
                    Cols[col].Format = datetimeFormat;
                List<Category> categories = null;
                int[] indices = null;
                if (type == DataType.Category)
                {
                    // indices maps each matrix row to a position in categories.
                    mat.GetCategory(j, ref categories, ref indices);
                    Cols[col].ComboList = "|";
                    SetCategory(col, categories);
                }
                // Bound grids and three-way matrices skip the cell copy; an editable three-way
                // grid is filled plane by plane through Set3DMatrix.
                if (!this.AllowEditing || mat.GetDimensionCount() == 3)
                    continue;
                for (int i = 0; i < numRows; i++)
                {
                    object value = mat.GetElement(new long[] { i, j });
                    if (categories != null)
                    {
                        int index = indices[i];
                        // An index outside the category list, such as a negative one, shows as an
                        // empty cell.
                        value = index >= 0 && index < categories.Count ? categories[index].Label : null;
                    }
                    else if (value is float && float.IsNaN((float)value))
                    {
                        // NaN floats show as empty cells.
                        value = null;
                    }
                    this[i + Rows.Fixed, col] = value;
                }
            }
            for (int i = 0; i < numRows; i++)
                Rows[i + Rows.Fixed].UserData = i;

            if (mat.GetDimensionCount() == 3)
            {
                planBox.Items.Clear();
                // Planes are listed by their first header, or numbered from 1 when there is none:
                // 4 planes without headers give "1" to "4".
                for (int i = 0; i < mat.GetSize(2); i++)
                    planBox.Items.Add(mat.GetHeaderCount(2) > 0 ? mat.GetHeader(2, 0, i) : (object)(i + 1).ToString());
                if (this.AllowEditing)
                    Set3DMatrix(0);
            }

            rowList.Clear();
            columnList.Clear();
            // The selection restarts at the first data cell.
            rowList.Add(Rows.Fixed);
            columnList.Add(Cols.Fixed);
            selectionType = SelectionType.Cell;
            this.RefreshRowHeader();
            this.RefreshColumnHeader();
            // The top-left corner cell shows the matrix name.
            this[0, 0] = mat.GetName();
            DoMerging();
            this.AutoSizeCol(this.Cols.Fixed - 1, 8);
            this.Redraw = true;
            this.Invalidate();
        }

        /// <summary>
        /// Deletes the selected rows (count 0) or the first count of them and returns their undo
        /// record; the mirror of DeleteColumn.
        /// </summary>
        private List<IUndoRedo> DeleteRow(int count)
        {
            // A read-only grid deletes nothing and gives no undo record.
            if (!this.AllowEditing)
                return null;
            // At least one data row always stays, unless column-header rows are the ones removed.
            if (this.Rows.Count <= this.Rows.Fixed + 1 && SelectedType != SelectionType.ColumnHeader)
                return null;
            List<IUndoRedo> list = new List<IUndoRedo>();
            GridRowRange gridRange = new GridRowRange(ActionType.Delete, selectionType);
            gridRange.AssignControl = this;
            int[] rowArray;
            // A count of 0 takes every selected row in rowList; otherwise only the first count
            // entries of rowList are taken.
            if (count == 0)
            {
                rowArray = this.rowList.ToArray();
            }
            else
            {
                rowArray = new int[count];
                this.rowList.CopyTo(0, rowArray, 0, count);
            }
            // Highest index first, so each removal leaves the indices still to remove unchanged.
            Array.Sort(rowArray, new IntegerComparer());
            foreach (int index in rowArray)
            {
                // Each row's type, format and every cell are kept in the undo record before the
                // row is removed.
                DataType type = MappedSystemTypeToCustomType(this.Rows[index].DataType, this.Rows[index].ComboList);
                object[] data = new object[this.Cols.Count];
                for (int i = 0; i < this.Cols.Count; i++)
                    data[i] = this[index, i];
                GridRow row = new GridRow(data, index);
                row.TypeHandler = new DataTypeHandler(0, index, type, type, this.Rows[index].Format, this.Rows[index].Format);
                gridRange.Add(row);
            }
            List<int> temp = new List<int>();
            foreach (int index in rowArray)
            {
                this.Rows.Remove(index);
                // temp keeps header rows by grid index and data rows by data index: with
                // Rows.Fixed at 3, grid row 5 is data row 2. Rows.Fixed has not yet been lowered
                // at this point.
                temp.Add(selectionType == SelectionType.ColumnHeader ? index : index - this.Rows.Fixed);
            }
            string keepOut = this.matrix != null ? this.matrix.GetKeepOut(0) : string.Empty;
            // The keep-out list and row ranges are recomputed from rowList, which still holds the
            // selection until it is cleared below.
            if (string.CompareOrdinal(keepOut, string.Empty) != 0 && keepOut != null)
                this.matrix.AddKeepOut(this.DeleteRange(keepOut, new List<int>(this.rowList), Rows.Fixed), 0, false);
            foreach (MatrixRowRange range in this.matrix != null ? this.matrix.GetRowRanges() : new List<MatrixRowRange>())
                range.Range = this.DeleteRange(range.Range, new List<int>(this.rowList), this.Rows.Fixed);
            this.rowList.Clear();
            // rowArray is sorted highest first, so its last entry is the lowest removed row, and
            // the selection moves there, clamped to the last row: deleting row 9 of 10 rows leaves
            // 9 rows and selects row 8.
            if (rowArray.Length > 0)
                this.rowList.Add(Math.Min(rowArray[rowArray.Length - 1], this.Rows.Count - 1));
            // Removing column-header rows shrinks the fixed area by the same count.
            if (selectionType == SelectionType.ColumnHeader)
                this.Rows.Fixed = this.Rows.Fixed - rowArray.Length;
            this.RefreshRowHeader();
            list.Add(gridRange);
            this.isMatrixChanged = true;
            temp.Sort();
            // Only a deletion of the whole selection, with count 0, is audited.
            if (app != null && count == 0)
            {
                string what = selectionType == SelectionType.ColumnHeader ? "column header(s)" : "Row(s)";
                this.AddAudit(string.Format("Deleted {0} {1} on {2}", what, RangeParserControl.GetRangeString(temp), this.matrix != null ? matrix.GetName() : string.Empty));
            }
            if (this.selectionType == SelectionType.ColumnHeader && this.AfterSelectionChaged != null)
                this.AfterSelectionChaged();
            this.rowIndex = this.Rows.Count - 1;
            return list;
        }

        /// <summary>Clipboard or dragged text: one string[] per line, cells split at tabs.</summary>
        private List<string[]> ParseRangeData(string data)
        {
            List<string[]> rows = new List<string[]>();
            if (data == null)
                return rows;
            // Only "\r\n" is normalised, so a lone "\r" stays inside a cell; "1\t2\r\n3\t4\r\n"
            // gives two rows of two cells.
            string[] lines = data.Replace("\r\n", "\n").Split('\n');
            int last = lines.Length;
            // Copied text ends with a line break, which opens no row.
            if (last > 0 && lines[last - 1].Length == 0)
                last--;
            // Only the one trailing empty line is dropped, and a blank line inside the text gives
            // a row with one empty cell.
            for (int i = 0; i < last; i++)
                rows.Add(lines[i].Split('\t'));
            return rows;
        }

        /// <summary>Closes the floating editors before the cells change under them.</summary>
        private void CheckEditBox()
        {
            if (txtDouble.Visible)
                txtDouble.Hide();
            if (cmbCategory.Visible)
                cmbCategory.Hide();
            // isInEditMode is cleared even when neither editor was showing.
            isInEditMode = false;
        }

        /// <summary>Keeps a floating editor over its cell while the grid scrolls.</summary>
        private void UpdateControlPositionOnScrolling(Control control)
        {
            // The editor moves to the rectangle of the current cell at rowIndex and colIndex.
            control.Bounds = GetCellRect(rowIndex, colIndex);
        }
    }

    /// <summary>Orders grid cells by their new value as the given type: 0 ascending, else descending; empty cells last.</summary>
    class GridCellCompare : IComparer<GridCell>
    {
        private Type type;
        private int sorting;

        public GridCellCompare(Type type, int sorting)
        {
            this.type = type;
            this.sorting = sorting;
        }

        public int Compare(GridCell x, GridCell y)
        {
            bool xEmpty = x.NewData == null || x.NewData.ToString().Length == 0;
            bool yEmpty = y.NewData == null || y.NewData.ToString().Length == 0;
            // Empty cells return before the sign is applied, so they stay last in both directions.
            if (xEmpty || yEmpty)
                return xEmpty == yEmpty ? 0 : (xEmpty ? 1 : -1);
            int result;
            // Float and double columns compare as doubles parsed with the current culture,
            // DateTime columns as dates, and all others as text.
            if (type == typeof(float) || type == typeof(double))
                result = Convert.ToDouble(x.NewData, CultureInfo.CurrentCulture).CompareTo(Convert.ToDouble(y.NewData, CultureInfo.CurrentCulture));
            else if (type == typeof(DateTime))
                result = Convert.ToDateTime(x.NewData).CompareTo(Convert.ToDateTime(y.NewData));
            else
                result = string.Compare(x.NewData.ToString(), y.NewData.ToString(), StringComparison.CurrentCulture);
            // Any sorting value other than 0 reverses the order.
            return sorting == 0 ? result : -result;
        }
    }
}
