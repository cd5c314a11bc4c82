/*
 * Shows the summary page of a design wizard. displayDesign fills an eleven-row list of run counts
 * and variable details from the design, and showPowerParameters rebuilds a table with one row per
 * response variable showing standard deviation, delta, signal-to-noise ratio and power. The
 * recalculate button handler reads the text boxes back, computes each response's power by finding
 * the bracket of powerTable that holds a scaled effect size, keeps the smallest as the design
 * power, and then calls displayDesign to redraw everything. Per-response values live in
 * design.powerOptions, keyed by Variable, together with references to the text boxes and power
 * label made for that response. recalculate therefore depends on showPowerParameters having run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace XPeriment
{
    /// <summary>
    /// Panel for the Summary wizard page
    /// </summary>
    public class SummaryPanel : WizardPanel
    {
        /// <summary>
        /// Design-level power shown in row 6 of the summary list. Only recalculate assigns it, so
        /// it reads 0.0 until the button has been pressed once.
        /// </summary>
        private double power = 0.0;
        /// <summary>
        /// Significance level halved in calculatePower. alphaLbl carries its own fixed text set in
        /// InitializeComponent, so that label does not follow this field.
        /// </summary>
        private double alpha = 0.05;


        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Three columns (row label, a narrow count column, a value column) and eleven rows, all
        /// created in InitializeComponent and addressed by index in displayDesign.
        /// </summary>
        private System.Windows.Forms.ListView summaryLsv;
        private System.Windows.Forms.ColumnHeader designTypeLabelChdr;
        private System.Windows.Forms.ColumnHeader designTypeChdr;
        private System.Windows.Forms.Label confoundingLbl;
        private System.Windows.Forms.ListBox confoundingLsb;
        private System.Windows.Forms.ColumnHeader countChdr;
        private System.Windows.Forms.Button recalculateBtn;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Group box holding alphaLbl and the per-response table. Its bold font is inherited by the
        /// table, which is why showPowerParameters makes a regular copy for the row controls.
        /// </summary>
        private System.Windows.Forms.GroupBox powerGbx;
        private System.Windows.Forms.TableLayoutPanel standardDeviationsTpn;
        private System.Windows.Forms.Label headerVarNameLbl;
        private System.Windows.Forms.Label headerStdDevLbl;
        private System.Windows.Forms.Label headerDeltaLbl;
        private System.Windows.Forms.Label headerSignalNoiseLbl;
        private System.Windows.Forms.Label headerPowerLbl;
        private System.Windows.Forms.Label alphaLbl;
        /// <summary>
        /// The values rise from entry to entry across all 100 entries (indices 0 to 99). lookup
        /// turns the bracket index into a power of index / 100, so the length and order of this
        /// array fix both the step of 0.01 and the largest bracketed result of 0.98.
        /// </summary>
        private static double[] powerTable =  {  Double.MinValue,
                                    -0.366,
                                    -0.094,
                                    0.079,
                                    0.209,
                                    0.315,
                                    0.405,
                                    0.484,
                                    0.555,
                                    0.619,
                                    0.678,
                                    0.733,
                                    0.785,
                                    0.834,
                                    0.88,
                                    0.924,
                                    0.966,
                                    1.006,
                                    1.045,
                                    1.082,
                                    1.118,
                                    1.154,
                                    1.188,
                                    1.221,
                                    1.254,
                                    1.286,
                                    1.317,
                                    1.347,
                                    1.377,
                                    1.407,
                                    1.436,
                                    1.464,
                                    1.492,
                                    1.52,
                                    1.548,
                                    1.575,
                                    1.602,
                                    1.625,
                                    1.655,
                                    1.681,
                                    1.707,
                                    1.732,
                                    1.758,
                                    1.784,
                                    1.809,
                                    1.834,
                                    1.86,
                                    1.885,
                                    1.91,
                                    1.935,
                                    1.96,
                                    1.985,
                                    2.01,
                                    2.035,
                                    2.06,
                                    2.086,
                                    2.111,
                                    2.136,
                                    2.162,
                                    2.188,
                                    2.213,
                                    2.239,
                                    2.265,
                                    2.292,
                                    2.318,
                                    2.345,
                                    2.372,
                                    2.4,
                                    2.428,
                                    2.456,
                                    2.484,
                                    2.513,
                                    2.543,
                                    2.573,
                                    2.603,
                                    2.634,
                                    2.666,
                                    2.699,
                                    2.732,
                                    2.766,
                                    2.802,
                                    2.838,
                                    2.875,
                                    2.914,
                                    2.954,
                                    2.996,
                                    3.04,
                                    3.086,
                                    3.135,
                                    3.187,
                                    3.242,
                                    3.301,
                                    3.365,
                                    3.436,
                                    3.515,
                                    3.605,
                                    3.711,
                                    3.841,
                                    4.014,
                                    4.286
        };

        public SummaryPanel(Design design)
            : base(design)
        {
            // This builds the eleven list rows and the five header labels that displayDesign and
            // addHeaders address directly, so it has to run before either of them.
            InitializeComponent();
            this.Size = this.Size;
            this.ResumeLayout(false);
            this.PerformLayout();
            // Validation runs only after layout is resumed and performed, so the panel is fully
            // built when the wizard checks it.
            validateDesign();
        }

        /// <summary>
        /// This constructor does not call InitializeComponent, so none of the controls exist on an
        /// instance made this way.
        /// </summary>
        public SummaryPanel() { }

        /// <summary>
        /// Writes every summary row from the current design and rebuilds the power table.
        /// recalculate calls this again at its end, so any change here also affects what the user
        /// sees after pressing the button.
        /// </summary>
        protected override void displayDesign()
        {
            // A design with no runs is regenerated first so that every count below comes from
            // generated runs, not from an empty design.
            if (this.design.getRunCount() == 0)
                this.design.regenerate();

            // Only design variables are counted. This number is used solely for the star-point
            // count, two per variable.
            int numVars = this.design.countVariables(VariableType.design);

            // This also creates a default PowerOption for every response that has none yet, which
            // recalculate later relies on.
            showPowerParameters();

            // The value column's header shows the design type name and replaces the designer text
            // on the first call.
            designTypeChdr.Text = this.design.getTypeName();
            int totalNum = 0;
            bool blocked = false;
            String[] array = null;
            String cubeLabel = "";

            // Main runs are all runs minus centre points. For response surfaces other than
            // Box-Behnken the 2*numVars star points are also taken out. For example, 3 variables,
            // 20 runs and 6 centre points give 20 - 6 - 6 = 8.
            totalNum = this.design.getRunCount() - this.design.getCenterPointCount();

            if (this.design.getType() == DesignType.responseSurface 
                && this.design.responseSurface.type != ResponseSurfaceType.boxBehnken)
                totalNum -= (2*numVars);
            // The label is chosen by design type. For the six listed types the count computed
            // above is kept.
            switch (this.design.getType())
            {
                case DesignType.plackettBurman:
                case DesignType.fractional:
                case DesignType.fullFactorial:
                    cubeLabel = "Cube Experiments:";
                    break;
                case DesignType.doptimal:
                case DesignType.responseSurface:
                case DesignType.mixture:
                    cubeLabel = "Main Experiments:";
                    break;
                case DesignType.optimization:
                default:
                    // Optimization and unknown types show a count of 0 with an empty label.
                    totalNum = 0;
                    break;
            }
            // The item indices 0 to 10 follow the order in which InitializeComponent adds the
            // rows, so both places must change together.
            this.summaryLsv.Items[0].SubItems[0].Text = cubeLabel;
            // Row 0 leaves its middle column blank and puts the count in the value column, like
            // most rows below.
            this.summaryLsv.Items[0].SubItems[1].Text = "";
            this.summaryLsv.Items[0].SubItems[2].Text = totalNum.ToString();
            this.summaryLsv.Items[1].SubItems[1].Text = "";
            // The star row is filled only for response surfaces; every other design type gets
            // empty text. Box-Behnken falls to the default and shows 0, matching it not being
            // subtracted from the main count above.
            if (this.design.getType() == DesignType.responseSurface)
            {
                switch (this.design.responseSurface.type)
                {
                    case ResponseSurfaceType.ccc:
                        // Each non-Box-Behnken response surface type has two star points per
                        // design variable. For example, 3 variables give 6.
                        totalNum = 2 * numVars;
                        break;
                    case ResponseSurfaceType.fcc:
                        totalNum = 2 * numVars;
                        break;
                    case ResponseSurfaceType.icc:
                        totalNum = 2 * numVars;
                        break;
                    default:
                        totalNum = 0;
                        break;
                }
                this.summaryLsv.Items[1].SubItems[2].Text = totalNum.ToString();
            }
            else
                this.summaryLsv.Items[1].SubItems[2].Text = "";

            // With the earlier example of 20 runs and 6 centre points, this row shows 6.
            totalNum = this.design.getCenterPointCount();
            this.summaryLsv.Items[2].SubItems[2].Text = totalNum.ToString();

            // The total includes centre and star points, so in the same example this row shows 20.
            totalNum = this.design.getRunCount();
            this.summaryLsv.Items[3].SubItems[2].Text = totalNum.ToString();

            totalNum = this.design.getReferenceSampleCount();
            this.summaryLsv.Items[4].SubItems[2].Text = totalNum.ToString();

            // Reference samples are added to the run count. For example, 20 runs and 2 reference
            // samples give 22.
            totalNum = this.design.getRunCount() + this.design.getReferenceSampleCount();
            this.summaryLsv.Items[5].SubItems[2].Text = totalNum.ToString();

            // This shows the field as recalculate last left it: 0.0 before the first
            // recalculation, and afterwards the lowest power across the responses.
            this.summaryLsv.Items[6].SubItems[2].Text = power.ToString();

            // Only design variables whose constraint type is blocked are counted here.
            totalNum = this.design.countVariables(VariableType.design, ConstraintsType.blocked);
            this.summaryLsv.Items[7].SubItems[2].Text = totalNum.ToString();

            // The row reads Yes as soon as getConstraintsCount is above zero, whatever kind of
            // constraints they are.
            blocked = this.design.getConstraintsCount() > 0;
            if (blocked)
                this.summaryLsv.Items[8].SubItems[2].Text = "Yes";
            else
                this.summaryLsv.Items[8].SubItems[2].Text = "No";

            // Rows 9 and 10 put the count in the middle column and the names, joined by ", ", in
            // the value column. An empty array gives a count of 0.
            array = this.design.getVariableNames(VariableType.unControllable);
            totalNum = array.Length;
            this.summaryLsv.Items[9].SubItems[1].Text = totalNum.ToString();
            this.summaryLsv.Items[9].SubItems[2].Text = Toolkit.ToString(array, ", ", false);

            array = this.design.getVariableNames(VariableType.response);
            totalNum = array.Length;
            this.summaryLsv.Items[10].SubItems[1].Text = totalNum.ToString();
            this.summaryLsv.Items[10].SubItems[2].Text = Toolkit.ToString(array, ", ", false);
        }

        /// <summary>
        /// Rebuilds the power table from the stored options on every call. The text boxes and
        /// labels are new each time, so references kept on a PowerOption are replaced by each
        /// rebuild.
        /// </summary>
        private void showPowerParameters()
        {
            Label label = null;
            // Clearing also removes the header labels, so addHeaders has to run again before the
            // response rows are added at row i + 1.
            this.standardDeviationsTpn.Controls.Clear();
            addHeaders();
            // Row 0 holds the headers, so the table needs one row more than there are responses.
            int rows = this.design.countVariables(VariableType.response);
            this.standardDeviationsTpn.RowCount = rows + 1;

            // The same anchoring is used for every cell control in the response rows.
            AnchorStyles anchorStyles = (AnchorStyles.Bottom | AnchorStyles.Left);
            for (int i = 0; i < rows; i++)
            {
                this.standardDeviationsTpn.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                Variable varX = this.design.getVariable(VariableType.response, i);
                // Every response gets a PowerOption here, so getOptions returns non-null for
                // responses in the loop below and in recalculate.
                if (!this.design.powerOptions.ContainsKey(varX))
                    this.design.powerOptions[varX] = new Design.PowerOption();

                Design.PowerOption options = getOptions(varX);
                Font ff = this.standardDeviationsTpn.Font;
                // The table inherits the group box's bold font, so a regular-style copy with the
                // same name and size is made for each row.
                Font f = new Font(ff.Name, ff.Size, FontStyle.Regular);

                label = new Label();
                label.Font = f;
                label.AutoSize = false;
                label.Anchor = anchorStyles;
                label.Text = varX.getName();
                // The name goes into column 0 of row i + 1, one below the header row.
                this.standardDeviationsTpn.Controls.Add(label, 0, i + 1);

                TextBox t = new TextBox();
                // The text boxes and the power label are kept on the option so recalculate can
                // read the user's input and write the result back.
                options.stdDevTxt = t;
                t.Text = options.stdDev.ToString();
                t.Anchor = anchorStyles;
                t.Font = f;
                this.standardDeviationsTpn.Controls.Add(t, 1, i + 1);

                t = new TextBox();
                options.deltaTxt = t;
                t.Anchor = anchorStyles;
                t.Font = f;
                t.Text = options.delta.ToString();
                this.standardDeviationsTpn.Controls.Add(t, 2, i + 1);

                label = new Label();
                label.Anchor = anchorStyles;
                label.Font = f;
                String format = "{0:#0.000}";
                // This is computed from the stored values, not the text boxes, with three
                // decimals. For example, delta 1 and stdDev 0.5 show "2.000".
                label.Text = String.Format(format, signalToNoise(options));
                label.TextAlign = ContentAlignment.MiddleLeft;
                this.standardDeviationsTpn.Controls.Add(label, 3, i + 1);

                label = new Label();
                options.powerLbl = label;
                label.Anchor = anchorStyles;
                label.Font = f;
                String format1 = "{0:#0.00}";
                // Stored power is shown with two decimals. For example, 0.51 shows "0.51".
                label.Text = String.Format(format1, options.power);
                label.TextAlign = ContentAlignment.MiddleLeft;
                this.standardDeviationsTpn.Controls.Add(label, 4, i + 1);
            }
            // One fixed-height row is added after the response rows, holding an empty label.
            this.standardDeviationsTpn.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));
            label = new Label();
            label.AutoSize = false;
            label.Text = "";
            label.TextAlign = ContentAlignment.MiddleRight;
            this.standardDeviationsTpn.Controls.Add(label, 0, rows + 1);
        }

        /// <summary>
        /// Puts the five designer-made header labels back into row 0, columns 0 to 4, in the same
        /// cells InitializeComponent uses.
        /// </summary>
        private void addHeaders()
        {
            this.standardDeviationsTpn.Controls.Add(this.headerVarNameLbl, 0, 0);
            this.standardDeviationsTpn.Controls.Add(this.headerStdDevLbl, 1, 0);
            this.standardDeviationsTpn.Controls.Add(this.headerDeltaLbl, 2, 0);
            this.standardDeviationsTpn.Controls.Add(this.headerSignalNoiseLbl, 3, 0);
            this.standardDeviationsTpn.Controls.Add(this.headerPowerLbl, 4, 0);
        }

        /// <summary>
        /// Returns 0.0 whatever variable is passed.
        /// </summary>
        private double getPowerFor(Variable v)
        {
            double power = 0.0;
            return power;
        }

        /// <summary>
        /// This returns i / 100 for the first index i where powerTable[i] &lt;= v &lt; powerTable[i
        /// + 1]. The first entry is Double.MinValue, so every finite v at or below the last entry
        /// falls in some bracket. For example, v = 0.1 lies between 0.079 at index 3 and 0.209 at
        /// index 4, which gives 0.03. A v above the last entry gives 1.0, and a NaN v returns NaN.
        /// </summary>
        private double lookup(double v)
        {
            // NaN marks "no bracket found yet". It ends the loop on the first match and is
            // returned if no bracket matches.
            double value = double.NaN;
            int i = 0;
            // This is written as a negated comparison so that NaN takes the lookup branch rather
            // than the 1.0 branch.
            if (!(v > powerTable[powerTable.Length - 1]))
            {
                // The last bracket checked is between indices 98 and 99, because each step
                // compares entry i with entry i + 1.
                while (i < powerTable.Length - 1  && double.IsNaN(value))
                {
                    if (powerTable[i] <= v && powerTable[i + 1] > v)
                    {
                        value = (double) i / 100;
                    }
                    i++;
                }
            }
            else
                value = 1.0;
            return value;
        }

        /// <summary>
        /// The run count minus centre points is used as the sample size. The scaled effect d is
        /// then located in powerTable, and the bracket index / 100 becomes the power.
        /// </summary>
        private double calculatePower(Design.PowerOption options)
        {
            
            double power = 0.0;
            // n counts runs without centre points. With doubles, n = 0 makes 1/n infinite and d
            // zero for finite inputs, instead of throwing.
            double n = design.getRunCount() - design.getCenterPointCount();
            // d equals delta * sqrt(n) / (2 * stdDev). For example, delta 1, stdDev 1 and n 16
            // give 1 / (2 * 0.25) = 2.0.
            double d = (options.delta) / (2.0 * options.stdDev * Math.Sqrt((1 / n)));

            Double gama_half_alpha = normaldistr.invnormaldistribution(alpha / 2.0);
            // For example, d = 2.0 lies between 1.985 at index 51 and 2.01 at index 52, giving
            // 0.51. With n = 0, d is 0, which lies between -0.094 and 0.079 and gives 0.02.
            power = lookup(d);
            if (Math.Abs(power) < 0.0)
                power = 0.0;
            return power;
        }

        /// <summary>
        /// This is double division, so a standard deviation of 0 gives Infinity or NaN rather than
        /// an exception. The caller formats the result as text.
        /// </summary>
        private double signalToNoise(Design.PowerOption opt)
        {
            return opt.delta / opt.stdDev;
        }

        /// <summary>
        /// This returns null for a variable that has no entry. showPowerParameters creates the
        /// entries for all responses beforehand.
        /// </summary>
        private Design.PowerOption getOptions(Variable var)
        {
            Design.PowerOption options = null;
            if(this.design.powerOptions.ContainsKey(var))
                options = (Design.PowerOption)this.design.powerOptions[var];
            return options;
        }

        /// <summary>
        /// This method should be implemented by derived classes to assess if
        /// data on this panel is valid before the wizard should navigate to the next
        /// panel.
        /// </summary>
        /// <returns></returns>
        protected override bool validateThis()
        {
            // Moving on requires a non-empty design name and at least two design variables.
            bool result = (design.getName() != null && design.getName().Length > 0 
                && (design.getVariables(VariableType.design).Count >= 2));
            return result;

        }

        /// <summary>
        /// Click handler of recalculateBtn. It reads both text boxes of every response, stores the
        /// parsed values and new power on that response's PowerOption, and then redraws the page.
        /// </summary>
        private void recalculate(object sender, EventArgs e)
        {
            // The design power starts at 1 and is lowered to the smallest power among the
            // responses that parsed. With no responses, or when none parse, it stays at 1.
            this.power = 1;
            // Responses are visited by index in the same order showPowerParameters used to build
            // the rows.
            int num = design.countVariables(VariableType.response);
            for(int i = 0; i < num; i++)
            {
                Variable var = design.getVariable(VariableType.response, i);
                // getOptions returns null for a response with no entry. This code counts on
                // showPowerParameters having created an entry and its text boxes for every
                // response.
                Design.PowerOption options = getOptions(var);
                try
                {
                    // Delta is stored before stdDev is parsed, so if stdDev fails to parse, the
                    // new delta is kept while stdDev and power stay as before. Parsing uses the
                    // current culture's number format.
                    options.delta = Convert.ToDouble(options.deltaTxt.Text);
                    options.stdDev = Convert.ToDouble(options.stdDevTxt.Text);
                    options.power = calculatePower(options);
                    // Only responses that parsed take part in the minimum. For example, powers
                    // 0.51 and 0.02 leave 0.02 as the design power.
                    this.power = Math.Min(this.power, options.power);
                    // This label belongs to the table that displayDesign rebuilds just below, so
                    // the lasting display comes from options.power formatted with two decimals.
                    options.powerLbl.Text = options.power.ToString();
                }
                catch (FormatException fe)
                {
                    // The error is only written to the console. That response keeps its earlier
                    // values and the loop goes on with the next one.
                    Console.WriteLine(fe.Message);
                }
                
            }
            // This rebuilds the whole table from the stored options, replacing the text boxes just
            // read and refreshing the summary's power row.
            displayDesign();
 
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only on an explicit Dispose call, not from a
            // finalizer. base.Dispose runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "Cube/main Experiments",
            "",
            ""}, -1);
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
            "Star experiments",
            "",
            " "}, -1);
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem(new string[] {
            "Center experiments",
            "",
            " "}, -1);
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem(new string[] {
            "Total experiments",
            "",
            " "}, -1, System.Drawing.Color.Empty, System.Drawing.SystemColors.ControlLight, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))));
            System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem(new string[] {
            "Reference samples",
            "",
            " "}, -1);
            System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem(new string[] {
            "Total samples",
            "",
            " "}, -1);
            System.Windows.Forms.ListViewItem listViewItem7 = new System.Windows.Forms.ListViewItem(new string[] {
            "Power of the design",
            "",
            " "}, -1, System.Drawing.Color.Empty, System.Drawing.SystemColors.ControlLight, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))));
            System.Windows.Forms.ListViewItem listViewItem8 = new System.Windows.Forms.ListViewItem(new string[] {
            "Blocked variables",
            "",
            " "}, -1);
            System.Windows.Forms.ListViewItem listViewItem9 = new System.Windows.Forms.ListViewItem(new string[] {
            "Multi-linear constraints",
            "",
            " "}, -1);
            System.Windows.Forms.ListViewItem listViewItem10 = new System.Windows.Forms.ListViewItem(new string[] {
            "Non controlable variables",
            "",
            " "}, -1);
            System.Windows.Forms.ListViewItem listViewItem11 = new System.Windows.Forms.ListViewItem(new string[] {
            "Response variables",
            "",
            " "}, -1);
            this.summaryLsv = new System.Windows.Forms.ListView();
            this.designTypeLabelChdr = new System.Windows.Forms.ColumnHeader();
            this.countChdr = new System.Windows.Forms.ColumnHeader();
            this.designTypeChdr = new System.Windows.Forms.ColumnHeader();
            this.confoundingLbl = new System.Windows.Forms.Label();
            this.confoundingLsb = new System.Windows.Forms.ListBox();
            this.recalculateBtn = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.powerGbx = new System.Windows.Forms.GroupBox();
            this.alphaLbl = new System.Windows.Forms.Label();
            this.standardDeviationsTpn = new System.Windows.Forms.TableLayoutPanel();
            this.headerVarNameLbl = new System.Windows.Forms.Label();
            this.headerStdDevLbl = new System.Windows.Forms.Label();
            this.headerDeltaLbl = new System.Windows.Forms.Label();
            this.headerSignalNoiseLbl = new System.Windows.Forms.Label();
            this.headerPowerLbl = new System.Windows.Forms.Label();
            this.powerGbx.SuspendLayout();
            this.standardDeviationsTpn.SuspendLayout();
            this.SuspendLayout();
            // 
            // summaryLsv
            // 
            this.summaryLsv.AutoArrange = false;
            this.summaryLsv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.designTypeLabelChdr,
            this.countChdr,
            this.designTypeChdr});
            this.summaryLsv.FullRowSelect = true;
            this.summaryLsv.GridLines = true;
            this.summaryLsv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.summaryLsv.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4,
            listViewItem5,
            listViewItem6,
            listViewItem7,
            listViewItem8,
            listViewItem9,
            listViewItem10,
            listViewItem11});
            this.summaryLsv.Location = new System.Drawing.Point(538, 19);
            this.summaryLsv.MultiSelect = false;
            this.summaryLsv.Name = "summaryLsv";
            this.summaryLsv.Size = new System.Drawing.Size(328, 342);
            this.summaryLsv.TabIndex = 8;
            this.summaryLsv.UseCompatibleStateImageBehavior = false;
            this.summaryLsv.View = System.Windows.Forms.View.Details;
            // 
            // designTypeLabelChdr
            // 
            this.designTypeLabelChdr.Text = "Type of Design:";
            this.designTypeLabelChdr.Width = 177;
            // 
            // countChdr
            // 
            this.countChdr.Text = "";
            this.countChdr.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.countChdr.Width = 25;
            // 
            // designTypeChdr
            // 
            this.designTypeChdr.Text = "Factorial design";
            this.designTypeChdr.Width = 172;
            // 
            // confoundingLbl
            // 
            this.confoundingLbl.AutoSize = true;
            this.confoundingLbl.Location = new System.Drawing.Point(242, 0);
            this.confoundingLbl.Name = "confoundingLbl";
            this.confoundingLbl.Size = new System.Drawing.Size(106, 13);
            this.confoundingLbl.TabIndex = 10;
            this.confoundingLbl.Text = "Confounding pattern:";
            this.confoundingLbl.Visible = false;
            // 
            // confoundingLsb
            // 
            this.confoundingLsb.FormattingEnabled = true;
            this.confoundingLsb.Location = new System.Drawing.Point(369, 0);
            this.confoundingLsb.Name = "confoundingLsb";
            this.confoundingLsb.Size = new System.Drawing.Size(92, 30);
            this.confoundingLsb.TabIndex = 9;
            this.confoundingLsb.Visible = false;
            // 
            // recalculateBtn
            // 
            this.recalculateBtn.Location = new System.Drawing.Point(322, 333);
            this.recalculateBtn.Name = "recalculateBtn";
            this.recalculateBtn.Size = new System.Drawing.Size(204, 28);
            this.recalculateBtn.TabIndex = 7;
            this.recalculateBtn.Text = "&Recalculate power";
            this.recalculateBtn.UseVisualStyleBackColor = true;
            this.recalculateBtn.Click += new System.EventHandler(this.recalculate);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // powerGbx
            // 
            this.powerGbx.Controls.Add(this.alphaLbl);
            this.powerGbx.Controls.Add(this.standardDeviationsTpn);
            this.powerGbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.powerGbx.Location = new System.Drawing.Point(3, 19);
            this.powerGbx.Name = "powerGbx";
            this.powerGbx.Size = new System.Drawing.Size(529, 308);
            this.powerGbx.TabIndex = 13;
            this.powerGbx.TabStop = false;
            this.powerGbx.Text = "Power Details";
            // 
            // alphaLbl
            // 
            this.alphaLbl.AutoSize = true;
            this.alphaLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alphaLbl.Location = new System.Drawing.Point(6, 27);
            this.alphaLbl.Name = "alphaLbl";
            this.alphaLbl.Size = new System.Drawing.Size(87, 17);
            this.alphaLbl.TabIndex = 14;
            this.alphaLbl.Text = "alpha = 0,05";
            // 
            // standardDeviationsTpn
            // 
            this.standardDeviationsTpn.AutoScroll = true;
            this.standardDeviationsTpn.BackColor = System.Drawing.SystemColors.Control;
            this.standardDeviationsTpn.ColumnCount = 5;
            this.standardDeviationsTpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.standardDeviationsTpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.standardDeviationsTpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.standardDeviationsTpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.standardDeviationsTpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.standardDeviationsTpn.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.standardDeviationsTpn.Controls.Add(this.headerVarNameLbl, 0, 0);
            this.standardDeviationsTpn.Controls.Add(this.headerStdDevLbl, 1, 0);
            this.standardDeviationsTpn.Controls.Add(this.headerDeltaLbl, 2, 0);
            this.standardDeviationsTpn.Controls.Add(this.headerSignalNoiseLbl, 3, 0);
            this.standardDeviationsTpn.Controls.Add(this.headerPowerLbl, 4, 0);
            this.standardDeviationsTpn.Location = new System.Drawing.Point(6, 63);
            this.standardDeviationsTpn.Name = "standardDeviationsTpn";
            this.standardDeviationsTpn.RowCount = 1;
            this.standardDeviationsTpn.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.standardDeviationsTpn.Size = new System.Drawing.Size(517, 239);
            this.standardDeviationsTpn.TabIndex = 13;
            // 
            // headerVarNameLbl
            // 
            this.headerVarNameLbl.AutoSize = true;
            this.headerVarNameLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerVarNameLbl.Location = new System.Drawing.Point(0, 0);
            this.headerVarNameLbl.Margin = new System.Windows.Forms.Padding(0);
            this.headerVarNameLbl.Name = "headerVarNameLbl";
            this.headerVarNameLbl.Size = new System.Drawing.Size(30, 13);
            this.headerVarNameLbl.TabIndex = 0;
            this.headerVarNameLbl.Text = "Var.";
            this.headerVarNameLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // headerStdDevLbl
            // 
            this.headerStdDevLbl.AutoSize = true;
            this.headerStdDevLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerStdDevLbl.Location = new System.Drawing.Point(103, 0);
            this.headerStdDevLbl.Margin = new System.Windows.Forms.Padding(0);
            this.headerStdDevLbl.Name = "headerStdDevLbl";
            this.headerStdDevLbl.Size = new System.Drawing.Size(55, 13);
            this.headerStdDevLbl.TabIndex = 1;
            this.headerStdDevLbl.Text = "Std.dev.";
            this.headerStdDevLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // headerDeltaLbl
            // 
            this.headerDeltaLbl.AutoSize = true;
            this.headerDeltaLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerDeltaLbl.Location = new System.Drawing.Point(206, 0);
            this.headerDeltaLbl.Margin = new System.Windows.Forms.Padding(0);
            this.headerDeltaLbl.Name = "headerDeltaLbl";
            this.headerDeltaLbl.Size = new System.Drawing.Size(37, 13);
            this.headerDeltaLbl.TabIndex = 3;
            this.headerDeltaLbl.Text = "Delta";
            this.headerDeltaLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // headerSignalNoiseLbl
            // 
            this.headerSignalNoiseLbl.AutoSize = true;
            this.headerSignalNoiseLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerSignalNoiseLbl.Location = new System.Drawing.Point(309, 0);
            this.headerSignalNoiseLbl.Margin = new System.Windows.Forms.Padding(0);
            this.headerSignalNoiseLbl.Name = "headerSignalNoiseLbl";
            this.headerSignalNoiseLbl.Size = new System.Drawing.Size(59, 13);
            this.headerSignalNoiseLbl.TabIndex = 5;
            this.headerSignalNoiseLbl.Text = "S/N ratio";
            this.headerSignalNoiseLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // headerPowerLbl
            // 
            this.headerPowerLbl.AutoSize = true;
            this.headerPowerLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerPowerLbl.Location = new System.Drawing.Point(412, 0);
            this.headerPowerLbl.Margin = new System.Windows.Forms.Padding(0);
            this.headerPowerLbl.Name = "headerPowerLbl";
            this.headerPowerLbl.Size = new System.Drawing.Size(42, 13);
            this.headerPowerLbl.TabIndex = 6;
            this.headerPowerLbl.Text = "Power";
            this.headerPowerLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SummaryPanel
            // 
            this.Controls.Add(this.powerGbx);
            this.Controls.Add(this.recalculateBtn);
            this.Controls.Add(this.summaryLsv);
            this.Controls.Add(this.confoundingLbl);
            this.Controls.Add(this.confoundingLsb);
            this.Name = "SummaryPanel";
            this.Size = new System.Drawing.Size(870, 380);
            this.powerGbx.ResumeLayout(false);
            this.powerGbx.PerformLayout();
            this.standardDeviationsTpn.ResumeLayout(false);
            this.standardDeviationsTpn.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
