/*
 * Draws two confidence-interval bars, one per variable, and prints a t-test summary over the plot.
 * SetResult must be called first, because MakeStatTtestPlot and Draw both read the stored result
 * and its "Stats" matrix. MakeStatTtestPlot turns the "x" and "y" matrices into summary values
 * through the native univariatestat and derives each interval from STAT_TDist. It draws the bars
 * as line shapes on a placeholder two-column chart. Draw later adds the text lines taken from
 * "Stats", and ZoomIn and ZoomOut change only the y axis range.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using C1.Win.C1Chart;
using ELROTIA.Interfaces;

using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    public class StatTtestPlot : FlexLinePlot
    {
        /// <summary>
        /// Set by SetResult. It supplies the "Stats", "x" and "y" matrices and the "testname"
        /// metadata.
        /// </summary>
        IResult result;

        /// <summary>
        /// Fills a 13-row, one-column output from one input column. MakeStatTtestPlot uses row 1 of
        /// that output as the mean and row 5 as the standard deviation.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern int univariatestat(TMatrix X, TMatrix UStat, bool calcCorr, TMatrix tCorr);

        /// <summary>
        /// Gives the multiplier for each interval's half-width. It is called with the valid value
        /// count minus one and with half of alpha.
        /// </summary>
        [DllImport("corenumeric.dll")]
        static extern double STAT_TDist(int df, double alpha);

        #region Public Methods
        public StatTtestPlot()
        {
        }

        public override void Draw(System.Drawing.Graphics g)
        {
            base.Draw(g);

            // All shown values come from column 0 of the "Stats" matrix: row 0 is the statistic,
            // row 1 the table value, row 2 the p value and row 3 alpha.
            IMatrix statisticsMatrix = result.GetMatrix("Stats");
            if (statisticsMatrix != null)
            {
                string testName = result.GetMetadata("testname");
                string testStat = "t statistic : ";

                double tableValue = (float)statisticsMatrix.GetElement(new long[] { 1, 0 });
                double fValue = (float)statisticsMatrix.GetElement(new long[] { 0, 0 });
                double alpha = Convert.ToDouble(statisticsMatrix.GetElement(new long[] { 3, 0 }));
                double pvalue = (float)statisticsMatrix.GetElement(new long[] { 2, 0 });
                // A tail of 2 or 1 adds a two-tailed or one-tailed note. Any other value adds
                // nothing, including the 0 that Convert.ToInt32 returns for a null string.
                int tail = Convert.ToInt32(statisticsMatrix.GetMetadata("tail"));
                string strTail = "";

                if (tail == 2)
                {
                    strTail = " (two-tailed)";
                }
                else if(tail == 1){
                    strTail = " (one-tailed)";
                };

                string strAlpha = string.Format("{0:0.###}", alpha);
                string strFValue = string.Format("{0:0.###}", fValue);
                string strTableValue = string.Format("{0:0.###}", tableValue);
                string strpvalue = string.Format("{0:0.###}", pvalue);

                // Five lines are stacked one text height apart, starting half a line below the top
                // of the plot area.
                SizeF sz = g.MeasureString("Test", SystemFonts.DefaultFont);
                float offset = sz.Height / 2;

                g.DrawString(testName, SystemFonts.DefaultFont, Brushes.Black,
                    new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + offset));
                g.DrawString("Significance level :" + strAlpha + strTail, SystemFonts.DefaultFont, Brushes.Black,
                    new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + sz.Height + offset));
                g.DrawString(testStat + strFValue, SystemFonts.DefaultFont, Brushes.Black,
                    new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 2 * sz.Height + offset));
                g.DrawString("Table t : " + strTableValue + "   p value : " + strpvalue, SystemFonts.DefaultFont, Brushes.Black,
                    new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 3 * sz.Height + offset));
                
                // Magnitudes are compared so that the sign of the statistic does not matter, and
                // equality counts as rejection. E.g. a statistic of -2.5 against a table value of
                // 2.1 prints the rejection line.
                if (Math.Abs(fValue) < Math.Abs(tableValue))
                {
                    g.DrawString("Null hypothesis cannot be rejected. ", SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 4 * sz.Height + offset));
                }
                else
                {
                    g.DrawString("Null hypothesis has to be rejected. ", SystemFonts.DefaultFont, Brushes.Black, new PointF(flexChart.ChartArea.PlotArea.Location.X + 10, flexChart.ChartArea.PlotArea.Location.Y + 4 * sz.Height + offset));
                }
            }
        }

        public override void ZoomIn()
        {
            if (flexChart.ChartArea.AxisY.IsLogarithmic)
                return;

            // Each call trims 5% of the current y range from both ends, e.g. 0..100 becomes 5..95.
            // Logarithmic axes are left unchanged.
            double min = flexChart.ChartArea.AxisY.Min;
            double max = flexChart.ChartArea.AxisY.Max;
            double delta = (max - min) * 0.05;

            double newMin = min + delta;
            double newMax = max - delta;

            if (newMin != newMax)
            {
                flexChart.ChartArea.AxisY.Min = newMin;
                flexChart.ChartArea.AxisY.Max = newMax;
            }

        }

        public override void ZoomOut()
        {
            if (flexChart.ChartArea.AxisY.IsLogarithmic)
                return;

            double min = flexChart.ChartArea.AxisY.Min;
            double max = flexChart.ChartArea.AxisY.Max;
            // Each call widens the y range by 5% at both ends, e.g. 0..100 becomes -5..105. It
            // does not exactly undo ZoomIn: zooming out from 5..95 gives 0.5..99.5.
            double delta = (max - min)*0.05;

            flexChart.ChartArea.AxisY.Min = min - delta;
            flexChart.ChartArea.AxisY.Max = max + delta;
        }

        public void MakeStatTtestPlot()
        {
            IMatrix statisticsMatrix = result.GetMatrix("Stats");
            // Alpha comes from row 3 of "Stats", and half of it is passed to STAT_TDist for each
            // interval.
            double alpha = Convert.ToDouble(statisticsMatrix.GetElement(new long[] { 3, 0 }));

            IMatrix matrixData1 = result.GetMatrix("x");
            IMatrix matrixData2 = result.GetMatrix("y");

            TMatrix tMatrix1 = Matrix.ConvertIMatrixToTMatrix(matrixData1);
            TMatrix tMatrix2 = Matrix.ConvertIMatrixToTMatrix(matrixData2);

            TMatrix out1 = Matrix.AllocateTMatrix(13, 1);
            TMatrix out2 = Matrix.AllocateTMatrix(13, 1);

            univariatestat(tMatrix1, out1, false, null);
            univariatestat(tMatrix2, out2, false, null);

            IMatrix iMatrix1 = Matrix.ConvertTMatrixToIMatrix(out1);
            IMatrix iMatrix2 = Matrix.ConvertTMatrixToIMatrix(out2);

            // A 1 x 2 placeholder matrix gives the base chart two columns to lay out. Its headers
            // come from each source matrix's first column header, or are "X" and "Y" when none is
            // present.
            IMatrix data = new Matrix("dummy", DataType.FLOAT, new long[2] { 1, 2 });
            data.SetHeaderCount(1, 1);
            string[] headers = new string[2];
            data.SetHeaders(1, 0, headers);
            if (matrixData1.GetHeaderCount(1) > 0 && matrixData1.GetHeader(1, 0, 0) != null)
            {
                headers[0] = matrixData1.GetHeader(1, 0, 0).ToString();
            }
            else
            {
                headers[0] = "X";
            }

            if (matrixData2.GetHeaderCount(1) > 0 && matrixData2.GetHeader(1, 0, 0) != null)
            {
                headers[1] = matrixData2.GetHeader(1, 0, 0).ToString();
            }
            else
            {
                headers[1] = "Y";
            }

            // After the placeholder is set, its legend entry and data points are hidden, so only
            // the bars drawn below remain visible.
            SetMatrix(data);
            strpType = null;
            flexChart.ChartGroups[0].ChartData.SeriesList[0].LegendEntry = false;

            SetAllPointsVisible(false);

            SetSelectionModes(false, false, false);

            mnuNumerical.Enabled = false;
            strpNumerical.Enabled = false;
            mnuContNumericalView.Enabled = false;
            mnuContView.Enabled = false;
            mnuGraphical.Enabled = false;
            strpGraphical.Enabled = false;
            mnuContSampleGroup.Enabled = false;

            DisableCreateRange();

            SetPlotTitle("Comparison of means");
            SetYAxisText("Mean and confidence intervals");
            AllowNavigation(false);

            int nbMeans = 2;
            // With two means, the x axis runs from -1 to 2, which places the bars at 0 and 1 with
            // one unit of margin on each outer side.
            SetXAxisMinMax(-1, nbMeans);
            // delta is half the width of an end cap in x units. The blue mean mark is half as wide
            // as a cap.
            double delta = 0.04;
            double position = 0;

            double mean = Convert.ToDouble(iMatrix1.GetElement(new long[] { 1, 0 }),System.Globalization.CultureInfo.InvariantCulture);
            double StdDev = Convert.ToDouble(iMatrix1.GetElement(new long[] { 5, 0 }),System.Globalization.CultureInfo.InvariantCulture);
            // The count includes only non-NaN entries of column 0, and the (float) cast again
            // requires float elements. E.g. 20 rows with 4 NaN give 16.
            long nb = matrixData1.GetSize(0);
            long nan = 0;
            for (long index = 0; index < nb; index++)
            {

                if (float.IsNaN((float)matrixData1.GetElement(new long[] { index, 0 })))
                    nan++;
            }
            nb -= nan;
           
            // The half-width is t times the standard deviation divided by the square root of the
            // count. E.g. a standard deviation of 2, 16 valid values and a t of 2.131 give 2.131 *
            // 2 / 4 ≈ 1.066, so a mean of 10 spans about 8.934 to 11.066.
            double t =  STAT_TDist((int)(nb - 1), alpha / 2);
            double dUCL = t * StdDev / Math.Sqrt((double)nb); 
            double UCL = mean + dUCL;
            double LCL = mean - dUCL;
 
            // Each bar is drawn as a lower cap, an upper cap, a vertical line between them and a
            // blue mark at the mean.
            shp.AddLine((float)(position - delta), (float)LCL, (float)(position + delta), (float)LCL, true);
            shp.AddLine((float)(position - delta), (float)UCL, (float)(position + delta), (float)UCL, true);
            shp.AddLine((float)position, (float)LCL, (float)position, (float)UCL, true);
            shp.AddLine((float)(position - delta / 2), (float)mean, (float)(position + delta / 2), (float)mean, Pens.Blue, true);

            position = 1;
            mean = Convert.ToDouble(iMatrix2.GetElement(new long[] { 1, 0 }),System.Globalization.CultureInfo.InvariantCulture);
            StdDev = Convert.ToDouble(iMatrix2.GetElement(new long[] { 5, 0 }),System.Globalization.CultureInfo.InvariantCulture);
            nb = matrixData2.GetSize(0);
            nan = 0;
            for (long index = 0; index < nb; index++)
            {

                if (Double.IsNaN((float) matrixData2.GetElement(new long[] { index, 0 })))
                    nan++;
            }
            nb -= nan;
            t = STAT_TDist((int)(nb - 1), alpha / 2);
            dUCL = t * StdDev / Math.Sqrt((double)nb); 
            double UCL1 = mean + dUCL;
            double LCL1 = mean - dUCL;
            // UCL and LCL are widened to the outer limits of both bars, so the y axis range set
            // below covers both intervals.
            if (UCL < UCL1)
                UCL = UCL1;
            if (LCL > LCL1)
                LCL = LCL1;

            shp.AddLine((float)(position - delta), (float)LCL1, (float)(position + delta), (float)LCL1, true);
            shp.AddLine((float)(position - delta), (float)UCL1, (float)(position + delta), (float)UCL1, true);
            shp.AddLine((float)position, (float)LCL1, (float)position, (float)UCL1, true);
            shp.AddLine((float)(position - delta / 2), (float)mean, (float)(position + delta / 2), (float)mean, Pens.Blue, true);

            // A margin of 10% of each limit's magnitude is added outside the limits, so the bars
            // stay fully visible whatever the sign of the limits.
            SetYAxisMinMax(LCL - 0.1 * Math.Abs(LCL), (UCL + 0.1 * Math.Abs(UCL)));

            SetXAxisText("Variables");
        }

        /// <summary>
        /// Only stores the reference. It must be called before MakeStatTtestPlot or Draw runs.
        /// </summary>
        public void SetResult(IResult res)
        {

            result = res;
        }
        #endregion
    }
}
