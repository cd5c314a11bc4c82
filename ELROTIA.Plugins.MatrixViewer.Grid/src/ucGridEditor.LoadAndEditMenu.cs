/*
 * Applies a string-keyed configuration of colors, fonts, formats, popup sizes and limits to the
 * grid editor. It then pushes the formats into the grid and both finder controls. OnLoad always
 * wires grid events, but it builds the edit-menu dictionary, the toolstrip and the search-grid
 * header only in EditorImport mode. The enter, leave and paint handlers keep the host status bar
 * and menus in step with the control. The undo, redo, cut and copy handlers act on a focused
 * TextBox directly, on other focused controls through reflection, and then call CheckForClipboard.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;
using System.ComponentModel;
using System.Drawing.Imaging;
using ELROTIA.Interfaces;
using DataSelector;
using ELROTIA.Plugins.MatrixViewer;
using System.Drawing.Printing;
using System.Reflection;

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class ucGridEditor : UserControl, IMatrixViewer
    {
        #region IPlugin Members
        /// <summary>
        /// A null dictionary is replaced by ucOption.CreateDefaultConfig(). Every key is optional,
        /// and a missing key leaves the current field value unchanged. Keys are applied in order,
        /// so a malformed value throws partway through: keys read before it stay applied and keys
        /// after it are skipped, including the format push and header refresh at the end.
        /// </summary>
        public void ApplyConfiguration(Dictionary<string, string> data)
        {
            if (data == null)
                data = ucOption.CreateDefaultConfig();

            if (data.ContainsKey("CategoryColor"))
            {
                // Colors are parsed with the invariant culture through the standard Color
                // TypeConverter, so the stored text does not depend on the user's locale settings.
                TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(System.Drawing.Color));
                categoryColor = (System.Drawing.Color)colorConverter.ConvertFromInvariantString(data["CategoryColor"]);
                
            }

            if (data.ContainsKey("MatrixNameColor"))
            {
                TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(System.Drawing.Color));
                matrixNameColor = (System.Drawing.Color)colorConverter.ConvertFromInvariantString(data["MatrixNameColor"]);
                
            }

            if (data.ContainsKey("RowHeaderColor"))
            {
                TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(System.Drawing.Color));
                rowHeaderColor = (System.Drawing.Color)colorConverter.ConvertFromInvariantString(data["RowHeaderColor"]);
                
            }

            if (data.ContainsKey("ColumnHeaderColor"))
            {
                TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(System.Drawing.Color));
                columnHeaderColor = (System.Drawing.Color)colorConverter.ConvertFromInvariantString(data["ColumnHeaderColor"]);
                
            }
            if (data.ContainsKey("MatrixNameFont"))
            {
                // Fonts go through the Font TypeConverter with the invariant culture. The
                // resulting Font object replaces the field outright.
                TypeConverter fontConverter = TypeDescriptor.GetConverter(typeof(System.Drawing.Font));
                matrixFont = (System.Drawing.Font)fontConverter.ConvertFromInvariantString(data["MatrixNameFont"]);
                
            }

            if (data.ContainsKey("RowHeaderFont"))
            {
                TypeConverter fontConverter = TypeDescriptor.GetConverter(typeof(System.Drawing.Font));
                rowHeaderFont = (System.Drawing.Font)fontConverter.ConvertFromInvariantString(data["RowHeaderFont"]);
                
            }

            if (data.ContainsKey("ColumnHeaderFont"))
            {
                TypeConverter fontConverter = TypeDescriptor.GetConverter(typeof(System.Drawing.Font));
                columnHeaderFont = (System.Drawing.Font)fontConverter.ConvertFromInvariantString(data["ColumnHeaderFont"]);
                
            }
            if (data.ContainsKey("DoubleFormat"))
                doubleFormat = data["DoubleFormat"];
            
            if (data.ContainsKey("DateTimeFormat"))
                dateTimeFormat = data["DateTimeFormat"];

            // Both formats are pushed even if the dictionary set only one, so the unchanged field
            // value is sent again. The three refresh calls come after every color and font field
            // has been assigned.
            gridEditor.SetDateTimeFromat(dateTimeFormat);
            gridEditor.SetDoubleFormat(doubleFormat);
            
            gridEditor.RefreshColumnHeaderStyle();
            gridEditor.RefreshRowHeaderStyle();
            gridEditor.RefreshMatrixName();
            // Each finder's format is assigned only when it differs from dateTimeFormat, which
            // skips redundant property sets.
            if (ucDateTimeRangeFinder1.DisplayFormat != dateTimeFormat)
                ucDateTimeRangeFinder1.DisplayFormat = dateTimeFormat;
            if (ucSimpleFinder1.DateFormat != dateTimeFormat)
                ucSimpleFinder1.DateFormat = dateTimeFormat;

            string previewSize;
            string[] value;
            if (data.ContainsKey("PreviewShowSize"))
            {
                previewSize = data["PreviewShowSize"];
                // The size is written as width, a capital "X", then height. For example, "400X300"
                // splits into "400" and "300", giving Width 400 and Height 300. The split is
                // case-sensitive, so "400x300" yields one element and value[1] throws
                // IndexOutOfRangeException.
                value = previewSize.Split(new String[] {"X"}, StringSplitOptions.None);
                showPreview.Width = Convert.ToInt32(value[0]);
                showPreview.Height = Convert.ToInt32(value[1]);

            }
            string readOnlyEditorSize;
            string[] value1;
            if (data.ContainsKey("ReadOnlyEditorShowSize"))
            {
                readOnlyEditorSize = data["ReadOnlyEditorShowSize"];
                // Uses the same "WidthXHeight" parsing as PreviewShowSize, but applies it to the
                // read-only popup size.
                value1 = readOnlyEditorSize.Split(new String[] { "X" }, StringSplitOptions.None);
                showReadOnly.Width = Convert.ToInt32(value1[0]);
                showReadOnly.Height = Convert.ToInt32(value1[1]);

            }
            if (data.ContainsKey("CategoryMaxNumber"))
            {
                // Convert.ToInt32 throws FormatException on non-numeric text, which stops the rest
                // of this method.
                categoryMaxNumber = Convert.ToInt32(data["CategoryMaxNumber"]);
            }
            if (data.ContainsKey("UndoSize"))
            {
                undoSize = Convert.ToInt32(data["UndoSize"]);
            }
        }
        #endregion

        /// <summary>
        /// Mirrors the grid's current value into host status bar panels, and only in Editor mode.
        /// pos selects the panel.
        /// </summary>
        void gridEditor_ActualValue(object val, int pos)
        {
            if (Mode == EditMode.Editor)
            {
                // Panel 0 receives the raw text, or an empty string for null, and returns without
                // resetting the "Ready" text.
                if (pos == 0)
                {
                    if (val != null)
                        mainApplication.SetStatusBarText(val.ToString(), 0);
                    else
                        mainApplication.SetStatusBarText(string.Empty, 0);

                    return;
                }

                // The emptiness test uses the untrimmed text, so a value of spaces passes and
                // shows "Value: ". Example: val " 3.5 " with pos 2 puts "Value: 3.5" in panel 2,
                // then "Ready" in panel 0.
                if (val != null && val.ToString().CompareTo(string.Empty) != 0)
                    mainApplication.SetStatusBarText(string.Format("Value: {0}", val.ToString().Trim()), pos);
                else
                    mainApplication.SetStatusBarText(string.Empty, pos);

                mainApplication.SetStatusBarText("Ready", 0);

            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Outside EditorImport mode only the selection-change forwarding is wired, and the
            // method returns. The edit menu, toolstrip, other grid events and search grid are left
            // uninitialised.
            if (gridEditor.Mode != GridMode.EditorImport)
            {
                gridEditor.AfterSelectionChaged +=new GridEditor.SelectionChangeHandler(gridEditor_AfterSelectionChaged);
                base.OnLoad(e);
                return;
            }

            // Takes the first match for "mnuEdit" from the host menu. Indexing [0] throws if the
            // host returns no item.
            ToolStripItem[] subMemu = mainApplication.GetMenu().GetMenuItemFromName("mnuEdit");
            items = (ToolStripMenuItem)subMemu[0];

            // The edit items are built before the toolstrip.
            AddEditMenu();
            AddToolStrip();

            gridEditor.AfterSelectionTypeChaged += new GridEditor.SelectionTypeHandler(gridEditor_AfterSelectionTypeChaged);
            gridEditor.UpdateStatus += new GridEditor.UpdateStatusHandler(gridEditor_UpdateStatus);
            gridEditor.OnUndo += new GridEditor.UndoHandler(gridEditor_OnUndo);
            gridEditor.OnRedo += new GridEditor.RedoHandler(gridEditor_OnRedo);
            gridEditor.LayerSelectionChanged += new EventHandler(gridEditor_LayerSelectionChanged);
            gridEditor.ShowContextMenu += new GridEditor.ShowContextMenuHandler(gridEditor_ShowContextMenu);
            // Setting SelectedIndex to 0 requires the data-type combo to hold at least one item.
            cmbDataTypeSearch.SelectedIndex = 0;

            ucAdvanceMode1.SearchCriteria = ELROTIA.Plugins.MatrixViewer.SearchEnum.IgnoreNa;
            ucAdvanceMode1.Visible = false;

            // init search grid
            gridSearch.Rows.Count = 1;
            // The search grid has only its header row, with four columns. The first three are
            // autosized to their captions and centred. The fourth is left-aligned and keeps its
            // default width.
            gridSearch.Cols.Count = 4;

           gridSearch[0, 0] = "Row";
           gridSearch.Cols[0].TextAlign = TextAlignEnum.CenterCenter;
           gridSearch.AutoSizeCol(0);

           gridSearch[0, 1] = "Column";
           gridSearch.Cols[1].TextAlign = TextAlignEnum.CenterCenter;
           gridSearch.AutoSizeCol(1);

           gridSearch[0, 2] = "Value";
           gridSearch.Cols[2].TextAlign = TextAlignEnum.CenterCenter;
           gridSearch.AutoSizeCol(2);

           gridSearch[0, 3] = "No.of occurrence";
           gridSearch.Cols[3].TextAlign = TextAlignEnum.LeftCenter;

            // base.OnLoad runs last, so Load subscribers see the grid and search grid fully
            // prepared.
            base.OnLoad(e);
        }

        /// <summary>
        /// A fresh context menu is built from names on every request and shown at p, in gridEditor
        /// coordinates. Nothing appears while names is null.
        /// </summary>
        void gridEditor_ShowContextMenu(System.Drawing.Point p)
        {
            if (names != null)
            {
                ContextMenuStrip cmnu = CreateContextMenu(names);
                cmnu.Show(gridEditor, p.X, p.Y);
            }
        }

        /// <summary>
        /// Shows or hides levels according to the clicked item's Checked state. Senders that are
        /// not ToolStripMenuItem are ignored.
        /// </summary>
        void showLevels_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null)
            {
                gridEditor.ShowLevel(item.Checked);
            }
        }

        /// <summary>
        /// Forwards the grid's selected strings to UpdateRange only when a handler is attached and
        /// highlighting is on. s[0] and s[1] become its two arguments.
        /// </summary>
        void gridEditor_AfterSelectionChaged()
        {
            if (UpdateRange != null)
            {
                if (gridEditor.IsHighLight)
                {
                    string[][] s = gridEditor.GetSelectedString();
                    UpdateRange(s[0], s[1]);
                }
            }
        }

        void gridEditor_LayerSelectionChanged(object sender, EventArgs e)
        {
            if (strpEdit.Items["emnuLayer"] != null)
            {
                // The layer combo's text is set to the item at SelectedLayerIndex, so that index
                // must lie within the combo's items.
                strpEdit.Items["emnuLayer"].Text = (strpEdit.Items["emnuLayer"] as ToolStripComboBox).Items[gridEditor.SelectedLayerIndex].ToString();
            }
        }

        /// <summary>
        /// Builds editMenu keyed by item name. Dictionary.Add throws on a duplicate key, which is
        /// why each separator has its own key, "ToolStripSeparator1" to "ToolStripSeparator6". The
        /// Append and Insert parents and their children are all registered as entries. The Select
        /// and Sort children live only inside their parents' DropDownItems.
        /// </summary>
        private void AddEditMenu()
        {
            editMenu = new Dictionary<string,ToolStripItem>() ;

            ToolStripMenuItem emnuUndo = new ToolStripMenuItem("&Undo", FlexGrid.Properties.Resources.Undo_16, new EventHandler(OnUndoClick), Keys.Control | Keys.Z);
            emnuUndo.Name = "emnuUndo";
            // Undo starts disabled and Redo likewise. OnCutClick later enables Undo and disables
            // Redo in both this dictionary and strpEdit.
            emnuUndo.Enabled = false;
            editMenu.Add(emnuUndo.Name, emnuUndo);

            ToolStripMenuItem emnuRedo = new ToolStripMenuItem("&Redo", FlexGrid.Properties.Resources.Redo_16, new EventHandler(OnRedoClick), Keys.Control | Keys.Y);
            emnuRedo.Name = "emnuRedo";
            emnuRedo.Enabled = false;
            editMenu.Add(emnuRedo.Name, emnuRedo);
            editMenu.Add("ToolStripSeparator1", new ToolStripSeparator());
            

            ToolStripMenuItem emnuCut = new ToolStripMenuItem("C&ut", FlexGrid.Properties.Resources.Cut_16, new EventHandler(OnCutClick), Keys.Control | Keys.X);
            emnuCut.Name = "emnuCut";
            editMenu.Add(emnuCut.Name, emnuCut);

            ToolStripMenuItem emnuCopy = new ToolStripMenuItem("&Copy", FlexGrid.Properties.Resources.copy_16, new EventHandler(OnCopyClick), Keys.Control | Keys.C);
            emnuCopy.Name = "emnuCopy";
            editMenu.Add(emnuCopy.Name, emnuCopy);

            ToolStripMenuItem emnuCopySpecial = new ToolStripMenuItem("Copy with &Headers", FlexGrid.Properties.Resources.copy_16, new EventHandler(OnCopySpecialClick), Keys.Control | Keys.Shift | Keys.C);
            emnuCopySpecial.Name = "emnuCopySpecial";
            editMenu.Add(emnuCopySpecial.Name, emnuCopySpecial);

            ToolStripMenuItem emnuPaste = new ToolStripMenuItem("&Paste", FlexGrid.Properties.Resources.paste_16, new EventHandler(OnPasteClick), Keys.Control | Keys.V);
            emnuPaste.Name = "emnuPaste";
            editMenu.Add(emnuPaste.Name, emnuPaste);
            // The EnabledChanged handler attached here has an empty body.
            emnuPaste.EnabledChanged += new EventHandler(emnuPaste_EnabledChanged);

            ToolStripMenuItem emnuDelete = new ToolStripMenuItem("&Delete...", FlexGrid.Properties.Resources.Delete, new EventHandler(OnDeleteClick), Keys.Control | Keys.D);
            emnuDelete.Name = "emnuDelete";
            editMenu.Add(emnuDelete.Name, emnuDelete);

            editMenu.Add("ToolStripSeparator2", new ToolStripSeparator());

            ToolStripMenuItem emnuFindReplace = new ToolStripMenuItem("&Find and Replace", FlexGrid.Properties.Resources.Find_and_Replace, new EventHandler(OnFindReplaceClick), Keys.Control | Keys.H);
            emnuFindReplace.Name = "emnuFindReplace";
            editMenu.Add(emnuFindReplace.Name, emnuFindReplace);

            ToolStripMenuItem emnuGoTo = new ToolStripMenuItem("&Go To...", null, new EventHandler(OnGoToClick), Keys.Control | Keys.G);
            emnuGoTo.Name = "emnuGoTo";
            editMenu.Add(emnuGoTo.Name, emnuGoTo);

            editMenu.Add("ToolStripSeparator3", new ToolStripSeparator());

            ToolStripMenuItem emnuSelect = new ToolStripMenuItem("Se&lect", null);
            emnuSelect.Name = "emnuSelect";
            editMenu.Add(emnuSelect.Name, emnuSelect);
            
            ToolStripMenuItem emnuSelectRow = new ToolStripMenuItem("Select Ro&ws...", null, new EventHandler(OnSelectRowClick));
            emnuSelectRow.Name = "emnuSelectRow";
            emnuSelect.DropDownItems.Add(emnuSelectRow);

            ToolStripMenuItem emnuSelectColumn = new ToolStripMenuItem("Select Co&lumns...", null, new EventHandler(OnSelectColumnClick));
            emnuSelectColumn.Name = "emnuSelectColumn";
            emnuSelect.DropDownItems.Add(emnuSelectColumn);

            ToolStripMenuItem emnuSelectRange = new ToolStripMenuItem("Select Ra&nge...", null, new EventHandler(OnSelectRangeClick));
            emnuSelectRange.Name = "emnuSelectRange";
            emnuSelect.DropDownItems.Add(emnuSelectRange);

            ToolStripMenuItem emnuSelectAll = new ToolStripMenuItem("Select &All", FlexGrid.Properties.Resources.select_all_16, new EventHandler(OnSelectAllClick), Keys.Control | Keys.A);
            emnuSelectAll.Name = "emnuSelectAll";
            emnuSelect.DropDownItems.Add(emnuSelectAll);

            // This constructor overload takes text, image, click handler and name. A null handler
            // makes the parent only open its dropdown.
            ToolStripMenuItem emnuSort = new ToolStripMenuItem("&Sort", null, null, "emnuSort");
            emnuSort.DropDownItems.Add(new ToolStripMenuItem("&Ascending", FlexGrid.Properties.Resources.sort_ascending_16, new EventHandler(OnAscendingClick), "emnuAscending"));
            emnuSort.DropDownItems.Add(new ToolStripMenuItem("&Descending", FlexGrid.Properties.Resources.sort_descending_16, new EventHandler(OnDescendingClick), "emnuDescending"));
            editMenu.Add(emnuSort.Name, emnuSort);

            ToolStripMenuItem emnuAdd = new ToolStripMenuItem("App&end", null, new EventHandler(OnAddClick), "emnuAdd");
            ToolStripMenuItem emnuAddRowsCols = new ToolStripMenuItem("&Row(s)/Column(s)...", null, new EventHandler(OnAddRowsColsClick), "emnuAddRowsCols");
            emnuAdd.DropDownItems.Add(emnuAddRowsCols);
            editMenu.Add(emnuAddRowsCols.Name, emnuAddRowsCols);
            ToolStripMenuItem emnuAddCategory = new ToolStripMenuItem("Category Variable...", null, new EventHandler(OnAddCategoryClick), "emnuAddCategory");
            emnuAdd.DropDownItems.Add(emnuAddCategory);
            editMenu.Add(emnuAddCategory.Name, emnuAddCategory);
            editMenu.Add(emnuAdd.Name, emnuAdd);

            ToolStripMenuItem emnuInsert = new ToolStripMenuItem("&Insert", null, new EventHandler(OnInsertClick), "emnuInsert");
            ToolStripMenuItem emnuInsertRowsCols = new ToolStripMenuItem("&Row(s)/Column(s)...", null, new EventHandler(OnInsertRowsColsClick), "emnuInsertRowsCols");
            emnuInsert.DropDownItems.Add(emnuInsertRowsCols);
            editMenu.Add(emnuInsertRowsCols.Name, emnuInsertRowsCols);
            ToolStripMenuItem emnuInsertCategory = new ToolStripMenuItem("Category Variable...", null, new EventHandler(OnInsertCategoryClick), "emnuInsertCategory");
            emnuInsert.DropDownItems.Add(emnuInsertCategory);
            editMenu.Add(emnuInsertCategory.Name, emnuInsertCategory);
            editMenu.Add(emnuInsert.Name, emnuInsert);
            editMenu.Add("ToolStripSeparator4", new ToolStripSeparator());

            ToolStripMenuItem emnuSplitCategory = new ToolStripMenuItem("Split Category &Variable", null, new EventHandler(OnSplitCategoryClick));
            emnuSplitCategory.Name = "emnuSplitCategory";
            // Split is enabled from HasCategoryColumn once, at build time. Nothing in this method
            // re-evaluates it later.
            if (gridEditor.HasCategoryColumn)
            {
                emnuSplitCategory.Enabled = true;
            }
            else
            {
                emnuSplitCategory.Enabled = false;
            }
            editMenu.Add(emnuSplitCategory.Name, emnuSplitCategory);

            ToolStripMenuItem emnuDataType = new ToolStripMenuItem("Change Data &Type", null, null, "emnuDataType");
            emnuDataType.DropDownItems.Add(new ToolStripMenuItem("&Text", null, new EventHandler(OnStringClick), "emnuString"));
            emnuDataType.DropDownItems.Add(new ToolStripMenuItem("&Numeric", null, new EventHandler(OnDoubleClick), "emnuDouble"));
            emnuDataType.DropDownItems.Add(new ToolStripMenuItem("&Date-time", null, new EventHandler(OnDateTimeClick), "emnuDateTime"));
            emnuDataType.DropDownItems.Add(new ToolStripMenuItem("&Category...", null, new EventHandler(OnCategoryClick), "emnuCategory"));
            editMenu.Add(emnuDataType.Name, emnuDataType);

            // This overload takes a name instead of shortcut keys, so Ctrl+E is assigned
            // separately on the next line.
            ToolStripMenuItem emnuDefineRange = new ToolStripMenuItem("&Define Range...", FlexGrid.Properties.Resources.DefineRange, new EventHandler(OnDefineRangeClick), "emnuDefineRange");
            emnuDefineRange.ShortcutKeys = Keys.Control | Keys.E;
            editMenu.Add("emnuDefineRange", emnuDefineRange);

            // Group rows and Create Range are added directly under literal keys that match their
            // item names.
            editMenu.Add("emnuAddRowSets", new ToolStripMenuItem("&Group rows...", null, new EventHandler(OnAddRowSetsClick), "emnuAddRowSets"));
            editMenu.Add("emnuCreateRange", new ToolStripMenuItem("&Create Range", null, new EventHandler(OnCreateRangeClick), "emnuCreateRange"));
            
            editMenu.Add("ToolStripSeparator5", new ToolStripSeparator());

            editMenu.Add("emnuMakeHeader", new ToolStripMenuItem("&Make Header", null, new EventHandler(OnMakeHeaderClick), "emnuMakeHeader"));

            ToolStripMenuItem emnuAddHeader = new ToolStripMenuItem("A&dd Header", null, null, "emnuAddHeader");
            emnuAddHeader.DropDownItems.Add(new ToolStripMenuItem("&Right", null, new EventHandler(OnRightClick), "emnuRight"));
            emnuAddHeader.DropDownItems.Add(new ToolStripMenuItem("&Left", null, new EventHandler(OnLeftClick), "emnuLeft"));
            emnuAddHeader.DropDownItems.Add(new ToolStripMenuItem("&Above", null, new EventHandler(OnUpClick), "emnuUp"));
            emnuAddHeader.DropDownItems.Add(new ToolStripMenuItem("&Below", null, new EventHandler(OnDownClick), "emnuDown"));
            editMenu.Add(emnuAddHeader.Name, emnuAddHeader);
            editMenu.Add("ToolStripSeparator6", new ToolStripSeparator());


            //--change mode--
            ToolStripMenuItem emnuEditModeMenu = new ToolStripMenuItem("Edit Mode", FlexGrid.Properties.Resources.Edit_24x24, new EventHandler(OnEditModeMenuClick));
            emnuEditModeMenu.Name = "emnuEditModeMenu";
            // With readonlyopen the item keeps the text "Edit Mode" and Tag false. Otherwise it
            // shows "ReadOnly Mode" with the read-only image and Tag true. The tooltip is the same
            // in both cases.
            if (readonlyopen)
            {
                emnuEditModeMenu.Tag = false;
            }
            else
            {
                emnuEditModeMenu.Tag = true;
                emnuEditModeMenu.Text = "ReadOnly Mode";
                emnuEditModeMenu.Image = FlexGrid.Properties.Resources.ReadOnly24x24;
            }

            emnuEditModeMenu.ToolTipText = "Change mode to editor.";
            editMenu.Add(emnuEditModeMenu.Name, emnuEditModeMenu);
        }

        void emnuPaste_EnabledChanged(object sender, System.EventArgs e)
        {
        }

        void items_DropDownClosed(object sender, System.EventArgs e)
        {
            // Create Range is shown again whenever the dropdown closes, undoing the hide done in
            // items_DropDownOpening.
            if (editMenu["emnuCreateRange"] != null)
            {
                editMenu["emnuCreateRange"].Visible = true;
            }
        }

        void items_DropDownOpening(object sender, System.EventArgs e)
        {
            // Create Range is hidden while the dropdown is open, so it is not offered from the
            // host Edit menu.
            if (editMenu["emnuCreateRange"] != null)
            {
                editMenu["emnuCreateRange"].Visible = false;
            }
        }

        /// <summary>
        /// Writes the data size, excluding fixed rows and columns, to status panel 1. Example: 11
        /// rows with 1 fixed and 6 columns with 1 fixed give "10 X 5". The condition reduces to
        /// Editor mode or showStatusText being true.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (gridEditor != null)
            {
                if (Mode == EditMode.Editor ||
                    (Mode != EditMode.Editor && showStatusText))
                {
                    mainApplication.SetStatusBarText(string.Format("{0} X {1}",
                        gridEditor.Rows.Count - gridEditor.Rows.Fixed,
                        gridEditor.Cols.Count - gridEditor.Cols.Fixed), 1);
                }
            }
        }

        /// <summary>
        /// Editor mode shows "Readonly" or "Editable" from AllowEditing. LayerImport mode restores
        /// the host's default toolbars. The size panel is refreshed in every mode, without the
        /// showStatusText check used in OnPaint.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            if (Mode == EditMode.Editor)
            {
                if (!gridEditor.AllowEditing)
                {
                    UpdateEditorModeStatus("Readonly");
                }
                else
                {
                    UpdateEditorModeStatus("Editable");
                }
            }

            if (Mode == EditMode.LayerImport)
            {
                mainApplication.RestoreDefaultToolbars();
            }

            mainApplication.SetStatusBarText(string.Format("{0} X {1}",
                        gridEditor.Rows.Count - gridEditor.Rows.Fixed,
                        gridEditor.Cols.Count - gridEditor.Cols.Fixed), 1);

            base.OnEnter(e);
        }

        /// <summary>
        /// In Editor mode, Update() runs its teardown before the mode status is cleared, ahead of
        /// base.OnLeave.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            if (Mode == EditMode.Editor)
            {
                Update();
                UpdateEditorModeStatus(string.Empty);
            }
            base.OnLeave(e);
        }

        /// <summary>
        /// This private method hides Control.Update, so unqualified calls in this class land here.
        /// UpdateMatrix runs in every mode. In Editor mode the method also restores the host's Edit
        /// and View menus and clears the highlight and both selection lists. It then refreshes and
        /// clears status panel 2.
        /// </summary>
        private void Update()
        {
            UpdateMatrix();

            if (Mode == EditMode.Editor)
            {
                ucAdvanceMode1.IsRestrictedToSelection = false;
                // restore edit menu
                mainApplication.RestoreMenu("mnuEdit");

                // restore view menu
                mainApplication.RestoreMenu("mnuView");

                // hide toolstrip
                if (!isOnLayer)
                {
                    // The edit and plot toolstrips are removed together, and only when isOnLayer
                    // is false.
                    List<ToolStrip> allToolStrip = new List<ToolStrip>();
                    allToolStrip.AddRange(new ToolStrip[] { strpEdit, strpPlot });
                    mainApplication.RemoveToolbar(allToolStrip);
                }

                if (Mode == EditMode.Editor)
                {
                    gridEditor.IsHighLight = false;
                    gridEditor.SelectedColumnList.Clear();
                    gridEditor.SelectedRowList.Clear();
                }

                Refresh();
                mainApplication.SetStatusBarText(string.Empty, 2);
            }
        }

        /// <summary>
        /// A focused TextBox gets its own Undo and the grid is left alone. Otherwise any exception
        /// from the grid's Undo is swallowed, so a failed undo gives no feedback.
        /// </summary>
        private void OnUndoClick(object sender, EventArgs e)
        {
            if (ActiveControl is TextBox)
            {
                (ActiveControl as TextBox).Undo();
                return;
            }
            try
            {
                gridEditor.Undo();
            }
            catch
            { }
        }

        /// <summary>
        /// Grid cell editing is ended before the TextBox check, so it happens even when a TextBox
        /// has focus. For a TextBox nothing further is done. Exceptions from the grid's Redo are
        /// swallowed.
        /// </summary>
        private void OnRedoClick(object sender, EventArgs e)
        {
            if (gridEditor.IsInEditMode) gridEditor.IsInEditMode = false;
            if (ActiveControl is TextBox)
            {
                return;
            }
            try
            {
                gridEditor.Redo();
            }
            catch
            { }
        }

        /// <summary>
        /// After a cut, Undo is enabled and Redo disabled in both editMenu and strpEdit. The
        /// ContainsKey checks tolerate either collection lacking those items.
        /// </summary>
        private void OnCutClick(object sender, EventArgs e)
        {
            if (ActiveControl is TextBox)
            {
                (ActiveControl as TextBox).Cut();
                if (editMenu.ContainsKey("emnuUndo")) editMenu["emnuUndo"].Enabled = true;
                if (strpEdit != null && strpEdit.Items.ContainsKey("emnuUndo")) strpEdit.Items["emnuUndo"].Enabled = true;
                if (editMenu.ContainsKey("emnuRedo")) editMenu["emnuRedo"].Enabled = false;
                if (strpEdit != null && strpEdit.Items.ContainsKey("emnuRedo")) strpEdit.Items["emnuRedo"].Enabled = false;
            }
            else
            {
                try
                {
                    // Looks up a public method named Cut on the focused control and invokes it
                    // with no arguments. A missing method is skipped. A null ActiveControl, an
                    // ambiguous overload or a method needing parameters throws, and the empty
                    // catch swallows it, so the undo state is then left as it was.
                    MethodInfo method = this.ActiveControl.GetType().GetMethod("Cut");
                    if (method != null)
                    {
                        method.Invoke(this.ActiveControl, null);
                        if (editMenu.ContainsKey("emnuUndo")) editMenu["emnuUndo"].Enabled = true;
                        if (strpEdit != null && strpEdit.Items.ContainsKey("emnuUndo")) strpEdit.Items["emnuUndo"].Enabled = true;
                        if (editMenu.ContainsKey("emnuRedo")) editMenu["emnuRedo"].Enabled = false;
                        if (strpEdit != null && strpEdit.Items.ContainsKey("emnuRedo")) strpEdit.Items["emnuRedo"].Enabled = false;
                    }
                }
                catch
                { }
            }
            // CheckForClipboard runs after every path, whether or not anything was cut.
            CheckForClipboard();
        }

        /// <summary>
        /// Copy follows the same TextBox-or-reflection routing as cut. Copying changes no data, so
        /// the undo and redo items are left as they are.
        /// </summary>
        private void OnCopyClick(object sender, EventArgs e)
        {
            if (ActiveControl is TextBox)
            {
                (ActiveControl as TextBox).Copy();
            }
            else
            {
                try
                {
                    MethodInfo method = this.ActiveControl.GetType().GetMethod("Copy");
                    if (method != null)
                    {
                        method.Invoke(this.ActiveControl, null);
                    }
                }
                catch
                { }
            }
            CheckForClipboard();
        }

        private void OnCopySpecialClick(object sender, EventArgs e)
        {
            // Copy with headers always goes to the grid, whichever control has focus.
            gridEditor.CopyWithHeader();
            CheckForClipboard();
        }
    }
}
