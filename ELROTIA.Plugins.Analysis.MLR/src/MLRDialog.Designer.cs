namespace ELROTIA.Plugins.Analysis
{
    partial class MLRDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tpValidation = new System.Windows.Forms.TabPage();
            this.grpTestMatrix = new System.Windows.Forms.GroupBox();
            this.dataSelectorYTest = new ELROTIA.Components.UnscDataSelector();
            this.dataSelectorXTest = new ELROTIA.Components.UnscDataSelector();
            this.btnSetupCV = new System.Windows.Forms.Button();
            this.btnValView = new System.Windows.Forms.Button();
            this.rbtnTestset = new System.Windows.Forms.RadioButton();
            this.rbtnLeverageCorrection = new System.Windows.Forms.RadioButton();
            this.rbtnCross = new System.Windows.Forms.RadioButton();
            this.btnOk = new System.Windows.Forms.Button();
            this.tabMLR = new System.Windows.Forms.TabControl();
            this.tpInputs = new System.Windows.Forms.TabPage();
            this.txtDisplayInfo = new System.Windows.Forms.TextBox();
            this.cmbSigLevel = new System.Windows.Forms.ComboBox();
            this.chkIdentifyOutliers = new System.Windows.Forms.CheckBox();
            this.dataSelectorY = new ELROTIA.Components.UnscDataSelector();
            this.dataSelectorX = new ELROTIA.Components.UnscDataSelector();
            this.btnModView = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.chkIntercept = new System.Windows.Forms.CheckBox();
            this.tpXWeights = new System.Windows.Forms.TabPage();
            this.btnXWgtView = new System.Windows.Forms.Button();
            this.xWeightsControl = new ELROTIA.Components.WeightCtrl();
            this.tpYWeights = new System.Windows.Forms.TabPage();
            this.btnYWgtView = new System.Windows.Forms.Button();
            this.yWeightsControl = new ELROTIA.Components.WeightCtrl();
            this.tpOutput = new System.Windows.Forms.TabPage();
            this.checkListOutputs = new System.Windows.Forms.CheckedListBox();
            this.tpAlgorithm = new System.Windows.Forms.TabPage();
            this.txtalgoinfo = new System.Windows.Forms.TextBox();
            this.labExtraInfo = new System.Windows.Forms.Label();
            this.chkLapack = new System.Windows.Forms.CheckBox();
            this.tpWarningLimits = new System.Windows.Forms.TabPage();
            this.btnWarninglimitView = new System.Windows.Forms.Button();
            this.nupdnResVarIncLim = new System.Windows.Forms.NumericUpDown();
            this.nupdnRatioValToCal = new System.Windows.Forms.NumericUpDown();
            this.nupdnRatioCalToVal = new System.Windows.Forms.NumericUpDown();
            this.nupdnTotExplVar = new System.Windows.Forms.NumericUpDown();
            this.nupdnValOutLimVal = new System.Windows.Forms.NumericUpDown();
            this.nupdnValOutLimCal = new System.Windows.Forms.NumericUpDown();
            this.nupdnIndValOutVal = new System.Windows.Forms.NumericUpDown();
            this.nupdnIndValOutCal = new System.Windows.Forms.NumericUpDown();
            this.nupdnSampleOutlierLimitVal = new System.Windows.Forms.NumericUpDown();
            this.nupdnSampleOutlierLimitCal = new System.Windows.Forms.NumericUpDown();
            this.nupdnLeverageLimit = new System.Windows.Forms.NumericUpDown();
            this.lblSampleOutlierLimitCal = new System.Windows.Forms.Label();
            this.lblResVarIncLim = new System.Windows.Forms.Label();
            this.lblRatioValToCal = new System.Windows.Forms.Label();
            this.lblRatioCalToVal = new System.Windows.Forms.Label();
            this.lblTotExplVar = new System.Windows.Forms.Label();
            this.lblValOutLimVal = new System.Windows.Forms.Label();
            this.lblValOutLimCal = new System.Windows.Forms.Label();
            this.lblIndValOutVal = new System.Windows.Forms.Label();
            this.lblIndValOutCal = new System.Windows.Forms.Label();
            this.lblSampleOutlierLimitVal = new System.Windows.Forms.Label();
            this.lblLeverageLimit = new System.Windows.Forms.Label();
            this.tpAutopretreatment = new System.Windows.Forms.TabPage();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.lblAuto = new System.Windows.Forms.Label();
            this.chkLstPretreatments = new System.Windows.Forms.CheckedListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.mlrToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tpValidation.SuspendLayout();
            this.grpTestMatrix.SuspendLayout();
            this.tabMLR.SuspendLayout();
            this.tpInputs.SuspendLayout();
            this.tpXWeights.SuspendLayout();
            this.tpYWeights.SuspendLayout();
            this.tpOutput.SuspendLayout();
            this.tpAlgorithm.SuspendLayout();
            this.tpWarningLimits.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnResVarIncLim)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnRatioValToCal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnRatioCalToVal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnTotExplVar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnValOutLimVal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnValOutLimCal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnIndValOutVal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnIndValOutCal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnSampleOutlierLimitVal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnSampleOutlierLimitCal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnLeverageLimit)).BeginInit();
            this.tpAutopretreatment.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpValidation
            // 
            this.tpValidation.Controls.Add(this.grpTestMatrix);
            this.tpValidation.Controls.Add(this.btnSetupCV);
            this.tpValidation.Controls.Add(this.btnValView);
            this.tpValidation.Controls.Add(this.rbtnTestset);
            this.tpValidation.Controls.Add(this.rbtnLeverageCorrection);
            this.tpValidation.Controls.Add(this.rbtnCross);
            this.tpValidation.Location = new System.Drawing.Point(4, 22);
            this.tpValidation.Name = "tpValidation";
            this.tpValidation.Padding = new System.Windows.Forms.Padding(3);
            this.tpValidation.Size = new System.Drawing.Size(424, 337);
            this.tpValidation.TabIndex = 2;
            this.tpValidation.Text = "Validation";
            this.tpValidation.UseVisualStyleBackColor = true;
            // 
            // grpTestMatrix
            // 
            this.grpTestMatrix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpTestMatrix.Controls.Add(this.dataSelectorYTest);
            this.grpTestMatrix.Controls.Add(this.dataSelectorXTest);
            this.grpTestMatrix.Enabled = false;
            this.grpTestMatrix.Location = new System.Drawing.Point(7, 73);
            this.grpTestMatrix.Name = "grpTestMatrix";
            this.grpTestMatrix.Size = new System.Drawing.Size(407, 213);
            this.grpTestMatrix.TabIndex = 4;
            this.grpTestMatrix.TabStop = false;
            // 
            // dataSelectorYTest
            // 
            this.dataSelectorYTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataSelectorYTest.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorYTest.EnableColumnRange = true;
            this.dataSelectorYTest.EnableMatrix = true;
            this.dataSelectorYTest.EnableRowRange = true;
            this.dataSelectorYTest.GroupText = "Data";
            this.dataSelectorYTest.IsExpertMode = false;
            this.dataSelectorYTest.KOVisible = true;
            this.dataSelectorYTest.Location = new System.Drawing.Point(13, 107);
            this.dataSelectorYTest.MatrixTitle = "Y:";
            this.dataSelectorYTest.Name = "dataSelectorYTest";
            this.dataSelectorYTest.SelectedColumnRange = null;
            this.dataSelectorYTest.SelectedRowRange = null;
            this.dataSelectorYTest.Size = new System.Drawing.Size(377, 97);
            this.dataSelectorYTest.TabIndex = 1;
            // 
            // dataSelectorXTest
            // 
            this.dataSelectorXTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataSelectorXTest.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorXTest.EnableColumnRange = true;
            this.dataSelectorXTest.EnableMatrix = true;
            this.dataSelectorXTest.EnableRowRange = true;
            this.dataSelectorXTest.GroupText = "Data";
            this.dataSelectorXTest.IsExpertMode = false;
            this.dataSelectorXTest.KOVisible = true;
            this.dataSelectorXTest.Location = new System.Drawing.Point(13, 9);
            this.dataSelectorXTest.MatrixTitle = "X:";
            this.dataSelectorXTest.Name = "dataSelectorXTest";
            this.dataSelectorXTest.SelectedColumnRange = null;
            this.dataSelectorXTest.SelectedRowRange = null;
            this.dataSelectorXTest.Size = new System.Drawing.Size(377, 92);
            this.dataSelectorXTest.TabIndex = 0;
            // 
            // btnSetupCV
            // 
            this.btnSetupCV.Enabled = false;
            this.btnSetupCV.Location = new System.Drawing.Point(112, 33);
            this.btnSetupCV.Name = "btnSetupCV";
            this.btnSetupCV.Size = new System.Drawing.Size(69, 23);
            this.btnSetupCV.TabIndex = 2;
            this.btnSetupCV.Text = "&Setup ...";
            this.btnSetupCV.UseVisualStyleBackColor = true;
            this.btnSetupCV.Click += new System.EventHandler(this.OnCrossValidationSetupClick);
            // 
            // btnValView
            // 
            this.btnValView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnValView.Location = new System.Drawing.Point(386, 306);
            this.btnValView.Name = "btnValView";
            this.btnValView.Size = new System.Drawing.Size(29, 23);
            this.btnValView.TabIndex = 5;
            this.btnValView.Text = ">>";
            this.btnValView.UseVisualStyleBackColor = true;
            this.btnValView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // rbtnTestset
            // 
            this.rbtnTestset.AutoSize = true;
            this.rbtnTestset.Location = new System.Drawing.Point(7, 54);
            this.rbtnTestset.Name = "rbtnTestset";
            this.rbtnTestset.Size = new System.Drawing.Size(76, 17);
            this.rbtnTestset.TabIndex = 3;
            this.rbtnTestset.Text = "&Test matrix";
            this.rbtnTestset.UseVisualStyleBackColor = true;
            // 
            // rbtnLeverageCorrection
            // 
            this.rbtnLeverageCorrection.AutoSize = true;
            this.rbtnLeverageCorrection.Location = new System.Drawing.Point(7, 10);
            this.rbtnLeverageCorrection.Name = "rbtnLeverageCorrection";
            this.rbtnLeverageCorrection.Size = new System.Drawing.Size(120, 17);
            this.rbtnLeverageCorrection.TabIndex = 0;
            this.rbtnLeverageCorrection.Text = "&Leverage correction";
            this.rbtnLeverageCorrection.UseVisualStyleBackColor = true;
            // 
            // rbtnCross
            // 
            this.rbtnCross.AutoSize = true;
            this.rbtnCross.Enabled = false;
            this.rbtnCross.Location = new System.Drawing.Point(7, 32);
            this.rbtnCross.Name = "rbtnCross";
            this.rbtnCross.Size = new System.Drawing.Size(99, 17);
            this.rbtnCross.TabIndex = 1;
            this.rbtnCross.Text = "&Cross validation";
            this.rbtnCross.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(140, 376);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tabMLR
            // 
            this.tabMLR.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabMLR.Controls.Add(this.tpInputs);
            this.tabMLR.Controls.Add(this.tpXWeights);
            this.tabMLR.Controls.Add(this.tpYWeights);
            this.tabMLR.Controls.Add(this.tpValidation);
            this.tabMLR.Controls.Add(this.tpOutput);
            this.tabMLR.Controls.Add(this.tpAlgorithm);
            this.tabMLR.Controls.Add(this.tpWarningLimits);
            this.tabMLR.Controls.Add(this.tpAutopretreatment);
            this.tabMLR.Location = new System.Drawing.Point(1, 8);
            this.tabMLR.MinimumSize = new System.Drawing.Size(432, 0);
            this.tabMLR.Name = "tabMLR";
            this.tabMLR.SelectedIndex = 0;
            this.tabMLR.Size = new System.Drawing.Size(432, 363);
            this.tabMLR.TabIndex = 0;
            this.tabMLR.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabMLR_Selected);
            // 
            // tpInputs
            // 
            this.tpInputs.Controls.Add(this.txtDisplayInfo);
            this.tpInputs.Controls.Add(this.cmbSigLevel);
            this.tpInputs.Controls.Add(this.chkIdentifyOutliers);
            this.tpInputs.Controls.Add(this.dataSelectorY);
            this.tpInputs.Controls.Add(this.dataSelectorX);
            this.tpInputs.Controls.Add(this.btnModView);
            this.tpInputs.Controls.Add(this.label1);
            this.tpInputs.Controls.Add(this.chkIntercept);
            this.tpInputs.Location = new System.Drawing.Point(4, 22);
            this.tpInputs.Name = "tpInputs";
            this.tpInputs.Padding = new System.Windows.Forms.Padding(3);
            this.tpInputs.Size = new System.Drawing.Size(424, 337);
            this.tpInputs.TabIndex = 0;
            this.tpInputs.Text = "Model Inputs";
            this.tpInputs.UseVisualStyleBackColor = true;
            // 
            // txtDisplayInfo
            // 
            this.txtDisplayInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDisplayInfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtDisplayInfo.Location = new System.Drawing.Point(197, 223);
            this.txtDisplayInfo.Multiline = true;
            this.txtDisplayInfo.Name = "txtDisplayInfo";
            this.txtDisplayInfo.ReadOnly = true;
            this.txtDisplayInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtDisplayInfo.Size = new System.Drawing.Size(213, 77);
            this.txtDisplayInfo.TabIndex = 6;
            // 
            // cmbSigLevel
            // 
            this.cmbSigLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSigLevel.FormattingEnabled = true;
            this.cmbSigLevel.Items.AddRange(new object[] {
            ".001",
            ".005",
            ".01",
            ".05",
            "0.1",
            ".25"});
            this.cmbSigLevel.Location = new System.Drawing.Point(140, 224);
            this.cmbSigLevel.Name = "cmbSigLevel";
            this.cmbSigLevel.Size = new System.Drawing.Size(51, 21);
            this.cmbSigLevel.TabIndex = 3;
            // 
            // chkIdentifyOutliers
            // 
            this.chkIdentifyOutliers.AutoSize = true;
            this.chkIdentifyOutliers.Location = new System.Drawing.Point(13, 282);
            this.chkIdentifyOutliers.Name = "chkIdentifyOutliers";
            this.chkIdentifyOutliers.Size = new System.Drawing.Size(96, 17);
            this.chkIdentifyOutliers.TabIndex = 5;
            this.chkIdentifyOutliers.Text = "&Identify outliers";
            this.chkIdentifyOutliers.UseVisualStyleBackColor = true;
            // 
            // dataSelectorY
            // 
            this.dataSelectorY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataSelectorY.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorY.EnableColumnRange = true;
            this.dataSelectorY.EnableMatrix = true;
            this.dataSelectorY.EnableRowRange = true;
            this.dataSelectorY.GroupText = "Responses";
            this.dataSelectorY.IsExpertMode = false;
            this.dataSelectorY.KOVisible = true;
            this.dataSelectorY.Location = new System.Drawing.Point(10, 110);
            this.dataSelectorY.MatrixTitle = "Y:";
            this.dataSelectorY.Name = "dataSelectorY";
            this.dataSelectorY.SelectedColumnRange = null;
            this.dataSelectorY.SelectedRowRange = null;
            this.dataSelectorY.Size = new System.Drawing.Size(400, 102);
            this.dataSelectorY.TabIndex = 1;
            // 
            // dataSelectorX
            // 
            this.dataSelectorX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataSelectorX.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorX.EnableColumnRange = true;
            this.dataSelectorX.EnableMatrix = true;
            this.dataSelectorX.EnableRowRange = true;
            this.dataSelectorX.GroupText = "Predictors";
            this.dataSelectorX.IsExpertMode = false;
            this.dataSelectorX.KOVisible = true;
            this.dataSelectorX.Location = new System.Drawing.Point(10, 7);
            this.dataSelectorX.MatrixTitle = "X:";
            this.dataSelectorX.Name = "dataSelectorX";
            this.dataSelectorX.SelectedColumnRange = null;
            this.dataSelectorX.SelectedRowRange = null;
            this.dataSelectorX.Size = new System.Drawing.Size(400, 98);
            this.dataSelectorX.TabIndex = 0;
            // 
            // btnModView
            // 
            this.btnModView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnModView.Location = new System.Drawing.Point(383, 306);
            this.btnModView.Name = "btnModView";
            this.btnModView.Size = new System.Drawing.Size(27, 23);
            this.btnModView.TabIndex = 7;
            this.btnModView.Text = ">>";
            this.mlrToolTip.SetToolTip(this.btnModView, "Show advanced options");
            this.btnModView.UseVisualStyleBackColor = true;
            this.btnModView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 226);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(131, 23);
            this.label1.TabIndex = 2;
            this.label1.Text = "&Significance level (alpha)";
            // 
            // chkIntercept
            // 
            this.chkIntercept.Location = new System.Drawing.Point(13, 254);
            this.chkIntercept.Name = "chkIntercept";
            this.chkIntercept.Size = new System.Drawing.Size(141, 24);
            this.chkIntercept.TabIndex = 4;
            this.chkIntercept.Text = "I&nclude intercept term";
            this.mlrToolTip.SetToolTip(this.chkIntercept, "Check to include an intercept term, uncheck to force passing through origin");
            this.chkIntercept.UseVisualStyleBackColor = true;
            // 
            // tpXWeights
            // 
            this.tpXWeights.Controls.Add(this.btnXWgtView);
            this.tpXWeights.Controls.Add(this.xWeightsControl);
            this.tpXWeights.Location = new System.Drawing.Point(4, 22);
            this.tpXWeights.Name = "tpXWeights";
            this.tpXWeights.Size = new System.Drawing.Size(424, 337);
            this.tpXWeights.TabIndex = 5;
            this.tpXWeights.Text = " X Weights";
            this.tpXWeights.UseVisualStyleBackColor = true;
            // 
            // btnXWgtView
            // 
            this.btnXWgtView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnXWgtView.Location = new System.Drawing.Point(386, 306);
            this.btnXWgtView.Name = "btnXWgtView";
            this.btnXWgtView.Size = new System.Drawing.Size(29, 23);
            this.btnXWgtView.TabIndex = 1;
            this.btnXWgtView.Text = ">>";
            this.btnXWgtView.UseVisualStyleBackColor = true;
            this.btnXWgtView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // xWeightsControl
            // 
            this.xWeightsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.xWeightsControl.Location = new System.Drawing.Point(7, 16);
            this.xWeightsControl.Name = "xWeightsControl";
            this.xWeightsControl.Size = new System.Drawing.Size(408, 284);
            this.xWeightsControl.TabIndex = 0;
            // 
            // tpYWeights
            // 
            this.tpYWeights.Controls.Add(this.btnYWgtView);
            this.tpYWeights.Controls.Add(this.yWeightsControl);
            this.tpYWeights.Location = new System.Drawing.Point(4, 22);
            this.tpYWeights.Name = "tpYWeights";
            this.tpYWeights.Size = new System.Drawing.Size(424, 337);
            this.tpYWeights.TabIndex = 6;
            this.tpYWeights.Text = "Y Weights";
            this.tpYWeights.UseVisualStyleBackColor = true;
            // 
            // btnYWgtView
            // 
            this.btnYWgtView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnYWgtView.Location = new System.Drawing.Point(386, 306);
            this.btnYWgtView.Name = "btnYWgtView";
            this.btnYWgtView.Size = new System.Drawing.Size(29, 23);
            this.btnYWgtView.TabIndex = 1;
            this.btnYWgtView.Text = ">>";
            this.btnYWgtView.UseVisualStyleBackColor = true;
            this.btnYWgtView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // yWeightsControl
            // 
            this.yWeightsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.yWeightsControl.Location = new System.Drawing.Point(7, 16);
            this.yWeightsControl.Name = "yWeightsControl";
            this.yWeightsControl.Size = new System.Drawing.Size(408, 284);
            this.yWeightsControl.TabIndex = 0;
            // 
            // tpOutput
            // 
            this.tpOutput.Controls.Add(this.checkListOutputs);
            this.tpOutput.Location = new System.Drawing.Point(4, 22);
            this.tpOutput.Name = "tpOutput";
            this.tpOutput.Size = new System.Drawing.Size(424, 337);
            this.tpOutput.TabIndex = 3;
            this.tpOutput.Text = "Outputs";
            this.tpOutput.UseVisualStyleBackColor = true;
            // 
            // checkListOutputs
            // 
            this.checkListOutputs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkListOutputs.FormattingEnabled = true;
            this.checkListOutputs.Location = new System.Drawing.Point(7, 12);
            this.checkListOutputs.Name = "checkListOutputs";
            this.checkListOutputs.Size = new System.Drawing.Size(408, 274);
            this.checkListOutputs.TabIndex = 0;
            this.mlrToolTip.SetToolTip(this.checkListOutputs, "Chooses matrices to include in model");
            this.checkListOutputs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnItemCheck);
            // 
            // tpAlgorithm
            // 
            this.tpAlgorithm.Controls.Add(this.txtalgoinfo);
            this.tpAlgorithm.Controls.Add(this.labExtraInfo);
            this.tpAlgorithm.Controls.Add(this.chkLapack);
            this.tpAlgorithm.Location = new System.Drawing.Point(4, 22);
            this.tpAlgorithm.Name = "tpAlgorithm";
            this.tpAlgorithm.Padding = new System.Windows.Forms.Padding(3);
            this.tpAlgorithm.Size = new System.Drawing.Size(424, 337);
            this.tpAlgorithm.TabIndex = 4;
            this.tpAlgorithm.Text = "Algorithm";
            this.tpAlgorithm.UseVisualStyleBackColor = true;
            // 
            // txtalgoinfo
            // 
            this.txtalgoinfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtalgoinfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtalgoinfo.Location = new System.Drawing.Point(26, 90);
            this.txtalgoinfo.Multiline = true;
            this.txtalgoinfo.Name = "txtalgoinfo";
            this.txtalgoinfo.ReadOnly = true;
            this.txtalgoinfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtalgoinfo.Size = new System.Drawing.Size(372, 157);
            this.txtalgoinfo.TabIndex = 11;
            // 
            // labExtraInfo
            // 
            this.labExtraInfo.AutoSize = true;
            this.labExtraInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labExtraInfo.Location = new System.Drawing.Point(21, 62);
            this.labExtraInfo.Name = "labExtraInfo";
            this.labExtraInfo.Size = new System.Drawing.Size(107, 13);
            this.labExtraInfo.TabIndex = 7;
            this.labExtraInfo.Text = "Additional information";
            // 
            // chkLapack
            // 
            this.chkLapack.AutoSize = true;
            this.chkLapack.Location = new System.Drawing.Point(22, 23);
            this.chkLapack.Name = "chkLapack";
            this.chkLapack.Size = new System.Drawing.Size(89, 17);
            this.chkLapack.TabIndex = 0;
            this.chkLapack.Text = "&Use LAPACK";
            this.mlrToolTip.SetToolTip(this.chkLapack, "Use LAPACK if higher numerical accuracy is needed");
            this.chkLapack.UseVisualStyleBackColor = true;
            // 
            // tpWarningLimits
            // 
            this.tpWarningLimits.Controls.Add(this.btnWarninglimitView);
            this.tpWarningLimits.Controls.Add(this.nupdnResVarIncLim);
            this.tpWarningLimits.Controls.Add(this.nupdnRatioValToCal);
            this.tpWarningLimits.Controls.Add(this.nupdnRatioCalToVal);
            this.tpWarningLimits.Controls.Add(this.nupdnTotExplVar);
            this.tpWarningLimits.Controls.Add(this.nupdnValOutLimVal);
            this.tpWarningLimits.Controls.Add(this.nupdnValOutLimCal);
            this.tpWarningLimits.Controls.Add(this.nupdnIndValOutVal);
            this.tpWarningLimits.Controls.Add(this.nupdnIndValOutCal);
            this.tpWarningLimits.Controls.Add(this.nupdnSampleOutlierLimitVal);
            this.tpWarningLimits.Controls.Add(this.nupdnSampleOutlierLimitCal);
            this.tpWarningLimits.Controls.Add(this.nupdnLeverageLimit);
            this.tpWarningLimits.Controls.Add(this.lblSampleOutlierLimitCal);
            this.tpWarningLimits.Controls.Add(this.lblResVarIncLim);
            this.tpWarningLimits.Controls.Add(this.lblRatioValToCal);
            this.tpWarningLimits.Controls.Add(this.lblRatioCalToVal);
            this.tpWarningLimits.Controls.Add(this.lblTotExplVar);
            this.tpWarningLimits.Controls.Add(this.lblValOutLimVal);
            this.tpWarningLimits.Controls.Add(this.lblValOutLimCal);
            this.tpWarningLimits.Controls.Add(this.lblIndValOutVal);
            this.tpWarningLimits.Controls.Add(this.lblIndValOutCal);
            this.tpWarningLimits.Controls.Add(this.lblSampleOutlierLimitVal);
            this.tpWarningLimits.Controls.Add(this.lblLeverageLimit);
            this.tpWarningLimits.Location = new System.Drawing.Point(4, 22);
            this.tpWarningLimits.Name = "tpWarningLimits";
            this.tpWarningLimits.Size = new System.Drawing.Size(424, 337);
            this.tpWarningLimits.TabIndex = 7;
            this.tpWarningLimits.Text = "Warning Limits";
            this.tpWarningLimits.UseVisualStyleBackColor = true;
            // 
            // btnWarninglimitView
            // 
            this.btnWarninglimitView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWarninglimitView.Location = new System.Drawing.Point(386, 306);
            this.btnWarninglimitView.Name = "btnWarninglimitView";
            this.btnWarninglimitView.Size = new System.Drawing.Size(29, 23);
            this.btnWarninglimitView.TabIndex = 22;
            this.btnWarninglimitView.Text = ">>";
            this.btnWarninglimitView.UseVisualStyleBackColor = true;
            this.btnWarninglimitView.Click += new System.EventHandler(this.OnViewClick);
            // 
            // nupdnResVarIncLim
            // 
            this.nupdnResVarIncLim.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nupdnResVarIncLim.DecimalPlaces = 1;
            this.nupdnResVarIncLim.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nupdnResVarIncLim.Location = new System.Drawing.Point(313, 285);
            this.nupdnResVarIncLim.Maximum = new decimal(new int[] {
            150,
            0,
            0,
            65536});
            this.nupdnResVarIncLim.Name = "nupdnResVarIncLim";
            this.nupdnResVarIncLim.Size = new System.Drawing.Size(59, 20);
            this.nupdnResVarIncLim.TabIndex = 21;
            this.nupdnResVarIncLim.Value = new decimal(new int[] {
            60,
            0,
            0,
            65536});
            // 
            // nupdnRatioValToCal
            // 
            this.nupdnRatioValToCal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nupdnRatioValToCal.DecimalPlaces = 2;
            this.nupdnRatioValToCal.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.nupdnRatioValToCal.Location = new System.Drawing.Point(313, 258);
            this.nupdnRatioValToCal.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            131072});
            this.nupdnRatioValToCal.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            131072});
            this.nupdnRatioValToCal.Name = "nupdnRatioValToCal";
            this.nupdnRatioValToCal.Size = new System.Drawing.Size(59, 20);
            this.nupdnRatioValToCal.TabIndex = 19;
            this.nupdnRatioValToCal.Value = new decimal(new int[] {
            75,
            0,
            0,
            131072});
            // 
            // nupdnRatioCalToVal
            // 
            this.nupdnRatioCalToVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nupdnRatioCalToVal.DecimalPlaces = 1;
            this.nupdnRatioCalToVal.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nupdnRatioCalToVal.Location = new System.Drawing.Point(313, 231);
            this.nupdnRatioCalToVal.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            65536});
            this.nupdnRatioCalToVal.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            65536});
            this.nupdnRatioCalToVal.Name = "nupdnRatioCalToVal";
            this.nupdnRatioCalToVal.Size = new System.Drawing.Size(59, 20);
            this.nupdnRatioCalToVal.TabIndex = 17;
            this.nupdnRatioCalToVal.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            // 
            // nupdnTotExplVar
            // 
            this.nupdnTotExplVar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nupdnTotExplVar.Location = new System.Drawing.Point(313, 204);
            this.nupdnTotExplVar.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.nupdnTotExplVar.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.nupdnTotExplVar.Name = "nupdnTotExplVar";
            this.nupdnTotExplVar.Size = new System.Drawing.Size(59, 20);
            this.nupdnTotExplVar.TabIndex = 15;
            this.nupdnTotExplVar.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // nupdnValOutLimVal
            // 
            this.nupdnValOutLimVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nupdnValOutLimVal.DecimalPlaces = 1;
            this.nupdnValOutLimVal.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nupdnValOutLimVal.Location = new System.Drawing.Point(313, 177);
            this.nupdnValOutLimVal.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.nupdnValOutLimVal.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            65536});
            this.nupdnValOutLimVal.Name = "nupdnValOutLimVal";
            this.nupdnValOutLimVal.Size = new System.Drawing.Size(59, 20);
            this.nupdnValOutLimVal.TabIndex = 13;
            this.nupdnValOutLimVal.Value = new decimal(new int[] {
            30,
            0,
            0,
            65536});
            // 
            // nupdnValOutLimCal
            // 
            this.nupdnValOutLimCal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nupdnValOutLimCal.DecimalPlaces = 1;
            this.nupdnValOutLimCal.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nupdnValOutLimCal.Location = new System.Drawing.Point(313, 150);
            this.nupdnValOutLimCal.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.nupdnValOutLimCal.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            65536});
            this.nupdnValOutLimCal.Name = "nupdnValOutLimCal";
            this.nupdnValOutLimCal.Size = new System.Drawing.Size(59, 20);
            this.nupdnValOutLimCal.TabIndex = 11;
            this.nupdnValOutLimCal.Value = new decimal(new int[] {
            30,
            0,
            0,
            65536});
            // 
            // nupdnIndValOutVal
            // 
            this.nupdnIndValOutVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nupdnIndValOutVal.DecimalPlaces = 1;
            this.nupdnIndValOutVal.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nupdnIndValOutVal.Location = new System.Drawing.Point(313, 123);
            this.nupdnIndValOutVal.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.nupdnIndValOutVal.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            65536});
            this.nupdnIndValOutVal.Name = "nupdnIndValOutVal";
            this.nupdnIndValOutVal.Size = new System.Drawing.Size(59, 20);
            this.nupdnIndValOutVal.TabIndex = 9;
            this.nupdnIndValOutVal.Value = new decimal(new int[] {
            30,
            0,
            0,
            65536});
            // 
            // nupdnIndValOutCal
            // 
            this.nupdnIndValOutCal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nupdnIndValOutCal.DecimalPlaces = 1;
            this.nupdnIndValOutCal.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nupdnIndValOutCal.Location = new System.Drawing.Point(313, 96);
            this.nupdnIndValOutCal.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.nupdnIndValOutCal.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            65536});
            this.nupdnIndValOutCal.Name = "nupdnIndValOutCal";
            this.nupdnIndValOutCal.Size = new System.Drawing.Size(59, 20);
            this.nupdnIndValOutCal.TabIndex = 7;
            this.nupdnIndValOutCal.Value = new decimal(new int[] {
            30,
            0,
            0,
            65536});
            // 
            // nupdnSampleOutlierLimitVal
            // 
            this.nupdnSampleOutlierLimitVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nupdnSampleOutlierLimitVal.DecimalPlaces = 1;
            this.nupdnSampleOutlierLimitVal.Enabled = false;
            this.nupdnSampleOutlierLimitVal.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nupdnSampleOutlierLimitVal.Location = new System.Drawing.Point(313, 69);
            this.nupdnSampleOutlierLimitVal.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.nupdnSampleOutlierLimitVal.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            65536});
            this.nupdnSampleOutlierLimitVal.Name = "nupdnSampleOutlierLimitVal";
            this.nupdnSampleOutlierLimitVal.Size = new System.Drawing.Size(59, 20);
            this.nupdnSampleOutlierLimitVal.TabIndex = 5;
            this.nupdnSampleOutlierLimitVal.Value = new decimal(new int[] {
            26,
            0,
            0,
            65536});
            // 
            // nupdnSampleOutlierLimitCal
            // 
            this.nupdnSampleOutlierLimitCal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nupdnSampleOutlierLimitCal.DecimalPlaces = 1;
            this.nupdnSampleOutlierLimitCal.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nupdnSampleOutlierLimitCal.Location = new System.Drawing.Point(313, 42);
            this.nupdnSampleOutlierLimitCal.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.nupdnSampleOutlierLimitCal.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            65536});
            this.nupdnSampleOutlierLimitCal.Name = "nupdnSampleOutlierLimitCal";
            this.nupdnSampleOutlierLimitCal.Size = new System.Drawing.Size(59, 20);
            this.nupdnSampleOutlierLimitCal.TabIndex = 3;
            this.nupdnSampleOutlierLimitCal.Value = new decimal(new int[] {
            30,
            0,
            0,
            65536});
            // 
            // nupdnLeverageLimit
            // 
            this.nupdnLeverageLimit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nupdnLeverageLimit.DecimalPlaces = 1;
            this.nupdnLeverageLimit.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nupdnLeverageLimit.Location = new System.Drawing.Point(313, 15);
            this.nupdnLeverageLimit.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
            this.nupdnLeverageLimit.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            65536});
            this.nupdnLeverageLimit.Name = "nupdnLeverageLimit";
            this.nupdnLeverageLimit.Size = new System.Drawing.Size(59, 20);
            this.nupdnLeverageLimit.TabIndex = 1;
            this.nupdnLeverageLimit.Value = new decimal(new int[] {
            30,
            0,
            0,
            65536});
            // 
            // lblSampleOutlierLimitCal
            // 
            this.lblSampleOutlierLimitCal.AutoSize = true;
            this.lblSampleOutlierLimitCal.Location = new System.Drawing.Point(30, 46);
            this.lblSampleOutlierLimitCal.Name = "lblSampleOutlierLimitCal";
            this.lblSampleOutlierLimitCal.Size = new System.Drawing.Size(157, 13);
            this.lblSampleOutlierLimitCal.TabIndex = 2;
            this.lblSampleOutlierLimitCal.Text = "Sample Outlier Limit, Calibration:";
            // 
            // lblResVarIncLim
            // 
            this.lblResVarIncLim.AutoSize = true;
            this.lblResVarIncLim.Location = new System.Drawing.Point(30, 289);
            this.lblResVarIncLim.Name = "lblResVarIncLim";
            this.lblResVarIncLim.Size = new System.Drawing.Size(181, 13);
            this.lblResVarIncLim.TabIndex = 20;
            this.lblResVarIncLim.Text = "Residual Variance Increase Limit (%):";
            // 
            // lblRatioValToCal
            // 
            this.lblRatioValToCal.AutoSize = true;
            this.lblRatioValToCal.Location = new System.Drawing.Point(30, 262);
            this.lblRatioValToCal.Name = "lblRatioValToCal";
            this.lblRatioValToCal.Size = new System.Drawing.Size(245, 13);
            this.lblRatioValToCal.TabIndex = 18;
            this.lblRatioValToCal.Text = "Ratio of Validated to Calibrated Residual Variance:";
            // 
            // lblRatioCalToVal
            // 
            this.lblRatioCalToVal.AutoSize = true;
            this.lblRatioCalToVal.Location = new System.Drawing.Point(30, 235);
            this.lblRatioCalToVal.Name = "lblRatioCalToVal";
            this.lblRatioCalToVal.Size = new System.Drawing.Size(245, 13);
            this.lblRatioCalToVal.TabIndex = 16;
            this.lblRatioCalToVal.Text = "Ratio of Calibrated to Validated Residual Variance:";
            // 
            // lblTotExplVar
            // 
            this.lblTotExplVar.AutoSize = true;
            this.lblTotExplVar.Location = new System.Drawing.Point(30, 208);
            this.lblTotExplVar.Name = "lblTotExplVar";
            this.lblTotExplVar.Size = new System.Drawing.Size(145, 13);
            this.lblTotExplVar.TabIndex = 14;
            this.lblTotExplVar.Text = "Total Explained Variance (%):";
            // 
            // lblValOutLimVal
            // 
            this.lblValOutLimVal.AutoSize = true;
            this.lblValOutLimVal.Location = new System.Drawing.Point(30, 181);
            this.lblValOutLimVal.Name = "lblValOutLimVal";
            this.lblValOutLimVal.Size = new System.Drawing.Size(157, 13);
            this.lblValOutLimVal.TabIndex = 12;
            this.lblValOutLimVal.Text = "Variable Outlier Limit, Validation:";
            // 
            // lblValOutLimCal
            // 
            this.lblValOutLimCal.AutoSize = true;
            this.lblValOutLimCal.Location = new System.Drawing.Point(30, 154);
            this.lblValOutLimCal.Name = "lblValOutLimCal";
            this.lblValOutLimCal.Size = new System.Drawing.Size(160, 13);
            this.lblValOutLimCal.TabIndex = 10;
            this.lblValOutLimCal.Text = "Variable Outlier Limit, Calibration:";
            // 
            // lblIndValOutVal
            // 
            this.lblIndValOutVal.AutoSize = true;
            this.lblIndValOutVal.Location = new System.Drawing.Point(30, 127);
            this.lblIndValOutVal.Name = "lblIndValOutVal";
            this.lblIndValOutVal.Size = new System.Drawing.Size(170, 13);
            this.lblIndValOutVal.TabIndex = 8;
            this.lblIndValOutVal.Text = "Individual Value Outlier, Validation:";
            // 
            // lblIndValOutCal
            // 
            this.lblIndValOutCal.AutoSize = true;
            this.lblIndValOutCal.Location = new System.Drawing.Point(30, 100);
            this.lblIndValOutCal.Name = "lblIndValOutCal";
            this.lblIndValOutCal.Size = new System.Drawing.Size(173, 13);
            this.lblIndValOutCal.TabIndex = 6;
            this.lblIndValOutCal.Text = "Individual Value Outlier, Calibration:";
            // 
            // lblSampleOutlierLimitVal
            // 
            this.lblSampleOutlierLimitVal.AutoSize = true;
            this.lblSampleOutlierLimitVal.Enabled = false;
            this.lblSampleOutlierLimitVal.Location = new System.Drawing.Point(30, 73);
            this.lblSampleOutlierLimitVal.Name = "lblSampleOutlierLimitVal";
            this.lblSampleOutlierLimitVal.Size = new System.Drawing.Size(151, 13);
            this.lblSampleOutlierLimitVal.TabIndex = 4;
            this.lblSampleOutlierLimitVal.Text = "Sample Outlier Limit, Validation";
            // 
            // lblLeverageLimit
            // 
            this.lblLeverageLimit.AutoSize = true;
            this.lblLeverageLimit.Location = new System.Drawing.Point(30, 19);
            this.lblLeverageLimit.Name = "lblLeverageLimit";
            this.lblLeverageLimit.Size = new System.Drawing.Size(79, 13);
            this.lblLeverageLimit.TabIndex = 0;
            this.lblLeverageLimit.Text = "Leverage Limit:";
            // 
            // tpAutopretreatment
            // 
            this.tpAutopretreatment.Controls.Add(this.chkAll);
            this.tpAutopretreatment.Controls.Add(this.lblAuto);
            this.tpAutopretreatment.Controls.Add(this.chkLstPretreatments);
            this.tpAutopretreatment.Location = new System.Drawing.Point(4, 22);
            this.tpAutopretreatment.Name = "tpAutopretreatment";
            this.tpAutopretreatment.Size = new System.Drawing.Size(424, 337);
            this.tpAutopretreatment.TabIndex = 8;
            this.tpAutopretreatment.Text = "Autopretreatment";
            this.tpAutopretreatment.UseVisualStyleBackColor = true;
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.Location = new System.Drawing.Point(11, 46);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new System.Drawing.Size(71, 17);
            this.chkAll.TabIndex = 8;
            this.chkAll.Text = "Check All";
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // lblAuto
            // 
            this.lblAuto.AutoSize = true;
            this.lblAuto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblAuto.Location = new System.Drawing.Point(8, 12);
            this.lblAuto.Name = "lblAuto";
            this.lblAuto.Size = new System.Drawing.Size(377, 26);
            this.lblAuto.TabIndex = 2;
            this.lblAuto.Text = "The selected transformations will be used for autopretreatment in Classification,\r" +
                "\nPrediction and Sample Projection analyses.";
            // 
            // chkLstPretreatments
            // 
            this.chkLstPretreatments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkLstPretreatments.CheckOnClick = true;
            this.chkLstPretreatments.FormattingEnabled = true;
            this.chkLstPretreatments.HorizontalScrollbar = true;
            this.chkLstPretreatments.Location = new System.Drawing.Point(8, 64);
            this.chkLstPretreatments.Name = "chkLstPretreatments";
            this.chkLstPretreatments.Size = new System.Drawing.Size(408, 259);
            this.chkLstPretreatments.TabIndex = 3;
            this.chkLstPretreatments.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkLstPretreatments_ItemCheck);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 376);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // mlrToolTip
            // 
            this.mlrToolTip.IsBalloon = true;
            this.mlrToolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.mlrToolTip.ToolTipTitle = "MLR";
            // 
            // MLRDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 407);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabMLR);
            this.Controls.Add(this.btnOk);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 432);
            this.Name = "MLRDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Multiple Linear Regression";
            this.Load += new System.EventHandler(this.OnLoad);
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.tpValidation.ResumeLayout(false);
            this.tpValidation.PerformLayout();
            this.grpTestMatrix.ResumeLayout(false);
            this.tabMLR.ResumeLayout(false);
            this.tpInputs.ResumeLayout(false);
            this.tpInputs.PerformLayout();
            this.tpXWeights.ResumeLayout(false);
            this.tpYWeights.ResumeLayout(false);
            this.tpOutput.ResumeLayout(false);
            this.tpAlgorithm.ResumeLayout(false);
            this.tpAlgorithm.PerformLayout();
            this.tpWarningLimits.ResumeLayout(false);
            this.tpWarningLimits.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnResVarIncLim)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnRatioValToCal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnRatioCalToVal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnTotExplVar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnValOutLimVal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnValOutLimCal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnIndValOutVal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnIndValOutCal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnSampleOutlierLimitVal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnSampleOutlierLimitCal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnLeverageLimit)).EndInit();
            this.tpAutopretreatment.ResumeLayout(false);
            this.tpAutopretreatment.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabPage tpInputs;
        private System.Windows.Forms.TabControl tabMLR;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkIntercept;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.ToolTip mlrToolTip;
        private System.Windows.Forms.TabPage tpOutput;
        private System.Windows.Forms.CheckedListBox checkListOutputs;
        private System.Windows.Forms.TabPage tpAlgorithm;
        private System.Windows.Forms.CheckBox chkLapack;
        private System.Windows.Forms.RadioButton rbtnTestset;
        private System.Windows.Forms.RadioButton rbtnLeverageCorrection;
        private System.Windows.Forms.RadioButton rbtnCross;
        private System.Windows.Forms.Button btnValView;
        private System.Windows.Forms.Button btnModView;
        private System.Windows.Forms.Button btnSetupCV;
        private System.Windows.Forms.GroupBox grpTestMatrix;
        private System.Windows.Forms.TabPage tpXWeights;
        private System.Windows.Forms.TabPage tpValidation;
        private System.Windows.Forms.Button btnXWgtView;
        private ELROTIA.Components.WeightCtrl xWeightsControl;
        private System.Windows.Forms.TabPage tpYWeights;
        private System.Windows.Forms.Button btnYWgtView;
        private ELROTIA.Components.WeightCtrl yWeightsControl;
        private ELROTIA.Components.UnscDataSelector dataSelectorX;
        private ELROTIA.Components.UnscDataSelector dataSelectorY;
        private ELROTIA.Components.UnscDataSelector dataSelectorXTest;
        private ELROTIA.Components.UnscDataSelector dataSelectorYTest;
        private System.Windows.Forms.TabPage tpWarningLimits;
        private System.Windows.Forms.NumericUpDown nupdnResVarIncLim;
        private System.Windows.Forms.NumericUpDown nupdnRatioValToCal;
        private System.Windows.Forms.NumericUpDown nupdnRatioCalToVal;
        private System.Windows.Forms.NumericUpDown nupdnTotExplVar;
        private System.Windows.Forms.NumericUpDown nupdnValOutLimVal;
        private System.Windows.Forms.NumericUpDown nupdnValOutLimCal;
        private System.Windows.Forms.NumericUpDown nupdnIndValOutVal;
        private System.Windows.Forms.NumericUpDown nupdnIndValOutCal;
        private System.Windows.Forms.NumericUpDown nupdnSampleOutlierLimitVal;
        private System.Windows.Forms.NumericUpDown nupdnSampleOutlierLimitCal;
        private System.Windows.Forms.NumericUpDown nupdnLeverageLimit;
        private System.Windows.Forms.Label lblSampleOutlierLimitCal;
        private System.Windows.Forms.Label lblResVarIncLim;
        private System.Windows.Forms.Label lblRatioValToCal;
        private System.Windows.Forms.Label lblRatioCalToVal;
        private System.Windows.Forms.Label lblTotExplVar;
        private System.Windows.Forms.Label lblValOutLimVal;
        private System.Windows.Forms.Label lblValOutLimCal;
        private System.Windows.Forms.Label lblIndValOutVal;
        private System.Windows.Forms.Label lblIndValOutCal;
        private System.Windows.Forms.Label lblSampleOutlierLimitVal;
        private System.Windows.Forms.Label lblLeverageLimit;
        private System.Windows.Forms.CheckBox chkIdentifyOutliers;
        private System.Windows.Forms.ComboBox cmbSigLevel;
        private System.Windows.Forms.Button btnWarninglimitView;
        private System.Windows.Forms.Label labExtraInfo;
        private System.Windows.Forms.TabPage tpAutopretreatment;
        private System.Windows.Forms.Label lblAuto;
        private System.Windows.Forms.CheckedListBox chkLstPretreatments;
        private System.Windows.Forms.TextBox txtDisplayInfo;
        private System.Windows.Forms.CheckBox chkAll;
        private System.Windows.Forms.TextBox txtalgoinfo;
    }
}
