using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XPeriment {
    public class DesignPanel : WizardPanel {
        private bool invalidVarCountForDesign = false; // if true, prevents users from going forward
        private IContainer components;
        private Button revertBtn;
        private Panel designPnl;
        private RadioButton responseSurfaceRbn;
        private RadioButton dOptimalRbn;
        private RadioButton fullFactorialRbn;
        private RadioButton fractionalRbn;
        private RadioButton plackettBurmanRbn;
        private RadioButton mixtureRbn;
        private RichTextBox explainRtx;
        private TrackBar modeTrb;
        private Label designLbl;
        private Label expertModeLbl;
        private Label beginnerModeLbl;
        private ToolTip plackettBurmanTip;
        private ToolTip fractionalTip;
        private ToolTip fullFactorialTip;
        private ToolTip dOptimalTip;
        private ToolTip responseSurfaceTip;
        private ToolTip mixtureTip;
        private Label warningLbl;
        public DesignPanel(Design design)
            : base(design) {
            InitializeComponent();
            this.Size = this.Size;  // hack to allow me to trigger the event handler that
            // gets called from the designers!
            this.ResumeLayout(false);
            this.PerformLayout();

            validateDesign();
        }

        public DesignPanel()    // used by the designer
        {
        }

        protected override bool validateThis() {
            bool valid = (design.getType() != DesignType.unknown);

            valid = valid && !invalidVarCountForDesign;

            return valid;
        }

        private void enableValidDesigns() {
            int designVarCount = design.countVariables(VariableType.design);
            bool valid = (designVarCount >= 2);

            mixtureRbn.Enabled = false;
            responseSurfaceRbn.Enabled = false;
            fractionalRbn.Enabled = false;
            plackettBurmanRbn.Enabled = false;
            fullFactorialRbn.Enabled = true; // fullFactorial is always valid
            dOptimalRbn.Enabled = true; // dOptimal is always valid

            if (valid) {
                int cnt = this.designPnl.Controls.Count;
                if (design.uniformLevelCount(2)) {
                    plackettBurmanRbn.Enabled = (((designVarCount >= 7) && (designVarCount <= 23))
                        || (design.getGoal() == DesignGoal.screening));
                    fractionalRbn.Enabled = (designVarCount >= 3) && (designVarCount <= 15);
                }
                if (design.onlyContinuousVariables()) {
                    responseSurfaceRbn.Enabled = true;
                    mixtureRbn.Enabled = ((design.countVariables(VariableType.design, ConstraintsType.mixture) > 2)
                        && (design.countVariables(VariableType.design, ConstraintsType.linear) == 0));
                } else {
                    dOptimalRbn.Enabled = false; //  dOptimal only works for continuous factors!
                }
                int disabledBtnCnt = 0;
                for (int i = 0; i < cnt; i++) {
                    Control ctrl = designPnl.Controls[i];
                    if (ctrl.GetType() == (new RadioButton()).GetType()) {
                        if (!ctrl.Enabled) {
                            disabledBtnCnt++;
                        }
                    }
                }
                if (disabledBtnCnt == cnt) {
                    string explain = ResourceReader.getResourceString("description_no_design");
                    explainRtx.Rtf = explain;

                }
            }
        }

        protected override void displayDesign() {
            enableValidDesigns();
            highLightRecommendedType();
            warningLbl.Visible = ((design.getType() != design.recommendedType())
                && (design.getType() != DesignType.unknown));
            int designVarCount = design.countVariables(VariableType.design);
            if (designVarCount >= 2) {
                switch (design.getType()) {
                    case DesignType.plackettBurman:
                        plackettBurmanRbn.Checked = true;
                        plackettBurmanRbn.Enabled = true;
                        break;
                    case DesignType.fractional:
                        fractionalRbn.Checked = true;
                        fractionalRbn.Enabled = true;
                        break;
                    case DesignType.fullFactorial:
                        this.fullFactorialRbn.Checked = true;
                        this.fullFactorialRbn.Enabled = true;
                        break;
                    case DesignType.doptimal:
                        this.dOptimalRbn.Checked = true;
                        this.dOptimalRbn.Enabled = true;
                        break;
                    case DesignType.responseSurface:
                        this.responseSurfaceRbn.Checked = true;
                        this.responseSurfaceRbn.Enabled = true;
                        break;
                    case DesignType.mixture:
                        this.mixtureRbn.Checked = true;
                        this.mixtureRbn.Enabled = true;
                        break;
                }
                if (design.getType() != DesignType.unknown) {
                    selectDesign(null, null);
                }
            }
            design.getWizard().setSizeWarning();
        }

        private void highLightRecommendedType() {
            DesignType recommendedDesignType = design.recommendedType();
            highLight(responseSurfaceRbn, (recommendedDesignType == DesignType.responseSurface));
            highLight(dOptimalRbn, (recommendedDesignType == DesignType.doptimal));
            highLight(fullFactorialRbn, (recommendedDesignType == DesignType.fullFactorial));
            highLight(fractionalRbn, (recommendedDesignType == DesignType.fractional));
            highLight(plackettBurmanRbn, (recommendedDesignType == DesignType.plackettBurman));
            highLight(mixtureRbn, (recommendedDesignType == DesignType.mixture));
        }

        private void highLight(RadioButton rbn, bool highlight) {
            Font regularFont = this.Font;
            Font boldFont = new Font(regularFont, FontStyle.Bold);
            if (highlight) {
                rbn.Font = boldFont;
            } else {
                rbn.Font = regularFont;
            }
        }

        private void revertToSuggested(object sender, EventArgs e) {
            design.setSuggestedType();
            displayDesign();
        }

        private void showExplaination(DesignType type) {
            string explain = "";

            ComponentResourceManager resources = new ComponentResourceManager(typeof(DesignPanel));
            switch (type) {
                case DesignType.unknown:
                    explain = ResourceReader.getResourceString("description_no_design");
                    break;
                case DesignType.plackettBurman:
                    explain = ResourceReader.getResourceString("description_plackettBurman");
                    break;
                case DesignType.fractional:
                    explain = ResourceReader.getResourceString("description_fractionalFactorial");
                    break;
                case DesignType.fullFactorial:
                    explain = ResourceReader.getResourceString("description_fullFactorial");
                    break;
                case DesignType.doptimal:
                    explain = ResourceReader.getResourceString("description_dOptimal");
                    break;
                case DesignType.mixture:
                    explain = ResourceReader.getResourceString("description_mixture");
                    break;
                case DesignType.responseSurface:
                    explain = ResourceReader.getResourceString("description_responseSurface");
                    break;
                default:
                    explain = "";
                    break;
            }
            this.explainRtx.Rtf = explain;
        }

        private void switchText(RadioButton rbn, ToolTip tip) {
            string tmp = rbn.Tag.ToString();
            rbn.Tag = rbn.Text;
            tip.SetToolTip(rbn, rbn.Text);
            rbn.Text = tmp;
        }

        private void switchMode(object sender, EventArgs e) {
            switchText(plackettBurmanRbn, plackettBurmanTip);
            switchText(fractionalRbn, fractionalTip);
            switchText(fullFactorialRbn, fullFactorialTip);
            switchText(dOptimalRbn, dOptimalTip);
            switchText(responseSurfaceRbn, responseSurfaceTip);
            switchText(mixtureRbn, mixtureTip);
        }

        private void selectDesign(object sender, EventArgs e) {
            DesignType oldDesignType = design.getType();
            design.getWizard().enableAllTabs();
            bool recalculateDesign = false;
            if (this.plackettBurmanRbn.Checked) {
                this.design.setType(DesignType.plackettBurman);
                this.design.setResolution(Resolution.plackettBurman);
                recalculateDesign = true;
            } else if (this.fractionalRbn.Checked) {
                this.design.setType(DesignType.fractional);
                recalculateDesign = true;
            } else if (this.fullFactorialRbn.Checked) {
                this.design.setType(DesignType.fullFactorial);
                this.design.setResolution(Resolution.fullFactorial);
                recalculateDesign = true;
            } else if (this.dOptimalRbn.Checked) {
                this.design.setType(DesignType.doptimal);
            } else if (this.responseSurfaceRbn.Checked) {
                this.design.setType(DesignType.responseSurface);
                recalculateDesign = true;
            } else if (this.mixtureRbn.Checked) {
                this.design.setType(DesignType.mixture);
            }
            recalculateDesign = true;
            showExplaination(this.design.getType());
            DesignType newDesignType = design.getType();
            DesignType recommendedDesign = design.recommendedType();
            warningLbl.Visible = (newDesignType != recommendedDesign);
            if (recommendedDesign == DesignType.warning) {
                MessageBox.Show(design.getWarningText(), "Design type warning!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            } else {
                this.invalidVarCountForDesign = false;
                if (newDesignType != oldDesignType) {
                    if (!design.validFactorCount()) {
                        string message =
                            "You do not have a valid number of factors (design variables)" + "\n" +
                            "for this design." + "\n\n" +
                            "You need to either add/remove factors, or choose a different design." + "\n\n" +
                            "Selecting \"Cancel\" will set the design to your previous selection.";
                        if (MessageBox.Show(message, "Design type warning!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK) {
                            design.setType(oldDesignType);
                            displayDesign();
                        } else {
                            this.invalidVarCountForDesign = true;
                        }
                    } else if (newDesignType != recommendedDesign) {
                        this.warningLbl.Visible = true;
                    }
                }
            }
            if (recalculateDesign) {
                design.regenerate();
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            revertBtn = new System.Windows.Forms.Button();
            designPnl = new System.Windows.Forms.Panel();
            mixtureRbn = new System.Windows.Forms.RadioButton();
            responseSurfaceRbn = new System.Windows.Forms.RadioButton();
            dOptimalRbn = new System.Windows.Forms.RadioButton();
            fullFactorialRbn = new System.Windows.Forms.RadioButton();
            fractionalRbn = new System.Windows.Forms.RadioButton();
            plackettBurmanRbn = new System.Windows.Forms.RadioButton();
            explainRtx = new System.Windows.Forms.RichTextBox();
            modeTrb = new System.Windows.Forms.TrackBar();
            designLbl = new System.Windows.Forms.Label();
            expertModeLbl = new System.Windows.Forms.Label();
            beginnerModeLbl = new System.Windows.Forms.Label();
            plackettBurmanTip = new System.Windows.Forms.ToolTip(components);
            fractionalTip = new System.Windows.Forms.ToolTip(components);
            fullFactorialTip = new System.Windows.Forms.ToolTip(components);
            dOptimalTip = new System.Windows.Forms.ToolTip(components);
            responseSurfaceTip = new System.Windows.Forms.ToolTip(components);
            mixtureTip = new System.Windows.Forms.ToolTip(components);
            warningLbl = new System.Windows.Forms.Label();
            this.designPnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modeTrb)).BeginInit();
            this.SuspendLayout();
            // 
            // revertBtn
            // 
            this.revertBtn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.revertBtn.Location = new System.Drawing.Point(764, 147);
            this.revertBtn.Name = "revertBtn";
            this.revertBtn.Size = new System.Drawing.Size(85, 59);
            this.revertBtn.TabIndex = 6;
            this.revertBtn.Text = "Revert to suggested design";
            this.revertBtn.UseVisualStyleBackColor = true;
            this.revertBtn.Visible = false;
            this.revertBtn.Click += new System.EventHandler(this.revertToSuggested);
            // 
            // designPnl
            // 
            this.designPnl.BackColor = System.Drawing.Color.White;
            this.designPnl.Controls.Add(this.mixtureRbn);
            this.designPnl.Controls.Add(this.responseSurfaceRbn);
            this.designPnl.Controls.Add(this.dOptimalRbn);
            this.designPnl.Controls.Add(this.fullFactorialRbn);
            this.designPnl.Controls.Add(this.fractionalRbn);
            this.designPnl.Controls.Add(this.plackettBurmanRbn);
            this.designPnl.Location = new System.Drawing.Point(6, 24);
            this.designPnl.Name = "designPnl";
            this.designPnl.Size = new System.Drawing.Size(745, 182);
            this.designPnl.TabIndex = 1;
            // 
            // mixtureRbn
            // 
            this.mixtureRbn.AutoSize = true;
            this.mixtureRbn.Enabled = false;
            this.mixtureRbn.Location = new System.Drawing.Point(50, 138);
            this.mixtureRbn.Name = "mixtureRbn";
            this.mixtureRbn.Size = new System.Drawing.Size(193, 17);
            this.mixtureRbn.TabIndex = 8;
            this.mixtureRbn.Tag = "Mixture design";
            this.mixtureRbn.Text = "Some variables are part of a mixture";
            this.responseSurfaceTip.SetToolTip(this.mixtureRbn, "Mixture design");
            this.mixtureRbn.UseVisualStyleBackColor = true;
            this.mixtureRbn.Click += new System.EventHandler(this.selectDesign);
            // 
            // responseSurfaceRbn
            // 
            this.responseSurfaceRbn.AutoSize = true;
            this.responseSurfaceRbn.Enabled = false;
            this.responseSurfaceRbn.Location = new System.Drawing.Point(50, 112);
            this.responseSurfaceRbn.Name = "responseSurfaceRbn";
            this.responseSurfaceRbn.Size = new System.Drawing.Size(233, 17);
            this.responseSurfaceRbn.TabIndex = 4;
            this.responseSurfaceRbn.Tag = "Central composite or Box-Behnken";
            this.responseSurfaceRbn.Text = "Optimization of response(s) with 3 or 5 levels";
            this.responseSurfaceTip.SetToolTip(this.responseSurfaceRbn, "Central composite or Box-Behnken");
            this.responseSurfaceRbn.UseVisualStyleBackColor = true;
            this.responseSurfaceRbn.Click += new System.EventHandler(this.selectDesign);
            // 
            // dOptimalRbn
            // 
            this.dOptimalRbn.AutoSize = true;
            this.dOptimalRbn.Enabled = false;
            this.dOptimalRbn.Location = new System.Drawing.Point(50, 86);
            this.dOptimalRbn.Name = "dOptimalRbn";
            this.dOptimalRbn.Size = new System.Drawing.Size(230, 17);
            this.dOptimalRbn.TabIndex = 3;
            this.dOptimalRbn.Tag = "D-optimal";
            this.dOptimalRbn.Text = "Some variables have multi-linear constraints";
            this.dOptimalTip.SetToolTip(this.dOptimalRbn, "D-optimal");
            this.dOptimalRbn.UseVisualStyleBackColor = true;
            this.dOptimalRbn.Click += new System.EventHandler(this.selectDesign);
            // 
            // fullFactorialRbn
            // 
            this.fullFactorialRbn.AutoSize = true;
            this.fullFactorialRbn.Enabled = false;
            this.fullFactorialRbn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fullFactorialRbn.Location = new System.Drawing.Point(50, 60);
            this.fullFactorialRbn.Name = "fullFactorialRbn";
            this.fullFactorialRbn.Size = new System.Drawing.Size(222, 17);
            this.fullFactorialRbn.TabIndex = 2;
            this.fullFactorialRbn.Tag = "Full factorial";
            this.fullFactorialRbn.Text = "Extensive analysis of few design variables";
            this.fullFactorialTip.SetToolTip(this.fullFactorialRbn, "Full factorial");
            this.fullFactorialRbn.UseVisualStyleBackColor = true;
            this.fullFactorialRbn.Click += new System.EventHandler(this.selectDesign);
            // 
            // fractionalRbn
            // 
            this.fractionalRbn.AutoSize = true;
            this.fractionalRbn.Enabled = false;
            this.fractionalRbn.Location = new System.Drawing.Point(50, 34);
            this.fractionalRbn.Name = "fractionalRbn";
            this.fractionalRbn.Size = new System.Drawing.Size(192, 17);
            this.fractionalRbn.TabIndex = 1;
            this.fractionalRbn.Tag = "Fractional factorial";
            this.fractionalRbn.Text = "Screening of many design variables";
            this.fractionalTip.SetToolTip(this.fractionalRbn, "Fractional factorial");
            this.fractionalRbn.UseVisualStyleBackColor = true;
            this.fractionalRbn.Click += new System.EventHandler(this.selectDesign);
            // 
            // plackettBurmanRbn
            // 
            this.plackettBurmanRbn.AutoSize = true;
            this.plackettBurmanRbn.Enabled = false;
            this.plackettBurmanRbn.Location = new System.Drawing.Point(50, 8);
            this.plackettBurmanRbn.Name = "plackettBurmanRbn";
            this.plackettBurmanRbn.Size = new System.Drawing.Size(280, 17);
            this.plackettBurmanRbn.TabIndex = 0;
            this.plackettBurmanRbn.Tag = "Plackett-Burman";
            this.plackettBurmanRbn.Text = "Screening of many design variables - main effects only";
            this.plackettBurmanTip.SetToolTip(this.plackettBurmanRbn, "Plackett-Burman");
            this.plackettBurmanRbn.UseVisualStyleBackColor = true;
            this.plackettBurmanRbn.Click += new System.EventHandler(this.selectDesign);
            // 
            // explainRtx
            // 
            this.explainRtx.BackColor = System.Drawing.SystemColors.Window;
            this.explainRtx.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.explainRtx.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.explainRtx.Location = new System.Drawing.Point(6, 212);
            this.explainRtx.Name = "explainRtx";
            this.explainRtx.ReadOnly = true;
            this.explainRtx.Size = new System.Drawing.Size(857, 162);
            this.explainRtx.TabIndex = 2;
            this.explainRtx.Text = "Please select a design from the list above!";
            // 
            // modeTrb
            // 
            this.modeTrb.LargeChange = 1;
            this.modeTrb.Location = new System.Drawing.Point(792, 0);
            this.modeTrb.Maximum = 1;
            this.modeTrb.Name = "modeTrb";
            this.modeTrb.Size = new System.Drawing.Size(45, 45);
            this.modeTrb.TabIndex = 4;
            this.modeTrb.TickStyle = System.Windows.Forms.TickStyle.None;
            this.modeTrb.Scroll += new System.EventHandler(this.switchMode);
            // 
            // designLbl
            // 
            this.designLbl.AutoSize = true;
            this.designLbl.Location = new System.Drawing.Point(3, 8);
            this.designLbl.Name = "designLbl";
            this.designLbl.Size = new System.Drawing.Size(43, 13);
            this.designLbl.TabIndex = 0;
            this.designLbl.Text = "&Design:";
            // 
            // expertModeLbl
            // 
            this.expertModeLbl.AutoSize = true;
            this.expertModeLbl.Location = new System.Drawing.Point(833, 3);
            this.expertModeLbl.Name = "expertModeLbl";
            this.expertModeLbl.Size = new System.Drawing.Size(37, 13);
            this.expertModeLbl.TabIndex = 5;
            this.expertModeLbl.Text = "&Expert";
            // 
            // beginnerModeLbl
            // 
            this.beginnerModeLbl.AutoSize = true;
            this.beginnerModeLbl.Location = new System.Drawing.Point(745, 3);
            this.beginnerModeLbl.Name = "beginnerModeLbl";
            this.beginnerModeLbl.Size = new System.Drawing.Size(49, 13);
            this.beginnerModeLbl.TabIndex = 3;
            this.beginnerModeLbl.Text = "&Beginner";
            // 
            // warningLbl
            // 
            this.warningLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.warningLbl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.warningLbl.Location = new System.Drawing.Point(759, 25);
            this.warningLbl.Name = "warningLbl";
            this.warningLbl.Size = new System.Drawing.Size(103, 117);
            this.warningLbl.TabIndex = 7;
            this.warningLbl.Text = "Warning:\n\nBased on your variable definitions and your design goal, the selected design is not the best choice.";
            this.warningLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.warningLbl.Visible = false;
            // 
            // DesignPanel
            // 
            this.Controls.Add(this.warningLbl);
            this.Controls.Add(this.expertModeLbl);
            this.Controls.Add(this.revertBtn);
            this.Controls.Add(this.designPnl);
            this.Controls.Add(this.explainRtx);
            this.Controls.Add(this.modeTrb);
            this.Controls.Add(this.designLbl);
            this.Controls.Add(this.beginnerModeLbl);
            this.Name = "DesignPanel";
            this.Size = new System.Drawing.Size(870, 380);
            this.designPnl.ResumeLayout(false);
            this.designPnl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.modeTrb)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
