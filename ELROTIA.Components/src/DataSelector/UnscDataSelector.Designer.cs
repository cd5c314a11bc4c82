namespace ELROTIA.Components
{
    partial class UnscDataSelector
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmbMatrices = new System.Windows.Forms.ComboBox();
            this.cmbRows = new System.Windows.Forms.ComboBox();
            this.lblMatrix = new System.Windows.Forms.Label();
            this.lblRows = new System.Windows.Forms.Label();
            this.grpDataSelector = new System.Windows.Forms.GroupBox();
            this.pnlInfo = new System.Windows.Forms.Panel();
            this.lnkInfo = new System.Windows.Forms.LinkLabel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.tpnlRange = new System.Windows.Forms.TableLayoutPanel();
            this.cmbCols = new System.Windows.Forms.ComboBox();
            this.lblCol = new System.Windows.Forms.Label();
            this.btnSelectMatrix = new System.Windows.Forms.Button();
            this.tipUnscDataSelector = new System.Windows.Forms.ToolTip(this.components);
            this.btnDefineRange = new System.Windows.Forms.Button();
            this.grpDataSelector.SuspendLayout();
            this.pnlInfo.SuspendLayout();
            this.tpnlRange.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbMatrices
            // 
            this.cmbMatrices.AccessibleDescription = "Allows selection of matrix";
            this.cmbMatrices.AccessibleName = "Matrix selector";
            this.cmbMatrices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbMatrices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMatrices.FormattingEnabled = true;
            this.cmbMatrices.Location = new System.Drawing.Point(50, 14);
            this.cmbMatrices.Name = "cmbMatrices";
            this.cmbMatrices.Size = new System.Drawing.Size(335, 21);
            this.cmbMatrices.TabIndex = 1;
            this.cmbMatrices.SelectedIndexChanged += new System.EventHandler(this.cmbMatrices_SelectedIndexChanged);
            // 
            // cmbRows
            // 
            this.cmbRows.AccessibleDescription = "Allow selection of rows and creation of rowsets";
            this.cmbRows.AccessibleName = "Row selector";
            this.cmbRows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbRows.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRows.FormattingEnabled = true;
            this.cmbRows.Location = new System.Drawing.Point(48, 3);
            this.cmbRows.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this.cmbRows.Name = "cmbRows";
            this.cmbRows.Size = new System.Drawing.Size(115, 21);
            this.cmbRows.TabIndex = 1;
            this.cmbRows.SelectedIndexChanged += new System.EventHandler(this.OnRangeSelectionChanged);
            // 
            // lblMatrix
            // 
            this.lblMatrix.AutoSize = true;
            this.lblMatrix.Location = new System.Drawing.Point(6, 17);
            this.lblMatrix.Name = "lblMatrix";
            this.lblMatrix.Size = new System.Drawing.Size(38, 13);
            this.lblMatrix.TabIndex = 0;
            this.lblMatrix.Text = "Matrix:";
            this.lblMatrix.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblRows
            // 
            this.lblRows.Location = new System.Drawing.Point(3, 0);
            this.lblRows.Name = "lblRows";
            this.lblRows.Size = new System.Drawing.Size(38, 23);
            this.lblRows.TabIndex = 0;
            this.lblRows.Text = "Rows:";
            this.lblRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grpDataSelector
            // 
            this.grpDataSelector.AccessibleDescription = "Allows selection of data";
            this.grpDataSelector.AccessibleName = "Data selector";
            this.grpDataSelector.Controls.Add(this.pnlInfo);
            this.grpDataSelector.Controls.Add(this.tpnlRange);
            this.grpDataSelector.Controls.Add(this.btnDefineRange);
            this.grpDataSelector.Controls.Add(this.btnSelectMatrix);
            this.grpDataSelector.Controls.Add(this.cmbMatrices);
            this.grpDataSelector.Controls.Add(this.lblMatrix);
            this.grpDataSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpDataSelector.Location = new System.Drawing.Point(0, 0);
            this.grpDataSelector.Name = "grpDataSelector";
            this.grpDataSelector.Size = new System.Drawing.Size(392, 124);
            this.grpDataSelector.TabIndex = 0;
            this.grpDataSelector.TabStop = false;
            this.grpDataSelector.Text = "Data";
            // 
            // pnlInfo
            // 
            this.pnlInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlInfo.Controls.Add(this.lnkInfo);
            this.pnlInfo.Controls.Add(this.lblInfo);
            this.pnlInfo.Location = new System.Drawing.Point(3, 70);
            this.pnlInfo.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new System.Drawing.Size(385, 51);
            this.pnlInfo.TabIndex = 4;
            // 
            // lnkInfo
            // 
            this.lnkInfo.AutoSize = true;
            this.lnkInfo.Location = new System.Drawing.Point(269, 4);
            this.lnkInfo.Name = "lnkInfo";
            this.lnkInfo.Size = new System.Drawing.Size(72, 13);
            this.lnkInfo.TabIndex = 1;
            this.lnkInfo.TabStop = true;
            this.lnkInfo.Text = "more details...";
            this.lnkInfo.Click += new System.EventHandler(this.lnkInfo_Click);
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(3, 4);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(35, 13);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.Text = "label1";
            // 
            // tpnlRange
            // 
            this.tpnlRange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tpnlRange.AutoSize = true;
            this.tpnlRange.ColumnCount = 4;
            this.tpnlRange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tpnlRange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlRange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 39F));
            this.tpnlRange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlRange.Controls.Add(this.cmbCols, 3, 0);
            this.tpnlRange.Controls.Add(this.lblCol, 2, 0);
            this.tpnlRange.Controls.Add(this.cmbRows, 1, 0);
            this.tpnlRange.Controls.Add(this.lblRows, 0, 0);
            this.tpnlRange.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tpnlRange.Location = new System.Drawing.Point(3, 39);
            this.tpnlRange.Margin = new System.Windows.Forms.Padding(0);
            this.tpnlRange.Name = "tpnlRange";
            this.tpnlRange.RowCount = 1;
            this.tpnlRange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlRange.Size = new System.Drawing.Size(323, 27);
            this.tpnlRange.TabIndex = 3;
            // 
            // cmbCols
            // 
            this.cmbCols.AccessibleDescription = "Allows selection of columns and creation of column sets";
            this.cmbCols.AccessibleName = "Column selector";
            this.cmbCols.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbCols.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCols.FormattingEnabled = true;
            this.cmbCols.Location = new System.Drawing.Point(206, 3);
            this.cmbCols.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this.cmbCols.Name = "cmbCols";
            this.cmbCols.Size = new System.Drawing.Size(116, 21);
            this.cmbCols.TabIndex = 3;
            this.cmbCols.SelectedIndexChanged += new System.EventHandler(this.OnRangeSelectionChanged);
            // 
            // lblCol
            // 
            this.lblCol.Location = new System.Drawing.Point(167, 0);
            this.lblCol.Name = "lblCol";
            this.lblCol.Size = new System.Drawing.Size(31, 23);
            this.lblCol.TabIndex = 2;
            this.lblCol.Text = "Cols:";
            this.lblCol.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnSelectMatrix
            // 
            this.btnSelectMatrix.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectMatrix.Image = global::DataSelector.Properties.Resources._48x48_1;
            this.btnSelectMatrix.Location = new System.Drawing.Point(327, 11);
            this.btnSelectMatrix.Name = "btnSelectMatrix";
            this.btnSelectMatrix.Size = new System.Drawing.Size(59, 26);
            this.btnSelectMatrix.TabIndex = 2;
            this.tipUnscDataSelector.SetToolTip(this.btnSelectMatrix, "Select result matrix");
            this.btnSelectMatrix.UseVisualStyleBackColor = true;
            this.btnSelectMatrix.Visible = false;
            this.btnSelectMatrix.Click += new System.EventHandler(this.btnSelectMatrix_Click);
            // 
            // tipUnscDataSelector
            // 
            this.tipUnscDataSelector.AutomaticDelay = 0;
            this.tipUnscDataSelector.IsBalloon = true;
            // 
            // btnDefineRange
            // 
            this.btnDefineRange.AccessibleDescription = "Allows selection of a range within the matrix";
            this.btnDefineRange.AccessibleName = "Select range";
            this.btnDefineRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDefineRange.Location = new System.Drawing.Point(327, 40);
            this.btnDefineRange.Margin = new System.Windows.Forms.Padding(2);
            this.btnDefineRange.Name = "btnDefineRange";
            this.btnDefineRange.Size = new System.Drawing.Size(59, 26);
            this.btnDefineRange.TabIndex = 4;
            this.btnDefineRange.Text = "Define";
            this.tipUnscDataSelector.SetToolTip(this.btnDefineRange, "Define row Range and Column range");
            this.btnDefineRange.UseVisualStyleBackColor = true;
            this.btnDefineRange.Click += new System.EventHandler(this.btnDefineRange_Click);
            // 
            // UnscDataSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.grpDataSelector);
            this.Name = "UnscDataSelector";
            this.Size = new System.Drawing.Size(392, 124);
            this.EnabledChanged += new System.EventHandler(this.OnEnabledChange);
            this.grpDataSelector.ResumeLayout(false);
            this.grpDataSelector.PerformLayout();
            this.pnlInfo.ResumeLayout(false);
            this.pnlInfo.PerformLayout();
            this.tpnlRange.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox cmbMatrices;
        private System.Windows.Forms.ComboBox cmbRows;
        private System.Windows.Forms.Label lblMatrix;
        private System.Windows.Forms.Label lblRows;
        private System.Windows.Forms.GroupBox grpDataSelector;
        private System.Windows.Forms.Button btnSelectMatrix;
        private System.Windows.Forms.Label lblCol;
        private System.Windows.Forms.ComboBox cmbCols;
        private System.Windows.Forms.TableLayoutPanel tpnlRange;
        private System.Windows.Forms.ToolTip tipUnscDataSelector;
        private System.Windows.Forms.Panel pnlInfo;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.LinkLabel lnkInfo;
        private System.Windows.Forms.Button btnDefineRange;

        


    }
}
