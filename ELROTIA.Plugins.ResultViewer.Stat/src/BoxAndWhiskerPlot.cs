/*
 * Draws one box-and-whisker glyph per matrix column from precomputed summary rows, using min, max,
 * first and third quartile, mean and median. The input matrix already holds these statistics, one
 * variable per column; nothing is computed from raw data here. The inherited chart is first bound
 * to the matrix and stripped of selection, navigation and menu actions. Lines are then added to
 * the shape layer, and the overall minimum and maximum set the Y axis range.
 */
using System;
using System.Drawing;
using C1.Win.C1Chart;
using ELROTIA;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Plot to display a box and whisker plot.
    /// </summary>
    public class BoxAndWhiskerPlot : FlexLinePlot
    {
        #region "Methods"

        /// <summary>
        /// Constructor for a box and whisker plot
        /// </summary>
        public BoxAndWhiskerPlot() : base()
        {
        }
        /// <summary>
        /// Main Method that makes the box and whiskers.
        /// </summary>
        public void MakeBoxAndWhisker(IMatrix matrix)
        {
            double min = double.MaxValue;
            double max = double.MinValue;
            ((ChartBase)this).SetMatrix(matrix);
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
            SetPlotTitle("Data summary");
            SetYAxisText("");
            AllowNavigation(false);
            long num = matrix.GetSize(0);
            Int32 vars = (Int32)matrix.GetSize(1);
            // One spare unit on each side keeps the first glyph (at x = 0) and the last (at x =
            // vars - 1) off the plot edges.
            SetXAxisMinMax(-1, vars);
            // Half-width of each box and cap in X-axis units, so each glyph spans 0.4 units around
            // its column index.
            double pixelwidth = 0.04 * 5;
            int Mean_Row = 1;
            int Median_Row = 10;
            int Max_Row = 2;
            int Min_Row = 3;
            int Q1_Row = 11;
            int Q3_Row = 12;
            for (int i = 0; i < vars; i++)
            {
                // Column i is drawn centred at x = i. For example, min 2, Q1 4, median 5, Q3 7 and
                // max 9 give caps at 2 and 9, whiskers 2–4 and 7–9, and a box 4–7 spanning x from
                // i-0.2 to i+0.2.
                double localmin = Convert.ToDouble(matrix[Min_Row, i]);
                double localmax = Convert.ToDouble(matrix[Max_Row, i]);
                if (localmax > max)
                    max = localmax;
                if (localmin < min)
                    min = localmin;
                double Q1 = Convert.ToDouble(matrix[Q1_Row, i]);
                double Q3 = Convert.ToDouble(matrix[Q3_Row, i]);
                double mean = Convert.ToDouble(matrix[Mean_Row, i]);
                double median = Convert.ToDouble(matrix[Median_Row, i]);
                shp.AddLine((float)(i - pixelwidth), (float)localmin, (float)(i + pixelwidth), (float)localmin, true);
                shp.AddLine((float)(i - pixelwidth), (float)localmax, (float)(i + pixelwidth), (float)localmax, true);
                shp.AddLine((float)(i), (float)localmin, (float)(i), (float)Q1, true);
                shp.AddLine((float)(i), (float)Q3, (float)(i), (float)localmax, true);
                shp.AddLine((float)(i - pixelwidth), (float)Q1, (float)(i + pixelwidth), (float)Q1, true);
                shp.AddLine((float)(i - pixelwidth), (float)Q3, (float)(i + pixelwidth), (float)Q3, true);
                shp.AddLine((float)(i - pixelwidth), (float)Q1, (float)(i - pixelwidth), (float)Q3, true);
                shp.AddLine((float)(i + pixelwidth), (float)Q1, (float)(i + pixelwidth), (float)Q3, true);
                // Mean is red and median is blue, so the two can be told apart inside the box.
                shp.AddLine((float)(i - pixelwidth), (float)mean, (float)(i + pixelwidth), (float)mean, Pens.Red, true);
                shp.AddLine((float)(i - pixelwidth), (float)median, (float)(i + pixelwidth), (float)median, Pens.Blue, true);
            }
            // Each limit is moved outward by a tenth of its magnitude, so the margin holds for
            // negative values as well as positive ones.
            SetYAxisMinMax(min - 0.1 * Math.Abs(min), max + 0.1 * Math.Abs(max));
            SetXAxisText("Variables");
        }
        #endregion
    }
}
