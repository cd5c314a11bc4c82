/*
 * Builds the content of a line chart according to `plotType`, mostly from the selections in
 * `cmbNavigate`, `cmbExtra` and `cmbVector1`. `CombineAndSetMatrix` sends each plot type to one
 * builder. Some builders wrap a source matrix and pass it to `SetMatrix`. Others clear the chart's
 * series and fill one or more series straight from `matrixData`, then reset the toolbox, force
 * normal mode, refresh the numerical grid if it is active, and autoscale last. The selection and
 * tooltip overrides handle the two DOE plot types themselves and defer to the base class for every
 * other type. `SetResidualVSExpDOE` and `GetSelection` share the `selectedPoints` array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ELROTIA.Interfaces;

using ELROTIA.Plugins.MatrixViewer;

using C1.Win.C1Chart;
using XPeriment;


namespace ELROTIA.Plugins.ResultViewer {
    public partial class CustomLinePlot : FlexLinePlot {

        /// <summary>
        /// Entry 1 of the list carries combo indices. For DOEAnalysis it must hold exactly two,
        /// navigate then extra, so {3, 1} selects the fourth navigate item and the second extra
        /// item. For DOEyresVsExp only its first entry is used, for `cmbVector1`, matching what
        /// `SetResidualVSExpDOE` records in `selectedPoints[1]`. A null list is ignored for every
        /// plot type.
        /// </summary>
        public override void SetSelection(List<int>[] list) {
            if (list != null) {
                if (plotType == PlotType.DOEAnalysis) {
                    if (list[1] != null && list[1].Count == 2) {
                        this.cmbNavigate.SelectedIndex = list[1][0];
                        this.cmbExtra.SelectedIndex = list[1][1];
                    }
                } else if (plotType == PlotType.DOEyresVsExp) {
                    if (list[1] != null && list[1].Count > 0) {
                        this.cmbVector1.SelectedIndex = list[1][0];
                    }
                } else {
                    base.SetSelection(list);
                }
            }
        }

        /// <summary>
        /// For DOEyresVsExp the field array itself is returned, not a copy, so a caller holds the
        /// same lists that `SetResidualVSExpDOE` clears and refills.
        /// </summary>
        public override List<int>[] GetSelection() {
            if (plotType == PlotType.DOEyresVsExp) {
                return this.selectedPoints;
            }
            return base.GetSelection();
        }

        /// <summary>
        /// For DOEAnalysis the tooltip names the series under the mouse. The screen position is
        /// turned into client coordinates, `CoordToDataIndex` fills `seriesIndex`, and text is set
        /// only when `CoordToDataCoord` reports a hit.
        /// </summary>
        protected override void flexChart_ShowTooltip(object sender, ShowTooltipEventArgs e) {
            if (plotType == PlotType.DOEAnalysis) {
                if (tooltipVisible && sender is ChartDataSeries) {
                    Point point = Control.MousePosition;
                    point = flexChart.PointToClient(point);

                    double x = 0, y = 0; int groupIndex = 0, seriesIndex = 0, pointIndex = 0;
                    flexChart.ChartGroups[0].CoordToDataIndex(point.X, point.Y, CoordinateFocusEnum.XandYCoord, ref groupIndex, ref seriesIndex, ref pointIndex);
                    if (flexChart.ChartGroups.Group0.CoordToDataCoord(point.X, point.Y, ref x, ref y)) {
                        try {
                            string strName = cmbNavigate.SelectedItem.ToString();
                            // The series number is shown one-based, so the second series (index 1)
                            // reads "2 : item". The "#" format on the string argument has no
                            // effect, because strings are not formattable.
                            e.TooltipText = string.Format("{0:#} : {1:#}", seriesIndex + 1, strName);
                        } catch {
                            // Reached when `cmbNavigate` has no selected item and `ToString`
                            // throws. The fallback name keeps the zero-based index, so series
                            // index 1 gives "2 : C1".
                            e.TooltipText = string.Format("{0:#} : {1:#}", seriesIndex + 1, "C" + seriesIndex.ToString());
                        }
                    }
                }
            } else {
                base.flexChart_ShowTooltip(sender, e);
            }
        }

        /// <summary>
        /// The branches test distinct values, so exactly one builder runs, or none for a plot type
        /// not listed, which leaves the chart as it was. Several types share a builder: both PLS
        /// loadings types, ResExpSamp with ResExpSampQRes, both MLR residual types, SampResXY with
        /// VarResXY, and MLRCoeffs with Leverage.
        /// </summary>
        void CombineAndSetMatrix() {
            if (plotType == PlotType.RMSEP) {
                SetRMSEP();
            } else if (plotType == PlotType.RegCoEff) {
                SetRegCoEff();
            } else if (plotType == PlotType.XYRMSEP) {
                SetXYRMSEP();
            } else if (plotType == PlotType.MCRResiduals) {
                SetMCRResiduals();
            } else if (plotType == PlotType.MCREstimated) {
                SetMCREstimated();
            } else if (plotType == PlotType.PLSRMSEP) {
                SetPLSRMSEP();
            } else if (plotType == PlotType.PLSResExpSamp) {
                SetXYResExpSamp();
            } else if (plotType == PlotType.PLSLoadings || plotType == PlotType.PLSLoadingsWeights) {
                SetPLSLoadings();
            } else if (plotType == PlotType.PredAndMeasured) {
                SetPredAndMeasured();
            } else if (plotType == PlotType.MLRPredAndMeasured) {
                SetMLRPredAndMeasured();
            } else if (plotType == PlotType.ResExpTot) {
                SetResExpTot();
            } else if (plotType == PlotType.ProjResExpTot) {
                SetProjResExpTot();
            } else if (plotType == PlotType.ResExpSamp || plotType == PlotType.ResExpSampQRes) {
                SetResExpSamp();
            } else if (plotType == PlotType.ProjResExpSamp) {
                SetProjResExpSamp();
            } else if (plotType == PlotType.MLRResExpSamp) {
                SetMLRResSamp();
            } else if (plotType == PlotType.MLRVarResiduals || plotType == PlotType.MLRSampleResiduals) {
                SetMLRVarResiduals();
            } else if (plotType == PlotType.MLRCoeffs) {
                SetLeverage();
            } else if (plotType == PlotType.Leverage) {
                SetLeverage();
            } else if (plotType == PlotType.ProjScores) {
                SetProjScores();
            } else if (plotType == PlotType.HotellingT2) {
                SetHotT2();
            } else if (plotType == PlotType.QResLim) {
                SetQResLim();
            } else if (plotType == PlotType.SampRes) {
                SetSampleResiduals();
            } else if (plotType == PlotType.MLRBCoeffs) {
                SetMLRBCoeffs();
            } else if (plotType == PlotType.SampResXY || plotType == PlotType.VarResXY) {
                SetResidualsXY();
            } else if (plotType == PlotType.VarRes) {
                SetVariableResiduals();
            } else if (plotType == PlotType.LoadingWeights) {
                SetLoadingWeights();
            } else if (plotType == PlotType.PredWithDev) {
                SetPredWithDev();
            } else if (plotType == PlotType.ModDistance) {
                SetModelDistance();
            } else if (plotType == PlotType.ModDiscrimination) {
                SetDiscriminationPower();
            }
        }


        /// <summary>
        /// `xStrip` chooses between the X-loading-weights matrix and the Y-loadings matrix, with
        /// the title and axis text to match.
        /// </summary>
        void SetLoadingWeights() {
            IMatrix displayMatrix = null;
            if (xStrip.Checked) {
                displayMatrix = this.xLoadWgtsMatrix;
                this.SetPlotTitle("X-loading Weights");
                this.SetXAxisText("X-variables");
            } else {
                displayMatrix = this.yLoadMatrix;
                this.SetPlotTitle("Y-loadings");
                this.SetXAxisText("Y-variables");
            }

            // `cmbExtra` is reduced to a single one-based range item covering all of dimension 1.
            // For example, a matrix with 5 entries there gets "1-5", selected at once, before the
            // matrix is set.
            this.cmbExtra.Items.Clear();
            this.cmbExtra.Items.Add("1-" + displayMatrix.GetSize(1).ToString());
            this.cmbExtra.SelectedIndex = 0;
            SetMatrix(displayMatrix);
        }

        /// <summary>
        /// Set regression coefficients for a given X-var and given Y-var
        /// </summary>
        void SetRegCoEff() {
            // Nothing changes until a Y-variable is selected in `cmbExtra`, because every wrapper
            // below uses that index.
            if (cmbExtra.SelectedIndex < 0) return;
            string strRange = string.Empty;
            // In custom-range mode the typed text is the range itself. Otherwise the zero-based
            // navigate index becomes a one-based range string, so index 2 gives "3".
            if (this.customRange) {
                strRange = this.cmbNavigate.Text;
            } else {
                strRange = (this.cmbNavigate.SelectedIndex + 1).ToString();
            }
            // "ALL" overrides both cases with the full extent of dimension 2. For example, 4
            // entries give "1-4".
            if (this.cmbNavigate.Text == "ALL") {
                strRange = "1-" + this.regCoEffMatrix.GetSize(2);
            }
            IMatrix m = null;
            if (this.customRange) {
                // In custom mode, one wrapped slice per parsed index is attached vertically. Each
                // index goes into the same argument slot that takes the zero-based
                // `cmbNavigate.SelectedIndex` in the single case.
                m = new VirtualMatrix(MatrixAttachType.Vertical);
                List<int> ranges = GetRangeListFromString(strRange, 1, (int)this.regCoEffMatrix.GetSize(2)); // (startIdx: 1)
                foreach (int i in ranges) {
                    ((VirtualMatrix)m).AddMatrix(new MatrixTransWrapper(new MatrixTransWrapper(this.regCoEffMatrix, "2-" + this.regCoEffMatrix.GetSize(0), (this.cmbExtra.SelectedIndex + 1).ToString(), i)));
                }
            } else {
                // The row range starts at "2-", so row 0 is left out of the plotted slice. That
                // row is read separately below as the value labelled `xAxisB0Label`. With 11 rows
                // the range is "2-11", giving 10 plotted coefficients.
                m = new MatrixTransWrapper(new MatrixTransWrapper(this.regCoEffMatrix, "2-" + this.regCoEffMatrix.GetSize(0), (this.cmbExtra.SelectedIndex + 1).ToString(), this.cmbNavigate.SelectedIndex));
            }          
            SetMatrix(m);
            if (!customRange) {
                // The row-0 value is shown with up to five decimals and cut to ten characters. For
                // example, 123456.78901 formats as "123456.78901" (12 characters) and is shown as
                // "123456.789".
                double val = Convert.ToDouble(this.regCoEffMatrix.GetElement(0, this.cmbExtra.SelectedIndex, this.cmbNavigate.SelectedIndex));
                string strVal = string.Format("{0:0.#####}", val);
                if (strVal.Length > 10) {
                    strVal = strVal.Substring(0, 10);
                }
                SetXAxisText("X-Variables (" + this.cmbExtra.SelectedItem.ToString() + ", " + this.cmbNavigate.SelectedItem.ToString() + ", " + this.xAxisB0Label + ":" + strVal + ")"); ;
            } else {
                // In custom-range mode the navigate combo may hold typed text with no selected
                // item, so that part of the label is dropped when `SelectedItem` is null.
                if (this.cmbNavigate.SelectedItem != null) {
                    SetXAxisText("X-Variables (" + this.cmbExtra.SelectedItem.ToString() + ", " + this.cmbNavigate.SelectedItem.ToString() + ")"); ;
                } else {
                    SetXAxisText("X-Variables (" + this.cmbExtra.SelectedItem.ToString() + ")"); ;
                }
            }
            // When the uncertainty-limit menu item is checked, the limit is shown again, by
            // calling with false and then true, after the new matrix is in place.
            if (this.mnuUncertLimit.Checked) {
                ShowUncertaintyLimit(false);
                ShowUncertaintyLimit(true);
            }
        }

        /// <summary>
        /// For each row i of `uncertLimMatrix`, a bar is drawn around coefficient row i+1 (row 0 is
        /// skipped, as in `SetRegCoEff`). Its half-width is 2·sqrt(|y1|). For example, y1 = 0.04
        /// and reg = 1.0 give val = 0.4, so the bar runs from 0.6 to 1.4. Existing shapes are
        /// cleared first, so bars from the previous selection disappear.
        /// </summary>
        void DrawHighLowlineBWCoeffs() {
            this.shp.ClearShapes();
            double min = double.MaxValue, max = double.MinValue;

            int numRows = (int)this.uncertLimMatrix.GetSize(0);
            int numCols = (int)this.uncertLimMatrix.GetSize(0);

            // Bars sit at x = 0 … n−1. The axis runs from −1 to `numCols`, leaving one unit of
            // margin on each side when `numCols` equals the row count.
            SetXAxisMinMax(-1, numCols);
            double colWidth = 0.2;
            int iVarIndex = cmbExtra.SelectedIndex;
            for (int i = 0; i < numRows; i++) {
                double y1 = Convert.ToDouble(this.uncertLimMatrix.GetElement(i, iVarIndex));
                double reg = Convert.ToDouble(this.regCoEffMatrix.GetElement(i + 1, iVarIndex, this.cmbNavigate.SelectedIndex));
                double val = Math.Abs(Math.Sqrt(Math.Abs(y1)) * 2);
                double low = (reg - val);
                double top = (reg + val);

                if (top > max) {
                    max = top;
                }
                if (low < min) {
                    min = low;
                }

                // These fields are only raised or lowered here and never reset in this method.
                // They keep the largest lower end and the smallest upper end seen since their last
                // assignment.
                if (low > this.hlMax) {
                    this.hlMax = low;
                }
                if (top < this.hlMin) {
                    this.hlMin = top;
                }
                // Bars, made of two caps 0.4 wide and a vertical stem, are drawn only when the
                // chart group is an XY plot. The min and max scan still runs for other chart
                // types.
                if (flexChart.ChartGroups[0].ChartType == Chart2DTypeEnum.XYPlot) {
                    shp.AddLine((float)(i - colWidth), (float) low, (float)(i + colWidth), (float) low, true);
                    shp.AddLine((float)(i - colWidth), (float) top, (float)(i + colWidth), (float) top, true);
                    shp.AddLine((float) i, (float) low, (float) i, (float) top, true);
                }
            }

            // Both ends are pushed outward by 10% whatever their sign. A minimum of −2 becomes
            // −2.2 and one of 3 becomes 2.7. A maximum of 5 becomes 5.5 and one of −1 becomes
            // −0.9.
            double newMin, newMax;
            if (min < 0) {
                newMin = min * 1.1;
            } else {
                newMin = min * 0.9;
            }

            if (max < 0) {
                newMax = max * 0.9;
            } else {
                newMax = max * 1.1;
            }
            SetYAxisMinMax(newMin, newMax);
        }


        /// <summary>
        /// Plots one series with one point per index of dimension 0. Each point is the element at
        /// [i, `cmbExtra` index, `cmbNavigate` index], so the two combos fix the other dimensions
        /// and the plot runs across samples.
        /// </summary>
        void SetVariableResiduals()
        {
            CreateMenuAndToolbars();
            AddLinePlotSpecifics();

            // The chart's hole value is read before the series are cleared. It is stored for any
            // element that cannot be converted to a double, and the chart treats that value as
            // missing data.
            double noValue = flexChart.ChartGroups[0].ChartData.Hole;

            flexChart.Header.Visible = false;
            flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

            C1.Win.C1Chart.ChartDataSeriesCollection y = flexChart.ChartGroups[0].ChartData.SeriesList;
            long iSize = matrixData.GetSize(0);
            matrixData.GetSize(1);
            matrixData.GetSize(2);
            ColorMap cm = new ELROTIA.Interfaces.ColorMap();
            object result = null;

            ChartDataSeries ds3 = y.AddNewSeries(); // Main data series
            ds3.SymbolStyle.Shape = plotProperties.symbolPattern;
            ds3.SymbolStyle.Size = plotProperties.symbolSize;
            ds3.SymbolStyle.Color = Color.Blue;
            ds3.LineStyle.Color = Color.Blue;
            ds3.LineStyle.Pattern = plotProperties.linePattern;

            long[] X = new long[iSize];
            double[] Y = new double[iSize];

            // X is simply the position 0 … n−1, so point i lines up with entry i of dimension 0,
            // whatever that axis's headers are.
            for (long i = 0; i < iSize; i++)
            {
                X[i] = i;
                result = matrixData.GetElement(new long[] { i, cmbExtra.SelectedIndex, cmbNavigate.SelectedIndex });
                try
                {
                    Y[i] = Convert.ToDouble(result);
                }
                catch
                {
                    Y[i] = noValue;
                }
            }

            ds3.X.CopyDataIn(X);
            ds3.Y.CopyDataIn(Y);

            ds3.LegendEntry = true;
            chartLoaded = false;

            // Axis labels are set after the data is copied, and the reset and autoscale steps
            // follow. Autoscale runs last so the axes fit the new series.
            SetXAxisLabel();

            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();

            // The numerical grid is refreshed only when the numerical view is active.
            if (strpNumerical.Checked)
            {
                SetNumericalGridData();
            }

            ResetToAutoScale();
        }




        /// <summary>
        /// Residuals-XY plots show the X-residuals, or in Y the Y-residuals (residual button) or
        /// the studentized residuals (the other button), as SetMLRVarResiduals maps the buttons.
        /// Sample plots draw the cmbExtra row across variables, variable plots the cmbExtra column
        /// across samples.
        /// </summary>
        void SetResidualsXY() {
            // `matrixData` must be replaced before delegating, because both builders read it
            // directly. `xStrip` takes precedence over `residualStrip`, and the studentized matrix
            // is the fallback.
            if (xStrip.Checked) {
                matrixData = eixMatrix;
            } else if (residualStrip.Checked) {
                matrixData = fiyMatrix;
            } else {
                matrixData = studentResMatrix;
            }
            if (plotType == PlotType.SampResXY) {
                SetSampleResiduals();
            } else {
                SetVariableResiduals();
            }
        }

        /// <summary>
        /// Plots one series across dimension 1 of a two-dimensional `matrixData`. For example, with
        /// a 2×5 matrix and navigate index 1, the five values of row 1 are drawn at X = 0 … 4.
        /// </summary>
        void SetMLRBCoeffs() {
            CreateMenuAndToolbars();
            AddLinePlotSpecifics();

            double noValue = flexChart.ChartGroups[0].ChartData.Hole;

            flexChart.Header.Visible = false;
            flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

            C1.Win.C1Chart.ChartDataSeriesCollection y = flexChart.ChartGroups[0].ChartData.SeriesList;
            long iX = matrixData.GetSize(0);
            long iY = matrixData.GetSize(1);
            ColorMap cm = new ELROTIA.Interfaces.ColorMap();
            object result = null;

            ChartDataSeries ds3 = y.AddNewSeries(); // Main data series
            ds3.SymbolStyle.Color = Color.Blue;
            ds3.SymbolStyle.Shape = plotProperties.symbolPattern;
            ds3.SymbolStyle.Size = plotProperties.symbolSize;
            ds3.LineStyle.Color = Color.Blue;
            ds3.LineStyle.Pattern = plotProperties.linePattern;
            ds3.LineStyle.Thickness = plotProperties.lineThickness;

            long[] X = new long[iY];
            double[] Y = new double[iY];
            for (long i = 0; i < iY; i++) {
                X[i] = i;
                // Coefficients run along dimension 1. cmbNavigate fixes dimension 0.
                result = matrixData.GetElement(new long[] { cmbNavigate.SelectedIndex, i });
                try {
                    Y[i] = Convert.ToDouble(result);
                } catch {
                    Y[i] = noValue;
                }
            }

            ds3.X.CopyDataIn(X);
            ds3.Y.CopyDataIn(Y);

            ds3.LegendEntry = true;
            chartLoaded = false;

            // The same closing order as the other direct builders: toolbox reset and normal mode,
            // an optional grid refresh, then autoscale.
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();

            if (strpNumerical.Checked) {
                SetNumericalGridData();
            }

            ResetToAutoScale();
        }

        /// <summary>
        /// Plots one series across dimension 1, taking the element at [`cmbExtra` index, i,
        /// `cmbNavigate` index]. `cmbExtra` therefore picks the sample row, while
        /// `SetVariableResiduals` walks samples for a fixed `cmbExtra` column.
        /// </summary>
        void SetSampleResiduals() {
            CreateMenuAndToolbars();
            AddLinePlotSpecifics();

            double noValue = flexChart.ChartGroups[0].ChartData.Hole;

            flexChart.Header.Visible = false;
            flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

            C1.Win.C1Chart.ChartDataSeriesCollection y = flexChart.ChartGroups[0].ChartData.SeriesList;
            long iX = matrixData.GetSize(0);
            long iY = matrixData.GetSize(1);
            long iZ = matrixData.GetSize(2);
            ColorMap cm = new ELROTIA.Interfaces.ColorMap();
            object result = null;

            ChartDataSeries ds3 = y.AddNewSeries(); // Main data series
            ds3.SymbolStyle.Color = Color.Blue;
            ds3.SymbolStyle.Shape = plotProperties.symbolPattern;
            ds3.SymbolStyle.Size = plotProperties.symbolSize;
            ds3.LineStyle.Color = Color.Blue;
            ds3.LineStyle.Pattern = plotProperties.linePattern;
            ds3.LineStyle.Thickness = plotProperties.lineThickness;

            long[] X = new long[iY];
            double[] Y = new double[iY];

            // A value that cannot be converted becomes the chart's hole value, so that point is
            // left as a gap instead of stopping the plot.
            for (long i = 0; i < iY; i++) {
                X[i] = i;
                result = matrixData.GetElement(new long[] { cmbExtra.SelectedIndex, i, cmbNavigate.SelectedIndex });
                try {
                    Y[i] = Convert.ToDouble(result);
                } catch {
                    Y[i] = noValue;
                }
            }

            ds3.X.CopyDataIn(X);
            ds3.Y.CopyDataIn(Y);

            ds3.LegendEntry = true;
            chartLoaded = false;

            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();

            if (strpNumerical.Checked) {
                SetNumericalGridData();
            }

            ResetToAutoScale();
        }


        /// <summary>
        /// Runs only when a response is selected in `cmbVector1`, whose index is the third
        /// coordinate of every read. There is one point per row of dimension 0, with X taken from
        /// column 0 and Y from column 3.
        /// </summary>
        void SetResidualVSExpDOE()
        {
            if (cmbVector1.SelectedIndex != -1)
            {
                CreateMenuAndToolbars();
                AddLinePlotSpecifics();

                double noValue = flexChart.ChartGroups[0].ChartData.Hole;

                flexChart.Header.Visible = false;
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                C1.Win.C1Chart.ChartDataSeriesCollection y = flexChart.ChartGroups[0].ChartData.SeriesList;
                long iX = matrixData.GetSize(0);
                long iY = matrixData.GetSize(1);
                ColorMap cm = new ELROTIA.Interfaces.ColorMap();
                object result = null;

                ChartDataSeries ds3 = y.AddNewSeries(); // Main data series
                ds3.SymbolStyle.Color = Color.Blue;
                ds3.SymbolStyle.Shape = plotProperties.symbolPattern;
                ds3.SymbolStyle.Size = plotProperties.symbolSize;
                ds3.LineStyle.Color = Color.Blue;
                ds3.LineStyle.Pattern = plotProperties.linePattern;
                ds3.LineStyle.Thickness = plotProperties.lineThickness;

                double[] X = new double[iX];
                double[] Y = new double[iX];

                for (long i = 0; i < iX; i++)
                {
                    double expOrder = 0;
                    // Column 0 holds the run order (Random Order, from 1) and is made zero-based.
                    // Points are plotted by run order, where SetXAxisLabel puts each run's header.
                    expOrder = Convert.ToDouble(matrixData.GetElement(i, 0, cmbVector1.SelectedIndex));
                    // Run order 5 becomes X = 4. Points keep matrix row order, so X need not
                    // increase along the series.
                    expOrder--;
                    X[i] = expOrder;
                    result = matrixData.GetElement(i, 3, cmbVector1.SelectedIndex);
                    try
                    {
                        Y[i] = Convert.ToDouble(result);
                    }
                    catch
                    {
                        Y[i] = noValue;
                    }
                }

                ds3.X.CopyDataIn(X);
                ds3.Y.CopyDataIn(Y);

                ds3.LegendEntry = true;
                chartLoaded = false;

                ResetToolbox();
                strpNormal.Checked = true;
                Mode_Normal();

                if (strpNumerical.Checked)
                {
                    SetNumericalGridData();
                }
                SetXAxisLabel();
                ResetToAutoScale();

                // The response index is recorded as the only entry of `selectedPoints[1]`, the
                // list that `GetSelection` returns and `SetSelection` reads back. This happens
                // before `InvokePointSelectedEvent` is raised.
                this.selectedPoints[1].Clear();
                if (cmbVector1.SelectedIndex != -1)
                {
                    this.selectedPoints[1].Add(cmbVector1.SelectedIndex);
                }

                this.SetXAxisText("Samples");
                this.SetYAxisText("Y-residual (" + cmbVector1.SelectedItem.ToString() + ")");
                this.SetPlotTitle("Y-residual (" + cmbVector1.SelectedItem.ToString() + ") in experimental order");
                InvokePointSelectedEvent();
            }
        }


        /// <summary>
        /// Draws the effect plot for the effect chosen in `cmbNavigate` and the response chosen in
        /// `cmbExtra`, and needs both to be selected. Effect names come from the dimension-0
        /// headers. A one-letter name is a main effect, and a two-letter name is the interaction of
        /// its two letters. Longer names leave the chart untouched after the toolbar setup.
        /// </summary>
        void SetDOEAnalysisEffects()
        {
            if (cmbNavigate.SelectedIndex >= 0 && cmbExtra.SelectedIndex >= 0)
            {
                long iNumLevels = 0;
                long iLen = 0;

                int iSummaryIndex = 0;
                int iRunIndex = 0;

                CreateMenuAndToolbars();

                string[] levelNames = null;
                ArrayList levelVals = null;

                Variable v1 = null;
                Variable v2 = null;

                AddLinePlotSpecifics();

                if (cmbExtra != null)
                {
                    cmbExtra.Visible = true;
                }
                object[] ss = this.matrixData.GetHeaders(0, 0);
                string strSummaryName = Convert.ToString(ss[cmbNavigate.SelectedIndex]);
                string strSummaryFullName = Convert.ToString(hdrs1[cmbNavigate.SelectedIndex]);
                string strRespName = cmbExtra.SelectedItem.ToString();

                // `iSummaryIndex` is the first header equal to the selected name. It stays 0 if no
                // header matches.
                if (strSummaryName.Length <= 2)
                {
                    for (int j = 0; j < ss.Length; j++)
                    {
                        if (strSummaryName == ss[j].ToString())
                        {
                            iSummaryIndex = j;
                            break;
                        }
                    }

                    if (strSummaryName.Length == 1)
                    {
                        v1 = des.getVariable(strSummaryName);
                        ArrayList centerPoints = des.getCenterPoints();

                        if (v1 != null)
                        {
                            // A continuous main effect shows its low and high averages (columns 0
                            // and 2 of "Average by level"), with the center average between them
                            // when the design has center points; a category one shows each level.
                            if (v1.getLeveltype() == LevelType.Continuous)
                            {
                                // `cenCount` is a field read inside the point loop below. 0 means
                                // a continuous effect without center points, and −1 marks a
                                // category effect.
                                cenCount = centerPoints.Count;
                                if (cenCount == 0)
                                    iLen = 2;
                                else
                                    iLen = 3;
                            }
                            else
                            {
                                iLen = v1.getLevelCount();
                                cenCount = -1;
                            }
                            iNumLevels = 1;
                            levelVals = v1.getLevels();
                            levelNames = v1.getLevelNames();
                        }
                    }
                    else
                    {
                        // For an interaction such as "AB", there is one series per level of B
                        // (`iNumLevels`), each with one point per level of A (`iLen`).
                        string strV1 = strSummaryName.Substring(0, 1);
                        string strV2 = strSummaryName.Substring(1, 1);

                        v1 = des.getVariable(strV1);
                        v2 = des.getVariable(strV2);

                        iLen = v1.getLevelCount();
                        iNumLevels = v2.getLevelCount();

                        levelVals = v2.getLevels();
                        levelNames = v2.getLevelNames();
                    }

                    // The full name shown in the title and axis text is replaced by the design's
                    // name for the effect, so the `hdrs1` value read earlier is used only when
                    // this line is not reached.
                    strSummaryFullName = des.getVariableNames(strSummaryName);

                    string strTitle = "Effect " + strSummaryFullName + " (" + strSummaryName + ") for Response " + strRespName;
                    SetPlotTitle(strTitle);
                    SetYAxisText(strRespName);


                    if (strSummaryName.Length == 1)
                    {
                        SetXAxisText("Values of " + strSummaryFullName + " (" + strSummaryName + ")");
                        flexChart.Legend.Text = "Values of " + strSummaryFullName + " (" + strSummaryName + ")";
                    }
                    else if (strSummaryName.Length == 2)
                    {
                        SetXAxisText("Values of " + strSummaryFullName + " (" + strSummaryName + ")");
                        flexChart.Legend.Text = "Values of " + strSummaryFullName + " (" + strSummaryName + ")";
                    }

                    double noValue = flexChart.ChartGroups[0].ChartData.Hole;
                    flexChart.Header.Visible = false;
                    flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ColorMap cm = new ELROTIA.Interfaces.ColorMap();
                    object result = null;
                    List<int> listCenters = new List<int>();

                    

                    for (int a = 0; a < iNumLevels; a++)
                    {
                        this.flexChart.AutoScaleMode = AutoScaleMode.Dpi;
                        dataSeries = CreateDataSeries(cm.GetColor(a));
                        dataSeries.SymbolStyle.Size = 6;
                        long[] X = new long[iLen];
                        double[] Y = new double[iLen];

                        int cc = 0;
                        for (int i = 0; i < Y.Length; i++)
                        {
                            if (strSummaryName.Length == 1)
                            {
                                // For a continuous effect without center points, point 1 reads
                                // column 2 (the high average). This gives two points from columns
                                // 0 and 2, while with center points all three columns 0, 1 and 2
                                // are read. Category effects have `cenCount` −1 and read columns 0
                                // … n−1.
                                if (i == 1)
                                {
                                    if (cenCount == 0)
                                        cc = 2;
                                    else
                                        cc = i;
                                }
                                else
                                {
                                    cc = i;
                                }
                                X[i] = i;
                                result = this.matrixData.GetElement(iSummaryIndex, cc, cmbExtra.SelectedIndex);
                                try
                                {
                                    Y[i] = Convert.ToDouble(result);
                                }
                                catch
                                {
                                    Y[i] = noValue;
                                }
                            }
                            else
                            {
                                X[i] = i;
                                // Columns of an interaction are laid out with B's level varying
                                // fastest. With B at 2 levels and A at 3, series a = 1 reads
                                // columns 1, 3 and 5.
                                iRunIndex = (int)(a + (i * v2.getLevelCount()));
                                result = this.matrixData.GetElement(iSummaryIndex, iRunIndex, cmbExtra.SelectedIndex);
                                try
                                {
                                    Y[i] = Convert.ToDouble(result);
                                }
                                catch
                                {
                                    Y[i] = noValue;
                                }
                            }
                        }
                        // Painting is suspended while X and Y are copied in, so the series is not
                        // drawn with new X values and old Y values.
                        flexChart.Repaint = false;
                        dataSeries.X.CopyDataIn(X);
                        dataSeries.Y.CopyDataIn(Y);
                        flexChart.Repaint = true;

                        int len = strSummaryName.Length;
                        // Interaction series are named after their B level, using the level name
                        // when names exist and the level value otherwise. A main-effect series
                        // takes the effect name.
                        if (len == 2)
                        {
                            if (levelNames != null)
                            {
                                dataSeries.Label = levelNames[a];
                            }
                            else
                            {
                                dataSeries.Label = levelVals[a].ToString();
                            }

                        }
                        else
                        {
                            dataSeries.Label = strSummaryName; 
                        }
                    }//end all levels

                    SetXAxisLabel();
                    chartLoaded = false;

                    ResetToolbox();
                    strpNormal.Checked = true;
                    Mode_Normal();

                    ResetToAutoScale();
                }
            }
        }

        /// <summary>
        /// Adds a series to chart group 0 with one color for both symbol and line, and the
        /// remaining styles from `plotProperties`. `SetDOEAnalysisEffects` passes a color per level
        /// index and then overrides the symbol size.
        /// </summary>
        private ChartDataSeries CreateDataSeries(Color clr)
        {

            ChartDataSeriesCollection y = flexChart.ChartGroups[0].ChartData.SeriesList;

            ChartDataSeries ds3 = y.AddNewSeries();
            ds3.SymbolStyle.Color = clr;
            ds3.SymbolStyle.Shape = plotProperties.symbolPattern;
            ds3.SymbolStyle.Size = plotProperties.symbolSize;
            

            ds3.LineStyle.Color = clr;
            ds3.LineStyle.Pattern = plotProperties.linePattern;
            ds3.LineStyle.Thickness = plotProperties.lineThickness;
            ds3.LegendEntry = true;
            return ds3;
        }


        /// <summary>
        /// Plots the `minMahaMatrix` slice for the one-based form of the navigate index. Index 0
        /// becomes "1", and having no selection gives "0".
        /// </summary>
        void SetPredInlier() {
            string itemVal = (cmbNavigate.SelectedIndex + 1).ToString();
            IMatrix matrix = new MatrixTransWrapper(minMahaMatrix, itemVal, null);
            SetMatrix(matrix);
            // The axis text gains the inlier limit only when a custom text exists and an item is
            // selected. The limit is read from column 0 of `inlierLimitMatrix` at the navigate
            // index and shown with up to five decimals.
            if (customXText != null && cmbNavigate.SelectedIndex >= 0) {
                string strInVal = string.Format("{0:0.#####}", inlierLimitMatrix.GetElement(((System.Windows.Forms.ToolStripComboBox)cmbNavigate).SelectedIndex, 0));
                this.flexChart.ChartArea.AxisX.Text = customXText + " (" + Convert.ToString(((System.Windows.Forms.ToolStripComboBox)cmbNavigate).SelectedItem) + ", InlierLim: " + strInVal + ")";
            }
            // Autoscaling happens before the limit line is drawn, so the line is placed against
            // the final axis scale.
            ResetToAutoScale();
            DrawInlierLimitLine(this.flexChart.CreateGraphics());
        }

    }
}
