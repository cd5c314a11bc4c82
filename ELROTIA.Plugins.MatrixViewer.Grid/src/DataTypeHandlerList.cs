/*
 * Records a group of data type and format changes on rows or columns of a GridEditor and replays
 * them as one undo/redo step. Handlers are collected with Add, then AssignControl must supply the
 * GridEditor that Undo and Redo write through. Undo applies each handler's old type and format;
 * Redo applies the new ones.
 */
using System;
using System.Collections.Generic;

namespace ELROTIA.Plugins.MatrixViewer
{
    class DataTypeHandlerList : IUndoRedo
    {
        /// <summary>
        /// Set only by AssignControl, and Undo and Redo dereference it without a check.
        /// </summary>
        private GridEditor editor;
        private List<DataTypeHandler> lisType;
        public DataTypeHandlerList()
        {
            lisType = new List<DataTypeHandler>();
        }

        /// <summary>
        /// Returns the live list, so anything a caller adds here is also replayed by Undo and Redo.
        /// </summary>
        public List<DataTypeHandler> DataTypeHandleList
        {
            get
            {
                return lisType;
            }
        }

        internal void Add(DataTypeHandler Dtype)
        {
            lisType.Add(Dtype);
        }

        internal int Count
        {
            get
            {
                return lisType.Count;
            }
        }

        #region IUndoRedo Members

        /// <summary>
        /// Handlers are walked in the order they were added, not reversed. Type 0 targets a row,
        /// Type 1 a column, and any other Type value is skipped.
        /// </summary>
        public void Undo()
        {
            foreach (DataTypeHandler Dt in lisType)
            {
                if (Dt.Type == 0)
                {
                    // The stored custom type is converted through the editor's mapping before
                    // assignment, and Editor and Format are set in the same pass as the type.
                    editor.Rows[Dt.Index].DataType = editor.MappedCustomTypeToSystemType(Dt.OldDataType);
                    editor.Rows[Dt.Index].Editor = null;
                    editor.Rows[Dt.Index].Format = Dt.OldFormat;
                    // Enum gets a ComboList of a single bar and every other type an empty string,
                    // so leaving Enum clears the list.
                    if (Dt.OldDataType == Interfaces.DataType.Enum)
                    {
                        editor.Rows[Dt.Index].ComboList = "|";
                    }
                    else
                    {
                        editor.Rows[Dt.Index].ComboList = "";
                    }
                }
                else if (Dt.Type == 1)
                {
                    editor.Cols[Dt.Index].DataType = editor.MappedCustomTypeToSystemType(Dt.OldDataType);
                    editor.Cols[Dt.Index].Editor = null;
                    editor.Cols[Dt.Index].Format = Dt.OldFormat;
                    if (Dt.OldDataType == Interfaces.DataType.Enum)
                    {
                        editor.Cols[Dt.Index].ComboList = "|";
                    }
                    else
                    {
                        editor.Cols[Dt.Index].ComboList = "";
                    }
                }
            }
        }

        /// <summary>
        /// Works like Undo but uses NewDataType and NewFormat. Running Undo then Redo leaves each
        /// targeted row or column with its new settings.
        /// </summary>
        public void Redo()
        {
            foreach (DataTypeHandler Dt in lisType)
            {
                if (Dt.Type == 0)
                {
                    editor.Rows[Dt.Index].DataType = editor.MappedCustomTypeToSystemType(Dt.NewDataType);
                    editor.Rows[Dt.Index].Editor = null;
                    editor.Rows[Dt.Index].Format = Dt.NewFormat;
                    if (Dt.NewDataType == Interfaces.DataType.Enum)
                    {
                        editor.Rows[Dt.Index].ComboList = "|";
                    }
                    else
                    {
                        editor.Rows[Dt.Index].ComboList = "";
                    }
                }
                else if (Dt.Type == 1)
                {
                    editor.Cols[Dt.Index].DataType = editor.MappedCustomTypeToSystemType(Dt.NewDataType);
                    editor.Cols[Dt.Index].Editor = null;
                    editor.Cols[Dt.Index].Format = Dt.NewFormat;
                    if (Dt.NewDataType == Interfaces.DataType.Enum)
                    {
                        editor.Cols[Dt.Index].ComboList = "|";
                    }
                    else
                    {
                        editor.Cols[Dt.Index].ComboList = "";
                    }
                }
            }
        }

        /// <summary>
        /// The cast means passing a control that is not a GridEditor throws an
        /// InvalidCastException.
        /// </summary>
        public System.Windows.Forms.Control AssignControl
        {
            set
            {
                editor = (GridEditor)value;
            }
        }

        public ActionType Type
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion
    }
}
