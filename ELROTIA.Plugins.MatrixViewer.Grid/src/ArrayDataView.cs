/*
 * Exposes an IMatrix to data binding. ArrayDataView holds one ArrayRowView per matrix row, each
 * built with its row index, and as an ITypedList it reports the columns through the first row's
 * property descriptors. Each ArrayPropertyDescriptor then reads and writes its column through
 * whichever row it is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// A matrix as a bindable list: one ArrayRowView per matrix row, one property per matrix column
    /// (what GridViewer binds as its DataSource).
    /// </summary>
    public class ArrayDataView : List<ArrayRowView>, ITypedList
    {
        internal IMatrix _matrix;
        internal string[] ColumnNames;

        public ArrayDataView(IMatrix matrix)
        {
            _matrix = matrix;
            // Column names are 1-based numbers: 3 columns give "1", "2" and "3".
            int cols = (int)matrix.GetSize(1);
            ColumnNames = new string[cols];
            for (int i = 0; i < cols; i++)
                ColumnNames[i] = (i + 1).ToString();
            for (int i = 0; i < matrix.GetSize(0); i++)
                Add(new ArrayRowView(this, i));
        }

        public void ShowCategoryLevelIndices(bool status)
        {
            foreach (ArrayRowView row in this)
                row.ShowCategoryLevelIndics(status);
        }

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            // Every row is taken to share the first row's columns, and an empty matrix reports no
            // columns.
            return Count > 0 ? this[0].GetProperties(null) : new PropertyDescriptorCollection(null);
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return _matrix.GetName();
        }
    }

    /// <summary>One matrix column of an ArrayRowView, read and written through the row.</summary>
    public class ArrayPropertyDescriptor : PropertyDescriptor
    {
        private Type type;
        private int index;

        public ArrayPropertyDescriptor(string name, Type type, int index) : base(name, null)
        {
            this.type = type;
            this.index = index;
        }

        public override Type ComponentType { get { return typeof(ArrayRowView); } }
        /// <summary>
        /// Not read-only, so a bound grid can write cell edits back through SetValue.
        /// </summary>
        public override bool IsReadOnly { get { return false; } }
        public override Type PropertyType { get { return type; } }
        public override bool CanResetValue(object component) { return false; }
        public override void ResetValue(object component) { }
        public override bool ShouldSerializeValue(object component) { return false; }

        public override object GetValue(object component)
        {
            // index is the column position the descriptor was built with.
            return ((ArrayRowView)component).GetColumn(index);
        }

        public override void SetValue(object component, object value)
        {
            ((ArrayRowView)component).SetColumnValue(index, value);
        }
    }
}
