/*
 * Loads different kinds of analysis results into one scatter-plot control and sets up its toolbars
 * and axis lists to match. The results covered are predicted against reference, residuals, X/Y
 * loadings, biplots, inlier against Hotelling T², MLR influence, and PCA loadings and scores. Each
 * setter stores its matrices in shared fields and marks the plot kind with a flag or with
 * plotType. It then either clears the chart and returns on bad input, or calls
 * CreateMenuAndToolbars, refills cmbColumnX and cmbColumnY and picks default entries. Most setters
 * finish with ResetToolbox, strpNormal and Mode_Normal. The shared navigationToolbarCreated flag
 * guards one-time toolbar changes, so the first setter that sets it fixes that layout for later
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;

using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.ResultViewer
{
public partial class CustomScatterPlot : FlexScatterPlot
{
  /// <summary>
  /// Plain get and set over biPlotNoScale with no side effects; setting it does not redraw the
  /// chart by itself.
  /// </summary>
  public bool BiPlotNoScale
  {
    get { return biPlotNoScale; }
    set { biPlotNoScale = value; }
  }

  /// <summary>
  /// Needs yRefPred to be 2-D and yPredicted to be 3-D. The X list is built from yPredicted, with a
  /// "Factor-" prefix when modeltype is "pls", and the Y list also comes from yPredicted.
  /// </summary>
  public void SetMatrixPredictedvsReference(IMatrix yRefPred, IMatrix yPredicted,
                                            IMatrix extraVal, IMatrix rSqr, string modeltype)
  {
    plotTypePredvsReference = true;
    xMatrix = yRefPred;
    yMatrix = yPredicted;
    extraValMatrix = extraVal;
    rSquareMatrix = rSqr;

    // The flag and fields are assigned before this check, so after an early return they still hold
    // the rejected matrices.
    if (xMatrix == null ||
        xMatrix.GetDimensionCount() != 2 ||
        yMatrix == null ||
        yMatrix.GetDimensionCount() != 3)
    {
      flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
      flexChart.Header.Text = string.Empty;
      plotProperties.header = string.Empty;
      return;
    }

    CreateMenuAndToolbars();

    // This setter never sets navigationToolbarCreated itself, so AddScatterPlotSpecifics runs on
    // every call until another setter sets the flag.
    if (!navigationToolbarCreated)
    {
      AddScatterPlotSpecifics();
    }

    cmbColumnX.Items.Clear();
    cmbColumnY.Items.Clear();

    MatrixTransWrapper predictedT = new MatrixTransWrapper(xMatrix);
    // The match ignores case under the current culture, so "PLS" and "Pls" also get the prefix; a
    // null modeltype takes the unprefixed branch.
    if (modeltype != null && modeltype.Equals("pls", StringComparison.CurrentCultureIgnoreCase))
      FillComboPredVsMeasured(yMatrix, cmbColumnX, "Factor-");
    else
      FillComboPredVsMeasured(yMatrix, cmbColumnX);

    // The Y list uses the default FillCombo overload on the same 3-D predictions.
    FillCombo(yMatrix, cmbColumnY);

    // X is selected first, then Y, both at their first entries.
    if (cmbColumnX.Items.Count > 0)
    {
      cmbColumnX.SelectedIndex = 0;
      if (cmbColumnY.Items.Count > 0)
        cmbColumnY.SelectedIndex = 0;
      else
        cmbColumnY.SelectedIndex = 0;
    }

    // The numerical grid is refreshed only while the numerical view is active; otherwise it keeps
    // its old contents.
    if (strpNumerical.Checked)
      SetNumericalGridData();

    SetValueLabels();

    ResetToolbox();

    strpNormal.Checked = true;
    Mode_Normal();
    // The statistics table is shown for this plot, whereas the residual, loadings, biplot and
    // score setters disable its button.
    ShowStatTable(true);
  }

  /// <summary>
  /// Predicted against reference Y, calibration in blue and validation in red. yCal and yVal are
  /// the reference values (samples x Y-variables), yPredCal and yPredVal the predictions (samples x
  /// Y-variables x components); extraVal and extraCal (components x 9 x Y-variables) and the
  /// explained Y-variances feed the statistics table. X picks the component, Y the Y-variable.
  /// </summary>
  public void SetMatrixPredictedvsMeasured(IMatrix yCal, IMatrix yVal, IMatrix yPredCal, IMatrix yPredVal,
                                           IMatrix extraVal, IMatrix extraCal, IMatrix expYCal, IMatrix expYVal)
  {
    plotTypePredvsMeasured = true;
    xMatrix = yCal;
    x1Matrix = yVal;
    yMatrix = yPredCal;
    y1Matrix = yPredVal;
    extraValMatrix = extraVal;
    extraCalMatrix = extraCal;
    expYCalVar = expYCal;
    expYValVar = expYVal;

    // Only yPredCal's rank is checked; yCal, yVal and yPredVal only have to be non-null.
    if (xMatrix == null || x1Matrix == null || y1Matrix == null ||
        yMatrix == null || yMatrix.GetDimensionCount() != 3)
    {
      flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
      flexChart.Header.Text = string.Empty;
      plotProperties.header = string.Empty;
      return;
    }

    // matrixData is the calibration reference here, while the axis lists are built from the
    // predictions.
    this.matrixData = xMatrix;
    CreateMenuAndToolbars();

    if (!navigationToolbarCreated)
    {
      // Inside the one-time block: the X, Y, explained and residual strips are hidden so only the
      // calibration and validation toggles remain.
      CreateAdditionalToolbar();
      AddScatterPlotSpecifics();
      // Only calibration and validation apply here.
      xStrip.Visible = false;
      yStrip.Visible = false;
      explStrip.Visible = false;
      residualStrip.Visible = false;
      // After this, later calls of any setter skip the one-time blocks and keep this toolbar
      // layout.
      navigationToolbarCreated = true;
    }

    cmbColumnX.Items.Clear();
    cmbColumnY.Items.Clear();
    // The 2 builds the X list from the third dimension of yPredCal, the components in the
    // summary's layout. For a 20 x 3 x 5 prediction, that gives 5 X entries.
    FillCombo(yMatrix, cmbColumnX, 2);
    FillCombo(yMatrix, cmbColumnY);
    // Each list is only selected when it has entries, so either one can stay unselected.
    if (cmbColumnX.Items.Count > 0)
      cmbColumnX.SelectedIndex = 0;
    if (cmbColumnY.Items.Count > 0)
      cmbColumnY.SelectedIndex = 0;

    ResetToolbox();
    strpNormal.Checked = true;
    Mode_Normal();
    ShowStatTable(true);
  }

  /// <summary>
  /// MLR predicted against reference Y, calibration in blue and validation in red. yRef and yRef2
  /// are the calibration and validation references, yPredCal and yPredVal the predictions (all
  /// samples x Y-variables); extraVal and extraCal (1 x 9 x Y-variables) and rSqr (Y-variables x 2)
  /// feed the statistics table. X picks the Y-variable and Y follows it.
  /// </summary>
  public void SetMatrixRegressionandPrediction(IMatrix yRef, IMatrix yRef2, IMatrix yPredCal, IMatrix yPredVal,
                                               IMatrix extraVal, IMatrix extraCal, IMatrix rSqr)
  {
    plotTypeRegPrediction = true;
    xMatrix = yRef;
    x1Matrix = yRef2;
    yMatrix = yPredCal;
    y1Matrix = yPredVal;
    extraValMatrix = extraVal;
    extraCalMatrix = extraCal;
    rSquareMatrix = rSqr;

    // Only null checks apply here; the shapes of the four matrices are not compared.
    if (xMatrix == null || x1Matrix == null || yMatrix == null || y1Matrix == null)
    {
      flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
      flexChart.Header.Text = string.Empty;
      plotProperties.header = string.Empty;
      return;
    }

    this.matrixData = xMatrix;
    CreateMenuAndToolbars();

    if (!navigationToolbarCreated)
    {
      CreateAdditionalToolbar();
      AddScatterPlotSpecifics();
      // Only calibration and validation apply here.
      xStrip.Visible = false;
      yStrip.Visible = false;
      explStrip.Visible = false;
      residualStrip.Visible = false;
      // Y is disabled once, in the one-time block, because the summary has Y follow the X choice.
      cmbColumnY.Enabled = false;
      navigationToolbarCreated = true;
    }

    cmbColumnX.Items.Clear();
    cmbColumnY.Items.Clear();
    // Both lists come from the calibration reference, so they hold the same entries in the same
    // order.
    FillCombo(xMatrix, cmbColumnX);
    FillCombo(xMatrix, cmbColumnY);
    if (cmbColumnX.Items.Count > 0)
    {
      // Y is set to index 0 before X here, both guarded only by the X count.
      cmbColumnY.SelectedIndex = 0;
      cmbColumnX.SelectedIndex = 0;
    }

    ResetToolbox();
    strpNormal.Checked = true;
    Mode_Normal();
    ShowStatTable(true);
  }

  /// <summary>The same with one reference Y for calibration and validation (the DOE PLS viewer).</summary>
  public void SetMatrixPredictedvsMeasured(IMatrix y, IMatrix yPredCal, IMatrix yPredVal,
                                           IMatrix extraVal, IMatrix extraCal, IMatrix expYCal, IMatrix expYVal)
  {
    // Passes the one reference twice, so the calibration and validation points are measured
    // against the same Y.
    SetMatrixPredictedvsMeasured(y, y, yPredCal, yPredVal, extraVal, extraCal, expYCal, expYVal);
  }

  /// <summary>
  /// Plots residuals against predictions from four matrices. The inputs only have to be non-null:
  /// no rank is checked.
  /// </summary>
  public void SetMatrixyResvsyPred(IMatrix matrixX, IMatrix matrixY,
    IMatrix matrixY1, IMatrix matrixY2)
  {
    plotTypeyResvsyPred = true;
    xMatrix = matrixX;
    yMatrix = matrixY;
    y1Matrix = matrixY1;
    y2Matrix = matrixY2;

    if (xMatrix == null ||
        yMatrix == null ||
        y1Matrix == null ||
        y2Matrix == null)
    {
      flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
      flexChart.Header.Text = string.Empty;
      plotProperties.header = string.Empty;
      return;
    }

    this.matrixData = xMatrix;
    // Turns on evenly distributed sample selection for this plot, as the biplot and PCA score
    // setters also do.
    allowEvenlyDistributedSampleSelection = true;
    CreateMenuAndToolbars();

    if (!navigationToolbarCreated)
    {
      CreateAdditionalToolbar();
      AddScatterPlotSpecifics();
      // One-time setup: Y navigation and the X/Y strips are disabled and hidden. The residual and
      // explained strips are reused as toggles labelled Y-Residuals and Studentized Residuals.
      // Y-Residuals starts checked, as do both calibration and validation.
      cmbColumnY.Enabled = false;
      strpYNext.Enabled = false;
      strpYPrev.Enabled = false;
      xStrip.Enabled = false;
      yStrip.Enabled = false;
      xStrip.Visible = false;
      yStrip.Visible = false;
      navigationToolbarCreated = true;
      CreateAdditionalToolbar();
      residualStrip.Enabled = true;
      explStrip.Enabled = true;
      residualStrip.Image = FlexPlotResources.yr_24;
      explStrip.Image = FlexPlotResources.sr_24;
      residualStrip.ToolTipText = "Y-Residuals";
      explStrip.ToolTipText = "Studentized Residuals";
      residualStrip.Checked = true;
      explStrip.Checked = false;
      calStrip.Checked = true;
      valStrip.Checked = true;
    }
    // The chart header is hidden on every call, not only the first.
    flexChart.Header.Visible = false;

    cmbColumnX.Items.Clear();
    cmbColumnY.Items.Clear();
    cmbColumnX.Enabled = true;
    // Y stays disabled on every call even though its list is filled, so the user only picks X.
    cmbColumnY.Enabled = false;
    FillComboPredVsMeasured(xMatrix, cmbColumnX);
     // With a one-column xMatrix, both lists use FillComboPredVsMeasured. With more columns, Y
     // falls back to FillCombo, so the two lists can differ in their entries.
     if (xMatrix.GetSize(1) == 1 )
       FillComboPredVsMeasured(xMatrix, cmbColumnY);
     else
      FillCombo(xMatrix, cmbColumnY);

    if (cmbColumnX.Items.Count > 0)
    {
      cmbColumnX.SelectedIndex = 0;
      if (cmbColumnY.Items.Count > 0)
        cmbColumnY.SelectedIndex = 0;
      else
        cmbColumnY.SelectedIndex = 0;
    }
    ResetToolbox();

    strpNormal.Checked = true;
    Mode_Normal();

    // These buttons are disabled after Mode_Normal, and each is null-checked before use.
    if (strpRegressionLine != null)
      strpRegressionLine.Enabled = false;
    if (strpTargetLine != null)
      strpTargetLine.Enabled = false;
    if (strpStatTable != null)
      strpStatTable.Enabled = false;
  }

  /// <summary>
  /// Same layout as the residual setter above, but without assigning matrixData or enabling evenly
  /// distributed selection. Both lists come from FillCombo.
  /// </summary>
  public void SetMatrixMLRyResvsyPred(IMatrix matrixX, IMatrix matrixY,
    IMatrix matrixY1, IMatrix matrixY2)
  {
    plotTypeMLRyResvsyPred = true;
    xMatrix = matrixX;
    yMatrix = matrixY;
    y1Matrix = matrixY1;
    y2Matrix = matrixY2;

    if (xMatrix == null ||
        yMatrix == null ||
        y1Matrix == null ||
        y2Matrix == null)
    {
      flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
      flexChart.Header.Text = string.Empty;
      plotProperties.header = string.Empty;
      return;
    }

    CreateMenuAndToolbars();

    if (!navigationToolbarCreated)
    {
      CreateAdditionalToolbar();
      AddScatterPlotSpecifics();
      // Y is disabled here in the one-time block, but is enabled again on every call further down.
      cmbColumnY.Enabled = false;
      strpYNext.Enabled = false;
      strpYPrev.Enabled = false;
      xStrip.Enabled = false;
      yStrip.Enabled = false;
      xStrip.Visible = false;
      yStrip.Visible = false;
      navigationToolbarCreated = true;
      CreateAdditionalToolbar();
      residualStrip.Enabled = true;
      explStrip.Enabled = true;
      residualStrip.Image = FlexPlotResources.yr_24;
      explStrip.Image = FlexPlotResources.sr_24;
      residualStrip.ToolTipText = "Y-Residuals";
      explStrip.ToolTipText = "Studentized Residuals";
      residualStrip.Checked = true;
      explStrip.Checked = false;
      calStrip.Checked = true;
      valStrip.Checked = true;
    }
    flexChart.Header.Visible = false;

    cmbColumnX.Items.Clear();
    cmbColumnY.Items.Clear();
    cmbColumnX.Enabled = true;
    // Unlike the plain residual setter, the Y axis can be chosen independently here.
    cmbColumnY.Enabled = true;
    FillCombo(xMatrix, cmbColumnX);
    FillCombo(xMatrix, cmbColumnY);

    if (cmbColumnX.Items.Count > 0)
    {
      cmbColumnX.SelectedIndex = 0;
      if (cmbColumnY.Items.Count > 0)
        cmbColumnY.SelectedIndex = 0;
      else
        cmbColumnY.SelectedIndex = 0;
    }
    ResetToolbox();

    strpNormal.Checked = true;
    Mode_Normal();

    if (strpRegressionLine != null)
      strpRegressionLine.Enabled = false;
    if (strpTargetLine != null)
      strpTargetLine.Enabled = false;
    if (strpStatTable != null)
      strpStatTable.Enabled = false;
  }

  /// <summary>
  /// The shorter overloads pass null for the correlation and rotated loadings and the significance
  /// list.
  /// </summary>
  public void SetMatrixXYLoadings(IMatrix matrixX, IMatrix matrixY)
  {
    SetMatrixXYLoadings(matrixX, matrixY, null, null, null, null);
  }

  public void SetMatrixXYLoadings(IMatrix matrixX, IMatrix matrixY,
    IMatrix corrXMat, IMatrix corrYMat)
  {
    SetMatrixXYLoadings(matrixX, matrixY, corrXMat, corrYMat, null, null);
  }

  public void SetMatrixXYLoadings(IMatrix matrixX, IMatrix matrixY,
    IMatrix corrXMatrix, IMatrix corrYMatrix, IMatrix rotXMat, IMatrix rotYMat)
  {
    SetMatrixXYLoadings(matrixX, matrixY, corrXMatrix, corrYMatrix, rotXMat, rotYMat, null);
  }

  public void SetMatrixXYLoadings(IMatrix matrixX, IMatrix matrixY,
    IMatrix corrXMatrix, IMatrix corrYMatrix, IMatrix rotXMat, IMatrix rotYMat,
    List<int> markSig)
  {
    // The flag and fields are assigned before validation. loadXMatrix and loadYMatrix point at the
    // same objects as xMatrix and yMatrix.
    plotTypeXYLoadings = true;
    xMatrix = matrixX;
    yMatrix = matrixY;
    loadXMatrix = xMatrix;
    loadYMatrix = yMatrix;
    corrXLoadMatrix = corrXMatrix;
    corrYLoadMatrix = corrYMatrix;
    rotatedXMatrix = rotXMat;
    rotatedYMatrix = rotYMat;

    markSigList = markSig;

    // Both loadings matrices must be 2-D. The correlation, rotated and significance inputs are
    // optional and not checked.
    if (xMatrix == null ||
        xMatrix.GetDimensionCount() != 2 ||
        yMatrix == null ||
        yMatrix.GetDimensionCount() != 2)
    {
      flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
      flexChart.Header.Text = string.Empty;
      plotProperties.header = string.Empty;
      return;
    }

    CreateMenuAndToolbars();

    if (!navigationToolbarCreated)
    {
      AddScatterPlotSpecifics();
      navigationToolbarCreated = true;

      // One-time setup: calibration is checked and validation unchecked, and both are locked. The
      // explained and residual strips are hidden. The X and Y strips are enabled, checked and
      // shown.
      CreateAdditionalToolbar();
      calStrip.Enabled = false;
      valStrip.Enabled = false;
      explStrip.Visible = false;
      residualStrip.Visible = false;
      calStrip.Checked = true;
      valStrip.Checked = false;
      xStrip.Enabled = true;
      yStrip.Enabled = true;
      xStrip.Checked = true;
      yStrip.Checked = true;
      xStrip.Visible = true;
      yStrip.Visible = true;
    }
    flexChart.Header.Visible = false;

    cmbColumnX.Items.Clear();
    cmbColumnY.Items.Clear();
    cmbColumnX.Enabled = true;
    cmbColumnY.Enabled = true;

    // The mark-significant button is enabled only when a list is given. A later call with null
    // leaves it in whatever state it already had.
    if (markSigList != null)
      strpMarkSig.Enabled = true;
    // X entries come from the X loadings and Y entries from the Y loadings, so the two lists can
    // have different lengths.
    FillCombo(xMatrix, cmbColumnX);
    FillCombo(yMatrix, cmbColumnY);

    if (cmbColumnX.Items.Count > 0)
    {
      cmbColumnX.SelectedIndex = 0;
      // Y defaults to its second entry when it has one, otherwise to its first.
      if (cmbColumnY.Items.Count > 1)
        cmbColumnY.SelectedIndex = 1;
      else
        cmbColumnY.SelectedIndex = 0;
    }

    ResetToolbox();

    strpNormal.Checked = true;
    Mode_Normal();

    if (strpRegressionLine != null)
      strpRegressionLine.Enabled = false;
    if (strpTargetLine != null)
      strpTargetLine.Enabled = false;
    if (strpStatTable != null)
      strpStatTable.Enabled = false;
  }

  public void SetMatrixBiPlot(IMatrix matrixX, IMatrix matrixY, bool addBar)
  {
    SetMatrixBiPlot(matrixX, matrixY, null, addBar);
  }

  /// <summary>
  /// The first overload passes a null limit. hotT2Limit is stored even when it is null, replacing
  /// any earlier limit.
  /// </summary>
  public void SetMatrixBiPlot(IMatrix matrixX, IMatrix matrixY, IMatrix hotT2Lim, bool addBar)
  {
    plotTypeBi = true;
    xMatrix = matrixX;
    yMatrix = matrixY;
    hotT2Limit = hotT2Lim;

    if (xMatrix == null ||
        xMatrix.GetDimensionCount() != 2 ||
        yMatrix == null ||
        yMatrix.GetDimensionCount() != 2)
    {
      flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
      flexChart.Header.Text = string.Empty;
      plotProperties.header = string.Empty;
      return;
    }
    // Set only after validation passes, unlike the flag and matrix fields above it.
    allowEvenlyDistributedSampleSelection = true;

    CreateMenuAndToolbars();

    if (!navigationToolbarCreated)
    {
      AddScatterPlotSpecifics();
      navigationToolbarCreated = true;

      CreateAdditionalToolbar();
      // One-time setup: the calibration, validation, explained and residual toggles are hidden.
      // The X and Y strips are shown but locked, with X checked and Y unchecked.
      calStrip.Visible = false;
      valStrip.Visible = false;
      explStrip.Visible = false;
      residualStrip.Visible = false;
      xStrip.Enabled = false;
      yStrip.Enabled = false;
      xStrip.Checked = true;
      yStrip.Checked = false;
      xStrip.Visible = true;
      yStrip.Visible = true;
    }
    // The extra toolbar's visibility follows addBar on every call, independent of the one-time
    // block.
    if (addBar)
    {
      addToolbar.Visible = true;
     
    }
    else{
      addToolbar.Visible = false;
    }

    flexChart.Header.Visible = false;

    // This block is outside the one-time guard. Each call with a limit adds a new separator and
    // combo to hotT2EllipseToolbar and points cmbExtra at the newest one. The combo starts
    // disabled.
    if (hotT2Limit != null)
    {
      cmbExtra = new ToolStripComboBox();
      cmbExtra.Size = new Size(20, 20);
      cmbExtra.AutoCompleteMode = AutoCompleteMode.Suggest;
      cmbExtra.AutoCompleteSource = AutoCompleteSource.ListItems;
      cmbExtra.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      cmbExtra.MouseEnter += new EventHandler(cmbExtra_MouseEnter);
      cmbExtra.MouseLeave += new EventHandler(cmbExtra_MouseLeave);
      cmbExtra.SelectedIndexChanged += new EventHandler(cmbExtra_SelectedIndexChanged);
      cmbExtra.TextChanged += new EventHandler(cmbExtra_TextChanged);
      cmbExtra.DropDown += new EventHandler(cmbExtra_DropDown);
      cmbExtra.DropDownClosed += new EventHandler(cmbExtra_DropDownClosed);
      cmbExtra.Enter += new EventHandler(cmbExtra_Enter);
      cmbExtra.Leave += new EventHandler(cmbExtra_Leave);

      hotT2EllipseToolbar.Items.Add(new ToolStripSeparator());
      hotT2EllipseToolbar.Items.Add(cmbExtra);

      cmbExtra.Enabled = false;
      cmbExtra.Items.Add("0.1%");
      cmbExtra.Items.Add("0.5%");
      cmbExtra.Items.Add("1%");
      cmbExtra.Items.Add("5%");
      cmbExtra.Items.Add("10%");
      cmbExtra.Items.Add("25%");

      // Index 3 of the six levels (0.1, 0.5, 1, 5, 10 and 25%) selects "5%".
      cmbExtra.SelectedIndex = 3;
    }

    cmbColumnX.Items.Clear();
    cmbColumnY.Items.Clear();
    cmbColumnX.Enabled = true;
    cmbColumnY.Enabled = true;
    // Both axis lists come from the second matrix, matrixY, not from matrixX.
    FillCombo(yMatrix, cmbColumnX);
    FillCombo(yMatrix, cmbColumnY);

    if (cmbColumnX.Items.Count > 0)
    {
      cmbColumnX.SelectedIndex = 0;
      if (cmbColumnY.Items.Count > 1)
        cmbColumnY.SelectedIndex = 1;
      else
        cmbColumnY.SelectedIndex = 0;
    }
    ResetToolbox();

    strpNormal.Checked = true;
    Mode_Normal();

    if (strpRegressionLine != null)
      strpRegressionLine.Enabled = false;
    if (strpTargetLine != null)
      strpTargetLine.Enabled = false;
    if (strpStatTable != null)
      strpStatTable.Enabled = false;

  }


  public void SetMatrixInlierVsHotellingT2(
    IMatrix inlier,
    IMatrix inlierLim,
    IMatrix hotT2,
    IMatrix hotLim)
  {
    // All four matrices must be 2-D. They are validated before being stored, so a rejected call
    // leaves the previous fields untouched.
    if (inlier == null ||
        inlier.GetDimensionCount() != 2 ||
        inlierLim == null ||
        inlierLim.GetDimensionCount() != 2 ||
        hotT2 == null ||
        hotT2.GetDimensionCount() != 2 ||
        hotLim == null ||
        hotLim.GetDimensionCount() != 2)
    {
      flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
      flexChart.Header.Text = string.Empty;
      plotProperties.header = string.Empty;
      return;
    }

    inlierMatrix = inlier;
    inlierLimMatrix = inlierLim;
    hotT2Matrix = hotT2;
    hotT2Limit = hotLim;
    this.matrixData = inlierMatrix;

    // This plot is marked through the plotType enum rather than a boolean flag.
    plotType = PlotType.InlierVsHotT2;

	CreateMenuAndToolbars();

    if (!navigationToolbarCreated)
    {
      AddScatterPlotSpecifics();
      navigationToolbarCreated = true;

      // Only on first-time setup: the level combo goes into strpNavigate and stays enabled, unlike
      // the disabled ellipse combo of the biplot and score setters.
      cmbExtra = new ToolStripComboBox();
      cmbExtra.Size = new Size(20, 20);
      cmbExtra.AutoCompleteMode = AutoCompleteMode.Suggest;
      cmbExtra.AutoCompleteSource = AutoCompleteSource.ListItems;
      cmbExtra.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      cmbExtra.MouseEnter += new EventHandler(cmbExtra_MouseEnter);
      cmbExtra.MouseLeave += new EventHandler(cmbExtra_MouseLeave);
      cmbExtra.SelectedIndexChanged += new EventHandler(cmbExtra_SelectedIndexChanged);
      cmbExtra.TextChanged += new EventHandler(cmbExtra_TextChanged);
      cmbExtra.DropDown += new EventHandler(cmbExtra_DropDown);
      cmbExtra.DropDownClosed += new EventHandler(cmbExtra_DropDownClosed);
      cmbExtra.Enter += new EventHandler(cmbExtra_Enter);
      cmbExtra.Leave += new EventHandler(cmbExtra_Leave);

      strpNavigate.Items.Add(new ToolStripSeparator());
      strpNavigate.Items.Add(cmbExtra);

      cmbExtra.Items.Add("0.1%");
      cmbExtra.Items.Add("0.5%");
      cmbExtra.Items.Add("1%");
      cmbExtra.Items.Add("5%");
      cmbExtra.Items.Add("10%");
      cmbExtra.Items.Add("25%");
    }
    flexChart.Header.Visible = false;

    cmbColumnX.Items.Clear();
    cmbColumnY.Items.Clear();
    cmbColumnX.Enabled = true;
    // The Y navigation items and the line and statistics buttons are taken out of strpNavigate on
    // every call, so only the X list remains on that strip.
    strpNavigate.Items.Remove(labelY);
    strpNavigate.Items.Remove(strpYPrev);
    strpNavigate.Items.Remove(strpYNext);
    strpNavigate.Items.Remove(cmbColumnY);
    strpNavigate.Items.Remove(strpTargetLine);
    strpNavigate.Items.Remove(strpRegressionLine);
    strpNavigate.Items.Remove(strpStatTable);

    // X entries come from the Hotelling T² matrix and Y entries from the inlier matrix. Y defaults
    // to its second entry when there is one.
    FillCombo(hotT2Matrix, cmbColumnX);
    FillCombo(inlierMatrix, cmbColumnY);

    if (cmbColumnX.Items.Count > 0)
    {
      cmbColumnX.SelectedIndex = 0;
      if (cmbColumnY.Items.Count > 1)
        cmbColumnY.SelectedIndex = 1;
      else
        cmbColumnY.SelectedIndex = 0;
    }

    // Selects "5%" on every call, including calls where the combo was created earlier.
    cmbExtra.SelectedIndex = 3;

    if (strpNumerical.Checked)
      SetNumericalGridData();

    SetValueLabels();

    // Unlike most setters, this one calls Mode_Normal without first calling ResetToolbox or
    // checking strpNormal.
    Mode_Normal();

    if (strpRegressionLine != null)
      strpRegressionLine.Enabled = false;
    if (strpTargetLine != null)
      strpTargetLine.Enabled = false;
    if (strpStatTable != null)
      strpStatTable.Enabled = false;
  }

  public void SetMatrixMLRInfluence(IMatrix matrixX, IMatrix matrixY)
  {
    plotTypeMLRInfluence = true;
    xMatrix = matrixX;
    yMatrix = matrixY;
    // matrixData is assigned before validation, so it holds xMatrix even when the call returns
    // early.
    matrixData = xMatrix;

    if (xMatrix == null ||
        xMatrix.GetDimensionCount() != 2 ||
        yMatrix == null ||
        yMatrix.GetDimensionCount() != 2)
    {
      flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
      flexChart.Header.Text = string.Empty;
      plotProperties.header = string.Empty;
      return;
    }

    // No one-time toolbar block runs here. Selection modes are set and the plot is drawn by
    // SetMLRInfluencePlot without using the axis lists.
    CreateMenuAndToolbars();
    SetSelectionModes(true, true, true);
    flexChart.Header.Visible = false;

    SetMLRInfluencePlot();

    if (strpNumerical.Checked)
      SetNumericalGridData();

    // Row headers are fetched before SetValueLabels, which runs next.
    GetRowHeaders();
    SetValueLabels();

    Mode_Normal();
    if (strpRegressionLine != null)
      strpRegressionLine.Enabled = false;
    if (strpTargetLine != null)
      strpTargetLine.Enabled = false;
    if (strpStatTable != null)
      strpStatTable.Enabled = false;
  }

  /// <summary>
  /// Only stores the two lists, which may be null; the chart is not redrawn here.
  /// </summary>
  public void SetPassifyList(List<int> passifyX, List<int> passifyY)
  {
    passifyXList = passifyX;
    passifyYList = passifyY;
  }

  /// <summary>
  /// Passes a null rotated matrix.
  /// </summary>
  public bool SetMatrixPCALoadings(IMatrix loadings, IMatrix corrLoadings)
  {
    return SetMatrixPCALoadings(loadings, corrLoadings, null);
  }

  public bool SetMatrixPCALoadings(IMatrix loadings, IMatrix corrLoadings, IMatrix rotatedLoad)
  {
    // The matrix is rejected when it is not 2-D, has no rows, or holds boolean or string data
    // (DataType.INTEGER is the numeric type Double here, so it is not refused). The false return
    // lets the caller know nothing was plotted.
    if (loadings == null ||
        loadings.GetDimensionCount() != 2 ||
        loadings.GetSize(0) <= 0 ||
        loadings.GetDataType() == DataType.BOOLEAN ||
        loadings.GetDataType() == DataType.STRING)
    {
      flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
      flexChart.Header.Text = string.Empty;
      plotProperties.header = string.Empty;
      return false;
    }

    // plotType and the matrix fields are assigned only after the checks pass.
    plotType = PlotType.Loadings;
    loadMatrix = loadings;
    corrLoadMatrix = corrLoadings;
    rotatedMatrix = rotatedLoad;
    this.matrixData = loadMatrix;

    CreateMenuAndToolbars();

	if (!navigationToolbarCreated)
    {
      AddScatterPlotSpecifics();
      navigationToolbarCreated = true;
    }
    flexChart.Header.Visible = false;

    cmbColumnX.Enabled = true;
    cmbColumnY.Enabled = true;
    cmbColumnX.Items.Clear();
    cmbColumnY.Items.Clear();
    // Both lists come from the same loadings matrix. For 3 loading columns, X starts on the first
    // and Y on the second.
    FillCombo(this.matrixData, cmbColumnX);
    FillCombo(this.matrixData, cmbColumnY);

    if (cmbColumnX.Items.Count > 0)
    {
      cmbColumnX.SelectedIndex = 0;
      if (cmbColumnY.Items.Count > 1)
        cmbColumnY.SelectedIndex = 1;
      else
        cmbColumnY.SelectedIndex = 0;
    }

    ResetToolbox();

    strpNormal.Checked = true;
    Mode_Normal();

    if (strpRegressionLine != null)
      strpRegressionLine.Enabled = false;
    if (strpTargetLine != null)
      strpTargetLine.Enabled = false;
    if (strpStatTable != null)
      strpStatTable.Enabled = false;

    // True tells the caller the plot was set up.
    return true;
  }

  /// <summary>
  /// Passes a null rotated matrix; hotLimit may itself be null.
  /// </summary>
  public bool SetMatrixPCAScores(IMatrix scores, IMatrix hotLimit)
  {
    return SetMatrixPCAScores(scores, hotLimit, null);
  }

  /// <summary>
  /// Uses the same rejection rules as SetMatrixPCALoadings and returns false after clearing the
  /// chart.
  /// </summary>
  public bool SetMatrixPCAScores(IMatrix scores, IMatrix hotLimit, IMatrix rotatedScores)
  {
    if (scores == null ||
        scores.GetDimensionCount() != 2 ||
        scores.GetSize(0) <= 0 ||
        scores.GetDataType() == DataType.BOOLEAN ||
        scores.GetDataType() == DataType.STRING)
    {
      flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
      flexChart.Header.Text = string.Empty;
      plotProperties.header = string.Empty;
      return false;
    }

    plotType = PlotType.Scores;
    allowEvenlyDistributedSampleSelection = true;
    scoreMatrix = scores;
    hotT2Limit = hotLimit;
    rotatedMatrix = rotatedScores;

    CreateMenuAndToolbars();

    if (!navigationToolbarCreated)
    {
      AddScatterPlotSpecifics();
      navigationToolbarCreated = true;
    }
    // matrixData is assigned after the one-time setup here, whereas the loadings setter assigns it
    // before CreateMenuAndToolbars.
    matrixData = scoreMatrix;
    flexChart.Header.Visible = false;

    cmbColumnX.Enabled = true;
    cmbColumnY.Enabled = true;
    cmbColumnX.Items.Clear();
    cmbColumnY.Items.Clear();

    // A new level combo is created and appended to hotT2EllipseToolbar on every call, even when
    // hotLimit is null. cmbExtra then refers to the newest combo.
    cmbExtra = new ToolStripComboBox();
    cmbExtra.Size = new Size(20, 20);
    cmbExtra.AutoCompleteMode = AutoCompleteMode.Suggest;
    cmbExtra.AutoCompleteSource = AutoCompleteSource.ListItems;
    cmbExtra.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
    cmbExtra.MouseEnter += new EventHandler(cmbExtra_MouseEnter);
    cmbExtra.MouseLeave += new EventHandler(cmbExtra_MouseLeave);
    cmbExtra.SelectedIndexChanged += new EventHandler(cmbExtra_SelectedIndexChanged);
    cmbExtra.TextChanged += new EventHandler(cmbExtra_TextChanged);
    cmbExtra.DropDown += new EventHandler(cmbExtra_DropDown);
    cmbExtra.DropDownClosed += new EventHandler(cmbExtra_DropDownClosed);
    cmbExtra.Enter += new EventHandler(cmbExtra_Enter);
    cmbExtra.Leave += new EventHandler(cmbExtra_Leave);

    hotT2EllipseToolbar.Items.Add(new ToolStripSeparator());
    hotT2EllipseToolbar.Items.Add(cmbExtra);

    cmbExtra.Enabled = false;
    cmbExtra.Items.Add("0.1%");
    cmbExtra.Items.Add("0.5%");
    cmbExtra.Items.Add("1%");
    cmbExtra.Items.Add("5%");
    cmbExtra.Items.Add("10%");
    cmbExtra.Items.Add("25%");

    // Index 3 selects "5%" from the six levels while the combo is still disabled.
    cmbExtra.SelectedIndex = 3;

    // Both axis lists come from the scores, so with two or more columns the plot starts with the
    // first against the second.
    FillCombo(this.matrixData, cmbColumnX);
    FillCombo(this.matrixData, cmbColumnY);

    if (cmbColumnX.Items.Count > 0)
    {
      cmbColumnX.SelectedIndex = 0;
      if (cmbColumnY.Items.Count > 1)
        cmbColumnY.SelectedIndex = 1;
      else
        cmbColumnY.SelectedIndex = 0;
    }

    ResetToolbox();

    strpNormal.Checked = true;
    Mode_Normal();

    if (strpRegressionLine != null)
      strpRegressionLine.Enabled = false;
    if (strpTargetLine != null)
      strpTargetLine.Enabled = false;
    if (strpStatTable != null)
      strpStatTable.Enabled = false;

    // True tells the caller the plot was set up.
    return true;
  }
}
}
