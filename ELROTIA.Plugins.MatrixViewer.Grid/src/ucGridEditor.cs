/*
 * Hosts an editable matrix grid on the right and a hidden find-and-replace panel on the left,
 * separated by a splitter. The constructor wires the grid's events to this control's handlers,
 * hides the search panel and splitter, and sets the grid's Parent. Released keys are mapped to
 * SelectionChanged codes, and mouse presses on the grid are passed on to this control's own
 * MouseDown. InitializeComponent stacks a search-mode combo (Text, Numeric, Date Time), three
 * finder controls, the Find/Replace buttons, advanced options and a results grid inside the left
 * panel. Dispose tears down the edit tool strip before the designer container. The fields hold
 * display settings, search state and the host application reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using C1.Win.C1FlexGrid;
using System.Drawing.Printing;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// This User Control used to display ELROTIA Edit enable Matrix.
    /// </summary>
    public partial class ucGridEditor : UserControl, IMatrixViewer, IPlugin
    {
        /// <summary>
        /// Because this is a const, its value is compiled into every assembly that reads it, so
        /// changing it requires rebuilding those assemblies.
        /// </summary>
        public const string pluginName = "ELROTIA.Plugins.MatrixViewer.Editor";

        #region Constructor

        /// <summary>
        /// Constructor of the class
        /// </summary>
        public ucGridEditor()
        {
            // The grid and the search panels exist only after InitializeComponent, so every
            // handler below must be attached after this call.
            InitializeComponent();
            // The grid's own events are routed to this control's handlers. These cover value
            // lookup, row or column deletion, layer enable and check, file drag entry and help.
            gridEditor.ActualValue += new GridEditor.ActualValueRetriveHandler(gridEditor_ActualValue);
            gridEditor.RowColumnDelete += new GridEditor.RowColumnDeleteHandler(gridEditor_RowColumnDelete);
            gridEditor.EnableLevel += new GridEditor.EnableLevelHandler(gridEditor_EnableLevel);
            gridEditor.CheckedLevel += new GridEditor.CheckedLevelHandler(gridEditor_CheckedLevel);
            gridEditor.OnEnterFiles += new GridEditor.DropEnterFiles(gridEditor_OnEnterFiles);
            gridEditor.ShowHelp += new GridEditor.HelpHandler(gridEditor_ShowHelp);
            gridEditor.HeaderSizeChanged += gridEditor_HeaderSizeChanged;
            gridEditor.MouseDown += new MouseEventHandler(gridEditor_MouseDown);
            gridEditor.KeyUp += new KeyEventHandler(gridEditor_KeyUp);
            // The find and replace panel and its splitter start hidden. The grid fills the control
            // until the panel is opened.
            pnlLeft.Hide();
            splitter1.Hide();
            // By default a search covers the whole matrix, not just the current selection.
            ucAdvanceMode1.IsRestrictedToSelection = false;
            // GridEditor.Parent names this editor (its undo stacks read their size from it); the grid
            // itself stays inside pnlFill, whose Resize handler is wired in InitializeComponent.
            gridEditor.Parent = this;
        }

        /// <summary>
        /// F1 opens the editor help page. Any other released key reports the grid's current
        /// selection type, so keyboard selection changes reach listeners as mouse ones do.
        /// </summary>
        void gridEditor_KeyUp(object sender, KeyEventArgs e)
        {
            // F1 is tested first, so pressing it opens help and does not report a selection type.
            if (e.KeyCode == Keys.F1)
            {
                // mainApplication is not assigned in the constructor, so it must be set before F1
                // can be handled.
                mainApplication.ShowHelp("Application framework", "editor.htm");
            }
            else
            {
                // The codes are Cell gives 2, Row gives 0, Column gives 1, and any other type
                // gives -1. For example, moving the selection onto a whole row and releasing the
                // key raises SelectionChanged(0).
                if (gridEditor.SelectedType == SelectionType.Cell)
                {
                    // Each raise is guarded because SelectionChanged is null while nobody
                    // subscribes.
                    if (SelectionChanged != null)
                        SelectionChanged(2);
                }
                else if (gridEditor.SelectedType == SelectionType.Row)
                {
                    if (SelectionChanged != null)
                        SelectionChanged(0);
                }
                else if (gridEditor.SelectedType == SelectionType.Column)
                {
                    if (SelectionChanged != null)
                        SelectionChanged(1);
                }
                else
                {
                    if (SelectionChanged != null)
                        SelectionChanged(-1);
                }
            }
        }

        /// <summary>
        /// Hands clicks on the grid to this control's own OnMouseDown, so subscribers to this
        /// control's MouseDown also see them.
        /// </summary>
        void gridEditor_MouseDown(object sender, MouseEventArgs e)
        {
            // The event args come from the grid, so subscribers receive coordinates relative to
            // the grid, not to this control.
            base.OnMouseDown(e);
        }

        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Declares the Win32 SetClipboardViewer function. It adds the given window to the
        /// clipboard viewer chain and returns the handle of the next window in that chain.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]   
        public static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer); 

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose call. A finalizer call skips all
            // managed cleanup here.
            if (disposing)
            {
                // Drop is switched off on both this control and the grid before the strip is torn
                // down.
                this.AllowDrop = false;
                gridEditor.DropMode = DropModeEnum.None;
                if (strpEdit != null)
                {
                    // Each tool strip item is hidden and disposed before the list is cleared, so
                    // none stays visible or undisposed once the strip is gone.
                    for (int i = 0; i < strpEdit.Items.Count; i++)
                    {
                        strpEdit.Items[i].Visible = false;
                        strpEdit.Items[i].Dispose();
                    }
                    strpEdit.Items.Clear();
                    strpEdit.Visible = false;
                    strpEdit.Dispose();
                    // Clearing the reference makes the null check above skip this block on any
                    // later Dispose call.
                    strpEdit = null;
                }               
            }
            // The designer container is disposed only on an explicit Dispose call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class still runs on both the explicit and the finalizer path.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucGridEditor));
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.gridSearch = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.pnlOption = new System.Windows.Forms.Panel();
            this.chkAdvanceOption = new System.Windows.Forms.CheckBox();
            this.btnReplace = new System.Windows.Forms.Button();
            this.btnReplaceAll = new System.Windows.Forms.Button();
            this.btnFindNext = new System.Windows.Forms.Button();
            this.btnFindAll = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.chkRange = new System.Windows.Forms.CheckBox();
            this.pbxHide = new System.Windows.Forms.PictureBox();
            this.pbxHelp = new System.Windows.Forms.PictureBox();
            this.lblSearchTitle = new System.Windows.Forms.Label();
            this.cmbDataTypeSearch = new System.Windows.Forms.ComboBox();
            this.lblDataType = new System.Windows.Forms.Label();
            this.pnlFill = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.gridEditor = new GridEditor();
            this.ucAdvanceMode1 = new ELROTIA.Plugins.MatrixViewer.ucAdvanceMode();
            this.ucDateTimeRangeFinder1 = new ELROTIA.Plugins.MatrixViewer.ucDateTimeRangeFinder();
            this.ucNumericRangeFinder1 = new ELROTIA.Plugins.MatrixViewer.ucNumericRangeFinder();
            this.ucSimpleFinder1 = new ELROTIA.Plugins.MatrixViewer.ucSimpleFinder();
            this.pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSearch)).BeginInit();
            this.pnlOption.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxHide)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxHelp)).BeginInit();
            this.pnlFill.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlLeft
            // 
            this.pnlLeft.Controls.Add(this.gridSearch);
            this.pnlLeft.Controls.Add(this.ucAdvanceMode1);
            this.pnlLeft.Controls.Add(this.pnlOption);
            this.pnlLeft.Controls.Add(this.panel2);
            this.pnlLeft.Controls.Add(this.pnlTop);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(290, 570);
            this.pnlLeft.TabIndex = 2;
            // 
            // gridSearch
            // 
            this.gridSearch.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.gridSearch.AllowEditing = false;
            this.gridSearch.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.gridSearch.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.gridSearch.AutoResize = false;
            this.gridSearch.ColumnInfo = "4,0,0,0,0,85,Columns:3{Visible:False;}\t";
            this.gridSearch.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSearch.ExtendLastCol = true;
            this.gridSearch.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.gridSearch.Location = new System.Drawing.Point(0, 432);
            this.gridSearch.Name = "gridSearch";
            this.gridSearch.Rows.Count = 1;
            this.gridSearch.Rows.DefaultSize = 17;
            this.gridSearch.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            this.gridSearch.Size = new System.Drawing.Size(290, 138);
            this.gridSearch.StyleInfo = resources.GetString("gridSearch.StyleInfo");
            this.gridSearch.TabIndex = 5;
            this.gridSearch.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.Office2007Blue;
            this.gridSearch.AfterSelChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.gridSearch_AfterSelChange);
            // 
            // pnlOption
            // 
            this.pnlOption.Controls.Add(this.chkAdvanceOption);
            this.pnlOption.Controls.Add(this.btnReplace);
            this.pnlOption.Controls.Add(this.btnReplaceAll);
            this.pnlOption.Controls.Add(this.btnFindNext);
            this.pnlOption.Controls.Add(this.btnFindAll);
            this.pnlOption.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOption.Location = new System.Drawing.Point(0, 227);
            this.pnlOption.Name = "pnlOption";
            this.pnlOption.Size = new System.Drawing.Size(290, 78);
            this.pnlOption.TabIndex = 2;
            // 
            // chkAdvanceOption
            // 
            this.chkAdvanceOption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAdvanceOption.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkAdvanceOption.AutoSize = true;
            this.chkAdvanceOption.Location = new System.Drawing.Point(231, 33);
            this.chkAdvanceOption.Name = "chkAdvanceOption";
            this.chkAdvanceOption.Size = new System.Drawing.Size(53, 23);
            this.chkAdvanceOption.TabIndex = 4;
            this.chkAdvanceOption.Text = "&Options";
            this.chkAdvanceOption.UseVisualStyleBackColor = true;
            this.chkAdvanceOption.CheckedChanged += new System.EventHandler(this.chkAdvanceOption_CheckedChanged);
            // 
            // btnReplace
            // 
            this.btnReplace.Location = new System.Drawing.Point(79, 6);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(76, 23);
            this.btnReplace.TabIndex = 1;
            this.btnReplace.Text = "&Replace";
            this.btnReplace.UseVisualStyleBackColor = true;
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // btnReplaceAll
            // 
            this.btnReplaceAll.Location = new System.Drawing.Point(78, 33);
            this.btnReplaceAll.Name = "btnReplaceAll";
            this.btnReplaceAll.Size = new System.Drawing.Size(76, 23);
            this.btnReplaceAll.TabIndex = 3;
            this.btnReplaceAll.Text = "Re&place All";
            this.btnReplaceAll.UseVisualStyleBackColor = true;
            this.btnReplaceAll.Click += new System.EventHandler(this.btnReplaceAll_Click);
            // 
            // btnFindNext
            // 
            this.btnFindNext.Location = new System.Drawing.Point(4, 6);
            this.btnFindNext.Name = "btnFindNext";
            this.btnFindNext.Size = new System.Drawing.Size(69, 23);
            this.btnFindNext.TabIndex = 0;
            this.btnFindNext.Text = "&Find Next";
            this.btnFindNext.UseVisualStyleBackColor = true;
            this.btnFindNext.Click += new System.EventHandler(this.btnFindNext_Click);
            // 
            // btnFindAll
            // 
            this.btnFindAll.Location = new System.Drawing.Point(4, 33);
            this.btnFindAll.Name = "btnFindAll";
            this.btnFindAll.Size = new System.Drawing.Size(69, 23);
            this.btnFindAll.TabIndex = 2;
            this.btnFindAll.Text = "Find &All";
            this.btnFindAll.UseVisualStyleBackColor = true;
            this.btnFindAll.Click += new System.EventHandler(this.btnFindAll_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.ucDateTimeRangeFinder1);
            this.panel2.Controls.Add(this.ucNumericRangeFinder1);
            this.panel2.Controls.Add(this.ucSimpleFinder1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 94);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(290, 133);
            this.panel2.TabIndex = 1;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.chkRange);
            this.pnlTop.Controls.Add(this.pbxHide);
            this.pnlTop.Controls.Add(this.pbxHelp);
            this.pnlTop.Controls.Add(this.lblSearchTitle);
            this.pnlTop.Controls.Add(this.cmbDataTypeSearch);
            this.pnlTop.Controls.Add(this.lblDataType);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(290, 94);
            this.pnlTop.TabIndex = 0;
            // 
            // chkRange
            // 
            this.chkRange.AutoSize = true;
            this.chkRange.Location = new System.Drawing.Point(15, 71);
            this.chkRange.Name = "chkRange";
            this.chkRange.Size = new System.Drawing.Size(58, 17);
            this.chkRange.TabIndex = 3;
            this.chkRange.Text = "Range";
            this.chkRange.UseVisualStyleBackColor = true;
            this.chkRange.CheckedChanged += new System.EventHandler(this.chkRange_CheckedChanged);
            // 
            // pbxHide
            // 
            this.pbxHide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbxHide.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbxHide.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbxHide.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbxHide.ErrorImage = null;
            this.pbxHide.Image = global::FlexGrid.Properties.Resources.close_N;
            this.pbxHide.InitialImage = null;
            this.pbxHide.Location = new System.Drawing.Point(261, 6);
            this.pbxHide.Name = "pbxHide";
            this.pbxHide.Size = new System.Drawing.Size(16, 16);
            this.pbxHide.TabIndex = 26;
            this.pbxHide.TabStop = false;
            this.pbxHide.MouseLeave += new System.EventHandler(this.pbxHide_MouseLeave);
            this.pbxHide.Click += new System.EventHandler(this.pbxHide_Click);
            this.pbxHide.MouseEnter += new System.EventHandler(this.pbxHide_MouseEnter);
            // 
            // pbxHelp
            // 
            this.pbxHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbxHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbxHelp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbxHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbxHelp.ErrorImage = null;
            this.pbxHelp.Image = global::FlexGrid.Properties.Resources.Help;
            this.pbxHelp.InitialImage = null;
            this.pbxHelp.Location = new System.Drawing.Point(242, 6);
            this.pbxHelp.Name = "pbxHelp";
            this.pbxHelp.Size = new System.Drawing.Size(16, 16);
            this.pbxHelp.TabIndex = 27;
            this.pbxHelp.TabStop = false;
            this.pbxHelp.Click += new System.EventHandler(this.pbxHelp_Click);
            // 
            // lblSearchTitle
            // 
            this.lblSearchTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSearchTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblSearchTitle.Location = new System.Drawing.Point(9, 6);
            this.lblSearchTitle.Name = "lblSearchTitle";
            this.lblSearchTitle.Size = new System.Drawing.Size(244, 23);
            this.lblSearchTitle.TabIndex = 0;
            this.lblSearchTitle.Text = "Find and Replace";
            // 
            // cmbDataTypeSearch
            // 
            this.cmbDataTypeSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDataTypeSearch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataTypeSearch.FormattingEnabled = true;
            this.cmbDataTypeSearch.Items.AddRange(new object[] {
            "Text",
            "Numeric",
            "Date Time"});
            this.cmbDataTypeSearch.Location = new System.Drawing.Point(89, 41);
            this.cmbDataTypeSearch.Name = "cmbDataTypeSearch";
            this.cmbDataTypeSearch.Size = new System.Drawing.Size(195, 21);
            this.cmbDataTypeSearch.TabIndex = 2;
            this.cmbDataTypeSearch.SelectedIndexChanged += new System.EventHandler(this.cmbDataTypeSearch_SelectedIndexChanged);
            // 
            // lblDataType
            // 
            this.lblDataType.Location = new System.Drawing.Point(12, 38);
            this.lblDataType.Name = "lblDataType";
            this.lblDataType.Size = new System.Drawing.Size(71, 24);
            this.lblDataType.TabIndex = 1;
            this.lblDataType.Text = "&Search mode";
            this.lblDataType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlFill
            // 
            this.pnlFill.Controls.Add(this.gridEditor);
            this.pnlFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFill.Location = new System.Drawing.Point(293, 0);
            this.pnlFill.Name = "pnlFill";
            this.pnlFill.Size = new System.Drawing.Size(410, 570);
            this.pnlFill.TabIndex = 0;
            this.pnlFill.Resize += new System.EventHandler(this.OnResize);
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.splitter1.Location = new System.Drawing.Point(290, 0);
            this.splitter1.MinExtra = 5;
            this.splitter1.MinSize = 5;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 570);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            this.splitter1.SplitterMoving += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoving);
            // 
            // gridEditor
            // 
            this.gridEditor.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.gridEditor.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.gridEditor.AutoResize = false;
            this.gridEditor.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.gridEditor.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEditor.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.gridEditor.DropMode = C1.Win.C1FlexGrid.DropModeEnum.Automatic;
            this.gridEditor.EditOptions = C1.Win.C1FlexGrid.EditFlags.CycleOnDoubleClick;
            this.gridEditor.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.gridEditor.IsDeleteRowColumn = true;
            this.gridEditor.IsHighLight = false;
            this.gridEditor.IsInEditMode = false;
            this.gridEditor.IsSelection = true;
            this.gridEditor.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
            this.gridEditor.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.gridEditor.Location = new System.Drawing.Point(0, 0);
            this.gridEditor.Mode = ELROTIA.Plugins.MatrixViewer.GridMode.Editor;
            this.gridEditor.Name = "gridEditor";
            this.gridEditor.Rows.DefaultSize = 17;
            this.gridEditor.SelectedColumnList = new System.Collections.Generic.List<int>();
            this.gridEditor.SelectedLayerIndex = -1;
            this.gridEditor.SelectedRowList = new System.Collections.Generic.List<int>();
            this.gridEditor.SelectedType = ELROTIA.Plugins.MatrixViewer.SelectionType.Cell;
            this.gridEditor.EditorSelectionMode = 4;
            this.gridEditor.ShowButtons = C1.Win.C1FlexGrid.ShowButtonsEnum.WhenEditing;
            this.gridEditor.Size = new System.Drawing.Size(410, 570);
            this.gridEditor.StyleInfo = resources.GetString("gridEditor.StyleInfo");
            this.gridEditor.SubtotalPosition = C1.Win.C1FlexGrid.SubtotalPositionEnum.BelowData;
            this.gridEditor.TabIndex = 0;
            this.gridEditor.ValidateEdit += new C1.Win.C1FlexGrid.ValidateEditEventHandler(this.gridEditor_ValidateEdit);
            this.gridEditor.StartEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridEditor_StartEdit);
            this.gridEditor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridEditor_MouseUp);
            this.gridEditor.Enter += new System.EventHandler(this.gridEditor_Enter);
            this.gridEditor.OnDropFiles += new GridEditor.DropFiles(this.gridEditor_OnDropFiles);
            this.gridEditor.Leave += new System.EventHandler(this.gridEditor_Leave);
            // 
            // ucAdvanceMode1
            // 
            this.ucAdvanceMode1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucAdvanceMode1.IsEntireCell = false;
            this.ucAdvanceMode1.Location = new System.Drawing.Point(0, 305);
            this.ucAdvanceMode1.Name = "ucAdvanceMode1";
            this.ucAdvanceMode1.SearchCriteria = ELROTIA.Plugins.MatrixViewer.SearchCriteria.Start;
            this.ucAdvanceMode1.SearchDirection = ELROTIA.Plugins.MatrixViewer.SearchDirection.Rowise;
            this.ucAdvanceMode1.Size = new System.Drawing.Size(290, 127);
            this.ucAdvanceMode1.TabIndex = 3;
            this.ucAdvanceMode1.RestrictedSelectionChanged += new System.EventHandler(this.ucAdvanceMode1_RestrictedSelectionChanged);
            // 
            // ucDateTimeRangeFinder1
            // 
            this.ucDateTimeRangeFinder1.DisplayFormat = "";
            this.ucDateTimeRangeFinder1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucDateTimeRangeFinder1.Location = new System.Drawing.Point(0, 0);
            this.ucDateTimeRangeFinder1.Name = "ucDateTimeRangeFinder1";
            this.ucDateTimeRangeFinder1.Size = new System.Drawing.Size(290, 133);
            this.ucDateTimeRangeFinder1.TabIndex = 2;
            // 
            // ucNumericRangeFinder1
            // 
            this.ucNumericRangeFinder1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucNumericRangeFinder1.Location = new System.Drawing.Point(0, 0);
            this.ucNumericRangeFinder1.Name = "ucNumericRangeFinder1";
            this.ucNumericRangeFinder1.Size = new System.Drawing.Size(290, 133);
            this.ucNumericRangeFinder1.TabIndex = 1;
            // 
            // ucSimpleFinder1
            // 
            this.ucSimpleFinder1.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.ucSimpleFinder1.DateFormat = null;
            this.ucSimpleFinder1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucSimpleFinder1.FindText = "";
            this.ucSimpleFinder1.Location = new System.Drawing.Point(0, 0);
            this.ucSimpleFinder1.Name = "ucSimpleFinder1";
            this.ucSimpleFinder1.ReplaceText = "";
            this.ucSimpleFinder1.Size = new System.Drawing.Size(290, 133);
            this.ucSimpleFinder1.TabIndex = 0;
            // 
            // ucGridEditor
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlFill);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlLeft);
            this.Name = "ucGridEditor";
            this.Size = new System.Drawing.Size(703, 570);
            this.pnlLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridSearch)).EndInit();
            this.pnlOption.ResumeLayout(false);
            this.pnlOption.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxHide)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxHelp)).EndInit();
            this.pnlFill.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEditor)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Raised when the grid reports that a row or column was deleted.
        /// </summary>
        public event RowOrColumnDeletedHandler RowOrColumnDeleted;
        public event SelectedMatrixDimensionChangeHandler SelectedMatrixDimensionChanged;
        public event UpdatedRangeHandler UpdateRange;
        /// <summary>
        /// Receives Cell, Row, Column or None from the key handler above.
        /// </summary>
        public event SelectionTypeChangeHandler SelectionChanged;
        
        /// <summary>
        /// The panels are added in the order pnlFill, splitter1, pnlLeft. WinForms docks the
        /// last-added control first, so pnlLeft takes the left edge, the splitter sits beside it,
        /// and pnlFill takes the remaining space.
        /// </summary>
        private Panel pnlFill;
        /// <summary>
        /// Dispose hides, disposes and nulls this strip, so later code must allow for null.
        /// </summary>
        private ToolStrip strpEdit;
        private ToolStrip strpPlot;
        private ucAdvanceMode ucAdvanceMode1;
        private ucSimpleFinder ucSimpleFinder1;
        private ucNumericRangeFinder ucNumericRangeFinder1;
        private ucDateTimeRangeFinder ucDateTimeRangeFinder1;
        private GridEditor gridEditor;
        private Splitter splitter1;
        private Panel pnlLeft;
        private Label lblDataType;
        private ComboBox cmbDataTypeSearch;
        private Panel pnlOption;
        private Button btnReplace;
        private Button btnReplaceAll;
        private Button btnFindNext;
        private Button btnFindAll;
        private Label lblSearchTitle;
        /// <summary>
        /// This has no initializer, so it is null until assigned.
        /// </summary>
        private Type currentDataType;
        private Panel pnlTop;
        private PictureBox pbxHide;
        private PictureBox pbxHelp;
        /// <summary>
        /// These start empty rather than null, so string checks on them need no null test.
        /// </summary>
        private string isResponse = string.Empty;
        private string isDesign = string.Empty;
        private Panel panel2;
        private CheckBox chkRange;
        private CheckBox chkAdvanceOption;
        /// <summary>
        /// Default size of the preview and read-only windows, 500 by 500 pixels.
        /// </summary>
        private System.Drawing.Size showPreview = new System.Drawing.Size(500, 500);
        private System.Drawing.Size showReadOnly = new System.Drawing.Size(500, 500);
        /// <summary>
        /// Holds the paths of files dropped onto the grid.
        /// </summary>
        private List<string> drgFile = new List<string>();
        /// <summary>
        /// These formats, colours, fonts and limits have no initializers. Until assigned, the
        /// strings and fonts are null, the colours are Color.Empty, the integers are zero and the
        /// flag is false.
        /// </summary>
        private string dateTimeFormat;
        private string doubleFormat;
        private System.Drawing.Color categoryColor;
        private System.Drawing.Color rowHeaderColor;
        private System.Drawing.Color columnHeaderColor;
        private System.Drawing.Color matrixNameColor;
        private System.Drawing.Font matrixFont;
        private System.Drawing.Font rowHeaderFont;
        private System.Drawing.Font columnHeaderFont;
        private int categoryMaxNumber;
        private int undoSize;
        private bool showStatusText;
        private Dictionary<string, ToolStripItem> editMenu;
        private C1FlexGrid gridSearch;
        /// <summary>
        /// This map from string to string starts null.
        /// </summary>
        private Dictionary<string, string> metadata;
        private PointsSelectedHandler pointsSelected;
        /// <summary>
        /// The flag starts false, so a matrix counts as editable unless it is set.
        /// </summary>
        private bool isReadOnlyMatrix = false;
        /// <summary>
        /// Smallest width in pixels that the left search panel keeps while the splitter is dragged.
        /// The panel is laid out 290 pixels wide.
        /// </summary>
        private int MinSizeOfsplitter = 280;
        /// <summary>
        /// These flags default to false, and mat and matrixRange default to null.
        /// </summary>
        private bool readonlyopen;
        private bool isWmatrix;
        private IMatrix mat;
        private bool isOnLayer;
        private MatrixRange matrixRange;
        private bool isNextClick;
        /// <summary>
        /// True while a Find All is running, as opposed to stepping with Find Next.
        /// </summary>
        private bool FindAllMode = false;
        private List<string> names;
        private bool isDateTimeEdit = false;
        /// <summary>
        /// Both counts start at zero, as they would before any selection.
        /// </summary>
        private int selectedRowCount = 0;
        private int selectedColumnCount = 0;
        /// <summary>
        /// The jagged array starts null, so each row needs its own allocation before cells are
        /// written.
        /// </summary>
        private object[][] data;
        private ToolStripMenuItem items;
        /// <summary>
        /// The F1 key handler calls ShowHelp through this reference.
        /// </summary>
        private IApplication mainApplication;
        /// <summary>
        /// The cell of the last match, or CellInfo.Empty before any search.
        /// </summary>
        private CellInfo currentinfo = CellInfo.Empty;
        /// <summary>
        /// The matches collected by Find All.
        /// </summary>
        private List<CellInfo> findAlllist;
    }
}
