namespace ELROTIA.Plugins.Transform
{
    partial class frmBaseline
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
            this.grpMethod = new System.Windows.Forms.GroupBox();
            this.chkLinearBaselineCorrection = new System.Windows.Forms.CheckBox();
            this.chkBaselineOffset = new System.Windows.Forms.CheckBox();
            this.lblBaselineMethod = new System.Windows.Forms.Label();
            this.grpBaselineCorrectionVariables = new System.Windows.Forms.GroupBox();
            this.nupdnSecondVariable = new ELROTIA.Interfaces.NumericControl();
            this.nupdnFirstVariable = new ELROTIA.Interfaces.NumericControl();
            this.lblSecondVariable = new System.Windows.Forms.Label();
            this.lblFirstVariable = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grpOriginalSpectra = new System.Windows.Forms.GroupBox();
            this.grpTransformedSpectra = new System.Windows.Forms.GroupBox();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            this.grpMethod.SuspendLayout();
            this.grpBaselineCorrectionVariables.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnSecondVariable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnFirstVariable)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpMethod
            // 
            this.grpMethod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpMethod.Controls.Add(this.chkLinearBaselineCorrection);
            this.grpMethod.Controls.Add(this.chkBaselineOffset);
            this.grpMethod.Controls.Add(this.lblBaselineMethod);
            this.grpMethod.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpMethod.Location = new System.Drawing.Point(9, 104);
            this.grpMethod.Name = "grpMethod";
            this.grpMethod.Size = new System.Drawing.Size(230, 95);
            this.grpMethod.TabIndex = 1;
            this.grpMethod.TabStop = false;
            this.grpMethod.Text = "Method";
            // 
            // chkLinearBaselineCorrection
            // 
            this.chkLinearBaselineCorrection.AutoSize = true;
            this.chkLinearBaselineCorrection.Checked = true;
            this.chkLinearBaselineCorrection.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLinearBaselineCorrection.Location = new System.Drawing.Point(18, 65);
            this.chkLinearBaselineCorrection.Name = "chkLinearBaselineCorrection";
            this.chkLinearBaselineCorrection.Size = new System.Drawing.Size(147, 17);
            this.chkLinearBaselineCorrection.TabIndex = 2;
            this.chkLinearBaselineCorrection.Text = "Li&near baseline correction";
            this.chkLinearBaselineCorrection.UseVisualStyleBackColor = true;
            // 
            // chkBaselineOffset
            // 
            this.chkBaselineOffset.AutoSize = true;
            this.chkBaselineOffset.Checked = true;
            this.chkBaselineOffset.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBaselineOffset.Location = new System.Drawing.Point(18, 42);
            this.chkBaselineOffset.Name = "chkBaselineOffset";
            this.chkBaselineOffset.Size = new System.Drawing.Size(95, 17);
            this.chkBaselineOffset.TabIndex = 1;
            this.chkBaselineOffset.Text = "&Baseline offset";
            this.chkBaselineOffset.UseVisualStyleBackColor = true;
            // 
            // lblBaselineMethod
            // 
            this.lblBaselineMethod.AutoSize = true;
            this.lblBaselineMethod.Location = new System.Drawing.Point(9, 21);
            this.lblBaselineMethod.Name = "lblBaselineMethod";
            this.lblBaselineMethod.Size = new System.Drawing.Size(214, 13);
            this.lblBaselineMethod.TabIndex = 0;
            this.lblBaselineMethod.Text = "How do you want to transform the baseline?";
            // 
            // grpBaselineCorrectionVariables
            // 
            this.grpBaselineCorrectionVariables.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grpBaselineCorrectionVariables.Controls.Add(this.nupdnSecondVariable);
            this.grpBaselineCorrectionVariables.Controls.Add(this.nupdnFirstVariable);
            this.grpBaselineCorrectionVariables.Controls.Add(this.lblSecondVariable);
            this.grpBaselineCorrectionVariables.Controls.Add(this.lblFirstVariable);
            this.grpBaselineCorrectionVariables.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpBaselineCorrectionVariables.Location = new System.Drawing.Point(243, 104);
            this.grpBaselineCorrectionVariables.Name = "grpBaselineCorrectionVariables";
            this.grpBaselineCorrectionVariables.Size = new System.Drawing.Size(176, 95);
            this.grpBaselineCorrectionVariables.TabIndex = 2;
            this.grpBaselineCorrectionVariables.TabStop = false;
            this.grpBaselineCorrectionVariables.Text = "Baseline End Variables";
            // 
            // nupdnSecondVariable
            // 
            this.nupdnSecondVariable.Location = new System.Drawing.Point(97, 55);
            this.nupdnSecondVariable.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnSecondVariable.Name = "nupdnSecondVariable";
            this.nupdnSecondVariable.Size = new System.Drawing.Size(53, 20);
            this.nupdnSecondVariable.TabIndex = 3;
            this.nupdnSecondVariable.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // nupdnFirstVariable
            // 
            this.nupdnFirstVariable.Location = new System.Drawing.Point(97, 24);
            this.nupdnFirstVariable.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnFirstVariable.Name = "nupdnFirstVariable";
            this.nupdnFirstVariable.Size = new System.Drawing.Size(53, 20);
            this.nupdnFirstVariable.TabIndex = 1;
            this.nupdnFirstVariable.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblSecondVariable
            // 
            this.lblSecondVariable.AutoSize = true;
            this.lblSecondVariable.Location = new System.Drawing.Point(9, 57);
            this.lblSecondVariable.Name = "lblSecondVariable";
            this.lblSecondVariable.Size = new System.Drawing.Size(67, 13);
            this.lblSecondVariable.TabIndex = 2;
            this.lblSecondVariable.Text = "&Last variable";
            // 
            // lblFirstVariable
            // 
            this.lblFirstVariable.AutoSize = true;
            this.lblFirstVariable.Location = new System.Drawing.Point(9, 26);
            this.lblFirstVariable.Name = "lblFirstVariable";
            this.lblFirstVariable.Size = new System.Drawing.Size(66, 13);
            this.lblFirstVariable.TabIndex = 0;
            this.lblFirstVariable.Text = "&First variable";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(140, 503);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 503);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.grpOriginalSpectra, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpTransformedSpectra, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(9, 237);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(410, 250);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // grpOriginalSpectra
            // 
            this.grpOriginalSpectra.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpOriginalSpectra.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpOriginalSpectra.Location = new System.Drawing.Point(3, 3);
            this.grpOriginalSpectra.Name = "grpOriginalSpectra";
            this.grpOriginalSpectra.Size = new System.Drawing.Size(404, 119);
            this.grpOriginalSpectra.TabIndex = 0;
            this.grpOriginalSpectra.TabStop = false;
            this.grpOriginalSpectra.Text = "Original Spectra";
            // 
            // grpTransformedSpectra
            // 
            this.grpTransformedSpectra.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpTransformedSpectra.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpTransformedSpectra.Location = new System.Drawing.Point(3, 128);
            this.grpTransformedSpectra.Name = "grpTransformedSpectra";
            this.grpTransformedSpectra.Size = new System.Drawing.Size(404, 119);
            this.grpTransformedSpectra.TabIndex = 1;
            this.grpTransformedSpectra.TabStop = false;
            this.grpTransformedSpectra.Text = "Transformed Spectra";
            // 
            // chkPreview
            // 
            this.chkPreview.AutoSize = true;
            this.chkPreview.Location = new System.Drawing.Point(9, 211);
            this.chkPreview.Name = "chkPreview";
            this.chkPreview.Size = new System.Drawing.Size(92, 17);
            this.chkPreview.TabIndex = 3;
            this.chkPreview.Text = "&Preview result";
            this.toolTipProvider.SetToolTip(this.chkPreview, "Preview original and transformed spectra");
            this.chkPreview.UseVisualStyleBackColor = true;
            this.chkPreview.CheckedChanged += new System.EventHandler(this.chkPreview_CheckedChanged);
            // 
            // toolTipProvider
            // 
            this.toolTipProvider.IsBalloon = true;
            this.toolTipProvider.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTipProvider.ToolTipTitle = "Baseline";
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
            this.unscDataSelector.Location = new System.Drawing.Point(9, 11);
            this.unscDataSelector.Name = "unscDataSelector";
            this.unscDataSelector.SelectedColumnRange = null;
            this.unscDataSelector.SelectedRowRange = null;
            this.unscDataSelector.Size = new System.Drawing.Size(410, 75);
            this.unscDataSelector.TabIndex = 0;
            // 
            // frmBaseline
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 534);
            this.Controls.Add(this.unscDataSelector);
            this.Controls.Add(this.chkPreview);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpBaselineCorrectionVariables);
            this.Controls.Add(this.grpMethod);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 272);
            this.Name = "frmBaseline";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Baseline";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.frmBaseline_Load);
            this.grpMethod.ResumeLayout(false);
            this.grpMethod.PerformLayout();
            this.grpBaselineCorrectionVariables.ResumeLayout(false);
            this.grpBaselineCorrectionVariables.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnSecondVariable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnFirstVariable)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpMethod;
        private System.Windows.Forms.GroupBox grpBaselineCorrectionVariables;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblBaselineMethod;
        private System.Windows.Forms.CheckBox chkLinearBaselineCorrection;
        private System.Windows.Forms.CheckBox chkBaselineOffset;
        private System.Windows.Forms.Label lblSecondVariable;
        private System.Windows.Forms.Label lblFirstVariable;
        private ELROTIA.Interfaces.NumericControl nupdnFirstVariable;
        private ELROTIA.Interfaces.NumericControl nupdnSecondVariable;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox grpOriginalSpectra;
        private System.Windows.Forms.GroupBox grpTransformedSpectra;
        private ELROTIA.Components.UnscDataSelector unscDataSelector;
        private System.Windows.Forms.CheckBox chkPreview;
        private System.Windows.Forms.ToolTip toolTipProvider;
    }
}
