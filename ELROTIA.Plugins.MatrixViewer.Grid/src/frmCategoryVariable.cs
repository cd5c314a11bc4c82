/*
 * Dialog that adds a category column to the grid editor, either appended after the last column or
 * inserted at the selected one. The constructor builds two level generators, manual and row-set
 * based, and the radio buttons swap which one sits in the holder panel. On OK the dialog checks
 * that the active generator has levels. It then creates the column, writes its name as header
 * data, sets the category list with a trailing missing-value entry and fills the column's cells.
 * It records an audit line and pushes every step as one batch undo. The window procedure also
 * handles the help button and a title-bar double-click that fills the primary screen.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using System.Runtime.InteropServices;

namespace ELROTIA.Plugins.MatrixViewer
{
	public class frmCategoryVariable : System.Windows.Forms.Form
	{
		/// <summary>
		/// Used by WndProc to gray the Move item of the system menu while the form fills the
		/// screen, and to re-enable it otherwise.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern int EnableMenuItem(IntPtr hMenu , int uIDEnableItem , int uEnable) ;
		private const int HTCAPTION = 0x02;
		private const int MF_BYCOMMAND = 0x00000000;
		private const int MF_ENABLED    = 0x00000000;
		private const int MF_GRAYED     = 0x00000001;
		private const int MF_DISABLED   = 0x00000002;
		private const int SC_MOVE = 61456;
		private const int WM_NCLBUTTONDOWN = 0xA1;
		private const int WM_SYSCOMMAND = 0x112;
		private const int WM_INITMENUPOPUP = 0x117;
		private const int WM_NCLBUTTONDBLCLK = 0x00A3;
		private const int HTHELP = 21;

		/// <summary>
		/// Add appends the new column at the end; Insert places it at the first selected column.
		/// </summary>
		public enum Mode{
			Add,
			Insert
		}
		/// <summary>
		/// Bounds saved just before the form is stretched to the working area, so the next
		/// title-bar double-click can put it back.
		/// </summary>
		private Rectangle restoreRect = Rectangle.Empty;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtCategoryName;
		private System.Windows.Forms.RadioButton rbtnManualLevel;
		private System.Windows.Forms.RadioButton rbtnRowsetBasedLavel;
		private System.Windows.Forms.GroupBox grpMathod;
		private System.Windows.Forms.Panel pnlMethodcontrolHolder;
		private ucRowsetCategoryGenerator rowset;
		private ucManualCategoryGenerator manset;
		private GridEditor editor;
		private Mode mode;
		/// <summary>
		/// Toggled on each title-bar double-click; WndProc uses it for both the resize and the
		/// system-menu state.
		/// </summary>
		private bool isMaximized;
		private frmCategoryVariable()
		{
			InitializeComponent();
		}
		public frmCategoryVariable(GridEditor editor, Mode mode):this()
		{
			this.editor = editor;
			this.mode = mode;
			rowset = new ucRowsetCategoryGenerator(editor.GetMatrix());
			rowset.Dock = System.Windows.Forms.DockStyle.Fill;
			// The manual level cap is the larger of the configured maximum and the data row count:
			// with CategoryMaxNumber 10 and 25 rows of which 1 is fixed, the cap becomes 24.
			int categorymaxnumber =editor.Parent.CategoryMaxNumber;
			if (editor.Rows.Count - editor.Rows.Fixed > categorymaxnumber)
			{
				categorymaxnumber = editor.Rows.Count - editor.Rows.Fixed;
			}
			manset = new ucManualCategoryGenerator(categorymaxnumber);
			manset.Dock = System.Windows.Forms.DockStyle.Fill;
			// Manual mode is the designer default, so its control is shown first; removing rowset
			// here does nothing because it was never added.
			pnlMethodcontrolHolder.Controls.Add(manset);
			pnlMethodcontrolHolder.Controls.Remove(rowset);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.txtCategoryName = new System.Windows.Forms.TextBox();
			this.rbtnManualLevel = new System.Windows.Forms.RadioButton();
			this.rbtnRowsetBasedLavel = new System.Windows.Forms.RadioButton();
			this.grpMathod = new System.Windows.Forms.GroupBox();
			this.pnlMethodcontrolHolder = new System.Windows.Forms.Panel();
			this.grpMathod.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(155, 320);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(236, 320);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(83, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "&Category Name:";
			// 
			// txtCategoryName
			// 
			this.txtCategoryName.Location = new System.Drawing.Point(96, 12);
			this.txtCategoryName.Name = "txtCategoryName";
			this.txtCategoryName.Size = new System.Drawing.Size(191, 20);
			this.txtCategoryName.TabIndex = 1;
			// 
			// rbtnManualLevel
			// 
			this.rbtnManualLevel.AutoSize = true;
			this.rbtnManualLevel.Checked = true;
			this.rbtnManualLevel.Location = new System.Drawing.Point(24, 19);
			this.rbtnManualLevel.Name = "rbtnManualLevel";
			this.rbtnManualLevel.Size = new System.Drawing.Size(147, 17);
			this.rbtnManualLevel.TabIndex = 4;
			this.rbtnManualLevel.TabStop = true;
			this.rbtnManualLevel.Text = "Specify the level manually";
			this.rbtnManualLevel.UseVisualStyleBackColor = true;
			this.rbtnManualLevel.CheckedChanged += new System.EventHandler(this.rbtnManualLevel_CheckedChanged);
			// 
			// rbtnRowsetBasedLavel
			// 
			this.rbtnRowsetBasedLavel.AutoSize = true;
			this.rbtnRowsetBasedLavel.Location = new System.Drawing.Point(24, 42);
			this.rbtnRowsetBasedLavel.Name = "rbtnRowsetBasedLavel";
			this.rbtnRowsetBasedLavel.Size = new System.Drawing.Size(270, 17);
			this.rbtnRowsetBasedLavel.TabIndex = 5;
			this.rbtnRowsetBasedLavel.Text = "Specify levels to be based on a collection of row set";
			this.rbtnRowsetBasedLavel.UseVisualStyleBackColor = true;
			// 
			// grpMathod
			// 
			this.grpMathod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpMathod.Controls.Add(this.rbtnManualLevel);
			this.grpMathod.Controls.Add(this.rbtnRowsetBasedLavel);
			this.grpMathod.Location = new System.Drawing.Point(11, 38);
			this.grpMathod.Name = "grpMathod";
			this.grpMathod.Size = new System.Drawing.Size(299, 76);
			this.grpMathod.TabIndex = 2;
			this.grpMathod.TabStop = false;
			this.grpMathod.Text = "Method";
			// 
			// pnlMethodcontrolHolder
			// 
			this.pnlMethodcontrolHolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlMethodcontrolHolder.Location = new System.Drawing.Point(11, 120);
			this.pnlMethodcontrolHolder.Name = "pnlMethodcontrolHolder";
			this.pnlMethodcontrolHolder.Size = new System.Drawing.Size(299, 194);
			this.pnlMethodcontrolHolder.TabIndex = 3;
			// 
			// frmCategoryVariable
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(323, 355);
			this.Controls.Add(this.pnlMethodcontrolHolder);
			this.Controls.Add(this.grpMathod);
			this.Controls.Add(this.txtCategoryName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.HelpButton = true;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(331, 389);
			this.Name = "frmCategoryVariable";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Category Variable";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.grpMathod.ResumeLayout(false);
			this.grpMathod.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void rbtnManualLevel_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbtnManualLevel.Checked)
			{
				pnlMethodcontrolHolder.Controls.Add(manset);
				pnlMethodcontrolHolder.Controls.Remove(rowset);
			}
			else
			{
				pnlMethodcontrolHolder.Controls.Add(rowset);
				pnlMethodcontrolHolder.Controls.Remove(manset);
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Collects every editor change below, so the whole operation can be undone as one
			// step.
			BatchUndo undo = new BatchUndo();
			int currentcolumn = -1;
			bool hasdata = false;
			if (rbtnManualLevel.Checked)
			{
				hasdata = manset.HasData;
			}
			else if (rbtnRowsetBasedLavel.Checked)
			{
				hasdata = rowset.HasData;
			}
			if (!hasdata)
			{
				MessageBox.Show("You must specify at least one level for this variable","Editor",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				// btnOK carries DialogResult.OK, so resetting it to None keeps the dialog open
				// after the message.
				this.DialogResult = DialogResult.None;
				return ;
			}
			if (mode == Mode.Insert)
			{
				// Insert mode reads the first selected column, so a column must be selected before
				// the dialog opens in this mode.
				currentcolumn = editor.SelectedColumnList[0];
				IUndoRedo undoResizeColumn = editor.InsertColumnWithoutUndo(currentcolumn,1, DataType.Int);
				editor.RefreshColumnHeader();
				undo.AddUndoRedo(undoResizeColumn);
			}
			else
			{
				IUndoRedo undoAddColumn = editor.AddColumn(1,false);
				undo.AddUndoRedo(undoAddColumn);
				// AddColumn appends, so the new column is the last one.
				currentcolumn = editor.Cols.Count - 1;
			}
			// step2: add the header for the added column
			IUndoRedo columnheader = editor.AddHeadeerData( 1,currentcolumn, new object[]{txtCategoryName.Text});
			undo.AddUndoRedo(columnheader);
			//step3: add the categorys
			if (rbtnManualLevel.Checked)
			{
				System.Collections.Generic.List<Category> categorylevels = manset.GetLevelList();
				Category missingValue = new Category();
				// A missing-value category with value NaN and an empty label is appended after the
				// user's levels.
				missingValue.Value = float.NaN;
				missingValue.Label = string.Empty;
				categorylevels.Add(missingValue);
				editor.SetCategory(currentcolumn,categorylevels);
				// Every data row gets an empty string, so the new column starts with no level set.
				string [] data = new string[editor.Rows.Count - editor.Rows.Fixed];
				for (int row = editor.Rows.Fixed;row <editor.Rows.Count;row++)
				{
					data[row - editor.Rows.Fixed] = string.Empty;
				}
				IUndoRedo undocategorydata = editor.SetCategoryColumnData(currentcolumn,data,false);
				undo.AddUndoRedo(undocategorydata);	
				if(mode == Mode.Add)
				{
					editor.AddAudit("Add category column based on manual method");
				}
				else
				{
					// The reported column number counts from the first non-fixed column: with one
					// fixed column and currentcolumn 3 the text says "column: 3".
					editor.AddAudit(string.Format("Insert category column on column: {0} based on manual method",currentcolumn - editor.Cols.Fixed + 1));
				}

			}
			else if(rbtnRowsetBasedLavel.Checked)
			{
				System.Collections.Generic.List<Category> categories = new System.Collections.Generic.List<Category>();
				string[] data = new string[editor.Rows.Count - editor.Rows.Fixed];
				// get the data info
				System.Collections.Generic.List<RangeInfo> rangeinfo = rowset.GetRangeList();
				for (int i = 0;i<rangeinfo.Count;i++)
				{
					RangeInfo rInfo = rangeinfo[i];
					// Row numbers parsed from each range are used directly as indices into data;
					// rows outside every range keep a null entry.
					System.Collections.Generic.List<int> rows = RangeParserControl.GetList(rInfo.range);
					for (int j = 0;j<rows.Count;j++)
					{
						data[rows[j]] = rInfo.name;
					}
					Category c = new Category();
					c.Label = rInfo.name;
					// Each level's value is its range's position, so the first range gets 0, the
					// second 1.
					c.Value = i;
					categories.Add(c);
				}
				// set the category
				Category missvalue = new Category();
				missvalue.Label = string.Empty;
				missvalue.Value = float.NaN;
				categories.Add(missvalue);
				editor.SetCategory(currentcolumn,categories);
				// set the data
				IUndoRedo undocategorydata = editor.SetCategoryColumnData(currentcolumn,data,false);
				undo.AddUndoRedo(undocategorydata);
				if(mode == Mode.Add)
				{
					editor.AddAudit("Add category column based on Rowset method");
				}
				else
				{
					editor.AddAudit(string.Format("insert category column on column: {0} based on Rowset method",currentcolumn - editor.Cols.Fixed + 1));
				}
			}
			// Pushing the batch as one entry makes a single undo revert the column, header and
			// data together.
			if (undo.Count > 0)
			{
				editor.AddUndo(undo);
			}
		}

		protected override void WndProc(ref Message m)
		{
			// A left click on the caption help button opens the help page; the message is not
			// passed on to the base handler.
			if (m.Msg == WM_NCLBUTTONDOWN && (int)m.WParam == HTHELP)
			{
				ShowHelp();
			}
			else if (m.Msg == WM_NCLBUTTONDBLCLK)
			{
				// Title-bar double-clicks are handled here instead of by the base handler; the
				// first fills the primary screen's working area with a fixed border, the second
				// restores the saved bounds and sizable border.
				if (!isMaximized)
				{
					this.restoreRect = Bounds;
					this.Bounds = Screen.PrimaryScreen.WorkingArea;
					this.FormBorderStyle = FormBorderStyle.FixedDialog;
					this.SizeGripStyle = SizeGripStyle.Hide;
				}
				else
				{
					Bounds = restoreRect;
					this.FormBorderStyle = FormBorderStyle.Sizable;
					this.SizeGripStyle = SizeGripStyle.Auto;
				}
				isMaximized = !isMaximized;
			} 
			else if (m.Msg == WM_INITMENUPOPUP)
			{
				// A nonzero high word of lParam marks the window (system) menu; other popups are
				// left untouched.
				if (((int)m.LParam) >> 16 != 0) {
					int enableItemFlags = 0;
					if (isMaximized)
						enableItemFlags = MF_GRAYED | MF_DISABLED;
					// Flags of 0 equal MF_ENABLED, so Move is re-enabled once the form is
					// restored.
					EnableMenuItem(m.WParam, SC_MOVE, enableItemFlags);
				}
			} 
			else
			{
				base.WndProc(ref m);
			}
		}

		private void ShowHelp()
		{
			// Help needs the editor; without one, help requests from the button and F1 do nothing.
			if(editor != null)
			{
				this.editor.ShowHelpDialog(@"Application framework\menu2-edit\insertcategoryvariable.htm");
			}
		}
		private void OnKeyDown(object sender,KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				ShowHelp();
			}
		}
	}
}
