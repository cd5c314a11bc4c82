namespace ELROTIA.Plugins.Transform
{
	partial class frmEMSC
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabEMSC = new System.Windows.Forms.TabControl();
			this.tabScope = new System.Windows.Forms.TabPage();
			this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
			this.grpTestSamples = new System.Windows.Forms.GroupBox();
			this.txtTestSamples = new ELROTIA.Interfaces.RangeParserControl();
			this.btnTestSamples = new System.Windows.Forms.Button();
			this.chkTestSamples = new System.Windows.Forms.CheckBox();
			this.grpOmitVariables = new System.Windows.Forms.GroupBox();
			this.txtOmitVariables = new ELROTIA.Interfaces.RangeParserControl();
			this.btnOmitVariables = new System.Windows.Forms.Button();
			this.chkOmitVariables = new System.Windows.Forms.CheckBox();
			this.chkExistingModel = new System.Windows.Forms.CheckBox();
			this.cboExistingModel = new System.Windows.Forms.ComboBox();
			this.tabOptions = new System.Windows.Forms.TabPage();
			this.chkEMSC = new System.Windows.Forms.CheckBox();
			this.grpEMSC = new System.Windows.Forms.GroupBox();
			this.cboSquaredSpectrum = new System.Windows.Forms.ComboBox();
			this.cboSquaredChannelNumber = new System.Windows.Forms.ComboBox();
			this.cboChannelNumber = new System.Windows.Forms.ComboBox();
			this.lblSqSpectrum = new System.Windows.Forms.Label();
			this.lblSqChannelNo = new System.Windows.Forms.Label();
			this.lblChannelNo = new System.Windows.Forms.Label();
			this.grpFunction = new System.Windows.Forms.GroupBox();
			this.lblCmnAmplification = new System.Windows.Forms.Label();
			this.lblCmnOffset = new System.Windows.Forms.Label();
			this.lblFullMSC = new System.Windows.Forms.Label();
			this.rbtnCommonAmplification = new System.Windows.Forms.RadioButton();
			this.rbtnCommonOffset = new System.Windows.Forms.RadioButton();
			this.rbtnFullMSC = new System.Windows.Forms.RadioButton();
			this.tabSpectral = new System.Windows.Forms.TabPage();
			this.grpOptionalInputs = new System.Windows.Forms.GroupBox();
			this.grpBad = new System.Windows.Forms.GroupBox();
			this.udsBadSpectra = new ELROTIA.Components.UnscDataSelector();
			this.chkBadSpectra = new System.Windows.Forms.CheckBox();
			this.txtbadSpecSubtractionWgt = new System.Windows.Forms.TextBox();
			this.lblBadSubWeight = new System.Windows.Forms.Label();
			this.grpGood = new System.Windows.Forms.GroupBox();
			this.udsGoodSpectra = new ELROTIA.Components.UnscDataSelector();
			this.chkGoodSpectra = new System.Windows.Forms.CheckBox();
			this.txtGoodSpecSubtractionWgt = new System.Windows.Forms.TextBox();
			this.lblGoodSubWeight = new System.Windows.Forms.Label();
			this.grpRef = new System.Windows.Forms.GroupBox();
			this.udsRefSpectra = new ELROTIA.Components.UnscDataSelector();
			this.chkReferenceSpectrum = new System.Windows.Forms.CheckBox();
			this.tabChWeights = new System.Windows.Forms.TabPage();
			this.grpChWgts = new System.Windows.Forms.GroupBox();
			this.weightsControl = new ELROTIA.Components.WeightCtrl();
			this.txtReweightings = new System.Windows.Forms.TextBox();
			this.lblReweightings = new System.Windows.Forms.Label();
			this.chkChannelWeights = new System.Windows.Forms.CheckBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
			this.tabEMSC.SuspendLayout();
			this.tabScope.SuspendLayout();
			this.grpTestSamples.SuspendLayout();
			this.grpOmitVariables.SuspendLayout();
			this.tabOptions.SuspendLayout();
			this.grpEMSC.SuspendLayout();
			this.grpFunction.SuspendLayout();
			this.tabSpectral.SuspendLayout();
			this.grpOptionalInputs.SuspendLayout();
			this.grpBad.SuspendLayout();
			this.grpGood.SuspendLayout();
			this.grpRef.SuspendLayout();
			this.tabChWeights.SuspendLayout();
			this.grpChWgts.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabEMSC
			// 
			this.tabEMSC.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tabEMSC.Controls.Add(this.tabScope);
			this.tabEMSC.Controls.Add(this.tabOptions);
			this.tabEMSC.Controls.Add(this.tabSpectral);
			this.tabEMSC.Controls.Add(this.tabChWeights);
			this.tabEMSC.Location = new System.Drawing.Point(1, 2);
			this.tabEMSC.Name = "tabEMSC";
			this.tabEMSC.SelectedIndex = 0;
			this.tabEMSC.Size = new System.Drawing.Size(422, 420);
			this.tabEMSC.TabIndex = 0;
			// 
			// tabScope
			// 
			this.tabScope.Controls.Add(this.unscDataSelector);
			this.tabScope.Controls.Add(this.grpTestSamples);
			this.tabScope.Controls.Add(this.grpOmitVariables);
			this.tabScope.Controls.Add(this.chkExistingModel);
			this.tabScope.Controls.Add(this.cboExistingModel);
			this.tabScope.Location = new System.Drawing.Point(4, 22);
			this.tabScope.Name = "tabScope";
			this.tabScope.Padding = new System.Windows.Forms.Padding(3);
			this.tabScope.Size = new System.Drawing.Size(414, 394);
			this.tabScope.TabIndex = 0;
			this.tabScope.Text = "Scope";
			this.tabScope.UseVisualStyleBackColor = true;
			// 
			// unscDataSelector
			// 
			this.unscDataSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.unscDataSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.unscDataSelector.EnableColumnRange = true;
			this.unscDataSelector.EnableMatrix = true;
			this.unscDataSelector.EnableRowRange = true;
			this.unscDataSelector.GroupText = "Data";
			this.unscDataSelector.IsExpertMode = true;
			this.unscDataSelector.KeepOutVisible = false;
			this.unscDataSelector.Location = new System.Drawing.Point(12, 9);
			this.unscDataSelector.Name = "unscDataSelector";
			this.unscDataSelector.SelectedColumnRange = null;
			this.unscDataSelector.SelectedRowRange = null;
			this.unscDataSelector.Size = new System.Drawing.Size(390, 75);
			this.unscDataSelector.TabIndex = 0;
			// 
			// grpTestSamples
			// 
			this.grpTestSamples.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpTestSamples.Controls.Add(this.txtTestSamples);
			this.grpTestSamples.Controls.Add(this.btnTestSamples);
			this.grpTestSamples.Controls.Add(this.chkTestSamples);
			this.grpTestSamples.ForeColor = System.Drawing.SystemColors.InfoText;
			this.grpTestSamples.Location = new System.Drawing.Point(9, 164);
			this.grpTestSamples.Name = "grpTestSamples";
			this.grpTestSamples.Size = new System.Drawing.Size(396, 80);
			this.grpTestSamples.TabIndex = 3;
			this.grpTestSamples.TabStop = false;
			// 
			// txtTestSamples
			// 
			this.txtTestSamples.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txtTestSamples.Enabled = false;
			this.txtTestSamples.IsSingleSelection = false;
			this.txtTestSamples.Location = new System.Drawing.Point(62, 40);
			this.txtTestSamples.MaxValue = 0;
			this.txtTestSamples.MinValue = 0;
			this.txtTestSamples.Name = "txtTestSamples";
			this.txtTestSamples.Size = new System.Drawing.Size(182, 20);
			this.txtTestSamples.TabIndex = 1;
			this.txtTestSamples.Leave += new System.EventHandler(this.txtTestSamples_Leave);
			this.txtTestSamples.TextChanged += new System.EventHandler(this.txtTestSamples_TextChanged);
			// 
			// btnTestSamples
			// 
			this.btnTestSamples.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnTestSamples.Enabled = false;
			this.btnTestSamples.Location = new System.Drawing.Point(259, 37);
			this.btnTestSamples.Name = "btnTestSamples";
			this.btnTestSamples.Size = new System.Drawing.Size(75, 25);
			this.btnTestSamples.TabIndex = 2;
			this.btnTestSamples.Text = "&Select...";
			this.btnTestSamples.UseVisualStyleBackColor = true;
			this.btnTestSamples.Click += new System.EventHandler(this.btnTestSamples_Click);
			// 
			// chkTestSamples
			// 
			this.chkTestSamples.AutoSize = true;
			this.chkTestSamples.Location = new System.Drawing.Point(13, 12);
			this.chkTestSamples.Name = "chkTestSamples";
			this.chkTestSamples.Size = new System.Drawing.Size(120, 17);
			this.chkTestSamples.TabIndex = 0;
			this.chkTestSamples.Text = "Enable &test samples";
			this.chkTestSamples.UseVisualStyleBackColor = true;
			this.chkTestSamples.CheckStateChanged += new System.EventHandler(this.chkTestSamples_CheckStateChanged);
			// 
			// grpOmitVariables
			// 
			this.grpOmitVariables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpOmitVariables.Controls.Add(this.txtOmitVariables);
			this.grpOmitVariables.Controls.Add(this.btnOmitVariables);
			this.grpOmitVariables.Controls.Add(this.chkOmitVariables);
			this.grpOmitVariables.ForeColor = System.Drawing.SystemColors.InfoText;
			this.grpOmitVariables.Location = new System.Drawing.Point(9, 266);
			this.grpOmitVariables.Name = "grpOmitVariables";
			this.grpOmitVariables.Size = new System.Drawing.Size(396, 80);
			this.grpOmitVariables.TabIndex = 4;
			this.grpOmitVariables.TabStop = false;
			// 
			// txtOmitVariables
			// 
			this.txtOmitVariables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txtOmitVariables.Enabled = false;
			this.txtOmitVariables.IsSingleSelection = false;
			this.txtOmitVariables.Location = new System.Drawing.Point(62, 36);
			this.txtOmitVariables.MaxValue = 0;
			this.txtOmitVariables.MinValue = 0;
			this.txtOmitVariables.Name = "txtOmitVariables";
			this.txtOmitVariables.Size = new System.Drawing.Size(182, 20);
			this.txtOmitVariables.TabIndex = 1;
			this.txtOmitVariables.Leave += new System.EventHandler(this.txtOmitVariables_Leave);
			this.txtOmitVariables.TextChanged += new System.EventHandler(this.txtOmitVariables_TextChanged);
			// 
			// btnOmitVariables
			// 
			this.btnOmitVariables.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOmitVariables.Enabled = false;
			this.btnOmitVariables.Location = new System.Drawing.Point(259, 33);
			this.btnOmitVariables.Name = "btnOmitVariables";
			this.btnOmitVariables.Size = new System.Drawing.Size(75, 25);
			this.btnOmitVariables.TabIndex = 2;
			this.btnOmitVariables.Text = "S&elect...";
			this.btnOmitVariables.UseVisualStyleBackColor = true;
			this.btnOmitVariables.Click += new System.EventHandler(this.btnOmitVariables_Click);
			// 
			// chkOmitVariables
			// 
			this.chkOmitVariables.AutoSize = true;
			this.chkOmitVariables.Location = new System.Drawing.Point(13, 13);
			this.chkOmitVariables.Name = "chkOmitVariables";
			this.chkOmitVariables.Size = new System.Drawing.Size(126, 17);
			this.chkOmitVariables.TabIndex = 0;
			this.chkOmitVariables.Text = "Enable &omit variables";
			this.chkOmitVariables.UseVisualStyleBackColor = true;
			this.chkOmitVariables.CheckStateChanged += new System.EventHandler(this.chkOmitVariables_CheckStateChanged);
			// 
			// chkExistingModel
			// 
			this.chkExistingModel.AutoSize = true;
			this.chkExistingModel.Location = new System.Drawing.Point(22, 107);
			this.chkExistingModel.Name = "chkExistingModel";
			this.chkExistingModel.Size = new System.Drawing.Size(191, 17);
			this.chkExistingModel.TabIndex = 1;
			this.chkExistingModel.Text = "&Use existing MSC or EMSC model: ";
			this.chkExistingModel.UseVisualStyleBackColor = true;
			this.chkExistingModel.CheckedChanged += new System.EventHandler(this.chkExistingModel_CheckedChanged);
			// 
			// cboExistingModel
			// 
			this.cboExistingModel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cboExistingModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboExistingModel.Enabled = false;
			this.cboExistingModel.FormattingEnabled = true;
			this.cboExistingModel.Location = new System.Drawing.Point(71, 130);
			this.cboExistingModel.Name = "cboExistingModel";
			this.cboExistingModel.Size = new System.Drawing.Size(272, 21);
			this.cboExistingModel.TabIndex = 2;
			// 
			// tabOptions
			// 
			this.tabOptions.Controls.Add(this.chkEMSC);
			this.tabOptions.Controls.Add(this.grpEMSC);
			this.tabOptions.Controls.Add(this.grpFunction);
			this.tabOptions.Location = new System.Drawing.Point(4, 22);
			this.tabOptions.Name = "tabOptions";
			this.tabOptions.Padding = new System.Windows.Forms.Padding(3);
			this.tabOptions.Size = new System.Drawing.Size(414, 394);
			this.tabOptions.TabIndex = 1;
			this.tabOptions.Text = "Options";
			this.tabOptions.UseVisualStyleBackColor = true;
			// 
			// chkEMSC
			// 
			this.chkEMSC.AutoSize = true;
			this.chkEMSC.Location = new System.Drawing.Point(32, 147);
			this.chkEMSC.Name = "chkEMSC";
			this.chkEMSC.Size = new System.Drawing.Size(108, 17);
			this.chkEMSC.TabIndex = 1;
			this.chkEMSC.Text = "&Extended options";
			this.chkEMSC.UseVisualStyleBackColor = true;
			this.chkEMSC.CheckedChanged += new System.EventHandler(this.chkEMSC_CheckedChanged);
			// 
			// grpEMSC
			// 
			this.grpEMSC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpEMSC.Controls.Add(this.cboSquaredSpectrum);
			this.grpEMSC.Controls.Add(this.cboSquaredChannelNumber);
			this.grpEMSC.Controls.Add(this.cboChannelNumber);
			this.grpEMSC.Controls.Add(this.lblSqSpectrum);
			this.grpEMSC.Controls.Add(this.lblSqChannelNo);
			this.grpEMSC.Controls.Add(this.lblChannelNo);
			this.grpEMSC.Enabled = false;
			this.grpEMSC.ForeColor = System.Drawing.SystemColors.ControlText;
			this.grpEMSC.Location = new System.Drawing.Point(7, 180);
			this.grpEMSC.Name = "grpEMSC";
			this.grpEMSC.Size = new System.Drawing.Size(396, 149);
			this.grpEMSC.TabIndex = 2;
			this.grpEMSC.TabStop = false;
			this.grpEMSC.Text = "EMSC";
			// 
			// cboSquaredSpectrum
			// 
			this.cboSquaredSpectrum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSquaredSpectrum.FormattingEnabled = true;
			this.cboSquaredSpectrum.Items.AddRange(new object[] {
            "Model & subtract",
            "Model only",
            "Not used"});
			this.cboSquaredSpectrum.Location = new System.Drawing.Point(200, 100);
			this.cboSquaredSpectrum.Name = "cboSquaredSpectrum";
			this.cboSquaredSpectrum.Size = new System.Drawing.Size(130, 21);
			this.cboSquaredSpectrum.TabIndex = 5;
			// 
			// cboSquaredChannelNumber
			// 
			this.cboSquaredChannelNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSquaredChannelNumber.FormattingEnabled = true;
			this.cboSquaredChannelNumber.Items.AddRange(new object[] {
            "Model & subtract",
            "Model only",
            "Not used"});
			this.cboSquaredChannelNumber.Location = new System.Drawing.Point(200, 64);
			this.cboSquaredChannelNumber.Name = "cboSquaredChannelNumber";
			this.cboSquaredChannelNumber.Size = new System.Drawing.Size(130, 21);
			this.cboSquaredChannelNumber.TabIndex = 3;
			// 
			// cboChannelNumber
			// 
			this.cboChannelNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboChannelNumber.FormattingEnabled = true;
			this.cboChannelNumber.Items.AddRange(new object[] {
            "Model & subtract",
            "Model only",
            "Not used"});
			this.cboChannelNumber.Location = new System.Drawing.Point(200, 28);
			this.cboChannelNumber.Name = "cboChannelNumber";
			this.cboChannelNumber.Size = new System.Drawing.Size(130, 21);
			this.cboChannelNumber.TabIndex = 1;
			// 
			// lblSqSpectrum
			// 
			this.lblSqSpectrum.AutoSize = true;
			this.lblSqSpectrum.Location = new System.Drawing.Point(67, 104);
			this.lblSqSpectrum.Name = "lblSqSpectrum";
			this.lblSqSpectrum.Size = new System.Drawing.Size(93, 13);
			this.lblSqSpectrum.TabIndex = 4;
			this.lblSqSpectrum.Text = "Sq&uared spectrum";
			// 
			// lblSqChannelNo
			// 
			this.lblSqChannelNo.AutoSize = true;
			this.lblSqChannelNo.Location = new System.Drawing.Point(67, 68);
			this.lblSqChannelNo.Name = "lblSqChannelNo";
			this.lblSqChannelNo.Size = new System.Drawing.Size(126, 13);
			this.lblSqChannelNo.TabIndex = 2;
			this.lblSqChannelNo.Text = "S&quared channel number";
			// 
			// lblChannelNo
			// 
			this.lblChannelNo.AutoSize = true;
			this.lblChannelNo.Location = new System.Drawing.Point(67, 32);
			this.lblChannelNo.Name = "lblChannelNo";
			this.lblChannelNo.Size = new System.Drawing.Size(84, 13);
			this.lblChannelNo.TabIndex = 0;
			this.lblChannelNo.Text = "C&hannel number";
			// 
			// grpFunction
			// 
			this.grpFunction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpFunction.Controls.Add(this.lblCmnAmplification);
			this.grpFunction.Controls.Add(this.lblCmnOffset);
			this.grpFunction.Controls.Add(this.lblFullMSC);
			this.grpFunction.Controls.Add(this.rbtnCommonAmplification);
			this.grpFunction.Controls.Add(this.rbtnCommonOffset);
			this.grpFunction.Controls.Add(this.rbtnFullMSC);
			this.grpFunction.ForeColor = System.Drawing.SystemColors.ControlText;
			this.grpFunction.Location = new System.Drawing.Point(7, 21);
			this.grpFunction.Name = "grpFunction";
			this.grpFunction.Size = new System.Drawing.Size(396, 108);
			this.grpFunction.TabIndex = 0;
			this.grpFunction.TabStop = false;
			this.grpFunction.Text = "Function";
			// 
			// lblCmnAmplification
			// 
			this.lblCmnAmplification.AutoSize = true;
			this.lblCmnAmplification.Location = new System.Drawing.Point(235, 78);
			this.lblCmnAmplification.Name = "lblCmnAmplification";
			this.lblCmnAmplification.Size = new System.Drawing.Size(53, 13);
			this.lblCmnAmplification.TabIndex = 5;
			this.lblCmnAmplification.Text = "X =  X / b";
			// 
			// lblCmnOffset
			// 
			this.lblCmnOffset.AutoSize = true;
			this.lblCmnOffset.Location = new System.Drawing.Point(235, 52);
			this.lblCmnOffset.Name = "lblCmnOffset";
			this.lblCmnOffset.Size = new System.Drawing.Size(51, 13);
			this.lblCmnOffset.TabIndex = 3;
			this.lblCmnOffset.Text = "X =  X - a";
			// 
			// lblFullMSC
			// 
			this.lblFullMSC.AutoSize = true;
			this.lblFullMSC.Location = new System.Drawing.Point(235, 27);
			this.lblFullMSC.Name = "lblFullMSC";
			this.lblFullMSC.Size = new System.Drawing.Size(77, 13);
			this.lblFullMSC.TabIndex = 1;
			this.lblFullMSC.Text = "X = ( X - a ) / b";
			// 
			// rbtnCommonAmplification
			// 
			this.rbtnCommonAmplification.AutoSize = true;
			this.rbtnCommonAmplification.Location = new System.Drawing.Point(25, 78);
			this.rbtnCommonAmplification.Name = "rbtnCommonAmplification";
			this.rbtnCommonAmplification.Size = new System.Drawing.Size(127, 17);
			this.rbtnCommonAmplification.TabIndex = 4;
			this.rbtnCommonAmplification.Text = "Common &amplification";
			this.rbtnCommonAmplification.UseVisualStyleBackColor = true;
			// 
			// rbtnCommonOffset
			// 
			this.rbtnCommonOffset.AutoSize = true;
			this.rbtnCommonOffset.Location = new System.Drawing.Point(25, 52);
			this.rbtnCommonOffset.Name = "rbtnCommonOffset";
			this.rbtnCommonOffset.Size = new System.Drawing.Size(95, 17);
			this.rbtnCommonOffset.TabIndex = 2;
			this.rbtnCommonOffset.Text = "Co&mmon offset";
			this.rbtnCommonOffset.UseVisualStyleBackColor = true;
			// 
			// rbtnFullMSC
			// 
			this.rbtnFullMSC.AutoSize = true;
			this.rbtnFullMSC.Checked = true;
			this.rbtnFullMSC.Location = new System.Drawing.Point(25, 27);
			this.rbtnFullMSC.Name = "rbtnFullMSC";
			this.rbtnFullMSC.Size = new System.Drawing.Size(67, 17);
			this.rbtnFullMSC.TabIndex = 0;
			this.rbtnFullMSC.TabStop = true;
			this.rbtnFullMSC.Text = "&Full MSC";
			this.rbtnFullMSC.UseVisualStyleBackColor = true;
			// 
			// tabSpectral
			// 
			this.tabSpectral.Controls.Add(this.grpOptionalInputs);
			this.tabSpectral.Location = new System.Drawing.Point(4, 22);
			this.tabSpectral.Name = "tabSpectral";
			this.tabSpectral.Padding = new System.Windows.Forms.Padding(3);
			this.tabSpectral.Size = new System.Drawing.Size(414, 394);
			this.tabSpectral.TabIndex = 3;
			this.tabSpectral.Text = "Spectral Info";
			this.tabSpectral.UseVisualStyleBackColor = true;
			// 
			// grpOptionalInputs
			// 
			this.grpOptionalInputs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpOptionalInputs.Controls.Add(this.grpBad);
			this.grpOptionalInputs.Controls.Add(this.grpGood);
			this.grpOptionalInputs.Controls.Add(this.grpRef);
			this.grpOptionalInputs.ForeColor = System.Drawing.SystemColors.ControlText;
			this.grpOptionalInputs.Location = new System.Drawing.Point(7, 6);
			this.grpOptionalInputs.Name = "grpOptionalInputs";
			this.grpOptionalInputs.Size = new System.Drawing.Size(399, 383);
			this.grpOptionalInputs.TabIndex = 0;
			this.grpOptionalInputs.TabStop = false;
			this.grpOptionalInputs.Text = "Optional EMSC inputs";
			// 
			// grpBad
			// 
			this.grpBad.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpBad.Controls.Add(this.udsBadSpectra);
			this.grpBad.Controls.Add(this.chkBadSpectra);
			this.grpBad.Controls.Add(this.txtbadSpecSubtractionWgt);
			this.grpBad.Controls.Add(this.lblBadSubWeight);
			this.grpBad.Location = new System.Drawing.Point(6, 254);
			this.grpBad.Name = "grpBad";
			this.grpBad.Size = new System.Drawing.Size(387, 123);
			this.grpBad.TabIndex = 2;
			this.grpBad.TabStop = false;
			// 
			// udsBadSpectra
			// 
			this.udsBadSpectra.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.udsBadSpectra.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.udsBadSpectra.EnableColumnRange = true;
			this.udsBadSpectra.EnableMatrix = true;
			this.udsBadSpectra.EnableRowRange = true;
			this.udsBadSpectra.GroupText = "Data";
			this.udsBadSpectra.IsExpertMode = true;
			this.udsBadSpectra.KeepOutVisible = false;
			this.udsBadSpectra.Location = new System.Drawing.Point(13, 36);
			this.udsBadSpectra.Name = "udsBadSpectra";
			this.udsBadSpectra.SelectedColumnRange = null;
			this.udsBadSpectra.SelectedRowRange = null;
			this.udsBadSpectra.Size = new System.Drawing.Size(360, 75);
			this.udsBadSpectra.TabIndex = 3;
			// 
			// chkBadSpectra
			// 
			this.chkBadSpectra.Location = new System.Drawing.Point(13, 16);
			this.chkBadSpectra.Name = "chkBadSpectra";
			this.chkBadSpectra.Size = new System.Drawing.Size(129, 20);
			this.chkBadSpectra.TabIndex = 0;
			this.chkBadSpectra.Text = "Enable &bad spectra";
			this.chkBadSpectra.UseVisualStyleBackColor = true;
			this.chkBadSpectra.CheckedChanged += new System.EventHandler(this.chkBadSpectra_CheckedChanged);
			// 
			// txtbadSpecSubtractionWgt
			// 
			this.txtbadSpecSubtractionWgt.Enabled = false;
			this.txtbadSpecSubtractionWgt.Location = new System.Drawing.Point(281, 16);
			this.txtbadSpecSubtractionWgt.Name = "txtbadSpecSubtractionWgt";
			this.txtbadSpecSubtractionWgt.Size = new System.Drawing.Size(92, 20);
			this.txtbadSpecSubtractionWgt.TabIndex = 2;
			this.toolTipProvider.SetToolTip(this.txtbadSpecSubtractionWgt, "Subtraction Weight");
			this.txtbadSpecSubtractionWgt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSubSpectra_KeyPress);
			// 
			// lblBadSubWeight
			// 
			this.lblBadSubWeight.Location = new System.Drawing.Point(182, 19);
			this.lblBadSubWeight.Name = "lblBadSubWeight";
			this.lblBadSubWeight.Size = new System.Drawing.Size(101, 13);
			this.lblBadSubWeight.TabIndex = 1;
			this.lblBadSubWeight.Text = "Subtraction &weight:";
			// 
			// grpGood
			// 
			this.grpGood.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpGood.Controls.Add(this.udsGoodSpectra);
			this.grpGood.Controls.Add(this.chkGoodSpectra);
			this.grpGood.Controls.Add(this.txtGoodSpecSubtractionWgt);
			this.grpGood.Controls.Add(this.lblGoodSubWeight);
			this.grpGood.Location = new System.Drawing.Point(6, 131);
			this.grpGood.Name = "grpGood";
			this.grpGood.Size = new System.Drawing.Size(387, 120);
			this.grpGood.TabIndex = 1;
			this.grpGood.TabStop = false;
			// 
			// udsGoodSpectra
			// 
			this.udsGoodSpectra.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.udsGoodSpectra.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.udsGoodSpectra.EnableColumnRange = true;
			this.udsGoodSpectra.EnableMatrix = true;
			this.udsGoodSpectra.EnableRowRange = true;
			this.udsGoodSpectra.GroupText = "Data";
			this.udsGoodSpectra.IsExpertMode = true;
			this.udsGoodSpectra.KeepOutVisible = false;
			this.udsGoodSpectra.Location = new System.Drawing.Point(13, 33);
			this.udsGoodSpectra.Name = "udsGoodSpectra";
			this.udsGoodSpectra.SelectedColumnRange = null;
			this.udsGoodSpectra.SelectedRowRange = null;
			this.udsGoodSpectra.Size = new System.Drawing.Size(360, 75);
			this.udsGoodSpectra.TabIndex = 3;
			// 
			// chkGoodSpectra
			// 
			this.chkGoodSpectra.Location = new System.Drawing.Point(13, 16);
			this.chkGoodSpectra.Name = "chkGoodSpectra";
			this.chkGoodSpectra.Size = new System.Drawing.Size(129, 17);
			this.chkGoodSpectra.TabIndex = 0;
			this.chkGoodSpectra.Text = "Enable &good spectra";
			this.chkGoodSpectra.UseVisualStyleBackColor = true;
			this.chkGoodSpectra.CheckedChanged += new System.EventHandler(this.chkGoodSpectra_CheckedChanged);
			// 
			// txtGoodSpecSubtractionWgt
			// 
			this.txtGoodSpecSubtractionWgt.Enabled = false;
			this.txtGoodSpecSubtractionWgt.Location = new System.Drawing.Point(281, 13);
			this.txtGoodSpecSubtractionWgt.Name = "txtGoodSpecSubtractionWgt";
			this.txtGoodSpecSubtractionWgt.Size = new System.Drawing.Size(92, 20);
			this.txtGoodSpecSubtractionWgt.TabIndex = 2;
			this.toolTipProvider.SetToolTip(this.txtGoodSpecSubtractionWgt, "Subtraction Weight");
			this.txtGoodSpecSubtractionWgt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSubSpectra_KeyPress);
			// 
			// lblGoodSubWeight
			// 
			this.lblGoodSubWeight.Location = new System.Drawing.Point(182, 18);
			this.lblGoodSubWeight.Name = "lblGoodSubWeight";
			this.lblGoodSubWeight.Size = new System.Drawing.Size(101, 13);
			this.lblGoodSubWeight.TabIndex = 1;
			this.lblGoodSubWeight.Text = "&Subtraction weight:";
			// 
			// grpRef
			// 
			this.grpRef.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpRef.Controls.Add(this.udsRefSpectra);
			this.grpRef.Controls.Add(this.chkReferenceSpectrum);
			this.grpRef.ForeColor = System.Drawing.SystemColors.InfoText;
			this.grpRef.Location = new System.Drawing.Point(6, 15);
			this.grpRef.Name = "grpRef";
			this.grpRef.Size = new System.Drawing.Size(387, 115);
			this.grpRef.TabIndex = 0;
			this.grpRef.TabStop = false;
			// 
			// udsRefSpectra
			// 
			this.udsRefSpectra.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.udsRefSpectra.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.udsRefSpectra.EnableColumnRange = true;
			this.udsRefSpectra.EnableMatrix = true;
			this.udsRefSpectra.EnableRowRange = true;
			this.udsRefSpectra.GroupText = "Data";
			this.udsRefSpectra.IsExpertMode = true;
			this.udsRefSpectra.KeepOutVisible = false;
			this.udsRefSpectra.Location = new System.Drawing.Point(13, 26);
			this.udsRefSpectra.Name = "udsRefSpectra";
			this.udsRefSpectra.RowSelectionType = 0;
			this.udsRefSpectra.SelectedColumnRange = null;
			this.udsRefSpectra.SelectedRowRange = null;
			this.udsRefSpectra.Size = new System.Drawing.Size(360, 75);
			this.udsRefSpectra.TabIndex = 1;
			// 
			// chkReferenceSpectrum
			// 
			this.chkReferenceSpectrum.Location = new System.Drawing.Point(13, 12);
			this.chkReferenceSpectrum.Name = "chkReferenceSpectrum";
			this.chkReferenceSpectrum.Size = new System.Drawing.Size(163, 17);
			this.chkReferenceSpectrum.TabIndex = 0;
			this.chkReferenceSpectrum.Text = "Enable &reference spectrum";
			this.chkReferenceSpectrum.UseVisualStyleBackColor = true;
			this.chkReferenceSpectrum.CheckedChanged += new System.EventHandler(this.chkReferenceSpectrum_CheckedChanged);
			// 
			// tabChWeights
			// 
			this.tabChWeights.Controls.Add(this.grpChWgts);
			this.tabChWeights.Location = new System.Drawing.Point(4, 22);
			this.tabChWeights.Name = "tabChWeights";
			this.tabChWeights.Padding = new System.Windows.Forms.Padding(3);
			this.tabChWeights.Size = new System.Drawing.Size(414, 394);
			this.tabChWeights.TabIndex = 4;
			this.tabChWeights.Text = "Channel Weights";
			this.tabChWeights.UseVisualStyleBackColor = true;
			// 
			// grpChWgts
			// 
			this.grpChWgts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grpChWgts.Controls.Add(this.weightsControl);
			this.grpChWgts.Controls.Add(this.txtReweightings);
			this.grpChWgts.Controls.Add(this.lblReweightings);
			this.grpChWgts.Controls.Add(this.chkChannelWeights);
			this.grpChWgts.Location = new System.Drawing.Point(8, 6);
			this.grpChWgts.Name = "grpChWgts";
			this.grpChWgts.Size = new System.Drawing.Size(400, 361);
			this.grpChWgts.TabIndex = 0;
			this.grpChWgts.TabStop = false;
			// 
			// weightsControl
			// 
			this.weightsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.weightsControl.Enabled = false;
			this.weightsControl.Location = new System.Drawing.Point(6, 50);
			this.weightsControl.Name = "weightsControl";
			this.weightsControl.Size = new System.Drawing.Size(388, 305);
			this.weightsControl.TabIndex = 0;
			// 
			// txtReweightings
			// 
			this.txtReweightings.Enabled = false;
			this.txtReweightings.Location = new System.Drawing.Point(259, 16);
			this.txtReweightings.Name = "txtReweightings";
			this.txtReweightings.Size = new System.Drawing.Size(118, 20);
			this.txtReweightings.TabIndex = 2;
			this.txtReweightings.Leave += new System.EventHandler(this.txtReweightings_Leave);
			// 
			// lblReweightings
			// 
			this.lblReweightings.AutoSize = true;
			this.lblReweightings.Location = new System.Drawing.Point(182, 20);
			this.lblReweightings.Name = "lblReweightings";
			this.lblReweightings.Size = new System.Drawing.Size(74, 13);
			this.lblReweightings.TabIndex = 1;
			this.lblReweightings.Text = "&Reweightings:";
			// 
			// chkChannelWeights
			// 
			this.chkChannelWeights.AutoSize = true;
			this.chkChannelWeights.Location = new System.Drawing.Point(6, 19);
			this.chkChannelWeights.Name = "chkChannelWeights";
			this.chkChannelWeights.Size = new System.Drawing.Size(140, 17);
			this.chkChannelWeights.TabIndex = 0;
			this.chkChannelWeights.Text = "&Enable Channel weights";
			this.chkChannelWeights.UseVisualStyleBackColor = true;
			this.chkChannelWeights.CheckedChanged += new System.EventHandler(this.chkChannelWeights_CheckedChanged);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(217, 428);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(132, 428);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// toolTipProvider
			// 
			this.toolTipProvider.IsBalloon = true;
			this.toolTipProvider.ShowAlways = true;
			this.toolTipProvider.ToolTipTitle = "Multiplicative Scatter Correction";
			// 
			// frmEMSC
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(425, 457);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabEMSC);
			this.HelpButton = true;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(433, 491);
			this.Name = "frmEMSC";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Multiplicative Scatter Correction";
			this.Shown += new System.EventHandler(this.OnShown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEMSC_KeyDown);
			this.Load += new System.EventHandler(this.frmEMSC_Load);
			this.tabEMSC.ResumeLayout(false);
			this.tabScope.ResumeLayout(false);
			this.tabScope.PerformLayout();
			this.grpTestSamples.ResumeLayout(false);
			this.grpTestSamples.PerformLayout();
			this.grpOmitVariables.ResumeLayout(false);
			this.grpOmitVariables.PerformLayout();
			this.tabOptions.ResumeLayout(false);
			this.tabOptions.PerformLayout();
			this.grpEMSC.ResumeLayout(false);
			this.grpEMSC.PerformLayout();
			this.grpFunction.ResumeLayout(false);
			this.grpFunction.PerformLayout();
			this.tabSpectral.ResumeLayout(false);
			this.grpOptionalInputs.ResumeLayout(false);
			this.grpBad.ResumeLayout(false);
			this.grpBad.PerformLayout();
			this.grpGood.ResumeLayout(false);
			this.grpGood.PerformLayout();
			this.grpRef.ResumeLayout(false);
			this.tabChWeights.ResumeLayout(false);
			this.grpChWgts.ResumeLayout(false);
			this.grpChWgts.PerformLayout();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.TabControl tabEMSC;
		private System.Windows.Forms.TabPage tabScope;
		private System.Windows.Forms.TabPage tabOptions;
		private System.Windows.Forms.GroupBox grpFunction;
		private System.Windows.Forms.RadioButton rbtnCommonAmplification;
		private System.Windows.Forms.RadioButton rbtnCommonOffset;
		private System.Windows.Forms.RadioButton rbtnFullMSC;
		private System.Windows.Forms.Label lblCmnAmplification;
		private System.Windows.Forms.Label lblCmnOffset;
		private System.Windows.Forms.Label lblFullMSC;
		private System.Windows.Forms.TabPage tabSpectral;
		private System.Windows.Forms.GroupBox grpOptionalInputs;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.ComboBox cboExistingModel;
		private System.Windows.Forms.GroupBox grpEMSC;
		private System.Windows.Forms.Label lblSqSpectrum;
		private System.Windows.Forms.Label lblSqChannelNo;
		private System.Windows.Forms.Label lblChannelNo;
		private System.Windows.Forms.CheckBox chkBadSpectra;
		private System.Windows.Forms.CheckBox chkGoodSpectra;
		private System.Windows.Forms.TabPage tabChWeights;
		private System.Windows.Forms.CheckBox chkChannelWeights;
		private System.Windows.Forms.CheckBox chkReferenceSpectrum;
		private System.Windows.Forms.CheckBox chkOmitVariables;
		private System.Windows.Forms.CheckBox chkTestSamples;
		private System.Windows.Forms.TextBox txtbadSpecSubtractionWgt;
		private System.Windows.Forms.Label lblBadSubWeight;
		private System.Windows.Forms.TextBox txtGoodSpecSubtractionWgt;
		private System.Windows.Forms.Label lblGoodSubWeight;
		private System.Windows.Forms.Label lblReweightings;
		private System.Windows.Forms.TextBox txtReweightings;
		private System.Windows.Forms.ToolTip toolTipProvider;
		private System.Windows.Forms.ComboBox cboChannelNumber;
		private System.Windows.Forms.ComboBox cboSquaredSpectrum;
		private System.Windows.Forms.ComboBox cboSquaredChannelNumber;
		private System.Windows.Forms.CheckBox chkExistingModel;
		private System.Windows.Forms.CheckBox chkEMSC;
		private System.Windows.Forms.GroupBox grpRef;
		private System.Windows.Forms.GroupBox grpGood;
		private System.Windows.Forms.GroupBox grpBad;
		private System.Windows.Forms.GroupBox grpOmitVariables;
		private System.Windows.Forms.GroupBox grpTestSamples;
		private System.Windows.Forms.GroupBox grpChWgts;
		private ELROTIA.Components.WeightCtrl weightsControl;
		private ELROTIA.Interfaces.RangeParserControl txtTestSamples;
		private System.Windows.Forms.Button btnTestSamples;
		private ELROTIA.Interfaces.RangeParserControl txtOmitVariables;
		private System.Windows.Forms.Button btnOmitVariables;
        protected internal ELROTIA.Components.UnscDataSelector unscDataSelector;
        protected internal ELROTIA.Components.UnscDataSelector udsRefSpectra;
        protected internal ELROTIA.Components.UnscDataSelector udsGoodSpectra;
        protected internal ELROTIA.Components.UnscDataSelector udsBadSpectra;
	}
}
