namespace ELROTIA.Plugins.Predict
{
    partial class frmClassify
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmClassify));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.cmbModels = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.listviewModels = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.btnRemove = new System.Windows.Forms.Button();
            this.chkCentered = new System.Windows.Forms.CheckBox();
            this.numComponents = new ELROTIA.Interfaces.NumericControl();
            this.label2 = new System.Windows.Forms.Label();
            this.dataSelector = new ELROTIA.Components.UnscDataSelector();
            ((System.ComponentModel.ISupportInitialize)(this.numComponents)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(138, 333);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 9;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(219, 333);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.Location = new System.Drawing.Point(346, 109);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 25);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "&Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // cmbModels
            // 
            this.cmbModels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbModels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModels.FormattingEnabled = true;
            this.cmbModels.Location = new System.Drawing.Point(77, 111);
            this.cmbModels.Name = "cmbModels";
            this.cmbModels.Size = new System.Drawing.Size(254, 21);
            this.cmbModels.TabIndex = 2;
            this.cmbModels.SelectedIndexChanged += new System.EventHandler(this.OnModelSelectionChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 115);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Class &model";
            // 
            // listviewModels
            // 
            this.listviewModels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listviewModels.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.listviewModels.FullRowSelect = true;
            this.listviewModels.GridLines = true;
            this.listviewModels.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listviewModels.HideSelection = false;
            this.listviewModels.Location = new System.Drawing.Point(11, 148);
            this.listviewModels.MultiSelect = false;
            this.listviewModels.Name = "listviewModels";
            this.listviewModels.ShowGroups = false;
            this.listviewModels.Size = new System.Drawing.Size(320, 177);
            this.listviewModels.TabIndex = 4;
            this.listviewModels.UseCompatibleStateImageBehavior = false;
            this.listviewModels.View = System.Windows.Forms.View.Details;
            this.listviewModels.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listviewModels_ItemSelectionChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Model";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Max PC/LVs";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Suggested";
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Use";
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Model type";
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.Location = new System.Drawing.Point(346, 143);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 25);
            this.btnRemove.TabIndex = 5;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // chkCentered
            // 
            this.chkCentered.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkCentered.AutoSize = true;
            this.chkCentered.Checked = true;
            this.chkCentered.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCentered.Location = new System.Drawing.Point(352, 207);
            this.chkCentered.Name = "chkCentered";
            this.chkCentered.Size = new System.Drawing.Size(69, 17);
            this.chkCentered.TabIndex = 6;
            this.chkCentered.Text = "&Centered";
            this.chkCentered.UseVisualStyleBackColor = true;
            this.chkCentered.CheckedChanged += new System.EventHandler(this.chkCentered_CheckedChanged);
            // 
            // numComponents
            // 
            this.numComponents.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numComponents.Location = new System.Drawing.Point(350, 256);
            this.numComponents.Name = "numComponents";
            this.numComponents.Size = new System.Drawing.Size(71, 20);
            this.numComponents.TabIndex = 8;
            this.numComponents.ValueChanged += new System.EventHandler(this.numComponents_ValueChanged);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(334, 238);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "&Use components";
            // 
            // dataSelector
            // 
            this.dataSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dataSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataSelector.EnableColumnRange = true;
            this.dataSelector.EnableMatrix = true;
            this.dataSelector.EnableRowRange = true;
            this.dataSelector.GroupText = "Data to be classified";
            this.dataSelector.IsExpertMode = false;
            this.dataSelector.KOVisible = true;
            this.dataSelector.Location = new System.Drawing.Point(11, 12);
            this.dataSelector.Name = "dataSelector";
            this.dataSelector.SelectedColumnRange = null;
            this.dataSelector.SelectedRowRange = null;
            this.dataSelector.Size = new System.Drawing.Size(410, 90);
            this.dataSelector.TabIndex = 0;
            // 
            // frmClassify
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(432, 366);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numComponents);
            this.Controls.Add(this.chkCentered);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.listviewModels);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbModels);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.dataSelector);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 400);
            this.Name = "frmClassify";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Classify Using SIMCA";
            this.Shown += new System.EventHandler(this.OnShown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.numComponents)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private ELROTIA.Components.UnscDataSelector dataSelector;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbModels;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.ListView listviewModels;
        private System.Windows.Forms.CheckBox chkCentered;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private ELROTIA.Interfaces.NumericControl numComponents;
        private System.Windows.Forms.Label label2;
    }
}
