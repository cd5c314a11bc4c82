/*
 * Sorts a row's values, finds cells by text, number, date or value range, and replaces cell values
 * with undo records; it also sets the top-left header's tooltip and merged title cell.
 * MultiRowSoting treats each requested row as a sort key: MultiSort orders that row's cells within
 * the current ranges and returns the runs of equal cells, then RowSorting moves whole columns to
 * match before the next row is read. FindNext and FindNextWithRange share the
 * lastRowFindIndex/lastColFindindex cursor, which IntializeFindIndex sets and each call advances.
 * Every edit path collects old/new GridCell pairs into a GridCellRange, hands it to AddUndo and
 * sets isMatrixChanged.
 */
using System;
using System.Collections.Generic;
using C1.Win.C1FlexGrid;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class GridEditor :  C1FlexGrid
    {
        #region Members

        /// <summary>
        /// passing  the numeric value which indicates the sort order
        /// </summary>
        public void MultiRowSoting(int sorting,int[] rows)
        {
            // Every cell is captured first, fixed ones included, with an empty new value. The flat
            // index i * Cols.Count + j used at the end only lines up because sorting moves values
            // but never changes the row or column counts.
            List<GridCell> lstUndoData = new List<GridCell>();
            for (int i = 0; i < Rows.Count; i++)
            {
                for (int j = 0; j < Cols.Count; j++)
                {
                    lstUndoData.Add(new GridCell(i, j, this[i, j], ""));
                }
            }
            List<GridCell> cellList = new List<GridCell>();
            List<int[]> rangeContainer = new List<int[]>();
            // The first key sorts the whole list of non-fixed cells, positions 0 to Cols.Count -
            // Cols.Fixed - 1. For example, 5 columns with 1 fixed give the range {0, 3}, covering
            // 4 cells.
            rangeContainer.Add(new int[2] { 0, Cols.Count - Cols.Fixed - 1 });
            // Each later row only reorders cells inside the equal runs left by the keys before it.
            // If a key leaves no ties, rangeContainer becomes empty and the remaining rows sort
            // nothing.
            for (int j = 0; j < rows.Length; j++)
            {
                // cellList is rebuilt from the grid for each key, after RowSorting has moved the
                // columns, so list positions match the current column order.
                cellList.Clear();
                int rowIndex = rows[j];
                for (int i = Cols.Fixed; i < Cols.Count; i++)
                {
                    cellList.Add(new GridCell(rowIndex,i, this[rowIndex,i], this[rowIndex, i]));
                }
                // This sorts cellList in place within the ranges and returns the tie ranges for
                // the next key. It must run before RowSorting, which reads the sorted order.
                rangeContainer = MultiSort(rangeContainer, cellList, sorting);
                // Columns are rearranged by each cell's ColumnIndex, so the grid takes on the new
                // order before the next key row is read.
                RowSorting(sorting, cellList);
            }
            for (int i = 0; i < Rows.Count; i++)
            {
                for (int j = 0; j < Cols.Count; j++)
                {
                    // The entry is written back after NewData is set, which keeps the update even
                    // if GridCell is a value type.
                    GridCell g = lstUndoData[i * Cols.Count + j];
                    g.NewData = this[i,j];
                    lstUndoData[i * Cols.Count + j] = g;
                }
            }
            GridCellRange gcr = new GridCellRange(lstUndoData);
            gcr.AssignControl = this;
            if (lstUndoData.Count > 0)
            {
                AddUndo(gcr);
            }
            // Called after the reorder because the columns, header rows included, have moved.
            RefreshColumnHeader();
        }

        private List<int[]> MultiSort(List<int[]> rangeContainer, List<GridCell> lst1,int sorting)
        {
            // The comparer's type comes from the first entry of columnList and rowList. When both
            // types are null it gets null, when one is set it gets that one, and when both are set
            // it compares as string.
            GridCellCompare comparer;
            if (Cols[columnList[0]].DataType == null && Rows[rowList[0]].DataType == null)
            {
                comparer = new GridCellCompare(null, sorting);
            }
            else if (Cols[columnList[0]].DataType != null && Rows[rowList[0]].DataType == null)
            {
                comparer = new GridCellCompare(Cols[columnList[0]].DataType, sorting);
            }
            else if (Cols[columnList[0]].DataType == null && Rows[rowList[0]].DataType != null)
            {
                comparer = new GridCellCompare(Rows[rowList[0]].DataType, sorting);
            }
            else
            {
                comparer = new GridCellCompare(typeof(string), sorting);
            }
            // This list only collects runs of two or more equal cells, and these become the ranges
            // for the next sort key.
            List<int[]> rangeContainerInner = new List<int[]>();
            for (int j = 0; j < rangeContainer.Count; j++)
            {
                int index = rangeContainer[j][0];
                // Ranges are inclusive at both ends, so {0, 3} gives index 0 and length 4.
                int length = rangeContainer[j][1] - rangeContainer[j][0] + 1;
                // Only this slice of the list is sorted, so cells outside every tie range keep the
                // order set by earlier keys.
                lst1.Sort(index,length, comparer);
                for (int i = index; i < length + index; i++)
                {
                    GridCell element = lst1[i];
                    int start = lst1.IndexOf(element, i);
                    int end = GetEndIndex(lst1, element, start, length + index);
                    // A run longer than one cell is recorded, and i jumps to its end so the loop
                    // continues after it. For sorted values [a, b, b, c] in {0, 3}, i = 1 gives
                    // end 2 and adds {1, 2}.
                    if (start != end)
                    {
                        rangeContainerInner.Add(new int[] { start, end });
                        i = end;
                    }
                }
            }
            return rangeContainerInner;
        }

        /// <summary>
        /// Returns the last index of the run of cells equal to cell that starts at start, searching
        /// no further than last - 1.
        /// </summary>
        private int GetEndIndex(List<GridCell> lst, GridCell cell, int start, int last)
        {
            // The flag separates two cases that both reach the end: every scanned cell matched,
            // which returns last - 1, or the loop never ran because start + 1 >= last, which
            // returns start.
            bool isWithinRange = false;
            for (int j = start + 1; j < last; j++)
            {
                if (!lst[j].Equals(cell))
                {
                    // The first mismatch ends the run just before it. For example, start 1 with a
                    // match at 2 and a mismatch at 3 returns 2.
                    return j - 1;
                }
                isWithinRange = true;
            }
            if (isWithinRange)
            {
                return last - 1;
            }
            return start;
        }

        private void ColumnSorting(int sorting, List<GridCell> sortedList)
        {
            // Row order is recorded only when the matrix metadata "isdesign" is exactly "true".
            // The list is then reset for each sort.
            bool isDesign = false;
            if (matrix.GetMetadata("isdesign") == "true")
            {
                isDesign = true;
            }
            if (isDesign)
            {
                if (lstRowOrder == null)
                {
                    lstRowOrder = new List<int>();
                }
                else
                {
                    lstRowOrder.Clear();
                }
            }
            // Whole rows are copied into arrays before any row is written back, so no source row
            // is overwritten before it has been read.
            List<object[]> colarray = new List<object[]>();
            List<GridCell> redoList = new List<GridCell>();
            for (int i = 0; i < sortedList.Count; i++)
            {
                object[] objarray = new object[this.Cols.Count];
                for (int j = 0; j < this.Cols.Count; j++)
                {
                    objarray[j] = this[sortedList[i].RowIndex, j];
                    // The entry pairs the value now at destination row i + Rows.Fixed with the
                    // value that will replace it.
                    GridCell gc = new GridCell(i + Rows.Fixed, j, this[i + Rows.Fixed, j],objarray[j]);
                    redoList.Add(gc);
                }
                colarray.Add(objarray);
                if (isDesign)
                {
                    // Stores the source row as an offset from the first non-fixed row.
                    lstRowOrder.Add(sortedList[i].RowIndex-Rows.Fixed);
                }
            }
            // The n-th entry of sortedList becomes grid row n + Rows.Fixed, so the list must hold
            // one entry per non-fixed row.
            for (int i = 0; i < colarray.Count; i++)
            {
                object[] obj = colarray[i];
                for (int j = 0; j < this.Cols.Count; j++)
                {
                    this[i + Rows.Fixed, j] = obj[j];
                }
            }
            isMatrixChanged = true;
        }

        /// <summary>
        /// Moves whole columns into the order of sortedList, copying every row, fixed header rows
        /// included, so headers travel with their data.
        /// </summary>
        private void RowSorting(int sorting, List<GridCell> sortedList)
        {
            // All source columns are copied first and written afterwards, so a column is never
            // overwritten before it is read.
            List<object[]> objectList = new List<object[]>();
            List<GridCell> undoList = new List<GridCell>();
            for (int i = 0; i < sortedList.Count; i++)
            {
                object[] objarray = new object[Rows.Count];
                for (int j = 0; j < Rows.Count; j++)
                {
                    objarray[j] = this[j, sortedList[i].ColumnIndex];
                    // The entry pairs the value currently at destination column i + Cols.Fixed
                    // with its replacement.
                    GridCell gc = new GridCell(j, i + Cols.Fixed, this[j, i + Cols.Fixed],objarray[j]);
                    undoList.Add(gc);
                }
                objectList.Add(objarray);
            }
            for (int i = 0; i < objectList.Count; i++)
            {
                object[] obj = objectList[i];
                for (int j = 0; j < Rows.Count; j++)
                {
                    // The n-th entry of sortedList lands in column n + Cols.Fixed, so sortedList
                    // must hold the non-fixed columns in their new order.
                    this[j, i + Cols.Fixed] = obj[j];
                }
            }
            isMatrixChanged =true;
        }

        #endregion

        #region Property
        /// <summary>
        /// A write-only flag that stores into isFindSelection.
        /// </summary>
        [DefaultValue(false)]
        public bool IsFindSelection
        {
            set { isFindSelection = value; }
        }
        #endregion

        #region PublicMethods

        /// <summary>
        /// Moves the find cursor to the top-left cell of findRange. Calling it before a scan
        /// restricted to the selection starts the search at that corner.
        /// </summary>
        public void IntializeFindIndex()
        {
            lastRowFindIndex = findRange.TopRow;
            lastColFindindex = findRange.LeftCol;
        }

        /// <summary>
        /// Moves the find cursor to any cell. The next FindNext or FindNextWithRange examines this
        /// cell first.
        /// </summary>
        public void IntializeFindIndex(int rowindex, int colIndex)
        {
            lastRowFindIndex = rowindex;
            lastColFindindex = colIndex;
        }

        /// <summary>
        /// Raises ShowHelp with the text only when a handler is attached.
        /// </summary>
        public void ShowHelpDialog(string text)
        {
            if (ShowHelp != null)
            {
                ShowHelp(text);
            }
        }

        public void GoTo(int row, int col)
        {
            this.Select(row, col);
        }

        /// <summary>
        /// Collects every non-fixed cell that FindInRange matches. Direction 0 walks row by row,
        /// left to right; any other value walks column by column, top to bottom. The walk always
        /// covers the whole grid, from the first non-fixed cell to the last.
        /// </summary>
        public List<CellInfo> FindAllWithRange(string minVal, string maxVal, int direction, Type dataType, bool withinSelection)
        {
            List<CellInfo> foundcells = new List<CellInfo>();
            int row = this.Rows.Fixed;
            int column = this.Cols.Fixed;
            if (direction == 0)
            {
                while (row <= this.Rows.Count - 1)
                {
                    CellInfo info = FindInRange(minVal, maxVal, dataType, row, column, withinSelection);
                    // CellInfo.Empty means no match, so only real hits are added.
                    if (!info.Equals(CellInfo.Empty))
                    {
                        foundcells.Add(info);
                    }
                    column++;
                    if (column > this.Cols.Count - 1)
                    {
                        row++;
                        column = this.Cols.Fixed;
                    }
                }
            }
            else
            {
                while (column <= this.Cols.Count - 1)
                {
                    CellInfo info = FindInRange(minVal, maxVal, dataType, row, column, withinSelection);
                    if (!info.Equals(CellInfo.Empty))
                    {
                        foundcells.Add(info);
                    }
                    row++;
                    if (row > this.Rows.Count - 1)
                    {
                        column++;
                        row = this.Rows.Fixed;
                    }
                }
            }
            return foundcells;
        }

        private CellInfo CreateCellInfo(string value, int row, int col, int noofOccurance)
        {
            CellInfo cell = new CellInfo();
            cell.Col = col;
            cell.Row = row;
            cell.Value = value;
            cell.NoofOccurance = noofOccurance;
            return cell;
        }

        /// <summary>
        /// Tests one cell against the search text; dataType picks the mode. A hit carries the cell
        /// text and an occurrence count, and anything else returns CellInfo.Empty.
        /// </summary>
        private CellInfo Find(string text, bool isMatchCase, int SearchCriteria, int row, int col, Type dataType)
        {
            string cellData = this[row, col] == null ? string.Empty : this[row, col].ToString();
            if (dataType == typeof(float))
            {
                Type dataFormat = this.Cols[col].DataType;
                float val;
                // The float path applies only to float columns whose search text parses under the
                // current culture with sign, thousands separators, decimal point and exponent
                // allowed. A cell matches when its parsed value is exactly equal.
                if (dataFormat == typeof(float) && float.TryParse(text, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent, Application.CurrentCulture, out val))
                {
                    float d2;
                    if (float.TryParse(cellData, out d2))
                    {
                        if (val == d2)
                        {
                            return CreateCellInfo(cellData, row, col, 1);
                        }
                    }
                    else
                    {
                        // A cell that does not parse as a float is never a match for a numeric
                        // search.
                        return CellInfo.Empty;
                    }
                }
                else if (text == string.Empty)
                {
                    if (string.Compare(cellData, text) == 0)
                    {
                        return CreateCellInfo(cellData, row, col, 1);
                    }
                }
                else
                {
                    return CellInfo.Empty;
                }
            }
            else if (dataType == typeof(DateTime))
            {
                Type dataFormat = this.Cols[col].DataType;
                if (dataFormat != typeof(DateTime))
                {
                    return CellInfo.Empty;
                }
                else
                {
                    // Empty search text matches only an empty cell.
                    if (string.Compare(text, string.Empty) == 0 && text.CompareTo(cellData) == 0)
                    {
                        return CreateCellInfo(cellData, row, col, 1);
                    }
                    // The text and the cell are compared as strings in parent.DateTimeFormat, so
                    // values equal at that format's precision match. When the format shows only
                    // the date, different times on the same day match. Text that cannot be
                    // converted gives no match.
                    if (string.Compare(cellData, string.Empty) != 0)
                    {
                        try
                        {
                            DateTime dataVal = Convert.ToDateTime(text);
                            DateTime cellVal = Convert.ToDateTime(cellData);
                            string format = parent.DateTimeFormat;
                            if (string.Compare(dataVal.ToString(format), cellVal.ToString(format)) == 0)
                            {
                                return CreateCellInfo(cellVal.ToString(format), row, col, 1);
                            }
                        }
                        catch
                        {
                            return CellInfo.Empty;
                        }
                    }
                }

            }
            else
            {

                // Text searches only look at string-typed columns.
                Type strDataFormat = this.Cols[col].DataType;
                if (strDataFormat != typeof(string))
                {
                    return CellInfo.Empty;
                }

                // Empty text is a search for blank cells: it matches only empty ones.
                if (text == string.Empty)
                {
                    if (cellData == string.Empty)
                    {
                        return CreateCellInfo(cellData, row, col, 1);
                    }
                    else
                    {
                        return CellInfo.Empty;
                    }
                }

                RegexOptions options = RegexOptions.None;
                if (!isMatchCase)
                {
                    options = RegexOptions.IgnoreCase;
                }
                switch (SearchCriteria)
                {
                    //search with start option
                    case 0:
                        // The text is escaped so every character matches literally. Criteria 0
                        // anchors at the start, 1 at the end, 2 at both ends, and 3 matches
                        // anywhere. Any other value gives no match.
                        text = Regex.Escape(text);
                        Regex regex = new Regex(string.Format("^{0}", text), options);
                        Match match = regex.Match(cellData);
                        if (match.Success)
                        {
                            return CreateCellInfo(cellData, row, col, 1);
                        }
                        break;
                    //search with end option
                    case 1:
                        text = Regex.Escape(text);
                        regex = new Regex(string.Format("{0}$", text), options);
                        match = regex.Match(cellData);
                        if (match.Success)
                        {
                            return CreateCellInfo(cellData, row, col, 1);
                        }
                        break;
                    //search with Exact option
                    case 2:
                        text = Regex.Escape(text);
                        regex = new Regex(string.Format("^{0}$", text), options);
                        match = regex.Match(cellData);
                        if (match.Success)
                        {
                            return CreateCellInfo(cellData, row, col, 1);
                        }
                        break;
                    //search with contains option
                    case 3:
                        text = Regex.Escape(text);
                        regex = new Regex(string.Format("{0}", text), options);
                        // With contains, NoofOccurance is the number of non-overlapping matches.
                        // For example, "ana" in "banana" counts 1, because the search resumes
                        // after the first match at position 1.
                        MatchCollection matches = regex.Matches(cellData);

                        if (matches.Count > 0)
                        {
                            return CreateCellInfo(cellData, row, col, matches.Count);
                        }
                        break;
                }
            }
            return CellInfo.Empty;
        }
        /// <summary>
        /// Scans from the shared cursor in searchDirection order (0 by rows, otherwise by columns)
        /// and returns the first cell Find matches. The cursor is left just past a hit, so the next
        /// call continues from there.
        /// </summary>
        public CellInfo FindNext(string val, int searchDirection, bool isMatchCase, int SearchCriteria, Type dataType, bool isRestrictToSelection)
        {
            CellInfo info = CellInfo.Empty;
            int maxColCount = 0;
            int maxRowCount = 0;
            int minRowCount = 0;
            int minColCount = 0;

            // When restricted, the bounds are findRange's edges; otherwise they span all non-fixed
            // cells.
            if (isRestrictToSelection)
            {
                maxColCount = findRange.RightCol;
                maxRowCount = findRange.BottomRow;
                minRowCount = findRange.TopRow;
                minColCount = findRange.LeftCol;
            }
            else
            {
                maxColCount = this.Cols.Count - 1;
                maxRowCount = this.Rows.Count - 1;
                minRowCount = this.Rows.Fixed;
                minColCount = this.Cols.Fixed;
            }

            while (info.Equals(CellInfo.Empty))
            {
                // A cursor past the last row or column wraps back to the first one.
                lastRowFindIndex = lastRowFindIndex > maxRowCount ? minRowCount : lastRowFindIndex;
                lastColFindindex = lastColFindindex > maxColCount ? minColCount : lastColFindindex;
                info = Find(val, isMatchCase, SearchCriteria, lastRowFindIndex, lastColFindindex, dataType);

                if (searchDirection == 0)
                {
                    // Reaching the bottom-right bound ends the scan with isLastCell set, whether
                    // or not that cell matched. The cursor is not advanced here, so another call
                    // examines the same cell again until IntializeFindIndex resets it.
                    if (lastColFindindex >= maxColCount && lastRowFindIndex >= maxRowCount)
                    {
                        info.isLastCell = true;
                        return info;
                    }
                    // For example, with columns 1..3, column 3 steps to 4, which moves to the next
                    // row at column 1.
                    lastColFindindex++;
                    if (lastColFindindex > maxColCount)
                    {
                        lastRowFindIndex++;
                        lastColFindindex = minColCount;
                    }
                }
                else
                {
                    if (lastRowFindIndex >= maxRowCount && lastColFindindex >= maxColCount)
                    {
                        info.isLastCell = true;
                        return info;
                    }
                    lastRowFindIndex++;
                    if (lastRowFindIndex > maxRowCount)
                    {
                        lastColFindindex++;
                        lastRowFindIndex = minRowCount;
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Same cursor walk as FindNext, but each cell is tested with FindInRange. Note the
        /// parameter order: the maximum comes first and is passed second.
        /// </summary>
        public CellInfo FindNextWithRange(string maxValue, string minValue, int searchDirection, Type dataType, bool isRestrictToSelection)
        {
            CellInfo info = CellInfo.Empty;
            int maxColCount = 0;
            int maxRowCount = 0;
            int minRowCount = 0;
            int minColCount = 0;

            if (isRestrictToSelection)
            {
                maxColCount = findRange.RightCol;
                maxRowCount = findRange.BottomRow;
                minRowCount = findRange.TopRow;
                minColCount = findRange.LeftCol;
            }
            else
            {
                maxColCount = this.Cols.Count - 1;
                maxRowCount = this.Rows.Count - 1;
                minRowCount = this.Rows.Fixed;
                minColCount = this.Cols.Fixed;
            }
            while (info.Equals(CellInfo.Empty))
            {
                lastRowFindIndex = lastRowFindIndex > maxRowCount ? minRowCount : lastRowFindIndex;
                lastColFindindex = lastColFindindex > maxColCount ? minColCount : lastColFindindex;
                info = FindInRange(minValue, maxValue, dataType, lastRowFindIndex, lastColFindindex, isRestrictToSelection);

                if (searchDirection == 0)
                {
                    if (lastColFindindex >= maxColCount && lastRowFindIndex >= maxRowCount)
                    {
                        info.isLastCell = true;
                        return info;
                    }
                    lastColFindindex++;
                    if (lastColFindindex > maxColCount)
                    {
                        lastRowFindIndex++;
                        lastColFindindex = minColCount;
                    }
                }
                else
                {
                    if (lastRowFindIndex >= maxRowCount && lastColFindindex >= maxColCount)
                    {
                        info.isLastCell = true;
                        return info;
                    }
                    lastRowFindIndex++;
                    if (lastRowFindIndex > maxRowCount)
                    {
                        lastColFindindex++;
                        lastRowFindIndex = minRowCount;
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Tests one cell against an inclusive range, and an empty bound means that side is open.
        /// The column's DataType must match type, otherwise no match is reported.
        /// </summary>
        private CellInfo FindInRange(string minVal, string maxVal, Type type, int lastRowFindIndex, int lastColFindindex, bool withinSelection)
        {
            CellInfo info = CellInfo.Empty;
            Type dataFormat = this.Cols[lastColFindindex].DataType;
            if (type == typeof(float))
            {
                if (dataFormat == typeof(float))
                {
                    // An empty bound becomes NaN. float.Equals treats NaN as equal to NaN, which
                    // is how the branches below detect a missing bound.
                    minVal = minVal == string.Empty ? float.NaN.ToString() : minVal;
                    maxVal = maxVal == string.Empty ? float.NaN.ToString() : maxVal;
                    float val = (float)Convert.ToDouble(minVal);
                    float val1 = (float)Convert.ToDouble(maxVal);
                    string cellData = this[lastRowFindIndex, lastColFindindex] == null ? string.Empty : this[lastRowFindIndex, lastColFindindex].ToString();
                    if (cellData == string.Empty)
                    {
                        return CellInfo.Empty;
                    }
                    float cellIntData = (float)Convert.ToDouble(cellData);

                    // With both bounds empty, only NaN cells match. With one bound empty, the
                    // range is open on that side. For example, min "2" and max "" match 3.5 but
                    // not 1.
                    if (val.Equals(float.NaN) && val1.Equals(float.NaN))
                    {
                        if (cellIntData.Equals(float.NaN))
                        {
                            info = new CellInfo { NoofOccurance = 1 };
                            info.Col = lastColFindindex;
                            info.Row = lastRowFindIndex;
                            info.Value = float.NaN;
                            return info;
                        }
                    }
                    else if (val.Equals(float.NaN) && !val1.Equals(float.NaN))
                    {
                        if (cellIntData <= val1)
                        {
                            info = new CellInfo { NoofOccurance = 1 };
                            info.Col = lastColFindindex;
                            info.Row = lastRowFindIndex;
                            info.Value = cellIntData;
                            return info;

                        }
                    }
                    else if (!val.Equals(float.NaN) && val1.Equals(float.NaN))
                    {
                        if (cellIntData >= val)
                        {
                            info = new CellInfo { NoofOccurance = 1 };
                            info.Col = lastColFindindex;
                            info.Row = lastRowFindIndex;
                            info.Value = cellIntData;
                            return info;
                        }
                    }
                    else
                    {
                        if (cellIntData >= val && cellIntData <= val1)
                        {
                            info = new CellInfo { NoofOccurance = 1 };
                            info.Col = lastColFindindex;
                            info.Row = lastRowFindIndex;
                            info.Value = cellIntData;
                            return info;
                        }
                    }
                }
                else
                {
                    return CellInfo.Empty;
                }
            }
            else if (type == typeof(DateTime))
            {
                if (dataFormat != typeof(DateTime))
                {
                    return CellInfo.Empty;
                }
                // If either date bound is empty, the search matches only blank cells, and it
                // reports a null value.
                if (minVal == string.Empty || maxVal == string.Empty)
                {
                    string cellData = this[lastRowFindIndex, lastColFindindex] == null ? string.Empty : this[lastRowFindIndex, lastColFindindex].ToString();
                    if (string.Compare(cellData, string.Empty) == 0)
                    {
                        info = new CellInfo { NoofOccurance = 1 };
                        info.Col = lastColFindindex;
                        info.Row = lastRowFindIndex;
                        info.Value = null;
                        return info;
                    }
                }
                else
                {
                    DateTime val = Convert.ToDateTime(minVal);
                    DateTime val1 = Convert.ToDateTime(maxVal);
                    if (this.Cols[lastColFindindex].DataType == type)
                    {
                        string cellData = this[lastRowFindIndex, lastColFindindex] == null ? string.Empty : this[lastRowFindIndex, lastColFindindex].ToString();
                        DateTime cellValue;
                        // Cell text that does not parse as a date is skipped. Parsed dates match
                        // when they fall between the bounds, ends included.
                        if (DateTime.TryParse(cellData, out cellValue))
                        {
                            if (cellValue.CompareTo(val) >= 0 && cellValue.CompareTo(val1) <= 0)
                            {
                                info = new CellInfo { NoofOccurance = 1 };
                                info.Col = lastColFindindex;
                                info.Row = lastRowFindIndex;
                                info.Value = cellValue;
                                return info;
                            }
                        }
                    }
                }
            }
            return CellInfo.Empty;
        }

        /// <summary>
        /// Replaces text in the one found cell and records it for undo. It returns false if an
        /// exception is thrown while building the new value, and in that case the grid is
        /// unchanged.
        /// </summary>
        public bool Replace(CellInfo info, string findValue, string replaceText, bool isEntireCell, bool isMatchCase)
        {
            List<GridCell> lstUndoData = new List<GridCell>();
            object newData = null;

            try
            {
                // The replacement is cut to 256 characters, and a partial result is cut again at
                // 678.
                if (replaceText.Length > 256)
                {
                    replaceText = replaceText.Substring(0, 256);
                }

                if (!isEntireCell)
                {
                    RegexOptions options = RegexOptions.None;
                    if (!isMatchCase)
                    {
                        options = RegexOptions.IgnoreCase;
                    }

                    string cell = info.Value == null ? string.Empty : info.Value.ToString();
                    findValue = Regex.Escape(findValue);
                    // Doubling "$" makes the replacement literal in Regex.Replace. For example,
                    // replacing "a" with "$1" in "cat" gives "c$1t". Every occurrence in the cell
                    // is replaced.
                    cell = Regex.Replace(cell, findValue, replaceText.Replace("$", "$$"), options);
                    if (cell.Length > 256)
                    {
                        cell = cell.Substring(0, 256);
                    }
                    newData = cell;
                    GridCell gc = new GridCell(info.Row, info.Col, info.Value, newData);
                    lstUndoData.Add(gc);
                }
                else
                {
                    // Replacing the entire cell with an empty string stores null.
                    if (string.Compare(replaceText, "") == 0)
                    {
                        newData = null;
                    }
                    else
                    {
                        newData = replaceText;
                    }
                    GridCell gc = new GridCell(info.Row, info.Col, info.Value, newData);
                    lstUndoData.Add(gc);
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            info.Value = newData;
            // Columns whose ComboList contains "|" are not written, although info.Value and the
            // undo entry still carry the new value.
            if (!Cols[info.Col].ComboList.Contains("|"))
            {
                this[info.Row, info.Col] = newData;
            }
            GridCellRange gcr = new GridCellRange(lstUndoData);
            gcr.AssignControl = this;
            if (lstUndoData.Count > 0)
            {
                AddUndo(gcr);
                isMatrixChanged = true;
            }
            return true;
        }
        /// <summary>
        /// Replaces text in every cell of infoList. Unlike Replace, it applies no 256-character
        /// cap. On success the caller's list is refilled with updated copies; on an exception it
        /// returns false before touching the grid or the list.
        /// </summary>
        public bool ReplaceAll(List<CellInfo> infoList, string findValue, string replaceText, bool isEntireCell, bool isMatchCase)
        {
            List<GridCell> lstUndoData = new List<GridCell>();
            List<CellInfo> tempCellList = new List<CellInfo>();
            try
            {
                foreach (CellInfo info in infoList)
                {
                    if (!isEntireCell)
                    {
                        RegexOptions options = RegexOptions.None;
                        if (!isMatchCase)
                        {
                            options = RegexOptions.IgnoreCase;
                        }

                        string cell = info.Value == null ? string.Empty : info.Value.ToString();

                        // The same escaping and "$" doubling as in Replace make both the find text
                        // and the replacement literal.
                        string pattern = Regex.Escape(findValue);
                        cell = Regex.Replace(cell, pattern, replaceText.Replace("$", "$$"), options);
                        GridCell gc = new GridCell(info.Row, info.Col, info.Value, cell);
                        lstUndoData.Add(gc);

                        CellInfo newInfo = new CellInfo();
                        newInfo.Row = info.Row;
                        newInfo.Col = info.Col;
                        newInfo.Value = cell;
                        newInfo.NoofOccurance = info.NoofOccurance;
                        newInfo.isShowNestedCell = info.isShowNestedCell;
                        newInfo.isLastCell = info.isLastCell;
                        tempCellList.Add(newInfo);
                    }
                    else
                    {
                        GridCell gc = new GridCell(info.Row, info.Col, info.Value, replaceText);
                        CellInfo newInfo = new CellInfo();
                        newInfo.Row = info.Row;
                        newInfo.Col = info.Col;
                        newInfo.Value = replaceText;
                        newInfo.NoofOccurance = info.NoofOccurance;
                        newInfo.isShowNestedCell = info.isShowNestedCell;
                        newInfo.isLastCell = info.isLastCell;
                        tempCellList.Add(newInfo);
                        lstUndoData.Add(gc);
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            for (int i = 0; i < lstUndoData.Count; i++)
            {
                GridCell gc = lstUndoData[i];
                string newData;
                if (gc.NewData != null)
                {
                    newData = gc.NewData.ToString();
                }
                else
                {
                    newData = string.Empty;
                }
                // An empty result (null or "") clears the cell even in combo columns, and its undo
                // entry is rewritten to hold null. Non-empty results are written only where
                // ComboList lacks "|".
                if (string.Compare(newData, "",false) == 0)
                {
                    this[lstUndoData[i].RowIndex, lstUndoData[i].ColumnIndex] = null;
                    lstUndoData[i] = new GridCell(lstUndoData[i].RowIndex, lstUndoData[i].ColumnIndex, lstUndoData[i].OldData, null);
                }
                else if (!Cols[lstUndoData[i].ColumnIndex].ComboList.Contains("|"))
                {
                    this[lstUndoData[i].RowIndex, lstUndoData[i].ColumnIndex] = lstUndoData[i].NewData;
                }
            }
            GridCellRange gcr1 = new GridCellRange(lstUndoData);
            // infoList is modified in place so the caller sees the new values without receiving a
            // new list.
            infoList.Clear();
            infoList.AddRange(tempCellList);
            gcr1.AssignControl = this;
            if (lstUndoData.Count > 0)
            {
                AddUndo(gcr1);
                isMatrixChanged = true;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Sets the tooltip for the hovered cell. The base handler runs on every path.
        /// </summary>
        protected override void OnMouseEnterCell(RowColEventArgs e)
        {
            if (this.DesignMode)
            {
                base.OnMouseEnterCell(e);
                return;
            }
            if (tooltip == null)
            {
                base.OnMouseEnterCell(e);
                return;
            }

            if (matrix != null)
            {
                isOutsideDrag = true;
                // Only the top-left corner block shows the matrix name: rows below Rows.Fixed - 1
                // and columns below Cols.Fixed - 1. This is the same block that GetMergedRange
                // merges.
                if (e.Row < Rows.Fixed - 1 && e.Col < Cols.Fixed - 1)
                {
                    tooltip.SetToolTip(this, matrix.GetName());
                }
                else
                {
                    tooltip.SetToolTip(this, "");
                }
            }
            else
            {
                tooltip.SetToolTip(this, "");
            }
            base.OnMouseEnterCell(e);
        }
        /// <summary>
        /// Merges the top-left fixed block into one cell. It also fills that corner's text when it
        /// is asked about cell (0, 0).
        /// </summary>
        public override CellRange GetMergedRange(int row, int col, bool clip)
        {
            if (col == 0 && row == 0)
            {

                // In children mode with at least two fixed rows and two fixed columns, the corner
                // shows the matrix name cut to 256 characters. With matrix null, or outside
                // children mode, the corner is cleared; in children mode with fewer fixed rows or
                // columns, it is left as is.
                if (matrix != null && mode == GridMode.children )
                {
                    if (Rows.Fixed > 1 && Cols.Fixed > 1)
                    {
                        string strName = matrix.GetName();
                        if (strName.Length > 256)
                        {
                            strName = strName.Substring(0, 256);
                        }
                        this[row, col] = string.Format("{0}", strName);
                    }
                }
                else
                {
                    this[row, col] = null;
                }
            }
            // Every cell in the block merges into one range from (0, 0) to (Rows.Fixed - 2,
            // Cols.Fixed - 2). For example, 3 fixed rows and 2 fixed columns merge rows 0-1 of
            // column 0; other cells stay single.
            if (col < Cols.Fixed-1 && row < Rows.Fixed-1)
            {
                return GetCellRange(0, 0, Rows.Fixed-2, Cols.Fixed-2);
            }
            return GetCellRange(row, col);
        }
    }
}
