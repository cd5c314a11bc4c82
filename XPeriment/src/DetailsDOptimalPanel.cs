/*
 * Edits a design's D-optimal generation settings and runs the generation. displayDesign copies the
 * design's dOptimal settings into the controls. While it does so it sets displayUpdateInProgress,
 * so the change handlers raised by those assignments do not write back. The user-driven handlers
 * write to design.dOptimal and set regenerate, and validateThis keeps the panel invalid until
 * generate completes a DOptimizer run. The run-count limits come from minimalDesignPoints and
 * maximalDesignPoints, which depend on the variable count, the model terms, the goal and the level
 * count. conditionNumberLbl shows either the result's condition number with its bands or a warning
 * text.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using XPeriment.Analyzis;

#endregion

namespace XPeriment
{
    /// <summary>
    /// Overrides displayDesign and validateThis of DetailsPanel, and reads and writes the `design`
    /// handed to the base constructor.
    /// </summary>
    public class DetailsDOptimalPanel : DetailsPanel
    {
        private System.Windows.Forms.Label levelLbl;
        private System.Windows.Forms.NumericUpDown levelCountSpin;
        private System.Windows.Forms.GroupBox initialTypeGbx;
        /// <summary>
        /// The three band labels are dimmed, and only the one that matches the current condition
        /// number is drawn in the normal text color.
        /// </summary>
        private System.Windows.Forms.Label cnLevel1Lbl;
        private System.Windows.Forms.Label cnLevel2Lbl;
        private System.Windows.Forms.Label cnLevel3Lbl;
        private System.Windows.Forms.Label scaledDLbl;
        private System.Windows.Forms.Label infoLbl;
        private System.Windows.Forms.RichTextBox constraintsRtf;
        private System.Windows.Forms.Button generateBtn;
        private System.Windows.Forms.RadioButton designPointsCond2Rbn;
        private System.Windows.Forms.RadioButton designPointsCond1Rbn;
        /// <summary>
        /// Its Tag holds the text prefix for the number. showWarning also reuses it to show
        /// messages.
        /// </summary>
        private System.Windows.Forms.Label conditionNumberLbl;
        private System.Windows.Forms.NumericUpDown designPointsUpDown;
        private System.Windows.Forms.Label designPointsLbl;
        private System.Windows.Forms.CheckBox processSquaresChk;
        private System.Windows.Forms.CheckBox processInteractionsChk;
        private System.Windows.Forms.Button constraintsBtn;
        private System.Windows.Forms.RadioButton initFullFactorialRbn;
        private System.Windows.Forms.RadioButton initLatticeMixtureRbn;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// True while code, not the user, is assigning control values. The handlers check it to
        /// decide whether a change came from the user.
        /// </summary>
        private bool displayUpdateInProgress;

        /// <summary>
        /// components is not assigned in InitializeComponent, so the null check is what keeps this
        /// from throwing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is called by the constructor. It may not be edited in any way.
        /// </summary>
        private void InitializeComponent()
        {
            this.constraintsBtn = new System.Windows.Forms.Button();
            this.processInteractionsChk = new System.Windows.Forms.CheckBox();
            this.processSquaresChk = new System.Windows.Forms.CheckBox();
            this.designPointsLbl = new System.Windows.Forms.Label();
            this.designPointsUpDown = new System.Windows.Forms.NumericUpDown();
            this.conditionNumberLbl = new System.Windows.Forms.Label();
            this.designPointsCond1Rbn = new System.Windows.Forms.RadioButton();
            this.designPointsCond2Rbn = new System.Windows.Forms.RadioButton();
            this.generateBtn = new System.Windows.Forms.Button();
            this.constraintsRtf = new System.Windows.Forms.RichTextBox();
            this.infoLbl = new System.Windows.Forms.Label();
            this.scaledDLbl = new System.Windows.Forms.Label();
            this.initialTypeGbx = new System.Windows.Forms.GroupBox();
            this.levelCountSpin = new System.Windows.Forms.NumericUpDown();
            this.levelLbl = new System.Windows.Forms.Label();
            this.initLatticeMixtureRbn = new System.Windows.Forms.RadioButton();
            this.initFullFactorialRbn = new System.Windows.Forms.RadioButton();
            this.cnLevel1Lbl = new System.Windows.Forms.Label();
            this.cnLevel2Lbl = new System.Windows.Forms.Label();
            this.cnLevel3Lbl = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.designPointsUpDown)).BeginInit();
            this.initialTypeGbx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.levelCountSpin)).BeginInit();
            this.SuspendLayout();
            //
            // constraintsBtn
            //
            this.constraintsBtn.Enabled = false;
            this.constraintsBtn.Location = new System.Drawing.Point(17, 13);
            this.constraintsBtn.Name = "constraintsBtn";
            this.constraintsBtn.Size = new System.Drawing.Size(173, 39);
            this.constraintsBtn.TabIndex = 6;
            this.constraintsBtn.Text = "M&ulti-linear constraints";
            this.constraintsBtn.UseVisualStyleBackColor = true;
            this.constraintsBtn.Click += new System.EventHandler(this.openConstraintsDialog);
            //
            // processInteractionsChk
            //
            this.processInteractionsChk.AutoSize = true;
            this.processInteractionsChk.Enabled = false;
            this.processInteractionsChk.Location = new System.Drawing.Point(430, 173);
            this.processInteractionsChk.Name = "processInteractionsChk";
            this.processInteractionsChk.Size = new System.Drawing.Size(118, 17);
            this.processInteractionsChk.TabIndex = 1;
            this.processInteractionsChk.Text = "Include &interactions";
            this.processInteractionsChk.UseVisualStyleBackColor = true;
            this.processInteractionsChk.Click += new System.EventHandler(this.setProcessOptions);
            //
            // processSquaresChk
            //
            this.processSquaresChk.AutoSize = true;
            this.processSquaresChk.Enabled = false;
            this.processSquaresChk.Location = new System.Drawing.Point(569, 173);
            this.processSquaresChk.Name = "processSquaresChk";
            this.processSquaresChk.Size = new System.Drawing.Size(101, 17);
            this.processSquaresChk.TabIndex = 2;
            this.processSquaresChk.Text = "Include s&quares";
            this.processSquaresChk.UseVisualStyleBackColor = true;
            this.processSquaresChk.Click += new System.EventHandler(this.setProcessOptions);
            //
            // designPointsLbl
            //
            this.designPointsLbl.AutoSize = true;
            this.designPointsLbl.Location = new System.Drawing.Point(427, 208);
            this.designPointsLbl.Name = "designPointsLbl";
            this.designPointsLbl.Size = new System.Drawing.Size(74, 13);
            this.designPointsLbl.TabIndex = 3;
            this.designPointsLbl.Text = "Design &points:";
            //
            // designPointsUpDown
            //
            this.designPointsUpDown.Enabled = false;
            this.designPointsUpDown.Location = new System.Drawing.Point(507, 206);
            this.designPointsUpDown.Maximum = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.designPointsUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.designPointsUpDown.Name = "designPointsUpDown";
            this.designPointsUpDown.Size = new System.Drawing.Size(56, 20);
            this.designPointsUpDown.TabIndex = 4;
            this.designPointsUpDown.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.designPointsUpDown.ValueChanged += new System.EventHandler(this.setProcessOptions);
            //
            // conditionNumberLbl
            //
            this.conditionNumberLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.conditionNumberLbl.Location = new System.Drawing.Point(427, 246);
            this.conditionNumberLbl.Name = "conditionNumberLbl";
            this.conditionNumberLbl.Size = new System.Drawing.Size(419, 23);
            this.conditionNumberLbl.TabIndex = 8;
            this.conditionNumberLbl.Tag = "Condition number to correctly explore the experimental region:  ";
            this.conditionNumberLbl.Text = "Condition number to correctly explore the experimental region: ___";
            this.conditionNumberLbl.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.conditionNumberLbl.Visible = false;
            //
            // designPointsCond1Rbn
            //
            this.designPointsCond1Rbn.AutoSize = true;
            this.designPointsCond1Rbn.Enabled = false;
            this.designPointsCond1Rbn.Location = new System.Drawing.Point(213, 346);
            this.designPointsCond1Rbn.Name = "designPointsCond1Rbn";
            this.designPointsCond1Rbn.Size = new System.Drawing.Size(189, 17);
            this.designPointsCond1Rbn.TabIndex = 9;
            this.designPointsCond1Rbn.TabStop = true;
            this.designPointsCond1Rbn.Text = "0 design points, condition number: ";
            this.designPointsCond1Rbn.UseVisualStyleBackColor = true;
            this.designPointsCond1Rbn.Visible = false;
            //
            // designPointsCond2Rbn
            //
            this.designPointsCond2Rbn.AutoSize = true;
            this.designPointsCond2Rbn.Enabled = false;
            this.designPointsCond2Rbn.Location = new System.Drawing.Point(18, 346);
            this.designPointsCond2Rbn.Name = "designPointsCond2Rbn";
            this.designPointsCond2Rbn.Size = new System.Drawing.Size(189, 17);
            this.designPointsCond2Rbn.TabIndex = 10;
            this.designPointsCond2Rbn.TabStop = true;
            this.designPointsCond2Rbn.Text = "0 design points, condition number: ";
            this.designPointsCond2Rbn.UseVisualStyleBackColor = true;
            this.designPointsCond2Rbn.Visible = false;
            //
            // generateBtn
            //
            this.generateBtn.Enabled = false;
            this.generateBtn.Location = new System.Drawing.Point(583, 203);
            this.generateBtn.Name = "generateBtn";
            this.generateBtn.Size = new System.Drawing.Size(165, 23);
            this.generateBtn.TabIndex = 5;
            this.generateBtn.Text = "&Generate";
            this.generateBtn.UseVisualStyleBackColor = true;
            this.generateBtn.Click += new System.EventHandler(this.generate);
            //
            // constraintsRtf
            //
            this.constraintsRtf.BackColor = System.Drawing.SystemColors.Control;
            this.constraintsRtf.Location = new System.Drawing.Point(18, 63);
            this.constraintsRtf.Name = "constraintsRtf";
            this.constraintsRtf.ReadOnly = true;
            this.constraintsRtf.Size = new System.Drawing.Size(383, 277);
            this.constraintsRtf.TabIndex = 1;
            this.constraintsRtf.Text = "";
            //
            // infoLbl
            //
            this.infoLbl.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.infoLbl.Location = new System.Drawing.Point(209, 23);
            this.infoLbl.Name = "infoLbl";
            this.infoLbl.Size = new System.Drawing.Size(539, 29);
            this.infoLbl.TabIndex = 11;
            //
            // scaledDLbl
            //
            this.scaledDLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scaledDLbl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.scaledDLbl.Location = new System.Drawing.Point(673, 173);
            this.scaledDLbl.Name = "scaledDLbl";
            this.scaledDLbl.Size = new System.Drawing.Size(173, 13);
            this.scaledDLbl.TabIndex = 6;
            this.scaledDLbl.Text = "Scaled d-opt. criterion: ____";
            this.scaledDLbl.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.scaledDLbl.Visible = false;
            //
            // initialTypeGbx
            //
            this.initialTypeGbx.Controls.Add(this.levelCountSpin);
            this.initialTypeGbx.Controls.Add(this.levelLbl);
            this.initialTypeGbx.Controls.Add(this.initLatticeMixtureRbn);
            this.initialTypeGbx.Controls.Add(this.initFullFactorialRbn);
            this.initialTypeGbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.initialTypeGbx.Location = new System.Drawing.Point(430, 64);
            this.initialTypeGbx.Name = "initialTypeGbx";
            this.initialTypeGbx.Size = new System.Drawing.Size(416, 94);
            this.initialTypeGbx.TabIndex = 0;
            this.initialTypeGbx.TabStop = false;
            this.initialTypeGbx.Text = "Initial design type:";
            this.initialTypeGbx.Validating += new System.ComponentModel.CancelEventHandler(this.validateSpinValue);
            //
            // levelCountSpin
            //
            this.levelCountSpin.Enabled = false;
            this.levelCountSpin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.levelCountSpin.Location = new System.Drawing.Point(219, 62);
            this.levelCountSpin.Maximum = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.levelCountSpin.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.levelCountSpin.Name = "levelCountSpin";
            this.levelCountSpin.Size = new System.Drawing.Size(48, 20);
            this.levelCountSpin.TabIndex = 3;
            this.levelCountSpin.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.levelCountSpin.ValueChanged += new System.EventHandler(this.setOptimizationLevels);
            //
            // levelLbl
            //
            this.levelLbl.AutoSize = true;
            this.levelLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.levelLbl.Location = new System.Drawing.Point(15, 64);
            this.levelLbl.Name = "levelLbl";
            this.levelLbl.Size = new System.Drawing.Size(202, 13);
            this.levelLbl.TabIndex = 2;
            this.levelLbl.Text = "N&umber of investigated level per variable:";
            //
            // initLatticeMixtureRbn
            //
            this.initLatticeMixtureRbn.AutoSize = true;
            this.initLatticeMixtureRbn.Enabled = false;
            this.initLatticeMixtureRbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.initLatticeMixtureRbn.Location = new System.Drawing.Point(298, 28);
            this.initLatticeMixtureRbn.Name = "initLatticeMixtureRbn";
            this.initLatticeMixtureRbn.Size = new System.Drawing.Size(93, 17);
            this.initLatticeMixtureRbn.TabIndex = 1;
            this.initLatticeMixtureRbn.TabStop = true;
            this.initLatticeMixtureRbn.Text = "Lattice mixture";
            this.initLatticeMixtureRbn.UseVisualStyleBackColor = true;
            this.initLatticeMixtureRbn.Click += new System.EventHandler(this.setInitType);
            //
            // initFullFactorialRbn
            //
            this.initFullFactorialRbn.AutoSize = true;
            this.initFullFactorialRbn.Enabled = false;
            this.initFullFactorialRbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.initFullFactorialRbn.Location = new System.Drawing.Point(18, 28);
            this.initFullFactorialRbn.Name = "initFullFactorialRbn";
            this.initFullFactorialRbn.Size = new System.Drawing.Size(81, 17);
            this.initFullFactorialRbn.TabIndex = 0;
            this.initFullFactorialRbn.TabStop = true;
            this.initFullFactorialRbn.Text = "Full factorial";
            this.initFullFactorialRbn.UseVisualStyleBackColor = true;
            this.initFullFactorialRbn.Click += new System.EventHandler(this.setInitType);
            //
            // cnLevel1Lbl
            //
            this.cnLevel1Lbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.cnLevel1Lbl.Location = new System.Drawing.Point(427, 272);
            this.cnLevel1Lbl.Name = "cnLevel1Lbl";
            this.cnLevel1Lbl.Size = new System.Drawing.Size(419, 23);
            this.cnLevel1Lbl.TabIndex = 13;
            this.cnLevel1Lbl.Text = "CN = 1 : Orthogonal design, no multicollinearity";
            this.cnLevel1Lbl.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cnLevel1Lbl.Visible = false;
            //
            // cnLevel2Lbl
            //
            this.cnLevel2Lbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.cnLevel2Lbl.Location = new System.Drawing.Point(427, 295);
            this.cnLevel2Lbl.Name = "cnLevel2Lbl";
            this.cnLevel2Lbl.Size = new System.Drawing.Size(419, 23);
            this.cnLevel2Lbl.TabIndex = 14;
            this.cnLevel2Lbl.Text = "CN < 100 : Multicollinearity is not a problem";
            this.cnLevel2Lbl.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cnLevel2Lbl.Visible = false;
            //
            // cnLevel3Lbl
            //
            this.cnLevel3Lbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.cnLevel3Lbl.Location = new System.Drawing.Point(427, 318);
            this.cnLevel3Lbl.Name = "cnLevel3Lbl";
            this.cnLevel3Lbl.Size = new System.Drawing.Size(419, 23);
            this.cnLevel3Lbl.TabIndex = 15;
            this.cnLevel3Lbl.Text = "100 < CN < 1000 : Moderate to severe multicollinearity";
            this.cnLevel3Lbl.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cnLevel3Lbl.Visible = false;
            //
            // DetailsDOptimalPanel
            //
            this.Controls.Add(this.cnLevel3Lbl);
            this.Controls.Add(this.cnLevel2Lbl);
            this.Controls.Add(this.cnLevel1Lbl);
            this.Controls.Add(this.initialTypeGbx);
            this.Controls.Add(this.scaledDLbl);
            this.Controls.Add(this.infoLbl);
            this.Controls.Add(this.constraintsRtf);
            this.Controls.Add(this.generateBtn);
            this.Controls.Add(this.designPointsCond2Rbn);
            this.Controls.Add(this.designPointsCond1Rbn);
            this.Controls.Add(this.conditionNumberLbl);
            this.Controls.Add(this.designPointsUpDown);
            this.Controls.Add(this.designPointsLbl);
            this.Controls.Add(this.processSquaresChk);
            this.Controls.Add(this.processInteractionsChk);
            this.Controls.Add(this.constraintsBtn);
            this.Name = "DetailsDOptimalPanel";
            this.Size = new System.Drawing.Size(870, 380);
            ((System.ComponentModel.ISupportInitialize)(this.designPointsUpDown)).EndInit();
            this.initialTypeGbx.ResumeLayout(false);
            this.initialTypeGbx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.levelCountSpin)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The designer leaves every generation control disabled. displayDesign enables them once
        /// the design has at least two design variables.
        /// </summary>
        public DetailsDOptimalPanel(Design design) : base(design)
        {
        	InitializeComponent();
            Size = Size;
            ResumeLayout(false);
            PerformLayout();
            validateDesign();
        }
        
        #region Miscellaneous methods
        
        /// <summary>
        /// Creates no child controls and passes no design to the base, unlike the other
        /// constructor.
        /// </summary>
        public DetailsDOptimalPanel()
        {
        }

        protected override void displayDesign()
        {
            // Assigning control values below fires their ValueChanged and Click handlers. This
            // flag makes those handlers skip their writes back into the design and their
            // regenerate marking.
            displayUpdateInProgress = true;
            // For any other design type no control is touched and only the flag is toggled.
            if (design.getType() == DesignType.doptimal)
            {
                // Every generation control needs at least two design variables.
                constraintsBtn.Enabled = design.countVariables(VariableType.design) >= 2;
                processInteractionsChk.Enabled = design.countVariables(VariableType.design) >= 2;
                processSquaresChk.Enabled = design.countVariables(VariableType.design) >= 2;
                designPointsUpDown.Enabled = design.countVariables(VariableType.design) >= 2;
                initFullFactorialRbn.Enabled = design.countVariables(VariableType.design) >= 2;
                initLatticeMixtureRbn.Enabled = design.countVariables(VariableType.design) >= 2;
                generateBtn.Enabled = design.countVariables(VariableType.design) >= 2;
                levelCountSpin.Enabled = design.countVariables(VariableType.design) >= 2;
                // Runs before the value is assigned. For a mixture start the Maximum drops to 5,
                // and NumericUpDown pulls a higher Value down to fit.
                setSpinnerLimits();
                // The level spinner's Minimum is 3 and its Maximum depends on the start type, so a
                // stored count outside them is brought inside first; assigning it directly would throw.
                design.dOptimal.levelCount = Math.Min(Math.Max(design.dOptimal.levelCount, 3), (int)levelCountSpin.Maximum);
                // A change raises setOptimizationLevels, which does nothing while the flag is set.
                levelCountSpin.Value = design.dOptimal.levelCount;
                // This can raise designPoints in the design itself, even during a redraw.
                // minimalDesignPoints reads the interaction and square flags stored in the design,
                // not the check boxes set just after.
                setMinCount();
                processInteractionsChk.Checked = design.dOptimal.processInteractions;
                processSquaresChk.Checked = design.dOptimal.processSquares;
                // NumericUpDown throws if Value is set below Minimum, so a stored design smaller
                // than the current minimum first lowers the minimum to accept it.
                if (design.dOptimal.designPoints < designPointsUpDown.Minimum)
                    designPointsUpDown.Minimum = design.dOptimal.designPoints;
                // A change raises setProcessOptions. It skips its writes while the flag is set but
                // still calls displayDesign again, and that nested pass finds every value
                // unchanged, so it raises no further events.
                designPointsUpDown.Value = design.dOptimal.designPoints;
                // If the stored type is neither full factorial nor mixture, neither radio button
                // ends up checked.
                initFullFactorialRbn.Checked = design.dOptimal.initialDesignType == DesignType.fullFactorial;
                initLatticeMixtureRbn.Checked = design.dOptimal.initialDesignType == DesignType.mixture;
                // Replaces the enabled state set just above. Lattice mixture is offered only when
                // some design variable has a mixture constraint.
                initLatticeMixtureRbn.Enabled = canBeMixture();
                // Before the first generation there is no optimizer, so the condition-number block
                // stays as it was, hidden by default.
                if (design.dOptimal.optimizer!=null) showConditionNumber();
                // A mixture start needs the sum constraint over the mixture variables to exist
                // before the constraints text is rendered.
                if (design.dOptimal.initialDesignType == DesignType.mixture) checkForDefaultConstraint();
                constraintsRtf.Rtf = design.getConstraintsRtf();
            }
            displayUpdateInProgress = false;
        }
        
        /// <summary>
        /// Builds the constraint "sum of mixture variables = total". It gets coefficient 1 for each
        /// variable with a mixture constraint and 0 for the rest. It is added only when no existing
        /// constraint compares equal to it, so repeated redraws do not duplicate it.
        /// </summary>
        private void checkForDefaultConstraint()
        {
            // Coefficient i belongs to getVariable(i), so the vector has one entry per design
            // variable in that index order.
            int varCount = design.countVariables(VariableType.design);
            double[] c = new double[varCount];
            int i;
            for (i = 0; i < varCount; i++)
                if (design.getVariable(i).hasConstraint(ConstraintsType.mixture))
                    c[i] = 1;
                else
                    c[i] = 0;
            // The total is 100 for displayed values (percent) and 1 in coded mode.
            double sum = 100;
            if (design.getDisplayMode() == DisplayMode.code) sum = 1;
            Constraint constr = new Constraint(design, c, Operator.equal, sum);
            bool found = false;
            for (i = 0; i < design.getConstraintsCount(); i++)
            {
                Constraint c2 = design.getConstraint(i);
                // Equality uses Constraint's == operator. Once found is true it stays true, and
                // the loop still visits every constraint.
                found = found || c2 == constr;
            }
            if (!found) design.add(constr);
        }
        
        /// <summary>
        /// True when at least one design variable has a mixture constraint. It is false when there
        /// are no design variables.
        /// </summary>
        private bool canBeMixture()
        {
            bool b = false;
            for (int i = 0; i < design.countVariables(VariableType.design); i++)
                b = b || design.getVariable(i).hasConstraint(ConstraintsType.mixture);
            return b;
        }
        
        /// <summary>
        /// A NaN condition number hides the whole block. Otherwise exactly one band label is
        /// highlighted: up to 1, up to 100, or above 100. The label Tag holds the text prefix for
        /// the number.
        /// </summary>
        private void showConditionNumber()
        {
            // Only called when an optimizer exists. For example, d = 100 highlights the second
            // band, and d = 250 highlights the third even though that label's text names an upper
            // limit of 1000.
            double d = design.dOptimal.optimizer.getConditionNumber();
            if (double.IsNaN(d))
            {
                conditionNumberLbl.Visible = false;
                cnLevel1Lbl.Visible = false;
                cnLevel2Lbl.Visible = false;
                cnLevel3Lbl.Visible = false;
            }
            else
            {
                conditionNumberLbl.Visible = true;
                // The number is shown with four decimals in the current culture, so 12.3456789
                // appears as 12.3457.
                conditionNumberLbl.Text = conditionNumberLbl.Tag.ToString() + string.Format("{0:0.0000}", d);
                cnLevel1Lbl.Visible = true;
                cnLevel2Lbl.Visible = true;
                cnLevel3Lbl.Visible = true;
                cnLevel1Lbl.ForeColor = SystemColors.ControlDarkDark;
                cnLevel2Lbl.ForeColor = SystemColors.ControlDarkDark;
                cnLevel3Lbl.ForeColor = SystemColors.ControlDarkDark;
                if (d <= 1) cnLevel1Lbl.ForeColor = SystemColors.ControlText;
                else if (d <= 100) cnLevel2Lbl.ForeColor = SystemColors.ControlText;
                else cnLevel3Lbl.ForeColor=SystemColors.ControlText;
            }
        }
        
        /// <summary>
        /// Only the full-factorial case rewrites the label text, so a mixture start keeps the last
        /// text set. Any other start type leaves the limits unchanged. Both cases use a Minimum of
        /// 3, so setting Minimum before Maximum cannot conflict.
        /// </summary>
        private void setSpinnerLimits()
        {
            switch (design.dOptimal.initialDesignType)
            {
                case DesignType.fullFactorial:
                    levelLbl.Text = "Number of variable investigation levels:";
                    levelCountSpin.Minimum = 3;
                    levelCountSpin.Maximum = 6;
                    break;
                case DesignType.mixture:
                    levelCountSpin.Minimum = 3;
                    levelCountSpin.Maximum = 5;
                    break;
            }
        }

        /// <summary>
        /// The panel stays invalid while any option change is still waiting for a new generation.
        /// </summary>
        protected override bool validateThis()
        {
            return !design.dOptimal.regenerate;
        }

        /// <summary>
        /// The dialog is modal. After it closes the panel redraws from the design however the
        /// dialog was closed, so whatever the dialog changed shows up in constraintsRtf.
        /// </summary>
        private void openConstraintsDialog(object sender, System.EventArgs e)
        {
            MultilinearConstraintsDialog ctl = new MultilinearConstraintsDialog(design);
            ctl.ShowDialog();
            displayDesign();
        }

        /// <summary>
        /// Precondition: columns 0..varCount-1 hold the main effects and the matrix has room from
        /// columnOffset on. It writes varCount*(varCount-1)/2 product columns in j1&lt;j2 order.
        /// With 3 variables that is x0x1, x0x2, x1x2.
        /// </summary>
        private void addInteractions(Matrix m,int columnOffset,int varCount)
        {
            for (int i=0;i<m.getRowCount();i++)
            {
                int k=columnOffset;
                for (int j1=0;j1<varCount;j1++)
                {
                    for (int j2=j1+1;j2<varCount;j2++)
                    {
                        // Products read only columns below varCount, so the fill order does not
                        // matter as long as columnOffset is at least varCount.
                        m[i,k]=m[i,j1]*m[i,j2];
                        k++;
                    }
                }
            }
        }

        /// <summary>
        /// Writes varCount squared columns starting at columnOffset, one per main-effect column.
        /// </summary>
        private void addSquares(Matrix m,int columnOffset,int varCount)
        {
            for (int i=0;i<m.getRowCount();i++)
            {
                int k=columnOffset;
                for (int j1=0;j1<varCount;j1++)
                {
                	// With coded levels -1, 0 and 1 this gives 1, 0 and 1.
                	m[i,k]=m[i,j1]*m[i,j1];
                	k++;
                }
            }
        }

        /// <summary>
        /// The band labels are hidden and the label text is replaced. The next showConditionNumber
        /// call rebuilds the text from the Tag prefix.
        /// </summary>
        private void showWarning(string message)
        {
            conditionNumberLbl.Visible = true;
            cnLevel1Lbl.Visible = false;
            cnLevel2Lbl.Visible = false;
            cnLevel3Lbl.Visible = false;
            conditionNumberLbl.Text = message;
        }

        /// <summary>
        /// Generation is refused when the constraints allow fewer candidate runs than requested.
        /// This is checked before any UI state is changed.
        /// </summary>
        private void generate(object sender, System.EventArgs e)
        {
            // The design's previous optimizer is replaced before the size check, so a refused
            // request still discards it.
            design.dOptimal.optimizer = new Analyzis.DOptimizer(design,1000);
            int maxPossible = design.dOptimal.optimizer.getMaxPossible();
            // For example, with maxPossible 10 and designPoints 12 nothing runs and the warning
            // reports 10 experiments.
            if (maxPossible >= design.dOptimal.designPoints)
            {
                Cursor crs = Cursor;
                Cursor = Cursors.WaitCursor;
                // In values mode the display switches to design mode while the optimizer runs and
                // switches back afterwards. This happens on success, failure and cancellation
                // alike.
                bool currentVisualizationMode = design.getDisplayMode() == DisplayMode.values;
                if (currentVisualizationMode)
                    design.setDisplayMode(DisplayMode.design, false);
                ProgressDialog d = new ProgressDialog();
                // The optimizer reports its progress through the dialog's bar and two labels.
                design.dOptimal.optimizer.setStatusControls(d.progressBar,d.message2Lbl,d.message1Lbl);
                d.Show();
                // The dialog is placed at the design-points label, converted from this panel's
                // coordinates to screen coordinates.
                d.Location = PointToScreen(designPointsLbl.Location);
                d.showOkButton(true);
                // run() is called directly on this thread after the modeless Show, so it returns
                // before any of the code below executes.
                if (design.dOptimal.optimizer.run())
                {
                    design.dOptimal.optimizer.finalizeDesign();
                    // Only a successful run clears regenerate, and with it the panel's validity.
                    design.dOptimal.regenerate = false;
                    // displayDesign is not called here, so only the condition-number area is
                    // refreshed.
                    showConditionNumber();
                }
                else
                {
                    if (design.dOptimal.optimizer.isCancelled()) showWarning("D-optimal generation cancelled by user!");
                    else showWarning("Could not generate design with these constraints!");
                }
                d.Hide();
                if (currentVisualizationMode)
                    design.setDisplayMode(DisplayMode.values, false);
                // Restores the cursor saved before the wait cursor was set.
                Cursor = crs;
            }
            else showWarning("Can only generate "+maxPossible+" experiments with these constraints!");
        }

        /// <summary>
        /// This only raises the stored count and never lowers it. In the 3-variable example under
        /// minimalDesignPoints, 4 becomes 15. The spinner is then made to show the same value.
        /// </summary>
        private void setMinCount()
        {
            design.dOptimal.designPoints=Math.Max(design.dOptimal.designPoints,minimalDesignPoints());
            designPointsUpDown.Value=design.dOptimal.designPoints;
        }

        /// <summary>
        /// Full-factorial size, levels^variables, capped at 1024 to match the spinner's Maximum.
        /// For example, 4 levels and 5 variables give 1024, and 5 levels and 5 variables also give
        /// 1024.
        /// </summary>
        private int maximalDesignPoints()
        {
            int varCount = design.countVariables(VariableType.design);
            // Math.Pow works in double and the result is cast, so 3 levels and 2 variables give 9.
            int result = (int)Math.Pow(design.dOptimal.levelCount,varCount);
            result=Math.Min(result,1024);
            return result;
        }

        /// <summary>
        /// The count is one run per model term plus a reserve: 6 extra for optimization and 4
        /// otherwise. For 3 variables with interactions and squares under optimization that is
        /// 3+3+3+6 = 15. The result is held one below the maximum. For 2 variables at 3 levels, 11
        /// would become 8.
        /// </summary>
        private int minimalDesignPoints()
        {
            int varCount = design.countVariables(VariableType.design);
            int result = varCount;
            if (design.dOptimal.processInteractions) result += varCount * (varCount - 1) / 2;
            if (design.dOptimal.processSquares) result += varCount;
            if (design.getGoal() == DesignGoal.optimization) result += 6;
            else result += 4;
            // This keeps the minimum strictly below the maximum. For 2 variables at 3 levels the
            // maximum is 9, so the minimum becomes 8.
            if (result >= maximalDesignPoints()) result = maximalDesignPoints() - 1;
            return result;
        }

        /// <summary>
        /// Any option change marks the design for regeneration. It then clamps the run count into
        /// [minimal, maximal]. The flag is set around each spinner write so the write does not
        /// re-enter this handler's update block.
        /// </summary>
        private void setProcessOptions(object sender, System.EventArgs e)
        {
            if (!displayUpdateInProgress)
            {
                design.dOptimal.regenerate=true;
                design.dOptimal.processInteractions = processInteractionsChk.Checked;
                design.dOptimal.processSquares = processSquaresChk.Checked;
                // The spinner is read before clamping. For example, a value of 10 is pushed up to
                // 15 when ticking interactions and squares raises the minimum to 15.
                design.dOptimal.designPoints = (int)designPointsUpDown.Value;
                int minPoints=minimalDesignPoints();
                if (design.dOptimal.designPoints < minPoints)
                {
                    displayUpdateInProgress = true;
                    design.dOptimal.designPoints=minPoints;
                    designPointsUpDown.Value=minPoints;
                    displayUpdateInProgress = false;
                }
                // The maximum check runs second, so it would win a conflict. minimalDesignPoints
                // already keeps the minimum one below the maximum.
                int maxPoints = maximalDesignPoints();
                if (design.dOptimal.designPoints > maxPoints)
                {
                    displayUpdateInProgress = true;
                    design.dOptimal.designPoints = maxPoints;
                    designPointsUpDown.Value = maxPoints;
                    displayUpdateInProgress = false;
                }
            }
            // This runs even when the event came from a redraw. A nested redraw then finds nothing
            // changed.
            displayDesign();
        }

        /// <summary>
        /// A lattice start takes its degree from the level count of the first design variable, plus
        /// one when the goal is optimization.
        /// </summary>
        private void setInitType(object sender, System.EventArgs e)
        {
            // There is no displayUpdateInProgress check here. Setting Checked from code raises no
            // Click, so only user clicks reach this handler. It also does not redraw, so the
            // spinner limits follow the new type only at the next displayDesign.
            design.dOptimal.regenerate = true;
            if (initFullFactorialRbn.Checked)
                design.dOptimal.initialDesignType=DesignType.fullFactorial;
            else if (initLatticeMixtureRbn.Checked)
            {
                design.dOptimal.initialDesignType=DesignType.mixture;
                design.mixture.type=MixtureType.lattice;
                // For example, a first design variable with 3 levels under an optimization goal
                // gives lattice degree 4.
                design.mixture.latticeDegree = design.getVariable(VariableType.design, 0).getLevelCount();
                if (design.getGoal() == DesignGoal.optimization) design.mixture.latticeDegree++;
            }
        }
        
        /// <summary>
        /// Truncates a fractional typed value to an integer when the group box is validated.
        /// </summary>
        private void validateSpinValue(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // For example, 4.7 becomes 4. A change raises ValueChanged, which reaches
            // setOptimizationLevels.
            levelCountSpin.Value=(int)levelCountSpin.Value;
        }

        /// <summary>
        /// Only a user change counts. Changes made while the panel redraws are ignored, so they do
        /// not force regeneration.
        /// </summary>
        private void setOptimizationLevels(object sender, System.EventArgs e)
        {
            if (!displayUpdateInProgress)
            {
                // A new level count changes maximalDesignPoints and therefore the minimum as well.
                // The run count is not re-clamped here; that happens at the next setMinCount or
                // setProcessOptions.
                design.dOptimal.regenerate=true;
                design.dOptimal.levelCount=(int)levelCountSpin.Value;
            }
        }
        #endregion

    }
}
