/*
 * Rebuilds the chart's series, axis titles and plot title for the currently selected X and Y
 * columns, choosing one branch from a chain of boolean plot-type flags and the plotType value.
 * Most branches check that the matrices they need exist with the expected dimension count, clear
 * the chart's series list, fill one or two series, then run GetRowHeaders, SetValueLabels, the
 * optional numerical grid and ResetToAutoScale. The InlierVsHotT2 and DOE plots have their own
 * branches, Scores with the HotT2 strip places an ellipse before deferring to FlexScatterPlot, and
 * every other plot type goes straight to the base implementation. After the branch, shared steps
 * mark passified points, add stability series, call SetOptimalPCStatus, switch on regression,
 * statistics and target overlays, and append plot-ID values to the axis titles; a branch that
 * returns early skips all of these.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Chart;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
	public partial class CustomScatterPlot : FlexScatterPlot
	{
		/// <summary>
		/// The branches form one else-if chain, so the first true flag in the order below decides
		/// the plot, even when several flags are set. The shared tail after the chain runs only
		/// when the chosen branch does not return early.
		/// </summary>
		public override void ChangePlotColumns()
		{
            // Each of the sixteen flags in this test has its own inner branch below, so one of
            // them always runs once this condition holds.
            if (plotTypeInfluence || plotTypeInfluenceHotT2AndQRes || plotTypeInfluenceXYHotT2AndQRes
                || plotTypeXYLoadings || plotTypeXYRelationOutliers || plotTypePredvsMeasured || plotTypeRegPrediction
                || plotTypeyResvsyPred || plotTypeMLRyResvsyPred || plotTypeyResvsScores || plotTypePredvsReference || plotTypeSIvsHI || plotTypeXYInfluence || plotTypeBi
                || plotTypeLPLS || plotTypeScatterEffects)
            {
                // The chart's Hole value is read once and written into any point whose cells
                // cannot be read or converted, so all such points in the first branches share one
                // marker value.
                double missing = flexChart.ChartGroups[0].ChartData.Hole;

                // An index of -1 means a combo box has no selection; returning here leaves the
                // existing series untouched and also skips the shared tail steps at the end of the
                // method.
                if (cmbColumnX.SelectedIndex == -1 || cmbColumnY.SelectedIndex == -1)
                    return;

                // The influence-style plots read the same column index from two matrices, one
                // supplying X and the other Y.
                if (plotTypeInfluence || plotTypeInfluenceHotT2AndQRes || plotTypeInfluenceXYHotT2AndQRes || plotTypeXYRelationOutliers)
                {
                    // Y is forced to the X column and its combo box and step buttons are disabled,
                    // so the user moves both axes together through the X controls only.
                    cmbColumnY.SelectedIndex = cmbColumnX.SelectedIndex;
                    cmbColumnY.Enabled = false;
                    strpYNext.Enabled = false;
                    strpYPrev.Enabled = false;

                    // Both matrices must be two-dimensional (rows by columns); the Y controls stay
                    // disabled even when this check returns.
                    if ((xMatrix == null || xMatrix.GetDimensionCount() != 2) || (yMatrix == null || yMatrix.GetDimensionCount() != 2))
                        return;

                    // Old series are removed before the new one is added, so the chart holds
                    // exactly one series after this branch.
                    flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection seriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;
                    // The point count comes from xMatrix alone; a row index that yMatrix cannot
                    // supply ends up in the catch below and becomes a missing point.
                    long numberOfRows = xMatrix.GetSize(0);//works with columns now.

                    ChartDataSeries mySeries = seriesCollection.AddNewSeries();

                    // Line and symbol style come from the shared plotProperties, while the symbol
                    // colour is fixed to blue for border and fill.
                    mySeries.LineStyle.Pattern = plotProperties.linePattern;
                    mySeries.LineStyle.Thickness = plotProperties.lineThickness;
                    mySeries.SymbolStyle.Shape = plotProperties.symbolPattern;
                    mySeries.SymbolStyle.Size = plotProperties.symbolSize;
                    mySeries.SymbolStyle.OutlineColor = Color.Blue; // border
                    mySeries.SymbolStyle.Color = Color.Blue;  // inside

                    ColorMap cA = new ColorMap();
                    cA.GetColorMatrix((int)numberOfRows);

                    object scoreValueX = null;
                    object scoreValueY = null;

                    double[] xArr = new double[numberOfRows];

                    double[] yArr = new double[numberOfRows];

                    // Each row index becomes one point (xMatrix[row, X column], yMatrix[row, Y
                    // column]). If reading or converting either cell throws, both coordinates of
                    // that row get the Hole value, so a point is never plotted with only one valid
                    // coordinate.
                    for (int col = 0; col < numberOfRows; col++)
                    {
                        try
                        {
                            scoreValueX = xMatrix.GetElement(new long[] { col, cmbColumnX.SelectedIndex });

                            scoreValueY = yMatrix.GetElement(new long[] { col, cmbColumnY.SelectedIndex });

                            xArr[col] = System.Convert.ToDouble(scoreValueX);

                            yArr[col] = System.Convert.ToDouble(scoreValueY);
                        }
                        catch 
                        {
                            xArr[col] = missing;

                            yArr[col] = missing;
                        }
                    }

                    // The arrays are filled completely before being handed to the series,
                    // including missing entries, so the series length always equals the row count
                    // of xMatrix.
                    mySeries.X.CopyDataIn(xArr);

                    mySeries.Y.CopyDataIn(yArr);

                    // The legend label pairs the two selected column names; with items A and B it
                    // reads " (A , B )".
                    mySeries.Label = " (" + cmbColumnX.SelectedItem.ToString() + " , " + cmbColumnY.SelectedItem.ToString() + " )";

                    mySeries.LegendEntry = true;

                    Axis xAxis = flexChart.ChartArea.AxisX;

                    Axis yAxis = flexChart.ChartArea.AxisY;
                    // A custom axis text, when set, replaces the matrix name as the prefix; the
                    // selected column name is always appended in parentheses, for example "Name
                    // (A)".
                    if (this.customXText != null)
                        xAxis.Text = this.customXText + " (" + Convert.ToString(this.cmbColumnX.SelectedItem) + ")";
                    else
                        xAxis.Text = xMatrix.GetName() + " (" + Convert.ToString(this.cmbColumnX.SelectedItem) + ")";

                    // Same rule for the Y axis, using customYText or the name of yMatrix.
                    if (this.customYText != null)
                        yAxis.Text = this.customYText + " (" + Convert.ToString(this.cmbColumnY.SelectedItem) + ")";
                    else
                        yAxis.Text = yMatrix.GetName() + " (" + Convert.ToString(this.cmbColumnY.SelectedItem) + ")";

                    // For the two HotT2-and-QRes variants the X title is rebuilt with a leverage
                    // limit, but only when customXText is set; otherwise the title set just above
                    // stays.
                    if (plotTypeInfluenceHotT2AndQRes || plotTypeInfluenceXYHotT2AndQRes) // Get statistical limit for leverage
                    {
                        if (this.customXText != null)
                            if (cmbColumnX.SelectedIndex >= 0)
                            {
                                // The limit is 3 * ((index + 1) + 1) divided by the row count of
                                // xMatrix. With index 1 selected and 30 rows: 3 * (2 + 1) / 30 =
                                // 0.3. The casts to double keep the division from being integer
                                // division.
                                double levLimitUsed = ((double)(3 * ((cmbColumnX.SelectedIndex + 1) + 1)) / (double)(xMatrix.GetSize(0)));
                                // The format prints up to five decimals and drops trailing zeros,
                                // so 0.3 prints as "0.3" and 1/3 as "0.33333".
                                string leverageLimit = String.Format("{0:0.#####}", levLimitUsed);

                                xAxis.Text = customXText + " (LevLim: " + leverageLimit + ", " 
                                    + Convert.ToString(this.cmbColumnX.SelectedItem) + ")";
                            }
                    }

                    // These finishing calls run after the series data is in place, and
                    // ResetToAutoScale comes last so the axis range fits the new points.
                    GetRowHeaders();

                    SetValueLabels();

                    // The numerical grid is refreshed only while its strip button is checked;
                    // otherwise it keeps its previous content.
                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.ResetToAutoScale();
                }
                else if (plotTypeXYInfluence)
                {
                    // In the XY influence plot Y is pinned to the X column as well, but the Y
                    // combo box stays enabled and the X and Y strips are made visible so the user
                    // can pick which variance to show.
                    cmbColumnY.SelectedIndex = cmbColumnX.SelectedIndex;
                    xStrip.Visible = true;
                    yStrip.Visible = true;
                    // The same two-dimensional check as above; the strips remain visible when it
                    // fails.
                    if ((xMatrix == null || xMatrix.GetDimensionCount() != 2) || (yMatrix == null || yMatrix.GetDimensionCount() != 2))
                        return;

                    flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection seriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;
                    long numberOfRows = xMatrix.GetSize(0);//works with columns now.

                    ChartDataSeries mySeries = seriesCollection.AddNewSeries();

                    mySeries.LineStyle.Pattern = plotProperties.linePattern;
                    mySeries.LineStyle.Thickness = plotProperties.lineThickness;
                    mySeries.SymbolStyle.Shape = plotProperties.symbolPattern;
                    mySeries.SymbolStyle.Size = plotProperties.symbolSize;
                    mySeries.SymbolStyle.OutlineColor = Color.Blue; // border
                    mySeries.SymbolStyle.Color = Color.Blue;  // inside

                    ColorMap cA = new ColorMap();
                    cA.GetColorMatrix((int)numberOfRows);

                    object scoreValueX = null;
                    object scoreValueY = null;

                    double[] xArr = new double[numberOfRows];

                    double[] yArr = new double[numberOfRows];

                    // Reading works as in the first branch: one point per row of xMatrix, with
                    // both coordinates set to Hole if either cell fails.
                    for (int col = 0; col < numberOfRows; col++)
                    {
                        try
                        {
                            scoreValueX = xMatrix.GetElement(new long[] { col, cmbColumnX.SelectedIndex });

                            scoreValueY = yMatrix.GetElement(new long[] { col, cmbColumnY.SelectedIndex });

                            xArr[col] = System.Convert.ToDouble(scoreValueX);

                            yArr[col] = System.Convert.ToDouble(scoreValueY);
                        }
                        catch
                        {
                            xArr[col] = missing;

                            yArr[col] = missing;
                        }
                    }

                    mySeries.X.CopyDataIn(xArr);

                    mySeries.Y.CopyDataIn(yArr);

                    mySeries.Label = " (" + cmbColumnX.SelectedItem.ToString() + " , " + cmbColumnY.SelectedItem.ToString() + " )";

                    mySeries.LegendEntry = true;

                    Axis xAxis = flexChart.ChartArea.AxisX;

                    Axis yAxis = flexChart.ChartArea.AxisY;
                    // The X title is a fixed leverage label followed by the selected column name,
                    // ignoring any custom axis text.
                    xAxis.Text = "Leverage  (" + cmbColumnX.SelectedItem.ToString() + ")";
                    // With the residual strip checked, only "Y strip on and X strip off" shows Y
                    // residual variance; X only, both or neither all show X residual variance.
                    // Without the residual strip the title is always explained X variance.
                    if (this.residualStrip.Checked)
                        if (this.xStrip.Checked && !this.yStrip.Checked)
                            yAxis.Text = "Residual X-Variance (" + cmbColumnY.SelectedItem.ToString() + ")";
                        else if (!this.xStrip.Checked && this.yStrip.Checked)
                            yAxis.Text = "Residual Y-Variance (" + cmbColumnY.SelectedItem.ToString() + ")";
                        else 
                            yAxis.Text = "Residual X-Variance (" + cmbColumnY.SelectedItem.ToString() + ")";
                    else
                        yAxis.Text = "Explained X-Variance (" + cmbColumnY.SelectedItem.ToString() + ")";

                    GetRowHeaders();

                    SetValueLabels();

                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.ResetToAutoScale();
                }
                else if (plotTypeScatterEffects)
                {
                    // The scatter-effects plot always reads X from column 0, so the X combo box is
                    // reset to the first item before the matrices are checked.
                    cmbColumnX.SelectedIndex = 0;
                    if ((xMatrix == null || xMatrix.GetDimensionCount() != 2) || (yMatrix == null || yMatrix.GetDimensionCount() != 2))
                        return;

                    flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection seriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;
                    long numberOfRows = xMatrix.GetSize(0);//works with columns now.

                    ChartDataSeries mySeries = seriesCollection.AddNewSeries();

                    mySeries.LineStyle.Pattern = plotProperties.linePattern;
                    mySeries.LineStyle.Thickness = plotProperties.lineThickness;
                    mySeries.SymbolStyle.Shape = plotProperties.symbolPattern;
                    mySeries.SymbolStyle.Size = plotProperties.symbolSize;
                    mySeries.SymbolStyle.OutlineColor = Color.Blue; // border
                    mySeries.SymbolStyle.Color = Color.Blue;  // inside

                    ColorMap cA = new ColorMap();
                    cA.GetColorMatrix((int)numberOfRows);

                    object scoreValueX = null;
                    object scoreValueY = null;

                    double[] xArr = new double[numberOfRows];

                    double[] yArr = new double[numberOfRows];

                    for (int col = 0; col < numberOfRows; col++)
                    {
                        try
                        {
                            // X comes from column 0 of xMatrix no matter what the user picks,
                            // while Y follows the selected Y column of yMatrix.
                            scoreValueX = xMatrix.GetElement(new long[] { col, 0 });

                            scoreValueY = yMatrix.GetElement(new long[] { col, cmbColumnY.SelectedIndex });

                            xArr[col] = System.Convert.ToDouble(scoreValueX);

                            yArr[col] = System.Convert.ToDouble(scoreValueY);
                        }
                        catch
                        {
                            xArr[col] = missing;

                            yArr[col] = missing;
                        }
                    }

                    mySeries.X.CopyDataIn(xArr);

                    mySeries.Y.CopyDataIn(yArr);

                    // Because the X index was reset to 0, the first part of the label is always
                    // the first X item.
                    mySeries.Label = " (" + cmbColumnX.SelectedItem.ToString() + " , " + cmbColumnY.SelectedItem.ToString() + " )";

                    mySeries.LegendEntry = true;

                    Axis xAxis = flexChart.ChartArea.AxisX;

                    Axis yAxis = flexChart.ChartArea.AxisY;

                    GetRowHeaders();

                    SetValueLabels();

                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.ResetToAutoScale();
                }
                else if (plotTypePredvsMeasured)
                {
                    // Predicted-versus-measured needs a two-dimensional xMatrix and
                    // three-dimensional yMatrix and y1Matrix; any mismatch returns before the
                    // chart is cleared.
                    if ((xMatrix == null || xMatrix.GetDimensionCount() != 2) 
                        || (yMatrix == null || yMatrix.GetDimensionCount() != 3)
                        || (y1Matrix == null || y1Matrix.GetDimensionCount() != 3))
                        return;

                    // Y follows X here only when plotTypeRegPrediction is also set alongside
                    // plotTypePredvsMeasured.
                    if (plotTypeRegPrediction) 
                        this.cmbColumnY.SelectedIndex = cmbColumnX.SelectedIndex;

                    flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection cSeriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;

                    // The calibration and validation strips pick the series: both checked adds the
                    // first and second series, one checked adds just its series, and neither
                    // checked leaves the cleared chart empty.
                    if (calStrip.Checked && valStrip.Checked)
                    {
                        this.CreateFirstSeries3D(cSeriesCollection);

                        this.CreateSecondSeries3D(cSeriesCollection);
                    }
                    else if (calStrip.Checked && !valStrip.Checked)
                    {
                        this.CreateFirstSeries3D(cSeriesCollection);
                    }
                    else if (valStrip.Checked && !calStrip.Checked)
                    {
                        this.CreateSecondSeries3D(cSeriesCollection);
                    }

                    SetValueLabels();

                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.GetRowHeaders();

                    // The titles combine the custom text with the Y item then the X item; a null
                    // custom text concatenates as an empty string, giving for example " (B, A)".
                    this.flexChart.ChartArea.AxisX.Text = this.customXText + " (" + this.cmbColumnY.SelectedItem + ", "
                            + this.cmbColumnX.SelectedItem + ")";
                    this.flexChart.ChartArea.AxisY.Text = this.customYText + " (" + this.cmbColumnY.SelectedItem + ", "
                            + this.cmbColumnX.SelectedItem + ")";

                    this.ResetToAutoScale();
                }
                else if (plotTypeRegPrediction)
                {
                    // The regression-prediction branch uses the same series calls as the branch
                    // above but requires all three matrices to be two-dimensional.
                    if ((xMatrix == null || xMatrix.GetDimensionCount() != 2)
                        || (yMatrix == null || yMatrix.GetDimensionCount() != 2)
                        || (y1Matrix == null || y1Matrix.GetDimensionCount() != 2))
                        return;

                    // This branch is reached only when plotTypeRegPrediction is true, so the test
                    // always passes and Y always follows X here.
                    if (plotTypeRegPrediction)
                        this.cmbColumnY.SelectedIndex = cmbColumnX.SelectedIndex;

                    flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection cSeriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;

                    if (calStrip.Checked && valStrip.Checked)
                    {
                        this.CreateFirstSeries3D(cSeriesCollection);

                        this.CreateSecondSeries3D(cSeriesCollection);
                    }
                    else if (calStrip.Checked && !valStrip.Checked)
                    {
                        this.CreateFirstSeries3D(cSeriesCollection);
                    }
                    else if (valStrip.Checked && !calStrip.Checked)
                    {
                        this.CreateSecondSeries3D(cSeriesCollection);
                    }

                    SetValueLabels();

                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.GetRowHeaders();

                    this.ResetToAutoScale();

                    // Both titles here carry the X item, since Y was just set to the same index;
                    // they are written after ResetToAutoScale.
                    this.flexChart.ChartArea.AxisX.Text = this.customXText + " (" + this.cmbColumnX.SelectedItem + ")";
                    this.flexChart.ChartArea.AxisY.Text = this.customYText + " (" + this.cmbColumnX.SelectedItem + ")";
                }
                else if (plotTypePredvsReference)
                {
                    // Predicted-versus-reference always draws only the first series and sets no
                    // axis text in this branch, so the titles keep their earlier content before
                    // the shared tail appends to them.
                    if ((this.xMatrix == null || this.xMatrix.GetDimensionCount() != 2)
                        || (this.yMatrix == null || this.yMatrix.GetDimensionCount() != 3))
                        return;

                    this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection cSeriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;

                    this.CreateFirstSeries3D(cSeriesCollection);

                    this.GetRowHeaders();

                    this.SetValueLabels();

                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.ResetToAutoScale();
                }
                else if (plotTypeyResvsScores)
                {
                    // y1Matrix is required to be three-dimensional even though only the series
                    // choice below differs between residual and non-residual views.
                    if ((this.xMatrix == null || this.xMatrix.GetDimensionCount() != 2)
                        || (this.yMatrix == null || this.yMatrix.GetDimensionCount() != 3)
                        || (this.y1Matrix == null || this.y1Matrix.GetDimensionCount() != 3))
                        return;

                    this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection cSeriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;

                    // The residual strip chooses between the two series methods; exactly one
                    // series is built here regardless of the calibration and validation strips.
                    if (this.residualStrip.Checked)
                        this.CreateFirstSeries3D(cSeriesCollection);
                    else
                        this.CreateSecondSeries3D(cSeriesCollection);

                    // Only the X title is set, to the plain selected column name; the Y title
                    // keeps its previous text.
                    this.flexChart.ChartArea.AxisX.Text = this.cmbColumnX.SelectedItem.ToString();

                    this.GetRowHeaders();

                    this.SetValueLabels();

                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.ResetToAutoScale();
                }
                else if (plotTypeyResvsyPred)
                {
                    // All four matrices must be three-dimensional, including xMatrix, which the
                    // other branches mostly expect to be two-dimensional.
                    if ((this.xMatrix == null || this.xMatrix.GetDimensionCount() != 3)
                        || (this.yMatrix == null || this.yMatrix.GetDimensionCount() != 3)
                        || (this.y1Matrix == null || this.y1Matrix.GetDimensionCount() != 3)
                        || (this.y2Matrix == null || this.y2Matrix.GetDimensionCount() != 3))
                        return;

                    this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection cSeriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;

                    // The shared arrays for the two series start from null before the series calls
                    // below.
                    this.xArr1 = null;
                    this.yArr1 = null;
                    this.xArr2 = null;
                    this.yArr2 = null;

                    // The residual strip picks the partner matrix: y2Matrix when checked, y1Matrix
                    // otherwise. xMatrix always goes to the first series and yMatrix to the
                    // second, and the calibration and validation strips decide which of them are
                    // drawn.
                    if (this.residualStrip.Checked)
                    {
                        if (this.calStrip.Checked && this.valStrip.Checked)
                        {
                            this.CreateFirstSeries3Dx3D(cSeriesCollection, this.xMatrix, this.y2Matrix);

                            this.CreateSecondSeries3Dx3D(cSeriesCollection, this.yMatrix, this.y2Matrix);
                        }
                        else if (this.calStrip.Checked && !this.valStrip.Checked)
                        {
                            this.CreateFirstSeries3Dx3D(cSeriesCollection, this.xMatrix, this.y2Matrix);
                        }
                        else if (this.valStrip.Checked && !this.calStrip.Checked)
                        {
                            this.CreateSecondSeries3Dx3D(cSeriesCollection, this.yMatrix, this.y2Matrix);
                        }
                    }
                    else
                    {
                        if (this.calStrip.Checked && this.valStrip.Checked)
                        {
                            this.CreateFirstSeries3Dx3D(cSeriesCollection, this.xMatrix, this.y1Matrix);

                            this.CreateSecondSeries3Dx3D(cSeriesCollection, this.yMatrix, this.y1Matrix);
                        }
                        else if (this.calStrip.Checked && !this.valStrip.Checked)
                        {
                            this.CreateFirstSeries3Dx3D(cSeriesCollection, this.xMatrix, this.y1Matrix);
                        }
                        else if (this.valStrip.Checked && !this.calStrip.Checked)
                        {
                            this.CreateSecondSeries3Dx3D(cSeriesCollection, this.yMatrix, this.y1Matrix);
                        }
                    }

                    this.GetRowHeaders();

                    this.SetValueLabels();

                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.ResetToAutoScale();

                    // The X and Y strips are hidden after drawing because this plot does not use
                    // them.
                    this.xStrip.Visible = false;
                    this.yStrip.Visible = false;
                }
                else if (plotTypeMLRyResvsyPred)
                {

                    // The MLR variant mirrors the branch above with two-dimensional matrices and
                    // the 2D-by-2D series methods.
                    if ((this.xMatrix == null || this.xMatrix.GetDimensionCount() != 2)
                        || (this.yMatrix == null || this.yMatrix.GetDimensionCount() != 2)
                        || (this.y1Matrix == null || this.y1Matrix.GetDimensionCount() != 2)
                        || (this.y2Matrix == null || this.y2Matrix.GetDimensionCount() != 2))
                        return;

                    this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection cSeriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;

                    this.xArr1 = null;
                    this.yArr1 = null;
                    this.xArr2 = null;
                    this.yArr2 = null;

                    if (this.residualStrip.Checked)
                    {
                        if (this.calStrip.Checked && this.valStrip.Checked)
                        {
                            // The first series is passed the shared dataSeries1 field and an
                            // explicit blue colour, while the second-series method takes only the
                            // two matrices.
                            this.CreateFirstSeries2DX2D(this.xMatrix, this.y2Matrix, this.dataSeries1, System.Drawing.Color.Blue);

                            this.CreateSecondSeries2DX2D(this.yMatrix, this.y2Matrix);
                        }
                        else if (this.calStrip.Checked && !this.valStrip.Checked)
                        {
                            this.CreateFirstSeries2DX2D(this.xMatrix, this.y2Matrix, this.dataSeries1, System.Drawing.Color.Blue);
                        }
                        else if (this.valStrip.Checked && !this.calStrip.Checked)
                        {
                            this.CreateSecondSeries2DX2D(this.yMatrix, this.y2Matrix);
                        }
                    }
                    else
                    {
                        if (this.calStrip.Checked && this.valStrip.Checked)
                        {
                            this.CreateFirstSeries2DX2D(this.xMatrix, this.y1Matrix, this.dataSeries1, System.Drawing.Color.Blue);

                            this.CreateSecondSeries2DX2D(this.yMatrix, this.y1Matrix);
                        }
                        else if (this.calStrip.Checked && !this.valStrip.Checked)
                        {
                            this.CreateFirstSeries2DX2D(this.xMatrix, this.y1Matrix, this.dataSeries1, System.Drawing.Color.Blue);
                        }
                        else if (this.valStrip.Checked && !this.calStrip.Checked)
                        {
                            this.CreateSecondSeries2DX2D(this.yMatrix, this.y1Matrix);
                        }
                    }

                    this.GetRowHeaders();

                    this.SetValueLabels();

                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.ResetToAutoScale();

                    this.xStrip.Visible = false;
                    this.yStrip.Visible = false;
                }

                else if (plotTypeXYLoadings)
                {
                    // The XY loadings plot needs both matrices two-dimensional; the X and Y strips
                    // then decide whether X values, Y values or both are drawn.
                    if (this.xMatrix == null || this.xMatrix.GetDimensionCount() != 2 || this.yMatrix == null || this.yMatrix.GetDimensionCount() != 2)
                        return;

                    this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection cSeriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;

                    // Both strips checked draws both sets; if neither strip is checked no branch
                    // below runs and the chart stays cleared with no titles or finishing steps
                    // applied.
                    if (xStrip.Checked && yStrip.Checked)
                    {
                        // Each series is passed the same matrix for both coordinates, so its X and
                        // Y values come from two columns of one matrix.
                        this.CreateFirstSeries2DX2D(this.xMatrix, this.xMatrix, this.dataSeries1, System.Drawing.Color.Blue);
                        this.CreateSecondSeries2DX2D(this.yMatrix, this.yMatrix);

                        this.flexChart.ChartArea.AxisX.Text = this.cmbColumnX.SelectedItem.ToString();
                        this.flexChart.ChartArea.AxisY.Text = this.cmbColumnY.SelectedItem.ToString();

                        // A null corrXLoadMatrix selects the loading-weights title; otherwise the
                        // correlation strip chooses between the plain and correlation loadings
                        // titles.
                        if (corrXLoadMatrix == null)
                        {
                            base.SetPlotTitle("X-loading Weights and Y-loadings");
                        }
                        else
                        {
                            if (!strpCorr.Checked)
                                base.SetPlotTitle("X- and Y-loadings");
                            else
                                base.SetPlotTitle("Correlation Loadings (X and Y)");
                        }

                        this.GetRowHeaders();

                        this.SetValueLabels();

                        if (this.strpNumerical.Checked)
                            this.SetNumericalGridData();

                        this.ResetToAutoScale();
                    }
                    else if (xStrip.Checked && !yStrip.Checked)
                    {
                        if (this.xMatrix == null || this.xMatrix.GetDimensionCount() != 2)
                            return;

                        this.CreateFirstSeries2DX2D(this.xMatrix, this.xMatrix, this.dataSeries1, System.Drawing.Color.Blue);

                        this.flexChart.ChartArea.AxisX.Text = this.cmbColumnX.SelectedItem.ToString();
                        this.flexChart.ChartArea.AxisY.Text = this.cmbColumnY.SelectedItem.ToString();

                        // Same title rule as above, restricted to the X set.
                        if (corrXLoadMatrix == null)
                        {
                            base.SetPlotTitle("X-loading Weights");
                        }
                        else
                        {
                            if (!strpCorr.Checked)
                                base.SetPlotTitle("X-loadings");
                            else
                                base.SetPlotTitle("Correlation Loadings (X)");
                        }

                        this.GetRowHeaders();

                        this.SetValueLabels();

                        if (this.strpNumerical.Checked)
                            this.SetNumericalGridData();

                        this.ResetToAutoScale();
                    }
                    else if (yStrip.Checked && !xStrip.Checked)
                    {
                        // Only the Y set is drawn; this path does not repeat the dimension check
                        // for xMatrix.
                        this.CreateSecondSeries2DX2D(this.yMatrix, this.yMatrix);

                        this.flexChart.ChartArea.AxisX.Text = this.cmbColumnX.SelectedItem.ToString();
                        this.flexChart.ChartArea.AxisY.Text = this.cmbColumnY.SelectedItem.ToString();

                        this.GetRowHeaders();

                        this.SetValueLabels();

                        // Both cases set the same title, so corrXLoadMatrix has no effect on the
                        // Y-only view.
                        if (corrXLoadMatrix == null)
                        {
                            base.SetPlotTitle("Y-loadings");
                        }
                        else
                        {
                            base.SetPlotTitle("Y-loadings");
                        }

                        if (this.strpNumerical.Checked)
                            this.SetNumericalGridData();

                        this.ResetToAutoScale();
                    }
                }
                else if (plotTypeBi)
                {
                    // The bi-plot overlays rows of xMatrix and rows of yMatrix on one chart, both
                    // read at the selected X and Y column indices.
                    if ((xMatrix == null) || (xMatrix.GetDimensionCount() != 2) || (yMatrix == null) || (yMatrix.GetDimensionCount() != 2))
                        return;

                    flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection seriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;
                    long xNumberOfRows = xMatrix.GetSize(0);

                    ColorMap cA = new ColorMap();
                    cA.GetColorMatrix((int)xNumberOfRows);

                    // The xMatrix points go to a local blue series, while the yMatrix points go to
                    // the dataSeries2 field in red, so the two sets can be told apart.
                    ChartDataSeries mySeries = seriesCollection.AddNewSeries();

                    mySeries.LineStyle.Pattern = plotProperties.linePattern;
                    mySeries.LineStyle.Thickness = plotProperties.lineThickness;
                    mySeries.SymbolStyle.Shape = plotProperties.symbolPattern;
                    mySeries.SymbolStyle.Size = plotProperties.symbolSize;
                    mySeries.SymbolStyle.OutlineColor = Color.Blue; // border
                    mySeries.SymbolStyle.Color = Color.Blue;

                    // The xArr1/yArr1 and xArr2/yArr2 fields are resized to the row counts of
                    // their matrices, which may differ.
                    this.xArr1 = new double[xNumberOfRows];

                    this.yArr1 = new double[xNumberOfRows];

                    this.dataSeries2 = seriesCollection.AddNewSeries();

                    this.dataSeries2.LineStyle.Pattern = plotProperties.linePattern;
                    this.dataSeries2.LineStyle.Thickness = plotProperties.lineThickness;
                    this.dataSeries2.SymbolStyle.Shape = plotProperties.symbolPattern;
                    this.dataSeries2.SymbolStyle.Size = plotProperties.symbolSize;
                    this.dataSeries2.SymbolStyle.OutlineColor = Color.Red; // border
                    this.dataSeries2.SymbolStyle.Color = Color.Red;  // inside

                    long yNumberOfRows = yMatrix.GetSize(0);

                    this.xArr2 = new double[yNumberOfRows];

                    this.yArr2 = new double[yNumberOfRows];

                    // maxRow sizes the combined matrix so the longer set fits; minRow marks where
                    // the shorter set runs out.
                    long maxRow = (xNumberOfRows >= yNumberOfRows) ? xNumberOfRows : yNumberOfRows;
                    long minRow = (xNumberOfRows <= yNumberOfRows) ? xNumberOfRows : yNumberOfRows;

                    // biPlotMatrix keeps the plotted values for both sets side by side: columns 0
                    // and 1 hold the scaled xMatrix pair, columns 2 and 3 the scaled yMatrix pair.
                    this.biPlotMatrix = new ELROTIA.Interfaces.Matrix(".", DataType.REAL, new long[] { maxRow, 4 }); // bi-plot matrix stores all bi-plot values
                    this.biPlotMatrix.SetHeaderCount(0, 1);//row
                    this.biPlotMatrix.SetHeaderCount(1, 1);//col

                    // Row headers are taken from xMatrix, and the four column headers are the
                    // selected X and Y column names from xMatrix followed by those from yMatrix.
                    this.biPlotMatrix.SetHeaders(0, 0, xMatrix.GetHeaders(0, 0));

                    this.biPlotMatrix.SetHeader(1, 0, 0, xMatrix.GetHeader(1, 0, this.cmbColumnX.SelectedIndex));
                    this.biPlotMatrix.SetHeader(1, 0, 1, xMatrix.GetHeader(1, 0, this.cmbColumnY.SelectedIndex));
                    this.biPlotMatrix.SetHeader(1, 0, 2, yMatrix.GetHeader(1, 0, this.cmbColumnX.SelectedIndex));
                    this.biPlotMatrix.SetHeader(1, 0, 3, yMatrix.GetHeader(1, 0, this.cmbColumnY.SelectedIndex));

                    // Rows from minRow - 1 up to the end are pre-filled with NaN. With 50 rows in
                    // xMatrix and 10 in yMatrix this covers rows 9 to 49; the loops below then
                    // overwrite columns 0-1 for all 50 rows and columns 2-3 for rows 0 to 9,
                    // leaving rows 10 to 49 of columns 2-3 as NaN.
                    for (long row = minRow - 1; row < maxRow; row++) // Sets missing row NaN
                    {
                        biPlotMatrix.SetElement(float.NaN, new long[] { row, 0 });
                        biPlotMatrix.SetElement(float.NaN, new long[] { row, 1 });
                        biPlotMatrix.SetElement(float.NaN, new long[] { row, 2 });
                        biPlotMatrix.SetElement(float.NaN, new long[] { row, 3 });
                    }

                    // xMatrix values are divided by their own column extremes. The yMatrix factors
                    // keep the same X-to-Y proportion as the xMatrix factors (their ratio is yMax1
                    // / xMax1 in both branches), scaled so the larger relative extent reaches 1.
                    float[] xAxisScales = new float[2];
                    float[] yAxisScales = new float[2];
                    // Math.Abs is applied to the value returned for each column, so the scale
                    // factors below are never negative.
                    float xMax1 = Math.Abs(GetMaxFromColumn(xMatrix, cmbColumnX.SelectedIndex));
                    float yMax1 = Math.Abs(GetMaxFromColumn(xMatrix, cmbColumnY.SelectedIndex));
                    float xMax2 = Math.Abs(GetMaxFromColumn(yMatrix, cmbColumnX.SelectedIndex));
                    float yMax2 = Math.Abs(GetMaxFromColumn(yMatrix, cmbColumnY.SelectedIndex));
                    xAxisScales[0] = 1f / xMax1;
                    xAxisScales[1] = 1f / yMax1;
                    // Example: xMax1 = 4, yMax1 = 2, xMax2 = 1, yMax2 = 1. Since 1 / 1 < 4 / 2,
                    // the first branch applies: yAxisScales = {2 / (4 * 1), 1 / 1} = {0.5, 1}, so
                    // yMatrix Y values fill ±1 and X values shrink by the same proportion as the
                    // xMatrix scaling.
                    if (xMax2 / yMax2 < xMax1 / yMax1)
                    {
                        yAxisScales[0] = (yMax1/(xMax1*yMax2));
                        yAxisScales[1] = 1f/ yMax2;
                    }
                    else
                    {
                        yAxisScales[0] = 1f / xMax2;
                        yAxisScales[1] = xMax1 / (yMax1 * xMax2);
                    }

                    // Each row of xMatrix gives one point of the first series and fills columns 0
                    // and 1 of the same row in biPlotMatrix.
                    for (long row = 0; row < xNumberOfRows; row++) // Get values for xScores and yScores, both are stored in biPlotMatrix
                    {
                        float valueX = (float)System.Convert.ToDouble(xMatrix.GetElement(new long[] { row, this.cmbColumnX.SelectedIndex }));
                        float valueY = (float)System.Convert.ToDouble(xMatrix.GetElement(new long[] { row, this.cmbColumnY.SelectedIndex }));

                        // With biPlotNoScale set, raw values are plotted; otherwise cells the
                        // matrix reports as NaN are left unscaled and all others are multiplied by
                        // the factors above.
                        if (!this.biPlotNoScale)
                        {
                            if (!xMatrix.IsNAN(new long[] { row, this.cmbColumnX.SelectedIndex }))
                                valueX = valueX * xAxisScales[0];

                            if (!xMatrix.IsNAN(new long[] { row, this.cmbColumnY.SelectedIndex }))
                                valueY = valueY * xAxisScales[1];
                        }

                        // If storing a value fails, both coordinates become the Hole value in the
                        // series and NaN in biPlotMatrix, so the two stay consistent row by row.
                        try
                        {
                            xArr1[row] = System.Convert.ToDouble(valueX);
                            yArr1[row] = System.Convert.ToDouble(valueY);

                            biPlotMatrix.SetElement(xArr1[row], new long[] { row, 0 });
                            biPlotMatrix.SetElement(yArr1[row], new long[] { row, 1 });
                        }
                        catch
                        {
                            xArr1[row] = missing;
                            yArr1[row] = missing;

                            biPlotMatrix.SetElement(float.NaN, new long[] { row, 0 });
                            biPlotMatrix.SetElement(float.NaN, new long[] { row, 1 });
                        }
                    }

                    mySeries.X.CopyDataIn(xArr1);

                    mySeries.Y.CopyDataIn(yArr1);

                    mySeries.LegendEntry = true;

                    // Each row of yMatrix is handled the same way with yAxisScales and written to
                    // columns 2 and 3 of biPlotMatrix.
                    for (long row = 0; row < yNumberOfRows; row++) // Get values for xLoadings and yLoadings, biPlotMatrix store the values
                    {
                        float valueX = (float)System.Convert.ToDouble(yMatrix.GetElement(new long[] { row, this.cmbColumnX.SelectedIndex }));
                        float valueY = (float)System.Convert.ToDouble(yMatrix.GetElement(new long[] { row, this.cmbColumnY.SelectedIndex }));

                        if (!this.biPlotNoScale)
                        {
                            if (!yMatrix.IsNAN(new long[] { row, this.cmbColumnX.SelectedIndex }))
                                valueX = valueX * yAxisScales[0];
                            if (!yMatrix.IsNAN(new long[] { row, this.cmbColumnY.SelectedIndex }))
                                valueY = valueY * yAxisScales[1];
                        }

                        try
                        {
                            xArr2[row] = System.Convert.ToDouble(valueX);
                            yArr2[row] = System.Convert.ToDouble(valueY);

                            biPlotMatrix.SetElement(xArr2[row], new long[] { row, 2 });
                            biPlotMatrix.SetElement(yArr2[row], new long[] { row, 3 });
                        }
                        catch
                        {
                            xArr2[row] = missing;
                            yArr2[row] = missing;

                            biPlotMatrix.SetElement(float.NaN, new long[] { row, 2 });
                            biPlotMatrix.SetElement(float.NaN, new long[] { row, 3 });
                        }
                    }

                    dataSeries2.X.CopyDataIn(xArr2);
                    dataSeries2.Y.CopyDataIn(yArr2);
                    // Only the second series gets a label; the first series shows in the legend
                    // without one.
                    dataSeries2.Label = "(" + cmbColumnX.SelectedItem.ToString() + " , " + cmbColumnY.SelectedItem.ToString() + " )";
                    dataSeries2.LegendEntry = true;

                    this.flexChart.ChartArea.AxisX.Text = this.cmbColumnX.SelectedItem.ToString();
                    this.flexChart.ChartArea.AxisY.Text = this.cmbColumnY.SelectedItem.ToString();

                    // The HotT2 ellipse is drawn only when its strip button exists and is checked
                    // and a hotT2Limit is present.
                    if (strphotT2 != null && hotT2Limit != null && strphotT2.Checked)
                    {
                        double a, b, x2, y2;
                        // a and b are computed separately for the selected X and Y columns of
                        // xMatrix; the ellipse is then added with its first corner at (-a, -b) and
                        // a and b as its remaining arguments.
                        a = CalculateHotT2EllipseValue(this.xMatrix, this.cmbColumnX.SelectedIndex);
                        b = CalculateHotT2EllipseValue(this.xMatrix, this.cmbColumnY.SelectedIndex);
                        x2 = -a;
                        y2 = -b;
                        // Removing the earlier ellipse first keeps at most one HotT2 ellipse on
                        // the chart across repeated column changes.
                        if (hotT2Ellipse != null)
                        {
                            shp.RemoveShape(hotT2Ellipse);
                        }

                        hotT2Ellipse = shp.AddEllipse((float)x2, (float)y2, (float)a, (float)b, true);

                        this.ResetToAutoScale();

                        //For some reason the shape makes the axis text go blank so need to add these texts back here.
                        this.flexChart.ChartArea.AxisX.Text = this.cmbColumnX.SelectedItem.ToString();
                        this.flexChart.ChartArea.AxisY.Text = this.cmbColumnY.SelectedItem.ToString();
                    }


                    this.GetRowHeaders();

                    this.SetValueLabels();

                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.ResetToAutoScale();
                }
                else if (plotTypeSIvsHI)
                {
                    // The SI-versus-HI plot needs matList and a two-dimensional si matrix; the Y
                    // axis is driven by cmbVector1 instead of the Y column controls, which are
                    // disabled.
                    if ((matList == null) || (si == null) || (si.GetDimensionCount() != 2)) 
                        return;

                    flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection cSeriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;
                    this.cmbColumnY.Enabled = false;
                    this.strpYNext.Enabled = false;
                    this.strpYPrev.Enabled = false;

                    // The Y combo box text is overwritten with the cmbVector1 item so it names the
                    // vector being plotted.
                    this.cmbColumnY.Text = this.cmbVector1.SelectedItem.ToString();
                    // The matrix picked from matList by cmbVector1 is paired with si and drawn
                    // into dataSeries1 in blue.
                    this.CreateFirstSeries2DX2D(this.matList[this.cmbVector1.SelectedIndex],
                        this.si, this.dataSeries1, System.Drawing.Color.Blue);
                    SetValueLabels();

                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.ResetToAutoScale();
                    // SetSIvsHIAxisText runs after ResetToAutoScale, and the numerical grid is
                    // refreshed again afterwards even when the numerical strip is unchecked.
                    this.SetSIvsHIAxisText();

                    this.SetNumericalGridData();
                }

                else if (plotTypeLPLS)
                {
                    // The LPLS plot draws every matrix in matList as its own series, each with a
                    // new series object and a colour from ColorMap by list position.
                    flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                    ChartDataSeriesCollection cSeriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;
                    ColorMap cMap = new ColorMap();
                    for (int i = 0; i < matList.Count; i++)
                    {
                        // Each matrix is passed as both coordinate sources, so each series plots
                        // two columns of the same matrix.
                        this.CreateFirstSeries2DX2D(this.matList[i],
                           this.matList[i], new C1.Win.C1Chart.ChartDataSeries(), cMap.GetColor(i));
                    }

                    flexChart.ChartArea.AxisX.Text = this.cmbColumnX.SelectedItem.ToString();
                    flexChart.ChartArea.AxisY.Text = this.cmbColumnY.SelectedItem.ToString();

                    SetValueLabels();

                    if (this.strpNumerical.Checked)
                        this.SetNumericalGridData();

                    this.ResetToAutoScale();
                }
            }
            else if (plotType == PlotType.InlierVsHotT2)
            {
                // InlierVsHotT2 is tested only when none of the flags above is set. It needs both
                // matrices two-dimensional and plots HotT2 values on X against inlier values on Y.
                if ((inlierMatrix == null || inlierMatrix.GetDimensionCount() != 2) || (hotT2Matrix == null || hotT2Matrix.GetDimensionCount() != 2))
                    return;

                // As in the influence plots, Y is pinned to the X column and the Y controls are
                // disabled.
                this.cmbColumnY.SelectedIndex = this.cmbColumnX.SelectedIndex;
                this.cmbColumnY.Enabled = false;
                this.strpYNext.Enabled = false;
                this.strpYPrev.Enabled = false;

                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                ChartDataSeriesCollection seriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;
                // The point count comes from hotT2Matrix here rather than from the inlier matrix.
                long numberOfRows = hotT2Matrix.GetSize(0);

                ChartDataSeries mySeries = seriesCollection.AddNewSeries();

                mySeries.LineStyle.Pattern = plotProperties.linePattern;
                mySeries.LineStyle.Thickness = plotProperties.lineThickness;
                mySeries.SymbolStyle.Shape = plotProperties.symbolPattern;
                mySeries.SymbolStyle.Size = plotProperties.symbolSize;
                mySeries.SymbolStyle.OutlineColor = Color.Blue; // border
                mySeries.SymbolStyle.Color = Color.Blue;  // inside

                ColorMap cA = new ColorMap();
                cA.GetColorMatrix((int)numberOfRows);

                object tVal = null;
                object inlVal = null;

                double[] xArr = new double[numberOfRows];

                double[] yArr = new double[numberOfRows];

                // Each row gives (hotT2Matrix[row, X column], inlierMatrix[row, Y column]); a
                // failed read sets both coordinates to the chart's Hole value, read directly since
                // the local missing value belongs to the branches above.
                for (int col = 0; col < numberOfRows; col++)
                {
                    try
                    {
                        tVal = hotT2Matrix.GetElement(new long[] { col, cmbColumnX.SelectedIndex });

                        inlVal = inlierMatrix.GetElement(new long[] { col, cmbColumnY.SelectedIndex });

                        xArr[col] = System.Convert.ToDouble(tVal);

                        yArr[col] = System.Convert.ToDouble(inlVal);
                    }
                    catch
                    {
                        xArr[col] = flexChart.ChartGroups[0].ChartData.Hole;

                        yArr[col] = flexChart.ChartGroups[0].ChartData.Hole;
                    }
                }

                mySeries.X.CopyDataIn(xArr);

                mySeries.Y.CopyDataIn(yArr);

                mySeries.Label = " (" + cmbColumnX.SelectedItem.ToString() + " , " + cmbColumnY.SelectedItem.ToString() + " )";

                mySeries.LegendEntry = true;

                string hotT2Lim;
                string inlierLim;
                Axis xAxis = flexChart.ChartArea.AxisX;

                Axis yAxis = flexChart.ChartArea.AxisY;
                // Limit text is added only when customXText is set and both the X column and
                // cmbExtra have a selection; otherwise both titles keep their previous text.
                if (this.customXText != null)
                    if (cmbColumnX.SelectedIndex >= 0 && cmbExtra.SelectedIndex >= 0)
                    {
                        // The HotT2 limit is looked up by the cmbExtra index as row and the X
                        // column as column, then formatted with up to five decimals, so 7.123456
                        // prints as "7.12346".
                        hotT2Lim = String.Format("{0:0.#####}", hotT2Limit.GetElement(new long[] { cmbExtra.SelectedIndex, cmbColumnX.SelectedIndex }));
                        xAxis.Text = customXText + " (" + Convert.ToString(this.cmbColumnX.SelectedItem) + ", HotT2Lim: " + hotT2Lim + ")";

                        inlierLim = String.Format("{0:0.#####}", inlierLimMatrix.GetElement(new long[] { 0, cmbColumnX.SelectedIndex })); //First, because it IS compressed(smaller)
                        // The Y title also names the X column, which equals the pinned Y column.
                        yAxis.Text = customYText + " (" + Convert.ToString(this.cmbColumnX.SelectedItem)
                            + ",  (" + this.axisInlierLimLabel + ": " + inlierLim + ")";
                    }

                GetRowHeaders();

                SetValueLabels();

                if (this.strpNumerical.Checked)
                    this.SetNumericalGridData();

                this.ResetToAutoScale();
            }
            else if (plotTypeYResvsYPredDOE)
            {
                // The DOE residual plot draws from matrixData alone, passing it as both coordinate
                // sources, and labels axes and title with the cmbVector1 item.
                if (this.matrixData == null)
                    return;

                this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                ChartDataSeriesCollection cSeriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;
                ELROTIA.Interfaces.IMatrix xAx = this.matrixData;
                ELROTIA.Interfaces.IMatrix yAx = this.matrixData;
                this.CreateFirstSeries2DX2D(xAx, yAx, this.dataSeries1, System.Drawing.Color.Blue);

                SetValueLabels();

                if (this.strpNumerical.Checked)
                    this.SetNumericalGridData();

                this.GetRowHeaders();
                this.SetValueLabels();
                this.SetXAxisText("Y-predicted (" + this.cmbVector1.SelectedItem.ToString() + ")");
                this.SetYAxisText("Y-residuals (" + this.cmbVector1.SelectedItem.ToString() + ")");
                base.SetPlotTitle("Y-residuals vs. Y-predicted (" + this.cmbVector1.SelectedItem.ToString() + ")");
                this.ResetToAutoScale();
                // The selection for index 1 of selectedPoints is replaced with the current
                // cmbVector1 index, or left empty when nothing is selected, before the
                // point-selected event is raised.
                this.selectedPoints[1].Clear();

                if (this.cmbVector1.SelectedIndex != -1)
                    this.selectedPoints[1].Add(this.cmbVector1.SelectedIndex);

                this.InvokePointSelectedEvent();
            }
            else if (plotTypeDOEPredvsMeasured)
            {
                // The DOE predicted-versus-measured plot draws matrixData in the same way but
                // labels both axes with the Y column item.
                if (this.matrixData == null)
                    return;

                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();

                ChartDataSeriesCollection cSeriesCollection = flexChart.ChartGroups[0].ChartData.SeriesList;
                ELROTIA.Interfaces.IMatrix xAx = this.matrixData;
                ELROTIA.Interfaces.IMatrix yAx = this.matrixData;
                this.CreateFirstSeries2DX2D(xAx, yAx, this.dataSeries1, System.Drawing.Color.Blue);

                SetValueLabels();

                if (this.strpNumerical.Checked)
                    this.SetNumericalGridData();

                this.GetRowHeaders();
                this.SetValueLabels();
                this.SetXAxisText("Reference (" + this.cmbColumnY.SelectedItem.ToString() + ")");
                this.SetYAxisText("Predicted (" + this.cmbColumnY.SelectedItem.ToString() + ")");
                this.ResetToAutoScale();

                // The point-selected event is raised here without changing selectedPoints.
                this.InvokePointSelectedEvent();
            }
            else if (plotType == PlotType.Scores && this.strphotT2.Checked)
            {
                // Repaint is switched off while the ellipse is replaced and the base class
                // rebuilds the series, so the chart redraws once after both are done.
                this.flexChart.Repaint = false;

                double a, b, x2, y2;
                // The ellipse size comes from scoreMatrix at the selected X and Y columns, and any
                // earlier ellipse is removed before the new one is added.
                a = CalculateHotT2EllipseValue(this.scoreMatrix, this.cmbColumnX.SelectedIndex);
                b = CalculateHotT2EllipseValue(this.scoreMatrix, this.cmbColumnY.SelectedIndex);
                x2 = -a;
                y2 = -b;
                if (hotT2Ellipse != null)
                {
                    shp.RemoveShape(hotT2Ellipse);
                }

                hotT2Ellipse = shp.AddEllipse((float)x2, (float)y2, (float)a, (float)b, true);

                // The base implementation builds the score series itself; only the ellipse is
                // added in this class.
                base.ChangePlotColumns();

                this.flexChart.Repaint = true;

                // Both titles are reset to the bare column names after the base call.
                this.flexChart.ChartArea.AxisX.Text = this.cmbColumnX.SelectedItem.ToString();
                this.flexChart.ChartArea.AxisY.Text = this.cmbColumnY.SelectedItem.ToString();
            }
            else
            {
                // Plot types without a branch in this class use the base implementation unchanged.
                base.ChangePlotColumns();
            }

            // From here on the steps run for every branch that did not return early. Points listed
            // in passifyXList are marked with series index 0.
            if (passifyXList != null && passifyXList.Count > 0)
            {
                foreach (int index in passifyXList)
                {
                    this.MarkPassifyPoint(index, 0); 
                }
            }

            // Y passify marks use series index 1 and are applied only in the XY loadings plot,
            // where a second series may exist.
            if (plotTypeXYLoadings && passifyYList != null && passifyYList.Count > 0)
            {
                foreach (int index in passifyYList)
                {
                    this.MarkPassifyPoint(index, 1); // loading
                }
            }

            // Check for stability
            if (strpStability != null && strpStability.Checked)
            {
                // && binds tighter than ||, so this reads as (Scores or Loadings with
                // rotatedMatrix set) or (XY loadings with both rotated matrices set).
                if ((plotType == PlotType.Scores || plotType == PlotType.Loadings) && rotatedMatrix != null
                    || plotTypeXYLoadings && rotatedXMatrix != null && rotatedYMatrix != null)
                {
                    AddStabilitySeries();
                }
            }

            // SetOptimalPCStatus is called after every branch, including the base-class paths.
            base.SetOptimalPCStatus();

            // All three strip buttons must exist before any overlay is touched; each overlay is
            // switched on when its button is checked and is never switched off here.
            if (this.strpRegressionLine != null && this.strpStatTable != null && this.strpTargetLine != null)
            {
                if (this.strpRegressionLine.Checked)
                {
                    base.ShowRegressionLine(true);
                }
                if (this.strpStatTable.Checked)
                {
                    base.ShowStatTable(true);
                }
                if (this.strpTargetLine.Checked)
                {
                    base.ShowTargetLine(true);
                }
            }


            // Plot-ID values are appended to whatever text each axis holds at this point, one
            // value per available plot-ID table, each followed by a percent sign.
            if (xPlotID != null && cmbColumnX.SelectedIndex != -1 && cmbColumnY.SelectedIndex != -1)
            {
                // The values come from row 0 of xPlotID at the selected X and Y columns. If
                // xPlotID[0, 0] is 45.2 and xPlotID[0, 1] is 20.1 with X = 0 and Y = 1, the X
                // title gains " (45.2%)" and the Y title " (20.1%)".
                string plotIDStringX = Convert.ToString(xPlotID[0, cmbColumnX.SelectedIndex]);
                string plotIDStringY = Convert.ToString(xPlotID[0, cmbColumnY.SelectedIndex]);
                plotIDStringX += "%";
                plotIDStringY += "%";
                // With yPlotID present, each axis gets the xPlotID and yPlotID values for its own
                // column, such as " (45.2%, 30.5%)".
                if (yPlotID != null)
                {
                    string plotIDStringYY = Convert.ToString(yPlotID[0, cmbColumnX.SelectedIndex]);
                    string plotIDStringYYY = Convert.ToString(yPlotID[0, cmbColumnY.SelectedIndex]);
                    plotIDStringYY += "%";
                    plotIDStringYYY += "%";
                    if (zPlotID != null)// Important! so far cook's use all three
                    {
                        string plotIDStringZ = Convert.ToString(zPlotID[0, cmbColumnX.SelectedIndex]);
                        string plotIDStringZZ = Convert.ToString(zPlotID[0, cmbColumnY.SelectedIndex]);
                        plotIDStringZ += "%";
                        plotIDStringZZ += "%";
                        // All three values for the X column go on the X axis and the three for the
                        // Y column go on the Y axis, in the order xPlotID, yPlotID, zPlotID.
                        flexChart.ChartArea.AxisX.Text = flexChart.ChartArea.AxisX.Text + " (" + plotIDStringX + ", " + plotIDStringYY + ", " + plotIDStringZ + ")";
                        flexChart.ChartArea.AxisY.Text = flexChart.ChartArea.AxisY.Text + " (" + plotIDStringY + ", " + plotIDStringYYY + ", " + plotIDStringZZ + ")";
                    }
                    else
                    {
                        flexChart.ChartArea.AxisX.Text = flexChart.ChartArea.AxisX.Text + " (" + plotIDStringX + ", " + plotIDStringYY + ")";
                        flexChart.ChartArea.AxisY.Text = flexChart.ChartArea.AxisY.Text + " (" + plotIDStringY + ", " + plotIDStringYYY + ")";
                    }
                }
                else
                {
                    flexChart.ChartArea.AxisX.Text = flexChart.ChartArea.AxisX.Text + " (" + plotIDStringX + ")";
                    flexChart.ChartArea.AxisY.Text = flexChart.ChartArea.AxisY.Text + " (" + plotIDStringY + ")";
                }
            }
        }
	}
}
