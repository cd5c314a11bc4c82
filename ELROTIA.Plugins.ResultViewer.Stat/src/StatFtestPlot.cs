/*
 * Shows a variance comparison of two variables and overlays a text summary of an F test. A result
 * object must be supplied through SetResult before MakeStatFtestPlot or the overlay can use it.
 * MakeStatFtestPlot reads the "x", "y" and "Stats" matrices from that result. For each variable it
 * gets summary values from the native univariatestat, builds a chi-square interval with
 * STAT_Chisquare, and draws that interval as line shapes. Draw paints the chart and then writes
 * the test figures and the accept/reject wording over the plot area. The zoom overrides rescale
 * only the Y axis, in steps of 5% of its span.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using C1.Win.C1Chart;
using ELROTIA;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    public class StatFtestPlot : FlexLinePlot
    {

        #region "Data"
        /// <summary>
        /// Set by SetResult. Draw skips the text overlay while this is null, and MakeStatFtestPlot
        /// dereferences it without a check.
        /// </summary>
        IResult result = null;
        #endregion
        #region "Externals"
        /// <summary>
        /// Native routines. The first returns a chi-square quantile for the given degrees of
        /// freedom and probability. The second fills a 13-row statistics column for a matrix.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern double STAT_Chisquare(Int32 df, float alpha);
        [DllImport("corenumeric.dll")]
        private static extern Int32 univariatestat(TMatrix X, TMatrix UStat, bool calcCorr, TMatrix tCorr);
        #endregion
        #region "Methods"

        /// <summary>
        /// Constructor for a statistical Ftest plot
        /// </summary>
        public StatFtestPlot()
        {
        }

        /// <summary>
        /// Draws a test summary after the plot is drawn.
        /// </summary>
        /// <param name="g">Graphics to draw on</param>
        public override void Draw(Graphics g)
        {
            base.Draw(g);
            if (result != null)
            {
                string testname = result.GetMetadata("testname");
                IMatrix res = result.GetMatrix("Stats");
                // Rows 0–3 of column 0 in "Stats" hold the test statistic, table value, p value
                // and significance level, in that order.
                double testStat = Convert.ToDouble(res[0, 0]);
                double tabValue = Convert.ToDouble(res[1, 0]);
                double pValue = Convert.ToDouble(res[2, 0]);
                // Only the significance level is parsed with the invariant culture; the other
                // three use the current culture.
                double sLevel = Convert.ToDouble(res[3,0], CultureInfo.InvariantCulture);
                // "0.###" prints at most three decimals and drops trailing zeros, so 0.0500 shows
                // as "0.05".
                string sLevelString = String.Format("{0:0.###}", sLevel);
                string testStatString = String.Format("{0:0.###}", testStat);
                string tabValueString = String.Format("{0:0.###}", tabValue);
                string pValueString = String.Format("{0:0.###}", pValue);
                SizeF sizef = g.MeasureString("Test", SystemFonts.DefaultFont);
                // Text starts half a line below the top of the plot area. Each further line moves
                // down one full text height, 10 px in from the left edge.
                float lineheight = sizef.Height / 2;
                g.DrawString(testname, SystemFonts.DefaultFont, Brushes.Black,
                new PointF((flexChart.ChartArea.PlotArea.Location.X + 10), (flexChart.ChartArea.PlotArea.Location.Y + lineheight)));
                g.DrawString("Test statistic : " + testStatString, SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + (1 * sizef.Height) + lineheight));
                g.DrawString("Table value : " + tabValueString + "   p value : " + pValueString, SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + (2 * sizef.Height) + lineheight));
                g.DrawString("Significance level : " + sLevelString + " ", SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + (3 * sizef.Height) + lineheight));
                // A statistic equal to the table value falls into the rejection branch.
                if (testStat < tabValue)
                {
                    g.DrawString("Null hypothesis cannot be rejected", SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + (4 * sizef.Height) + lineheight));
                }
                else
                {
                    g.DrawString("Null hypothesis has to be rejected", SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + (4 * sizef.Height) + lineheight));
                }
            }
        }

        /// <summary>
        /// Zooms in the data set
        /// </summary>
        public override void ZoomIn()
        {
            if (flexChart.ChartArea.AxisY.IsLogarithmic)
                return;
            double min = flexChart.ChartArea.AxisY.Min;
            double max = flexChart.ChartArea.AxisY.Max;
            // Each side moves in by 5% of the current span, so 0..100 becomes 5..95.
            double dif = (max - min) * 0.05;
            double minx = min + dif;
            double maxx = max - dif;
            // Leaves the axis unchanged rather than setting a zero-width range.
            if (minx != maxx)
            {
                flexChart.ChartArea.AxisY.Min = minx;
                flexChart.ChartArea.AxisY.Max = maxx;
            }
        }

        /// <summary>
        /// zooms out the plot for a variance comparison
        /// </summary>
        public override void ZoomOut()
        {
            if (flexChart.ChartArea.AxisY.IsLogarithmic)
                return;
            double min = flexChart.ChartArea.AxisY.Min;
            double max = flexChart.ChartArea.AxisY.Max;
            // Each side moves out by 5% of the span, so 0..100 becomes -5..105.
            double dif = (max - min) * 0.05;
            flexChart.ChartArea.AxisY.Min = min - dif;
            flexChart.ChartArea.AxisY.Max = max + dif;
        }

        /// <summary>
        /// Creates a plot for a variance comparison of two variables
        /// </summary>
        public void MakeStatFtestPlot()
        {
            IMatrix res = result.GetMatrix("Stats");
            IMatrix x = result.GetMatrix("x");
            IMatrix y = result.GetMatrix("y");
            Matrix.ConvertIMatrixToTMatrix(x);
            Matrix.ConvertIMatrixToTMatrix(y);
            // Create a dummy Matrix for the legend with names x and y
            IMatrix mx = new Matrix("dummy", DataType.Float, 1, 2);
            mx.SetHeaderCount(1, 1);
            string[] headers = new string[2];
            if (x.GetHeaderCount(1) > 0 && (x.GetHeader(1, 0, 0) != null))
                headers[0] = x.GetHeader(1, 0, 0).ToString();
            else
                headers[0] = "X";
            if (y.GetHeaderCount(1) > 0 && (y.GetHeader(1, 0, 0) != null))
                headers[1] = y.GetHeader(1, 0, 0).ToString();
            else
                headers[1] = "Y";
            mx.SetHeaders(1, 0, headers);
            ((ChartBase)this).SetMatrix(mx);
            strpType = null;
            flexChart.ChartGroups[0].ChartData.SeriesList[0].LegendEntry = false;
            // Reset calling plot parameters
            SetAllPointsVisible(false);
            SetSelectionModes(false, false, false);
            mnuNumerical.Enabled = false;
            mnuContView.Enabled = false;
            strpNumerical.Enabled = false;
            mnuContNumericalView.Enabled = false;
            mnuGraphical.Enabled = false;
            strpGraphical.Enabled = false;
            mnuContSampleGroup.Enabled = false;
            DisableCreateRange();
            SetPlotTitle("Variance Comparison");
            SetYAxisText("Standard deviation and confidence intervals");
            AllowNavigation(false);
            Int32 end = 2;
            SetXAxisMinMax(-1, end);
            string alphaString = res.GetMetadata("alpha");
            double alpha = Convert.ToDouble(alphaString, CultureInfo.InvariantCulture);
            // The alpha stored as metadata is split over both tails: "0.05" gives quantiles at
            // 0.025 and 0.975.
            alpha = alpha / 2;
            TMatrix tx, stat, tCorr;
            IMatrix istat;
            tx = Matrix.ConvertIMatrixToTMatrix(x, false);
            stat = Matrix.AllocateTMatrix(13, 1);
            tCorr = new TMatrix();

            // calcCorr is false, so tCorr is only passed along. Row 0 of the result is used as the
            // missing-value count, row 5 as the plotted centre value, and row 6 as the ssx term of
            // the interval.
            univariatestat(tx, stat, false, tCorr);
            istat = Matrix.ConvertTMatrixToIMatrix(stat);
            long num = x.GetSize(0);
            double varx = Convert.ToDouble(istat[5, 0]);
            Int32 miss = Convert.ToInt32(istat[0, 0]);
            double ssx = Convert.ToDouble(istat[6, 0]);
            // Degrees of freedom come from non-missing rows only: 20 rows with 2 missing give 18
            // values and 17 degrees of freedom.
            num = num - miss;
            double chi2 = STAT_Chisquare((int)(num - 1), (float)alpha);
            double chin2 = STAT_Chisquare((int)(num - 1), (float)(1 - alpha));
            // Each bound is sqrt((n-1)·ssx / q), one per tail quantile, so both interval ends come
            // from the same sum and differ only by the quantile used.
            double up = Math.Sqrt((num - 1) * ssx / chi2);
            double lw = Math.Sqrt((num - 1) * ssx / chin2);
            // Tracks the larger lw of the two variables; after doubling it by 1.1 it becomes the Y
            // axis maximum.
            double xmax = lw;
            // The first variable sits at x = 0 with a 0.05-wide black mark. A blue vertical line
            // joins the two bounds, capped by 0.08-wide blue ticks.
            shp.AddLine(-0.025f, (float)varx, +0.025f, (float)varx, true);
            shp.AddLine(0.0f, (float)up, 0.0f, (float)lw, Pens.Blue, true);
            shp.AddLine(-0.04f, (float)up, 0.04f, (float)up, Pens.Blue, true);
            shp.AddLine(-0.04f, (float)lw, 0.04f, (float)lw, Pens.Blue, true);

            // The row count must be reset from y before its own missing count is subtracted;
            // otherwise the x count would carry over.
            num = y.GetSize(0);
            tx = Matrix.ConvertIMatrixToTMatrix(y, false);
            stat = Matrix.AllocateTMatrix(13, 1);
            univariatestat(tx, stat, false, tCorr);
            istat = Matrix.ConvertTMatrixToIMatrix(stat);
            varx = Convert.ToDouble(istat[5, 0]);
            miss = Convert.ToInt32(istat[0, 0]);
            ssx = Convert.ToDouble(istat[6, 0]);
            num = num - miss;
            chi2 = STAT_Chisquare((int)(num - 1), (float)alpha);
            chin2 = STAT_Chisquare((int)(num - 1), (float)(1 - alpha));
            up = Math.Sqrt((num - 1) * ssx / chi2);
            lw = Math.Sqrt((num - 1) * ssx / chin2);
            if (xmax < lw)
                xmax = lw;
            // Same glyph for the second variable, shifted to x = 1.
            shp.AddLine(0.975f, (float)varx, +1.025f, (float)varx, true);
            shp.AddLine(1.0f, (float)up, 1.0f, (float)lw, Pens.Blue, true);
            shp.AddLine(0.96f, (float)up, 1.04f, (float)up, Pens.Blue, true);
            shp.AddLine(0.96f, (float)lw, 1.04f, (float)lw, Pens.Blue, true);
            // The Y axis starts at zero because the plotted values are square roots and therefore
            // not negative.
            SetYAxisMinMax(0, xmax * 1.1);
            SetXAxisText("Variables");
        }

        internal void SetResult(IResult res)
        {
            result = res;
        }
        #endregion
    }
}
