/*
 * Records one grid edit, made of cell value changes plus optional row or column data type changes,
 * and replays it backward or forward on a GridEditor through IUndoRedo. The editor comes from
 * AssignControl and the type changes from AddTypeHandler, both before Undo or Redo runs. Each
 * direction first reapplies the data types, formats and combo lists, and adds or removes category
 * data as needed. It then writes the stored cell values. Type changes go first because, when a
 * column has just become categorical and the editor is in level mode, each cell text is passed
 * through GetIndexofCategory and stored as a number formatted with DoubleFormat instead of as raw
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    class GridCellRange : IUndoRedo
    {
        /// <summary>
        /// Cell changes to replay, each with row and column indices and old, new and display
        /// values; null is treated as an empty list by Undo and Redo.
        /// </summary>
        private List<GridCell> data;
        private GridEditor editor;
        /// <summary>
        /// Optional row or column type changes; when null or empty, only cell values are replayed.
        /// </summary>
        private List<DataTypeHandler> typeHandlerList;
        ActionType type;

        /// <summary>
        /// Keeps the caller's list reference, so later changes to that list affect what is
        /// replayed.
        /// </summary>
        public GridCellRange(List<GridCell> data)
        {
            this.data = data;
        }

        /// <summary>
        /// Replaces any list set earlier rather than appending to it.
        /// </summary>
        public void AddTypeHandler(List<DataTypeHandler> typeHandlerList)
        {
            this.typeHandlerList = typeHandlerList;
        }

        /// <summary>
        /// Walks the type handlers in list order, restoring old types, and then writes each cell's
        /// OldData back.
        /// </summary>
        public void Undo()
        {
            // Used as a flag: it stays NUMERIC unless some column is restored to CATEGORY, which
            // switches the cell loop below to index lookup.
            DataType isCategoryColumnOrRow = DataType.NUMERIC;
            if (typeHandlerList != null && typeHandlerList.Count > 0)
            {
                foreach (DataTypeHandler item in typeHandlerList)
                {
                    // Type 0 handlers act on editor.Rows and type 1 handlers on editor.Cols; any
                    // other value is ignored.
                    if (item.Type == 0)
                    {
                        // Records whether the row's DataType already matched before it is
                        // overwritten, so the rewrite pass below runs only on a real type change.
                        bool equal = false;
                        if (editor.Rows[item.Index].DataType == editor.MappedCustomTypeToSystemType(item.OldDataType))
                        {
                            equal = true;
                        }
                        editor.Rows[item.Index].DataType = editor.MappedCustomTypeToSystemType(item.OldDataType);
                        editor.Rows[item.Index].Editor = null;
                        editor.Rows[item.Index].Format = item.OldFormat;
                        if (item.OldDataType == DataType.CATEGORY)
                        {
                            editor.Rows[item.Index].ComboList = "|";
                        }
                        else
                        {
                            editor.Rows[item.Index].ComboList = "";
                        }
                        // Writes each cell in the row back to itself so every value passes through
                        // the grid's setter again under the restored DataType.
                        if (!equal)
                        {
                            for (int i = 0; i < editor.Cols.Count; i++)
                            {
                                editor[item.Index, i] = editor[item.Index, i];
                            }
                        }

                    }
                    else if (item.Type == 1)
                    {
                        editor.Cols[item.Index].DataType = editor.MappedCustomTypeToSystemType(item.OldDataType);
                        // Fixed header columns keep their colour; only data columns get the type's
                        // text colour.
                        if (item.Index >= editor.Cols.Fixed)
                        {
                            editor.Cols[item.Index].StyleNew.ForeColor = editor.GetTextColor(item.OldDataType);
                        }
                        editor.Cols[item.Index].Editor = null;
                        editor.Cols[item.Index].Format = item.OldFormat;
                        if (item.OldDataType == DataType.CATEGORY)
                        {
                            isCategoryColumnOrRow = DataType.CATEGORY;
                            editor.Cols[item.Index].ComboList = "|";
                            // The saved levels are put back first, then the riser is enabled.
                            // Existing indices are left unchanged so stored cell indices still
                            // match their labels.
                            editor.AddCategoryDataWithoutIndexChange(item.Index, item.CategoryData as List<Category>);
                            editor.EnableLevelEventRiser(editor.HasCategoryColumn);
                        }
                        else
                        {
                            editor.Cols[item.Index].ComboList = null;
                            // Undoing a switch to CATEGORY: the column's values are converted back
                            // before its category data is removed.
                            if (item.NewDataType == DataType.CATEGORY)
                            {
                                // This bulk conversion runs only when no individual cell values
                                // were recorded; otherwise the recorded OldData restores the
                                // cells.
                                if (data == null || data.Count == 0)
                                {
                                    if (editor.IsLevelMode)
                                    {
                                        for (int i = editor.Rows.Fixed; i < editor.Rows.Count; i++)
                                        {
                                            float index = editor[i, item.Index] == null ? float.NaN : (float)Convert.ToDouble(editor[i, item.Index]);
                                            editor[i, item.Index] = editor.getLebelofCategory(item.Index, index);
                                        }
                                    }
                                    else if ((int)item.OldDataType == 0)
                                    {
                                        if (data == null || data.Count == 0)
                                        {
                                            for (int i = editor.Rows.Fixed; i < editor.Rows.Count; i++)
                                            {
                                                editor[i, item.Index] = editor[i, item.Index] == null ? null :(object)(float)Convert.ToDouble(editor[i, item.Index]);
                                            }
                                        }
                                    }
                                }
                                // The riser is enabled from HasCategoryColumn as it stands before
                                // this column's category data is removed on the next line.
                                editor.EnableLevelEventRiser(editor.HasCategoryColumn);
                                editor.RemoveCategoryDataWithoutUpdateIndex(item.Index);
                            }
                        }
                    }
                }
            }
            // Cell values are written after all type changes, so they land in columns that already
            // carry their restored types.
            foreach (GridCell cell in data ?? new List<GridCell>())
            {
                if (isCategoryColumnOrRow == DataType.CATEGORY && editor.IsLevelMode)
                {
                    // A null OldData is looked up as the empty string, so every cell in this
                    // branch gets a formatted number.
                    string index = cell.OldData == null ? string.Empty : cell.OldData.ToString();
                    float num = editor.GetIndexofCategory(cell.ColumnIndex, index);
                    editor[cell.RowIndex, cell.ColumnIndex] = num.ToString(editor.DoubleFormat);

                }
                else
                {
                    editor[cell.RowIndex, cell.ColumnIndex] = cell.OldData;
                }
            }
        }

        /// <summary>
        /// Mirrors Undo using the new types, formats and values, though type 0 rows here get no
        /// rewrite pass.
        /// </summary>
        public void Redo()
        {
            bool isCategoryColumnOrRow = false;
            if (typeHandlerList != null && typeHandlerList.Count > 0)
            {
                foreach (DataTypeHandler item in typeHandlerList)
                {
                    if (item.Type == 0)
                    {
                        editor.Rows[item.Index].DataType = editor.MappedCustomTypeToSystemType(item.NewDataType);
                        editor.Rows[item.Index].Editor = null;
                        editor.Rows[item.Index].Format = item.NewFormat;
                        if (item.NewDataType == DataType.CATEGORY)
                        {
                            editor.Rows[item.Index].ComboList = "|";
                        }
                        else
                        {
                            editor.Rows[item.Index].ComboList = "";
                        }

                    }
                    else if (item.Type == 1)
                    {
                        editor.Cols[item.Index].DataType = editor.MappedCustomTypeToSystemType(item.NewDataType);
                        if (item.Index >= editor.Cols.Fixed)
                        {
                            editor.Cols[item.Index].StyleNew.ForeColor = editor.GetTextColor(item.NewDataType);
                        }
                        editor.Cols[item.Index].Editor = null;
                        editor.Cols[item.Index].Format = item.NewFormat;
                        if (item.NewDataType == DataType.CATEGORY)
                        {
                            // Category data is added and cells are converted only on a real switch
                            // into CATEGORY; a column that was already categorical just gets its
                            // combo list reset.
                            if (item.OldDataType != DataType.CATEGORY)
                            {
                                isCategoryColumnOrRow = true;
                                editor.AddCategoryDataWithoutIndexChange(item.Index, item.CategoryData as List<Category>);
                                editor.EnableLevelEventRiser(editor.HasCategoryColumn);
                                if (data == null || data.Count == 0)
                                {
                                    // In level mode each existing cell text is replaced by its
                                    // category index, stored as a string formatted with
                                    // DoubleFormat.
                                    if (editor.IsLevelMode)
                                    {
                                        for (int i = editor.Rows.Fixed; i < editor.Rows.Count; i++)
                                        {
                                            string index = editor[i, item.Index] == null ? string.Empty : editor[i, item.Index].ToString();
                                            float num = editor.GetIndexofCategory(item.Index, index);
                                            editor[i, item.Index] = num.ToString(editor.DoubleFormat);
                                        }
                                    }
                                    else
                                    {
                                        // Outside level mode, each cell is written back to itself
                                        // so it passes through the setter under the new column
                                        // type.
                                        for (int i = 0; i < editor.Rows.Count; i++)
                                        {
                                            editor[i, item.Index] = editor[i, item.Index];
                                        }
                                    }
                                }
                            }
                            editor.Cols[item.Index].ComboList = "|";
                        }
                        else
                        {
                            editor.Cols[item.Index].ComboList = "";
                            // Category data is dropped only when leaving CATEGORY, and the riser
                            // is then updated for every non-category type.
                            if (item.OldDataType == DataType.CATEGORY)
                            {
                                editor.RemoveCategoryDataWithoutUpdateIndex(item.Index);
                            }
                            editor.EnableLevelEventRiser(editor.HasCategoryColumn);
                        }
                    }
                }
            }
            foreach (GridCell cell in data ?? new List<GridCell>())
            {
                // Converts NewData to an index only when this redo actually made a column
                // categorical.
                if (isCategoryColumnOrRow && editor.IsLevelMode)
                {
                    string index = cell.NewData == null ? string.Empty : cell.NewData.ToString();
                    float num = editor.GetIndexofCategory(cell.ColumnIndex, index);
                    editor[cell.RowIndex, cell.ColumnIndex] = num.ToString(editor.DoubleFormat);

                }
                else if (cell.DisplayData != null)
                {
                    editor[cell.RowIndex, cell.ColumnIndex] = cell.DisplayData;
                }
                else
                {
                    editor[cell.RowIndex, cell.ColumnIndex] = cell.NewData;
                }
            }

        }

        /// <summary>
        /// Must be set before Undo or Redo. A control that is not a GridEditor leaves the field
        /// null through the as cast.
        /// </summary>
        public Control AssignControl
        {
            set
            {
                editor = value as GridEditor;
            }
        }

        /// <summary>
        /// Returns the stored action type for callers of IUndoRedo.
        /// </summary>
        public ActionType Type
        {
            get { return type; }
        }
    }
}
