using System;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// A class that represents a cell in the matrix view
    /// Used when undo / redo is available. When a GridCell instance is placed on the stack for Undo, we populate all attributes.
    /// For redo, only the columnIndex, rowIndex, and newData attributes are needed;
    /// </summary>
    struct GridCell
    {
        private DataType columnDataType;    // Cross-reference data type of the colunm
        private DataType rowDataType;       // Cross-reference data type of the row
        private int columnIndex;            // Column Index
        private int rowIndex;               // row Index
        private object oldData;             // data before the change was made
        private object newData;             // data to be displayed
        private object displayData;         // data that was displayed prior to the change

        public GridCell(int rowIndex, int columnIndex, object oldData, object newData)
        {
            this.columnIndex = columnIndex;
            this.rowIndex = rowIndex;
            this.oldData = oldData;
            this.newData = newData;
            // A struct constructor must assign every field. The data types start as UNKNOWN and
            // DisplayData as null until set through the properties.
            this.columnDataType = DataType.UNKNOWN;
            this.rowDataType = DataType.UNKNOWN;
            this.displayData = null;
        }

        public ELROTIA.Interfaces.DataType ColumnDataType { get => columnDataType; set => columnDataType = value; }

        public ELROTIA.Interfaces.DataType RowDataType { get => rowDataType; set => rowDataType = value; }

        /// <summary>
        /// Index within the cross-reference list
        /// </summary>
        public int ColumnIndex { get => columnIndex; set => columnIndex = value; }

        public int RowIndex { get => rowIndex; set => rowIndex = value; }

        public object OldData { get => oldData; set => oldData = value; }

        public object NewData { get => newData; set => newData = value; }

        public object DisplayData { get => displayData; set => displayData = value; }

        /// <summary>
        /// Equality depends only on NewData. Position and OldData are ignored, so cells at
        /// different positions with the same new value are equal. A null NewData on either side, or
        /// an argument that is not a GridCell, gives false, so such a cell is not equal even to
        /// itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj != null)
            {
                if(NewData != null)
                {
                    if(obj.GetType() == typeof(GridCell))
                    {
                        GridCell gc = ((GridCell)obj);
                        if(gc.NewData != null)
                        {
                            // Boxed values must also match in type: a boxed int 5 and a boxed long
                            // 5 are not equal.
                            return ((GridCell)obj).NewData.Equals(this.NewData);
                        }
                    }
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("New Data: {0} Old Data : {1}", this.NewData, this.OldData);
        }
    }
}
