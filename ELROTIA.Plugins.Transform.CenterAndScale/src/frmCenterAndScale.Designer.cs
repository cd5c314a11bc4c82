namespace ELROTIA.Plugins.Transform
{
    partial class frmCenterAndScale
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
            this.grpTransformation = new System.Windows.Forms.GroupBox();
            this.cmbScale = new System.Windows.Forms.ComboBox();
            this.lblScale = new System.Windows.Forms.Label();
            this.lblCenter = new System.Windows.Forms.Label();
            this.cmbCenter = new System.Windows.Forms.ComboBox();            
            this.chkSpheredata = new System.Windows.Forms.CheckBox();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grpOriginalSpectra = new System.Windows.Forms.GroupBox();
            this.grpTransformedSpectra = new System.Windows.Forms.GroupBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            this.grpTransformation.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpTransformation
            // 
            this.grpTransformation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grpTransformation.Controls.Add(this.cmbScale);
            this.grpTransformation.Controls.Add(this.lblScale);
            this.grpTransformation.Controls.Add(this.lblCenter);
            this.grpTransformation.Controls.Add(this.cmbCenter);            
			this.grpTransformation.Controls.Add(this.chkSpheredata);
            this.grpTransformation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpTransformation.Location = new System.Drawing.Point(11, 98);
            this.grpTransformation.Name = "grpTransformation";
            this.grpTransformation.Size = new System.Drawing.Size(410, 91);
            this.grpTransformation.TabIndex = 1;
            this.grpTransformation.TabStop = false;
            this.grpTransformation.Text = "Transformation";
            // 
            // cmbScale
            // 
            this.cmbScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbScale.FormattingEnabled = true;
            this.cmbScale.Items.AddRange(new object[] {
            "No scaling",
            "Standard deviation",
            "Interquartile range",
            "Range"});
            this.cmbScale.Location = new System.Drawing.Point(71, 53);
            this.cmbScale.Name = "cmbScale";
            this.cmbScale.Size = new System.Drawing.Size(121, 21);
            this.cmbScale.TabIndex = 8;
            // 
            // lblScale
            // 
            this.lblScale.AutoSize = true;
            this.lblScale.Location = new System.Drawing.Point(27, 56);
            this.lblScale.Name = "lblScale";
            this.lblScale.Size = new System.Drawing.Size(34, 13);
            this.lblScale.TabIndex = 7;
            this.lblScale.Text = "Scale";
            // 
            // lblCenter
            // 
            this.lblCenter.AutoSize = true;
            this.lblCenter.Location = new System.Drawing.Point(27, 27);
            this.lblCenter.Name = "lblCenter";
            this.lblCenter.Size = new System.Drawing.Size(38, 13);
            this.lblCenter.TabIndex = 6;
            this.lblCenter.Text = "Center";
            // 
            // cmbCenter
            // 
            this.cmbCenter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCenter.FormattingEnabled = true;
            this.cmbCenter.Items.AddRange(new object[] {
            "No centering",
            "Mean",
            "Median",
            "Minimum"});
            this.cmbCenter.Location = new System.Drawing.Point(71, 24);
            this.cmbCenter.Name = "cmbCenter";
            this.cmbCenter.Size = new System.Drawing.Size(121, 21);
            this.cmbCenter.TabIndex = 5;
            // 
            // chkSpheredata
            // 
            this.chkSpheredata.AutoSize = true;
            this.chkSpheredata.Location = new System.Drawing.Point(270, 26);
            this.chkSpheredata.Name = "chkSpheredata";
            this.chkSpheredata.Size = new System.Drawing.Size(67, 17);
            this.chkSpheredata.TabIndex = 4;
            this.chkSpheredata.Text = "&Spherize";
            this.toolTipProvider.SetToolTip(this.chkSpheredata, "Sphere Data");
            this.chkSpheredata.UseVisualStyleBackColor = true;
            // 
            // chkPreview
            // 
            this.chkPreview.AutoSize = true;
            this.chkPreview.Location = new System.Drawing.Point(11, 195);
            this.chkPreview.Name = "chkPreview";
            this.chkPreview.Size = new System.Drawing.Size(92, 17);
            this.chkPreview.TabIndex = 2;
            this.chkPreview.Text = "&Preview result";
            this.toolTipProvider.SetToolTip(this.chkPreview, "Preview original and transformed spectra");
            this.chkPreview.UseVisualStyleBackColor = true;
            this.chkPreview.CheckedChanged += new System.EventHandler(this.chkPreview_CheckedChanged);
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
            this.tableLayoutPanel1.Location = new System.Drawing.Point(11, 218);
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
            this.grpOriginalSpectra.TabIndex = 1;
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
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 478);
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
            this.btnOK.Location = new System.Drawing.Point(140, 478);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // toolTipProvider
            // 
            this.toolTipProvider.IsBalloon = true;
            this.toolTipProvider.ShowAlways = true;
            this.toolTipProvider.ToolTipTitle = "Center And Scale";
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
            this.unscDataSelector.Location = new System.Drawing.Point(11, 14);
            this.unscDataSelector.Name = "unscDataSelector";
            this.unscDataSelector.SelectedColumnRange = null;
            this.unscDataSelector.SelectedRowRange = null;
            this.unscDataSelector.Size = new System.Drawing.Size(410, 75);
            this.unscDataSelector.TabIndex = 0;
            // 
            // frmCenterAndScale
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 506);            
            this.Controls.Add(this.unscDataSelector);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.chkPreview);            
            this.Controls.Add(this.grpTransformation);            
			this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 260);
            this.Name = "frmCenterAndScale";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Center and Scale";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.frmCenterAndScale_Load);
            this.grpTransformation.ResumeLayout(false);
            this.grpTransformation.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion        

        private System.Windows.Forms.GroupBox grpTransformation;
        private System.Windows.Forms.CheckBox chkPreview;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox grpOriginalSpectra;
        private System.Windows.Forms.GroupBox grpTransformedSpectra;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ToolTip toolTipProvider;
        private ELROTIA.Components.UnscDataSelector unscDataSelector;
        private System.Windows.Forms.CheckBox chkSpheredata;		
		private System.Windows.Forms.ComboBox cmbScale;
        private System.Windows.Forms.Label lblScale;
        private System.Windows.Forms.Label lblCenter;
        private System.Windows.Forms.ComboBox cmbCenter;		
    }
}
