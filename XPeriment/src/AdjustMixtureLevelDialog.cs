/*
 * Shows each design variable's mixture bounds as a row such as "0.2 <= A <= 0.6" and lets the user
 * repair inconsistent bounds before they are written back to the design. The constructor copies
 * design.mixture.min and max into the low and high arrays, and each button edits only those copies
 * and then rebuilds the rows through addLevelConstraints, which re-runs checkConsistency to show
 * or hide the warning. The consistency flags come from design.mixtureConsistency once and are then
 * cached, so later edits update the flags by hand rather than by recomputing. Only ok copies low
 * and high into the design, but ignore changes the design type at once, whether or not OK is
 * pressed afterwards.
 */
namespace XPeriment {
   using System;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;

   /// <summary>
   /// Select consistent or normalized levels panel.
   /// </summary>
   public class AdjustMixtureLevelDialog :System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel levelListTpn;
        private System.Windows.Forms.Button makeConsistentBtn;
        private System.Windows.Forms.Button resetBtn;
        private System.Windows.Forms.Button normalizeBtn;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Label headingLbl;
        private System.Windows.Forms.Label warningLbl;
        private System.Windows.Forms.Button ignoreBtn;
        private Design design;
        private int varCount;
        /// <summary>
        /// Working copies of each design variable's bounds, indexed like the design's variables;
        /// the design sees them only when ok runs.
        /// </summary>
        private double[] low;
        private double[] high;
        /// <summary>
        /// Cached result of design.mixtureConsistency; null means not yet computed, and the four
        /// indices match the four warnings in checkConsistency.
        /// </summary>
        private bool[] consistencies;
        /// <summary>
        /// Set by every adjusting button, including make consistent, reset and normalize, not just
        /// ignore; while set, consistencies is never recomputed.
        /// </summary>
        private bool ignoreInconsistencies;

