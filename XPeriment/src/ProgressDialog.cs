/*
 * Shows a fixed dialog with two message labels, a progress bar and a cancel button. The progress
 * bar's Tag holds a boolean flag: true after construction, false once cancel is clicked.
 */
using System;

namespace XPeriment
{
    public class ProgressDialog : System.Windows.Forms.Form
    {
        #region Generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        internal System.Windows.Forms.Label message1Lbl;
        internal System.Windows.Forms.Label message2Lbl;
        internal System.Windows.Forms.ProgressBar progressBar;
        internal System.Windows.Forms.Timer timer;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button cancelBtn;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            cancelBtn = new System.Windows.Forms.Button();
            cancelBtn.Click += new System.EventHandler(this.cancel);
            message1Lbl = new System.Windows.Forms.Label();
            message2Lbl = new System.Windows.Forms.Label();
            progressBar = new System.Windows.Forms.ProgressBar();
            timer = new System.Windows.Forms.Timer(components);
            timer.Tick += new System.EventHandler(this.refresh);
            this.SuspendLayout();
            // 
            // cancelBtn
            // 
            cancelBtn.Location = new System.Drawing.Point(197, 99);
            cancelBtn.Name = "cancelBtn";
            cancelBtn.Size = new System.Drawing.Size(75, 23);
            cancelBtn.TabIndex = 6;
            cancelBtn.Text = "&Cancel";
            cancelBtn.UseVisualStyleBackColor = true;
            // 
            // message1Lbl
            // 
            message1Lbl.Location = new System.Drawing.Point(12, 9);
            message1Lbl.Name = "message1Lbl";
            message1Lbl.Size = new System.Drawing.Size(442, 23);
            message1Lbl.TabIndex = 7;
            message1Lbl.Text = " ";
            // 
            // message2Lbl
            // 
            message2Lbl.Location = new System.Drawing.Point(12, 32);
            message2Lbl.Name = "message2Lbl";
            message2Lbl.Size = new System.Drawing.Size(442, 23);
            message2Lbl.TabIndex = 8;
            message2Lbl.Text = " ";
            // 
            // progressBar
            // 
            progressBar.Location = new System.Drawing.Point(15, 58);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(439, 23);
            progressBar.TabIndex = 9;
            // 
            // timer
            // 
            timer.Enabled = true;
            timer.Interval = 1000;
            // 
            // ProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(466, 136);
            this.ControlBox = false;
            this.Controls.Add(progressBar);
            this.Controls.Add(message2Lbl);
            this.Controls.Add(message1Lbl);
            this.Controls.Add(cancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Please wait";
            this.ResumeLayout(false);
        }

        #endregion

        public ProgressDialog()
        {
            InitializeComponent();
            // Tag serves as the not-cancelled flag that other code can read.
            progressBar.Tag = true;
        }

        private void cancel(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // The flag is cleared before Close, so it already reads false when the form closes.
            progressBar.Tag = false;
            Close();
        }

        private void refresh(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Height changes only when visibility actually flips, so repeated calls with the same
        /// value leave it alone; hiding the 23-pixel button shrinks the form by 28.
        /// </summary>
        public void showOkButton(bool show)
        {
            if (cancelBtn.Visible && !show)
            {
                cancelBtn.Visible = false;
                Height -= cancelBtn.Height + 5;
            }
            else
            {
                if (!cancelBtn.Visible)
                    if (show)
                    {
                        cancelBtn.Visible = true;
                        Height += cancelBtn.Height + 5;
                    }
            }
        }
    }
}
