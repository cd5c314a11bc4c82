/*
 * Shows the design variables of a Design in a two-column table so the user can choose which
 * unblocked ones are randomized, and whether center samples are randomized. The constructor counts
 * the design variables, adds one row per variable below the header row, and loads the
 * center-samples setting. Each checkbox holds its Variable in Tag, so applyChanges can write each
 * box's state back to its variable. Changes reach the design only through the OK handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace XPeriment
{
    public class RandomizationDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.GroupBox randomizationGbx;
        private System.Windows.Forms.TableLayoutPanel randomizationTpn;
        private System.Windows.Forms.Label variableLbl;
        private System.Windows.Forms.Label valueLbl;

        private Design design;
        /// <summary>
        /// Number of design-type variables, fixed at construction; showVariables uses it for the
        /// row count and for indexes 0 to varCount-1.
        /// </summary>
        private int varCount;
        
        private System.Windows.Forms.CheckBox centerSamplesChk;
        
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
            this.okBtn = new System.Windows.Forms.Button();
            this.randomizationGbx = new System.Windows.Forms.GroupBox();
            this.randomizationTpn = new System.Windows.Forms.TableLayoutPanel();
            this.valueLbl = new System.Windows.Forms.Label();
            this.variableLbl = new System.Windows.Forms.Label();
            this.centerSamplesChk = new System.Windows.Forms.CheckBox();
            this.randomizationGbx.SuspendLayout();
            this.randomizationTpn.SuspendLayout();
            this.SuspendLayout();
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(172, 233);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 6;
            this.okBtn.Text = "O&K";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.ok);
            // 
            // randomizationGbx
            // 
            this.randomizationGbx.Controls.Add(this.randomizationTpn);
            this.randomizationGbx.Location = new System.Drawing.Point(12, 12);
            this.randomizationGbx.Name = "randomizationGbx";
            this.randomizationGbx.Size = new System.Drawing.Size(235, 180);
            this.randomizationGbx.TabIndex = 13;
            this.randomizationGbx.TabStop = false;
            this.randomizationGbx.Text = "&Randomization:";
            // 
            // randomizationTpn
            // 
            this.randomizationTpn.AutoScroll = true;
            this.randomizationTpn.BackColor = System.Drawing.SystemColors.Control;
            this.randomizationTpn.ColumnCount = 2;
            this.randomizationTpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.randomizationTpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.randomizationTpn.Controls.Add(this.valueLbl, 1, 0);
            this.randomizationTpn.Controls.Add(this.variableLbl, 0, 0);
            this.randomizationTpn.Location = new System.Drawing.Point(7, 16);
            this.randomizationTpn.Name = "randomizationTpn";
            this.randomizationTpn.RowCount = 1;
            this.randomizationTpn.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.randomizationTpn.Size = new System.Drawing.Size(222, 160);
            this.randomizationTpn.TabIndex = 1;
            // 
            // valueLbl
            // 
            this.valueLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.valueLbl.AutoSize = true;
            this.valueLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.valueLbl.Location = new System.Drawing.Point(91, 145);
            this.valueLbl.Name = "valueLbl";
            this.valueLbl.Size = new System.Drawing.Size(0, 15);
            this.valueLbl.TabIndex = 2;
            // 
            // variableLbl
            // 
            this.variableLbl.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.variableLbl.AutoSize = true;
            this.variableLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.variableLbl.Location = new System.Drawing.Point(30, 72);
            this.variableLbl.Name = "variableLbl";
            this.variableLbl.Size = new System.Drawing.Size(55, 15);
            this.variableLbl.TabIndex = 0;
            this.variableLbl.Text = "Variable:";
            // 
            // centerSamplesChk
            // 
            this.centerSamplesChk.AutoSize = true;
            this.centerSamplesChk.Checked = true;
            this.centerSamplesChk.CheckState = System.Windows.Forms.CheckState.Checked;
            this.centerSamplesChk.Location = new System.Drawing.Point(12, 210);
            this.centerSamplesChk.Name = "centerSamplesChk";
            this.centerSamplesChk.Size = new System.Drawing.Size(153, 17);
            this.centerSamplesChk.TabIndex = 14;
            this.centerSamplesChk.Text = "Randomize center samples";
            this.centerSamplesChk.UseVisualStyleBackColor = true;
            // 
            // RandomizationDialog
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(260, 268);
            this.Controls.Add(this.centerSamplesChk);
            this.Controls.Add(this.randomizationGbx);
            this.Controls.Add(this.okBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RandomizationDialog";
            this.Text = "Define Randomization";
            this.randomizationGbx.ResumeLayout(false);
            this.randomizationTpn.ResumeLayout(false);
            this.randomizationTpn.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public RandomizationDialog(Design design)
        {
            InitializeComponent();
            this.design = design;
            varCount = this.design.countVariables(VariableType.design);
            this.showVariables();
            this.centerSamplesChk.Checked = this.design.wantCenterSamplesRandomized();
        }

        private void showVariables(){
            Label lb = null;
            for(int i = 0; i < this.varCount; i++){
                // Row 0 holds the header labels, so variable i goes in row i+1; for example, with
                // 3 variables, rows 1 to 3 are filled.
                this.randomizationTpn.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));
                Variable v = (Variable)design.getVariable(VariableType.design, i);

                lb = new Label();
                lb.AutoSize = false;
                lb.Text = v.getName();
                lb.TextAlign = ContentAlignment.MiddleRight;
                this.randomizationTpn.Controls.Add(lb, 0, i+1);

                // A blocked variable gets a plain label instead of a checkbox, so applyChanges
                // never changes its randomizable flag.
                if(v.isBlocked()){
                    lb = new Label();
                    lb.AutoSize = false;
                    lb.Text = "Blocked";
                    lb.TextAlign = ContentAlignment.MiddleLeft;
                    this.randomizationTpn.Controls.Add(lb, 1, i+1);
                } else {
                    CheckBox chk = new CheckBox();
                    chk.AutoSize = false;
                    chk.Text = "Randomize";
                    chk.Checked = v.isRandomizable();
                    // Through this Tag, applyChanges can map a checkbox back to its variable
                    // without depending on row positions.
                    chk.Tag = v;
                    chk.TextAlign = ContentAlignment.MiddleLeft;
                    chk.Padding = new Padding(5, 0, 0, 0);
                    this.randomizationTpn.Controls.Add(chk, 1, i+1);
                }
            }
            // After the loop, one more 25-pixel row holding an empty label follows the last
            // variable, at row varCount+1.
            this.randomizationTpn.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));
            this.randomizationTpn.Controls.Add(new Label(), 0, this.varCount+1);
        }

        private void applyChanges(){
            // The center-samples choice is written before the per-variable flags, and the first
            // argument is always false here.
            this.design.setAdditionalsRandomized(false, this.centerSamplesChk.Checked);
            for(int i = 0; i < this.randomizationTpn.Controls.Count; i++)
            {
                if(this.randomizationTpn.Controls[i] is CheckBox)
                {
                    CheckBox chk = (CheckBox)this.randomizationTpn.Controls[i];
                    Variable v = (Variable)chk.Tag;
                    v.setRandomizable(chk.Checked);
                }
            }
        }
        
        private void ok(object sender, EventArgs e){
            this.applyChanges();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
