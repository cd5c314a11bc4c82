namespace ELROTIA.Plugins.Output
{
	partial class frmASCIIWriter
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
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.unscDataSelector = new ELROTIA.Components.UnscDataSelector();
			this.grpHeaders = new System.Windows.Forms.GroupBox();
			this.chkSamNames = new System.Windows.Forms.CheckBox();
			this.chkVarnames = new System.Windows.Forms.CheckBox();
			this.grpName = new System.Windows.Forms.GroupBox();
			this.rbtnNameNone = new System.Windows.Forms.RadioButton();
			this.rdbtnNameSing = new System.Windows.Forms.RadioButton();
			this.rbtnNameDble = new System.Windows.Forms.RadioButton();
			this.grpNumeric = new System.Windows.Forms.GroupBox();
			this.rdbtnNumNone = new System.Windows.Forms.RadioButton();
			this.rdbtnNumSing = new System.Windows.Forms.RadioButton();
			this.rdbtnNumDble = new System.Windows.Forms.RadioButton();
			this.grpDelimeter = new System.Windows.Forms.GroupBox();
			this.txtOthers = new System.Windows.Forms.TextBox();
			this.rdbtnOthers = new System.Windows.Forms.RadioButton();
			this.rdbtnTab = new System.Windows.Forms.RadioButton();
			this.rdbtnSemicln = new System.Windows.Forms.RadioButton();
			this.rdbtnSpace = new System.Windows.Forms.RadioButton();
			this.rdbtnComma = new System.Windows.Forms.RadioButton();
			this.txtMissingdata = new System.Windows.Forms.TextBox();
			this.lblMissingdata = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpHeaders.SuspendLayout();
			this.grpName.SuspendLayout();
			this.grpNumeric.SuspendLayout();
			this.grpDelimeter.SuspendLayout();
			this.SuspendLayout();
			// 
			// unscDataSelector
			// 
			this.unscDataSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			            | System.Windows.Forms.AnchorStyles.Right));
			this.unscDataSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.unscDataSelector.EnableColumnRange = true;
			this.unscDataSelector.EnableMatrix = true;
			this.unscDataSelector.EnableRowRange = true;
			this.unscDataSelector.GroupText = "Data";
			this.unscDataSelector.IsExpertMode = true;
			this.unscDataSelector.Location = new System.Drawing.Point(15, 7);
			this.unscDataSelector.Name = "unscDataSelector";
			this.unscDataSelector.SelectedColumnRange = null;
			this.unscDataSelector.SelectedRowRange = null;
			this.unscDataSelector.Size = new System.Drawing.Size(407, 84);
			this.unscDataSelector.TabIndex = 0;
			this.unscDataSelector.RangeSelectionChanged += new ELROTIA.Components.UnscDataSelector.RangeSelectionChangedHandler(this.unscDataSelector_RangeSelectionChanged);
			this.unscDataSelector.MatrixSelectionChanged += new ELROTIA.Components.UnscDataSelector.MatrixSelectionChangedHandler(this.unscDataSelector_MatrixSelectionChanged);
			// 
			// grpHeaders
			// 
			this.grpHeaders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			            | System.Windows.Forms.AnchorStyles.Right));
			this.grpHeaders.Controls.Add(this.chkSamNames);
			this.grpHeaders.Controls.Add(this.chkVarnames);
			this.grpHeaders.Location = new System.Drawing.Point(15, 97);
			this.grpHeaders.Name = "grpHeaders";
			this.grpHeaders.Size = new System.Drawing.Size(407, 56);
			this.grpHeaders.TabIndex = 1;
			this.grpHeaders.TabStop = false;
			this.grpHeaders.Text = "Include Headers";
			// 
			// chkSamNames
			// 
			this.chkSamNames.AutoSize = true;
			this.chkSamNames.Location = new System.Drawing.Point(213, 20);
			this.chkSamNames.Name = "chkSamNames";
			this.chkSamNames.Size = new System.Drawing.Size(133, 17);
			this.chkSamNames.TabIndex = 1;
			this.chkSamNames.Text = "Include Sample names";
			this.chkSamNames.UseVisualStyleBackColor = true;
			this.chkSamNames.CheckedChanged += new System.EventHandler(this.chkSamNames_CheckedChanged);
			// 
			// chkVarnames
			// 
			this.chkVarnames.AutoSize = true;
			this.chkVarnames.Location = new System.Drawing.Point(22, 20);
			this.chkVarnames.Name = "chkVarnames";
			this.chkVarnames.Size = new System.Drawing.Size(136, 17);
			this.chkVarnames.TabIndex = 0;
			this.chkVarnames.Text = "Include Variable names";
			this.chkVarnames.UseVisualStyleBackColor = true;
			this.chkVarnames.CheckedChanged += new System.EventHandler(this.chkVarnames_CheckedChanged);
			// 
			// grpName
			// 
			this.grpName.Controls.Add(this.rbtnNameNone);
			this.grpName.Controls.Add(this.rdbtnNameSing);
			this.grpName.Controls.Add(this.rbtnNameDble);
			this.grpName.Location = new System.Drawing.Point(15, 159);
			this.grpName.Name = "grpName";
			this.grpName.Size = new System.Drawing.Size(185, 102);
			this.grpName.TabIndex = 2;
			this.grpName.TabStop = false;
			this.grpName.Text = "Name qualifier";
			// 
			// rbtnNameNone
			// 
			this.rbtnNameNone.AutoSize = true;
			this.rbtnNameNone.Location = new System.Drawing.Point(23, 66);
			this.rbtnNameNone.Name = "rbtnNameNone";
			this.rbtnNameNone.Size = new System.Drawing.Size(51, 17);
			this.rbtnNameNone.TabIndex = 2;
			this.rbtnNameNone.TabStop = true;
			this.rbtnNameNone.Text = "None";
			this.rbtnNameNone.UseVisualStyleBackColor = true;
			this.rbtnNameNone.CheckedChanged += new System.EventHandler(this.rbtnNameNone_CheckedChanged);
			// 
			// rdbtnNameSing
			// 
			this.rdbtnNameSing.AutoSize = true;
			this.rdbtnNameSing.Location = new System.Drawing.Point(23, 45);
			this.rdbtnNameSing.Name = "rdbtnNameSing";
			this.rdbtnNameSing.Size = new System.Drawing.Size(84, 17);
			this.rdbtnNameSing.TabIndex = 1;
			this.rdbtnNameSing.TabStop = true;
			this.rdbtnNameSing.Text = "Single quote";
			this.rdbtnNameSing.UseVisualStyleBackColor = true;
			this.rdbtnNameSing.CheckedChanged += new System.EventHandler(this.rdbtnNameSing_CheckedChanged);
			// 
			// rbtnNameDble
			// 
			this.rbtnNameDble.AutoSize = true;
			this.rbtnNameDble.Location = new System.Drawing.Point(23, 24);
			this.rbtnNameDble.Name = "rbtnNameDble";
			this.rbtnNameDble.Size = new System.Drawing.Size(91, 17);
			this.rbtnNameDble.TabIndex = 0;
			this.rbtnNameDble.TabStop = true;
			this.rbtnNameDble.Text = "Double Quote";
			this.rbtnNameDble.UseVisualStyleBackColor = true;
			this.rbtnNameDble.CheckedChanged += new System.EventHandler(this.rbtnNameDble_CheckedChanged);
			// 
			// grpNumeric
			// 
			this.grpNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			            | System.Windows.Forms.AnchorStyles.Right));
			this.grpNumeric.Controls.Add(this.rdbtnNumNone);
			this.grpNumeric.Controls.Add(this.rdbtnNumSing);
			this.grpNumeric.Controls.Add(this.rdbtnNumDble);
			this.grpNumeric.Location = new System.Drawing.Point(206, 159);
			this.grpNumeric.Name = "grpNumeric";
			this.grpNumeric.Size = new System.Drawing.Size(216, 102);
			this.grpNumeric.TabIndex = 3;
			this.grpNumeric.TabStop = false;
			this.grpNumeric.Text = "Numeric qualifier";
			// 
			// rdbtnNumNone
			// 
			this.rdbtnNumNone.AutoSize = true;
			this.rdbtnNumNone.Location = new System.Drawing.Point(22, 66);
			this.rdbtnNumNone.Name = "rdbtnNumNone";
			this.rdbtnNumNone.Size = new System.Drawing.Size(51, 17);
			this.rdbtnNumNone.TabIndex = 2;
			this.rdbtnNumNone.TabStop = true;
			this.rdbtnNumNone.Text = "None";
			this.rdbtnNumNone.UseVisualStyleBackColor = true;
			this.rdbtnNumNone.CheckedChanged += new System.EventHandler(this.rdbtnNumNone_CheckedChanged);
			// 
			// rdbtnNumSing
			// 
			this.rdbtnNumSing.AutoSize = true;
			this.rdbtnNumSing.Location = new System.Drawing.Point(22, 45);
			this.rdbtnNumSing.Name = "rdbtnNumSing";
			this.rdbtnNumSing.Size = new System.Drawing.Size(84, 17);
			this.rdbtnNumSing.TabIndex = 1;
			this.rdbtnNumSing.TabStop = true;
			this.rdbtnNumSing.Text = "Single quote";
			this.rdbtnNumSing.UseVisualStyleBackColor = true;
			this.rdbtnNumSing.CheckedChanged += new System.EventHandler(this.rdbtnNumSing_CheckedChanged);
			// 
			// rdbtnNumDble
			// 
			this.rdbtnNumDble.AutoSize = true;
			this.rdbtnNumDble.Location = new System.Drawing.Point(22, 24);
			this.rdbtnNumDble.Name = "rdbtnNumDble";
			this.rdbtnNumDble.Size = new System.Drawing.Size(91, 17);
			this.rdbtnNumDble.TabIndex = 0;
			this.rdbtnNumDble.TabStop = true;
			this.rdbtnNumDble.Text = "Double Quote";
			this.rdbtnNumDble.UseVisualStyleBackColor = true;
			this.rdbtnNumDble.CheckedChanged += new System.EventHandler(this.rdbtnNumDble_CheckedChanged);
			// 
			// grpDelimeter
			// 
			this.grpDelimeter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			            | System.Windows.Forms.AnchorStyles.Left) 
			            | System.Windows.Forms.AnchorStyles.Right));
			this.grpDelimeter.Controls.Add(this.txtOthers);
			this.grpDelimeter.Controls.Add(this.rdbtnOthers);
			this.grpDelimeter.Controls.Add(this.rdbtnTab);
			this.grpDelimeter.Controls.Add(this.rdbtnSemicln);
			this.grpDelimeter.Controls.Add(this.rdbtnSpace);
			this.grpDelimeter.Controls.Add(this.rdbtnComma);
			this.grpDelimeter.Location = new System.Drawing.Point(15, 267);
			this.grpDelimeter.Name = "grpDelimeter";
			this.grpDelimeter.Size = new System.Drawing.Size(407, 98);
			this.grpDelimeter.TabIndex = 4;
			this.grpDelimeter.TabStop = false;
			this.grpDelimeter.Text = "Item delimiter";
			// 
			// txtOthers
			// 
			this.txtOthers.Location = new System.Drawing.Point(248, 48);
			this.txtOthers.MaxLength = 1;
			this.txtOthers.Name = "txtOthers";
			this.txtOthers.Size = new System.Drawing.Size(72, 20);
			this.txtOthers.TabIndex = 5;
			this.txtOthers.TextChanged += new System.EventHandler(this.txtOthers_TextChanged);
			// 
			// rdbtnOthers
			// 
			this.rdbtnOthers.AutoSize = true;
			this.rdbtnOthers.Location = new System.Drawing.Point(189, 48);
			this.rdbtnOthers.Name = "rdbtnOthers";
			this.rdbtnOthers.Size = new System.Drawing.Size(56, 17);
			this.rdbtnOthers.TabIndex = 4;
			this.rdbtnOthers.TabStop = true;
			this.rdbtnOthers.Text = "Others";
			this.rdbtnOthers.UseVisualStyleBackColor = true;
			this.rdbtnOthers.CheckedChanged += new System.EventHandler(this.rdbtnOthers_CheckedChanged);
			// 
			// rdbtnTab
			// 
			this.rdbtnTab.AutoSize = true;
			this.rdbtnTab.Location = new System.Drawing.Point(189, 24);
			this.rdbtnTab.Name = "rdbtnTab";
			this.rdbtnTab.Size = new System.Drawing.Size(44, 17);
			this.rdbtnTab.TabIndex = 3;
			this.rdbtnTab.TabStop = true;
			this.rdbtnTab.Text = "Tab";
			this.rdbtnTab.UseVisualStyleBackColor = true;
			this.rdbtnTab.CheckedChanged += new System.EventHandler(this.rdbtnTab_CheckedChanged);
			// 
			// rdbtnSemicln
			// 
			this.rdbtnSemicln.AutoSize = true;
			this.rdbtnSemicln.Location = new System.Drawing.Point(23, 66);
			this.rdbtnSemicln.Name = "rdbtnSemicln";
			this.rdbtnSemicln.Size = new System.Drawing.Size(74, 17);
			this.rdbtnSemicln.TabIndex = 2;
			this.rdbtnSemicln.TabStop = true;
			this.rdbtnSemicln.Text = "Semicolon";
			this.rdbtnSemicln.UseVisualStyleBackColor = true;
			this.rdbtnSemicln.CheckedChanged += new System.EventHandler(this.rdbtnSemicln_CheckedChanged);
			// 
			// rdbtnSpace
			// 
			this.rdbtnSpace.AutoSize = true;
			this.rdbtnSpace.Location = new System.Drawing.Point(23, 45);
			this.rdbtnSpace.Name = "rdbtnSpace";
			this.rdbtnSpace.Size = new System.Drawing.Size(56, 17);
			this.rdbtnSpace.TabIndex = 1;
			this.rdbtnSpace.TabStop = true;
			this.rdbtnSpace.Text = "Space";
			this.rdbtnSpace.UseVisualStyleBackColor = true;
			this.rdbtnSpace.CheckedChanged += new System.EventHandler(this.rdbtnSpace_CheckedChanged);
			// 
			// rdbtnComma
			// 
			this.rdbtnComma.AutoSize = true;
			this.rdbtnComma.Location = new System.Drawing.Point(23, 24);
			this.rdbtnComma.Name = "rdbtnComma";
			this.rdbtnComma.Size = new System.Drawing.Size(60, 17);
			this.rdbtnComma.TabIndex = 0;
			this.rdbtnComma.TabStop = true;
			this.rdbtnComma.Text = "Comma";
			this.rdbtnComma.UseVisualStyleBackColor = true;
			this.rdbtnComma.CheckedChanged += new System.EventHandler(this.rdbtnComma_CheckedChanged);
			// 
			// txtMissingdata
			// 
			this.txtMissingdata.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			            | System.Windows.Forms.AnchorStyles.Right));
			this.txtMissingdata.Location = new System.Drawing.Point(206, 375);
			this.txtMissingdata.Name = "txtMissingdata";
			this.txtMissingdata.Size = new System.Drawing.Size(216, 20);
			this.txtMissingdata.TabIndex = 6;
			this.txtMissingdata.Text = "m";
			this.txtMissingdata.TextChanged += new System.EventHandler(this.txtMissingdata_TextChanged);
			// 
			// lblMissingdata
			// 
			this.lblMissingdata.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblMissingdata.AutoSize = true;
			this.lblMissingdata.Location = new System.Drawing.Point(23, 378);
			this.lblMissingdata.Name = "lblMissingdata";
			this.lblMissingdata.Size = new System.Drawing.Size(180, 13);
			this.lblMissingdata.TabIndex = 5;
			this.lblMissingdata.Text = "String representation of missing data.";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
			this.btnOK.Location = new System.Drawing.Point(141, 405);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.TabIndex = 7;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(226, 405);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// frmASCIIWriter
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(434, 441);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblMissingdata);
			this.Controls.Add(this.txtMissingdata);
			this.Controls.Add(this.grpDelimeter);
			this.Controls.Add(this.grpNumeric);
			this.Controls.Add(this.grpName);
			this.Controls.Add(this.grpHeaders);
			this.Controls.Add(this.unscDataSelector);
			this.HelpButton = true;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(440, 473);
			this.Name = "frmASCIIWriter";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export ASCII";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.Load += new System.EventHandler(this.frmASCIIWriter_Load);
			this.grpHeaders.ResumeLayout(false);
			this.grpHeaders.PerformLayout();
			this.grpName.ResumeLayout(false);
			this.grpName.PerformLayout();
			this.grpNumeric.ResumeLayout(false);
			this.grpNumeric.PerformLayout();
			this.grpDelimeter.ResumeLayout(false);
			this.grpDelimeter.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private ELROTIA.Components.UnscDataSelector unscDataSelector;
		private System.Windows.Forms.GroupBox grpHeaders;
		private System.Windows.Forms.CheckBox chkSamNames;
		private System.Windows.Forms.CheckBox chkVarnames;
		private System.Windows.Forms.GroupBox grpName;
		private System.Windows.Forms.RadioButton rbtnNameNone;
		private System.Windows.Forms.RadioButton rdbtnNameSing;
		private System.Windows.Forms.RadioButton rbtnNameDble;
		private System.Windows.Forms.GroupBox grpNumeric;
		private System.Windows.Forms.RadioButton rdbtnNumNone;
		private System.Windows.Forms.RadioButton rdbtnNumSing;
		private System.Windows.Forms.RadioButton rdbtnNumDble;
		private System.Windows.Forms.GroupBox grpDelimeter;
		private System.Windows.Forms.RadioButton rdbtnSemicln;
		private System.Windows.Forms.RadioButton rdbtnSpace;
		private System.Windows.Forms.RadioButton rdbtnComma;
		private System.Windows.Forms.TextBox txtOthers;
		private System.Windows.Forms.RadioButton rdbtnOthers;
		private System.Windows.Forms.RadioButton rdbtnTab;
		private System.Windows.Forms.TextBox txtMissingdata;
		private System.Windows.Forms.Label lblMissingdata;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	}
}