      /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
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
            this.levelListTpn = new System.Windows.Forms.TableLayoutPanel();
            this.headingLbl = new System.Windows.Forms.Label();
            this.makeConsistentBtn = new System.Windows.Forms.Button();
            this.resetBtn = new System.Windows.Forms.Button();
            this.normalizeBtn = new System.Windows.Forms.Button();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.warningLbl = new System.Windows.Forms.Label();
            this.ignoreBtn = new System.Windows.Forms.Button();
            this.levelListTpn.SuspendLayout();
            this.SuspendLayout();
            // 
            // levelListTpn
            // 
            this.levelListTpn.AutoScroll = true;
            this.levelListTpn.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Inset;
            this.levelListTpn.ColumnCount = 1;
            this.levelListTpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.levelListTpn.Controls.Add(this.headingLbl, 0, 0);
            this.levelListTpn.Location = new System.Drawing.Point(8, 9);
            this.levelListTpn.Name = "levelListTpn";
            this.levelListTpn.RowCount = 1;
            this.levelListTpn.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.levelListTpn.Size = new System.Drawing.Size(356, 228);
            this.levelListTpn.TabIndex = 0;
            // 
            // headingLbl
            // 
            this.headingLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headingLbl.AutoSize = true;
            this.headingLbl.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.headingLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headingLbl.Location = new System.Drawing.Point(5, 2);
            this.headingLbl.Name = "headingLbl";
            this.headingLbl.Size = new System.Drawing.Size(346, 13);
            this.headingLbl.TabIndex = 0;
            this.headingLbl.Text = "Constraints:";
            this.headingLbl.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // makeConsistentBtn
            // 
            this.makeConsistentBtn.Location = new System.Drawing.Point(370, 9);
            this.makeConsistentBtn.Name = "makeConsistentBtn";
            this.makeConsistentBtn.Size = new System.Drawing.Size(135, 52);
            this.makeConsistentBtn.TabIndex = 1;
            this.makeConsistentBtn.Text = "&Make levels consistent";
            this.makeConsistentBtn.UseVisualStyleBackColor = true;
            this.makeConsistentBtn.Click += new System.EventHandler(this.makeConsistentLevels);
            // 
            // resetBtn
            // 
            this.resetBtn.Location = new System.Drawing.Point(370, 67);
            this.resetBtn.Name = "resetBtn";
            this.resetBtn.Size = new System.Drawing.Size(135, 52);
            this.resetBtn.TabIndex = 2;
            this.resetBtn.Text = "&Reset to user specified levels";
            this.resetBtn.UseVisualStyleBackColor = true;
            this.resetBtn.Click += new System.EventHandler(this.resetLevels);
            // 
            // normalizeBtn
            // 
            this.normalizeBtn.Location = new System.Drawing.Point(370, 125);
            this.normalizeBtn.Name = "normalizeBtn";
            this.normalizeBtn.Size = new System.Drawing.Size(135, 52);
            this.normalizeBtn.TabIndex = 3;
            this.normalizeBtn.Text = "Adjust with &normalized levels.\n(0.0 - 100.0)";
            this.normalizeBtn.UseVisualStyleBackColor = true;
            this.normalizeBtn.Click += new System.EventHandler(this.normalizeLevels);
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(430, 307);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 5;
            this.okBtn.Text = "O&K";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.ok);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(349, 307);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 4;
            this.cancelBtn.Text = "&Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // warningLbl
            // 
            this.warningLbl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.warningLbl.Location = new System.Drawing.Point(10, 247);
            this.warningLbl.Name = "warningLbl";
            this.warningLbl.Size = new System.Drawing.Size(333, 83);
            this.warningLbl.TabIndex = 0;
            // 
            // ignoreBtn
            // 
            this.ignoreBtn.Location = new System.Drawing.Point(370, 183);
            this.ignoreBtn.Name = "ignoreBtn";
            this.ignoreBtn.Size = new System.Drawing.Size(135, 52);
            this.ignoreBtn.TabIndex = 6;
            this.ignoreBtn.Text = "I&gnore inconsistencies\n(switch to d-optimal)";
            this.ignoreBtn.UseVisualStyleBackColor = true;
            this.ignoreBtn.Click += new System.EventHandler(this.ignore);
            // 
            // AdjustMixtureLevelDialog
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(517, 342);
            this.Controls.Add(this.ignoreBtn);
            this.Controls.Add(this.warningLbl);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.normalizeBtn);
            this.Controls.Add(this.resetBtn);
            this.Controls.Add(this.makeConsistentBtn);
            this.Controls.Add(this.levelListTpn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdjustMixtureLevelDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Adjust mixture levels:";
            this.levelListTpn.ResumeLayout(false);
            this.levelListTpn.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        public AdjustMixtureLevelDialog(Design design) {
            this.design = design;
            varCount = design.countVariables(VariableType.design);
            InitializeComponent();
            // With no design variables the arrays stay null, no rows are built and the warning
            // check never runs; ok then copies nothing.
            if(varCount > 0) {
                loadLowHigh();
                addLevelConstraints();
            }
        }
        /// <summary>
        /// Check whether the constraints are consistent.
        /// </summary>
        private void checkConsistency() {
            string msg = "";
            bool ok = true;
            // mixtureConsistency is not given the local low and high values, so recomputing after
            // an edit could not reflect the edit; the cache is kept and patched instead.
            if(consistencies == null && !ignoreInconsistencies) { //do not recompute after inconsistencies are ignored
                consistencies = design.mixtureConsistency();
            }
            if(consistencies != null) {
                // Each flag is checked only if the array is long enough, so an empty array, as set
                // by ignore, counts as consistent and hides the warning.
                if(consistencies.Length > 0 && !consistencies[0]) {
                    msg += "Inconsistent totals (maximum too large)\n";
                    ok = false;
                }
                if(consistencies.Length > 1 && !consistencies[1] ) {
                    msg += "Inconsistent totals (minimum too small)\n";
                    ok = false;
                }
                if(consistencies.Length > 2 && !consistencies[2]) {
                    msg += "Inconsistent upper bounds (sum must be > 1)\n";
                    ok = false;
                }
                if(consistencies.Length > 3 && !consistencies[3]) {
                    msg += "Inconsistent lower bounds (sum must be < 1)\n";
                    ok = false;
                }
            }
            if(ok) {
                warningLbl.Visible = false;
                ignoreBtn.Enabled = false;
            } else {
                warningLbl.Visible = true;
                warningLbl.Text = msg;
                ignoreBtn.Enabled = true;
            }
        }
      /// <summary>
      /// Create a list of level constraints.
      /// </summary>
      private void addLevelConstraints() {
         // Index 0 is the heading label from InitializeComponent, so everything after it is
         // removed before the rows are rebuilt.
         while (levelListTpn.Controls.Count > 1) {
            levelListTpn.Controls.Remove(levelListTpn.Controls[1]);
         }
         //add names and settings for each variable
         for (int i = 0; i < varCount; i++) {
            // Variable i goes into table row i + 1, below the heading.
            addLevelConstraint(i, low[i], design.getVariable(VariableType.design, i).getName(), high[i]);
         }
         //select the first label
         select(levelListTpn.Controls[1], null);
         checkConsistency();
      }
      /// <summary>
      /// Create the row in the level constraint panel for a single variable.
      /// </summary>
      /// <param name="row">Row in which to create label</param>
      /// <param name="min">Minimum factor level.</param>
      /// <param name="name">Factor name.</param>
      /// <param name="max">Maximum factor level</param>
      private void addLevelConstraint(int row, double min, string name, double max) {
         //create a new label and the textboxes
         Label label = new Label();
         //place label in table
         label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
         label.AutoSize = true;
         label.Font = new Font("Courier New", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         label.Name = "label_" + name;
         string minStr,maxStr;
         // Rounding is for display only; the arrays keep full precision, so 0.33333 shows as 0.33.
         minStr = Math.Round(min, 2).ToString();
         maxStr = Math.Round(max,2).ToString();
         label.Text = minStr + " <= " + name + " <= " + maxStr;
         label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         label.Click += new System.EventHandler(select); //add the event handler
         label.TabIndex = row;
         levelListTpn.Controls.Add(label, 0, row + 1);
      }
      /// <summary>
      /// Load the low and high levels.
      /// </summary>
      private void loadLowHigh() {
         low = new double[varCount];
         high = new double[varCount];
         for (int i = 0; i < varCount; i++) {
            low[i] = design.mixture.min[i];
            high[i] = design.mixture.max[i];
         }
      }

      private void select(object sender, EventArgs e) {
      }
      /// <summary>
      /// Change the levels to make the constraints consistent.
      /// </summary>
      private void makeConsistentLevels(object sender, EventArgs e) {
         // The flag is set first so that checkConsistency reuses the cached flags; the repairs are
         // then chosen from those flags.
         ignoreInconsistencies = true;
         checkConsistency();
         if(consistencies != null) {
            // The order matters: adjustLowerTotal reads the high values that adjustUpperTotal has
            // just written. Each repaired flag is set true so the rebuild's check hides that
            // warning.
            if(consistencies.Length > 0 && !consistencies[0]) {
               adjustUpperTotal();
               consistencies[0] = true;
            }
            if(consistencies.Length > 1 && !consistencies[1]) {
               adjustLowerTotal();
               consistencies[1] = true;
            }
            if(consistencies.Length > 2 && !consistencies[2]) {
               // This rescales from the design's original maxima, so when flags 0 and 2 are both
               // false it overwrites the highs set by adjustUpperTotal.
               increaseUpperLevels();
               consistencies[2] = true;
            }
            if(consistencies.Length > 3 && !consistencies[3]) {
               reduceLowerLevels();
               consistencies[3] = true;
            }

            addLevelConstraints();
         }
      }
      /// <summary>
      /// Adjust the upper levels so that the total is consistent.
      /// </summary>
      private void adjustUpperTotal() {
         for(int i = 0; i < varCount; i++) {
            // high[i] becomes 1 minus the other variables' lows, capped at 1. With lows 0.2, 0.3
            // and 0.1, the highs become 0.6, 0.7 and 0.5.
            double candidateMax = 1.0;
            for(int j = 0; j < varCount; j++) {
               if(j != i) {
                  candidateMax -= low[j];
               }
            }
            //Total can never exceed 1, that would make the maximum inconsistent
            high[i]=Math.Min(candidateMax, 1.0);
         }
      }
      /// <summary>
      /// Adjust the lower levels so that the total is consistent.
      /// </summary>
      private void adjustLowerTotal() {
         for (int i = 0; i < varCount; i++) {
            // low[i] becomes 1 minus the other variables' highs, floored at 0. With highs 0.6, 0.7
            // and 0.5, every candidate is negative, so each low becomes 0.
            double candidateMin = 1.0;
            for (int j = 0; j < varCount; j++) {
               if (j != i) {
                  candidateMin -= high[j];
               }
            }
            //Total can never be less than 0, that would make the minimum inconsistent
            low[i]= Math.Max(candidateMin, 0.0);
         }
      }
      /// <summary>
      /// Increase factor maximums to make the sum of upper limits consistent.
      /// </summary>
      private void increaseUpperLevels() {
         //compute the total of the maxima
         double total = 0.0;
         for (int i = 0; i < varCount; i++) {
            total += design.mixture.max[i];
         }
         //find the amount to multiply by to get consistency
         double multiplier = design.mixture.target / total;
         for(int i=0; i < varCount; i++) {
            high[i] = multiplier * design.mixture.max[i];
         }
      }
      /// <summary>
      /// Reduce factor minimums to make the sum of lower limits consistent.
      /// </summary>
      private void reduceLowerLevels() {
         //compute the total of the minima
         double total = 0.0;
         for (int i = 0; i < varCount; i++) {
            total += design.mixture.min[i];
         }
         //find the amount to divide by to get consistency
         double multiplier = 0.99 * design.mixture.target / total;
         for (int i = 0; i < varCount; i++) {
            low[i] = multiplier * design.mixture.min[i];
         }
      }
      /// <summary>
      /// Use the limits from the mix specification.
      /// </summary>
      private void resetLevels(object sender, EventArgs e) {
         ignoreInconsistencies = true;
         loadLowHigh();
         // The cache is cleared, but because the flag is already set, the check in
         // addLevelConstraints does not recompute it, so no warning is shown after a reset.
         consistencies  = null;
         addLevelConstraints();
      }
      /// <summary>
      /// Replace with normalized levels (0.0 - 100.0).
      /// </summary>
      private void normalizeLevels(object sender, EventArgs e) {
         ignoreInconsistencies = true;
         // The consistencies array is left unchanged, so any warning already shown stays after
         // normalizing.
         for (int i = 0; i < varCount; i++) {
            low[i] = 0.0;
            high[i] = 100.0;
         }
         addLevelConstraints();
      }
      /// <summary>
      /// Tranfer low and high to the design.
      /// </summary>
        private void ok(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
            // Writes the values in place into the design's own min and max arrays; Cancel skips
            // this and leaves those arrays untouched.
            for(int i = 0; i < varCount; i++) {
                design.mixture.min[i] = low[i];
                design.mixture.max[i] = high[i];
            }
            Close();
        }
      /// <summary>
      /// Switch to d-optimal and use existing min and max values.
      /// </summary>
      private void ignore(object sender, EventArgs e) {
         // An empty flag array passes every length guard in checkConsistency, which hides the
         // warning and disables this button.
         consistencies = new bool [0]; //set up so that actually are still consistent
         ignoreInconsistencies = true;
         checkConsistency();
         // The design switches to D-optimal immediately, seeded from a lattice mixture,
         // independent of whether the dialog is then closed with OK.
         design.setType(DesignType.doptimal, true);
         design.dOptimal.initialDesignType = DesignType.mixture;
         design.mixture.type = MixtureType.lattice;
      }
      /// <summary>
      /// Return whether user chose to ignore inconsistencies.
      /// </summary>
      public bool inconsistenciesIgnored() {
         // Callers read this after the dialog closes; it is true after any of the four adjusting
         // buttons is pressed.
         return ignoreInconsistencies;
      }
    }
}
