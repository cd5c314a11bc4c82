namespace ELROTIA.Plugins.MatrixViewer
{
    partial class frmEvenlyDistributedSamples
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
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.rbtnMinMax = new System.Windows.Forms.RadioButton();
            this.rbtnClasses = new System.Windows.Forms.RadioButton();
            this.gridControl = new System.Windows.Forms.DataGridView();
            this.colPC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMinMax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(78, 221);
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
            this.btnCancel.Location = new System.Drawing.Point(159, 221);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // rbtnMinMax
            // 
            this.rbtnMinMax.AutoSize = true;
            this.rbtnMinMax.Location = new System.Drawing.Point(12, 12);
            this.rbtnMinMax.Name = "rbtnMinMax";
            this.rbtnMinMax.Size = new System.Drawing.Size(67, 17);
            this.rbtnMinMax.TabIndex = 0;
            this.rbtnMinMax.TabStop = true;
            this.rbtnMinMax.Text = "&Min/Max";
            this.rbtnMinMax.UseVisualStyleBackColor = true;
            this.rbtnMinMax.CheckedChanged += new System.EventHandler(this.rbtnMinMax_CheckedChanged);
            // 
            // rbtnClasses
            // 
            this.rbtnClasses.AutoSize = true;
            this.rbtnClasses.Location = new System.Drawing.Point(95, 12);
            this.rbtnClasses.Name = "rbtnClasses";
            this.rbtnClasses.Size = new System.Drawing.Size(61, 17);
            this.rbtnClasses.TabIndex = 1;
            this.rbtnClasses.TabStop = true;
            this.rbtnClasses.Text = "&Classes";
            this.rbtnClasses.UseVisualStyleBackColor = true;
            this.rbtnClasses.CheckedChanged += new System.EventHandler(this.rbtnClasses_CheckedChanged);
            // 
            // gridControl
            // 
            this.gridControl.AllowUserToAddRows = false;
            this.gridControl.AllowUserToDeleteRows = false;
            this.gridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControl.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridControl.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPC,
            this.colMinMax});
            this.gridControl.Location = new System.Drawing.Point(12, 35);
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(288, 180);
            this.gridControl.TabIndex = 2;
            this.gridControl.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.gridControl_CellValidating);
            // 
            // colPC
            // 
            this.colPC.HeaderText = "PC no";
            this.colPC.Name = "colPC";
            this.colPC.ReadOnly = true;
            this.colPC.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colMinMax
            // 
            this.colMinMax.HeaderText = "Number of min/max";
            this.colMinMax.Name = "colMinMax";
            this.colMinMax.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colMinMax.Width = 150;
            // 
            // frmEvenlyDistributedSamples
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(312, 256);
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.rbtnClasses);
            this.Controls.Add(this.rbtnMinMax);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 290);
            this.Name = "frmEvenlyDistributedSamples";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Evenly Distributed Samples";
            this.Shown += new System.EventHandler(this.OnShown);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.RadioButton rbtnMinMax;
        private System.Windows.Forms.RadioButton rbtnClasses;
        private System.Windows.Forms.DataGridView gridControl;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPC;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMinMax;
    }
}
