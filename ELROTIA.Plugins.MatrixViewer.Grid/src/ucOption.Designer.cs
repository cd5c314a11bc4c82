namespace ELROTIA.Plugins.MatrixViewer
{
    partial class ucOption
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblCRowHeader = new System.Windows.Forms.Label();
            this.lblCColumnHeader = new System.Windows.Forms.Label();
            this.lblCCategory = new System.Windows.Forms.Label();
            this.btnCRowHeader = new System.Windows.Forms.Button();
            this.btnCColumnHeader = new System.Windows.Forms.Button();
            this.btnCCategory = new System.Windows.Forms.Button();
            this.cmbDouble = new System.Windows.Forms.ComboBox();
            this.cmbDateTime = new System.Windows.Forms.ComboBox();
            this.tabCtrlOption = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.pnlGeneral = new System.Windows.Forms.Panel();
            this.nupdnUndoSize = new ELROTIA.Interfaces.NumericControl();
            this.lblMaxUndoSize = new System.Windows.Forms.Label();
            this.nupdnCategoryMaxNo = new ELROTIA.Interfaces.NumericControl();
            this.lblCategoryNo = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.ncColumnEditor = new ELROTIA.Interfaces.NumericControl();
            this.ncRowEditor = new ELROTIA.Interfaces.NumericControl();
            this.label15 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.ncColumnPreview = new ELROTIA.Interfaces.NumericControl();
            this.ncRowPreview = new ELROTIA.Interfaces.NumericControl();
            this.label7 = new System.Windows.Forms.Label();
            this.tabPgFormat = new System.Windows.Forms.TabPage();
            this.lblDateTimePreview = new System.Windows.Forms.Label();
            this.lblDoubleFormatPreview = new System.Windows.Forms.Label();
            this.TabPgColor = new System.Windows.Forms.TabPage();
            this.btnCMatrixName = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.lblCMatrixName = new System.Windows.Forms.Label();
            this.tabPgFont = new System.Windows.Forms.TabPage();
            this.btnFMatrixName = new System.Windows.Forms.Button();
            this.lblFMatrixName = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.btnFColumnHeader = new System.Windows.Forms.Button();
            this.lblFColumnHeader = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.btnFRowHeader = new System.Windows.Forms.Button();
            this.lblFRowHeader = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.tabCtrlOption.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.pnlGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnUndoSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnCategoryMaxNo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ncColumnEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ncRowEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ncColumnPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ncRowPreview)).BeginInit();
            this.tabPgFormat.SuspendLayout();
            this.TabPgColor.SuspendLayout();
            this.tabPgFont.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "&Row header:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "&Column header:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Ca&tegory:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 76);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(55, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Date &time:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 38);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(49, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "&Numeric:";
            // 
            // lblCRowHeader
            // 
            this.lblCRowHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCRowHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCRowHeader.Location = new System.Drawing.Point(99, 11);
            this.lblCRowHeader.Name = "lblCRowHeader";
            this.lblCRowHeader.Size = new System.Drawing.Size(231, 22);
            this.lblCRowHeader.TabIndex = 0;
            this.lblCRowHeader.Text = "A";
            // 
            // lblCColumnHeader
            // 
            this.lblCColumnHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCColumnHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCColumnHeader.Location = new System.Drawing.Point(99, 41);
            this.lblCColumnHeader.Name = "lblCColumnHeader";
            this.lblCColumnHeader.Size = new System.Drawing.Size(231, 22);
            this.lblCColumnHeader.TabIndex = 3;
            this.lblCColumnHeader.Text = "A";
            // 
            // lblCCategory
            // 
            this.lblCCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCCategory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCCategory.Location = new System.Drawing.Point(99, 70);
            this.lblCCategory.Name = "lblCCategory";
            this.lblCCategory.Size = new System.Drawing.Size(231, 22);
            this.lblCCategory.TabIndex = 6;
            this.lblCCategory.Text = "A";
            // 
            // btnCRowHeader
            // 
            this.btnCRowHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCRowHeader.Location = new System.Drawing.Point(336, 10);
            this.btnCRowHeader.Name = "btnCRowHeader";
            this.btnCRowHeader.Size = new System.Drawing.Size(41, 23);
            this.btnCRowHeader.TabIndex = 1;
            this.btnCRowHeader.Text = "...";
            this.btnCRowHeader.UseVisualStyleBackColor = true;
            this.btnCRowHeader.Click += new System.EventHandler(this.btnRow_Click);
            // 
            // btnCColumnHeader
            // 
            this.btnCColumnHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCColumnHeader.Location = new System.Drawing.Point(336, 40);
            this.btnCColumnHeader.Name = "btnCColumnHeader";
            this.btnCColumnHeader.Size = new System.Drawing.Size(41, 23);
            this.btnCColumnHeader.TabIndex = 4;
            this.btnCColumnHeader.Text = "...";
            this.btnCColumnHeader.UseVisualStyleBackColor = true;
            this.btnCColumnHeader.Click += new System.EventHandler(this.btnCol_Click);
            // 
            // btnCCategory
            // 
            this.btnCCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCCategory.Location = new System.Drawing.Point(336, 69);
            this.btnCCategory.Name = "btnCCategory";
            this.btnCCategory.Size = new System.Drawing.Size(41, 23);
            this.btnCCategory.TabIndex = 7;
            this.btnCCategory.Text = "...";
            this.btnCCategory.UseVisualStyleBackColor = true;
            this.btnCCategory.Click += new System.EventHandler(this.btnCCategory_Click);
            // 
            // cmbDouble
            // 
            this.cmbDouble.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDouble.FormattingEnabled = true;
            this.cmbDouble.Items.AddRange(new object[] {
            "0.0000",
            "#.###e+00"});
            this.cmbDouble.Location = new System.Drawing.Point(63, 35);
            this.cmbDouble.Name = "cmbDouble";
            this.cmbDouble.Size = new System.Drawing.Size(151, 21);
            this.cmbDouble.TabIndex = 1;
            this.cmbDouble.TextChanged += new System.EventHandler(this.cmbDouble_TextChanged);
            // 
            // cmbDateTime
            // 
            this.cmbDateTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbDateTime.FormattingEnabled = true;
            this.cmbDateTime.Items.AddRange(new object[] {
            "dd/MM/yyyy",
            "MM/dd/yyyy",
            "dddd, MMMM dd, yyyy HH:mm",
            "dddd, MMMM dd, yyyy",
            "dddd, MMMM dd, yyyy HH:mm:ss",
            "MM/dd/yyyy HH:mm",
            "MM/dd/yyyy HH:mm:ss",
            "MMMM dd",
            "Ddd, dd MMM yyyy HH\':\'mm\':\'ss \'GMT\'",
            "yyyy-MM-dd HH:mm:ss",
            "yyyy-MM-dd HH:mm:ss GMT",
            "HH:mm",
            "HH:mm:ss",
            "yyyy-MM-dd HH:mm:ss",
            "dddd, MMMM dd, yyyy HH:mm:ss",
            "MMMM, yyyy"});
            this.cmbDateTime.Location = new System.Drawing.Point(63, 73);
            this.cmbDateTime.Name = "cmbDateTime";
            this.cmbDateTime.Size = new System.Drawing.Size(151, 21);
            this.cmbDateTime.TabIndex = 4;
            this.cmbDateTime.TextChanged += new System.EventHandler(this.cmbDateTime_TextChanged);
            // 
            // tabCtrlOption
            // 
            this.tabCtrlOption.Controls.Add(this.tabGeneral);
            this.tabCtrlOption.Controls.Add(this.tabPgFormat);
            this.tabCtrlOption.Controls.Add(this.TabPgColor);
            this.tabCtrlOption.Controls.Add(this.tabPgFont);
            this.tabCtrlOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCtrlOption.Location = new System.Drawing.Point(0, 0);
            this.tabCtrlOption.Name = "tabCtrlOption";
            this.tabCtrlOption.SelectedIndex = 0;
            this.tabCtrlOption.Size = new System.Drawing.Size(392, 244);
            this.tabCtrlOption.TabIndex = 0;
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.pnlGeneral);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Size = new System.Drawing.Size(384, 218);
            this.tabGeneral.TabIndex = 3;
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // pnlGeneral
            // 
            this.pnlGeneral.Controls.Add(this.nupdnUndoSize);
            this.pnlGeneral.Controls.Add(this.lblMaxUndoSize);
            this.pnlGeneral.Controls.Add(this.nupdnCategoryMaxNo);
            this.pnlGeneral.Controls.Add(this.lblCategoryNo);
            this.pnlGeneral.Controls.Add(this.label9);
            this.pnlGeneral.Controls.Add(this.label14);
            this.pnlGeneral.Controls.Add(this.ncColumnEditor);
            this.pnlGeneral.Controls.Add(this.ncRowEditor);
            this.pnlGeneral.Controls.Add(this.label15);
            this.pnlGeneral.Controls.Add(this.label12);
            this.pnlGeneral.Controls.Add(this.label10);
            this.pnlGeneral.Controls.Add(this.ncColumnPreview);
            this.pnlGeneral.Controls.Add(this.ncRowPreview);
            this.pnlGeneral.Controls.Add(this.label7);
            this.pnlGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGeneral.Location = new System.Drawing.Point(0, 0);
            this.pnlGeneral.Name = "pnlGeneral";
            this.pnlGeneral.Size = new System.Drawing.Size(384, 218);
            this.pnlGeneral.TabIndex = 0;
            // 
            // nupdnUndoSize
            // 
            this.nupdnUndoSize.Location = new System.Drawing.Point(191, 157);
            this.nupdnUndoSize.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.nupdnUndoSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnUndoSize.Name = "nupdnUndoSize";
            this.nupdnUndoSize.Size = new System.Drawing.Size(82, 20);
            this.nupdnUndoSize.TabIndex = 13;
            this.nupdnUndoSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nupdnUndoSize.ValueChanged += new System.EventHandler(this.numericControl_ValueChanged);
            // 
            // lblMaxUndoSize
            // 
            this.lblMaxUndoSize.AutoSize = true;
            this.lblMaxUndoSize.Location = new System.Drawing.Point(4, 159);
            this.lblMaxUndoSize.Name = "lblMaxUndoSize";
            this.lblMaxUndoSize.Size = new System.Drawing.Size(173, 13);
            this.lblMaxUndoSize.TabIndex = 12;
            this.lblMaxUndoSize.Text = "Define &maximum size of undo stack";
            // 
            // nupdnCategoryMaxNo
            // 
            this.nupdnCategoryMaxNo.Location = new System.Drawing.Point(191, 127);
            this.nupdnCategoryMaxNo.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nupdnCategoryMaxNo.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnCategoryMaxNo.Name = "nupdnCategoryMaxNo";
            this.nupdnCategoryMaxNo.Size = new System.Drawing.Size(82, 20);
            this.nupdnCategoryMaxNo.TabIndex = 11;
            this.nupdnCategoryMaxNo.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nupdnCategoryMaxNo.ValueChanged += new System.EventHandler(this.numericControl_ValueChanged);
            // 
            // lblCategoryNo
            // 
            this.lblCategoryNo.AutoSize = true;
            this.lblCategoryNo.Location = new System.Drawing.Point(4, 129);
            this.lblCategoryNo.Name = "lblCategoryNo";
            this.lblCategoryNo.Size = new System.Drawing.Size(181, 13);
            this.lblCategoryNo.TabIndex = 10;
            this.lblCategoryNo.Text = "&Define maximum number of category:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(127, 93);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(47, 13);
            this.label9.TabIndex = 8;
            this.label9.Text = "Co&lumns";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(21, 93);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(34, 13);
            this.label14.TabIndex = 6;
            this.label14.Text = "R&ows";
            // 
            // ncColumnEditor
            // 
            this.ncColumnEditor.Location = new System.Drawing.Point(180, 91);
            this.ncColumnEditor.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.ncColumnEditor.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ncColumnEditor.Name = "ncColumnEditor";
            this.ncColumnEditor.Size = new System.Drawing.Size(60, 20);
            this.ncColumnEditor.TabIndex = 9;
            this.ncColumnEditor.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.ncColumnEditor.ValueChanged += new System.EventHandler(this.numericControl_ValueChanged);
            // 
            // ncRowEditor
            // 
            this.ncRowEditor.Location = new System.Drawing.Point(61, 91);
            this.ncRowEditor.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.ncRowEditor.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ncRowEditor.Name = "ncRowEditor";
            this.ncRowEditor.Size = new System.Drawing.Size(60, 20);
            this.ncRowEditor.TabIndex = 7;
            this.ncRowEditor.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.ncRowEditor.ValueChanged += new System.EventHandler(this.numericControl_ValueChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(4, 66);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(269, 13);
            this.label15.TabIndex = 5;
            this.label15.Text = "Define number of rows and columns for read-only editor:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(127, 34);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(47, 13);
            this.label12.TabIndex = 3;
            this.label12.Text = "&Columns";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(21, 34);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(34, 13);
            this.label10.TabIndex = 1;
            this.label10.Text = "&Rows";
            // 
            // ncColumnPreview
            // 
            this.ncColumnPreview.Location = new System.Drawing.Point(180, 32);
            this.ncColumnPreview.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.ncColumnPreview.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ncColumnPreview.Name = "ncColumnPreview";
            this.ncColumnPreview.Size = new System.Drawing.Size(60, 20);
            this.ncColumnPreview.TabIndex = 4;
            this.ncColumnPreview.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.ncColumnPreview.ValueChanged += new System.EventHandler(this.numericControl_ValueChanged);
            // 
            // ncRowPreview
            // 
            this.ncRowPreview.Location = new System.Drawing.Point(61, 32);
            this.ncRowPreview.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.ncRowPreview.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.ncRowPreview.Name = "ncRowPreview";
            this.ncRowPreview.Size = new System.Drawing.Size(60, 20);
            this.ncRowPreview.TabIndex = 2;
            this.ncRowPreview.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.ncRowPreview.ValueChanged += new System.EventHandler(this.numericControl_ValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(4, 11);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(234, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Define number of rows and columns for preview:";
            // 
            // tabPgFormat
            // 
            this.tabPgFormat.Controls.Add(this.lblDateTimePreview);
            this.tabPgFormat.Controls.Add(this.lblDoubleFormatPreview);
            this.tabPgFormat.Controls.Add(this.cmbDateTime);
            this.tabPgFormat.Controls.Add(this.cmbDouble);
            this.tabPgFormat.Controls.Add(this.label5);
            this.tabPgFormat.Controls.Add(this.label4);
            this.tabPgFormat.Location = new System.Drawing.Point(4, 22);
            this.tabPgFormat.Name = "tabPgFormat";
            this.tabPgFormat.Padding = new System.Windows.Forms.Padding(3);
            this.tabPgFormat.Size = new System.Drawing.Size(384, 218);
            this.tabPgFormat.TabIndex = 2;
            this.tabPgFormat.Text = "Format";
            this.tabPgFormat.UseVisualStyleBackColor = true;
            // 
            // lblDateTimePreview
            // 
            this.lblDateTimePreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDateTimePreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDateTimePreview.Location = new System.Drawing.Point(225, 72);
            this.lblDateTimePreview.Name = "lblDateTimePreview";
            this.lblDateTimePreview.Size = new System.Drawing.Size(153, 22);
            this.lblDateTimePreview.TabIndex = 5;
            this.lblDateTimePreview.Text = "datetimepreview";
            this.lblDateTimePreview.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDoubleFormatPreview
            // 
            this.lblDoubleFormatPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDoubleFormatPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDoubleFormatPreview.Location = new System.Drawing.Point(225, 34);
            this.lblDoubleFormatPreview.Name = "lblDoubleFormatPreview";
            this.lblDoubleFormatPreview.Size = new System.Drawing.Size(153, 22);
            this.lblDoubleFormatPreview.TabIndex = 2;
            this.lblDoubleFormatPreview.Text = "doublepreview";
            this.lblDoubleFormatPreview.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TabPgColor
            // 
            this.TabPgColor.Controls.Add(this.btnCMatrixName);
            this.TabPgColor.Controls.Add(this.label6);
            this.TabPgColor.Controls.Add(this.lblCMatrixName);
            this.TabPgColor.Controls.Add(this.btnCCategory);
            this.TabPgColor.Controls.Add(this.label1);
            this.TabPgColor.Controls.Add(this.btnCColumnHeader);
            this.TabPgColor.Controls.Add(this.label2);
            this.TabPgColor.Controls.Add(this.btnCRowHeader);
            this.TabPgColor.Controls.Add(this.label3);
            this.TabPgColor.Controls.Add(this.lblCCategory);
            this.TabPgColor.Controls.Add(this.lblCRowHeader);
            this.TabPgColor.Controls.Add(this.lblCColumnHeader);
            this.TabPgColor.Location = new System.Drawing.Point(4, 22);
            this.TabPgColor.Name = "TabPgColor";
            this.TabPgColor.Padding = new System.Windows.Forms.Padding(3);
            this.TabPgColor.Size = new System.Drawing.Size(384, 218);
            this.TabPgColor.TabIndex = 0;
            this.TabPgColor.Text = "Color";
            this.TabPgColor.UseVisualStyleBackColor = true;
            // 
            // btnCMatrixName
            // 
            this.btnCMatrixName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCMatrixName.Location = new System.Drawing.Point(336, 98);
            this.btnCMatrixName.Name = "btnCMatrixName";
            this.btnCMatrixName.Size = new System.Drawing.Size(41, 23);
            this.btnCMatrixName.TabIndex = 10;
            this.btnCMatrixName.Text = "...";
            this.btnCMatrixName.UseVisualStyleBackColor = true;
            this.btnCMatrixName.Click += new System.EventHandler(this.btnCMatrixName_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 103);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(67, 13);
            this.label6.TabIndex = 8;
            this.label6.Text = "&Matrix name:";
            // 
            // lblCMatrixName
            // 
            this.lblCMatrixName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCMatrixName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCMatrixName.Location = new System.Drawing.Point(99, 99);
            this.lblCMatrixName.Name = "lblCMatrixName";
            this.lblCMatrixName.Size = new System.Drawing.Size(231, 22);
            this.lblCMatrixName.TabIndex = 9;
            this.lblCMatrixName.Text = "A";
            // 
            // tabPgFont
            // 
            this.tabPgFont.Controls.Add(this.btnFMatrixName);
            this.tabPgFont.Controls.Add(this.lblFMatrixName);
            this.tabPgFont.Controls.Add(this.label8);
            this.tabPgFont.Controls.Add(this.btnFColumnHeader);
            this.tabPgFont.Controls.Add(this.lblFColumnHeader);
            this.tabPgFont.Controls.Add(this.label13);
            this.tabPgFont.Controls.Add(this.btnFRowHeader);
            this.tabPgFont.Controls.Add(this.lblFRowHeader);
            this.tabPgFont.Controls.Add(this.label11);
            this.tabPgFont.Location = new System.Drawing.Point(4, 22);
            this.tabPgFont.Name = "tabPgFont";
            this.tabPgFont.Padding = new System.Windows.Forms.Padding(3);
            this.tabPgFont.Size = new System.Drawing.Size(384, 218);
            this.tabPgFont.TabIndex = 1;
            this.tabPgFont.Text = "Font";
            this.tabPgFont.UseVisualStyleBackColor = true;
            // 
            // btnFMatrixName
            // 
            this.btnFMatrixName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFMatrixName.Location = new System.Drawing.Point(303, 89);
            this.btnFMatrixName.Name = "btnFMatrixName";
            this.btnFMatrixName.Size = new System.Drawing.Size(41, 23);
            this.btnFMatrixName.TabIndex = 8;
            this.btnFMatrixName.Text = "...";
            this.btnFMatrixName.UseVisualStyleBackColor = true;
            this.btnFMatrixName.Click += new System.EventHandler(this.btnFMatrixName_Click);
            // 
            // lblFMatrixName
            // 
            this.lblFMatrixName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFMatrixName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFMatrixName.Location = new System.Drawing.Point(94, 89);
            this.lblFMatrixName.Name = "lblFMatrixName";
            this.lblFMatrixName.Size = new System.Drawing.Size(203, 23);
            this.lblFMatrixName.TabIndex = 7;
            this.lblFMatrixName.Text = "label9";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 94);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(67, 13);
            this.label8.TabIndex = 6;
            this.label8.Text = "&Matrix name:";
            // 
            // btnFColumnHeader
            // 
            this.btnFColumnHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFColumnHeader.Location = new System.Drawing.Point(303, 51);
            this.btnFColumnHeader.Name = "btnFColumnHeader";
            this.btnFColumnHeader.Size = new System.Drawing.Size(41, 23);
            this.btnFColumnHeader.TabIndex = 5;
            this.btnFColumnHeader.Text = "...";
            this.btnFColumnHeader.UseVisualStyleBackColor = true;
            this.btnFColumnHeader.Click += new System.EventHandler(this.btnFColumnHeader_Click);
            // 
            // lblFColumnHeader
            // 
            this.lblFColumnHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFColumnHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFColumnHeader.Location = new System.Drawing.Point(94, 50);
            this.lblFColumnHeader.Name = "lblFColumnHeader";
            this.lblFColumnHeader.Size = new System.Drawing.Size(203, 23);
            this.lblFColumnHeader.TabIndex = 4;
            this.lblFColumnHeader.Text = "label12";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(7, 56);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(81, 13);
            this.label13.TabIndex = 3;
            this.label13.Text = "&Column header:";
            // 
            // btnFRowHeader
            // 
            this.btnFRowHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFRowHeader.Location = new System.Drawing.Point(303, 14);
            this.btnFRowHeader.Name = "btnFRowHeader";
            this.btnFRowHeader.Size = new System.Drawing.Size(41, 23);
            this.btnFRowHeader.TabIndex = 2;
            this.btnFRowHeader.Text = "...";
            this.btnFRowHeader.UseVisualStyleBackColor = true;
            this.btnFRowHeader.Click += new System.EventHandler(this.btnFRowHeader_Click);
            // 
            // lblFRowHeader
            // 
            this.lblFRowHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFRowHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFRowHeader.Location = new System.Drawing.Point(94, 13);
            this.lblFRowHeader.Name = "lblFRowHeader";
            this.lblFRowHeader.Size = new System.Drawing.Size(203, 23);
            this.lblFRowHeader.TabIndex = 1;
            this.lblFRowHeader.Text = "label10";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(7, 19);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(68, 13);
            this.label11.TabIndex = 0;
            this.label11.Text = "&Row header:";
            // 
            // ucOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabCtrlOption);
            this.Name = "ucOption";
            this.Size = new System.Drawing.Size(392, 244);
            this.tabCtrlOption.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.pnlGeneral.ResumeLayout(false);
            this.pnlGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnUndoSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnCategoryMaxNo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ncColumnEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ncRowEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ncColumnPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ncRowPreview)).EndInit();
            this.tabPgFormat.ResumeLayout(false);
            this.tabPgFormat.PerformLayout();
            this.TabPgColor.ResumeLayout(false);
            this.TabPgColor.PerformLayout();
            this.tabPgFont.ResumeLayout(false);
            this.tabPgFont.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblCCategory;
        private System.Windows.Forms.Label lblCColumnHeader;
        private System.Windows.Forms.Label lblCRowHeader;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnCCategory;
        private System.Windows.Forms.Button btnCColumnHeader;
        private System.Windows.Forms.Button btnCRowHeader;
        private System.Windows.Forms.ComboBox cmbDateTime;
        private System.Windows.Forms.ComboBox cmbDouble;
        private System.Windows.Forms.TabControl tabCtrlOption;
        private System.Windows.Forms.TabPage TabPgColor;
        private System.Windows.Forms.TabPage tabPgFont;
        private System.Windows.Forms.TabPage tabPgFormat;
        private System.Windows.Forms.Button btnCMatrixName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblCMatrixName;
        private System.Windows.Forms.Button btnFMatrixName;
        private System.Windows.Forms.Label lblFMatrixName;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnFColumnHeader;
        private System.Windows.Forms.Label lblFColumnHeader;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button btnFRowHeader;
        private System.Windows.Forms.Label lblFRowHeader;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.Panel pnlGeneral;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label10;
        private ELROTIA.Interfaces.NumericControl ncColumnPreview;
        private ELROTIA.Interfaces.NumericControl ncRowPreview;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label14;
        private ELROTIA.Interfaces.NumericControl ncColumnEditor;
        private ELROTIA.Interfaces.NumericControl ncRowEditor;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label lblDateTimePreview;
        private System.Windows.Forms.Label lblDoubleFormatPreview;
        private System.Windows.Forms.Label lblCategoryNo;
        private ELROTIA.Interfaces.NumericControl nupdnCategoryMaxNo;
        private ELROTIA.Interfaces.NumericControl nupdnUndoSize;
        private System.Windows.Forms.Label lblMaxUndoSize;
    }
}
