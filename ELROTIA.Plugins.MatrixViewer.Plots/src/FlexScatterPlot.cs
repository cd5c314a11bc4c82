/*
 * Draws an X–Y scatter of two matrix columns picked in two toolbar combo boxes and overlays
 * annotations on the chart's Paint event. SetMatrix with metadata wraps the matrix by the
 * requested rows, columns, layer or transpose. The plain SetMatrix refills both combos, and every
 * index change in a combo calls ChangePlotColumns. That method rebuilds series 0, the row labels
 * and the regression sums, then rescales the axes. Each paint redraws shapes, origin lines, the
 * regression and target lines, point labels, markers and the statistics box from fields, so any
 * change to those fields needs InvalidateChart. The mouse handlers share mouseDown, ptOriginal and
 * ptLast, and together they drive rubber-band drawing, zooming to a frame, rectangle marking and
 * single-point marking.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1Chart;
using ELROTIA.Interfaces;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Scatter plot of two columns of a matrix: every row is a point at (column X, column Y) in
    /// series 0. The X and Y columns are chosen in the navigation toolbar. The plot can show a
    /// least-squares regression line, the target line y = x and a table of the fit statistics.
    /// Marked points are kept per series in selectedPoints (series 0 = the rows).
    /// </summary>
    public class FlexScatterPlot : ChartBase
    {
        /// <summary>
        /// All data, hit testing and coordinate conversion in this class go through ChartGroups[0]
        /// of this chart.
        /// </summary>
        public C1Chart flexChart;
        /// <summary>
        /// FillCombo adds one item per column in column order, so a combo's SelectedIndex is the
        /// 0-based index of the plotted column, and -1 means nothing is plotted.
        /// </summary>
        public ToolStripComboBox cmbColumnX;
        public ToolStripComboBox cmbColumnY;
        /// <summary>
        /// Filled by GetRowHeaders and indexed by point index in series 0. It supplies the names
        /// for the tooltips and the row-name point labels.
        /// </summary>
        protected List<string> rowHeaderList = new List<string>();
        // Labels of the points of series 1, where a plot shows a second set of points
        protected List<string> rowHeaderList1 = new List<string>();
        protected ToolTip chtTooltip = new ToolTip();
        protected StringBuilder tooltipText;
        /// <summary>
        /// Records whether a tooltip is currently set, so that MouseMove clears it only once after
        /// the pointer leaves a point.
        /// </summary>
        public bool tooltipVisible = true;
        protected FlexChartHelper2D flexChartHelper;
        protected FlexShapeHelper2D flexShapeHelper;
        protected FlexShapeProperties flexShapeProperties;
        protected FlexPlotOptions flexOptions;
        protected ChartRegionEnum currentChartRegion = ChartRegionEnum.PlotArea;
        /// <summary>
        /// Set after the first valid SetMatrix, so later matrices reuse the existing navigation
        /// strip instead of building a second one.
        /// </summary>
        protected bool navigationToolbarCreated;
        protected bool regressionLineVisible;
        protected bool targetLineVisible;
        protected bool statTableVisible;

        // Least-squares fit of Y on X over the rows where both values are numbers
        protected int statCount;
        protected double slope, offset, correlation, rSquare, rmsed, bias;

        /// <summary>
        /// (-1, -1) means no drag position yet. MouseMove and MouseUp test ptLast.X == -1 to tell
        /// whether a rubber band has been drawn that must be erased.
        /// </summary>
        private Point ptOriginal = new Point(-1, -1);
        private Point ptLast = new Point(-1, -1);
        /// <summary>
        /// Set by a left press and cleared by a left release. While it is set, hover tooltips are
        /// skipped and rubber-band drawing runs.
        /// </summary>
        private bool mouseDown;
        /// <summary>
        /// Updated on every key down and key up. When it is set, a single-point click toggles the
        /// mark instead of only adding it.
        /// </summary>
        private bool ctrlPressed;

        public FlexScatterPlot()
        {
            ChartType = "scatter";
            flexChart = new C1Chart();
            flexChart.Dock = DockStyle.Fill;
            flexChart.BackColor = SystemColors.Window;
            flexChart.Style.BackColor = SystemColors.Window;
            flexChart.BorderStyle = BorderStyle.None;
            flexChart.ChartArea.Style.Border.BorderStyle = BorderStyleEnum.Solid;
            flexChart.ChartArea.Style.BackColor = SystemColors.Window;
            flexChart.ChartGroups[0].ChartType = Chart2DTypeEnum.XYPlot;
            flexChart.ChartArea.AxisX.Thickness = 1;
            flexChart.ChartArea.AxisY.Thickness = 1;
            flexChart.ChartArea.AxisX.Font = new Font("Arial", 8);
            flexChart.ChartArea.AxisY.Font = new Font("Arial", 8);
            Controls.Add(flexChart);

            flexChartHelper = new FlexChartHelper2D(flexChart);
            flexShapeHelper = new FlexShapeHelper2D(flexChart);
            flexShapeProperties = new FlexShapeProperties();
            // The shapes, the rubber-band shape creation in MouseUp and the text annotations all
            // share flexShapeHelper and flexShapeProperties.
            shp = new Shapes(flexChart, flexShapeHelper, flexShapeProperties);

            // One list per series index 0, 1 and 2 is created here, so selectedPoints[s] is never
            // null for those indices.
            selectedPoints[0] = new List<int>();
            selectedPoints[1] = new List<int>();
            selectedPoints[2] = new List<int>();

            for (int i = 0; i < plotProperties.drawPen.Length; i++)
                plotProperties.drawPen[i] = new Pen(Color.Black);
            plotProperties.fntAnnotation = new Font(new FontFamily("Arial"), 10, FontStyle.Regular);
            plotProperties.fntHeader = new Font(flexChart.Header.Style.Font, FontStyle.Bold);
            plotProperties.chartType = "scatter";
            plotProperties.header = GetHintText();
            plotProperties.headerVisible = false;
            plotProperties.linePattern = LinePatternEnum.None;
            plotProperties.symbolPattern = SymbolShapeEnum.Box;
            plotProperties.symbolSize = 4;
            showPointValueOption = 0;

            // The combos exist before any toolbar does. CreateNavigationToolStrip later puts these
            // same instances on the strip.
            cmbColumnX = CreateColumnCombo();
            cmbColumnY = CreateColumnCombo();

            flexChart.Paint += new PaintEventHandler(flexChart_Paint);
            flexChart.MouseDown += new MouseEventHandler(flexChart_MouseDown);
            flexChart.MouseMove += new MouseEventHandler(flexChart_MouseMove);
            flexChart.MouseUp += new MouseEventHandler(flexChart_MouseUp);
            flexChart.KeyDown += new KeyEventHandler(flexChart_KeyDown);
            flexChart.KeyUp += new KeyEventHandler(flexChart_KeyUp);
            flexChart.Enter += new EventHandler(flexChart_Enter);
            flexChart.Leave += new EventHandler(flexChart_Leave);

            SetHelpLocation("Plots", "4-scatter.htm");
        }

        /// <summary>
        /// DropDownList allows only the listed columns to be chosen. While a list is open,
        /// cmbFocused is true, which stops flexChart_Leave from removing the plot's menu and
        /// toolbars.
        /// </summary>
        private ToolStripComboBox CreateColumnCombo()
        {
            ToolStripComboBox cmb = new ToolStripComboBox();
            cmb.DropDownStyle = ComboBoxStyle.DropDownList;
            cmb.SelectedIndexChanged += new EventHandler(cmbColumn_SelectedIndexChanged);
            cmb.DropDown += delegate { cmbFocused = true; };
            cmb.DropDownClosed += delegate { cmbFocused = false; };
            return cmb;
        }

        /// <summary>
        /// Programmatic index changes also replot, including those made by SetMatrix, the Next and
        /// Prev methods, MoveToOptimalPC and SetXAxisIndex or SetYAxisIndex.
        /// </summary>
        private void cmbColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangePlotColumns();
        }

        #region toolbars

        /// <summary>
        /// Navigation toolbar and the regression, target line and statistics buttons; read-only
        /// plots get no selection modes.
        /// </summary>
        protected void AddScatterPlotSpecifics()
        {
            CreateNavigationToolStrip();
            strpNavigate.GripStyle = ToolStripGripStyle.Visible;
            if (readOnlyPlot)
                SetSelectionModes(false, false, false);
            else
                SetSelectionModes(true, true, false);
        }

        protected virtual void CreateNavigationToolStrip()
        {
            // Items go left to right: the X label, Previous, the X combo, Next, then the same
            // group for Y. After them come Opt, which starts disabled until SetOptimalPCStatus
            // enables it, and the three overlay toggles.
            strpNavigate = new ToolStrip();
            strpNavigate.Name = "strpNavigate";
            strpNavigate.Text = "Navigate";
            labelX = new ToolStripLabel("X:");
            strpNavigate.Items.Add(labelX);
            strpXback = new ToolStripButton(null, FlexPlotResources.ArrowLeft_24, delegate { XPrev(); });
            strpXback.ToolTipText = "Previous";
            strpNavigate.Items.Add(strpXback);
            strpNavigate.Items.Add(cmbColumnX);
            strpXnext = new ToolStripButton(null, FlexPlotResources.ArrowRight_24, delegate { XNext(); });
            strpXnext.ToolTipText = "Next";
            strpNavigate.Items.Add(strpXnext);
            strpNavigate.Items.Add(new ToolStripSeparator());
            labelY = new ToolStripLabel("Y:");
            strpNavigate.Items.Add(labelY);
            strpYPrev = new ToolStripButton(null, FlexPlotResources.ArrowDown_24, delegate { YPrev(); });
            strpYPrev.ToolTipText = "Previous";
            strpNavigate.Items.Add(strpYPrev);
            strpNavigate.Items.Add(cmbColumnY);
            strpYNext = new ToolStripButton(null, FlexPlotResources.ArrowUp_24, delegate { YNext(); });
            strpYNext.ToolTipText = "Next";
            strpNavigate.Items.Add(strpYNext);
            strpNavigate.Items.Add(new ToolStripSeparator());
            strpOptPC = new ToolStripButton("Opt", null, delegate { MoveToOptimalPC(); });
            strpOptPC.ToolTipText = optimalPCToolTip;
            strpOptPC.Enabled = false;
            strpNavigate.Items.Add(strpOptPC);
            // Each toggle passes the opposite of its current flag, so every click flips that
            // overlay, and the Show method keeps the button's Checked state matching.
            strpRegressionLine = new ToolStripButton("Regression line", null, delegate { ShowRegressionLine(!regressionLineVisible); });
            strpTargetLine = new ToolStripButton("Target line", null, delegate { ShowTargetLine(!targetLineVisible); });
            strpStatTable = new ToolStripButton(null, FlexPlotResources.statTable.ToBitmap(), delegate { ShowStatTable(!statTableVisible); });
            strpStatTable.ToolTipText = "Statistics";
            strpNavigate.Items.Add(strpRegressionLine);
            strpNavigate.Items.Add(strpTargetLine);
            strpNavigate.Items.Add(strpStatTable);
        }

        public override List<ToolStrip> GetToolBars()
        {
            // The navigation strip is added to the list only once it exists, which means after the
            // first valid SetMatrix.
            List<ToolStrip> list = base.GetToolBars();
            if (strpNavigate != null)
                list.Add(strpNavigate);
            return list;
        }

        /// <summary>
        /// One item per entry of dimension dim (the columns unless told), named by its header or "C"
        /// and the 1-based number, so the combo index is the index along dim.
        /// </summary>
        protected void FillCombo(IMatrix mat, ToolStripComboBox cmb, int dim = 1)
        {
            // Only the first header row or column is used. A missing, null or empty header becomes
            // "C" plus the 1-based number, for example "C3" for index 2. Items are appended
            // without clearing, so the caller must clear the combo first, as SetMatrix does.
            object[] headers = mat.GetHeaderCount(dim) > 0 ? mat.GetHeaders(dim, 0) : null;
            for (int i = 0; i < mat.GetSize(dim); i++)
            {
                if (headers != null && i < headers.Length && headers[i] != null && headers[i].ToString() != string.Empty)
                    cmb.Items.Add(headers[i].ToString());
                else
                    cmb.Items.Add("C" + (i + 1));
            }
        }

        public virtual void XNext()
        {
            // Stops at the last column without wrapping, and XPrev, YNext and YPrev do the same at
            // their ends. Opt is rechecked after each move.
            if (cmbColumnX.SelectedIndex + 1 < cmbColumnX.Items.Count)
                cmbColumnX.SelectedIndex += 1;
            SetOptimalPCStatus();
        }

        public virtual void XPrev()
        {
            if (cmbColumnX.SelectedIndex > 0)
                cmbColumnX.SelectedIndex -= 1;
            SetOptimalPCStatus();
        }

        public virtual void YNext()
        {
            if (cmbColumnY.SelectedIndex + 1 < cmbColumnY.Items.Count)
                cmbColumnY.SelectedIndex += 1;
            SetOptimalPCStatus();
        }

        public virtual void YPrev()
        {
            if (cmbColumnY.SelectedIndex > 0)
                cmbColumnY.SelectedIndex -= 1;
            SetOptimalPCStatus();
        }

        /// <summary>
        /// optimalPC is 1-based: X goes to that column and Y to the next one.
        /// </summary>
        public override void MoveToOptimalPC()
        {
            // Zero or a negative value means no optimal column, and nothing changes. Example:
            // optimalPC 2 with 5 columns sets X to index 1 and Y to index 2. With only 2 columns,
            // X moves but Y stays where it is.
            if (optimalPC <= 0)
                return;
            if (cmbColumnX.Items.Count >= optimalPC)
                cmbColumnX.SelectedIndex = optimalPC - 1;
            if (cmbColumnY.Items.Count > optimalPC)
                cmbColumnY.SelectedIndex = optimalPC;
            SetOptimalPCStatus();
        }

        public void SetOptimalPCStatus()
        {
            if (strpOptPC == null)
                return;
            // Opt is enabled only when an optimal column exists and the plot is not already
            // showing it. Example: with optimalPC 2, X at index 1 and Y at index 2 disable the
            // button.
            strpOptPC.Enabled = optimalPC > 0 && !(cmbColumnX.SelectedIndex == optimalPC - 1 && cmbColumnY.SelectedIndex == optimalPC);
        }

        public override int GetXAxisIndex()
        {
            return cmbColumnX.SelectedIndex;
        }

        public override int GetYAxisIndex()
        {
            return cmbColumnY.SelectedIndex;
        }

        public override void SetXAxisIndex(int index)
        {
            // An index outside the combo's range is ignored. A valid one replots through
            // SelectedIndexChanged.
            if (index >= 0 && index < cmbColumnX.Items.Count)
                cmbColumnX.SelectedIndex = index;
        }

        public override void SetYAxisIndex(int index)
        {
            if (index >= 0 && index < cmbColumnY.Items.Count)
                cmbColumnY.SelectedIndex = index;
        }

        #endregion

        #region data

        public override bool SetMatrix(IMatrix mat, Dictionary<string, string> metaData)
        {
            if (mat == null)
                return false;
            // The dictionary is kept by reference, so the "matrix" entry written next is also
            // added to the caller's dictionary.
            metadata = metaData;
            metadata["matrix"] = mat.GetInternalName();
            string rowStr = metadata.ContainsKey("selrow") ? metadata["selrow"] : null;
            string colStr = metadata.ContainsKey("selcol") ? metadata["selcol"] : null;
            // A non-empty "sellayer" entry builds a wrapper for that layer, using the row and
            // column selections, and returns before "transpose" is read.
            if (metadata.ContainsKey("sellayer") && !String.IsNullOrEmpty(metadata["sellayer"]))
                return SetMatrix(new MatrixTransWrapper(mat, rowStr, colStr, (long)Convert.ToInt32(metadata["sellayer"])));
            transposed = metadata.ContainsKey("transpose") && metadata["transpose"] == "true";
            // Count includes the "matrix" entry just added, so Count > 1 means the caller sent at
            // least one other entry. Only then is the matrix wrapped by the row selection, column
            // selection and transpose flag.
            if (metadata.Count > 1)
                mat = new MatrixTransWrapper(mat, rowStr, colStr, transposed);
            return SetMatrix(mat);
        }

        /// <summary>
        /// Plots the first column against the second (or the first against itself for a single
        /// column). Only a non-empty 2-D matrix that is not text or categories is plotted.
        /// </summary>
        public override bool SetMatrix(IMatrix matrix)
        {
            // Rejects a null matrix, a matrix that is not 2-D, one with no rows, and one holding
            // text or categories. The series list is cleared so the previous plot disappears, and
            // matrixData keeps the old matrix.
            if (matrix == null || matrix.GetDimensionCount() != 2 || matrix.GetSize(0) <= 0 || matrix.GetDataType() == DataType.STRING || matrix.GetDataType() == DataType.CATEGORY)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                if (app != null)
                    app.SetStatusBarTextBlink("Invalid matrix type.", 0);
                return false;
            }
            CreateMenuAndToolbars();
            if (!navigationToolbarCreated)
            {
                AddScatterPlotSpecifics();
                navigationToolbarCreated = true;
            }
            matrixData = matrix;
            // Marks are point indices, which refer to rows of the previous matrix, so marks for
            // series 0 and 1 are dropped.
            selectedPoints[0].Clear();
            selectedPoints[1].Clear();
            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();
            FillCombo(matrixData, cmbColumnX);
            FillCombo(matrixData, cmbColumnY);
            if (cmbColumnX.Items.Count > 0)
            {
                // Setting X first replots while Y is still -1 after the clear, so
                // ChangePlotColumns returns early. Setting Y then draws the plot. With a single
                // column, both combos point at index 0 and the column is plotted against itself.
                cmbColumnX.SelectedIndex = 0;
                cmbColumnY.SelectedIndex = cmbColumnY.Items.Count > 1 ? 1 : 0;
            }
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();
            return true;
        }

        /// <summary>
        /// Any value that is null, or that fails to read or convert, becomes NaN. For example, 3
        /// becomes 3.0 and the text "abc" becomes NaN.
        /// </summary>
        private double Value(IMatrix mat, int row, int col)
        {
            try
            {
                object o = mat.GetElement(new long[] { row, col });
                return o == null ? double.NaN : Convert.ToDouble(o);
            }
            catch
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Rebuilds series 0 from the chosen columns; missing or non-numeric values become holes.
        /// </summary>
        public virtual void ChangePlotColumns()
        {
            // Any open annotation text box is committed first, so switching columns does not drop
            // typed text.
            AddTextShape();
            if (matrixData == null || cmbColumnX.SelectedIndex == -1 || cmbColumnY.SelectedIndex == -1)
                return;
            int n = (int)matrixData.GetSize(0);
            // If either value of a row is NaN, both coordinates become the chart's Hole value, so
            // no point is drawn. The row still keeps its slot, so point i stays row i for labels,
            // tooltips and marks.
            double hole = flexChart.ChartGroups[0].ChartData.Hole;
            double[] x = new double[n];
            double[] y = new double[n];
            for (int i = 0; i < n; i++)
            {
                x[i] = Value(matrixData, i, cmbColumnX.SelectedIndex);
                y[i] = Value(matrixData, i, cmbColumnY.SelectedIndex);
                if (double.IsNaN(x[i]) || double.IsNaN(y[i]))
                {
                    x[i] = hole;
                    y[i] = hole;
                }
            }
            // Clearing and adding one series means that after a replot, series 0 is always the
            // rows and no other series remains.
            ChartDataSeriesCollection list = flexChart.ChartGroups[0].ChartData.SeriesList;
            list.Clear();
            ChartDataSeries series = list.AddNewSeries();
            series.LineStyle.Pattern = LinePatternEnum.None;
            series.SymbolStyle.Shape = SymbolShapeEnum.Box;
            series.SymbolStyle.Size = 4;
            series.SymbolStyle.Color = Color.Blue;
            series.SymbolStyle.OutlineColor = Color.Blue;
            series.X.CopyDataIn(x);
            series.Y.CopyDataIn(y);
            flexChart.ChartArea.AxisX.Text = cmbColumnX.SelectedItem.ToString();
            flexChart.ChartArea.AxisY.Text = cmbColumnY.SelectedItem.ToString();
            // Row names are refreshed before the labels repaint. The fit is recomputed before the
            // next paint reads it, and the axes are auto-scaled only after the new data is in.
            GetRowHeaders();
            CalculateStatistics();
            SetValueLabels();
            if (strpNumerical != null && strpNumerical.Checked)
                SetNumericalGridData();
            if (sampleGroupMode)
                ApplySampleGrouping();
            ResetToAutoScale();
            SetOptimalPCStatus();
            InvokeAxisChangedEvent();
            InvalidateChart();
        }

        /// <summary>
        /// rowHeaderList holds one label per plotted row: its header, or its 1-based number.
        /// </summary>
        protected virtual void GetRowHeaders()
        {
            // Labels fall back to the 1-based row number, so row index 4 with an empty header is
            // labelled "5".
            rowHeaderList.Clear();
            if (matrixData == null)
                return;
            object[] headers = matrixData.GetHeaderCount(0) > 0 ? matrixData.GetHeaders(0, 0) : null;
            for (int i = 0; i < matrixData.GetSize(0); i++)
            {
                if (headers != null && i < headers.Length && headers[i] != null && headers[i].ToString() != string.Empty)
                    rowHeaderList.Add(headers[i].ToString());
                else
                    rowHeaderList.Add((i + 1).ToString());
            }
        }

        /// <summary>
        /// Returns the indices ordered by ascending value (a stable sort), for example values
        /// {3, 1, 2} with indices {7, 8, 9} give {8, 9, 7}.
        /// </summary>
        protected int[] GetSortedList(float[] values, int[] indices)
        {
            int[] order = new int[values.Length];
            for (int i = 0; i < order.Length; i++)
                order[i] = i;
            // Ties are broken by original position, so equal values keep their input order even
            // though Array.Sort alone is not stable. Example: values {2, 1, 2} with indices {4, 5,
            // 6} give {5, 4, 6}. indices must be at least as long as values.
            Array.Sort(order, delegate(int a, int b) { int c = values[a].CompareTo(values[b]); return c != 0 ? c : a.CompareTo(b); });
            int[] result = new int[order.Length];
            for (int i = 0; i < order.Length; i++)
                result[i] = indices[order[i]];
            return result;
        }

        protected virtual void CalculateStatistics()
        {
            // When no matrix is loaded or a combo has no selection, the previous statistics are
            // left unchanged.
            if (matrixData != null && cmbColumnX.SelectedIndex >= 0 && cmbColumnY.SelectedIndex >= 0)
                CalculateStatistics(matrixData, cmbColumnX.SelectedIndex, cmbColumnY.SelectedIndex);
        }

        /// <summary>
        /// Fits y = slope * x + offset by least squares over the rows where both columns hold a
        /// number. RMSED is the root mean square of y - x and bias the mean of y - x (the distance
        /// from the target line).
        /// </summary>
        protected void CalculateStatistics(IMatrix mat, int xCol, int yCol)
        {
            double sx = 0, sy = 0, sxx = 0, syy = 0, sxy = 0, sd = 0, sdd = 0;
            int n = 0;
            for (int i = 0; i < mat.GetSize(0); i++)
            {
                double x = Value(mat, i, xCol), y = Value(mat, i, yCol);
                if (double.IsNaN(x) || double.IsNaN(y))
                    continue;
                n++;
                sx += x; sy += y; sxx += x * x; syy += y * y; sxy += x * y;
                // sd and sdd add up the differences y - x and their squares, which measure
                // distance from the line y = x. That line is not the fitted one.
                sd += y - x; sdd += (y - x) * (y - x);
            }
            statCount = n;
            // Everything is reset to 0 first, so a pair of columns with no numeric rows shows
            // zeros and n = 0.
            slope = offset = correlation = rSquare = rmsed = bias = 0;
            if (n == 0)
                return;
            // vx, vy and cxy are n times the variance of x, the variance of y and their
            // covariance. Example with points (1,2), (2,4), (3,6): vx = 2, vy = 8 and cxy = 4.
            // That gives slope 2, offset 0, correlation 1, bias 2 and RMSED sqrt(14/3) ≈ 2.16.
            double vx = sxx - sx * sx / n, vy = syy - sy * sy / n, cxy = sxy - sx * sy / n;
            // When all x values are equal, or there is a single row, vx is 0. Then the slope is 0,
            // the offset is the mean of y, and the correlation is 0; the correlation is also 0
            // whenever vy is 0.
            slope = vx > 0 ? cxy / vx : 0;
            offset = (sy - slope * sx) / n;
            correlation = vx > 0 && vy > 0 ? cxy / Math.Sqrt(vx * vy) : 0;
            rSquare = correlation * correlation;
            rmsed = Math.Sqrt(sdd / n);
            bias = sd / n;
        }

        public double GetRsqValueFromRegressionLine()
        {
            return rSquare;
        }

        public double GetCoeffValueFromRegressionLine()
        {
            return slope;
        }

        public override void SetNumericalGridData()
        {
            // The numerical grid is created on first use, even when there is no data to show yet.
            if (grid == null)
                CreateNumericalGrid();
            if (matrixData == null || cmbColumnX.SelectedIndex < 0 || cmbColumnY.SelectedIndex < 0)
                return;
            // The grid shows the two plotted columns.
            string cols = (cmbColumnX.SelectedIndex + 1) + "," + (cmbColumnY.SelectedIndex + 1);
            ((IMatrixViewer)grid).SetMatrix(new MatrixTransWrapper(matrixData, null, cols, false));
            ((IMatrixViewer)grid).SetReadonly(true);
        }

        #endregion

        #region display options

        public void SetInteraction(bool enabled)
        {
            flexChart.Interaction.Enabled = enabled;
            // Turning chart interaction off also clears allowNavigation.
            allowNavigation = enabled;
        }

        public void ShowXAxis(bool status)
        {
            flexChart.ChartArea.AxisX.Visible = status;
        }

        public void ShowYAxis(bool status)
        {
            flexChart.ChartArea.AxisY.Visible = status;
        }

        public void ShowRegressionLine(bool status)
        {
            regressionLineVisible = status;
            // The button can still be null before the first valid SetMatrix builds the toolbar, so
            // the flag is set even without it.
            if (strpRegressionLine != null)
                strpRegressionLine.Checked = status;
            InvalidateChart();
        }

        public void ShowTargetLine(bool status)
        {
            targetLineVisible = status;
            if (strpTargetLine != null)
                strpTargetLine.Checked = status;
            InvalidateChart();
        }

        public void ShowStatTable(bool status)
        {
            statTableVisible = status;
            if (strpStatTable != null)
                strpStatTable.Checked = status;
            InvalidateChart();
        }

        public override void ShowPointValues(int option)
        {
            // 0 draws no labels, 1 draws row numbers and 2 draws row names, as read by DrawLabel.
            showPointValueOption = option;
            InvalidateChart();
        }

        public override void SetValueLabels()
        {
            // Labels are drawn from fields at paint time, so a repaint is all that is needed.
            InvalidateChart();
        }

        public override void SetXAxisText(string text)
        {
            flexChart.ChartArea.AxisX.Text = text;
        }

        public override void SetYAxisText(string text)
        {
            flexChart.ChartArea.AxisY.Text = text;
        }

        public override void ShowLegend(bool show)
        {
            flexChart.Legend.Visible = show;
        }

        public override void ShowProperties()
        {
            flexOptions = new FlexPlotOptions(app, this, flexChart, currentChartRegion, plotProperties, flexShapeProperties);
            flexOptions.ShowDialog();
        }

        #endregion

        #region painting

        public override void InvalidateChart()
        {
            flexChart.Invalidate();
        }

        private void flexChart_Paint(object sender, PaintEventArgs e)
        {
            // Overlays are redrawn on every paint of the chart, so they show only state that is
            // current at paint time.
            DoPaint(e.Graphics);
        }

        protected virtual void DoPaint(Graphics g)
        {
            g.ResetClip();
            // Shapes, lines, labels and markers are clipped to the plot area. The clip is cleared
            // again before the statistics box and the header are drawn.
            g.SetClip(new Rectangle(flexChart.ChartArea.PlotArea.Location, flexChart.ChartArea.PlotArea.Size));
            Draw(g);
            flexChartHelper.DrawOriginLines(g, showXOrigin, showYOrigin);
            // The regression line uses the last fitted slope and offset in red. The target line is
            // y = x in green.
            if (regressionLineVisible)
                DrawDataLine(g, Pens.Red, slope, offset);
            if (targetLineVisible)
                DrawDataLine(g, Pens.Green, 1, 0);
            DrawLabel(g);
            // Markers are drawn after the labels, so the circles sit on top of them.
            DrawPointMarker(g);
            g.ResetClip();
            if (statTableVisible)
                DrawStatTable(g);
            if (plotProperties.headerVisible)
            {
                chartHeader.sz = flexChart.Size;
                chartHeader.DrawHeader(g, plotProperties);
            }
        }

        // y = a * x + b across the current X axis range
        private void DrawDataLine(Graphics g, Pen pen, double a, double b)
        {
            // Maps the line's values at the X axis minimum and maximum to pixels. Example: slope 2
            // and offset 0 on an axis from 0 to 10 give the data points (0,0) and (10,20), and
            // clipping trims whatever lies past the Y range.
            int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            double min = flexChart.ChartArea.AxisX.Min, max = flexChart.ChartArea.AxisX.Max;
            flexChart.ChartGroups[0].DataCoordToCoord(min, a * min + b, ref x1, ref y1);
            flexChart.ChartGroups[0].DataCoordToCoord(max, a * max + b, ref x2, ref y2);
            // Ends that map to pixel values too large to draw raise OverflowException. It is
            // caught here so the rest of the paint still runs.
            try { g.DrawLine(pen, x1, y1, x2, y2); }
            catch (OverflowException) { }
        }

        protected virtual void DrawStatTable(Graphics g)
        {
            // The format "0.####" shows up to four decimals and drops trailing zeros, so 2.16025
            // prints as "2.1603" and 2 prints as "2". The tab stop at 80 pixels lines up the
            // values.
            string text = String.Format("Slope\t{0:0.####}\nOffset\t{1:0.####}\nCorrelation\t{2:0.####}\nR-Square\t{3:0.####}\nRMSED\t{4:0.####}\nBias\t{5:0.####}\nn\t{6}",
                slope, offset, correlation, rSquare, rmsed, bias, statCount);
            StringFormat format = new StringFormat();
            format.SetTabStops(0, new float[] { 80 });
            Point at = flexChart.ChartArea.PlotArea.Location;
            SizeF size = g.MeasureString(text, SystemFonts.DefaultFont, 1000, format);
            // The box sits 5 pixels inside the plot area's top-left corner and is 6 pixels larger
            // than the measured text, which leaves 3 pixels of padding on each side.
            Rectangle box = new Rectangle(at.X + 5, at.Y + 5, (int)size.Width + 6, (int)size.Height + 6);
            g.FillRectangle(SystemBrushes.Info, box);
            g.DrawRectangle(Pens.Black, box);
            g.DrawString(text, SystemFonts.DefaultFont, Brushes.Black, new RectangleF(box.X + 3, box.Y + 3, size.Width, size.Height), format);
        }

        /// <summary>
        /// Point labels of series 0: showPointValueOption 1 writes the row number, 2 the row name.
        /// </summary>
        protected virtual void DrawLabel(Graphics g)
        {
            if (showPointValueOption == 0 || flexChart.ChartGroups[0].ChartData.SeriesList.Count == 0)
                return;
            ChartDataSeries series = flexChart.ChartGroups[0].ChartData.SeriesList[0];
            for (int i = 0; i < series.PointData.Length; i++)
            {
                int x = 0, y = 0;
                // Points the chart reports it cannot place are skipped.
                if (!flexChart.ChartGroups[0].DataIndexToCoord(0, i, ref x, ref y))
                    continue;
                // Option 1, or a point with no name in rowHeaderList, shows the 1-based point
                // number. Each label is drawn 4 pixels right of its point and 12 pixels above it.
                string label = showPointValueOption == 1 || i >= rowHeaderList.Count ? (i + 1).ToString() : rowHeaderList[i];
                g.DrawString(label, pointValueLabelFont, Brushes.Black, x + 4, y - 12);
            }
        }

        protected virtual void DrawPointMarker(Graphics g)
        {
            // Only series 0 and 1 are marked. Each mark is a red circle 10 pixels wide centred on
            // the point.
            for (int s = 0; s < 2; s++)
            {
                if (s >= flexChart.ChartGroups[0].ChartData.SeriesList.Count)
                    break;
                foreach (int p in selectedPoints[s])
                {
                    int x = 0, y = 0;
                    if (flexChart.ChartGroups[0].DataIndexToCoord(s, p, ref x, ref y))
                        g.DrawEllipse(Pens.Red, x - 5, y - 5, 10, 10);
                }
            }
        }

        public override void Draw(Graphics g)
        {
            shp.Draw(g);
        }

        #endregion

        #region marking

        protected virtual void MarkPoint(int seriesIndex, int pointIndex)
        {
            // A negative index is ignored and a duplicate is not added again. No selection event
            // is raised here, so callers raise it after they finish marking.
            if (pointIndex >= 0 && !selectedPoints[seriesIndex].Contains(pointIndex))
                selectedPoints[seriesIndex].Add(pointIndex);
            InvalidateChart();
        }

        protected virtual void UnMarkPoint(int seriesIndex, int pointIndex)
        {
            selectedPoints[seriesIndex].Remove(pointIndex);
            InvalidateChart();
        }

        protected virtual void ToggleMarking(int sIndex, int pIndex)
        {
            if (selectedPoints[sIndex].Contains(pIndex))
                UnMarkPoint(sIndex, pIndex);
            else
                MarkPoint(sIndex, pIndex);
        }

        protected virtual void CheckPointsinRectangle(Point from, Point to)
        {
            // The rectangle is normalized so a drag in any direction works: from (50,80) to
            // (10,20) gives left 10, top 20, right 50 and bottom 80. Points inside are only added,
            // and the event fires once after the loop.
            Rectangle r = Rectangle.FromLTRB(Math.Min(from.X, to.X), Math.Min(from.Y, to.Y), Math.Max(from.X, to.X), Math.Max(from.Y, to.Y));
            ChartDataSeriesCollection list = flexChart.ChartGroups[0].ChartData.SeriesList;
            for (int s = 0; s < list.Count && s < 2; s++)
            {
                for (int p = 0; p < list[s].PointData.Length; p++)
                {
                    int x = 0, y = 0;
                    if (flexChart.ChartGroups[0].DataIndexToCoord(s, p, ref x, ref y) && r.Contains(x, y))
                        MarkPoint(s, p);
                }
            }
            InvokePointSelectedEvent();
        }

        public override void UnMarkAll()
        {
            selectedPoints[0].Clear();
            selectedPoints[1].Clear();
            InvalidateChart();
            InvokePointSelectedEvent();
        }

        public override void ReverseMark()
        {
            if (matrixData == null)
                return;
            // Only series 0 is inverted. For example, 5 rows with {1, 3} marked become {0, 2, 4}.
            List<int> reversed = new List<int>();
            for (int i = 0; i < matrixData.GetSize(0); i++)
                if (!selectedPoints[0].Contains(i))
                    reversed.Add(i);
            selectedPoints[0] = reversed;
            InvalidateChart();
            InvokePointSelectedEvent();
        }

        public override void SetSelection(List<int>[] list)
        {
            if (list == null || list.Length == 0 || list[0] == null)
                return;
            // list[0] is copied, so later changes to the caller's list do not change the marks.
            // The other entries are ignored, and no selection event is raised.
            selectedPoints[0] = new List<int>(list[0]);
            InvalidateChart();
        }

        public override List<int>[] GetSelection()
        {
            // While the numerical view is checked, the grid's selection is returned instead.
            // Otherwise the live selectedPoints array is returned, so any change the caller makes
            // alters the marks.
            if (mnuNumerical != null && mnuNumerical.Checked)
                return ((IMatrixViewer)grid).GetSelection();
            return selectedPoints;
        }

        #endregion

        #region mouse and keys

        private void flexChart_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag, and ptLast is reset so that no rubber band is
            // treated as already drawn.
            if (e.Button != MouseButtons.Left)
                return;
            mouseDown = true;
            ptOriginal = new Point(e.X, e.Y);
            ptLast = new Point(-1, -1);
            // Draw type 5 opens a text box at the click point instead of starting a shape.
            if (drawMode && drawType == 5)
                AddTransTextBox(e.X, e.Y);
        }

        /// <summary>
        /// Hover text of a point: its number, name and both values with five decimals.
        /// </summary>
        public virtual void SetTooltip(Point pt, int SeriesOutput, int PointOutput)
        {
            ChartDataSeries series = flexChart.ChartGroups[0].ChartData.SeriesList[SeriesOutput];
            List<string> names = SeriesOutput == 0 ? rowHeaderList : rowHeaderList1;
            // Series 1 takes its names from rowHeaderList1. A point beyond its name list shows its
            // 1-based number instead.
            string name = PointOutput < names.Count ? names[PointOutput] : (PointOutput + 1).ToString();
            tooltipText = new StringBuilder();
            // "N5" prints five decimals with the culture's digit grouping, so 1234.5 shows as
            // "1,234.50000" where a comma is the group separator.
            tooltipText.AppendFormat(" Number :             {0}\n Name :               {1}\n Abscissa Value :  {2}\n Ordinate Value :  {3}",
                PointOutput + 1, name, Convert.ToDouble(series.X[PointOutput]).ToString("N5"), Convert.ToDouble(series.Y[PointOutput]).ToString("N5"));
            tooltipVisible = true;
            chtTooltip.SetToolTip(flexChart, tooltipText.ToString());
        }

        private void flexChart_MouseMove(object sender, MouseEventArgs e)
        {
            // Hover tooltips are shown only in normal mode when no button is held. A point counts
            // as hit within 5 pixels.
            if (!mouseDown && normalMode)
            {
                int s = 0, p = 0, distance = 0;
                flexChart.ChartGroups[0].CoordToDataIndex(e.X, e.Y, CoordinateFocusEnum.XandYCoord, ref s, ref p, ref distance);
                if (p >= 0 && distance <= 5 && s < flexChart.ChartGroups[0].ChartData.SeriesList.Count)
                    SetTooltip(e.Location, s, p);
                else if (tooltipVisible)
                {
                    chtTooltip.SetToolTip(flexChart, null);
                    tooltipVisible = false;
                }
            }
            // Rubber-band drawing is active only during a drag in rectangle selection, frame zoom,
            // or draw types 1 to 4. Types 1 and 2 draw a line; the others draw a rectangle.
            if (!mouseDown || !(rectangleSelection || frameScaleSelection || (drawMode && drawType > 0 && drawType < 5)))
                return;
            bool line = drawMode && (drawType == 1 || drawType == 2);
            if (ptLast.X != -1)
            {
                // Reversible drawing drawn a second time erases itself, so the previous band is
                // drawn again to remove it before the new one is drawn.
                if (line) DrawReversibleLine(ptOriginal, ptLast);
                else DrawReversibleRectangle(ptOriginal, ptLast);
            }
            ptLast = new Point(e.X, e.Y);
            if (line) DrawReversibleLine(ptOriginal, ptLast);
            else DrawReversibleRectangle(ptOriginal, ptLast);
        }

        private void flexChart_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            mouseDown = false;
            // dragged is true only if MouseMove drew a band, which happens only in the drag modes
            // listed above.
            bool dragged = ptLast.X != -1;
            if (dragged)
            {
                // The final band is erased before the action is taken. Then the first matching
                // case runs: a new shape, a frame zoom, rectangle marking, or a single click.
                if (drawMode && (drawType == 1 || drawType == 2)) DrawReversibleLine(ptOriginal, ptLast);
                else DrawReversibleRectangle(ptOriginal, ptLast);
            }
            if (drawMode && drawType > 0 && drawType < 5 && dragged)
            {
                flexShapeHelper.AddShape(shp, drawType, ptOriginal, ptLast);
                SetUndoRedoStatus();
                InvalidateChart();
            }
            else if (frameScaleSelection && dragged)
            {
                // Both pixel corners are converted to data values and ordered with Min and Max, so
                // a frame dragged in any direction zooms to the same box. The plot then returns to
                // normal mode.
                PointF a = CoordToDataCoord(ptOriginal), b = CoordToDataCoord(ptLast);
                flexChart.ChartArea.AxisX.Min = Math.Min(a.X, b.X);
                flexChart.ChartArea.AxisX.Max = Math.Max(a.X, b.X);
                flexChart.ChartArea.AxisY.Min = Math.Min(a.Y, b.Y);
                flexChart.ChartArea.AxisY.Max = Math.Max(a.Y, b.Y);
                ResetToolbox();
                strpNormal.Checked = true;
                Mode_Normal();
            }
            else if (rectangleSelection && dragged)
            {
                CheckPointsinRectangle(ptOriginal, ptLast);
            }
            else if (oneByOneSelection)
            {
                int s = 0, p = 0, distance = 0;
                flexChart.ChartGroups[0].CoordToDataIndex(e.X, e.Y, CoordinateFocusEnum.XandYCoord, ref s, ref p, ref distance);
                // A single click marks the nearest point within 5 pixels. With Ctrl held, it
                // toggles that point instead, and the selection event fires only when a point was
                // hit.
                if (p >= 0 && distance <= 5)
                {
                    if (ctrlPressed)
                        ToggleMarking(s, p);
                    else
                        MarkPoint(s, p);
                    InvokePointSelectedEvent();
                }
            }
            // Clears the drag point so the next press starts with no band to erase.
            ptLast = new Point(-1, -1);
        }

        private void flexChart_KeyDown(object sender, KeyEventArgs e)
        {
            ctrlPressed = e.Control;
            // F8 switches the plot to its numerical view.
            if (e.KeyCode == Keys.F8)
                SwitchToNumericalMode();
        }

        private void flexChart_KeyUp(object sender, KeyEventArgs e)
        {
            ctrlPressed = e.Control;
        }

        private void flexChart_Enter(object sender, EventArgs e)
        {
            // The plot's menu and toolbars are added while the chart has focus.
            AddMenu();
            AddToolBar();
        }

        private void flexChart_Leave(object sender, EventArgs e)
        {
            AddTextShape();
            // Any open text box is committed first. Menus and toolbars stay while a column list is
            // open or the numerical view has focus.
            if (!cmbFocused && !numericalViewFocused)
            {
                RemoveMenu();
                RemoveToolbar();
            }
        }

        private void AddTransTextBox(int x, int y)
        {
            // An open box is committed first, so at most one text box exists at a time.
            if (txtTransBox != null)
                AddTextShape();
            txtTransBox = new TransparentTextBox();
            txtTransBox.BorderStyle = BorderStyle.None;
            txtTransBox.Font = plotProperties.fntAnnotation;
            txtTransBox.Location = new Point(x, y - 5);
            // The box runs from the click to the chart's right edge and is three text lines high.
            // Leaving it commits its text.
            txtTransBox.Size = new Size(flexChart.Width - x, 3 * (int)txtTransBox.Font.GetHeight());
            txtTransBox.BackAlpha = 0;
            txtTransBox.Multiline = true;
            txtTransBox.Leave += delegate { AddTextShape(); };
            flexChart.Controls.Add(txtTransBox);
            txtTransBox.Focus();
        }

        protected void AddTextShape()
        {
            if (txtTransBox == null)
                return;
            // Empty text adds no shape, but the box is removed and the chart repainted in both
            // cases.
            if (txtTransBox.Text.Length != 0)
            {
                flexShapeHelper.AddTextShape(shp, txtTransBox.Text, plotProperties.fntAnnotation, flexShapeProperties.textFillColor, txtTransBox.Location, ptLast);
                SetUndoRedoStatus();
            }
            flexChart.Controls.Remove(txtTransBox);
            txtTransBox = null;
            InvalidateChart();
        }

        protected override void Mode_Draw()
        {
            base.Mode_Draw();
            // Draw type 5, the text tool, gets an I-beam cursor. Every other draw type gets a
            // cross.
            flexChart.Cursor = drawType == 5 ? Cursors.IBeam : Cursors.Cross;
        }

        protected override void Mode_Normal()
        {
            base.Mode_Normal();
            flexChart.Cursor = Cursors.Default;
        }

        #endregion

        #region chart helper

        public override Point DataCoordToCoord(PointF dPoint) { return flexShapeHelper.DataCoordToCoord(dPoint); }
        public override Rectangle DataCoordToCoord(RectangleF dRect) { return flexShapeHelper.DataCoordToCoord(dRect); }
        public override PointF CoordToDataCoord(Point cPoint) { return flexShapeHelper.CoordToDataCoord(cPoint); }
        public override RectangleF CoordToDataCoord(Rectangle cRect) { return flexShapeHelper.CoordToDataCoord(cRect); }
        public override void DrawReversibleLine(Point ptFrom, Point ptTo) { flexChartHelper.DrawReversibleLine(ptFrom, ptTo); }
        public override void DrawReversibleRectangle(Point ptTopLeft, Point ptBottomRight) { flexChartHelper.DrawReversibleRectangle(ptTopLeft, ptBottomRight); }
        public override void PanByMouse(Point ptOrigin, Point ptLast) { flexChartHelper.PanByMouse(ptOrigin, ptLast); }
        public override void Pan(Keys key) { flexChartHelper.Pan(key); }
        public override void ZoomIn() { flexChartHelper.ZoomIn(); }
        public override void ZoomOut() { flexChartHelper.ZoomOut(); }
        public override void FullScreeenMode() { flexChartHelper.FullScreenMode(); }
        public override void SaveAs() { flexChartHelper.SaveAs(); }
        public override void Save(string filename, System.Drawing.Imaging.ImageFormat format) { flexChartHelper.Save(filename, format); }

        public override Image GetImage(System.Drawing.Imaging.ImageFormat format)
        {
            return flexChart.GetImage(format);
        }

        public override void ResetToAutoScale()
        {
            // When auto scale is disabled nothing changes. Otherwise the chart is auto-scaled and
            // then each axis that has custom limits gets them back.
            if (autoScaleDisabled)
                return;
            flexChartHelper.ResetToAutoScale();
            if (customXMinMax)
            {
                flexChart.ChartArea.AxisX.Min = axisXMin;
                flexChart.ChartArea.AxisX.Max = axisXMax;
            }
            if (customYMinMax)
            {
                flexChart.ChartArea.AxisY.Min = axisYMin;
                flexChart.ChartArea.AxisY.Max = axisYMax;
            }
        }

        /// <summary>
        /// In numerical view the grid's own Copy is used; otherwise the chart image.
        /// </summary>
        public override void CopyToClipBoard()
        {
            if (strpNumerical != null && strpNumerical.Checked)
            {
                // The grid's Copy method is looked up by name at run time, so the grid needs no
                // shared interface. If it has no public method of that name, nothing is copied.
                MethodInfo copy = grid.GetType().GetMethod("Copy");
                if (copy != null)
                    copy.Invoke(grid, null);
            }
            else
                flexChartHelper.CopyImageToClipBoard();
        }

        public override void CopyAllToClipBoard()
        {
            // Passes every control on the workspace's active tab to the helper.
            flexChartHelper.CopyAll(app.GetWorkspace().GetAllControls(app.GetWorkspace().GetActiveTabIndex()));
        }

        public override void ShowContextMenu(Point location)
        {
            GetContextMenu().Show(flexChart, location);
        }

        #endregion

        #region IPlugin

        public override bool Initialize(IApplication app)
        {
            // The stored application is used later for status-bar messages, the options dialog and
            // CopyAllToClipBoard.
            this.app = app;
            return true;
        }

        public override string GetName()
        {
            return "Scatter Plot";
        }

        public override string GetShortName()
        {
            return "Scatter plot";
        }

        public override string GetDescription()
        {
            return "Draws a scatter plot of two columns";
        }

        public override string GetMenuText()
        {
            return "&Scatter";
        }

        public override string GetHintText()
        {
            return "Scatter Plot";
        }

        public override string GetVersion()
        {
            return "1.0";
        }

        public override Image GetIcon()
        {
            return FlexPlotResources.scatter_plot_16;
        }

        public override bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        public override string GetXML()
        {
            // Uses the runtime type's full name, so a subclass writes its own name, for example
            // "<plot>ELROTIA.Plugins.MatrixViewer.FlexScatterPlot</plot>" for this class.
            return "<plot>" + GetType().FullName + "</plot>";
        }

        public override void Terminate()
        {
            // The base class is terminated first, and then the chart control is disposed.
            base.Terminate();
            flexChart.Dispose();
        }

        #endregion
    }
}
