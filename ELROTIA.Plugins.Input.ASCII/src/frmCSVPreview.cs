/*
 * Shows a dialog that previews a delimited text file in a grid supplied by the host, lets the user
 * choose the separator, quote handling, header counts and row and column ranges, and on OK builds
 * an IMatrix from the grid's data. On load the file is scanned for its first separator character,
 * and checking the matching radio button starts the first reload. Each option change calls the
 * LoadGrid subscriber to reparse the file, then InitializeAfterMatrixLoad pushes the result to the
 * grid and resets ranges, header limits and the status text. The grid is reached partly through
 * IMatrixViewer and partly by reflection on property and event names, and its events feed
 * selections and sizes back into the range boxes and status bar. The caller must subscribe
 * LoadGrid before the form loads, or the option handlers dispose the form, and reads csvMatrix
 * after an OK result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using ELROTIA.Interfaces;
using System.IO;

namespace ELROTIA.Plugins.Input
{
	public class frmCSVPreview : Form
	{
		/// <summary>
		/// Win32 message, hit-test, menu-flag and system-command values matched in WndProc and
		/// passed to EnableMenuItem.
		/// </summary>
		private const int HTCAPTION = 2;
		private const int MF_BYCOMMAND = 0;
		private const int MF_ENABLED = 0;
		private const int MF_GRAYED = 1;
		private const int MF_DISABLED = 2;
		private const int SC_MOVE = 61456;
		private const int WM_NCLBUTTONDOWN = 161;
		private const int WM_SYSCOMMAND = 274;
		private const int WM_INITMENUPOPUP = 279;
		private const int WM_NCLBUTTONDBLCLK = 163;
		private const int HTHELP = 21;

		System.ComponentModel.IContainer components;
		private GroupBox grpItemDelimiters;
		private Label lblNumberOfRowHeaders;
		private Label lblNumberOfColumnHeaders;
		private Button cmdOK;
		private Button cmdCancel;
		private RadioButton rbtnTab;
		private RadioButton rbtnSpace;
		private RadioButton rbtnSemicolon;
		private RadioButton rbtnComma;
		private GroupBox grpHeaders;
		private GroupBox grpSelection;
		private RadioButton rbtnCustom;
		private CheckBox chkConsecutiveSeparators;
		private Label lblRowRange;
		private TextBox txtCustomSeparators;
		private StatusStrip statCSVPreviewDialog;
		private CheckBox chkDoubleQuotes;
		private ToolStripStatusLabel statusBarText;
		private Panel pnlFunctionHolder;
		private Panel pnlGridHolder;
		private RangeParserControl txtColumnRange;
		private RangeParserControl txtRowRange;
		private NumericControl nupdnNumberOfColumnHeaders;
		private NumericControl nupdnNumberOfRowHeaders;
		private CheckBox chkStringDataType;

		/// <summary>
		/// Raised to reparse the file. Every option handler treats a return of zero as success and
		/// enables OK, disables OK for any other value, and shows the out data in the grid either
		/// way.
		/// </summary>
		public event LoadGridHandler LoadGrid;
		public delegate int LoadGridHandler(string fileName, string[] delimeters, bool treatConsecutiveSeparatorsAsOne, bool processDoubleQuotes, int rowHeaderCount, int columnHeaderCount, string rowSelecionRange, string colSelectionRange, bool isStringType, out object[][] data);


		/// <summary>
		/// Host used here only to open help.
		/// </summary>
		IApplication app;
		/// <summary>
		/// Built by cmdOK_Click and read by the caller after an OK result; it is null until then.
		/// </summary>
		public IMatrix csvMatrix = null;
		string fileName = string.Empty;
		string defaultDelimiter = ",";
		/// <summary>
		/// Always a one-element array: the handlers overwrite index 0 in place and pass the same
		/// array to LoadGrid.
		/// </summary>
		string[] delimiter;
		/// <summary>
		/// Hold the spin-box maximums set in InitializeComponent. They are captured in the
		/// constructor before any load lowers them, so later loads can restore the upper limit.
		/// </summary>
		readonly int MaxRowHeader;
		readonly int MaxColumnHeader;
		IMatrixViewer previewGridControl;
		/// <summary>
		/// Cleared when the grid reports a warning matrix; while it is false the header spin boxes
		/// no longer push changes to the grid.
		/// </summary>
		bool hasPreview = true;

		/// <summary>
		/// Tracks the dialog's own maximize state, which a title-bar double-click toggles in
		/// WndProc; restoreRect keeps the bounds to return to.
		/// </summary>
		bool isMaximized = false;
		Rectangle restoreRect = Rectangle.Empty;

		/// <summary>
		/// Win32 call used in WndProc to gray or enable the window menu's Move item.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern int EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

		/// <summary>
		/// Disposes the designer's component container along with the form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		#region Windows Designer Generated Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.Label lblColumnRange;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCSVPreview));
            this.grpItemDelimiters = new System.Windows.Forms.GroupBox();
            this.chkStringDataType = new System.Windows.Forms.CheckBox();
            this.chkDoubleQuotes = new System.Windows.Forms.CheckBox();
            this.txtCustomSeparators = new System.Windows.Forms.TextBox();
            this.rbtnCustom = new System.Windows.Forms.RadioButton();
            this.chkConsecutiveSeparators = new System.Windows.Forms.CheckBox();
            this.rbtnTab = new System.Windows.Forms.RadioButton();
            this.rbtnSpace = new System.Windows.Forms.RadioButton();
            this.rbtnSemicolon = new System.Windows.Forms.RadioButton();
            this.rbtnComma = new System.Windows.Forms.RadioButton();
            this.lblNumberOfRowHeaders = new System.Windows.Forms.Label();
            this.lblNumberOfColumnHeaders = new System.Windows.Forms.Label();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.grpHeaders = new System.Windows.Forms.GroupBox();
            this.nupdnNumberOfColumnHeaders = new ELROTIA.Interfaces.NumericControl();
            this.nupdnNumberOfRowHeaders = new ELROTIA.Interfaces.NumericControl();
            this.grpSelection = new System.Windows.Forms.GroupBox();
            this.txtColumnRange = new ELROTIA.Interfaces.RangeParserControl();
            this.txtRowRange = new ELROTIA.Interfaces.RangeParserControl();
            this.lblRowRange = new System.Windows.Forms.Label();
            this.statCSVPreviewDialog = new System.Windows.Forms.StatusStrip();
            this.statusBarText = new System.Windows.Forms.ToolStripStatusLabel();
            this.pnlFunctionHolder = new System.Windows.Forms.Panel();
            this.pnlGridHolder = new System.Windows.Forms.Panel();
            lblColumnRange = new System.Windows.Forms.Label();
            this.grpItemDelimiters.SuspendLayout();
            this.grpHeaders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnNumberOfColumnHeaders)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnNumberOfRowHeaders)).BeginInit();
            this.grpSelection.SuspendLayout();
            this.statCSVPreviewDialog.SuspendLayout();
            this.pnlFunctionHolder.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblColumnRange
            // 
            lblColumnRange.AutoSize = true;
            lblColumnRange.Location = new System.Drawing.Point(6, 65);
            lblColumnRange.Name = "lblColumnRange";
            lblColumnRange.Size = new System.Drawing.Size(47, 13);
            lblColumnRange.TabIndex = 2;
            lblColumnRange.Text = "Columns";
            // 
            // grpItemDelimiters
            // 
            this.grpItemDelimiters.CausesValidation = false;
            this.grpItemDelimiters.Controls.Add(this.chkStringDataType);
            this.grpItemDelimiters.Controls.Add(this.chkDoubleQuotes);
            this.grpItemDelimiters.Controls.Add(this.txtCustomSeparators);
            this.grpItemDelimiters.Controls.Add(this.rbtnCustom);
            this.grpItemDelimiters.Controls.Add(this.chkConsecutiveSeparators);
            this.grpItemDelimiters.Controls.Add(this.rbtnTab);
            this.grpItemDelimiters.Controls.Add(this.rbtnSpace);
            this.grpItemDelimiters.Controls.Add(this.rbtnSemicolon);
            this.grpItemDelimiters.Controls.Add(this.rbtnComma);
            this.grpItemDelimiters.Location = new System.Drawing.Point(0, 3);
            this.grpItemDelimiters.Name = "grpItemDelimiters";
            this.grpItemDelimiters.Size = new System.Drawing.Size(237, 133);
            this.grpItemDelimiters.TabIndex = 0;
            this.grpItemDelimiters.TabStop = false;
            this.grpItemDelimiters.Text = "Separator";
            // 
            // chkStringDataType
            // 
            this.chkStringDataType.AutoSize = true;
            this.chkStringDataType.Location = new System.Drawing.Point(9, 112);
            this.chkStringDataType.Name = "chkStringDataType";
            this.chkStringDataType.Size = new System.Drawing.Size(89, 17);
            this.chkStringDataType.TabIndex = 8;
            this.chkStringDataType.Text = "Import as text";
            this.chkStringDataType.UseVisualStyleBackColor = true;
            this.chkStringDataType.CheckedChanged += new System.EventHandler(this.chkStringDataType_CheckedChanged);
            // 
            // chkDoubleQuotes
            // 
            this.chkDoubleQuotes.AutoSize = true;
            this.chkDoubleQuotes.Checked = true;
            this.chkDoubleQuotes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDoubleQuotes.Location = new System.Drawing.Point(9, 73);
            this.chkDoubleQuotes.Name = "chkDoubleQuotes";
            this.chkDoubleQuotes.Size = new System.Drawing.Size(134, 17);
            this.chkDoubleQuotes.TabIndex = 6;
            this.chkDoubleQuotes.Text = "Process double quotes";
            this.chkDoubleQuotes.UseVisualStyleBackColor = true;
            this.chkDoubleQuotes.CheckedChanged += new System.EventHandler(this.chkDoubleQuotes_CheckedChanged);
            // 
            // txtCustomSeparators
            // 
            this.txtCustomSeparators.Location = new System.Drawing.Point(150, 43);
            this.txtCustomSeparators.Name = "txtCustomSeparators";
            this.txtCustomSeparators.Size = new System.Drawing.Size(69, 20);
            this.txtCustomSeparators.TabIndex = 5;
            this.txtCustomSeparators.TextChanged += new System.EventHandler(this.txtCustomSeparators_TextChanged);
            // 
            // rbtnCustom
            // 
            this.rbtnCustom.AutoSize = true;
            this.rbtnCustom.Location = new System.Drawing.Point(86, 44);
            this.rbtnCustom.Name = "rbtnCustom";
            this.rbtnCustom.Size = new System.Drawing.Size(60, 17);
            this.rbtnCustom.TabIndex = 4;
            this.rbtnCustom.Text = "Custom";
            this.rbtnCustom.UseVisualStyleBackColor = true;
            this.rbtnCustom.CheckedChanged += new System.EventHandler(this.rbtnCustom_CheckedChanged);
            // 
            // chkConsecutiveSeparators
            // 
            this.chkConsecutiveSeparators.AutoSize = true;
            this.chkConsecutiveSeparators.Location = new System.Drawing.Point(9, 93);
            this.chkConsecutiveSeparators.Name = "chkConsecutiveSeparators";
            this.chkConsecutiveSeparators.Size = new System.Drawing.Size(199, 17);
            this.chkConsecutiveSeparators.TabIndex = 7;
            this.chkConsecutiveSeparators.Text = "Treat consecutive separators as one";
            this.chkConsecutiveSeparators.UseVisualStyleBackColor = true;
            this.chkConsecutiveSeparators.CheckedChanged += new System.EventHandler(this.chkConsecutiveSeparators_CheckedChanged);
            // 
            // rbtnTab
            // 
            this.rbtnTab.AutoSize = true;
            this.rbtnTab.Location = new System.Drawing.Point(150, 18);
            this.rbtnTab.Name = "rbtnTab";
            this.rbtnTab.Size = new System.Drawing.Size(44, 17);
            this.rbtnTab.TabIndex = 2;
            this.rbtnTab.Text = "Tab";
            this.rbtnTab.UseVisualStyleBackColor = true;
            this.rbtnTab.CheckedChanged += new System.EventHandler(this.rbtnTab_CheckedChanged);
            // 
            // rbtnSpace
            // 
            this.rbtnSpace.AutoSize = true;
            this.rbtnSpace.Location = new System.Drawing.Point(86, 18);
            this.rbtnSpace.Name = "rbtnSpace";
            this.rbtnSpace.Size = new System.Drawing.Size(56, 17);
            this.rbtnSpace.TabIndex = 1;
            this.rbtnSpace.Text = "Space";
            this.rbtnSpace.UseVisualStyleBackColor = true;
            this.rbtnSpace.CheckedChanged += new System.EventHandler(this.rbtnSpace_CheckedChanged);
            // 
            // rbtnSemicolon
            // 
            this.rbtnSemicolon.AutoSize = true;
            this.rbtnSemicolon.Location = new System.Drawing.Point(9, 43);
            this.rbtnSemicolon.Name = "rbtnSemicolon";
            this.rbtnSemicolon.Size = new System.Drawing.Size(74, 17);
            this.rbtnSemicolon.TabIndex = 3;
            this.rbtnSemicolon.Text = "Semicolon";
            this.rbtnSemicolon.UseVisualStyleBackColor = true;
            this.rbtnSemicolon.CheckedChanged += new System.EventHandler(this.rbtnSemicolon_CheckedChanged);
            // 
            // rbtnComma
            // 
            this.rbtnComma.AutoSize = true;
            this.rbtnComma.Location = new System.Drawing.Point(9, 19);
            this.rbtnComma.Name = "rbtnComma";
            this.rbtnComma.Size = new System.Drawing.Size(60, 17);
            this.rbtnComma.TabIndex = 0;
            this.rbtnComma.Text = "Comma";
            this.rbtnComma.UseVisualStyleBackColor = true;
            this.rbtnComma.CheckedChanged += new System.EventHandler(this.rbtnComma_CheckedChanged);
            // 
            // lblNumberOfRowHeaders
            // 
            this.lblNumberOfRowHeaders.AutoSize = true;
            this.lblNumberOfRowHeaders.Location = new System.Drawing.Point(9, 40);
            this.lblNumberOfRowHeaders.Name = "lblNumberOfRowHeaders";
            this.lblNumberOfRowHeaders.Size = new System.Drawing.Size(34, 13);
            this.lblNumberOfRowHeaders.TabIndex = 0;
            this.lblNumberOfRowHeaders.Text = "Rows";
            // 
            // lblNumberOfColumnHeaders
            // 
            this.lblNumberOfColumnHeaders.AutoSize = true;
            this.lblNumberOfColumnHeaders.Location = new System.Drawing.Point(9, 73);
            this.lblNumberOfColumnHeaders.Name = "lblNumberOfColumnHeaders";
            this.lblNumberOfColumnHeaders.Size = new System.Drawing.Size(47, 13);
            this.lblNumberOfColumnHeaders.TabIndex = 2;
            this.lblNumberOfColumnHeaders.Text = "Columns";
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOK.Location = new System.Drawing.Point(625, 10);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(68, 25);
            this.cmdOK.TabIndex = 2;
            this.cmdOK.Text = "&OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(625, 43);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(68, 25);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = "&Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // grpHeaders
            // 
            this.grpHeaders.Controls.Add(this.nupdnNumberOfColumnHeaders);
            this.grpHeaders.Controls.Add(this.nupdnNumberOfRowHeaders);
            this.grpHeaders.Controls.Add(this.lblNumberOfRowHeaders);
            this.grpHeaders.Controls.Add(this.lblNumberOfColumnHeaders);
            this.grpHeaders.Location = new System.Drawing.Point(245, 3);
            this.grpHeaders.Name = "grpHeaders";
            this.grpHeaders.Size = new System.Drawing.Size(119, 133);
            this.grpHeaders.TabIndex = 1;
            this.grpHeaders.TabStop = false;
            this.grpHeaders.Text = "Headers";
            // 
            // nupdnNumberOfColumnHeaders
            // 
            this.nupdnNumberOfColumnHeaders.Location = new System.Drawing.Point(59, 70);
            this.nupdnNumberOfColumnHeaders.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.nupdnNumberOfColumnHeaders.Name = "nupdnNumberOfColumnHeaders";
            this.nupdnNumberOfColumnHeaders.Size = new System.Drawing.Size(49, 20);
            this.nupdnNumberOfColumnHeaders.TabIndex = 5;
            this.nupdnNumberOfColumnHeaders.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnNumberOfColumnHeaders.ValueChanged += new System.EventHandler(this.nupdnNumberOfColumnHeaders_ValueChanged);
            // 
            // nupdnNumberOfRowHeaders
            // 
            this.nupdnNumberOfRowHeaders.Location = new System.Drawing.Point(59, 38);
            this.nupdnNumberOfRowHeaders.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.nupdnNumberOfRowHeaders.Name = "nupdnNumberOfRowHeaders";
            this.nupdnNumberOfRowHeaders.Size = new System.Drawing.Size(49, 20);
            this.nupdnNumberOfRowHeaders.TabIndex = 4;
            this.nupdnNumberOfRowHeaders.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnNumberOfRowHeaders.ValueChanged += new System.EventHandler(this.nupdnNumberOfRowHeaders_ValueChanged);
            // 
            // grpSelection
            // 
            this.grpSelection.Controls.Add(this.txtColumnRange);
            this.grpSelection.Controls.Add(this.txtRowRange);
            this.grpSelection.Controls.Add(lblColumnRange);
            this.grpSelection.Controls.Add(this.lblRowRange);
            this.grpSelection.Location = new System.Drawing.Point(372, 3);
            this.grpSelection.Name = "grpSelection";
            this.grpSelection.Size = new System.Drawing.Size(156, 133);
            this.grpSelection.TabIndex = 2;
            this.grpSelection.TabStop = false;
            this.grpSelection.Text = "Selection";
            // 
            // txtColumnRange
            // 
            this.txtColumnRange.IsSingleSelection = false;
            this.txtColumnRange.Location = new System.Drawing.Point(18, 81);
            this.txtColumnRange.MaxValue = 0;
            this.txtColumnRange.MinValue = 0;
            this.txtColumnRange.Name = "txtColumnRange";
            this.txtColumnRange.Size = new System.Drawing.Size(123, 20);
            this.txtColumnRange.TabIndex = 3;
            this.txtColumnRange.AfterEdit += new ELROTIA.Interfaces.RangeParserControl.AfterEditHandler(this.OnAfterEdit);
            // 
            // txtRowRange
            // 
            this.txtRowRange.IsSingleSelection = false;
            this.txtRowRange.Location = new System.Drawing.Point(18, 38);
            this.txtRowRange.MaxValue = 0;
            this.txtRowRange.MinValue = 0;
            this.txtRowRange.Name = "txtRowRange";
            this.txtRowRange.Size = new System.Drawing.Size(123, 20);
            this.txtRowRange.TabIndex = 1;
            this.txtRowRange.AfterEdit += new ELROTIA.Interfaces.RangeParserControl.AfterEditHandler(this.OnAfterEdit);
            // 
            // lblRowRange
            // 
            this.lblRowRange.AutoSize = true;
            this.lblRowRange.Location = new System.Drawing.Point(6, 22);
            this.lblRowRange.Name = "lblRowRange";
            this.lblRowRange.Size = new System.Drawing.Size(34, 13);
            this.lblRowRange.TabIndex = 0;
            this.lblRowRange.Text = "Rows";
            // 
            // statCSVPreviewDialog
            // 
            this.statCSVPreviewDialog.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusBarText});
            this.statCSVPreviewDialog.Location = new System.Drawing.Point(0, 394);
            this.statCSVPreviewDialog.Name = "statCSVPreviewDialog";
            this.statCSVPreviewDialog.Size = new System.Drawing.Size(707, 22);
            this.statCSVPreviewDialog.TabIndex = 4;
            this.statCSVPreviewDialog.Text = "CSV Preview";
            // 
            // statusBarText
            // 
            this.statusBarText.Name = "statusBarText";
            this.statusBarText.Size = new System.Drawing.Size(0, 17);
            // 
            // pnlFunctionHolder
            // 
            this.pnlFunctionHolder.Controls.Add(this.grpItemDelimiters);
            this.pnlFunctionHolder.Controls.Add(this.cmdOK);
            this.pnlFunctionHolder.Controls.Add(this.grpSelection);
            this.pnlFunctionHolder.Controls.Add(this.cmdCancel);
            this.pnlFunctionHolder.Controls.Add(this.grpHeaders);
            this.pnlFunctionHolder.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFunctionHolder.Location = new System.Drawing.Point(0, 0);
            this.pnlFunctionHolder.Name = "pnlFunctionHolder";
            this.pnlFunctionHolder.Size = new System.Drawing.Size(707, 145);
            this.pnlFunctionHolder.TabIndex = 0;
            // 
            // pnlGridHolder
            // 
            this.pnlGridHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGridHolder.Location = new System.Drawing.Point(0, 145);
            this.pnlGridHolder.Margin = new System.Windows.Forms.Padding(10);
            this.pnlGridHolder.Name = "pnlGridHolder";
            this.pnlGridHolder.Size = new System.Drawing.Size(707, 249);
            this.pnlGridHolder.TabIndex = 1;
            // 
            // frmCSVPreview
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(707, 416);
            this.Controls.Add(this.pnlGridHolder);
            this.Controls.Add(this.pnlFunctionHolder);
            this.Controls.Add(this.statCSVPreviewDialog);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(620, 430);
            this.Name = "frmCSVPreview";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ASCII Import";
            this.Load += new System.EventHandler(this.frmCSVPreview_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmCSVPreview_KeyDown);
            this.grpItemDelimiters.ResumeLayout(false);
            this.grpItemDelimiters.PerformLayout();
            this.grpHeaders.ResumeLayout(false);
            this.grpHeaders.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnNumberOfColumnHeaders)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnNumberOfRowHeaders)).EndInit();
            this.grpSelection.ResumeLayout(false);
            this.grpSelection.PerformLayout();
            this.statCSVPreviewDialog.ResumeLayout(false);
            this.statCSVPreviewDialog.PerformLayout();
            this.pnlFunctionHolder.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// InitializeComponent must run first so the spin boxes exist when their maximums are
		/// captured and the grid can be docked into pnlGridHolder. Reading the file waits for the
		/// Load event.
		/// </summary>
		public frmCSVPreview(string fileName, IMatrixViewer previewGrid, IApplication pApp)
		{
			app = pApp;

			InitializeComponent();

			previewGridControl = previewGrid;

			this.fileName = fileName;
			this.delimiter = new string[] { defaultDelimiter };

			MaxColumnHeader = (int) nupdnNumberOfColumnHeaders.Maximum;
			MaxRowHeader = (int) nupdnNumberOfRowHeaders.Maximum;

			InitializeControls();
		}

		/// <summary>
		/// Handles the grid's UpdateRange event by joining each non-null array with commas and
		/// writing it into the matching range box. For example, {"1-3","5"} becomes "1-3,5"; a null
		/// array leaves that box untouched.
		/// </summary>
		void UpdatedRangeHandler(string[] rowString, string[] columnStirng)
		{
			string range = string.Empty;

			if (rowString != null)
			{
				for (int iPos = 0; iPos < rowString.Length; iPos++)
				{
					if (iPos != rowString.Length - 1)
						range = range + rowString[ iPos ] + ",";
					else
						range += rowString[ iPos ];
				}
				txtRowRange.GetType( ).GetProperty( "Text" ).SetValue( txtRowRange, range, null );
				range = string.Empty;
			}

			if (columnStirng != null)
			{
				for (int iPos = 0; iPos < columnStirng.Length; iPos++)
				{
					if (iPos != columnStirng.Length - 1)
						range = range + columnStirng[ iPos ] + ",";
					else
						range += columnStirng[ iPos ];
				}
				txtColumnRange.GetType( ).GetProperty( "Text" ).SetValue( txtColumnRange, range, null );
			}
		}

		/// <summary>
		/// Handles AfterEdit from both range boxes and ignores invalid edits. When both boxes are
		/// empty the grid highlight is switched off; otherwise both parsed lists go to the grid's
		/// selection, rows first.
		/// </summary>
		void OnAfterEdit(bool isValid)
		{
			if (isValid)
			{
				string rowText = txtRowRange.Text;
				string colText = txtColumnRange.Text;

				if (rowText == string.Empty && colText == string.Empty)
				{
					previewGridControl.GetType( ).GetProperty( "IsHighlight" ).SetValue( previewGridControl, false, null );
					return;
				}

				List<int> rowSelection = txtRowRange.GetRangeList( );
				List<int> colSelection = txtColumnRange.GetRangeList( );

				previewGridControl.SetSelection( new List<int>[] { rowSelection, colSelection } );
			}
		}

		/// <summary>
		/// Docks the grid, sets its Mode property to 1 and binds three of its events by name
		/// through reflection. Renaming these handlers or changing their parameters therefore fails
		/// at run time, not at compile time.
		/// </summary>
		void InitializeControls()
		{
			Control grid = (Control)this.previewGridControl;
			grid.Dock = DockStyle.Fill;

			PropertyInfo selectionMode = grid.GetType( ).GetProperty( "Mode" );
			selectionMode.SetValue( grid, 1, null );

			EventInfo updateRange = previewGridControl.GetType( ).GetEvent( "UpdateRange" );
			Delegate eventhandler1 = Delegate.CreateDelegate( updateRange.EventHandlerType, this, "UpdatedRangeHandler" );
			updateRange.AddEventHandler( previewGridControl, eventhandler1 );

			EventInfo rowColumnDelete = previewGridControl.GetType( ).GetEvent( "RowOrColumnDeleted" );
			Delegate eventhandler2 = Delegate.CreateDelegate( rowColumnDelete.EventHandlerType, this, "RowOrColumnDeletedHandler" );
			rowColumnDelete.AddEventHandler( previewGridControl, eventhandler2 );

			EventInfo matrixDimensionChanged = previewGridControl.GetType( ).GetEvent( "SelectedMatrixDimensionChanged" );
			Delegate eventhandler3 = Delegate.CreateDelegate( matrixDimensionChanged.EventHandlerType, this, "SelectedMatrixDimensionChangeHandler" );
			matrixDimensionChanged.AddEventHandler( previewGridControl, eventhandler3 );
		
			this.pnlGridHolder.Controls.Add( grid );
		}

		/// <summary>
		/// Handles RowOrColumnDeleted, where type 0 means rows were deleted, 1 means columns, and
		/// maxNumber is the new count. The unchanged dimension is read back from the status text,
		/// which must hold "rows X columns". Convert.ToInt32 accepts the spaces left around each
		/// part, so "9 X 3" yields 9 and 3.
		/// </summary>
		void RowOrColumnDeletedHandler(int type, int maxNumber)
		{
			string[] dimension;
			string status = statusBarText.Text;

			dimension = status.Split( new string[] { "X" }, StringSplitOptions.RemoveEmptyEntries );
			int r = Convert.ToInt32( dimension[ 0 ] );
			int c = Convert.ToInt32( dimension[ 1 ] );

			if (type == 0)// row
			{
				// The ValueChanged handler is detached while Maximum changes, because lowering
				// Maximum can clamp Value, which would otherwise push a header change to the grid
				// and clear both ranges.
				nupdnNumberOfColumnHeaders.ValueChanged -= new EventHandler( nupdnNumberOfColumnHeaders_ValueChanged );
				txtRowRange.MaxValue = maxNumber;

				int value = Convert.ToInt32( previewGridControl.GetType( ).GetProperty( "ColumnHeader" ).GetValue( previewGridControl, null ) );
				// The header limit is lowered only when the remaining count plus the current
				// header count is under the cap. For example, 2 rows left with 1 header row gives
				// 3 < 5 and a maximum of 2.
				if (maxNumber + value < MaxRowHeader)
				{
					nupdnNumberOfColumnHeaders.Maximum = maxNumber + value - 1;
				}

				statusBarText.Text = string.Format( "{0} X {1}", maxNumber, c );

				nupdnNumberOfColumnHeaders.ValueChanged += new EventHandler( nupdnNumberOfColumnHeaders_ValueChanged );
			}
			else if (type == 1)// column
			{
				nupdnNumberOfRowHeaders.ValueChanged -= new EventHandler( nupdnNumberOfRowHeaders_ValueChanged );
				txtColumnRange.MaxValue = maxNumber;

				int value = Convert.ToInt32( previewGridControl.GetType( ).GetProperty( "RowHeader" ).GetValue( previewGridControl, null ) );
				if (maxNumber + value < MaxColumnHeader)
				{
					nupdnNumberOfRowHeaders.Maximum = maxNumber + value - 1;
				}

				statusBarText.Text = string.Format( "{0} X {1}", r, maxNumber );

				nupdnNumberOfRowHeaders.ValueChanged += new EventHandler( nupdnNumberOfRowHeaders_ValueChanged );
			}
		}

		/// <summary>
		/// Shows the selected size when both counts are positive, otherwise the grid's total row
		/// and column counts.
		/// </summary>
		void SelectedMatrixDimensionChangeHandler(int rowCount, int columnCount)
		{
			if (rowCount > 0 && columnCount > 0)
			{
				statusBarText.Text = string.Format( "{0} X {1}", rowCount, columnCount );
			}
			else
			{
				int r = Convert.ToInt32( previewGridControl.GetType( ).GetProperty( "TotalRowCount" ).GetValue( previewGridControl, null ) );
				int c = Convert.ToInt32( previewGridControl.GetType( ).GetProperty( "TotalColumnCount" ).GetValue( previewGridControl, null ) );
				statusBarText.Text = string.Format( "{0} X {1}", r, c );
			}
		}

		/// <summary>
		/// Passes the row-header count to the grid, then limits the column range to the grid's
		/// ColumnCount after that change. Both range boxes are cleared because their indices depend
		/// on how many headers are split off.
		/// </summary>
		void nupdnNumberOfRowHeaders_ValueChanged(object sender, EventArgs e)
		{
			if (hasPreview)
			{
				previewGridControl.GetType( ).GetProperty( "RowHeader" ).SetValue( previewGridControl, (int) nupdnNumberOfRowHeaders.Value, null );
				int maximum = (int) previewGridControl.GetType( ).GetProperty( "ColumnCount" ).GetValue( previewGridControl, null );
				txtColumnRange.MaxValue = maximum;

				this.txtRowRange.Text = String.Empty;
				this.txtColumnRange.Text = String.Empty;
			}
		}

		/// <summary>
		/// Same as the row-header handler, for column headers and the row range limit.
		/// </summary>
		void nupdnNumberOfColumnHeaders_ValueChanged(object sender, EventArgs e)
		{
			if (hasPreview)
			{
				previewGridControl.GetType( ).GetProperty( "ColumnHeader" ).SetValue( previewGridControl, (int) nupdnNumberOfColumnHeaders.Value, null );
				int maximum = (int) previewGridControl.GetType( ).GetProperty( "RowCount" ).GetValue( previewGridControl, null );
				txtRowRange.MaxValue = maximum;

				this.txtRowRange.Text = String.Empty;
				this.txtColumnRange.Text = String.Empty;
			}
		}

		/// <summary>
		/// Builds csvMatrix from the data the grid currently holds, not from the file, using the
		/// two header counts and the two range boxes.
		/// </summary>
		private void cmdOK_Click(object sender, EventArgs e)
		{
			int colCount;
			int rowCount;

			object[][] data = previewGridControl.GetData( );

			int rowHeaderCount = (int) nupdnNumberOfRowHeaders.Value;
			int columnHeaderCount = (int) nupdnNumberOfColumnHeaders.Value;

			// An empty range means every data row or column after the headers: 11 rows with 1
			// column-header row gives "1-10". The column count comes from data[0] alone.
			List<int> rowSelection = RangeParserControl.GetList( txtRowRange.Text == string.Empty ? string.Format( "1-{0}", data.Length - columnHeaderCount ) : txtRowRange.Text );
			List<int> colSelection = RangeParserControl.GetList( txtColumnRange.Text == string.Empty ? string.Format( "1-{0}", data[ 0 ].Length - rowHeaderCount ) : txtColumnRange.Text );

			DataType dataType = DataType.Mixed;
			if (this.chkStringDataType.Checked)
				dataType = DataType.String;

			csvMatrix = null;
			csvMatrix = new Matrix( Path.GetFileNameWithoutExtension( fileName ), dataType, rowSelection.Count, colSelection.Count );
			csvMatrix.SetHeaderCount( 0, (int) nupdnNumberOfRowHeaders.Value );
			csvMatrix.SetHeaderCount( 1, (int) nupdnNumberOfColumnHeaders.Value );

			#region Row Header parsing

			// Row headers are the first rowHeaderCount cells of each selected row; the row index
			// into data is shifted down by the column-header count.
			for (rowCount = 0; rowCount < rowSelection.Count; rowCount++)
			{
				for (int pos = 0; pos < (int) nupdnNumberOfRowHeaders.Value; pos++)
				{
					csvMatrix.SetHeader( 0, pos, rowCount, data[ (int) nupdnNumberOfColumnHeaders.Value + rowSelection[ rowCount ] ][ pos ] );
				}
			}

			#endregion

			#region Column Header parsing
			{
				// Column headers come from the first columnHeaderCount rows of data, at each
				// selected column shifted right past the row-header cells.
				for (colCount = 0; colCount < colSelection.Count; colCount++)
				{
					for (int pos = 0; pos < (int) nupdnNumberOfColumnHeaders.Value; pos++)
					{
						csvMatrix.SetHeader( 1, pos, colCount, data[ pos ][ (int) nupdnNumberOfRowHeaders.Value + colSelection[ colCount ] ] );
					}
				}
			}
			#endregion

			#region Data parsing

			// Stays Float until some column is typed String, after which the matrix is marked
			// Mixed at the end.
			DataType hasFloatData = DataType.Float;
			for (rowCount = 0; rowCount < rowSelection.Count; rowCount++)
			{
				for (colCount = 0; colCount < colSelection.Count; colCount++)
				{
					object element = null;

					// A row shorter than the requested column gives a null element, which is
					// stored as an empty string.
					if (data[(int)nupdnNumberOfColumnHeaders.Value + rowSelection[rowCount]].Length > (int)nupdnNumberOfRowHeaders.Value + colSelection[colCount])
						element = data[ (int) nupdnNumberOfColumnHeaders.Value + rowSelection[ rowCount ] ][ (int) nupdnNumberOfRowHeaders.Value + colSelection[ colCount ] ];
					string cellValue = element == null ? string.Empty : element.ToString();

					if (csvMatrix.GetDataType( ) == DataType.String)
					{
						csvMatrix.SetElement( cellValue, rowCount, colCount );
					}
					else
					{
						// Column types are decided from the first selected row only. A null
						// element or non-numeric text makes the column String; a double or float
						// value, or text that parses as float, makes it Float. For example, a
						// first row of "1.5","abc" gives Float then String, and the matrix ends
						// Mixed.
						if (rowCount == 0)
						{
							if (element == null)
							{
								csvMatrix.SetColumnDataType( colCount, DataType.String );
								hasFloatData = DataType.Mixed;
							}
							else if (element != null && (element.GetType() == typeof(double) || element.GetType() == typeof(float)))
							{
								csvMatrix.SetColumnDataType( colCount, DataType.Float );
							}
							else if (float.TryParse( cellValue, out float cellValueFloat ))
							{
								csvMatrix.SetColumnDataType( colCount, DataType.Float );
							}
							else
							{
								csvMatrix.SetColumnDataType( colCount, DataType.String );
								hasFloatData = DataType.Mixed;
							}
						}
							 
						// A float element is stored as is in a Float column. Other values in a
						// Float column are parsed from their text and kept as text when parsing
						// fails, so a Float column can still hold strings from later rows.
						if (element != null && element.GetType( ) == typeof( float ))
						{
							if (csvMatrix.GetColumnDataType( colCount ) == DataType.Float)
								csvMatrix.SetElement( element, rowCount, colCount );
							else
								csvMatrix.SetElement( cellValue, rowCount, colCount );
						}
						else if (csvMatrix.GetColumnDataType( colCount ) == DataType.Float)
						{
							if (float.TryParse( cellValue, out float cellValueFloat ))
								csvMatrix.SetElement( cellValueFloat, rowCount, colCount );
							else
								csvMatrix.SetElement( cellValue, rowCount, colCount );
						}
						else
							csvMatrix.SetElement( cellValue, rowCount, colCount );
					}
				}
			}

			// Only a matrix created as Mixed is retyped; one created as String through the text
			// check box stays String.
			if (csvMatrix.GetDataType( ) == DataType.Mixed)
			{
				if (hasFloatData == DataType.Float)
					csvMatrix.SetDataType( DataType.Float );
				else
					csvMatrix.SetDataType( DataType.Mixed );
			}

			#endregion

			// The OK result is the caller's signal that csvMatrix is ready.
			DialogResult = DialogResult.OK;
			Close( );
		}

		private void cmdCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close( );
		}

		/// <summary>
		/// Sets both header counts to 1, then scans for the separator; checking a radio button in
		/// UpdateDelimiter triggers the first LoadGrid call.
		/// </summary>
		private void frmCSVPreview_Load(object sender, EventArgs e)
		{
			txtCustomSeparators.Enabled = false;

			nupdnNumberOfColumnHeaders.Value = 1;
			nupdnNumberOfRowHeaders.Value = 1;

			UpdateDelimiter( );
		}

		/// <summary>
		/// Reads the file one character at a time and checks the radio button for the first
		/// separator found, which reloads the grid through that button's handler. Characters are
		/// skipped only while exactly one double quote has been seen, so in "a,b";c the comma is
		/// skipped and semicolon is chosen. A line break before any separator selects semicolon,
		/// and reaching the end of the file selects comma. If opening the file throws an
		/// IOException, no button is checked and nothing is loaded.
		/// </summary>
		private void UpdateDelimiter()
		{
			StreamReader reader = null;

			try
			{
				reader = new StreamReader(this.fileName);
			}
			catch (IOException)
			{
				return;
			}

			int data = 0;
			bool GetOut = false;
			int qoute = 0;
			while ((data = reader.Read( )) != -1)
			{
				if (data == (int) '"')
				{
					qoute++;
				}

				if (qoute != 1)
				{
					switch ((char) data)
					{
						case ',':
							// The reader is closed and cleared before Checked is set, so the file
							// is no longer open here when the triggered LoadGrid call receives its
							// name.
							reader.Close( );
							reader = null;

							this.rbtnComma.Checked = true;
							GetOut = true;
							break;
						case ' ':
							reader.Close( );
							reader = null;

							this.rbtnSpace.Checked = true;
							GetOut = true;
							break;
						case '\t':
							reader.Close( );
							reader = null;

							GetOut = true;
							this.rbtnTab.Checked = true;
							break;
						case ';':
							reader.Close( );
							reader = null;

							this.rbtnSemicolon.Checked = true;
							GetOut = true;
							break;
						case '\n':
						case '\r':
							reader.Close( );
							reader = null;

							this.rbtnSemicolon.Checked = true;
							GetOut = true;
							break;
					}
					if (GetOut)
						break;
				}
			}

			if (!GetOut)
			{
				reader.Close( );
				this.rbtnComma.Checked = true;
			}

		}

		/// <summary>
		/// Each separator button reloads only when it becomes checked; the button being unchecked
		/// gets the same event and does nothing. With no LoadGrid subscriber the form disposes
		/// itself.
		/// </summary>
		private void rbtnSpace_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbtnSpace.Checked)
			{
				this.delimiter.SetValue(" ",0);

				if (LoadGrid != null)
				{
					object[][ ] data = null;
					// Empty strings are passed as the row and column ranges, and
					// InitializeAfterMatrixLoad then clears the range boxes.
					int retValue = LoadGrid( this.fileName, this.delimiter, this.chkConsecutiveSeparators.Checked, this.chkDoubleQuotes.Checked, (int) nupdnNumberOfRowHeaders.Value, (int) nupdnNumberOfColumnHeaders.Value, string.Empty, string.Empty, chkStringDataType.Checked, out data );

					if (retValue != 0)
						cmdOK.Enabled = false;
					else
						cmdOK.Enabled = true;

					InitializeAfterMatrixLoad( data );
				}
				else
					Dispose( );
			}	
		}

		private void rbtnTab_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbtnTab.Checked)
			{
				this.delimiter.SetValue("\t",0);

				if (LoadGrid != null)
				{
					object[][] data;
					int retValue = LoadGrid( this.fileName, this.delimiter, this.chkConsecutiveSeparators.Checked, this.chkDoubleQuotes.Checked, (int) nupdnNumberOfRowHeaders.Value, (int) nupdnNumberOfColumnHeaders.Value, string.Empty, string.Empty, chkStringDataType.Checked, out data );

					if (retValue != 0)
						cmdOK.Enabled = false;
					else
						cmdOK.Enabled = true;

					InitializeAfterMatrixLoad( data );
				}
				else
					Dispose( );
			}		
		}

		private void rbtnSemicolon_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbtnSemicolon.Checked)
			{
				this.delimiter.SetValue(";",0);

				if (LoadGrid != null)
				{
					object[][] data;
					int retValue = LoadGrid( this.fileName, this.delimiter, this.chkConsecutiveSeparators.Checked, this.chkDoubleQuotes.Checked, (int) nupdnNumberOfRowHeaders.Value, (int) nupdnNumberOfColumnHeaders.Value, string.Empty, string.Empty, chkStringDataType.Checked, out data );

					if (retValue != 0)
						cmdOK.Enabled = false;
					else
						cmdOK.Enabled = true;

					InitializeAfterMatrixLoad( data );
				}
				else
					Dispose( );
			}		
		}

		private void rbtnComma_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbtnComma.Checked)
			{
				this.delimiter.SetValue(",",0);

				if (LoadGrid != null)
				{
					object[][ ] data;
					int retValue = LoadGrid( this.fileName, this.delimiter, this.chkConsecutiveSeparators.Checked, this.chkDoubleQuotes.Checked, (int) nupdnNumberOfRowHeaders.Value, (int) nupdnNumberOfColumnHeaders.Value, string.Empty, string.Empty, chkStringDataType.Checked, out data );

					if (retValue != 0)
						cmdOK.Enabled = false;
					else
						cmdOK.Enabled = true;

					InitializeAfterMatrixLoad( data );
				}
				else
					Dispose( );
			}		
		}

		/// <summary>
		/// Enables and focuses the custom box and uses its text as the separator. With empty text
		/// LoadGrid is not called; instead a 1x1 matrix holding a message is shown and OK is
		/// disabled. Unchecking the button only disables the box.
		/// </summary>
		private void rbtnCustom_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbtnCustom.Checked)
			{
				this.txtCustomSeparators.Enabled = true;
				this.txtCustomSeparators.SelectAll();
				this.txtCustomSeparators.Focus();
				this.delimiter.SetValue(this.txtCustomSeparators.Text,0);

				if (LoadGrid != null)
				{
					object[][ ] data;
					int retValue = 0;

					if (!txtCustomSeparators.Text.Equals(String.Empty))
					{
						retValue = LoadGrid(this.fileName, this.delimiter, this.chkConsecutiveSeparators.Checked, this.chkDoubleQuotes.Checked, (int)nupdnNumberOfRowHeaders.Value, (int)nupdnNumberOfColumnHeaders.Value, string.Empty, string.Empty, chkStringDataType.Checked, out data);
					}
					else
					{
						data = new object[1][];
						data[0] = new object[1];
						data[0][0] = "No delimiter";
						retValue = 1;
					}

					if (retValue != 0)
						cmdOK.Enabled = false;
					else
						cmdOK.Enabled = true;

					InitializeAfterMatrixLoad( data );
				}
				else
					Dispose( );
			}
			else
			{
				this.txtCustomSeparators.Enabled = false; 		
			}		
		}

		/// <summary>
		/// Reloads on every text change, using the box's text as the separator as it stands, empty
		/// text included.
		/// </summary>
		private void txtCustomSeparators_TextChanged(object sender, System.EventArgs e)
		{
			this.delimiter.SetValue(this.txtCustomSeparators.Text,0);

			if (LoadGrid != null)
			{
				object[][ ] data;
				int retValue = LoadGrid( this.fileName, this.delimiter, this.chkConsecutiveSeparators.Checked, this.chkDoubleQuotes.Checked, (int) nupdnNumberOfRowHeaders.Value, (int) nupdnNumberOfColumnHeaders.Value, string.Empty, string.Empty, chkStringDataType.Checked, out data );

				if (retValue != 0)
					cmdOK.Enabled = false;
				else
					cmdOK.Enabled = true;

				InitializeAfterMatrixLoad( data );
			}
			else
				Dispose( );
		}

		/// <summary>
		/// Rebuilds the separator from the checked radio button, using the custom text when none of
		/// the four fixed buttons is checked, then reloads with the new consecutive-separator
		/// setting.
		/// </summary>
		private void chkConsecutiveSeparators_CheckedChanged(object sender, System.EventArgs e)
		{
			this.delimiter.SetValue(this.txtCustomSeparators.Text,0);
			if (rbtnComma.Checked)
			{
				this.delimiter.SetValue(",",0);
			}
			else if (rbtnSemicolon.Checked)
			{
				this.delimiter.SetValue(";",0);
			}
			else if (rbtnSpace.Checked)
			{
				this.delimiter.SetValue(" ",0);
			}
            else if (rbtnTab.Checked)
            {
                this.delimiter.SetValue("\t", 0);
            }
            else
			{
				this.delimiter.SetValue(this.txtCustomSeparators.Text,0);
			}

			if (LoadGrid != null)
			{
				object[][ ] data;
				int retValue = LoadGrid( this.fileName, this.delimiter, this.chkConsecutiveSeparators.Checked, this.chkDoubleQuotes.Checked, (int) nupdnNumberOfRowHeaders.Value, (int) nupdnNumberOfColumnHeaders.Value, string.Empty, string.Empty, chkStringDataType.Checked, out data );

				if (retValue != 0)
					cmdOK.Enabled = false;
				else
					cmdOK.Enabled = true;

				InitializeAfterMatrixLoad( data );
			}
			else
				Dispose( );
		}

		/// <summary>
		/// Shows newly parsed data and resets everything that depends on its size. data must have
		/// at least one row, since data[0] gives the column count. Redraw is switched off while the
		/// data is set.
		/// </summary>
		void InitializeAfterMatrixLoad(object[][] data)
		{
			previewGridControl.GetType( ).GetProperty( "IsRedraw" ).SetValue( previewGridControl, false, null );
			previewGridControl.SetData( data );
			previewGridControl.GetType( ).GetProperty( "IsRedraw" ).SetValue( previewGridControl, true, null );

			// A warning matrix stops header spin changes from reaching the grid until a later load
			// clears it.
			hasPreview = !Convert.ToBoolean( previewGridControl.GetType( ).GetProperty( "IsWarningMatrix" ).GetValue( previewGridControl, null ) );

			int rowCount = data.Length;
			int columnCount = data[ 0 ].Length;
			// With more than one row, one column-header row is assumed, and with more than one
			// column, one row-header column; a single row or column gets no header.
			int leftMinimum = rowCount == 1 ? 0 : 1;
			int topMinimum = columnCount == 1 ? 0 : 1;

			txtRowRange.MaxValue = rowCount;
			txtRowRange.Text = string.Empty;
			txtRowRange.MinValue = 1;

			txtColumnRange.MaxValue = columnCount;
			txtColumnRange.MinValue = 1;
			txtColumnRange.Text = string.Empty;

			nupdnNumberOfRowHeaders.ValueChanged -= new EventHandler( nupdnNumberOfRowHeaders_ValueChanged );
			// The row-header limit follows the column count: 3 columns allow 2 header columns, 1
			// column allows topMinimum (0), and 5 or more allow MaxRowHeader. The handler is
			// detached so that setting Maximum and Value does not push changes to the grid.
			if (columnCount < MaxRowHeader)
			{
				if (columnCount - 1 == 0)
					nupdnNumberOfRowHeaders.Maximum = topMinimum;
				else
					nupdnNumberOfRowHeaders.Maximum = columnCount - 1;
			}
			else
				nupdnNumberOfRowHeaders.Maximum = MaxRowHeader;

			nupdnNumberOfRowHeaders.Value = topMinimum;
			nupdnNumberOfRowHeaders.ValueChanged += new EventHandler( nupdnNumberOfRowHeaders_ValueChanged );
			nupdnNumberOfColumnHeaders.ValueChanged -= new EventHandler( nupdnNumberOfColumnHeaders_ValueChanged );
			// Column headers get the same limits, taken from the row count.
			if (rowCount < MaxColumnHeader)
			{
				if (rowCount - 1 == 0)
					nupdnNumberOfColumnHeaders.Maximum = leftMinimum;
				else
					nupdnNumberOfColumnHeaders.Maximum = rowCount - 1;
			}
			else
				nupdnNumberOfColumnHeaders.Maximum = MaxColumnHeader;

			nupdnNumberOfColumnHeaders.Value = leftMinimum;
			nupdnNumberOfColumnHeaders.ValueChanged += new EventHandler( nupdnNumberOfColumnHeaders_ValueChanged );

			// The status text is the data size without the default headers, so 10 rows by 4
			// columns shows "9 X 3"; RowOrColumnDeletedHandler parses this format back.
			statusBarText.Text = string.Format( "{0} X {1}", rowCount - leftMinimum, columnCount - topMinimum );
		}

		/// <summary>
		/// Because KeyPreview is set, the form sees these keys before the focused control: Escape
		/// cancels and closes, and F1 opens help.
		/// </summary>
		private void frmCSVPreview_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				this.DialogResult = DialogResult.Cancel;
				Close( );
			}
			if (e.KeyCode == Keys.F1)
			{
				ShowHelp( );
				return;
			}
		}

		/// <summary>
		/// Reloads with the current header counts, which InitializeAfterMatrixLoad then resets to
		/// the defaults for the new data.
		/// </summary>
		private void chkDoubleQuotes_CheckedChanged(object sender, EventArgs e)
		{
			int rowHeaderCount = (int) nupdnNumberOfRowHeaders.Value;
			int colHeaderCount = (int) nupdnNumberOfColumnHeaders.Value;

			if (LoadGrid != null)
			{
				object[][] data;
				int retValue = LoadGrid( this.fileName, this.delimiter, this.chkConsecutiveSeparators.Checked, this.chkDoubleQuotes.Checked, rowHeaderCount, colHeaderCount, string.Empty, string.Empty, chkStringDataType.Checked, out data );

				if (retValue != 0)
					cmdOK.Enabled = false;
				else
					cmdOK.Enabled = true;

				InitializeAfterMatrixLoad( data );
			}
			else
				Dispose( );	
		}

		/// <summary>
		/// Opens the host's help page for the ASCII import dialog.
		/// </summary>
		private void ShowHelp()
		{
			app.ShowHelp( @"Import\ASCII", @"importdlg.htm" );
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				ShowHelp( );
			}
		}

		/// <summary>
		/// Toggling the box does not reload the preview; its value is read at the next reload and
		/// on OK.
		/// </summary>
		private void chkStringDataType_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Valid only after OK, since it reads csvMatrix. The text gives the matrix name, its sizes
		/// from GetSize(0) and GetSize(1), and the source path.
		/// </summary>
		string GetUserLogString()
		{
			string state = string.Empty;

			string name = csvMatrix.GetName( );

			state += "Data imported from ASCII file " + name + " of size " + csvMatrix.GetSize( 0 ) + "x" + csvMatrix.GetSize( 1 ) + " from " + fileName;

			return state;
		}

		/// <summary>
		/// Handles three non-client or menu messages itself and passes only the other messages to
		/// the base class, so those three get no default handling.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// A click on the caption Help button, which shows because HelpButton is set, opens
			// help.
			if (m.Msg == WM_NCLBUTTONDOWN && m.WParam == (IntPtr) HTHELP) // Help button clicked
			{
				ShowHelp( );				
			}
			else if (m.Msg == WM_NCLBUTTONDBLCLK)
			{
				// A title-bar double-click toggles the dialog's own maximize. The bounds are saved
				// and the form fills the primary screen's working area with a fixed border; the
				// next double-click restores the saved bounds and a sizable border.
				if (!isMaximized)
				{
					restoreRect = Bounds;
					Bounds = Screen.PrimaryScreen.WorkingArea;
					FormBorderStyle = FormBorderStyle.FixedDialog;
					SizeGripStyle = SizeGripStyle.Hide;
				}
				else
				{
					Bounds = restoreRect;
					FormBorderStyle = FormBorderStyle.Sizable;
					SizeGripStyle = SizeGripStyle.Auto;
				}
				isMaximized = !isMaximized;
			}
			else if (m.Msg == WM_INITMENUPOPUP)
			{
				IntPtr lParam = m.LParam;

				// Check if we are on the Control Menu.
				if ((lParam.ToInt32( ) >> 16) != 0)
				{
					int enabled = MF_ENABLED;

					// Determine menu item state.
					if (isMaximized)
					{
						enabled = (MF_GRAYED | MF_DISABLED); // 1 | 2 = 3
					}

					// Enable or disable the Move command depending on window state.
					EnableMenuItem( m.WParam, SC_MOVE, enabled );
				}
			}
			else
			{
				base.WndProc( ref m );
			}
		}
	}
}
