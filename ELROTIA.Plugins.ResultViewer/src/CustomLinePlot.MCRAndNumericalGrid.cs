/*
 * Sets the line plot up for several analysis results and builds the matrix shown in its numerical
 * grid. Each public SetMatrix method checks its input and, if that fails, clears the chart and
 * returns. Otherwise it stores the matrices in shared fields, sets plotType, builds the navigation
 * toolbar, fills and selects cmbNavigate, and calls CombineAndSetMatrix last. SetMCREstimated
 * reads estimatedMatrix and mcrType, which SetMatrixMCREstimated stores, and draws one series per
 * row of the selected part. SetNumericalGridData branches on plotType and reads the current
 * cmbNavigate and cmbExtra selections, so it reflects whatever those combos hold when it is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.C1Chart;
using ELROTIA.Interfaces;
using C1.Win.C1FlexGrid;
using System.Collections;
using XPeriment;
using System.Drawing;


namespace ELROTIA.Plugins.ResultViewer
{
    public partial class CustomLinePlot : ELROTIA.Plugins.MatrixViewer.FlexLinePlot
    {
        /// <summary>
        /// Stores type and axisStr before the input check, so those two values change even when the
        /// matrix is rejected. A valid mat becomes both levMatrix and matrixData. The navigation
        /// combo is filled from levMatrix's headers, and its first item is selected.
        /// </summary>
        public void SetMatrixMLRRegCoeffs(IMatrix mat, IMatrix matB0, int type, string axisStr)
        {
            mlrRegType = type;
            this.b0Str = axisStr;

            // A null matrix or one without exactly two dimensions clears every series and both
            // header texts. The matrix fields stored earlier are left as they were.
            if (mat == null || mat.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }

            levMatrix = mat;
            B0Matrix = matB0;

            matrixData = mat;
            plotType = PlotType.MLRRegCoeffs;
            RangeMode = true;
            CreateNavigationToolbar();
            FillComboWithHeaders(levMatrix, (ToolStripComboBox)cmbNavigate, 0);
            // SelectedIndex is set only when the combo has items, because index 0 on an empty
            // ToolStripComboBox would throw ArgumentOutOfRangeException.
            if (((ToolStripComboBox)cmbNavigate).Items.Count > 0)
            {
                ((ToolStripComboBox)cmbNavigate).SelectedIndex = 0;
            }
            ShowYAxis(true);
            
            // Runs last, once the stored matrices, plotType, RangeMode and the combo selection are
            // all in place.
            CombineAndSetMatrix();

        }

        /// <summary>
        /// Only minMaha is checked, so inlierLim is stored as given, even when it is null. The
        /// combo is filled from minMaha's headers.
        /// </summary>
        public void SetMatrixPredInlier(IMatrix minMaha, IMatrix inlierLim)
        {
            if (minMaha == null || minMaha.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }

            plotType = PlotType.PredInlier;
            minMahaMatrix = minMaha;
            inlierLimitMatrix = inlierLim;
            matrixData = minMaha;
            CreateNavigationToolbar();
            FillComboWithHeaders(minMahaMatrix, (ToolStripComboBox)cmbNavigate, 0);
            if (((ToolStripComboBox)cmbNavigate).Items.Count > 0)
            {
                ((ToolStripComboBox)cmbNavigate).SelectedIndex = 0;
            }
            CombineAndSetMatrix();
        }

        /// <summary>
        /// Both matrices must be two-dimensional. matrixData is mat, but the navigation combo takes
        /// its headers from matTwo.
        /// </summary>
        public void SetMatrixProjScores(IMatrix mat, IMatrix matTwo)
        {
            if (mat == null || mat.GetDimensionCount() != 2 || matTwo == null || matTwo.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            
            levMatrix = mat;
            matrix2 = matTwo;
            matrixData = mat;
            plotType = PlotType.ProjScores;
            CreateNavigationToolbar();
            FillComboWithHeaders(matrix2, (ToolStripComboBox)cmbNavigate, 0);
            if (((ToolStripComboBox)cmbNavigate).Items.Count > 0)
            {
                ((ToolStripComboBox)cmbNavigate).SelectedIndex = 0;
            }
            CombineAndSetMatrix();

        }

        public void SetMatrixPCAResVarRMSEP(IMatrix resTot, IMatrix resCal, IMatrix resVal, IMatrix expTot, IMatrix expCal, IMatrix expVal)
        {
            // Only the total residual and explained matrices are checked. The calibration and
            // validation matrices are stored without any check.
            if (resTot == null || resTot.GetDimensionCount() != 2 || expTot == null || expTot.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            resXTotMatrix = resTot;
            resXCalMatrix = resCal;
            resXValMatrix = resVal;
            expXTotMatrix = expTot;
            expXCalMatrix = expCal;
            expXValMatrix = expVal;
            matrixData = resTot;
            matrix1 = expTot;
            plotType = PlotType.RMSEP;
            // The X and Y strips are hidden right after the toolbar that creates them is built.
            CreateTotCalValXYExpResToolbar();
            xStrip.Visible = false;
            yStrip.Visible = false;
            RangeMode = true;
            CreateNavigationToolbar();
            // Headers come from expVal with the extra "C" argument. The last item is selected
            // rather than the first.
            FillComboWithHeaders(expVal, (ToolStripComboBox)cmbNavigate, 0, "C");
            if (((ToolStripComboBox)cmbNavigate).Items.Count > 0)
            {
                ((ToolStripComboBox)cmbNavigate).SelectedIndex = ((ToolStripComboBox)cmbNavigate).Items.Count - 1;
            }
            // Adds three extra-combo entries. The third names a range from 1 to the column count
            // of resXTotMatrix; for 5 columns it reads "1-5". That entry is selected, and the
            // combo is disabled so it cannot be changed.
            cmbExtra.Items.Add("Not selected");
            cmbExtra.Items.Add("1");
            cmbExtra.Items.Add("1-" + resXTotMatrix.GetSize(1).ToString());
            cmbExtra.SelectedIndex = 2;
            cmbExtra.Enabled = false;
            CombineAndSetMatrix();
        }

        /// <summary>
        /// estType 1 counts the column ranges of the matrix; any other value counts its row ranges.
        /// That count fills the combo, and the last index is preselected.
        /// </summary>
        public void SetMatrixMCREstimated(IMatrix matrix, int estType)
        {
			if(matrix == null || matrix.GetDimensionCount() != 2)
			{
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
				return;
			}
            mcrType = estType;
            matrixData = matrix;
            estimatedMatrix = matrix;
            plotType = PlotType.MCREstimated;
            CreateNavigationToolbar();
            int indexCount = 0;
            if (estType == 1)
            {
                indexCount = matrix.GetColumnRanges().Count;
            } 
            else
            {
                indexCount = matrix.GetRowRanges().Count;
            }
            FillComboWithHeadersMCR(cmbNavigate, indexCount);
            if (((ToolStripComboBox)cmbNavigate).Items.Count > 0)
            {
                ((ToolStripComboBox)cmbNavigate).SelectedIndex = indexCount - 1;
            }
            CombineAndSetMatrix();
        }

        /// <summary>
        /// Only null is rejected here, so both 3-D and 2-D matrices are accepted.
        /// </summary>
        public void SetMatrixMCRResExpTot(IMatrix matrix, int type)
        {
            if (matrix == null)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            mcrType = type;
            matrixData = matrix;
            plotType = PlotType.MCRResiduals;
            CreateNavigationToolbar();
            // A 3-D matrix fills the combo from its headers with argument 2. Any other matrix is
            // first wrapped in MatrixTransWrapper.
            if (matrix.GetDimensionCount() == 3)
            {
                FillComboWithHeaders(matrix, (ToolStripComboBox)cmbNavigate, 2);
                if (((ToolStripComboBox)cmbNavigate).Items.Count > 0)
                {
                    ((ToolStripComboBox)cmbNavigate).SelectedIndex = ((ToolStripComboBox)cmbNavigate).Items.Count - 1;
                }
            }
            else
            {
                // The wrapper replaces matrixData, so the combo, plot and grid all read the
                // wrapped form rather than the raw matrix.
                matrixData = new MatrixTransWrapper(matrix);
                FillComboWithHeaders(matrixData, (ToolStripComboBox)cmbNavigate, 0);
                if (((ToolStripComboBox)cmbNavigate).Items.Count > 0)
                {
                    ((ToolStripComboBox)cmbNavigate).SelectedIndex = ((ToolStripComboBox)cmbNavigate).Items.Count - 1;
                }
            }
            CombineAndSetMatrix();
        }

        /// <summary>
        /// Rebuilds the menus and line-plot settings, then clears every series. It takes the range
        /// at the combo's selected index from estimatedMatrix: a column range when mcrType is 1, a
        /// row range when it is 2. With no selection it returns after the clear, leaving an empty
        /// chart.
        /// </summary>
        private void SetMCREstimated()
        {
            CreateMenuAndToolbars();
            AddLinePlotSpecifics();
            // The chart's hole value is read once. It is used below for every element that cannot
            // be converted, so those points are plotted as missing.
            double hole = flexChart.ChartGroups[0].ChartData.Hole;
            flexChart.Header.Visible = false;
            flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
            ChartDataSeriesCollection ser = flexChart.ChartGroups[0].ChartData.SeriesList;
            ColorMap cMap = new ColorMap();
            ChartDataSeries chartDataSeries = null;
            object obj = null;
            long size = 0;
            long lCount = 0;
            IMatrix estimatedPart = null;
            List<MatrixColumnRange> allColumns;
            List<MatrixRowRange> allRows;
            if (mcrType == 1)
            {
                allColumns = estimatedMatrix.GetColumnRanges();
                if (((ToolStripComboBox)cmbNavigate).SelectedIndex >= 0)
                {
                    estimatedPart = allColumns[((ToolStripComboBox)cmbNavigate).SelectedIndex].GetAsMatrix(false);
                }
                else
                {
                    return;
                }
            }
            else if (mcrType == 2)
            {
                allRows = estimatedMatrix.GetRowRanges();
                if (((ToolStripComboBox)cmbNavigate).SelectedIndex >= 0)
                {
                    estimatedPart = allRows[((ToolStripComboBox)cmbNavigate).SelectedIndex].GetAsMatrix(false);
                }
                else
                {
                    return;
                }

            }
            // For "Component concentrations" the part is transposed so each row becomes one
            // series. A 100 × 3 part becomes 3 × 100, which gives three series of 100 points.
            if (estimatedMatrix.GetName() == "Component concentrations")
            {
                matrixData = Matrix.Transpose(estimatedPart);
            }
            else
            {
                matrixData = estimatedPart;
            }


            // size (rows) is the number of series and lCount (columns) is the number of points per
            // series. X values are the column indices 0 to lCount−1.
            size = matrixData.GetSize(0);
            lCount = matrixData.GetSize(1);
            // One pair of arrays is allocated and refilled for every series.
            long[] xAxis = new long[lCount];
            double[] yAxis = new double[lCount];
            
            for (long j = 0; j < size; j++)
            {
                chartDataSeries = ser.AddNewSeries();
                chartDataSeries.SymbolStyle.Shape = plotProperties.symbolPattern;
                // Series j takes color j from the ColorMap for both its symbol and its line, so
                // series order sets the colors.
                chartDataSeries.SymbolStyle.Color = cMap.GetColor((int)j);
                chartDataSeries.LineStyle.Color = cMap.GetColor((int)j); ;
                chartDataSeries.SymbolStyle.Size = plotProperties.symbolSize;
                chartDataSeries.LineStyle.Pattern = plotProperties.linePattern;
                chartDataSeries.LineStyle.Thickness = plotProperties.lineThickness;
                for (int i = 0; i < lCount; i++)
                {
                    xAxis[i] = i;
                    obj = matrixData.GetElement(new long[] { j, i });
                    try
                    {
                        yAxis[i] = Convert.ToDouble(obj);
                    }
                    catch
                    {
                        yAxis[i] = hole;
                    }
                }
                chartDataSeries.X.CopyDataIn(xAxis);
                chartDataSeries.Y.CopyDataIn(yAxis);
            }

            // Only the last series added gets a legend entry.
            chartDataSeries.LegendEntry = true;
            chartLoaded = false;
            SetValueLabels();
            // The grid is refreshed only while the numerical view is switched on.
            if (strpNumerical.Checked)
                SetNumericalGridData();
            ResetToolbox();
            // Drawing ends in Normal mode with autoscaled axes, whatever mode was active before.
            strpNormal.Checked = true;
            Mode_Normal();
            ResetToAutoScale();
        }
        
        /// <summary>
        /// Creates the grid the first time it is needed, then builds the matrix to show for the
        /// current plotType. Any type not listed falls through to the generic branch at the end.
        /// </summary>
        public override void SetNumericalGridData()
        {
            if (grid == null)
                CreateNumericalGrid();
            if (plotType == PlotType.SampRes)
            {
                     
                // SampRes passes the extra-combo index plus one as a string, so index 0 gives "1".
                // SampResXY below passes the index without adding one.
                IMatrix mat = new MatrixTransWrapper(matrixData, (cmbExtra.SelectedIndex + 1).ToString(), null, ((ToolStripComboBox)cmbNavigate).SelectedIndex);
                ((IMatrixViewer)grid).SetMatrix(mat);
            }
            else if (plotType == PlotType.SampResXY)
            {
                MatrixTransWrapper mat = new MatrixTransWrapper(matrixData, (cmbExtra.SelectedIndex).ToString(), null, ((ToolStripComboBox)cmbNavigate).SelectedIndex);
                ((IMatrixViewer)grid).SetMatrix(mat);
            }
            else if (plotType == PlotType.MLRBCoeffs)
            {
                // Builds a single-row matrix with one column for each column of matrixData.
                long colCount = matrixData.GetSize(1);
                Matrix newMat = new Matrix(plotProperties.header, matrixData.GetDataType(), 1, colCount);
                for (int i = 0; i < colCount; i++)
                {
                    // Each column receives the element at (navigation index, column index), so the
                    // row holds the selected row's coefficients.
                    newMat.SetElement(matrixData.GetElement(((ToolStripComboBox)cmbNavigate).SelectedIndex, i), 0, i);
                }
                // Column headers are copied from matrixData's headers with arguments 1 and 0. The
                // row header is the text of the selected navigation item.
                object[] hdr1 = matrixData.GetHeaders(1, 0);
                newMat.SetHeaderCount(0, 1);
                newMat.SetHeaderCount(1, 1);
                if (plotType == PlotType.SampRes)
                {
                    newMat.SetHeader(0, 0, 0, matrixData.GetHeader(0, 0, cmbExtra.SelectedIndex));
                }
                else
                {
                    newMat.SetHeader(0, 0, 0, ((ToolStripComboBox)cmbNavigate).SelectedItem.ToString());
                }
                newMat.SetHeaders(1, 0, hdr1);
                ((IMatrixViewer)grid).SetMatrix(newMat);
            }
            else if (plotType == PlotType.VarResXY)
            {
                MatrixTransWrapper mat = new MatrixTransWrapper(matrixData, null, cmbExtra.SelectedIndex.ToString(), ((ToolStripComboBox)cmbNavigate).SelectedIndex);
                ((IMatrixViewer)grid).SetMatrix(mat);
            }
            else if (plotType == PlotType.MCRResiduals)
            {
                // The row comes from yArr1, whose length sets the column count. The row header is
                // matrixData's header at the navigation index.
                long colCount = yArr1.Length;
                Matrix newMat = new Matrix(plotProperties.header, matrixData.GetDataType(), 1, colCount);
                for (int i = 0; i < colCount; i++)
                {
                    newMat.SetElement(yArr1[i], 0, i);
                }
                newMat.SetHeaderCount(0, 1);
                newMat.SetHeaderCount(1, 1);
                newMat.SetHeader(0, 0, 0, matrixData.GetHeader(0, 0, ((ToolStripComboBox)cmbNavigate).SelectedIndex));
                newMat.SetHeaders(1, 0, matrixData.GetHeaders(1,0));
                ((IMatrixViewer)grid).SetMatrix(newMat);
            }
            else if (plotType == PlotType.MLRSampleResiduals)
            {
                // MLRSampleResiduals passes the navigation index plus one as the second argument.
                // MLRVarResiduals below passes it as the third argument, with true.
                MatrixTransWrapper mat = new MatrixTransWrapper(matrixData, (((ToolStripComboBox)cmbNavigate).SelectedIndex + 1).ToString(), null);
                ((IMatrixViewer)grid).SetMatrix(mat);
            }
            else if (plotType == PlotType.MLRVarResiduals)
            {
                MatrixTransWrapper mat = new MatrixTransWrapper(matrixData, null, (((ToolStripComboBox)cmbNavigate).SelectedIndex + 1).ToString(), true);
                ((IMatrixViewer)grid).SetMatrix(mat);
            }
            else if (plotType == PlotType.ModDiscrimination)
            {
                // Same single-row layout as MCRResiduals, but the row header is the text of
                // cmbVector2's selected item.
                long colCount = yArr1.Length;
                Matrix newMat = new Matrix(plotProperties.header, matrixData.GetDataType(), 1, colCount);
                for (int i = 0; i < colCount; i++)
                {
                    newMat.SetElement(yArr1[i], 0, i);
                }
                object[] hdr1 = matrixData.GetHeaders(1, 0);
                newMat.SetHeaderCount(0, 1);
                newMat.SetHeaderCount(1, 1);
                newMat.SetHeader(0, 0, 0, cmbVector2.SelectedItem.ToString());
                newMat.SetHeaders(1, 0, hdr1);
                ((IMatrixViewer)grid).SetMatrix(newMat);
            }
            else if (plotType == PlotType.DOEAnalysis)
            {
                // colCount starts at the point count of dataSeries. Only a one-character selection
                // replaces it, so a longer selection keeps that point count.
                long colCount = dataSeries.PointData.Length;
                int varIndex = 0;
                int aux = 0;

                object[] headers = matrixData.GetHeaders(0, 0);
                string select = Convert.ToString(headers[((ToolStripComboBox)cmbNavigate).SelectedIndex]);

                Variable v1 = null;
                Variable v2 = null;

                // varIndex is the first header whose text equals the selected one. If none
                // matches, it stays 0.
                for (int p = 0; p < headers.Length; p++)
                {
                    if (select == headers[p].ToString())
                    {
                        varIndex = p;
                        break;
                    }
                }

                // A one-character selection gives one row. A numeric variable gets 2 columns when
                // cenCount is 0 and 3 otherwise; any other variable gets one column per level.
                if (select.Length == 1)
                {
                    rowCount = 1;
                    if (des.getVariable(select).getLeveltype() == LevelType.NUMERIC)
                    {
                        if (cenCount == 0)
                        {
                            colCount = 2;
                        }
                        else
                        {
                            colCount = 3;
                        }

                    }
                    else
                    {
                        colCount = des.getVariable(select).getLevelCount();
                    }
                }
                else
                {
                    // A longer selection is split into its first two characters, each naming a
                    // variable. The rows are the levels of the second variable.
                    v1 = des.getVariable(select.Substring(0, 1));
                    v2 = des.getVariable(select.Substring(1, 1));
                    rowCount = v2.getLevelCount();
                }


                Matrix newMat = new Matrix(plotProperties.header, matrixData.GetDataType(), rowCount, colCount);
                newMat.SetHeaderCount(0, 1);
                newMat.SetHeaderCount(1, 1);
                v1 = des.getVariable(select.Substring(0, 1));
                string[] labels = v1.getLevelNames();
                ArrayList levels = v1.getLevels();
                int x = 0;

                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < colCount; j++)
                    {
                        if (select.Length == 1)
                        {
                            // With cenCount 0, column 0 reads element 0 and column 1 reads element
                            // 2, so element 1 is skipped. With cenCount above 0, columns 0, 1 and
                            // 2 read elements 0, 1 and 2 directly.
                            if (cenCount == 0)
                            {
                                if (j == 1)
                                {
                                    x = 2;
                                }
                                else
                                {
                                    x = j;
                                }
                            }
                            else
                            {
                                x = j;
                            }


                            // The third index is the extra-combo selection. The value goes into
                            // the class field y.
                            y = matrixData.GetElement(varIndex, x, cmbExtra.SelectedIndex);
                        }
                        else
                        {
                            // Two-variable cells are laid out by column: if the second variable
                            // has 3 levels, row 1 and column 2 read element 1 + 2 × 3 = 7.
                            aux = i + j * v2.getLevelCount(); ;
                            y = matrixData.GetElement(varIndex, aux, cmbExtra.SelectedIndex);
                        }


                        newMat.SetElement(y, i, j);
                        // Two-variable column headers are the selection, two spaces, then the
                        // first variable's level name, or its level value when it has no names.
                        // One-character columns are numbered from 1.
                        if (select.Length > 1)
                        {
                            if(labels != null)
                                newMat.SetHeader(1, 0, j, select + "  " + labels[j]);
                            else
                                newMat.SetHeader(1, 0, j, select + "  " + levels[j]);
                        }
                        else
                        {
                            newMat.SetHeader(1, 0, j, Convert.ToString(j + 1));
                        }
                    }
                    // Row headers are set only for one-character selections; two-variable rows get
                    // none.
                    if (select.Length == 1)
                    {
                        newMat.SetHeader(0, 0, i, select);
                    }
                }
                ((IMatrixViewer)grid).SetMatrix(newMat);
            }
            else if (plotType == PlotType.DOEyresVsExp)
            {
                // Builds an rCount × 2 matrix from page cmbVector1.SelectedIndex. Column 0 of the
                // result comes from column 0 of the data, and column 1 from column 3.
                int rCount = Convert.ToInt32(matrixData.GetSize(0));
                Matrix yres = new Matrix("Residual vs. Experimental order", DataType.Real, rCount, 2);
                for (int i = 0; i < rCount; i++)
                {
                    // Column 0 holds the run order (Random Order, from 1), shown in the grid's
                    // order column.
                    double x = Convert.ToDouble(matrixData.GetElement(i, 0, cmbVector1.SelectedIndex));
                    y = matrixData.GetElement(i, 3, cmbVector1.SelectedIndex);
                    // A residual that cannot be converted becomes NaN, so one bad value does not
                    // stop the table from being built.
                    try
                    {
                        y = Convert.ToDouble(y);
                    }
                    catch
                    {
                        y = Double.NaN;
                    }
                    yres.SetElement(x, i, 0);
                    yres.SetElement(y, i, 1);
                }
                yres.SetHeaderCount(0, 1);
                yres.SetHeaderCount(1, 1);
                // Row headers are copied from matrixData, so the grid rows line up with the data
                // rows.
                yres.SetHeaders(0, 0, matrixData.GetHeaders(0, 0));
                yres.SetHeader(1, 0, 0, "Experimental order");
                yres.SetHeader(1, 0, 1, "Y-residual");
                ((IMatrixViewer)grid).SetMatrix(yres);
            }
            else if (plotType == PlotType.VarRes)
            {
                // VarRes passes the extra-combo index plus one as the third argument, together
                // with the navigation index.
                IMatrix mat = new MatrixTransWrapper(matrixData, null, (cmbExtra.SelectedIndex + 1).ToString(), ((ToolStripComboBox)cmbNavigate).SelectedIndex);
                ((IMatrixViewer)grid).SetMatrix(mat);
            }
            else if (plotType == PlotType.MLRPredAndMeasured)
            {
                // Stacks matrices by rows in a fixed order: calibration predictions if calStrip is
                // checked, validation predictions if valStrip is checked, then the measured Y,
                // which is always added.
                VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.OnRow);
                if (calStrip.Checked)
                    vMat.AddMatrix(new MatrixTransWrapper(yPredCal, null, (cmbExtra.SelectedIndex + 1).ToString(), true));
                if (valStrip.Checked)
                    vMat.AddMatrix(new MatrixTransWrapper(yPredVal, null, (cmbExtra.SelectedIndex + 1).ToString(), true));
                vMat.AddMatrix(new MatrixTransWrapper(yRaw, null, (cmbExtra.SelectedIndex + 1).ToString(), true));
                ((IMatrixViewer)grid).SetMatrix(vMat);
            }
            else if (plotType == PlotType.PredAndMeasured)
            {
                // Same stacking order as MLRPredAndMeasured. Here each predicted matrix is first
                // wrapped with the navigation index, then wrapped again.
                VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.OnRow);
                if (calStrip.Checked)
                    vMat.AddMatrix(new MatrixTransWrapper(new MatrixTransWrapper(yPredCal, null, (cmbExtra.SelectedIndex + 1).ToString(), ((ToolStripComboBox)cmbNavigate).SelectedIndex)));
                if (valStrip.Checked)
                    vMat.AddMatrix(new MatrixTransWrapper(new MatrixTransWrapper(yPredVal, null, (cmbExtra.SelectedIndex + 1).ToString(), ((ToolStripComboBox)cmbNavigate).SelectedIndex)));
                vMat.AddMatrix(new MatrixTransWrapper(yRaw, null, (cmbExtra.SelectedIndex + 1).ToString(), true));
                ((IMatrixViewer)grid).SetMatrix(vMat);
            }
            else if (plotType == PlotType.PredWithDev)
            {
                // Puts predicted Y and deviation side by side as columns. Each header includes the
                // navigation item, so a selected "Y1" gives "Predicted Y (Y1)".
                VirtualMatrix vMat = new VirtualMatrix(MatrixAttachType.OnColumn);
                string seriesHdr1 = "Predicted Y (" + ((ToolStripComboBox)cmbNavigate).SelectedItem + ")";
                string seriesHdr2 = "Y-deviation (" + ((ToolStripComboBox)cmbNavigate).SelectedItem + ")";
                MatrixWrapperHelper m1 = new MatrixWrapperHelper(seriesHdr1, yPredMatrix, null, (cmbExtra.SelectedIndex + 1).ToString(), ((ToolStripComboBox)cmbNavigate).SelectedIndex);
                MatrixWrapperHelper m2 = new MatrixWrapperHelper(seriesHdr2, yDevMatrix, null, (cmbExtra.SelectedIndex + 1).ToString(), ((ToolStripComboBox)cmbNavigate).SelectedIndex);
                vMat.AddMatrix(m1);
                vMat.AddMatrix(m2);
                ((IMatrixViewer)grid).SetMatrix(vMat);
            }
            else
            {
                // When a navigation combo exists, matrixData is shown only if the combo has items.
                // When there is no combo, the base class fills the grid.
                if (cmbNavigate != null)
                {
                    if (((ToolStripComboBox)cmbNavigate).Items.Count > 0 && grid!= null)
                        ((IMatrixViewer)grid).SetMatrix(matrixData);
                }
                else
                {
                    base.SetNumericalGridData();
                }

            }
        }
    }
}
