namespace ELROTIA.Components.Authenticate
{
    partial class frmActivation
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmActivation));
            this.pnlActivate = new System.Windows.Forms.Panel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnObtain = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnActivate = new System.Windows.Forms.Button();
            this.txtMachineID = new System.Windows.Forms.TextBox();
            this.lblMachineID = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.pnlLoading = new System.Windows.Forms.Panel();
            this.lblLoadStatus = new System.Windows.Forms.Label();
            this.progBar = new System.Windows.Forms.ProgressBar();
            this.lblDaysLeft = new System.Windows.Forms.Label();
            this.pnlInfo = new System.Windows.Forms.Panel();
            this.lblCompany = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblLicencedTo = new System.Windows.Forms.Label();
            this.pnlProdInfo = new System.Windows.Forms.Panel();
            this.lblBuildVer = new System.Windows.Forms.Label();
            this.lblProdName = new System.Windows.Forms.Label();
            this.pnlActivate.SuspendLayout();
            this.pnlLoading.SuspendLayout();
            this.pnlInfo.SuspendLayout();
            this.pnlProdInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlActivate
            // 
            this.pnlActivate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlActivate.BackColor = System.Drawing.SystemColors.Window;
            this.pnlActivate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlActivate.Controls.Add(this.lblInfo);
            this.pnlActivate.Controls.Add(this.btnObtain);
            this.pnlActivate.Controls.Add(this.btnExit);
            this.pnlActivate.Controls.Add(this.btnActivate);
            this.pnlActivate.Controls.Add(this.txtMachineID);
            this.pnlActivate.Controls.Add(this.lblMachineID);
            this.pnlActivate.Location = new System.Drawing.Point(204, 130);
            this.pnlActivate.Name = "pnlActivate";
            this.pnlActivate.Size = new System.Drawing.Size(341, 141);
            this.pnlActivate.TabIndex = 5;
            this.pnlActivate.Visible = false;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(47)))), ((int)(((byte)(28)))));
            this.lblInfo.Location = new System.Drawing.Point(4, 77);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(331, 52);
            this.lblInfo.TabIndex = 12;
            this.lblInfo.Text = resources.GetString("lblInfo.Text");
            // 
            // btnObtain
            // 
            this.btnObtain.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnObtain.Location = new System.Drawing.Point(27, 40);
            this.btnObtain.Name = "btnObtain";
            this.btnObtain.Size = new System.Drawing.Size(89, 27);
            this.btnObtain.TabIndex = 9;
            this.btnObtain.Text = "&Obtain";
            this.btnObtain.UseVisualStyleBackColor = true;
            this.btnObtain.Click += new System.EventHandler(this.btnObtain_Click);
            // 
            // btnExit
            // 
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnExit.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(138)))), ((int)(((byte)(176)))), ((int)(((byte)(202)))));
            this.btnExit.FlatAppearance.BorderSize = 2;
            this.btnExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExit.Location = new System.Drawing.Point(223, 40);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(89, 27);
            this.btnExit.TabIndex = 6;
            this.btnExit.Text = "&Exit";
            this.btnExit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnActivate
            // 
            this.btnActivate.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(138)))), ((int)(((byte)(176)))), ((int)(((byte)(202)))));
            this.btnActivate.FlatAppearance.BorderSize = 2;
            this.btnActivate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnActivate.Location = new System.Drawing.Point(125, 40);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(89, 27);
            this.btnActivate.TabIndex = 4;
            this.btnActivate.Text = "&Activate";
            this.btnActivate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnActivate.UseVisualStyleBackColor = true;
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // txtMachineID
            // 
            this.txtMachineID.BackColor = System.Drawing.SystemColors.ControlLight;
            this.txtMachineID.Location = new System.Drawing.Point(156, 8);
            this.txtMachineID.Name = "txtMachineID";
            this.txtMachineID.ReadOnly = true;
            this.txtMachineID.Size = new System.Drawing.Size(82, 20);
            this.txtMachineID.TabIndex = 3;
            // 
            // lblMachineID
            // 
            this.lblMachineID.AutoSize = true;
            this.lblMachineID.Location = new System.Drawing.Point(71, 11);
            this.lblMachineID.Name = "lblMachineID";
            this.lblMachineID.Size = new System.Drawing.Size(82, 13);
            this.lblMachineID.TabIndex = 0;
            this.lblMachineID.Text = "Machine Code :";
            // 
            // lblCopyright
            // 
            this.lblCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCopyright.BackColor = System.Drawing.Color.White;
            this.lblCopyright.Location = new System.Drawing.Point(209, 278);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(256, 15);
            this.lblCopyright.TabIndex = 6;
            this.lblCopyright.Text = "© 2009-2010 ELROTIA Software. All rights reserved";
            // 
            // pnlLoading
            // 
            this.pnlLoading.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlLoading.BackColor = System.Drawing.Color.White;
            this.pnlLoading.Controls.Add(this.lblLoadStatus);
            this.pnlLoading.Controls.Add(this.progBar);
            this.pnlLoading.Location = new System.Drawing.Point(207, 129);
            this.pnlLoading.Name = "pnlLoading";
            this.pnlLoading.Size = new System.Drawing.Size(341, 37);
            this.pnlLoading.TabIndex = 7;
            // 
            // lblLoadStatus
            // 
            this.lblLoadStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLoadStatus.BackColor = System.Drawing.Color.White;
            this.lblLoadStatus.Location = new System.Drawing.Point(5, 3);
            this.lblLoadStatus.Name = "lblLoadStatus";
            this.lblLoadStatus.Size = new System.Drawing.Size(310, 14);
            this.lblLoadStatus.TabIndex = 6;
            this.lblLoadStatus.Text = "Loading...";
            // 
            // progBar
            // 
            this.progBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progBar.Location = new System.Drawing.Point(8, 21);
            this.progBar.Name = "progBar";
            this.progBar.Size = new System.Drawing.Size(324, 13);
            this.progBar.TabIndex = 5;
            // 
            // lblDaysLeft
            // 
            this.lblDaysLeft.AutoSize = true;
            this.lblDaysLeft.BackColor = System.Drawing.Color.Transparent;
            this.lblDaysLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDaysLeft.ForeColor = System.Drawing.Color.White;
            this.lblDaysLeft.Location = new System.Drawing.Point(48, 271);
            this.lblDaysLeft.Name = "lblDaysLeft";
            this.lblDaysLeft.Size = new System.Drawing.Size(61, 13);
            this.lblDaysLeft.TabIndex = 8;
            this.lblDaysLeft.Text = "Days Left";
            this.lblDaysLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDaysLeft.Visible = false;
            // 
            // pnlInfo
            // 
            this.pnlInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlInfo.BackColor = System.Drawing.Color.White;
            this.pnlInfo.Controls.Add(this.lblCompany);
            this.pnlInfo.Controls.Add(this.lblName);
            this.pnlInfo.Controls.Add(this.lblLicencedTo);
            this.pnlInfo.Location = new System.Drawing.Point(208, 203);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new System.Drawing.Size(343, 55);
            this.pnlInfo.TabIndex = 9;
            this.pnlInfo.Visible = false;
            // 
            // lblCompany
            // 
            this.lblCompany.AutoSize = true;
            this.lblCompany.BackColor = System.Drawing.Color.White;
            this.lblCompany.Location = new System.Drawing.Point(5, 36);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(83, 13);
            this.lblCompany.TabIndex = 4;
            this.lblCompany.Text = "www.elrotia.com";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.BackColor = System.Drawing.Color.White;
            this.lblName.Location = new System.Drawing.Point(5, 21);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(86, 13);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "ELROTIA Software.";
            // 
            // lblLicencedTo
            // 
            this.lblLicencedTo.AutoSize = true;
            this.lblLicencedTo.BackColor = System.Drawing.Color.White;
            this.lblLicencedTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLicencedTo.Location = new System.Drawing.Point(5, 6);
            this.lblLicencedTo.Name = "lblLicencedTo";
            this.lblLicencedTo.Size = new System.Drawing.Size(133, 13);
            this.lblLicencedTo.TabIndex = 0;
            this.lblLicencedTo.Text = "This product is licensed to:";
            // 
            // pnlProdInfo
            // 
            this.pnlProdInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlProdInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlProdInfo.BackColor = System.Drawing.Color.White;
            this.pnlProdInfo.Controls.Add(this.lblBuildVer);
            this.pnlProdInfo.Controls.Add(this.lblProdName);
            this.pnlProdInfo.Location = new System.Drawing.Point(209, 168);
            this.pnlProdInfo.Name = "pnlProdInfo";
            this.pnlProdInfo.Size = new System.Drawing.Size(341, 34);
            this.pnlProdInfo.TabIndex = 10;
            this.pnlProdInfo.Visible = false;
            // 
            // lblBuildVer
            // 
            this.lblBuildVer.AutoSize = true;
            this.lblBuildVer.BackColor = System.Drawing.Color.White;
            this.lblBuildVer.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBuildVer.Location = new System.Drawing.Point(3, 18);
            this.lblBuildVer.Name = "lblBuildVer";
            this.lblBuildVer.Size = new System.Drawing.Size(96, 15);
            this.lblBuildVer.TabIndex = 7;
            this.lblBuildVer.Text = "Build 0.0.0.16";
            // 
            // lblProdName
            // 
            this.lblProdName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProdName.AutoSize = true;
            this.lblProdName.BackColor = System.Drawing.Color.White;
            this.lblProdName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProdName.Location = new System.Drawing.Point(3, 2);
            this.lblProdName.Name = "lblProdName";
            this.lblProdName.Size = new System.Drawing.Size(218, 15);
            this.lblProdName.TabIndex = 6;
            this.lblProdName.Text = "The Unscrambler X - Single User";
            // 
            // frmActivation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::Activation.ActResource.opening_splash_final_interlaced;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this.btnExit;
            this.ClientSize = new System.Drawing.Size(559, 308);
            this.Controls.Add(this.lblDaysLeft);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.pnlProdInfo);
            this.Controls.Add(this.pnlInfo);
            this.Controls.Add(this.pnlLoading);
            this.Controls.Add(this.pnlActivate);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "frmActivation";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "The Unscrambler X";
            this.Load += new System.EventHandler(this.fActivation_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmActivation_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmActivation_MouseMove);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.fActivation_KeyDown);
            this.pnlActivate.ResumeLayout(false);
            this.pnlActivate.PerformLayout();
            this.pnlLoading.ResumeLayout(false);
            this.pnlInfo.ResumeLayout(false);
            this.pnlInfo.PerformLayout();
            this.pnlProdInfo.ResumeLayout(false);
            this.pnlProdInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
