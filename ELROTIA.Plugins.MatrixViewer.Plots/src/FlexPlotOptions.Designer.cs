using System.Drawing;

namespace ELROTIA.Plugins.MatrixViewer
{
    partial class FlexPlotOptions
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlexPlotOptions));
            System.Windows.Forms.TreeNode treeNode0 = new System.Windows.Forms.TreeNode("GridlinesX");
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("AxisX", new System.Windows.Forms.TreeNode[] {
            treeNode0});
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("GridlinesY");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("AxisY", new System.Windows.Forms.TreeNode[] {
            treeNode2});
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Header");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Legend");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Point Label");
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Axis Label");
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Appearance", new System.Windows.Forms.TreeNode[] {
            treeNode4,
            treeNode5,
            treeNode6,
            treeNode7});
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("Graphic Objects");
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.prntPreviewDlg = new System.Windows.Forms.PrintPreviewDialog();
            this.pgSetupDlg = new System.Windows.Forms.PageSetupDialog();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.PlotTab = new C1.Win.C1Command.C1DockingTab();
            this.tabAxisX = new C1.Win.C1Command.C1DockingTabPage();
            this.nupdnXRotation = new System.Windows.Forms.NumericUpDown();
            this.grpXScale = new System.Windows.Forms.GroupBox();
            this.chkXScaleOriginAuto = new System.Windows.Forms.CheckBox();
            this.chkXScaleMinorAuto = new System.Windows.Forms.CheckBox();
            this.chkXScaleMajorAuto = new System.Windows.Forms.CheckBox();
            this.chkXScaleMaximumAuto = new System.Windows.Forms.CheckBox();
            this.chkXScaleMinimumAuto = new System.Windows.Forms.CheckBox();
            this.txtXScaleOrigin = new System.Windows.Forms.TextBox();
            this.txtXScaleMinor = new System.Windows.Forms.TextBox();
            this.txtXScaleMajor = new System.Windows.Forms.TextBox();
            this.txtXScaleMaximum = new System.Windows.Forms.TextBox();
            this.txtXScaleMinimum = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkXScaleLogarithmic = new System.Windows.Forms.CheckBox();
            this.chkXScaleReversed = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnXColor = new System.Windows.Forms.Button();
            this.txtXColor = new System.Windows.Forms.TextBox();
            this.chkXOriginVisible = new System.Windows.Forms.CheckBox();
            this.btnXFont = new System.Windows.Forms.Button();
            this.chkXVisible = new System.Windows.Forms.CheckBox();
            this.label17 = new System.Windows.Forms.Label();
            this.lblXPosition = new System.Windows.Forms.Label();
            this.cboXPosition = new System.Windows.Forms.ComboBox();
            this.txtXTitle = new System.Windows.Forms.TextBox();
            this.lblXTitle = new System.Windows.Forms.Label();
            this.tabXGridlines = new C1.Win.C1Command.C1DockingTabPage();
            this.grpXMinorGrid = new System.Windows.Forms.GroupBox();
            this.txtXmnColor = new System.Windows.Forms.TextBox();
            this.btnXmnColor = new System.Windows.Forms.Button();
            this.chkXmnAuto = new System.Windows.Forms.CheckBox();
            this.txtXmnSpacing = new System.Windows.Forms.TextBox();
            this.lblXmnSpacing = new System.Windows.Forms.Label();
            this.chkXmnVisible = new System.Windows.Forms.CheckBox();
            this.grpXMajorGrid = new System.Windows.Forms.GroupBox();
            this.txtXmjColor = new System.Windows.Forms.TextBox();
            this.btnXmjColor = new System.Windows.Forms.Button();
            this.chkXmjAuto = new System.Windows.Forms.CheckBox();
            this.txtXMjSpacing = new System.Windows.Forms.TextBox();
            this.lblXmjSpacing = new System.Windows.Forms.Label();
            this.chkXmjVisible = new System.Windows.Forms.CheckBox();
            this.tabAxisY = new C1.Win.C1Command.C1DockingTabPage();
            this.nupdnYRotation = new System.Windows.Forms.NumericUpDown();
            this.label23 = new System.Windows.Forms.Label();
            this.btnYFont = new System.Windows.Forms.Button();
            this.chkYValueVisible = new System.Windows.Forms.CheckBox();
            this.grpYScale = new System.Windows.Forms.GroupBox();
            this.chkYScaleOriginAuto = new System.Windows.Forms.CheckBox();
            this.chkYScaleMinorAuto = new System.Windows.Forms.CheckBox();
            this.chkYScaleMajorAuto = new System.Windows.Forms.CheckBox();
            this.chkYScaleMaximumAuto = new System.Windows.Forms.CheckBox();
            this.chkYScaleMinimumAuto = new System.Windows.Forms.CheckBox();
            this.txtYScaleOrigin = new System.Windows.Forms.TextBox();
            this.txtYScaleMinor = new System.Windows.Forms.TextBox();
            this.txtYScaleMajor = new System.Windows.Forms.TextBox();
            this.txtYScaleMaximum = new System.Windows.Forms.TextBox();
            this.txtYScaleMinimum = new System.Windows.Forms.TextBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.chkYScaleLogarithmic = new System.Windows.Forms.CheckBox();
            this.chkYScaleReversed = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.chkYOriginVisible = new System.Windows.Forms.CheckBox();
            this.chkYVisible = new System.Windows.Forms.CheckBox();
            this.txtYColor = new System.Windows.Forms.TextBox();
            this.btnYColor = new System.Windows.Forms.Button();
            this.lblYPosition = new System.Windows.Forms.Label();
            this.cmbYPosition = new System.Windows.Forms.ComboBox();
            this.txtYTitle = new System.Windows.Forms.TextBox();
            this.lblYTitle = new System.Windows.Forms.Label();
            this.tabYGridlines = new C1.Win.C1Command.C1DockingTabPage();
            this.grpYMinorGrid = new System.Windows.Forms.GroupBox();
            this.txtYmnColor = new System.Windows.Forms.TextBox();
            this.btnYmnColor = new System.Windows.Forms.Button();
            this.chkYmnAuto = new System.Windows.Forms.CheckBox();
            this.txtYmnSpacing = new System.Windows.Forms.TextBox();
            this.lblYmnSpacing = new System.Windows.Forms.Label();
            this.chkYmnVisible = new System.Windows.Forms.CheckBox();
            this.grpYMajorGrid = new System.Windows.Forms.GroupBox();
            this.txtYmjColor = new System.Windows.Forms.TextBox();
            this.btnYmjColor = new System.Windows.Forms.Button();
            this.chkYmjAuto = new System.Windows.Forms.CheckBox();
            this.txtYmjSpacing = new System.Windows.Forms.TextBox();
            this.lblYmjSpacing = new System.Windows.Forms.Label();
            this.chkYmjVisible = new System.Windows.Forms.CheckBox();
            this.tabAppearance = new C1.Win.C1Command.C1DockingTabPage();
            this.grpAAppearance = new System.Windows.Forms.GroupBox();
            this.grpSeries = new System.Windows.Forms.GroupBox();
            this.chkShowLines = new System.Windows.Forms.CheckBox();
            this.chkShowPoints = new System.Windows.Forms.CheckBox();
            this.nupdnPointSize = new System.Windows.Forms.NumericUpDown();
            this.lblPointSize = new System.Windows.Forms.Label();
            this.lblLineSize = new System.Windows.Forms.Label();
            this.nupdnLineSize = new System.Windows.Forms.NumericUpDown();
            this.grpCPlot = new System.Windows.Forms.GroupBox();
            this.btnCPBgColor = new System.Windows.Forms.Button();
            this.txtCPBgColor = new System.Windows.Forms.TextBox();
            this.chkAAntialiasing = new System.Windows.Forms.CheckBox();
            this.chkCPBoxed = new System.Windows.Forms.CheckBox();
            this.grpABorder = new System.Windows.Forms.GroupBox();
            this.lblAThickness = new System.Windows.Forms.Label();
            this.nudAThickness = new System.Windows.Forms.NumericUpDown();
            this.btnABBgColor = new System.Windows.Forms.Button();
            this.txtABBgColor = new System.Windows.Forms.TextBox();
            this.cboAStyle = new System.Windows.Forms.ComboBox();
            this.lblAStyle = new System.Windows.Forms.Label();
            this.btnABgColor = new System.Windows.Forms.Button();
            this.txtABgColor = new System.Windows.Forms.TextBox();
            this.btnAdvProp = new System.Windows.Forms.Button();
            this.tabHeader = new C1.Win.C1Command.C1DockingTabPage();
            this.txtHTitle = new System.Windows.Forms.TextBox();
            this.lblHTitle = new System.Windows.Forms.Label();
            this.chkHVisible = new System.Windows.Forms.CheckBox();
            this.grpHColor = new System.Windows.Forms.GroupBox();
            this.txtHFColor = new System.Windows.Forms.TextBox();
            this.btnHFColor = new System.Windows.Forms.Button();
            this.grpHFont = new System.Windows.Forms.GroupBox();
            this.btnHFont = new System.Windows.Forms.Button();
            this.tabLegend = new C1.Win.C1Command.C1DockingTabPage();
            this.chkLVisible = new System.Windows.Forms.CheckBox();
            this.grpLegend = new System.Windows.Forms.GroupBox();
            this.lblLTitle = new System.Windows.Forms.Label();
            this.grpLBorder = new System.Windows.Forms.GroupBox();
            this.lblBThickness = new System.Windows.Forms.Label();
            this.nudLBThickness = new System.Windows.Forms.NumericUpDown();
            this.btnLBBgColor = new System.Windows.Forms.Button();
            this.txtLBBgColor = new System.Windows.Forms.TextBox();
            this.cboLBStyle = new System.Windows.Forms.ComboBox();
            this.lblLBStyle = new System.Windows.Forms.Label();
            this.txtLTitle = new System.Windows.Forms.TextBox();
            this.lblLOrientation = new System.Windows.Forms.Label();
            this.grpLFont = new System.Windows.Forms.GroupBox();
            this.txtLBgColor = new System.Windows.Forms.TextBox();
            this.txtLFColor = new System.Windows.Forms.TextBox();
            this.btnLBgColor = new System.Windows.Forms.Button();
            this.btnLFont = new System.Windows.Forms.Button();
            this.btnLFColor = new System.Windows.Forms.Button();
            this.cboLOrientation = new System.Windows.Forms.ComboBox();
            this.cboLPosition = new System.Windows.Forms.ComboBox();
            this.lblLPosition = new System.Windows.Forms.Label();
            this.tabPointLables = new C1.Win.C1Command.C1DockingTabPage();
            this.chkLabVisible = new System.Windows.Forms.CheckBox();
            this.grpLabels = new System.Windows.Forms.GroupBox();
            this.rbtnLabNumber = new System.Windows.Forms.RadioButton();
            this.grpLabLayout = new System.Windows.Forms.GroupBox();
            this.lblLabExBefore = new System.Windows.Forms.Label();
            this.txtLabFromChar = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.txtLabToChar = new System.Windows.Forms.TextBox();
            this.lblLabExAfter = new System.Windows.Forms.Label();
            this.cmbLabLayout = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblLabFromChar = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.btnLabFont = new System.Windows.Forms.Button();
            this.rbtnLabName = new System.Windows.Forms.RadioButton();
            this.tabAxisLabel = new C1.Win.C1Command.C1DockingTabPage();
            this.chkAxisVisible = new System.Windows.Forms.CheckBox();
            this.grpAxis = new System.Windows.Forms.GroupBox();
            this.rdoAxisNumber = new System.Windows.Forms.RadioButton();
            this.grpAxisLayout = new System.Windows.Forms.GroupBox();
            this.lblAxisBefore = new System.Windows.Forms.Label();
            this.txtAxisFrom = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.txtAxisTo = new System.Windows.Forms.TextBox();
            this.lblAxisAfter = new System.Windows.Forms.Label();
            this.cmbAxisLayout = new System.Windows.Forms.ComboBox();
            this.label24 = new System.Windows.Forms.Label();
            this.lblAxisFrom = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.rdoAxisName = new System.Windows.Forms.RadioButton();
            this.tabGraphicObject = new C1.Win.C1Command.C1DockingTabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lstGShapes = new System.Windows.Forms.ListBox();
            this.grpGFontStyle = new System.Windows.Forms.GroupBox();
            this.btnGFont = new System.Windows.Forms.Button();
            this.grpGProperty = new System.Windows.Forms.GroupBox();
            this.txtGPFillColor = new System.Windows.Forms.TextBox();
            this.btnGPFillColor = new System.Windows.Forms.Button();
            this.chkGPFill = new System.Windows.Forms.CheckBox();
            this.txtGPThickness = new System.Windows.Forms.NumericUpDown();
            this.lblGPThickness = new System.Windows.Forms.Label();
            this.txtGPColor = new System.Windows.Forms.TextBox();
            this.btnGPColor = new System.Windows.Forms.Button();
            this.c1CommandHolder1 = new C1.Win.C1Command.C1CommandHolder();
            this.btnApply = new System.Windows.Forms.Button();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.button4 = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBox4 = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBox5 = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.comboBox6 = new System.Windows.Forms.ComboBox();
            this.trvChart = new System.Windows.Forms.TreeView();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.PlotTab)).BeginInit();
            this.PlotTab.SuspendLayout();
            this.tabAxisX.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnXRotation)).BeginInit();
            this.grpXScale.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabXGridlines.SuspendLayout();
            this.grpXMinorGrid.SuspendLayout();
            this.grpXMajorGrid.SuspendLayout();
            this.tabAxisY.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnYRotation)).BeginInit();
            this.grpYScale.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.tabYGridlines.SuspendLayout();
            this.grpYMinorGrid.SuspendLayout();
            this.grpYMajorGrid.SuspendLayout();
            this.tabAppearance.SuspendLayout();
            this.grpAAppearance.SuspendLayout();
            this.grpSeries.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnPointSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnLineSize)).BeginInit();
            this.grpCPlot.SuspendLayout();
            this.grpABorder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudAThickness)).BeginInit();
            this.tabHeader.SuspendLayout();
            this.grpHColor.SuspendLayout();
            this.grpHFont.SuspendLayout();
            this.tabLegend.SuspendLayout();
            this.grpLegend.SuspendLayout();
            this.grpLBorder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLBThickness)).BeginInit();
            this.grpLFont.SuspendLayout();
            this.tabPointLables.SuspendLayout();
            this.grpLabels.SuspendLayout();
            this.grpLabLayout.SuspendLayout();
            this.tabAxisLabel.SuspendLayout();
            this.grpAxis.SuspendLayout();
            this.grpAxisLayout.SuspendLayout();
            this.tabGraphicObject.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.grpGFontStyle.SuspendLayout();
            this.grpGProperty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtGPThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1CommandHolder1)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(187, 286);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(269, 287);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // prntPreviewDlg
            // 
            this.prntPreviewDlg.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.prntPreviewDlg.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.prntPreviewDlg.ClientSize = new System.Drawing.Size(400, 300);
            this.prntPreviewDlg.Enabled = true;
            this.prntPreviewDlg.Icon = ((System.Drawing.Icon)(resources.GetObject("prntPreviewDlg.Icon")));
            this.prntPreviewDlg.Name = "printPreviewDialog1";
            this.prntPreviewDlg.Visible = false;
            // 
            // pgSetupDlg
            // 
            this.pgSetupDlg.ShowNetwork = false;
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // PlotTab
            // 
            this.PlotTab.Controls.Add(this.tabAxisX);
            this.PlotTab.Controls.Add(this.tabXGridlines);
            this.PlotTab.Controls.Add(this.tabAxisY);
            this.PlotTab.Controls.Add(this.tabYGridlines);
            this.PlotTab.Controls.Add(this.tabAppearance);
            this.PlotTab.Controls.Add(this.tabHeader);
            this.PlotTab.Controls.Add(this.tabLegend);
            this.PlotTab.Controls.Add(this.tabPointLables);
            this.PlotTab.Controls.Add(this.tabAxisLabel);
            this.PlotTab.Controls.Add(this.tabGraphicObject);
            this.PlotTab.Location = new System.Drawing.Point(144, 12);
            this.PlotTab.Name = "PlotTab";
            this.PlotTab.SelectedIndex = 10;
            this.PlotTab.Size = new System.Drawing.Size(428, 273);
            this.PlotTab.TabIndex = 9;
            this.PlotTab.TabsSpacing = 0;
            this.PlotTab.TabStyle = C1.Win.C1Command.TabStyleEnum.Classic;
            this.PlotTab.VisualStyle = C1.Win.C1Command.VisualStyle.System;
            this.PlotTab.VisualStyleBase = C1.Win.C1Command.VisualStyle.System;
            // 
            // tabAxisX
            // 
            this.tabAxisX.Controls.Add(this.nupdnXRotation);
            this.tabAxisX.Controls.Add(this.grpXScale);
            this.tabAxisX.Controls.Add(this.btnXColor);
            this.tabAxisX.Controls.Add(this.txtXColor);
            this.tabAxisX.Controls.Add(this.chkXOriginVisible);
            this.tabAxisX.Controls.Add(this.btnXFont);
            this.tabAxisX.Controls.Add(this.chkXVisible);
            this.tabAxisX.Controls.Add(this.label17);
            this.tabAxisX.Controls.Add(this.lblXPosition);
            this.tabAxisX.Controls.Add(this.cboXPosition);
            this.tabAxisX.Controls.Add(this.txtXTitle);
            this.tabAxisX.Controls.Add(this.lblXTitle);
            this.tabAxisX.Location = new System.Drawing.Point(2, 25);
            this.tabAxisX.Name = "tabAxisX";
            this.tabAxisX.Size = new System.Drawing.Size(422, 244);
            this.tabAxisX.TabIndex = 0;
            this.tabAxisX.Text = "AxisX";
            // 
            // nupdnXRotation
            // 
            this.nupdnXRotation.Increment = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.nupdnXRotation.Location = new System.Drawing.Point(131, 197);
            this.nupdnXRotation.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.nupdnXRotation.Name = "nupdnXRotation";
            this.nupdnXRotation.Size = new System.Drawing.Size(55, 20);
            this.nupdnXRotation.TabIndex = 6;
            // 
            // grpXScale
            // 
            this.grpXScale.Controls.Add(this.chkXScaleOriginAuto);
            this.grpXScale.Controls.Add(this.chkXScaleMinorAuto);
            this.grpXScale.Controls.Add(this.chkXScaleMajorAuto);
            this.grpXScale.Controls.Add(this.chkXScaleMaximumAuto);
            this.grpXScale.Controls.Add(this.chkXScaleMinimumAuto);
            this.grpXScale.Controls.Add(this.txtXScaleOrigin);
            this.grpXScale.Controls.Add(this.txtXScaleMinor);
            this.grpXScale.Controls.Add(this.txtXScaleMajor);
            this.grpXScale.Controls.Add(this.txtXScaleMaximum);
            this.grpXScale.Controls.Add(this.txtXScaleMinimum);
            this.grpXScale.Controls.Add(this.groupBox1);
            this.grpXScale.Controls.Add(this.label9);
            this.grpXScale.Controls.Add(this.label8);
            this.grpXScale.Controls.Add(this.label4);
            this.grpXScale.Controls.Add(this.label3);
            this.grpXScale.Controls.Add(this.label2);
            this.grpXScale.Location = new System.Drawing.Point(204, 35);
            this.grpXScale.Name = "grpXScale";
            this.grpXScale.Size = new System.Drawing.Size(198, 194);
            this.grpXScale.TabIndex = 7;
            this.grpXScale.TabStop = false;
            this.grpXScale.Text = "Scale";
            // 
            // chkXScaleOriginAuto
            // 
            this.chkXScaleOriginAuto.AutoSize = true;
            this.chkXScaleOriginAuto.Location = new System.Drawing.Point(136, 120);
            this.chkXScaleOriginAuto.Name = "chkXScaleOriginAuto";
            this.chkXScaleOriginAuto.Size = new System.Drawing.Size(47, 17);
            this.chkXScaleOriginAuto.TabIndex = 9;
            this.chkXScaleOriginAuto.Text = "auto";
            this.chkXScaleOriginAuto.UseVisualStyleBackColor = true;
            this.chkXScaleOriginAuto.CheckedChanged += new System.EventHandler(this.chkXScaleOriginAuto_CheckedChanged);
            // 
            // chkXScaleMinorAuto
            // 
            this.chkXScaleMinorAuto.AutoSize = true;
            this.chkXScaleMinorAuto.Location = new System.Drawing.Point(136, 97);
            this.chkXScaleMinorAuto.Name = "chkXScaleMinorAuto";
            this.chkXScaleMinorAuto.Size = new System.Drawing.Size(47, 17);
            this.chkXScaleMinorAuto.TabIndex = 7;
            this.chkXScaleMinorAuto.Text = "auto";
            this.chkXScaleMinorAuto.UseVisualStyleBackColor = true;
            this.chkXScaleMinorAuto.CheckedChanged += new System.EventHandler(this.chkXScaleMinorAuto_CheckedChanged);
            // 
            // chkXScaleMajorAuto
            // 
            this.chkXScaleMajorAuto.AutoSize = true;
            this.chkXScaleMajorAuto.Location = new System.Drawing.Point(136, 71);
            this.chkXScaleMajorAuto.Name = "chkXScaleMajorAuto";
            this.chkXScaleMajorAuto.Size = new System.Drawing.Size(47, 17);
            this.chkXScaleMajorAuto.TabIndex = 5;
            this.chkXScaleMajorAuto.Text = "auto";
            this.chkXScaleMajorAuto.UseVisualStyleBackColor = true;
            this.chkXScaleMajorAuto.CheckedChanged += new System.EventHandler(this.chkXScaleMajorAuto_CheckedChanged);
            // 
            // chkXScaleMaximumAuto
            // 
            this.chkXScaleMaximumAuto.AutoSize = true;
            this.chkXScaleMaximumAuto.Location = new System.Drawing.Point(136, 45);
            this.chkXScaleMaximumAuto.Name = "chkXScaleMaximumAuto";
            this.chkXScaleMaximumAuto.Size = new System.Drawing.Size(47, 17);
            this.chkXScaleMaximumAuto.TabIndex = 3;
            this.chkXScaleMaximumAuto.Text = "auto";
            this.chkXScaleMaximumAuto.UseVisualStyleBackColor = true;
            this.chkXScaleMaximumAuto.CheckedChanged += new System.EventHandler(this.chkXScaleMaximumAuto_CheckedChanged);
            // 
            // chkXScaleMinimumAuto
            // 
            this.chkXScaleMinimumAuto.AutoSize = true;
            this.chkXScaleMinimumAuto.Location = new System.Drawing.Point(136, 20);
            this.chkXScaleMinimumAuto.Name = "chkXScaleMinimumAuto";
            this.chkXScaleMinimumAuto.Size = new System.Drawing.Size(47, 17);
            this.chkXScaleMinimumAuto.TabIndex = 1;
            this.chkXScaleMinimumAuto.Text = "auto";
            this.chkXScaleMinimumAuto.UseVisualStyleBackColor = true;
            this.chkXScaleMinimumAuto.CheckedChanged += new System.EventHandler(this.chkXScaleMinimumAuto_CheckedChanged);
            // 
            // txtXScaleOrigin
            // 
            this.txtXScaleOrigin.Location = new System.Drawing.Point(81, 120);
            this.txtXScaleOrigin.Name = "txtXScaleOrigin";
            this.txtXScaleOrigin.Size = new System.Drawing.Size(49, 20);
            this.txtXScaleOrigin.TabIndex = 8;
            // 
            // txtXScaleMinor
            // 
            this.txtXScaleMinor.Location = new System.Drawing.Point(81, 94);
            this.txtXScaleMinor.Name = "txtXScaleMinor";
            this.txtXScaleMinor.Size = new System.Drawing.Size(49, 20);
            this.txtXScaleMinor.TabIndex = 6;
            // 
            // txtXScaleMajor
            // 
            this.txtXScaleMajor.Location = new System.Drawing.Point(81, 68);
            this.txtXScaleMajor.Name = "txtXScaleMajor";
            this.txtXScaleMajor.Size = new System.Drawing.Size(49, 20);
            this.txtXScaleMajor.TabIndex = 4;
            // 
            // txtXScaleMaximum
            // 
            this.txtXScaleMaximum.Location = new System.Drawing.Point(81, 42);
            this.txtXScaleMaximum.Name = "txtXScaleMaximum";
            this.txtXScaleMaximum.Size = new System.Drawing.Size(49, 20);
            this.txtXScaleMaximum.TabIndex = 2;
            // 
            // txtXScaleMinimum
            // 
            this.txtXScaleMinimum.Location = new System.Drawing.Point(81, 16);
            this.txtXScaleMinimum.Name = "txtXScaleMinimum";
            this.txtXScaleMinimum.Size = new System.Drawing.Size(49, 20);
            this.txtXScaleMinimum.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkXScaleLogarithmic);
            this.groupBox1.Controls.Add(this.chkXScaleReversed);
            this.groupBox1.Location = new System.Drawing.Point(6, 147);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(186, 41);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            // 
            // chkXScaleLogarithmic
            // 
            this.chkXScaleLogarithmic.AutoSize = true;
            this.chkXScaleLogarithmic.Location = new System.Drawing.Point(103, 19);
            this.chkXScaleLogarithmic.Name = "chkXScaleLogarithmic";
            this.chkXScaleLogarithmic.Size = new System.Drawing.Size(80, 17);
            this.chkXScaleLogarithmic.TabIndex = 1;
            this.chkXScaleLogarithmic.Text = "Logarithmic";
            this.chkXScaleLogarithmic.UseVisualStyleBackColor = true;
            this.chkXScaleLogarithmic.CheckedChanged += new System.EventHandler(this.chkXScaleLogarithmic_CheckedChanged);
            // 
            // chkXScaleReversed
            // 
            this.chkXScaleReversed.AutoSize = true;
            this.chkXScaleReversed.Location = new System.Drawing.Point(17, 18);
            this.chkXScaleReversed.Name = "chkXScaleReversed";
            this.chkXScaleReversed.Size = new System.Drawing.Size(72, 17);
            this.chkXScaleReversed.TabIndex = 0;
            this.chkXScaleReversed.Text = "Reversed";
            this.chkXScaleReversed.UseVisualStyleBackColor = true;
            this.chkXScaleReversed.CheckedChanged += new System.EventHandler(this.chkXScaleReversed_CheckedChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(20, 122);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(34, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Origin";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(20, 96);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "Minor unit";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(20, 70);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Major unit";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 44);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Maximum";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Minimum";
            // 
            // btnXColor
            // 
            this.btnXColor.Location = new System.Drawing.Point(13, 128);
            this.btnXColor.Name = "btnXColor";
            this.btnXColor.Size = new System.Drawing.Size(114, 23);
            this.btnXColor.TabIndex = 4;
            this.btnXColor.Text = "Fore Color...";
            this.btnXColor.UseVisualStyleBackColor = true;
            this.btnXColor.Click += new System.EventHandler(this.btnXColor_Click);
            // 
            // txtXColor
            // 
            this.txtXColor.Enabled = false;
            this.txtXColor.Location = new System.Drawing.Point(146, 130);
            this.txtXColor.Name = "txtXColor";
            this.txtXColor.Size = new System.Drawing.Size(40, 20);
            this.txtXColor.TabIndex = 4;
            this.txtXColor.TabStop = false;
            // 
            // chkXOriginVisible
            // 
            this.chkXOriginVisible.AutoSize = true;
            this.chkXOriginVisible.Checked = true;
            this.chkXOriginVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkXOriginVisible.Location = new System.Drawing.Point(227, 12);
            this.chkXOriginVisible.Name = "chkXOriginVisible";
            this.chkXOriginVisible.Size = new System.Drawing.Size(81, 17);
            this.chkXOriginVisible.TabIndex = 1;
            this.chkXOriginVisible.Text = "Show origin";
            this.chkXOriginVisible.UseVisualStyleBackColor = true;
            // 
            // btnXFont
            // 
            this.btnXFont.Location = new System.Drawing.Point(13, 82);
            this.btnXFont.Name = "btnXFont";
            this.btnXFont.Size = new System.Drawing.Size(173, 43);
            this.btnXFont.TabIndex = 3;
            this.btnXFont.UseVisualStyleBackColor = true;
            this.btnXFont.Click += new System.EventHandler(this.btnXFont_Click);
            // 
            // chkXVisible
            // 
            this.chkXVisible.AutoSize = true;
            this.chkXVisible.Checked = true;
            this.chkXVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkXVisible.Location = new System.Drawing.Point(8, 12);
            this.chkXVisible.Name = "chkXVisible";
            this.chkXVisible.Size = new System.Drawing.Size(77, 17);
            this.chkXVisible.TabIndex = 0;
            this.chkXVisible.Text = "Axis visible";
            this.chkXVisible.UseVisualStyleBackColor = true;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(10, 200);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(121, 13);
            this.label17.TabIndex = 6;
            this.label17.Text = "Axis label rotation angle:";
            // 
            // lblXPosition
            // 
            this.lblXPosition.AutoSize = true;
            this.lblXPosition.Location = new System.Drawing.Point(10, 162);
            this.lblXPosition.Name = "lblXPosition";
            this.lblXPosition.Size = new System.Drawing.Size(47, 13);
            this.lblXPosition.TabIndex = 5;
            this.lblXPosition.Text = "Position:";
            // 
            // cboXPosition
            // 
            this.cboXPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboXPosition.FormattingEnabled = true;
            this.cboXPosition.Items.AddRange(new object[] {
            "North",
            "South"});
            this.cboXPosition.Location = new System.Drawing.Point(63, 159);
            this.cboXPosition.Name = "cboXPosition";
            this.cboXPosition.Size = new System.Drawing.Size(123, 21);
            this.cboXPosition.TabIndex = 5;
            // 
            // txtXTitle
            // 
            this.txtXTitle.Location = new System.Drawing.Point(43, 35);
            this.txtXTitle.MaxLength = 50;
            this.txtXTitle.Multiline = true;
            this.txtXTitle.Name = "txtXTitle";
            this.txtXTitle.Size = new System.Drawing.Size(140, 41);
            this.txtXTitle.TabIndex = 2;
            // 
            // lblXTitle
            // 
            this.lblXTitle.AutoSize = true;
            this.lblXTitle.Location = new System.Drawing.Point(7, 53);
            this.lblXTitle.Name = "lblXTitle";
            this.lblXTitle.Size = new System.Drawing.Size(30, 13);
            this.lblXTitle.TabIndex = 2;
            this.lblXTitle.Text = "Title:";
            // 
            // tabXGridlines
            // 
            this.tabXGridlines.Controls.Add(this.grpXMinorGrid);
            this.tabXGridlines.Controls.Add(this.grpXMajorGrid);
            this.tabXGridlines.Location = new System.Drawing.Point(2, 25);
            this.tabXGridlines.Name = "tabXGridlines";
            this.tabXGridlines.Size = new System.Drawing.Size(422, 244);
            this.tabXGridlines.TabIndex = 0;
            this.tabXGridlines.Text = "GridlinesX";
            // 
            // grpXMinorGrid
            // 
            this.grpXMinorGrid.Controls.Add(this.txtXmnColor);
            this.grpXMinorGrid.Controls.Add(this.btnXmnColor);
            this.grpXMinorGrid.Controls.Add(this.chkXmnAuto);
            this.grpXMinorGrid.Controls.Add(this.txtXmnSpacing);
            this.grpXMinorGrid.Controls.Add(this.lblXmnSpacing);
            this.grpXMinorGrid.Controls.Add(this.chkXmnVisible);
            this.grpXMinorGrid.Location = new System.Drawing.Point(10, 81);
            this.grpXMinorGrid.Name = "grpXMinorGrid";
            this.grpXMinorGrid.Size = new System.Drawing.Size(395, 56);
            this.grpXMinorGrid.TabIndex = 1;
            this.grpXMinorGrid.TabStop = false;
            this.grpXMinorGrid.Text = "Minor grid";
            // 
            // txtXmnColor
            // 
            this.txtXmnColor.Enabled = false;
            this.txtXmnColor.Location = new System.Drawing.Point(344, 19);
            this.txtXmnColor.Name = "txtXmnColor";
            this.txtXmnColor.ReadOnly = true;
            this.txtXmnColor.Size = new System.Drawing.Size(40, 20);
            this.txtXmnColor.TabIndex = 5;
            // 
            // btnXmnColor
            // 
            this.btnXmnColor.Location = new System.Drawing.Point(224, 16);
            this.btnXmnColor.Name = "btnXmnColor";
            this.btnXmnColor.Size = new System.Drawing.Size(114, 23);
            this.btnXmnColor.TabIndex = 4;
            this.btnXmnColor.Text = "Fore Color...";
            this.btnXmnColor.UseVisualStyleBackColor = true;
            this.btnXmnColor.Click += new System.EventHandler(this.btnXmnColor_Click_1);
            // 
            // chkXmnAuto
            // 
            this.chkXmnAuto.AutoSize = true;
            this.chkXmnAuto.Location = new System.Drawing.Point(170, 22);
            this.chkXmnAuto.Name = "chkXmnAuto";
            this.chkXmnAuto.Size = new System.Drawing.Size(48, 17);
            this.chkXmnAuto.TabIndex = 3;
            this.chkXmnAuto.Text = "Auto";
            this.chkXmnAuto.UseVisualStyleBackColor = true;
            this.chkXmnAuto.CheckedChanged += new System.EventHandler(this.chkXmnAuto_CheckedChanged);
            // 
            // txtXmnSpacing
            // 
            this.txtXmnSpacing.Location = new System.Drawing.Point(127, 19);
            this.txtXmnSpacing.Name = "txtXmnSpacing";
            this.txtXmnSpacing.Size = new System.Drawing.Size(37, 20);
            this.txtXmnSpacing.TabIndex = 2;
            this.txtXmnSpacing.Text = "1";
            this.txtXmnSpacing.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblXmnSpacing
            // 
            this.lblXmnSpacing.AutoSize = true;
            this.lblXmnSpacing.Location = new System.Drawing.Point(69, 24);
            this.lblXmnSpacing.Name = "lblXmnSpacing";
            this.lblXmnSpacing.Size = new System.Drawing.Size(52, 13);
            this.lblXmnSpacing.TabIndex = 1;
            this.lblXmnSpacing.Text = "Spacing :";
            // 
            // chkXmnVisible
            // 
            this.chkXmnVisible.AutoSize = true;
            this.chkXmnVisible.Checked = true;
            this.chkXmnVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkXmnVisible.Location = new System.Drawing.Point(6, 24);
            this.chkXmnVisible.Name = "chkXmnVisible";
            this.chkXmnVisible.Size = new System.Drawing.Size(56, 17);
            this.chkXmnVisible.TabIndex = 0;
            this.chkXmnVisible.Text = "Visible";
            this.chkXmnVisible.UseVisualStyleBackColor = true;
            this.chkXmnVisible.CheckedChanged += new System.EventHandler(this.chkXmnVisible_CheckedChanged);
            // 
            // grpXMajorGrid
            // 
            this.grpXMajorGrid.Controls.Add(this.txtXmjColor);
            this.grpXMajorGrid.Controls.Add(this.btnXmjColor);
            this.grpXMajorGrid.Controls.Add(this.chkXmjAuto);
            this.grpXMajorGrid.Controls.Add(this.txtXMjSpacing);
            this.grpXMajorGrid.Controls.Add(this.lblXmjSpacing);
            this.grpXMajorGrid.Controls.Add(this.chkXmjVisible);
            this.grpXMajorGrid.Location = new System.Drawing.Point(10, 14);
            this.grpXMajorGrid.Name = "grpXMajorGrid";
            this.grpXMajorGrid.Size = new System.Drawing.Size(395, 61);
            this.grpXMajorGrid.TabIndex = 0;
            this.grpXMajorGrid.TabStop = false;
            this.grpXMajorGrid.Text = "Major grid";
            // 
            // txtXmjColor
            // 
            this.txtXmjColor.Enabled = false;
            this.txtXmjColor.Location = new System.Drawing.Point(344, 20);
            this.txtXmjColor.Name = "txtXmjColor";
            this.txtXmjColor.ReadOnly = true;
            this.txtXmjColor.Size = new System.Drawing.Size(40, 20);
            this.txtXmjColor.TabIndex = 5;
            // 
            // btnXmjColor
            // 
            this.btnXmjColor.Location = new System.Drawing.Point(224, 18);
            this.btnXmjColor.Name = "btnXmjColor";
            this.btnXmjColor.Size = new System.Drawing.Size(114, 23);
            this.btnXmjColor.TabIndex = 4;
            this.btnXmjColor.Text = "Fore Color...";
            this.btnXmjColor.UseVisualStyleBackColor = true;
            this.btnXmjColor.Click += new System.EventHandler(this.btnXmjColor_Click_1);
            // 
            // chkXmjAuto
            // 
            this.chkXmjAuto.AutoSize = true;
            this.chkXmjAuto.Location = new System.Drawing.Point(170, 22);
            this.chkXmjAuto.Name = "chkXmjAuto";
            this.chkXmjAuto.Size = new System.Drawing.Size(48, 17);
            this.chkXmjAuto.TabIndex = 3;
            this.chkXmjAuto.Text = "Auto";
            this.chkXmjAuto.UseVisualStyleBackColor = true;
            this.chkXmjAuto.CheckedChanged += new System.EventHandler(this.chkXmjAuto_CheckedChanged);
            // 
            // txtXMjSpacing
            // 
            this.txtXMjSpacing.Location = new System.Drawing.Point(127, 20);
            this.txtXMjSpacing.Name = "txtXMjSpacing";
            this.txtXMjSpacing.Size = new System.Drawing.Size(37, 20);
            this.txtXMjSpacing.TabIndex = 2;
            this.txtXMjSpacing.Text = "1";
            this.txtXMjSpacing.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblXmjSpacing
            // 
            this.lblXmjSpacing.AutoSize = true;
            this.lblXmjSpacing.Location = new System.Drawing.Point(69, 25);
            this.lblXmjSpacing.Name = "lblXmjSpacing";
            this.lblXmjSpacing.Size = new System.Drawing.Size(52, 13);
            this.lblXmjSpacing.TabIndex = 1;
            this.lblXmjSpacing.Text = "Spacing :";
            // 
            // chkXmjVisible
            // 
            this.chkXmjVisible.AutoSize = true;
            this.chkXmjVisible.Checked = true;
            this.chkXmjVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkXmjVisible.Location = new System.Drawing.Point(6, 24);
            this.chkXmjVisible.Name = "chkXmjVisible";
            this.chkXmjVisible.Size = new System.Drawing.Size(56, 17);
            this.chkXmjVisible.TabIndex = 0;
            this.chkXmjVisible.Text = "Visible";
            this.chkXmjVisible.UseVisualStyleBackColor = true;
            this.chkXmjVisible.CheckedChanged += new System.EventHandler(this.chkXmjVisible_CheckedChanged);
            // 
            // tabAxisY
            // 
            this.tabAxisY.Controls.Add(this.nupdnYRotation);
            this.tabAxisY.Controls.Add(this.label23);
            this.tabAxisY.Controls.Add(this.btnYFont);
            this.tabAxisY.Controls.Add(this.chkYValueVisible);
            this.tabAxisY.Controls.Add(this.grpYScale);
            this.tabAxisY.Controls.Add(this.chkYOriginVisible);
            this.tabAxisY.Controls.Add(this.chkYVisible);
            this.tabAxisY.Controls.Add(this.txtYColor);
            this.tabAxisY.Controls.Add(this.btnYColor);
            this.tabAxisY.Controls.Add(this.lblYPosition);
            this.tabAxisY.Controls.Add(this.cmbYPosition);
            this.tabAxisY.Controls.Add(this.txtYTitle);
            this.tabAxisY.Controls.Add(this.lblYTitle);
            this.tabAxisY.Location = new System.Drawing.Point(2, 25);
            this.tabAxisY.Name = "tabAxisY";
            this.tabAxisY.Size = new System.Drawing.Size(422, 244);
            this.tabAxisY.TabIndex = 0;
            this.tabAxisY.Text = "AxisY";
            // 
            // nupdnYRotation
            // 
            this.nupdnYRotation.Increment = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.nupdnYRotation.Location = new System.Drawing.Point(130, 200);
            this.nupdnYRotation.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.nupdnYRotation.Name = "nupdnYRotation";
            this.nupdnYRotation.Size = new System.Drawing.Size(55, 20);
            this.nupdnYRotation.TabIndex = 11;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(6, 205);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(121, 13);
            this.label23.TabIndex = 10;
            this.label23.Text = "Axis label rotation angle:";
            // 
            // btnYFont
            // 
            this.btnYFont.Location = new System.Drawing.Point(9, 85);
            this.btnYFont.Name = "btnYFont";
            this.btnYFont.Size = new System.Drawing.Size(176, 43);
            this.btnYFont.TabIndex = 5;
            this.btnYFont.UseVisualStyleBackColor = true;
            this.btnYFont.Click += new System.EventHandler(this.btnYFont_Click);
            // 
            // chkYValueVisible
            // 
            this.chkYValueVisible.AutoSize = true;
            this.chkYValueVisible.Checked = true;
            this.chkYValueVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkYValueVisible.Location = new System.Drawing.Point(204, 12);
            this.chkYValueVisible.Name = "chkYValueVisible";
            this.chkYValueVisible.Size = new System.Drawing.Size(102, 17);
            this.chkYValueVisible.TabIndex = 1;
            this.chkYValueVisible.Text = "Axis label visible";
            this.chkYValueVisible.UseVisualStyleBackColor = true;
            // 
            // grpYScale
            // 
            this.grpYScale.Controls.Add(this.chkYScaleOriginAuto);
            this.grpYScale.Controls.Add(this.chkYScaleMinorAuto);
            this.grpYScale.Controls.Add(this.chkYScaleMajorAuto);
            this.grpYScale.Controls.Add(this.chkYScaleMaximumAuto);
            this.grpYScale.Controls.Add(this.chkYScaleMinimumAuto);
            this.grpYScale.Controls.Add(this.txtYScaleOrigin);
            this.grpYScale.Controls.Add(this.txtYScaleMinor);
            this.grpYScale.Controls.Add(this.txtYScaleMajor);
            this.grpYScale.Controls.Add(this.txtYScaleMaximum);
            this.grpYScale.Controls.Add(this.txtYScaleMinimum);
            this.grpYScale.Controls.Add(this.groupBox6);
            this.grpYScale.Controls.Add(this.label10);
            this.grpYScale.Controls.Add(this.label11);
            this.grpYScale.Controls.Add(this.label12);
            this.grpYScale.Controls.Add(this.label13);
            this.grpYScale.Controls.Add(this.label14);
            this.grpYScale.Location = new System.Drawing.Point(206, 37);
            this.grpYScale.Name = "grpYScale";
            this.grpYScale.Size = new System.Drawing.Size(198, 191);
            this.grpYScale.TabIndex = 12;
            this.grpYScale.TabStop = false;
            this.grpYScale.Text = "Scale";
            // 
            // chkYScaleOriginAuto
            // 
            this.chkYScaleOriginAuto.AutoSize = true;
            this.chkYScaleOriginAuto.Location = new System.Drawing.Point(136, 120);
            this.chkYScaleOriginAuto.Name = "chkYScaleOriginAuto";
            this.chkYScaleOriginAuto.Size = new System.Drawing.Size(47, 17);
            this.chkYScaleOriginAuto.TabIndex = 9;
            this.chkYScaleOriginAuto.Text = "auto";
            this.chkYScaleOriginAuto.UseVisualStyleBackColor = true;
            this.chkYScaleOriginAuto.CheckedChanged += new System.EventHandler(this.chkYScaleOriginAuto_CheckedChanged);
            // 
            // chkYScaleMinorAuto
            // 
            this.chkYScaleMinorAuto.AutoSize = true;
            this.chkYScaleMinorAuto.Location = new System.Drawing.Point(136, 97);
            this.chkYScaleMinorAuto.Name = "chkYScaleMinorAuto";
            this.chkYScaleMinorAuto.Size = new System.Drawing.Size(47, 17);
            this.chkYScaleMinorAuto.TabIndex = 7;
            this.chkYScaleMinorAuto.Text = "auto";
            this.chkYScaleMinorAuto.UseVisualStyleBackColor = true;
            this.chkYScaleMinorAuto.CheckedChanged += new System.EventHandler(this.chkYScaleMinorAuto_CheckedChanged);
            // 
            // chkYScaleMajorAuto
            // 
            this.chkYScaleMajorAuto.AutoSize = true;
            this.chkYScaleMajorAuto.Location = new System.Drawing.Point(136, 71);
            this.chkYScaleMajorAuto.Name = "chkYScaleMajorAuto";
            this.chkYScaleMajorAuto.Size = new System.Drawing.Size(47, 17);
            this.chkYScaleMajorAuto.TabIndex = 5;
            this.chkYScaleMajorAuto.Text = "auto";
            this.chkYScaleMajorAuto.UseVisualStyleBackColor = true;
            this.chkYScaleMajorAuto.CheckedChanged += new System.EventHandler(this.chkYScaleMajorAuto_CheckedChanged);
            // 
            // chkYScaleMaximumAuto
            // 
            this.chkYScaleMaximumAuto.AutoSize = true;
            this.chkYScaleMaximumAuto.Location = new System.Drawing.Point(136, 45);
            this.chkYScaleMaximumAuto.Name = "chkYScaleMaximumAuto";
            this.chkYScaleMaximumAuto.Size = new System.Drawing.Size(47, 17);
            this.chkYScaleMaximumAuto.TabIndex = 3;
            this.chkYScaleMaximumAuto.Text = "auto";
            this.chkYScaleMaximumAuto.UseVisualStyleBackColor = true;
            this.chkYScaleMaximumAuto.CheckedChanged += new System.EventHandler(this.chkYScaleMaximumAuto_CheckedChanged);
            // 
            // chkYScaleMinimumAuto
            // 
            this.chkYScaleMinimumAuto.AutoSize = true;
            this.chkYScaleMinimumAuto.Location = new System.Drawing.Point(136, 20);
            this.chkYScaleMinimumAuto.Name = "chkYScaleMinimumAuto";
            this.chkYScaleMinimumAuto.Size = new System.Drawing.Size(47, 17);
            this.chkYScaleMinimumAuto.TabIndex = 1;
            this.chkYScaleMinimumAuto.Text = "auto";
            this.chkYScaleMinimumAuto.UseVisualStyleBackColor = true;
            this.chkYScaleMinimumAuto.CheckedChanged += new System.EventHandler(this.chkYScaleMinimumAuto_CheckedChanged);
            // 
            // txtYScaleOrigin
            // 
            this.txtYScaleOrigin.Location = new System.Drawing.Point(81, 120);
            this.txtYScaleOrigin.Name = "txtYScaleOrigin";
            this.txtYScaleOrigin.Size = new System.Drawing.Size(49, 20);
            this.txtYScaleOrigin.TabIndex = 8;
            // 
            // txtYScaleMinor
            // 
            this.txtYScaleMinor.Location = new System.Drawing.Point(81, 94);
            this.txtYScaleMinor.Name = "txtYScaleMinor";
            this.txtYScaleMinor.Size = new System.Drawing.Size(49, 20);
            this.txtYScaleMinor.TabIndex = 6;
            // 
            // txtYScaleMajor
            // 
            this.txtYScaleMajor.Location = new System.Drawing.Point(81, 68);
            this.txtYScaleMajor.Name = "txtYScaleMajor";
            this.txtYScaleMajor.Size = new System.Drawing.Size(49, 20);
            this.txtYScaleMajor.TabIndex = 4;
            // 
            // txtYScaleMaximum
            // 
            this.txtYScaleMaximum.Location = new System.Drawing.Point(81, 42);
            this.txtYScaleMaximum.Name = "txtYScaleMaximum";
            this.txtYScaleMaximum.Size = new System.Drawing.Size(49, 20);
            this.txtYScaleMaximum.TabIndex = 2;
            // 
            // txtYScaleMinimum
            // 
            this.txtYScaleMinimum.Location = new System.Drawing.Point(81, 16);
            this.txtYScaleMinimum.Name = "txtYScaleMinimum";
            this.txtYScaleMinimum.Size = new System.Drawing.Size(49, 20);
            this.txtYScaleMinimum.TabIndex = 0;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.chkYScaleLogarithmic);
            this.groupBox6.Controls.Add(this.chkYScaleReversed);
            this.groupBox6.Location = new System.Drawing.Point(6, 146);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(186, 37);
            this.groupBox6.TabIndex = 10;
            this.groupBox6.TabStop = false;
            // 
            // chkYScaleLogarithmic
            // 
            this.chkYScaleLogarithmic.AutoSize = true;
            this.chkYScaleLogarithmic.Location = new System.Drawing.Point(103, 14);
            this.chkYScaleLogarithmic.Name = "chkYScaleLogarithmic";
            this.chkYScaleLogarithmic.Size = new System.Drawing.Size(80, 17);
            this.chkYScaleLogarithmic.TabIndex = 1;
            this.chkYScaleLogarithmic.Text = "Logarithmic";
            this.chkYScaleLogarithmic.UseVisualStyleBackColor = true;
            this.chkYScaleLogarithmic.CheckedChanged += new System.EventHandler(this.chkYScaleLogarithmic_CheckedChanged);
            // 
            // chkYScaleReversed
            // 
            this.chkYScaleReversed.AutoSize = true;
            this.chkYScaleReversed.Location = new System.Drawing.Point(18, 14);
            this.chkYScaleReversed.Name = "chkYScaleReversed";
            this.chkYScaleReversed.Size = new System.Drawing.Size(72, 17);
            this.chkYScaleReversed.TabIndex = 0;
            this.chkYScaleReversed.Text = "Reversed";
            this.chkYScaleReversed.UseVisualStyleBackColor = true;
            this.chkYScaleReversed.CheckedChanged += new System.EventHandler(this.chkYScaleReversed_CheckedChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(20, 122);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(34, 13);
            this.label10.TabIndex = 0;
            this.label10.Text = "Origin";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(20, 96);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 13);
            this.label11.TabIndex = 0;
            this.label11.Text = "Minor unit";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(20, 70);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(53, 13);
            this.label12.TabIndex = 0;
            this.label12.Text = "Major unit";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(20, 44);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(51, 13);
            this.label13.TabIndex = 0;
            this.label13.Text = "Maximum";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(20, 18);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(48, 13);
            this.label14.TabIndex = 0;
            this.label14.Text = "Minimum";
            // 
            // chkYOriginVisible
            // 
            this.chkYOriginVisible.AutoSize = true;
            this.chkYOriginVisible.Checked = true;
            this.chkYOriginVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkYOriginVisible.Location = new System.Drawing.Point(323, 14);
            this.chkYOriginVisible.Name = "chkYOriginVisible";
            this.chkYOriginVisible.Size = new System.Drawing.Size(81, 17);
            this.chkYOriginVisible.TabIndex = 2;
            this.chkYOriginVisible.Text = "Show origin";
            this.chkYOriginVisible.UseVisualStyleBackColor = true;
            // 
            // chkYVisible
            // 
            this.chkYVisible.AutoSize = true;
            this.chkYVisible.Checked = true;
            this.chkYVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkYVisible.Location = new System.Drawing.Point(9, 10);
            this.chkYVisible.Name = "chkYVisible";
            this.chkYVisible.Size = new System.Drawing.Size(77, 17);
            this.chkYVisible.TabIndex = 0;
            this.chkYVisible.Text = "Axis visible";
            this.chkYVisible.UseVisualStyleBackColor = true;
            // 
            // txtYColor
            // 
            this.txtYColor.Enabled = false;
            this.txtYColor.Location = new System.Drawing.Point(143, 134);
            this.txtYColor.Name = "txtYColor";
            this.txtYColor.Size = new System.Drawing.Size(42, 20);
            this.txtYColor.TabIndex = 7;
            // 
            // btnYColor
            // 
            this.btnYColor.Location = new System.Drawing.Point(9, 134);
            this.btnYColor.Name = "btnYColor";
            this.btnYColor.Size = new System.Drawing.Size(114, 23);
            this.btnYColor.TabIndex = 6;
            this.btnYColor.Text = "Fore Color...";
            this.btnYColor.UseVisualStyleBackColor = true;
            this.btnYColor.Click += new System.EventHandler(this.btnYColor_Click);
            // 
            // lblYPosition
            // 
            this.lblYPosition.AutoSize = true;
            this.lblYPosition.Location = new System.Drawing.Point(11, 171);
            this.lblYPosition.Name = "lblYPosition";
            this.lblYPosition.Size = new System.Drawing.Size(47, 13);
            this.lblYPosition.TabIndex = 8;
            this.lblYPosition.Text = "Position:";
            // 
            // cmbYPosition
            // 
            this.cmbYPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbYPosition.FormattingEnabled = true;
            this.cmbYPosition.Items.AddRange(new object[] {
            "East",
            "West"});
            this.cmbYPosition.Location = new System.Drawing.Point(64, 168);
            this.cmbYPosition.Name = "cmbYPosition";
            this.cmbYPosition.Size = new System.Drawing.Size(122, 21);
            this.cmbYPosition.TabIndex = 9;
            // 
            // txtYTitle
            // 
            this.txtYTitle.Location = new System.Drawing.Point(46, 37);
            this.txtYTitle.MaxLength = 50;
            this.txtYTitle.Multiline = true;
            this.txtYTitle.Name = "txtYTitle";
            this.txtYTitle.Size = new System.Drawing.Size(139, 42);
            this.txtYTitle.TabIndex = 4;
            // 
            // lblYTitle
            // 
            this.lblYTitle.AutoSize = true;
            this.lblYTitle.Location = new System.Drawing.Point(6, 37);
            this.lblYTitle.Name = "lblYTitle";
            this.lblYTitle.Size = new System.Drawing.Size(30, 13);
            this.lblYTitle.TabIndex = 3;
            this.lblYTitle.Text = "Title:";
            // 
            // tabYGridlines
            // 
            this.tabYGridlines.Controls.Add(this.grpYMinorGrid);
            this.tabYGridlines.Controls.Add(this.grpYMajorGrid);
            this.tabYGridlines.Location = new System.Drawing.Point(2, 25);
            this.tabYGridlines.Name = "tabYGridlines";
            this.tabYGridlines.Size = new System.Drawing.Size(422, 244);
            this.tabYGridlines.TabIndex = 0;
            this.tabYGridlines.Text = "GridlinesY";
            // 
            // grpYMinorGrid
            // 
            this.grpYMinorGrid.Controls.Add(this.txtYmnColor);
            this.grpYMinorGrid.Controls.Add(this.btnYmnColor);
            this.grpYMinorGrid.Controls.Add(this.chkYmnAuto);
            this.grpYMinorGrid.Controls.Add(this.txtYmnSpacing);
            this.grpYMinorGrid.Controls.Add(this.lblYmnSpacing);
            this.grpYMinorGrid.Controls.Add(this.chkYmnVisible);
            this.grpYMinorGrid.Location = new System.Drawing.Point(10, 81);
            this.grpYMinorGrid.Name = "grpYMinorGrid";
            this.grpYMinorGrid.Size = new System.Drawing.Size(398, 56);
            this.grpYMinorGrid.TabIndex = 1;
            this.grpYMinorGrid.TabStop = false;
            this.grpYMinorGrid.Text = "Minor grid";
            // 
            // txtYmnColor
            // 
            this.txtYmnColor.Enabled = false;
            this.txtYmnColor.Location = new System.Drawing.Point(344, 19);
            this.txtYmnColor.Name = "txtYmnColor";
            this.txtYmnColor.ReadOnly = true;
            this.txtYmnColor.Size = new System.Drawing.Size(40, 20);
            this.txtYmnColor.TabIndex = 5;
            // 
            // btnYmnColor
            // 
            this.btnYmnColor.Location = new System.Drawing.Point(224, 17);
            this.btnYmnColor.Name = "btnYmnColor";
            this.btnYmnColor.Size = new System.Drawing.Size(114, 23);
            this.btnYmnColor.TabIndex = 4;
            this.btnYmnColor.Text = "Fore Color...";
            this.btnYmnColor.UseVisualStyleBackColor = true;
            this.btnYmnColor.Click += new System.EventHandler(this.btnYmnColor_Click_1);
            // 
            // chkYmnAuto
            // 
            this.chkYmnAuto.AutoSize = true;
            this.chkYmnAuto.Location = new System.Drawing.Point(170, 22);
            this.chkYmnAuto.Name = "chkYmnAuto";
            this.chkYmnAuto.Size = new System.Drawing.Size(48, 17);
            this.chkYmnAuto.TabIndex = 3;
            this.chkYmnAuto.Text = "Auto";
            this.chkYmnAuto.UseVisualStyleBackColor = true;
            this.chkYmnAuto.CheckedChanged += new System.EventHandler(this.chkYmnAuto_CheckedChanged);
            // 
            // txtYmnSpacing
            // 
            this.txtYmnSpacing.Location = new System.Drawing.Point(127, 20);
            this.txtYmnSpacing.Name = "txtYmnSpacing";
            this.txtYmnSpacing.Size = new System.Drawing.Size(37, 20);
            this.txtYmnSpacing.TabIndex = 2;
            this.txtYmnSpacing.Text = "1";
            this.txtYmnSpacing.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblYmnSpacing
            // 
            this.lblYmnSpacing.AutoSize = true;
            this.lblYmnSpacing.Location = new System.Drawing.Point(69, 23);
            this.lblYmnSpacing.Name = "lblYmnSpacing";
            this.lblYmnSpacing.Size = new System.Drawing.Size(52, 13);
            this.lblYmnSpacing.TabIndex = 1;
            this.lblYmnSpacing.Text = "Spacing :";
            // 
            // chkYmnVisible
            // 
            this.chkYmnVisible.AutoSize = true;
            this.chkYmnVisible.Checked = true;
            this.chkYmnVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkYmnVisible.Location = new System.Drawing.Point(6, 23);
            this.chkYmnVisible.Name = "chkYmnVisible";
            this.chkYmnVisible.Size = new System.Drawing.Size(56, 17);
            this.chkYmnVisible.TabIndex = 0;
            this.chkYmnVisible.Text = "Visible";
            this.chkYmnVisible.UseVisualStyleBackColor = true;
            this.chkYmnVisible.CheckedChanged += new System.EventHandler(this.chkYmnVisible_CheckedChanged);
            // 
            // grpYMajorGrid
            // 
            this.grpYMajorGrid.Controls.Add(this.txtYmjColor);
            this.grpYMajorGrid.Controls.Add(this.btnYmjColor);
            this.grpYMajorGrid.Controls.Add(this.chkYmjAuto);
            this.grpYMajorGrid.Controls.Add(this.txtYmjSpacing);
            this.grpYMajorGrid.Controls.Add(this.lblYmjSpacing);
            this.grpYMajorGrid.Controls.Add(this.chkYmjVisible);
            this.grpYMajorGrid.Location = new System.Drawing.Point(10, 14);
            this.grpYMajorGrid.Name = "grpYMajorGrid";
            this.grpYMajorGrid.Size = new System.Drawing.Size(398, 61);
            this.grpYMajorGrid.TabIndex = 0;
            this.grpYMajorGrid.TabStop = false;
            this.grpYMajorGrid.Text = "Major grid";
            // 
            // txtYmjColor
            // 
            this.txtYmjColor.Enabled = false;
            this.txtYmjColor.Location = new System.Drawing.Point(344, 20);
            this.txtYmjColor.Name = "txtYmjColor";
            this.txtYmjColor.ReadOnly = true;
            this.txtYmjColor.Size = new System.Drawing.Size(40, 20);
            this.txtYmjColor.TabIndex = 5;
            // 
            // btnYmjColor
            // 
            this.btnYmjColor.Location = new System.Drawing.Point(224, 18);
            this.btnYmjColor.Name = "btnYmjColor";
            this.btnYmjColor.Size = new System.Drawing.Size(114, 23);
            this.btnYmjColor.TabIndex = 4;
            this.btnYmjColor.Text = "Fore Color...";
            this.btnYmjColor.UseVisualStyleBackColor = true;
            this.btnYmjColor.Click += new System.EventHandler(this.btnYmjColor_Click_1);
            // 
            // chkYmjAuto
            // 
            this.chkYmjAuto.AutoSize = true;
            this.chkYmjAuto.Location = new System.Drawing.Point(170, 22);
            this.chkYmjAuto.Name = "chkYmjAuto";
            this.chkYmjAuto.Size = new System.Drawing.Size(48, 17);
            this.chkYmjAuto.TabIndex = 3;
            this.chkYmjAuto.Text = "Auto";
            this.chkYmjAuto.UseVisualStyleBackColor = true;
            this.chkYmjAuto.CheckedChanged += new System.EventHandler(this.chkYmjAuto_CheckedChanged);
            // 
            // txtYmjSpacing
            // 
            this.txtYmjSpacing.Location = new System.Drawing.Point(127, 20);
            this.txtYmjSpacing.Name = "txtYmjSpacing";
            this.txtYmjSpacing.Size = new System.Drawing.Size(37, 20);
            this.txtYmjSpacing.TabIndex = 2;
            this.txtYmjSpacing.Text = "1";
            this.txtYmjSpacing.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblYmjSpacing
            // 
            this.lblYmjSpacing.AutoSize = true;
            this.lblYmjSpacing.Location = new System.Drawing.Point(69, 25);
            this.lblYmjSpacing.Name = "lblYmjSpacing";
            this.lblYmjSpacing.Size = new System.Drawing.Size(52, 13);
            this.lblYmjSpacing.TabIndex = 1;
            this.lblYmjSpacing.Text = "Spacing :";
            // 
            // chkYmjVisible
            // 
            this.chkYmjVisible.AutoSize = true;
            this.chkYmjVisible.Checked = true;
            this.chkYmjVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkYmjVisible.Location = new System.Drawing.Point(6, 24);
            this.chkYmjVisible.Name = "chkYmjVisible";
            this.chkYmjVisible.Size = new System.Drawing.Size(56, 17);
            this.chkYmjVisible.TabIndex = 0;
            this.chkYmjVisible.Text = "Visible";
            this.chkYmjVisible.UseVisualStyleBackColor = true;
            this.chkYmjVisible.CheckedChanged += new System.EventHandler(this.chkYmjVisible_CheckedChanged);
            // 
            // tabAppearance
            // 
            this.tabAppearance.Controls.Add(this.grpAAppearance);
            this.tabAppearance.Controls.Add(this.btnAdvProp);
            this.tabAppearance.Location = new System.Drawing.Point(2, 25);
            this.tabAppearance.Name = "tabAppearance";
            this.tabAppearance.Size = new System.Drawing.Size(422, 244);
            this.tabAppearance.TabIndex = 0;
            this.tabAppearance.Text = "Appearance";
            // 
            // grpAAppearance
            // 
            this.grpAAppearance.Controls.Add(this.grpSeries);
            this.grpAAppearance.Controls.Add(this.grpCPlot);
            this.grpAAppearance.Controls.Add(this.grpABorder);
            this.grpAAppearance.Controls.Add(this.btnABgColor);
            this.grpAAppearance.Controls.Add(this.txtABgColor);
            this.grpAAppearance.Location = new System.Drawing.Point(12, 14);
            this.grpAAppearance.Name = "grpAAppearance";
            this.grpAAppearance.Size = new System.Drawing.Size(401, 203);
            this.grpAAppearance.TabIndex = 0;
            this.grpAAppearance.TabStop = false;
            this.grpAAppearance.Text = "Appearance";
            // 
            // grpSeries
            // 
            this.grpSeries.Controls.Add(this.chkShowLines);
            this.grpSeries.Controls.Add(this.chkShowPoints);
            this.grpSeries.Controls.Add(this.nupdnPointSize);
            this.grpSeries.Controls.Add(this.lblPointSize);
            this.grpSeries.Controls.Add(this.lblLineSize);
            this.grpSeries.Controls.Add(this.nupdnLineSize);
            this.grpSeries.Location = new System.Drawing.Point(12, 63);
            this.grpSeries.Name = "grpSeries";
            this.grpSeries.Size = new System.Drawing.Size(167, 134);
            this.grpSeries.TabIndex = 2;
            this.grpSeries.TabStop = false;
            this.grpSeries.Text = "Series";
            // 
            // chkShowLines
            // 
            this.chkShowLines.AutoSize = true;
            this.chkShowLines.Location = new System.Drawing.Point(17, 19);
            this.chkShowLines.Name = "chkShowLines";
            this.chkShowLines.Size = new System.Drawing.Size(77, 17);
            this.chkShowLines.TabIndex = 0;
            this.chkShowLines.Text = "Show lines";
            this.chkShowLines.UseVisualStyleBackColor = true;
            this.chkShowLines.CheckedChanged += new System.EventHandler(this.chkShowLines_CheckedChanged);
            // 
            // chkShowPoints
            // 
            this.chkShowPoints.AutoSize = true;
            this.chkShowPoints.Location = new System.Drawing.Point(20, 76);
            this.chkShowPoints.Name = "chkShowPoints";
            this.chkShowPoints.Size = new System.Drawing.Size(84, 17);
            this.chkShowPoints.TabIndex = 3;
            this.chkShowPoints.Text = "Show points";
            this.chkShowPoints.UseVisualStyleBackColor = true;
            this.chkShowPoints.CheckedChanged += new System.EventHandler(this.chkShowPoints_CheckedChanged);
            // 
            // nupdnPointSize
            // 
            this.nupdnPointSize.Location = new System.Drawing.Point(90, 95);
            this.nupdnPointSize.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nupdnPointSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnPointSize.Name = "nupdnPointSize";
            this.nupdnPointSize.Size = new System.Drawing.Size(50, 20);
            this.nupdnPointSize.TabIndex = 5;
            this.nupdnPointSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblPointSize
            // 
            this.lblPointSize.AutoSize = true;
            this.lblPointSize.Location = new System.Drawing.Point(17, 97);
            this.lblPointSize.Name = "lblPointSize";
            this.lblPointSize.Size = new System.Drawing.Size(55, 13);
            this.lblPointSize.TabIndex = 4;
            this.lblPointSize.Text = "Point size:";
            // 
            // lblLineSize
            // 
            this.lblLineSize.AutoSize = true;
            this.lblLineSize.Location = new System.Drawing.Point(17, 42);
            this.lblLineSize.Name = "lblLineSize";
            this.lblLineSize.Size = new System.Drawing.Size(51, 13);
            this.lblLineSize.TabIndex = 1;
            this.lblLineSize.Text = "Line size:";
            // 
            // nupdnLineSize
            // 
            this.nupdnLineSize.Location = new System.Drawing.Point(90, 42);
            this.nupdnLineSize.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nupdnLineSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnLineSize.Name = "nupdnLineSize";
            this.nupdnLineSize.Size = new System.Drawing.Size(50, 20);
            this.nupdnLineSize.TabIndex = 2;
            this.nupdnLineSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // grpCPlot
            // 
            this.grpCPlot.Controls.Add(this.btnCPBgColor);
            this.grpCPlot.Controls.Add(this.txtCPBgColor);
            this.grpCPlot.Controls.Add(this.chkAAntialiasing);
            this.grpCPlot.Controls.Add(this.chkCPBoxed);
            this.grpCPlot.Location = new System.Drawing.Point(192, 14);
            this.grpCPlot.Name = "grpCPlot";
            this.grpCPlot.Size = new System.Drawing.Size(199, 80);
            this.grpCPlot.TabIndex = 3;
            this.grpCPlot.TabStop = false;
            this.grpCPlot.Text = "Plot Area";
            // 
            // btnCPBgColor
            // 
            this.btnCPBgColor.Location = new System.Drawing.Point(14, 49);
            this.btnCPBgColor.Name = "btnCPBgColor";
            this.btnCPBgColor.Size = new System.Drawing.Size(114, 23);
            this.btnCPBgColor.TabIndex = 2;
            this.btnCPBgColor.Text = "Background Color...";
            this.btnCPBgColor.UseVisualStyleBackColor = true;
            this.btnCPBgColor.Click += new System.EventHandler(this.btnCPBgColor_Click);
            // 
            // txtCPBgColor
            // 
            this.txtCPBgColor.Enabled = false;
            this.txtCPBgColor.Location = new System.Drawing.Point(137, 49);
            this.txtCPBgColor.Name = "txtCPBgColor";
            this.txtCPBgColor.Size = new System.Drawing.Size(40, 20);
            this.txtCPBgColor.TabIndex = 3;
            // 
            // chkAAntialiasing
            // 
            this.chkAAntialiasing.AutoSize = true;
            this.chkAAntialiasing.Location = new System.Drawing.Point(15, 19);
            this.chkAAntialiasing.Name = "chkAAntialiasing";
            this.chkAAntialiasing.Size = new System.Drawing.Size(79, 17);
            this.chkAAntialiasing.TabIndex = 0;
            this.chkAAntialiasing.Text = "Antialiasing";
            this.chkAAntialiasing.UseVisualStyleBackColor = true;
            // 
            // chkCPBoxed
            // 
            this.chkCPBoxed.AutoSize = true;
            this.chkCPBoxed.Location = new System.Drawing.Point(120, 19);
            this.chkCPBoxed.Name = "chkCPBoxed";
            this.chkCPBoxed.Size = new System.Drawing.Size(56, 17);
            this.chkCPBoxed.TabIndex = 1;
            this.chkCPBoxed.Text = "Boxed";
            this.chkCPBoxed.UseVisualStyleBackColor = true;
            // 
            // grpABorder
            // 
            this.grpABorder.Controls.Add(this.lblAThickness);
            this.grpABorder.Controls.Add(this.nudAThickness);
            this.grpABorder.Controls.Add(this.btnABBgColor);
            this.grpABorder.Controls.Add(this.txtABBgColor);
            this.grpABorder.Controls.Add(this.cboAStyle);
            this.grpABorder.Controls.Add(this.lblAStyle);
            this.grpABorder.Location = new System.Drawing.Point(192, 100);
            this.grpABorder.Name = "grpABorder";
            this.grpABorder.Size = new System.Drawing.Size(199, 97);
            this.grpABorder.TabIndex = 4;
            this.grpABorder.TabStop = false;
            this.grpABorder.Text = "Border";
            // 
            // lblAThickness
            // 
            this.lblAThickness.AutoSize = true;
            this.lblAThickness.Location = new System.Drawing.Point(16, 49);
            this.lblAThickness.Name = "lblAThickness";
            this.lblAThickness.Size = new System.Drawing.Size(59, 13);
            this.lblAThickness.TabIndex = 2;
            this.lblAThickness.Text = "Thickness:";
            // 
            // nudAThickness
            // 
            this.nudAThickness.Location = new System.Drawing.Point(129, 42);
            this.nudAThickness.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudAThickness.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudAThickness.Name = "nudAThickness";
            this.nudAThickness.Size = new System.Drawing.Size(52, 20);
            this.nudAThickness.TabIndex = 3;
            this.nudAThickness.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // btnABBgColor
            // 
            this.btnABBgColor.Location = new System.Drawing.Point(19, 68);
            this.btnABBgColor.Name = "btnABBgColor";
            this.btnABBgColor.Size = new System.Drawing.Size(116, 23);
            this.btnABBgColor.TabIndex = 4;
            this.btnABBgColor.Text = "Background Color...";
            this.btnABBgColor.UseVisualStyleBackColor = true;
            this.btnABBgColor.Click += new System.EventHandler(this.btnABBgColor_Click);
            // 
            // txtABBgColor
            // 
            this.txtABBgColor.Enabled = false;
            this.txtABBgColor.Location = new System.Drawing.Point(141, 68);
            this.txtABBgColor.Name = "txtABBgColor";
            this.txtABBgColor.Size = new System.Drawing.Size(40, 20);
            this.txtABBgColor.TabIndex = 5;
            // 
            // cboAStyle
            // 
            this.cboAStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAStyle.FormattingEnabled = true;
            this.cboAStyle.Items.AddRange(new object[] {
            "None",
            "Solid",
            "Raised",
            "Inset",
            "Groove",
            "Fillet",
            "Double",
            "Dashed"});
            this.cboAStyle.Location = new System.Drawing.Point(78, 15);
            this.cboAStyle.Name = "cboAStyle";
            this.cboAStyle.Size = new System.Drawing.Size(103, 21);
            this.cboAStyle.TabIndex = 1;
            this.cboAStyle.SelectedIndexChanged += new System.EventHandler(this.cboAStyle_SelectedIndexChanged);
            // 
            // lblAStyle
            // 
            this.lblAStyle.AutoSize = true;
            this.lblAStyle.Location = new System.Drawing.Point(16, 18);
            this.lblAStyle.Name = "lblAStyle";
            this.lblAStyle.Size = new System.Drawing.Size(33, 13);
            this.lblAStyle.TabIndex = 0;
            this.lblAStyle.Text = "Style:";
            // 
            // btnABgColor
            // 
            this.btnABgColor.Location = new System.Drawing.Point(19, 19);
            this.btnABgColor.Name = "btnABgColor";
            this.btnABgColor.Size = new System.Drawing.Size(114, 23);
            this.btnABgColor.TabIndex = 0;
            this.btnABgColor.Text = "Background Color...";
            this.btnABgColor.UseVisualStyleBackColor = true;
            this.btnABgColor.Click += new System.EventHandler(this.btnABgColor_Click);
            // 
            // txtABgColor
            // 
            this.txtABgColor.Enabled = false;
            this.txtABgColor.Location = new System.Drawing.Point(139, 21);
            this.txtABgColor.Name = "txtABgColor";
            this.txtABgColor.Size = new System.Drawing.Size(40, 20);
            this.txtABgColor.TabIndex = 1;
            // 
            // btnAdvProp
            // 
            this.btnAdvProp.Location = new System.Drawing.Point(262, 220);
            this.btnAdvProp.Name = "btnAdvProp";
            this.btnAdvProp.Size = new System.Drawing.Size(151, 23);
            this.btnAdvProp.TabIndex = 1;
            this.btnAdvProp.Text = "Advanced properties...";
            this.btnAdvProp.UseVisualStyleBackColor = true;
            this.btnAdvProp.Visible = false;
            this.btnAdvProp.Click += new System.EventHandler(this.btnAdvProp_Click);
            // 
            // tabHeader
            // 
            this.tabHeader.Controls.Add(this.txtHTitle);
            this.tabHeader.Controls.Add(this.lblHTitle);
            this.tabHeader.Controls.Add(this.chkHVisible);
            this.tabHeader.Controls.Add(this.grpHColor);
            this.tabHeader.Controls.Add(this.grpHFont);
            this.tabHeader.Location = new System.Drawing.Point(2, 25);
            this.tabHeader.Name = "tabHeader";
            this.tabHeader.Size = new System.Drawing.Size(422, 244);
            this.tabHeader.TabIndex = 0;
            this.tabHeader.Text = "Header";
            // 
            // txtHTitle
            // 
            this.txtHTitle.Location = new System.Drawing.Point(60, 15);
            this.txtHTitle.MaxLength = 50;
            this.txtHTitle.Multiline = true;
            this.txtHTitle.Name = "txtHTitle";
            this.txtHTitle.Size = new System.Drawing.Size(152, 41);
            this.txtHTitle.TabIndex = 1;
            // 
            // lblHTitle
            // 
            this.lblHTitle.AutoSize = true;
            this.lblHTitle.Location = new System.Drawing.Point(9, 15);
            this.lblHTitle.Name = "lblHTitle";
            this.lblHTitle.Size = new System.Drawing.Size(30, 13);
            this.lblHTitle.TabIndex = 0;
            this.lblHTitle.Text = "Title:";
            // 
            // chkHVisible
            // 
            this.chkHVisible.AutoSize = true;
            this.chkHVisible.Checked = true;
            this.chkHVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkHVisible.Location = new System.Drawing.Point(236, 17);
            this.chkHVisible.Name = "chkHVisible";
            this.chkHVisible.Size = new System.Drawing.Size(56, 17);
            this.chkHVisible.TabIndex = 2;
            this.chkHVisible.Text = "Visible";
            this.chkHVisible.UseVisualStyleBackColor = true;
            // 
            // grpHColor
            // 
            this.grpHColor.Controls.Add(this.txtHFColor);
            this.grpHColor.Controls.Add(this.btnHFColor);
            this.grpHColor.Location = new System.Drawing.Point(9, 146);
            this.grpHColor.Margin = new System.Windows.Forms.Padding(3, 3, 4, 3);
            this.grpHColor.Name = "grpHColor";
            this.grpHColor.Padding = new System.Windows.Forms.Padding(3, 3, 4, 3);
            this.grpHColor.Size = new System.Drawing.Size(203, 58);
            this.grpHColor.TabIndex = 4;
            this.grpHColor.TabStop = false;
            this.grpHColor.Text = "Color";
            // 
            // txtHFColor
            // 
            this.txtHFColor.Enabled = false;
            this.txtHFColor.Location = new System.Drawing.Point(142, 21);
            this.txtHFColor.Name = "txtHFColor";
            this.txtHFColor.Size = new System.Drawing.Size(40, 20);
            this.txtHFColor.TabIndex = 1;
            // 
            // btnHFColor
            // 
            this.btnHFColor.Location = new System.Drawing.Point(17, 19);
            this.btnHFColor.Name = "btnHFColor";
            this.btnHFColor.Size = new System.Drawing.Size(114, 23);
            this.btnHFColor.TabIndex = 0;
            this.btnHFColor.Text = "Fore Color...";
            this.btnHFColor.UseVisualStyleBackColor = true;
            this.btnHFColor.Click += new System.EventHandler(this.btnHFColor_Click);
            // 
            // grpHFont
            // 
            this.grpHFont.Controls.Add(this.btnHFont);
            this.grpHFont.Location = new System.Drawing.Point(9, 62);
            this.grpHFont.Name = "grpHFont";
            this.grpHFont.Size = new System.Drawing.Size(203, 78);
            this.grpHFont.TabIndex = 3;
            this.grpHFont.TabStop = false;
            this.grpHFont.Text = "Font Style";
            // 
            // btnHFont
            // 
            this.btnHFont.Location = new System.Drawing.Point(17, 19);
            this.btnHFont.Name = "btnHFont";
            this.btnHFont.Size = new System.Drawing.Size(165, 43);
            this.btnHFont.TabIndex = 0;
            this.btnHFont.UseVisualStyleBackColor = true;
            this.btnHFont.Click += new System.EventHandler(this.btnHFont_Click);
            // 
            // tabLegend
            // 
            this.tabLegend.Controls.Add(this.chkLVisible);
            this.tabLegend.Controls.Add(this.grpLegend);
            this.tabLegend.Location = new System.Drawing.Point(2, 25);
            this.tabLegend.Name = "tabLegend";
            this.tabLegend.Size = new System.Drawing.Size(422, 244);
            this.tabLegend.TabIndex = 6;
            this.tabLegend.Text = "Legend";
            // 
            // chkLVisible
            // 
            this.chkLVisible.AutoSize = true;
            this.chkLVisible.Checked = true;
            this.chkLVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLVisible.Location = new System.Drawing.Point(31, 8);
            this.chkLVisible.Name = "chkLVisible";
            this.chkLVisible.Size = new System.Drawing.Size(56, 17);
            this.chkLVisible.TabIndex = 0;
            this.chkLVisible.Text = "Visible";
            this.chkLVisible.UseVisualStyleBackColor = true;
            this.chkLVisible.CheckedChanged += new System.EventHandler(this.chkLVisible_CheckedChanged);
            // 
            // grpLegend
            // 
            this.grpLegend.Controls.Add(this.lblLTitle);
            this.grpLegend.Controls.Add(this.grpLBorder);
            this.grpLegend.Controls.Add(this.txtLTitle);
            this.grpLegend.Controls.Add(this.lblLOrientation);
            this.grpLegend.Controls.Add(this.grpLFont);
            this.grpLegend.Controls.Add(this.cboLOrientation);
            this.grpLegend.Controls.Add(this.cboLPosition);
            this.grpLegend.Controls.Add(this.lblLPosition);
            this.grpLegend.Location = new System.Drawing.Point(13, 12);
            this.grpLegend.Name = "grpLegend";
            this.grpLegend.Size = new System.Drawing.Size(398, 222);
            this.grpLegend.TabIndex = 0;
            this.grpLegend.TabStop = false;
            // 
            // lblLTitle
            // 
            this.lblLTitle.AutoSize = true;
            this.lblLTitle.Location = new System.Drawing.Point(18, 25);
            this.lblLTitle.Name = "lblLTitle";
            this.lblLTitle.Size = new System.Drawing.Size(30, 13);
            this.lblLTitle.TabIndex = 0;
            this.lblLTitle.Text = "Title:";
            // 
            // grpLBorder
            // 
            this.grpLBorder.Controls.Add(this.lblBThickness);
            this.grpLBorder.Controls.Add(this.nudLBThickness);
            this.grpLBorder.Controls.Add(this.btnLBBgColor);
            this.grpLBorder.Controls.Add(this.txtLBBgColor);
            this.grpLBorder.Controls.Add(this.cboLBStyle);
            this.grpLBorder.Controls.Add(this.lblLBStyle);
            this.grpLBorder.Location = new System.Drawing.Point(200, 73);
            this.grpLBorder.Name = "grpLBorder";
            this.grpLBorder.Size = new System.Drawing.Size(188, 137);
            this.grpLBorder.TabIndex = 7;
            this.grpLBorder.TabStop = false;
            this.grpLBorder.Text = "Border";
            // 
            // lblBThickness
            // 
            this.lblBThickness.AutoSize = true;
            this.lblBThickness.Location = new System.Drawing.Point(9, 53);
            this.lblBThickness.Name = "lblBThickness";
            this.lblBThickness.Size = new System.Drawing.Size(59, 13);
            this.lblBThickness.TabIndex = 2;
            this.lblBThickness.Text = "Thickness:";
            // 
            // nudLBThickness
            // 
            this.nudLBThickness.Location = new System.Drawing.Point(84, 47);
            this.nudLBThickness.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudLBThickness.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudLBThickness.Name = "nudLBThickness";
            this.nudLBThickness.ReadOnly = true;
            this.nudLBThickness.Size = new System.Drawing.Size(52, 20);
            this.nudLBThickness.TabIndex = 3;
            this.nudLBThickness.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // btnLBBgColor
            // 
            this.btnLBBgColor.Location = new System.Drawing.Point(12, 77);
            this.btnLBBgColor.Name = "btnLBBgColor";
            this.btnLBBgColor.Size = new System.Drawing.Size(116, 23);
            this.btnLBBgColor.TabIndex = 4;
            this.btnLBBgColor.Text = "Background Color...";
            this.btnLBBgColor.UseVisualStyleBackColor = true;
            this.btnLBBgColor.Click += new System.EventHandler(this.btnLBBgColor_Click);
            // 
            // txtLBBgColor
            // 
            this.txtLBBgColor.Enabled = false;
            this.txtLBBgColor.Location = new System.Drawing.Point(142, 79);
            this.txtLBBgColor.Name = "txtLBBgColor";
            this.txtLBBgColor.Size = new System.Drawing.Size(40, 20);
            this.txtLBBgColor.TabIndex = 5;
            // 
            // cboLBStyle
            // 
            this.cboLBStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLBStyle.FormattingEnabled = true;
            this.cboLBStyle.Items.AddRange(new object[] {
            "None",
            "Solid",
            "Raised",
            "Inset",
            "Groove",
            "Fillet",
            "Double",
            "Dashed"});
            this.cboLBStyle.Location = new System.Drawing.Point(84, 20);
            this.cboLBStyle.Name = "cboLBStyle";
            this.cboLBStyle.Size = new System.Drawing.Size(98, 21);
            this.cboLBStyle.TabIndex = 1;
            this.cboLBStyle.SelectedIndexChanged += new System.EventHandler(this.cboLBStyle_SelectedIndexChanged);
            // 
            // lblLBStyle
            // 
            this.lblLBStyle.AutoSize = true;
            this.lblLBStyle.Location = new System.Drawing.Point(9, 28);
            this.lblLBStyle.Name = "lblLBStyle";
            this.lblLBStyle.Size = new System.Drawing.Size(33, 13);
            this.lblLBStyle.TabIndex = 0;
            this.lblLBStyle.Text = "Style:";
            // 
            // txtLTitle
            // 
            this.txtLTitle.Location = new System.Drawing.Point(54, 19);
            this.txtLTitle.MaxLength = 50;
            this.txtLTitle.Multiline = true;
            this.txtLTitle.Name = "txtLTitle";
            this.txtLTitle.Size = new System.Drawing.Size(143, 48);
            this.txtLTitle.TabIndex = 1;
            // 
            // lblLOrientation
            // 
            this.lblLOrientation.AutoSize = true;
            this.lblLOrientation.Location = new System.Drawing.Point(208, 49);
            this.lblLOrientation.Name = "lblLOrientation";
            this.lblLOrientation.Size = new System.Drawing.Size(61, 13);
            this.lblLOrientation.TabIndex = 4;
            this.lblLOrientation.Text = "Orientation:";
            this.lblLOrientation.Visible = false;
            // 
            // grpLFont
            // 
            this.grpLFont.Controls.Add(this.txtLBgColor);
            this.grpLFont.Controls.Add(this.txtLFColor);
            this.grpLFont.Controls.Add(this.btnLBgColor);
            this.grpLFont.Controls.Add(this.btnLFont);
            this.grpLFont.Controls.Add(this.btnLFColor);
            this.grpLFont.Location = new System.Drawing.Point(6, 73);
            this.grpLFont.Name = "grpLFont";
            this.grpLFont.Size = new System.Drawing.Size(188, 137);
            this.grpLFont.TabIndex = 6;
            this.grpLFont.TabStop = false;
            this.grpLFont.Text = "Font Style";
            // 
            // txtLBgColor
            // 
            this.txtLBgColor.Enabled = false;
            this.txtLBgColor.Location = new System.Drawing.Point(132, 101);
            this.txtLBgColor.Name = "txtLBgColor";
            this.txtLBgColor.Size = new System.Drawing.Size(40, 20);
            this.txtLBgColor.TabIndex = 4;
            // 
            // txtLFColor
            // 
            this.txtLFColor.Enabled = false;
            this.txtLFColor.Location = new System.Drawing.Point(132, 75);
            this.txtLFColor.Name = "txtLFColor";
            this.txtLFColor.Size = new System.Drawing.Size(40, 20);
            this.txtLFColor.TabIndex = 2;
            // 
            // btnLBgColor
            // 
            this.btnLBgColor.Location = new System.Drawing.Point(12, 97);
            this.btnLBgColor.Name = "btnLBgColor";
            this.btnLBgColor.Size = new System.Drawing.Size(114, 23);
            this.btnLBgColor.TabIndex = 3;
            this.btnLBgColor.Text = "Background Color...";
            this.btnLBgColor.UseVisualStyleBackColor = true;
            this.btnLBgColor.Click += new System.EventHandler(this.btnLBgColor_Click);
            // 
            // btnLFont
            // 
            this.btnLFont.Location = new System.Drawing.Point(17, 19);
            this.btnLFont.Name = "btnLFont";
            this.btnLFont.Size = new System.Drawing.Size(155, 46);
            this.btnLFont.TabIndex = 0;
            this.btnLFont.UseVisualStyleBackColor = true;
            this.btnLFont.Click += new System.EventHandler(this.btnLFont_Click);
            // 
            // btnLFColor
            // 
            this.btnLFColor.Location = new System.Drawing.Point(12, 72);
            this.btnLFColor.Name = "btnLFColor";
            this.btnLFColor.Size = new System.Drawing.Size(114, 23);
            this.btnLFColor.TabIndex = 1;
            this.btnLFColor.Text = "Fore Color...";
            this.btnLFColor.UseVisualStyleBackColor = true;
            this.btnLFColor.Click += new System.EventHandler(this.btnLFColor_Click);
            // 
            // cboLOrientation
            // 
            this.cboLOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLOrientation.FormattingEnabled = true;
            this.cboLOrientation.Items.AddRange(new object[] {
            "Auto",
            "Horizantal",
            "Vertical",
            "HorizantalVariableItemWidth",
            "VerticalVariableItemHeight"});
            this.cboLOrientation.Location = new System.Drawing.Point(275, 46);
            this.cboLOrientation.Name = "cboLOrientation";
            this.cboLOrientation.Size = new System.Drawing.Size(113, 21);
            this.cboLOrientation.TabIndex = 5;
            this.cboLOrientation.Visible = false;
            // 
            // cboLPosition
            // 
            this.cboLPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLPosition.FormattingEnabled = true;
            this.cboLPosition.Items.AddRange(new object[] {
            "North",
            "South",
            "East",
            "West"});
            this.cboLPosition.Location = new System.Drawing.Point(275, 19);
            this.cboLPosition.Name = "cboLPosition";
            this.cboLPosition.Size = new System.Drawing.Size(113, 21);
            this.cboLPosition.TabIndex = 3;
            this.cboLPosition.Visible = false;
            // 
            // lblLPosition
            // 
            this.lblLPosition.AutoSize = true;
            this.lblLPosition.Location = new System.Drawing.Point(208, 22);
            this.lblLPosition.Name = "lblLPosition";
            this.lblLPosition.Size = new System.Drawing.Size(47, 13);
            this.lblLPosition.TabIndex = 2;
            this.lblLPosition.Text = "Position:";
            this.lblLPosition.Visible = false;
            // 
            // tabPointLables
            // 
            this.tabPointLables.Controls.Add(this.chkLabVisible);
            this.tabPointLables.Controls.Add(this.grpLabels);
            this.tabPointLables.Location = new System.Drawing.Point(2, 25);
            this.tabPointLables.Name = "tabPointLables";
            this.tabPointLables.Size = new System.Drawing.Size(422, 244);
            this.tabPointLables.TabIndex = 7;
            this.tabPointLables.Text = "Point Label";
            // 
            // chkLabVisible
            // 
            this.chkLabVisible.AutoSize = true;
            this.chkLabVisible.Checked = true;
            this.chkLabVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLabVisible.Location = new System.Drawing.Point(29, 9);
            this.chkLabVisible.Name = "chkLabVisible";
            this.chkLabVisible.Size = new System.Drawing.Size(56, 17);
            this.chkLabVisible.TabIndex = 0;
            this.chkLabVisible.Text = "Visible";
            this.chkLabVisible.UseVisualStyleBackColor = true;
            this.chkLabVisible.CheckedChanged += new System.EventHandler(this.chkLabVisible_CheckedChanged);
            // 
            // grpLabels
            // 
            this.grpLabels.Controls.Add(this.rbtnLabNumber);
            this.grpLabels.Controls.Add(this.grpLabLayout);
            this.grpLabels.Controls.Add(this.btnLabFont);
            this.grpLabels.Controls.Add(this.rbtnLabName);
            this.grpLabels.Location = new System.Drawing.Point(13, 12);
            this.grpLabels.Name = "grpLabels";
            this.grpLabels.Size = new System.Drawing.Size(397, 216);
            this.grpLabels.TabIndex = 0;
            this.grpLabels.TabStop = false;
            // 
            // rbtnLabNumber
            // 
            this.rbtnLabNumber.AutoSize = true;
            this.rbtnLabNumber.Checked = true;
            this.rbtnLabNumber.Location = new System.Drawing.Point(110, 29);
            this.rbtnLabNumber.Name = "rbtnLabNumber";
            this.rbtnLabNumber.Size = new System.Drawing.Size(62, 17);
            this.rbtnLabNumber.TabIndex = 1;
            this.rbtnLabNumber.TabStop = true;
            this.rbtnLabNumber.Text = "Number";
            this.rbtnLabNumber.UseVisualStyleBackColor = true;
            this.rbtnLabNumber.CheckedChanged += new System.EventHandler(this.rbtnLabNumber_CheckedChanged);
            // 
            // grpLabLayout
            // 
            this.grpLabLayout.Controls.Add(this.lblLabExBefore);
            this.grpLabLayout.Controls.Add(this.txtLabFromChar);
            this.grpLabLayout.Controls.Add(this.label19);
            this.grpLabLayout.Controls.Add(this.label16);
            this.grpLabLayout.Controls.Add(this.label20);
            this.grpLabLayout.Controls.Add(this.txtLabToChar);
            this.grpLabLayout.Controls.Add(this.lblLabExAfter);
            this.grpLabLayout.Controls.Add(this.cmbLabLayout);
            this.grpLabLayout.Controls.Add(this.label1);
            this.grpLabLayout.Controls.Add(this.lblLabFromChar);
            this.grpLabLayout.Controls.Add(this.label15);
            this.grpLabLayout.Location = new System.Drawing.Point(16, 67);
            this.grpLabLayout.Name = "grpLabLayout";
            this.grpLabLayout.Size = new System.Drawing.Size(366, 133);
            this.grpLabLayout.TabIndex = 0;
            this.grpLabLayout.TabStop = false;
            this.grpLabLayout.Text = "Label layout";
            // 
            // lblLabExBefore
            // 
            this.lblLabExBefore.AutoSize = true;
            this.lblLabExBefore.Location = new System.Drawing.Point(124, 86);
            this.lblLabExBefore.Name = "lblLabExBefore";
            this.lblLabExBefore.Size = new System.Drawing.Size(208, 13);
            this.lblLabExBefore.TabIndex = 8;
            this.lblLabExBefore.Text = "25909-13-2007214310.437Val02-14-00-10";
            // 
            // txtLabFromChar
            // 
            this.txtLabFromChar.Location = new System.Drawing.Point(175, 27);
            this.txtLabFromChar.Name = "txtLabFromChar";
            this.txtLabFromChar.Size = new System.Drawing.Size(29, 20);
            this.txtLabFromChar.TabIndex = 3;
            this.txtLabFromChar.TextChanged += new System.EventHandler(this.txtLabFromChar_TextChanged);
            this.txtLabFromChar.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLabFromChar_KeyPress);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(65, 109);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(32, 13);
            this.label19.TabIndex = 9;
            this.label19.Text = "After:";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label16.Location = new System.Drawing.Point(21, 71);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(50, 13);
            this.label16.TabIndex = 6;
            this.label16.Text = "Example:";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(63, 86);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(41, 13);
            this.label20.TabIndex = 7;
            this.label20.Text = "Before:";
            // 
            // txtLabToChar
            // 
            this.txtLabToChar.Location = new System.Drawing.Point(326, 27);
            this.txtLabToChar.Name = "txtLabToChar";
            this.txtLabToChar.Size = new System.Drawing.Size(29, 20);
            this.txtLabToChar.TabIndex = 5;
            this.txtLabToChar.TextChanged += new System.EventHandler(this.txtLabToChar_TextChanged);
            this.txtLabToChar.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLabToChar_KeyPress);
            // 
            // lblLabExAfter
            // 
            this.lblLabExAfter.AutoSize = true;
            this.lblLabExAfter.Location = new System.Drawing.Point(124, 109);
            this.lblLabExAfter.Name = "lblLabExAfter";
            this.lblLabExAfter.Size = new System.Drawing.Size(208, 13);
            this.lblLabExAfter.TabIndex = 10;
            this.lblLabExAfter.Text = "25909-13-2007214310.437Val02-14-00-10";
            // 
            // cmbLabLayout
            // 
            this.cmbLabLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLabLayout.FormattingEnabled = true;
            this.cmbLabLayout.Items.AddRange(new object[] {
            "all",
            "first",
            "last",
            "range"});
            this.cmbLabLayout.Location = new System.Drawing.Point(63, 24);
            this.cmbLabLayout.Name = "cmbLabLayout";
            this.cmbLabLayout.Size = new System.Drawing.Size(67, 21);
            this.cmbLabLayout.TabIndex = 1;
            this.cmbLabLayout.SelectedIndexChanged += new System.EventHandler(this.cmbLabLayout_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Show";
            // 
            // lblLabFromChar
            // 
            this.lblLabFromChar.AutoSize = true;
            this.lblLabFromChar.Location = new System.Drawing.Point(145, 30);
            this.lblLabFromChar.Name = "lblLabFromChar";
            this.lblLabFromChar.Size = new System.Drawing.Size(27, 13);
            this.lblLabFromChar.TabIndex = 2;
            this.lblLabFromChar.Text = "from";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(211, 30);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(109, 13);
            this.label15.TabIndex = 4;
            this.label15.Text = "Number of characters";
            // 
            // btnLabFont
            // 
            this.btnLabFont.Location = new System.Drawing.Point(222, 19);
            this.btnLabFont.Name = "btnLabFont";
            this.btnLabFont.Size = new System.Drawing.Size(160, 37);
            this.btnLabFont.TabIndex = 2;
            this.btnLabFont.UseVisualStyleBackColor = true;
            this.btnLabFont.Click += new System.EventHandler(this.btnLabFont_Click);
            // 
            // rbtnLabName
            // 
            this.rbtnLabName.AutoSize = true;
            this.rbtnLabName.Location = new System.Drawing.Point(28, 29);
            this.rbtnLabName.Name = "rbtnLabName";
            this.rbtnLabName.Size = new System.Drawing.Size(53, 17);
            this.rbtnLabName.TabIndex = 0;
            this.rbtnLabName.Text = "Name";
            this.rbtnLabName.UseVisualStyleBackColor = true;
            this.rbtnLabName.CheckedChanged += new System.EventHandler(this.rbtnLabName_CheckedChanged);
            // 
            // tabAxisLabel
            // 
            this.tabAxisLabel.Controls.Add(this.chkAxisVisible);
            this.tabAxisLabel.Controls.Add(this.grpAxis);
            this.tabAxisLabel.Location = new System.Drawing.Point(2, 25);
            this.tabAxisLabel.Name = "tabAxisLabel";
            this.tabAxisLabel.Size = new System.Drawing.Size(422, 244);
            this.tabAxisLabel.TabIndex = 8;
            this.tabAxisLabel.Text = "Axis Label";
            // 
            // chkAxisVisible
            // 
            this.chkAxisVisible.AutoSize = true;
            this.chkAxisVisible.Checked = true;
            this.chkAxisVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAxisVisible.Location = new System.Drawing.Point(29, 13);
            this.chkAxisVisible.Name = "chkAxisVisible";
            this.chkAxisVisible.Size = new System.Drawing.Size(56, 17);
            this.chkAxisVisible.TabIndex = 0;
            this.chkAxisVisible.Text = "Visible";
            this.chkAxisVisible.UseVisualStyleBackColor = true;
            this.chkAxisVisible.CheckedChanged += new System.EventHandler(this.chkAxisVisible_CheckedChanged);
            // 
            // grpAxis
            // 
            this.grpAxis.Controls.Add(this.rdoAxisNumber);
            this.grpAxis.Controls.Add(this.grpAxisLayout);
            this.grpAxis.Controls.Add(this.rdoAxisName);
            this.grpAxis.Location = new System.Drawing.Point(13, 16);
            this.grpAxis.Name = "grpAxis";
            this.grpAxis.Size = new System.Drawing.Size(397, 216);
            this.grpAxis.TabIndex = 0;
            this.grpAxis.TabStop = false;
            // 
            // rdoAxisNumber
            // 
            this.rdoAxisNumber.AutoSize = true;
            this.rdoAxisNumber.Checked = true;
            this.rdoAxisNumber.Location = new System.Drawing.Point(110, 29);
            this.rdoAxisNumber.Name = "rdoAxisNumber";
            this.rdoAxisNumber.Size = new System.Drawing.Size(62, 17);
            this.rdoAxisNumber.TabIndex = 1;
            this.rdoAxisNumber.TabStop = true;
            this.rdoAxisNumber.Text = "Number";
            this.rdoAxisNumber.UseVisualStyleBackColor = true;
            this.rdoAxisNumber.CheckedChanged += new System.EventHandler(this.rdoAxisNumber_CheckedChanged);
            // 
            // grpAxisLayout
            // 
            this.grpAxisLayout.Controls.Add(this.lblAxisBefore);
            this.grpAxisLayout.Controls.Add(this.txtAxisFrom);
            this.grpAxisLayout.Controls.Add(this.label18);
            this.grpAxisLayout.Controls.Add(this.label21);
            this.grpAxisLayout.Controls.Add(this.label22);
            this.grpAxisLayout.Controls.Add(this.txtAxisTo);
            this.grpAxisLayout.Controls.Add(this.lblAxisAfter);
            this.grpAxisLayout.Controls.Add(this.cmbAxisLayout);
            this.grpAxisLayout.Controls.Add(this.label24);
            this.grpAxisLayout.Controls.Add(this.lblAxisFrom);
            this.grpAxisLayout.Controls.Add(this.label26);
            this.grpAxisLayout.Location = new System.Drawing.Point(16, 67);
            this.grpAxisLayout.Name = "grpAxisLayout";
            this.grpAxisLayout.Size = new System.Drawing.Size(366, 133);
            this.grpAxisLayout.TabIndex = 2;
            this.grpAxisLayout.TabStop = false;
            this.grpAxisLayout.Text = "Label layout";
            // 
            // lblAxisBefore
            // 
            this.lblAxisBefore.AutoSize = true;
            this.lblAxisBefore.Location = new System.Drawing.Point(124, 86);
            this.lblAxisBefore.Name = "lblAxisBefore";
            this.lblAxisBefore.Size = new System.Drawing.Size(208, 13);
            this.lblAxisBefore.TabIndex = 8;
            this.lblAxisBefore.Text = "25909-13-2007214310.437Val02-14-00-10";
            // 
            // txtAxisFrom
            // 
            this.txtAxisFrom.Location = new System.Drawing.Point(175, 27);
            this.txtAxisFrom.Name = "txtAxisFrom";
            this.txtAxisFrom.Size = new System.Drawing.Size(29, 20);
            this.txtAxisFrom.TabIndex = 3;
            this.txtAxisFrom.TextChanged += new System.EventHandler(this.txtAxisFrom_TextChanged);
            this.txtAxisFrom.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAxisFrom_KeyPress);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(65, 109);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(32, 13);
            this.label18.TabIndex = 9;
            this.label18.Text = "After:";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label21.Location = new System.Drawing.Point(21, 71);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(50, 13);
            this.label21.TabIndex = 6;
            this.label21.Text = "Example:";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(63, 86);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(41, 13);
            this.label22.TabIndex = 7;
            this.label22.Text = "Before:";
            // 
            // txtAxisTo
            // 
            this.txtAxisTo.Location = new System.Drawing.Point(326, 27);
            this.txtAxisTo.Name = "txtAxisTo";
            this.txtAxisTo.Size = new System.Drawing.Size(29, 20);
            this.txtAxisTo.TabIndex = 5;
            this.txtAxisTo.TextChanged += new System.EventHandler(this.txtAxisTo_TextChanged);
            this.txtAxisTo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAxisTo_KeyPress);
            // 
            // lblAxisAfter
            // 
            this.lblAxisAfter.AutoSize = true;
            this.lblAxisAfter.Location = new System.Drawing.Point(124, 109);
            this.lblAxisAfter.Name = "lblAxisAfter";
            this.lblAxisAfter.Size = new System.Drawing.Size(208, 13);
            this.lblAxisAfter.TabIndex = 10;
            this.lblAxisAfter.Text = "25909-13-2007214310.437Val02-14-00-10";
            // 
            // cmbAxisLayout
            // 
            this.cmbAxisLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAxisLayout.FormattingEnabled = true;
            this.cmbAxisLayout.Items.AddRange(new object[] {
            "all",
            "first",
            "last",
            "range"});
            this.cmbAxisLayout.Location = new System.Drawing.Point(63, 24);
            this.cmbAxisLayout.Name = "cmbAxisLayout";
            this.cmbAxisLayout.Size = new System.Drawing.Size(67, 21);
            this.cmbAxisLayout.TabIndex = 1;
            this.cmbAxisLayout.SelectedIndexChanged += new System.EventHandler(this.cmbAxisLayout_SelectedIndexChanged);
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(22, 27);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(34, 13);
            this.label24.TabIndex = 0;
            this.label24.Text = "Show";
            // 
            // lblAxisFrom
            // 
            this.lblAxisFrom.AutoSize = true;
            this.lblAxisFrom.Location = new System.Drawing.Point(145, 30);
            this.lblAxisFrom.Name = "lblAxisFrom";
            this.lblAxisFrom.Size = new System.Drawing.Size(27, 13);
            this.lblAxisFrom.TabIndex = 2;
            this.lblAxisFrom.Text = "from";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(211, 30);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(109, 13);
            this.label26.TabIndex = 4;
            this.label26.Text = "Number of characters";
            // 
            // rdoAxisName
            // 
            this.rdoAxisName.AutoSize = true;
            this.rdoAxisName.Location = new System.Drawing.Point(28, 29);
            this.rdoAxisName.Name = "rdoAxisName";
            this.rdoAxisName.Size = new System.Drawing.Size(53, 17);
            this.rdoAxisName.TabIndex = 0;
            this.rdoAxisName.Text = "Name";
            this.rdoAxisName.UseVisualStyleBackColor = true;
            this.rdoAxisName.CheckedChanged += new System.EventHandler(this.rdoAxisName_CheckedChanged);
            // 
            // tabGraphicObject
            // 
            this.tabGraphicObject.Controls.Add(this.groupBox4);
            this.tabGraphicObject.Location = new System.Drawing.Point(2, 25);
            this.tabGraphicObject.Name = "tabGraphicObject";
            this.tabGraphicObject.Size = new System.Drawing.Size(422, 244);
            this.tabGraphicObject.TabIndex = 9;
            this.tabGraphicObject.Text = "Graphic Objects";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.lstGShapes);
            this.groupBox4.Controls.Add(this.grpGFontStyle);
            this.groupBox4.Controls.Add(this.grpGProperty);
            this.groupBox4.Location = new System.Drawing.Point(6, 9);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(407, 206);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Shapes";
            // 
            // lstGShapes
            // 
            this.lstGShapes.FormattingEnabled = true;
            this.lstGShapes.Items.AddRange(new object[] {
            "Line",
            "Arrow",
            "Rectangle",
            "Ellipse",
            "Text"});
            this.lstGShapes.Location = new System.Drawing.Point(13, 25);
            this.lstGShapes.Name = "lstGShapes";
            this.lstGShapes.Size = new System.Drawing.Size(111, 160);
            this.lstGShapes.TabIndex = 0;
            this.lstGShapes.SelectedIndexChanged += new System.EventHandler(this.lstGShapes_SelectedIndexChanged);
            // 
            // grpGFontStyle
            // 
            this.grpGFontStyle.Controls.Add(this.btnGFont);
            this.grpGFontStyle.Location = new System.Drawing.Point(130, 120);
            this.grpGFontStyle.Name = "grpGFontStyle";
            this.grpGFontStyle.Size = new System.Drawing.Size(251, 63);
            this.grpGFontStyle.TabIndex = 2;
            this.grpGFontStyle.TabStop = false;
            this.grpGFontStyle.Text = "Font Style";
            // 
            // btnGFont
            // 
            this.btnGFont.Location = new System.Drawing.Point(17, 14);
            this.btnGFont.Name = "btnGFont";
            this.btnGFont.Size = new System.Drawing.Size(173, 43);
            this.btnGFont.TabIndex = 0;
            this.btnGFont.UseVisualStyleBackColor = true;
            this.btnGFont.Click += new System.EventHandler(this.btnGFont_Click);
            // 
            // grpGProperty
            // 
            this.grpGProperty.Controls.Add(this.txtGPFillColor);
            this.grpGProperty.Controls.Add(this.btnGPFillColor);
            this.grpGProperty.Controls.Add(this.chkGPFill);
            this.grpGProperty.Controls.Add(this.txtGPThickness);
            this.grpGProperty.Controls.Add(this.lblGPThickness);
            this.grpGProperty.Controls.Add(this.txtGPColor);
            this.grpGProperty.Controls.Add(this.btnGPColor);
            this.grpGProperty.Location = new System.Drawing.Point(130, 25);
            this.grpGProperty.Name = "grpGProperty";
            this.grpGProperty.Size = new System.Drawing.Size(251, 94);
            this.grpGProperty.TabIndex = 1;
            this.grpGProperty.TabStop = false;
            this.grpGProperty.Text = "Property";
            // 
            // txtGPFillColor
            // 
            this.txtGPFillColor.Enabled = false;
            this.txtGPFillColor.Location = new System.Drawing.Point(142, 66);
            this.txtGPFillColor.Name = "txtGPFillColor";
            this.txtGPFillColor.ReadOnly = true;
            this.txtGPFillColor.Size = new System.Drawing.Size(40, 20);
            this.txtGPFillColor.TabIndex = 5;
            // 
            // btnGPFillColor
            // 
            this.btnGPFillColor.Location = new System.Drawing.Point(17, 64);
            this.btnGPFillColor.Name = "btnGPFillColor";
            this.btnGPFillColor.Size = new System.Drawing.Size(114, 23);
            this.btnGPFillColor.TabIndex = 4;
            this.btnGPFillColor.Text = "Fill Color...";
            this.btnGPFillColor.UseVisualStyleBackColor = true;
            this.btnGPFillColor.Click += new System.EventHandler(this.btnGPFillColor_Click);
            // 
            // chkGPFill
            // 
            this.chkGPFill.AutoSize = true;
            this.chkGPFill.Location = new System.Drawing.Point(188, 68);
            this.chkGPFill.Name = "chkGPFill";
            this.chkGPFill.Size = new System.Drawing.Size(38, 17);
            this.chkGPFill.TabIndex = 6;
            this.chkGPFill.Text = "Fill";
            this.chkGPFill.UseVisualStyleBackColor = true;
            this.chkGPFill.CheckStateChanged += new System.EventHandler(this.chkGPFill_CheckStateChanged);
            this.chkGPFill.CheckedChanged += new System.EventHandler(this.chkGPFill_CheckedChanged);
            // 
            // txtGPThickness
            // 
            this.txtGPThickness.Location = new System.Drawing.Point(142, 42);
            this.txtGPThickness.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.txtGPThickness.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtGPThickness.Name = "txtGPThickness";
            this.txtGPThickness.ReadOnly = true;
            this.txtGPThickness.Size = new System.Drawing.Size(40, 20);
            this.txtGPThickness.TabIndex = 3;
            this.txtGPThickness.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtGPThickness.Leave += new System.EventHandler(this.txtGPThickness_Leave);
            // 
            // lblGPThickness
            // 
            this.lblGPThickness.AutoSize = true;
            this.lblGPThickness.Location = new System.Drawing.Point(69, 45);
            this.lblGPThickness.Name = "lblGPThickness";
            this.lblGPThickness.Size = new System.Drawing.Size(62, 13);
            this.lblGPThickness.TabIndex = 2;
            this.lblGPThickness.Text = "Thickness :";
            // 
            // txtGPColor
            // 
            this.txtGPColor.Enabled = false;
            this.txtGPColor.Location = new System.Drawing.Point(142, 19);
            this.txtGPColor.Name = "txtGPColor";
            this.txtGPColor.ReadOnly = true;
            this.txtGPColor.Size = new System.Drawing.Size(40, 20);
            this.txtGPColor.TabIndex = 1;
            // 
            // btnGPColor
            // 
            this.btnGPColor.Location = new System.Drawing.Point(17, 19);
            this.btnGPColor.Name = "btnGPColor";
            this.btnGPColor.Size = new System.Drawing.Size(114, 23);
            this.btnGPColor.TabIndex = 0;
            this.btnGPColor.Text = "Color...";
            this.btnGPColor.UseVisualStyleBackColor = true;
            this.btnGPColor.Click += new System.EventHandler(this.btnGPColor_Click);
            // 
            // c1CommandHolder1
            // 
            this.c1CommandHolder1.Owner = this;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(350, 286);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 25);
            this.btnApply.TabIndex = 12;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // textBox3
            // 
            this.textBox3.Enabled = false;
            this.textBox3.Location = new System.Drawing.Point(148, 81);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(49, 20);
            this.textBox3.TabIndex = 26;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(6, 78);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(114, 23);
            this.button3.TabIndex = 25;
            this.button3.Text = "Background Color...";
            this.button3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button3.UseVisualStyleBackColor = true;
            // 
            // textBox4
            // 
            this.textBox4.Enabled = false;
            this.textBox4.Location = new System.Drawing.Point(148, 110);
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(49, 20);
            this.textBox4.TabIndex = 24;
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(6, 107);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(114, 23);
            this.button4.TabIndex = 23;
            this.button4.Text = "Border Color...";
            this.button4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button4.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBox4);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.comboBox5);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.comboBox6);
            this.groupBox2.Location = new System.Drawing.Point(6, 136);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(224, 78);
            this.groupBox2.TabIndex = 18;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Font Style";
            // 
            // comboBox4
            // 
            this.comboBox4.FormattingEnabled = true;
            this.comboBox4.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "26",
            "28"});
            this.comboBox4.Location = new System.Drawing.Point(170, 46);
            this.comboBox4.Name = "comboBox4";
            this.comboBox4.Size = new System.Drawing.Size(48, 21);
            this.comboBox4.TabIndex = 7;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(139, 49);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(30, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Size:";
            // 
            // comboBox5
            // 
            this.comboBox5.FormattingEnabled = true;
            this.comboBox5.Items.AddRange(new object[] {
            "Regular",
            "Italic",
            "Bold",
            "Bold Italic"});
            this.comboBox5.Location = new System.Drawing.Point(51, 46);
            this.comboBox5.Name = "comboBox5";
            this.comboBox5.Size = new System.Drawing.Size(82, 21);
            this.comboBox5.TabIndex = 5;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(14, 51);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(33, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "Style:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(14, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(31, 13);
            this.label7.TabIndex = 3;
            this.label7.Text = "Font:";
            // 
            // comboBox6
            // 
            this.comboBox6.FormattingEnabled = true;
            this.comboBox6.Location = new System.Drawing.Point(51, 19);
            this.comboBox6.Name = "comboBox6";
            this.comboBox6.Size = new System.Drawing.Size(167, 21);
            this.comboBox6.TabIndex = 0;
            // 
            // trvChart
            // 
            this.trvChart.HideSelection = false;
            this.trvChart.ImageIndex = 0;
            this.trvChart.ImageList = this.imgList;
            this.trvChart.Location = new System.Drawing.Point(5, 12);
            this.trvChart.Name = "trvChart";
            treeNode0.ImageKey = "GridlinesX.PNG";
            treeNode0.Name = "nodeGridlinesX";
            treeNode0.SelectedImageKey = "GridlinesX.PNG";
            treeNode0.Text = "GridlinesX";
            treeNode1.ImageKey = "AxisX.PNG";
            treeNode1.Name = "nodeAxisX";
            treeNode1.SelectedImageKey = "AxisX.PNG";
            treeNode1.Text = "AxisX";
            treeNode2.ImageKey = "GridlinesY.PNG";
            treeNode2.Name = "nodeGridlinesY";
            treeNode2.SelectedImageKey = "GridlinesY.PNG";
            treeNode2.Text = "GridlinesY";
            treeNode3.ImageKey = "AxisY.PNG";
            treeNode3.Name = "nodeAxisY";
            treeNode3.SelectedImageKey = "AxisY.PNG";
            treeNode3.Text = "AxisY";
            treeNode4.ImageKey = "Header.PNG";
            treeNode4.Name = "nodeHeader";
            treeNode4.SelectedImageKey = "Header.PNG";
            treeNode4.Text = "Header";
            treeNode5.ImageKey = "Legend.PNG";
            treeNode5.Name = "nodeLegend";
            treeNode5.SelectedImageKey = "Legend.PNG";
            treeNode5.Text = "Legend";
            treeNode6.Name = "nodeLabels";
            treeNode6.Text = "Point Label";
            treeNode7.Name = "nodeAxisLabel";
            treeNode7.Text = "Axis Label";
            treeNode8.ImageKey = "Appearance.PNG";
            treeNode8.Name = "nodeAppearance";
            treeNode8.SelectedImageKey = "Appearance.PNG";
            treeNode8.Text = "Appearance";
            treeNode9.ImageKey = "GraphicObject.PNG";
            treeNode9.Name = "nodeGraphicObject";
            treeNode9.SelectedImageKey = "GraphicObject.PNG";
            treeNode9.Text = "Graphic Objects";
            this.trvChart.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode3,
            treeNode8,
            treeNode9});
            this.trvChart.SelectedImageIndex = 0;
            this.trvChart.Size = new System.Drawing.Size(135, 269);
            this.trvChart.TabIndex = 0;
            this.trvChart.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvChart_AfterSelect);
            this.trvChart.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.trvChart_NodeMouseClick);
            // 
            // imgList
            // 
            // The tree images (11 blank placeholders) are made here: no ImageListStreamer is stored in the .resx.
            for (int i = 0; i < 11; i++) this.imgList.Images.Add(new System.Drawing.Bitmap(16, 16));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "PlotArea.PNG");
            this.imgList.Images.SetKeyName(1, "Appearance.PNG");
            this.imgList.Images.SetKeyName(2, "AxisX.PNG");
            this.imgList.Images.SetKeyName(3, "AxisY.PNG");
            this.imgList.Images.SetKeyName(4, "ChartArea.PNG");
            this.imgList.Images.SetKeyName(5, "");
            this.imgList.Images.SetKeyName(6, "GridlinesX.PNG");
            this.imgList.Images.SetKeyName(7, "GridlinesY.PNG");
            this.imgList.Images.SetKeyName(8, "Header.PNG");
            this.imgList.Images.SetKeyName(9, "Legend.PNG");
            this.imgList.Images.SetKeyName(10, "GraphicObject.PNG");
            // 
            // FlexPlotOptions
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(577, 315);
            this.Controls.Add(this.trvChart);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.PlotTab);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FlexPlotOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Properties";
            this.Load += new System.EventHandler(this.FlexPlotOptions_Load);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.PlotTab)).EndInit();
            this.PlotTab.ResumeLayout(false);
            this.tabAxisX.ResumeLayout(false);
            this.tabAxisX.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnXRotation)).EndInit();
            this.grpXScale.ResumeLayout(false);
            this.grpXScale.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabXGridlines.ResumeLayout(false);
            this.grpXMinorGrid.ResumeLayout(false);
            this.grpXMinorGrid.PerformLayout();
            this.grpXMajorGrid.ResumeLayout(false);
            this.grpXMajorGrid.PerformLayout();
            this.tabAxisY.ResumeLayout(false);
            this.tabAxisY.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnYRotation)).EndInit();
            this.grpYScale.ResumeLayout(false);
            this.grpYScale.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.tabYGridlines.ResumeLayout(false);
            this.grpYMinorGrid.ResumeLayout(false);
            this.grpYMinorGrid.PerformLayout();
            this.grpYMajorGrid.ResumeLayout(false);
            this.grpYMajorGrid.PerformLayout();
            this.tabAppearance.ResumeLayout(false);
            this.grpAAppearance.ResumeLayout(false);
            this.grpAAppearance.PerformLayout();
            this.grpSeries.ResumeLayout(false);
            this.grpSeries.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnPointSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnLineSize)).EndInit();
            this.grpCPlot.ResumeLayout(false);
            this.grpCPlot.PerformLayout();
            this.grpABorder.ResumeLayout(false);
            this.grpABorder.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudAThickness)).EndInit();
            this.tabHeader.ResumeLayout(false);
            this.tabHeader.PerformLayout();
            this.grpHColor.ResumeLayout(false);
            this.grpHColor.PerformLayout();
            this.grpHFont.ResumeLayout(false);
            this.tabLegend.ResumeLayout(false);
            this.tabLegend.PerformLayout();
            this.grpLegend.ResumeLayout(false);
            this.grpLegend.PerformLayout();
            this.grpLBorder.ResumeLayout(false);
            this.grpLBorder.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLBThickness)).EndInit();
            this.grpLFont.ResumeLayout(false);
            this.grpLFont.PerformLayout();
            this.tabPointLables.ResumeLayout(false);
            this.tabPointLables.PerformLayout();
            this.grpLabels.ResumeLayout(false);
            this.grpLabels.PerformLayout();
            this.grpLabLayout.ResumeLayout(false);
            this.grpLabLayout.PerformLayout();
            this.tabAxisLabel.ResumeLayout(false);
            this.tabAxisLabel.PerformLayout();
            this.grpAxis.ResumeLayout(false);
            this.grpAxis.PerformLayout();
            this.grpAxisLayout.ResumeLayout(false);
            this.grpAxisLayout.PerformLayout();
            this.tabGraphicObject.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.grpGFontStyle.ResumeLayout(false);
            this.grpGProperty.ResumeLayout(false);
            this.grpGProperty.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtGPThickness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1CommandHolder1)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
