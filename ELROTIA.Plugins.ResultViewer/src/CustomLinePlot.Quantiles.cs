/*
 * Draws box plots of column statistics on the chart's shape layer. When sample groups are applied,
 * it computes the same statistics for each group through the native univariatestat and draws the
 * groups' boxes side by side. SetQuantiles stores a statistics matrix with the statistics as rows
 * and one column per variable, marks the plot as a quantile plot and draws one box per column;
 * from then on the ApplySampleGrouping and UndoSampleGroup overrides take the quantile path
 * instead of the base grouping. ApplySampleGrouping needs the raw data from SetInputDataMatrix,
 * takes each range's rows of it, and keeps the results in sampleGroupingMatrices and
 * sampleGroupingRanges, which the box drawing reads by position. In every statistics matrix, rows
 * 2, 3, 10, 11 and 12 are read as max, min, median, lower quartile and upper quartile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

using System.Runtime.InteropServices;

using C1.Win.C1Chart;

namespace ELROTIA.Plugins.ResultViewer
{
    // The box (quantile) plot of the statistics viewer (ELROTIA.Plugins.ResultViewer.Statistics),
    // moved here from that assembly's own copy of CustomLinePlot (left out of its build): the
    // fields, the native call, SetInputDataMatrix, SetQuantiles and the sample grouping of the
    // quantile plot. Other plot types keep the base grouping.
    public partial class CustomLinePlot: FlexLinePlot
    {
        /// <summary>
        /// Holds the statistics matrix from the last SetQuantiles call; UndoSampleGroup redraws it,
        /// and grouping uses it as the all-samples entry.
        /// </summary>
        private IMatrix matrix;
        /// <summary>
        /// Index 0 is the all-samples matrix and index k is the statistics for
        /// sampleGroupingRanges[k - 1]. Colours, names and custom headers depend on this offset of one.
        /// </summary>
        private List<IMatrix> sampleGroupingMatrices;
        /// <summary>
        /// Ranges that produced a group matrix. Entry k - 1 belongs to sampleGroupingMatrices[k].
        /// </summary>
        private List<SampleRangeInfo> sampleGroupingRanges = new List<SampleRangeInfo>();
        /// <summary>
        /// Set true by SetQuantiles and never cleared in this code; while it is false, the
        /// overrides below defer fully to the base class.
        /// </summary>
        private bool plotTypeQuantiles;
        /// <summary>
        /// Holds the raw data whose rows each sample range selects; without it ApplySampleGrouping
        /// falls to the ungrouped branch.
        /// </summary>
        private IMatrix inputDataMatrix;
        /// <summary>
        /// Holds the handle that LoadLibrary returns in ApplySampleGrouping; each grouping
        /// overwrites it.
        /// </summary>
        private IntPtr library;

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string dllname);

        /// <summary>
        /// Fills UStat with statistics for each column of X; calcCorr is passed as false and tCorr
        /// as null, so no correlation matrix is requested.
        /// </summary>
        [DllImport("corenumeric.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        private static extern int univariatestat(TMatrix X,
                                             TMatrix UStat,
                                             [MarshalAs(UnmanagedType.Bool)] bool calcCorr,
                                             TMatrix tCorr);


        #region construction
        public CustomLinePlot()
        {
            sampleGroupingMatrices = new List<IMatrix>();
        }

        #endregion

        public void SetInputDataMatrix(IMatrix inputMat)
        {
            inputDataMatrix = inputMat;
        }

        /// <summary>
        /// For a quantile plot, replaces the chart with statistics per group. A non-empty list of
        /// ranges with both data matrices set runs the grouped branch, while a null or empty list
        /// falls back to the single box plot.
        /// </summary>
        public override void ApplySampleGrouping(List<SampleRangeInfo> sampRanges)
        {
            if (!plotTypeQuantiles) { base.ApplySampleGrouping(sampRanges); return; }
            // Any exception inside ends the method quietly, so the steps after the failing one
            // (legend, shapes, menu state) are skipped.
            try
            {
                if (matrixData != null && inputDataMatrix != null && sampRanges != null && sampRanges.Count > 0)
                {
                    sampGroupRanges = sampRanges;
                    // These base fields are set before any native work, so if a later step throws,
                    // grouping stays marked as active.
                    sampleGroupMode = true;

                    string dllName = "corenumeric.dll";
                    // Loads corenumeric.dll by name through the Windows loader before the
                    // univariatestat calls below.
                    library = LoadLibrary(dllName);

                    // Both lists are rebuilt from scratch, so applying a new grouping discards the
                    // previous groups.
                    sampleGroupingMatrices.Clear();
                    sampleGroupingRanges.Clear();
                    sampleGroupingMatrices.Add(matrix);


                    // The chart data attaches the same row selection of each statistics matrix
                    // side by side, in the same order as sampleGroupingMatrices, with the
                    // all-samples matrix first.
                    VirtualMatrix virtMat = new VirtualMatrix(MatrixAttachType.HORIZONTAL);
                    virtMat.AddMatrix(new MatrixTransWrapper(matrix, "3-4,11-13"));

                    foreach (SampleRangeInfo sampRange in sampGroupRanges)
                    {
                        if (sampRange.RowRange != null && sampRange.RowRange.Count > 0)
                        {
                            // The range is pointed at the raw data before its rows are read, so a
                            // range built on another matrix is evaluated on inputDataMatrix.
                            sampRange.RowRange.Matrix = inputDataMatrix;
                            IMatrix sampRng = sampRange.RowRange.GetAsMatrix(true);
                            // Kept-out rows are dropped before the statistics are computed.
                            sampRng = sampRng.GetMatrixWithoutKeepouts();
                            if (sampRng != null)
                            {
                                TMatrix X = Matrix.ConvertIMatrixToTMatrix(sampRng);
                                // Allocates one row per statistic (13, matching the names below)
                                // and one column per variable of the group.
                                TMatrix UStat = Matrix.AllocateTMatrix(13, sampRng.GetSize(1));
                            
                                UStat.id = 1;
                                univariatestat(X, UStat, false, null);
                                IMatrix mat = Matrix.ConvertTMatrixToIMatrix(UStat);

                                string[] statisticsNames = new string[13];
                                statisticsNames[0] = "# of Missing";
                                statisticsNames[1] = "Mean";
                                statisticsNames[2] = "Max";
                                statisticsNames[3] = "Min";
                                statisticsNames[4] = "Range";
                                statisticsNames[5] = "Std Deviation";
                                statisticsNames[6] = "Variance";
                                statisticsNames[7] = "RMS";
                                statisticsNames[8] = "Skewness";
                                statisticsNames[9] = "Kurtosis";
                                statisticsNames[10] = "Median";
                                statisticsNames[11] = "Q1";
                                statisticsNames[12] = "Q3";

                                // The index positions must stay as listed, because the box drawing
                                // below reads rows 2, 3, 10, 11 and 12 by number.
                                mat.SetHeaders(0, 0, statisticsNames);

                                // Both lists are extended here and only here, which keeps them
                                // paired; a range that yields no rows adds to neither.
                                sampleGroupingMatrices.Add(mat);
                                sampleGroupingRanges.Add(sampRange);

                                virtMat.AddMatrix(new MatrixTransWrapper(mat, "3-4,11-13"));
                            }
                        }

                    }

                    SetMatrix(virtMat);

                    // As in SetQuantiles, points are hidden, the chart uses the bar type (plot
                    // type 2) and selection is turned off; the boxes themselves come from the
                    // shapes drawn below.
                    SetAllPointsVisible(false);
                    ChangePlotType(2);
                    SetSelectionModes(false, false, false);


                    // All legend entries are hidden first, then shown again for one series per
                    // matrix, but only when the chart has more series than ranges.
                    foreach (C1.Win.C1Chart.ChartDataSeries ds in flexChart.ChartGroups[0].ChartData.SeriesList)
                    {
                        ds.LegendEntry = false;
                    }
                    if (flexChart.ChartGroups[0].ChartData.SeriesList.Count > sampGroupRanges.Count)
                    {
                        flexChart.ChartGroups[0].ChartData.SeriesList[0].LegendEntry = true;
                        flexChart.ChartGroups[0].ChartData.SeriesList[0].Label = "All samples";
                        // Series i + 1 gets the name and mark colour of range i, so the legend
                        // follows the order of sampGroupRanges.
                        for (int i = 0; i < sampGroupRanges.Count; i++)
                        {
                            SampleRangeInfo sampRange = sampGroupRanges[i];
                            flexChart.ChartGroups[0].ChartData.SeriesList[i + 1].Label = sampRange.RowRange.Name;
                            flexChart.ChartGroups[0].ChartData.SeriesList[i + 1].LegendEntry = true;
                            flexChart.ChartGroups[0].ChartData.SeriesList[i + 1].LineStyle.Color = sampRange.MarkColor;
                        }
                    }


                    // Builds column names for the tooltips from the header text, or "C" plus the
                    // one-based index when the header is missing or empty, so an unnamed third
                    // column shows as C3; text columns of a mixed matrix keep a null name.
                    long colCount = matrix.GetSize(1);
                    string[] colNames = new string[colCount];
                    object[] cols = null;

                    if (matrix.GetHeaderCount(1) > 0)
                    {
                        cols = matrix.GetHeaders(1, 0);
                    }

                    if (cols == null || cols.GetLength(0) == 0)
                    {
                        for (int i = 0; i < colCount; i++)
                        {
                            if (matrix.GetDataType() == DataType.REAL || matrix.GetDataType() == DataType.INTEGER
                                || (matrix.GetDataType() == DataType.MIXED && matrix.GetColumnDataType(i) != DataType.TEXT))
                            {
                                colNames[i] = "C" + (i + 1).ToString();
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < cols.GetLength(0); i++)
                        {
                            if (matrix.GetDataType() == DataType.REAL || matrix.GetDataType() == DataType.INTEGER
                                || (matrix.GetDataType() == DataType.MIXED && matrix.GetColumnDataType(i) != DataType.TEXT))
                            {
                                if (cols[i] != null)
                                {
                                    if (cols[i].ToString() != string.Empty)
                                    {
                                        colNames[i] = cols[i].ToString();
                                    }
                                    else
                                    {
                                        colNames[i] = "C" + (i + 1).ToString();
                                    }
                                }
                                else
                                {
                                    colNames[i] = "C" + (i + 1).ToString();
                                }
                            }
                        }
                    }


                    // Boxes are drawn only when at least one group matrix was added; otherwise the
                    // shape layer keeps its previous shapes.
                    if (sampleGroupingMatrices.Count > 1)
                    {
                        shp.ClearShapes();
                        double minVal = double.MaxValue;
                        double maxVal = double.MinValue;

                        int numSeries = sampleGroupingMatrices.Count;
                        // Each column position i gets 0.8 of an x unit, shared by the boxes, and
                        // ptWidth is a small gap: with one group (numSeries 2), each slot is 0.4
                        // wide and the gap is 0.05.
                        double ptWidthAll = 0.8f / numSeries;
                        double ptWidth = 0.1f / numSeries;

                        float boxExt = 0.2f;
                        Pen boxOutlineColor = Pens.Black;
                        Brush medianMarkColor = new SolidBrush(Color.Blue);

                        int numPoints = (int)matrix.GetSize(1);
                        for (int i = 0; i < numPoints; i++)
                        {
                            // The x axis runs from -1 to numPoints, which leaves one unit of
                            // margin around column positions 0 to numPoints - 1.
                            this.SetXAxisMinMax(-1, numPoints);

                            // These are row indices into each statistics matrix that match the
                            // statistics names: 3 Min, 2 Max, 11 Q1, 12 Q3, 10 Median.
                            int indMin = 3;
                            int indMax = 2;
                            int indMinP = 11;
                            int indMaxP = 12;
                            int indMedian = 10;
                            double valMin, valMax, valMaxP, valMinP, valMedian;

                            for (int j = 0; j < numSeries; j++)
                            {
                                IMatrix mat = sampleGroupingMatrices[j];
                                string groupName = String.Empty;
                                // Series 0 is drawn in blue as all samples; group j takes the
                                // colour and name of range j - 1.
                                if (j == 0)
                                {
                                    medianMarkColor = new SolidBrush(Color.Blue);
                                    groupName = "All Samples";
                                }
                                else
                                {
                                    medianMarkColor = new SolidBrush(sampleGroupingRanges[j - 1].MarkColor);
                                    groupName = sampleGroupingRanges[j - 1].RowRange.Name;
                                }


                                valMin = Convert.ToDouble(mat.GetElement(indMin, i));
                                valMedian = Convert.ToDouble(mat.GetElement(indMedian, i));

                                valMax = Convert.ToDouble(mat.GetElement(indMax, i));
                                if (valMax > maxVal)
                                {
                                    maxVal = valMax;
                                }

                                if (valMin < minVal)
                                {
                                    minVal = valMin;
                                }

                                valMaxP = Convert.ToDouble(mat.GetElement(indMaxP, i));
                                valMinP = Convert.ToDouble(mat.GetElement(indMinP, i));

                                // Worked example with numSeries 2 at column 0: series 0 spans
                                // -0.25 to 0.1 and series 1 spans 0.15 to 0.5, so the boxes sit
                                // side by side and the last group ends half a unit to the right of
                                // the column position.
                                float ptBegin = (float)(i + boxExt - ptWidthAll * (numSeries - (j + 1)) - ptWidth);
                                float ptEnd = (float)(ptBegin + ptWidthAll - ptWidth);


                                // The whisker caps are inset by a quarter of the slot on each side
                                // (0.1 in that example).
                                float toolTipOffset = (float)(ptWidthAll / 4.0);


                                string samNoStr = string.Format("{0:0.#####}", i + 1);
                                string samNameStr = string.Format("{0:0.#####}", colNames[i]);
                                string maxStr = string.Format("{0:0.#####}", valMax);
                                string val75Str = string.Format("{0:0.#####}", valMaxP);
                                string val50Str = string.Format("{0:0.#####}", valMedian);
                                string val25Str = string.Format("{0:0.#####}", valMinP);
                                string minStr = string.Format("{0:0.#####}", valMin);
                                StringBuilder toolTipString = new StringBuilder();
                                toolTipString.AppendFormat(" Group           : {0}\n Number         : {1}\n Name            : {2}\n Max              : {3}\n 75%             : {4}\n Median          : {5}\n 25%              : {6}\n Min                : {7}", groupName, samNoStr, samNameStr, maxStr, val75Str, val50Str, val25Str, minStr);
                                // A group whose min equals its max and whose quartiles also
                                // coincide is drawn as one line in its group colour instead of a
                                // box.
                                if (valMin == valMax && valMinP == valMaxP)
                                {
                                    ShapeBase shpBase = shp.AddLine(ptBegin, (float)valMin, ptEnd, (float)valMin, new Pen(medianMarkColor), true);
                                    shpBase.toolTipText = toolTipString.ToString();
                                }
                                else
                                {
                                    // The box spans Q1 to Q3, filled in the group colour with a
                                    // black outline; only the box carries the tooltip.
                                    ShapeBase shpBase = shp.AddFilledRectange(ptBegin, (float)valMaxP, ptEnd, (float)valMinP,
                                                        boxOutlineColor, medianMarkColor, 255, true);
                                    shpBase.toolTipText = toolTipString.ToString();

                                    shp.AddLine(ptBegin + toolTipOffset, (float)valMin, ptEnd - toolTipOffset, (float)valMin, true);
                                    shp.AddLine(ptBegin + toolTipOffset, (float)valMax, ptEnd - toolTipOffset, (float)valMax, true);



                                    Pen medianColor = Pens.Black;
                                    // The median line is white when it lies within min to max and
                                    // black otherwise, which includes a NaN median, since
                                    // comparisons with NaN are false.
                                    if (valMedian >= valMin && valMedian <= valMax)
                                    {
                                        medianColor = Pens.White;
                                    }
                                    shp.AddLine(ptBegin + toolTipOffset, (float)valMedian, ptEnd - toolTipOffset, (float)valMedian, medianColor, true);

                                    // The whiskers sit at the box centre, ptBegin + (ptWidthAll -
                                    // ptWidth) / 2, e.g. -0.075 for the first box above; the line
                                    // from Q1 to Q3 uses the median colour, and the two outer
                                    // whiskers use the default pen.
                                    shp.AddLine(((float)ptBegin + (float)(ptWidthAll / 2.0) - (float)(ptWidth / 2.0)), (float)valMinP, ((float)ptBegin + (float)(ptWidthAll / 2.0) - (float)(ptWidth / 2.0)), (float)valMaxP, medianColor, true);
                                    shp.AddLine(((float)ptBegin + (float)(ptWidthAll / 2.0) - (float)(ptWidth / 2.0)), (float)valMin, ((float)ptBegin + (float)(ptWidthAll / 2.0) - (float)(ptWidth / 2.0)), (float)valMinP, true);
                                    shp.AddLine(((float)ptBegin + (float)(ptWidthAll / 2.0) - (float)(ptWidth / 2.0)), (float)valMaxP, ((float)ptBegin + (float)(ptWidthAll / 2.0) - (float)(ptWidth / 2.0)), (float)valMax, true);
                                }
                            }
                        }
                    }
                    ResetToAutoScale();


                    // The sample-group menu entry is enabled and checked only on this path.
                    strpSampleGroup.Enabled = true;
                    strpSampleGroup.Checked = true;
                }
                else
                {
                    // Without ranges or data, the plot goes back to the single box plot of matrix,
                    // and the group menu entry is disabled.
                    sampleGroupMode = false;
                    sampGroupRanges = null;
                    UndoSampleGroup();
                    strpSampleGroup.Enabled = false;
                    strpSampleGroup.Checked = false;
                    SetQuantiles(matrix);
                }
            }
            catch { }
            
        }

        /// <summary>
        /// ApplySampleGrouping's fallback branch also calls this method and then calls SetQuantiles
        /// itself, so on that path both calls build the ungrouped plot.
        /// </summary>
        public override void UndoSampleGroup()
        {
            if (!plotTypeQuantiles) { base.UndoSampleGroup(); return; }
            base.UndoSampleGroup();
            sampleGroupMode = false;
            strpSampleGroup.Checked = false;

            if (plotTypeQuantiles)
            {
                SetQuantiles(matrix);
            }
        }

        /// <summary>
        /// Makes this a quantile plot and draws one box per column of matStatistics, whose rows
        /// follow the order of the statistics names set in ApplySampleGrouping; a null or
        /// non-two-dimensional matrix clears the series and the header, and nothing is drawn.
        /// </summary>
        public void SetQuantiles(IMatrix matStatistics)
        {
            matrix = matStatistics;

            // The flag is set before the null check, so even a cleared plot sends later grouping
            // calls down the quantile path.
            plotTypeQuantiles = true;

            if (matrix == null || matrix.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = String.Empty;
                plotProperties.header = String.Empty;
                return;
            }

            // The chart data is the same row selection of matrix that the grouped view uses as its
            // first block.
            SetMatrix(new MatrixTransWrapper(matrix, "3-4,11-13", null, false));
            base.SetXAxisLabel();

            SetAllPointsVisible(false);
            flexChart.ChartGroups[0].ChartType = Chart2DTypeEnum.Bar;
            SetSelectionModes(false, false, false);


            shp.ClearShapes();
            double minVal = double.MaxValue;
            double maxVal = double.MinValue;

            int numPoints = (int)matrix.GetSize(1);
            SetXAxisMinMax(-1, numPoints);

            // Each box is 0.4 wide, from i - 0.2 to i + 0.2; the caps and the median line are half
            // that width, and the whiskers sit at x = i.
            double ptWidth = 0.2;

            int indMin = 3;
            int indMax = 2;
            int indMinP = 11;
            int indMaxP = 12;
            int indMedian = 10;


            long colCount = matrix.GetSize(1);
            string[] colNames = new string[colCount];
            object[] cols = null;

            if (matrix.GetHeaderCount(1) > 0)
            {
                cols = matrix.GetHeaders(1, 0);
            }

            if (cols == null || cols.GetLength(0) == 0)
            {
                for (int i = 0; i < colCount; i++)
                {

                    if (matrix.GetDataType() == DataType.REAL || matrix.GetDataType() == DataType.INTEGER
                        || (matrix.GetDataType() == DataType.MIXED && matrix.GetColumnDataType(i) != DataType.TEXT))
                    {
                        colNames[i] = "C" + (i + 1).ToString();
                    }
                }
            }
            else
            {
                for (int i = 0; i < cols.GetLength(0); i++)
                {
                    if (matrix.GetDataType() == DataType.REAL || matrix.GetDataType() == DataType.INTEGER
                        || (matrix.GetDataType() == DataType.MIXED && matrix.GetColumnDataType(i) != DataType.TEXT))
                    {
                        if (cols[i] != null)
                        {
                            if (cols[i].ToString() != string.Empty)
                            {
                                colNames[i] = cols[i].ToString();
                            }
                            else
                            {
                                colNames[i] = "C" + (i + 1).ToString();
                            }
                        }
                        else
                        {
                            colNames[i] = "C" + (i + 1).ToString();
                        }
                    }
                }
            }
            for (int i = 0; i < numPoints; i++)
            {

                double valMin = Convert.ToDouble(matrix.GetElement(indMin, i));
                double valP = Convert.ToDouble(matrix.GetElement(indMedian, i));

                double valMax = Convert.ToDouble(matrix.GetElement(indMax, i));
                if (valMax > maxVal)
                {
                    maxVal = valMax;
                }

                if (valMin < minVal)
                {
                    minVal = valMin;
                }

                double valMaxP = Convert.ToDouble(matrix.GetElement(indMaxP, i));
                double valMinP = Convert.ToDouble(matrix.GetElement(indMinP, i));

                string samNoStr = string.Format("{0:0.#####}", i+1);
                string samNameStr = string.Format("{0:0.#####}", colNames[i]);
                string maxStr = string.Format("{0:0.#####}", valMax);
                string val75Str = string.Format("{0:0.#####}", valMaxP);
                string val50Str = string.Format("{0:0.#####}", valP);
                string val25Str = string.Format("{0:0.#####}", valMinP);
                string minStr = string.Format("{0:0.#####}", valMin);
                StringBuilder toolTipString = new StringBuilder();
                toolTipString.AppendFormat(" Number         : {0}\n Name            : {1}\n Max              : {2}\n 75%             : {3}\n Median          : {4}\n 25%              : {5}\n Min                : {6}",samNoStr,samNameStr, maxStr, val75Str, val50Str, val25Str, minStr);
                
                // A statistics matrix with one row is drawn as a flat blue line at its min value
                // instead of a box.
                if (matrix.GetSize(0) == 1)
                {
                    ShapeBase shp1 = shp.AddLine((float)(i - ptWidth), (float)valMin, (float)(i + ptWidth), (float)valMin, Pens.Blue, true);
                    shp1.toolTipText = toolTipString.ToString();
                }
                else
                {
                    ShapeBase shp1 = shp.AddFilledRectange((float)(i-ptWidth), (float)valMaxP, (float)(i+ptWidth), (float)valMinP,
                                        Pens.Black, Brushes.Blue, 255, true);
                    shp1.toolTipText = toolTipString.ToString();

                    shp.AddLine((float)(i - ptWidth/2.0), (float)valMin, (float)(i + ptWidth/2.0), (float)valMin, true);
                    shp.AddLine((float)(i - ptWidth/2.0), (float)valMax, (float)(i + ptWidth/2.0), (float)valMax, true);

                    Pen medianColor = Pens.Black;
                    // As for groups, a median outside min to max, or a NaN median, gets a black
                    // line.
                    if (valP >= valMin && valP <= valMax)
                    {
                        medianColor = Pens.White;
                    }
                    shp.AddLine((float)(i - ptWidth / 2.0), (float)valP, (float)(i + ptWidth / 2.0), (float)valP, medianColor, true);
                    shp.AddLine((float)i, (float)valMinP, (float)i, (float)valMaxP, medianColor, true);
                    shp.AddLine((float)i, (float)valMin, (float)i, (float)valMinP, true);
                    shp.AddLine((float)i, (float)valMaxP, (float)i, (float)valMax, true);
                }

            }

            foreach (C1.Win.C1Chart.ChartDataSeries ds in flexChart.ChartGroups[0].ChartData.SeriesList)
            {
                ds.LegendEntry = false;
            }
            // Only the first series appears in the legend, labelled "All samples"; this needs
            // SetMatrix to have produced at least one series.
            flexChart.ChartGroups[0].ChartData.SeriesList[0].LegendEntry = true;
            flexChart.ChartGroups[0].ChartData.SeriesList[0].Label = "All samples";

            // The y range is widened by 10% away from the data: a min of -5 becomes -5.5 and a min
            // of 5 becomes 4.5, a max of 10 becomes 11 and a max of -2 becomes -1.8; a bound of
            // zero stays at zero.
            if (minVal < 0)
            {
                minVal = minVal * (1 + 0.1);
            }
            else
            {
                minVal = minVal * (1 - 0.1);
            }

            if (maxVal > 0)
            {
                maxVal = maxVal * (1 + 0.1);
            }
            else
            {
                maxVal = maxVal * (1 - 0.1);
            }

            SetYAxisMinMax(minVal, maxVal);
        }
    }
}
