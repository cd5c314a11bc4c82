/*
 * Draws a normal probability plot of residuals on a chart control, in one of three modes. Through
 * SetMatrix or SetMatrixPatterns, ChangePlotColumns takes one column of a three-dimensional
 * matrix, sorts its non-NaN values and plots them against the plotting positions 100·(i−0.5)/n,
 * while GetRowHeaders puts the point labels in the same order. SetMatrixMLR instead passes whole
 * matrices to the base plot, and a Yr/Sr toolbar switches between the two matrices it was given.
 * SetMatrixYresidualDOE fills a navigation combo from a diagnostics matrix; each change of that
 * selection builds a one-column Y-residual matrix and passes it to the base plot. The two mode
 * flags decide whether the overrides run their own logic or defer to the base class.
 */
using C1.Win.C1Chart;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace ELROTIA.Plugins.ResultViewer
{
    using Matrix = ELROTIA.Interfaces.Matrix;

    public class CustomCNDPlot : FlexCNDPlot
    {
        /// <summary>
        /// Toolbar holding the Y-residual and studentized-residual buttons; built once by
        /// CreateYrSrToolbar and reused afterwards.
        /// </summary>
        private ToolStrip addToolbar;
        /// <summary>
        /// Toolbar with the back/next arrows and the response combo; it is only created in
        /// Y-residual DOE mode.
        /// </summary>
        private ToolStrip navToolbar;
        protected ToolStripComboBox cmbNavigate;
        /// <summary>
        /// Set by SetMatrixMLR; nothing in this class clears it, so later clicks and redraws keep
        /// deferring to the base plot.
        /// </summary>
        private bool plotTypeMLR;
        /// <summary>
        /// Set by SetMatrixYresidualDOE; while true, redraws, grid data and selection go through
        /// the navigation combo or the base class.
        /// </summary>
        private bool plotTypeYresidualDOE;
        private ToolStripButton yrStrip;
        private ToolStripButton srStrip;
        private ToolStripButton xback;
        private ToolStripButton xnext;
        /// <summary>
        /// The matrix shown when the Y-residual button is checked. matStud below is the one shown
        /// for studentized residuals.
        /// </summary>
        private IMatrix matFiy;
        private IMatrix matStud;

        public override bool SetMatrix(IMatrix matrix)
        {
            // Rejects null input, any matrix that is not three-dimensional or has no rows, and
            // Bit, Byte or Char data. The chart is emptied and false is returned, so the previous
            // plot is not left on screen.
            if (matrix == null || matrix.GetDimensionCount() != 3 || matrix.GetSize(0) <= 0 || matrix.GetDataType() == DataType.Bit || matrix.GetDataType() == DataType.Byte || matrix.GetDataType() == DataType.Char)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return false;
            }

            this.CreateMenuAndToolbars();

            // The scatter-plot extras are added only on the first successful call;
            // navigationToolbarCreated stops them from being added again on later calls.
            if (!navigationToolbarCreated)
            {
                AddScatterPlotSpecifics();
                navigationToolbarCreated = true;
            }

            labelX.Text = "Variables:";
            labelY.Text = "PCs:";

            matrixData = matrix;
            DisableCreateRange();

            // The Y axis gets no automatic ticks because its values are percent plotting
            // positions; annotation is set to Values later in ChangePlotColumns.
            flexChart.Header.Visible = false;
            flexChart.ChartArea.AxisX.GridMajor.Visible = true;
            flexChart.ChartArea.AxisX.GridMajor.Color = Color.Black;
            flexChart.ChartArea.AxisX.GridMajor.Pattern = LinePatternEnum.Solid;
            flexChart.ChartArea.AxisY.AutoMajor = false;
            flexChart.ChartArea.AxisY.AutoMinor = false;
            flexChart.ChartArea.AxisY.TickMajor = TickMarksEnum.None;
            flexChart.ChartArea.AxisY.TickMinor = TickMarksEnum.None;
            flexChart.ChartArea.PlotArea.Boxed = true;

            // For more than 1000 rows the point-value option is set to 0.
            if (matrixData.GetSize(0) > 1000)
            {
                showPointValueOption = 0;
            }

            cmbColumnX.Enabled = true;
            cmbColumnY.Visible = true;
            cmbColumnX.Items.Clear();

            // The X list is cleared a second time together with the Y list, so both combos start
            // empty before they are filled.
            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();

            FillCombo(matrixData, cmbColumnX);
            FillComboPredVsMeasured(matrixData, cmbColumnY);

            // The first entry of each combo is selected by default; an empty combo keeps index -1,
            // and ChangePlotColumns then returns without plotting.
            if (cmbColumnX.Items.Count > 0)
            {
                cmbColumnX.SelectedIndex = 0;
            }

            if (cmbColumnY.Items.Count > 0)
            {
                cmbColumnY.SelectedIndex = 0;
            }

            this.ResetToolbox();
            strpNormal.Checked = true;
            this.Mode_Normal();

            return true;
        }

        /// <summary>
        /// Adds this class's toolbars to the base list. The Yr/Sr toolbar is appended at the end,
        /// and the navigation toolbar is placed third when at least three toolbars already exist.
        /// </summary>
        public override List<ToolStrip> GetToolBars()
        {
            List<ToolStrip> tsList = base.GetToolBars();

            if (addToolbar != null)
            {
                addToolbar.Text = "Navigation";
                addToolbar.GripStyle = ToolStripGripStyle.Visible;
                tsList.Add(addToolbar);
            }

            if (navToolbar != null)
            {
                strpNavigate.Visible = true;
                navToolbar.Text = "Navigate";
                navToolbar.Name = "strpNavigation";
                navToolbar.GripStyle = ToolStripGripStyle.Visible;

                if (tsList.Count >= 3)
                {
                    tsList.Insert(2, navToolbar);
                }
                else
                {
                    tsList.Add(navToolbar);
                }
            }

            return tsList;
        }

        /// <summary>
        /// Returns early if the toolbar already exists, so the checked state of the buttons
        /// survives repeated SetMatrixMLR or SetMatrixPatterns calls.
        /// </summary>
        private void CreateYrSrToolbar()
        {
            if (addToolbar != null)
            {
                return;
            }

            addToolbar = new ToolStrip();
            addToolbar.GripStyle = ToolStripGripStyle.Hidden;
            addToolbar.Name = "strpYrSrToolstrip";

            yrStrip = new ToolStripButton();
            yrStrip.ToolTipText = "Y-Residuals";
            yrStrip.Image = FlexPlotResources.yr_24;
            yrStrip.Name = "strpYr";
            yrStrip.Click += new EventHandler(yrStrip_Click);
            // CheckOnClick is off because the click handlers set the checked state themselves. The
            // two buttons act as a pair in which exactly one is checked, and Y-residuals are
            // checked at the start.
            yrStrip.CheckOnClick = false;
            yrStrip.Checked = true;
            yrStrip.Enabled = true;
            addToolbar.Items.Add(yrStrip);

            srStrip = new ToolStripButton();
            srStrip.Image = FlexPlotResources.sr_24;
            srStrip.ToolTipText = "Studentized Residuals";
            srStrip.Name = "strpSr";
            srStrip.Click += new EventHandler(srStrip_Click);
            srStrip.CheckOnClick = false;
            srStrip.Checked = false;
            srStrip.Enabled = true;
            addToolbar.Items.Add(srStrip);
        }

        /// <summary>
        /// There is no guard here: each call builds a new toolbar, arrow buttons and combo, and
        /// replaces the previous references.
        /// </summary>
        private void CreateNavigationToolbar()
        {
            navToolbar = new ToolStrip();
            navToolbar.GripStyle = ToolStripGripStyle.Hidden;

            xback = new ToolStripButton(null, FlexPlotResources.ArrowLeft_24, new EventHandler(XBack_OnClick));
            xback.ToolTipText = "Previous";
            xback.Name = "sXBack";
            xback.Enabled = true;
            navToolbar.Items.Add(xback);

            cmbNavigate = new ToolStripComboBox();
            cmbNavigate.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbNavigate.DropDownStyle = ComboBoxStyle.DropDownList; ;
            cmbNavigate.AutoCompleteSource = AutoCompleteSource.ListItems;
            // Changes to the combo's selection drive the plot through
            // cmbNavigate_SelectedIndexChanged; the focus and mouse handlers only update
            // cmbFocused.
            cmbNavigate.Size = new System.Drawing.Size(20, 20);
            cmbNavigate.MouseEnter += new EventHandler(this.cmbNavigate_MouseEnter);
            cmbNavigate.MouseLeave += new EventHandler(this.cmbNavigate_MouseLeave);
            cmbNavigate.SelectedIndexChanged += new EventHandler(this.cmbNavigate_SelectedIndexChanged);
            cmbNavigate.DropDown += new EventHandler(this.cmbNavigate_DropDown);
            cmbNavigate.DropDownClosed += new EventHandler(this.cmbNavigate_DropDownClosed);
            cmbNavigate.Enter += new EventHandler(this.cmbNavigate_Enter);
            cmbNavigate.Leave += new EventHandler(this.cmbNavigate_Leave);
            navToolbar.Items.Add(cmbNavigate);

            xnext = new ToolStripButton(null, FlexPlotResources.ArrowRight_24, new EventHandler(XNext_OnClick));
            xnext.ToolTipText = "Next";
            xnext.Name = "sXNext";
            xnext.Enabled = true;
            navToolbar.Items.Add(xnext);

        }

        private void yrStrip_Click(object sender, EventArgs e)
        {
            // Clicking the button that is already checked does nothing, so the plot is not rebuilt
            // for no reason.
            if (!yrStrip.Checked)
            {
                yrStrip.Checked = true;
                srStrip.Checked = false;

                // In MLR mode the matrix goes straight to the base plot, skipping this class's
                // three-dimension check and probability layout; otherwise the override builds the
                // probability plot.
                if (plotTypeMLR)
                {
                    base.SetMatrix(matFiy);
                }
                else
                {
                    SetMatrix(matFiy);
                }
            }
        }

        private void srStrip_Click(object sender, EventArgs e)
        {
            if (!srStrip.Checked)
            {
                srStrip.Checked = true;
                yrStrip.Checked = false;

                if (plotTypeMLR)
                {
                    base.SetMatrix(matStud);
                }
                else
                {
                    SetMatrix(matStud);
                }
            }
        }

        /// <summary>
        /// The flag is set before any matrix is drawn so that the base path is used now and on
        /// later Yr/Sr clicks. The checked button decides which of the two matrices is shown first.
        /// </summary>
        public void SetMatrixMLR(IMatrix matOne, IMatrix matTwo)
        {
            plotTypeMLR = true;
            matFiy = matOne;
            matStud = matTwo;

            CreateYrSrToolbar();

            if (yrStrip.Checked)
            {
                base.SetMatrix(matFiy);
            }
            else
            {
                base.SetMatrix(matStud);
            }
        }

        /// <summary>
        /// Hides the Yr/Sr toolbar and fills the combo with the headers of the diagnostics matrix's
        /// third dimension. The flag is set before the combo is filled, so selecting index 0 fires
        /// SelectedIndexChanged, which draws the first plot through SetYresidualDOE.
        /// </summary>
        public void SetMatrixYresidualDOE(IMatrix diag)
        {
            diagnostics = diag;
            plotTypeYresidualDOE = true;

            CreateNavigationToolbar();
            CreateYrSrToolbar();

            addToolbar.Visible = false;
            navToolbar.Visible = true;
            cmbNavigate.Items.Clear();

            object[] headers;
            headers = diagnostics.GetHeaders(2, 0);

            //Add headers to the cmbNavigate
            for (int i = 0; i < headers.Length; i++)
            {
                this.cmbNavigate.Items.Add(headers[i]);
            }

            if (cmbNavigate.Items.Count > 0)
            {
                cmbNavigate.SelectedIndex = 0;
            }
        }

        private IMatrix diagnostics;
        /// <summary>
        /// Builds an N×1 Double matrix from column 3 of the diagnostics, using the combo index as
        /// the third index. It keeps the diagnostics row headers and passes the matrix to the base
        /// plot. The combo index is then stored as the only entry of selectedPoints[1] and
        /// announced through InvokePointSelectedEvent, so linked views follow the selected
        /// response.
        /// </summary>
        private void SetYresidualDOE()
        {
            IMatrix tempMat = diagnostics;
            Int32 numberOfRows = System.Convert.ToInt32(tempMat.GetSize(0));

            IMatrix mat = new Matrix("Y-residual", DataType.Double, numberOfRows, 1);
            mat.SetHeaderCount(0, 1);
            mat.SetHeaderCount(1, 1);
            for (int i = 0; i < numberOfRows; i++)
            {
                mat.SetElement(tempMat.GetElement(i, 3, this.cmbNavigate.SelectedIndex), i, 0);
            }

            mat.SetHeaders(0, 0, tempMat.GetHeaders(0, 0));
            mat.SetHeader(1, 0, 0, "Y-residual");

            base.SetMatrix((IMatrix)mat);

            this.SetXAxisText("Y-residual");

            selectedPoints[1].Clear();
            if (cmbNavigate.SelectedIndex != -1)
            {
                selectedPoints[1].Add(cmbNavigate.SelectedIndex);
            }
            this.InvokePointSelectedEvent();
            // The title uses the selected combo item, so this method relies on a selection being
            // present when it runs.
            this.SetPlotTitle("Normal Probability plot of the Y-residual (" + cmbNavigate.SelectedItem.ToString() + ")");
        }

        /// <summary>
        /// No mode flag is set, so both buttons and every redraw use this class's own probability
        /// plot. Evenly distributed sample selection is allowed in this mode.
        /// </summary>
        public void SetMatrixPatterns(IMatrix matOne, IMatrix matTwo)
        {
            matFiy = matOne;
            matStud = matTwo;
            allowEvenlyDistributedSampleSelection = true;
            CreateYrSrToolbar();

            if (yrStrip.Checked)
            {
                SetMatrix(matFiy);
            }
            else
            {
                SetMatrix(matStud);
            }
        }

        /// <summary>
        /// In MLR and DOE modes the base class plots the data. Otherwise the column chosen by the
        /// two combos is plotted against its normal plotting positions.
        /// </summary>
        public override void ChangePlotColumns()
        {
            if (plotTypeMLR || plotTypeYresidualDOE)
            {
                base.ChangePlotColumns();
                return;
            }

            selectedPoints[1].Clear();
            // The chart's hole value is used as a fallback Y value if computing a plotting
            // position throws.
            Double svl = flexChart.ChartGroups[0].ChartData.Hole;

            if (cmbColumnX.SelectedIndex == -1 || cmbColumnY.SelectedIndex == -1)
            {
                return;
            }

            if (this.matrixData == null || this.matrixData.GetDimensionCount() != 3)
            {
                return;
            }

            // Only Double matrices are plotted; for other types the chart is left as it is and
            // only SetOptimalPCStatus runs.
            if (matrixData.GetDataType() == DataType.Double)
            {
                xArr.Clear();
                yArr.Clear();
                shp.ClearShapes();

                Int64 numberOfRows = matrixData.GetSize(0);
                for (Int32 i = 0; i < numberOfRows; i++)
                {
                    try
                    {
                        // Each row contributes the element at the X-combo column and Y-combo
                        // slice. NaN values are left out, and values that fail conversion are
                        // silently skipped.
                        double value = Convert.ToDouble(matrixData.GetElement(i, cmbColumnX.SelectedIndex, cmbColumnY.SelectedIndex));
                        if (value.CompareTo(Double.NaN) != 0)
                        {
                            xArr.Add(value);
                        }
                    }
                    catch { }
                }
                // Sorting in ascending order pairs the i-th smallest residual with the i-th
                // plotting position. GetRowHeaders must apply the same ordering so labels match
                // points.
                xArr.Sort();

                flexChart.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.Values;

                for (int i = 1; i <= xArr.Count; i++)
                {
                    try
                    {
                        // Hazen plotting position: for n=4 the points get 12.5, 37.5, 62.5 and
                        // 87.5 percent. Each value is the centre of its 1/n share, so 0 and 100
                        // are never reached.
                        float probability = (1.0f * i - 0.5f) / (1.0f * xArr.Count);
                        double value = 100 * probability;
                        yArr.Add(value);
                    }
                    catch
                    {
                        yArr.Add(svl);
                    }
                }


                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                C1.Win.C1Chart.ChartDataSeriesCollection collection = flexChart.ChartGroups[0].ChartData.SeriesList;
                C1.Win.C1Chart.ChartDataSeries series = collection.AddNewSeries();
                series.LineStyle.Pattern = plotProperties.linePattern;
                series.LineStyle.Thickness = plotProperties.lineThickness;

                series.SymbolStyle.Shape = plotProperties.symbolPattern;
                series.SymbolStyle.Size = plotProperties.symbolSize;

                series.SymbolStyle.OutlineColor = Color.Blue;

                series.SymbolStyle.Color = Color.Blue;

                // A plot filter of 1 in regular order keeps every point.
                series.PlotFilter = 1;
                series.PlotFilterMethod = PlotFilterMethodEnum.RegularOrder;

                ColorMap cm = new ColorMap();
                cm.GetColorMatrix((int)numberOfRows);

                series.X.CopyDataIn(this.xArr.ToArray());
                series.Y.CopyDataIn(this.yArr.ToArray());

                Axis XAxis = flexChart.ChartArea.AxisX;
                Axis YAxis = flexChart.ChartArea.AxisY;

                XAxis.Text = "Y-residuals";
                YAxis.Text = "";

                // Run after the arrays are built, because it recomputes the sorted row order to
                // label the sorted points.
                GetRowHeaders();

                SetValueLabels();

                if (strpNumerical.Checked)
                {
                    SetNumericalGridData();
                }

                // When the numerical grid exists, its current selection is pushed back onto the
                // redrawn chart.
                if (this.grid != null)
                {
                    this.SetSelection(((IMatrixViewer)grid).GetSelection());
                }
 
               
                ApplySampleGrouping();
                this.ResetToAutoScale();


            }
            SetOptimalPCStatus();
        }

        /// <summary>
        /// Rebuilds rowHeaderList in the same order as the sorted plotted values. Valid rows come
        /// first, ordered by GetSortedList from the values and their row indices, then one blank
        /// label for each NaN or unreadable row. Rows that throw "Invalid matrix indices." get no
        /// entry at all.
        /// </summary>
        protected override void GetRowHeaders()
        {
            if (matrixData != null && matrixData.GetDimensionCount() == 3)
            {
                List<float> x = new List<float>();
                List<Int32> noisedPoints = new List<Int32>();
                List<Int32> noisedPointIndices = new List<Int32>();

                Int64 numberOfRows = this.matrixData.GetSize(0);
                for (Int32 i = 0; i < numberOfRows; i++)
                {
                    try
                    {
                        double tempValue = Convert.ToDouble(this.matrixData.GetElement(i, cmbColumnX.SelectedIndex, cmbColumnY.SelectedIndex));
                        // The NaN test is made after casting to float, matching the float list
                        // passed to GetSortedList.
                        if (!float.IsNaN((float)tempValue))
                        {
                            float value = (float)tempValue;
                            x.Add(value);
                            noisedPointIndices.Add(i);
                        }
                        else
                        {
                            noisedPoints.Add(i);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex.Message != "Invalid matrix indices.")
                        {
                            noisedPoints.Add(i);
                        }
                    }
                }

                int[] IndicesList = GetSortedList(x.ToArray(), noisedPointIndices.ToArray());

                rowHeaderList.Clear();

                List<String> headers = new List<string>();

                if (this.matrixData == null)
                {
                    return;
                }

                object[] rowheatertext = this.matrixData.GetHeaders(0, 0);

                headers.Clear();

                // Missing row headers fall back to 1-based row numbers. For example, a null or
                // empty header at index 4 becomes "5".
                if (rowheatertext == null || rowheatertext.GetLength(0) == 0)
                {
                    for (int i = 1; i <= matrixData.GetSize(0); i++)
                    {
                        headers.Add(i.ToString());
                    }
                }
                else
                {
                    for (int j = 0; j < rowheatertext.GetLength(0); j++)
                    {
                        if (rowheatertext[j] != null)
                        {
                            if (rowheatertext[j].ToString() != String.Empty)
                            {
                                headers.Add(rowheatertext[j].ToString());
                            }
                            else
                            {
                                headers.Add((j + 1).ToString());
                            }
                        }
                        else
                        {
                            headers.Add((j + 1).ToString());
                        }
                    }
                }

                // Only reached when no row produced a value or a NaN; the unsorted headers are
                // then used as they are.
                if (noisedPoints.Count == 0 && IndicesList.Length == 0)
                {
                    rowHeaderList = headers;
                    return;
                }
                // Maps each sorted position back to its original row's header, so the i-th label
                // belongs to the i-th smallest value.
                foreach (int yIndex in IndicesList)
                {
                    rowHeaderList.Add(headers[yIndex]);
                }

                //add nans to end of arrHeaders
                foreach (Int32 nanPoint in noisedPoints)
                {
                    rowHeaderList.Add(" ");
                }
            }
            else
            {
                base.GetRowHeaders();
            }
        }

        /// <summary>
        /// Outside MLR and DOE modes, shows the plotted column as an N×1 grid with the matrix's row
        /// headers. The column header is taken from the selected Y combo item, and the grid is
        /// created on first use.
        /// </summary>
        public override void SetNumericalGridData()
        {
            if (plotTypeMLR || plotTypeYresidualDOE)
            {
                base.SetNumericalGridData();
                return;
            }

            if (grid == null)
            {
                CreateNumericalGrid();
            }

            IMatrix mat = null;

            if (cmbColumnX.Items.Count > 0 && grid != null)
            {
                Int64 numberOfRows = matrixData.GetSize(0);
                mat = new Matrix(string.Empty, DataType.Double, numberOfRows, 1);
                for (int i = 0; i < numberOfRows; i++)
                {
                    mat.SetElement(matrixData.GetElement(i, cmbColumnX.SelectedIndex, cmbColumnY.SelectedIndex), i, 0);
                }
                mat.SetHeaderCount(0, 1);
                mat.SetHeaderCount(1, 1);
                mat.SetHeaders(0, 0, matrixData.GetHeaders(0, 0));
                mat.SetHeader(1, 0, 0, cmbColumnY.SelectedItem.ToString());
            
                ((IMatrixViewer)grid).SetMatrix(mat);
           }
        }

        private void cmbNavigate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Back is disabled on the first item and Next on the last; with a single item both are
            // disabled.
            if (cmbNavigate.SelectedIndex == 0)
            {
                xback.Enabled = false;
                xnext.Enabled = true;
                if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1)
                {
                    xnext.Enabled = false; ;
                }
            }
            else if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1)
            {
                xback.Enabled = true;
                xnext.Enabled = false;
            }
            else
            {
                xback.Enabled = true;
                xnext.Enabled = true;
            }

            // In DOE mode every selection change, whether from the arrows, the combo or
            // SetSelection, redraws the plot for the newly chosen response.
            if (plotTypeYresidualDOE)
            {
                SetYresidualDOE();
            }
        }

        private void cmbNavigate_DropDown(object sender, EventArgs e)
        {
            // cmbFocused is true while the pointer or keyboard focus is on the combo or its list
            // is open, and false once either leaves.
            cmbFocused = true;
        }

        private void cmbNavigate_DropDownClosed(object sender, EventArgs e)
        {
            // When the list closes, focus returns to the chart, but cmbFocused stays true until
            // the Leave or MouseLeave handlers clear it.
            this.flexChart.Focus();
            cmbFocused = true;
        }

        private void cmbNavigate_Leave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbNavigate_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        private void cmbNavigate_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbNavigate_MouseEnter(object sender, EventArgs e)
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
        /// Moves one item forward only while another item exists. The change of index fires
        /// SelectedIndexChanged, which updates the arrows and redraws.
        /// </summary>
        public void XNext()
        {
            if (cmbNavigate.Items.Count > (cmbNavigate.SelectedIndex + 1))
            {
                cmbNavigate.SelectedIndex = cmbNavigate.SelectedIndex + 1;
            }
        }

        /// <summary>
        /// Moves one item back only when not already on the first; at index 0 or -1 nothing
        /// changes.
        /// </summary>
        public void XBack()
        {
            if (cmbNavigate.SelectedIndex > 0)
            {
                cmbNavigate.SelectedIndex = cmbNavigate.SelectedIndex - 1;
            }
        }

        /// <summary>
        /// In DOE mode an incoming selection is read as a response index: the first entry of
        /// list[1] is selected in the combo, and an out-of-range index falls back to 0. Other modes
        /// use the base point selection.
        /// </summary>
        public override void SetSelection(List<int>[] list)
        {
            if (plotTypeYresidualDOE)
            {
                int listindex = list[1][0];
                if (listindex < cmbNavigate.Items.Count)
                {
                    cmbNavigate.SelectedIndex = listindex;
                }
                else
                {
                    cmbNavigate.SelectedIndex = 0;
                }
            }
            else
            {
                base.SetSelection(list);
            }
        }

        /// <summary>
        /// In DOE mode this returns the array filled by SetYresidualDOE, whose second list holds
        /// the current combo index, so SetSelection and GetSelection round-trip the chosen
        /// response.
        /// </summary>
        public override List<int>[] GetSelection()
        {
            if (plotTypeYresidualDOE)
            {
                return selectedPoints;
            }
            else
            {
                return base.GetSelection();
            }
        }
    }
}
