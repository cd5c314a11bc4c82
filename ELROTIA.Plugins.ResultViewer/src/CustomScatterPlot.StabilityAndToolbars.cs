/*
 * Builds and clears the stability overlay on the scatter chart, and creates the extra tool strips
 * and combo boxes that drive the plot. AddStabilitySeries first calls RemoveStabilitySeries to
 * strip every series after the base data. Then, when the stability button is checked, it appends
 * one line series per slice of the third dimension of the rotated matrix or matrices, slicing by
 * plot type and by the X/Y buttons. The toolbar builders create the buttons and wire their
 * handlers. The cal/val handlers keep at least one of the two checked, and the combo handlers
 * share the cmbFocused flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;
using ELROTIA.Plugins.MatrixViewer;
using ELROTIA.Interfaces;
using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;

namespace ELROTIA.Plugins.ResultViewer
{
    public partial class CustomScatterPlot : FlexScatterPlot
    {
        /// <summary>
        /// Rebuilds the stability overlay from scratch. Old overlay series are cleared first, so
        /// repeated calls never stack duplicates. Then, if the stability button is checked and the
        /// needed rotated matrices exist, one series per third-dimension slice is appended, with
        /// points taken at the columns selected in cmbColumnX and cmbColumnY. Line pattern,
        /// thickness, symbol shape and size come from plotProperties.
        /// </summary>
        private void AddStabilitySeries()
        {
            // Clear the seres added for HotT2 limit or for Stability plot
            RemoveStabilitySeries();

            // Add the stability overlay
            if (strpStability.Checked)
            {
                // Either the single rotated matrix (scores or loadings) or both the X and Y
                // rotated matrices must exist; otherwise no series are added and only the
                // numerical output step below runs.
                if (rotatedMatrix != null || (rotatedXMatrix != null && rotatedYMatrix != null))
                {// The rotated matrix contains the data for the lines (usually 10)
                    
                    if (plotType == PlotType.Scores || plotType == PlotType.Loadings) // needs to work for the score plot or the loadings overlay
                    {
                        // The third dimension of rotatedMatrix counts the overlay series: k walks
                        // each slice and adds one chart series for it, so a matrix of size [n, c,
                        // 10] yields 10 new series after the base data.
                        for (int iSeriesCount = (int)rotatedMatrix.GetSize(2), k = 0; k < iSeriesCount; k++)
                        {
                            // New series land after the base series, which is exactly the range
                            // RemoveStabilitySeries clears on the next call.
                            ChartDataSeries chartData = flexChart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
                            chartData.LineStyle.Pattern = plotProperties.linePattern;
                            chartData.LineStyle.Thickness = plotProperties.lineThickness;
                            chartData.SymbolStyle.Shape = plotProperties.symbolPattern;
                            chartData.SymbolStyle.Size = plotProperties.symbolSize;
                            // Overlay symbols are always green with a black outline, whatever the
                            // plot properties say.
                            chartData.SymbolStyle.OutlineColor = Color.Black;
                            chartData.SymbolStyle.Color = Color.Green;
                            chartData.PlotFilter = 1.0f;
                            chartData.PlotFilterMethod = PlotFilterMethodEnum.Default;

                            object dataX = null;
                            object dataY = null;
                            // rowCount is a shared field and is overwritten here with the row
                            // count of matrixData. Each series gets that many points, one per row.
                            rowCount = matrixData.GetSize(0);
                            double[] arrX = new double[rowCount];
                            double[] arrY = new double[rowCount];
                            for (long i = 0; i < rowCount; i++)
                            {
                                try
                                {
                                    // Get the point values 
                                    if (plotType == PlotType.Scores)
                                    {
                                        // For scores the point index i is the first dimension and
                                        // the chosen combo column the second, so point i of series
                                        // k is (rotated[i, colX, k], rotated[i, colY, k]).
                                        dataX = rotatedMatrix.GetElement(i, cmbColumnX.SelectedIndex, k);
                                        dataY = rotatedMatrix.GetElement(i, cmbColumnY.SelectedIndex, k);
                                    }
                                    else if (plotType == PlotType.Loadings)
                                    {
                                        // Loadings are indexed the other way round: the column
                                        // chosen in the combo is the first index and the variable
                                        // i the second.
                                        dataX = rotatedMatrix.GetElement(cmbColumnX.SelectedIndex, i, k);
                                        dataY = rotatedMatrix.GetElement(cmbColumnY.SelectedIndex, i, k);
                                    }
                                    arrX[i] = Convert.ToDouble(dataX);
                                    arrY[i] = Convert.ToDouble(dataY);
                                }
                                catch
                                {
                                    // Any failure to read or convert an element, such as an index
                                    // outside the slice or a non-numeric value, stores the chart's
                                    // Hole value for both coordinates. That point is left out
                                    // instead of aborting the whole series.
                                    arrX[i] = flexChart.ChartGroups[0].ChartData.Hole;
                                    arrY[i] = flexChart.ChartGroups[0].ChartData.Hole;
                                }
                            }
                            // Both arrays are filled for every row before being handed to the
                            // series, so X and Y always have the same length.
                            chartData.X.CopyDataIn(arrX);
                            chartData.Y.CopyDataIn(arrY);
                        }
                    }
                    else if (plotTypeXYLoadings) //Add plot lines to X and Y Loading plot
                    {
                        // The X and Y buttons decide which rotated matrix feeds the overlay. With
                        // both checked, X-variable series are added first and Y-variable series
                        // after them. With one checked, only that one is added. With neither
                        // checked, nothing is added.
                        if (xStrip.Checked && yStrip.Checked)
                        {
                            for (int iSeriesCount = (int)rotatedXMatrix.GetSize(2), k = 0; k < iSeriesCount; k++)
                            {
                                ChartDataSeries chartData = flexChart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
                                chartData.LineStyle.Pattern = plotProperties.linePattern;
                                chartData.LineStyle.Thickness = plotProperties.lineThickness;
                                chartData.SymbolStyle.Shape = plotProperties.symbolPattern;
                                chartData.SymbolStyle.Size = plotProperties.symbolSize;
                                chartData.SymbolStyle.OutlineColor = Color.Black;
                                chartData.SymbolStyle.Color = Color.Green;
                                chartData.PlotFilter = 1.0f;
                                chartData.PlotFilterMethod = PlotFilterMethodEnum.Default;

                                object dataX = null;
                                object dataY = null;
                                // For the X-loadings overlay, the number of points per series
                                // comes from the rows of xMatrix.
                                rowCount = xMatrix.GetSize(0);
                                double[] arrX = new double[rowCount];
                                double[] arrY = new double[rowCount];
                                for (long i = 0; i < rowCount; i++)
                                {
                                    try
                                    {
                                        // As with plain loadings, the selected column is the first
                                        // index and variable i the second.
                                        dataX = rotatedXMatrix.GetElement(cmbColumnX.SelectedIndex, i, k);
                                        dataY = rotatedXMatrix.GetElement(cmbColumnY.SelectedIndex, i, k);
                                        arrX[i] = Convert.ToDouble(dataX);
                                        arrY[i] = Convert.ToDouble(dataY);
                                    }
                                    catch
                                    {
                                        arrX[i] = flexChart.ChartGroups[0].ChartData.Hole;
                                        arrY[i] = flexChart.ChartGroups[0].ChartData.Hole;
                                    }
                                }
                                chartData.X.CopyDataIn(arrX);
                                chartData.Y.CopyDataIn(arrY);
                            }

                            // Y-variable series follow the X-variable ones, each sized by the rows
                            // of yMatrix, so the overlay ends with all X series then all Y series.
                            for (int iSeriesCount = (int)rotatedYMatrix.GetSize(2), k = 0; k < iSeriesCount; k++)
                            {
                                ChartDataSeries chartData = flexChart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
                                chartData.LineStyle.Pattern = plotProperties.linePattern;
                                chartData.LineStyle.Thickness = plotProperties.lineThickness;
                                chartData.SymbolStyle.Shape = plotProperties.symbolPattern;
                                chartData.SymbolStyle.Size = plotProperties.symbolSize;
                                chartData.SymbolStyle.OutlineColor = Color.Black;
                                chartData.SymbolStyle.Color = Color.Green;
                                chartData.PlotFilter = 1.0f;
                                chartData.PlotFilterMethod = PlotFilterMethodEnum.Default;

                                object dataX = null;
                                object dataY = null;
                                rowCount = yMatrix.GetSize(0);
                                double[] arrX = new double[rowCount];
                                double[] arrY = new double[rowCount];
                                for (long i = 0; i < rowCount; i++)
                                {
                                    try
                                    {
                                        dataX = rotatedYMatrix.GetElement(cmbColumnX.SelectedIndex, i, k);
                                        dataY = rotatedYMatrix.GetElement(cmbColumnY.SelectedIndex, i, k);
                                        arrX[i] = Convert.ToDouble(dataX);
                                        arrY[i] = Convert.ToDouble(dataY);
                                    }
                                    catch
                                    {
                                        arrX[i] = flexChart.ChartGroups[0].ChartData.Hole;
                                        arrY[i] = flexChart.ChartGroups[0].ChartData.Hole;
                                    }
                                }
                                chartData.X.CopyDataIn(arrX);
                                chartData.Y.CopyDataIn(arrY);
                            }
                        }
                        else if (xStrip.Checked && !yStrip.Checked)
                        {
                            // Only X variables shown: the same X overlay as in the branch above,
                            // without the Y part.
                            for (int iSeriesCount = (int)rotatedXMatrix.GetSize(2), k = 0; k < iSeriesCount; k++)
                            {
                                ChartDataSeries chartData = flexChart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
                                chartData.LineStyle.Pattern = plotProperties.linePattern;
                                chartData.LineStyle.Thickness = plotProperties.lineThickness;
                                chartData.SymbolStyle.Shape = plotProperties.symbolPattern;
                                chartData.SymbolStyle.Size = plotProperties.symbolSize;
                                chartData.SymbolStyle.OutlineColor = Color.Black;
                                chartData.SymbolStyle.Color = Color.Green;
                                chartData.PlotFilter = 1.0f;
                                chartData.PlotFilterMethod = PlotFilterMethodEnum.Default;

                                object dataX = null;
                                object dataY = null;
                                rowCount = xMatrix.GetSize(0);
                                double[] arrX = new double[rowCount];
                                double[] arrY = new double[rowCount];
                                for (long i = 0; i < rowCount; i++)
                                {
                                    try
                                    {
                                        dataX = rotatedXMatrix.GetElement(cmbColumnX.SelectedIndex, i, k);
                                        dataY = rotatedXMatrix.GetElement(cmbColumnY.SelectedIndex, i, k);
                                        arrX[i] = Convert.ToDouble(dataX);
                                        arrY[i] = Convert.ToDouble(dataY);
                                    }
                                    catch
                                    {
                                        arrX[i] = flexChart.ChartGroups[0].ChartData.Hole;
                                        arrY[i] = flexChart.ChartGroups[0].ChartData.Hole;
                                    }
                                }
                                chartData.X.CopyDataIn(arrX);
                                chartData.Y.CopyDataIn(arrY);
                            }
                        }
                        else if (!xStrip.Checked && yStrip.Checked)
                        {
                            // Only Y variables shown: points come from rotatedYMatrix with rows
                            // counted from yMatrix, while the series count is read from the third
                            // dimension of rotatedXMatrix.
                            for (int iSeriesCount = (int)rotatedXMatrix.GetSize(2), k = 0; k < iSeriesCount; k++)
                            {
                                ChartDataSeries chartData = flexChart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
                                chartData.LineStyle.Pattern = plotProperties.linePattern;
                                chartData.LineStyle.Thickness = plotProperties.lineThickness;
                                chartData.SymbolStyle.Shape = plotProperties.symbolPattern;
                                chartData.SymbolStyle.Size = plotProperties.symbolSize;
                                chartData.SymbolStyle.OutlineColor = Color.Black;
                                chartData.SymbolStyle.Color = Color.Green;
                                chartData.PlotFilter = 1.0f;
                                chartData.PlotFilterMethod = PlotFilterMethodEnum.Default;

                                object dataX = null;
                                object dataY = null;
                                rowCount = yMatrix.GetSize(0);
                                double[] arrX = new double[rowCount];
                                double[] arrY = new double[rowCount];
                                for (long i = 0; i < rowCount; i++)
                                {
                                    try
                                    {
                                        dataX = rotatedYMatrix.GetElement(cmbColumnX.SelectedIndex, i, k);
                                        dataY = rotatedYMatrix.GetElement(cmbColumnY.SelectedIndex, i, k);
                                        arrX[i] = Convert.ToDouble(dataX);
                                        arrY[i] = Convert.ToDouble(dataY);
                                    }
                                    catch
                                    {
                                        arrX[i] = flexChart.ChartGroups[0].ChartData.Hole;
                                        arrY[i] = flexChart.ChartGroups[0].ChartData.Hole;
                                    }
                                }
                                chartData.X.CopyDataIn(arrX);
                                chartData.Y.CopyDataIn(arrY);
                            }
                        }
                    }
                }
            }

            // Set the numerical output
            if (strpNumerical.Checked)
            {
                // The numerical grid is refreshed after the series change so it matches the
                // current overlay; RemoveStabilitySeries already refreshed it once at the start of
                // this method under the same condition.
                SetNumericalGridData();
            }
        }

        /// <summary>
        /// Removes every chart series after the base data, keeping index 0, or indices 0 and 1 when
        /// an X/Y loadings plot shows both X and Y variables. RemoveAt always targets startIndex
        /// and later series shift down after each removal, so the loop runs iCount − startIndex
        /// times and clears the tail. Example: 12 series with startIndex 2 gives 10 removals at
        /// index 2, leaving 2.
        /// </summary>
        private void RemoveStabilitySeries()
        {
            int startIndex = 1;
            if (plotTypeXYLoadings && xStrip.Checked && yStrip.Checked)
            {
                startIndex = 2;
            }
            int iCount = (flexChart.ChartGroups[0].ChartData.SeriesList.Count);
            // With zero or one series there is nothing to remove; when startIndex is 2 and only 2
            // series exist, the loop body never runs.
            if (iCount > 1)//clear the data from the HoT2 plot data
            {
                for (int k = startIndex; k < iCount; k++)
                {
                    flexChart.ChartGroups[0].ChartData.SeriesList.RemoveAt(startIndex);
                }
            }
            // Set the numerical output
            if (strpNumerical.Checked)
            {
                SetNumericalGridData();
            }
        }

        /// <summary>
        /// Swaps yMatrix and y1Matrix, then rebuilds the plot with SetMatrix. The axis indices and
        /// header are read before the rebuild and written back after it, so the chosen columns and
        /// title are reapplied whatever SetMatrix does to them. Calling it twice restores the
        /// original pairing.
        /// </summary>
        private void ToggleResidualAndExplainedMatrix()
        {
            IMatrix tempM = yMatrix;
            yMatrix = y1Matrix;
            y1Matrix = tempM;
            int iIndx = this.GetXAxisIndex();
            int jIndx = this.GetYAxisIndex();
            string strTitle = plotProperties.header;
            SetMatrix(xMatrix, yMatrix, y1Matrix);
            SetPlotTitle(strTitle);
            this.SetXAxisIndex(iIndx);
            this.SetYAxisIndex(jIndx);
            // The scale is reset because the swapped matrix can cover a different value range than
            // the one shown before.
            ResetToAutoScale();
        }

        /// <summary>
        /// Extends the base navigation strip. Loadings-style plots (plain, X/Y, LPLS and LPLS
        /// correlation) get correlation-loadings and stability buttons on strpNavigate. Score
        /// plots, and bi-plots with a Hotelling T² limit, get a separate hotT2EllipseToolbar
        /// holding the stability and T² ellipse buttons. The loadings test comes first, so it wins
        /// when both conditions hold.
        /// </summary>
        protected override void CreateNavigationToolStrip()
        {
            base.CreateNavigationToolStrip();
            
            if (plotType == PlotType.Loadings || plotTypeXYLoadings || plotTypeLPLS || plotTypeLPLSCorr)
            {
                // Add the correlation loading toggler
                strpCorr = new ToolStripButton(
                    null, FlexPlotResources.correlation_loadings_24, CorrelationLoadings_OnClick);
                strpCorr.ToolTipText = "Correlation Loadings";
                strpCorr.Name = "strpCorr";
                // Enabled only when correlation loadings exist, either the single matrix or both
                // the X and Y matrices.
                if (corrLoadMatrix != null || (corrXLoadMatrix != null && corrYLoadMatrix != null))
                    strpCorr.Enabled = true;
                else
                    strpCorr.Enabled = false;
                strpNavigate.Items.Add(strpCorr);

                // Add the stability plot of the row in question
                strpStability = new ToolStripButton(
                    null, FlexPlotResources.stability_plot_24, strpStability_OnClick);
                strpStability.ToolTipText = "Stability plot";
                strpStability.Name = "strpStability";
                // Same test AddStabilitySeries uses to decide whether an overlay can be drawn.
                if (rotatedMatrix != null || (rotatedXMatrix != null && rotatedYMatrix != null))
                    strpStability.Enabled = true;
                else
                    strpStability.Enabled = false;
                strpNavigate.Items.Add(strpStability);
            }
            else if (plotType == PlotType.Scores || (plotTypeBi && hotT2Limit != null))
            {
                // This strip is created but not added to strpNavigate here, so its buttons stay
                // apart from the navigation items.
                hotT2EllipseToolbar = new ToolStrip();
                hotT2EllipseToolbar.Name = "hotT2EllipseToolbar";
                hotT2EllipseToolbar.GripStyle = ToolStripGripStyle.Visible;
                hotT2EllipseToolbar.CanOverflow = true;

                // Add the stability plot of the row in question
                strpStability = new ToolStripButton(
                   null, FlexPlotResources.stability_plot_24, strpStability_OnClick);
                strpStability.ToolTipText = "Stability plot";
                strpStability.Name = "strpStability";
                // Only the single rotated matrix counts here, since the score branch of
                // AddStabilitySeries reads rotatedMatrix alone.
                if (rotatedMatrix == null)
                    strpStability.Enabled = false;
                else
                    strpStability.Enabled = true;
                hotT2EllipseToolbar.Items.Add(strpStability);

                //This button shows the Hotelling T2 ellipse
                strphotT2 = new ToolStripButton(null, FlexPlotResources.HotT2Ellipse, HotellingT2Ellipse_OnClick);
                strphotT2.ToolTipText = "Hotelling T² ellipse";
                strphotT2.Name = "strphotT2";
                // Unlike the stability button, the ellipse button is enabled without checking for
                // any matrix.
                strphotT2.Enabled = true;
                hotT2EllipseToolbar.Items.Add(strphotT2);
            }
        }

        /// <summary>
        /// Creates classToolbar with three drop-down-list combo boxes: significance, plus two
        /// vector selectors that share one set of handlers. The DropDownList style limits input to
        /// listed items. No items are added here, so each combo starts empty with SelectedIndex -1.
        /// </summary>
        private void CreateClassificationToolbar()
        {
            // Create classToolbar
            classToolbar = new ToolStrip();
            classToolbar.GripStyle = ToolStripGripStyle.Hidden;

            //Create cmbSignificance
            cmbSignificance = new ToolStripComboBox();
            cmbSignificance.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbSignificance.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSignificance.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbSignificance.Size = new Size(20, 20);
            // The mouse, drop-down and focus events only maintain cmbFocused; the selection change
            // is the one handler that redraws.
            cmbSignificance.MouseEnter += cmbSignificance_MouseEnter;
            cmbSignificance.MouseLeave += cmbSignificance_MouseLeave;
            cmbSignificance.SelectedIndexChanged += cmbSignificance_SelectedIndexChanged;
            cmbSignificance.DropDown += cmbSignificance_DropDown;
            cmbSignificance.DropDownClosed += cmbSignificance_DropDownClosed;
            cmbSignificance.Enter += cmbSignificance_Enter;
            cmbSignificance.Leave += cmbSignificance_Leave;
            classToolbar.Items.Add(cmbSignificance);

            //Create cmbVector1
            cmbVector1 = new ToolStripComboBox();
            cmbVector1.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbVector1.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbVector1.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbVector1.Size = new Size(20, 20);
            cmbVector1.MouseEnter += Vector_MouseEnter;
            cmbVector1.MouseLeave += Vector_MouseLeave;
            // Both vector combos route changes to Vector_SelectedIndexChanged, which reads both
            // selections. Changing either one redraws with the current pair.
            cmbVector1.SelectedIndexChanged += Vector_SelectedIndexChanged;
            cmbVector1.DropDown += Vector_DropDown;
            cmbVector1.DropDownClosed += Vector_DropDownClosed;
            cmbVector1.Enter += Vector_Enter;
            cmbVector1.Leave += Vector_Leave;
            classToolbar.Items.Add(cmbVector1);

            // Create cmbVector2
            cmbVector2 = new ToolStripComboBox();
            cmbVector2.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbVector2.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbVector2.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbVector2.Size = new Size(20, 20);
            cmbVector2.MouseEnter += Vector_MouseEnter;
            cmbVector2.MouseLeave += Vector_MouseLeave;
            cmbVector2.SelectedIndexChanged += Vector_SelectedIndexChanged;
            cmbVector2.DropDown += Vector_DropDown;
            cmbVector2.DropDownClosed += Vector_DropDownClosed;
            cmbVector2.Enter += Vector_Enter;
            cmbVector2.Leave += Vector_Leave;
            classToolbar.Items.Add(cmbVector2);
        }

        /// <summary>
        /// Recomputes the significance-dependent values, then rescales only when a critical F
        /// matrix exists.
        /// </summary>
        private void cmbSignificance_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSignificanceVars();
            if (critFMatrix != null)
            {
                ResetToAutoScale();
            }
        }

        private void cmbSignificance_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        /// <summary>
        /// Focus goes back to the chart when the list closes, yet cmbFocused stays true until the
        /// combo reports Leave or MouseLeave.
        /// </summary>
        private void cmbSignificance_DropDownClosed(object sender, EventArgs e)
        {
            flexChart.Focus();
            cmbFocused = true;
        }

        private void cmbSignificance_Leave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbSignificance_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        private void cmbSignificance_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbSignificance_MouseEnter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        /// <summary>
        /// Reacts according to the plot type; for any other type a vector change does nothing.
        /// </summary>
        private void Vector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (plotTypeCoomans)
            {
                // The Coomans plot needs both vectors selected; while either is -1 the plot is
                // left unchanged.
                if (cmbVector1.SelectedIndex != -1 && cmbVector2.SelectedIndex != -1)
                {
                    SetCoomansPlot();
                }
            }
            else if (plotTypeSIvsHI)
            {
                // In the SIvsHI case, cmbVector1 picks which matrix from matList becomes
                // matrixData, and the X column list is rebuilt from that matrix. With several
                // items the last is selected, for example 4 items gives index 3; otherwise index 0
                // is chosen.
                cmbColumnX.Items.Clear();
                matrixData = matList[cmbVector1.SelectedIndex];
                FillCombo(matList[cmbVector1.SelectedIndex], cmbColumnX, 1);
                if (cmbColumnX.Items.Count > 1)
                    cmbColumnX.SelectedIndex = cmbColumnX.Items.Count - 1;
                else
                    cmbColumnX.SelectedIndex = 0;
                ChangePlotColumns();

                // Significance values and axis texts are updated after the columns change, so they
                // describe the newly chosen matrix.
                SetSignificanceVars();
                SetSIvsHIAxisText();
            }
            else if (plotTypeYResvsYPredDOE)
            {
                ChangePlotColumns();
            }
        }

        void Vector_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        private void Vector_DropDownClosed(object sender, EventArgs e)
        {
            this.flexChart.Focus();
            cmbFocused = true;
        }

        private void Vector_Leave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        void Vector_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void Vector_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        void Vector_MouseEnter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        /// <summary>
        /// Builds addToolbar with three groups split by separators: calibration/validation,
        /// explained/residuals and X/Y variables. Initial states: cal and val both checked,
        /// residuals checked and explained not, Y checked and X not. AddStabilitySeries and
        /// RemoveStabilitySeries read the X/Y states.
        /// </summary>
        private void CreateAdditionalToolbar()
        {
            // Create addToolbar
            addToolbar = new ToolStrip();
            addToolbar.GripStyle = ToolStripGripStyle.Hidden;

            calStrip = new ToolStripButton();
            calStrip.Image = FlexPlotResources.cal.ToBitmap();
            calStrip.ToolTipText = "Calibration";
            calStrip.Name = "strpCal";
            calStrip.Click += calStrip_Click;
            // CheckOnClick is off, so calStrip_Click alone decides the checked state.
            calStrip.CheckOnClick = false;
            calStrip.Checked = true;
            calStrip.Enabled = true;
            addToolbar.Items.Add(calStrip);

            valStrip = new ToolStripButton();
            valStrip.Image = FlexPlotResources.val.ToBitmap();
            valStrip.ToolTipText = "Validation";
            valStrip.Name = "strpVal";
            valStrip.Click += valStrip_Click;
            valStrip.CheckOnClick = false;
            valStrip.Checked = true;
            valStrip.Enabled = true;
            addToolbar.Items.Add(valStrip);

            addToolbar.Items.Add(new ToolStripSeparator());

            explStrip = new ToolStripButton();
            explStrip.Image = FlexPlotResources.E_16.ToBitmap();
            explStrip.ToolTipText = "Explained";
            explStrip.Name = "Explained";
            explStrip.Click += explStrip_Click;
            // Explained and residuals start in opposite states, with residuals checked.
            explStrip.Checked = false;
            explStrip.Enabled = true;
            addToolbar.Items.Add(explStrip);

            residualStrip = new ToolStripButton();
            residualStrip.Image = FlexPlotResources.R_16.ToBitmap();
            residualStrip.ToolTipText = "Residuals";
            residualStrip.Name = "Residuals";
            residualStrip.Click += residualStrip_OnClick;
            residualStrip.Checked = true;
            residualStrip.Enabled = true;
            addToolbar.Items.Add(residualStrip);

            addToolbar.Items.Add(new ToolStripSeparator());

            xStrip = new ToolStripButton();
            xStrip.Image = FlexPlotResources.X_16.ToBitmap();
            xStrip.ToolTipText = "X-Variables";
            xStrip.Name = "X";
            xStrip.Click += xStrip_Click;
            // With X unchecked and Y checked, an X/Y loadings stability overlay draws only
            // Y-variable series, and RemoveStabilitySeries keeps a single base series.
            xStrip.Checked = false;
            xStrip.Enabled = true;
            addToolbar.Items.Add(xStrip);

            yStrip = new ToolStripButton();
            yStrip.Image = FlexPlotResources.Y_16.ToBitmap();
            yStrip.ToolTipText = "Y-Variables";
            yStrip.Name = "Y";
            yStrip.Click += yStrip_Click;
            yStrip.Checked = true;
            yStrip.Enabled = true;
            addToolbar.Items.Add(yStrip);
        }

        /// <summary>
        /// Toggles calibration only while validation is checked, so at least one of the two stays
        /// on. Both on: cal goes off. Cal off and val on: cal goes on. Cal on and val off: nothing
        /// happens. Each change redraws through ChangePlotColumns.
        /// </summary>
        void calStrip_Click(object sender, EventArgs e)
        {
            if (calStrip.Checked && valStrip.Checked)
            {
                calStrip.Checked = false;
                ChangePlotColumns();
            }
            else if (!calStrip.Checked && valStrip.Checked)
            {
                calStrip.Checked = true;
                ChangePlotColumns();
            }
        }

        /// <summary>
        /// Mirror of calStrip_Click with the roles swapped: validation can be switched off only
        /// while calibration stays on.
        /// </summary>
        void valStrip_Click(object sender, EventArgs e)
        {
            if (valStrip.Checked && calStrip.Checked)
            {
                valStrip.Checked = false;
                ChangePlotColumns();
            }
            else if (!valStrip.Checked && calStrip.Checked)
            {
                valStrip.Checked = true;
                ChangePlotColumns();
            }
        }
    }
}
