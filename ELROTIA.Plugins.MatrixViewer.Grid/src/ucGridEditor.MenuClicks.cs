/*
 * Click handlers for the edit, data-type, header, range and view menus of a grid-based matrix
 * editor, plus its plugin metadata members. Paste and delete go to the grid or its cell editor
 * when those have focus; otherwise they go to whatever control is active, found by reflection.
 * Each successful edit updates Undo and Redo in both the editMenu dictionary and the optional
 * strpEdit toolbar, which must be kept in step. Selection dialogs work in matrix indices, and the
 * handlers shift them by the grid's fixed header rows and columns before selecting. Most
 * selection-changing handlers end by calling ChangeMenuItemBasedOnSelection so menu enablement
 * matches the new selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ELROTIA.Interfaces;
using FlexGrid.Properties;
using System.Reflection;
using TooltipControl;

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class ucGridEditor : UserControl, IMatrixViewer, IPlugin
    {
        #region Private Functionality

        #region Edit Techniques

        #region Edit menu events

        /// <summary>
        /// A TextBox or DoubleTextBox as ActiveControl means a cell is being edited, so the paste
        /// goes through gridEditor. Any other active control is pasted into through its own Paste
        /// method. After a paste, Undo is enabled and Redo is disabled in both menus: there is now
        /// something to undo and nothing left to redo.
        /// </summary>
        private void OnPasteClick(object sender, EventArgs e)
        {
            //Paste with options
            if ((ActiveControl is TextBox) || (ActiveControl is DoubleTextBox))
            {
                gridEditor.Paste();
                if (editMenu.ContainsKey("emnuUndo"))
                    editMenu["emnuUndo"].Enabled = true;
                // strpEdit can be null, so it is checked before its Items are looked up; editMenu
                // entries are guarded only by ContainsKey.
                if ((strpEdit != null) && (strpEdit.Items.ContainsKey("emnuUndo")))
                    strpEdit.Items["emnuUndo"].Enabled = true;
                if (editMenu.ContainsKey("emnuRedo"))
                    editMenu["emnuRedo"].Enabled = false;
                if ((strpEdit != null) && (strpEdit.Items.ContainsKey("emnuRedo")))
                    strpEdit.Items["emnuRedo"].Enabled = false;
            }
            else
            {
                try
                {
                    // GetMethod by name alone gives null when the control has no Paste, and then
                    // nothing happens. An AmbiguousMatchException from overloads, a
                    // TargetParameterCountException from a Paste that needs arguments, or an
                    // exception thrown inside Paste is swallowed by the empty catch. In every one
                    // of these cases the menus stay unchanged.
                    MethodInfo info = ActiveControl.GetType().GetMethod("Paste");
                    if (info != null)
                    {
                        info.Invoke(ActiveControl, null);
                        if (editMenu.ContainsKey("emnuUndo"))
                            editMenu["emnuUndo"].Enabled = true;
                        if ((strpEdit != null) && (strpEdit.Items.ContainsKey("emnuUndo")))
                            strpEdit.Items["emnuUndo"].Enabled = true;
                        if (editMenu.ContainsKey("emnuRedo"))
                            editMenu["emnuRedo"].Enabled = false;
                        if ((strpEdit != null) && (strpEdit.Items.ContainsKey("emnuRedo")))
                            strpEdit.Items["emnuRedo"].Enabled = false;
                    }
                }
                catch
                {
                }
            }
        }

        private void OnPasteSpecialClick(object sender, EventArgs e)
        {
            
        }

        private void OnPrintClick(object sender, EventArgs e)
        {
            Print();
        }

        /// <summary>
        /// The result depends on gridEditor.IsInEditMode. While a cell is being edited, only text
        /// in the editor is removed. Otherwise the grid's selected cells are deleted, or the
        /// focused control's own Delete is called.
        /// </summary>
        private void OnDeleteClick(object sender, EventArgs e)
        {
            if (gridEditor.IsInEditMode)
            {
                // TextBox.Cut removes the selected text and also puts it on the clipboard, so
                // deleting in edit mode replaces the clipboard contents.
                if (ActiveControl is TextBox)
                {
                    (ActiveControl as TextBox).Cut();
                    if (editMenu.ContainsKey("emnuUndo"))
                        editMenu["emnuUndo"].Enabled = true;
                    if ((strpEdit != null) && (strpEdit.Items.ContainsKey("emnuUndo")))
                        strpEdit.Items["emnuUndo"].Enabled = true;
                    if (editMenu.ContainsKey("emnuRedo"))
                        editMenu["emnuRedo"].Enabled = false;
                    if ((strpEdit != null) && (strpEdit.Items.ContainsKey("emnuRedo")))
                        strpEdit.Items["emnuRedo"].Enabled = false;
                }
                else
                {
                    try
                    {
                        // Works like the Paste lookup: a missing, overloaded or parameterised
                        // Delete, or a failure inside it, leaves the menus as they were.
                        MethodInfo info = ActiveControl.GetType().GetMethod("Delete");
                        if (info != null)
                        {
                            info.Invoke(ActiveControl, null);
                            if (editMenu.ContainsKey("emnuUndo"))
                                editMenu["emnuUndo"].Enabled = true;
                            if ((strpEdit != null) && (strpEdit.Items.ContainsKey("emnuUndo")))
                                strpEdit.Items["emnuUndo"].Enabled = true;
                            if (editMenu.ContainsKey("emnuRedo"))
                                editMenu["emnuRedo"].Enabled = false;
                            if ((strpEdit != null) && (strpEdit.Items.ContainsKey("emnuRedo")))
                                strpEdit.Items["emnuRedo"].Enabled = false;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                if (ActiveControl is GridEditor)
                {
                    #region Not Allow to select whole Matrix

                    // The whole matrix counts as selected when the first and last selected columns
                    // are the first data column (Cols.Fixed) and the last grid column, and the
                    // same holds for the rows. For example, with one fixed row and column in an 11
                    // by 6 grid, rows 1..10 with columns 1..5 are rejected. Both lists must be
                    // non-empty and in ascending order, or the checks fail or throw.
                    if (gridEditor.SelectedColumnList[0] == gridEditor.Cols.Fixed && gridEditor.SelectedColumnList[gridEditor.SelectedColumnList.Count - 1] == gridEditor.Cols.Count - 1
                        && gridEditor.SelectedRowList[0] == gridEditor.Rows.Fixed && gridEditor.SelectedRowList[gridEditor.SelectedRowList.Count - 1] == gridEditor.Rows.Count - 1)
                    {
                        gridEditor_ActualValue("Invalid selection", 0);
                        return;
                    }

                    #endregion
                    // Redraw is turned off for the delete so the grid is not repainted part-way
                    // through, and turned on again afterwards.
                    gridEditor.Redraw = false;
                    gridEditor.Delete(false, 0);
                    gridEditor.Redraw = true;
                    // The selection and menus are rebuilt after the delete, because the old
                    // indices may no longer exist.
                    gridEditor.SelectwithInteligence();
                    ChangeMenuItemBasedOnSelection();
                }
                else
                {
                    try
                    {
					    // Unlike the edit-mode branch, this fallback leaves Undo and Redo
					    // unchanged.
					    MethodInfo info = ActiveControl.GetType().GetMethod("Delete");
					    if (info != null)
						    info.Invoke(ActiveControl, null);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Delete is disabled here to match OnDeleteClick, which refuses a whole-matrix selection.
        /// gridEditor_MouseUp is then called with null arguments to run the same follow-up a mouse
        /// release would, so that handler must accept null sender and args.
        /// </summary>
        private void OnSelectAllClick(object sender, EventArgs e)
        {
            gridEditor.SelectAll();
            ChangeDeleteMenu(false);
            gridEditor.SelectedType = SelectionType.All;
            gridEditor_MouseUp(null, null);
        }

        private void OnSelectRowClick(object sender, EventArgs e)
        {
			UpdateMatrix();
			// The dialog is built from GetMatrix only after UpdateMatrix has run.
			using (frmRowColSelection frmRow = new frmRowColSelection(mainApplication,gridEditor.GetMatrix()))
			{
			    frmRow.Text = "Row Selection";
				frmRow.SelectionType = 0;// rows
				if (frmRow.ShowDialog() == DialogResult.OK)
				{
					// Each matrix row index r becomes grid row r + Rows.Fixed. With one fixed row,
					// matrix rows 0 and 2 become grid rows 1 and 3.
					List<int> matRows = frmRow.Range;
					List<int> rows = new List<int>();
					List<int> cols = new List<int>();
					
					foreach (int r in matRows)
						rows.Add(r + gridEditor.Rows.Fixed);
					
					// A row selection covers every data column, from the first non-fixed column to
					// the last one.
					for (int i = gridEditor.Cols.Fixed; i < gridEditor.Cols.Count; i++)
						cols.Add(i);
					
					//now select cells
					gridEditor.SelectedType = SelectionType.Row;
					gridEditor.SelectedRowList = rows;
					gridEditor.SelectedColumnList = cols;
					// The lists are replaced directly rather than through the grid's selection, so
					// Invalidate is needed to repaint the highlight.
					gridEditor.Invalidate();
					ChangeMenuItemBasedOnSelection();
				}
			}
        }

        private void OnSelectColumnClick(object sender, EventArgs e)
        {
        	UpdateMatrix();
            using (frmRowColSelection frmRow = new frmRowColSelection(mainApplication,gridEditor.GetMatrix()))
            {
                frmRow.Text = "Column Selection";
                frmRow.SelectionType = 1;// columns
                if (frmRow.ShowDialog() == DialogResult.OK)
                {
                    List<int> matCols = frmRow.Range;
                    List<int> rows = new List<int>();
                    List<int> cols = new List<int>();
                    
                    // Column version of the row mapping: matrix column c becomes grid column c +
                    // Cols.Fixed, and every data row is included.
                    foreach (int c in matCols)
						cols.Add(c + gridEditor.Cols.Fixed);
					
					for (int i = gridEditor.Rows.Fixed; i < gridEditor.Rows.Count; i++)
						rows.Add(i);
					
					//now select cells
					gridEditor.SelectedType = SelectionType.Column;
					gridEditor.SelectedRowList = rows;
					gridEditor.SelectedColumnList = cols;
					gridEditor.Invalidate();
					ChangeMenuItemBasedOnSelection();
				}
			}
        }

        private void OnSelectRangeClick(object sender, EventArgs e)
        {
			UpdateMatrix();
			using (frmRangeSelection frmRange = new frmRangeSelection(mainApplication,gridEditor.GetMatrix()))
			{
				if (frmRange.ShowDialog() == DialogResult.OK)
				{
					List<int> matRows = frmRange.RowRange;
					List<int> matCols = frmRange.ColRange;
					List<int> rows = new List<int>();
					List<int> cols = new List<int>();
					// Rows and columns are offset separately by their fixed counts. The result is
					// marked as a Cell selection, so it covers only the chosen rows and columns,
					// not whole lines.
					foreach (int r in matRows)
						rows.Add(r + gridEditor.Rows.Fixed);
					
					foreach (int c in matCols)
						cols.Add(c + gridEditor.Cols.Fixed);
					
					//now select cells
					gridEditor.SelectedRowList = rows;
					gridEditor.SelectedColumnList = cols;
					gridEditor.SelectedType = SelectionType.Cell;
					gridEditor.Invalidate();
					ChangeMenuItemBasedOnSelection();
				}
			}
        }

        private void OnSplitCategoryClick(object sender, EventArgs e)
        {
			// A split happens only when the grid has a category column, exactly one column is
			// selected, and getCategory returns non-null for it. In any other case the click does
			// nothing.
			if (gridEditor.HasCategoryColumn)
			{
				if (gridEditor.SelectedColumnList.Count == 1)
				{
					//check whether column contains category or not
					if (gridEditor.getCategory(gridEditor.SelectedColumnList[0]) != null)// category column
					gridEditor.SplitCategory(gridEditor.SelectedColumnList[0]);
				}
			}
        }

        private void OnFindReplaceClick(object sender, EventArgs e)
        {
			// Replace and Replace All are offered only while the grid allows editing; searching
			// stays available in read-only mode.
			if (!gridEditor.AllowEditing)
			{
				btnReplace.Enabled = false;
				btnReplaceAll.Enabled = false;
			}
			else
			{
				btnReplace.Enabled = true;
				btnReplaceAll.Enabled = true;
			}
			pnlLeft.Show();
			splitter1.Show();
			isNextClick = false;
			// A search limited to the selection resets the find index with no position. Otherwise
			// the search starts from the current cell.
			if (ucAdvanceMode1.IsRestrictedToSelection == true)
			{
				gridEditor.IsFindSelection = true;
				gridEditor.IntializeFindIndex();
			}
			else
			{
				gridEditor.IsFindSelection = false;
				gridEditor.IntializeFindIndex(gridEditor.Row, gridEditor.Col);
			}
			// The data-type combo is preset from the matrix type: Category selects index 2,
			// Numeric index 0, and anything else index 1.
			if (gridEditor.MatrixDataType == ELROTIA.Interfaces.DataType.Category)
				cmbDataTypeSearch.SelectedIndex = 2;
			else if (gridEditor.MatrixDataType == ELROTIA.Interfaces.DataType.Numeric)
				cmbDataTypeSearch.SelectedIndex = 0;
			else cmbDataTypeSearch.SelectedIndex = 1;
        }

        private void OnAscendingClick(object sender, EventArgs e)
        {
            // Sorting takes 0 from this ascending handler and 1 from the descending one.
            Sorting(0);
        }

        private void OnDescendingClick(object sender, EventArgs e)
        {
			Sorting(1);
        }

        #endregion
        #region ADD ROW/COLUMN
        private void OnAddCategoryClick(object sender, EventArgs e)
        {
            // The dialog result is ignored here, so menus are not refreshed after an add.
            // OnInsertCategoryClick does refresh them.
            frmCategoryVariable frm = new frmCategoryVariable(gridEditor, frmCategoryVariable.Mode.Add);
            frm.ShowDialog();
        }

        private void OnAddRowsColsClick(object sender, EventArgs e)
        {
			// Only Row and Column selections lead to an add. For either one, the dialog's count
			// starts at the number of selected lines, and any other selection type is ignored.
			if (gridEditor.SelectedType == SelectionType.Row)
			{
			    //add 'N' rows
				using (frmInsertOption frmR = new frmInsertOption("Add Rows", "rows", gridEditor.SelectedRowList.Count))
				{
				    if (frmR.ShowDialog() == DialogResult.OK)
				    {
				        gridEditor.AddRow(frmR.Count, true);
				    }
                }
			}
			else if (gridEditor.SelectedType == SelectionType.Column)
			{
				using (frmInsertOption frmC = new frmInsertOption("Add Columns", "columns", gridEditor.SelectedColumnList.Count))
				{
				    if (frmC.ShowDialog() == DialogResult.OK)
				    {
				        gridEditor.AddColumn(frmC.Count, true);
                        //Add Variable in Response Variable list
				        if (isResponse == "true")
				            AddResponseVariable(frmC.Count);
				    }
                }
			}
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// Fills the addCount newest columns through the grid indexer. count is the header count of
        /// dimension 0, and size is the column count after adding minus addCount. Each new column
        /// sits at grid column i + size + count, gets the label sno + 1 in rows 0 and 1, and gets 0
        /// in rows 3 through rowSize + 2. Example: count 1, four previous columns, addCount 2 gives
        /// columns 6 and 7 labelled "5" and "6". Row 2 is not written.
        /// </summary>
        private void AddResponseVariable(int addCount)
        {
            UpdateMatrix();
            IMatrix mat = GetMatrix();
            // Get who many respose variables
            int count = Convert.ToInt32(mat.GetHeaderCount(0));
            // GetSize(1) already includes the added columns, so subtracting addCount gives the
            // count before the add.
            int size = Convert.ToInt32(mat.GetSize(1)) - addCount;
            int rowSize = Convert.ToInt32(mat.GetSize(0));
            int sno = size;
            for (int i = 1; i <= addCount; i++)
            {
                gridEditor[0, i + size + count] = Convert.ToString(sno + 1);
                gridEditor[1, i + size + count] = Convert.ToString(sno + 1);
                for (int j = 0; j < rowSize; j++)
                {
                    gridEditor[j + 3, i + size + count] = 0;
                }
                sno++; 
            }
            
        }
        private void OnInsertClick(object sender, EventArgs e)
        {
            
        }

        private void OnInsertRowsColsClick(object sender, EventArgs e)
        {
			// New lines go in at the first selected index. Only the column path refreshes menus
			// and response variables afterwards.
			if (gridEditor.SelectedType == SelectionType.Row)
			{
			    using (frmInsertOption frmR = new frmInsertOption("Insert Rows", "rows", gridEditor.SelectedRowList.Count))
			    {
			        if (frmR.ShowDialog() == DialogResult.OK)
			        {
			            gridEditor.InsertRow(gridEditor.SelectedRowList[0], frmR.Count, true);
			        }
			    }
			}
			else if (gridEditor.SelectedType == SelectionType.Column)
			{
				using (frmInsertOption frmC = new frmInsertOption("Insert Columns", "columns", gridEditor.SelectedColumnList.Count))
				{
				    if (frmC.ShowDialog() == DialogResult.OK)
				    {
				        gridEditor.InsertColumn(gridEditor.SelectedColumnList[0],frmC.Count);
                        ChangeMenuItemBasedOnSelection();
                        //Insert Variable in Response Variable list
				        if (isResponse == "true")
				            AddResponseVariable(frmC.Count);
				    }
                }
			}
        }

        private void OnInsertCategoryClick(object sender, EventArgs e)
        {
            frmCategoryVariable frm = new frmCategoryVariable(gridEditor, frmCategoryVariable.Mode.Insert);
            // Menus are refreshed only when the dialog ends with OK.
            if (frm.ShowDialog() == DialogResult.OK)
                ChangeMenuItemBasedOnSelection();
        }

        #endregion
        #region Data Types

        private void OnStringClick(object sender, EventArgs e)
        {
            gridEditor.ChangeDataType(typeof(string), null);
            // sender must be a ToolStripMenuItem, or CheckedDataType receives null and throws on
            // item.Owner.
            CheckedDataType(sender as System.Windows.Forms.ToolStripMenuItem);
        }

        private void OnDoubleClick(object sender, EventArgs e)
        {
            // The Double menu entry stores float values, not double.
            gridEditor.ChangeDataType(typeof(float), null);
            CheckedDataType(sender as System.Windows.Forms.ToolStripMenuItem);
        }

        private void OnDateTimeClick(object sender, EventArgs e)
        {
			gridEditor.ChangeDataType(typeof(DateTime), null);
            CheckedDataType(sender as System.Windows.Forms.ToolStripMenuItem);
        }

        private void OnCategoryClick(object sender, EventArgs e)
        {
            // A category column is a string column with "|" as the second argument. Unlike the
            // entries above, this one does not go through CheckedDataType, and it indexes editMenu
            // without ContainsKey, so "emnuSplitCategory" must exist.
            gridEditor.ChangeDataType(typeof(string), "|");
            editMenu["emnuSplitCategory"].Enabled = true;
            ChangeMenuItemBasedOnSelection();
        }

        #endregion
        #region Make Header

        private void OnRightClick(object sender, EventArgs e)
        {
			// The second argument is 0 for the column-side handlers (Left, Right) and 1 for the
			// row-side ones (Up, Down). The third is 0 with the first selected index (Left, Up)
			// and 1 with the last (Right, Down).
			gridEditor.Redraw = false;
			gridEditor.AddHeader(false, 0, 1, gridEditor.SelectedColumnList[gridEditor.SelectedColumnList.Count - 1], null);
			gridEditor.Redraw = true;
        }

        private void OnLeftClick(object sender, EventArgs e)
        {
			gridEditor.Redraw = false;
			gridEditor.AddHeader(false, 0, 0, gridEditor.SelectedColumnList[0], null);
			gridEditor.Redraw = true;
        }

        private void OnUpClick(object sender, EventArgs e)
        {
			gridEditor.Redraw = false;
			gridEditor.AddHeader(false, 1, 0, gridEditor.SelectedRowList[0], null);
			gridEditor.Redraw = true;
        }

        private void OnDownClick(object sender, EventArgs e)
        {
			gridEditor.Redraw = false;
			gridEditor.AddHeader(false, 1, 1, gridEditor.SelectedRowList[gridEditor.SelectedRowList.Count - 1], null);
			gridEditor.Redraw = true;
        }

        private void OnMakeHeaderClick(object sender, EventArgs e)
        {
			gridEditor.Redraw = false;
			gridEditor.ConvertIntoHeader();
			gridEditor.Redraw = true;
        }
        #endregion
        #region Go To and AddRow Set
        private void OnGoToClick(object sender, EventArgs e)
        {
			// An empty grid, with only fixed rows or only fixed columns, has no cell to go to.
			if ((gridEditor.Rows.Count == gridEditor.Rows.Fixed) || (gridEditor.Cols.Count == gridEditor.Cols.Fixed))
				return;

			// The dialog uses 1-based data positions. For example, with two fixed rows, grid row 5
			// is shown as row 4, and a current cell inside the fixed area is shown as 1.
			int currentRow = gridEditor.Row < gridEditor.Rows.Fixed ? 1 : gridEditor.Row - gridEditor.Rows.Fixed + 1;
			int currentCol = gridEditor.Col < gridEditor.Cols.Fixed ? 1 : gridEditor.Col - gridEditor.Cols.Fixed + 1;
			using (frmGoTo frmGo = new frmGoTo(gridEditor.Rows.Count - gridEditor.Rows.Fixed, gridEditor.Cols.Count - gridEditor.Cols.Fixed, currentRow, currentCol))
			{
			    frmGo.app = mainApplication;
			    frmGo.SelectionType = gridEditor.SelectedType;
			    if (frmGo.ShowDialog() == DialogResult.OK)
			    {
			        if (gridEditor.SelectedType != SelectionType.Row && gridEditor.SelectedType != SelectionType.Column)
			            gridEditor.SelectedType = SelectionType.Cell;//default for go to
			        // This reverses the mapping: a 1-based data row R becomes grid row Rows.Fixed
			        // - 1 + R, so row 4 with two fixed rows selects grid row 5. Row and Column
			        // selection types are kept; anything else becomes Cell.
			        gridEditor.Select(gridEditor.Rows.Fixed - 1 + frmGo.Row, gridEditor.Cols.Fixed - 1 + frmGo.Column);// select mentioned rows/cells	
			    }
            }
        }

        private void OnAddRowSetsClick(object sender, EventArgs e)
        {
            frmAddRowSets frm = new frmAddRowSets(mainApplication);
            frm.ShowDialog();
        }
        #endregion
        #region Create Range
        private void OnCreateRangeClick(object sender, EventArgs e)
        {
			if (gridEditor.SelectedType == SelectionType.Row)// rows
			{
				// GetSelection returns rows at index 0 and columns at index 1. Each index is
				// raised by one before it is stored, so selected row 0 becomes 1 in the range.
				List<int> rows = gridEditor.GetSelection()[0];
				for (int i = 0; i < rows.Count; i++)
					rows[i] += 1;
				if (rows != null)
				{
					// Each range is added both to the matrix object and to the main application.
					MatrixRangeAbstract matrixRange = new MatrixRowRange();
					matrixRange.Name = "Rowset";
					matrixRange.SetList(rows);
					GetMatrix().AddRange(matrixRange);//add teh range to matrix object
					mainApplication.AddMatrixRange(matrixRange);
				}
			}
			else if (gridEditor.SelectedType == SelectionType.Column)// columns
			{
				List<int> cols = gridEditor.GetSelection()[1];
				for (int i = 0; i < cols.Count; i++)
					cols[i] += 1;
				if (cols != null)
				{
					MatrixRangeAbstract matrixRange = new MatrixColumnRange();
					matrixRange.Name = "Columnset";
					matrixRange.SetList(cols);
					GetMatrix().AddRange(matrixRange);//add teh range to matrix object
					mainApplication.AddMatrixRange(matrixRange);
				}
			}
			else		//multiple selection
			{
				// For a mixed selection, up to two ranges are made, one for rows and one for
				// columns, and each only if it has entries.
				List<int>[] temp = gridEditor.GetSelection();
				List<int> r = new List<int>();
				List<int> c = new List<int>();
				if (temp != null && temp.Length == 2)
				{
					for (int i = 0; i < temp[0].Count; i++)
						r.Add(temp[0][i] + 1);
					if (r.Count > 0)
					{
						MatrixRangeAbstract rowRange = new MatrixRowRange();
						rowRange.Color = Color.Empty;
						rowRange.Name = "Rowset";
						rowRange.SetList(r);
						GetMatrix().AddRange(rowRange);
						mainApplication.AddMatrixRange(rowRange);
					}
					for (int i = 0; i < temp[1].Count; i++)
						c.Add(temp[1][i] + 1);
					if (c.Count > 0)
					{
						MatrixRangeAbstract colRange = new MatrixColumnRange();
						colRange.Name = "Columnset";
						colRange.SetList(c);
						GetMatrix().AddRange(colRange);
						mainApplication.AddMatrixRange(colRange);
					}
				}
			}
        	// This runs after every branch, so the new range colouring is repainted and Show Color
        	// is enabled.
        	gridEditor.Invalidate(false);
            //Enable show color menu
			if ((strpEdit != null) && (strpEdit.Items.ContainsKey("emnuShowColor")))
				strpEdit.Items["emnuShowColor"].Enabled = true;
        }

        private void OnCreateRowRangeClick(object sender, EventArgs e)
        {
			// Row-only version of OnCreateRangeClick, used whatever the current selection type is.
			List<int> rows = gridEditor.GetSelection()[0];
			for (int i = 0; i < rows.Count; i++)
				rows[i] += 1;
			if (rows != null)
			{
				MatrixRangeAbstract matrixRange = new MatrixRowRange();
				matrixRange.Name = "Rowset";
				matrixRange.SetList(rows);
				GetMatrix().AddRange(matrixRange);//add teh range to matrix object
				mainApplication.AddMatrixRange(matrixRange);
			}
        	gridEditor.Invalidate(false);
            //Enable show color menu
			if ((strpEdit != null) && (strpEdit.Items.ContainsKey("emnuShowColor")))
				strpEdit.Items["emnuShowColor"].Enabled = true;
        }

        private void OnCreateColumnRangeClick(object sender, EventArgs e)
        {
			// Column-only version, shifted by one in the same way.
			List<int> cols = gridEditor.GetSelection()[1];
			for (int i = 0; i < cols.Count; i++)
				cols[i] += 1;
			if (cols != null)
			{
				MatrixRangeAbstract matrixRange = new MatrixColumnRange();
				matrixRange.Name = "Columnset";
				matrixRange.SetList(cols);
				GetMatrix().AddRange(matrixRange);//add teh range to matrix object
				mainApplication.AddMatrixRange(matrixRange);
			}
        	gridEditor.Invalidate(false);
            //Enable show color menu
			if ((strpEdit != null) && (strpEdit.Items.ContainsKey("emnuShowColor")))
				strpEdit.Items["emnuShowColor"].Enabled = true;
        }

        private void OnDefineRangeClick(object sender, EventArgs e)
        {
			UpdateMatrix();
			List<int>[] temp;
			// For a column or row selection, only that slot of the two-element array is filled and
			// the other stays null. Any other selection passes GetSelection unchanged.
			if (gridEditor.SelectedType == SelectionType.Column)
			{
				temp = new List<int>[2];
				temp[1] = gridEditor.GetSelection()[1];//selected columns
				mainApplication.ShowRangeEditor(GetMatrix(), temp, null, 4, true, true, true, "Define Range");
				return;
			}
			else if (gridEditor.SelectedType == SelectionType.Row)
			{
				temp = new List<int>[2];
				temp[0] = gridEditor.GetSelection()[0];//selected rows
				mainApplication.ShowRangeEditor(GetMatrix(), temp, null, 4, true, true, true, "Define Range");
				return;
			}
			mainApplication.ShowRangeEditor(GetMatrix(), gridEditor.GetSelection(), null, 4, true, true, true, "Define Range");
        }
        #endregion
        #region View
        private void OnEditModeMenuClick(object sender, EventArgs e)
        {
            // The item's Tag holds the current mode. true means editing, so this click switches to
            // read-only. Convert.ToBoolean on a null Tag gives false, so an unset Tag is treated
            // as read-only and the first click enters edit mode.
            ToolStripMenuItem viewMenu = (items.DropDownItems["emnuEditModeMenu"] as ToolStripMenuItem);
            if (Convert.ToBoolean(viewMenu.Tag))			//to read-only mode
			{
				// Changes are saved before the matrix is reloaded read-only, so edits are kept.
				if (gridEditor.IsMatrixChanged == true)
					gridEditor.SaveMatrix();
				gridEditor.SetMatrix(mat, true);
            }
            else                            //to edit mode
			{
				gridEditor.SetMatrix(mat, false);
            }
			ToolStripItem[] tsi = mainApplication.GetMenu().GetMenuItemFromName("mnuView");
            if (tsi != null && tsi.Length > 0)
            {
                ToolStripMenuItem showLevelMenu = (tsi[0] as ToolStripMenuItem).DropDownItems["emnuShowLevel"] as ToolStripMenuItem;
                if (showLevelMenu != null)
                {
                    showLevelMenu.Checked = false;
                    // Show Level is enabled only when switching to edit mode on a grid with a
                    // category column, and it is always unchecked.
                    if (gridEditor.HasCategoryColumn && !Convert.ToBoolean(viewMenu.Tag))
                        showLevelMenu.Enabled = true;
                    else
                        showLevelMenu.Enabled = false;
                }
            }
            	// Text and image are chosen from the old Tag before it is flipped; flipping first
            	// would swap the labels. After the switch, the item offers the other mode.
            	viewMenu.Text = Convert.ToBoolean(viewMenu.Tag) ? "Edit Mode" : "ReadOnly Mode"; //Change text
            	viewMenu.Image = Convert.ToBoolean(viewMenu.Tag) ? Resources.Edit_24x24 : Resources.ReadOnly24x24;	//Change Image
            	viewMenu.Tag = !Convert.ToBoolean(viewMenu.Tag);	//change tag
            //Toggle Bottom ToolBar button Image & Tag
            if (strpEdit.Items.ContainsKey("emnuEditMode"))
            {
                (strpEdit.Items["emnuEditMode"] as ToolStripButton).Tag = Convert.ToBoolean(viewMenu.Tag);
                (strpEdit.Items["emnuEditMode"] as ToolStripButton).Image = viewMenu.Image;
            }
			ChangeMenuItemBasedOnSelection();//for the insert column/row etc. options
			//select the cell and fire actual value selected
			gridEditor.IsHighLight = true;
            // After the switch, the first data cell is selected and its value is reported, so the
            // value display matches the new mode.
            gridEditor.Select(gridEditor.Rows.Fixed, gridEditor.Cols.Fixed);
			gridEditor_ActualValue(gridEditor[gridEditor.Rows.Fixed, gridEditor.Cols.Fixed], 2);
			gridEditor.Focus();
        }
        #endregion
        #endregion
        #region Help Methods

        /// <summary>
        /// Gives the owning menu radio-button behaviour: only the clicked item stays checked. Every
        /// item in the owner must be a ToolStripMenuItem, because a separator would cast to null
        /// and throw.
        /// </summary>
        private void CheckedDataType(ToolStripMenuItem item)
        {
            for(int i = 0; i < item.Owner.Items.Count; i++)
            {
                if(item.Owner.Items[i] == item)
                {
                    (item.Owner.Items[i] as ToolStripMenuItem).Checked = true;
                    continue;
                }
                (item.Owner.Items[i] as ToolStripMenuItem).Checked = false;                
            }
        }
        
        #endregion
        #endregion

        #region IPlugin Member
        #region Events
        /// <summary>
        /// Synchronized accessors lock the control instance, so subscribing and unsubscribing from
        /// several threads happen one at a time.
        /// </summary>
        public event PointsSelectedHandler PointsSelected
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { pointsSelected += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { pointsSelected -= value; }
        }
        #endregion
        #region Method
        public Image GetImage(System.Drawing.Imaging.ImageFormat frmt)
        {
            return null;
        }
        public string GetXML() { return String.Empty; }
        /// <summary>
        /// The caller's dictionary is stored by reference, and GetAllMetadata returns that same
        /// object, so changes made on either side are shared. Passing null makes later SetMetadata
        /// and GetMetadata calls throw.
        /// </summary>
        public void SetMetadata(Dictionary<string, string> metaData) { metadata = metaData; }
        public Dictionary<string, string> GetAllMetadata() { return metadata; }
        /// <summary>
        /// Null or empty keys are ignored. An existing key is removed and added again, so the new
        /// value replaces the old one instead of Add throwing on a duplicate.
        /// </summary>
        public void SetMetadata(string key, string value)
        {
            if (key != null && key != string.Empty)
            {
                if (metadata.ContainsKey(key))
                    metadata.Remove(key);
                metadata.Add(key, value);
            }
        }
        /// <summary>
        /// Returns null both for a missing or empty key and for a key stored with a null value;
        /// callers cannot tell these apart.
        /// </summary>
        public string GetMetadata(string key)
        {
            if (key != null && key != string.Empty && metadata.ContainsKey(key))
                return metadata[key];
            return null;
        }
        #endregion
        #endregion

        #region IMatrixViewer Member

        public bool IsWarningMatrix
        {
            get { return isWmatrix; }
        }

		#endregion
    }
}
