/*
 * Implements the matrix-viewer and plugin contracts for a grid control, plus its edit toolstrip,
 * mode switch and find/replace handlers. SetMatrix chooses what the wrapped gridEditor shows: a
 * one-cell warning matrix for empty data or oversized previews, or the real matrix opened
 * read-only or editable depending on its cell count. It records flags (isWmatrix,
 * isReadOnlyMatrix, readonlyopen) that AddToolStrip reads to set button states. Toolstrip items
 * use the same names as the editMenu keys, so the menu helpers find both by name. The find/replace
 * handlers share FindAllMode and isNextClick and read results back from gridSearch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using C1.Win.C1FlexGrid;
using FlexGrid;

namespace ELROTIA.Plugins.MatrixViewer
{
	public partial class ucGridEditor : UserControl, IMatrixViewer, IPlugin
	{
		#region IMatrixViewer Members

		/// <summary>
		/// Sets the input matrix for the viewer
		/// </summary>
		/// <param name="mat">The matrix to be shown</param>
		/// <returns>true if the input is successfully set</returns>
		public bool SetMatrix(IMatrix mat)
		{
			// Cleared on every call so that only the two warning branches below leave it set.
			isWmatrix = false;
			if (mat == null)
				return false;
			// A matrix with zero rows or zero columns is never handed to the grid; a non-editable
			// 1x1 warning matrix with no headers carrying the text "No data." is shown instead,
			// and this.mat keeps its old value.
			if (mat.GetSize(0) == 0 || mat.GetSize(1) == 0)
			{
				IMatrix matrix = new Matrix("Warning matrix", DataType.Warning, new long[2] { 1, 1 });
				matrix.SetHeaderCount(0, 0);
				matrix.SetHeaderCount(1, 0);
				matrix.SetEditable(false);
				matrix.SetMetadata("viewer", "grideditor");
				matrix.SetMetadata("type", "warnings");
				// A zero-filled two-element index is position (0,0), the only cell of the 1x1
				// warning matrix.
				matrix.SetElement("No data.", new long[2]);
				gridEditor.SetMatrix(matrix, false);
					isWmatrix = true;
			}
			else
			{
				this.mat = mat;
				// In full editor mode the matrix is always shown, opening read-only when large; in
				// other modes it is shown read-only for range matrices, or replaced by a warning
				// when it exceeds the preview threshold.
				if (gridEditor.Mode == GridEditor.GridEditorMode.GridEditor)
				{
				isReadOnlyMatrix = !mat.IsEditable();
						// The cell count is compared with the area of showReadOnly. For example, a
						// 300x400 matrix has 120000 cells; against a 100x100 threshold (10000) it
						// opens read-only and readonlyopen becomes true, which AddToolStrip uses
						// to set the edit-mode button.
						if (mat.GetSize(0) * mat.GetSize(1) > showReadOnly.Width * showReadOnly.Height)
					{
						gridEditor.SetMatrix(mat, true);
						readonlyopen = true;
						}
						else
						{
						gridEditor.SetMatrix(mat, false);
						readonlyopen = false;
					}
					// The "isresponse" metadata is read only when Mode is 0; otherwise isResponse
					// keeps its previous value.
					if (Mode == 0)
					{
						isResponse = mat.GetMetadata("isresponse");
					}
					SetClipboardViewer(this.Handle);
			}
			else if (mat.GetMetadata("israngetype") != null && string.Compare(mat.GetMetadata("israngetype"), "y") == 0)
			{
				// Range-type matrices (metadata "israngetype" equal to "y") are shown read-only
				// outside editor mode, whatever their size.
				gridEditor.SetMatrix(mat, true);
					}
					else
					{
						// Same cell-count test as in editor mode, but against showPreview, and an
						// oversized matrix is not shown at all; the warning matrix takes its place
						// and isWmatrix is set.
						if (mat.GetSize(0) * mat.GetSize(1) > showPreview.Width * showPreview.Height)
						{
							IMatrix matrix = new Matrix("Warning matrix", DataType.Warning, new long[2] { 1, 1 });
							matrix.SetHeaderCount(0, 0);
							matrix.SetHeaderCount(1, 0);
							matrix.SetEditable(false);
							matrix.SetMetadata("viewer", "grideditor");
							matrix.SetMetadata("type", "warnings");
							matrix.SetElement("Preview disable for this data.", new long[2]);
							gridEditor.SetMatrix(matrix, false);
							isWmatrix = true;
						}
						else
						{
							gridEditor.SetMatrix(mat, false);
						}
					}
				}
				return true;
			}
		/// <summary>
		/// Sets the matrix and metadata items for the viewer
		/// </summary>
		/// <param name="mat">The matrix to be shown</param>
		/// <param name="metaData">Additional data that helps in showing the matrix</param>
		/// <returns>true if the input is successfully set</returns>
		public bool SetMatrix(IMatrix mat, Dictionary<string, string> metaData)
		{
			// The matrix is stored here as well, so this.mat is updated even when the overload
			// below takes the empty-matrix branch, which leaves this.mat alone.
			this.mat = mat;
			metadata = metaData;
			return SetMatrix(mat);
		}

		/// <summary>
		/// Typically shows a sub-dialog to modify some viewer-specific options
		/// </summary>
		/// <param name="viewerSelType">The selected (current) type of data selection in the matrix viewer</param>
		/// <returns></returns>
		public bool ShowViewerDialog(ELROTIA.Interfaces.SelectionType viewerSelType)
		{
			// No viewer options dialog exists, so this always reports that nothing was shown.
			return false;
		}

		/// <summary>
		/// Gets the matrix of the viewer
		/// </summary>
		/// <returns>The matrix in the viewer</returns>
		public IMatrix GetMatrix()
		{
			return gridEditor.GetMatrix();
		}
		/// <summary>
		/// Gets the selection type of the viewer
		/// </summary>
		/// <returns><see cref="ELROTIA.Interfaces.SelectionType"/></returns>
		public ELROTIA.Interfaces.SelectionType GetSelectionType()
		{
			// Translates the grid's selection kind into the interface enum. The grid's Row kind is
			// reported as Column and its Column kind as Row.
			if (gridEditor.SelectedType == SelectionType.None)
				return ELROTIA.Interfaces.SelectionType.None;
			if (gridEditor.SelectedType == SelectionType.Row)
				return ELROTIA.Interfaces.SelectionType.Column;
			if (gridEditor.SelectedType == SelectionType.Column)
				return ELROTIA.Interfaces.SelectionType.Row;
			if (gridEditor.SelectedType == SelectionType.Cell)
			{
				// A cell selection counts as a single Element only when exactly one row and one
				// column are selected; any larger block is Multiple.
				if (gridEditor.SelectedRowList.Count == 1 && gridEditor.SelectedColumnList.Count == 1)
					return ELROTIA.Interfaces.SelectionType.Element;
				else
				{
					return ELROTIA.Interfaces.SelectionType.Multiple;
				}
			}
			// Any selection kind not handled above falls back to Element.
			return ELROTIA.Interfaces.SelectionType.Element;
		}

		public string GetName()
		{
			return "grideditor";
		}

		public List<int>[] GetSelection()
		{
			return gridEditor.GetSelection();
		}

		public void SetSelection(List<int>[] list)
		{
			gridEditor.SetSelection(list);
		}

		public void Undo()
		{
			gridEditor.Undo();		
		}

		public void Redo()
		{
			gridEditor.Redo();
		}
		/// <summary>
		/// Sets the matrix range from another matrix
		/// </summary>
		/// <param name="range">The matrix range to be shown</param>
		/// <returns>true if the range is successfully set</returns>
		public bool SetMatrixRange(MatrixRange range)
		{
			if (range == null || range.ParentMatrix == null)
				return false;
			matrixRange = range;
			IMatrix matrix = range.GetAsMatrix(false);
			matrix.SetName(range.Name);
			return SetMatrix(matrix);
		}

		public MatrixRange GetMatrixRange()
		{
			return matrixRange;
		}

		/// <summary>
		/// turns on readonly property
		/// </summary>
		public void SetReadonly(bool value)
		{
			// Only 2-D matrices are affected; for other dimensions the editing state is left
			// unchanged.
			if (gridEditor.MatrixDimension == 2)
			{
				gridEditor.AllowEditing = !value;
			}
		}


		void IMatrixViewer.Refresh(Dictionary<string, string> type)
		{
			// Each key is checked separately, so a single call can both repaint and reapply
			// configuration; a value other than "T" is ignored.
			if (type.ContainsKey("paint") && type["paint"] == "T")
			{
				Invalidate();
			}
			if (type.ContainsKey("config_change") && type["config_change"] == "T")
			{
				ApplyConfiguration();
			}
		}
		#endregion
		#region IPlugin Members

		public string GetShortName()
		{
			return "GridEditor";
		}

		public string GetDescription()
		{
			return "Load the matrix";
		}

		public string GetMenuText()
		{
			return null;
		}

		public string GetHintText()
		{
			return null;
		}

		public bool Initialize(IApplication app)
		{
			// Stored before anything can throw, because later handlers call mainApplication for
			// menus, audit, printing and the status bar.
			this.mainApplication = app;
			if (gridEditor != null)
			{
				gridEditor.App = app;
			}
			try
			{
				// Registers the option page and loads saved settings; if either step throws,
				// ApplyConfiguration(null) runs instead, so Initialize still returns true.
				ucOption opt = new ucOption(app, this);
				app.AddOptionControl(opt);
				Dictionary<string, string> data = app.GetConfiguration(pluginName);
				if (data != null)
				{
					ApplyConfiguration(data);
				}
				else
				{
					ApplyConfiguration();
				}
			}
			catch
			{
				ApplyConfiguration(null);
			}

			return true;
		}

		public void Terminate()
		{
			// Passing false makes the designer Dispose skip disposing components and forward false
			// to the base control.
			Dispose(false);
		}

		public string GetVersion()
		{
			return "1.0";
		}

		public Image GetIcon()
		{
			return null;
		}

		public bool Activate(Dictionary<string, string> parameter)
		{
			return true;
		}

		void IPlugin.Refresh(Dictionary<string, string> type)
		{
		}
		#endregion

		#region AddonFunctions

		private void CheckForClipboard()
		{
			IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
		   if (items != null)
		   {
				// Paste stays enabled only when the clipboard holds string, Single or DateTime
				// data, or the grid has no data rows or no data columns (count equals the fixed
				// count), and only if the grid is editable and not a range editor.
				if (((data != null) && (data.GetDataPresent(typeof(System.String)) || data.GetDataPresent(typeof(System.Single)) || data.GetDataPresent(typeof(System.DateTime)))) || (gridEditor.Rows.Count == gridEditor.Rows.Fixed || gridEditor.Cols.Count == gridEditor.Cols.Fixed))
				{
					// Range editors and non-editable grids disable Paste in both the edit menu and
					// the toolstrip even when the clipboard holds usable data.
					if (gridEditor.IsRangeEditor || !gridEditor.AllowEditing)
					{
						if (editMenu.ContainsKey("emnuPaste"))
						editMenu["emnuPaste"].Enabled = false;
						if (strpEdit != null && strpEdit.Items.ContainsKey("emnuPaste"))
						strpEdit.Items["emnuPaste"].Enabled = false;
					}
					else
					{
						if (editMenu.ContainsKey("emnuPaste"))
							editMenu["emnuPaste"].Enabled = true;
						if (strpEdit != null && strpEdit.Items.ContainsKey("emnuPaste"))
							strpEdit.Items["emnuPaste"].Enabled = true;
					}
				}
				else
				{
					if (editMenu.ContainsKey("emnuPaste"))
					editMenu["emnuPaste"].Enabled = false;
					if (strpEdit != null && strpEdit.Items.ContainsKey("emnuPaste"))
					strpEdit.Items["emnuPaste"].Enabled = false;
				}
			}
		}

		private void ChangeMenuStatus(bool status)
		{
			// Nothing changes when items is null or editMenu is empty; otherwise Plot, Delete,
			// Select, GoTo, Sort, DataType and DefineRange are all set to the same status.
			if (items != null && editMenu.Count > 0)
			{
				if (items.DropDownItems.ContainsKey("emnuPlot"))
				{
					items.DropDownItems["emnuPlot"].Enabled = status;
				}

				if (editMenu.ContainsKey("emnuDelete"))
					editMenu["emnuDelete"].Enabled = status;
				if (editMenu.ContainsKey("emnuSelect"))
					editMenu["emnuSelect"].Enabled = status;
				if (editMenu.ContainsKey("emnuGoTo"))
					editMenu["emnuGoTo"].Enabled = status;
				if (editMenu.ContainsKey("emnuSort"))
					editMenu["emnuSort"].Enabled = status;
				if (editMenu.ContainsKey("emnuDataType"))
					editMenu["emnuDataType"].Enabled = status;
				if (editMenu.ContainsKey("emnuDefineRange"))
					editMenu["emnuDefineRange"].Enabled = status;
			}
		}
		#endregion
		#region Edit Mode methods
		/// <summary>
		/// This function adds the Toolstrips tools
		/// Undo,Redo,cut,copy.paste,delete,print,findreplace
		/// </summary>
		private void AddToolStrip()
		{
			// A new toolstrip replaces strpEdit on each call; item names match the editMenu keys
			// so other helpers can find the same command in both places.
			strpEdit = new ToolStrip();
			strpEdit.GripStyle = ToolStripGripStyle.Hidden;
			ToolStripButton btnUndo = new ToolStripButton(null, FlexGrid.Properties.Resources.Undo_24, OnUndoClick);
			btnUndo.ToolTipText = "Undo (Ctrl + Z)";
			btnUndo.Name = "emnuUndo";
			// Undo and Redo start disabled.
			btnUndo.Enabled = false;
			strpEdit.Items.Add(btnUndo);
			ToolStripButton btnRedo = new ToolStripButton(null, FlexGrid.Properties.Resources.Redo_24, OnRedoClick);
			btnRedo.ToolTipText = "Redo (Ctrl + Y)";
			btnRedo.Name = "emnuRedo";
			btnRedo.Enabled = false;
			strpEdit.Items.Add(btnRedo);
			strpEdit.Items.Add(new ToolStripSeparator());
			ToolStripButton btnCut = new ToolStripButton(null, FlexGrid.Properties.Resources.Cut_24, OnCutClick);
			btnCut.Name = "emnuCut";
			btnCut.ToolTipText = "Cut (Ctrl + X)";
			strpEdit.Items.Add(btnCut);
			ToolStripButton btnCopy = new ToolStripButton(null, FlexGrid.Properties.Resources.copy_24, OnCopyClick);
			btnCopy.Name = "emnuCopy";
			btnCopy.ToolTipText = "Copy (Ctrl + C)";
			strpEdit.Items.Add(btnCopy);
			ToolStripButton btnPaste = new ToolStripButton(null, FlexGrid.Properties.Resources.paste_24, OnPasteClick);
			btnPaste.Name = "emnuPaste";
			btnPaste.ToolTipText = "Paste (Ctrl + V)";
			strpEdit.Items.Add(btnPaste);
			ToolStripButton btnDelete = new ToolStripButton(null, FlexGrid.Properties.Resources.Delete, OnDeleteClick);
			btnDelete.Name = "emnuDelete";
			btnDelete.ToolTipText = "Delete (Ctrl + D)";
			strpEdit.Items.Add(btnDelete);
			strpEdit.Items.Add(new ToolStripSeparator());
			ToolStripButton btnPrint = new ToolStripButton(null, FlexGrid.Properties.Resources.print_24, OnPrintClick);
			btnPrint.Name = "emnuPrint";
			btnPrint.ToolTipText = "Print (Ctrl + P)";
			strpEdit.Items.Add(btnPrint);
			// The layer selector is added only for 3-D matrices; each entry's list index is what
			// box_SelectedIndexChanged passes on as SelectedLayerIndex.
			if (gridEditor.MatrixDimension == 3)
			{
				ToolStripComboBox box = new ToolStripComboBox();
				box.MouseEnter += new EventHandler(box_MouseEnter);
				box.MouseLeave += new EventHandler(box_MouseLeave);
				box.DropDownStyle = ComboBoxStyle.DropDownList;
				box.Name = "emnuLayer";
				strpEdit.Items.Add(box);
				box.SelectedIndexChanged += new EventHandler(box_SelectedIndexChanged);
				// Each header row of dimension 2 adds one entry per element, so several header
				// rows add several sets of entries in sequence.
				for (int j = 0; j < gridEditor.GetMatrix().GetHeaderCount(2); j++)
				{
					object[] strLayerArray = gridEditor.GetMatrix().GetHeaders(2, j);
					if (strLayerArray != null)
					{
						for (int i = 0; i < strLayerArray.GetLength(0); i++)
						{
							if (strLayerArray[i] != null && strLayerArray[i].ToString().CompareTo(string.Empty) != 0)
							{
								box.Items.Add(strLayerArray[i].ToString());
							}
							else
							{
								// An empty or null header gets a generated name; for example, the
								// third element with layer name "Layer" becomes "Layer:3", the
								// number being the 1-based position within that header array.
								box.Items.Add(GetMatrix().GetLayerName() + ":" + Convert.ToString(i + 1));
							}
						}

					}
				}
				// The "showlayer" metadata picks the entry shown at start; text that does not
				// parse as an integer falls back to entry 0.
				int showLevel = 0;
				if (gridEditor.GetMatrix().GetMetadata("showlayer") != null)
					showLevel = Int32.TryParse(gridEditor.GetMatrix().GetMetadata("showlayer").ToString(), out showLevel) ? showLevel : 0;
				box.Text = box.Items[showLevel].ToString();
			}
			ToolStripButton btnShowColor = new ToolStripButton(null, FlexGrid.Properties.Resources.Hide_24x24, OnShowColorClick);
			btnShowColor.Name = "emnuShowColor";
			// The Tag holds the next action: false means a click hides the range colours. The
			// button is enabled only when the grid has sets.
			btnShowColor.Tag = false;
			if (gridEditor.HasSets)
				btnShowColor.Enabled = true;
			else
				btnShowColor.Enabled = false;
			btnShowColor.ToolTipText = "Hide range color";
			strpEdit.Items.Add(btnShowColor);
			strpEdit.Items.Add(new ToolStripSeparator());
			ToolStripButton btnFindWindow = new ToolStripButton(null, FlexGrid.Properties.Resources.Find_and_Replace, OnFindReplaceClick);
			btnFindWindow.Name = "emnuFindReplace";
			btnFindWindow.ToolTipText = "Find and Replace (Ctrl + H)";
			strpEdit.Items.Add(btnFindWindow);
			ToolStripButton btnDefineRange = new ToolStripButton(null, FlexGrid.Properties.Resources.DefineRange, OnDefineRangeClick);
			btnDefineRange.Name = "emnuDefineRange";
			btnDefineRange.ToolTipText = "Define Range (Ctrl + E)";
			strpEdit.Items.Add(btnDefineRange);
			strpEdit.Items.Add(new ToolStripSeparator());
			ToolStripButton btnEditMode = new ToolStripButton(null, FlexGrid.Properties.Resources.Edit_24x24, OnEditModeClick);
			btnEditMode.Name = "emnuEditMode";
			if (isReadOnlyMatrix)
				btnEditMode.Enabled = false;
			// The Tag means "a click switches to read-only". A matrix opened read-only gets false
			// and keeps the Edit icon; an editable one gets true and shows the ReadOnly icon.
			if (readonlyopen)
			{
				btnEditMode.Tag = false;
				
			}
			else
			{
				btnEditMode.Tag = true;
				btnEditMode.Image = FlexGrid.Properties.Resources.ReadOnly24x24;
			}
			btnEditMode.ToolTipText = "Change mode";
			strpEdit.Items.Add(btnEditMode);
	   
			strpPlot = new ToolStrip();
			ToolStripMenuItem toolstripmenuitem = new ToolStripMenuItem("&Plot", null, null, "emnuPlot");
			// Rebuilds the plot strip from the host's "mnuPlot" menu; only
			// ClonableToolStripMenuItem entries are copied, and the local items here hides the
			// field of the same name.
			ToolStripItem[] editItems = mainApplication.GetMenu().GetMenuItemFromName("mnuPlot");
			if (editItems != null && editItems.Length > 0)
			{
				ToolStripItemCollection items = ((ToolStripMenuItem)editItems[0]).DropDownItems;
				foreach (var i in items)
				{
					if (i is ClonableToolStripMenuItem)
					{
						var m = ((ClonableToolStripMenuItem)i).Clone();
						m.Enabled = true;
						// The ampersand mnemonic markers are removed, the tooltip shows the name
						// plus shortcut, and items with an image show the icon only.
						m.Text = m.Text.Replace("&", string.Empty);
						m.ToolTipText = string.Format("{0} {1}", m.Text, m.ShortcutKeyDisplayString);
						if (m.Image != null)
							m.Text = string.Empty;
						strpPlot.Items.Add(m);
					}
				}
			}
		}

		void box_MouseLeave(object sender, EventArgs e)
		{
			isOnLayer = false;
		}

		void box_MouseEnter(object sender, EventArgs e)
		{
			isOnLayer = true;
		}

		void box_SelectedIndexChanged(object sender, EventArgs e)
		{
			gridEditor.SelectedLayerIndex = (sender as ToolStripComboBox).SelectedIndex;
			gridEditor.Invalidate(false);
		}

		void box_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			gridEditor.SelectedLayerIndex = Convert.ToInt32(e.ClickedItem.Tag);
			gridEditor.Invalidate(false);
		}

		protected void OnShowColorClick(object sender, EventArgs e)
		{
			// The Tag is flipped after each click: starting from false, the first click hides
			// colours, shows the Show icon and sets the tooltip to "Show range color"; the next
			// click reverses all three.
			bool showcolor = Convert.ToBoolean((sender as ToolStripButton).Tag);
			if (showcolor)
			{
				gridEditor.IsRangeColorShow = true;
				(sender as ToolStripButton).ToolTipText = "Hide range color";
			}
			else
			{
				gridEditor.IsRangeColorShow = false;
				(sender as ToolStripButton).ToolTipText = "Show range color";
			}
			(sender as ToolStripButton).Image = showcolor ? FlexGrid.Properties.Resources.Hide_24x24 : FlexGrid.Properties.Resources.Show_24x24;
			(sender as ToolStripButton).Tag = !showcolor;
			gridEditor.Invalidate();
		}



		/// <summary>
		/// Used to switch between Edit and Readonly mode
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnEditModeClick(object sender, EventArgs e)
		{
			// A true Tag reloads the stored matrix read-only after saving any pending grid
			// changes, so edits are kept; false reloads it editable.
			if (Convert.ToBoolean((sender as ToolStripButton).Tag))
			{
				if (gridEditor.IsMatrixChanged)
				{
					gridEditor.SaveMatrix();
				}
				gridEditor.SetMatrix(mat, true);
			}
			else
			{
				gridEditor.SetMatrix(mat, false);
			}
			ToolStripItem[] viewItems = mainApplication.GetMenu().GetMenuItemFromName("mnuView");
			if (viewItems != null && viewItems.Length > 0)
			{
				ToolStripMenuItem item = (viewItems[0] as ToolStripMenuItem).DropDownItems["emnuShowLevel"] as ToolStripMenuItem;
				if (item != null)
				{
					item.Checked = false;
					// The "emnuShowLevel" view item is always unchecked here and enabled only when
					// the grid has a category column and the button is not in the Checked state.
					if (gridEditor.HasCategoryColumn && !(sender as ToolStripButton).Checked)
					{
						item.Enabled = true;
					}
					else
					{
						item.Enabled = false;
					}
				}
			}
			// The label, icon and menu entry describe the mode a further click will switch to;
			// after moving to read-only the button shows the Edit icon and "Edit Mode".
			string text = Convert.ToBoolean((sender as ToolStripButton).Tag) ? "Edit Mode" : "ReadOnly Mode";
			(sender as ToolStripButton).Image = Convert.ToBoolean((sender as ToolStripButton).Tag) ? FlexGrid.Properties.Resources.Edit_24x24 : FlexGrid.Properties.Resources.ReadOnly24x24;
			(sender as ToolStripButton).Tag = !Convert.ToBoolean((sender as ToolStripButton).Tag);
			if (editMenu.ContainsKey("emnuEditModeMenu"))
			{
				editMenu["emnuEditModeMenu"].Text = text;
				(editMenu["emnuEditModeMenu"] as ToolStripMenuItem).Tag = Convert.ToBoolean((sender as ToolStripButton).Tag);
				(editMenu["emnuEditModeMenu"] as ToolStripMenuItem).Image = (sender as ToolStripButton).Image;
			}
			ChangeMenuItemBasedOnSelection();
			gridEditor.IsHighLight = true;
			// Moves selection to the first non-fixed cell so the highlight is redrawn for the
			// newly loaded matrix, then shows that cell's value and returns focus to the grid.
			gridEditor.Select(gridEditor.Rows.Fixed, gridEditor.Cols.Fixed); // to refresh highlight
			gridEditor_ActualValue(gridEditor[gridEditor.Rows.Fixed, gridEditor.Cols.Fixed], 2);
			gridEditor.Focus();
		}
		#endregion

		#region Public Functions

		public bool IsHighlight
		{
			set
			{
				gridEditor.IsHighLight = value;
				gridEditor.Invalidate();
			}
			get
			{
				return gridEditor.IsHighLight;
			}
		}

		public void DisableDeleteAction()
		{
			gridEditor.IsDeleteRowColumn = false;
		}

		public void Print()
		{
			mainApplication.Print(gridEditor.PrintParameters.PrintDocument);
		}

		public void UpdateEditorModeStatus(string s)
		{
			mainApplication.SetStatusBarText(s, 3);
		}

		private void btnFindNext_Click(object sender, EventArgs e)
		{
			FindAllMode = false;
			bool found = FindWithUpdateGrid();
			if (found)
				isNextClick = true;
		}

		private bool FindWithUpdateGrid()
		{
			UpdateFindControls();
			CellInfo cell = FindNext();
			// When the search passes the last cell, the find index is reset to the selection start
			// (restricted search) or to the first data cell, so the next Find Next wraps around.
			if (cell.isLastCell)
			{
				if (ucAdvanceMode1.IsRestrictedToSelection)
				{
					gridEditor.IntializeFindIndex();
				}
				else
				{
					gridEditor.IntializeFindIndex(gridEditor.Rows.Fixed, gridEditor.Cols.Fixed);
				}
				// An empty result gets exactly one retry from the reset start; if that also
				// reaches the end, the results grid is cut back to its header row and false is
				// returned. A last cell that is not empty is still shown.
				if (cell.Equals(CellInfo.Empty))
				{

					if (ucAdvanceMode1.IsRestrictedToSelection)
					{
						gridEditor.IntializeFindIndex();
					}
					else
					{
						gridEditor.IntializeFindIndex(gridEditor.Rows.Fixed, gridEditor.Cols.Fixed);
					}
					cell = FindNext();
					if (cell.isLastCell)
					{
						gridSearch.Rows.Count = 1;
						return false;
					}
				}
			}
			List<CellInfo> cells = new List<CellInfo>();
			cells.Add(cell);
			UpdateSearchGrid(cells);
			gridEditor.Select(cell.Row, cell.Col);
			return true;
		}

		private void btnReplace_Click(object sender, EventArgs e)
		{
			// Replacing does nothing while the grid is read-only.
			if (!gridEditor.AllowEditing)
			{
				return;
			}
			UpdateFindControls();
			string replacetext = string.Empty;
			string find = string.Empty;
			// In numeric (index 1) or date-time (index 2) range searches the replacement is the
			// range finder's third value and find stays empty; only the simple finder supplies
			// find text.
			if ((cmbDataTypeSearch.SelectedIndex == 1) && (chkRange.Checked))
			{
				replacetext = ucNumericRangeFinder1.Values[2]; /*Replace text*/
			}
			else if (cmbDataTypeSearch.SelectedIndex == 2 && chkRange.Checked)
			{
				replacetext = ucDateTimeRangeFinder1.Values[2]; /*Replace text*/
			}
			else
			{
				replacetext = ucSimpleFinder1.ReplaceText;
				find = ucSimpleFinder1.FindText; 
			}
			// isNextClick is set only after a successful Find Next, and then the cell selected in
			// the results grid is replaced.
			if (isNextClick)
			{
				CellRange selectedcell = gridSearch.Selection;
				if (selectedcell.IsValid)
				{
					CellInfo cell = new CellInfo();
					// The results grid holds 1-based data positions (column 0 row, column 1
					// column, column 2 value). With one fixed column, result column 3 maps to grid
					// column 3 + 1 - 1 = 3; with two fixed columns it maps to 4.
					cell.Col = Convert.ToInt32(gridSearch[selectedcell.TopRow, 1]) + gridEditor.Cols.Fixed - 1;
					cell.Row = Convert.ToInt32(gridSearch[selectedcell.TopRow, 0]) + gridEditor.Rows.Fixed - 1;
					cell.Value = gridSearch[selectedcell.TopRow, 2];
					// With no find text (range searches), the cell's whole current value is used
					// as the text to replace.
					if (find == String.Empty)
					{
						find = cell.Value.ToString();
					}
					gridEditor.Replace(cell, find, replacetext, ucAdvanceMode1.IsEntireCell, ucAdvanceMode1.IsMatchCase);
					if (!FindAllMode)
					{
						FindWithUpdateGrid();
					}
					mainApplication.Audit(String.Format("Cell {0},{1} value: {2} replace with: {3}", cell.Row - (gridEditor.Rows.Fixed - 1), cell.Col - (gridEditor.Cols.Fixed - 1), find, replacetext));
				}
			}
			else
			{
				// Without a prior Find Next, a search is run first unless results came from Find
				// All; only the first result row is then replaced.
				if (!FindAllMode)
				{
					FindWithUpdateGrid();
				}
				/* if cell is found then only replatce*/
				if (gridSearch.Rows.Count > 1)
				{
					CellInfo cell = new CellInfo();
					cell.Col = Convert.ToInt32(gridSearch[1, 1]) + gridEditor.Cols.Fixed - 1;
					cell.Row = Convert.ToInt32(gridSearch[1, 0]) + gridEditor.Rows.Fixed - 1;
					cell.Value = gridSearch[1, 2];
					if (find == String.Empty)
					{
						find = cell.Value.ToString();
					}
					gridEditor.Replace(cell, find, replacetext, ucAdvanceMode1.IsEntireCell, ucAdvanceMode1.IsMatchCase);
					// The audit uses the results-grid values directly, which are already the
					// 1-based data positions.
					mainApplication.Audit(String.Format("Cell {0},{1} value: {2} replace with: {3}", gridSearch[1, 0], gridSearch[1, 1], find, replacetext));

				}
			}
		}
	   

		private void btnFindAll_Click(object sender, EventArgs e)
		{
			UpdateFindControls();
			List<CellInfo> cells = FindAll();
			// Set so that later replaces work on the listed results instead of re-running Find
			// Next.
			FindAllMode = true;
			List<CellInfo> updatedCells = new List<CellInfo>();
			foreach (var item in cells)
			{
				CellInfo cell = new CellInfo();
				cell.Col = item.Col;
				cell.Row = item.Row;
				cell.Value = item.Value;
				cell.NoofOccurance = item.NoofOccurance;
				// Nested-cell display is turned on whenever matching is not restricted to the
				// entire cell, since a match may then be part of a cell's text.
				cell.isShowNestedCell = !ucAdvanceMode1.IsEntireCell;
				updatedCells.Add(cell);
			}
			UpdateSearchGrid(updatedCells);
		}
		#endregion
	}
}
