#region namespace Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Components;

#endregion

namespace ELROTIA.Plugins.Transform
{
    public partial class frmDetrend
    {
        #region Controls and member variables

        private System.ComponentModel.IContainer components;

        private Button btnOK;
        private Button btnCancel;
        private GroupBox grpParameters;
        private UnscDataSelector unscDataSelector;
        private Label lblPolynomialOrder;
        private ELROTIA.Interfaces.NumericControl nupdnPolynomialOrder;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox grpTransformedSpectra;
        private GroupBox grpOriginalSpectra;
        private CheckBox chkPreview;
        private ToolTip toolTipProvider;

        #endregion Controls and member variables

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpParameters = new System.Windows.Forms.GroupBox();
            this.nupdnPolynomialOrder = new ELROTIA.Interfaces.NumericControl();
            this.lblPolynomialOrder = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.grpTransformedSpectra = new System.Windows.Forms.GroupBox();
            this.grpOriginalSpectra = new System.Windows.Forms.GroupBox();
            this.chkPreview = new System.Windows.Forms.CheckBox();
            this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
            this.grpParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnPolynomialOrder)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(136, 441);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(221, 441);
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
            this.grpParameters.Controls.Add(this.nupdnPolynomialOrder);
            this.grpParameters.Controls.Add(this.lblPolynomialOrder);
            this.grpParameters.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpParameters.Location = new System.Drawing.Point(11, 89);
            this.grpParameters.Name = "grpParameters";
            this.grpParameters.Size = new System.Drawing.Size(410, 55);
            this.grpParameters.TabIndex = 1;
            this.grpParameters.TabStop = false;
            this.grpParameters.Text = "Parameters";
            // 
            // nupdnPolynomialOrder
            // 
            this.nupdnPolynomialOrder.Location = new System.Drawing.Point(95, 22);
            this.nupdnPolynomialOrder.Maximum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.nupdnPolynomialOrder.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupdnPolynomialOrder.Name = "nupdnPolynomialOrder";
            this.nupdnPolynomialOrder.Size = new System.Drawing.Size(50, 20);
            this.nupdnPolynomialOrder.TabIndex = 1;
            this.nupdnPolynomialOrder.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // lblPolynomialOrder
            // 
            this.lblPolynomialOrder.AutoSize = true;
            this.lblPolynomialOrder.Location = new System.Drawing.Point(5, 24);
            this.lblPolynomialOrder.Name = "lblPolynomialOrder";
            this.lblPolynomialOrder.Size = new System.Drawing.Size(87, 13);
            this.lblPolynomialOrder.TabIndex = 0;
            this.lblPolynomialOrder.Text = "Pol&ynomial order:";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.grpTransformedSpectra, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.grpOriginalSpectra, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(11, 181);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(410, 250);
            this.tableLayoutPanel1.TabIndex = 3;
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
            // chkPreview
            // 
            this.chkPreview.Location = new System.Drawing.Point(11, 154);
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
            this.toolTipProvider.ToolTipTitle = "De-trending";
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
            this.unscDataSelector.Location = new System.Drawing.Point(11, 4);
            this.unscDataSelector.Name = "unscDataSelector";
            this.unscDataSelector.SelectedColumnRange = null;
            this.unscDataSelector.SelectedRowRange = null;
            this.unscDataSelector.Size = new System.Drawing.Size(410, 75);
            this.unscDataSelector.TabIndex = 0;
            // 
            // frmDetrend
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 477);
            this.Controls.Add(this.unscDataSelector);
            this.Controls.Add(this.chkPreview);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.grpParameters);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 260);
            this.Name = "frmDetrend";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "De-trending";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.frmDetrend_Load);
            this.grpParameters.ResumeLayout(false);
            this.grpParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupdnPolynomialOrder)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }
}
