using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using C1.Win.C1FlexGrid;
using System.Collections;
using C1.Win.C1FlexGrid.Util;

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class ucGridEditor : UserControl, IMatrixViewer, IPlugin
    {
        public delegate void UpdatedRangeHandler(string[] rowlist, string[] columnlist);
        public delegate void SelectionTypeChangeHandler(int type);


        public delegate void SelectedMatrixDimensionChangeHandler(int selectedRowCount, int selectedColumnCount);


        public delegate void RowOrColumnDeletedHandler(int type, int maxNumber);

        #region Editor

        /// <summary>
        /// Loads only the files that OnEnterFiles accepted for this drag, and only in preview mode.
        /// </summary>
        private void gridEditor_OnDropFiles()
        {
            if(gridEditor.Mode!= GridMode.PreviewMode)
            {
                return;
            }
            for (int i = 0; i < drgFile.Count; i++)
            {
                mainApplication.LoadFile(drgFile[i]);
            }
        }

        /// <summary>
        /// All or nothing. One file that IsValidFile rejects empties the list and marks the whole
        /// drag invalid, so a drop never loads part of a set.
        /// </summary>
        private void gridEditor_OnEnterFiles(List<string> files,ref bool isvalid)
        {
            drgFile.Clear();
            isvalid = true;
            for (int i = 0; i < files.Count; i++)
            {
                if (mainApplication.IsValidFile(files[i]))
                {
                    drgFile.Add(files[i]);
                }
                else
                {
                    isvalid = false;
                    drgFile.Clear();
                    return;
                }
            }
        }

        /// <summary>
        /// While a DateTime cell is being edited, Cut and Copy are disabled. ValidateEdit turns
        /// them back on. The items are looked up by name because the strip may lack them.
        /// </summary>
        private void gridEditor_StartEdit(object sender, RowColEventArgs e)
        {
            if (gridEditor.Mode != GridMode.PreviewMode)
            {
                return;
            }
            if (gridEditor.Cols[e.Col].DataType == typeof(DateTime))
            {
                this.isDateTimeEdit = true;
                if (this.strpEdit != null && this.strpEdit.Items.ContainsKey("emnuCut"))
                    this.strpEdit.Items["emnuCut"].Enabled = false;

                if (this.strpEdit != null && this.strpEdit.Items.ContainsKey("emnuCopy"))
                    this.strpEdit.Items["emnuCopy"].Enabled = false;
            }


        }

        private void gridEditor_ValidateEdit(object sender, ValidateEditEventArgs e)
        {
            if (gridEditor.Mode != GridMode.PreviewMode)
            {
                return;
            }
            // This runs after every edit in preview mode, DateTime or not.
            this.isDateTimeEdit = false;
            if (this.strpEdit != null && this.strpEdit.Items.ContainsKey("emnuCut"))
                this.strpEdit.Items["emnuCut"].Enabled = true;

            if (this.strpEdit != null && this.strpEdit.Items.ContainsKey("emnuCopy"))
                this.strpEdit.Items["emnuCopy"].Enabled = true;
        }

        #endregion

        #region Search

        private void OnResize(object sender, EventArgs e)
        {
            ((Panel)sender).Invalidate();
            this.pbxHide.Invalidate();
        }

        /// <summary>
        /// Index 0 is text, 1 is numeric and 2 is date. Numeric and date searches force whole-cell
        /// matching and allow a range. Text disables the range box without unchecking it.
        /// </summary>
        private void cmbDataTypeSearch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbDataTypeSearch.SelectedIndex == 0)
            {
                currentDataType = typeof(string);
                ucAdvanceMode1.IsTextMode = true;
                chkRange.Enabled = false;
            }
            else if (cmbDataTypeSearch.SelectedIndex == 1)
            {
                currentDataType = typeof(float);
                ucAdvanceMode1.IsTextMode = false;
                ucAdvanceMode1.IsEntireCell = true;
                chkRange.Enabled = true;
            }
            else if (cmbDataTypeSearch.SelectedIndex == 2)
            {
                currentDataType = typeof(DateTime);
                ucAdvanceMode1.IsTextMode = false;
                ucAdvanceMode1.IsEntireCell = true;
                chkRange.Enabled = true;
            }

            SetUIOnSelection(chkRange.Checked,cmbDataTypeSearch.SelectedIndex);

            // Clears previous results but keeps the header row.
            gridSearch.Rows.Count = 1;
            
        }

        private void chkRange_CheckedChanged(object sender, EventArgs e)
        {
            SetUIOnSelection(chkRange.Checked,cmbDataTypeSearch.SelectedIndex);
            
        }

        /// <summary>
        /// Exactly one finder is visible afterwards. The range finder shows only for numeric or
        /// date with a range; every other case, including an unexpected index, shows the simple
        /// finder. The type is read from cmbDataTypeSearch itself.
        /// </summary>
        private void SetUIOnSelection(bool isRange,int index)
        {
            if (cmbDataTypeSearch.SelectedIndex == 0)//Text
            {
                ucSimpleFinder1.Show();
                ucDateTimeRangeFinder1.Hide();
                ucNumericRangeFinder1.Hide();
            }
            else if (cmbDataTypeSearch.SelectedIndex == 1)//Numeric
            {
                if (isRange)
                {
                    ucNumericRangeFinder1.Show();
                    ucSimpleFinder1.Hide();
                    ucDateTimeRangeFinder1.Hide();
                }
                else
                {
                    ucSimpleFinder1.Show();
                    ucDateTimeRangeFinder1.Hide();
                    ucNumericRangeFinder1.Hide();
                }
            }
            else if (cmbDataTypeSearch.SelectedIndex == 2)
            {
                if (isRange)
                {
                    ucDateTimeRangeFinder1.Show();
                    ucSimpleFinder1.Hide();
                    ucNumericRangeFinder1.Hide();
                }
                else
                {
                    ucSimpleFinder1.Show();
                    ucDateTimeRangeFinder1.Hide();
                    ucNumericRangeFinder1.Hide();
                }
            }
            else
            {
                ucSimpleFinder1.Show();
                ucDateTimeRangeFinder1.Hide();
                ucNumericRangeFinder1.Hide();
            }
            ucSimpleFinder1.SelectionMode = cmbDataTypeSearch.SelectedIndex;
            
        }

        private void chkAdvanceOption_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAdvanceOption.Checked)
            {
                ucAdvanceMode1.Visible = true;
            }
            else
            {
                ucAdvanceMode1.Visible = false;
            }
        }

        /// <summary>
        /// Closing the panel also ends restrict-to-selection and restarts the search from the
        /// current cell.
        /// </summary>
        private void pbxHide_Click(object sender, EventArgs e)
        {
            pnlLeft.Hide();
            this.splitter1.Hide();
            this.ucAdvanceMode1.IsRestrictedToSelection = false;
            this.gridEditor.IsFindSelection = false;
            gridEditor.IntializeFindIndex(gridEditor.Row, gridEditor.Col);
        }

        private void pbxHelp_Click(object sender, EventArgs e)
        {
            mainApplication.ShowHelp("Application framework\\menu2-edit", "find.htm");
        }

        /// <summary>
        /// Row 0 of gridSearch is its header. Editor positions are stored 1-based within the data,
        /// without the fixed rows and columns: with 2 fixed rows, editor row 2 becomes 1.
        /// </summary>
        private void UpdateSearchGrid(List<CellInfo> lstInfo)
        {
            gridSearch.Rows.Count = lstInfo.Count + 1;
            for (int i = 0; i < lstInfo.Count; i++)
            {
                this.gridSearch[i + 1, 0] = lstInfo[i].Row - gridEditor.Rows.Fixed + 1;
                this.gridSearch[i + 1, 1] = lstInfo[i].Col - gridEditor.Cols.Fixed + 1;
                this.gridSearch[i + 1, 2] = lstInfo[i].Value;
                this.gridSearch[i + 1, 3] = lstInfo[i].NoofOccurance;
            }
        }

        #endregion 

        #region Search Grid
        
        private void gridSearch_AfterSelChange(object sender, RangeEventArgs e)
        {
            if (gridSearch.Row > 0)
            {
                gridEditor.IsHighLight = true;
                // Reverses UpdateSearchGrid. The result is clamped to the first data row or
                // column, so a zero or empty entry (Convert gives 0 for null) never points into a
                // header.
                int row = Convert.ToInt32(gridSearch[gridSearch.Row, 0]) + gridEditor.Rows.Fixed - 1;
                if (row < gridEditor.Rows.Fixed)
                {
                    row = gridEditor.Rows.Fixed;
                }
                int col = Convert.ToInt32(gridSearch[gridSearch.Row, 1]) + gridEditor.Cols.Fixed - 1;

                if (col < gridEditor.Cols.Fixed)
                {
                    col = gridEditor.Cols.Fixed;
                }

                if (this.ucAdvanceMode1.IsRestrictedToSelection)
                {
                    gridEditor.IntializeFindIndex();
                }
                gridEditor.GoTo(row, col);
                
            }
        }

        /// <summary>
        /// A sender that is not a CheckBox counts as unchecked.
        /// </summary>
        private void ucAdvanceMode1_RestrictedSelectionChanged(object sender, EventArgs e)
        {
            CheckBox chkSelection = sender as CheckBox;
            if (chkSelection != null && chkSelection.Checked)
            {
                this.gridEditor.IsFindSelection = true;
                gridEditor.IntializeFindIndex();
            }
            else
            {
                this.gridEditor.IsFindSelection = false;
                gridEditor.IntializeFindIndex(gridEditor.Row, gridEditor.Col);

            }
            gridEditor.Invalidate(false);
        }
        #endregion

        #region Interface properties and events

        public bool IsRedraw
        {
            get
            {
                return this.gridEditor.Redraw;
            }
            set
            {
                this.gridEditor.Redraw = value;
                
            }
        }

        /// <summary>
        /// The header index is the fixed column count minus one: 1 fixed column gives 0. The setter
        /// raises SelectedMatrixDimensionChanged(0, 0) even when the value does not change.
        /// </summary>
        public int RowHeader
        {
            get
            {
                return gridEditor.Cols.Fixed - 1;
            }
            set
            {
                gridEditor.IsHighLight = false;
                if(value!=gridEditor.Cols.Fixed-1)
                {
                    gridEditor.ChangeRowHeader(value);
                }
                if (SelectedMatrixDimensionChanged != null)
                {
                    SelectedMatrixDimensionChanged(0, 0);
                }
            }
        }

        public int ColumnHeader
        {
            get
            {
                return gridEditor.Rows.Fixed - 1;
            }
            set
            {
                gridEditor.IsHighLight = false;
                if (value != gridEditor.Rows.Fixed - 1)
                {
                    
                    gridEditor.ChangeColumnHeader(value);
                }

                if (SelectedMatrixDimensionChanged != null)
                {
                    SelectedMatrixDimensionChanged(0, 0);
                }
            }
        }

        /// <summary>
        /// While highlighting, returns the last cached count. Otherwise it recounts all data rows
        /// and caches the result.
        /// </summary>
        public int RowCount
        {
            get
            {
                if (!gridEditor.IsHighLight)
                {
                    selectedRowCount = gridEditor.Rows.Count - gridEditor.Rows.Fixed;
                    return selectedRowCount;
                }
                else
                {
                    return selectedRowCount;
                }
            }
        }

        public int ColumnCount
        {
            get
            {
                if (!gridEditor.IsHighLight)
                {
                    selectedColumnCount = gridEditor.Cols.Count - gridEditor.Cols.Fixed;
                    return selectedColumnCount;
                }
                else
                {
                    return selectedColumnCount;
                }
            }
        }

        /// <summary>
        /// Always the full data size, whatever is highlighted.
        /// </summary>
        public int TotalRowCount
        {
            get
            {
                return gridEditor.Rows.Count - gridEditor.Rows.Fixed;
            }
        }

        public int TotalColumnCount
        {
            get
            {
                return gridEditor.Cols.Count - gridEditor.Cols.Fixed;
            }
        }

        public int SelectionMode
        {
            get
            {
                return gridEditor.EditorSelectionMode;
            }
            set
            {
                gridEditor.EditorSelectionMode = value;
            }
        }

        public int Mode
        {
            get
            {
                return (int)gridEditor.Mode;
            }
            set
            {
                gridEditor.Mode = (GridMode)value;
            }
        }

        #endregion

        /// <summary>
        /// The splitter stays between MinSizeOfsplitter and two thirds of the width, using integer
        /// division: a width of 1000 allows at most 666.
        /// </summary>
        private void splitter1_SplitterMoving(object sender, SplitterEventArgs e)
        {
            if (e.SplitX < MinSizeOfsplitter)
                e.SplitX = MinSizeOfsplitter;

            if (e.SplitX > this.Width * 2 / 3)
                e.SplitX = this.Width * 2 / 3;

        }

        private void pbxHide_MouseHover(object sender, EventArgs e)
        {
     
        }

        private void pbxHide_MouseLeave(object sender, EventArgs e)
        {
            pbxHide.Image = global::FlexGrid.Properties.Resources.close_N;
        }

        private void pbxHide_MouseEnter(object sender, EventArgs e)
        {
            pbxHide.Image = global::FlexGrid.Properties.Resources.close_H;
        }

        #region IMatrixViewer Members


        public void SetSelectionType(ELROTIA.Interfaces.SelectionType selType)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IMatrixViewer Members
        /// <summary>
        /// data must have at least one row, since data[0] is read. When the cell count exceeds the
        /// preview area, the grid shows one message cell and keeps the array for GetData. Only that
        /// path returns the grid's result.
        /// </summary>
        public int SetData(object[][] data)
        {
            this.data = data;
            if (data.Length * data[0].Length > showPreview.Width * showPreview.Height)
            {
                object[][] data2 = new object[1][];
                data2[0] = new object[1];
                data2[0][0] = "Preview disable for this data.";
                isWmatrix = true;
                return gridEditor.SetData(data2);
            }
            isWmatrix = false;
            gridEditor.SetData(data);
            // A header index of 1 is set only along an axis with more than one entry; a single row
            // or column gets 0.
            if (data.Length > 1)
            {
                this.ColumnHeader = 1;
            }
            else
            {
                this.ColumnHeader = 0;
            }
            if (data[0].Length > 1)
            {
                this.RowHeader = 1;
            }
            else
            {
                this.RowHeader = 0;
            }
            
            return 0;
        }

        public object[][] GetData()
        {
            if (isWmatrix)
            {
                // Returns the stored array, not the grid's single message cell.
                return data;
            }
            return gridEditor.GetData();
        }

        #endregion
    }
    #region Class
    /// <summary>
    /// Reverses the natural order, so sorting with it is descending: {1,3,2} becomes {3,2,1}.
    /// </summary>
    class IntegerComparer : IComparer<int>
    {
        #region IComparer<int> Members

        public int Compare(int x, int y)
        {
            return (y.CompareTo(x));
        }

        #endregion
    }

    #endregion

    #region Undo Redo Action Class
    /// <summary>
    /// Undo record for grid columns that were added or deleted. Undo runs the opposite action and
    /// Redo repeats it. AssignControl must set the editor first.
    /// </summary>
    class GridColumnRange:IUndoRedo
    {
        List<GridColumn> lstcols;
        GridEditor editor;
        ActionType action;
        SelectionType seltype = SelectionType.None;
        public GridColumnRange(ActionType action,SelectionType seltype)
        {   
            lstcols = new List<GridColumn>();
            this.action = action;
            this.seltype = seltype;
        }



        public int Count
        {
            get
            {
                return lstcols.Count;
            }
        }


        public void Add(GridColumn col)
        {
            lstcols.Add(col);
        }

        private void AddAction()
        {
            // Order matters because each Insert shifts the columns after it. Adding and deleting
            // sort with different comparer modes.
            GridColumnComparer cmp = new GridColumnComparer(0);
            lstcols.Sort(cmp);
            List<int> lstRows = new List<int>();
            for (int i = 0; i < lstcols.Count; i++)
            {
                editor.Cols.Insert(lstcols[i].Index);
                // Positions are recorded relative to the data, with the fixed columns subtracted.
                lstRows.Add((lstcols[i].Index - editor.Cols.Fixed));
                GridColumn col = lstcols[i];
                DataTypeHandler typeHandler = col.TypeHandler;
                
                editor.AddCategoryData(lstcols[i].Index,typeHandler.CategoryData as List<Category>);
                editor.Cols[lstcols[i].Index].DataType = editor.MappedCustomTypeToSystemType(typeHandler.NewDataType);
                editor.Cols[lstcols[i].Index].Format = typeHandler.NewFormat;
                if (typeHandler.NewDataType == DataType.List)
                {
                    editor.Cols[lstcols[i].Index].ComboList = "|";
                    for (int row = 0; row < lstcols[i].Data.Length; row++)
                    {
                        // Outside level mode, data rows hold numeric codes that are turned back
                        // into category labels. Fixed rows are copied as they are.
                        if (editor.IsLevelMode)
                        {
                            editor[row, lstcols[i].Index] = lstcols[i].Data[row];
                        }
                        else
                        {
                            if (row >= editor.Rows.Fixed)
                            {
                                editor[row, lstcols[i].Index] =
                                    editor.getLebelofCategory(lstcols[i].Index
                                    , (float)Convert.ToDouble(lstcols[i].Data[row]));
                            }
                            else
                            {
                                editor[row, lstcols[i].Index] = lstcols[i].Data[row];
                            }
                        }
                    }
                }
                else
                {
                    editor.Cols[lstcols[i].Index].ComboList = "";
                    for (int row = 0; row < lstcols[i].Data.Length; row++)
                    {
                        editor[row, lstcols[i].Index] = lstcols[i].Data[row];
                    }
                }
            }
            string range = RangeParserControl.GetRangeString(lstRows);
            editor.AddAudit(string.Format("Inserted rows {0} on {1}", range, editor.getMatrixName()));
            if (this.seltype == SelectionType.RowHeader)
            {
                editor.Cols.Fixed = editor.Cols.Fixed + lstcols.Count;
            }
        }

        private void DeleteAction()
        {
            GridColumnComparer cmp = new GridColumnComparer(1);
            lstcols.Sort(cmp);
            List<int> lstCols = new List<int>();
            foreach (GridColumn col in lstcols)
            {
                // Indices beyond the current column count are skipped and left out of the audit.
                if (editor.Cols.Count > col.Index)
                {
                    lstCols.Add(col.Index - editor.Cols.Fixed);
                    editor.Cols.Remove(col.Index);
                    editor.RemoveCategoryData(col.Index);
                }
            }
            string range = RangeParserControl.GetRangeString(lstCols);
            editor.AddAudit(string.Format("Deleted rows {0} on {1}", range, editor.getMatrixName()));
            if (this.seltype == SelectionType.RowHeader)
            {
                // For a row-header selection the fixed count moves by every recorded column,
                // matching the increase in AddAction.
                editor.Cols.Fixed = editor.Cols.Fixed - lstcols.Count;
            }
        }

        public void Undo()
        {
            if (action == ActionType.Delete)
            {
                AddAction();
            }
            else if (action == ActionType.Add)
            {
                DeleteAction();
            }
        }

        public void Redo()
        {
            if (action == ActionType.Delete)
            {
                DeleteAction();
            }
            else if (action == ActionType.Add)
            {
                AddAction();
            }
        }


        


        public Control AssignControl
        {
            set
            {
                // Anything other than a GridEditor leaves editor null.
                editor = value as GridEditor;
            }
        }


        public ActionType Type
        {
            get
            {
                return action;
            }
        }
    }
    #endregion
}
