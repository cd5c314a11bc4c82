/*
 * Draws bar charts of per-column statistics with mean ± standard deviation whiskers, plus three
 * coefficient views: B-coefficients with interval lines, three-dimensional BW coefficients with
 * variance-based intervals and a slice navigator, and PDoe B coefficients with red reference
 * lines. The setter that is called (SetMeanAndStandardDeviation, SetMatrixBCoeffs,
 * SetMatrixDOEBWCoeffs or SetMatrixPDoeBCoeffs) stores the matrix and raises a plotType flag, and
 * the overrides for tooltips, the grid, axis scaling, selection and column changes branch on those
 * flags. Sample grouping runs the native univariatestat once per row range and keeps the results
 * in sampleGroupingMatrices, with the all-samples statistics at index 0. Series, tooltip and grid
 * code all index that list in step with it. Whiskers, caps and reference lines are added to the
 * shape layer shp in data coordinates.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;

using ELROTIA.Plugins.MatrixViewer;

using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.ResultViewer
{
    public class CustomBarPlot : FlexBarPlot
    {
        /// <summary>
        /// Raw data that sample-group row ranges are bound to in ApplySampleGrouping; grouping
        /// falls through to its undo branch until SetInputDataMatrix has supplied it.
        /// </summary>
        private IMatrix inputDataMatrix = null;
        #region fields
        /// <summary>
        /// Comma-separated, 1-based column list built by appending. In B-coefficient mode it gets
        /// one entry per response, stepping by five (1,6,11,...). In BW mode it is cleared first
        /// and then holds 1..n.
        /// </summary>
        private string colRange = string.Empty;
        /// <summary>
        /// Cleared after the first header-label pass of SetXAxisLabel(int); while it is true,
        /// pending window messages are processed before label positions are read.
        /// </summary>
        private bool firstTime = true;
        /// <summary>
        /// Matrix currently shown. In statistics mode, row index 1 holds each column's mean and row
        /// index 5 its standard deviation, matching the header order set in ApplySampleGrouping.
        /// </summary>
        private IMatrix matrix;
        private bool plotTypeBcoeffs;
        private bool plotTypeDoeBWcoeffs;
        private bool plotTypePDoeBcoeffs;
        /// <summary>
        /// hlMin and hlMax only ever widen from their default of zero, so the range they give
        /// ResetToAutoScale in B-coefficient mode always includes zero.
        /// </summary>
        private double hlMin;
        private double hlMax;
        private ToolStrip navToolbar;
        private ToolStripComboBox cmbNavigate;
        protected ToolStripButton nXnext;
        protected ToolStripButton nXback;
        private string gridFormat = string.Empty;
        /// <summary>
        /// Makes DoPaint add the PDoe reference lines to shp only once, rather than on every
        /// repaint.
        /// </summary>
        private bool firstPaint = true;
        /// <summary>
        /// Per-row, per-response variance values. DrawHighLowlineBWCoeffs turns each one into an
        /// interval half-width of two times the square root of its absolute value.
        /// </summary>
        private IMatrix jackvarMatrix;
        /// <summary>
        /// Names indexed by bar position, used for the BW-coefficient tooltip text.
        /// </summary>
        private List<string> lstVarNames;
        /// <summary>
        /// minMin and maxMax are the interval extremes found by the latest DrawHighLowlineBWCoeffs
        /// call. ResetToAutoScale pads them by 5% in BW mode.
        /// </summary>
        private double minMin;
        private double maxMax;
        #endregion
        /// <summary>
        /// Loaded lazily, once, from the application configuration on the first B-coefficient
        /// column change.
        /// </summary>
        private Dictionary<string, string> dicConfig;
        /// <summary>
        /// One statistics matrix per plotted series: index 0 holds the all-samples statistics and
        /// later entries hold the groups in range order.
        /// </summary>
        List<IMatrix> sampleGroupingMatrices = new List<IMatrix>();
        // Ranges that produced a group matrix. Entry k - 1 belongs to sampleGroupingMatrices[k].
        List<SampleRangeInfo> sampleGroupingRanges = new List<SampleRangeInfo>();

        /// <summary>
        /// Loads the native library by name; the handle is stored in library before the per-group
        /// univariatestat calls.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern IntPtr LoadLibrary(string dllname);

        private IntPtr library;

        /// <summary>
        /// Builds the Back, combo and Next items in that order. The combo's selection handler
        /// toggles nXback and nXnext, so both buttons must exist before any item is selected.
        /// </summary>
        private void CreateNavigationToolbar()
        {
            navToolbar = new ToolStrip();
            navToolbar.GripStyle = ToolStripGripStyle.Hidden;

            #region previous

            nXback = new ToolStripButton(
                    null,
                    FlexPlotResources.ArrowLeft_24,
                    new EventHandler(XBack_OnClick));

            nXback.ToolTipText = "Previous";
            nXback.Name = "sXBack";
            nXback.Enabled = true;

            navToolbar.Items.Add(nXback);

            #endregion


            #region drop down
            // DropDownList style limits the navigator to existing slice names, so SelectedIndex
            // always refers to a slice that SetMatrixDOEBWCoeffs added.
            cmbNavigate = new ToolStripComboBox();
            cmbNavigate.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbNavigate.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbNavigate.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbNavigate.Size = new Size(20, 20);
            // These handlers keep the base field cmbFocused true while the pointer or keyboard
            // focus is on the navigator.
            cmbNavigate.MouseEnter += new EventHandler(cmbNavigate_MouseEnter);
            cmbNavigate.MouseLeave += new EventHandler(cmbNavigate_MouseLeave);
            cmbNavigate.SelectedIndexChanged += new EventHandler(cmbNavigate_SelectedIndexChanged);
            cmbNavigate.DropDown += new EventHandler(cmbNavigate_DropDown);
            cmbNavigate.DropDownClosed += new EventHandler(cmbNavigate_DropDownClosed);
            cmbNavigate.Enter += new EventHandler(cmbNavigate_Enter);
            cmbNavigate.Leave += new EventHandler(cmbNavigate_Leave);

            navToolbar.Items.Add(cmbNavigate);
            #endregion

            #region next
            nXnext = new ToolStripButton(
                null,
                FlexPlotResources.ArrowRight_24,
                new EventHandler(XNext_OnClick));

            nXnext.ToolTipText = "Next";
            nXnext.Name = "sXNext";
            nXnext.Enabled = true;
            navToolbar.Items.Add(nXnext);
            #endregion
        }

        /// <summary>
        /// Enables the arrows by position. With three items, index 0 disables Back, index 2
        /// disables Next, and index 1 enables both. With a single item, the nested check disables
        /// both.
        /// </summary>
        private void cmbNavigate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbNavigate.SelectedIndex == 0)
            {
                nXback.Enabled = false;
                nXnext.Enabled = true;

                // A one-item list makes index 0 also the last index, so Next is switched off as
                // well.
                if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1)
                {
                    nXnext.Enabled = false;
                }
            }
            else if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1)
            {
                nXback.Enabled = true;
                nXnext.Enabled = false;
            }
            else
            {
                nXback.Enabled = true;
                nXnext.Enabled = true;
            }

            // Only the BW-coefficient view re-slices the chart on a navigator change; other modes
            // just update the buttons.
            if (plotTypeDoeBWcoeffs)
            {
                ChangePlotColumns();
            }
        }

        private void cmbNavigate_DropDown(object sender, System.EventArgs e)
        {
            cmbFocused = true;
        }

        /// <summary>
        /// Focus goes back to the chart after the list closes, but cmbFocused stays true until the
        /// Leave or MouseLeave handler clears it.
        /// </summary>
        private void cmbNavigate_DropDownClosed(object sender, System.EventArgs e)
        {
            flexChart.Focus();

            cmbFocused = true;
        }

        private void cmbNavigate_Leave(object sender, System.EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbNavigate_Enter(object sender, System.EventArgs e)
        {
            cmbFocused = true;
        }

        private void cmbNavigate_MouseLeave(object sender, System.EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbNavigate_MouseEnter(object sender, System.EventArgs e)
        {
            cmbFocused = true;
        }


        private void XBack_OnClick(object sender, EventArgs e)
        {
            XBack();
        }

        private void XNext_OnClick(object sender, EventArgs e)
        {
            XNext();
        }

        /// <summary>
        /// Steps forward unless the last item is selected. From index -1 with items present, it
        /// moves to item 0. Assigning SelectedIndex raises SelectedIndexChanged, which updates the
        /// arrows and, in BW mode, replots.
        /// </summary>
        public void XNext()
        {
            if (cmbNavigate.Items.Count > cmbNavigate.SelectedIndex + 1)
            {
                cmbNavigate.SelectedIndex = cmbNavigate.SelectedIndex + 1;
            }
        }

        /// <summary>
        /// Does nothing at index 0 or with no selection; otherwise it steps back and raises the
        /// same selection-change handling as XNext.
        /// </summary>
        public void XBack()
        {
            if (cmbNavigate.SelectedIndex > 0)
            {
                cmbNavigate.SelectedIndex = cmbNavigate.SelectedIndex - 1;
            }
        }

        /// <summary>
        /// Adds the navigator to the base toolbars: third position when the base returns at least
        /// three, otherwise the end. It is left out when CreateNavigationToolbar has not run, which
        /// is every mode except BW coefficients.
        /// </summary>
        public override List<ToolStrip> GetToolBars()
        {
            List<ToolStrip> barlist = base.GetToolBars();

            if (navToolbar != null)
            {
                navToolbar.Text = "Navigate";
                navToolbar.GripStyle = ToolStripGripStyle.Visible;
                if (barlist.Count >= 3)
                {
                    barlist.Insert(2, navToolbar);
                }
                else
                {
                    barlist.Add(navToolbar);
                }
            }
            return barlist;
        }

        #region extern
        /// <summary>
        /// Native routine that fills UStat with 13 statistic rows per column of X. It is called
        /// here with calcCorr false and no correlation matrix.
        /// </summary>
        [DllImport("corenumeric.dll")]
        private static extern int univariatestat(TMatrix X, TMatrix UStat, bool calcCorr, ELROTIA.Interfaces.TMatrix tCorr);
        #endregion

        public CustomBarPlot()
            : base()
        {
           
        }

        /// <summary>
        /// Must be called before ApplySampleGrouping, which otherwise treats the grouping request
        /// as empty and restores the ungrouped plot.
        /// </summary>
        public void SetInputDataMatrix(IMatrix inputMat)
        {
            this.inputDataMatrix = inputMat;
        }

        /// <summary>
        /// Computes statistics per sample group and redraws one bar series per group, plus all
        /// samples, with whiskers. Any exception is swallowed, which can leave the chart partly
        /// rebuilt. A null or empty range list, or missing data, takes the else branch and restores
        /// the ungrouped statistics plot.
        /// </summary>
        public override void ApplySampleGrouping(List<SampleRangeInfo> sampRanges)
        {
            try
            {
                if (matrixData != null && inputDataMatrix != null && sampRanges != null && sampRanges.Count > 0)
                {
                    this.sampGroupRanges = sampRanges;
                    this.sampleGroupMode = true;

                    string dllName = "corenumeric.dll";
                    this.library = LoadLibrary(dllName);
                    // Both lists are cleared together so their one-slot offset stays aligned.
                    this.sampleGroupingMatrices.Clear();
                    this.sampleGroupingRanges.Clear();
                    // Index 0 always holds the all-samples statistics. Group k is stored at index
                    // k + 1, which is why the series, tooltip and grid code offset
                    // sampleGroupingRanges by one.
                    this.sampleGroupingMatrices.Add(this.matrix);
                    foreach (SampleRangeInfo sampRange in this.sampGroupRanges)
                    {
                        // Null or empty ranges add no entry to either list, so group positions
                        // follow only the ranges that produced statistics.
                        if (sampRange.RowRange != null && sampRange.RowRange.Count > 0)
                        {
                            // Binding the range to the raw input data makes GetAsMatrix return
                            // those rows of the raw data rather than of the statistics matrix.
                            sampRange.RowRange.Matrix = inputDataMatrix;

                            IMatrix sampleData = sampRange.RowRange.GetAsMatrix(true);
                            sampleData = sampleData.GetMatrixWithoutKeepouts();

                            if (sampleData != null)
                            {
                                TMatrix tMatX = Matrix.ConvertIMatrixToTMatrix(sampleData);

                                // Thirteen rows per column, in the order of the headers set below:
                                // row 1 is the mean and row 5 the standard deviation, which the
                                // whisker code reads.
                                TMatrix tUStat = Matrix.AllocateTMatrix(13, sampleData.GetSize(1));
                                tUStat.id = 1;

                                univariatestat(tMatX, tUStat, false, null);

                                IMatrix matStatistics = Matrix.ConvertTMatrixToIMatrix(tUStat);

                                matStatistics.SetHeaders(0, 0, new object[] { "# of Missing", "Mean"
                            , "Max", "Min", "Range", "Std Deviation", "Variance", "RMS", "Skewness", "Kurtosis", "Median", "Q1", "Q3" });

                                this.sampleGroupingMatrices.Add(matStatistics);
                                this.sampleGroupingRanges.Add(sampRange);
                            }
                        }
                    }

                    // More than one matrix means at least one group produced statistics. If none
                    // did, the chart is left as it was, although the grouping toggle is still
                    // enabled below.
                    if (this.sampleGroupingMatrices.Count > 1)
                    {
                        double min = Double.MinValue;
                        double max = Double.MaxValue;
                        int numRow = (int)matrix.GetSize(0);
                        int numCol = (int)matrix.GetSize(1);

                        // X runs from 0 to numCol + 1, so bars at 1..numCol have a one-unit margin
                        // on each side.
                        this.SetXAxisMinMax(0, numCol + 1);
                        this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                        this.shp.ClearShapes();

                        object val = null;

                        // Cap width shrinks as groups are added so caps stay within narrower
                        // side-by-side bars. For example, two groups plus all samples give 3
                        // matrices and 0.3 / 4 = 0.075.
                        double bwStep = 0.3 / (this.sampleGroupingMatrices.Count + 1);

                        // Series p is built from matrix p. SetTooltip relies on this by using the
                        // hit series index directly as the matrix index.
                        for (int p = 0; p < this.sampleGroupingMatrices.Count; p++)
                        {
                            IMatrix inputMat = this.sampleGroupingMatrices[p];
                            this.AddTextShape();

                            if (matrixData == null && matrixData.GetDimensionCount() != 2)
                                return;

                            double hole = this.flexChart.ChartGroups[0].ChartData.Hole;

                            ChartDataSeriesCollection dataSeriesCollection = this.flexChart.ChartGroups[0].ChartData.SeriesList;
                            ChartDataSeries targetSeries = dataSeriesCollection.AddNewSeries();

                            // Series 0 is blue and labelled "All samples". Series p takes the
                            // colour and name of range p - 1.
                            if (p == 0)
                            {
                                targetSeries.FillStyle.Color1 = Color.Blue;
                                targetSeries.Label = "All samples";
                            }
                            else
                            {
                                targetSeries.FillStyle.Color1 = this.sampleGroupingRanges[p - 1].MarkColor;
                                targetSeries.Label = this.sampleGroupingRanges[p - 1].RowRange.Name;
                            }

                            targetSeries.PlotFilter = 1;
                            targetSeries.PlotFilterMethod = PlotFilterMethodEnum.Default;
                            targetSeries.LegendEntry = true;

                            Axis xAxis = this.flexChart.ChartArea.AxisX;
                            xAxis.ValueLabels.Clear();


                            val = null;

                            // Bars sit at x = 1..numCol with height equal to the mean row. An
                            // element that cannot be read or converted becomes the chart's hole
                            // value instead of aborting the series.
                            long[] xValue = new long[numCol];
                            double[] yValue = new double[numCol];
                            for (long j = 0; j < numCol; j++)
                            {
                                xValue[j] = j + 1;
                                try
                                {
                                    val = inputMat.GetElement(new long[] { 1, j });
                                    yValue[j] = Convert.ToDouble(val);
                                }
                                catch
                                {
                                    yValue[j] = hole;
                                }
                            }

                            targetSeries.X.CopyDataIn(xValue);
                            targetSeries.Y.CopyDataIn(yValue);

                            if (strpNumerical.Checked)
                                SetNumericalGridData();

                            this.ResetToAutoScale();


                            SetValueLabels();
                            SetXAxisLabel();

                        }

                        // Rendering the chart first lets DataIndexToCoord below report where the
                        // grouped bars actually landed, since grouped bars are offset from the
                        // integer x positions.
                        flexChart.GetImage();

                        // Second pass: one whisker per bar of every series, at the bar's rendered
                        // x position.
                        for (int p = 0; p < this.sampleGroupingMatrices.Count; p++)
                        {
                            IMatrix inputMat = this.sampleGroupingMatrices[p];
                            for (int c = 1; c <= numCol; c++)
                            {
                                double meanVal = Convert.ToDouble(inputMat.GetElement(new long[] { 1, c - 1 }));
                                double stdev = Convert.ToDouble(inputMat.GetElement(new long[] { 5, c - 1 }));

                                double stdevMinus = meanVal - stdev;
                                double stdevPlus = meanVal + stdev;
                                // The first column of the all-samples matrix seeds max and min;
                                // every later mean ± sd can only widen them.
                                if (p == 0 && c == 1)
                                {
                                    max = stdevPlus;
                                    min = stdevMinus;
                                }

                                if (stdevPlus > max)
                                {
                                    max = stdevPlus;
                                }
                                if (stdevMinus < min)
                                {
                                    min = stdevMinus;
                                }

                                Pen pen = new Pen(Color.Black, 1);
                                int index1 = 0, index2 = 0;
                                float xC1 = 0, yC1 = 0;

                                // Converts the bar's pixel position back to a data x so the
                                // whisker centres on that group's bar. If the lookup fails, xC1
                                // stays 0.
                                if (flexChart.ChartGroups[0].DataIndexToCoord(p, c - 1, ref index1, ref index2))
                                {
                                    this.flexChart.ChartGroups[0].CoordToDataCoord(index1, index2, ref xC1, ref yC1);
                                }

                                // Two caps of width bwStep at mean - sd and mean + sd, then the
                                // vertical line joining them, all in black.
                                shp.AddLine((float)(xC1 - bwStep / 2.0), (float)(stdevMinus), (float)(xC1 + bwStep / 2.0), (float)(stdevMinus), pen, true);
                                shp.AddLine((float)(xC1 - bwStep / 2.0), (float)(stdevPlus), (float)(xC1 + bwStep / 2.0), (float)(stdevPlus), pen, true);
                                shp.AddLine((float)(xC1), (float)(stdevMinus), (float)(xC1), (float)(stdevPlus), pen, true);

                            }
                        }

                        // The Y axis runs from 0 to 110% of the largest mean + sd; for example, a
                        // maximum of 5 gives an upper bound of 5.5.
                        base.SetYAxisMinMax(0, 1.1 * max);
                    }

                    strpSampleGroup.Enabled = true;
                    strpSampleGroup.Checked = true;
                }
                else
                {
                    //if the input ranges is an empty list, disable sample grouping
                    //refresh the plot as it is original
                    this.sampleGroupMode = false;
                    this.strpSampleGroup.Enabled = false;
                    this.strpSampleGroup.Checked = false;
                    // Undo runs before the redraw, so SetMeanAndStandardDeviation then rebuilds a
                    // single all-samples series with whiskers.
                    UndoSampleGroup();
                    SetMeanAndStandardDeviation(matrix);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears grouping in the base and here, and redraws mean/sd whiskers only in the plain
        /// statistics view; the coefficient views keep their own shapes.
        /// </summary>
        public override void UndoSampleGroup()
        {
            base.UndoSampleGroup();

            this.sampleGroupMode = false;
            this.strpSampleGroup.Checked = false;

            if (!plotTypeBcoeffs && !plotTypeDoeBWcoeffs && !plotTypePDoeBcoeffs)
            {
                this.SetMeanAndStandardDeviation(matrix);
            }
        }

        /// <summary>
        /// Base painting runs first, so the reference lines read the axis range the base has
        /// already established.
        /// </summary>
        protected override void DoPaint(Graphics g)
        {
            base.DoPaint(g);

            if (plotTypePDoeBcoeffs && firstPaint)
            {
                // Red reference lines are drawn at 0.05, 0.1 and 0.2 across the full X range. They
                // are added to the shape list on the first paint.
                this.DrawPDoeBcoeffsLines(g, 0.05, 0.1, 0.2);
                firstPaint = false;
            }
        }

        /// <summary>
        /// Entry point of the statistics view: it shows each column's mean as a bar with a ±1 sd
        /// whisker. A null or non-2D matrix clears the series and headers and returns early.
        /// </summary>
        public void SetMeanAndStandardDeviation(IMatrix matStatistics)
        {
            matrix = matStatistics;

            if (matrix == null || matrix.GetDimensionCount() != 2)
            {
                this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                this.flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }

            // The bar series is built from the wrapper with selection "2". The whiskers below read
            // mean (row index 1) and sd (row index 5) directly from matrix.
            this.SetMatrix(new MatrixTransWrapper(matrix, "2"));
            shp.ClearShapes();

            // min and max start at opposite extremes so that the first valid variable replaces
            // both.
            double min = Double.MaxValue;
            double max = Double.MinValue;
            int numRow = (int)matrix.GetSize(0);
            int numCol = (int)matrix.GetSize(1);

            this.SetXAxisMinMax(0, numCol + 1);



            // Length of horizontal line.
            double bwStep = 0.2;
            for (int i = 1; i <= numCol; i++)
            {
                double means = Convert.ToDouble(matrix.GetElement(new long[] { 1, i - 1 }));
                double stdev = Convert.ToDouble(matrix.GetElement(new long[] { 6 - 1, i - 1 }));

                // Variables whose mean or sd is NaN get neither whisker nor range contribution.
                if (float.IsNaN(Convert.ToSingle(means)) || float.IsNaN(Convert.ToSingle(stdev)))
                    continue;

                // For example, mean 3 and sd 1 give a whisker from 2 to 4.
                double stdevMinus = means - stdev;
                double stdevPlus = means + stdev;

                // The first variable seeds min and max. If it was skipped as NaN, the first valid
                // variable sets them through the comparisons below.
                if (i == 1)
                {
                    max = stdevPlus;
                    min = stdevMinus;
                }


                if (stdevPlus > max)
                {
                    max = stdevPlus;
                }
                if (stdevMinus < min)
                {
                    min = stdevMinus;
                }

                #region minus
                // Each cap is white where it lies between zero and the mean, that is, within the
                // bar's span, and black outside it. The lower cap is in that span when both the
                // mean and mean - sd are positive.
                Pen pen = System.Drawing.Pens.Black;
                if (means > 0 && stdevMinus > 0)
                {
                    pen = System.Drawing.Pens.White;
                }
                else
                {
                    pen = System.Drawing.Pens.Black;
                }

                shp.AddLine((float)(i - bwStep / 2.0), (float)(stdevMinus), (float)(i + bwStep / 2.0), (float)(stdevMinus), pen, true);
                #endregion

                #region plus
                // Mirror rule for negative bars: the upper cap is white only when both the mean
                // and mean + sd are below zero.
                if (means < 0 && stdevPlus < 0)
                {
                    pen = System.Drawing.Pens.White;
                }
                else
                {
                    pen = System.Drawing.Pens.Black;
                }
                shp.AddLine((float)(i - bwStep / 2.0), (float)(stdevPlus), (float)(i + bwStep / 2.0), (float)(stdevPlus), pen, true);
                #endregion


                #region line mean - sdev / plus
                // The vertical line is split at the bar's edge: white inside the bar, black
                // outside. Mean 3, sd 1: white 2..3, black 3..4. Mean 1, sd 2: white 1..0, black
                // 0..-1 and 1..3.
                if (means >= 0)
                {
                    if (stdevMinus >= 0)
                    {
                        shp.AddLine((float)(i), (float)stdevMinus, (float)(i), (float)means, System.Drawing.Pens.White, true);
                        shp.AddLine((float)(i), (float)means, (float)(i), (float)stdevPlus, System.Drawing.Pens.Black, true);
                    }
                    else
                    {
                        shp.AddLine((float)(i), (float)means, (float)(i), (float)(0), System.Drawing.Pens.White, true);
                        shp.AddLine((float)(i), (float)(0), (float)(i), (float)stdevMinus, System.Drawing.Pens.Black, true);

                        shp.AddLine((float)(i), (float)means, (float)(i), (float)stdevPlus, System.Drawing.Pens.Black, true);
                    }
                }
                else
                {
                    // Negative mean, traced with mean -1 and sd 2: mean + sd = 1 > 0, so it draws
                    // white -1..0, black 0..1 and black -1..-3.
                    if (stdevPlus > 0)
                    {
                        shp.AddLine((float)(i), (float)means, (float)(i), (float)(0), System.Drawing.Pens.White, true);
                        shp.AddLine((float)(i), (float)(0), (float)(i), (float)stdevPlus, System.Drawing.Pens.Black, true);

                        shp.AddLine((float)(i), (float)means, (float)(i), (float)stdevMinus, System.Drawing.Pens.Black, true);

                    }
                    else
                    {
                        shp.AddLine((float)(i), (float)means, (float)(i), (float)stdevPlus, System.Drawing.Pens.White, true);

                        shp.AddLine((float)(i), (float)means, (float)(i), (float)stdevMinus, System.Drawing.Pens.Black, true);
                    }
                }
                #endregion
            }

            // Pads 10% away from zero on the low side: min -2 becomes -2.2 and min 2 becomes 1.8.
            // The max below follows the same rule: 4 becomes 4.4 and -1 becomes -0.9.
            if (min < 0)
            {
                min = min * 1.1;
            }
            else
            {
                min = min * 0.9;
            }

            if (max > 0)
            {
                max = max * 1.1;
            }
            else
            {
                max = max * 0.9;
            }
            
            base.SetYAxisMinMax(min, max);
            

            base.SetMatrix(new MatrixTransWrapper(matrix, "2"));
            // Only the first series keeps a legend entry, labelled "All samples"; the others are
            // hidden from the legend.
            if (this.flexChart.ChartGroups[0].ChartData.SeriesList.Count > 0)
            {
                foreach (C1.Win.C1Chart.ChartDataSeries cds in this.flexChart.ChartGroups[0].ChartData.SeriesList)
                {
                    cds.LegendEntry = false;
                }

                this.flexChart.ChartGroups[0].ChartData.SeriesList[0].LegendEntry = true;
                this.flexChart.ChartGroups[0].ChartData.SeriesList[0].Label = "All samples";
            }
        }

        /// <summary>
        /// Fills the numerical grid with the mean and sd rows in the statistics view. The three
        /// coefficient views defer to the base grid.
        /// </summary>
        public override void SetNumericalGridData()
        {
            if (!plotTypePDoeBcoeffs && !plotTypeBcoeffs && !plotTypeDoeBWcoeffs)
            {
                if (matrix == null)
                    return;

                if (grid == null)
                    this.CreateNumericalGrid();

                if (cmbColumnX.Items.Count > 0 && grid != null)
                {
                    // When grouped, the grid stacks each matrix's "2,6" selection row-wise in list
                    // order, starting with All Samples, with both header cells of each block
                    // naming its group.
                    if (this.sampleGroupMode && this.sampleGroupingMatrices.Count > 0)
                    {
                        VirtualMatrix vMatrix = new VirtualMatrix(MatrixAttachType.Row);

                        for (int i = 0; i < this.sampleGroupingMatrices.Count; i++)
                        {
                            IMatrix inputMatrix = this.sampleGroupingMatrices[i];
                            MatrixTransWrapper trans = new MatrixTransWrapper(new MatrixTransWrapper(inputMatrix), null, "2,6");
                            object[] custHeaders = new object[2];
                            if (i == 0)
                            {
                                custHeaders[0] = "All Samples";
                                custHeaders[1] = "All Samples";
                            }
                            else
                            {
                                custHeaders[0] = this.sampleGroupingRanges[i - 1].RowRange.Name;
                                custHeaders[1] = this.sampleGroupingRanges[i - 1].RowRange.Name;
                            }

                            trans.SetCustomHeaders(1, custHeaders);
                            vMatrix.AddMatrix(trans);
                        }
                        ((IMatrixViewer)this.grid).SetMatrix(vMatrix); 
                    }
                    else
                    {
                        ((IMatrixViewer)this.grid).SetMatrix(new MatrixTransWrapper(matrix, "2,6"));
                    }
                }
            }
            else
            {
                base.SetNumericalGridData();
            }
        }

        /// <summary>
        /// Red horizontal lines at the three given y values span the X axis range current at the
        /// time of the call. Because they are added to shp only once, they do not follow later X
        /// range changes.
        /// </summary>
        private void DrawPDoeBcoeffsLines(Graphics g, double pt1, double pt2, double pt3)
        {
            float xMin = (float)flexChart.ChartArea.AxisX.Min;
            float xMax = (float)flexChart.ChartArea.AxisX.Max;

            shp.AddLine(xMin, (float)pt1, xMax, (float)pt1, Pens.Red, true);
            shp.AddLine(xMin, (float)pt2, xMax, (float)pt2, Pens.Red, true);
            shp.AddLine(xMin, (float)pt3, xMax, (float)pt3, Pens.Red, true);
        }

        /// <summary>
        /// Shows hover text for the point within 6 units of the cursor. PDoe mode shows none, the
        /// coefficient modes show number, name and value, and the statistics view shows mean and
        /// sd, adding the group when grouped.
        /// </summary>
        protected override void SetTooltip(Point pt)
        {
            if (plotTypePDoeBcoeffs)
                return;

            if (plotTypeBcoeffs || plotTypeDoeBWcoeffs)
            {
                int seriesIndex = 0;
                int pointIndex = 0;
                int distance = 0;

                tooltipStr = new StringBuilder();

                if (this.flexChart.ChartGroups[0].CoordToDataIndex(pt.X, pt.Y, CoordinateFocusEnum.XandYCoord, ref seriesIndex, ref pointIndex, ref distance))
                {
                    if (distance > 6)
                        return;

                    string name = string.Empty;
                    // Bar k comes from matrix row k + 1 because row 0 holds B0 and is skipped by
                    // the "2-N" wrapper. The name is therefore header set 1 and header set 0 of
                    // row k + 1.
                    if (plotTypeBcoeffs)
                        name = Convert.ToString(
                                            matrix.GetHeader(0, 1, pointIndex + 1) + " (" +
                                            matrix.GetHeader(0, 0, pointIndex + 1)) + ")";
                    else
                        name = lstVarNames[pointIndex] + " B(" + Convert.ToString(matrix.GetHeader(0, 0, pointIndex + 1)) + ")";

                    double val = Convert.ToDouble(this.flexChart.ChartGroups[0].ChartData.SeriesList[seriesIndex].Y[pointIndex]);
                    
                    // The value is read from the hit series itself and shown with four decimals.
                    tooltipStr.AppendFormat(" Number           : {0}\n Name               : {1}\n Value               : {2}\n ",
                       pointIndex + 1, name, val.ToString("N4"));

                    SetTooltipString(tooltipStr);
                }
            }
            else
            {
                int seriesIndex = 0;
                int pointIndex = 0;
                int distance = 0;

                tooltipStr = new StringBuilder();
                if (this.flexChart.ChartGroups[0].CoordToDataIndex(pt.X, pt.Y, CoordinateFocusEnum.XandYCoord, ref seriesIndex, ref pointIndex, ref distance))
                {
                    if (distance > 6)
                        return;

                    double meanVal;
                    double stdevVal;

                    // When grouped, the hit series index selects the statistics matrix, because
                    // series p was built from sampleGroupingMatrices[p].
                    if (this.sampleGroupMode)
                    {
                        meanVal = Convert.ToDouble(this.sampleGroupingMatrices[seriesIndex].GetElement(new long[] { 1, pointIndex }));
                        stdevVal = Convert.ToDouble(this.sampleGroupingMatrices[seriesIndex].GetElement(new long[] { 5, pointIndex }));
                    }
                    else
                    {
                        meanVal = Convert.ToDouble(this.matrix.GetElement(new long[] { 1, pointIndex }));
                        stdevVal = Convert.ToDouble(this.matrix.GetElement(new long[] { 5, pointIndex }));
                    }

                    // A missing column header falls back to "C" and the 1-based position; for
                    // example, point 2 shows "C3".
                    object hdr = matrix.GetHeader(1, 0, pointIndex);
            
                    string[] item1;
                    if (hdr == null)
                    {
                        item1 = new string[2] { "C" + (pointIndex + 1).ToString(), null };
                    }
                    else
                    {
                        item1 = new string[2] { Convert.ToString(hdr), null };
                    }

                    if (this.sampleGroupMode)
                    {
                        string groupName = string.Empty;
                        if (seriesIndex == 0)
                            groupName = "All Samples";
                        else
                            groupName = this.sampleGroupingRanges[seriesIndex - 1].RowRange.Name;

                        // Group 0 is named "All Samples" and group k uses range k - 1, following
                        // the one-slot offset of the two lists.
                        string strGroup = " Group             : {0}\n Number           : {1}\n Name               : {2}\n Mean               : {3}\n SDev               : {4}";

                        tooltipStr.AppendFormat(strGroup,
                           groupName, pointIndex + 1, item1[0],
                            meanVal.ToString("N5"),
                             stdevVal.ToString("N5"));
                    }
                    else
                    {
                        string str15 = " Number           : {0}\n Name               : {1}\n Mean               : {2}\n SDev               : {3}";

                        tooltipStr.AppendFormat(str15,
                           pointIndex + 1, item1[0], 
                            meanVal.ToString("N5"),
                             stdevVal.ToString("N5"));
                    }

                    SetTooltipString(tooltipStr);
                }

            }
        }

        /// <summary>
        /// Shows the text immediately, with no fade or animation, for up to 10 seconds, on the
        /// chart as a whole rather than per point.
        /// </summary>
        private void SetTooltipString(StringBuilder tooltipStr)
        {
            chtTooltip.IsBalloon = true;
            chtTooltip.AutomaticDelay = 0;
            chtTooltip.AutoPopDelay = 10000;
            chtTooltip.UseFading = false;
            chtTooltip.InitialDelay = 0;
            chtTooltip.UseAnimation = false;
            chtTooltip.Active = true;
            chtTooltip.SetToolTip(flexChart, tooltipStr.ToString());
        }

        /// <summary>
        /// Sets up the B-coefficient view. Each response takes five matrix columns: the coefficient
        /// at 0-based 5k and interval values at 5k + 1 and 5k + 2. Row 0 holds B0. Combo items come
        /// from column headers that are neither null nor empty.
        /// </summary>
        public void SetMatrixBCoeffs(IMatrix mat)
        {
            this.matrix = mat;
            this.plotTypeBcoeffs = true;
            this.matrixData = mat;
            this.CreateMenuAndToolbars();

            // navigationToolbarCreated makes AddBarPlotSpecifics run once per instance across all
            // setters.
            if (!this.navigationToolbarCreated)
            {
                this.AddBarPlotSpecifics();
                this.navigationToolbarCreated = true;
            }
            this.lastSelectedIndex = -1;

            this.flexChart.Header.Visible = false;
            cmbColumnX.Items.Clear();
            object[] matrixHeadersCol = matrixData.GetHeaders(1, 0);
            for (int i = 0; i < matrixHeadersCol.GetLength(0); i++)
            {
                if (matrixHeadersCol[i] != null && matrixHeadersCol[i] != (object)string.Empty)
                {
                    cmbColumnX.Items.Add(matrixHeadersCol[i].ToString());
                }
            }

            // colRange gets one entry per combo item, 5k + 1 in 1-based terms. For example, three
            // responses give "1,6,11".
            for (int jj = 0; jj < cmbColumnX.Items.Count; jj++)
            {
                if (colRange == "")
                    colRange += Convert.ToString((jj * 5) + 1);
                else
                    colRange = colRange + "," + Convert.ToString((jj * 5) + 1);
            }

            if (cmbColumnX.Items.Count > 0)
            {
                cmbColumnX.SelectedIndex = 0;
            }

            getRowHeaders();
            GetColHeaders();
            ResetToolbox();

            this.strpNormal.Checked = true;
            this.Mode_Normal();
        }

        /// <summary>
        /// Sets up the BW view on a three-dimensional matrix: dimension 0 is variables, dimension 1
        /// is responses (listed in cmbColumnX) and dimension 2 is slices (listed in cmbNavigate).
        /// Missing headers fall back to their index as text.
        /// </summary>
        public void SetMatrixDOEBWCoeffs(IMatrix mat, IMatrix jackvarbw, int optimalPC, List<string> vNames)
        {
            this.jackvarMatrix = jackvarbw;
            this.lstVarNames = vNames;
            this.matrix = mat;
            this.plotTypeDoeBWcoeffs = true;
            this.matrixData = mat;
            
            this.CreateMenuAndToolbars();

            this.CreateNavigationToolbar();

            if (!this.navigationToolbarCreated)
            {
                this.AddBarPlotSpecifics();
                this.navigationToolbarCreated = true;
            }
            this.lastSelectedIndex = -1;

            this.flexChart.Header.Visible = false;
            cmbColumnX.Items.Clear();
            object[] matrixHeadersCol = matrixData.GetHeaders(1, 0);
            for (int i = 0; i < matrixHeadersCol.GetLength(0); i++)
            {
                if (matrixHeadersCol[i] != null)
                {
                    cmbColumnX.Items.Add(matrixHeadersCol[i].ToString());
                }
                else
                {
                    cmbColumnX.Items.Add(i.ToString());
                }
            }

            // Header set 2 names the slices; the navigator therefore drives which third-dimension
            // index ChangePlotColumns shows.
            object[] matrixHeadersRow = matrixData.GetHeaders(2, 0);
            for (int i = 0; i < matrixHeadersRow.GetLength(0); i++)
            {
                if (matrixHeadersRow[i] != null)
                {
                    cmbNavigate.Items.Add(matrixHeadersRow[i].ToString());
                }
                else
                {
                    cmbNavigate.Items.Add(i.ToString());
                }
            }

            this.colRange = string.Empty;
            for (int i = 0; i < cmbColumnX.Items.Count; i++)
            {
                if (colRange == "")
                    colRange += Convert.ToString(i + 1);
                else
                    colRange = colRange + "," + Convert.ToString(i + 1);
            }

            if (cmbColumnX.Items.Count > 0)
            {
                cmbColumnX.SelectedIndex = 0;
            }

            // optimalPC is 1-based, with 0 and -1 both mapping to the first item; for example, 3
            // selects index 2. The flag is already set, so a change of index here raises
            // SelectedIndexChanged and plots that slice.
            if (cmbNavigate.Items.Count > 0)
            {
                if (optimalPC == 0)
                    cmbNavigate.SelectedIndex = optimalPC;
                else if (optimalPC != -1)
                    cmbNavigate.SelectedIndex = optimalPC - 1;
                else if (optimalPC == -1)
                    cmbNavigate.SelectedIndex = 0;
            }

            getRowHeaders();
            GetColHeaders();
            ResetToolbox();

            this.strpNormal.Checked = true;
            this.Mode_Normal();
        }

        /// <summary>
        /// B-coefficient labels use row header set 1; every other view uses the base labelling.
        /// </summary>
        public override void SetXAxisLabel()
        {
            if (plotTypeBcoeffs)
            {
                SetXAxisLabel(1);
            }
            else
            {
                base.SetXAxisLabel();
            }
        }

        /// <summary>
        /// Option 0 hides ticks and labels, option 1 shows numeric annotations, and option 2 writes
        /// one row-header label per bar. Labels are thinned so that none overlaps the last one
        /// kept.
        /// </summary>
        public void SetXAxisLabel(int hdrIndex)
        {
            if (matrixData != null)
            {
                if (this.showXAxisLabelOption == 0)
                {

                    this.flexChart.ChartArea.AxisX.TickMinor = TickMarksEnum.None;
                    this.flexChart.ChartArea.AxisX.TickMajor = TickMarksEnum.None;
                    this.flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
                    this.flexChart.ChartArea.AxisX.ValueLabels.Clear();
                }
                else if (this.showXAxisLabelOption == 1)
                {
                    this.flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Values;
                    this.flexChart.ChartArea.AxisX.TickMajor = TickMarksEnum.Outside;
                    this.flexChart.ChartArea.AxisX.TickMinor = TickMarksEnum.Outside;

                }
                else if (this.showXAxisLabelOption == 2)
                {
                    this.flexChart.ChartArea.AxisX.TickMinor = C1.Win.C1Chart.TickMarksEnum.None;
                    if (firstTime)
                        Application.DoEvents();

                    Axis axisX = this.flexChart.ChartArea.AxisX;
                    ChartGroup cg = this.flexChart.ChartGroups[0];
                    Graphics g = this.flexChart.CreateGraphics();

                    axisX.ValueLabels.Clear();
                    axisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;

                    int rightBoundary = -1;
                    long lastRow;

                    // One candidate label per matrixData row, defaulting to "R" and the 1-based
                    // row number when the header is missing or blank.
                    lastRow = (int)matrixData.GetSize(0);
                    for (int i = 0; i < lastRow; i++)
                    {
                        int x1 = 0, y1 = 0;
                        if (cg.DataCoordToCoord(i, 0, ref x1, ref y1))
                        {
                            string dispStr = "R" + (i + 1).ToString();

                            // Simple string check, if string get lost then tick with index is shown
                            if (matrixData.GetHeaderCount(0) > 0)
                            {
                                object hdr = matrixData.GetHeader(0, hdrIndex, i); //row hdrs

                                object[] h = matrixData.GetHeaders(0, 0);//row hdrs

                                if (hdr != null)
                                {
                                    dispStr = hdr.ToString();
                                    dispStr = dispStr.Trim();

                                    if (dispStr.Length == 0)
                                        dispStr = "R" + (i + 1).ToString();
                                }

                            }

                            SizeF size = g.MeasureString(dispStr, axisX.Font);

                            // Trims the label to the configured slice. With 4 characters,
                            // "Temperature" becomes "Temp" from the top and "ture" from the end. A
                            // string too short for the slice throws inside the try and keeps its
                            // full text.
                            try
                            {
                                if (this.xAxisLabelLayout == LabelLayout.FromTop)
                                {
                                    dispStr = dispStr.Substring(0, this.xAxisLabelToChar);
                                }
                                else if (this.xAxisLabelLayout == LabelLayout.FromEnd)
                                {
                                    dispStr = dispStr.Substring(dispStr.Length - this.xAxisLabelToChar, this.xAxisLabelToChar);
                                }
                                else if (this.xAxisLabelLayout == LabelLayout.Range)
                                {
                                    dispStr = dispStr.Substring(this.xAxisLabelFromChar - 1, this.xAxisLabelToChar);
                                }
                            }
                            catch
                            {

                            }

                            int txtWidth;
                            int txtHeight;
                            // A label is kept only if its left edge lies right of the previous
                            // kept label's right edge. At x = 100, width 40, it spans 80..120, so
                            // a label at 110 with width 30 (left edge 95) is skipped. At 90°
                            // rotation the text height is used as its horizontal extent.
                            if (axisX.AnnotationRotation != 90)
                            {
                                txtWidth = x1 - (int)Math.Round((double)(size.Width / 2));
                                if (rightBoundary < 0 || (rightBoundary < txtWidth))
                                {
                                    axisX.ValueLabels.Add(i + 1, dispStr);
                                    rightBoundary = txtWidth + (int)Math.Round((double)(size.Width));
                                }
                            }
                            else
                            {
                                txtHeight = x1 - (int)Math.Round((double)(size.Height / 2));
                                if (rightBoundary < 0 || (rightBoundary < txtHeight))
                                {
                                    axisX.ValueLabels.Add(i + 1, dispStr);
                                    rightBoundary = txtHeight + (int)Math.Round((double)(size.Height));
                                }
                            }
                        }
                    }
                    g.Dispose();
                    firstTime = false;
                }
            }
        }

        /// <summary>
        /// Re-plots after the response or slice changes. B-coefficient mode shows one response with
        /// interval lines and B0 in the axis text, BW mode shows one slice of one response with
        /// variance intervals, and all other modes use the base.
        /// </summary>
        public override void ChangePlotColumns()
        {
            if (this.plotTypeBcoeffs)
            {
                base.SetXAxisLabel();
                // Rows "2-N" skip row 0, which holds B0, and colRange keeps only the coefficient
                // column of each response.
                MatrixTransWrapper trans = new MatrixTransWrapper(matrix, "2-" + matrix.GetSize(0).ToString(), colRange);
                this.matrixData = trans;
                base.ChangePlotColumns();
                this.DrawHighLowline();

                // B0 is read from row 0 at the column that colRange lists for the selected
                // response.
                List<int> ccel = RangeParserControl.GetList(colRange);
                this.SetPlotTitle("Regression coefficients and their confidence interval for response " + cmbColumnX.SelectedItem.ToString());
                string per = Convert.ToString(matrix.GetElement(new long[] { 0, ccel[this.cmbColumnX.SelectedIndex] }));
                if (this.dicConfig == null)
                {
                    this.dicConfig = this.app.GetConfiguration("ELROTIA.Plugins.MatrixViewer.Editor");
                    this.dicConfig.TryGetValue("DoubleFormat", out gridFormat);
                }
                per = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    "{0:#.####}",
                    per);

                // Matrices logged as "DOEmixture" get plain axis text with no B0 value.
                if (matrixData.GetLogString() == "DOEmixture")
                {
                    this.SetXAxisText("Variables");
                }
                else
                {
                    this.SetXAxisText("Variables (B0: " + per + ")");
                }
                this.SetYAxisText(cmbColumnX.SelectedItem.ToString());

                this.ResetToAutoScale();
            }
            else if (plotTypeDoeBWcoeffs)
            {
                // Both a response and a slice must be selected; before that, the call does
                // nothing.
                if (cmbColumnX.SelectedIndex != -1 && cmbNavigate.SelectedIndex != -1)
                {
                    MatrixTransWrapper trans = new MatrixTransWrapper(matrix, "2-" + matrix.GetSize(0).ToString(), cmbColumnX.SelectedIndex.ToString(), (long)cmbNavigate.SelectedIndex);

                    this.matrixData = trans;
                    SetDoeBWcoeffs();
                    this.DrawHighLowlineBWCoeffs();

                    // B0 for this response and slice is element 0 of the selected column in the
                    // chosen third-dimension slice.
                    string vactest = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:f}", matrix.GetElement(new long[] { 0, cmbColumnX.SelectedIndex, cmbNavigate.SelectedIndex }).ToString());

                    this.SetXAxisText("X-Variables (" + cmbColumnX.SelectedItem.ToString() + ") B0:" + vactest);
                    this.SetPlotTitle("Regression coefficients (" + cmbNavigate.SelectedItem.ToString() + ")");
                    this.SetNumericalGridData();
                }
            }
            else
            {
                base.ChangePlotColumns();
            }
        }

        /// <summary>
        /// Builds a single blue series with one bar per variable (x = 1..rows) for the selected
        /// response column of the current slice. It widens the base yMin/yMax as it goes, then
        /// refreshes labels, grouping and the optimal-slice status in that order.
        /// </summary>
        private void SetDoeBWcoeffs()
        {
            this.AddTextShape();

            if (matrixData == null && matrixData.GetDimensionCount() != 2)
                return;

            double hole = this.flexChart.ChartGroups[0].ChartData.Hole;

            this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
            ChartDataSeriesCollection dataSeriesCollection = this.flexChart.ChartGroups[0].ChartData.SeriesList;
            ChartDataSeries targetSeries = dataSeriesCollection.AddNewSeries();

            targetSeries.FillStyle.Color1 = Color.Blue;
            targetSeries.PlotFilter = 1;
            targetSeries.PlotFilterMethod = PlotFilterMethodEnum.Default;

            long ccount = this.matrixData.GetSize(0);
            ColorMap cmap = new ColorMap();
            cmap.GetColorMatrix((int)ccount);

            #region x-axisis
            Axis xAxis = this.flexChart.ChartArea.AxisX;
            xAxis.ValueLabels.Clear();


            object val = null;

            long[] xValue = new long[ccount];
            double[] yValue = new double[ccount];
            for (long i = 0; i < ccount; i++)
            {
                xValue[i] = i + 1;
                val = matrixData.GetElement(new long[] { i, this.cmbColumnX.SelectedIndex });
                yValue[i] = Convert.ToDouble(val);

                // yMax and yMin are base fields that are only widened here, never reset, so
                // earlier slices can still affect the range.
                if (yValue[i] > this.yMax)
                {
                    yMax = yValue[i];
                }

                if (yValue[i] < this.yMin)
                {
                    yMin = yValue[i];
                }
            }

            targetSeries.X.CopyDataIn(xValue);
            targetSeries.Y.CopyDataIn(yValue);
            targetSeries.Label = this.cmbColumnX.SelectedItem.ToString();

            Axis axisX = this.flexChart.ChartArea.AxisX;
            if (cmbColumnX.SelectedItem != null)
            {
                axisX.Text = this.cmbColumnX.SelectedItem.ToString();

            }

            if (strpNumerical.Checked)
                this.SetNumericalGridData();

            this.ResetToAutoScale();

            // Records the response that was just plotted.
            lastSelectedIndex = cmbColumnX.SelectedIndex;
            #endregion

            this.SetValueLabels();
            this.SetXAxisLabel();
            this.ApplySampleGrouping();
            this.SetOptimalPCStatus();
        }

        /// <summary>
        /// B-coefficient mode: the Y range covers both bars and intervals, then scales by 1.1; for
        /// example, hlMax 2 and yMax 1.5 give 2.2, and a minimum of -1 gives -1.1. BW mode pads
        /// minMin and maxMax by 5% of their own values.
        /// </summary>
        public override void ResetToAutoScale()
        {
            base.ResetToAutoScale();
            
            if (plotTypeBcoeffs)
            {
                if (hlMax > yMax)
                {
                    flexChart.ChartArea.AxisY.Max = hlMax;
                }
                else
                {
                    flexChart.ChartArea.AxisY.Max = yMax;
                }

                if (hlMin < yMin)
                {
                    flexChart.ChartArea.AxisY.Min = hlMin;
                }
                else
                {
                    flexChart.ChartArea.AxisY.Min = yMin;
                }

                flexChart.ChartArea.AxisY.Max = 1.1 * flexChart.ChartArea.AxisY.Max;
                flexChart.ChartArea.AxisY.Min = 1.1 * flexChart.ChartArea.AxisY.Min;

                // Moves the X origin half a major tick left, so the bar at x = 0 (DrawHighLowline
                // draws row 1 there) is not cut at the axis edge.
                flexChart.ChartArea.AxisX.Min = -0.5 * flexChart.ChartArea.AxisX.TickFactorMajor;
            }
            else if (plotTypeDoeBWcoeffs)
            {
                // For example, maxMax 4 gives 4.2 and minMin -2 gives -2.1. A positive minMin such
                // as 2 moves up to 2.1.
                double pMax = maxMax + maxMax * 5 / 100;
                double pMin = minMin + minMin * 5 / 100;

                flexChart.ChartArea.AxisY.Max = pMax;
                flexChart.ChartArea.AxisY.Min = pMin;
            }
        }

        /// <summary>
        /// Maps an external selection to the combo boxes. B-coefficient mode uses the first entry
        /// of list[1] as the response. BW mode uses list[0][0] as the slice and list[0][1] as the
        /// response, and other modes defer to the base.
        /// </summary>
        public override void SetSelection(List<int>[] list)
        {
            if (list != null)
            {
                if (plotTypeBcoeffs)
                {
                    if (list[1] != null && list[1].Count > 0)
                        this.cmbColumnX.SelectedIndex = list[1][0];
                }
                else if (plotTypeDoeBWcoeffs)
                {
                    try
                    {
                        // A list[0] with one entry throws at list[0][1], and the empty catch
                        // leaves both combos unchanged.
                        if (list[0] != null && list[0].Count > 0)
                        {
                            int cidx = list[0][1];
                            if (cidx < cmbColumnX.Items.Count)
                            {
                                cmbColumnX.SelectedIndex = cidx;
                            }
                            
                            // The slice is assigned after the response; the resulting
                            // SelectedIndexChanged replots with both values in place.
                            cmbNavigate.SelectedIndex = list[0][0];
                        }
                    }
                    catch
                    {

                    }
                }
                else
                {
                    base.SetSelection(list);
                }
            }
        }

        /// <summary>
        /// Sets up the PDoe view: the matrix is shown through the base plotting, and the red
        /// reference lines are added on the first paint after this call.
        /// </summary>
        public void SetMatrixPDoeBCoeffs(IMatrix matrix)
        {
            matrixData = matrix;
            this.matrix = matrix;
            plotTypePDoeBcoeffs = true;
        
            SetMatrix(matrixData);
        }

        /// <summary>
        /// For each coefficient row, draws an interval from the selected response's columns 5k + 1
        /// and 5k + 2, with ±0.2 caps at x = i - 1. For example, response index 1 reads columns 6
        /// and 7. The Y axis is then set to 0.9 × min .. 1.1 × max.
        /// </summary>
        private void DrawHighLowline()
        {
            this.shp.ClearShapes();

            double max = Double.MinValue;
            double min = Double.MaxValue;
            int numRow = (int)matrix.GetSize(0);
            int numCol = (int)matrix.GetSize(0);

            this.SetXAxisMinMax(0, numCol + 1);


            // Length of horizontal line.
            int pctIndex = this.cmbColumnX.SelectedIndex * 5;
            // Cap half-width in X units; each cap spans 0.4 around the bar.
            double bwStep = 0.2;
            for (int i = 1; i <= numRow; i++)
            {
                double highline = Convert.ToDouble(matrix.GetElement(new long[] { i - 1, pctIndex + 1 }));
                double lowline = Convert.ToDouble(matrix.GetElement(new long[] { i - 1, pctIndex + 2 }));

                if (lowline > max)
                {
                    max = lowline;
                }
                if (highline < min)
                {
                    min = highline;
                }

                // The extremes are also folded into hlMin and hlMax, which ResetToAutoScale later
                // uses to keep whole intervals in view.
                if (highline > hlMax)
                    hlMax = highline;
                if (lowline < hlMin)
                    hlMin = lowline;

                this.shp.AddLine((float)(i - 1 - bwStep), (float)(highline), (float)(i - 1 + bwStep), (float)(highline), true);
                this.shp.AddLine((float)(i - 1 - bwStep), (float)(lowline), (float)(i - 1 + bwStep), (float)(lowline), true);

                this.shp.AddLine((float)(i - 1), (float)(highline), (float)(i - 1), (float)(lowline), true);
            }

            base.SetYAxisMinMax(0.9 * min, 1.1 * max);
        }

        /// <summary>
        /// For each variable, draws coefficient ± 2·√|variance| at x = i, matching the bar
        /// positions from SetDoeBWcoeffs. For example, variance 0.25 and coefficient 3 give 2..4.
        /// It resets minMin and maxMax, which ResetToAutoScale reads on its next call.
        /// </summary>
        private void DrawHighLowlineBWCoeffs()
        {
            this.shp.ClearShapes();

            minMin = double.MaxValue;
            maxMax = Double.MinValue;

            int numRow = (int)jackvarMatrix.GetSize(0);

            this.SetXAxisMinMax(0, numRow + 1);


            // Length of horizontal line.
            int pctIndex = cmbColumnX.SelectedIndex;
            double bwStep = 0.2;
            for (int i = 1; i <= numRow; i++)
            {
                // The variance for variable i - 1 and the coefficient for the same variable both
                // come from the selected response column, so interval and bar stay paired.
                double var = Convert.ToDouble(jackvarMatrix.GetElement(new long[] { i - 1, pctIndex }));
                double matrixVal = Convert.ToDouble(matrixData.GetElement(new long[] { i - 1, cmbColumnX.SelectedIndex }));

                double stdvar = Math.Sqrt(Math.Abs(var)) * 2;
                double highline = matrixVal - (stdvar);
                double lowline = matrixVal + (stdvar);

                if (lowline > maxMax)
                {
                    maxMax = lowline;
                }
                if (highline < minMin)
                {
                    minMin = highline;
                }

                if (highline > hlMax)
                    hlMax = highline;
                if (lowline < hlMin)
                    hlMin = lowline;

                this.shp.AddLine((float)(i - bwStep), (float)(highline), (float)(i + bwStep), (float)(highline), true);
                this.shp.AddLine((float)(i - bwStep), (float)(lowline), (float)(i + bwStep), (float)(lowline), true);

                this.shp.AddLine((float)(i), (float)(highline), (float)(i), (float)(lowline), true);
            }

            // The Y axis is set to the raw interval extremes; the 5% padding is applied only when
            // ResetToAutoScale next runs.
            base.SetYAxisMinMax(minMin, maxMax);
        }
    }
}
