/*
 * A WinForms panel that shows a factorial design's variables, center samples, reference samples
 * and replication count, and passes the user's edits on to the shared Design object. The up-down
 * ValueChanged handlers change the design and then call displayDesign, which raises the displaying
 * flag while it assigns control values. That flag stops the center and reference handlers from
 * treating those assignments as user edits. A reference sample is renamed through a hidden text
 * box placed over the clicked row, which commits on Return or when focus leaves it. After each
 * change, showWarnings recomputes the warnings about missing center samples.
 */
namespace XPeriment {
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System;

    /// <summary>
    /// Panel for the extra settings of a factorial design: center samples, replication count and
    /// reference samples. Every edit writes straight into the design and then redraws from it.
    /// </summary>
    public class AdditionalFactorialPanel : AdditionalPanel {
        /// <summary>
        /// Holds the two tooltips, so disposing it also releases them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The container is disposed only on an explicit dispose, not from a finalizer, and the
        /// base class always gets the call.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows_Form_Designer_generated_code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XPeriment.AdditionalFactorialPanel));
            this.variablesLbl = new System.Windows.Forms.Label();
            this.variablesLsv = new System.Windows.Forms.ListView();
            this.idChdr = new System.Windows.Forms.ColumnHeader();
            this.nameChdr = new System.Windows.Forms.ColumnHeader();
            this.typeChdr = new System.Windows.Forms.ColumnHeader();
            this.constraintsChdr = new System.Windows.Forms.ColumnHeader();
            this.levelCountChdr = new System.Windows.Forms.ColumnHeader();
            this.centerSamplesLsv = new System.Windows.Forms.ListView();
            this.countReplicatedSamplesLbl = new System.Windows.Forms.Label();
            this.replicatedSampleLbl = new System.Windows.Forms.Label();
            this.countCenterSamplesUpDown = new System.Windows.Forms.NumericUpDown();
            this.countCenterSamplesLbl = new System.Windows.Forms.Label();
            this.centerSamplesLbl = new System.Windows.Forms.Label();
            this.countReferenceSamplesUpDown = new System.Windows.Forms.NumericUpDown();
            this.countReferenceSamplesLbl = new System.Windows.Forms.Label();
            this.referenceSamplesLbl = new System.Windows.Forms.Label();
            this.referenceSamplesLsv = new System.Windows.Forms.ListView();
            this.refSampleChdr = new System.Windows.Forms.ColumnHeader();
            this.detailedReplicationBtn = new System.Windows.Forms.Button();
            this.replCountUpDown = new System.Windows.Forms.NumericUpDown();
            this.replCountLbl = new System.Windows.Forms.Label();
            this.centerSampleTip = new System.Windows.Forms.ToolTip(this.components);
            this.referenceSampleTip = new System.Windows.Forms.ToolTip(this.components);
            this.refSampleNameTxb = new System.Windows.Forms.TextBox();
            this.warningLbl = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.countCenterSamplesUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.countReferenceSamplesUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.replCountUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // variablesLbl
            // 
            this.variablesLbl.AutoSize = true;
            this.variablesLbl.Location = new System.Drawing.Point(11, 7);
            this.variablesLbl.Name = "variablesLbl";
            this.variablesLbl.Size = new System.Drawing.Size(88, 13);
            this.variablesLbl.TabIndex = 0;
            this.variablesLbl.Text = "&Design variables:";
            // 
            // variablesLsv
            // 
            this.variablesLsv.AutoArrange = false;
            this.variablesLsv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.idChdr,
            this.nameChdr,
            this.typeChdr,
            this.constraintsChdr,
            this.levelCountChdr});
            this.variablesLsv.FullRowSelect = true;
            this.variablesLsv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.variablesLsv.Location = new System.Drawing.Point(14, 23);
            this.variablesLsv.MultiSelect = false;
            this.variablesLsv.Name = "variablesLsv";
            this.variablesLsv.Size = new System.Drawing.Size(385, 200);
            this.variablesLsv.TabIndex = 1;
            this.variablesLsv.TabStop = false;
            this.variablesLsv.UseCompatibleStateImageBehavior = false;
            this.variablesLsv.View = System.Windows.Forms.View.Details;
            // 
            // idChdr
            // 
            this.idChdr.Text = "ID";
            this.idChdr.Width = 42;
            // 
            // nameChdr
            // 
            this.nameChdr.Text = "Name";
            this.nameChdr.Width = 87;
            // 
            // typeChdr
            // 
            this.typeChdr.Text = "Type";
            this.typeChdr.Width = 86;
            // 
            // constraintsChdr
            // 
            this.constraintsChdr.Text = "Constraints";
            this.constraintsChdr.Width = 81;
            // 
            // levelCountChdr
            // 
            this.levelCountChdr.Text = "No. of Levels";
            this.levelCountChdr.Width = 85;
            // 
            // centerSamplesLsv
            // 
            this.centerSamplesLsv.AutoArrange = false;
            this.centerSamplesLsv.FullRowSelect = true;
            this.centerSamplesLsv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.centerSamplesLsv.Location = new System.Drawing.Point(419, 46);
            this.centerSamplesLsv.MultiSelect = false;
            this.centerSamplesLsv.Name = "centerSamplesLsv";
            this.centerSamplesLsv.Size = new System.Drawing.Size(417, 112);
            this.centerSamplesLsv.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.centerSamplesLsv.TabIndex = 5;
            this.centerSampleTip.SetToolTip(this.centerSamplesLsv, "Double click center sample to modify or delete it");
            this.centerSamplesLsv.UseCompatibleStateImageBehavior = false;
            this.centerSamplesLsv.View = System.Windows.Forms.View.Details;
            this.centerSamplesLsv.DoubleClick += new System.EventHandler(this.modifyCenterSample);
            // 
            // countReplicatedSamplesLbl
            // 
            this.countReplicatedSamplesLbl.AutoSize = true;
            this.countReplicatedSamplesLbl.Location = new System.Drawing.Point(224, 271);
            this.countReplicatedSamplesLbl.Name = "countReplicatedSamplesLbl";
            this.countReplicatedSamplesLbl.Size = new System.Drawing.Size(158, 13);
            this.countReplicatedSamplesLbl.TabIndex = 9;
            this.countReplicatedSamplesLbl.Text = "Number of replicated samples: 0";
            // 
            // replicatedSampleLbl
            // 
            this.replicatedSampleLbl.AutoSize = true;
            this.replicatedSampleLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.replicatedSampleLbl.Location = new System.Drawing.Point(11, 245);
            this.replicatedSampleLbl.Name = "replicatedSampleLbl";
            this.replicatedSampleLbl.Size = new System.Drawing.Size(121, 13);
            this.replicatedSampleLbl.TabIndex = 6;
            this.replicatedSampleLbl.Text = "Replicated samples:";
            // 
            // countCenterSamplesUpDown
            // 
            this.countCenterSamplesUpDown.Location = new System.Drawing.Point(564, 20);
            this.countCenterSamplesUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.countCenterSamplesUpDown.Name = "countCenterSamplesUpDown";
            this.countCenterSamplesUpDown.Size = new System.Drawing.Size(40, 20);
            this.countCenterSamplesUpDown.TabIndex = 4;
            this.countCenterSamplesUpDown.ValueChanged += new System.EventHandler(this.setCenterSampleCount);
            this.countCenterSamplesUpDown.Leave += new System.EventHandler(this.checkEmptyCount);
            // 
            // countCenterSamplesLbl
            // 
            this.countCenterSamplesLbl.AutoSize = true;
            this.countCenterSamplesLbl.Location = new System.Drawing.Point(416, 25);
            this.countCenterSamplesLbl.Name = "countCenterSamplesLbl";
            this.countCenterSamplesLbl.Size = new System.Drawing.Size(133, 13);
            this.countCenterSamplesLbl.TabIndex = 3;
            this.countCenterSamplesLbl.Text = "Number of center samples:";
            // 
            // centerSamplesLbl
            // 
            this.centerSamplesLbl.AutoSize = true;
            this.centerSamplesLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.centerSamplesLbl.Location = new System.Drawing.Point(416, 7);
            this.centerSamplesLbl.Name = "centerSamplesLbl";
            this.centerSamplesLbl.Size = new System.Drawing.Size(97, 13);
            this.centerSamplesLbl.TabIndex = 2;
            this.centerSamplesLbl.Text = "Center samples:";
            // 
            // countReferenceSamplesUpDown
            // 
            this.countReferenceSamplesUpDown.Location = new System.Drawing.Point(570, 179);
            this.countReferenceSamplesUpDown.Name = "countReferenceSamplesUpDown";
            this.countReferenceSamplesUpDown.Size = new System.Drawing.Size(40, 20);
            this.countReferenceSamplesUpDown.TabIndex = 13;
            this.countReferenceSamplesUpDown.ValueChanged += new System.EventHandler(this.setReferenceSampleCount);
            this.countReferenceSamplesUpDown.Leave += new System.EventHandler(this.checkEmptyCount);
            // 
            // countReferenceSamplesLbl
            // 
            this.countReferenceSamplesLbl.AutoSize = true;
            this.countReferenceSamplesLbl.Location = new System.Drawing.Point(416, 184);
            this.countReferenceSamplesLbl.Name = "countReferenceSamplesLbl";
            this.countReferenceSamplesLbl.Size = new System.Drawing.Size(148, 13);
            this.countReferenceSamplesLbl.TabIndex = 12;
            this.countReferenceSamplesLbl.Text = "Number of reference samples:";
            // 
            // referenceSamplesLbl
            // 
            this.referenceSamplesLbl.AutoSize = true;
            this.referenceSamplesLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.referenceSamplesLbl.Location = new System.Drawing.Point(416, 163);
            this.referenceSamplesLbl.Name = "referenceSamplesLbl";
            this.referenceSamplesLbl.Size = new System.Drawing.Size(119, 13);
            this.referenceSamplesLbl.TabIndex = 11;
            this.referenceSamplesLbl.Text = "Reference samples:";
            // 
            // referenceSamplesLsv
            // 
            this.referenceSamplesLsv.AutoArrange = false;
            this.referenceSamplesLsv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.refSampleChdr});
            this.referenceSamplesLsv.FullRowSelect = true;
            this.referenceSamplesLsv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.referenceSamplesLsv.Location = new System.Drawing.Point(419, 205);
            this.referenceSamplesLsv.MultiSelect = false;
            this.referenceSamplesLsv.Name = "referenceSamplesLsv";
            this.referenceSamplesLsv.Size = new System.Drawing.Size(417, 113);
            this.referenceSamplesLsv.TabIndex = 14;
            this.referenceSampleTip.SetToolTip(this.referenceSamplesLsv, "Click reference sample to rename it");
            this.referenceSamplesLsv.UseCompatibleStateImageBehavior = false;
            this.referenceSamplesLsv.View = System.Windows.Forms.View.Details;
            this.referenceSamplesLsv.Click += new System.EventHandler(this.modifyReferenceSample);
            // 
            // refSampleChdr
            // 
            this.refSampleChdr.Text = "";
            this.refSampleChdr.Width = 384;
            // 
            // detailedReplicationBtn
            // 
            this.detailedReplicationBtn.Location = new System.Drawing.Point(35, 295);
            this.detailedReplicationBtn.Name = "detailedReplicationBtn";
            this.detailedReplicationBtn.Size = new System.Drawing.Size(134, 23);
            this.detailedReplicationBtn.TabIndex = 10;
            this.detailedReplicationBtn.Text = "Deta&iled replication";
            this.detailedReplicationBtn.UseVisualStyleBackColor = true;
            this.detailedReplicationBtn.Visible = false;
            // 
            // replCountUpDown
            // 
            this.replCountUpDown.Location = new System.Drawing.Point(153, 269);
            this.replCountUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.replCountUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.replCountUpDown.Name = "replCountUpDown";
            this.replCountUpDown.Size = new System.Drawing.Size(52, 20);
            this.replCountUpDown.TabIndex = 8;
            this.replCountUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.replCountUpDown.ValueChanged += new System.EventHandler(this.setReplicationCount);
            this.replCountUpDown.Leave += new System.EventHandler(this.checkEmptyCount);
            // 
            // replCountLbl
            // 
            this.replCountLbl.AutoSize = true;
            this.replCountLbl.Location = new System.Drawing.Point(32, 271);
            this.replCountLbl.Name = "replCountLbl";
            this.replCountLbl.Size = new System.Drawing.Size(115, 13);
            this.replCountLbl.TabIndex = 7;
            this.replCountLbl.Text = "N&umber of replications:";
            // 
            // refSampleNameTxb
            // 
            this.refSampleNameTxb.Location = new System.Drawing.Point(670, 173);
            this.refSampleNameTxb.Name = "refSampleNameTxb";
            this.refSampleNameTxb.Size = new System.Drawing.Size(100, 20);
            this.refSampleNameTxb.TabIndex = 15;
            this.refSampleNameTxb.Visible = false;
            this.refSampleNameTxb.KeyDown += new System.Windows.Forms.KeyEventHandler(this.stopRefSampleEdit);
            this.refSampleNameTxb.Leave += new System.EventHandler(this.stopRefSampleEdit);
            // 
            // warningLbl
            // 
            this.warningLbl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.warningLbl.Location = new System.Drawing.Point(14, 338);
            this.warningLbl.Name = "warningLbl";
            this.warningLbl.Size = new System.Drawing.Size(822, 36);
            this.warningLbl.TabIndex = 16;
            this.warningLbl.Text = resources.GetString("warningLbl.Text");
            this.warningLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.warningLbl.Visible = false;
            // 
            // AdditionalFactorialPanel
            // 
            this.Controls.Add(this.warningLbl);
            this.Controls.Add(this.refSampleNameTxb);
            this.Controls.Add(this.detailedReplicationBtn);
            this.Controls.Add(this.replCountUpDown);
            this.Controls.Add(this.replCountLbl);
            this.Controls.Add(this.referenceSamplesLsv);
            this.Controls.Add(this.countReferenceSamplesUpDown);
            this.Controls.Add(this.countReferenceSamplesLbl);
            this.Controls.Add(this.referenceSamplesLbl);
            this.Controls.Add(this.centerSamplesLsv);
            this.Controls.Add(this.countReplicatedSamplesLbl);
            this.Controls.Add(this.replicatedSampleLbl);
            this.Controls.Add(this.countCenterSamplesUpDown);
            this.Controls.Add(this.countCenterSamplesLbl);
            this.Controls.Add(this.centerSamplesLbl);
            this.Controls.Add(this.variablesLbl);
            this.Controls.Add(this.variablesLsv);
            this.Name = "AdditionalFactorialPanel";
            this.Size = new System.Drawing.Size(870, 380);
            ((System.ComponentModel.ISupportInitialize)(this.countCenterSamplesUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.countReferenceSamplesUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.replCountUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private System.Windows.Forms.Label variablesLbl;
        private System.Windows.Forms.ListView variablesLsv;
        private System.Windows.Forms.ColumnHeader idChdr;
        private System.Windows.Forms.ColumnHeader nameChdr;
        private System.Windows.Forms.ColumnHeader typeChdr;
        private System.Windows.Forms.ColumnHeader constraintsChdr;
        private System.Windows.Forms.ColumnHeader levelCountChdr;
        private System.Windows.Forms.ListView centerSamplesLsv;
        private System.Windows.Forms.Label countReplicatedSamplesLbl;
        private System.Windows.Forms.Label replicatedSampleLbl;
        private System.Windows.Forms.NumericUpDown countCenterSamplesUpDown;
        private System.Windows.Forms.Label countCenterSamplesLbl;
        private System.Windows.Forms.Label centerSamplesLbl;
        private System.Windows.Forms.NumericUpDown countReferenceSamplesUpDown;
        private System.Windows.Forms.Label countReferenceSamplesLbl;
        private System.Windows.Forms.Label referenceSamplesLbl;
        private System.Windows.Forms.ListView referenceSamplesLsv;
        private System.Windows.Forms.ColumnHeader refSampleChdr;
        private System.Windows.Forms.Button detailedReplicationBtn;
        private System.Windows.Forms.NumericUpDown replCountUpDown;
        private System.Windows.Forms.Label replCountLbl;
        private System.Windows.Forms.ToolTip centerSampleTip;
        private System.Windows.Forms.ToolTip referenceSampleTip;
        private System.Windows.Forms.TextBox refSampleNameTxb;
        private System.Windows.Forms.Label warningLbl;
        /// <summary>
        /// True only while displayDesign writes design values into the up-downs, so their
        /// ValueChanged handlers can tell program writes from user edits.
        /// </summary>
        private bool displaying;

        /// <summary>
        /// Builds the controls, then validates the design once so the base panel can react to its
        /// initial state.
        /// </summary>
        public AdditionalFactorialPanel(Design design) : base(design) {
            InitializeComponent();
            this.Size = this.Size;
            this.ResumeLayout(false);
            this.PerformLayout();
            validateDesign();
        }

        /// <summary>
        /// Builds no controls and has no design, so every control field stays null.
        /// </summary>
        public AdditionalFactorialPanel() { }

        /// <summary>
        /// Sets the center-count minimum before assigning the value, because a NumericUpDown throws
        /// when Value is set below Minimum.
        /// </summary>
        protected override void displayDesign() {
            displaying = true;
            countCenterSamplesUpDown.Minimum = design.getMinimumCenterPointCount();
            // The variable list is read-only here and only shows what the design holds.
            design.presentVariables(variablesLsv, ListViewType.viewer);
            
            presentReferenceSamples();
            presentCenterPoints();
            // setReplicationCount does not check displaying, so if this value differs from the
            // control's current one, the assignment also regenerates the design.
            replCountUpDown.Value = design.getReplicationCount();
            countCenterSamplesUpDown.Value = design.getCenterPointCount();
            countReferenceSamplesUpDown.Value = design.getReferenceSampleCount();
            displaying = false;
            // Runs after the flag is cleared, because it only reads the design and raises no
            // events.
            showTotalRunCount();

            showWarnings();
        }

        /// <summary>
        /// Without center samples, the warning text depends on the replication count. With one
        /// replication it also says the experimental error cannot be assessed. With more than one,
        /// only the linearity part remains.
        /// </summary>
        private void showWarnings() {
            string msg = null;

            if (design.getCenterPointCount() == 0 && design.getReplicationCount() == 1) {
                msg = "Center samples are used to evaluate the linearity of the effect. If you remove them you will not be able to assess this property. In addition as you are not replicating any samples the error of experiment can not be properly assessed.";
            }
            else if (design.getCenterPointCount() == 0 && design.getReplicationCount() > 1) {
                msg = "Center samples are used to evaluate the linearity of the effect. If you remove them you will not be able to assess this property.";
            }

            // If neither case matched, there is at least one center sample and the label is
            // hidden.
            if (msg != null) {
                warningLbl.Visible = true;
                warningLbl.Text = msg;
            }
            else {
                warningLbl.Visible = false;
            }
        }

        /// <summary>
        /// The label shows the design's replicated-sample total and is not worked out from the
        /// controls.
        /// </summary>
        private void showTotalRunCount() {
            int cnt = design.getReplicatedSamplesCount();
            countReplicatedSamplesLbl.Text = "Number of replicated samples: " + cnt;
        }

        /// <summary>
        /// Always true: this panel adds no checks of its own to the base validation.
        /// </summary>
        protected override bool validateThis() {
            bool result = true;

            return result;
        }

        /// <summary>
        /// Fires whenever the value changes; changes made while displayDesign assigns it are
        /// ignored, so only user edits record the count as defined by the user.
        /// </summary>
        private void setCenterSampleCount(object sender, EventArgs e) {
            if (displaying) {
                return;
            }
            // The cast cannot overflow, because the control's maximum is 10 and its minimum comes
            // from the design.
            int count = (int)countCenterSamplesUpDown.Value;

            design.userHasDefinedCpCount(true);
            // Zero center points are allowed only while the chosen count is zero. Any other count
            // withdraws that permission.
            design.allowZeroCenterpoints(count == 0);
            design.setCenterPointCount(count);
            // Called only after the design holds the new count, so the generated center points
            // match what the user chose.
            design.getGenerator().generateCenterPoints();
            // The new center runs have no place in the random order yet: the runs are rebuilt and
            // randomized again when next shown or at Finish, as for a new replication count.
            design.forceRegeneration(true);
            // Redraws the whole panel so that the lists, the run total and the minimum all follow
            // the new count.
            displayDesign();

            showWarnings();
        }

        /// <summary>
        /// Regenerates the whole design because a new replication count changes the run list. Only
        /// the run total and the warnings are redrawn.
        /// </summary>
        private void setReplicationCount(object sender, EventArgs e) {
            // The designer limits this control to 1..10, so the count is never zero or negative.
            int replCount = (int)replCountUpDown.Value;

            design.setReplicationCount(replCount);
            design.regenerate();
            showTotalRunCount();

            showWarnings();
        }

        /// <summary>
        /// Headers are set even when the list is empty, so the columns always match the design's
        /// variables.
        /// </summary>
        private void presentCenterPoints() {
            design.setRunHeaders(centerSamplesLsv, false);

            if (design.getCenterPointCount() == 0) {
                centerSamplesLsv.Items.Clear();
                return;
            }

            design.presentRuns(centerSamplesLsv, RunType.center, false);
        }

        /// <summary>
        /// Ignores writes made during displayDesign. Unlike the center count, it only regenerates
        /// the reference points and does not force the runs to be rebuilt. The control keeps the
        /// library defaults of 0 to 100.
        /// </summary>
        private void setReferenceSampleCount(object sender, EventArgs e) {
            if (displaying) {
                return;
            }
            int count = (int)countReferenceSamplesUpDown.Value;

            design.setReferenceSampleCount(count);
            design.getGenerator().generateReferencePoints();
            displayDesign();
        }

        /// <summary>
        /// Null reference runs are skipped, so the list can end up shorter than the reference
        /// count.
        /// </summary>
        private void presentReferenceSamples() {
            // The list is cleared first, so repeated redraws do not add duplicate rows.
            referenceSamplesLsv.Items.Clear();

            if (design.getReferenceSampleCount() > 0) {
                // With a count of 3, this asks for reference runs 0, 1 and 2 in order, so row
                // order follows reference index.
                for (int i = 0; i < design.getReferenceSampleCount(); i++) {
                    Run refRun = design.getRefRun(i);

                    if (refRun != null) {
                        // Each row shows only the run's code, on the normal window background.
                        ListViewItem sampleItem = Toolkit.getSimpleViewItem(refRun.code(), SystemColors.Window);
                        referenceSamplesLsv.Items.AddRange(new ListViewItem[] { sampleItem });
                    }
                }
            }
        }

        /// <summary>
        /// A double click with nothing selected makes SelectedIndices[0] throw.
        /// </summary>
        private void modifyCenterSample(object sender, EventArgs e) {
            int index = centerSamplesLsv.SelectedIndices[0];
            // The selected item's Tag must hold a Run, or this cast throws.
            Run run = (Run)centerSamplesLsv.SelectedItems[0].Tag;
            ModifyCenterSampleDialog msDialog = new ModifyCenterSampleDialog(design, run);
            msDialog.ShowDialog();

            // Only the rows are rebuilt, so changes made in the dialog appear. The headers set by
            // presentCenterPoints stay as they were.
            design.presentRuns(centerSamplesLsv, RunType.center, false);
        }

        /// <summary>
        /// Places the text box over the clicked row. The row rectangle is relative to the list, so
        /// the list's own offset is added.
        /// </summary>
        private void startRefSampleEdit(Run run, int index) {
            // The starting text comes from the design by index, not from the run object passed in.
            string name = design.getRefName(index);
            Rectangle location = referenceSamplesLsv.GetItemRect(index);

            refSampleNameTxb.Text = name;
            // The run is kept in Tag, so committing the edit does not depend on the selection
            // still being there.
            refSampleNameTxb.Tag = run;
            refSampleNameTxb.Location = new Point(
                referenceSamplesLsv.Left + location.X,
                referenceSamplesLsv.Top + location.Y
            );
            // Sized to the row, so the box covers exactly the name being edited.
            refSampleNameTxb.Size = new Size(
                location.Width,
                location.Height
            );
            refSampleNameTxb.Show();
            // Focus is needed so that clicking elsewhere raises Leave, which is the second way an
            // edit is committed.
            refSampleNameTxb.Focus();
        }

        /// <summary>
        /// Runs on both Enter and Leave. Hiding the box first moves focus away, which can raise
        /// Leave and call this again. It then commits the same text a second time.
        /// </summary>
        private void stopRefSampleEdit() {
            refSampleNameTxb.Hide();

            string name = refSampleNameTxb.Text;
            // The run comes from Tag, set in startRefSampleEdit, so this throws if no edit was
            // started.
            Run refRun = (Run)refSampleNameTxb.Tag;
            
            // Whatever the box holds, including an empty string, is passed to the run as its new
            // code.
            refRun.setCode(name, true);

            // The list is rebuilt so the new code shows, which also clears the selection.
            presentReferenceSamples();
        }

        /// <summary>
        /// A click with nothing selected makes SelectedIndices[0] throw.
        /// </summary>
        private void modifyReferenceSample(object sender, EventArgs e) {
            int index = referenceSamplesLsv.SelectedIndices[0];
            int count = design.getReferenceSampleCount();
            // The selected row's position is used directly as the reference index.
            Run refRun = design.getRefRun(index);

            startRefSampleEdit(refRun, index);
        }

        /// <summary>
        /// Wired to the text box's Leave event.
        /// </summary>
        private void stopRefSampleEdit(object sender, EventArgs e) {
            stopRefSampleEdit();
        }

        /// <summary>
        /// Only Return commits the new name. Every other key is left to the text box.
        /// </summary>
        private void stopRefSampleEdit(object sender, System.Windows.Forms.KeyEventArgs e) {
            // Keys other than Return fall through, so the user can keep typing. Escape does not
            // cancel the edit.
            if (sender == refSampleNameTxb && e.KeyCode == Keys.Return) {
                stopRefSampleEdit();
            }
        }
        
        /// <summary>
        /// When the user clears an up-down's text, its Value does not change. Controls[1] is the
        /// edit box, so an empty edit box resets the control to its minimum, and the view is then
        /// redrawn.
        /// </summary>
        private void checkEmptyCount(object sender, EventArgs e) {
            // Other senders skip the reset but still get the redraw below.
            if (sender is NumericUpDown) {
                NumericUpDown upDown = (NumericUpDown)sender;

                if (upDown.Controls[1].Text == "") {
                    // The minimum is 1 for replications, the design's minimum for center samples
                    // and 0 for reference samples. A changed Value raises ValueChanged, so the
                    // design is updated as well.
                    upDown.Value = upDown.Minimum;
                }
            }

            // Always redraws, so the controls show the design's values again, even if nothing was
            // reset.
            displayDesign();
        }
    }
}
