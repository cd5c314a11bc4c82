/*
 * Lets the user edit a design's name, description and goal, and shows its revision history
 * read-only. Each control event writes its value straight into the shared design object. Only name
 * edits trigger revalidation. displayDesign copies the design's current values back into the
 * controls. validateThis accepts the panel only when the design has a non-empty name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XPeriment {
    public class StartPanel : WizardPanel {

        public StartPanel(Design design) : base(design) {            
            InitializeComponent();
            this.Size = this.Size;
            this.ResumeLayout(false);
            this.PerformLayout(); //do not remove
            // Validation runs once here because otherwise it would only run after the first name
            // edit in nameChanged.
            validateDesign();
        }

        /// <summary>
        /// Builds no controls, since only the design-taking constructor calls InitializeComponent.
        /// </summary>
        public StartPanel() : base() {}

        private void nameChanged(object sender, EventArgs e) {
            // Every keystroke stores the name in the design, then revalidates because validateThis
            // reads that name.
            design.setName(nameTxb.Text);
            validateDesign();
        }
        private void descriptionChanged(object sender, EventArgs e) {
            design.setDescription(descriptionRtx.Text);
        }

        protected override void displayDesign() {
            // Null values leave the control's existing text in place.
            if (design.getName() != null) {
                nameTxb.Text = design.getName();
            }
            if (design.getDescription() != null) {
                descriptionRtx.Text = design.getDescription();
            }
            if (design.getRevisionhistory() != null) {
                revisionHistoryRtx.Text = design.getRevisionhistory();
            }

            // Setting Checked fires goalChanged, which writes the same goal back. The default case
            // clears all three buttons, so goalChanged matches none of them and the stored goal
            // stays as it was.
            switch (design.getGoal()) {
                case DesignGoal.optimization: goalOptimizationRbn.Checked = true; break;
                case DesignGoal.screening: goalScreeningRbn.Checked = true; break;
                case DesignGoal.screeningWithInteraction: goalScreeningWithIntercationRbn.Checked = true; break;
                default: goalOptimizationRbn.Checked = false; goalScreeningRbn.Checked = false;
                         goalScreeningWithIntercationRbn.Checked = false; break;
            }        
        }

        /// <summary>
        /// CheckedChanged fires on both the button being cleared and the button being set. The if
        /// chain picks whichever one is checked, so both events store the same goal.
        /// </summary>
        private void goalChanged(object sender, EventArgs e) {
            if (goalScreeningRbn.Checked) {
                design.setGoal(DesignGoal.screening);
            } else if (goalOptimizationRbn.Checked) {
                design.setGoal(DesignGoal.optimization);
            } else if (goalScreeningWithIntercationRbn.Checked) {
                design.setGoal(DesignGoal.screeningWithInteraction);
            }
        }

        protected override bool validateThis() {
            // A null or empty name fails. For example, "" has Length 0, so this returns false.
            bool v = design.getName() != null && design.getName().Length > 0;
            return v;
        }

        private void validateName(object sender, CancelEventArgs e) {
            TextBox t = (TextBox)sender;
            // Replacing Text here fires nameChanged, so the design receives the adjusted name when
            // focus leaves the box.
            t.Text = Toolkit.validateName(t.Text, false, true, 40);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.goalOptimizationRbn = new System.Windows.Forms.RadioButton();
            this.goalScreeningRbn = new System.Windows.Forms.RadioButton();
            this.goalScreeningWithIntercationRbn = new System.Windows.Forms.RadioButton();
            this.nameTxb = new System.Windows.Forms.TextBox();
            this.goalLbl = new System.Windows.Forms.Label();
            this.nameLbl = new System.Windows.Forms.Label();
            this.revisionHistoryRtx = new System.Windows.Forms.RichTextBox();
            this.descriptionRtx = new System.Windows.Forms.RichTextBox();
            this.revisionHistoryLbl = new System.Windows.Forms.Label();
            this.descriptionLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // goalOptimizationRbn
            // 
            this.goalOptimizationRbn.AutoSize = true;
            this.goalOptimizationRbn.Location = new System.Drawing.Point(383, 45);
            this.goalOptimizationRbn.Name = "goalOptimizationRbn";
            this.goalOptimizationRbn.Size = new System.Drawing.Size(82, 17);
            this.goalOptimizationRbn.TabIndex = 5;
            this.goalOptimizationRbn.Text = "&Optimization";
            this.goalOptimizationRbn.UseVisualStyleBackColor = true;
            this.goalOptimizationRbn.CheckedChanged += new System.EventHandler(this.goalChanged);
            // 
            // goalScreeningRbn
            // 
            this.goalScreeningRbn.AutoSize = true;
            this.goalScreeningRbn.Checked = true;
            this.goalScreeningRbn.Location = new System.Drawing.Point(79, 45);
            this.goalScreeningRbn.Name = "goalScreeningRbn";
            this.goalScreeningRbn.Size = new System.Drawing.Size(73, 17);
            this.goalScreeningRbn.TabIndex = 3;
            this.goalScreeningRbn.TabStop = true;
            this.goalScreeningRbn.Text = "&Screening";
            this.goalScreeningRbn.UseVisualStyleBackColor = true;
            this.goalScreeningRbn.CheckedChanged += new System.EventHandler(this.goalChanged);
            // 
            // goalScreeningWithIntercationRbn
            // 
            this.goalScreeningWithIntercationRbn.AutoSize = true;
            this.goalScreeningWithIntercationRbn.Location = new System.Drawing.Point(194, 45);
            this.goalScreeningWithIntercationRbn.Name = "goalScreeningWithIntercationRbn";
            this.goalScreeningWithIntercationRbn.Size = new System.Drawing.Size(147, 17);
            this.goalScreeningWithIntercationRbn.TabIndex = 4;
            this.goalScreeningWithIntercationRbn.Text = "Scr&eening with interaction";
            this.goalScreeningWithIntercationRbn.UseVisualStyleBackColor = true;
            this.goalScreeningWithIntercationRbn.CheckedChanged += new System.EventHandler(this.goalChanged);
            // 
            // nameTxb
            // 
            this.nameTxb.Location = new System.Drawing.Point(79, 13);
            this.nameTxb.Name = "nameTxb";
            this.nameTxb.Size = new System.Drawing.Size(387, 20);
            this.nameTxb.TabIndex = 1;
            this.nameTxb.TextChanged += new System.EventHandler(this.nameChanged);
            this.nameTxb.Validating += new System.ComponentModel.CancelEventHandler(this.validateName);
            // 
            // goalLbl
            // 
            this.goalLbl.AutoSize = true;
            this.goalLbl.Location = new System.Drawing.Point(10, 47);
            this.goalLbl.Name = "goalLbl";
            this.goalLbl.Size = new System.Drawing.Size(32, 13);
            this.goalLbl.TabIndex = 2;
            this.goalLbl.Text = "&Goal:";
            // 
            // nameLbl
            // 
            this.nameLbl.AutoSize = true;
            this.nameLbl.Location = new System.Drawing.Point(10, 13);
            this.nameLbl.Name = "nameLbl";
            this.nameLbl.Size = new System.Drawing.Size(38, 13);
            this.nameLbl.TabIndex = 0;
            this.nameLbl.Text = "&Name:";
            // 
            // revisionHistoryRtx
            // 
            this.revisionHistoryRtx.Enabled = false;
            this.revisionHistoryRtx.Location = new System.Drawing.Point(79, 287);
            this.revisionHistoryRtx.Name = "revisionHistoryRtx";
            this.revisionHistoryRtx.ReadOnly = true;
            this.revisionHistoryRtx.Size = new System.Drawing.Size(773, 81);
            this.revisionHistoryRtx.TabIndex = 9;
            this.revisionHistoryRtx.Text = "";
            // 
            // descriptionRtx
            // 
            this.descriptionRtx.Location = new System.Drawing.Point(79, 74);
            this.descriptionRtx.Name = "descriptionRtx";
            this.descriptionRtx.Size = new System.Drawing.Size(773, 207);
            this.descriptionRtx.TabIndex = 7;
            this.descriptionRtx.Text = "";
            this.descriptionRtx.TextChanged += new System.EventHandler(this.descriptionChanged);
            // 
            // revisionHistoryLbl
            // 
            this.revisionHistoryLbl.AutoSize = true;
            this.revisionHistoryLbl.Location = new System.Drawing.Point(10, 287);
            this.revisionHistoryLbl.Name = "revisionHistoryLbl";
            this.revisionHistoryLbl.Size = new System.Drawing.Size(42, 13);
            this.revisionHistoryLbl.TabIndex = 8;
            this.revisionHistoryLbl.Text = "History:";
            // 
            // descriptionLbl
            // 
            this.descriptionLbl.AutoSize = true;
            this.descriptionLbl.Location = new System.Drawing.Point(10, 74);
            this.descriptionLbl.Name = "descriptionLbl";
            this.descriptionLbl.Size = new System.Drawing.Size(63, 13);
            this.descriptionLbl.TabIndex = 6;
            this.descriptionLbl.Text = "&Description:";
            // 
            // StartPanel
            // 
            this.Controls.Add(this.revisionHistoryRtx);
            this.Controls.Add(this.descriptionRtx);
            this.Controls.Add(this.revisionHistoryLbl);
            this.Controls.Add(this.descriptionLbl);
            this.Controls.Add(this.goalOptimizationRbn);
            this.Controls.Add(this.goalScreeningRbn);
            this.Controls.Add(this.goalScreeningWithIntercationRbn);
            this.Controls.Add(this.nameTxb);
            this.Controls.Add(this.goalLbl);
            this.Controls.Add(this.nameLbl);
            this.Name = "StartPanel";
            this.Size = new System.Drawing.Size(870, 380);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private RadioButton goalOptimizationRbn;
        private RadioButton goalScreeningRbn;
        private RadioButton goalScreeningWithIntercationRbn;
        private TextBox nameTxb;
        private Label goalLbl;
        private Label nameLbl;
        private RichTextBox revisionHistoryRtx;
        private RichTextBox descriptionRtx;
        private Label revisionHistoryLbl;
        private Label descriptionLbl;

    }
}
