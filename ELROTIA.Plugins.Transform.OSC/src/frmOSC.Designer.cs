namespace ELROTIA.Plugins.Transform
{
    partial class frmOSC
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grpTransformedSpectra = new System.Windows.Forms.GroupBox();
            this.grpOriginalSpectra = new System.Windows.Forms.GroupBox();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.dataSelectorY = new ELROTIA.Components.UnscDataSelector();
            this.dataSelectorX = new ELROTIA.Components.UnscDataSelector();
            this.chkExistingModel = new System.Windows.Forms.CheckBox();
            this.cmbExistingModel = new System.Windows.Forms.ComboBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.Inputs = new System.Windows.Forms.TabPage();
            this.Options = new System.Windows.Forms.TabPage();
            this.grpShowOutput = new System.Windows.Forms.GroupBox();
            this.chkShowLoadings = new System.Windows.Forms.CheckBox();
            this.chkShowScores = new System.Windows.Forms.CheckBox();
            this.chkShowWeights = new System.Windows.Forms.CheckBox();
            this.grpParameters = new System.Windows.Forms.GroupBox();
            this.txtMaxIterNum = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.nupdnTolarance = new ELROTIA.Interfaces.NumericControl();
            this.nupdnOSCComponent = new ELROTIA.Interfaces.NumericControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.Inputs.SuspendLayout();
            this.Options.SuspendLayout();
            this.grpShowOutput.SuspendLayout();
            this.grpParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnTolarance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnOSCComponent)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.grpTransformedSpectra, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.grpOriginalSpectra, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 265);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(410, 250);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // grpTransformedSpectra
            // 
            this.grpTransformedSpectra.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpTransformedSpectra.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpTransformedSpectra.Location = new System.Drawing.Point(3, 128);
            this.grpTransformedSpectra.Name = "grpTransformedSpectra";
            this.grpTransformedSpectra.Size = new System.Drawing.Size(404, 119);
            this.grpTransformedSpectra.TabIndex = 1;
            this.grpTransformedSpectra.TabStop = false;
            this.grpTransformedSpectra.Text = "Transformed Spectra";
            // 
            // grpOriginalSpectra
            // 
            this.grpOriginalSpectra.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpOriginalSpectra.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpOriginalSpectra.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpOriginalSpectra.Location = new System.Drawing.Point(3, 3);
            this.grpOriginalSpectra.Name = "grpOriginalSpectra";
            this.grpOriginalSpectra.Size = new System.Drawing.Size(404, 119);
            this.grpOriginalSpectra.TabIndex = 0;
            this.grpOriginalSpectra.TabStop = false;
            this.grpOriginalSpectra.Text = "Original Spectra";
            // 
            // chkPreview
            // 
            this.chkPreview.AutoSize = true;
            this.chkPreview.Location = new System.Drawing.Point(11, 242);
            this.chkPreview.Name = "chkPreview";
            this.chkPreview.Size = new System.Drawing.Size(92, 17);
            this.chkPreview.TabIndex = 1;
            this.chkPreview.Text = "&Preview result";
            this.chkPreview.UseVisualStyleBackColor = true;
            this.chkPreview.CheckedChanged += new System.EventHandler(this.chkPreview_CheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(142, 522);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 25);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(219, 522);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // dataSelectorY
            // 
            this.dataSelectorY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataSelectorY.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelectorY.EnableColumnRange = true;
            this.dataSelectorY.EnableMatrix = true;
            this.dataSelectorY.EnableRowRange = true;
            this.dataSelectorY.GroupText = "Predicted Variables Y";
            this.dataSelectorY.IsExpertMode = true;
            this.dataSelectorY.KeepOutVisible = false;
            this.dataSelectorY.Location = new System.Drawing.Point(6, 92);
            this.dataSelectorY.Name = "dataSelectorY";
            this.dataSelectorY.SelectedColumnRange = null;
            this.dataSelectorY.SelectedRowRange = null;
            this.dataSelectorY.Size = new System.Drawing.Size(385, 75);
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
            this.dataSelectorX.GroupText = "Predictor Variables (X)";
            this.dataSelectorX.IsExpertMode = true;
            this.dataSelectorX.KeepOutVisible = false;
            this.dataSelectorX.Location = new System.Drawing.Point(6, 6);
            this.dataSelectorX.Name = "dataSelectorX";
            this.dataSelectorX.SelectedColumnRange = null;
            this.dataSelectorX.SelectedRowRange = null;
            this.dataSelectorX.Size = new System.Drawing.Size(385, 75);
            this.dataSelectorX.TabIndex = 0;
            // 
            // chkExistingModel
            // 
            this.chkExistingModel.AutoSize = true;
            this.chkExistingModel.Location = new System.Drawing.Point(6, 181);
            this.chkExistingModel.Name = "chkExistingModel";
            this.chkExistingModel.Size = new System.Drawing.Size(149, 17);
            this.chkExistingModel.TabIndex = 2;
            this.chkExistingModel.Text = "Use existing OSC  &Model: ";
            this.chkExistingModel.UseVisualStyleBackColor = true;
            this.chkExistingModel.CheckedChanged += new System.EventHandler(this.chkExistingModel_CheckedChanged);
            // 
            // cmbExistingModel
            // 
            this.cmbExistingModel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbExistingModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExistingModel.Enabled = false;
            this.cmbExistingModel.FormattingEnabled = true;
            this.cmbExistingModel.Location = new System.Drawing.Point(154, 181);
            this.cmbExistingModel.Name = "cmbExistingModel";
            this.cmbExistingModel.Size = new System.Drawing.Size(242, 21);
            this.cmbExistingModel.TabIndex = 3;
            this.cmbExistingModel.SelectedIndexChanged += new System.EventHandler(this.cmbExistingModel_SelectedIndexChanged);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.Inputs);
            this.tabControl.Controls.Add(this.Options);
            this.tabControl.Location = new System.Drawing.Point(11, 3);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(410, 235);
            this.tabControl.TabIndex = 0;
            // 
            // Inputs
            // 
            this.Inputs.Controls.Add(this.cmbExistingModel);
            this.Inputs.Controls.Add(this.chkExistingModel);
            this.Inputs.Controls.Add(this.dataSelectorY);
            this.Inputs.Controls.Add(this.dataSelectorX);
            this.Inputs.Location = new System.Drawing.Point(4, 22);
            this.Inputs.Name = "Inputs";
            this.Inputs.Padding = new System.Windows.Forms.Padding(3);
            this.Inputs.Size = new System.Drawing.Size(402, 209);
            this.Inputs.TabIndex = 0;
            this.Inputs.Text = "Inputs";
            this.Inputs.UseVisualStyleBackColor = true;
            // 
            // Options
            // 
            this.Options.Controls.Add(this.grpShowOutput);
            this.Options.Controls.Add(this.grpParameters);
            this.Options.Location = new System.Drawing.Point(4, 22);
            this.Options.Name = "Options";
            this.Options.Padding = new System.Windows.Forms.Padding(3);
            this.Options.Size = new System.Drawing.Size(402, 209);
            this.Options.TabIndex = 1;
            this.Options.Text = "Options";
            this.Options.UseVisualStyleBackColor = true;
            // 
            // grpShowOutput
            // 
            this.grpShowOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpShowOutput.Controls.Add(this.chkShowLoadings);
            this.grpShowOutput.Controls.Add(this.chkShowScores);
            this.grpShowOutput.Controls.Add(this.chkShowWeights);
            this.grpShowOutput.Location = new System.Drawing.Point(18, 103);
            this.grpShowOutput.Name = "grpShowOutput";
            this.grpShowOutput.Size = new System.Drawing.Size(374, 99);
            this.grpShowOutput.TabIndex = 1;
            this.grpShowOutput.TabStop = false;
            this.grpShowOutput.Text = "Show Outputs";
            // 
            // chkShowLoadings
            // 
            this.chkShowLoadings.AutoSize = true;
            this.chkShowLoadings.Checked = true;
            this.chkShowLoadings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowLoadings.Location = new System.Drawing.Point(18, 80);
            this.chkShowLoadings.Name = "chkShowLoadings";
            this.chkShowLoadings.Size = new System.Drawing.Size(99, 17);
            this.chkShowLoadings.TabIndex = 2;
            this.chkShowLoadings.Text = "Show &Loadings";
            this.chkShowLoadings.UseVisualStyleBackColor = true;
            this.chkShowLoadings.CheckedChanged += new System.EventHandler(this.chkShowLoadings_CheckedChanged);
            // 
            // chkShowScores
            // 
            this.chkShowScores.AutoSize = true;
            this.chkShowScores.Location = new System.Drawing.Point(18, 52);
            this.chkShowScores.Name = "chkShowScores";
            this.chkShowScores.Size = new System.Drawing.Size(89, 17);
            this.chkShowScores.TabIndex = 1;
            this.chkShowScores.Text = "Show &Scores";
            this.chkShowScores.UseVisualStyleBackColor = true;
            this.chkShowScores.CheckedChanged += new System.EventHandler(this.chkShowScores_CheckedChanged);
            // 
            // chkShowWeights
            // 
            this.chkShowWeights.AutoSize = true;
            this.chkShowWeights.Checked = true;
            this.chkShowWeights.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowWeights.Location = new System.Drawing.Point(18, 24);
            this.chkShowWeights.Name = "chkShowWeights";
            this.chkShowWeights.Size = new System.Drawing.Size(95, 17);
            this.chkShowWeights.TabIndex = 0;
            this.chkShowWeights.Text = "Show &Weights";
            this.chkShowWeights.UseVisualStyleBackColor = true;
            this.chkShowWeights.CheckedChanged += new System.EventHandler(this.chkShowWeights_CheckedChanged);
            // 
            // grpParameters
            // 
            this.grpParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpParameters.Controls.Add(this.txtMaxIterNum);
            this.grpParameters.Controls.Add(this.label1);
            this.grpParameters.Controls.Add(this.label2);
            this.grpParameters.Controls.Add(this.label3);
            this.grpParameters.Controls.Add(this.nupdnTolarance);
            this.grpParameters.Controls.Add(this.nupdnOSCComponent);
            this.grpParameters.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpParameters.Location = new System.Drawing.Point(18, 5);
            this.grpParameters.Name = "grpParameters";
            this.grpParameters.Size = new System.Drawing.Size(374, 95);
            this.grpParameters.TabIndex = 0;
            this.grpParameters.TabStop = false;
            this.grpParameters.Text = "Parameters";
            // 
            // txtMaxIterNum
            // 
            this.txtMaxIterNum.Location = new System.Drawing.Point(212, 43);
            this.txtMaxIterNum.Name = "txtMaxIterNum";
            this.txtMaxIterNum.Size = new System.Drawing.Size(47, 20);
            this.txtMaxIterNum.TabIndex = 3;
            this.txtMaxIterNum.Text = "50";
            this.txtMaxIterNum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMaximumIter_KeyPress);
            this.txtMaxIterNum.TextChanged += new System.EventHandler(this.txtMaxIterNum_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 71);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(127, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "&X Variance Tolerance (%)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(22, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(132, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "&Maximum Iteration Number";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(22, 17);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(138, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "&Number of OSC Component";
            // 
            // nupdnTolarance
            // 
            this.nupdnTolarance.Location = new System.Drawing.Point(211, 70);
            this.nupdnTolarance.Minimum = new decimal(new int[] {
            80,
            0,
            0,
            0});
            this.nupdnTolarance.Name = "nupdnTolarance";
            this.nupdnTolarance.Size = new System.Drawing.Size(47, 20);
            this.nupdnTolarance.TabIndex = 5;
            this.nupdnTolarance.Value = new decimal(new int[] {
            95,
            0,
            0,
            0});
            // 
            // nupdnOSCComponent
            // 
            this.nupdnOSCComponent.Location = new System.Drawing.Point(213, 16);
            this.nupdnOSCComponent.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnOSCComponent.Name = "nupdnOSCComponent";
            this.nupdnOSCComponent.Size = new System.Drawing.Size(47, 20);
            this.nupdnOSCComponent.TabIndex = 1;
            this.nupdnOSCComponent.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // frmOSC
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 551);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkPreview);
            this.Controls.Add(this.tableLayoutPanel1);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(8, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 310);
            this.Name = "frmOSC";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Orthogonal Signal Correction";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.frmOSC_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.Inputs.ResumeLayout(false);
            this.Inputs.PerformLayout();
            this.Options.ResumeLayout(false);
            this.grpShowOutput.ResumeLayout(false);
            this.grpShowOutput.PerformLayout();
            this.grpParameters.ResumeLayout(false);
            this.grpParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnTolarance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnOSCComponent)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox grpTransformedSpectra;
        private System.Windows.Forms.GroupBox grpOriginalSpectra;
        private System.Windows.Forms.CheckBox chkPreview;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private ELROTIA.Components.UnscDataSelector dataSelectorX;
        private ELROTIA.Components.UnscDataSelector dataSelectorY;
        private System.Windows.Forms.CheckBox chkExistingModel;
        private System.Windows.Forms.ComboBox cmbExistingModel;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage Inputs;
        private System.Windows.Forms.TabPage Options;
        private System.Windows.Forms.GroupBox grpParameters;
        private System.Windows.Forms.TextBox txtMaxIterNum;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private Interfaces.NumericControl nupdnTolarance;
        private Interfaces.NumericControl nupdnOSCComponent;
        private System.Windows.Forms.GroupBox grpShowOutput;
        private System.Windows.Forms.CheckBox chkShowLoadings;
        private System.Windows.Forms.CheckBox chkShowScores;
        private System.Windows.Forms.CheckBox chkShowWeights;
    }
}
