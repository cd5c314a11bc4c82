/*
 * Keeps the header area of a C1FlexGrid matrix editor in step with its data, and handles selection
 * ranges, copy text, undo records and column deletion. The grid keeps one rule throughout: the
 * last fixed row (Rows.Fixed - 1) holds column numbers, the last fixed column (Cols.Fixed - 1)
 * holds row numbers, and any fixed rows or columns before them are extra header lines. Cell values
 * come either from matrix or from the jagged matData, indexed by the source position stored in
 * each row's and column's UserData. Selected grid indices live in the shared rowList and
 * columnList, and edits set isMatrixChanged. ChangeColumnHeader and DeleteColumn rebuild the
 * numbering by calling RefreshColumnHeader (and RefreshRowHeader) after they reshape the grid.
 */
#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;
using ELROTIA.Interfaces;
using SplitCollection = System.Collections.Generic.List<System.Collections.Generic.List<string>>;
using System.Resources;
#endregion

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class GridEditor : C1FlexGrid
    {
        /// <summary>
        /// Moves rows between the data area and the header area until there are headerCount header
        /// rows above the numbering row, so Rows.Fixed ends at headerCount + 1 when the reshaping
        /// steps complete. Promotion takes the first data row each time; demotion turns the last
        /// header row back into a data row reloaded from the source.
        /// </summary>
        public void ChangeColumnHeader(int headerCount)
        {
            // Painting stays off while rows are inserted and removed, so intermediate layouts are
            // never drawn.
            this.Redraw = false;
            try
            {
                this.isMatrixChanged = true;
                // More header rows are needed. For example, Rows.Fixed = 2 and headerCount = 3
                // gives jCount = 1, so the loop below runs twice.
                if (headerCount + 1 > this.Rows.Fixed)
                {
                    // Computed once before the loop, so changes to Rows.Fixed inside the loop do
                    // not change the pass count.
                    int jCount = headerCount - this.Rows.Fixed;

                    for (int j = 0; j <= jCount; j++)
                    {
                        // Snapshot of the first data row, read back from the source through the
                        // row's and column's UserData instead of the grid cells.
                        Object[] row = new object[this.Cols.Count];
                        for (int i = 0; i < this.Cols.Count; i++)
                        {
                            // The row-number column is left null in the snapshot because it is not
                            // data.
                            if (this.Cols.Fixed - 1 != i)
                            {
                                if (this.matrix != null)
                                {
                                    row[i] = this.matrix.GetElement(Convert.ToInt64(this.Rows[this.Rows.Fixed].UserData), Convert.ToInt64(this.Cols[i].UserData));
                                }
                                else
                                {
                                    row[i] = this.matData[Convert.ToInt32(this.Rows[this.Rows.Fixed].UserData)][Convert.ToInt32(this.Cols[i].UserData)];
                                }
                                if (row[i].GetType() == typeof(Single))
                                {
                                    Single value = (Single)Convert.ToDouble(row[i]);
                                    // Single.CompareTo treats NaN as equal to NaN, so this detects
                                    // missing values and stores them as empty cells.
                                    if (value.CompareTo(Single.NaN) == 0)
                                    {
                                        row[i] = null;
                                    }
                                }
                            }
                        }
                        // The snapshot is handed to AddHeader as a header line; the data row it
                        // came from is then removed so it is not shown twice.
                        this.AddHeader(false, 1, 0, this.Rows.Fixed - 1, row);
                        this.Rows.Remove(this.Rows.Fixed);
                    }
                }
                else
                {
                    // Fewer header rows are wanted. For example, Rows.Fixed = 3 and headerCount =
                    // 1 gives one pass, which leaves Rows.Fixed at 2.
                    int iCount = this.Rows.Fixed - headerCount - 1;
                    for (int i = 0; i < iCount; i++)
                    {
                        // A new data row is inserted at the first data position and takes the
                        // source index of the last extra header row (Rows.Fixed - 2, just above
                        // the numbering row).
                        Row r = this.Rows.Insert(this.Rows.Fixed);
                        r.UserData = this.Rows[this.Rows.Fixed - 2].UserData;
                        // After this decrement the new row sits at Rows.Fixed + 1, and the header
                        // row being demoted is at Rows.Fixed - 1. The writes below use those
                        // positions.
                        this.Rows.Fixed--;
                        for (int col = 0; col < this.Cols.Count; col++)
                        {
                            if (col == this.Cols.Fixed - 1)
                            {
                                // A demoted row has no row number yet; RefreshRowHeader fills it
                                // in at the end.
                                this[this.Rows.Fixed + 1, col] = null;
                            }
                            else
                            {
                                object cellvalue;
                                if (this.matrix != null)
                                {
                                    // Values are reloaded from the source using the UserData of
                                    // the header row being demoted, which the new row copied
                                    // above.
                                    cellvalue = this.matrix.GetElement(Convert.ToInt64(this.Rows[this.Rows.Fixed - 1].UserData), Convert.ToInt64(this.Cols[col].UserData));
                                }
                                else
                                {
                                    cellvalue = this.matData[Convert.ToInt32(this.Rows[this.Rows.Fixed - 1].UserData)][Convert.ToInt32(this.Cols[col].UserData)];
                                }
                                if (cellvalue.GetType() == typeof(Single))
                                {
                                    Single value = (Single)Convert.ToDouble(cellvalue);
                                    if (value.CompareTo(Single.NaN) == 0)
                                        this[this.Rows.Fixed + 1, col] = null;
                                    else
                                        this[this.Rows.Fixed + 1, col] = cellvalue;
                                }
                                else
                                {
                                    this[this.Rows.Fixed + 1, col] = cellvalue;
                                }
                            }
                        }
                        // Removing the old header row moves the numbering row back to Rows.Fixed -
                        // 1 and the new data row to Rows.Fixed. With Rows.Fixed = 3 this leaves
                        // row 0 as the header, row 1 as numbering and row 2 as data.
                        this.Rows.Remove(this.Rows.Fixed - 1);
                    }
                }
                // The numbering in both headers is rebuilt, because rows have moved into and out
                // of the data area.
                this.RefreshColumnHeader();
                this.RefreshRowHeader();
            }
            catch (Exception)
            {
            }
            // This line is reached after success and after an exception swallowed above, so
            // painting is always switched back on.
            this.Redraw = true;
        }

        /// <summary>
        /// Writes 1, 2, 3 … into the row-number column for every data row. With a matrix source,
        /// each fixed row's cell in that column also gets the matrix metadata stored under
        /// "colUnit" plus the row index, and missing metadata becomes an empty string.
        /// </summary>
        public void RefreshRowHeader()
        {
            if (this.matrix != null)
            {
                bool autosize = false;
                int f = 1;
                for (int r = 0; r < this.Rows.Count; r++)
                {
                    if (r < this.Rows.Fixed)
                    {
                        string key = string.Format("colUnit{0}", r);
                        string rtemp = this.matrix.GetMetadata(key) == null ? string.Empty : this.matrix.GetMetadata(key);
                        if (string.Compare(rtemp, string.Empty) != 0)
                            autosize = true;
                        // These are the cells where the header rows meet the row-number column.
                        this[r, this.Cols.Fixed - 1] = rtemp;
                    }
                    else
                    {
                        this[r, this.Cols.Fixed - 1] = f;
                        f++;
                    }
                }
                this.Cols[this.Cols.Fixed - 1].TextAlign = TextAlignEnum.CenterCenter;
                this.RefreshRowHeaderStyle();
                // The column is resized only when at least one unit text is non-empty, so plain
                // numbers keep the current width.
                if (autosize)
                {
                    this.AutoSizeCol(this.Cols.Fixed - 1, 8);
                }
            }
            else if (this.matData != null)
            {
                // With matData as the source there is no metadata, so the header rows keep
                // whatever text they already hold.
                int f = 1;
                for (int r = 0; r < this.Rows.Count; r++)
                {
                    if (r < this.Rows.Fixed)
                    {
                        //Do nothing.
                    }
                    else
                    {
                        this[r, this.Cols.Fixed - 1] = f;
                        f++;
                    }
                }
                this.Cols[this.Cols.Fixed - 1].TextAlign = TextAlignEnum.CenterCenter;
                this.RefreshRowHeaderStyle();
            }
        }

        /// <summary>
        /// Styles every fixed column except the row-number column, using the colour and font from
        /// parent. The loop variable counts columns. With Cols.Fixed = 1 nothing is styled.
        /// </summary>
        public void RefreshRowHeaderStyle()
        {
            for (int r = 0; r < this.Cols.Fixed - 1; r++)
            {
                this.Cols[r].StyleNew.BackColor = this.parent.RowHeaderColor;
                this.Cols[r].StyleNew.Font = this.parent.RowHeaderFont;
                this.Cols[r].StyleNew.TextAlign = TextAlignEnum.LeftCenter;
            }
        }

        /// <summary>
        /// The counterpart for rows: styles every fixed row except the column-number row. With
        /// Rows.Fixed = 1 the loop does not run.
        /// </summary>
        public void RefreshColumnHeaderStyle()
        {
            for (int r = 0; r < this.Rows.Fixed - 1; r++)
            {
                this.Rows[r].StyleNew.BackColor = this.parent.ColumnHeaderColor;
                this.Rows[r].StyleNew.Font = this.parent.ColumnHeaderFont;
                this.Rows[r].StyleNew.TextAlign = TextAlignEnum.LeftCenter;
            }
        }

        public void RefreshMatrixName()
        {
            // Covers the whole top-left block where fixed rows meet fixed columns, including the
            // numbering row and column.
            CellRange cr = this.GetCellRange(0, 0, this.Rows.Fixed - 1, this.Cols.Fixed - 1);
            cr.StyleNew.Font = this.parent.MatrixFont;
            cr.StyleNew.ForeColor = this.parent.MatrixNameColor;
            cr.StyleNew.TextAlign = TextAlignEnum.LeftCenter;
        }

        /// <summary>
        /// Writes 1, 2, 3 … into the column-number row for every data column. With a matrix source,
        /// each fixed column's cell in that row gets the metadata stored under "rowUnit" plus the
        /// column index. This mirrors RefreshRowHeader with rows and columns swapped.
        /// </summary>
        public void RefreshColumnHeader()
        {
            if (this.matrix != null)
            {
                bool autosize = false;
                int c = 1;
                for (int i = 0; i < this.Cols.Count; i++)
                {
                    if (i < this.Cols.Fixed)
                    {
                        string key = string.Format("rowUnit{0}", i);
                        string atemp = this.matrix.GetMetadata(key) == null ? string.Empty : this.matrix.GetMetadata(key);
                        this[this.Rows.Fixed - 1, i] = atemp;
                        if (string.Compare(atemp, string.Empty) != 0)
                            autosize = true;
                    }
                    else
                    {
                        // The numbering restarts at 1 for the first data column, whatever
                        // Cols.Fixed is.
                        this[this.Rows.Fixed - 1, i] = c;
                        c++;
                    }
                }
                this.Rows[this.Rows.Fixed - 1].TextAlign = TextAlignEnum.CenterCenter;
                this.RefreshColumnHeaderStyle();
                if (autosize)
                {
                    this.AutoSizeCol(this.Rows.Fixed - 1, 8);
                }
            }
            else if (this.matData != null)
            {
                int c = 1;
                for (int i = 0; i < this.Cols.Count; i++)
                {
                    if (i < this.Cols.Fixed)
                    {
                        //Do nothing.
                    }
                    else
                    {
                        this[this.Rows.Fixed - 1, i] = c;
                        c++;
                    }
                }
                this.Rows[this.Rows.Fixed - 1].TextAlign = TextAlignEnum.CenterCenter;
                this.RefreshColumnHeaderStyle();
            }
        }

        /// <summary>
        /// for merging
        /// </summary>
        public void DoMerging()
        {
            // Free merging joins neighbouring cells with equal content, but only in rows and
            // columns flagged below.
            this.AllowMerging = AllowMergingEnum.Free;
            // The numbering row and column are left out, so equal numbers or units there are never
            // joined.
            for (int i = 0; i < this.Rows.Fixed - 1; i++)
            {
                this.Rows[i].AllowMerging = true;
            }
            for (int i = 0; i < this.Cols.Fixed - 1; i++)
            {
                this.Cols[i].AllowMerging = true;
            }
            // The corner block is restyled after merging is set, so the merged area takes the
            // matrix-name font and colour.
            this.RefreshMatrixName();
        }

        /// <summary>
        /// Used to delete the selected Cells info in datasheet - used by Undo command.
        /// </summary>
        /// <returns>returns list of Griccells</returns>
        private List<GridCell> DeleteSelectedCellContent()
        {
            // Nothing is cleared, and null is returned, unless the grid is editable and in
            // GridMode.All.
            if (!this.AllowEditing || this.mode != GridMode.All)
                return null;

            List<GridCell> returnlist = new List<GridCell>();
            // The selected row and column index lists are turned into rectangular cell ranges
            // here, and every cell in them is visited.
            List<CellRange> list = this.CreateRanges(this.rowList, this.columnList);
            foreach (CellRange cellRange in list)
            {
                for (int col = cellRange.LeftCol; col <= cellRange.RightCol; col++)
                {
                    for (int row = cellRange.TopRow; row <= cellRange.BottomRow; row++)
                    {
                        // Only the numbering row and column are skipped. Cells in other header
                        // rows and columns inside the selection are still cleared.
                        if (col != this.Cols.Fixed - 1 && row != this.Rows.Fixed - 1)//To avoid deleting the row titles and column titles
                        {
                            // The old value is recorded with null as the new value before the cell
                            // is blanked, so an undo can put it back.
                            returnlist.Add(new GridCell(row, col, this[row, col], null));
                            this[row, col] = null;
                        }
                    }
                }
            }
            this.isMatrixChanged = true;
            return returnlist;
        }

        /// <summary>
        /// Returns the ranges in agregrat mode.
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<ELROTIA.Interfaces.Range> GetRanges(List<int> list)
        {
            // Groups an index list into runs of consecutive values. For example, {2,3,4,7,9} gives
            // (2,4), (7,7) and (9,9). An empty list returns null, not an empty list.
            List<ELROTIA.Interfaces.Range> rangeList = null;
            if (list.Count != 0)
            {
                rangeList = new List<ELROTIA.Interfaces.Range>();
                int val1 = list[0];
                int val2;
                for (int index = 0; index < list.Count; index++)
                {
                    if (index + 1 != list.Count)
                    {
                        // A run ends when the next value is not exactly one more. An unsorted or
                        // descending list therefore splits into single-value runs.
                        if (list[index] + 1 != list[index + 1])
                        {
                            val2 = list[index];
                            ELROTIA.Interfaces.Range range = new ELROTIA.Interfaces.Range(val1, val2);
                            rangeList.Add(range);
                            val1 = list[index + 1];
                        }
                    }
                    else
                    {
                        // The final run is always closed at the last element.
                        val2 = list[index];
                        ELROTIA.Interfaces.Range range = new ELROTIA.Interfaces.Range(val1, val2);
                        rangeList.Add(range);
                    }
                }
            }
            return rangeList;
        }

        /// <summary>
        /// used to copy the row header and column header together with selection
        /// </summary>
        /// <returns></returns>
        private List<StringBuilder[]> MergeWithHeaderSelection()
        {
            List<StringBuilder[]> listofString = new List<StringBuilder[]>();
            // Both selection lists are sorted in place, so the caller's order is changed for later
            // uses as well.
            this.rowList.Sort();
            this.columnList.Sort();
            //First build row Header
            StringBuilder[] rowheader = new StringBuilder[rowList.Count];
            for (int r = 0; r < rowList.Count; r++)
            {
                rowheader[r] = new StringBuilder();
                for (int c = 0; c < this.Cols.Fixed - 1; c++)
                {
                    // The value is appended as plain text, so braces are kept as they are.
                    rowheader[r].Append(string.Format("{0}", this[rowList[r], c]));
                    // Tabs go only between cells. With one extra header column, each line holds
                    // just that cell; with Cols.Fixed = 1, each line is empty apart from the line
                    // break.
                    if (c != (this.Cols.Fixed - 1 - 1))
                        rowheader[r].Append("\t");
                }
                rowheader[r].AppendLine();
            }
            listofString.Add(rowheader);
            //Next build column header
            StringBuilder[] colheader = new StringBuilder[Rows.Fixed - 1];
            for (int r = 0; r < this.Rows.Fixed - 1; r++)
            {
                colheader[r] = new StringBuilder();
                for (int c = 0; c < this.columnList.Count; c++)
                {
                    // Formatting a null cell gives an empty string, so empty headers keep their
                    // tab positions.
                    colheader[r].Append(string.Format("{0}", this[r, this.columnList[c]]));
                    if (c != columnList.Count - 1)
                        colheader[r].Append("\t");
                }
                colheader[r].AppendLine();
            }
            listofString.Add(colheader);
            //Next create cell contents.
            StringBuilder[] cellvalue = new StringBuilder[rowList.Count];
            for (int r = 0; r < this.rowList.Count; r++)
            {
                cellvalue[r] = new StringBuilder();
                for (int c = 0; c < this.columnList.Count; c++)
                {
                    cellvalue[r].Append(string.Format("{0}", this[rowList[r], this.columnList[c]]));
                    if (c != columnList.Count - 1)
                        cellvalue[r].Append("\t");
                }
                cellvalue[r].AppendLine();
            }
            listofString.Add(cellvalue);
            return listofString;
        }

        /// <summary>
        /// To handle undo redo for cells
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="oldvalue"></param>
        /// <param name="newvalue"></param>
        private void ModifiedContent(int row, int col, object oldvalue, object newvalue)
        {
            // Records one edited cell as an undo step holding its old and new values, the custom
            // data types of its column and row, and one unchanged type handler.
            GridCell gridCell = new GridCell(row, col, oldvalue, newvalue);
            gridCell.ColumnDataType = this.MappedSystemTypeToCustomType(this.Cols[col].DataType, this.Cols[col].ComboList);
            gridCell.RowDataType = this.MappedSystemTypeToCustomType(this.Rows[row].DataType, this.Rows[row].ComboList);
            List<GridCell> gridcelllist = new List<GridCell>();
            gridcelllist.Add(gridCell);
            GridCellRange gridCellRange = new GridCellRange(gridcelllist);
            List<DataTypeHandler> listofDatatypes = new List<DataTypeHandler>();
            // A header-row edit records the row's type and format under kind 0, and a data edit
            // records the column's under kind 1. Old and new values are the same, because the type
            // itself did not change.
            if (row < this.Rows.Fixed)
            {
                // An empty category is passed here, so a String header row maps to TEXT, never
                // CATEGORY.
                DataTypeHandler datatypes = new DataTypeHandler(0, row, MappedSystemTypeToCustomType(Rows[row].DataType, string.Empty), MappedSystemTypeToCustomType(Rows[row].DataType, string.Empty), this.Rows[row].Format, this.Rows[row].Format);
                listofDatatypes.Add(datatypes);
            }
            else
            {
                DataTypeHandler datatypes = new DataTypeHandler(1, col, gridCell.ColumnDataType, gridCell.ColumnDataType, this.Cols[col].Format, this.Cols[col].Format);
                listofDatatypes.Add(datatypes);
            }
            gridCellRange.AddTypeHandler(listofDatatypes);
            gridCellRange.AssignControl = this;
            this.AddUndo(gridCellRange);
            this.isMatrixChanged = true;
        }

        /// <summary>
        /// Single maps to NUMERIC and DateTime to DATETIME. String maps to TEXT when the category
        /// is empty and to CATEGORY otherwise. A null category fails the equality test, so String
        /// with null gives CATEGORY. Any other type gives UNKNOWN.
        /// </summary>
        public ELROTIA.Interfaces.DataType MappedSystemTypeToCustomType(Type type, string category)
        {
            ELROTIA.Interfaces.DataType returnType = DataType.UNKNOWN;
            if (type == typeof(Single))
                returnType = DataType.NUMERIC;
            else if (type == typeof(String) && category == string.Empty)
                returnType = DataType.TEXT;
            else if (type == typeof(DateTime))
                returnType = DataType.DATETIME;
            else if (type == typeof(String) && category != string.Empty)
                returnType = DataType.CATEGORY;
            return returnType;
        }

        /// <summary>
        /// The reverse mapping sends both TEXT and CATEGORY to String, and anything unrecognised to
        /// object. A round trip keeps the category distinction only if a category list goes with
        /// it.
        /// </summary>
        public Type MappedCustomTypeToSystemType(ELROTIA.Interfaces.DataType type)
        {
            Type returnType = null;
            if (type == DataType.NUMERIC)
                returnType = typeof(Single);
            else if (type == DataType.TEXT)
                returnType = typeof(String);
            else if (type == DataType.DATETIME)
                returnType = typeof(DateTime);
            else if (type == DataType.CATEGORY)
                returnType = typeof(String);
            else
                returnType = typeof(object);
            return returnType;
        }
        /// <summary>
        /// Returns array of string representing row and column header
        /// </summary>
        /// <returns></returns>
        public string[][] GetSelectedString()
        {
            // Element 0 holds the selected row ranges and element 1 the column ranges, as 1-based
            // data positions. An element is null when its list is empty.
            string[][] returnsstring = new string[2][];
            returnsstring[0] = CreateRanges(this.rowList, 0);
            returnsstring[1] = CreateRanges(this.columnList, 1);
            return returnsstring;
        }

        /// <summary>
        /// Returns the ranges.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="rowORColumn"></param>
        /// <returns></returns>
        private string[] CreateRanges(List<int> list, int rowORColumn)
        {
            // Works like GetRanges but moves each run into data numbering by subtracting Fixed -
            // 1. For example, with Rows.Fixed = 2 the rows {2,3,4,7} become (1,3) and (6,6).
            // Indices of fixed rows or columns come out as 0 or below.
            List<Point> rangeList = null;
            if (list.Count != 0)
            {
                rangeList = new List<Point>();
                int val1 = list[0];
                int val2;
                for (int index = 0; index < list.Count; index++)
                {
                    if (index + 1 != list.Count)
                    {
                        if (list[index] + 1 != list[index + 1])
                        {
                            val2 = list[index];
                            Point range = Point.Empty;
                            if (rowORColumn == 0)
                                range = new Point(val1 - (this.Rows.Fixed - 1), val2 - (this.Rows.Fixed - 1));
                            else
                                range = new Point(val1 - (this.Cols.Fixed - 1), val2 - (this.Cols.Fixed - 1));
                            rangeList.Add(range);
                            val1 = list[index + 1];
                        }
                    }
                    else
                    {
                        val2 = list[index];
                        Point range = Point.Empty;
                        if (rowORColumn == 0)
                            range = new Point(val1 - (this.Rows.Fixed - 1), val2 - (this.Rows.Fixed - 1));
                        else
                            range = new Point(val1 - (this.Cols.Fixed - 1), val2 - (this.Cols.Fixed - 1));
                        rangeList.Add(range);
                    }
                }
            }
            string[] returnstring = ReturnRangeString(rangeList);
            return returnstring;
        }

        /// <summary>
        /// returns the array of string based on Range for row and column header.
        /// </summary>
        /// <param name="ranges"></param>
        /// <returns></returns>
        private string[] ReturnRangeString(List<Point> ranges)
        {
            // Writes "X" for a single-value run and "X-Y" otherwise, so (1,3) and (6,6) become
            // "1-3" and "6". A null list gives null.
            string rangestring = string.Empty;
            if (ranges != null)
            {
                string[] returnstring = new string[ranges.Count];
                for (int i = 0; i < ranges.Count; i++)
                {
                    Point range = ranges[i];
                    if (range.X == range.Y)
                    {
                        int xval = range.X;
                        rangestring = xval.ToString();
                    }
                    else
                    {
                        int xval = range.X;
                        rangestring = xval.ToString() + "-" + range.Y.ToString();
                    }
                    returnstring[i] = rangestring;
                }
                return returnstring;
            }
            return null;
        }

        /// <summary>
        /// To delete one columns.
        /// </summary>
        /// <param name="count"></param>
        private List<IUndoRedo> DeleteColumn(int count)
        {
            // Nothing is deleted, and null is returned, when editing is off in GridMode.All.
            if (!this.AllowEditing && this.mode == GridMode.All)
                return null;
            // Unless row-header columns are being removed, at least one data column must remain,
            // so a grid with only one data column is left as it is.
            if (this.Cols.Count <= this.Cols.Fixed + 1 && SelectedType != SelectionType.RowHeader)
                return null;
            List<IUndoRedo> list = new List<IUndoRedo>();
            GridColumnRange gridRange = new GridColumnRange(ActionType.Delete, selectionType);
            gridRange.AssignControl = this;
            int[] columnArray = null;
            // A count of 0 deletes the whole column selection. A positive count takes only the
            // first count entries of columnList.
            if (count == 0)
            {
                columnArray = new int[this.columnList.Count];
                this.columnList.CopyTo(columnArray);
            }
            else
            {
                columnArray = new int[count];
                this.columnList.CopyTo(0, columnArray, 0, count);
            }
            //Need to sort before deleting to have the undo deletion sequence properly.
            System.Collections.Generic.IComparer<int> comparer = new IntegerComparer();
            Array.Sort(columnArray, comparer);
            for (int index = 0; index < columnArray.Length; index++)
            {
                DataType type = MappedSystemTypeToCustomType(this.Cols[columnArray[index]].DataType, this.Cols[columnArray[index]].ComboList);
                // The handler is given the position in the sorted array, not the grid column
                // index. The grid index is stored on GridColumn below.
                DataTypeHandler datahandler = new DataTypeHandler(1, index, type, type, this.Cols[columnArray[index]].Format, this.Cols[columnArray[index]].Format);
                object[] row = new object[this.Rows.Count];
                for (int i = 0; i < this.Rows.Count; i++)
                {
                    // Data cells of a category column are saved as category indices, not display
                    // text, while header cells are saved as they stand.
                    if (type == DataType.CATEGORY)
                    {
                        if (i >= this.Rows.Fixed)
                        {
                            row[i] = this.GetIndexofCategory(i, columnArray[index]);
                        }
                        else
                        {
                            row[i] = this[i, columnArray[index]];
                        }
                    }
                    else
                    {
                        row[i] = this[i, columnArray[index]];
                    }
                }
                // Each snapshot holds the full column, headers included, together with its
                // original grid index, so an undo can rebuild it.
                GridColumn column = new GridColumn(row, columnArray[index]);
                if (type == DataType.CATEGORY)
                    datahandler.CategoryData = this.ActiveIndices[columnArray[index]];
                column.TypeHandler = datahandler;
                gridRange.Add(column);
            }
            List<int> temp = new List<int>();
            foreach (int index in columnArray)
            {
                // Category data is removed before the column itself, for each index in sorted
                // order.
                this.RemoveCategoryData(index);
                this.Cols.Remove(index);
                // For the audit text, removed header columns keep their grid index, while data
                // columns become 0-based data positions relative to the fixed count at this point.
                if (selectionType == SelectionType.RowHeader)
                {
                    temp.Add(index);
                }
                else
                {
                    temp.Add(index - this.Cols.Fixed);
                }
            }
            // The keep-out and column range strings hold 1-based data positions, so they are
            // rewritten to drop the deleted columns and close the gaps.
            string keepOut = this.matrix != null ? this.matrix.GetKeepOut(1) : string.Empty;
            string outKeep = string.Empty;
            if (string.CompareOrdinal(keepOut,string.Empty) != 0)
            {
                List<int> range = new List<int>();
                range.AddRange(this.columnList.ToArray());
                outKeep = this.DeleteRange(keepOut, range, Cols.Fixed);
                this.matrix.AddKeepOut(outKeep, 1, false);
            }
            List<MatrixColumnRange> ranges = this.matrix != null ? this.matrix.GetColumnRanges() : new List<MatrixColumnRange>();
            for (int index = 0; index < ranges.Count; index++)
            {
                // A fresh copy is needed for each call, because DeleteRange removes items from the
                // list it is given. The copy is made from columnList, not from columnArray.
                List<int> range = new List<int>();
                range.AddRange(this.columnList.ToArray());
                string result = this.DeleteRange(ranges[index].Range, range, this.Cols.Fixed);
                ranges[index].Range = result;
            }
            // The selection collapses to one column: the last deleted index, or the one before it
            // if that index is now past the end of the grid.
            this.columnList.Clear();
            if (columnArray.Length > 0)
            {
                if (columnArray[columnArray.Length - 1] == this.Cols.Count)
                    this.columnList.Add(columnArray[columnArray.Length - 1] - 1);
                else
                    this.columnList.Add(columnArray[columnArray.Length - 1]);
            }
            if (selectionType == SelectionType.RowHeader)
            {
                // Deleted row-header columns were fixed columns, so the fixed count shrinks by the
                // number removed.
                this.Cols.Fixed = this.Cols.Fixed - columnArray.Length;
            }
            this.RefreshColumnHeader();
            list.Add(gridRange);
            this.isMatrixChanged = true;
            string columnref = RangeParserControl.GetRangeString(temp);
            // An audit entry is written only when a host application is set and the whole
            // selection was deleted (count 0).
            if (app != null && count == 0)
            {
                if (selectionType == SelectionType.RowHeader)
                {
                    this.AddAudit(string.Format("Deleted row header(s) {0} on {1}", columnref, this.matrix != null ? matrix.GetName() : string.Empty));
                }
                else
                {
                    this.AddAudit(string.Format("Deleted Column(s) {0} on {1}", columnref, this.matrix != null ? matrix.GetName() : string.Empty));
                }
            }
            if (this.selectionType == SelectionType.RowHeader && this.AfterSelectionChaged != null)
            {
                this.AfterSelectionChaged();
            }
            // The current column index is reset to the last column, since the old position may no
            // longer exist.
            this.colIndex = this.Cols.Count - 1;
            return list;
        }

        /// <summary>
        /// Removes the given grid column indices from a 1-based range string and shifts later
        /// entries down. Each pass handles c[0] as a data index (c[0] - fixedsize + 1): entries above
        /// it drop by one, the equal entry is dropped, entries below stay. Then the rest of c is
        /// decremented, because removing one column moves every later column left by one.
        /// </summary>
        private String DeleteRange(String rang, List<int> c,int fixedsize)
        {
            List<int> list = RangeParserControl.GetList(rang);
            // Example with fixedsize 2, c = {3,4} and list {1,2,3}. The first pass uses data index
            // 2 and gives {1,2}, then c becomes {3}. The second pass again uses data index 2 and
            // gives {1}. The list passed as c is empty on return.
            while (c.Count > 0)
            {
                List<int> temp = new List<int>();
                for (int i = 0; i < list.Count; i++)
                {
                    // A negative data index means a fixed header column was removed, so no entry
                    // is dropped or shifted. For example, with fixedsize 2 and c = {5}, the data
                    // index is 4: the list {1,3,4} becomes {1,3}.
                    if (list[i] > (c[0] - fixedsize + 1) && ((c[0] - fixedsize) >= 0))
                    {
                        temp.Add(list[i] - 1);
                    }
                    else if (list[i] < (c[0] - fixedsize + 1) || (c[0] - fixedsize) < 0)
                    {
                        temp.Add(list[i]);
                    }
                }
                // Entries equal to the removed data index match neither branch above, so they drop
                // out here.
                list = temp;
                c.RemoveAt(0);
                for (int i = 0; i < c.Count; i++)
                {
                    c[i] = c[i] - 1;
                }
            }
            return RangeParserControl.GetRangeString(list);
        }
    }
}
