namespace ELROTIA.Plugins.Transform
{
    partial class frmComputeGeneral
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmComputeGeneral));
            this.grpExpression = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbSelection = new System.Windows.Forms.ComboBox();
            this.lblExample = new System.Windows.Forms.Label();
            this.btnExpressionBuilder = new System.Windows.Forms.Button();
            this.cmbExpression = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpSelectionType = new System.Windows.Forms.GroupBox();
            this.rbtnColumnHeader = new System.Windows.Forms.RadioButton();
            this.rbtnRowHeader = new System.Windows.Forms.RadioButton();
            this.rbtnAllType = new System.Windows.Forms.RadioButton();
            this.rbtnSample = new System.Windows.Forms.RadioButton();
            this.rbtnVariable = new System.Windows.Forms.RadioButton();
            this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            this.grpExpression.SuspendLayout();
            this.grpSelectionType.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpExpression
            // 
            this.grpExpression.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpExpression.Controls.Add(this.label1);
            this.grpExpression.Controls.Add(this.cmbSelection);
            this.grpExpression.Controls.Add(this.lblExample);
            this.grpExpression.Controls.Add(this.btnExpressionBuilder);
            this.grpExpression.Controls.Add(this.cmbExpression);
            this.grpExpression.Location = new System.Drawing.Point(11, 138);
            this.grpExpression.Name = "grpExpression";
            this.grpExpression.Size = new System.Drawing.Size(436, 144);
            this.grpExpression.TabIndex = 2;
            this.grpExpression.TabStop = false;
            this.grpExpression.Text = "Expression";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(82, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(20, 18);
            this.label1.TabIndex = 1;
            this.label1.Text = "=";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cmbSelection
            // 
            this.cmbSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSelection.FormattingEnabled = true;
            this.cmbSelection.Location = new System.Drawing.Point(9, 19);
            this.cmbSelection.Name = "cmbSelection";
            this.cmbSelection.Size = new System.Drawing.Size(73, 21);
            this.cmbSelection.TabIndex = 0;
            // 
            // lblExample
            // 
            this.lblExample.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExample.Location = new System.Drawing.Point(6, 46);
            this.lblExample.Name = "lblExample";
            this.lblExample.Size = new System.Drawing.Size(421, 92);
            this.lblExample.TabIndex = 4;
            this.lblExample.Text = resources.GetString("lblExample.Text");
            // 
            // btnExpressionBuilder
            // 
            this.btnExpressionBuilder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExpressionBuilder.Location = new System.Drawing.Point(331, 19);
            this.btnExpressionBuilder.Name = "btnExpressionBuilder";
            this.btnExpressionBuilder.Size = new System.Drawing.Size(96, 23);
            this.btnExpressionBuilder.TabIndex = 3;
            this.btnExpressionBuilder.Text = "Build Expression";
            this.btnExpressionBuilder.UseVisualStyleBackColor = true;
            this.btnExpressionBuilder.Click += new System.EventHandler(this.btnExpressionBuilder_Click);
            // 
            // cmbExpression
            // 
            this.cmbExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbExpression.FormattingEnabled = true;
            this.cmbExpression.Location = new System.Drawing.Point(103, 19);
            this.cmbExpression.Name = "cmbExpression";
            this.cmbExpression.Size = new System.Drawing.Size(207, 21);
            this.cmbExpression.TabIndex = 2;
            this.cmbExpression.Validated += new System.EventHandler(this.cmbExpression_Validated);
            this.cmbExpression.TextChanged += new System.EventHandler(this.cmbExpression_TextChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.Location = new System.Drawing.Point(151, 291);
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
            this.btnCancel.Location = new System.Drawing.Point(232, 291);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpSelectionType
            // 
            this.grpSelectionType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpSelectionType.Controls.Add(this.rbtnColumnHeader);
            this.grpSelectionType.Controls.Add(this.rbtnRowHeader);
            this.grpSelectionType.Controls.Add(this.rbtnAllType);
            this.grpSelectionType.Controls.Add(this.rbtnSample);
            this.grpSelectionType.Controls.Add(this.rbtnVariable);
            this.grpSelectionType.Location = new System.Drawing.Point(11, 89);
            this.grpSelectionType.Name = "grpSelectionType";
            this.grpSelectionType.Size = new System.Drawing.Size(436, 43);
            this.grpSelectionType.TabIndex = 1;
            this.grpSelectionType.TabStop = false;
            this.grpSelectionType.Text = "Selection type";
            // 
            // rbtnColumnHeader
            // 
            this.rbtnColumnHeader.AutoSize = true;
            this.rbtnColumnHeader.Location = new System.Drawing.Point(274, 19);
            this.rbtnColumnHeader.Name = "rbtnColumnHeader";
            this.rbtnColumnHeader.Size = new System.Drawing.Size(96, 17);
            this.rbtnColumnHeader.TabIndex = 4;
            this.rbtnColumnHeader.TabStop = true;
            this.rbtnColumnHeader.Text = "Column header";
            this.rbtnColumnHeader.UseVisualStyleBackColor = true;
            this.rbtnColumnHeader.CheckedChanged += new System.EventHandler(this.rbtnColumnHeader_CheckedChanged);
            // 
            // rbtnRowHeader
            // 
            this.rbtnRowHeader.AutoSize = true;
            this.rbtnRowHeader.Location = new System.Drawing.Point(183, 19);
            this.rbtnRowHeader.Name = "rbtnRowHeader";
            this.rbtnRowHeader.Size = new System.Drawing.Size(83, 17);
            this.rbtnRowHeader.TabIndex = 3;
            this.rbtnRowHeader.TabStop = true;
            this.rbtnRowHeader.Text = "Row header";
            this.rbtnRowHeader.UseVisualStyleBackColor = true;
            this.rbtnRowHeader.CheckedChanged += new System.EventHandler(this.rbtnRowHeader_CheckedChanged);
            // 
            // rbtnAllType
            // 
            this.rbtnAllType.AutoSize = true;
            this.rbtnAllType.Location = new System.Drawing.Point(140, 19);
            this.rbtnAllType.Name = "rbtnAllType";
            this.rbtnAllType.Size = new System.Drawing.Size(36, 17);
            this.rbtnAllType.TabIndex = 2;
            this.rbtnAllType.TabStop = true;
            this.rbtnAllType.Text = "All";
            this.rbtnAllType.UseVisualStyleBackColor = true;
            this.rbtnAllType.CheckedChanged += new System.EventHandler(this.rbtnAllType_CheckedChanged);
            // 
            // rbtnSample
            // 
            this.rbtnSample.AutoSize = true;
            this.rbtnSample.Location = new System.Drawing.Point(74, 19);
            this.rbtnSample.Name = "rbtnSample";
            this.rbtnSample.Size = new System.Drawing.Size(60, 17);
            this.rbtnSample.TabIndex = 1;
            this.rbtnSample.Text = "&Sample";
            this.rbtnSample.UseVisualStyleBackColor = true;
            this.rbtnSample.CheckedChanged += new System.EventHandler(this.rbtnSample_CheckedChanged);
            // 
            // rbtnVariable
            // 
            this.rbtnVariable.AutoSize = true;
            this.rbtnVariable.Checked = true;
            this.rbtnVariable.Location = new System.Drawing.Point(9, 19);
            this.rbtnVariable.Name = "rbtnVariable";
            this.rbtnVariable.Size = new System.Drawing.Size(63, 17);
            this.rbtnVariable.TabIndex = 0;
            this.rbtnVariable.TabStop = true;
            this.rbtnVariable.Text = "&Variable";
            this.rbtnVariable.UseVisualStyleBackColor = true;
            this.rbtnVariable.CheckedChanged += new System.EventHandler(this.rbtnSample_CheckedChanged);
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
            this.unscDataSelector.Size = new System.Drawing.Size(436, 75);
            this.unscDataSelector.TabIndex = 0;
            this.unscDataSelector.RangeSelectionChanged += new ELROTIA.Components.UnscDataSelector.RangeSelectionChangedHandler(this.unscDataSelector_RangeSelectionChanged);
            this.unscDataSelector.MatrixSelectionChanged += new ELROTIA.Components.UnscDataSelector.MatrixSelectionChangedHandler(this.unscDataSelector_MatrixSelectionChanged);
            // 
            // frmComputeGeneral
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(458, 324);
            this.Controls.Add(this.unscDataSelector);
            this.Controls.Add(this.grpSelectionType);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpExpression);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(466, 358);
            this.Name = "frmComputeGeneral";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Compute General";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.grpExpression.ResumeLayout(false);
            this.grpSelectionType.ResumeLayout(false);
            this.grpSelectionType.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpExpression;
        private System.Windows.Forms.Button btnExpressionBuilder;
        private System.Windows.Forms.ComboBox cmbExpression;
        private System.Windows.Forms.Label lblExample;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbSelection;
        private System.Windows.Forms.GroupBox grpSelectionType;
        private System.Windows.Forms.RadioButton rbtnSample;
        private System.Windows.Forms.RadioButton rbtnVariable;
        private ELROTIA.Components.UnscDataSelector unscDataSelector;
        private System.Windows.Forms.RadioButton rbtnAllType;
        private System.Windows.Forms.RadioButton rbtnColumnHeader;
        private System.Windows.Forms.RadioButton rbtnRowHeader;
    }
}
