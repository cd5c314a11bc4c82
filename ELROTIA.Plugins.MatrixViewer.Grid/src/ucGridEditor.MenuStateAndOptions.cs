/*
 * Recomputes which edit-menu and edit-strip items are enabled whenever the grid's selection or
 * header size changes. The decision rests on the selection type, whether editing is allowed, Mode,
 * the read-only flag, the matrix's "isresponse" and "isdesign" metadata, and the data types of the
 * selected columns. ChangeMenuItemBasedOnSelection refreshes that metadata before it reads it,
 * raises SelectionChanged, and then works through the menu rules in a fixed order, where an early
 * return skips every later rule. The remaining members pass grid events to the host application or
 * to subscribers, and expose stored configuration values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

using C1.Win.C1FlexGrid;

using ELROTIA.Interfaces;
using ELROTIA.Plugins;


namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class ucGridEditor : System.Windows.Forms.UserControl, IMatrixViewer, IPlugin
    {
        /// <summary>
        /// Header size changes rerun the full menu recomputation, because its rules read the fixed
        /// and total row and column counts of the grid.
        /// </summary>
        private void gridEditor_HeaderSizeChanged()
        {
            ChangeMenuItemBasedOnSelection();
        }

        /// <summary>
        /// Works in stages. It refreshes metadata and reports the selection kind. It disables
        /// everything when there is no data, applies a restricted list when editing is off, and
        /// otherwise builds a per-selection-type list for EnableMenu. It then marks the data type
        /// submenu, applies the date-time edit rule to cut and copy, and sets the View menu's Show
        /// Level item. Because later stages overwrite earlier ones, their order matters.
        /// </summary>
        private void ChangeMenuItemBasedOnSelection()
        {
            // In mode 0 the metadata is read fresh from the matrix, and the method returns before
            // raising any event if there is no matrix. Other modes keep the values stored earlier.
            if (Mode == 0)
            {
                if (GetMatrix() == null) return;
                // isResponse is later tested only against null, so any stored value, even "false",
                // counts as a response matrix. isDesign is tested against the exact string "true".
                isResponse = GetMatrix().GetMetadata("isresponse");
                isDesign = GetMatrix().GetMetadata("isdesign");
            }

            // The selection kind is reported as an integer code: 2 for a cell, 0 for a row, 1 for
            // a column, and -1 for every other type, including headers, header cells and All.
            if (gridEditor.SelectedType == ELROTIA.Plugins.MatrixViewer.SelectionType.Cell)
            {
                if (SelectionChanged != null)
                    SelectionChanged(2);
            }
            else if (gridEditor.SelectedType == ELROTIA.Plugins.MatrixViewer.SelectionType.Row)
            {
                if (SelectionChanged != null)
                    SelectionChanged(0);
            }
            else if (gridEditor.SelectedType == ELROTIA.Plugins.MatrixViewer.SelectionType.Column)
            {
                if (SelectionChanged != null)
                    SelectionChanged(1);
            }
            else
            {
                if (SelectionChanged != null)
                    SelectionChanged(-1);
            }

            // When the total count equals the fixed count there are no data rows or columns. For
            // example, Rows.Count 1 with Rows.Fixed 1 disables the whole menu, and the data type
            // and View menu stages are skipped.
            if (gridEditor.Rows.Count == gridEditor.Rows.Fixed || gridEditor.Cols.Count == gridEditor.Cols.Fixed)
            {
                EnableAllMenu(false);
                return;
            }
            // This is the restricted path, taken when editing is off or Mode is not 0. Only a
            // small list of items is enabled, and the method returns at the end of this block.
            if (!gridEditor.AllowEditing || Mode != 0)
            {
                // The restricted list is applied only when items is set. The Show Color update
                // below runs either way.
                if (items != null)
                {
                    EnableAllMenu(false);

                    
                    List<string> lstMenu = new List<string>();
                    // These are the items offered in every restricted case, none of which change
                    // the matrix.
                    lstMenu.AddRange(new string[] { "emnuCopy", "emnuCopySpecial", "emnuSelect", "emnuFindReplace", "emnuGoTo" });
                    
                    // Define Range, Cut and Delete are cleared directly on the strip. Define Range
                    // comes back below only for a matrix that is not read-only.
                    strpEdit.Items["emnuDefineRange"].Enabled = false;
                    strpEdit.Items["emnuCut"].Enabled = false;
                    strpEdit.Items["emnuDelete"].Enabled = false;

                    // For a matrix that is not read-only, range definition and the edit mode menu
                    // stay available. The View menu is unchecked and its Show Level entry is
                    // disabled.
                    if (!isReadOnlyMatrix)
                    {
                        strpEdit.Items["emnuDefineRange"].Enabled = true;
                       
                        // Create Range is offered only when a cell, a whole row or a whole column
                        // is selected; headers and All do not qualify.
                        if (gridEditor.SelectedType == ELROTIA.Plugins.MatrixViewer.SelectionType.Cell || gridEditor.SelectedType == ELROTIA.Plugins.MatrixViewer.SelectionType.Column || gridEditor.SelectedType == ELROTIA.Plugins.MatrixViewer.SelectionType.Row)
                        {
                            lstMenu.Add("emnuCreateRange");
                        }
                        lstMenu.Add("emnuEditModeMenu");

                        // The host's View menu is looked up by name, and only the first match is
                        // touched.
                        ToolStripItem[] mnuMenuItem = mainApplication.GetMenu().GetMenuItemFromName("mnuView");
                        if (mnuMenuItem != null && mnuMenuItem.Length > 0)
                        {
                            (mnuMenuItem[0] as ToolStripMenuItem).Checked = false;
                            if ((mnuMenuItem[0] as ToolStripMenuItem).DropDownItems["emnuShowLevel"] != null)
                                (mnuMenuItem[0] as ToolStripMenuItem).DropDownItems["emnuShowLevel"].Enabled = false;
                        }
                    }
                    // Sort is offered only for a matrix whose "isdesign" metadata is exactly
                    // "true".
                    if (isDesign == "true")
                        lstMenu.Add("emnuSort");

                    // Add Row Sets needs exactly one selected column, and the selection type must
                    // be Column.
                    if (gridEditor.SelectedColumnList.Count == 1 && gridEditor.SelectedType == ELROTIA.Plugins.MatrixViewer.SelectionType.Column)
                    {
                        lstMenu.Add("emnuAddRowSets");
                    }
                    EnableMenu(lstMenu);
                }
                // Show Color follows whether the grid has sets. The key is checked first, so a
                // strip without this item is left untouched.
                if (gridEditor.HasSets)
                {
                    if (strpEdit != null && strpEdit.Items.ContainsKey("emnuShowColor"))
                        strpEdit.Items["emnuShowColor"].Enabled = true;
                }
                else
                {
                    if (strpEdit != null && strpEdit.Items.ContainsKey("emnuShowColor"))
                        strpEdit.Items["emnuShowColor"].Enabled = false;
                }
                // Returning here skips the data type submenu, the date-time cut and copy rule, and
                // the View menu rule for the restricted path.
                return;
            }
            else//gridEditor.AllowEditing is true
            {
                if (Mode != 0)
                    return;
                // With nothing selected in editable mode, the menus are left exactly as they were.
                if (gridEditor.SelectedType == ELROTIA.Plugins.MatrixViewer.SelectionType.None)
                {
                    return;
                }
                // Everything starts disabled, and the lists built below name what gets switched
                // back on.
                EnableAllMenu(false);

                // Delete is enabled up front. Several cases below turn it off again when the
                // selection covers the last remaining data row or column.
                strpEdit.Items["emnuDelete"].Enabled = true;

                if (gridEditor.HasSets)
                {
                    if (strpEdit != null && strpEdit.Items.ContainsKey("emnuShowColor"))
                        strpEdit.Items["emnuShowColor"].Enabled = true;
                }
                else
                {
                    if (strpEdit != null && strpEdit.Items.ContainsKey("emnuShowColor"))
                        strpEdit.Items["emnuShowColor"].Enabled = false;
                }

                List<string> lstMenuEnable = new List<string>();
                // These items are common to every editable selection type; the switch appends
                // type-specific names.
                lstMenuEnable.AddRange(new string[] { "emnuCut", "emnuCopy", "emnuPaste", "emnuSelect", "emnuFindReplace", "emnuDefineRange", "emnuEditModeMenu" });

                if (gridEditor.SelectedColumnList.Count == 1 && gridEditor.SelectedType == ELROTIA.Plugins.MatrixViewer.SelectionType.Column)
                {
                    lstMenuEnable.Add("emnuAddRowSets");
                }

                // Cut and Paste are set on the strip directly, outside the EnableMenu list.
                strpEdit.Items["emnuCut"].Enabled = true;
                strpEdit.Items["emnuPaste"].Enabled = true;

                //Insert Menu
                editMenu["emnuInsert"].Enabled = false;
                // All Insert and Add entries start disabled. Only the Row and Column cases switch
                // them back on.
                editMenu["emnuAdd"].Enabled = false;
                editMenu["emnuAddRowsCols"].Enabled = false;
                editMenu["emnuAddCategory"].Enabled = false;
                editMenu["emnuInsertRowsCols"].Enabled = false;
                editMenu["emnuInsertCategory"].Enabled = false;

                switch (gridEditor.SelectedType)
                {
                    case SelectionType.RowHeader:
                        // With more than five fixed columns, Add Header is not offered for a row
                        // header. Otherwise it is offered, with its Up and Down entries disabled.
                        if (gridEditor.Cols.Fixed > 5)
                        {
                            lstMenuEnable.AddRange(new string[] { "emnuDelete", "emnuSort", "emnuDataType"});
                            
                            EnableMenu(lstMenuEnable);
                        }
                        else
                        {
                            lstMenuEnable.AddRange(new string[] { "emnuDelete", "emnuSort", "emnuDataType", "emnuAddHeader" });
                            EnableMenu(lstMenuEnable);

                            //Add Header
                            ToolStripMenuItem subemnuAdd = (ToolStripMenuItem)editMenu["emnuAddHeader"];
                            subemnuAdd.DropDownItems["emnuUp"].Enabled = false;
                            subemnuAdd.DropDownItems["emnuDown"].Enabled = false;
                        }
                        // Category is never selectable as a data type for a row header, even when
                        // the Data Type menu is enabled.
                        if (editMenu.ContainsKey("emnuDataType") && editMenu["emnuDataType"].Enabled)
                        {
                            ToolStripMenuItem subemnuDataType = (ToolStripMenuItem)editMenu["emnuDataType"];
                            if (subemnuDataType.DropDownItems.ContainsKey("emnuCategory"))
                                ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuCategory"]).Enabled = false;
                        }
                        break;
                    case SelectionType.Row:
                        // With more than five fixed rows, the last-row guard and Make Header below
                        // do not apply.
                        if (gridEditor.Rows.Fixed > 5)
                            lstMenuEnable.AddRange(new string[] { "emnuCopySpecial", "emnuDelete", "emnuGoTo", "emnuCreateRange" });
                        else
                        {
                            // This guards the last data row. For example, with Fixed 1 and Count 2
                            // only one data row remains, so Delete is turned off and the rest of
                            // the list is still enabled.
                            if (gridEditor.Rows.Count <= (gridEditor.Rows.Fixed + 1))
                            {
                                lstMenuEnable.AddRange(new string[] { "emnuCopySpecial", "emnuGoTo", "emnuMakeHeader", "emnuCreateRange" });
                                strpEdit.Items["emnuDelete"].Enabled = false;
                            }
                            else
                                lstMenuEnable.AddRange(new string[] { "emnuCopySpecial", "emnuDelete", "emnuGoTo", "emnuMakeHeader", "emnuCreateRange" });

                        }

                        // For a response matrix, Create Range is dropped from the list.
                        // List.Remove returns false without error for names that are not in the
                        // list.
                        if (isResponse != null)
                        {
                            lstMenuEnable.Remove("emnuInsertRowsCols");
                            lstMenuEnable.Remove("emnuAddRowsCols");
                            lstMenuEnable.Remove("emnuCreateRange");
                        }

                        EnableMenu(lstMenuEnable);

                        // A row selection can insert, add rows or columns, and add a category, but
                        // Insert Category stays disabled.
                        editMenu["emnuInsert"].Enabled = true;
                        editMenu["emnuAdd"].Enabled = true;
                        editMenu["emnuAddRowsCols"].Enabled = true;
                        editMenu["emnuAddCategory"].Enabled = true;
                        editMenu["emnuInsertRowsCols"].Enabled = true;
                        editMenu["emnuInsertCategory"].Enabled = false;
                        break;
                    case SelectionType.ColumnHeader:
                        // This mirrors the row header case, but tests fixed rows and disables the
                        // Right and Left entries of Add Header.
                        if (gridEditor.Rows.Fixed > 5)
                        {
                            lstMenuEnable.AddRange(new string[] { "emnuDelete", "emnuSort", "emnuDataType" });                           
                            EnableMenu(lstMenuEnable);
                        }
                        else
                        {
                            lstMenuEnable.AddRange(new string[] { "emnuDelete", "emnuSort", "emnuDataType", "emnuAddHeader" });
                            EnableMenu(lstMenuEnable);

                            ToolStripMenuItem subemnuAdd = (ToolStripMenuItem)editMenu["emnuAddHeader"];
                            subemnuAdd.DropDownItems["emnuRight"].Enabled = false;
                            subemnuAdd.DropDownItems["emnuLeft"].Enabled = false;
                        }
                        
                        // As for row headers, Category is made unselectable for a column header's
                        // data type.
                        if (editMenu.ContainsKey("emnuDataType") && editMenu["emnuDataType"].Enabled)
                        {
                            ToolStripMenuItem subemnuDataType = (ToolStripMenuItem)editMenu["emnuDataType"];
                            if (subemnuDataType.DropDownItems.ContainsKey("emnuCategory"))
                                ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuCategory"]).Enabled = false;
                        }
                        break;
                    case SelectionType.Column:
                        // With more than five fixed columns, the last-column guard and Make Header
                        // below do not apply.
                        if (gridEditor.Cols.Fixed > 5)
                        {
                            lstMenuEnable.AddRange(new string[] { "emnuCopySpecial", "emnuDelete", "emnuGoTo", "emnuSort", "emnuDataType", "emnuCreateRange" });
                        }
                        else
                        {
                            // This guards the last data column. For example, with Cols.Fixed 1 and
                            // Cols.Count 2, Delete is turned off.
                            if (gridEditor.Cols.Count <= (gridEditor.Cols.Fixed + 1))
                            {
                                lstMenuEnable.AddRange(new string[] { "emnuCopySpecial", "emnuGoTo", "emnuSort", "emnuDataType", "emnuMakeHeader", "emnuCreateRange" });
                                strpEdit.Items["emnuDelete"].Enabled = false;
                            }
                            else
                            {
                                lstMenuEnable.AddRange(new string[] { "emnuCopySpecial", "emnuDelete", "emnuGoTo", "emnuSort", "emnuDataType", "emnuMakeHeader", "emnuCreateRange" });
                            }
                        }
                        // Split Category requires a category column in the grid, exactly one
                        // selected column, and a category on that column.
                        if (gridEditor.HasCategoryColumn && gridEditor.SelectedColumnList.Count == 1 && gridEditor.getCategory(gridEditor.SelectedColumnList[0]) != null)
                        {
                            lstMenuEnable.Add("emnuSplitCategory");
                        }

                        // A column selection is the only case that enables all six Insert and Add
                        // entries, including Insert Category.
                        editMenu["emnuInsert"].Enabled = true;
                        editMenu["emnuAdd"].Enabled = true;
                        editMenu["emnuAddRowsCols"].Enabled = true;
                        editMenu["emnuAddCategory"].Enabled = true;
                        editMenu["emnuInsertRowsCols"].Enabled = true;
                        editMenu["emnuInsertCategory"].Enabled = true;

                        // These lines come after the enabling above, so for a response matrix
                        // Insert and Add Category end up disabled, and the removed names never
                        // reach EnableMenu.
                        if (isResponse != null)
                        {
                            lstMenuEnable.Remove("emnuInsertRowsCols");
                            lstMenuEnable.Remove("emnuDefineRange");
                            lstMenuEnable.Remove("emnuMakeHeader");
                            lstMenuEnable.Remove("emnuDataType");
                            lstMenuEnable.Remove("emnuAddRowSets");

                            editMenu["emnuInsert"].Enabled = false;
                            editMenu["emnuAddCategory"].Enabled = false;
                        }
                        EnableMenu(lstMenuEnable);
                        break;
                    case SelectionType.ColumnHeaderCell:
                    case SelectionType.RowHeaderCell:
                        // A header cell gets only the common list, with Delete switched off
                        // afterwards.
                        EnableMenu(lstMenuEnable);
                        strpEdit.Items["emnuDelete"].Enabled = false;
                        break;
                    case SelectionType.Cell:
                        // Delete is withheld only when the data area is a single cell, for example
                        // Cols.Fixed 1 with Count 2 and Rows.Fixed 1 with Count 2. A single data
                        // row or column alone is not enough.
                        if (gridEditor.Cols.Count <= (gridEditor.Cols.Fixed + 1)
                            && gridEditor.Rows.Count <= (gridEditor.Rows.Fixed + 1))
                        {
                            lstMenuEnable.AddRange(new string[] { "emnuCopySpecial", "emnuGoTo", "emnuCreateRange" });
                            strpEdit.Items["emnuDelete"].Enabled = false;
                        }
                        else
                        {
                            lstMenuEnable.AddRange(new string[] { "emnuCopySpecial", "emnuDelete", "emnuGoTo", "emnuCreateRange" });
                        }
                        EnableMenu(lstMenuEnable);

                        //Insert Menu
                        editMenu["emnuInsert"].Enabled = false;
                        editMenu["emnuAdd"].Enabled = false;
                        editMenu["emnuAddRowsCols"].Enabled = false;
                        editMenu["emnuAddCategory"].Enabled = false;
                        editMenu["emnuInsertRowsCols"].Enabled = false;
                        editMenu["emnuInsertCategory"].Enabled = false;
                        break;
                    case SelectionType.All:
                        // With everything selected, Delete is turned off after EnableMenu so it
                        // cannot stay enabled.
                        lstMenuEnable.AddRange(new string[] { "emnuCopySpecial", "emnuGoTo", "emnuCreateRange", "emnuDataType", "emnuCreateRange" });
                        EnableMenu(lstMenuEnable);
                        strpEdit.Items["emnuDelete"].Enabled = false;
                        break;
                }
            }

            // This step runs only if the switch left the Data Type menu enabled. Every entry is
            // first reset to unchecked and enabled, and then the current type is marked.
            if (editMenu.ContainsKey("emnuDataType") && editMenu["emnuDataType"].Enabled)
            {
                ToolStripMenuItem subemnuDataType = (ToolStripMenuItem)editMenu["emnuDataType"];
                for (int i = 0; i < subemnuDataType.DropDownItems.Count; i++)
                {
                    (subemnuDataType.DropDownItems[i] as ToolStripMenuItem).Checked = false;
                    (subemnuDataType.DropDownItems[i] as ToolStripMenuItem).Enabled = true;
                }


                // The marking needs a current column; with ColIndex below 0, every entry stays
                // unchecked and enabled.
                if (gridEditor.ColIndex > -1)
                {
                    // For a cell, the matrix-wide MatrixDataType decides the mark, not the
                    // column's own type. A Category match is checked and also disabled, so it
                    // cannot be chosen again.
                    if (gridEditor.SelectedType == SelectionType.Cell)
                    {
                        if (gridEditor.MatrixDataType == DataType.Double)
                        {
                            if (subemnuDataType.DropDownItems.ContainsKey("emnuDouble"))
                                ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuDouble"]).Checked = true;
                        }
                        else if (gridEditor.MatrixDataType == DataType.DateTime)
                        {
                            if (subemnuDataType.DropDownItems.ContainsKey("emnuDateTime"))
                                ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuDateTime"]).Checked = true;
                        }
                        else if (gridEditor.MatrixDataType == DataType.Category)
                        {
                            if (subemnuDataType.DropDownItems.ContainsKey("emnuCategory"))
                            {
                                ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuCategory"]).Checked = true;
                                ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuCategory"]).Enabled = false;
                            }
                        }
                        else if (gridEditor.MatrixDataType == DataType.String)
                        {
                            if (subemnuDataType.DropDownItems.ContainsKey("emnuString"))
                                ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuString"]).Checked = true;
                        }
                        else if (gridEditor.HasCategoryColumn)
                        {
                            if (subemnuDataType.DropDownItems.ContainsKey("emnuCategory"))
                                ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuCategory"]).Enabled = false;
                        }
                    }
                    else if (gridEditor.SelectedType == SelectionType.Column || gridEditor.SelectedType == SelectionType.Row)
                    {
                        // Counts the first run of consecutive category columns in the selection
                        // order and stops at the first plain column after that run. For example,
                        // plain, cat, cat, plain, cat gives selectedSets 2.
                        bool isSetSelected = false;
                        int selectedSets = 0;
                        for (int c = 0; c < gridEditor.SelectedColumnList.Count; c++)
                        {
                            if (gridEditor.getCategory(gridEditor.SelectedColumnList[c]) != null)
                            {
                                isSetSelected = true;
                                selectedSets++;
                            }
                            else if (isSetSelected)
                                break;
                        }
                        // Category is checked only when every selected column belongs to a
                        // category, but it is disabled as soon as any one does.
                        if (isSetSelected)
                        {
                            if (subemnuDataType.DropDownItems.ContainsKey("emnuCategory"))
                            {
                                if (selectedSets == gridEditor.SelectedColumnList.Count)
                                    ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuCategory"]).Checked = true;
                                ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuCategory"]).Enabled = false;
                            }
                        }
                        else if (gridEditor.Cols[gridEditor.ColIndex].DataType == typeof(float))
                        {
                            if (subemnuDataType.DropDownItems.ContainsKey("emnuDouble"))
                                ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuDouble"]).Checked = true;
                        }
                        else if (gridEditor.Cols[gridEditor.ColIndex].DataType == typeof(DateTime))
                        {
                            if (subemnuDataType.DropDownItems.ContainsKey("emnuDateTime"))
                                ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuDateTime"]).Checked = true;
                        }
                        else if (gridEditor.Cols[gridEditor.ColIndex].DataType == typeof(string))
                        {
                            // A string column counts as String only when its ComboList is empty. A
                            // string column with a combo list leaves no entry checked.
                            if (gridEditor.Cols[gridEditor.ColIndex].ComboList == string.Empty)
                            {
                                if (subemnuDataType.DropDownItems.ContainsKey("emnuString"))
                                    ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuString"]).Checked = true;
                            }
                        }

                    }
                    else
                    {
                        ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuCategory"]).Checked = false;
                        ((ToolStripMenuItem)subemnuDataType.DropDownItems["emnuCategory"]).Enabled = false;
                    }
                }
            }
            // During date-time editing, Cut and Copy in the edit menu are turned off, overriding
            // what the switch set. The strip items are not changed here.
            if (editMenu.ContainsKey("emnuCut"))
                editMenu["emnuCut"].Enabled = !this.isDateTimeEdit;
            if (editMenu.ContainsKey("emnuCopy"))
                editMenu["emnuCopy"].Enabled = !this.isDateTimeEdit;

            // The View menu's Show Level entry is available only when the grid has a category
            // column, and without one the View menu is also unchecked.
            ToolStripItem[] mnuMenu = mainApplication.GetMenu().GetMenuItemFromName("mnuView");
            if (mnuMenu != null && mnuMenu.Length > 0)
            {
                if (!gridEditor.HasCategoryColumn)
                {
                    (mnuMenu[0] as ToolStripMenuItem).Checked = false;
                    if ((mnuMenu[0] as ToolStripMenuItem).DropDownItems["emnuShowLevel"] != null)
                        (mnuMenu[0] as ToolStripMenuItem).DropDownItems["emnuShowLevel"].Enabled = false;
                }
                else
                {
                    // With a category column, strip Cut and Paste are first re-enabled. Then, if
                    // any selected column is a string column whose ComboList contains '|', Cut and
                    // Paste are disabled in both menus for cell, row or column selections, and the
                    // loop stops at that first match.
                    if ((mnuMenu[0] as ToolStripMenuItem).DropDownItems["emnuShowLevel"] != null)
                    {
                        (mnuMenu[0] as ToolStripMenuItem).DropDownItems["emnuShowLevel"].Enabled = true;

                        strpEdit.Items["emnuCut"].Enabled = true;
                        strpEdit.Items["emnuPaste"].Enabled = true;
                        for (int index = 0; index < gridEditor.SelectedColumnList.Count; index++)
                        {
                            if (gridEditor.Cols[gridEditor.SelectedColumnList[index]].DataType == typeof(string) && gridEditor.Cols[gridEditor.SelectedColumnList[index]].ComboList.Contains("|"))
                            {
                                if (gridEditor.SelectedType == SelectionType.Cell || gridEditor.SelectedType == SelectionType.Column || gridEditor.SelectedType == SelectionType.Row)
                                {
                                    editMenu["emnuCut"].Enabled = false;
                                    editMenu["emnuPaste"].Enabled = false;
                                    strpEdit.Items["emnuCut"].Enabled = false;
                                    strpEdit.Items["emnuPaste"].Enabled = false;
                                }
                                return;
                            }
                        }
                    }
                }
            }
        }
                
        /// <summary>
        /// Splits the help text at its last directory separator into a folder and a topic. For
        /// example, on Windows "Grid\Edit\Copy" gives lastslashindex 9, topic "Copy" and folder
        /// "Grid\Edit". Nothing happens without a host application.
        /// </summary>
        private void gridEditor_ShowHelp(string text)
        {
            if (mainApplication != null)
            {
                // With no separator the index is -1, so the whole text becomes the topic and the
                // folder is empty.
                int lastslashindex = text.LastIndexOf(Path.DirectorySeparatorChar, text.Length - 1);
                string desttext = text.Substring(lastslashindex + 1, text.Length - (lastslashindex + 1));
                string desturl = lastslashindex >= 0 ? text.Substring(0, lastslashindex) : string.Empty;

                // The host receives the folder first and the topic second.
                mainApplication.ShowHelp(desturl, desttext);
            }
        }

        /// <summary>
        /// This property returns the matrix's "isdesign" metadata value.
        /// </summary>
        public string IsDesign
        {
            get
            {
                return isDesign;
            }
        }

        /// <summary>
        /// Copies the grid's level mode onto the check state of the View menu's Show Level entry.
        /// </summary>
        private void gridEditor_CheckedLevel(bool islevelmode)
        {
            ToolStripItem[] mnuMenu = mainApplication.GetMenu().GetMenuItemFromName("mnuView");
            if (mnuMenu != null)
            {
                ((ToolStripMenuItem)(mnuMenu[0] as ToolStripMenuItem).DropDownItems["emnuShowLevel"]).Checked = islevelmode;
            }
        }

        /// <summary>
        /// Enabled is assigned only when it differs from the requested state. Nothing happens if
        /// the View menu has no Show Level entry.
        /// </summary>
        private void gridEditor_EnableLevel(bool isEnable)
        {
            ToolStripItem[] mnuMenu = mainApplication.GetMenu().GetMenuItemFromName("mnuView");
            if (mnuMenu != null && ((mnuMenu[0] as ToolStripMenuItem).DropDownItems.ContainsKey("emnuShowLevel")))
            {
                if ((mnuMenu[0] as ToolStripMenuItem).DropDownItems["emnuShowLevel"].Enabled != isEnable)
                {
                    (mnuMenu[0] as ToolStripMenuItem).DropDownItems["emnuShowLevel"].Enabled = isEnable;
                }
            }
        }
        
        /// <summary>
        /// Relays the grid's deletion notice, with its type code and maximum number unchanged, to
        /// RowOrColumnDeleted subscribers. It does nothing when there are none.
        /// </summary>
        private void gridEditor_RowColumnDelete(int type, int maxNumber)
        {
            if (RowOrColumnDeleted != null)
                RowOrColumnDeleted(type, maxNumber);
        }

        /// <summary>
        /// Passes the range index straight to the grid, which handles the display.
        /// </summary>
        public void ShowSelectedRange(int index)
        {
            gridEditor.ShowSelectedRange = index;
        }

        /// <summary>
        /// Reports the layer currently selected in the grid, read live on each call.
        /// </summary>
        public int LayerIndex
        {
            get
            {
                return gridEditor.SelectedLayerIndex;
            }
        }

        /// <summary>
        /// Declared without override, so it hides Control.Focused. Through this type it reports the
        /// inner grid's focus rather than the user control's own.
        /// </summary>
        public bool Focused
        {
            get
            {
                return gridEditor.Focused;
            }
        }

        /// <summary>
        /// Like Focused, this hides Control.Focus. It moves focus to the inner grid and returns the
        /// grid's result.
        /// </summary>
        public bool Focus()
        {
            return gridEditor.Focus();
        }
        
        /// <summary>
        /// Reads and writes the grid's IsSelection flag directly; this control keeps no separate
        /// copy.
        /// </summary>
        public bool IsManualSelection
        {
            get
            {
                return gridEditor.IsSelection;
            }
            set
            {
                gridEditor.IsSelection = value;
            }
        }

        /// <summary>
        /// Refreshing the find controls amounts to asking the numeric range finder control to save
        /// its current state.
        /// </summary>
        private void UpdateFindControls()
        {
            ucNumericRangeFinder1.Save();
        }

        /// <summary>
        /// This and the following getters return stored configuration fields. The Font getters hand
        /// out the stored Font instances themselves, so callers share them.
        /// </summary>
        public string DateTimeFormat
        {
            get
            {
                return dateTimeFormat;
            }
        }

        public string DoubleFormat
        {
            get
            {
                return doubleFormat;
            }
        }
        
        public Color CategoryColor
        {
            get
            {
                return categoryColor;
            }
        }
        
        public Color RowHeaderColor
        {
            get
            {
                return rowHeaderColor;
            }
        }
        
        public Color ColumnHeaderColor
        {
            get
            {
                return columnHeaderColor;
            }
        }
        
        public Color MatrixNameColor
        {
            get
            {
                return matrixNameColor;
            }
        }

        public Font MatrixFont
        {
            get
            {
                return matrixFont;
            }
        }
        
        public Font RowHeaderFont
        {
            get
            {
                return rowHeaderFont;
            }
        }

        public Font ColumnHeaderFont
        {
            get
            {
                return columnHeaderFont;
            }
        }
        
        public int CategoryMaxNumber
        {
            get
            {
                return categoryMaxNumber;
            }
        }

        public int UndoSize
        {
            get
            {
                return undoSize;
            }
        }

        /// <summary>
        /// ShowStatusText is the only one of these settings with a setter, and the setter only
        /// stores the value.
        /// </summary>
        public bool ShowStatusText
        {
            get
            {
                return showStatusText;
            }
            set
            {
                showStatusText = value;
            }
        }

        /// <summary>
        /// Fetches this plugin's configuration dictionary from the host, keyed by the plugin name,
        /// and passes it to the overload that takes a dictionary.
        /// </summary>
        private void ApplyConfiguration()
        {
            Dictionary<string, string> dict;

            dict = mainApplication.GetConfiguration(ucGridEditor.pluginName);
            ApplyConfiguration(dict);
        }
    }
}
