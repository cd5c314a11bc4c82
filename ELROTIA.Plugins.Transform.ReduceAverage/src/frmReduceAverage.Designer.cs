namespace ELROTIA.Plugins.Transform
{
    partial class frmReduceAverage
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
            this.nupdnReductionFactor = new ELROTIA.Interfaces.NumericControl();
            this.lblReductionFactor = new System.Windows.Forms.Label();
            this.grpReductionFactor = new System.Windows.Forms.GroupBox();
            this.grpReduceDir = new System.Windows.Forms.GroupBox();
            this.rbtnSamples = new System.Windows.Forms.RadioButton();
            this.rbtnVariables = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnReductionFactor)).BeginInit();
            this.grpReductionFactor.SuspendLayout();
            this.grpReduceDir.SuspendLayout();
            this.SuspendLayout();
            // 
            // nupdnReductionFactor
            // 
            this.nupdnReductionFactor.Location = new System.Drawing.Point(145, 24);
            this.nupdnReductionFactor.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nupdnReductionFactor.Name = "nupdnReductionFactor";
            this.nupdnReductionFactor.Size = new System.Drawing.Size(62, 20);
            this.nupdnReductionFactor.TabIndex = 1;
            this.nupdnReductionFactor.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nupdnReductionFactor.ValueChanged += new System.EventHandler(this.nupdnRedFactor_ValueChanged);
            // 
            // lblReductionFactor
            // 
            this.lblReductionFactor.AutoSize = true;
            this.lblReductionFactor.Location = new System.Drawing.Point(50, 26);
            this.lblReductionFactor.Name = "lblReductionFactor";
            this.lblReductionFactor.Size = new System.Drawing.Size(86, 13);
            this.lblReductionFactor.TabIndex = 0;
            this.lblReductionFactor.Text = "&Reduction factor";
            // 
            // grpReductionFactor
            // 
            this.grpReductionFactor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpReductionFactor.Controls.Add(this.nupdnReductionFactor);
            this.grpReductionFactor.Controls.Add(this.lblReductionFactor);
            this.grpReductionFactor.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpReductionFactor.Location = new System.Drawing.Point(164, 100);
            this.grpReductionFactor.Name = "grpReductionFactor";
            this.grpReductionFactor.Size = new System.Drawing.Size(257, 68);
            this.grpReductionFactor.TabIndex = 2;
            this.grpReductionFactor.TabStop = false;
            // 
            // grpReduceDir
            // 
            this.grpReduceDir.Controls.Add(this.rbtnSamples);
            this.grpReduceDir.Controls.Add(this.rbtnVariables);
            this.grpReduceDir.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpReduceDir.Location = new System.Drawing.Point(11, 100);
            this.grpReduceDir.Name = "grpReduceDir";
            this.grpReduceDir.Size = new System.Drawing.Size(145, 68);
            this.grpReduceDir.TabIndex = 1;
            this.grpReduceDir.TabStop = false;
            this.grpReduceDir.Text = "Reduce along";
            // 
            // rbtnSamples
            // 
            this.rbtnSamples.AutoSize = true;
            this.rbtnSamples.Location = new System.Drawing.Point(21, 40);
            this.rbtnSamples.Name = "rbtnSamples";
            this.rbtnSamples.Size = new System.Drawing.Size(65, 17);
            this.rbtnSamples.TabIndex = 1;
            this.rbtnSamples.TabStop = true;
            this.rbtnSamples.Text = "&Samples";
            this.rbtnSamples.UseVisualStyleBackColor = true;
            // 
            // rbtnVariables
            // 
            this.rbtnVariables.AutoSize = true;
            this.rbtnVariables.Location = new System.Drawing.Point(21, 19);
            this.rbtnVariables.Name = "rbtnVariables";
            this.rbtnVariables.Size = new System.Drawing.Size(68, 17);
            this.rbtnVariables.TabIndex = 0;
            this.rbtnVariables.TabStop = true;
            this.rbtnVariables.Text = "&Variables";
            this.rbtnVariables.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(136, 181);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(221, 181);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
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
            this.unscDataSelector.Location = new System.Drawing.Point(11, 12);
            this.unscDataSelector.Name = "unscDataSelector";
            this.unscDataSelector.SelectedColumnRange = null;
            this.unscDataSelector.SelectedRowRange = null;
            this.unscDataSelector.Size = new System.Drawing.Size(410, 75);
            this.unscDataSelector.TabIndex = 0;
            // 
            // frmReduceAverage
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 216);
            this.Controls.Add(this.unscDataSelector);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpReduceDir);
            this.Controls.Add(this.grpReductionFactor);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 250);
            this.Name = "frmReduceAverage";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Reduce Average";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.nupdnReductionFactor)).EndInit();
            this.grpReductionFactor.ResumeLayout(false);
            this.grpReductionFactor.PerformLayout();
            this.grpReduceDir.ResumeLayout(false);
            this.grpReduceDir.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ELROTIA.Interfaces.NumericControl nupdnReductionFactor;
        private System.Windows.Forms.Label lblReductionFactor;
        private System.Windows.Forms.GroupBox grpReductionFactor;
        private System.Windows.Forms.GroupBox grpReduceDir;
        private System.Windows.Forms.RadioButton rbtnSamples;
        private System.Windows.Forms.RadioButton rbtnVariables;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private ELROTIA.Components.UnscDataSelector unscDataSelector;

    }
}
