namespace ELROTIA.Plugins.Transform
{
    partial class frmDerivativeNorrisGap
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
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpParameters = new System.Windows.Forms.GroupBox();
            this.nupdnGapSize = new ELROTIA.Interfaces.NumericControl();
            this.lblGapSize = new System.Windows.Forms.Label();
            this.lblDerivativeOrder = new System.Windows.Forms.Label();
            this.cmbDerivativeOrder = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grpOriginalSpectra = new System.Windows.Forms.GroupBox();
            this.grpTransformedSpectra = new System.Windows.Forms.GroupBox();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            this.grpParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnGapSize)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(140, 469);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 469);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpParameters
            // 
            this.grpParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpParameters.Controls.Add(this.nupdnGapSize);
            this.grpParameters.Controls.Add(this.lblGapSize);
            this.grpParameters.Controls.Add(this.lblDerivativeOrder);
            this.grpParameters.Controls.Add(this.cmbDerivativeOrder);
            this.grpParameters.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpParameters.Location = new System.Drawing.Point(11, 92);
            this.grpParameters.Name = "grpParameters";
            this.grpParameters.Size = new System.Drawing.Size(410, 84);
            this.grpParameters.TabIndex = 1;
            this.grpParameters.TabStop = false;
            this.grpParameters.Text = "Parameters";
            // 
            // nupdnGapSize
            // 
            this.nupdnGapSize.Location = new System.Drawing.Point(166, 53);
            this.nupdnGapSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnGapSize.Name = "nupdnGapSize";
            this.nupdnGapSize.Size = new System.Drawing.Size(78, 20);
            this.nupdnGapSize.TabIndex = 3;
            this.nupdnGapSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblGapSize
            // 
            this.lblGapSize.AutoSize = true;
            this.lblGapSize.Location = new System.Drawing.Point(11, 54);
            this.lblGapSize.Name = "lblGapSize";
            this.lblGapSize.Size = new System.Drawing.Size(138, 13);
            this.lblGapSize.TabIndex = 2;
            this.lblGapSize.Text = "&Gap size (number of points):";
            // 
            // lblDerivativeOrder
            // 
            this.lblDerivativeOrder.AutoSize = true;
            this.lblDerivativeOrder.Location = new System.Drawing.Point(11, 26);
            this.lblDerivativeOrder.Name = "lblDerivativeOrder";
            this.lblDerivativeOrder.Size = new System.Drawing.Size(85, 13);
            this.lblDerivativeOrder.TabIndex = 0;
            this.lblDerivativeOrder.Text = "&Derivative order:";
            // 
            // cmbDerivativeOrder
            // 
            this.cmbDerivativeOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDerivativeOrder.Items.AddRange(new object[] {
            "First Derivative",
            "Second Derivative",
            "Third Derivative",
            "Fourth Derivative"});
            this.cmbDerivativeOrder.Location = new System.Drawing.Point(124, 22);
            this.cmbDerivativeOrder.Name = "cmbDerivativeOrder";
            this.cmbDerivativeOrder.Size = new System.Drawing.Size(120, 21);
            this.cmbDerivativeOrder.TabIndex = 1;
            this.toolTipProvider.SetToolTip(this.cmbDerivativeOrder, "Derivative order");
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.grpOriginalSpectra, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpTransformedSpectra, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(11, 209);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(410, 250);
            this.tableLayoutPanel1.TabIndex = 3;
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
            this.chkPreview.Location = new System.Drawing.Point(11, 184);
            this.chkPreview.Name = "chkPreview";
            this.chkPreview.Size = new System.Drawing.Size(92, 17);
            this.chkPreview.TabIndex = 2;
            this.chkPreview.Text = "&Preview result";
            this.toolTipProvider.SetToolTip(this.chkPreview, "Preview original and transformed spectra");
            this.chkPreview.UseVisualStyleBackColor = true;
            this.chkPreview.CheckedChanged += new System.EventHandler(this.chkPreview_CheckedChanged);
            // 
            // toolTipProvider
            // 
            this.toolTipProvider.IsBalloon = true;
            this.toolTipProvider.ShowAlways = true;
            this.toolTipProvider.ToolTipTitle = "Norris Gap Derivatives";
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
            // frmDerivativeNorrisGap
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 502);
            this.Controls.Add(this.unscDataSelector);
            this.Controls.Add(this.chkPreview);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.grpParameters);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 260);
            this.Name = "frmDerivativeNorrisGap";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Norris Gap Derivatives";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.frmDerivativeNorrisGap_Load);
            this.grpParameters.ResumeLayout(false);
            this.grpParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnGapSize)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpParameters;
        private System.Windows.Forms.Label lblGapSize;
        private System.Windows.Forms.Label lblDerivativeOrder;
        private System.Windows.Forms.ComboBox cmbDerivativeOrder;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox grpOriginalSpectra;
        private System.Windows.Forms.GroupBox grpTransformedSpectra;
        private System.Windows.Forms.CheckBox chkPreview;
        private System.Windows.Forms.ToolTip toolTipProvider;
        private ELROTIA.Interfaces.NumericControl nupdnGapSize;
        private ELROTIA.Components.UnscDataSelector unscDataSelector;
    }
}
