namespace ELROTIA.Plugins.Predict
{
	partial class frmLDAClassify
	{
        private const int HTHELP = 0x15;
        private const int WM_NCLBUTTONDOWN = 0xA1;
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
			this.cmbModels = new System.Windows.Forms.ComboBox();
			this.lblModel = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblType = new System.Windows.Forms.Label();
			this.lblTypeText = new System.Windows.Forms.Label();
			this.dataSelector = new ELROTIA.Components.UnscDataSelector();
			this.SuspendLayout();
			// 
			// cmbModels
			// 
			this.cmbModels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbModels.FormattingEnabled = true;
			this.cmbModels.Location = new System.Drawing.Point(102, 17);
			this.cmbModels.Name = "cmbModels";
			this.cmbModels.Size = new System.Drawing.Size(192, 21);
			this.cmbModels.TabIndex = 1;
            this.cmbModels.SelectedIndexChanged +=new System.EventHandler(OnModelChanged);
            
			// 
			// lblModel
			// 
			this.lblModel.AutoSize = true;
			this.lblModel.Location = new System.Drawing.Point(19, 21);
			this.lblModel.Name = "lblModel";
			this.lblModel.Size = new System.Drawing.Size(68, 13);
			this.lblModel.TabIndex = 0;
			this.lblModel.Text = "&Select model";
			// 
			// btnOk
			// 
			this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(138, 180);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 25);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(219, 180);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            
			// 
			// lblType
			// 
			this.lblType.AutoSize = true;
			this.lblType.Location = new System.Drawing.Point(19, 50);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(31, 13);
			this.lblType.TabIndex = 2;
			this.lblType.Text = "Type";
            
			// 
			// lblTypeText
			// 
			this.lblTypeText.AutoSize = true;
			this.lblTypeText.Location = new System.Drawing.Point(102, 50);
			this.lblTypeText.Name = "lblTypeText";
			this.lblTypeText.Size = new System.Drawing.Size(0, 13);
			this.lblTypeText.TabIndex = 3;
            
			// 
			// dataSelector
			// 
			this.dataSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dataSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.dataSelector.EnableColumnRange = true;
			this.dataSelector.EnableMatrix = true;
			this.dataSelector.EnableRowRange = true;
			this.dataSelector.GroupText = "Data";
			this.dataSelector.IsExpertMode = false;
			this.dataSelector.KOVisible = true;
			this.dataSelector.Location = new System.Drawing.Point(19, 79);
			this.dataSelector.Name = "dataSelector";
			this.dataSelector.SelectedColumnRange = null;
			this.dataSelector.SelectedRowRange = null;
			this.dataSelector.Size = new System.Drawing.Size(395, 90);
			this.dataSelector.TabIndex = 4;
            
			// 
			// frmLDAClassify
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(432, 216);
			this.Controls.Add(this.dataSelector);
			this.Controls.Add(this.lblTypeText);
			this.Controls.Add(this.lblType);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblModel);
			this.Controls.Add(this.cmbModels);
			this.HelpButton = true;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(440, 250);
			this.Name = "frmLDAClassify";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Classify Using LDA Model";
			this.Load += new System.EventHandler(this.OnLoad);
			this.Shown += new System.EventHandler(this.OnShown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	
		#endregion
		
		private System.Windows.Forms.ComboBox cmbModels;
		private System.Windows.Forms.Label lblModel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblTypeText;
		private System.Windows.Forms.Label lblType;
		private ELROTIA.Components.UnscDataSelector dataSelector;
	}
}
