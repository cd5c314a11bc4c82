/*
 * Plots one chosen matrix column as a normal probability plot. The non-missing values are sorted
 * onto the X axis, and rank i of n gets a Y plotting position of 100·(i−0.5)/n. SetMatrix(IMatrix,
 * metadata) wraps the input according to selection metadata and passes it to SetMatrix(IMatrix),
 * which validates it, trims the scatter-plot toolbars to a single column combo and configures the
 * axes. ChangePlotColumns then fills xArr and yArr, which DoPaint reuses to draw horizontal
 * reference lines. It also calls GetRowHeaders and, in numerical mode, SetNumericalGridData; both
 * re-read the column and order its rows by value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ELROTIA.Interfaces;
using System.Windows.Forms;

namespace ELROTIA.Plugins.MatrixViewer
{
    public class FlexCNDPlot : FlexScatterPlot
    {
        /// <summary>
        /// These hold the sorted non-missing values of the selected column and their matching
        /// percent positions. ChangePlotColumns fills them and DoPaint reads them, so they keep the
        /// last plotted column's data.
        /// </summary>
        protected List<double> xArr = new List<double>();
        protected List<double> yArr = new List<double>();

        public FlexCNDPlot() : base()
        {
            // The header defaults to the hint text but stays hidden. ShowProperties sets the "cnd"
            // chart type again before opening the options dialog.
            plotProperties.chartType = "cnd";
            plotProperties.header = GetHintText();
            plotProperties.headerVisible = false;

            this.SetHelpLocation("Plots", "6-normalProbability.htm");
        }

        public override void ChangePlotColumns()
        {
            AddTextShape();
            // Nothing is plotted until a column is chosen in the X combo, though AddTextShape has
            // already run.
            if (cmbColumnX.SelectedIndex == -1)
                return;

            selectedPoints[1].Clear();

            // The chart's hole value is kept as the Y value to add if computing a plotting
            // position throws.
            double max_y_value = flexChart.ChartGroups[0].ChartData.Hole;

            // Only 2-D matrices of DOUBLE, FLOAT or INT type are plotted; for any other type the
            // previous series is left in place.
            if (matrixData != null && matrixData.GetDimensionCount() == 2)
            {
                if (matrixData.GetDataType() == DataType.DOUBLE || matrixData.GetDataType() == DataType.FLOAT || matrixData.GetDataType() == DataType.INT)
                {
                    xArr.Clear();
                    yArr.Clear();
                    shp.ClearShapes();

                    long lenX = matrixData.GetSize(0);
                    for (int index = 0; index < lenX; index++)
                    {
                        try
                        {
                            // Each element is converted through double to float, and elements that
                            // fail conversion are skipped by the empty catch. NaN is dropped
                            // because float.CompareTo treats NaN as equal to NaN, so missing
                            // values never reach xArr.
                            float value = (float)Convert.ToDouble(matrixData.GetElement(new long[] { index, cmbColumnX.SelectedIndex }));
                            if (value.CompareTo(float.NaN) != 0)
                                xArr.Add(value);
                        }
                        catch { }
                    }

                    // Sorting makes xArr ascending, so the k-th smallest value pairs with the k-th
                    // plotting position.
                    xArr.Sort();

                    flexChart.ChartArea.AxisY.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.Values;
                    flexChart.ChartArea.AxisY.NoAnnoOverlap = true;

                    for (int i = 1; i <= xArr.Count; i++)
                    {
                        try
                        {
                            // This is the plotting position as a percent. With 4 values, i = 1..4
                            // gives 12.5, 37.5, 62.5 and 87.5.
                            float val = ((float)i - 0.5f) / ((float)xArr.Count);
                            double val2 = 100f * val;
                            yArr.Add(val2);
                        }
                        catch
                        {
                            yArr.Add(max_y_value);
                        }
                    }

                    // The old series is dropped and one marker-only series is built from xArr and
                    // yArr, which have equal length.
                    flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                    C1.Win.C1Chart.ChartDataSeriesCollection allSeries = flexChart.ChartGroups[0].ChartData.SeriesList;
                    C1.Win.C1Chart.ChartDataSeries series = allSeries.AddNewSeries();

                    series.LineStyle.Pattern = C1.Win.C1Chart.LinePatternEnum.None;
                    series.SymbolStyle.Shape = C1.Win.C1Chart.SymbolShapeEnum.Box;
                    series.SymbolStyle.Size = 4;
                    series.SymbolStyle.OutlineColor = Color.Blue;
                    series.SymbolStyle.Color = Color.Blue;
                    series.PlotFilter = 1;
                    series.PlotFilterMethod = C1.Win.C1Chart.PlotFilterMethodEnum.FirstLast;

                    ColorMap cm = new ColorMap();
                    cm.GetColorMatrix((int)lenX);

                    series.X.CopyDataIn(xArr.ToArray());
                    series.Y.CopyDataIn(yArr.ToArray());

                    C1.Win.C1Chart.Axis xAxis = flexChart.ChartArea.AxisX;
                    C1.Win.C1Chart.Axis yAxis = flexChart.ChartArea.AxisY;
                    xAxis.Text = cmbColumnX.SelectedItem.ToString().ToString();

                    // Row headers are rebuilt in the same sorted order as xArr, so the labels
                    // follow the plotted points.
                    GetRowHeaders();
                    SetValueLabels();

                    if (strpNumerical.Checked)
                    {
                        SetNumericalGridData();
                    }
                    ResetToAutoScale();
                }
            }
        }

        /// <summary>
        /// After the base paint, drawing is clipped to the plot area. When showCNDGrid is on and
        /// data exists, a horizontal line is drawn at every plotting position below 50, plus one at
        /// 50. With 4 values that gives lines at 12.5, 37.5 and 50.
        /// </summary>
        protected override void DoPaint(Graphics g)
        {
            base.DoPaint(g);

            Rectangle rect = new Rectangle(flexChart.ChartArea.PlotArea.Location, flexChart.ChartArea.PlotArea.Size);
            g.SetClip(rect);

            if (plotProperties.showCNDGrid && yArr.Count > 0)
            {
                double d;
                foreach (double k in yArr)
                {
                    d = (double)k;
                    if (d < 50)
                    {
                        DrawCNDLines(g, d);
                    }
                }
                DrawCNDLines(g, 50);
            }
        }

        public override void ShowProperties()
        {
            plotProperties.chartType = "cnd";
            flexOptions = new FlexPlotOptions(app, this, flexChart, currentChartRegion, plotProperties, flexShapeProperties);
            flexOptions.ShowDialog();
        }


        /// <summary>
        /// Converts the left and right ends of the X axis range at height val into pixel
        /// coordinates and joins them with a black line. Exceptions from drawing are ignored.
        /// </summary>
        private void DrawCNDLines(Graphics g, double val)
        {

            int x1 = 0;
            int y1 = 0;
            int x2 = 0;
            int y2 = 0;
            flexChart.ChartGroups[0].DataCoordToCoord(flexChart.ChartArea.AxisX.Min, val, ref x1, ref y1);
            flexChart.ChartGroups[0].DataCoordToCoord(flexChart.ChartArea.AxisX.Max, val, ref x2, ref y2);
            try
            {
                g.DrawLine(Pens.Black, x1, y1, x2, y2);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Builds rowHeaderList with one label per row. It first lists the labels of non-missing
        /// rows in the order returned by GetSortedList, then adds a blank label for each missing or
        /// unreadable row.
        /// </summary>
        protected override void GetRowHeaders()
        {
            if (sampleGroupMode)    // no point in performing time consuming headers retrival
                return;


            List<float> NonMissingValues = new List<float>();
            List<int> missingValuesIndex = new List<int>();
            List<int> indexArray = new List<int>();
            long lenX = matrixData.GetSize(0);

            for (int index = 0; index < lenX; index++)
            {
                try
                {
                    // A row counts as missing when its value is NaN or its conversion throws.
                    // Other rows keep their value and original row index side by side for sorting.
                    float value2 = (float)Convert.ToDouble(matrixData.GetElement(new long[] { index, cmbColumnX.SelectedIndex }));
                    if (!float.IsNaN(value2))
                    {
                        float value = (float)value2;
                        NonMissingValues.Add(value);
                        indexArray.Add(index);
                    }
                    else
                    {
                        missingValuesIndex.Add(index);
                    }
                }
                catch
                {
                    missingValuesIndex.Add(index);
                }
            }

            int[] sortedArray = GetSortedList(NonMissingValues.ToArray(), indexArray.ToArray());
            rowHeaderList.Clear();

            List<String> headerArray = new List<string>();

            if (matrixData == null)
                return;

            object[] dataHeaderArray = matrixData.GetHeaders(0, 0);

            headerArray.Clear();
            // Without headers, rows are numbered from 1. A null or empty header is likewise
            // replaced by its 1-based row number, so headerArray has one entry per header.
            if (dataHeaderArray == null || dataHeaderArray.GetLength(0) == 0)
            {
                for (int i = 1; i <= matrixData.GetSize(0); i++)
                {
                    headerArray.Add(i.ToString());
                }
            }
            else
            {
                for (int i = 0; i < dataHeaderArray.GetLength(0); i++)
                {
                    if (dataHeaderArray[i] != null)
                    {
                        if (dataHeaderArray[i].ToString() != String.Empty)
                        {
                            headerArray.Add(dataHeaderArray[i].ToString());
                        }
                        else
                        {
                            headerArray.Add((i + 1).ToString());
                        }
                    }
                    else
                    {
                        headerArray.Add((i + 1).ToString());
                    }
                }
            }


            // sortedArray holds original row indexes, which are used here to look up each row's
            // label.
            foreach (int index in sortedArray)
            {
                rowHeaderList.Add(headerArray[index]);
            }

            foreach (int index in missingValuesIndex)
            {
                rowHeaderList.Add(" ");
            }
        }

        /// <summary>
        /// Records the matrix's internal name under "matrix" in the metadata, then wraps the matrix
        /// in a MatrixTransWrapper before handing it to SetMatrix(IMatrix). A non-empty "sellayer"
        /// selects the layer constructor and returns early. Otherwise the wrapper gets the "selrow"
        /// and "selcol" strings, plus a transpose flag that is set only when "transpose" is exactly
        /// "true".
        /// </summary>
        public override bool SetMatrix(IMatrix mat, Dictionary<string, string> metaData)
        {
            if (mat == null)
                return false;

            this.metadata = metaData;

            if (!metadata.ContainsKey("matrix"))
                metadata.Add("matrix", mat.GetInternalName());
            else
                metadata["matrix"] = mat.GetInternalName();


            string layerStr = null;
            string rowStr = null;
            string colStr = null;

            if (metadata != null && metadata.Count > 0)
            {
                if (metadata.ContainsKey("sellayer"))
                    layerStr = metadata["sellayer"];

                if (!String.IsNullOrEmpty(layerStr))
                {
                    if (metadata.ContainsKey("selrow"))
                        rowStr = metadata["selrow"];

                    if (metadata.ContainsKey("selcol"))
                        colStr = metadata["selcol"];

                    mat = new MatrixTransWrapper(mat, rowStr, colStr, Convert.ToInt32(layerStr));

                    return SetMatrix(mat);
                }

                transposed = false;
                if (metadata.ContainsKey("transpose") && metadata["transpose"].ToString() == "true")
                    transposed = true;

                if (metadata.ContainsKey("selrow"))
                    rowStr = metadata["selrow"];

                if (metadata.ContainsKey("selcol"))
                    colStr = metadata["selcol"];

                mat = new MatrixTransWrapper(mat, rowStr, colStr, transposed);
            }

            return SetMatrix(mat);
        }

        public override bool SetMatrix(IMatrix matrix)
        {
            // Null, non-2-D, empty, STRING and CATEGORY matrices are rejected: the chart and
            // header are cleared and a status message blinks.
            if (matrix == null || matrix.GetDimensionCount() != 2 || matrix.GetSize(0) <= 0 || matrix.GetDataType() == DataType.STRING || matrix.GetDataType() == DataType.CATEGORY)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = String.Empty;
                plotProperties.header = String.Empty;
                app.SetStatusBarTextBlink("Invalid matrix type.", 0);
                return false;
            }

            CreateMenuAndToolbars();

            // The scatter-plot toolbar items are added only on the first call that gets past
            // validation.
            if (!navigationToolbarCreated)
            {
                AddScatterPlotSpecifics();
                navigationToolbarCreated = true;
            }

            // The plot uses a single column, so the Y column combo and its next and previous
            // buttons are removed. The statistics, regression and target line buttons are
            // disabled.
            strpNavigate.Items.Remove(cmbColumnY);
            strpNavigate.Items.Remove(strpYNext);
            strpNavigate.Items.Remove(strpYPrev);

            strpStatTable.Enabled = false;
            strpRegressionLine.Enabled = false;
            strpTargetLine.Enabled = false;

            matrixData = matrix;
            flexChart.Header.Visible = false;
            flexChart.ChartArea.AxisX.GridMajor.Visible = true;
            flexChart.ChartArea.AxisX.GridMajor.Color = Color.Black;
            flexChart.ChartArea.AxisX.GridMajor.Pattern = C1.Win.C1Chart.LinePatternEnum.Solid;
            // Automatic Y ticks are turned off, and ChangePlotColumns later switches the Y
            // annotations to value labels.
            flexChart.ChartArea.AxisY.AutoMajor = false;
            flexChart.ChartArea.AxisY.AutoMinor = false;
            flexChart.ChartArea.AxisY.TickMajor = C1.Win.C1Chart.TickMarksEnum.None;
            flexChart.ChartArea.AxisY.TickMinor = C1.Win.C1Chart.TickMarksEnum.None;
            flexChart.ChartArea.PlotArea.Boxed = true;

            if (matrixData.GetSize(0) > 1000)
                showPointValueOption = 0;


            cmbColumnX.Enabled = true;
            cmbColumnY.Visible = false;
            cmbColumnX.Items.Clear();

            FillCombo(matrixData, cmbColumnX);

            // The first column is selected by default whenever the combo has any columns.
            if (cmbColumnX.Items.Count > 0)
                cmbColumnX.SelectedIndex = 0;

            ResetToolbox();

            strpNormal.Checked = true;
            Mode_Normal();
            flexChart.ChartArea.AxisY.Text = "Sample"; 

            return true;
        }

        public override String GetXML()
        {
            return "<plot>" + this.GetType().FullName + "</plot>";
        }

        /// <summary>
        /// Fills the numerical grid with a lenX by 1 matrix of the selected column, each row
        /// carrying its original row header. Missing rows come first, followed by the non-missing
        /// rows in sorted order. GetRowHeaders instead places its blank labels last.
        /// </summary>
        public override void SetNumericalGridData()
        {
            if(grid == null)
                CreateNumericalGrid();

            if (cmbColumnX.Items.Count > 0 && grid != null)
            {
                List<float> NonMissingValues = new List<float>();
                List<int> missingValuesIndex = new List<int>();
                List<int> indexArray = new List<int>();
                long lenX = matrixData.GetSize(0);

                for (int index = 0; index < lenX; index++)
                {
                    try
                    {
                        float value2 = (float)Convert.ToDouble(matrixData.GetElement(new long[] { index, cmbColumnX.SelectedIndex }));
                        if (!float.IsNaN(value2))
                        {
                            float value = (float)value2;
                            NonMissingValues.Add(value);
                            indexArray.Add(index);
                        }
                        else
                        {
                            missingValuesIndex.Add(index);
                        }
                    }
                    catch
                    {
                        missingValuesIndex.Add(index);
                    }
                }

                // sortedArray holds original row indexes. The values are read again from
                // matrixData below, so the grid shows the stored elements rather than the float
                // copies.
                int[] sortedArray = GetSortedList(NonMissingValues.ToArray(), indexArray.ToArray());

                String name = matrixData.GetName();
                DataType type = matrixData.GetColumnDataType(cmbColumnX.SelectedIndex);
                Matrix m = new Matrix(name, type, new long[] { lenX, 1 });

                m.SetHeaderCount(0, 1);
                m.SetHeaderCount(1, 1);
                m.SetHeader(1, 0, 0, matrixData.GetHeader(1, 0, cmbColumnX.SelectedIndex));

                // For a category column, category indices are copied in the same missing-first
                // order and the category list is attached to the column.
                if (matrixData.GetColumnDataType(cmbColumnX.SelectedIndex) == DataType.CATEGORY)
                {
                    int[] index = null;
                    List<Category> category = new List<Category>();
                    matrixData.GetCategory(cmbColumnX.SelectedIndex, ref category, ref index);

                    // Here matrixData is cast to MatrixTransWrapper, and wrapper is null when the
                    // matrix was set without one. rowSelList maps wrapper rows to rows of the inner
                    // matrix, where the category indices live.
                    MatrixTransWrapper wrapper = matrixData as MatrixTransWrapper;
                    int[] categoryArray = new int[lenX];



                    // Slot i of the new column takes missing row i, so missing rows fill slots 0
                    // to count−1 and the sorted rows follow. For example, with 2 missing rows the
                    // smallest value lands in slot 2.
                    for (int i = 0; i < missingValuesIndex.Count; i++)
                    {
                        if (wrapper != null && wrapper.rowSelList != null)
                            categoryArray[i] = index[wrapper.rowSelList[missingValuesIndex[i]]];
                        else
                            categoryArray[i] = index[missingValuesIndex[i]];

                        m.SetHeader(0, 0, i, matrixData.GetHeader(0, 0, missingValuesIndex[i]));
                    }

                    for (int i = 0; i < sortedArray.Length; i++)
                    {
                        if (wrapper != null && wrapper.rowSelList != null)
                            categoryArray[missingValuesIndex.Count + i] = index[wrapper.rowSelList[sortedArray[i]]];
                        else
                            categoryArray[missingValuesIndex.Count + i] = index[sortedArray[i]];

                        m.SetHeader(0, 0, i + missingValuesIndex.Count, matrixData.GetHeader(0, 0, sortedArray[i]));
                    }
                    m.SetCategory(0, category, categoryArray);
                }
                else
                {
                    for (int i = 0; i < missingValuesIndex.Count; i++)
                    {
                        object value = matrixData.GetElement(new long[] { missingValuesIndex[i], cmbColumnX.SelectedIndex });
                        Category category = value as Category;

                        // A Category element is stored by its Value; any other object is stored
                        // unchanged.
                        if (category == null)
                            m.SetElement(value, new long[] { i, 0 });
                        else
                            m.SetElement(category.Value, new long[] { i, 0 });
                        m.SetHeader(0, 0, i, matrixData.GetHeader(0, 0, missingValuesIndex[i]));
                    }



                    for (int i = 0; i < sortedArray.Length; i++)
                    {
                        object value = matrixData.GetElement(new long[] { sortedArray[i], cmbColumnX.SelectedIndex });
                        Category category = value as Category;

                        if (category == null)
                            m.SetElement(value, new long[] { i + missingValuesIndex.Count, 0 });
                        else
                            m.SetElement(category.Value, new long[] { i + missingValuesIndex.Count, 0 });

                        m.SetHeader(0, 0, i + missingValuesIndex.Count, matrixData.GetHeader(0, 0, sortedArray[i]));
                    }
                }
                ((IMatrixViewer)grid).SetMatrix(m);
            }
        }

        public override List<int>[] GetSelection()
        {
            // In numerical mode the selection comes from the grid; otherwise it comes from the
            // plot's selected points.
            if (mnuNumerical.Checked)
                return ((IMatrixViewer)grid).GetSelection();
            else
                return selectedPoints;
        }

        public override void SetSelection(List<int>[] list)
        {
            base.SetSelection(list);
        }

        public override IMatrix GetMatrix()
        {
            return matrixData;
        }

        public override string GetName()
        {
            return "Normal Probability Plot";
        }

        public override bool SetMatrixRange(MatrixRange range)
        {
            return base.SetMatrixRange(range);
        }

        public override MatrixRange GetMatrixRange()
        {
            return matrixRange;
        }

        public override string GetShortName()
        {
            return "Normal Probability plot";
        }

        public override string GetDescription()
        {
            return "Draws Cummulative Normal Distribution plot";
        }

        public override string GetMenuText()
        {
            return "&Normal Probability";
        }

        public bool Initialize(IApplication app)
        {
            // Only stores the application reference and always returns true.
            this.app = app;
            return true;
        }

        public override void Refresh()
        {
            return;
        }

        public override void Terminate()
        {
            base.Terminate();
        }

        public override string GetVersion()
        {
            return "1.0";
        }


        public override Image GetIcon()
        {
            return FlexPlotResources.normal_probability_plot_16;
        }

        public override bool Activate(Dictionary<string, string> parameter)
        {
            return true;
        }

        public override String GetHintText()
        {
            return "Normal Probability Plot";
        }

    }
}
