using System;
using System.Collections.Generic;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// One cell found by a search: its position, the value matched and how often it occurs there.
    /// Empty means "not found". Cells compare by position and value: the flags only tell how the
    /// search walk ended, so "not found at the last cell" still equals Empty.
    /// </summary>
    public struct CellInfo
    {
        public static readonly CellInfo Empty = new CellInfo();
        public int Row;
        public int Col;
        public object Value;
        public int NoofOccurance;
        public bool isLastCell;
        public bool isShowNestedCell;

        public override bool Equals(object obj)
        {
            if (!(obj is CellInfo)) return false;
            CellInfo other = (CellInfo)obj;
            return Row == other.Row && Col == other.Col && Equals(Value, other.Value) && NoofOccurance == other.NoofOccurance;
        }

        public override int GetHashCode()
        {
            return Row * 397 ^ Col;
        }
    }

    /// <summary>
    /// A data type, format and dropdown change of one row (Type 0) or column (Type 1), kept for
    /// undo and redo. CategoryData holds the column's category levels where they must come back.
    /// </summary>
    public struct DataTypeHandler
    {
        public int Type;
        public int Index;
        public DataType NewDataType;
        public DataType OldDataType;
        public string NewFormat;
        public string OldFormat;
        public object CategoryData;

        public DataTypeHandler(int type, int index, DataType newDataType, DataType oldDataType, string newFormat, string oldFormat)
        {
            Type = type;
            Index = index;
            NewDataType = newDataType;
            OldDataType = oldDataType;
            NewFormat = newFormat;
            OldFormat = oldFormat;
            CategoryData = null;
        }
    }

    /// <summary>
    /// Holds a row's data array and index, as GridColumn does for a column.
    /// </summary>
    public struct GridRow
    {
        private object[] data;
        private int index;

        public GridRow(object[] data, int index)
        {
            this.data = data;
            this.index = index;
            TypeHandler = default(DataTypeHandler);
        }

        public DataTypeHandler TypeHandler;

        public object[] Data
        {
            get { return data; }
        }

        public int Index
        {
            get { return index; }
        }
    }

    /// <summary>
    /// Orders grid rows by their Index: 0 ascending, any other value descending.
    /// </summary>
    class GridRowComparer : IComparer<GridRow>
    {
        int sortingType = 0;
        public GridRowComparer(int sortingType)
        {
            this.sortingType = sortingType;
        }
        public int Compare(GridRow x, GridRow y)
        {
            return sortingType == 0 ? x.Index.CompareTo(y.Index) : y.Index.CompareTo(x.Index);
        }
    }
}
