using System;
using System.Windows.Forms;
namespace ELROTIA.Plugins.MatrixViewer
{
	/// <summary>
	/// Codigo relativo a interface
	/// </summary>
	partial class ucRowsetCategoryGenerator : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
			this.tpnlFunction = new System.Windows.Forms.TableLayoutPanel();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.tblEditorHolder = new System.Windows.Forms.TableLayoutPanel();
			this.tpnlFunction.SuspendLayout();
			this.tblEditorHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// tpnlFunction
			// 
			this.tpnlFunction.ColumnCount = 1;
			this.tpnlFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tpnlFunction.Controls.Add(this.btnAdd, 0, 1);
			this.tpnlFunction.Controls.Add(this.btnRemove, 0, 2);
			this.tpnlFunction.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tpnlFunction.Location = new System.Drawing.Point(189, 3);
			this.tpnlFunction.Name = "tpnlFunction";
			this.tpnlFunction.RowCount = 4;
			this.tpnlFunction.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tpnlFunction.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tpnlFunction.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tpnlFunction.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tpnlFunction.Size = new System.Drawing.Size(66, 198);
			this.tpnlFunction.TabIndex = 0;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(3, 72);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(60, 23);
			this.btnAdd.TabIndex = 0;
			this.btnAdd.Text = "&Add";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(3, 102);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(60, 23);
			this.btnRemove.TabIndex = 1;
			this.btnRemove.Text = "&Remove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// tblEditorHolder
			// 
			this.tblEditorHolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tblEditorHolder.ColumnCount = 3;
			this.tblEditorHolder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tblEditorHolder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 72F));
			this.tblEditorHolder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tblEditorHolder.Controls.Add(this.tpnlFunction, 1, 0);
			this.tblEditorHolder.Location = new System.Drawing.Point(3, 15);
			this.tblEditorHolder.Name = "tblEditorHolder";
			this.tblEditorHolder.RowCount = 1;
			this.tblEditorHolder.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tblEditorHolder.Size = new System.Drawing.Size(444, 204);
			this.tblEditorHolder.TabIndex = 0;
			// 
			// ucRowsetCategoryGenerator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tblEditorHolder);
			this.Name = "ucRowsetCategoryGenerator";
			this.Size = new System.Drawing.Size(450, 237);
			this.tpnlFunction.ResumeLayout(false);
			this.tblEditorHolder.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tpnlFunction;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.TableLayoutPanel tblEditorHolder;


	}
}
