/*
 * Presents one row of the owning view's matrix to data binding. Column values are read and written
 * by row index plus column index, with the matrix's showlayer as a third index for
 * three-dimensional matrices. The first GetProperties call with a non-zero column count builds one
 * property descriptor per column, named from the owner's ColumnNames, and caches them.
 * ChangeColumnDataType then edits that cached set in place. GetColumn turns float NaN into null,
 * and shows category columns either as numeric level indices or as text, depending on
 * ShowCategoryLevelIndics or the matrix's showLevel flag.
 */
using System;
using System.ComponentModel;

using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    public class ArrayRowView : ICustomTypeDescriptor, IEditableObject, IDataErrorInfo
    {
        ArrayDataView _owner;
        internal ArrayRowView(ArrayDataView owner, int index)
        {
            _owner = owner;
            _index = index;
        }

        int _index;
        /// <summary>
        /// Returns the cell at this row and the given column, with null standing for a missing
        /// value. For example, a stored category value of 2 comes back as 2f when level indices are
        /// shown, and as "2" otherwise.
        /// </summary>
        internal object GetColumn(int index)
        {
            object value = null;
            
            if (_owner._matrix.GetDimensionCount() == 3) {
                value = _owner._matrix.GetElement(new long[] { _index, index, ((ELROTIA.Interfaces.Matrix)_owner._matrix).showlayer });
            } else {
                value = _owner._matrix.GetElement(new long[] { _index, index });
            }

            if (value == null)
            {
                return null;
            }
            else
            {
                // This check comes first, so a float in a Category column is handled here and
                // never reaches the category branch. A float that is not NaN is returned
                // unchanged.
                if (value.GetType() == typeof(System.Single))
                {
                    if (Single.IsNaN((float)value))
                    {
                        return null;
                    }
                }
                else if (_owner._matrix.GetColumnDataType(index) == DataType.Category)
                {
                    // The row's own flag is checked before the matrix's showLevel, so it takes
                    // precedence.
                    if (showLevelIndices)
                    {
                        float floatValue =
                            (float)Convert.ToDouble(value);
                        if (Single.IsNaN(floatValue))
                        {
                            return null;
                        }
                        return floatValue;
                    }
                    else if (_owner._matrix is ELROTIA.Interfaces.Matrix)
                    {
                        if ((_owner._matrix as ELROTIA.Interfaces.Matrix).showLevel)
                        {
                            float floatValue =
                                (float)Convert.ToDouble(value);
                            if (Single.IsNaN(floatValue))
                            {
                                return null;
                            }
                            return floatValue;
                        }
                        else
                        {
                            return Convert.ToString(value);
                        }
                    }                        
                }
                // Anything not caught above, including category values from a matrix that is not a
                // ELROTIA.Interfaces.Matrix, goes back unchanged.
                return value;
            }
        }
        /// <summary>
        /// Exceptions from SetElement are caught and their text is stored in _error instead of
        /// reaching the caller.
        /// </summary>
        internal void SetColumnValue(int index, Object value)
        {
            try
            {
                // A three-dimensional matrix is written at the layer the matrix's showlayer points
                // at, matching the slice GetColumn reads.
                if (_owner._matrix.GetDimensionCount() == 3) {
                    _owner._matrix.SetElement(value, new long[] { _index, index, ((ELROTIA.Interfaces.Matrix)_owner._matrix).showlayer });
                } else {
                    _owner._matrix.SetElement(value, new long[] { _index, index });
                }
            }
            catch(Exception ex)
            {
                _error = ex.ToString();
            }
        }

        #region ICustomTypeDescriptor Members

        public TypeConverter GetConverter()
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return EventDescriptorCollection.Empty;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return EventDescriptorCollection.Empty;
        }

        public string GetComponentName()
        {
            return null;
        }

        /// <summary>
        /// Reports the owning ArrayDataView as the owner for every column property.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return _owner;
        }

        public AttributeCollection GetAttributes()
        {
            return AttributeCollection.Empty;
        }

        PropertyDescriptorCollection _pdc;
        /// <summary>
        /// The column count is dimension 1 of the matrix, and every descriptor is typed as object.
        /// The set is built once, so later calls return the cache even if the column count changes.
        /// A matrix with zero columns yields null.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            int size = (int)_owner._matrix.GetSize(1);
            if (_pdc == null && size > 0)
            {
                PropertyDescriptor[] pds = new PropertyDescriptor[size];
                for (int i = 0; i < size; ++i)
                {
                    Type memType = typeof(object);
                    pds[i] = new ArrayPropertyDescriptor(
                        _owner.ColumnNames[i], memType, i);
                }
                _pdc = new PropertyDescriptorCollection(pds);
            }
            return _pdc;
        }

        /// <summary>
        /// This only changes a cache that has already been built. The descriptor at col is replaced
        /// by one with the same name and index but the new type. A negative col is ignored.
        /// </summary>
        public void ChangeColumnDataType(int col, Type newType)
        {
            if (_pdc != null )
            {
                if (col >= 0)
                {
                    _pdc.RemoveAt(col);
                    _pdc.Insert(col, new ArrayPropertyDescriptor(_owner.ColumnNames[col], newType, col));
                }
            }
        }
        /// <summary>
        /// Integer columns map to Single rather than to an integer type. Text and Category both map
        /// to String, and any unlisted type falls back to Object.
        /// </summary>
        public Type MappedCustomTypeToSystemType(DataType type)
        {
            Type returnType = null;
            if (type == DataType.Integer)
            {
                returnType = typeof(System.Single);
            }
            else if (type == DataType.Text)
            {
                returnType = typeof(System.String);
            }
            else if (type == DataType.Date)
            {
                returnType = typeof(System.DateTime);
            }
            else if (type == DataType.Category)
            {
                returnType = typeof(System.String);
            }
            else
            {
                returnType = typeof(System.Object);
            }
            return returnType;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return GetProperties(null);
        }
        
        #endregion

        #region ICustomTypeDescriptor Members


        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }


        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public string GetClassName()
        {
            return GetType().Name;
        }


        #endregion

        private bool showLevelIndices = false;
        /// <summary>
        /// Sets the flag that GetColumn checks first for Category columns. When it is true,
        /// categories are shown as numeric indices regardless of the matrix's showLevel.
        /// </summary>
        public void ShowCategoryLevelIndics(bool status)
        {
            showLevelIndices = status;
        }
        #region IEditableObject Members

        /// <summary>
        /// Writes go straight to the matrix through SetColumnValue, and this class holds no
        /// buffered edit state for these methods to commit or roll back.
        /// </summary>
        public void EndEdit()
        {
        }

        public void CancelEdit()
        {
        }

        public void BeginEdit()
        {
        }

        #endregion

        #region IDataErrorInfo Members

        public string this[string columnName]
        {
            get
            {

                return null;
            }
        }


        public string Error
        {
            get
            {
                
                return null;
            }
        }
        #endregion
        
        #region Errors
        string _error;
        #endregion
         
    }
}
