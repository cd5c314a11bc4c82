/*
 * Sets up the line plot for several matrix results: regression coefficients, variable residuals,
 * predictions with deviation, residual and explained variance, Q residuals, Hotelling T2 and
 * leverage. Each SetMatrix method checks the matrix dimensions, and on bad input it clears the
 * chart and returns. Otherwise it stores the matrices in shared fields and sets plotType. It then
 * builds the navigation toolbar, and sometimes the second combo cmbExtra, fills the combos from
 * matrix headers, selects the first entries and draws with CombineAndSetMatrix. The back and next
 * buttons only move cmbNavigate.SelectedIndex, and its SelectedIndexChanged handler updates the
 * buttons and redraws. The combos' focus and mouse handlers keep the shared cmbFocused flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELROTIA.Interfaces;
using C1.Win.C1Chart;
using ELROTIA.Plugins.MatrixViewer;
using C1.Win.C1FlexGrid;

namespace ELROTIA.Plugins.ResultViewer
{
    using Color = System.Drawing.Color;

    public partial class CustomLinePlot : FlexLinePlot
    {
        #region "To Matrix"
       
        /// <summary>
        /// Takes a 2-D matrix. Both combos are filled from the headers of dimension 0, so they
        /// offer the same list of entries.
        /// </summary>
        public void SetMatrixMLRCoefficients(IMatrix xResidual)
        {
            // On bad input the series and header are cleared, but the stored matrices and plotType
            // are left as they were.
            if (xResidual == null || xResidual.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            
            this.eixMatrix = xResidual;
            this.matrixData = xResidual;
            this.plotType = PlotType.MLRBCoeffs; 

            // The navigation toolbar must exist before CreateExtraToolBar, which adds cmbExtra to
            // navToolbar, and before the combos are filled.
            CreateNavigationToolbar();
            CreateExtraToolBar();
            FillComboWithHeaders(eixMatrix, cmbNavigate, 0);
            FillComboWithHeaders(eixMatrix, cmbExtra, 0);
            // Setting SelectedIndex on a newly built combo fires its SelectedIndexChanged handler,
            // which already redraws. The explicit call below draws again once both combos have a
            // selection, and it also covers combos that stayed empty and fired no event.
            if (cmbNavigate.Items.Count > 0)
            {
                cmbNavigate.SelectedIndex = 0; 
            }
            if (cmbExtra.Items.Count > 0)
            {
                cmbExtra.SelectedIndex = 0;
            }
            CombineAndSetMatrix();
        }

        /// <summary>
        /// Builds a fresh cmbExtra and appends it, after a separator, to the current navToolbar.
        /// The caller must have run CreateNavigationToolbar first.
        /// </summary>
        private void CreateExtraToolBar()
        {
            this.cmbExtra = new ToolStripComboBox();
            this.cmbExtra.Size = new System.Drawing.Size(20, 20);
            this.cmbExtra.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.cmbExtra.AutoCompleteSource = AutoCompleteSource.ListItems;
            // DropDownList allows no free typing, so the text always matches a list entry.
            this.cmbExtra.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbExtra.MouseEnter += new System.EventHandler(this.cmbExtra_MouseEnter);
            this.cmbExtra.MouseLeave += new System.EventHandler(this.cmbExtra_MouseLeave);
            this.cmbExtra.SelectedIndexChanged += new System.EventHandler(this.cmbExtra_SelectedIndexChanged);
            this.cmbExtra.TextChanged += new System.EventHandler(this.cmbExtra_TextChanged);
            this.cmbExtra.DropDown += new System.EventHandler(this.cmbExtra_DropDown);
            this.cmbExtra.DropDownClosed += new System.EventHandler(this.cmbExtra_DropDownClosed);
            this.cmbExtra.Enter += new System.EventHandler(this.cmbExtra_Enter);
            this.cmbExtra.Leave += new System.EventHandler(this.cmbExtra_Leave);
            this.navToolbar.Items.Add(new ToolStripSeparator());
            this.navToolbar.Items.Add(cmbExtra);
        }

        /// <summary>
        /// Builds the navigation toolbar: suggested component, back, the component combo and next.
        /// The suggested-component button starts disabled until SetOptimalPCStatus decides.
        /// </summary>
        private void CreateNavigationToolbar()
        {
            // Each call makes a new ToolStrip and new controls and overwrites the fields that
            // referred to the old ones. Any cmbExtra added to the old toolbar is not carried over.
            navToolbar = new ToolStrip();
            navToolbar.GripStyle = ToolStripGripStyle.Hidden;

            strpOptPC = new ToolStripButton(null, FlexPlotResources.suggested_pc_24, new EventHandler(OptPC_OnClick));
            strpOptPC.ToolTipText = optimalPCToolTip;
            strpOptPC.MouseEnter += new EventHandler(strpOptPC_MouseEnter);
            strpOptPC.Name = "strpOptPC";
            strpOptPC.Enabled = false;
            navToolbar.Items.Add(strpOptPC);

            strpXback = new ToolStripButton(null, FlexPlotResources.ArrowLeft_24, new EventHandler(XBack_OnClick));
            strpXback.ToolTipText = "Previous";
            strpXback.Name = "sXBack";
            strpXback.Enabled = true;
            navToolbar.Items.Add(strpXback);

            // cmbNavigate takes its DropDownStyle directly, while cmbExtra sets it through its
            // ComboBox property.
            cmbNavigate = new RangeParserToolBox();
            cmbNavigate.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbNavigate.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbNavigate.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbNavigate.Size = new System.Drawing.Size(20, 20);
            cmbNavigate.MouseEnter += new EventHandler(cmbNavigate_MouseEnter);
            cmbNavigate.MouseLeave += new EventHandler(cmbNavigate_MouseLeave);
            cmbNavigate.SelectedIndexChanged += new EventHandler(cmbNavigate_SelectedIndexChanged);
            cmbNavigate.DropDown += new EventHandler(cmbNavigate_DropDown);
            cmbNavigate.DropDownClosed += new EventHandler(cmbNavigate_DropDownClosed);
            cmbNavigate.Enter += new EventHandler(cmbNavigate_Enter);
            cmbNavigate.Leave += new EventHandler(cmbNavigate_Leave);
            navToolbar.Items.Add(cmbNavigate);

            strpXnext = new ToolStripButton(null, FlexPlotResources.ArrowRight_24, new EventHandler(XNext_OnClick));
            strpXnext.ToolTipText = "Next";
            strpXnext.Name = "sXNext";
            strpXnext.Enabled = true;
            navToolbar.Items.Add(strpXnext);
        }

        /// <summary>
        /// Reads optimalPCToolTip again on every hover, so text changed after the button was built
        /// is still shown.
        /// </summary>
        private void strpOptPC_MouseEnter(object sender, EventArgs e)
        {
            strpOptPC.ToolTipText = optimalPCToolTip;
        }

        private void OptPC_OnClick(object sender, EventArgs e)
        {
            MoveToOptimalPC();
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
        /// Steps stop at the ends of the list. Changing SelectedIndex fires SelectedIndexChanged,
        /// which redraws.
        /// </summary>
        public override void XNext()
        {
            // If no item is selected (index -1) and the list is not empty, this moves to the first
            // item. With 5 items at index 4, the check 5 > 5 fails and the index stays put.
            if (cmbNavigate != null && cmbNavigate.Items.Count > cmbNavigate.SelectedIndex + 1)
            {
                cmbNavigate.SelectedIndex += 1;
            }
            // The base step runs whether or not the index moved.
            base.XNext();
        }

        public override void XBack()
        {
            // At index 0, or with nothing selected, the index is left unchanged.
            if (cmbNavigate != null && cmbNavigate.SelectedIndex > 0)
            {
                cmbNavigate.SelectedIndex -= 1;
            }
            base.XBack();
        }

        /// <summary>
        /// Redraws for the current combo selections. The plot types CombineAndSetMatrix has no
        /// branch for are drawn by their own routines.
        /// </summary>
        private void RedrawSelection()
        {
            // The plot types listed here skip CombineAndSetMatrix. Every other type, including
            // those set up in this file, goes through it.
            if (plotType == PlotType.PredInlier)
            {
                SetPredInlier();
            }
            else if (plotType == PlotType.MLRRegCoeffs)
            {
                SetMLRRegCoeffs();
            }
            else if (plotType == PlotType.DOEAnalysis)
            {
                SetDOEAnalysisEffects();
            }
            else if (plotType == PlotType.DOEMulComp)
            {
                SetMultipleComparison();
            }
            else
            {
                CombineAndSetMatrix();
            }
        }

        private void cmbNavigate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With a single item, index 0 is both first and last, so both buttons end up disabled.
            // With 3 items at index 1, both stay enabled.
            if (cmbNavigate.SelectedIndex == 0)
            {
                strpXback.Enabled = false;
                strpXnext.Enabled = true;
                if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1)
                {
                    strpXnext.Enabled = false;
                }
            }
            else if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1)
            {
                strpXback.Enabled = true;
                strpXnext.Enabled = false;
            }
            else
            {
                strpXback.Enabled = true;
                strpXnext.Enabled = true;
            }
            // A picked item is plotted by its index, not as a typed range.
            customRange = false;
            RedrawSelection();
            // The suggested-component button state is refreshed after each redraw for the new
            // selection.
            SetOptimalPCStatus();
        }

        private void cmbNavigate_DropDown(object sender, EventArgs e)
        {
            // cmbFocused is true while a combo has focus, is open or is under the mouse. Leave and
            // MouseLeave clear it.
            cmbFocused = true;
        }

        private void cmbNavigate_DropDownClosed(object sender, EventArgs e)
        {
            // Focus returns to the chart after the list closes, while cmbFocused stays set.
            flexChart.Focus();
            // Moving focus to the chart can raise the combo's Leave handler, which clears the
            // flag. Setting it again after Focus keeps it true.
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

        /// <summary>
        /// The loading-weights cmbExtra only shows the column range that SetLoadingWeights refills
        /// on every redraw, so it does not redraw again.
        /// </summary>
        private void cmbExtra_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (plotType != PlotType.LoadingWeights)
            {
                RedrawSelection();
            }
        }

        /// <summary>
        /// cmbExtra is a drop-down list, so every text change comes with a selection change, which
        /// SelectedIndexChanged handles.
        /// </summary>
        private void cmbExtra_TextChanged(object sender, EventArgs e)
        {
        }

        private void cmbExtra_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        private void cmbExtra_DropDownClosed(object sender, EventArgs e)
        {
            // Same focus handling as for cmbNavigate, so both combos drive the one shared flag.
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

        /// <summary>
        /// Acts only for regression coefficients with uncertainty limits loaded and a selected item
        /// that is not the last one in cmbNavigate. Otherwise the call does nothing, and the menu
        /// check is not changed.
        /// </summary>
        public override void ShowUncertaintyLimit(bool status)
        {
            if (plotType == PlotType.RegCoEff && uncertLimMatrix != null && cmbNavigate.SelectedIndex >= 0 && cmbNavigate.SelectedIndex != cmbNavigate.Items.Count - 1)
            {
                if (status==true)
                {
                    mnuUncertLimit.Checked = true; 

                    // The limit lines are drawn first, and then the Y range is widened to take in
                    // the coefficient values.
                    this.DrawHighLowlineBWCoeffs();

                    if (matrixData != null && matrixData.GetSize(0) > 0)
                    {
                        // Seeds min and max with element (0,0), then scans the rest of row 0 and
                        // skips NaN cells. With one column the loop does not run, and min and max
                        // both equal the first element.
                        float max = (float)Convert.ToDouble(matrixData.GetElement(0, 0));
                        float min = max;
                        float temp;

                        // The scan walks the columns of row 0.
                        long columnCount = matrixData.GetSize(1);

                        for (int x = 1; x < columnCount; x++)
                        {
                            if (matrixData.IsNAN(0, x)==false)
                            {
                                temp = (float)Convert.ToDouble(matrixData.GetElement(0, x));
                                if (temp > max) max = temp;
                                if (temp < min) min = temp;
                            }
                        }
                        // The axis bounds only grow outward. Example: row 0 = [2, -1, NaN, 5] with
                        // axisYMin 0 and axisYMax 3 gives min -1 and max 5, so the bounds become
                        // -1 and 5.
                        if (axisYMin > min) axisYMin = min;
                        if (axisYMax < max) axisYMax = max;
                    }
                    ResetToAutoScale(); 
                }
                else
                {
                    mnuUncertLimit.Checked = false;
                    // Turning the limits off removes the drawn shapes and drops any custom X and Y
                    // range, so the rescale covers the whole plot.
                    this.shp.ClearShapes();
                    this.customXMinMax = false;
                    this.customYMinMax = false;
                    this.ResetToAutoScale(); 
                }
            }
        }

        /// <summary>
        /// Uses "B0" as the label for the intercept position on the X axis.
        /// </summary>
        public void SetMatrixRegCoEff(IMatrix regCoEff, List<int> sigXList)
        {
            SetMatrixRegCoEff(regCoEff, sigXList, "B0");
        }

        /// <summary>
        /// Takes a 3-D coefficient matrix. cmbNavigate lists the headers of dimension 2 and
        /// cmbExtra those of dimension 1.
        /// </summary>
        public void SetMatrixRegCoEff(IMatrix regCoEff, List<int> sigXList, string b0label)
        {
            if (regCoEff == null || regCoEff.GetDimensionCount() != 3)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            // Variable selection and range mode are turned on before the toolbars are built.
            this.SetVariableSelectionMode(true);

            this.regCoEffMatrix = regCoEff;
            this.xAxisB0Label = b0label;
            this.matrixData = regCoEffMatrix;
            this.markSigList = sigXList;
            this.plotType = PlotType.RegCoEff;
            this.RangeMode = true;
            CreateNavigationToolbar();
            this.CreateMenuAndToolbars();
            this.AddLinePlotSpecifics();
            
            flexChart.Header.Visible = false;
            // Builds cmbExtra with the same setup as CreateExtraToolBar, after the menus and
            // line-plot specifics are added.
            this.cmbExtra = new ToolStripComboBox();
            this.cmbExtra.Size = new System.Drawing.Size(20, 20);
            this.cmbExtra.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.cmbExtra.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbExtra.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbExtra.MouseEnter += new System.EventHandler(this.cmbExtra_MouseEnter);
            this.cmbExtra.MouseLeave += new System.EventHandler(this.cmbExtra_MouseLeave);
            this.cmbExtra.SelectedIndexChanged += new System.EventHandler(this.cmbExtra_SelectedIndexChanged);
            this.cmbExtra.TextChanged += new System.EventHandler(this.cmbExtra_TextChanged);
            this.cmbExtra.DropDown += new System.EventHandler(this.cmbExtra_DropDown);
            this.cmbExtra.DropDownClosed += new System.EventHandler(this.cmbExtra_DropDownClosed);
            this.cmbExtra.Enter += new System.EventHandler(this.cmbExtra_Enter);
            this.cmbExtra.Leave += new System.EventHandler(this.cmbExtra_Leave);
            navToolbar.Items.Add(new ToolStripSeparator());
            navToolbar.Items.Add(cmbExtra);

            // The navigation combo is filled before cmbExtra, so selecting its first item redraws
            // while cmbExtra still has no selection. The final CombineAndSetMatrix draws with both
            // combos set.
            this.FillComboWithHeaders(this.regCoEffMatrix, this.cmbNavigate, 2);
            this.FillComboWithHeaders(this.regCoEffMatrix, this.cmbExtra, 1);
            if (this.cmbNavigate.Items.Count > 0)
            {
                this.cmbNavigate.SelectedIndex = 0;
            }
            if (this.cmbExtra.Items.Count  > 0)
            {
                this.cmbExtra.SelectedIndex = 0;
            }
            CombineAndSetMatrix();
            // The mark-significant button is enabled whenever a list was passed. With an empty
            // list, MarkSignificantXVars then marks nothing.
            if (this.markSigList != null)
            {
                this.strpMarkSig.Enabled = true;
            }
        }

        /// <summary>
        /// Takes a 3-D residual matrix and uses the same combo layout as SetMatrixRegCoEff:
        /// dimension 2 for navigation and dimension 1 for cmbExtra.
        /// </summary>
        public void SetMatrixPCAVarResiduals(IMatrix xResidual)
        {
            if (xResidual == null || xResidual.GetDimensionCount() != 3)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            this.eixMatrix = xResidual;
            this.matrixData = xResidual;
            this.plotType = PlotType.VarRes;
            // Lets the plot offer evenly distributed sample selection for this plot type.
            this.allowEvenlyDistributedSampleSelection = true;
            CreateNavigationToolbar();
            this.cmbExtra = new ToolStripComboBox();
            this.cmbExtra.Size = new System.Drawing.Size(20, 20);
            this.cmbExtra.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.cmbExtra.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbExtra.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbExtra.MouseEnter += new System.EventHandler(this.cmbExtra_MouseEnter);
            this.cmbExtra.MouseLeave += new System.EventHandler(this.cmbExtra_MouseLeave);
            this.cmbExtra.SelectedIndexChanged += new System.EventHandler(this.cmbExtra_SelectedIndexChanged);
            this.cmbExtra.TextChanged += new System.EventHandler(this.cmbExtra_TextChanged);
            this.cmbExtra.DropDown += new System.EventHandler(this.cmbExtra_DropDown);
            this.cmbExtra.DropDownClosed += new System.EventHandler(this.cmbExtra_DropDownClosed);
            this.cmbExtra.Enter += new System.EventHandler(this.cmbExtra_Enter);
            this.cmbExtra.Leave += new System.EventHandler(this.cmbExtra_Leave);
            navToolbar.Items.Add(new ToolStripSeparator());
            navToolbar.Items.Add(cmbExtra);
            this.FillComboWithHeaders(this.eixMatrix, this.cmbNavigate, 2);
            this.FillComboWithHeaders(this.eixMatrix, this.cmbExtra, 1);
            if (this.cmbNavigate.Items.Count > 0)
            {
                this.cmbNavigate.SelectedIndex = 0;
            }
            if (this.cmbExtra.Items.Count > 0)
            {
                this.cmbExtra.SelectedIndex = 0;
            }
            CombineAndSetMatrix();

        }

        public override void MarkSignificantXVars()
        {
            // Marks each listed variable index, then invalidates the chart once after the loop. A
            // null or empty list leaves the chart untouched.
            if (markSigList != null && markSigList.Count > 0)
            {
                foreach (int sigVar in markSigList)
                {
                    this.MarkPoint(sigVar);
                }
                this.InvalidateChart();
            }
        }

        // Marks Outliers - See ChartBase.cs or SampleOutlierList for details.
        public override void MarkOutliers()
        {
            // The base marking runs first. Sample outliers are then marked, followed by the
            // variable outliers.
            base.MarkOutliers();
            if (this.sampleOutlierList != null && this.sampleOutlierList.Count > 0)
            {
                foreach (int sampleIndex in this.sampleOutlierList)
                {
                    this.MarkPoint(sampleIndex);
                }
                this.InvalidateChart();
            }
            if (this.variableOutlierList!= null)
            {
                // Only the first entry of variableOutlierList is marked. The chart is invalidated
                // whenever the list is non-null, even if that entry is null.
                if (this.variableOutlierList[0] != null)
                foreach (int varIndex  in this.variableOutlierList[0])
                {
                    this.MarkPoint(varIndex);
                }
                this.InvalidateChart();
            }
            // The point-selected event is raised on every call, even when nothing was marked.
            this.InvokePointSelectedEvent();
        }

        public void SetPredWithDev()
        {
            // Nothing is drawn until both combos have a selection. Old shapes are cleared only
            // after this check passes.
            if (this.cmbExtra.SelectedIndex < 0 || this.cmbNavigate.SelectedIndex < 0)
                return;
            this.shp.ClearShapes();
            double minDev = double.MaxValue;
            double maxDev = double.MinValue;
            // yPredMatrix and yDevMatrix are read as (sample, cmbExtra index, cmbNavigate index).
            // predDiagnosis is read as (cmbNavigate index, 0, cmbExtra index).
            int samples = (int)this.yPredMatrix.GetSize(0);
            int vars = (int)this.yPredMatrix.GetSize(1);
            // The X range runs from -1 to the sample count, leaving one unit of margin on each
            // side of samples 0 to samples-1.
            this.SetXAxisMinMax(-1, samples);
            double dotDelta = 0.2;
            for (int i = 0; i < samples; i++)
            {
                double pred = Convert.ToDouble(this.yPredMatrix.GetElement(i, this.cmbExtra.SelectedIndex, this.cmbNavigate.SelectedIndex));
                double dev = Convert.ToDouble(this.yDevMatrix.GetElement(i, this.cmbExtra.SelectedIndex, this.cmbNavigate.SelectedIndex));
                double min = pred - dev;
                double max = pred + dev;
                if (max > maxDev)
                    maxDev = max;
                if (min < minDev)
                    minDev = min;
                // For each sample, a red tick marks the prediction and a blue box spans pred-dev
                // to pred+dev, each 2*dotDelta wide. Example: i=3, pred=10, dev=2 gives a box from
                // x 2.8 to 3.2 and y 8 to 12, with the tick at y 10.
                this.shp.AddLine((float)(i - dotDelta), (float)pred, (float)(i + dotDelta), (float)pred, Pens.Red, true);
                this.shp.AddLine((float)(i - dotDelta), (float)min, (float)(i + dotDelta), (float)min, Pens.Blue, true);
                this.shp.AddLine((float)(i - dotDelta), (float)max, (float)(i + dotDelta), (float)max, Pens.Blue, true);
                this.shp.AddLine((float)(i - dotDelta), (float)min, (float)(i - dotDelta), (float)max, Pens.Blue, true);
                this.shp.AddLine((float)(i + dotDelta), (float)min, (float)(i + dotDelta), (float)max, Pens.Blue, true);
                if (this.predDiagnosis != null)
                {
                    // When diagnosis data is present, a red vertical line at x=i runs from pred
                    // minus to pred plus this value. It does not feed into minDev or maxDev.
                    double niKli = Convert.ToDouble(this.predDiagnosis.GetElement(this.cmbNavigate.SelectedIndex, 0, this.cmbExtra.SelectedIndex));
                    double pkli = pred + niKli;
                    double mkli = pred - niKli;
                    this.shp.AddLine((float)i, (float)mkli, (float)i, (float)pkli, Pens.Red, true);
                }
            }

            // The Y range is scaled from the box extremes. Example: minDev 8 and maxDev 12 give
            // 7.2 to 13.2.
            this.SetYAxisMinMax(0.9 * minDev, 1.1 * maxDev);
            // The numerical grid is refilled only while the numerical view is switched on.
            if (this.strpNumerical != null && this.strpNumerical.Checked)
            {
                this.SetNumericalGridData();
            }
        }

        /// <summary>
        /// Shows the component navigation by default.
        /// </summary>
        public void SetMatrixPredWithDev(IMatrix yPred, IMatrix yDev, IMatrix predDiag, string modeltype)
        {
            SetMatrixPredWithDev(yPred, yDev, predDiag, modeltype, true);
        }

        /// <summary>
        /// Only yPred and yDev are checked. predDiag may be null, and SetPredWithDev then skips the
        /// diagnosis lines.
        /// </summary>
        public void SetMatrixPredWithDev(IMatrix yPred, IMatrix yDev, IMatrix predDiag, string modeltype, bool showPC)
        {
            if (yPred == null || yPred.GetDimensionCount() != 3 || yDev == null || yDev.GetDimensionCount()!=3)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            this.yPredMatrix = yPred;
            this.yDevMatrix = yDev;
            this.predDiagnosis = predDiag;
            this.matrixData = yPred;
            // SetMatrix gets a 2 by 2 matrix whose elements are all set to 1, with headers "1" and
            // "2" on both dimensions. Its points are then hidden, and matrixData is pointed back
            // at yPredMatrix. SetPredWithDev draws the predictions as shapes.
            Matrix fakeMat = new Matrix("temp", DataType.FLOAT, new long[] { 2, 2 });
            int count = 1;
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                    fakeMat.SetElement(Convert.ToDouble(count), i, j);
            }
            fakeMat.SetHeaderCount(0, 1);
            fakeMat.SetHeaderCount(1, 1);
            fakeMat.SetHeader(0, 0, 0, "1");
            fakeMat.SetHeader(0, 0, 1, "2");
            fakeMat.SetHeader(1, 0, 0, "1");
            fakeMat.SetHeader(1, 0, 1, "2");
            this.plotType = PlotType.PredWithDev;
            this.SetMatrix(fakeMat);            
            this.SetAllPointsVisible(false);
            matrixData = yPredMatrix;
            CreateMenuAndToolbars();
            AddLinePlotSpecifics();
            // Point selection, sample grouping, range creation and navigation are all turned off
            // for this plot.
            this.SetSelectionModes(false, false,false); //selection mode
            mnuContSampleGroup.Enabled = false;
            this.DisableCreateRange();
            this.AllowNavigation(false);
            CreateNavigationToolbar();
            cmbExtra = new ToolStripComboBox();
            cmbExtra.Size = new System.Drawing.Size(20, 20);
            cmbExtra.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbExtra.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbExtra.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbExtra.MouseEnter += new System.EventHandler(this.cmbExtra_MouseEnter);
            cmbExtra.MouseLeave += new System.EventHandler(this.cmbExtra_MouseLeave);
            cmbExtra.SelectedIndexChanged += new System.EventHandler(this.cmbExtra_SelectedIndexChanged);
            cmbExtra.TextChanged += new System.EventHandler(this.cmbExtra_TextChanged);
            cmbExtra.DropDown += new System.EventHandler(this.cmbExtra_DropDown);
            cmbExtra.DropDownClosed += new System.EventHandler(this.cmbExtra_DropDownClosed);
            this.cmbExtra.Enter += new System.EventHandler(this.cmbExtra_Enter);
            this.cmbExtra.Leave += new System.EventHandler(this.cmbExtra_Leave);
            navToolbar.Items.Add(new ToolStripSeparator());
            navToolbar.Items.Add(cmbExtra);
            // For a "pls" model type, matched without regard to case, the navigation entries are
            // built with the "Factor-" argument.
            if (modeltype != null && modeltype.Equals("pls", StringComparison.CurrentCultureIgnoreCase))
            {
                FillComboWithHeaders(yPredMatrix, cmbNavigate, 2, "Factor-");
            }
            else
            {
                FillComboWithHeaders(yPredMatrix, cmbNavigate, 2);
            }
            FillComboWithHeaders(yPredMatrix, cmbExtra, 1);
            if (cmbNavigate.Items.Count > 0)
            {
                cmbNavigate.SelectedIndex = 0;
            }
            if (cmbExtra.Items.Count > 0)
            {
                cmbExtra.SelectedIndex = 0;
            }

            CombineAndSetMatrix();
            this.SetXAxisLabel();

            // Without components, the optimal-PC button, the navigation combo and the arrows are
            // taken off the toolbar. cmbNavigate still keeps index 0, so SetPredWithDev keeps
            // reading the first slice of dimension 2.
            if (showPC == false)
            {
                navToolbar.Items.Remove(this.strpOptPC);
                navToolbar.Items.Remove(this.cmbNavigate);
                navToolbar.Items.Remove(this.strpXback);
                navToolbar.Items.Remove(this.strpXnext);
            }
        }

        /// <summary>
        /// Takes two 2-D matrices. resTot becomes matrixData and expTot becomes matrix1. No
        /// navigation toolbar is built for this plot type.
        /// </summary>
        public void SetMatrixPCAResExpTot(IMatrix resTot, IMatrix expTot)
        {
            if (resTot == null || resTot.GetDimensionCount() != 2 || expTot==null || expTot.GetDimensionCount()!=2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            this.resXTotMatrix = resTot;
            this.expXTotMatrix = expTot;
            this.matrixData = resTot;
            this.matrix1 = expTot;
            this.plotType = PlotType.ResExpTot;
            this.CreateTotCalValXYExpResToolbar();
            xStrip.Visible = false;
            yStrip.Visible = false;
            // Explained variance is shown first, and the total strip is unchecked and disabled.
            residualStrip.Checked = false;
            explStrip.Checked = true; 
            this.xStrip.Visible = false; 
            this.yStrip.Visible = false;
            this.totStrip.Checked = false;
            this.totStrip.Enabled = false;
            CombineAndSetMatrix(); 
        }

        /// <summary>
        /// Only resTot and expTot are checked. The two projection matrices are stored as they are
        /// passed.
        /// </summary>
        public void SetMatrixProjResExpTot(IMatrix resTot, IMatrix expTot, IMatrix resxtotproj, IMatrix expxtotproj )
        {
            if (resTot == null || resTot.GetDimensionCount() != 2 || expTot == null || expTot.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            this.resXTotMatrix = resTot;
            this.expXTotMatrix = expTot;
            this.resXTotProj = resxtotproj;
            this.expXTotProj = expxtotproj; 
            this.matrixData = resTot;
            this.matrix1 = expTot;
            this.plotType = PlotType.ProjResExpTot;
            this.CreateTotCalValXYExpResToolbar();
            // Residuals are shown first here. cmbExtra is disabled, so it must already exist when
            // this line runs.
            this.residualStrip.Checked = true; 
            explStrip.Checked = false; 
            this.xStrip.Visible = false;
            this.yStrip.Visible = false;
            this.totStrip.Checked = false;
            this.totStrip.Enabled = false;
            this.cmbExtra.Enabled = false; 
            CombineAndSetMatrix(); 
        }

        /// <summary>
        /// All four calibration and validation matrices must be 2-D. qRes is not checked and is
        /// stored in the same field that SetMatrixQResidualLimit uses.
        /// </summary>
        public void SetMatrixPCAResExpSampQRes(IMatrix resCal, IMatrix resVal, IMatrix expCal, IMatrix expVal, IMatrix qRes)
        {
            if (resCal == null || resCal.GetDimensionCount() != 2 || resVal == null || resVal.GetDimensionCount() != 2 ||
                expCal == null || expCal.GetDimensionCount() != 2 || expVal == null || expVal.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            this.resXCalMatrix = resCal;
            this.resXValMatrix = resVal;
            this.expXCalMatrix = expCal;
            this.expXValMatrix = expVal;
            this.qResidualLimit = qRes; 
            this.matrixData = expXCalMatrix;
            this.matrix1 = expXValMatrix;
            this.plotType = PlotType.ResExpSampQRes; 
            this.CreateTotCalValXYExpResToolbar();
            this.xStrip.Visible = false;
            this.yStrip.Visible = false;
            this.residualStrip.Checked = true;
            this.explStrip.Checked = false;
            // The navigation toolbar is built after the total/cal/val toolbar. Navigation then
            // follows the dimension 0 headers of the explained calibration matrix.
            this.CreateNavigationToolbar();
            this.AllowNavigation(true);
            this.FillComboWithHeaders(expXCalMatrix, cmbNavigate, 0);
            if (cmbNavigate.Items.Count > 0)
            {
                cmbNavigate.SelectedIndex = 0;
            }
            this.totStrip.Checked = false;
            this.totStrip.Enabled = false;
            CombineAndSetMatrix();
        }

        /// <summary>
        /// Same setup as SetMatrixPCAResExpSampQRes, but without a Q residual limit and with evenly
        /// distributed sample selection allowed.
        /// </summary>
        public void SetMatrixPCAResExpSamp(IMatrix resCal, IMatrix resVal, IMatrix expCal, IMatrix expVal)
        {
            if (resCal == null || resCal.GetDimensionCount() != 2 || resVal == null || resVal.GetDimensionCount() != 2 ||
                expCal == null || expCal.GetDimensionCount() != 2 || expVal == null || expVal.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            this.resXCalMatrix = resCal;
            this.resXValMatrix = resVal;
            this.expXCalMatrix = expCal;
            this.expXValMatrix = expVal;
            this.matrixData = expXCalMatrix;
            this.matrix1 = expXValMatrix;
            this.allowEvenlyDistributedSampleSelection = true; 
            this.plotType = PlotType.ResExpSamp; 
            this.CreateTotCalValXYExpResToolbar();
            this.xStrip.Visible = false;
            this.yStrip.Visible = false;
            this.residualStrip.Checked = true;
            this.explStrip.Checked = false;
            CreateNavigationToolbar();
            this.AllowNavigation(true);
            this.FillComboWithHeaders(expXCalMatrix, cmbNavigate, 0);
            if (cmbNavigate.Items.Count > 0)
            {
                cmbNavigate.SelectedIndex = 0;
            }
           
            this.totStrip.Checked = false;
            this.totStrip.Enabled = false;
            CombineAndSetMatrix();
        }

        /// <summary>
        /// Reads six entries by position before any check, so matList must hold at least six items.
        /// The fields are assigned even when the dimension check then fails.
        /// </summary>
        public void SetMatrixProjResExpSamp(List <IMatrix> matList)
        {
            resXCalMatrix = matList[0];
            resXValMatrix = matList[1];
            expXCalMatrix = matList[2];
            expXValMatrix = matList[3];
            resXCalSampProj =matList[4];
            expXcalSampProj = matList[5]; 
            
            // Only the residual and explained calibration matrices are checked.
            if (resXCalMatrix == null || resXCalMatrix.GetDimensionCount() != 2 ||
                expXCalMatrix == null || expXCalMatrix.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            this.matrixData = expXCalMatrix;
            this.matrix1 = expXValMatrix;
            this.plotType = PlotType.ProjResExpSamp; 
            this.CreateTotCalValXYExpResToolbar();
            this.xStrip.Visible = false;
            this.yStrip.Visible = false;
            this.residualStrip.Checked = true;
            this.explStrip.Checked = false;

            // cmbExtra is hidden if one already exists.
            if (this.cmbExtra != null)
            {
                this.cmbExtra.Visible = false;
            }
            CreateNavigationToolbar();
            this.AllowNavigation(true);
            // Navigation here follows the dimension 0 headers of the projected explained matrix,
            // not expXCalMatrix.
            this.FillComboWithHeaders(expXcalSampProj, cmbNavigate, 0);
            if (cmbNavigate.Items.Count > 0)
            {
                cmbNavigate.SelectedIndex = 0;
            }

            this.totStrip.Checked = false;
            this.totStrip.Enabled = false;
            CombineAndSetMatrix();


        }

        /// <summary>
        /// Only mat is checked. The limit matrix may be null.
        /// </summary>
        public void SetMatrixQResidualLimit(IMatrix mat, IMatrix matLim)
        {
            if (mat == null || mat.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            this.qResidualMatrix = mat;
            this.qResidualLimit = matLim; 
            this.matrixData = mat;
            this.plotType = PlotType.QResLim;
            CreateNavigationToolbar();
            this.FillComboWithHeaders(qResidualMatrix, cmbNavigate, 0);
            if (cmbNavigate.Items.Count > 0)
            {
                cmbNavigate.SelectedIndex = 0;
            }
            CombineAndSetMatrix();
        }

        /// <summary>
        /// The same matrix is stored as both levMatrix and hotT2Matrix.
        /// </summary>
        public void SetMatrixPCAHotellingT2(IMatrix mat, IMatrix matLim)
        {
            if (mat == null || mat.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            this.levMatrix = mat;
            this.matrixData = mat;
            this.hotT2Matrix = mat; 
            this.hotLimMatrix = matLim;
            this.plotType = PlotType.HotellingT2;
            this.CreateNavigationToolbar();
            this.allowEvenlyDistributedSampleSelection = true;
            cmbExtra = new ToolStripComboBox();
            cmbExtra.Size = new System.Drawing.Size(20, 20);
            cmbExtra.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbExtra.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbExtra.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbExtra.MouseEnter += new System.EventHandler(this.cmbExtra_MouseEnter);
            cmbExtra.MouseLeave += new System.EventHandler(this.cmbExtra_MouseLeave);
            cmbExtra.SelectedIndexChanged += new System.EventHandler(this.cmbExtra_SelectedIndexChanged);
            cmbExtra.TextChanged += new System.EventHandler(this.cmbExtra_TextChanged);
            cmbExtra.DropDown += new System.EventHandler(this.cmbExtra_DropDown);
            cmbExtra.DropDownClosed += new System.EventHandler(this.cmbExtra_DropDownClosed);
            this.cmbExtra.Enter += new System.EventHandler(this.cmbExtra_Enter);
            this.cmbExtra.Leave += new System.EventHandler(this.cmbExtra_Leave);
            navToolbar.Items.Add(new ToolStripSeparator());
            navToolbar.Items.Add(cmbExtra);
            // cmbExtra holds fixed limit labels here instead of matrix headers.
            cmbExtra.Items.Add("0.1%");
            cmbExtra.Items.Add("0.5%");
            cmbExtra.Items.Add("1%");
            cmbExtra.Items.Add("5%");
            cmbExtra.Items.Add("10%");
            cmbExtra.Items.Add("25%");
            FillComboWithHeaders(hotT2Matrix, cmbNavigate, 0);
            if (cmbNavigate.Items.Count > 0)
            {
                cmbNavigate.SelectedIndex = 0;
            }
            // The fourth entry, "5%", is the default. Selecting it fires
            // cmbExtra_SelectedIndexChanged, which redraws before the explicit call below.
            cmbExtra.SelectedIndex = 3;
            CombineAndSetMatrix();
        }

        /// <summary>
        /// Takes a 2-D leverage matrix, navigated by its dimension 0 headers, with range mode and
        /// evenly distributed sample selection turned on.
        /// </summary>
        public void SetMatrixPCALeverage(IMatrix mat)
        {
            if (mat == null || mat.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                this.plotProperties.header = string.Empty;
                return;
            }
            this.levMatrix = mat;
            this.matrixData = mat;
            this.plotType = PlotType.Leverage;
            this.RangeMode = true;
            this.allowEvenlyDistributedSampleSelection = true;
            CreateNavigationToolbar();
            FillComboWithHeaders(levMatrix, cmbNavigate, 0);
            if (cmbNavigate.Items.Count > 0)
            {
                cmbNavigate.SelectedIndex = 0;
            }
            // The Y axis is made visible before the first draw.
            this.ShowYAxis(true); 
            CombineAndSetMatrix();
        }

        #endregion

    }
}
