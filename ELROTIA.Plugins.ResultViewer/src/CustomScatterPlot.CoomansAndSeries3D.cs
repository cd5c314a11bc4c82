/*
 * Builds the chart series and limit overlays for the scatter plot's classification and regression
 * views on the C1 chart. SetCoomansPlot clears the series and adds up to three: two from matList
 * and one from si. In between it calls SetSignificanceVars, which derives limit values from
 * critFMatrix, S0Matrix or critLev and paints red lines at them. It then re-points xMatrix and
 * matrixData to si before building labels and the grid. The series builders share class fields
 * (rowCount, x, y, the coordinate arrays, dataSeries1 and dataSeries2) and use the combo box
 * selections as indices into 2D or 3D matrices. A row whose elements fail to read becomes the
 * chart's Hole value. CalculateHotT2EllipseValue calls a native routine on first use and caches
 * the limits in tTSQLimits.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using C1.Win.C1Chart;
using ELROTIA.Interfaces;
using System.Resources;
using ELROTIA;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
    public partial class CustomScatterPlot : FlexScatterPlot
    {
        /// <summary>
        /// Overrides the look of one existing point: a new entry in the first chart group's
        /// point-style list, bound by SeriesIndex and PointIndex, draws that point as a solid
        /// dark-green symbol while keeping the plot's shape, size and line settings. Each call adds
        /// another entry; nothing in this method removes earlier ones.
        /// </summary>
        private void MarkPassifyPoint(int pnt, int series)
        {
            PointStyle point = flexChart.ChartGroups[0].ChartData.PointStylesList.AddNewPointStyle();
            point.SymbolStyle.Color = Color.DarkGreen;
            point.SymbolStyle.Shape = plotProperties.symbolPattern;
            point.SymbolStyle.Size = plotProperties.symbolSize;
            point.SymbolStyle.OutlineWidth = 1;
            point.LineStyle.Pattern = (ChartDashStyleEnum)plotProperties.linePattern;
            point.LineStyle.Thickness = plotProperties.lineThickness;
            point.FillStyle.FillType = FillTypeEnum.Solid;
            point.FillStyle.Color1 = Color.DarkGreen;
            point.SeriesIndex = series;
            point.PointIndex = pnt;
        }

        /// <summary>
        /// Native routine in corenumeric.dll that fills the given TMatrix with Hotelling T² limits
        /// for a sample count and a component count; its int return value is ignored by the caller
        /// below.
        /// </summary>
        [DllImport("corenumeric.dll", EntryPoint = "calculateHotellingT2Limits")]
        private static extern int calculateHotellingT2Limits(uint numSams, uint numPCs, TMatrix limits);

        /// <summary>
        /// Returns a semi-axis length for a Hotelling T² ellipse along score column pc: the sum of
        /// squared scores, divided by (numSams - 1), times the limit chosen in cmbExtra, then
        /// square-rooted. Example: scores 1, -1 and 2 give 6 / 2 = 3; with a limit of 4 that is 12,
        /// and the result is about 3.46.
        /// </summary>
        private unsafe double CalculateHotT2EllipseValue(IMatrix scoresMat, int pc)
        {
            double predVarLim = 0;
            double fVar1 = 0.0;
            long numSams = scoresMat.GetSize(0);

            // The limits are read at odd flat positions, so selection 0 reads element 1 and
            // selection 2 reads element 5; the 6 x 2 buffer holds 12 elements, so selections 0 to
            // 5 stay inside it.
            int pred_var_lim_pos = (cmbExtra.SelectedIndex * 2) + 1;

            // The limits are computed once and cached in tTSQLimits, for two components and for
            // the sample count of the first call; later calls reuse them whatever their own sample
            // count.
            if (tTSQLimits == null) 
            {
                tTSQLimits = Matrix.AllocateTMatrix(6, 2);
                tTSQLimits.id = 0;
                calculateHotellingT2Limits((uint)numSams, 2, tTSQLimits);
            }

            if (tTSQLimits != null)
            {
                // The buffer is read as raw 32-bit floats through a pointer, which is why the
                // method is unsafe; the value is widened to double.
                float* data = (float*)tTSQLimits.aData.ToPointer();
                predVarLim = data[pred_var_lim_pos];
            }

            // Sums the squares of every row in column pc; no mean is subtracted here.
            for (long ii = 0; ii < numSams; ii++)
            {
                double tempScore = Convert.ToDouble(scoresMat.GetElement(new long[] {ii, pc }));
                fVar1 += Math.Pow(tempScore, 2);
            }

            double hotT2Ellipse = (fVar1 / (numSams - 1)) * predVarLim;
            return Math.Sqrt(hotT2Ellipse);
        }

        /// <summary>
        /// Packs the two plotted selections into one rows x 4 matrix: columns 0 and 1 hold
        /// xMatrix's X and Y columns, and columns 2 and 3 hold the same columns of yMatrix. rows is
        /// the larger row count. With 10 rows in xMatrix and 7 in yMatrix, rows 7 to 9 of columns 2
        /// and 3 are never written and keep whatever the new Matrix holds. Both matrices are
        /// indexed with the same combo selections, so each needs those columns.
        /// </summary>
        private IMatrix GetTwoSeriesMatrix()
        {
            long rowsOne = xMatrix.GetSize(0);
            long rowsTwo = yMatrix.GetSize(0);
            long rows = Math.Max(rowsOne, rowsTwo);
            string zId = plotProperties.header;

            IMatrix ret = new Matrix(zId, xMatrix.GetDataType(), new long[] { rows, 4 });
            ret.SetHeaderCount(0, 1);
            ret.SetHeaderCount(1, 1);

            // Row headers come only from xMatrix; the column headers repeat the two combo labels
            // once for each pair.
            ret.SetHeaders(0, 0, xMatrix.GetHeaders(0, 0));
            ret.SetHeader(1, 0, 0, cmbColumnX.SelectedItem.ToString());
            ret.SetHeader(1, 0, 1, cmbColumnY.SelectedItem.ToString());
            ret.SetHeader(1, 0, 2, cmbColumnX.SelectedItem.ToString());
            ret.SetHeader(1, 0, 3, cmbColumnY.SelectedItem.ToString());

            for (int i = 0; i < rowsOne; i++)
            {
                ret.SetElement(xMatrix.GetElement(new long[] { i, cmbColumnX.SelectedIndex }), new long[] { i, 0 });
            }

            for (int i = 0; i < rowsOne; i++)
            {
                ret.SetElement(xMatrix.GetElement(new long[] { i, cmbColumnY.SelectedIndex }), new long[] { i, 1 });
            }

            for (int i = 0; i < rowsTwo; i++)
            {
                ret.SetElement(yMatrix.GetElement(new long[] { i, cmbColumnX.SelectedIndex }), new long[] { i, 2 });
            }

            for (int i = 0; i < rowsTwo; i++)
            {
                ret.SetElement(yMatrix.GetElement(new long[] { i, cmbColumnY.SelectedIndex }), new long[] { i, 3 });
            }

            return ret;
        }

        /// <summary>
        /// Returns without touching the chart unless matList is set and si is two-dimensional.
        /// Otherwise it clears all series and rebuilds them in order: blue for the first vector,
        /// red for the second, green for si.
        /// </summary>
        private void SetCoomansPlot()
        {
            if (matList == null || (si == null || si.GetDimensionCount() != 2)) return;
            ((CollectionBase)flexChart.ChartGroups[0].ChartData.SeriesList).Clear();
            ChartDataSeriesCollection cds = flexChart.ChartGroups[0].ChartData.SeriesList;

            // Both coordinates come from the same matrix; CreateFirstSeries2DX2D chooses the
            // columns.
            IMatrix xTemp = matList[cmbVector1.SelectedIndex];
            IMatrix yTemp = matList[cmbVector1.SelectedIndex];
            CreateFirstSeries2DX2D(xTemp, yTemp, dataSeries1, Color.Blue);

            xTemp = matList[cmbVector2.SelectedIndex];
            yTemp = matList[cmbVector2.SelectedIndex];

            // Limits and axis titles are set after the blue series exists. The lines use the axis
            // range in effect at this moment, before ResetToAutoScale runs.
            SetSignificanceVars();
            SetCoomansAxisText();
            CreateFirstSeries2DX2D(xTemp, yTemp, dataSeries2, Color.Red);
            CreateFirstSeries2DX2D(si, si, dataSeries3, Color.Green);
            // From here on xMatrix and matrixData point at si, replacing the matList entry that
            // SetSignificanceVars stored. Row headers, value labels and the numerical grid
            // therefore describe si.
            xMatrix = si;
            matrixData = si;
            GetRowHeaders();
            SetValueLabels();

            if (strpNumerical.Checked)
                SetNumericalGridData();
            ResetToAutoScale();
        }

        /// <summary>
        /// Titles change only when all three selections exist; otherwise the previous titles stay.
        /// </summary>
        private void SetCoomansAxisText() {
            if (cmbSignificance.SelectedItem != null && cmbVector1.SelectedItem != null && cmbVector2.SelectedItem != null)
            {
                SetXAxisText("Sample Distance to Model " + cmbVector1.SelectedItem.ToString() + " (" + cmbSignificance.SelectedItem.ToString() + ")");
                SetYAxisText("Sample Distance to Model " + cmbVector2.SelectedItem.ToString() + " (" + cmbSignificance.SelectedItem.ToString() + ")");
            }
        }

        /// <summary>
        /// Needs only the significance level and the first vector; both titles name that same
        /// vector.
        /// </summary>
        private void SetSIvsHIAxisText()
        {
            if (cmbSignificance.SelectedItem != null && cmbVector1.SelectedItem != null)
            {
                SetXAxisText("Leverage " + cmbVector1.SelectedItem.ToString() + " (" + cmbSignificance.SelectedItem.ToString() + ")");
                SetYAxisText("Sample Distance to Model " + cmbVector1.SelectedItem.ToString() + " (" + cmbSignificance.SelectedItem.ToString() + ")");
            }
        }

        /// <summary>
        /// Derives the limit values xSig and ySig for the active plot type, draws them as red lines
        /// and updates the axis titles. Does nothing when neither plotTypeCoomans nor
        /// plotTypeSIvsHI is set.
        /// </summary>
        private void SetSignificanceVars()
        {
            if (plotTypeCoomans)
            {
                if (critFMatrix != null && S0Matrix != null && cmbSignificance.SelectedIndex >= 0 && cmbVector1.SelectedIndex >= 0 && cmbVector2.SelectedIndex >= 0)
                {
                    matrixData = matList[cmbVector1.SelectedIndex];
                    // Each limit is the critical value at the chosen significance row and vector
                    // column, scaled by that vector's S0 entry; for example, a critical value of
                    // 3.0 and an S0 of 0.5 give 1.5.
                    xSig = Convert.ToDouble(critFMatrix.GetElement(new long[] { cmbSignificance.SelectedIndex, cmbVector1.SelectedIndex }));
                    ySig = Convert.ToDouble(critFMatrix.GetElement(new long[] { cmbSignificance.SelectedIndex, cmbVector2.SelectedIndex }));
                    double xTemp = Convert.ToDouble(S0Matrix.GetElement(new long[] { 0, cmbVector1.SelectedIndex }));
                    double yTemp = Convert.ToDouble(S0Matrix.GetElement(new long[] { 0, cmbVector2.SelectedIndex }));
                    xSig *= xTemp;
                    ySig *= yTemp;
                    // The argument order matches (yLimit, xLimit): the horizontal line sits at the
                    // second vector's limit and the vertical line at the first's. The lines are
                    // painted straight onto the control surface through CreateGraphics, not added
                    // as chart series.
                    DrawClassificationLines(flexChart.CreateGraphics(), ySig, xSig);
                }
                // Titles are set even when the guard above fails and no lines are drawn.
                SetCoomansAxisText();
            }
            else if (plotTypeSIvsHI)
            {
                // With siType 1 the distance limit is the unscaled critical value; S0Matrix is
                // required but not read in this branch.
                if (siType == 1 && critFMatrix != null && S0Matrix != null && critLev != null && cmbVector1.SelectedIndex != -1)
                {
                    matrixData = matList[cmbVector1.SelectedIndex];
                    xSig = Convert.ToDouble(critFMatrix.GetElement(new long[] { cmbSignificance.SelectedIndex, cmbVector1.SelectedIndex }));
                    ySig = Convert.ToDouble(critLev.GetElement(new long[] { 0, cmbVector1.SelectedIndex }));
                    // Here xSig is passed as yLimit, so the horizontal line is the distance limit
                    // and the vertical line the leverage limit, matching the titles set by
                    // SetSIvsHIAxisText.
                    DrawClassificationLines(flexChart.CreateGraphics(), xSig, ySig);
                    SetSIvsHIAxisText();
                }
                else if (siType == 0 && critFMatrix != null && S0Matrix != null && critLev != null && cmbVector1.SelectedIndex != -1)
                {
                    // With siType 0 the distance limit is scaled by S0 as in the Coomans case; the
                    // leverage limit is never scaled.
                    matrixData = matList[cmbVector1.SelectedIndex];
                    double xTemp = Convert.ToDouble(S0Matrix.GetElement(new long[] { 0, cmbVector1.SelectedIndex }));
                    xSig = Convert.ToDouble(critFMatrix.GetElement(new long[] { cmbSignificance.SelectedIndex, cmbVector1.SelectedIndex }));
                    ySig = Convert.ToDouble(critLev.GetElement(new long[] { 0, cmbVector1.SelectedIndex }));
                    xSig *= xTemp;
                    DrawClassificationLines(flexChart.CreateGraphics(), xSig, ySig);
                    SetSIvsHIAxisText();
                }
                else
                {
                    // Any other siType, a missing matrix or no selected vector draws no lines but
                    // still sets the titles.
                    SetSIvsHIAxisText();
                }
            }
        }

        /// <summary>
        /// Draws the limit lines of the classification plots: a horizontal line at y = yLimit and
        /// a vertical line at x = xLimit, each across the current axis range.
        /// </summary>
        private void DrawClassificationLines(Graphics g, double yLimit, double xLimit)
        {
            int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            ChartGroup group = flexChart.ChartGroups[0];
            // DataCoordToCoord turns data values into pixel positions on the chart control. The
            // lines therefore follow the axis Min and Max at the time of the call, and a later
            // rescale does not move them.
            group.DataCoordToCoord(flexChart.ChartArea.AxisX.Min, yLimit, ref x1, ref y1);
            group.DataCoordToCoord(flexChart.ChartArea.AxisX.Max, yLimit, ref x2, ref y2);
            g.DrawLine(Pens.Red, x1, y1, x2, y2);
            group.DataCoordToCoord(xLimit, flexChart.ChartArea.AxisY.Min, ref x1, ref y1);
            group.DataCoordToCoord(xLimit, flexChart.ChartArea.AxisY.Max, ref x2, ref y2);
            g.DrawLine(Pens.Red, x1, y1, x2, y2);
        }

        /// <summary>
        /// Plots xMatrix against yMatrix as one blue series; returns early unless both are
        /// two-dimensional.
        /// </summary>
        private void SetMLRInfluencePlot()
        {

            if ((xMatrix == null || xMatrix.GetDimensionCount() != 2) || (yMatrix == null || yMatrix.GetDimensionCount() != 2)) return;
            ((CollectionBase)flexChart.ChartGroups[0].ChartData.SeriesList).Clear();
            ChartDataSeriesCollection cds = flexChart.ChartGroups[0].ChartData.SeriesList;
            CreateFirstSeries2DX2D(xMatrix, yMatrix, dataSeries1, Color.Blue);
        }

        /// <summary>
        /// Fills dataSeries1 with one blue point per row of matOne, read from three-dimensional
        /// matrices. When matOne's second dimension has size 1, both values come from [row, 0,
        /// column]. Otherwise the Y selection indexes the second dimension, and y is read at
        /// third-dimension position 0 of matTwo.
        /// </summary>
        private void CreateFirstSeries3Dx3D(ChartDataSeriesCollection cds, IMatrix matOne, IMatrix matTwo)
        {
            // Hole is the chart's missing-value marker. A row whose elements cannot be read or
            // converted gets it for both coordinates, so that point is left out and the loop
            // continues.
            double ChartHole = flexChart.ChartGroups[0].ChartData.Hole;
            rowCount = matOne.GetSize(0);
            ColorMap color = new ColorMap();
            color.GetColorMatrix((int)rowCount);
            dataSeries1 = cds.AddNewSeries();
            dataSeries1.LineStyle.Pattern = (ChartDashStyleEnum)plotProperties.linePattern;
            dataSeries1.LineStyle.Thickness = plotProperties.lineThickness;
            dataSeries1.SymbolStyle.Shape = plotProperties.symbolPattern;
            dataSeries1.SymbolStyle.Size = plotProperties.symbolSize;
            dataSeries1.SymbolStyle.OutlineColor = Color.Blue;
            dataSeries1.SymbolStyle.Color = Color.Blue;
            xArr1 = new double[rowCount];
            yArr1 = new double[rowCount];

            for (long i = 0; i < rowCount; ++i)
            {
                try
                {
                    if (matOne.GetSize(1) == 1)
                    {
                        x = matOne.GetElement(new long[] { i, 0, cmbColumnX.SelectedIndex });
                        // With residualStrip checked, the y column shifts one place to the right
                        // in the size-1 layout; for example, Y selection 2 reads index 3.
                        if (!residualStrip.Checked)
                            y = matTwo.GetElement(new long[] { i, 0, cmbColumnY.SelectedIndex });
                        else
                            y = matTwo.GetElement(new long[] { i, 0, cmbColumnY.SelectedIndex + 1 });
                    }
                    else
                    {
                        x = matOne.GetElement(new long[] { i, cmbColumnY.SelectedIndex, cmbColumnX.SelectedIndex });
                        // In this layout the shift runs the other way: unchecked reads
                        // second-dimension index Y selection + 1, and checked reads the selection
                        // itself.
                        if (!residualStrip.Checked)
                            y = matTwo.GetElement(new long[] { i, cmbColumnY.SelectedIndex + 1, 0 });
                        else
                            y = matTwo.GetElement(new long[] { i, cmbColumnY.SelectedIndex, 0 });
                    }
                    xArr1[i] = Convert.ToDouble(x);
                    yArr1[i] = Convert.ToDouble(y);
                }
                catch
                {
                    xArr1[i] = ChartHole;
                    yArr1[i] = ChartHole;
                }
            }

            dataSeries1.X.CopyDataIn(xArr1);
            dataSeries1.Y.CopyDataIn(yArr1);
            dataSeries1.Label = "(" + cmbColumnX.SelectedItem.ToString() + " , " + cmbColumnY.SelectedItem.ToString() + " )";
            dataSeries1.LegendEntry = true;
        }

        /// <summary>
        /// Uses the same reading rules as CreateFirstSeries3Dx3D, but colours the points red and
        /// fills xArr2 and yArr2. The new series is also assigned to dataSeries1, replacing the
        /// reference to the blue series.
        /// </summary>
        private void CreateSecondSeries3Dx3D(ChartDataSeriesCollection cds, IMatrix matOne, IMatrix matTwo)
        {
            double ChartHole = flexChart.ChartGroups[0].ChartData.Hole;
            rowCount = matOne.GetSize(0);
            ColorMap color = new ColorMap();
            color.GetColorMatrix((int)rowCount);
            dataSeries1 = cds.AddNewSeries();
            dataSeries1.LineStyle.Pattern = (ChartDashStyleEnum)plotProperties.linePattern;
            dataSeries1.LineStyle.Thickness = plotProperties.lineThickness;
            dataSeries1.SymbolStyle.Shape = plotProperties.symbolPattern;
            dataSeries1.SymbolStyle.Size = plotProperties.symbolSize;
            dataSeries1.SymbolStyle.OutlineColor = Color.Red;
            dataSeries1.SymbolStyle.Color = Color.Red;
            xArr2 = new double[rowCount];
            yArr2 = new double[rowCount];

            for (long i = 0; i < rowCount; ++i)
            {
                try
                {
                    if (matOne.GetSize(1) == 1)
                    {
                        x = matOne.GetElement(new long[] { i, 0, cmbColumnX.SelectedIndex });
                        if (!residualStrip.Checked)
                            y = matTwo.GetElement(new long[] { i, 0, cmbColumnY.SelectedIndex });
                        else
                            y = matTwo.GetElement(new long[] { i, 0, cmbColumnY.SelectedIndex + 1 });
                    }
                    else
                    {
                        x = matOne.GetElement(new long[] { i, cmbColumnY.SelectedIndex, cmbColumnX.SelectedIndex });
                        if (!residualStrip.Checked)
                            y = matTwo.GetElement(new long[] { i, cmbColumnY.SelectedIndex + 1, 0 });
                        else
                            y = matTwo.GetElement(new long[] { i, cmbColumnY.SelectedIndex, 0 });
                    }
                    xArr2[i] = Convert.ToDouble(x);
                    yArr2[i] = Convert.ToDouble(y);
                }
                catch
                {
                    xArr2[i] = ChartHole;
                    yArr2[i] = ChartHole;
                }
            }

            dataSeries1.X.CopyDataIn(xArr2);
            dataSeries1.Y.CopyDataIn(yArr2);
            dataSeries1.Label = "(" + cmbColumnX.SelectedItem.ToString() + " , " + cmbColumnY.SelectedItem.ToString() + " )";
            dataSeries1.LegendEntry = true;
        }

        /// <summary>
        /// Fills dataSeries1 from xMatrix, whose row count sets the point count, and yMatrix,
        /// choosing indices by plot type. For yResvsScores, y sits in yMatrix's third dimension at
        /// X selection + 1. For RegPrediction, both values are plain 2D lookups. Otherwise x uses
        /// the Y selection as its column, and y uses [row, Y selection, X selection].
        /// </summary>
        private void CreateFirstSeries3D(ChartDataSeriesCollection cds)
        {
            double ChartHole = flexChart.ChartGroups[0].ChartData.Hole;
            rowCount = xMatrix.GetSize(0);
            ColorMap color = new ColorMap();
            color.GetColorMatrix((int)rowCount);
            dataSeries1 = cds.AddNewSeries();
            dataSeries1.LineStyle.Pattern = (ChartDashStyleEnum)plotProperties.linePattern;
            dataSeries1.LineStyle.Thickness = plotProperties.lineThickness;
            dataSeries1.SymbolStyle.Shape = plotProperties.symbolPattern;
            dataSeries1.SymbolStyle.Size = plotProperties.symbolSize;
            dataSeries1.SymbolStyle.OutlineColor = Color.Blue;
            dataSeries1.SymbolStyle.Color = Color.Blue;
            xArr1 = new double[rowCount];
            yArr1 = new double[rowCount];

            for (long i = 0; i < rowCount; ++i)
            {
                try
                {
                    if (plotTypeyResvsScores)
                    {
                        x = xMatrix.GetElement(new long[] { i, cmbColumnX.SelectedIndex });
                        y = yMatrix.GetElement(new long[] { i, cmbColumnY.SelectedIndex, cmbColumnX.SelectedIndex + 1 });
                    }
                    else if (plotTypeRegPrediction)
                    {
                        x = xMatrix.GetElement(new long[] { i, cmbColumnX.SelectedIndex });
                        y = yMatrix.GetElement(new long[] { i, cmbColumnY.SelectedIndex });
                    }
                    else
                    {
                        x = xMatrix.GetElement(new long[] { i, cmbColumnY.SelectedIndex });
                        y = yMatrix.GetElement(new long[] { i, cmbColumnY.SelectedIndex, cmbColumnX.SelectedIndex });
                    }
                    xArr1[i] = Convert.ToDouble(x);
                    yArr1[i] = Convert.ToDouble(y);
                }
                catch
                {
                    xArr1[i] = ChartHole;
                    yArr1[i] = ChartHole;
                }
            }

            dataSeries1.X.CopyDataIn(xArr1);
            dataSeries1.Y.CopyDataIn(yArr1);
            dataSeries1.Label = "(" + cmbColumnX.SelectedItem.ToString() + " , " + cmbColumnY.SelectedItem.ToString() + " )";
            dataSeries1.LegendEntry = true;
        }

        /// <summary>
        /// Adds dataSeries2 from x1Matrix and y1Matrix, drawn red, or blue for yResvsScores. The
        /// row count comes from x1Matrix when it is set, else from xMatrix, which is also the x
        /// source in the yResvsScores branch.
        /// </summary>
        private void CreateSecondSeries3D(ChartDataSeriesCollection cds)
        {
            double ChartHole = flexChart.ChartGroups[0].ChartData.Hole;
            dataSeries2 = cds.AddNewSeries();
            dataSeries2.LineStyle.Pattern = (ChartDashStyleEnum)plotProperties.linePattern;
            dataSeries2.LineStyle.Thickness = plotProperties.lineThickness;
            dataSeries2.SymbolStyle.Shape = plotProperties.symbolPattern;
            dataSeries2.SymbolStyle.Size = plotProperties.symbolSize;
            dataSeries2.SymbolStyle.OutlineColor = Color.Red;
            dataSeries2.SymbolStyle.Color = Color.Red;

            if (plotTypeyResvsScores)
            {
                dataSeries2.SymbolStyle.Color = Color.Blue;
                dataSeries2.SymbolStyle.OutlineColor = Color.Blue;
            }

            if (x1Matrix != null)
                rowCount = x1Matrix.GetSize(0);
            else
                rowCount = xMatrix.GetSize(0);
            xArr2 = new double[rowCount];
            yArr2 = new double[rowCount];
            string sampshow = String.Empty;

            for (long i = 0; i < rowCount; ++i)
            {
                try
                {
                    if (plotTypeyResvsScores)
                    {
                        x = xMatrix.GetElement(new long[] { i, cmbColumnX.SelectedIndex });
                        // Unlike CreateFirstSeries3D, this branch reads the third dimension at the
                        // X selection without the +1 offset.
                        y = y1Matrix.GetElement(new long[] { i, cmbColumnY.SelectedIndex, cmbColumnX.SelectedIndex });
                    }
                    else if (plotTypeRegPrediction)
                    {
                        x = x1Matrix.GetElement(new long[] { i, cmbColumnX.SelectedIndex });
                        y = y1Matrix.GetElement(new long[] { i, cmbColumnY.SelectedIndex });
                    }
                    else if (plotTypePredvsMeasured)
                    {
                        x = x1Matrix.GetElement(new long[] { i, cmbColumnY.SelectedIndex });
                        y = y1Matrix.GetElement(new long[] { i, cmbColumnY.SelectedIndex, cmbColumnX.SelectedIndex });
                        // The "sg-rowrange" metadata string is stored in the series Tag at the
                        // end. It stays empty for every other plot type, or when every row fails
                        // before this line.
                        sampshow = y1Matrix.GetMetadata("sg-rowrange");
                    }
                    else
                    {
                        // Fallback branch: x always comes from column 0 of x1Matrix, whatever the
                        // X and Y selections are.
                        x = x1Matrix.GetElement(new long[] { i, 0 });
                        y = y1Matrix.GetElement(new long[] { i, cmbColumnY.SelectedIndex, cmbColumnX.SelectedIndex });
                    }
                    xArr2[i] = Convert.ToDouble(x);
                    yArr2[i] = Convert.ToDouble(y);
                }
                catch
                {
                    xArr2[i] = ChartHole;
                    yArr2[i] = ChartHole;
                }
            }

            dataSeries2.X.CopyDataIn(xArr2);
            dataSeries2.Y.CopyDataIn(yArr2);
            dataSeries2.Label = "(" + cmbColumnX.SelectedItem.ToString() + " , " + cmbColumnY.SelectedItem.ToString() + " )";
            dataSeries2.LegendEntry = true;
            dataSeries2.Tag = sampshow;
        }
    }
}
