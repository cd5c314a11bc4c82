/*
 * Sets up and redraws a scatter chart for several diagnostic plot modes. Each public SetMatrix…
 * method sets a plot-type flag and stores the matrices it gets in shared fields (xMatrix, yMatrix,
 * matrixData, si, matList and others). It then builds toolbars, fills the selection combo boxes
 * and, for valid input, picks default entries before ResetToolbox and Mode_Normal. The toolbar
 * click handlers keep the check state of paired buttons in step, swap which stored matrix feeds
 * the plot, and call ChangePlotColumns to redraw. SetScatterEffectsData builds one series per Y
 * column directly and then reapplies grid selection and autoscale.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using C1.Win.C1Chart;
using ELROTIA.Plugins.MatrixViewer;
using System.Drawing;

namespace ELROTIA.Plugins.ResultViewer
{

    #region CustomScatterPlot

    public partial class CustomScatterPlot : FlexScatterPlot
    {
        #region ScatterEffects Plot

        // Scatter effects plot
        /// <summary>
        /// Handler for Scatter-Effects plots
        /// </summary>
        private void SetScatterEffectsData()
        {

            // The text shape is added before the matrix check, so it is added even when the method
            // returns early.
            AddTextShape();
            // The chart's hole value marks missing data; below it replaces any sample whose X or Y
            // element cannot be read or converted.
            double hole = flexChart.ChartGroups[0].ChartData.Hole;

            // Both matrices must be two-dimensional. Otherwise the method returns before clearing,
            // so the chart keeps whatever series it showed before.
            if (xMatrix == null || xMatrix.GetDimensionCount() != 2 || yMatrix == null || yMatrix.GetDimensionCount() != 2)
            {
                return;
            }

            // Clear any old series
            flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
            // Trend lines are cleared with the series so none stay attached to data that no longer
            // exists.
            flexChart.ChartGroups[0].ChartData.TrendsList.Clear();

            ChartDataSeriesCollection seriesList = flexChart.ChartGroups[0].ChartData.SeriesList;
            // Rows of xMatrix are samples, and each column of yMatrix becomes one series. The Y
            // rows are read with the same row index as X.
            long numberSamples = xMatrix.GetSize(0);
            long numberCookDists = yMatrix.GetSize(1);
            ColorMap cmMap = new ColorMap();
            // One colour per series, indexed by column; for example, 3 Y columns give 3 colours
            // and series k uses colorMatrix[k] for both symbol fill and outline.
            Color[] colorMatrix = cmMap.GetColorMatrix((int)numberCookDists);
            // The flag is set once valid matrices are confirmed, before any series is built.
            isScatterEffectsSelection = true;
            for (int k = 0; k < numberCookDists; k++)
            {
                ChartDataSeries s = seriesList.AddNewSeries();
                s.LineStyle.Pattern = plotProperties.linePattern;
                s.LineStyle.Thickness = plotProperties.lineThickness;
                s.SymbolStyle.Shape = plotProperties.symbolPattern;
                s.SymbolStyle.Size = plotProperties.symbolSize;
                s.SymbolStyle.OutlineColor = colorMatrix[k];
                s.SymbolStyle.Color = colorMatrix[k];
                s.PlotFilter = PlotFilterEnum.Yes;
                s.PlotFilterMethod = PlotFilterMethodEnum.Marked;
                
                object objX = null;
                object objY = null;

                 
                // New arrays are made for each series. X is always read from column 0, so every
                // series shares the same x values and differs only in its y column k.
                double[] xArray = new double[numberSamples];
                double[] yArray = new double[numberSamples];

                for (long i = 0; i < numberSamples; i++)
                {
                    try
                    {
                        objX = xMatrix.GetElement(new long[] { i, 0 });
                        objY = yMatrix.GetElement(new long[] { i, k });
                        xArray[i] = Convert.ToDouble(objX);
                        yArray[i] = Convert.ToDouble(objY);
                    }
                    catch
                    {
                        xArray[i] = hole;
                        yArray[i] = hole;
                    }
                }

                // The arrays are copied into the series only after every sample of column k has
                // been processed.
                s.X.CopyDataIn(xArray);
                s.Y.CopyDataIn(yArray);
            }

            // Row headers and value labels are refreshed after all series exist, because they
            // refer to the new points.
            GetRowHeaders();
            SetValueLabels();

            // The numerical grid is refilled only while its toolbar button is checked.
            if (strpNumerical.Checked)
                SetNumericalGridData();

            // The grid's current selection is reapplied so that marked samples stay marked after
            // the series are rebuilt.
            if (grid != null)
                SetSelection(((IMatrixViewer)grid).GetSelection());

            ResetToAutoScale();
            SetOptimalPCStatus();
        }

        #region XYRelationOutliers
        /// <summary>
        /// If this mode is selected, certain controls should not be available
        /// </summary>
        /// <param name="matrixX"></param>
        /// <param name="matrixY"></param>
        public void SetMatrixXYRelationOutliers(IMatrix matrixX, IMatrix matrixY)
        {
            // The mode flag is set before validation, so it stays true even when the matrices are
            // rejected.
            plotTypeXYRelationOutliers = true;
            xMatrix = matrixX;
            yMatrix = matrixY;
            // On invalid input the old series, chart header and stored header are cleared, and the
            // method returns before any toolbar or combo box is touched.
            if (xMatrix == null || xMatrix.GetDimensionCount() != 2 || yMatrix == null || yMatrix.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            allowEvenlyDistributedSampleSelection = true;

            CreateMenuAndToolbars();

            // navigationToolbarCreated makes AddScatterPlotSpecifics run only on the first call
            // for this instance. The Y previous/next buttons are disabled because the Y column is
            // not navigated on its own in this mode.
            if (!navigationToolbarCreated)
            {
                AddScatterPlotSpecifics();
                strpYNext.Enabled = false;
                strpYPrev.Enabled = false;
                navigationToolbarCreated = true;
            }

            flexChart.Header.Visible = false;

            // Both combo boxes are emptied before refilling so repeated calls do not append
            // duplicate column names. The Y combo box is disabled because its selection is set
            // from the X side.
            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();
            cmbColumnX.Enabled = true;
            cmbColumnY.Enabled = false;
            FillCombo(xMatrix, cmbColumnX);
            FillCombo(yMatrix, cmbColumnY);
            // Need to hardlink the first combos
            if (cmbColumnX.Items.Count > 0)
            {
                // The Y combo box gets a default only when the X combo box has entries, and only
                // if it has entries itself.
                cmbColumnX.SelectedIndex = 0;
                if (cmbColumnY.Items.Count > 0)
                {
                    cmbColumnY.SelectedIndex = 0;
                }
            }

            // The toolbox is reset and normal mode checked before Mode_Normal runs, so the mode
            // button and the active mode agree.
            ResetToolbox();
            strpNormal.Checked = true;

            Mode_Normal();
        }
        #endregion XYRelationOutliers

        public void SetMatrixYResvsYPredDOE(IMatrix diagnostics)
        {
            // The diagnostics matrix becomes matrixData. Only cmbVector1 of the classification
            // toolbar is used here; the significance and second-vector combo boxes are hidden.
            plotTypeYResvsYPredDOE = true;
            matrixData = diagnostics;

            CreateMenuAndToolbars();
            CreateClassificationToolbar();
            cmbSignificance.Visible = false;
            cmbVector2.Visible = false;
            classToolbar.Visible = true;

            cmbVector1.Items.Clear();

            // Headers are read before the null check below; a null diagnostics matrix gives no
            // headers and reaches the early return.
            object[] resp = diagnostics != null ? diagnostics.GetHeaders(HeaderTypes.ColumnPointLabel, 0) : new object[0];

            for (int i = 0; i < resp.Length; i++)
                cmbVector1.Items.Add(resp[i]);

            // Unlike the XY outlier mode, the toolbars are already built and shown when this early
            // return is taken on a null matrix.
            if (matrixData == null)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }

            ResetToolbox();
            strpNormal.Checked = true;

            Mode_Normal();

            // The default column is chosen last, after normal mode is set up.
            if (cmbVector1.Items.Count > 0)
            {
                cmbVector1.SelectedIndex = 0;
            }
        }

        public void SetMatrixDOEPredvsMeasured(IMatrix diagnostics)
        {
            plotTypeDOEPredvsMeasured = true;
            matrixData = diagnostics;
            
            CreateMenuAndToolbars();
            AddScatterPlotSpecifics();

            // Headers are read before the null check below; a null diagnostics matrix gives no
            // headers and reaches the early return.
            object[] resp = diagnostics != null ? diagnostics.GetHeaders(HeaderTypes.ColumnPointLabel, 0) : new object[0];

            // X is fixed in this mode, so the X combo box and its back/next buttons are disabled.
            // Only the Y column is chosen from the diagnostics column headers.
            cmbColumnX.Enabled = false;
            strpXback.Enabled = false;
            strpXnext.Enabled = false;

            for (int i = 0; i < resp.Length; i++)
                cmbColumnY.Items.Add(resp[i]);

            if (matrixData == null)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }

            ResetToolbox();
            strpNormal.Checked = true;

            Mode_Normal();

            // The statistics table is shown for this mode once valid data is present.
            ShowStatTable(true);

            if (cmbColumnY.Items.Count > 0)
            {
                cmbColumnY.SelectedIndex = 0;
            }
        }

            #region Influence
            public void SetMatrixCoomans(List<IMatrix> modDist, IMatrix siMatrix, IMatrix S0, string[] models, IMatrix critF)
        {
            // si serves both as the stored si matrix and as matrixData. The list holds one
            // distance matrix per model.
            plotTypeCoomans = true;
            matList = modDist;
            si = siMatrix;
            matrixData = si;
            S0Matrix = S0;
            critFMatrix = critF;

            CreateMenuAndToolbars();
            CreateClassificationToolbar();
            cmbVector1.Items.Clear();
            cmbVector2.Items.Clear();
            cmbSignificance.Items.Clear();

            classToolbar.Visible = true;

            // The same model names go into both vector combo boxes so that two models can be
            // compared. models is read before the null check, so it must not be null.
            for (int i = 0; i < models.Length; i++)
            {
                cmbVector1.Items.Add(models[i]);
                cmbVector2.Items.Add(models[i]);
            }
            // The significance levels are filled before the null check, so the list exists even
            // when the method returns early.
            FillSignificance();
            if (matList == null || si == null)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            // The significance combo box is first set to index 0 and finally to index 3, which is
            // "5%" in the list FillSignificance builds.
            cmbSignificance.SelectedIndex = 0;
            if (cmbVector1.Items.Count > 0)
            {
                cmbVector1.SelectedIndex = 0;
            }
            // The second vector defaults to the second model so that two different models are
            // compared. With a single model, both combo boxes point to index 0.
            if (cmbVector2.Items.Count > 1)
            {
                cmbVector2.SelectedIndex = 1;
            }
            else
            {
                cmbVector2.SelectedIndex = 0;
            }
            cmbSignificance.SelectedIndex = 3;
            ResetToolbox();
            strpNormal.Checked = true;

            Mode_Normal();
            // Regression line, target line and statistics table are disabled for this plot. Each
            // is checked for null because these buttons may not have been created.
            if (strpRegressionLine != null)
            {
                strpRegressionLine.Enabled = false;
            }
            if(strpTargetLine != null)
            {
                strpTargetLine.Enabled = false;
            }

            if (strpStatTable != null)
            {
                strpStatTable.Enabled = false;
            }
        }

        public void SetInlierLimLabel(string text)
        {
            axisInlierLimLabel = text;
        }

        /// <summary>
        /// The list has six fixed levels at indices 0 to 5. Callers select by index, so index 3
        /// means "5%" only while this order is kept.
        /// </summary>
        private void FillSignificance()
        {
            cmbSignificance.Items.Clear();
            cmbSignificance.Items.Add("0.1%");
            cmbSignificance.Items.Add("0.5%");
            cmbSignificance.Items.Add("1%");
            cmbSignificance.Items.Add("5%");
            cmbSignificance.Items.Add("10%");
            cmbSignificance.Items.Add("25%");
        }

        public void SetMatrixSIvsHI(List<IMatrix> modDist, IMatrix siMatrix, IMatrix s0Mat, IMatrix cLev, IMatrix cFmat, string[] models, int pType)
        {
            // pType is stored in siType, and the given matrices are kept in the fields shared with
            // the other influence modes.
            plotTypeSIvsHI = true;
            siType = pType;
            matList = modDist;
            si = siMatrix;
            critLev = cLev;
            critFMatrix = cFmat;
            S0Matrix = s0Mat;
            
            CreateMenuAndToolbars();
            CreateNavigationToolStrip();
            CreateClassificationToolbar();
            cmbVector1.Items.Clear();
            cmbVector2.Items.Clear();

            classToolbar.Visible = true;

            for (int i = 0; i < models.Length; i++)
            {
                cmbVector1.Items.Add(models[i]);
                cmbVector2.Items.Add(models[i]);
            }

            if (!navigationToolbarCreated)
            {
                AddScatterPlotSpecifics();
                strpYNext.Enabled = false;
                strpYPrev.Enabled = false;
                navigationToolbarCreated = true;
            }

            FillSignificance();
            // Only one model is chosen in this mode, so the second vector combo box is hidden even
            // though it was filled.
            cmbVector2.Visible = false;

            if (matList == null || si == null)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            // si becomes the X matrix only after the null check has passed.
            xMatrix = si;

            cmbSignificance.SelectedIndex = 0;
            if (cmbVector1.Items.Count > 0)
            {
                cmbVector1.SelectedIndex = 0;
            }
            if (cmbVector2.Items.Count > 1)
            {
                cmbVector2.SelectedIndex = 1;
            }
            else
            {
                cmbVector2.SelectedIndex = 0;
            }

            cmbSignificance.SelectedIndex = 3;

            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();
            cmbColumnX.Enabled = true;
            cmbColumnY.Enabled = false;

            // The X column list comes from the distance matrix of the model selected in
            // cmbVector1, so cmbVector1 must already have a selection at this point. The Y column
            // list comes from si.
            FillCombo(matList[cmbVector1.SelectedIndex], cmbColumnX, 1);
            FillCombo(si, cmbColumnY);
            // Need to hardlink the first combos
            if (cmbColumnX.Items.Count > 0)
            {
                cmbColumnX.SelectedIndex = 0;
                cmbColumnY.SelectedIndex = 0;
            }

            ResetToolbox();
            strpNormal.Checked = true;

            Mode_Normal();
            // The navigate button is hidden because column stepping is not offered in this mode.
            strpNavigate.Visible = false;
            if (strpRegressionLine != null)
            {
                strpRegressionLine.Enabled = false;
            }
            if (strpTargetLine != null)
            {
                strpTargetLine.Enabled = false;
            }
            if (strpStatTable != null)
            {
                strpStatTable.Enabled = false;
            }

            // Row headers and value labels are refreshed at the end, once the matrices and default
            // columns are in place.
            GetRowHeaders();
            SetValueLabels();
        }

        #endregion Influence
        #endregion ScatterEffects Plot

        #region ToolStrips & EventHandlers
        #region CommonControlEventHandlers
        /// <summary>
        /// cmbFocused records whether the extra combo box is open, focused or under the mouse
        /// pointer. Opening the list sets it.
        /// </summary>
        private void cmbExtra_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        private void cmbExtra_DropDownClosed(object sender, EventArgs e)
        {
            // Focus goes back to the chart when the list closes, but the flag stays true until the
            // mouse or focus leaves the combo box.
            flexChart.Focus();
            cmbFocused = true;
        }

        private void cmbExtra_Leave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbExtra_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        private void cmbExtra_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbExtra_MouseEnter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        private void cmbExtra_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only a change of selection redraws the plot. Focus and mouse events just update
            // cmbFocused.
            ChangePlotColumns();
        }

        private void cmbExtra_TextChanged(object sender, EventArgs e)
        {
        }
        #endregion CommonControlEventHandlers

        #region ResidualVsExplained
        /// <summary>
        /// Residual and explained act as a radio pair. Clicking the button that is already checked
        /// does nothing.
        /// </summary>
        void residualStrip_OnClick(object sender, EventArgs e)
        {
            // Toggles between explained and residual matrix
            if (!residualStrip.Checked)
            {
                residualStrip.Checked = true;
                explStrip.Checked = false;
                // The axis text changes only when exactly one of the X/Y variance buttons is
                // checked, and never in the MLR residual-vs-predicted mode.
                if (!plotTypeMLRyResvsyPred)
                {
                    if(xStrip.Checked && !yStrip.Checked)
                        SetYAxisText("Residual X-variance");
                    if (yStrip.Checked && !xStrip.Checked)
                        SetYAxisText("Residual Y-variance");
                }

                // For the Y-residual plot types the plot is redrawn with the influence flag
                // cleared. The other modes swap the residual and explained matrices instead.
                if (plotTypeyResvsyPred || plotTypeyResvsScores || plotTypeMLRyResvsyPred)
                {
                    plotTypeInfluence = false;
                    ChangePlotColumns();
                }
                else
                    ToggleResidualAndExplainedMatrix();
            }
        }

        void explStrip_Click(object sender, EventArgs e)
        {
            // Toggles betweeen explained and residual matrix
            if (!explStrip.Checked)
            {
                explStrip.Checked = true;
                residualStrip.Checked = false;
                // Unlike the residual handler, only the X-variance text depends on
                // plotTypeMLRyResvsyPred here; the Y-variance text is set in every mode.
                if (!plotTypeMLRyResvsyPred && xStrip.Checked && !yStrip.Checked)
                    SetYAxisText("Explained X-variance");
                if (yStrip.Checked && !xStrip.Checked)
                    SetYAxisText("Explained Y-variance");

                if (plotTypeyResvsyPred || plotTypeyResvsScores || plotTypeMLRyResvsyPred)
                {
                    plotTypeInfluence = false;
                    ChangePlotColumns();
                }
                else
                    ToggleResidualAndExplainedMatrix();
            }
        }
        #endregion ResidualVsExplained

        #region HotT2VsQRes

        public void SelectXVariable()
        {
            // Both variance buttons are forced to checked before the Y click is raised, so the Y
            // handler starts from a known state. Nothing happens if either button has not been
            // created.
            if (xStrip != null && yStrip != null)
            {
                xStrip.Checked = true;
                yStrip.Checked = true;
                yStrip.PerformClick();
            }
        }

        public void SelectYVariable()
        {
            // Both variance buttons are forced to checked before the X click is raised, so
            // xStrip_Click starts from a known state.
            if (xStrip != null && yStrip != null)
            {
                xStrip.Checked = true;
                yStrip.Checked = true;
                xStrip.PerformClick();
            }
        }

        /// <summary>
        /// Toggles X
        /// </summary>
        void xStrip_Click(object sender, EventArgs e)
        {
            // If both y and x are clicked => Change to X  in Both Explained and Residual
            if (xStrip.Checked && yStrip.Checked)
            {
                // With both buttons checked, the XY influence mode brings the 3D view to the front
                // with the current explained and validation settings. Other modes uncheck X, which
                // leaves Y as the only choice, disable mark-significance and redraw.
                if (plotTypeXYInfluence)
                {
                    custom3D.BringToFront();
                    custom3D.SetXYInfluenceSettings(explStrip.Checked, valStrip.Checked);
                    custom3D.SetInfluenceMatrix();
                }
                else
                {
                    xStrip.Checked = false;
                    if(markSigList != null)
                        strpMarkSig.Enabled = false;
                    ChangePlotColumns();
                }
            }
            // Otherwise, if x is unchecked back to normal XvsY Matrix
            else if (!xStrip.Checked && yStrip.Checked)
            {
                // With only Y checked, the Hotelling/Q mode switches to X. yMatrix becomes the
                // residual or explained X calibration-sample matrix depending on residualStrip. If
                // neither branch matches, for example when only X is already checked, the click
                // has no effect.
                if (plotTypeInfluenceXYHotT2AndQRes)
                {
                    xStrip.Checked = true;
                    yStrip.Checked = false;

                    if (residualStrip.Checked)
                    {
                        SetYAxisText("Residual X-variance");
                        yMatrix = resXCalSamp;
                    }
                    else
                    {
                        yMatrix = expXCalSamp;
                        SetYAxisText("Explained X-variance");
                    }
                    ChangePlotColumns();
                }
                else if (plotTypeXYInfluence)
                {
                    custom3D.BringToFront();
                    custom3D.SetXYInfluenceSettings(explStrip.Checked, valStrip.Checked);
                    custom3D.SetInfluenceMatrix();
                }
                else
                {
                    // X is checked again and mark-significance re-enabled, but only if its list
                    // exists.
                    xStrip.Checked = true;
                    if (markSigList != null)
                        strpMarkSig.Enabled = true;
                    ChangePlotColumns();
                }
            }
        }
        /// <summary>
        /// Toggles Y
        /// </summary>
        void yStrip_Click(object sender, EventArgs e)
        {
            // If both y and x are clicked => Change to X  in Both xplained and Residual
            if (yStrip.Checked && xStrip.Checked)
            {
                // This mirrors xStrip_Click: both checked leads to the 3D view or to Y being
                // unchecked.
                if (plotTypeXYInfluence)
                {
                    custom3D.BringToFront();
                    custom3D.SetXYInfluenceSettings(explStrip.Checked, valStrip.Checked);
                    custom3D.SetInfluenceMatrix();
                }
                else
                {
                    yStrip.Checked = false;
                    ChangePlotColumns();
                }
            }
            // Otherwise, if x is unchecked back to normal XvsY Matrix
            else if (!yStrip.Checked && xStrip.Checked)
            {
                // With only X checked, the Hotelling/Q mode switches to Y and picks the residual
                // or explained Y calibration-sample matrix.
                if (plotTypeInfluenceXYHotT2AndQRes)
                {
                    xStrip.Checked = false;
                    yStrip.Checked = true;

                    if (residualStrip.Checked)
                    {
                        SetYAxisText("Residual Y-variance");
                        yMatrix = resYCalSamp;
                    }
                    else
                    {
                        SetYAxisText("Explained Y-variance");
                        yMatrix = expYCalSamp;
                    }
                    ChangePlotColumns();
                }
                else if (plotTypeXYInfluence)
                {
                    custom3D.BringToFront();
                    custom3D.SetXYInfluenceSettings(explStrip.Checked, valStrip.Checked);
                    custom3D.SetInfluenceMatrix();
                }
                else
                {
                    yStrip.Checked = true;
                    ChangePlotColumns();
                }
            }
        }
        #endregion HotT2VsQRes

        #region CorrelationLoadings

        void CorrelationLoadings_OnClick(object sender, EventArgs e)
        {
            // sender is cast to the toggling button, and its current check state decides whether
            // correlation loadings are switched on or off.
            ToolStripButton button = sender as ToolStripButton;
            if (!button.Checked)
            {
                button.Checked = true;
                // Stability and correlation loadings exclude each other, so stability is disabled
                // while correlation loadings are shown.
                strpStability.Enabled = false;
                // The LPLS modes keep their matrices. The other modes swap in the
                // correlation-loading matrices, as an X/Y pair or as a single matrix.
                if (!plotTypeLPLS && !plotTypeLPLSCorr)
                {
                    if (plotTypeXYLoadings)
                    {
                        xMatrix = corrXLoadMatrix;
                        yMatrix = corrYLoadMatrix;
                        SetPlotTitle("Correlation Loadings (X and Y)");
                    }
                    else
                    {
                        matrixData = corrLoadMatrix;
                        SetPlotTitle("Correlation Loadings (X)");
                    }

                }
                // A unit circle from -1 to 1 on both axes is drawn. The inner circle uses d =
                // 0.5·√2 ≈ 0.7071, so d² = 0.5. Both shapes are kept in fields so they can be
                // removed when the button is switched off.
                corrEllipse = shp.AddEllipse(-1.0f, -1.0f, 1.0f, 1.0f, true);
                float d = 0.5f * (float)Math.Sqrt(2);
                corrEllipseHalf = shp.AddEllipse(-d, -d, d, d, true);

                ChangePlotColumns();
            }
            else
            {
                button.Checked = false;
                if (strpStability != null)
                {
                    // Stability is re-enabled only when rotated data exists, either one rotated
                    // matrix or both the X and Y rotated matrices.
                    if (rotatedMatrix != null || (rotatedXMatrix != null && rotatedYMatrix != null))
                    {
                        strpStability.Enabled = true;
                    }
                }
                if (!plotTypeLPLS && !plotTypeLPLSCorr)
                {
                    if (plotTypeXYLoadings)
                    {
                        xMatrix = loadXMatrix;
                        yMatrix = loadYMatrix;
                        SetPlotTitle("X- and Y-loadings");
                    }
                    else
                    {
                        matrixData = loadMatrix;
                        SetPlotTitle("X-loadings");
                    }
                }                                                         
                // Both circles added when correlation loadings were switched on are removed before
                // the redraw.
                shp.RemoveShape(corrEllipse);
                shp.RemoveShape(corrEllipseHalf);

                ChangePlotColumns();
            }
        }
        #endregion CorrelationLoadings

        #region HotellingT2Ellipse
        /// <summary>
        /// Toggles T2-elipse
        /// </summary>
        private void HotellingT2Ellipse_OnClick(object sender, EventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;
            if (!button.Checked)
            {
                button.Checked = true;
                // The extra combo box is usable only while the ellipse is switched on. The title
                // is "Scores" in both states.
                cmbExtra.Enabled = true;
                ChangePlotColumns();
                SetPlotTitle("Scores");
            }
            else
            {
                button.Checked = false;
                cmbExtra.Enabled = false;
                // The ellipse shape is removed only if one was created, then the plot is redrawn
                // without it.
                if (hotT2Ellipse != null)
                    shp.RemoveShape(hotT2Ellipse);
                ChangePlotColumns();
                SetPlotTitle("Scores");
            }
        }
        #endregion HotellingT2Ellipse

        #region Stability
        void strpStability_OnClick(object sender, EventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;
            if (!button.Checked)
            {
                button.Checked = true;
                // The correlation-loadings button is disabled while stability series are shown and
                // re-enabled when they are removed; it is null-checked because it may not exist.
                if (strpCorr != null)
                {
                    strpCorr.Enabled = false;
                }
                AddStabilitySeries();
            }
            else
            {
                button.Checked = false;
                RemoveStabilitySeries();
                if (strpCorr != null)
                {
                    strpCorr.Enabled = true;
                }
            }
            // The chart is repainted after either adding or removing the stability series.
            InvalidateChart();
        }
        #endregion Stability
        #endregion ToolStrips & EventHandlers

    }
        #endregion CustomScatterPlot
    }
