/*
 * Records the rows touched by one add or remove action so the action can be undone and redone on a
 * GridEditor. Rows are collected with Add and the editor is set through AssignControl. Undo and
 * Redo then insert or delete the stored rows, depending on the recorded ActionType. For a
 * column-header selection, Fixed also moves by the stored count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ELROTIA.Plugins.MatrixViewer
{
    internal class GridRowRange : IUndoRedo
    {
        private ActionType type;
        private List<GridRow> lstRow;
        private GridEditor editor;
        private SelectionType selType = SelectionType.None;
        #region Constructor
        public GridRowRange(ActionType type, SelectionType selType)
        {
            lstRow = new List<GridRow>();
            this.type = type;
            this.selType = selType;
        }
        #endregion
        public int Count
        {
            get { return lstRow.Count; }
        }
        public void Add(GridRow row)
        {
            lstRow.Add(row);
        }
        #region IUndoRedo Members
        public void Undo()
        {
            if (type == ActionType.Remove)
            {
                AddRow();
            }
            else if (type == ActionType.Add)
            {
                DeleteRow();
            }
        }

        private void DeleteRow()
        {
            // Sorts the stored list in place. Each removal shifts the indices of later rows, so
            // this order decides which rows the stored indices reach.
            GridRowComparer comparer = new GridRowComparer(1);
            lstRow.Sort(comparer);
            foreach (GridRow row in lstRow)
            {

                // An index past the current count is skipped, e.g. index 7 in a 5-row grid.
                if (editor.Rows.Count > row.Index)
                {
                    editor.Rows.Remove(row.Index);
                }
            }
            if (selType == SelectionType.ColumnHeader)
            {
                // Lowers Fixed by the full stored count, even if some rows were skipped above.
                editor.Rows.Fixed = editor.Rows.Fixed - lstRow.Count;
            }
        }

        private void AddRow()
        {
            GridRowComparer comparer = new GridRowComparer(0);
            lstRow.Sort(comparer);
            List<int> insertionOrder = new List<int>();

            foreach (GridRow row in lstRow)
            {
                // Each row goes back at its stored index, gets its type, combo list and format
                // from the handler's new values, and then gets its cells copied by column
                // position.
                editor.Rows.Insert(row.Index);
                insertionOrder.Add(row.Index - editor.Rows.Fixed);
                DataTypeHandler handler = row.TypeHandler;
                editor.Rows[row.Index].DataType = editor.MappedCustomTypeToSystemType(handler.NewDataType);
                if (handler.NewDataType == ELROTIA.Interfaces.DataType.Category)
                {
                    editor.Rows[row.Index].ComboList = "|";
                }
                else
                {
                    editor.Rows[row.Index].ComboList = "";
                }
                editor.Rows[row.Index].Format = handler.NewFormat;
                //Copy Data to editr
                for (int i = 0; i < row.Data.Length; i++)
                {
                    editor[row.Index, i] = row.Data[i];
                }
            }
            if (selType == SelectionType.ColumnHeader)
            {
                editor.Rows.Fixed = editor.Rows.Fixed + lstRow.Count;
            }
        }

        public void Redo()
        {
            if (type == ActionType.Remove)
            {
                DeleteRow();
            }
            else if (type == ActionType.Add)
            {
                AddRow();
            }
        }

        #region IUndoRedo Members


        /// <summary>
        /// Must be set before Undo or Redo. A control that is not a GridEditor leaves the editor
        /// null.
        /// </summary>
        public Control AssignControl
        {
            set { editor = value as GridEditor; }
        }

        #endregion

        public ActionType Type
        {
            get { return type; }
        }

        #endregion

    }


}
