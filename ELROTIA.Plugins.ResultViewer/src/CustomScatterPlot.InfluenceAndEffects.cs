/*
 * Configures the scatter plot for several plot kinds: influence plots with or without limit
 * matrices, XY influence, residual versus scores, LPLS, and scatter effects. Each Set method
 * stores its matrices in shared fields and raises a plot-type flag. It then checks the matrix
 * dimensions and clears the chart when they fail, builds the toolbars once (guarded by
 * navigationToolbarCreated), refills the column combos and resets the toolbox to normal mode. In
 * scatter-effects mode, a range-parsing navigation combo decides which rows of yScatterMatrix
 * become yMatrix, and its event handlers replot through NavigationComboChange. Overrides for
 * marking points, X/Y stepping and range creation complete the class behaviour.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using C1.Win.C1FlexGrid;
using ELROTIA.Plugins.MatrixViewer;
using ELROTIA.Interfaces;
using C1.Win.C1Chart;

namespace ELROTIA.Plugins.ResultViewer
{
    public partial class CustomScatterPlot : FlexScatterPlot
    {
        #region Methods

        /// <summary>
        /// The flag and all five fields are assigned before validation, so a rejected call still
        /// leaves them pointing at the new matrices and the flag set. Only X and Y are checked;
        /// y1Matrix and the two limit matrices are stored as given.
        /// </summary>
        public void SetMatrixInfluenceHotT2AndQResLimit(IMatrix matrixX, IMatrix matrixY, IMatrix matrixY1, IMatrix matHotT2Lim, IMatrix matQResLim)
        {
            plotTypeInfluenceHotT2AndQRes = true;
            xMatrix = matrixX;
            yMatrix = matrixY;
            y1Matrix = matrixY1;
            hotT2Limit = matHotT2Lim;
            qResidualLimit = matQResLim;
            // Both X and Y must be two-dimensional; otherwise the series are cleared and both
            // header texts emptied, and the toolbars and combos keep their previous state.
            if (xMatrix == null || xMatrix.GetDimensionCount() != 2 || yMatrix == null || yMatrix.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            // CreateMenuAndToolbars runs on every call, while the block below runs only until
            // navigationToolbarCreated is set, so the strip items are removed and the extra
            // toolbar is created once per control.
            CreateMenuAndToolbars();
            if (!navigationToolbarCreated)
            {
                AddScatterPlotSpecifics();
                // The Y navigation items are removed from the strip and also disabled, so the Y
                // column can't be stepped from this plot.
                strpNavigate.Items.Remove(strpYNext);
                strpNavigate.Items.Remove(strpYPrev);
                strpNavigate.Items.Remove(cmbColumnY);
                
                cmbColumnY.Enabled = false;
                strpYNext.Enabled = false;
                strpYPrev.Enabled = false;
                navigationToolbarCreated = true;
                CreateAdditionalToolbar();
                // The cal/val options are switched off and disabled, and xStrip is left checked
                // before both side toggles are removed, so the plot stays on the X side with no
                // way to switch.
                calStrip.Checked = false;
                calStrip.Enabled = false;
                valStrip.Checked = false;
                valStrip.Enabled = false;
                xStrip.Checked = true;
                addToolbar.Items.Remove(xStrip);
                addToolbar.Items.Remove(yStrip);
            }
            // The combos are refilled on every call so they match the new matrices; the Y combo is
            // filled but kept disabled, so its first entry fixes the Y column.
            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();
            cmbColumnX.Enabled = true;
            cmbColumnY.Enabled = false;
            strpYNext.Enabled = false;
            strpYPrev.Enabled = false;
            FillCombo(xMatrix, cmbColumnX);
            FillCombo(yMatrix, cmbColumnY);
            // The Y selection is made only when the X combo has entries, and in both branches
            // index 0 is chosen.
            if (cmbColumnX.Items.Count > 0)
            {
                cmbColumnX.SelectedIndex = 0;
                if (cmbColumnY.Items.Count > 0)
                {
                    cmbColumnY.SelectedIndex = 0;
                }
                else
                {
                    cmbColumnY.SelectedIndex = 0;
                }
            }
            // The numeric grid is refreshed only when that view is active.
            if (strpNumerical.Checked)
            {
                SetNumericalGridData();
            }
            // Every setter in this file ends like this: toolbox reset, normal mode checked and
            // applied, then the regression, target and statistics items disabled if they exist.
            // The null checks are needed because those items may not have been created yet.
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();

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
        }

        /// <summary>
        /// sampLev becomes xMatrix, and the X-side residual and explained matrices double as
        /// yMatrix and y1Matrix. All four residual/explained matrices are also kept in their own
        /// fields. Only sampLev and resXCal are dimension-checked; the Y-side matrices and the
        /// limits are stored unchecked.
        /// </summary>
        public void SetMatrixInfluenceXYHotT2AndQResLimit(IMatrix sampLev, IMatrix resXCal, IMatrix expXCal, IMatrix resYCal, IMatrix expYCal, IMatrix matHotT2Lim, IMatrix matQResLim)
        {
            plotTypeInfluenceXYHotT2AndQRes = true;
            xMatrix = sampLev;
            resXCalSamp = resXCal;
            expXCalSamp = expXCal;
            resYCalSamp = resYCal;
            expYCalSamp = expYCal;
            hotT2Limit = matHotT2Lim;
            qResidualLimit = matQResLim;
            yMatrix = resXCal;
            y1Matrix = expXCal;
            if (xMatrix == null || xMatrix.GetDimensionCount() != 2 || yMatrix == null || yMatrix.GetDimensionCount() != 2)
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
                strpNavigate.Items.Remove(strpYNext);
                strpNavigate.Items.Remove(strpYPrev);
                strpNavigate.Items.Remove(cmbColumnY);
                cmbColumnY.Enabled = false;
                strpYNext.Enabled = false;
                strpYPrev.Enabled = false;
                navigationToolbarCreated = true;
                CreateAdditionalToolbar();
                calStrip.Checked = false;
                calStrip.Enabled = false;
                valStrip.Checked = false;
                valStrip.Enabled = false;
                xStrip.Checked = true;
                // Unlike the limit setter above, xStrip and yStrip stay on the toolbar, with X
                // checked and Y unchecked, so the user can toggle between them.
                yStrip.Checked = false;
            }
            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();
            cmbColumnX.Enabled = true;
            cmbColumnY.Enabled = false;
            strpYNext.Enabled = false;
            strpYPrev.Enabled = false;
            FillCombo(xMatrix, cmbColumnX);
            FillCombo(yMatrix, cmbColumnY);
            if (cmbColumnX.Items.Count > 0)
            {
                cmbColumnX.SelectedIndex = 0;
                if (cmbColumnY.Items.Count > 0)
                {
                    cmbColumnY.SelectedIndex = 0;
                }
                else
                {
                    cmbColumnY.SelectedIndex = 0;
                }
            }
            if (strpNumerical.Checked)
            {
                SetNumericalGridData();
            }
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();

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
        }

        /// <summary>
        /// matrixData is set to X only after validation passes, whereas SetMatrixXYInfluence
        /// assigns it before the check. Both of these setters turn on
        /// allowEvenlyDistributedSampleSelection.
        /// </summary>
        public void SetMatrix(IMatrix matrixX, IMatrix matrixY, IMatrix matrixY1)
        {
            plotTypeInfluence = true;
            xMatrix = matrixX;
            yMatrix = matrixY;
            y1Matrix = matrixY1;

            if (xMatrix == null || xMatrix.GetDimensionCount() != 2 || yMatrix == null || yMatrix.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            matrixData = xMatrix;

            allowEvenlyDistributedSampleSelection = true;
            CreateMenuAndToolbars();
            if (!navigationToolbarCreated)
            {
                AddScatterPlotSpecifics();
                strpNavigate.Items.Remove(strpYNext);
                strpNavigate.Items.Remove(strpYPrev);
                strpNavigate.Items.Remove(cmbColumnY);
                cmbColumnY.Enabled = false;
                strpYNext.Enabled = false;
                strpYPrev.Enabled = false;
                navigationToolbarCreated = true;
                CreateAdditionalToolbar();
                calStrip.Checked = false;
                calStrip.Enabled = false;
                valStrip.Checked = false;
                valStrip.Enabled = false;
                xStrip.Checked = true;
                addToolbar.Items.Remove(xStrip);
                addToolbar.Items.Remove(yStrip);
            }
            // The chart header is hidden here, while the two limit setters leave its visibility
            // unchanged.
            flexChart.Header.Visible = false;
            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();
            cmbColumnX.Enabled = true;
            cmbColumnY.Enabled = false;
            strpYNext.Enabled = false;
            strpYPrev.Enabled = false;
            FillCombo(xMatrix, cmbColumnX);
            FillCombo(yMatrix, cmbColumnY);
            if (cmbColumnX.Items.Count > 0)
            {
                cmbColumnX.SelectedIndex = 0;
                if (cmbColumnY.Items.Count > 0)
                {
                    cmbColumnY.SelectedIndex = 0;
                }
                else
                {
                    cmbColumnY.SelectedIndex = 0;
                }
            }
            if (strpNumerical.Checked)
            {
                SetNumericalGridData();
            }
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();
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
        }

        /// <summary>
        /// Here the Y navigation items and the cal/val options are left as AddScatterPlotSpecifics
        /// and CreateAdditionalToolbar set them. The combos' enabled states are not touched, so
        /// they keep whatever earlier calls left.
        /// </summary>
        public void SetMatrixXYInfluence(IMatrix matrixX, IMatrix matrixY, IMatrix matrixY1)
        {
            matrixData = matrixX;
            plotTypeXYInfluence = true;
            xMatrix = matrixX;
            yMatrix = matrixY;
            y1Matrix = matrixY1;

            if (xMatrix == null || xMatrix.GetDimensionCount() != 2 || yMatrix == null || yMatrix.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            allowEvenlyDistributedSampleSelection = true;
            CreateMenuAndToolbars();
            if (!navigationToolbarCreated)
            {
                AddScatterPlotSpecifics();
                navigationToolbarCreated = true;
                CreateAdditionalToolbar();
            }
            flexChart.Header.Visible = false;
            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();
            FillCombo(xMatrix, cmbColumnX);
            FillCombo(yMatrix, cmbColumnY);
            if (cmbColumnX.Items.Count > 0)
            {
                cmbColumnX.SelectedIndex = 0;
                if (cmbColumnY.Items.Count > 0)
                {
                    cmbColumnY.SelectedIndex = 0;
                }
                else
                {
                    cmbColumnY.SelectedIndex = 0;
                }
            }
            if (strpNumerical.Checked)
            {
                SetNumericalGridData();
            }
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();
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
        }

        /// <summary>
        /// After the base method, each index in markSigList is marked, and the chart is invalidated
        /// once rather than per point. Nothing is redrawn when the list is null or empty.
        /// </summary>
        public override void MarkSignificantXVars()
        {
            base.MarkSignificantXVars();
            if (markSigList != null && markSigList.Count > 0)
            {
                foreach (int i in markSigList)
                {
                    MarkPoint(i);
                }
                InvalidateChart();
            }
        }

        /// <summary>
        /// Sample outliers are marked by a single index, and variable outliers by position j in the
        /// array plus each index stored at that position.
        /// </summary>
        public override void MarkOutliers()
        {
            base.MarkOutliers();
            if (sampleOutlierList != null && sampleOutlierList.Count > 0)
            {
                foreach (int i in sampleOutlierList)
                {
                    MarkPoint(i);
                }
                InvalidateChart();
            }
            {
                // This bare block always runs, so variable outliers are processed and
                // InvokePointSelectedEvent fires even when there are no sample outliers.
                if (variableOutlierList != null)
                {
                    for (int j = 0; j < variableOutlierList.Length; j++)
                    {
                        // Null entries in variableOutlierList are skipped, so only some positions
                        // need a list.
                        if(variableOutlierList[j]!=null)
                        {
                            foreach(int i in variableOutlierList[j])
                            {
                                MarkPoint(j,i);
                            }
                        }
                    }
                    // Invalidation happens once after all variable outliers, and only when the
                    // array exists.
                    InvalidateChart();
                }
                InvokePointSelectedEvent();
            }
        }

        /// <summary>
        /// Overrides the base method to create a row range from the selected points.
        /// </summary>
        /// <returns>The created matrix range</returns>
        public override MatrixRangeAbstract CreateRange()
        {
            // Only the first selection list, selectedPoints[0], is turned into a range. Null is
            // returned when creation is disabled, there is no selection, that list is empty, or
            // the parser yields an empty string.
            if (!createRangeDisabled && selectedPoints != null)
            {
                if (selectedPoints[0].Count > 0)
                {
                    string rangeString = RangeParserControl.GetRangeString(selectedPoints[0]);
                    if (!string.IsNullOrEmpty(rangeString))
                    {
                        MatrixRangeAbstract range=new MatrixRowRange();
                        range.Name = "Rowset";
                        range.Range = rangeString;
                        // The flag passed with the event is true only when yStrip is checked and
                        // xStrip exists and is unchecked; a null xStrip gives false.
                        if (yStrip != null && yStrip.Checked && (xStrip != null && !xStrip.Checked ))
                            this.InvokeCreateRangeEvent(range,true);
                        else
                            this.InvokeCreateRangeEvent(range, false);

                        return range;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Fills a combo with one label per row of mat, taken from the first header set of
        /// dimension 1. A missing, null or empty header falls back to "R" plus the 1-based row
        /// number. Example: three REAL rows with headers {"A", "", null} give "A", "R2", "R3"; with
        /// no headers they give "R1", "R2", "R3".
        /// </summary>
        protected void FillComboRowHeaders(IMatrix mat, ToolStripComboBox cmb)
        {
            object[] headers = null;
            if (mat.GetHeaderCount(1) > 0)
            {
                headers = mat.GetHeaders(1, 0);
            }
            long rowsize = mat.GetSize(1);
            if (headers == null || headers.GetLength(0) == 0)
            {
                for (int i = 0; i < rowsize; i++)
                {
                    // REAL and TEXT matrices add every row. HYBRID matrices skip index i when
                    // GetColumnDataType(i) is BIT, so labels then no longer line up with row
                    // positions.
                    if (mat.GetDataType() == DataType.REAL 
                    || mat.GetDataType() == DataType.TEXT
                    || (mat.GetDataType() == DataType.HYBRID && mat.GetColumnDataType(i) != DataType.BIT))
                    {
                        cmb.Items.Add("R" + (i + 1).ToString());
                    }
                }
            }
            else
            {
                for (int i = 0; i < headers.GetLength(0); i++)
                {
                    if (mat.GetDataType() == DataType.REAL 
                    || mat.GetDataType() == DataType.TEXT 
                    || (mat.GetDataType() == DataType.HYBRID && mat.GetColumnDataType(i) != DataType.BIT))
                    {
                        if (headers[i] != null)
                        {
                            if (headers[i].ToString() != string.Empty)
                            {
                                cmb.Items.Add(headers[i].ToString());
                            }
                            else
                            {
                                cmb.Items.Add("R" + (i + 1).ToString());
                            }
                        }
                        else
                        {
                            cmb.Items.Add("R" + (i + 1).ToString());
                        }
                    }
                }
            }
            // "ALL" is appended only in range mode, and only when the combo holds exactly one item
            // per row. Every row must have been added into an empty combo. Example: three rows
            // give R1, R2, R3, ALL with MinValue 1 and MaxValue 3; a skipped BIT row leaves no
            // "ALL".
            if (RangeMode && cmbNavigate.Items.Count == rowsize)
            {
                cmbNavigate.Items.Add("ALL");
                cmbNavigate.MinValue = 1;
                cmbNavigate.MaxValue = (int)rowsize;
            }
        }


        /// <summary>
        /// In scatter-effects mode with navigation allowed, stepping back moves the navigation
        /// combo and stops at index 0. Otherwise the base X stepping is used.
        /// </summary>
        public override void XPrev()
        {
            if (allowNavigation && plotTypeScatterEffects)
            {
                if (cmbNavigate.SelectedIndex > 0)
                {
                    cmbNavigate.SelectedIndex -= 1;
                }

            }
            else
            {
                base.XPrev();
            }
        }

        /// <summary>
        /// Stepping forward stops at the last item, which in range mode is "ALL". The index change
        /// then replots through SelectedIndexChanged.
        /// </summary>
        public override void XNext()
        {
            if (allowNavigation && plotTypeScatterEffects)
            {
                if (cmbNavigate.Items.Count > cmbNavigate.SelectedIndex + 1)
                {
                    cmbNavigate.SelectedIndex += 1;
                }
            }
            else
            {
                base.XNext();
            }
        }

        /// <summary>
        /// Y stepping does nothing in scatter-effects mode; the rows shown there are chosen only
        /// through cmbNavigate.
        /// </summary>
        public override void YNext()
        {
            if (!plotTypeScatterEffects)
            {
                base.YNext();
            }
        }


        public override void YPrev()
        {
            if (!plotTypeScatterEffects)
            {
                base.YPrev();
            }
        }
        /// <summary>
        /// xMatrix and xScatterMatrix share the X matrix, and matrixData gets the Y matrix.
        /// yScatterMatrix is the source from which NavigationComboChange later builds yMatrix, so
        /// yMatrix is not set here.
        /// </summary>
        public void SetMatrixScatterEffects(IMatrix matrixX, IMatrix matrixY)
        {
            plotTypeScatterEffects = true;
            xScatterMatrix = matrixX;
            yScatterMatrix = matrixY;
            xMatrix = matrixX;
            matrixData = matrixY;
            if (xScatterMatrix == null || xScatterMatrix.GetDimensionCount() != 2 || yScatterMatrix == null || yScatterMatrix.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }

            CreateMenuAndToolbars();
            // RangeMode must be true before FillComboRowHeaders runs below, otherwise "ALL" is not
            // appended to the navigation combo.
            RangeMode = true;
            if (!navigationToolbarCreated)
            {
                // The navigation strip is rebuilt only once per control; later calls reuse the
                // existing cmbNavigate and its handlers.
                SetScatterEffectSpecifics();
                navigationToolbarCreated = true;
            }
            flexChart.Header.Visible = false;
            // Point labels in this mode show row numbers.
            showPointValueOption = (int)ShowPointValueOption.RowNumber;
            // Clearing first matters because FillComboRowHeaders appends "ALL" only when the item
            // count equals the row count.
            cmbNavigate.Items.Clear();
            FillComboRowHeaders(yScatterMatrix, cmbNavigate);
            if (cmbNavigate.Items.Count > 0)
            {
                // Moving from no selection to index 0 raises SelectedIndexChanged through the
                // handler wired in SetScatterEffectSpecifics. That builds yMatrix for row 1 and
                // plots it.
                cmbNavigate.SelectedIndex = 0;
            }
            
            if (strpNumerical.Checked)
            {
                SetNumericalGridData();
            }
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();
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
        }

        /// <summary>
        /// Replaces the navigation strip's items with back button, range combo and next button, in
        /// that order. cmbNavigate is created and wired here, so its handlers are attached once.
        /// </summary>
        private void SetScatterEffectSpecifics()
        {
            CreateNavigationToolStrip();
            strpNavigate.Items.Clear();
            strpNavigate.Items.Add(strpXback);
            cmbNavigate = new RangeParserToolBox();
            cmbNavigate.DropDownStyle = ComboBoxStyle.DropDown;
            cmbNavigate.Size = new System.Drawing.Size(20, 20);
            cmbNavigate.MouseEnter += new EventHandler(cmbNavigate_MouseEnter);
            cmbNavigate.MouseLeave += new EventHandler(cmbNavigate_MouseLeave);
            cmbNavigate.SelectedIndexChanged += new EventHandler(cmbNavigate_SelectedIndexChanged);
            cmbNavigate.DropDown += new System.EventHandler(cmbNavigate_DropDown);
            cmbNavigate.DropDownClosed += new System.EventHandler(cmbNavigate_DropDownClosed);
            cmbNavigate.Enter += new EventHandler(cmbNavigate_Enter);
            cmbNavigate.Leave += new EventHandler(cmbNavigate_Leave);
            cmbNavigate.TextChanged += new EventHandler(cmbNavigate_TextChanged);
            cmbNavigate.TextUpdate +=new EventHandler(cmbNavigate_TextUpdate);
            strpNavigate.Items.Add(cmbNavigate);
            strpNavigate.Items.Add(strpXnext);
            strpNavigate.GripStyle = ToolStripGripStyle.Visible;
            AllowNavigation(true);
            SetSelectionModes(true, true, true);
        }

        /// <summary>
        /// Enables the back and next buttons by position, picks a range string, wraps the chosen
        /// rows of yScatterMatrix as yMatrix, replots and retitles the X axis. Example with items
        /// R1, R2, R3, ALL: index 1 gives "2"; index 3 in range mode shows "ALL" and gives "1-3";
        /// typed "1-2" with no selection uses that text.
        /// </summary>
        private void NavigationComboChange()
        {        
            if (cmbNavigate.SelectedIndex == 0)
            {
                strpXback.Enabled = false;
                strpXnext.Enabled = true;
                // With a single item, the first is also the last, so both buttons end up disabled.
                if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1)
                {
                    strpXnext.Enabled = false;
                    cmbNavigate.DropDownStyle = ComboBoxStyle.DropDown;
                }
            }
            else if (cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1)
            {
                strpXback.Enabled = true;
                strpXnext.Enabled = false;
                // In range mode the last item is "ALL", so customRange is set and the text forced,
                // and the range below expands to every row.
                if (RangeMode)
                {
                    customRange = true;
                    cmbNavigate.Text = "ALL";
                    cmbNavigate.SelectAll();
                }
            }
            else if (cmbNavigate.SelectedIndex != -1)
            {
                strpXback.Enabled = true;
                strpXnext.Enabled = true;
                customRange = false;
            }
            string s;
            // customRange picks between the typed text and the 1-based position of the selected
            // item.
            if(customRange)
                s =cmbNavigate.Text;
            else
                s=(cmbNavigate.SelectedIndex + 1).ToString();
            // "ALL" overrides both sources and expands to 1 through the row count of
            // yScatterMatrix.
            if(cmbNavigate.Text == "ALL")
				s="1-"+yScatterMatrix.GetSize(1);
            yMatrix = new MatrixTransWrapper(yScatterMatrix, null, s);
            // yMatrix must be replaced before SetScatterEffectsData so the replot uses the new
            // rows.
            SetScatterEffectsData();
            // The axis title shows the combo text, prefixed by customXText when one is set.
            if (customXText == null)
            {
                flexChart.ChartArea.AxisX.Text = cmbNavigate.Text;
            }
            else
            {
                flexChart.ChartArea.AxisX.Text = customXText+"("+cmbNavigate.Text+")";
            }
        }

        /// <summary>
        /// Only typed text that matches no item (SelectedIndex -1) is handled. customRange is
        /// raised just for the NavigationComboChange call so the typed text is used as the range,
        /// then lowered again.
        /// </summary>
        private void cmbNavigate_TextUpdate(object sender, EventArgs e) 
        {
            if (cmbNavigate.SelectedIndex == -1)
            {
                customRange = true;
                // A parse failure is swallowed and activeList is cleared, so an unparsable entry
                // neither replots nor clears the plot.
                try
                {
                    activeList = cmbNavigate.GetRangeList();
                }
                catch { activeList = null; }
                if (activeList != null && activeList.Count > 0)
                {
                    NavigationComboChange();
                }
                customRange = false;
            }

        }

        /// <summary>
        /// Same steps as the TextUpdate handler; TextChanged also reports text changes that
        /// TextUpdate, which covers user edits only, doesn't.
        /// </summary>
        private void cmbNavigate_TextChanged(object sender, EventArgs e)
        {
            if (cmbNavigate.SelectedIndex == -1)
            {
                customRange = true;
                try
                {
                    activeList = cmbNavigate.GetRangeList();
                }
                catch { activeList = null; }
                if (activeList != null && activeList.Count > 0)
                {
                    NavigationComboChange();
                }
                customRange = false;
            }
        }


        /// <summary>
        /// customRange is set only when the text is "ALL", nothing is selected and -1 equals
        /// Items.Count - 1. Otherwise it's cleared so the selected position decides the range;
        /// NavigationComboChange re-enables it for the last item in range mode.
        /// </summary>
        private void cmbNavigate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbNavigate.Text == "ALL" && cmbNavigate.SelectedIndex == -1 && cmbNavigate.SelectedIndex == cmbNavigate.Items.Count - 1)
            {
                customRange = true;
            }
            else { customRange = false; }
            NavigationComboChange();
        }



        /// <summary>
        /// cmbFocused is set while the combo is dropped down, entered or hovered, and cleared by
        /// Leave and MouseLeave.
        /// </summary>
        private void cmbNavigate_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }



        private void cmbNavigate_DropDownClosed(object sender, EventArgs e)
        {
            // Focus moves back to the chart when the list closes, yet cmbFocused stays true until
            // Leave or MouseLeave clears it.
            flexChart.Focus();
            cmbFocused = true;
        }



        private void cmbNavigate_Leave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        private void cmbNavigate_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
            // Entering with no selection means the text is a typed range, so customRange is set.
            if (cmbNavigate.SelectedIndex == -1)
            {
                customRange = true;
            }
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
        /// Switches to XY influence and clears the plain influence flag, keeping chartCtrl in
        /// custom3D. xCheck and yCheck choose which side is checked; if both are true Y wins, and
        /// if neither is, the strips keep their previous check state.
        /// </summary>
        public void SetMatrixInfluence(IMatrix matrixX, IMatrix matrixY, IMatrix matrixY1, Custom3DScatterPlot chartCtrl, bool xCheck, bool yCheck)
        {
            flexChart.Focus();
            flexChart.BringToFront();
            plotTypeInfluence = false;
            plotTypeXYInfluence = true;
            this.custom3D = chartCtrl;
            xMatrix = matrixX;
            yMatrix = matrixY;
            y1Matrix = matrixY1;
            if (xMatrix == null || xMatrix.GetDimensionCount() != 2 || yMatrix == null || yMatrix.GetDimensionCount() != 2)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }

            this.CreateMenuAndToolbars();
            if (!navigationToolbarCreated)
            {
                AddScatterPlotSpecifics();
                strpYNext.Enabled = false;
                strpYPrev.Enabled = false;
            }
            // Both side toggles are shown and enabled and cal/val are hidden on every call,
            // whatever the toolbar state was.
            xStrip.Enabled = true;
            yStrip.Enabled = true;
            xStrip.Visible = true;
            yStrip.Visible = true;
            calStrip.Visible = false;
            valStrip.Visible = false;
            flexChart.Header.Visible = false;
            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();
            cmbColumnX.Enabled = true;
            cmbColumnY.Enabled = false;

            if (xCheck)
            {
                xStrip.Checked = true;
                yStrip.Checked = false;
            }
            // This check runs after xCheck, so Y overrides X when both flags are true.
            if (yCheck)
            {
                yStrip.Checked = true;
                xStrip.Checked = false;
            }

            FillCombo(xMatrix, cmbColumnX);
            FillCombo(yMatrix, cmbColumnY);
            // There's no else branch here, so an empty Y combo is left without a selection.
            if (cmbColumnX.Items.Count > 0)
            {
                cmbColumnX.SelectedIndex = 0;
                if (cmbColumnY.Items.Count > 0)
                {
                    cmbColumnY.SelectedIndex = 0;
                }

            }
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();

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
        }

        /// <summary>
        /// Residual versus scores needs a two-dimensional X but three-dimensional Y and Y1, and all
        /// three are checked. Both combos are enabled and filled through the three-argument
        /// FillCombo overload.
        /// </summary>
        public void SetMatrixyResvsScores(IMatrix matrixX, IMatrix matrixY, IMatrix matrixY1)
        {
            plotTypeyResvsScores = true;
            xMatrix = matrixX;
            yMatrix = matrixY;
            y1Matrix = matrixY1;
            if (xMatrix == null || xMatrix.GetDimensionCount() != 2 || yMatrix == null || yMatrix.GetDimensionCount() != 3 || y1Matrix == null || y1Matrix.GetDimensionCount() != 3)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            allowEvenlyDistributedSampleSelection = true;
            CreateMenuAndToolbars();
            if (!navigationToolbarCreated)
            {
                // Inside this block residualStrip starts enabled and checked, explStrip is
                // enabled, and the X/Y and cal/val toggles are hidden, so only the
                // residual/explained choice is offered.
                CreateAdditionalToolbar();
                AddScatterPlotSpecifics();
                strpYNext.Enabled = false;
                strpYPrev.Enabled = false;
                navigationToolbarCreated = true;
                CreateAdditionalToolbar();
                residualStrip.Enabled = true;
                residualStrip.Checked = true;
                xStrip.Visible = false;
                yStrip.Visible = false;
                residualStrip.Image = FlexPlotResources.yr_24;
                explStrip.Image = FlexPlotResources.sr_24;
                explStrip.Enabled = true;
                calStrip.Enabled = false;
                valStrip.Enabled = false;
                calStrip.Visible = false;
                valStrip.Visible = false;

            }
            flexChart.Header.Visible = false;
            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();
            cmbColumnX.Enabled = true;
            cmbColumnY.Enabled = true;

            FillCombo(xMatrix, cmbColumnX, 1);
            FillCombo(yMatrix, cmbColumnY, 1);
            if (cmbColumnX.Items.Count > 0)
            {
                cmbColumnX.SelectedIndex = 0;
                if (cmbColumnY.Items.Count > 0)
                {
                    cmbColumnY.SelectedIndex = 0;
                }
                else
                {
                    cmbColumnY.SelectedIndex = 0;
                }
            }
            // SetValueLabels runs after the combos have their first selection and before the
            // toolbox reset.
            SetValueLabels();
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();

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
        }

        /// <summary>
        /// matrixData and the LPLS-correlation flag are set before the single-matrix SetMatrix
        /// runs. strpCorr is enabled afterwards, so it ends enabled whatever SetMatrix did with it.
        /// </summary>
        public void SetMatrixLPLSCorrelation(IMatrix mat)
        {
            matrixData = mat;
            plotTypeLPLSCorr = true;
            SetMatrix(mat);
            strpCorr.Enabled = true;
        }

        /// <summary>
        /// Only the first matrix of the list feeds both combos and xMatrix. An empty list clears
        /// the chart and returns, leaving matList and the flag set. Unlike the other setters,
        /// CreateNavigationToolStrip runs on every call here.
        /// </summary>
        public void SetMatrixLPLS(List<IMatrix> listMat)
        {
            plotTypeLPLS = true;
            matList = listMat;
            xMatrix = matList.Count > 0 ? matList[0] : null;
            if (matList.Count == 0)
            {
                flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
                flexChart.Header.Text = string.Empty;
                plotProperties.header = string.Empty;
                return;
            }
            CreateMenuAndToolbars();
            CreateNavigationToolStrip();
            if (!navigationToolbarCreated)
            {
                AddScatterPlotSpecifics();
                // On first setup the stability option is disabled and correlation enabled.
                strpStability.Enabled = false;
                strpCorr.Enabled = true;
                navigationToolbarCreated = true;
            }
            cmbColumnX.Items.Clear();
            cmbColumnY.Items.Clear();
            cmbColumnX.Enabled = true;
            cmbColumnY.Enabled = true;
            FillCombo(matList[0], cmbColumnX);
            FillCombo(matList[0], cmbColumnY);
            // Y defaults to the second column when one exists so the first plot doesn't show a
            // column against itself. Example: three columns give X=0, Y=1; one column gives 0 for
            // both.
            if (cmbColumnX.Items.Count > 0)
            {
                cmbColumnX.SelectedIndex = 0;
                if (cmbColumnY.Items.Count > 1)
                {
                    cmbColumnY.SelectedIndex = 1;
                }
                else
                {
                    cmbColumnY.SelectedIndex = 0;
                }
            }
            ResetToolbox();
            strpNormal.Checked = true;
            Mode_Normal();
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
        }

        #endregion
    }
}
