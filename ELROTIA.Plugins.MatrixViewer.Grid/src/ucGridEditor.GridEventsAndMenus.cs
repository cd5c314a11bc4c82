/*
 * Handles the grid editor's events, find and replace, and the menus that follow the selection, as
 * part of the matrix viewer control. The search controls feed FindNext, which asks gridEditor for
 * one match at a time. FindAll repeats that call to build a list, and the replace-all button
 * passes that list to gridEditor.ReplaceAll. Undo, redo, selection and mouse events switch items
 * in the shared editMenu, the items drop-down and the strpEdit toolbar on or off, and fill the
 * names list according to the kind of selection. Entering the grid installs the menu items,
 * toolbars and level view entry, and leaving it removes them and saves any pending changes through
 * UpdateMatrix. Context menu items get their click handlers by reflection from their item names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using ELROTIA.Interfaces;

using C1.Win.C1FlexGrid;
namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// This is the main user control for Grid Editor. It uses GridEditor for editing a
    /// matrix. It supports undo, sorting, searching and formatting of a matrix.
    /// It can set the value of cells of a matrix by copying other matrix or values. Cells and text can be formatted.
    /// </summary>
    public partial class ucGridEditor : UserControl, IMatrixViewer, IPlugin
    {
        #region Private Methods
        /// <summary>
        /// Replace all matching as same as curren find options.
        /// it replaces all occurrences of a value in a matrix with a new value
        ///based on user selected condition.
        /// </summary> 
        void btnReplaceAll_Click(object sender, EventArgs e)
        {
            // A read-only grid stops here, before any search is run and before the audit entry is
            // written.
            if (!gridEditor.AllowEditing)
            {
                return;
            }
            // Brings the find controls up to date before their values are read below.
            UpdateFindControls();
            string replace = string.Empty;
            string find = string.Empty;
            // Index 1 of the data type box is numeric search and index 2 is date search. In range
            // mode the third entry of the range finder's Values is the replacement, and find stays
            // empty because a range has no single search text.
            if (cmbDataTypeSearch.SelectedIndex == 1 && chkRange.Checked)
            {
                replace = ucNumericRangeFinder1.Values[2];
            }
            else if (cmbDataTypeSearch.SelectedIndex == 2 && chkRange.Checked)
            {
                replace = ucDateTimeRangeFinder1.Values[2];
            }
            else
            {
                replace = ucSimpleFinder1.ReplaceText;
                find = ucSimpleFinder1.FindText;
            }
            // The cells to replace come from the same criteria as Find All, so the replace covers
            // exactly what a Find All would list.
            List<CellInfo> list = FindAll();
            if (list.Count > 0)
            {
                // In range mode find is still empty here, so the first matched cell's value is
                // used for the replace call and for the audit text.
                if (find == string.Empty)
                {
                    find = list[0].Value.ToString();
                }
                // The search grid is refreshed only when the editor reports that the replacement
                // succeeded.
                if ( gridEditor.ReplaceAll(list, find, replace, ucAdvanceMode1.IsEntireCell, ucAdvanceMode1.IsMatchCase))
                {
                    UpdateSearchGrid(list);
                }
            }
            // The audit entry is written even when nothing matched. In that case it records
            // whatever find and replace held, which may be empty strings.
            mainApplication.Audit( string.Format("Replace all matching cell value: {0} with: {1}", find, replace)) ;
        }
        /// <summary>
        /// update uinto level of undo and redo.
        /// </summary>
        /// <param name="count"></param>
        void gridEditor_OnRedo(int count)
        {
            // count is the number of redo steps left. The item on the edit menu, if it is
            // registered, and the one on the toolbar are both kept in step, so redo is available
            // only while count is above zero.
            if (count > 0)
            {
                if (editMenu.ContainsKey("emnuRedo"))
                {
                    editMenu["emnuRedo"].Enabled = true;
                }
                strpEdit.Items["emnuRedo"].Enabled = true;
            }
            else
            {
                if (editMenu.ContainsKey("emnuRedo"))
                {
                    editMenu["emnuRedo"].Enabled = false;
                }
                strpEdit.Items["emnuRedo"].Enabled = false;
            }
        }
        /// <summary>
        /// update uinto level of undo and redo.
        /// </summary>
        /// <param name="count"></param>
        void gridEditor_OnUndo(int count)
        {
            // Same scheme as the redo handler: the undo item on the menu and on the toolbar is on
            // only while at least one undo step remains.
            if (count > 0)
            {
                if (editMenu.ContainsKey("emnuUndo"))
                {
                    editMenu["emnuUndo"].Enabled = true;
                }
                strpEdit.Items["emnuUndo"].Enabled = true;
            }
            else
            {
                if (editMenu.ContainsKey("emnuUndo"))
                {
                    editMenu["emnuUndo"].Enabled = false;
                }
                strpEdit.Items["emnuUndo"].Enabled = false;
            }
        }
        /// <summary>
        /// update risize information panel.
        /// It finds maximum column number, row number and sets.
        /// </summary>
        /// <param name="rowCount"></param>
        /// <param name="columnCount"></param>
        void gridEditor_UpdateStatus(int rowCount, int columnCount)
        {
            // Writes the matrix size to status bar slot 1 as rows, then columns. For example, 12
            // rows and 5 columns show as "12 X 5".
            mainApplication.SetStatusBarText(string.Format("{0} X {1}", rowCount, columnCount), 1);
        }
        /// <summary>
        /// find next item based on the selected option.
        /// </summary>
        /// <returns>current found item information</returns>
        CellInfo FindNext()
        {
            // A range search runs only when the range box is both enabled and checked. Values[0]
            // and Values[1] of the matching range finder are its lower and upper bounds. With
            // range mode on and any other data type index, no search is made, and the previous
            // currentinfo is returned as it is.
            if (chkRange.Enabled && chkRange.Checked)
            {
                if (cmbDataTypeSearch.SelectedIndex == 1)
                {
                    currentinfo = gridEditor.FindNextWithRange(ucNumericRangeFinder1.Values[0], ucNumericRangeFinder1.Values[1], ucAdvanceMode1.SearchDirection, currentDataType, ucAdvanceMode1.IsRestrictedToSelection);
                }
                else if (cmbDataTypeSearch.SelectedIndex == 2)
                {
                    currentinfo = gridEditor.FindNextWithRange(ucDateTimeRangeFinder1.Values[0], ucDateTimeRangeFinder1.Values[1], ucAdvanceMode1.SearchDirection, currentDataType, ucAdvanceMode1.IsRestrictedToSelection);
                }
            }
            else
            {
                // A plain text search uses the find text with the direction, case, criteria and
                // selection options from the advanced mode panel.
                currentinfo = gridEditor.FindNext(ucSimpleFinder1.FindText, ucAdvanceMode1.SearchDirection, ucAdvanceMode1.IsMatchCase, ucAdvanceMode1.SearchCriteria, currentDataType, ucAdvanceMode1.IsRestrictedToSelection);
            }
            // The result is kept in the currentinfo field and the grid's selection type is reset
            // to single cell after each search.
            gridEditor.SelectedType = SelectionType.Cell;
            return currentinfo;
        }
        /// <summary>
        /// find all item based on the criteria.
        /// </summary>
        /// <returns>a collection of found items.</returns>
        List<CellInfo> FindAll()
        {
            // Resets the search start point before looping. When the search is limited to the
            // selection, the editor's default start is used. Otherwise the search starts at the
            // first data cell, the one just past the fixed header rows and columns.
            if (ucAdvanceMode1.IsRestrictedToSelection)
            {
                gridEditor.IntializeFindIndex();
            }
            else
            {
                gridEditor.IntializeFindIndex(gridEditor.Rows.Fixed, gridEditor.Cols.Fixed);
            }
            findAlllist = new List<CellInfo>();
            CellInfo findItem;
            // FindNext is called at least once and repeated until a result reports isLastCell.
            // Each result, including the one that ends the loop, is appended first.
            do
            {
                findItem = FindNext();
                findAlllist.Add(findItem);
            } while (!findItem.isLastCell);
            // If the result that ended the loop is CellInfo.Empty, it is dropped. For example, two
            // matches followed by an empty last result give a list of two. The list is also stored
            // in findAlllist.
            if (findItem.Equals(CellInfo.Empty))
            {
                findAlllist.RemoveAt(findAlllist.Count - 1);
            }
            gridEditor.SelectedType = SelectionType.Cell;
            return findAlllist;
        }
        /// <summary>
        /// update matrix based on current changes.
        /// </summary> 
        public void UpdateMatrix()
        {
            // Edit mode is switched off before anything is saved, so the save below runs with the
            // editor out of edit mode.
            if (gridEditor.IsInEditMode)
            {
                gridEditor.IsInEditMode = !gridEditor.IsInEditMode;
            }
            // Saving goes ahead when editing is allowed, or when the matrix carries the metadata
            // isdesign set to "true". It also needs pending changes and a two-dimensional matrix.
            if (gridEditor.AllowEditing || (mat != null && mat.GetMetadata("isdesign") == "true"))
            {
                if (gridEditor.IsMatrixChanged && gridEditor.MatrixDimension == 2)
                {
                    bool retval = gridEditor.SaveMatrix();
                    if (retval)
                    {
                        // The changed flag is cleared only after a successful save, so a failed
                        // save leaves the changes marked as pending.
                        gridEditor.IsMatrixChanged = false;
                        string origin = mat.GetMetadata("origin");
                        if (origin != null && origin.CompareTo(string.Empty) != 0)
                        {
                            // Rewrites only the Size line of the origin metadata, from "Size" up
                            // to the next line break or the end of the text. For example, "Name:
                            // A" + newline + "Size : 3X4" + newline + "Type: B" becomes "...Size :
                            // 5X6..." when the matrix is now 5 by 6. The rest of the text is kept.
                            int start = origin.IndexOf("Size");
                            if (start != -1)
                            {
                                int end = origin.IndexOf(Environment.NewLine, start);
                                if (end == -1)
                                {
                                    end = origin.Length;
                                }
                                origin = origin.Remove(start, end - start);
                                origin = origin.Insert(start, string.Format("Size : {0}X{1}", mat.GetSize(0), mat.GetSize(1)));
                                gridEditor.GetMatrix().SetMetadata("origin", origin);
                            }
                        }
                        //redraw the tree.
                        mainApplication.RefreshNode(mainApplication.GetProjectNavigator().GetSelectedNode());
                        // After the refresh the selected node is fetched again. When there is one,
                        // it is marked as modified, its parent is flagged too, and the tree is
                        // redrawn.
                        TreeNode selectedNode = mainApplication.GetProjectNavigator().GetSelectedNode();
                        if (selectedNode != null)
                        {
                            TabNodeAssociation tn = selectedNode.Tag as TabNodeAssociation;
                            tn.IsModified = true;
                            mainApplication.GetProjectNavigator().ChangeParentNodeAsModified(selectedNode);
                            mainApplication.GetProjectNavigator().RefreshTree();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// update menu based on current selection value.
        /// </summary>
        /// <param name="type"></param>
        void gridEditor_AfterSelectionTypeChaged(SelectionType type)
        {

            // names is rebuilt on every change of selection type and holds menu item names in
            // display order, with "---" standing for a separator.
            names = new List<string>();

            // This branch covers a read-only grid or a non-zero Mode. Unless the matrix itself is
            // read-only, range creation and the edit mode menu are still offered.
            if (!gridEditor.AllowEditing || Mode != 0)
            {
                if (!isReadOnlyMatrix)
                {
                    names.Add("emnuCreateRange");
                    names.Add("---");
                    names.Add("emnuEditModeMenu");
                }

                // For a plain cell, row or column selection outside the range editor, the View
                // menu's level item follows whether the grid has a category column. Only the
                // copy-style items are then added, and the method returns before the trailing edit
                // mode entry is appended.
                if (!gridEditor.IsRangeEditor && (type == SelectionType.Cell || type == SelectionType.Row || type == SelectionType.Column))
                {
                    ToolStripItem[] view = mainApplication.GetMenu().GetMenuItemFromName("mnuView");
                    if (view != null && view.Length > 0)
                    {
                        if (!gridEditor.HasCategoryColumn)
                        {
                            ((ToolStripMenuItem)view[0]).Checked = false;
                            if (((ToolStripMenuItem)view[0]).DropDownItems["emnuShowLevel"] != null)
                            {
                                ((ToolStripMenuItem)view[0]).DropDownItems["emnuShowLevel"].Enabled = false;
                            }
                        }
                        else
                        {
                            if (((ToolStripMenuItem)view[0]).DropDownItems["emnuShowLevel"] != null)
                            {
                                ((ToolStripMenuItem)view[0]).DropDownItems["emnuShowLevel"].Enabled = true;
                                strpEdit.Items["emnuCut"].Enabled = true;
                            }
                        }
                    }
                    if (!isReadOnlyMatrix)
                    {
                        names.Add("---");
                    }

                    names.Add("emnuCopy");
                    names.Add("emnuCopySpecial");
                    names.Add("emnuShowColor");
                    return;
                }
            }
            else
            {
                // In the editable branch, nothing is listed while items is null, and names stays
                // empty.
                if (Mode != 0 || items == null)
                {
                    return;
                }
                // Every editable selection starts with undo, redo, a separator and the clipboard
                // items. Each case then adds or inserts its own entries.
                names.AddRange(new string[] { "emnuUndo", "emnuRedo", "---", "emnuCut", "emnuCopy", "emnuCopySpecial", "emnuPaste" });
                switch (type)
                {
                    case SelectionType.RowHeader:
                        // Add Header is offered only while the grid has five or fewer fixed
                        // columns. For example, with 6 fixed columns a row header selection gets
                        // Delete and Data Type but no Add Header.
                        if (gridEditor.Cols.Fixed > 5)
                        {
                            names.AddRange(new string[] { "emnuDelete", "---", "emnuDataType" });
                        }
                        else
                        {
                            names.AddRange(new string[] { "emnuDelete", "---", "emnuDataType", "---", "emnuAddHeader" });
                        }
                        break;
                    case SelectionType.ColumnHeader:
                        if (gridEditor.Rows.Fixed > 5)
                        {
                            names.AddRange(new string[] { "emnuDelete", "---", "emnuDataType" });
                        }
                        else
                        {
                            names.AddRange(new string[] { "emnuDelete", "---", "emnuDataType", "---", "emnuAddHeader" });
                        }
                        break;
                    case SelectionType.Row:
                        // Row, column, cell and whole-grid selections put Create Range and a
                        // separator at the front of the list.
                        names.Insert(0, "emnuCreateRange");
                        names.Insert(1, "---");
                        // When exactly one data row is left, Delete is not listed, so the last
                        // data row cannot be removed. Make Header appears only while there are
                        // five or fewer fixed rows.
                        if (gridEditor.Rows.Count == gridEditor.Rows.Fixed + 1)
                        {
                            names.AddRange(new string[] { "---", "emnuInsert", "emnuAdd" });
                        }
                        else
                        {
                            if (gridEditor.Rows.Fixed > 5)
                            {
                                names.AddRange(new string[] { "emnuDelete", "---", "emnuInsert", "emnuAdd" });
                            }
                            else
                            {
                                names.AddRange(new string[] { "emnuDelete", "---", "emnuInsert", "emnuAdd", "---", "emnuMakeHeader" });
                            }
                        }
                        break;
                    case SelectionType.Column:
                        names.Insert(0, "emnuCreateRange");
                        names.Insert(1, "---");
                        // Split Category is listed only when exactly one column is selected and
                        // that column has a category.
                        if (gridEditor.SelectedColumnList.Count == 1 && gridEditor.getCategory(gridEditor.SelectedColumnList[0]) != null)
                        {
                            names.Add("emnuSplitCategory");
                        }
                        if (gridEditor.Cols.Count == gridEditor.Cols.Fixed + 1)
                        {
                            names.AddRange(new string[] { "---", "emnuInsert", "emnuAdd", "---", "emnuDataType" });
                        }
                        else
                        {
                            if (gridEditor.Cols.Fixed > 5)
                            {
                                names.AddRange(new string[] { "emnuDelete", "---", "emnuInsert", "emnuAdd", "emnuDataType" });
                            }
                            else
                            {
                                names.AddRange(new string[] { "emnuDelete", "---", "emnuInsert", "emnuAdd", "emnuDataType", "---", "emnuMakeHeader" });
                            }
                        }
                        break;
                    case SelectionType.ColumnHeaderCell:
                    case SelectionType.RowHeaderCell:
                        names.AddRange(new string[] { "emnuDelete", "---" });
                        break;
                    case SelectionType.Cell:
                        names.Insert(0, "emnuCreateRange");
                        names.Insert(1, "---");
                        // Cell deletion is offered only when there is more than one data row and
                        // more than one data column.
                        if (gridEditor.Rows.Count != gridEditor.Rows.Fixed + 1 && gridEditor.Cols.Count != gridEditor.Cols.Fixed + 1)
                        {
                            names.AddRange(new string[] { "emnuDelete", "---" });
                        }
                        break;
                    case SelectionType.All:
                        names.Insert(0, "emnuCreateRange");
                        names.Insert(1, "---");
                        names.Add("emnuDataType");
                        break;

                }
                // A separator is added unless the list already ends with one, so the edit mode
                // menu is always set off from the items above it without doubling a separator.
                if (names[names.Count - 1].CompareTo("---") != 0)
                {
                    names.Add("---");
                }
                names.Add("emnuEditModeMenu");
            }
        }
        /// <summary>
        /// Change/ enable/disable delete menu.
        /// </summary>
        /// <param name="enable">value to enable/disable menu.</param>
        public void ChangeDeleteMenu(bool enable)
        {
            // Keeps the Delete item on the edit menu and on the toolbar in the same state. Each
            // one is touched only when it exists.
            if (editMenu.ContainsKey("emnuDelete"))
            {
                editMenu["emnuDelete"].Enabled = enable;
            }
            if (strpEdit != null && strpEdit.Items.ContainsKey("emnuDelete"))
            {
                strpEdit.Items["emnuDelete"].Enabled = enable;
            }
        }
        /// <summary>
        /// Context menu based on selection and menu name collection.
        /// </summary>
        /// <param name="menuNameList">collection of menu names.</param>
        /// <returns>Context menu strip instance.</returns>
        private ContextMenuStrip CreateContextMenu(List<string> menuNameList)
        {
            // Builds a new strip on every call. Each listed name is looked up in the application
            // menu, and only items that already sit under a parent menu are copied, through
            // AddContextMenu, so the copies carry working click handlers.
            ContextMenuStrip conMenu = new ContextMenuStrip();
            foreach (string menuName in menuNameList)
            {
                // Any name containing "---" becomes a separator.
                if (menuName.Contains("---"))
                {
                    conMenu.Items.Add(new ToolStripSeparator());
                }
                else
                {
                    ToolStripItem[] items = mainApplication.GetMenu().GetMenuItemFromName(menuName);
                    if (items.Length != 0)
                    {
                        foreach (ToolStripItem item in items)
                        {
                            if (item.OwnerItem != null)
                            {
                                ToolStripMenuItem conItem = AddContextMenu(item);
                                conMenu.Items.Add(conItem);
                            }
                        }
                    }
                }
            }
            // A separator goes before the Plot entry only when some items were added above it.
            if (conMenu.Items.Count > 0)
            {
                conMenu.Items.Add(new ToolStripSeparator());
            }
            // The Plot submenu is filled with clones of the cloneable items in the main Plot menu.
            // Each clone is forced on, whatever state its source has.
            ToolStripMenuItem plotItem = new ToolStripMenuItem("&Plot", null, null, "emnuPlot");
            ToolStripItem[] plot = mainApplication.GetMenu().GetMenuItemFromName("mnuPlot");
            if (plot != null && plot.Length > 0)
            {

                ToolStripItemCollection col = ((ToolStripMenuItem)plot[0]).DropDownItems;
                foreach (ToolStripItem item in col)
                {
                    ClonableToolStripMenuItem clItem = item as ClonableToolStripMenuItem;
                    if (clItem != null)
                    {
                        ToolStripMenuItem cItem = clItem.Clone();
                        cItem.Enabled = true;
                        plotItem.DropDownItems.Add(cItem);
                    }
                }
                conMenu.Items.Add(plotItem);
            }
            return conMenu;
        }

        /// <summary>
        /// Add context menu based on the parent menu.
        /// </summary>
        /// <param name="parent">reference to the parent menu.</param>
        /// <returns>invoked context menu item.</returns>
        private ToolStripMenuItem AddContextMenu(ToolStripItem parent)
        {
            // Copies the menu item's data into a new item and clears its shortcut, so the copy
            // does not share the original's key binding.
            ToolStripMenuItem itemNew = new ToolStripMenuItem();
            ClonableToolStripMenuItem.InitializeCloneData((ToolStripMenuItem)parent, itemNew);
            itemNew.ShortcutKeys = Keys.None;
            Type type = this.GetType();
            EventInfo eventInfo = itemNew.GetType().GetEvent("Click");
            // The handler is found from the item name minus its first four characters. For
            // example, "emnuCopy" leads to a non-public instance method on this class named
            // OnCopyClick, matched regardless of case. Items with no such method are added without
            // a click handler.
            string funcName = parent.Name.Substring(4);
            MethodInfo method = type.GetMethod(string.Format("On{0}Click", funcName), BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
            if (method != null)
            {
                Delegate del = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method.Name);
                eventInfo.AddEventHandler(itemNew, del);
            }
            // Submenus are copied recursively with the same handler lookup. Separators are left
            // out of the copy.
            if (((ToolStripMenuItem)parent).HasDropDownItems)
            {
                foreach (ToolStripItem child in ((ToolStripMenuItem)parent).DropDownItems)
                {
                    if (child.GetType() != typeof(ToolStripSeparator))
                    {
                        itemNew.DropDownItems.Add(AddContextMenu(child));
                    }
                }
            }
            return itemNew;
        }
        /// <summary>
        /// Sort row/column.
        /// </summary>
        /// <param name="sorting">sorting order.</param>
        private void Sorting(int sorting)
        {
            // Column and cell selections sort by all selected columns in one call.
            SelectionType type = gridEditor.SelectedType;
            if (type == SelectionType.Column || type == SelectionType.Cell)
            {
                gridEditor.MultiColumnSorting(sorting, gridEditor.SelectedColumnList.ToArray());
            }
            else if (type == SelectionType.RowHeader)
            {
                // With a row header selection, a single column sorts directly. With several
                // columns, the dialog lets the user choose and order them before sorting, and
                // nothing happens if the dialog is cancelled.
                if (gridEditor.SelectedColumnList.Count == 1)
                {
                    gridEditor.MultiColumnSorting(sorting, new int[] { gridEditor.SelectedColumnList[0] });
                }
                else
                {
                    using (frmColumnsSort sortColumns = new frmColumnsSort())
                    {
                        for (int i = 0; i < gridEditor.SelectedColumnList.Count; i++)
                        {
                            object ss = new frmColumnsSort.HeaderInfo(gridEditor.SelectedColumnList[i], "Row Header");
                            sortColumns.AddColumns(ss);
                        }
                        if (sortColumns.ShowDialog() == DialogResult.OK)
                        {
                            int[] cols = sortColumns.GetColumns();
                            gridEditor.MultiColumnSorting(sorting, cols);
                        }
                    }
                }
            }
            else if (type == SelectionType.ColumnHeader)
            {
                // Column header selections sort rows in the same way, using the selected rows and
                // the same dialog with the label "Column Header".
                if (gridEditor.SelectedRowList.Count == 1)
                {
                    gridEditor.MultiRowSoting(sorting, new int[] { gridEditor.SelectedRowList[0] });
                }
                else
                {
                    using (frmColumnsSort sortColumns = new frmColumnsSort())
                    {
                        for (int i = 0; i < gridEditor.SelectedRowList.Count; i++)
                        {
                            object ss = new frmColumnsSort.HeaderInfo(gridEditor.SelectedRowList[i], "Column Header");
                            sortColumns.AddColumns(ss);
                        }
                        if (sortColumns.ShowDialog() == DialogResult.OK)
                        {
                            int[] rows = sortColumns.GetColumns();
                            gridEditor.MultiRowSoting(sorting, rows);
                        }
                    }
                }
            }
        }
        private void gridEditor_Enter(object sender, EventArgs e)
        {
            // Everything below is done only in Mode 0. gridEditor_Leave checks the same condition,
            // so menus installed here are also the ones removed there.
            if (gridEditor.Mode != 0)
            {
                return;
            }
            // The edit menu is rebuilt on every focus entry. Only items that have no owner are
            // added, so submenu children stay under their parents. Under Mono an item cleared from
            // this menu keeps it as its owner, so those count as free too.
            items.DropDownItems.Clear();
            ToolStripItem[] arr = new ToolStripItem[editMenu.Count];
            editMenu.Values.CopyTo(arr, 0);
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i].OwnerItem == null || arr[i].OwnerItem == items)
                {
                    items.DropDownItems.Add(arr[i]);
                }
            }
            // These handlers are attached on every entry and detached in gridEditor_Leave. The two
            // methods need to stay paired so that handlers do not pile up.
            items.DropDownOpening += new System.EventHandler(items_DropDownOpening);
            items.DropDownClosed += new System.EventHandler(items_DropDownClosed);
            gridEditor.IsHighLight = true;
            // Both toolbars are docked at the top and handed to the main application each time the
            // grid gains focus.
            strpEdit.GripStyle = ToolStripGripStyle.Visible;
            strpEdit.Dock = System.Windows.Forms.DockStyle.Top;
            strpEdit.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            strpEdit.Text = "Editor";
            strpPlot.GripStyle = ToolStripGripStyle.Visible;
            strpPlot.Dock = System.Windows.Forms.DockStyle.Top;
            strpPlot.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            strpPlot.Text = "EditorPlot";
            List<ToolStrip> strips = new List<ToolStrip>(new ToolStrip[] { strpEdit, strpPlot });
            mainApplication.AddToolbar(strips);
            // In a read-only grid only copy, print and show color stay on. Edit mode can be
            // entered unless the matrix itself is read-only.
            if (!gridEditor.AllowEditing)
            {
                strpEdit.Items["emnuUndo"].Enabled = false;
                strpEdit.Items["emnuRedo"].Enabled = false;
                strpEdit.Items["emnuCut"].Enabled = false;
                strpEdit.Items["emnuCopy"].Enabled = true;
                strpEdit.Items["emnuPaste"].Enabled = false;
                strpEdit.Items["emnuDelete"].Enabled = false;
                strpEdit.Items["emnuPrint"].Enabled = true;
                strpEdit.Items["emnuShowColor"].Enabled = true;
                if(isReadOnlyMatrix)
                {
                    strpEdit.Items["emnuEditMode"].Enabled = false;
                }
                else
                {
                    strpEdit.Items["emnuEditMode"].Enabled = true;
                }
            }
            // The editor toolbar is switched off when there is no data row or no data column.
            if (gridEditor.Rows.Count == gridEditor.Rows.Fixed || gridEditor.Cols.Count == gridEditor.Cols.Fixed)
            {
                strpEdit.Enabled = false;
            }
            else
            {
                // The first data cell is read here, only when at least one data row and one data
                // column exist.
                gridEditor_ActualValue(gridEditor[gridEditor.Rows.Fixed, gridEditor.Cols.Fixed], 2);
            }
            // Selects the workspace node that goes with this grid, then updates the menu items for
            // the current selection.
            mainApplication.GetWorkspace().SelectAssociatedNode();
            ChangeMenuItemBasedOnSelection();
            // add view menu

            ToolStripItem[] psItems = mainApplication.GetMenu().GetMenuItemFromName("mnuView");
            // A fresh Level Indices item is created on each entry. Any older one is removed by key
            // first, so the View menu never holds two of them. The item starts off when there is
            // no category column or when editing is not allowed.
            if (psItems != null)
            {
                ToolStripMenuItem item = new ToolStripMenuItem("&Level Indices", null, new EventHandler(showLevels_Click));
                if (gridEditor.IsLevelMode)
                {
                    item.CheckState = CheckState.Checked;
                }
                else
                {
                    item.CheckState = CheckState.Unchecked;
                }
                item.CheckOnClick = true;
                item.Name = "emnuShowLevel";
                if (!gridEditor.HasCategoryColumn || !gridEditor.AllowEditing)
                {
                    item.Enabled = false;
                }
                if (((ToolStripMenuItem)psItems[0]).DropDownItems.ContainsKey("emnuShowLevel"))
                {
                    ((ToolStripMenuItem)psItems[0]).DropDownItems.RemoveByKey("emnuShowLevel");
                }
                ((ToolStripMenuItem)psItems[0]).DropDownItems.Add(item);
                // When the matrix has a non-empty showlevels metadata value, it takes priority
                // over the level state set above. The item is checked and enabled only when a
                // category column exists and the value is exactly "true". Otherwise it is
                // unchecked and disabled.
                string metaMat = mat.GetMetadata("showlevels");
                if (!string.IsNullOrEmpty(metaMat))
                {
                    psItems = mainApplication.GetMenu().GetMenuItemFromName("mnuView");
                    if (psItems != null && psItems.Length > 0)
                    {
                        ToolStripMenuItem item1 = ((ToolStripMenuItem)psItems[0]).DropDownItems["emnuShowLevel"] as ToolStripMenuItem;
                        if (item1 != null)
                        {
                            item1.Checked = false;
                            if (gridEditor.HasCategoryColumn && metaMat == "true")
                            {
                                item1.Enabled = true;
                                item1.Checked = true;
                            }
                            else
                            {
                                item1.Enabled = false;
                                item1.Checked = false;
                            }
                        }
                    }
                }
                
            }
        }
        /// <summary>
        /// remove findall item, call update matrix, remove dropdown opening behavior.
        /// </summary> 
        private void gridEditor_Leave(object sender, EventArgs e)
        {
            // Undoes what gridEditor_Enter set up, and only in Mode 0, the same mode in which it
            // was set up.
            if (gridEditor.Mode != 0)
            {
                return;
            }
            {
                ToolStripItem[] psItems = mainApplication.GetMenu().GetMenuItemFromName("mnuView");
                if (psItems != null)
                {
                    ((ToolStripMenuItem)psItems[0]).DropDownItems.RemoveByKey("emnuShowLevel");
                }
            }
        
            // Removing a newly created delegate works here because delegate equality compares the
            // target and the method. This detaches the handlers added on entry.
            items.DropDownOpening -= new System.EventHandler(items_DropDownOpening);
            items.DropDownClosed -= new System.EventHandler(items_DropDownClosed);
            items.DropDownItems.Clear();
            // Leaving the grid saves pending changes and refreshes the project tree through
            // UpdateMatrix.
            UpdateMatrix();
        }
        private void gridEditor_MouseUp(object sender, MouseEventArgs e)
        {
            // Menu states are refreshed after every mouse release, because a click may have
            // changed the selection.
            ChangeMenuItemBasedOnSelection();
        }
        private void EnableAllMenu(bool flag)
        {
            // Does nothing until the items drop-down has been created.
            if (items == null)
            {
                return;
            }
            ToolStripItem[] arr = new ToolStripItem[editMenu.Count];
            editMenu.Values.CopyTo(arr, 0);
            for (int i = 0; i < arr.Length; i++)
            {
                if (!(arr[i] is ToolStripSeparator))
                {
                    // In a read-only grid or the range editor, every item and its direct children
                    // take the given state, undo and redo included.
                    if (!gridEditor.AllowEditing || gridEditor.IsRangeEditor)
                    {
                        arr[i].Enabled = flag;
                        if (((ToolStripMenuItem)arr[i]).HasDropDownItems)
                        {
                            foreach (ToolStripItem item in ((ToolStripMenuItem)arr[i]).DropDownItems)
                            {
                                item.Enabled = flag;
                            }
                        }
                    }
                    else
                    {
                        // ignore undo and redo. Enabled property is changed in ONUndo and ONRedo event.
                        if (arr[i].Name != "emnuUndo" && arr[i].Name != "emnuRedo")
                        {
                            arr[i].Enabled = flag;
                            // Only the first level of children is updated. Deeper submenu items
                            // keep their own state.
                            if (((ToolStripMenuItem)arr[i]).HasDropDownItems)
                            {
                                foreach (ToolStripItem item in ((ToolStripMenuItem)arr[i]).DropDownItems)
                                {
                                    item.Enabled = flag;
                                }
                            }
                        }
                    }
                }
            }

        }
        private void EnableMenu(List<string> menuNames)
        {
            // Only switches items on and never off. To narrow the menu down, items have to be
            // disabled beforehand, for example with EnableAllMenu(false).
            ToolStripItem[] arr = new ToolStripItem[editMenu.Count];
            editMenu.Values.CopyTo(arr, 0);
            for (int i = 0; i < arr.Length; i++)
            {
                if (!(arr[i] is ToolStripSeparator))
                {
                    ToolStripMenuItem item = (ToolStripMenuItem)arr[i];
                    if (menuNames.Contains(item.Name))
                    {
                        item.Enabled = true;
                        // The Create Range item's caption follows the selection: "Create Row
                        // Range" for rows, "Create Column Range" for columns and "Create Range"
                        // for cells. Other selection types keep the current caption.
                        if (item.Name == "emnuCreateRange")
                        {
                            if (gridEditor.SelectedType == SelectionType.Row)
                            {
                                item.Text = "Create &Row Range";
                            }
                            else if (gridEditor.SelectedType == SelectionType.Column)
                            {
                                item.Text = "Create &Column Range";
                            }
                            else if (gridEditor.SelectedType == SelectionType.Cell)
                            {
                                item.Text = "Create &Range";
                            }
                        }
                    }
                    else
                    {
                        // An item that is not listed itself is still switched on when any of its
                        // direct children is listed, so a listed child is never hidden behind a
                        // disabled parent.
                        for (int j = 0; j < item.DropDownItems.Count; j++)
                        {
                            ToolStripMenuItem childItem = item.DropDownItems[j] as ToolStripMenuItem;
                            if (childItem != null && menuNames.Contains(childItem.Name))
                            {
                                childItem.Enabled = true;
                                item.Enabled = true;
                            }

                        }
                    }
                }
            }
            // A second pass enables each listed item from editMenu by key, together with all of
            // its direct children.
            foreach (string name in menuNames)
            {
                ToolStripMenuItem item = (ToolStripMenuItem)editMenu[name];
                if (item != null)
                {
                    item.Enabled = true;
                    if (item.HasDropDownItems)
                    {
                        foreach (ToolStripMenuItem child in item.DropDownItems)
                        {
                            child.Enabled = true;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
