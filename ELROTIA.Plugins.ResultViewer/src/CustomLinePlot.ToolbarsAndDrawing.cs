/*
 * Lets the Source toolbar choose which matrix feeds the plot, and adds per-plot-type overlays,
 * tooltips, axis labels, toolbar order and axis scaling on top of FlexLinePlot. Each toolbar click
 * first updates the Checked state of its paired buttons. For the XY residual plots it then refills
 * cmbNavigate and cmbExtra from the matching matrix, and it always ends in CombineAndSetMatrix,
 * with the X/Y clicks also calling ResetToAutoScale. DoPaint draws limit lines after the base
 * chart, reading the limit matrices at the indices selected in cmbNavigate and cmbExtra.
 * ResetToAutoScale reads the same indices to stretch the Y axis so those lines fall inside it. The
 * firstPaint flag ties the two together, so the first paint of a limit plot rescales once.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Drawing;
using System.Windows.Forms;

using C1.Win.C1Chart;

using ELROTIA.Plugins.MatrixViewer;
using ELROTIA.Interfaces;


namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Plot for Result viewer ELROTIA
    /// </summary>
    public partial class CustomLinePlot:FlexLinePlot
    {
        #region classToolbarEqp
        /// <summary>
        /// Explained and residual work as a pair: checking one unchecks the other, and clicking the
        /// button that is already checked does nothing, so exactly one of the two stays checked.
        /// For SampResXY and VarResXY both combos are rebuilt from fiyMatrix. cmbNavigate is filled
        /// with argument 2, and cmbExtra with 0 for SampResXY or 1 for VarResXY.
        /// </summary>
        private void explStrip_Click(object sender, EventArgs e)
        {
            if (!explStrip.Checked)
            {
                explStrip.Checked = true;
                residualStrip.Checked = false;
                if (plotType == PlotType.SampResXY || plotType == PlotType.VarResXY)
                {
                    // Both combos are emptied before the refill, so the new header list replaces
                    // the old one instead of being added to it.
                    cmbNavigate.Items.Clear();
                    cmbExtra.Items.Clear();

                    FillComboWithHeaders(this.fiyMatrix,this.cmbNavigate,2);
                    if (plotType == PlotType.SampResXY)
                    {
                        FillComboWithHeaders(this.fiyMatrix, this.cmbExtra,0); 
                    }
                    else if (plotType == PlotType.VarResXY)
                    {
                        FillComboWithHeaders(this.fiyMatrix, this.cmbExtra, 1); 
                    }
                    
                    // An item is selected only when the fill produced one. An empty combo keeps
                    // SelectedIndex at -1, which the limit-line and rescaling code treat as
                    // "nothing selected".
                    if (cmbNavigate.Items.Count > 0)
                    {
                        cmbNavigate.SelectedIndex = 0;
                    }
                    if (cmbExtra.Items.Count > 0)
                    {
                        cmbExtra.SelectedIndex = 0;
                    }
                }
                // Called for every plot type, not only the XY residual ones, so the new
                // explained/residual choice always reaches the plotted data.
                CombineAndSetMatrix();
            }
        }

        /// <summary>
        /// X and Y are a pair like explained/residual: checking X unchecks Y, and a click on an
        /// already checked X does nothing. For the XY residual plots the combos are rebuilt from
        /// eixMatrix, and the explained/residual buttons are hidden; yStrip_Click shows them again.
        /// Other plot types keep their combos, apart from the PLS loadings and XYRMSEP special
        /// cases in the else branch.
        /// </summary>
        private void xStrip_Click(object sender, EventArgs e)
        {
            if (!xStrip.Checked)
            {
                xStrip.Checked = true;
                yStrip.Checked = false;
                if (plotType == PlotType.SampResXY || plotType == PlotType.VarResXY)
                {
                    cmbNavigate.Items.Clear();
                    cmbExtra.Items.Clear();

                    FillComboWithHeaders(this.eixMatrix, this.cmbNavigate, 2);
                    if (plotType == PlotType.SampResXY)
                    {
                        FillComboWithHeaders(this.eixMatrix, this.cmbExtra, 0);
                    }
                    else if (plotType == PlotType.VarResXY)
                    {
                        FillComboWithHeaders(this.eixMatrix, this.cmbExtra, 1);
                    }

                    if (cmbNavigate.Items.Count > 0)
                    {
                        cmbNavigate.SelectedIndex = 0;
                    }
                    if (cmbExtra.Items.Count > 0)
                    {
                        cmbExtra.SelectedIndex = 0;
                    }
                    // Hiding explained/residual here while yStrip_Click makes them visible means
                    // that pair is only offered while the Y source is active on these plots.
                    explStrip.Visible = false;
                    residualStrip.Visible = false;
                }
                else
                {
                    if (plotType == PlotType.PLSLoadings || plotType == PlotType.PLSLoadingsWeights)
                    {
                        // For PLS loadings with nothing selected in the navigation combo,
                        // customRange is set before the matrix is recombined.
                        if (cmbNavigate != null && cmbNavigate.Items.Count >= 0 && cmbNavigate.SelectedIndex == -1)
                        {
                            customRange = true;
                        }
                    }
                    // In range mode the XYRMSEP navigation combo is refilled from expXValMatrix
                    // with the "C" argument, and the last entry is selected rather than the first.
                    // The Y branch does the same with expYValMatrix.
                    if (plotType == PlotType.XYRMSEP && cmbNavigate != null && RangeMode)
                    {
                        cmbNavigate.Items.Clear();
                        FillComboWithHeaders(expXValMatrix, this.cmbNavigate, 0, "C");
                        if (cmbNavigate.Items.Count > 0)
                        {
                            cmbNavigate.SelectedIndex = cmbNavigate.Items.Count - 1;
                        }
                    }
                }
                // Rescaling follows the recombination because the X and Y sources can have quite
                // different value ranges, and the old axis limits would no longer fit.
                CombineAndSetMatrix();
                ResetToAutoScale();
            }
        }

        /// <summary>
        /// Mirror of xStrip_Click for the Y source. For the XY residual plots the combos are first
        /// filled from fiyMatrix and the explained/residual buttons are shown. If residual is
        /// already checked, the combos are rebuilt a second time from studentResMatrix.
        /// </summary>
        private void yStrip_Click(object sender, EventArgs e)
        {
            if (!yStrip.Checked)
            {
                yStrip.Checked = true;
                xStrip.Checked = false;
                if (plotType == PlotType.SampResXY || plotType == PlotType.VarResXY)
                {
                    cmbNavigate.Items.Clear();
                    cmbExtra.Items.Clear();

                    FillComboWithHeaders(this.fiyMatrix, this.cmbNavigate, 2);
                    if (plotType == PlotType.SampResXY)
                    {
                        FillComboWithHeaders(this.fiyMatrix, this.cmbExtra, 0);
                    }
                    else if (plotType == PlotType.VarResXY)
                    {
                        FillComboWithHeaders(this.fiyMatrix, this.cmbExtra, 1);
                    }
                    explStrip.Visible = true;
                    residualStrip.Visible = true;
                    // When residual is checked, the fiyMatrix headers just added are discarded.
                    // Both combos are cleared again and take their headers from studentResMatrix
                    // with the same 2 / 0 / 1 arguments.
                    if (residualStrip.Checked)
                    {
                        if (plotType == PlotType.SampResXY || plotType == PlotType.VarResXY)
                        {
                            cmbNavigate.Items.Clear();
                            cmbExtra.Items.Clear();

                            FillComboWithHeaders(this.studentResMatrix, this.cmbNavigate, 2);
                            if (plotType == PlotType.SampResXY)
                            {
                                FillComboWithHeaders(this.studentResMatrix, this.cmbExtra, 0);
                            }
                            else if (plotType == PlotType.VarResXY)
                            {
                                FillComboWithHeaders(this.studentResMatrix, this.cmbExtra, 1);
                            }
                        }
                    }
                    // Selection happens after the optional studentResMatrix refill, so index 0
                    // always refers to the list that ends up in the combo.
                    if (cmbNavigate.Items.Count > 0)
                    {
                        cmbNavigate.SelectedIndex = 0;
                    }
                    if (cmbExtra.Items.Count > 0)
                    {
                        cmbExtra.SelectedIndex = 0;
                    }
                }
                else
                {
                    if (plotType == PlotType.PLSLoadings || plotType == PlotType.PLSLoadingsWeights)
                    {
                        if (cmbNavigate != null && cmbNavigate.Items.Count >= 0 && cmbNavigate.SelectedIndex == -1)
                        {
                            customRange = true;
                        }
                    }
                    if (plotType == PlotType.XYRMSEP && cmbNavigate != null && RangeMode)
                    {
                        cmbNavigate.Items.Clear();
                        // Same range-mode rule as in xStrip_Click, but the headers come from
                        // expYValMatrix. The last item is selected, for example index 4 when five
                        // headers were added.
                        FillComboWithHeaders(expYValMatrix, this.cmbNavigate, 0, "C");
                        if (cmbNavigate.Items.Count > 0)
                        {
                            cmbNavigate.SelectedIndex = cmbNavigate.Items.Count - 1;
                        }
                    }
                }
                CombineAndSetMatrix();
                ResetToAutoScale();
            }
        }

        /// <summary>
        /// Total is an independent toggle: every click flips it and recombines, with no pairing to
        /// calibration or validation.
        /// </summary>
        private void totStrip_Click(object sender, EventArgs e)
        {
            this.totStrip.Checked = !totStrip.Checked;
            CombineAndSetMatrix();
        }

        /// <summary>
        /// Calibration can be unchecked only while validation is checked, and checked again only
        /// while validation is checked. valStrip_Click applies the same rule the other way round.
        /// Starting from both checked, unchecking calibration and then clicking validation does
        /// nothing, so at least one of the two always stays checked.
        /// </summary>
        private void calStrip_Click(object sender, EventArgs e)
        {
            if (calStrip.Checked && valStrip.Checked)
            {
                calStrip.Checked = false;
                CombineAndSetMatrix();
            }
            else if (!calStrip.Checked && valStrip.Checked)
            {
                calStrip.Checked = true;
                CombineAndSetMatrix();
            }
        }

        /// <summary>
        /// Mirror of calStrip_Click. Validation is unchecked only if calibration remains checked,
        /// and a click when calibration is off and validation is on is ignored.
        /// </summary>
        private void valStrip_Click(object sender, EventArgs e)
        {
            if (valStrip.Checked && calStrip.Checked)
            {
                valStrip.Checked = false;
                CombineAndSetMatrix();
            }
            else if (!valStrip.Checked && calStrip.Checked)
            {
                valStrip.Checked = true;
                CombineAndSetMatrix();
            }
        }

        /// <summary>
        /// Same rule as explStrip_Click: checking residual unchecks explained.
        /// </summary>
        private void residualStrip_Click(object sender, EventArgs e)
        {
            // Unlike explStrip_Click, this click does not refill cmbNavigate or cmbExtra. It only
            // swaps the check marks and recombines the matrix.
            if (!residualStrip.Checked)
            {
                residualStrip.Checked = true;
                explStrip.Checked = false;
                CombineAndSetMatrix();
            }
        }

        /// <summary>
        /// Builds the Source toolbar: total, calibration, validation, X/Y, explained/residual and
        /// the extra combo. The default view is calibration and validation, X, residuals, no
        /// total; X and Y start disabled, and callers show, hide or enable what their plot uses.
        /// </summary>
        private void CreateTotCalValXYExpResToolbar()
        {
            // The grip is hidden here, but GetToolBars later names this strip "Source" and makes
            // its grip visible before handing it out.
            addToolbar = new ToolStrip();
            addToolbar.GripStyle = ToolStripGripStyle.Hidden;

            // Total is the only text button in this strip; the others use bitmaps from
            // FlexPlotResources.
            totStrip = new ToolStripButton("Total");
            totStrip.ToolTipText = "Total";
            totStrip.Name = "strpTot";
            totStrip.Click += new EventHandler(totStrip_Click);
            totStrip.Checked = false;
            addToolbar.Items.Add(totStrip);

            calStrip = new ToolStripButton();
            calStrip.Image = FlexPlotResources.cal.ToBitmap();
            calStrip.ToolTipText = "Calibration";
            calStrip.Name = "strpCal";
            calStrip.Click += new EventHandler(calStrip_Click);
            // Calibration and validation both start checked, which is the state the click handlers
            // need so that either one can be unchecked first.
            calStrip.Checked = true;
            addToolbar.Items.Add(calStrip);

            valStrip = new ToolStripButton();
            valStrip.Image = FlexPlotResources.val.ToBitmap();
            valStrip.ToolTipText = "Validation";
            valStrip.Name = "strpVal";
            valStrip.Click += new EventHandler(valStrip_Click);
            valStrip.Checked = true;
            addToolbar.Items.Add(valStrip);

            addToolbar.Items.Add(new ToolStripSeparator());

            xStrip = new ToolStripButton();
            xStrip.Image = FlexPlotResources.X_16.ToBitmap();
            xStrip.ToolTipText = "X-Variables";
            xStrip.Name = "strpX";
            xStrip.Click += new EventHandler(xStrip_Click);
            xStrip.Checked = true;
            // X and Y start disabled. Their click handlers still assume one of the pair is
            // checked, which is why X starts checked.
            xStrip.Enabled = false;
            addToolbar.Items.Add(xStrip);

            yStrip = new ToolStripButton();
            yStrip.Image = FlexPlotResources.Y_16.ToBitmap();
            yStrip.ToolTipText = "Y-Variables";
            yStrip.Name = "strpY";
            yStrip.Click += new EventHandler(yStrip_Click);
            yStrip.Checked = false;
            yStrip.Enabled = false;
            addToolbar.Items.Add(yStrip);

            addToolbar.Items.Add(new ToolStripSeparator());

            explStrip = new ToolStripButton();
            explStrip.Image = FlexPlotResources.E_16.ToBitmap();
            explStrip.ToolTipText = "Explained Variance";
            explStrip.Name = "strpEx";
            explStrip.Click += new EventHandler(explStrip_Click);
            explStrip.Checked = false;
            addToolbar.Items.Add(explStrip);

            residualStrip = new ToolStripButton();
            residualStrip.Image = FlexPlotResources.R_16.ToBitmap();
            residualStrip.ToolTipText = "Residual Variance";
            residualStrip.Name = "strpRv";
            residualStrip.Click += new EventHandler(residualStrip_Click);
            // Residual starts checked and explained unchecked, matching the pairing rule enforced
            // by the two click handlers.
            residualStrip.Checked = true;
            addToolbar.Items.Add(residualStrip);

            cmbExtra = new ToolStripComboBox();
            cmbExtra.Size = new System.Drawing.Size(20, 20);
            // DropDownList stops free typing, so the combo's SelectedIndex always points at one of
            // the filled headers or is -1.
            cmbExtra.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbExtra.MouseEnter += new EventHandler(cmbExtra_MouseEnter);
            cmbExtra.MouseLeave += new EventHandler(cmbExtra_MouseLeave);
            cmbExtra.SelectedIndexChanged += new EventHandler(cmbExtra_SelectedIndexChanged);
            cmbExtra.TextChanged += new EventHandler(cmbExtra_TextChanged);
            cmbExtra.DropDown += new EventHandler(cmbExtra_DropDown);
            cmbExtra.DropDownClosed += new EventHandler(cmbExtra_DropDownClosed);
            cmbExtra.Enter += new EventHandler(cmbExtra_Enter);
            cmbExtra.Leave += new EventHandler(cmbExtra_Leave);
            addToolbar.Items.Add(cmbExtra);
        }
        #endregion

        #region Methodos
        /// <summary>
        /// DoPaint
        /// </summary>
        /// <param name="g">g</param>
        protected override void DoPaint(Graphics g)
        {
            // The base chart is painted first so that the limit lines, p-value lines and labels
            // drawn below end up on top of it.
            base.DoPaint(g);

            // Hotelling T2 plots get their limit line. On the first paint only, ResetToAutoScale
            // runs so the Y axis is stretched to include that limit. Clearing firstPaint stops
            // later paints from rescaling again.
            if (plotType == PlotType.HotellingT2)
            {
                this.DrawHotellingT2LimitLine(g);
                if (firstPaint)
                {
                    this.ResetToAutoScale();
                    firstPaint = false;
                }
            }
            // These four plot types share the inlier / Q-residual limit line. firstPaint is the
            // same flag as above, so whichever branch runs first clears it.
            if (plotType == PlotType.PredInlier ||
                plotType == PlotType.ResExpSampQRes ||
                plotType == PlotType.PLSResExpSamp ||
                plotType == PlotType.QResLim)
            {
                this.DrawInlierLimitLine(g);
                if (firstPaint)
                {
                    this.ResetToAutoScale();
                    firstPaint = false;
                }
            }
            if (plotType == PlotType.ModDistance)
            {
                // Only modType 1 gets the modeling power line and the one-time rescale. Other
                // ModDistance variants paint without either.
                if (this.modType == 1)
                {
                    this.DrawModelPowerLine(g);
                    if (firstPaint)
                    {
                        this.ResetToAutoScale();
                        firstPaint = false;
                    }
                }
            }
            // p-value lines are independent of plot type and depend only on the flag set through
            // ShowPValueLines.
            if (this.showPValueLines)
            {
                DrawPValueLines(g);
            }
            // Labels are drawn last, above all lines.
            this.DrawLabel(g);
        }

        /// <summary>
        /// Draws a red horizontal line at data Y = val across the current X axis range, the way
        /// FlexCNDPlot draws its lines.
        /// </summary>
        private void DrawLimitLine(Graphics g, double val)
        {
            // The two ends of the line are the data points (AxisX.Min, val) and (AxisX.Max, val),
            // converted to pixels through the first chart group. The line therefore always spans
            // the current X range, however the chart is zoomed.
            int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            flexChart.ChartGroups[0].DataCoordToCoord(flexChart.ChartArea.AxisX.Min, val, ref x1, ref y1);
            flexChart.ChartGroups[0].DataCoordToCoord(flexChart.ChartArea.AxisX.Max, val, ref x2, ref y2);
            // Any exception from DrawLine is swallowed, so one failed line does not stop the rest
            // of DoPaint.
            try
            {
                g.DrawLine(Pens.Red, x1, y1, x2, y2);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The Hotelling T2 limit for the level in cmbExtra (row) and the component in cmbNavigate
        /// (column), read as ResetToAutoScale reads it.
        /// </summary>
        private void DrawHotellingT2LimitLine(Graphics g)
        {
            // The line is drawn only when the Hotelling limit matrix exists and both combos have a
            // selection.
            if (hotLimMatrix != null && cmbExtra != null && cmbExtra.SelectedIndex >= 0 && cmbNavigate != null && cmbNavigate.SelectedIndex >= 0)
            {
                // Row is the cmbExtra index and column the cmbNavigate index. With cmbExtra at 1
                // and cmbNavigate at 2, the limit is element [1, 2].
                DrawLimitLine(g, Convert.ToDouble(hotLimMatrix.GetElement(new long[] { cmbExtra.SelectedIndex, cmbNavigate.SelectedIndex })));
            }
        }

        /// <summary>
        /// The inlier limit (PredInlier, row = component) or the Q-residual limit (other plot
        /// types, column = component) for the component in cmbNavigate, as ResetToAutoScale reads
        /// them.
        /// </summary>
        private void DrawInlierLimitLine(Graphics g)
        {
            // Without a navigation selection there is no component to read a limit for, so nothing
            // is drawn.
            if (cmbNavigate == null || cmbNavigate.SelectedIndex < 0)
            {
                return;
            }
            if (plotType == PlotType.PredInlier)
            {
                if (inlierLimitMatrix != null)
                {
                    // The PredInlier limit is read from column 0 of the selected row. With
                    // component index 3 that is element [3, 0].
                    DrawLimitLine(g, Convert.ToDouble(inlierLimitMatrix.GetElement(new long[] { cmbNavigate.SelectedIndex, 0 })));
                }
            }
            else if (qResidualLimit != null)
            {
                // Q-residual limits are stored the other way round, in row 0 with one column per
                // component: component 3 reads [0, 3].
                DrawLimitLine(g, Convert.ToDouble(qResidualLimit.GetElement(new long[] { 0, cmbNavigate.SelectedIndex })));
            }
        }

        /// <summary>
        /// Modeling power line at 0.3, the usual rule of thumb below which a variable counts as
        /// of little importance to the model.
        /// </summary>
        private void DrawModelPowerLine(Graphics g)
        {
            DrawLimitLine(g, 0.3);
        }

        /// <summary>
        /// p-value lines at the 5% and 1% significance levels.
        /// </summary>
        private void DrawPValueLines(Graphics g)
        {
            // Both values go through DrawLimitLine, so they are red and span the X range. They
            // only show when 0.05 and 0.01 lie inside the Y axis range.
            DrawLimitLine(g, 0.05);
            DrawLimitLine(g, 0.01);
        }

        /// <summary>
        /// Turns the p-value lines on or off and repaints.
        /// </summary>
        public void ShowPValueLines(bool show)
        {
            // The flag is only read in DoPaint, so the chart is invalidated to get the change
            // painted.
            showPValueLines = show;
            InvalidateChart();
        }

        #region createRangeEvent
        /// <summary>
        /// CreateRange
        /// </summary>
        /// <returns>retval (MatrixRangeAbstract)</returns>
        public override MatrixRangeAbstract CreateRange()
        {
            // A range is built only when creation is not disabled and the first selection set
            // holds at least one point. Only selectedPoints[0] is used. If RangeParserControl
            // returns null for the points, no event fires and null is returned.
            if (!this.createRangeDisabled && this.selectedPoints != null && this.selectedPoints[0].Count > 0)
            {
                string str = RangeParserControl.GetRangeString(this.selectedPoints[0]);
                if (str != null)
                {
                    MatrixRangeAbstract r = new MatrixRowRange();
                    r.Name = "Rowset";
                    r.Range = str;
                    // The event's flag is true only when the Y source button is checked and the X
                    // one is not. If either button is null, or X is checked, false is passed.
                    if (this.yStrip != null && this.yStrip.Checked && this.xStrip != null && this.xStrip.Checked == false)
                    {
                        this.InvokeCreateRangeEvent(r, true);
                    }
                    else
                    {
                        this.InvokeCreateRangeEvent(r, false);
                    }
                    return r;
                }
            }
            return null;
        }
        #endregion
       
        /// <summary>
        /// SetTooltip
        /// </summary>
        /// <param name="pt">pt</param>
        protected override void SetTooltip(Point pt)
        {
            // DOE analysis and DOE multiple-comparison plots build their own tooltip text. Every
            // other plot type falls back to the base tooltip, passing false as its second
            // argument. A tooltip is only built while no drawing or selection mode is active.
            if (plotType == PlotType.DOEAnalysis)
            {
                if (tooltipVisible && !drawMode && !oneByOneSelection && !rectangleSelection)
                {
                    int x, y, s;
                    x = y = s = 0;
                    tooltipStr = new StringBuilder();
                    // CoordToDataIndex returns the nearest series in x, the point within it in y,
                    // and the pixel distance in s. The check s <= 6 limits the tooltip to points
                    // within six pixels of the cursor.
                    if (flexChart.ChartGroups[0].CoordToDataIndex(pt.X, pt.Y, CoordinateFocusEnum.XandYCoord, ref x, ref y, ref s))
                    {
                        if (s <= 6)
                        {
                            string sampleName = null;
                            int index = cmbNavigate.SelectedIndex;
                            // When the header list starts with "B0", the combo index is shifted by
                            // one so it skips that entry. With headers B0, A, B and combo index 0,
                            // the header used is "A".
                            if (headers[0].ToString() == "B0")
                            {
                                index++;
                            }
                            string header = headers[index].ToString();
                            XPeriment.Variable var;
                            string[] levelNames;
                            System.Collections.ArrayList levelValues;
                            // A header longer than one character is mapped through
                            // getEffectFromFactor, and its level name is picked by the series
                            // index x. A one-character header picks its level by the point index y
                            // instead.
                            if (header.Length > 1)
                            {
                                if (header != "B0")
                                {
                                    header = XPeriment.Analyzis.Anova.getEffectFromFactor(header);
                                    var = des.getVariable(header);
                                    levelNames = var.getLevelNames();
                                    levelValues = var.getLevels();
                                    if (levelNames != null)
                                    {
                                        sampleName = levelNames[x];
                                    }
                                    else
                                    {
                                        sampleName = levelValues[x].ToString();
                                    }
                                    header = header + " (" + des.getVariableName(header) + ")";
                                }
                            }
                            else
                            {
                               // Categorical single factors show the level name, or the level
                               // value if there are no names. Continuous ones map y to Low, Center
                               // or High.
                               XPeriment.LevelType lvltype = des.getVariable(header).getLeveltype();
                               if (lvltype == XPeriment.LevelType.Categorical)
                               {
                                   levelNames = des.getVariable(header).getLevelNames();
                                   levelValues = des.getVariable(header).getLevels();
                                   if (levelNames != null)
                                   {
                                       sampleName = levelNames[y];
                                   }
                                   else
                                   {
                                       sampleName = levelValues[y].ToString();
                                   }
                               }
                               else
                               {
                                  if (y == 0)
                                   {
                                       sampleName = "Low";
                                   }
                                   else if (y == 1)
                                   {
                                       // With no center points (cenCount 0) the second position is
                                       // the high level, so y = 1 reads "High". With center points
                                       // it reads "Center", and "High" moves to y = 2.
                                       if (cenCount == 0)
                                       {
                                           sampleName = "High";
                                       }
                                       else
                                       {
                                           sampleName = "Center";
                                       }
                                   }
                                   else if (y == 2)
                                   {
                                       sampleName = "High";
                                   }
                                   header = header + " (" + des.getVariableName(header) + ")";
                               }
                            }
                            // The value is read from the chart's own series data and formatted
                            // with N5, so 1.2345678 shows as "1.23457".
                            Double yvalue = Convert.ToDouble(this.flexChart.ChartGroups[0].ChartData.SeriesList[x].Y[y]);
                            string sy = yvalue.ToString("N5");
                            tooltipStr.AppendFormat(" Effect             : {0}\n Name               : {1}\n Value               : {2}", header, sampleName, sy);
                        }
                    }
                    // Called even when no point was close enough. The tooltip is then set to the
                    // empty text built above.
                    SetToolTipProps(tooltipStr);
                }
            }
            else if (plotType == PlotType.DOEMulComp)
            {
                if (tooltipVisible && !drawMode && !oneByOneSelection && !rectangleSelection)
                {
                    int x, y, s;
                    x = y = s = 0;
                    tooltipStr = new StringBuilder();
                    if (flexChart.ChartGroups[0].CoordToDataIndex(pt.X, pt.Y, CoordinateFocusEnum.XandYCoord, ref x, ref y, ref s))
                    {
                        if (s <= 6)
                        {
                            // The point name comes from lstHdrs by point index, and the effect is
                            // the current navigation entry.
                            string sampleName = this.lstHdrs[y];
                            string effect = this.cmbNavigate.SelectedItem.ToString();
                            Double yvalue = Convert.ToDouble(this.flexChart.ChartGroups[0].ChartData.SeriesList[x].Y[y]);
                            string sy = yvalue.ToString("N5");
                            // The critical distance is always element [0, 0] of critMatrix,
                            // whichever series or point is under the cursor.
                            Double yCritic = Convert.ToDouble(critMatrix.GetElement(new long[] { 0, 0 }));
                            tooltipStr.AppendFormat(" Effect             : {0}\n Name               : {1}\n Critical distance   : {2}\n Value               : {3}", effect, sampleName, yCritic.ToString("N5"), sy);
                        }
                    }
                    SetToolTipProps(tooltipStr);
                }
            }
            else
            {
                base.SetTooltip(pt,false);
            }
        }
        /// <summary>
        /// Applies the tooltip settings and text to the chart control every time it is called.
        /// </summary>
        private void SetToolTipProps(StringBuilder tooltipStr)
        {
            this.tooltipVisible = true;
            this.chtTooltip.IsBalloon = true;
            // AutomaticDelay is set first because setting it also resets the other ToolTip delays.
            // The AutoPopDelay and InitialDelay lines after it then override those values. The
            // balloon stays up for 10000 ms and opens with no delay.
            this.chtTooltip.AutomaticDelay = 0;
            this.chtTooltip.AutoPopDelay = 10000;
            this.chtTooltip.UseFading = false;
            this.chtTooltip.InitialDelay = 0;
            this.chtTooltip.UseAnimation = false;
            this.chtTooltip.Active = true;
            this.chtTooltip.SetToolTip(this.flexChart, tooltipStr.ToString());
        }
        #endregion

        /// <summary>
        /// SetOptimalPC
        /// </summary>
        /// <param name="optPC">optPC</param>
        public override void SetOptimalPC(int optPC)
        {
            // The stored optimalPC is shifted by plot type. Component plots subtract 2, the
            // residual plot types keep the value, and all others subtract 1. For optPC 3 that
            // gives 1, 3 and 2 respectively.
            if (this.isComponent == true)
            {
                this.optimalPC = optPC - 2;
            }
            else if (plotType == PlotType.VarRes || plotType == PlotType.SampRes || plotType == PlotType.SampResXY || plotType == PlotType.VarResXY)
            {
                this.optimalPC = optPC;
            }
            else
            {
                this.optimalPC = optPC - 1;
            }
            // The negative check uses the shifted value, but the tooltip shows the unshifted
            // optPC. optPC 1 on a component plot stores -1 and reads "No PC is suggested", while
            // optPC 4 there stores 2 and reads "Suggested PC is 4".
            if (optimalPC < 0)
            {
                this.optimalPCToolTip = "No PC is suggested";
            }
            else
            {
                this.optimalPCToolTip = "Suggested PC is " + optPC.ToString(); ;
            }
            this.SetOptimalPCStatus();
        }

        /// <summary>
        /// GetXAxisIndex
        /// </summary>
        /// <returns>retval (int)</returns>
        public override int GetXAxisIndex()
        {
            // The X axis index is simply the navigation combo's selection, so it is -1 when
            // nothing is selected.
            return cmbNavigate.SelectedIndex;
        }

        /// <summary>
        /// SetXAxisIndex
        /// </summary>
        /// <param name="index">index</param>
        public override void SetXAxisIndex(int index)
        {
            // An index equal to or past the item count is ignored, and the current selection
            // stays.
            if (index < cmbNavigate.Items.Count)
            {
                cmbNavigate.SelectedIndex = index;
            }
        }

        /// <summary>
        /// SetXAxisLabel
        /// </summary>
        public override void SetXAxisLabel()
        {
            // Variable-residual and DOE plots label X with the "C" prefix. MCR plots choose "R" or
            // "C" from mcrType, with opposite mappings for estimates and residuals. PredWithDev
            // builds row labels itself. Everything else uses the base labelling.
            if (plotType == PlotType.VarResXY || plotType == PlotType.VarRes
                || plotType == PlotType.DOEAnalysis || plotType == PlotType.DOEyresVsExp)
            {
                DrawLabelX("C");
            }
            else if (plotType == PlotType.MCREstimated)
            {
                if (mcrType == 1)
                {
                    DrawLabelX("R");
                }
                else
                {
                    DrawLabelX("C");
                }
            }
            else if (plotType == PlotType.MCRResiduals)
            {
                if (mcrType == 0) //Columns are given in residuals
                {
                    DrawLabelX("R");
                }
                else
                {
                    DrawLabelX("C");
                }
            }
            else if (plotType == PlotType.PredWithDev)
            {
                // PredWithDev labels X only when showXAxisLabelOption is 2. It switches the axis
                // to value labels with no minor ticks and adds one label per matrix row.
                if (showXAxisLabelOption == 2)
                {
                    this.flexChart.ChartArea.AxisX.TickMinor = TickMarksEnum.None;
                    Axis axisX = this.flexChart.ChartArea.AxisX;
                    ChartGroup chartGroup = this.flexChart.ChartGroups[0];
                    Graphics g = this.flexChart.CreateGraphics();
                    axisX.ValueLabels.Clear();
                    axisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
                    long length = matrixData.GetSize(0);
                    for (int i = 0; i < length; i++)
                    {
                        // The default label is "R" plus the 1-based row number. A row header
                        // replaces it unless the header is null or blank after trimming, so a
                        // blank third header still gives "R3".
                        string headertext = "R" + (i+1).ToString();
                        if (matrixData.GetHeaderCount(0) > 0)
                        {
                            object header = matrixData.GetHeader(0, 0, i);
                            if (header != null)
                            {
                                headertext = header.ToString();
                                headertext = headertext.Trim();
                                if (headertext.Length == 0)
                                {
                                    headertext = "R" + (i+1).ToString();
                                }
                            }
                        }
                        axisX.ValueLabels.Add(i, headertext);
                    }
                }
            }
            else
            {
                base.SetXAxisLabel();
            }
        }

        #region drawString
        /// <summary>
        /// DrawLabel
        /// </summary>
        /// <param name="g">g</param>
        protected override void DrawLabel(Graphics g)
        {
            // DOE multiple-comparison plots draw their own point labels. Every other plot type
            // uses the base DrawLabel.
            List <String> lstHdrsCur = null;
            if (plotType == PlotType.DOEMulComp)
            {
                int groupCount = this.flexChart.ChartGroups[0].ChartData.SeriesList.Count;
                if (groupCount > 0)
                {
                    for (int i = 0; i < groupCount; i++)
                    {
                        ChartDataSeries group = this.flexChart.ChartGroups[0].ChartData.SeriesList[i];
                        string ytext = "";
                        // Each series is labelled in its own symbol colour, centred on the anchor
                        // point computed below.
                        Font valueFont = this.pointValueLabelFont;
                        SolidBrush valueBrush = new SolidBrush(group.SymbolStyle.Color);
                        SolidBrush whiteBrush = new SolidBrush(Color.White);
                        Pen drawPen = new Pen(group.SymbolStyle.Color);
                        StringFormat format = new StringFormat();
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Center;
                        lstHdrsCur = this.lstHdrs;
                        // showPointValueOption is forced to 2 here, so the label taken in the try
                        // block below is the lstHdrs entry for the point.
                        this.showPointValueOption = 2;
                        if (lstHdrsCur.Count > 0)
                        {
                            for (int j = 0; j < group.Length; j++)
                            {
                                // The size is measured before ytext is set for this point, so it
                                // holds the previous label's size, or that of the empty string for
                                // the first label. It is only used for the vertical offset.
                                SizeF size = g.MeasureString(ytext, valueFont);
                                int ypixel = 0;
                                int xpixel = 0;

                                // Only points whose pixel position falls inside the chart's bounds
                                // get a label.
                                flexChart.ChartGroups[0].DataIndexToCoord(i, j, ref xpixel, ref ypixel);
                                if (this.flexChart.Bounds.Contains(xpixel, ypixel))
                                {
                                    try
                                    {
                                        if (showPointValueOption == 2)
                                        {
                                            ytext = lstHdrsCur[j];
                                        }
                                        else if (metadata != null)
                                        {
                                            if (selRows != null)
                                            {
                                                ytext = (selRows[j] + 1).ToString();
                                            }
                                            else
                                            {
                                                ytext = (j + 1).ToString();
                                            }
                                        }
                                        else
                                        {
                                            ytext = (j + 1).ToString();
                                        }
                                    }
                                    catch (ArgumentOutOfRangeException)
                                    {
                                        ytext = (j + 1).ToString();
                                    }

                                    try
                                    {
                                        // Truncated keeps the first N characters, TruncatedEnd
                                        // keeps the last N, and FixedChar keeps N characters from
                                        // a 1-based start. For "Sample12" with N = 3: "Sam",
                                        // "e12", and "amp" for start 2. If a label is too short,
                                        // Substring throws, the catch leaves ytext unchanged and
                                        // the full label is drawn.
                                        if (pointValueLabelLayout == LabelLayout.Truncated)
                                        {
                                            ytext = ytext.Substring(0, pointValueLabelToChar);
                                        }
                                        else if (pointValueLabelLayout == LabelLayout.TruncatedEnd)
                                        {
                                            ytext = ytext.Substring(ytext.Length - pointValueLabelToChar, pointValueLabelToChar); ;
                                        }
                                        else if (pointValueLabelLayout == LabelLayout.FixedChar)
                                        {
                                            ytext = ytext.Substring(pointValueLabelFromChar - 1, pointValueLabelToChar);
                                        }
                                    }
                                    catch
                                    {
                                    }

                                    // The label anchor sits 15 px right of the point and 6 px plus
                                    // half the measured height above it. AdjustPointPosition then
                                    // corrects it using the final label's size.
                                    Point point = new Point(xpixel + 15, (int)(ypixel - 6 - size.Height / 2));
                                    point = AdjustPointPosition(point, g.MeasureString(ytext, valueFont));
                                    g.DrawString(ytext, valueFont, valueBrush, point, format);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                base.DrawLabel(g);
            }
        }
        #endregion

        /// <summary>
        /// DrawLabelX
        /// </summary>
        /// <param name="axisText">axisText</param>
        private void DrawLabelX(String axisText)
        {
            // Acts only when showXAxisLabelOption is 2 and the X axis already uses value labels;
            // otherwise the axis is left as it is. The label count depends on the plot type.
            // Variable-residual types use the matrix's dimension 0 size, DOE analysis uses the
            // longest series, and everything else uses the dimension 1 size.
            if (showXAxisLabelOption == 2 && this.flexChart.ChartArea.AxisX.AnnoMethod == AnnotationMethodEnum.ValueLabels)
            {
                this.flexChart.ChartArea.AxisX.TickMinor = TickMarksEnum.None;
                Axis axisX = this.flexChart.ChartArea.AxisX;
                ChartGroup chartGroup = this.flexChart.ChartGroups[0];
                Graphics g = this.flexChart.CreateGraphics();
                axisX.ValueLabels.Clear();
                axisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
                long length = 0;
                if (plotType == PlotType.MLRVarResiduals || plotType == PlotType.VarResXY || plotType == PlotType.VarRes || plotType == PlotType.DOEyresVsExp)
                {
                    length = matrixData.GetSize(0);
                }
                else if (plotType == PlotType.DOEAnalysis)
                {
                    // The label count for DOE analysis is the length of the longest series in the
                    // first chart group.
                    if (this.flexChart.ChartGroups[0].ChartData.SeriesList.Count > 0)
                    {
                        for (int groupIndex = 0; groupIndex < this.flexChart.ChartGroups[0].ChartData.SeriesList.Count; groupIndex++)
                        {
                            if (groupIndex == 0)
                            {
                                length = this.flexChart.ChartGroups[0].ChartData.SeriesList[groupIndex].Length;
                            }
                            else
                            {
                                if (this.flexChart.ChartGroups[0].ChartData.SeriesList[groupIndex].Length > length)
                                {
                                    length = this.flexChart.ChartGroups[0].ChartData.SeriesList[groupIndex].Length;
                                }
                            }
                        }
                    }
                    // A single-point DOE series is widened to three labels, so a continuous factor
                    // still shows Low, Center and High.
                    if (length == 1)
                    {
                        length = 3;
                    }
                }
                else
                {
                    length = matrixData.GetSize(1);
                }
                for (int i = 0; i < length; i++)
                {
                    // The fallback label is the axis prefix plus the 1-based index, for example
                    // "C4" for i = 3 with prefix "C". The dimension 0 row-header branches fall
                    // back to "R" instead.
                    string headertext = axisText + (i+1).ToString();
                    object header = null;
                    if (plotType == PlotType.MLRVarResiduals || plotType == PlotType.VarResXY || plotType == PlotType.VarRes)
                    {
                        if (matrixData.GetHeaderCount(0) > 0)
                        {
                            header = matrixData.GetHeader(0, 0, i);
                            if (header != null)
                            {
                                headertext = header.ToString();
                                headertext = headertext.Trim();
                                if (headertext.Length == 0)
                                {
                                    headertext = "R" + (i+1).ToString();
                                }
                            }
                        }
                    }
                    else if (plotType == PlotType.DOEyresVsExp)
                    {
                        if (matrixData.GetHeaderCount(0) > 0)
                        {
                            int headerIndex = 0;
                            for (int cnt = 0; cnt < Convert.ToInt32(matrixData.GetSize(0)); cnt++)
                            {
                                // Each row holds a 1-based level number in the column picked by
                                // cmbVector1. The label for position i is taken from the header of
                                // the first row whose level equals i + 1. If no row matches,
                                // headerIndex stays 0 and the first row's header is used.
                                int lvlNo = Convert.ToInt32(matrixData.GetElement(new long[] { cnt, 0, cmbVector1.SelectedIndex }));
                                lvlNo--;
                                if (i == lvlNo)
                                {
                                    headerIndex = cnt;
                                    break;
                                }
                            }
                            header = matrixData.GetHeader(0, 0, headerIndex);
                            if (header != null)
                            {
                                headertext = header.ToString();
                                headertext = headertext.Trim();
                                if (headertext.Length == 0)
                                {
                                    headertext = "R" + (i + 1).ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every label from here on, the DOE analysis branch included, is only
                        // replaced when the matrix has dimension 1 headers. Otherwise the prefix
                        // fallback stays.
                        if (matrixData.GetHeaderCount(1) > 0)
                        {
                            if (plotType == PlotType.DOEAnalysis)
                            {
                                if (headers == null)
                                {
                                    // Returning here leaves the axis with the labels cleared above
                                    // and none added. The caller sees an unlabelled X axis rather
                                    // than an exception.
                                    return;
                                }
                                // Unlike SetTooltip, the index is always shifted by one here,
                                // whether or not the first header is "B0".
                                int index = cmbNavigate.SelectedIndex + 1;
                                string header1 = XPeriment.Analyzis.Anova.getEffectFromFactor(headers[index].ToString());
                                if (header1 != "B0")
                                {
                                    XPeriment.Variable var = null;
                                    string[] levelNames = null;
                                    System.Collections.ArrayList levelValues = null;
                                    if (header1.Length == 1)
                                    {
                                        var = des.getVariable(header1);
                                        levelNames = var.getLevelNames();
                                        levelValues = var.getLevels();
                                        if (var.getLeveltype() == XPeriment.LevelType.Continuous)
                                        {
                                            if (i == 0)
                                            {
                                                header = "Low";
                                            }
                                            else if (i == 1)
                                            {
                                                // Continuous factors read positions as Low, then
                                                // Center or High, then High. A two-label axis gives
                                                // Low, High, and a three-label axis gives Low,
                                                // Center, High.
                                                if (length == 2)
                                                {
                                                    header = "High";
                                                }
                                                else
                                                {
                                                    header = "Center";
                                                }
                                            }
                                            else
                                            {
                                                header = "High";
                                            }
                                        }
                                        else
                                        {
                                            if (levelNames != null)
                                            {
                                                header = levelNames[i];
                                            }
                                            else
                                            {
                                                header = levelValues[i];
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Multi-character effects take their level names from the
                                        // variable named by the effect's first character.
                                        var = des.getVariable(header1.Substring(0, 1));
                                        levelNames = var.getLevelNames();
                                        levelValues = var.getLevels();
                                        if (levelNames != null)
                                        {
                                            header = levelNames[i];
                                        }
                                        else
                                        {
                                            header = levelValues[i];
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Plot types outside the special cases take the column header at
                                // position i.
                                header = matrixData.GetHeader(1, 0, i);
                            }
                            if (header != null)
                            {
                                headertext = header.ToString();
                                headertext = headertext.Trim();
                                if (headertext.Length == 0)
                                {
                                    headertext = axisText + (i+1).ToString();
                                }
                            }
                        }
                    }
                    axisX.ValueLabels.Add(i, headertext);
                }
            }
        }
        #region toolbarEditing
        /// <summary>
        /// GetToolBars
        /// </summary>
        /// <returns>retval (List<ToolStrip>)</returns>
        public override List<ToolStrip> GetToolBars()
        {
            // The base toolbar list is reused and reordered. For PredWithDev, strpType is removed.
            // Draw and Mark are taken out and added back at the end, after this class's strips.
            List<ToolStrip> retval = base.GetToolBars();
            if (plotType == PlotType.PredWithDev && this.strpType != null)
            {
                retval.Remove(this.strpType);
            }

            #region PutToolBar
            bool drawWasPresent = false;
            bool markWasPresent = false;
            if (this.strpDraw != null && retval != null && retval.Contains(this.strpDraw))
            {
                retval.Remove(this.strpDraw);
                drawWasPresent = true;
            }
            if (this.strpMark != null && retval != null && retval.Contains(this.strpMark))
            {
                retval.Remove(this.strpMark);
                markWasPresent = true;
            }
            if (this.addToolbar != null)
            {
                // Text and a visible grip are set on each call, so the Source strip is labelled
                // and movable when it is returned.
                this.addToolbar.Text = "Source";
                this.addToolbar.GripStyle = ToolStripGripStyle.Visible;
                retval.Add(this.addToolbar);
            }

            if (this.navToolbar != null)
            {
                this.navToolbar.Text = "Navigation";
                this.navToolbar.GripStyle = ToolStripGripStyle.Visible;
                // Navigation goes in at position 3 when the list has at least four strips. For
                // example, [A, B, C, D, Source] becomes [A, B, C, Navigation, D, Source]. With
                // fewer strips it is appended.
                if (retval.Count >= 4)
                {
                    retval.Insert(3, this.navToolbar);
                }
                else
                {
                    retval.Add(this.navToolbar);
                }
            }

            if (this.classToolbar != null)
            {
                this.classToolbar.Text = "Classification";
                this.classToolbar.GripStyle = ToolStripGripStyle.Visible;
                // Classification is added only if it is not already in the list, so repeated calls
                // do not list it twice.
                if (!retval.Contains(this.classToolbar))
                {
                    retval.Add(this.classToolbar);
                }
            }
            // Mark is added back before Draw, so the two always end the list in that order,
            // whatever their earlier positions.
            if (markWasPresent)
            {
                retval.Add(this.strpMark);
            }
            if (drawWasPresent)
            {
                retval.Add(this.strpDraw);
            }
            #endregion
            return retval;
        }
        #endregion


        /// <summary>
        /// ResetToAutoScale
        /// </summary>
        public override void ResetToAutoScale()
        {
            // The base autoscale runs first, and the plot-type branches then widen or replace its
            // limits.
            base.ResetToAutoScale();
            if (plotType == PlotType.HotellingT2 || plotType == PlotType.PredInlier || plotType == PlotType.ResExpSampQRes
                 || plotType == PlotType.PLSResExpSamp || plotType == PlotType.QResLim)
            {
                // The limit is read at the same indices the paint code uses, so the axis covers
                // the line that DoPaint draws. With no navigation selection, hyMax stays 0.
                Double hyMax = 0;
                if (cmbNavigate.SelectedIndex >= 0)
                {
                    if (plotType == PlotType.PredInlier)
                    {
                        hyMax = Convert.ToDouble(inlierLimitMatrix.GetElement(new long[] { cmbNavigate.SelectedIndex, 0 }));
                    }
                    else if (plotType == PlotType.ResExpSampQRes || plotType == PlotType.PLSResExpSamp || plotType == PlotType.QResLim)
                    {
                        if (qResidualLimit != null)
                        {
                            hyMax = Convert.ToDouble(qResidualLimit.GetElement(new long[] { 0, cmbNavigate.SelectedIndex }));
                        }
                    }
                    else
                    {
                        if (hotLimMatrix != null)
                        {
                            hyMax = Convert.ToDouble(hotLimMatrix.GetElement(new long[] { cmbExtra.SelectedIndex, cmbNavigate.SelectedIndex }));
                        }
                    }
                }
                // A limit above the axis gets 10% headroom: hyMax 50 makes the maximum 55. A limit
                // below the minimum sets the minimum to 90% of the limit: hyMax 2 against a
                // minimum of 3 gives 1.8. A limit already inside the range leaves the axis
                // unchanged.
                if (hyMax > flexChart.ChartArea.AxisY.Max)
                {
                    Double addition = (10 * hyMax) / 100;
                    flexChart.ChartArea.AxisY.Max = hyMax + addition;
                }
                else if (hyMax < flexChart.ChartArea.AxisY.Min)
                {
                    Double replacing = (10 * hyMax) / 100;
                    flexChart.ChartArea.AxisY.Min = hyMax - replacing;
                }
            }
            else if (plotType == PlotType.DOEAnalysis)
            {
                int groupCount = this.flexChart.ChartGroups[0].ChartData.SeriesList.Count;
                if (groupCount > 1)
                {
                    double minValue = 0;
                    double maxValue = 0;
                    for (int i = 0; i < groupCount; i++)
                    {
                        ChartDataSeries group = this.flexChart.ChartGroups[0].ChartData.SeriesList[i];
                        // The first series seeds min and max even if its values are NaN. Later
                        // series only update them when their value is not NaN, because
                        // NaN.CompareTo(NaN) returns 0.
                        if (i == 0)
                        {
                            minValue = group.MinY;
                            maxValue = group.MaxY;
                        }
                        if (group.MinY.CompareTo(double.NaN) != 0 && minValue > group.MinY)
                        {
                            minValue = group.MinY;
                        }
                        if (group.MaxY.CompareTo(double.NaN) != 0 && maxValue < group.MaxY)
                        {
                            maxValue = group.MaxY;
                        }
                    }
                    // The margin is half of the minimum, applied to both ends. For example, min 2
                    // and max 10 give an axis of 1 to 11. A minimum of 0 gives no margin, and a
                    // negative minimum gives a margin of half its magnitude.
                    double diff = Math.Abs(minValue) * 0.5;
                    this.flexChart.ChartArea.AxisY.Min = minValue - diff;
                    this.flexChart.ChartArea.AxisY.Max = maxValue + diff;
                }
                else if (this.flexChart.ChartGroups[0].ChartData.SeriesList.Count > 0)
                {
                    // A single series gets the same half-of-minimum margin as the multi-series
                    // case. With no series at all, the base Y scale is kept.
                    ChartDataSeries group = this.flexChart.ChartGroups[0].ChartData.SeriesList[0];
                    double minValue = 0; double maxValue = 0;
                    minValue = group.MinY;
                    maxValue = group.MaxY;
                    double diff = Math.Abs(minValue) * 0.5;
                    this.flexChart.ChartArea.AxisY.Min = minValue - diff;
                    this.flexChart.ChartArea.AxisY.Max = maxValue + diff;
                }

                // For non-bar charts, Min minus (Min + 0.05) always gives -0.05. A minimum of 1,
                // for example, becomes -0.05, which leaves a little room before the first point.
                if (this.flexChart.ChartGroups[0].ChartType != Chart2DTypeEnum.Bar)
                {
                    double replacing = flexChart.ChartArea.AxisX.Min + 0.05;
                    flexChart.ChartArea.AxisX.Min = flexChart.ChartArea.AxisX.Min - replacing;
                }
            }
            else if (plotType == PlotType.DOEMulComp)
            {
                // When both yMin and yMax are zero, the base autoscale runs again, the bounds
                // below are skipped, and the method returns.
                if (yMin == 0 && yMax == 0)
                {
                    base.ResetToAutoScale();
                    return;
                }
                // 5% margins on each bound. For example, yMin 4 and yMax 20 give 3.8 to 21. For
                // negative bounds, the margin still moves the bound outward.
                Double replacing = Math.Abs(yMin) * 0.05;
                flexChart.ChartArea.AxisY.Min = yMin - replacing;
                replacing = Math.Abs(yMax) * 0.05;
                flexChart.ChartArea.AxisY.Max = yMax + replacing;

                // The X axis also gets 5% margins. xMin 1 and xMax 8 give 0.95 to 8.4. The
                // maximum's margin is computed from xMax itself rather than its absolute value.
                replacing = Math.Abs(xMin) * 0.05;
                flexChart.ChartArea.AxisX.Min = xMin - replacing;
                replacing = xMax * 0.05;
                flexChart.ChartArea.AxisX.Max = xMax + replacing;
            }
        }
    }
}
