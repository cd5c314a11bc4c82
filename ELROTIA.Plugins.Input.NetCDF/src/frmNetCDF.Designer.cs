using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ELROTIA.Plugins.Input
{
	public partial class frmNetCDF : Form
	{
		#region Controls
		//required variables
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cboData;
		private System.Windows.Forms.ComboBox cboSample;
		private System.Windows.Forms.ComboBox cboVariable;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		//required variables end

		#endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNetCDF));
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.cboData = new System.Windows.Forms.ComboBox();
      this.cboSample = new System.Windows.Forms.ComboBox();
      this.cboVariable = new System.Windows.Forms.ComboBox();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(23, 30);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(33, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Data:";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(23, 60);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(79, 13);
      this.label2.TabIndex = 1;
      this.label2.Text = "Sample names:";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(23, 90);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(82, 13);
      this.label3.TabIndex = 2;
      this.label3.Text = "Variable names:";
      // 
      // cboData
      // 
      this.cboData.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                  | AnchorStyles.Right)));
      this.cboData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboData.DropDownWidth = 250;
      this.cboData.FormattingEnabled = true;
      this.cboData.Location = new System.Drawing.Point(120, 27);
      this.cboData.Name = "cboData";
      this.cboData.Size = new System.Drawing.Size(140, 21);
      this.cboData.TabIndex = 3;
      this.cboData.SelectedIndexChanged += new System.EventHandler(this.OnValidateMatrices);
      // 
      // cboSample
      // 
      this.cboSample.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                  | AnchorStyles.Right)));
      this.cboSample.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboSample.FormattingEnabled = true;
      this.cboSample.Location = new System.Drawing.Point(120, 57);
      this.cboSample.Name = "cboSample";
      this.cboSample.Size = new System.Drawing.Size(140, 21);
      this.cboSample.TabIndex = 4;
      // 
      // cboVariable
      // 
      this.cboVariable.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                  | AnchorStyles.Right)));
      this.cboVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboVariable.FormattingEnabled = true;
      this.cboVariable.Location = new System.Drawing.Point(120, 87);
      this.cboVariable.Name = "cboVariable";
      this.cboVariable.Size = new System.Drawing.Size(140, 21);
      this.cboVariable.TabIndex = 5;
      // 
      // btnOk
      // 
      this.btnOk.Anchor = AnchorStyles.Bottom;
      this.btnOk.Location = new System.Drawing.Point(50, 132);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(75, 23);
      this.btnOk.TabIndex = 6;
      this.btnOk.Text = "&OK";
      this.btnOk.UseVisualStyleBackColor = true;
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = AnchorStyles.Bottom;
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(145, 132);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 7;
      this.btnCancel.Text = "&Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // frmNetCDF
      // 
      this.AcceptButton = this.btnOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(287, 167);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.cboVariable);
      this.Controls.Add(this.cboSample);
      this.Controls.Add(this.cboData);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.HelpButton = true;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(293, 191);
      this.Name = "frmNetCDF";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Import NetCDF";
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
      this.Load += new System.EventHandler(this.frmNetCDF_Load);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
