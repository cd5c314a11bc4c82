/*
 * Draws a step plot of a matrix's cumulative values over a smooth curve built from STAT_NormCDF,
 * and prints a normality test summary on top. SetMatrix stores the matrix in matrixData, fills two
 * chart series and the per-point labels, and switches off the menus, navigation and selection that
 * this plot does not use. Draw then reads the test values from that matrix's metadata and writes
 * them over the plot area after the base drawing. Draw prints nothing while matrixData is null.
 * Once a matrix is set, the metadata keys KS, Critical, CriticalLC, pvalue and alpha must hold
 * numbers in invariant format, or parsing throws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using C1.Win.C1Chart;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;
using Label = C1.Win.C1Chart.Label;

namespace ELROTIA.Plugins.ResultViewer
{
    public class StatLinePlot : FlexLinePlot
    {

        /// <summary>
        /// Native routine called at 31 evenly spaced x values to build the smooth reference series
        /// in SetMatrix.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern double STAT_NormCDF( double val);
        public StatLinePlot()
        {
        }


        public override void Draw(Graphics g)
        {
            // The base chart is drawn first so that the text lines below are painted on top of it.
            base.Draw(g);

            if (matrixData != null)
            {
                string alpha = matrixData.GetMetadata("alpha");
                string tail = matrixData.GetMetadata("tail");
                string Critical = matrixData.GetMetadata("Critical");
                string Critical_LC = matrixData.GetMetadata("CriticalLC");
                string pvalue = matrixData.GetMetadata("pvalue");
                string KS = matrixData.GetMetadata("KS");
                // The parses use the invariant culture, so metadata must use '.' as the decimal
                // point whatever the user's locale. A missing or malformed value makes
                // double.Parse throw.
                double dKS = double.Parse(KS, CultureInfo.InvariantCulture);
                double dCritical = double.Parse(Critical, CultureInfo.InvariantCulture);
                double dCritical_LC = double.Parse(Critical_LC, CultureInfo.InvariantCulture);
                double dpvalue = double.Parse(pvalue, CultureInfo.InvariantCulture);
                double dalpha = double.Parse(alpha, CultureInfo.InvariantCulture);
                // Alpha is stored as a fraction and shown as a percentage; e.g. 0.05 becomes 5 and
                // prints as "5 %".
                dalpha *= 100;

                // These formats use the current culture, so the printed numbers follow the user's
                // locale even though the input was parsed as invariant. "0.####" drops trailing
                // zeros; e.g. 0.2100 prints as 0.21.
                alpha = string.Format("{0:0.##}", dalpha);
                KS = string.Format( "{0:0.####}", dKS);
                Critical = string.Format("{0:0.####}", dCritical);
                Critical_LC = string.Format("{0:0.###}", dCritical_LC);
                pvalue = string.Format("{0:0.###}", dpvalue);

                // One text line height in the default font spaces the stacked lines. The first
                // line starts half a line below the top of the plot area, and each later one is a
                // full line lower.
                SizeF sz = g.MeasureString("Test", SystemFonts.DefaultFont);
                float offset = sz.Height / 2;
                
                
                g.DrawString("Significance level :" + alpha + " %", SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + offset));
                g.DrawString("Kolmogorov-Smirnov statistic (two-tailed):" + KS, SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + sz.Height + offset));
                g.DrawString("Critical value: " + Critical_LC + " p-value: " + pvalue + " (approximation with Lilliefors' correction)", SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 2 * sz.Height + offset));
                // The verdict compares the statistic with the Lilliefors-corrected critical value,
                // not the plain one, and equality counts as a rejection. E.g. KS 0.21 against 0.18
                // prints the "not supported" line.
                if (dKS >= dCritical_LC)
                {
                    g.DrawString("Assumption of normality not supported.", SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 3 * sz.Height + offset));
                }
                else
                {
                    g.DrawString("Assumption of normality cannot be rejected.", SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 3 * sz.Height + offset));
                }
            }
        }
        
        /// <summary>
        /// Accepts only a two-dimensional, non-empty, real-valued matrix (DataType.INTEGER is the
        /// numeric type Double here, so it is not refused). Row 1 holds the
        /// cumulative frequency, row 2 the normalized x values, which must be sorted ascending, and
        /// row 3 a per-point value. Columns are the sample points.
        /// </summary>
        public override bool SetMatrix(IMatrix matrix)
        {
            // On rejection the old series, labels and header are cleared, so no previous chart
            // stays on screen.
            if (matrix == null || matrix.GetDimensionCount() != 2 || matrix.GetSize(0) <= 0 || matrix.GetDataType() == DataType.COMPLEX || matrix.GetDataType() == DataType.STRING)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.ChartLabels.LabelsCollection.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                app.SetStatusBarText("Invalid matrix type.", 0);
                return false;
            }

            // Menus and toolbars are built before the following lines disable the numerical,
            // graphical and sample-group entries for this fixed plot.
            CreateMenuAndToolbars();

            mnuNumerical.Enabled = false;
            strpNumerical.Enabled = false;
            mnuContNumericalView.Enabled = false;

            mnuContView.Enabled = false;
            mnuGraphical.Enabled = false;
            strpGraphical.Enabled = false;
            mnuContSampleGroup.Enabled = false;
            DisableCreateRange();

            // With selection and navigation off and the x axis annotated by plain values, the
            // chart behaves as a static display.
            SetSelectionModes(false, false, false);
            AllowNavigation(false);
            showXAxisLabelOption = 1;
            flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Values;

            tooltipVisible = false;
            // The chart's hole value is captured here and used as the y value of any point that
            // fails in the loop below.
            double hole = flexChart.ChartGroups[0].ChartData.Hole;
            matrixData = matrix;

            flexChart.Header.Visible = false;
            flexChart.Header.Text = "Cumulative distribution plot";
            plotProperties.header = "Cumulative distribution plot";

            ShowYOrigin(false);
            ShowXOrigin(true);

            flexChart.ChartArea.AxisX.GridMajor.Visible = false;
            flexChart.ChartArea.AxisX.GridMinor.Visible = false;
            flexChart.ChartArea.AxisY.GridMajor.Visible = false;
            flexChart.ChartArea.AxisY.GridMinor.Visible = false;

            // Series and labels are cleared again so that repeated SetMatrix calls do not stack
            // points or labels from earlier matrices.
            flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
            flexChart.ChartLabels.LabelsCollection.Clear();
            ChartDataSeriesCollection series = flexChart.ChartGroups[0].ChartData.SeriesList;
            long N = matrixData.GetSize(1);

            ColorMap colorManager = new ColorMap();
            Color[] cMap = null;

            if (cMap == null)
                cMap = colorManager.GetColorMatrix(2);

            double xValue = 0;
            double yValue = 0;
            double yValue_1 = 0;

            // Series 0 is the smooth reference line with invisible symbols. Series 1 holds the
            // sample points as small black symbols joined in step form.
            ChartDataSeries sLine = series.AddNewSeries();
            ChartDataSeries sSymbol = series.AddNewSeries();

            sLine.FitType = FitTypeEnum.Spline;
            sLine.SymbolStyle.Color = Color.Transparent;
            sSymbol.SymbolStyle.Color = Color.Black;
            sSymbol.SymbolStyle.Size = 3;

            sLine.LineStyle.Color = cMap[0];
            sSymbol.LineStyle.Color = cMap[1];

            flexChart.ChartLabels.DefaultLabelStyle.ForeColor = Color.Gray;

            // The reference curve runs from the first to the last value in row 2 in 30 equal
            // steps, giving 31 points with both ends included. E.g. values from -2 to 1 give a
            // step of 0.1 and points -2, -1.9, ..., 1. A single column gives a step of zero and 31
            // identical points.
            double deltaZ = (System.Convert.ToDouble(matrixData.GetElement(new long[] { 2, N - 1 })) - System.Convert.ToDouble(matrixData.GetElement(new long[] { 2, 0 })))/30;
            double x_bis = System.Convert.ToDouble(matrixData.GetElement(new long[] { 2, 0 }));
            for (int i = 0; i < 31; i++)
            {
                sLine.X.Add(x_bis + i*deltaZ);
                sLine.Y.Add(STAT_NormCDF(x_bis + i*deltaZ));
            }
            for (int i = 0; i < N; i++)
            {
                xValue = Convert.ToDouble(matrixData.GetElement(new long[] { 2, i }));
                double pvalue = Convert.ToDouble(matrixData.GetElement(new long[] { 3, i }));
                yValue = Convert.ToDouble(matrixData.GetElement(new long[] { 1, i }));

                // On the first column the previous y is set to the current one, so the first step
                // has no vertical rise.
                if (i == 0)
                {
                    yValue_1 = yValue;
                    string alpha = matrixData.GetMetadata("alpha");
                    string tail = matrixData.GetMetadata("tail");
                    string Critical = matrixData.GetMetadata("Critical");
                    string KS = matrixData.GetMetadata("KS");
                    double dKS = Convert.ToDouble(KS, System.Globalization.CultureInfo.InvariantCulture);
                    double dCritical = Convert.ToDouble(Critical, System.Globalization.CultureInfo.InvariantCulture);
                    double dalpha = Convert.ToDouble(alpha, System.Globalization.CultureInfo.InvariantCulture);
                    dalpha *= 100;
                    alpha = string.Format("{0:0.##}", dalpha);
                    KS = string.Format("{0:0.####}", dKS);
                    Critical = string.Format("{0:0.####}", dCritical);
                }

                try
                {
                    // Each column adds two symbol points, first (x, previous y) and then (x, y),
                    // so consecutive points form a staircase. E.g. with y 0.2 at x 1 and y 0.4 at
                    // x 2, the series is (1,0.2), (1,0.2), (2,0.2), (2,0.4).
                    sSymbol.X.Add(xValue);
                    sSymbol.Y.Add(yValue_1);
                    // The south label marks the foot of the rise at (x, previous y), placed in the
                    // data coordinates of chart group 0.
                    Label labelbis = flexChart.ChartLabels.LabelsCollection.AddNewLabel();
                    labelbis.Compass = LabelCompassEnum.South;
                    labelbis.Connected = true;
                    labelbis.Offset = 5;
                    labelbis.AttachMethod = AttachMethodEnum.DataCoordinate;
                    labelbis.AttachMethodData.GroupIndex = 0;
                    labelbis.AttachMethodData.X = xValue;
                    labelbis.AttachMethodData.Y = yValue_1;
                    // The label text is the column's header from header set 0 of dimension 1 when
                    // that header is a non-empty string. Otherwise it is "R" plus the one-based
                    // column number, e.g. "R3" for the third column.
                    string str = "R" + (i + 1);
                    if (matrixData.GetHeaderCount(1) > 0)
                    {
                        string str1 = matrixData.GetHeader(1, 0, i) as string;
                        if (!string.IsNullOrEmpty(str1))
                        {
                            str = str1;
                        }
                    }
                    labelbis.Text = str;
                    labelbis.Visible = true;

                    sSymbol.X.Add(xValue);
                    sSymbol.Y.Add(yValue);

                    // The previous y advances only after a successful column, so after a failed
                    // column the next step starts from the last good value.
                    yValue_1 = yValue;
                }
                catch
                {
                    // A failing column adds a point at its column index with the hole value, which
                    // the chart treats as missing data, and the loop goes on with the next column.
                    sSymbol.X.Add(i);
                    sSymbol.Y.Add(hole);
                }

                // The north label marks the top of the rise at (x, y). It is added even when the
                // try block failed, using the values already read for that column.
                Label label = flexChart.ChartLabels.LabelsCollection.AddNewLabel();
                label.Compass = LabelCompassEnum.North;
                label.Connected = true;
                label.Offset = 5;
                label.AttachMethod = AttachMethodEnum.DataCoordinate;
                label.AttachMethodData.GroupIndex = 0;
                label.AttachMethodData.X = xValue;
                label.AttachMethodData.Y = yValue;
                string dataName = "R" + (i + 1);
                if (matrixData.GetHeaderCount(1) > 0)
                {
                    string str1 = matrixData.GetHeader(1, 0, i) as string;
                    if (!string.IsNullOrEmpty(str1))
                    {
                        dataName = str1;
                    }
                }
                label.Text = dataName;
                label.Visible = true;
            }

            // Once points and labels are built, the toolbox is reset and normal interaction mode
            // is selected, with its strip button checked.
            ResetToolbox();
            
            strpNormal.Checked = true;
            Mode_Normal();

            return true;
        }

        /// <summary>
        /// Designer-style setup that loads the chart's saved property bag from the class resources
        /// between BeginInit and EndInit, so the chart applies these settings together.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StatLinePlot));
            ((ISupportInitialize)(this.flexChart)).BeginInit();
            this.SuspendLayout();
            // 
            // flexChart
            // 
            this.flexChart.Interaction.Enabled = true;
            this.flexChart.PropBag = resources.GetString("flexChart.PropBag");
            this.flexChart.Size = new System.Drawing.Size(0, 0);
            this.flexChart.ToolTip.Enabled = true;
            // 
            // StatLinePlot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "StatLinePlot";
            this.Size = new System.Drawing.Size(0, 0);
            ((ISupportInitialize)(this.flexChart)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
