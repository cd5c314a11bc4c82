namespace ActivationMain
{
    partial class frmMainActivation
    {
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMainActivation));
            this.btnActivate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnObtain = new System.Windows.Forms.Button();
            this.txtSerialKey = new System.Windows.Forms.TextBox();
            this.lblSerialKey = new System.Windows.Forms.Label();
            this.txtMachineID = new System.Windows.Forms.TextBox();
            this.lblMachineID = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblEmailID = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnActivate
            // 
            this.btnActivate.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnActivate.Enabled = false;
            this.btnActivate.Location = new System.Drawing.Point(140, 192);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(75, 23);
            this.btnActivate.TabIndex = 9;
            this.btnActivate.Text = "&Activate";
            this.btnActivate.UseVisualStyleBackColor = true;
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(228, 192);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnObtain
            // 
            this.btnObtain.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnObtain.Location = new System.Drawing.Point(52, 192);
            this.btnObtain.Name = "btnObtain";
            this.btnObtain.Size = new System.Drawing.Size(75, 23);
            this.btnObtain.TabIndex = 8;
            this.btnObtain.Text = "&Obtain";
            this.btnObtain.UseVisualStyleBackColor = true;
            this.btnObtain.Click += new System.EventHandler(this.btnObtain_Click);
            // 
            // txtSerialKey
            // 
            this.txtSerialKey.BackColor = System.Drawing.SystemColors.Window;
            this.txtSerialKey.Location = new System.Drawing.Point(90, 46);
            this.txtSerialKey.Name = "txtSerialKey";
            this.txtSerialKey.Size = new System.Drawing.Size(251, 20);
            this.txtSerialKey.TabIndex = 3;
            this.txtSerialKey.TextChanged += new System.EventHandler(this.txtSerialKey_TextChanged);
            this.txtSerialKey.Leave += new System.EventHandler(this.txtSerialKey_Leave);
            // 
            // lblSerialKey
            // 
            this.lblSerialKey.AutoSize = true;
            this.lblSerialKey.Location = new System.Drawing.Point(14, 49);
            this.lblSerialKey.Name = "lblSerialKey";
            this.lblSerialKey.Size = new System.Drawing.Size(69, 13);
            this.lblSerialKey.TabIndex = 2;
            this.lblSerialKey.Text = "Serial Key    :";
            // 
            // txtMachineID
            // 
            this.txtMachineID.BackColor = System.Drawing.SystemColors.Control;
            this.txtMachineID.Location = new System.Drawing.Point(90, 16);
            this.txtMachineID.Name = "txtMachineID";
            this.txtMachineID.ReadOnly = true;
            this.txtMachineID.Size = new System.Drawing.Size(89, 20);
            this.txtMachineID.TabIndex = 1;
            // 
            // lblMachineID
            // 
            this.lblMachineID.AutoSize = true;
            this.lblMachineID.Location = new System.Drawing.Point(14, 19);
            this.lblMachineID.Name = "lblMachineID";
            this.lblMachineID.Size = new System.Drawing.Size(71, 13);
            this.lblMachineID.TabIndex = 0;
            this.lblMachineID.Text = "Machine ID  :";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(14, 79);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(68, 13);
            this.lblName.TabIndex = 4;
            this.lblName.Text = "Name          :";
            // 
            // lblEmailID
            // 
            this.lblEmailID.AutoSize = true;
            this.lblEmailID.Location = new System.Drawing.Point(14, 109);
            this.lblEmailID.Name = "lblEmailID";
            this.lblEmailID.Size = new System.Drawing.Size(69, 13);
            this.lblEmailID.TabIndex = 6;
            this.lblEmailID.Text = "Company     :";
            // 
            // txtCompany
            // 
            this.txtCompany.Location = new System.Drawing.Point(90, 109);
            this.txtCompany.MaxLength = 255;
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Size = new System.Drawing.Size(251, 20);
            this.txtCompany.TabIndex = 7;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(90, 79);
            this.txtName.MaxLength = 255;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(251, 20);
            this.txtName.TabIndex = 5;
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblInfo.Location = new System.Drawing.Point(14, 138);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(277, 40);
            this.lblInfo.TabIndex = 11;
            this.lblInfo.Text = "Click \"Obtain\" to request an activation key online. If Internet access is unavail" +
                "able, contact ELROTIA and provide the Machine ID.";
            // 
            // frmMainActivation
            // 
            this.AcceptButton = this.btnActivate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(355, 226);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.txtCompany);
            this.Controls.Add(this.lblEmailID);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.btnActivate);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnObtain);
            this.Controls.Add(this.txtSerialKey);
            this.Controls.Add(this.lblSerialKey);
            this.Controls.Add(this.txtMachineID);
            this.Controls.Add(this.lblMachineID);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMainActivation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "The Unscrambler X Activation";
            this.Load += new System.EventHandler(this.frmMainActivation_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMainActivation_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button btnActivate;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnObtain;
        private System.Windows.Forms.TextBox txtSerialKey;
        private System.Windows.Forms.Label lblSerialKey;
        private System.Windows.Forms.TextBox txtMachineID;
        private System.Windows.Forms.Label lblMachineID;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblEmailID;
        private System.Windows.Forms.TextBox txtCompany;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblInfo;
    }
}
