namespace Oblevex
{
    partial class ucMainAplicationOption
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
            this.chkOpenAlertMessage = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtTempFolderPath = new System.Windows.Forms.TextBox();
            this.btnFolderBrowser = new System.Windows.Forms.Button();
            this.chkAntiAlias = new System.Windows.Forms.CheckBox();
            this.chkAudit = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // chkOpenAlertMessage
            // 
            this.chkOpenAlertMessage.AutoSize = true;
            this.chkOpenAlertMessage.Location = new System.Drawing.Point(23, 26);
            this.chkOpenAlertMessage.Name = "chkOpenAlertMessage";
            this.chkOpenAlertMessage.Size = new System.Drawing.Size(148, 17);
            this.chkOpenAlertMessage.TabIndex = 0;
            this.chkOpenAlertMessage.Text = "&Show open alert message";
            this.chkOpenAlertMessage.UseVisualStyleBackColor = true;
            this.chkOpenAlertMessage.Visible = false;
            this.chkOpenAlertMessage.CheckedChanged += new System.EventHandler(this.chkOpenAlertMessage_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 55);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Select Temporary folder";
            // 
            // txtTempFolderPath
            // 
            this.txtTempFolderPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTempFolderPath.Location = new System.Drawing.Point(23, 75);
            this.txtTempFolderPath.Name = "txtTempFolderPath";
            this.txtTempFolderPath.Size = new System.Drawing.Size(179, 20);
            this.txtTempFolderPath.TabIndex = 2;
            this.txtTempFolderPath.TextChanged += new System.EventHandler(this.txtTempFolderPath_TextChanged);
            // 
            // btnFolderBrowser
            // 
            this.btnFolderBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFolderBrowser.Location = new System.Drawing.Point(208, 75);
            this.btnFolderBrowser.Name = "btnFolderBrowser";
            this.btnFolderBrowser.Size = new System.Drawing.Size(64, 22);
            this.btnFolderBrowser.TabIndex = 3;
            this.btnFolderBrowser.Text = "&Browse";
            this.btnFolderBrowser.UseVisualStyleBackColor = true;
            this.btnFolderBrowser.Click += new System.EventHandler(this.btnFolderBrowser_Click);
            // 
            // chkAntiAlias
            // 
            this.chkAntiAlias.AutoSize = true;
            this.chkAntiAlias.Location = new System.Drawing.Point(23, 128);
            this.chkAntiAlias.Name = "chkAntiAlias";
            this.chkAntiAlias.Size = new System.Drawing.Size(141, 17);
            this.chkAntiAlias.TabIndex = 4;
            this.chkAntiAlias.Text = "Use Antialiasing for plots";
            this.chkAntiAlias.UseVisualStyleBackColor = true;
            // 
            // chkAudit
            // 
            this.chkAudit.AutoSize = true;
            this.chkAudit.Location = new System.Drawing.Point(23, 160);
            this.chkAudit.Name = "chkAudit";
            this.chkAudit.Size = new System.Drawing.Size(95, 17);
            this.chkAudit.TabIndex = 5;
            this.chkAudit.Text = "Use Audit Trial";
            this.chkAudit.UseVisualStyleBackColor = true;
            // 
            // ucMainAplicationOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkAudit);
            this.Controls.Add(this.chkAntiAlias);
            this.Controls.Add(this.btnFolderBrowser);
            this.Controls.Add(this.txtTempFolderPath);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkOpenAlertMessage);
            this.Name = "ucMainAplicationOption";
            this.Size = new System.Drawing.Size(293, 197);
            this.Load += new System.EventHandler(this.ucMainAplicationOption_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.CheckBox chkOpenAlertMessage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtTempFolderPath;
        private System.Windows.Forms.Button btnFolderBrowser;
        private System.Windows.Forms.CheckBox chkAntiAlias;
        private System.Windows.Forms.CheckBox chkAudit;
    }
}
