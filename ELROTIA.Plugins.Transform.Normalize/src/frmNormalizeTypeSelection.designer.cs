namespace ELROTIA.Plugins.Transform
{
    using Interfaces;
    using Components;

    partial class frmNormalizeTypeSelection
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

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbtnArea;
        private System.Windows.Forms.RadioButton rbtnRange;
        private System.Windows.Forms.RadioButton rbtnMax;
        private System.Windows.Forms.RadioButton rbtnMean;
        private System.Windows.Forms.RadioButton rbtnUnit;
        private System.Windows.Forms.RadioButton rdoPeak;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private NumericControl updownPeak;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox chkPreview;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlOriginalSpectra;
        private System.Windows.Forms.Panel pnlNormalizedSpectra;
        private System.Windows.Forms.ToolTip toolTipProvider;
        private UnscDataSelector unscDataSelector;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.updownPeak = new ELROTIA.Interfaces.NumericControl();
            this.rbtnArea = new System.Windows.Forms.RadioButton();
            this.rbtnRange = new System.Windows.Forms.RadioButton();
            this.rbtnMax = new System.Windows.Forms.RadioButton();
            this.rbtnMean = new System.Windows.Forms.RadioButton();
            this.rbtnUnit = new System.Windows.Forms.RadioButton();
            this.rdoPeak = new System.Windows.Forms.RadioButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.pnlNormalizedSpectra = new System.Windows.Forms.Panel();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.pnlOriginalSpectra = new System.Windows.Forms.Panel();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updownPeak)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.updownPeak);
            this.groupBox1.Controls.Add(this.rbtnArea);
            this.groupBox1.Controls.Add(this.rbtnRange);
            this.groupBox1.Controls.Add(this.rbtnMax);
            this.groupBox1.Controls.Add(this.rbtnMean);
            this.groupBox1.Controls.Add(this.rbtnUnit);
            this.groupBox1.Controls.Add(this.rdoPeak);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox1.Location = new System.Drawing.Point(11, 94);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(410, 102);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Type";
            // 
            // updownPeak
            // 
            this.updownPeak.Location = new System.Drawing.Point(322, 68);
            this.updownPeak.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.updownPeak.Name = "updownPeak";
            this.updownPeak.Size = new System.Drawing.Size(54, 20);
            this.updownPeak.TabIndex = 6;
            this.updownPeak.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.updownPeak.ValueChanged += new System.EventHandler(this.updownPeak_ValueChanged);
            // 
            // rbtnArea
            // 
            this.rbtnArea.AutoSize = true;
            this.rbtnArea.Location = new System.Drawing.Point(19, 22);
            this.rbtnArea.Name = "rdoArea";
            this.rbtnArea.Size = new System.Drawing.Size(111, 17);
            this.rbtnArea.TabIndex = 0;
            this.rbtnArea.TabStop = true;
            this.rbtnArea.Text = "&Area normalization";
            this.rbtnArea.UseVisualStyleBackColor = true;
            // 
            // rbtnRange
            // 
            this.rbtnRange.AutoSize = true;
            this.rbtnRange.Location = new System.Drawing.Point(202, 46);
            this.rbtnRange.Name = "rdoRange";
            this.rbtnRange.Size = new System.Drawing.Size(121, 17);
            this.rbtnRange.TabIndex = 4;
            this.rbtnRange.TabStop = true;
            this.rbtnRange.Text = "&Range normalization";
            this.rbtnRange.UseVisualStyleBackColor = true;
            // 
            // rbtnMax
            // 
            this.rbtnMax.AutoSize = true;
            this.rbtnMax.Location = new System.Drawing.Point(202, 22);
            this.rbtnMax.Name = "rdoMax";
            this.rbtnMax.Size = new System.Drawing.Size(133, 17);
            this.rbtnMax.TabIndex = 3;
            this.rbtnMax.TabStop = true;
            this.rbtnMax.Text = "Ma&ximum normalization";
            this.rbtnMax.UseVisualStyleBackColor = true;
            // 
            // rbtnMean
            // 
            this.rbtnMean.AutoSize = true;
            this.rbtnMean.Location = new System.Drawing.Point(19, 70);
            this.rbtnMean.Name = "rdoMean";
            this.rbtnMean.Size = new System.Drawing.Size(116, 17);
            this.rbtnMean.TabIndex = 2;
            this.rbtnMean.TabStop = true;
            this.rbtnMean.Text = "&Mean normalization";
            this.rbtnMean.UseVisualStyleBackColor = true;
            // 
            // rbtnUnit
            // 
            this.rbtnUnit.AutoSize = true;
            this.rbtnUnit.Location = new System.Drawing.Point(19, 46);
            this.rbtnUnit.Name = "rdoUnit";
            this.rbtnUnit.Size = new System.Drawing.Size(141, 17);
            this.rbtnUnit.TabIndex = 1;
            this.rbtnUnit.TabStop = true;
            this.rbtnUnit.Text = "&Unit vector normalization";
            this.rbtnUnit.UseVisualStyleBackColor = true;
            // 
            // rdoPeak
            // 
            this.rdoPeak.AutoSize = true;
            this.rdoPeak.Location = new System.Drawing.Point(202, 70);
            this.rdoPeak.Name = "rdoPeak";
            this.rdoPeak.Size = new System.Drawing.Size(114, 17);
            this.rdoPeak.TabIndex = 5;
            this.rdoPeak.TabStop = true;
            this.rdoPeak.Text = "Pea&k normalization";
            this.rdoPeak.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(221, 493);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(136, 493);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.pnlNormalizedSpectra);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox3.Location = new System.Drawing.Point(3, 128);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(404, 119);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Transformed Spectra";
            // 
            // pnlNormalizedSpectra
            // 
            this.pnlNormalizedSpectra.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNormalizedSpectra.Location = new System.Drawing.Point(3, 16);
            this.pnlNormalizedSpectra.Name = "pnlNormalizedSpectra";
            this.pnlNormalizedSpectra.Size = new System.Drawing.Size(398, 100);
            this.pnlNormalizedSpectra.TabIndex = 0;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.pnlOriginalSpectra);
            this.groupBox4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox4.Location = new System.Drawing.Point(3, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(404, 119);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Original Spectra";
            // 
            // pnlOriginalSpectra
            // 
            this.pnlOriginalSpectra.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOriginalSpectra.Location = new System.Drawing.Point(3, 16);
            this.pnlOriginalSpectra.Name = "pnlOriginalSpectra";
            this.pnlOriginalSpectra.Size = new System.Drawing.Size(398, 100);
            this.pnlOriginalSpectra.TabIndex = 0;
            // 
            // chkPreview
            // 
            this.chkPreview.AutoSize = true;
            this.chkPreview.Location = new System.Drawing.Point(11, 206);
            this.chkPreview.Name = "chkPreview";
            this.chkPreview.Size = new System.Drawing.Size(92, 17);
            this.chkPreview.TabIndex = 2;
            this.chkPreview.Text = "&Preview result";
            this.toolTipProvider.SetToolTip(this.chkPreview, "Preview original and transformed spectra");
            this.chkPreview.UseVisualStyleBackColor = true;
            this.chkPreview.CheckStateChanged += new System.EventHandler(this.OnCheckPreview);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.groupBox3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox4, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(11, 233);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(410, 250);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // toolTipProvider
            // 
            this.toolTipProvider.IsBalloon = true;
            this.toolTipProvider.ShowAlways = true;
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
            this.unscDataSelector.Location = new System.Drawing.Point(11, 9);
            this.unscDataSelector.Name = "unscDataSelector";
            this.unscDataSelector.SelectedColumnRange = null;
            this.unscDataSelector.SelectedRowRange = null;
            this.unscDataSelector.Size = new System.Drawing.Size(410, 75);
            this.unscDataSelector.TabIndex = 0;
            // 
            // frmNormalizeTypeSelection
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 530);
            this.Controls.Add(this.unscDataSelector);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.chkPreview);
            this.Controls.Add(this.groupBox1);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 272);
            this.Name = "frmNormalizeTypeSelection";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Normalize";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.frmNormalizeTypeSelection_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updownPeak)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
