/*
 * Builds three 3D scatter views on top of the inherited Flex3dScatterPlot: PLS loadings or loading
 * weights (SetPLSLoadings and its two wrappers), a sample influence plot (SetInfluencePlot) and a
 * cube plot of a designed experiment (SetCubePlot with a design). Each entry point stores its
 * matrices or design in fields, creates its toolbars and then fills the navigation combo boxes.
 * Selecting a combo item raises SelectedIndexChanged, which redraws the chart by rebuilding
 * dataSetPoint from the stored fields. The X/Y and explained/residual buttons change their checked
 * states and rerun the same redraw, and the influence view hands its X-only and Y-only cases to an
 * embedded 2D plot. The numerical grid reads pts0, rowCount and the loading matrices, so it is
 * refreshed after the points are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using C1.Win.C1Chart3D;
using ELROTIA.Interfaces;


namespace ELROTIA.Plugins.ResultViewer
{
    /// <summary>
    /// Extends the matrix viewer's 3D scatter plot with toolbars and redraw logic for three plot
    /// kinds; which kind is active is decided by the plotType flags that the public Set* methods
    /// raise.
    /// </summary>
    public class Custom3DScatterPlot : ELROTIA.Plugins.MatrixViewer.Flex3dScatterPlot
    {
        /// <summary>
        /// Toolbar holding the X/Y source buttons and the explained/residual pair; it stays null
        /// until CreateXYToolbar runs, and GetToolBars skips it while null.
        /// </summary>
        private ToolStrip addToolbar;

        /// <summary>
        /// The X and Y toggles; their click handlers and SetInfluenceMatrix read both checked
        /// states together to pick which data is drawn.
        /// </summary>
        private ToolStripButton xStrip;
        private ToolStripButton yStrip;
        /// <summary>
        /// Explained/residual pair for the influence view; their click handlers keep exactly one of
        /// the two checked.
        /// </summary>
        private ToolStripButton explStrip;
        private ToolStripButton residualStrip;
        
        /// <summary>
        /// Influence inputs stored by SetInfluencePlot; SetInfluenceMatrix reads from them, always
        /// using hiMatrix as the first matrix it passes.
        /// </summary>
        private ELROTIA.Interfaces.IMatrix hiMatrix;
        private ELROTIA.Interfaces.IMatrix resXCalSamp;
        private ELROTIA.Interfaces.IMatrix resYCalSamp;
        private ELROTIA.Interfaces.IMatrix expXCalSamp;
        private ELROTIA.Interfaces.IMatrix expYCalSamp;
        

        /// <summary>
        /// Mirrors strpResVisible.Checked; resVisible_OnClick flips both together so they never
        /// disagree.
        /// </summary>
        private bool isReslabelVisible = true;

        /// <summary>
        /// Created only by CreateNavigationToolbar and CreateResponseToolbar; null otherwise, which
        /// GetToolBars checks.
        /// </summary>
        private ToolStrip navToolbar;
        private ToolStrip resToolbar;
        
        /// <summary>
        /// Matrices stored by SetPLSLoadings; CreateFirstSeries reads LoadWeights and
        /// CreateSecondSeries reads yLoadings, both by the selected column indices.
        /// </summary>
        private ELROTIA.Interfaces.IMatrix LoadWeights;
        private ELROTIA.Interfaces.IMatrix yLoadings;

        protected bool numericalViewFocused = false;

        /// <summary>
        /// The data set currently shown; every redraw replaces it with a new one and assigns it to
        /// chart group 0.
        /// </summary>
        Chart3DDataSetPoint dataSetPoint;
        /// <summary>
        /// Row count of the last series written to pts0; SetNumericalGridData loops over it in the
        /// influence view, so it must match pts0's length.
        /// </summary>
        int rowCount;
        /// <summary>
        /// Points of the last drawn X, influence or cube series; the grid copies from it after a
        /// redraw.
        /// </summary>
        Chart3DPoint[] pts0;
        Chart3DPoint[] pts1;

        /// <summary>
        /// Navigation combos: cmbNavigate holds components (influence) or factor combinations (cube
        /// plot), cmbResNavigate holds response names.
        /// </summary>
        protected ToolStripComboBox cmbNavigate;
        protected ToolStripComboBox cmbResNavigate;

        /// <summary>
        /// Plot-kind flags, each set by one entry point and never cleared here; they steer the
        /// selection handlers, titles, grid content and Copy.
        /// </summary>
        private bool plotTypeXYInfluence;
        private bool plotTypeXYWeights;
        private bool plotTypeProjLoadings;
        private bool plotTypeCubePlot;

        protected ToolStripButton strpResnext;
        protected ToolStripButton strpResback;
        protected ToolStripButton strpResVisible;

        private XPeriment.Analyzis.Anova[] anovaObj;
        /// <summary>
        /// Design that supplies cube plot data; assigned only by SetCubePlot(headers, resNames,
        /// design).
        /// </summary>
        private XPeriment.Design des;
        /// <summary>
        /// Embedded 2D plot for the influence view's X-only and Y-only cases; it is added as a
        /// hidden child control and brought to the front when needed.
        /// </summary>
        private CustomScatterPlot exPlot;

        /// <summary>
        /// Create component for navigating through plot matrix columns.
        /// </summary>
        private void CreateNavigationToolbar()
        {
            navToolbar = new ToolStrip();
            navToolbar.GripStyle = ToolStripGripStyle.Hidden;

            // strpXback and strpXnext are inherited fields; their Enabled state is later set by
            // cmbNavigate_SelectedIndexChanged.
            strpXback = new System.Windows.Forms.ToolStripButton(null, ELROTIA.Plugins.MatrixViewer.FlexPlotResources.ArrowLeft_24, XBack_OnClick);
            strpXback.ToolTipText = "Previous";
            strpXback.Name = "sXBack";
            strpXback.Enabled = true;
            navToolbar.Items.Add(strpXback);

            //ComboBox to display the variables
            cmbNavigate = new ToolStripComboBox();
            cmbNavigate.AutoCompleteMode = AutoCompleteMode.Suggest;
            // DropDownList lets the user pick only listed items, so SelectedItem is always one of
            // the names added by the entry points.
            cmbNavigate.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbNavigate.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbNavigate.Size = new System.Drawing.Size(20, 20);
            // These handlers only maintain the inherited cmbFocused flag: true while the pointer,
            // focus or open list is on the combo.
            cmbNavigate.MouseEnter += new System.EventHandler(this.cmbNavigate_MouseEnter);
            cmbNavigate.MouseLeave += new System.EventHandler(this.cmbNavigate_MouseLeave);
            cmbNavigate.SelectedIndexChanged += new System.EventHandler(this.cmbNavigate_SelectedIndexChanged);
            cmbNavigate.DropDown += new System.EventHandler(this.cmbNavigate_DropDown);
            cmbNavigate.DropDownClosed += new System.EventHandler(this.cmbNavigate_DropDownClosed);
            cmbNavigate.Enter += new System.EventHandler(this.cmbNavigate_Enter);
            cmbNavigate.Leave += new System.EventHandler(this.cmbNavigate_Leave);

            navToolbar.Items.Add(cmbNavigate);

            strpXnext = new System.Windows.Forms.ToolStripButton(null, ELROTIA.Plugins.MatrixViewer.FlexPlotResources.ArrowRight_24, XNext_OnClick);
            strpXnext.ToolTipText = "Next";
            strpXnext.Name = "sXNext";
            strpXnext.Enabled = true;
            navToolbar.Items.Add(strpXnext);
        }

        /// <summary>
        /// Creates a toolbar for responses
        /// </summary>
        private void CreateResponseToolbar()
        {
            // Same layout as the navigation toolbar, plus a label toggle, and drives
            // cmbResNavigate for the cube plot's responses.
            resToolbar = new ToolStrip();
            resToolbar.GripStyle = ToolStripGripStyle.Hidden;

            strpResback = new System.Windows.Forms.ToolStripButton(null, ELROTIA.Plugins.MatrixViewer.FlexPlotResources.ArrowLeft_24, resXBack_OnClick);
            strpResback.ToolTipText = "Previous";
            strpResback.Name = "sXBack";
            strpResback.Enabled = true;
            resToolbar.Items.Add(strpResback);

            //ComboBox to display the variables
            cmbResNavigate = new ToolStripComboBox();
            cmbResNavigate.AutoCompleteMode = AutoCompleteMode.Suggest;
            cmbResNavigate.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbResNavigate.AutoCompleteSource = AutoCompleteSource.ListItems;
            cmbResNavigate.Size = new System.Drawing.Size(20, 20);
            cmbResNavigate.MouseEnter += new System.EventHandler(this.cmbResNavigate_MouseEnter);
            cmbResNavigate.MouseLeave += new System.EventHandler(this.cmbResNavigate_MouseLeave);
            cmbResNavigate.SelectedIndexChanged += new System.EventHandler(this.cmbResNavigate_SelectedIndexChanged);
            cmbResNavigate.DropDown += new System.EventHandler(this.cmbResNavigate_DropDown);
            cmbResNavigate.DropDownClosed += new System.EventHandler(this.cmbResNavigate_DropDownClosed);
            cmbResNavigate.Enter += new System.EventHandler(this.cmbResNavigate_Enter);
            cmbResNavigate.Leave += new System.EventHandler(this.cmbResNavigate_Leave);

            resToolbar.Items.Add(cmbResNavigate);

            strpResnext = new System.Windows.Forms.ToolStripButton(null, ELROTIA.Plugins.MatrixViewer.FlexPlotResources.ArrowRight_24, resXNext_OnClick);
            strpResnext.ToolTipText = "Next";
            strpResnext.Name = "sXNext";
            strpResnext.Enabled = true;
            resToolbar.Items.Add(strpResnext);

            // Starts checked to match isReslabelVisible's initial true value.
            strpResVisible = new System.Windows.Forms.ToolStripButton(null, ELROTIA.Plugins.MatrixViewer.FlexPlotResources.LabelON_24, resVisible_OnClick);
            strpResVisible.ToolTipText = "Response";
            strpResVisible.Name = "resVisible";
            strpResVisible.Enabled = true;
            strpResVisible.Checked = true;
            resToolbar.Items.Add(strpResVisible);
        }
        
        /// <summary>
        /// Create component for toggling X/Y loadings.
        /// </summary>
        private void CreateXYToolbar()
        {
            // Two groups, split by a separator: X/Y source toggles, then explained/residual
            // variance toggles.
            addToolbar = new ToolStrip();
            addToolbar.GripStyle = ToolStripGripStyle.Hidden;
            
            xStrip = new ToolStripButton();
            xStrip.Image = ELROTIA.Plugins.MatrixViewer.FlexPlotResources.X_16.ToBitmap();
            xStrip.ToolTipText = "X-Variables";
            xStrip.Name = "strpX";
            xStrip.Click += new EventHandler(xStrip_Click);
            // CheckOnClick is off, so checked states change only in the click handlers, which
            // apply the toggle rules themselves.
            xStrip.CheckOnClick = false;
            xStrip.Checked = true;
            // X and Y start disabled; SetInfluencePlot and SetPLSLoadings enable them once their
            // data passes validation.
            xStrip.Enabled = false;
            addToolbar.Items.Add(xStrip);

            yStrip = new ToolStripButton();
            yStrip.Image = ELROTIA.Plugins.MatrixViewer.FlexPlotResources.Y_16.ToBitmap();
            yStrip.ToolTipText = "Y-Variables";
            yStrip.Name = "strpY";
            yStrip.Click += new EventHandler(yStrip_Click);
            yStrip.CheckOnClick = false;
            yStrip.Checked = false;
            yStrip.Enabled = false;
            addToolbar.Items.Add(yStrip);

            addToolbar.Items.Add(new ToolStripSeparator());

            explStrip = new ToolStripButton();
            explStrip.Image = ELROTIA.Plugins.MatrixViewer.FlexPlotResources.E_16.ToBitmap();
            explStrip.ToolTipText = "Explained Variance";
            explStrip.Name = "strpEx";
            explStrip.Click += new EventHandler(explStrip_Click);
            explStrip.CheckOnClick = false;
            // Both variance buttons start checked here; SetInfluencePlot later sets the final pair
            // (explained off, residual on).
            explStrip.Checked = true;
            explStrip.Enabled = true;
            addToolbar.Items.Add(explStrip);

            residualStrip = new ToolStripButton();
            residualStrip.Image = ELROTIA.Plugins.MatrixViewer.FlexPlotResources.R_16.ToBitmap();
            residualStrip.ToolTipText = "Residual Variance";
            residualStrip.Name = "strpRv";
            residualStrip.Click += new EventHandler(residualStrip_Click);
            residualStrip.CheckOnClick = false;
            residualStrip.Checked = true;
            residualStrip.Enabled = true;
            addToolbar.Items.Add(residualStrip);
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
        /// Moves one item forward unless at the end. With 3 items at index 2, 3 &gt; 3 fails and
        /// nothing happens; with no selection (-1) and 2 items, it moves to index 0.
        /// </summary>
        public void XNext()
        {
            if (cmbNavigate.Items.Count > (cmbNavigate.SelectedIndex + 1))
            {
                cmbNavigate.SelectedIndex += 1;
            }
        }

        /// <summary>
        /// Moves one item back; does nothing at index 0 or with no selection.
        /// </summary>
        public void XBack()
        {
            if (cmbNavigate.SelectedIndex > 0)
            {
                    cmbNavigate.SelectedIndex -= 1;
            }
        }

        private void resXBack_OnClick(object sender, EventArgs e)
        {
            respXBack();
        }

        private void resXNext_OnClick(object sender, EventArgs e)
        {
            respXNext();
        }

        /// <summary>
        /// Toggles the response labels of the cube plot by flipping the button and flag together,
        /// then applying the new state to the chart.
        /// </summary>
        private void resVisible_OnClick(object sender, EventArgs e)
        {
            if (isReslabelVisible)
            {
                strpResVisible.Checked = false;
                isReslabelVisible = false;
            }
            else
            {
                strpResVisible.Checked = true;
                isReslabelVisible = true;
            }
            this.ResponseLabelVisibility();

        }

        /// <summary>
        /// Sets every chart label's visibility from the button's checked state, including label 0,
        /// the hover tooltip kept by CreateCubeSeries.
        /// </summary>
        private void ResponseLabelVisibility()
        {
            int count = flexChart.ChartLabels.LabelsCollection.Count;

            if (!strpResVisible.Checked)
            {
                for (int i = 0;i < count; i ++)
                {
                    flexChart.ChartLabels[i].Visible = false;
                }
            }
            else
            {
                for (int i = 0; i < count;i++)
                {
                    flexChart.ChartLabels[i].Visible = true;
                }
            }
        }

        /// <summary>
        /// Same bounds rule as XNext, applied to the response combo.
        /// </summary>
        public void respXNext()
        {
            if (cmbResNavigate.Items.Count > (cmbResNavigate.SelectedIndex + 1))
            {
                cmbResNavigate.SelectedIndex += 1;
            }
        }

        public void respXBack()
        {
            if (cmbResNavigate.SelectedIndex > 0)
            {
                cmbResNavigate.SelectedIndex -= 1;
            }
        }

        #region Combobox functions
        //On Change of Combo Box
        private void cmbNavigate_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Enables or disables the toggle buttons based
            //on what option you are currently at.
            //This allows you to cycle through the combobox
            //index without having to go past the end.
            if (cmbNavigate.SelectedIndex == 0)
            {
                // Index 0 is both first and last when there is a single item, so the inner check
                // turns Next off too and both buttons end up disabled.
                strpXback.Enabled = false;
                strpXnext.Enabled = true;
                if (cmbNavigate.SelectedIndex == (cmbNavigate.Items.Count - 1))
                {
                    strpXnext.Enabled = false;
                }
            }
            else if (cmbNavigate.SelectedIndex == (cmbNavigate.Items.Count - 1))
            {
                strpXback.Enabled = true;
                strpXnext.Enabled = false;
            }
            else
            {
                strpXback.Enabled = true;
                strpXnext.Enabled = true;
            }
            
            // The influence view redraws for the newly selected component and copies the inherited
            // column combos' selections into the axis titles when they are set.
            if (this.plotTypeXYInfluence)
            {
                this.SetInfluenceMatrix();

                if (this.cmbColumnX.SelectedItem != null)
                {
                    this.flexChart.ChartArea.AxisX.Title = this.cmbColumnX.SelectedItem.ToString();
                }
                if (this.cmbColumnY.SelectedItem != null)
                {
                    this.flexChart.ChartArea.AxisY.Title = this.cmbColumnY.SelectedItem.ToString();
                }
                if (this.cmbColumnZ.SelectedItem != null)
                {
                    this.flexChart.ChartArea.AxisZ.Title = this.cmbColumnZ.SelectedItem.ToString();
                }
            }
            else if (this.plotTypeCubePlot)
            {
                this.SetCubePlot();
            }
            // Runs after every selection change, whatever the plot kind.
            this.SetOptimalPCStatus();
        }

        private void cmbResNavigate_SelectedIndexChanged(object sender, EventArgs e)
        {

            //Enables or disables the toggle buttons based
            //on what option you are currently at.
            //This allows you to cycle through the combobox
            //index without having to go past the end.
            if (cmbResNavigate.SelectedIndex == 0)
            {
                // Same first/last button rules as the navigation combo, including the single-item
                // case.
                strpResback.Enabled = false;
                strpResnext.Enabled = true;
                if (cmbResNavigate.SelectedIndex == (cmbResNavigate.Items.Count - 1))
                {
                    strpResnext.Enabled = false;
                }
            }
            else if (cmbResNavigate.SelectedIndex == (cmbResNavigate.Items.Count - 1))
            {
                strpResback.Enabled = true;
                strpResnext.Enabled = false;
            }
            else
            {
                strpResback.Enabled = true;
                strpResnext.Enabled = true;
            }
            // Only the cube plot reads the response selection, so other kinds ignore changes here.
            if (this.plotTypeCubePlot)
            {
                this.SetCubePlot();
            }
        }

        /// <summary>
        /// Redraws the cube plot for the selected factor combination and response.
        /// </summary>
        private void SetCubePlot()
        {
            // Needs both selections. In SetCubePlot(headers, resNames, design) the combination is
            // selected first while the response index is still -1, so the first draw happens when
            // the response is selected.
            if (cmbNavigate.SelectedIndex != -1 && cmbResNavigate.SelectedIndex != -1)
            {

                string selectedItem = cmbNavigate.SelectedItem.ToString().Trim();
                // The returned table's column layout is read in CreateCubeSeries: coordinates
                // first, then axis label texts, then the response in the last column.
                object[,] data = des.getCubePlotData(selectedItem, cmbResNavigate.SelectedIndex);

                if (dataSetPoint != null)
                {
                    ((IList)dataSetPoint.SeriesCollection).Clear();
                }
                dataSetPoint = new Chart3DDataSetPoint();
                // Columns 0, 1 and 2 are passed as the X, Y and Z coordinate columns.
                this.CreateCubeSeries(data, 0, 1, 2);
                // Set data set object as an data set for data set group object
                flexChart.ChartGroups[0].ChartData.Set = dataSetPoint;
                // Combination names are built from one-character factor names, so length 2 is a
                // factor pair: it is shown in the Gnomon view with mouse interaction off, while
                // triples get the full rotatable 3D view.
                if (cmbNavigate.SelectedItem.ToString().Length == 2)
                {
                    flexChart.ChartArea.View.View3D = View3DEnum.Gnomon;
                    flexChart.Interaction.Enabled = false;
                }
                else
                {

                    flexChart.ChartArea.View.View3D = View3DEnum.Full;
                    flexChart.Interaction.Enabled = true;
                }
                // The title names the combination and the response, e.g. "Cube plot of AB on
                // response " followed by the response name.
                this.SetPlotTitle("Cube plot of " + cmbNavigate.SelectedItem.ToString() 
                    + " on response " + cmbResNavigate.SelectedItem.ToString());
            }
        }

        void cmbNavigate_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        /// <summary>
        /// Returns keyboard focus to the chart once a choice is made, while cmbFocused stays true
        /// until the pointer or focus leaves the combo.
        /// </summary>
        void cmbNavigate_DropDownClosed(object sender, EventArgs e)
        {
            this.flexChart.Focus();
            cmbFocused = true;
        }

        void cmbNavigate_Leave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        void cmbNavigate_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void cmbNavigate_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        void cmbNavigate_MouseEnter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void cmbResNavigate_DropDown(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void cmbResNavigate_DropDownClosed(object sender, EventArgs e)
        {
            this.flexChart.Focus();
            cmbFocused = true;
        }

        void cmbResNavigate_Leave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        void cmbResNavigate_Enter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }

        void cmbResNavigate_MouseLeave(object sender, EventArgs e)
        {
            cmbFocused = false;
        }

        void cmbResNavigate_MouseEnter(object sender, EventArgs e)
        {
            cmbFocused = true;
        }
        #endregion Combobox functions

        /// <summary>
        /// Forces X-only: both are checked first, then a Y click follows the handler rules. Outside
        /// influence mode a Y click with both checked unchecks Y; in influence mode it sets X on
        /// and Y off and redraws. Either way only X remains.
        /// </summary>
        public void SelectXVariable()
        {
            if (xStrip != null && yStrip != null)
            {
                xStrip.Checked = true;
                yStrip.Checked = true;
                yStrip.PerformClick();
            }
        }

        /// <summary>
        /// Mirror of SelectXVariable: with both checked, an X click leaves only Y checked.
        /// </summary>
        public void SelectYVariable()
        {
            if (xStrip != null && yStrip != null)
            {
                xStrip.Checked = true;
                yStrip.Checked = true;
                xStrip.PerformClick();
            }
        }

        /// <summary>
        /// Outside influence mode the rule keeps at least one source: both checked → X off; Y only
        /// → X back on; X only → unchanged, because turning X off would leave nothing.
        /// </summary>
        private void xStrip_Click(object sender, EventArgs e)
        {
            if (this.plotTypeXYInfluence)
            {
                // In the influence view a click on a checked X switches to the Y-only view and
                // redraws; a click on an unchecked X does nothing.
                if (xStrip.Checked)
                {
                    xStrip.Checked = false;
                    yStrip.Checked = true;
                    this.SetInfluenceMatrix();
                    return;
                }
            }
            else
            {
                if (xStrip.Checked && yStrip.Checked)
                {
                    xStrip.Checked = false;
                }
                else if (!xStrip.Checked && yStrip.Checked)
                {
                    xStrip.Checked = true;
                }
                this.ChangePlotColumns();
            }
        }

        /// <summary>
        /// Mirror of xStrip_Click with the roles of X and Y swapped.
        /// </summary>
        private void yStrip_Click(object sender, EventArgs e)
        {
            if (this.plotTypeXYInfluence)
            {
                if (yStrip.Checked)
                {
                    xStrip.Checked = true;
                    yStrip.Checked = false;
                    this.SetInfluenceMatrix();
                    return;
                }
            }
            else
            {
                if (yStrip.Checked && xStrip.Checked)
                {
                    yStrip.Checked = false;
                }
                else if (!yStrip.Checked && xStrip.Checked)
                {
                    yStrip.Checked = true;
                }
                this.ChangePlotColumns();
            }
        }

        /// <summary>
        /// Flips the explained/residual pair so exactly one is checked, then redraws the influence
        /// view with the matching matrices.
        /// </summary>
        private void explStrip_Click(object sender, EventArgs e)
        {
            if (explStrip.Checked)
            {
                explStrip.Checked = false;
                residualStrip.Checked = true;
            }
            else
            {
                explStrip.Checked = true;
                residualStrip.Checked = false;
            }
            this.SetInfluenceMatrix();
        }

        private void residualStrip_Click(object sender, EventArgs e)
        {
            if (residualStrip.Checked)
            {
                residualStrip.Checked = false;
                explStrip.Checked = true;
            }
            else
            {
                residualStrip.Checked = true;
                explStrip.Checked = false;
            }
            this.SetInfluenceMatrix();
        }

        /// <summary>
        /// Package toolbars and return to parent view.
        /// </summary>
        public override List<ToolStrip> GetToolBars()
        {
            // Adds this class's toolbars to the inherited list at fixed positions. Example: base
            // returns [A, B, C]; Source is appended → [A, B, C, Source]; Navigate goes in at 2 →
            // [A, B, Navigate, C, Source]; the list now has 5 entries, so Response goes in at 3 →
            // [A, B, Navigate, Response, C, Source].
            List<ToolStrip> list = base.GetToolBars();

            if (addToolbar != null)
            {
                addToolbar.Text = "Source";
                addToolbar.GripStyle = ToolStripGripStyle.Visible;
                list.Add(addToolbar);
            }

            if (navToolbar != null)
            {
                navToolbar.Text = "Navigate";
                navToolbar.GripStyle = ToolStripGripStyle.Visible;
                // With fewer than 3 entries, insertion at index 2 is not possible, so the toolbar
                // is appended instead; the response toolbar uses the same rule with a threshold of
                // 4.
                if (list.Count >= 3)
                {
                    list.Insert(2, navToolbar);
                }
                else
                {
                    list.Add(navToolbar);
                }
            }

            if (resToolbar != null)
            {
                resToolbar.Text = "Response";
                resToolbar.GripStyle = ToolStripGripStyle.Visible;
                if (list.Count >= 4)
                {
                    list.Insert(3, resToolbar);
                }
                else
                {
                    list.Add(resToolbar);
                }
            }
            return list;
        }

        public override void ResetToAutoScale()
        {
            base.ResetToAutoScale();
        }

        /// <summary>
        /// Sets up the influence view: hi gives the first coordinate, and the four calibration
        /// matrices supply residual or explained values for X and Y.
        /// </summary>
        public void SetInfluencePlot(CustomScatterPlot plot2D, ELROTIA.Interfaces.IMatrix hi, 
            ELROTIA.Interfaces.IMatrix resxcalsamp, ELROTIA.Interfaces.IMatrix resycalsamp,
            ELROTIA.Interfaces.IMatrix expxcalsamp, ELROTIA.Interfaces.IMatrix expycalsamp)
        {
            // The flag and the matrices are stored before validation, so invalid input still
            // leaves them assigned, but no toolbars are built.
            this.plotTypeXYInfluence = true;
            
            this.matrixData = hi;
            this.hiMatrix = hi;
            this.resXCalSamp = resxcalsamp;
            this.resYCalSamp = resycalsamp;
            this.expXCalSamp = expxcalsamp;
            this.expYCalSamp = expycalsamp;

            // All five matrices must be present and two-dimensional; otherwise the method stops
            // before any toolbar or combo item exists.
            if (this.hiMatrix == null || this.hiMatrix.GetDimensionCount() != 2
                || this.resXCalSamp == null || this.resXCalSamp.GetDimensionCount() != 2
                || this.resYCalSamp == null || this.resYCalSamp.GetDimensionCount() != 2
                || this.expXCalSamp == null || this.expXCalSamp.GetDimensionCount() != 2
                || this.expYCalSamp == null || this.expYCalSamp.GetDimensionCount() != 2)
                return;

            // Toolbars must exist before cmbNavigate is filled and selected, because the selection
            // handler uses the buttons and both strips.
            this.CreateMenuAndToolbars();
            
            this.CreateXYToolbar();
            this.CreateNavigationToolbar();
            this.SetSelectionModes(false, false, false);
            
            this.xStrip.Visible = true;
            this.xStrip.Enabled = true;
            this.xStrip.Checked = true;

            this.yStrip.Checked = true;
            this.yStrip.Visible = true;
            this.yStrip.Enabled = true;

            // Column headers (dimension 1) name the combo items; when there are none, the items
            // are numbered from the column count instead.
            object[] headers = null;
            if (this.hiMatrix.GetHeaderCount(1) > 0)
            {
                headers = this.hiMatrix.GetHeaders(1, 0);
            }
            long size = this.hiMatrix.GetSize(1);
            int i, pIndex;

            //loop through number of loadings
            if (headers == null || headers.GetLength(0) == 0)
            {
                // Without headers each usable column becomes "PC" plus its 1-based number, e.g.
                // columns 0..2 give PC1, PC2, PC3.
                for (i = 0; i < size; i++)
                {
                    // Real matrices list every column; mixed matrices skip columns typed as
                    // strings; other data types list none.
                    if (this.hiMatrix.GetDataType() == ELROTIA.Interfaces.DataType.REAL
                        || this.hiMatrix.GetDataType() == ELROTIA.Interfaces.DataType.MPREAL
                        || (hiMatrix.GetDataType() == ELROTIA.Interfaces.DataType.MIXED
                        && this.hiMatrix.GetColumnDataType(i) != ELROTIA.Interfaces.DataType.STRING))
                    {
                        cmbNavigate.Items.Add("PC" + (i + 1).ToString());
                    }
                }
            }
            else
            {
                for (pIndex = 0; pIndex < headers.GetLength(0); pIndex++)
                {
                    if (this.hiMatrix.GetDataType() == ELROTIA.Interfaces.DataType.REAL
                        || this.hiMatrix.GetDataType() == ELROTIA.Interfaces.DataType.MPREAL
                        || (hiMatrix.GetDataType() == ELROTIA.Interfaces.DataType.MIXED 
                        && this.hiMatrix.GetColumnDataType(pIndex) != ELROTIA.Interfaces.DataType.STRING))
                    {
                        // A null or empty header falls back to the same "PC" numbering, so every
                        // usable column gets a name.
                        if (headers[pIndex] != null)
                        {
                            if (headers[pIndex].ToString() != string.Empty)
                            {
                                cmbNavigate.Items.Add(headers[pIndex].ToString());
                            }
                            else
                            {
                                cmbNavigate.Items.Add("PC" + (pIndex + 1).ToString());
                            }
                        }
                        else
                        {
                            cmbNavigate.Items.Add("PC" + (pIndex + 1).ToString());
                        }
                    }
                }
            }

            if (cmbNavigate.Items.Count > 0)
            {
                // Starts at the optimal component when it is set and within range: optimalPC 3
                // with 5 items selects index 2. Values 0 or -1, or a value larger than the item
                // count, select index 0. This selection redraws while X, Y and residual are all
                // still checked, so the 3D path runs before exPlot is assigned.
                if (cmbNavigate.Items.Count >= this.optimalPC && this.optimalPC != 0 && this.optimalPC != -1)
                {
                    cmbNavigate.SelectedIndex = optimalPC - 1;
                }
                else
                {
                    cmbNavigate.SelectedIndex = 0;
                }
            }

            cmbNavigate.Visible = true;

            // Final variance state: residual checked, explained unchecked.
            this.explStrip.Enabled = true;
            this.explStrip.Checked = false;
            this.residualStrip.Enabled = true;
            this.residualStrip.Checked = true;

            this.allowEvenlyDistributedSampleSelection = true;

            // The 2D plot starts hidden and is only shown by SetInfluenceMatrix for the X-only or
            // Y-only cases.
            exPlot = plot2D;
            exPlot.Visible = false;
            this.Controls.Add(exPlot);

            //dont forget to set the headers
            if (strpNumerical.Checked)
                this.SetNumericalGridData();

            this.Mode_Normal();
        }

        /// <summary>
        /// Redraws the loading plot for the three chosen columns; nothing is drawn until all three
        /// combos have a selection.
        /// </summary>
        protected override void ChangePlotColumns()
        {
            if (cmbColumnX.SelectedIndex != -1 && cmbColumnY.SelectedIndex != -1 && cmbColumnZ.SelectedIndex != -1)
            {
                //order of events is super important
                this.SetLoadingWeights();

                this.flexChart.ChartArea.AxisX.Title = cmbColumnX.SelectedItem.ToString();
                this.flexChart.ChartArea.AxisY.Title = cmbColumnY.SelectedItem.ToString();
                this.flexChart.ChartArea.AxisZ.Title = cmbColumnZ.SelectedItem.ToString();

                if (strpNumerical.Checked)
                    this.SetNumericalGridData();
            }
        }

        /// <summary>
        /// Sets up the custom 3D plot
        /// </summary>
        /// <param name="loadWgts"></param>
        /// <param name="yLoad"></param>
        public void SetProjLoadings(ELROTIA.Interfaces.IMatrix loadWgts, ELROTIA.Interfaces.IMatrix yLoad)
        {

            // Marks the projection variant, which only changes the titles chosen in
            // SetLoadingWeights to "Scores".
            this.plotTypeProjLoadings = true;

            this.SetPLSLoadings(loadWgts, yLoad);

        }

        /// <summary>
        /// Marks the loading-weight variant, which only changes the titles chosen in
        /// SetLoadingWeights.
        /// </summary>
        public void SetPLSLoadingWeights(ELROTIA.Interfaces.IMatrix loadWgts, ELROTIA.Interfaces.IMatrix yLoad)
        {
            this.plotTypeXYWeights = true;

            this.SetPLSLoadings(loadWgts, yLoad);
        }

        /// <summary>
        /// Create 3-D load/weight plots.
        /// </summary>
        /// <param name="loadWgts"></param>
        /// <param name="yLoad"></param>
        public void SetPLSLoadings(ELROTIA.Interfaces.IMatrix loadWgts, ELROTIA.Interfaces.IMatrix yLoad)
        {
            // Stores the two matrices and builds the loading view; rows of each matrix become
            // points and the chosen columns become coordinates.
            this.matrixData = loadWgts;
            this.LoadWeights = loadWgts;
            this.yLoadings = yLoad;

            // Both matrices must be two-dimensional with at least one column; otherwise the method
            // returns without building toolbars.
            if (this.LoadWeights == null || this.LoadWeights.GetDimensionCount() != 2 || 
                this.LoadWeights.GetSize(1) == 0 || this.yLoadings == null || 
                this.yLoadings.GetDimensionCount() != 2 || this.yLoadings.GetSize(1) == 0)
                return;

            this.CreateXYToolbar();
            this.CreateMenuAndToolbars();
            // This path uses the inherited navigation strip, not CreateNavigationToolbar, so
            // navToolbar stays null here and GetToolBars leaves it out.
            this.CreateNavigationToolStrip();
            this.SetSelectionModes(false, false, false);

            this.xStrip.Visible = true;
            this.xStrip.Enabled = true;
            this.xStrip.Checked = true;

            this.yStrip.Checked = true;
            this.yStrip.Visible = true;
            this.yStrip.Enabled = true;

            this.cmbColumnX.Visible = true;
            this.cmbColumnY.Visible = true;
            this.cmbColumnZ.Visible = true;

            // One item per column of yLoad, labelled "PC -1", "PC -2" and so on. The item index is
            // then used as a column index into both LoadWeights and yLoadings.
            for (int i = 0; i < yLoad.GetSize(1); i++)
            {
                cmbColumnX.Items.Add("PC -" + (i+1));
                cmbColumnY.Items.Add("PC -" + (i+1));
                cmbColumnZ.Items.Add("PC -" + (i+1));
            }

            // Defaults to PC -1, -2 and -3 on X, Y and Z. With only 2 columns, Z falls back to PC
            // -1; with 1 column all three use PC -1.
            if (cmbColumnX.Items.Count >= 1)
                cmbColumnX.SelectedIndex = 0;
            if (cmbColumnY.Items.Count >= 2)
                cmbColumnY.SelectedIndex = 1;
            else
                cmbColumnY.SelectedIndex = 0;

            if (cmbColumnZ.Items.Count >= 3)
                cmbColumnZ.SelectedIndex = 2;
            else
                cmbColumnZ.SelectedIndex = 0;

            // The variance buttons belong only to the influence view, so they are hidden here.
            this.explStrip.Visible = false;
            this.residualStrip.Visible = false;

            this.Mode_Normal();

            //dont forget to set the headers
            if (strpNumerical.Checked)
                this.SetNumericalGridData();
        }

        /// <summary>
        /// Sets up the cube plot: factor combinations go into cmbNavigate, responses into
        /// cmbResNavigate, and the data comes from the design on each selection.
        /// </summary>
        public void SetCubePlot(object[] headers, object[] resNames, XPeriment.Design design)
        {
            if (headers == null || design == null)
                return;
            this.plotTypeCubePlot = true;

            this.des = design;
            
            this.CreateMenuAndToolbars();
            this.CreateNavigationToolbar();
            this.CreateResponseToolbar();
            this.resToolbar.Visible = true;
            this.SetSelectionModes(false, false, false);

            //collect the main effects (single-character names)
            List<string> pcCount = new List<string>();
            // Only single-character effect names are kept as factors; longer names are skipped.
            string[] pcList = des.getEffectNames(true);

            for (int x = 0; x < pcList.Length; x++)
            {
                if (pcList[x].Length == 1)
                {
                    pcCount.Add(pcList[x]);
                }
            }

            //build the factor combinations to plot: a pair for two factors,
            //otherwise every combination of three factors
            List<string> pcFound = new List<string>();
            // Two factors give one pair ("AB"). With factors A, B, C and D the nested loops give
            // every ordered triple once: ABC, ABD, ACD and BCD. Fewer than two factors leave the
            // combo empty, so nothing is drawn.
            if (pcCount.Count == 2)
            {
                pcFound.Add(pcCount[0] + pcCount[1]);
            }
            else if (pcCount.Count > 2)
            {
                string s = string.Empty;
                for (int x = 0; x < pcCount.Count; x++)
                {
                    for (int y = (x + 1); y < pcCount.Count; y++)
                    {
                        for (int z = (y + 1); z < pcCount.Count; z++)
                        {
                            s = pcCount[x] + pcCount[y] + pcCount[z];
                            if (!pcFound.Contains(s))
                                pcFound.Add(s);

                        }
                    }
                }
            }

            foreach (string plots in pcFound)
            {
                cmbNavigate.Items.Add(plots);
            }

            // One response item is added for each name in resNames, in order; the response index
            // passed to the design is this item's position.
            for (int x = 0; x < resNames.Length; x++)
            {
                cmbResNavigate.Items.Add(resNames[x]);
            }

            // The combination is selected before the response; only the second selection completes
            // the condition in SetCubePlot() and draws.
            if (cmbNavigate.Items.Count > 0)
            {
                cmbNavigate.SelectedIndex = 0;
            }

            if (cmbResNavigate.Items.Count > 0)
            {
                cmbResNavigate.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds the loading data set from whichever sources are checked and picks the title
        /// from the checked buttons and the plot-kind flag.
        /// </summary>
        private void SetLoadingWeights()
        {
            // remember to clear data first
            if (dataSetPoint != null)
            {
                ((IList)dataSetPoint.SeriesCollection).Clear();
            }

            dataSetPoint = new Chart3DDataSetPoint();

            // X data is added first, so its series is index 0 (blue) and Y's is index 1 (red).
            // With only Y checked, Y's series becomes index 0, which CreateSecondSeries handles.
            if (xStrip.Checked && yStrip.Checked)
            {
                CreateFirstSeries();
                CreateSecondSeries();

                if (this.plotTypeXYWeights)
                {
                    SetPlotTitle("X-loading Weights and Y-loadings");
                }
                else if (this.plotTypeProjLoadings)
                {
                    SetPlotTitle("Scores");
                }
                else
                {
                    SetPlotTitle("X- and Y-loadings");
                }
            }
            else if (xStrip.Checked)
            {
                CreateFirstSeries();
                if (this.plotTypeXYWeights)
                {
                    SetPlotTitle("X-loading Weights");
                }
                else if (this.plotTypeProjLoadings)
                {
                    SetPlotTitle("Scores");
                }
                else
                {
                    SetPlotTitle("X-loadings");
                }
            }
            else if (yStrip.Checked)
            {
                CreateSecondSeries();
                if (this.plotTypeXYWeights)
                {
                    SetPlotTitle("Y-loadings");
                }
                else if (this.plotTypeProjLoadings)
                {
                    SetPlotTitle("Scores");
                }
                else
                {
                    SetPlotTitle("Y-loadings");
                }
            }

            // Set data set object as an data set for data set group object
            flexChart.ChartGroups[0].ChartData.Set = dataSetPoint;

        }

        /// <summary>
        /// Sets both sources on and chooses the variance kind; when exp and res are both true, res
        /// is applied last and wins, and when both are false the pair is left unchanged. No redraw
        /// is done here.
        /// </summary>
        public void SetXYInfluenceSettings(bool exp, bool res)
        {
            xStrip.Checked = true;
            yStrip.Checked = true;

            if (exp)
            {
                explStrip.Checked = true;
                residualStrip.Checked = false;
            }
            if (res)
            {
                explStrip.Checked = false;
                residualStrip.Checked = true;
            }
        }

        /// <summary>
        /// Chooses what to draw from the four buttons. With X and Y both checked, the 3D chart
        /// shows hi against the X and Y matrices of the checked kind (residual or explained). With
        /// only one of them checked, the 2D plot is shown, getting hi, that side's matrix of the
        /// checked kind, then the other kind for the same side.
        /// </summary>
        public void SetInfluenceMatrix()
        {
            if (residualStrip.Checked)
            {
                // res and X and Y
                if (xStrip.Checked && yStrip.Checked)
                {
                    SetInfluence(hiMatrix, resXCalSamp, resYCalSamp);
                    if (!strpNumerical.Checked)
                    {
                        this.flexChart.BringToFront();
                        this.flexChart.Focus();
                    }
                }
                // res and X only
                else if (xStrip.Checked && !yStrip.Checked)
                {
                    // For the one-source cases the 3D chart is moved behind and the 2D plot is
                    // shown on top of it.
                    this.flexChart.SendToBack();
                    exPlot.Visible = true;
                    exPlot.SetMatrixInfluence(hiMatrix, resXCalSamp, expXCalSamp, this, xStrip.Checked, yStrip.Checked);
                    exPlot.SetPlotTitle("Influence");
                    exPlot.MoveToOptimalPC();
                    exPlot.Visible = true;
                    exPlot.BringToFront();
                }
                // res and y only
                else if (!xStrip.Checked && yStrip.Checked)
                {
                    this.flexChart.SendToBack();
                    exPlot.SetMatrixInfluence(hiMatrix, resYCalSamp, expYCalSamp, this, xStrip.Checked, yStrip.Checked);
                    exPlot.SetPlotTitle("Influence");
                    exPlot.MoveToOptimalPC();
                    exPlot.Visible = true;
                    exPlot.BringToFront();
                }
            }
            else
            {
                // Explained x and y only
                if (xStrip.Checked && yStrip.Checked)
                {
                    SetInfluence(hiMatrix, expXCalSamp, expYCalSamp);
                }
                // Explained x only
                else if (xStrip.Checked && !yStrip.Checked)
                {
                    this.flexChart.SendToBack();
                    exPlot.SetMatrixInfluence(hiMatrix, expXCalSamp, resXCalSamp, this, xStrip.Checked, yStrip.Checked);
                    exPlot.Visible = true;
                }
                // Explained y only
                else if (!xStrip.Checked && yStrip.Checked)
                {
                    this.flexChart.SendToBack();
                    exPlot.SetMatrixInfluence(hiMatrix, expYCalSamp, resYCalSamp, this, xStrip.Checked, yStrip.Checked);
                    exPlot.SetPlotTitle("Influence");
                    exPlot.Visible = true;
                }
            }
        }

        /// <summary>
        /// Draws one cube plot series from the design table. For a triple, columns 0-2 are
        /// coordinates and columns 3-5 hold axis label texts; for a pair, columns 0-1 are
        /// coordinates and columns 2-3 hold label texts. The last column is always the response.
        /// </summary>
        private void CreateCubeSeries(object[,] data, int fIndex, int sIndex, int tIndex)
        {
            if (pts0 != null)
                pts0 = null;

            string props = cmbNavigate.SelectedItem.ToString();
            // The labels of the previous combination or response are removed. Label 0, the hover
            // tooltip made in the constructor, is kept.
            while (this.flexChart.ChartLabels.LabelsCollection.Count > 1)
            {
                this.flexChart.ChartLabels.LabelsCollection.RemoveAt(this.flexChart.ChartLabels.LabelsCollection.Count - 1);
            }
            // GetUpperBound(0) is the last row index, so a table with rows 0..7 gives rowCount 8.
            rowCount = Convert.ToInt32(data.GetUpperBound(0)) + 1;
            pts0 = (Chart3DPoint[])Array.CreateInstance(typeof(Chart3DPoint), rowCount);
            for (int i = 0; i < rowCount; i++)
            {
                double valueX = Convert.ToDouble(data[i, fIndex]);
                double valueZ = 0;
                // Pairs are drawn flat with Z fixed at 0, so the third index column is read only
                // for triples.
                if (cmbNavigate.SelectedItem.ToString().Length > 2)
                {
                    valueZ = Convert.ToDouble(data[i, tIndex]);
                }
                double valueY = Convert.ToDouble(data[i, sIndex]);
                pts0[i].X = valueX;
                pts0[i].Y = valueY;
                pts0[i].Z = valueZ;

                // The response is read from the last column, whatever the table width.
                double response = Convert.ToDouble(data[i, data.GetUpperBound(1)]);
                // One label is added per row after the tooltip, so label index i + 1 and point index
                // i stay aligned. The label is attached to point i of series 0 through DataIndex.
                this.flexChart.ChartLabels.AddNewLabel();
                // Double.CompareTo treats NaN as equal to NaN, so NaN responses get a blank,
                // unconfigured label. The label is still added, which keeps later label indices
                // aligned with point indices.
                if (response.CompareTo(double.NaN) != 0)
                {
                    this.flexChart.ChartLabels[i + 1].AttachMethod = AttachMethodEnum.DataIndex;
                    this.flexChart.ChartLabels[i + 1].Connected = false;
                    this.flexChart.ChartLabels[i + 1].Offset = 13;
                    this.flexChart.ChartLabels[i + 1].LabelCompass = LabelCompassEnum.C;
                    this.flexChart.ChartLabels[i + 1].Visible = true;
                    this.flexChart.ChartLabels[i + 1].Style.HorizontalAlignment = AlignHorzEnum.Center;
                    this.flexChart.ChartLabels[i + 1].Style.Border.BorderStyle = BorderStyleEnum.None;
                    this.flexChart.ChartLabels[i + 1].Style.BackColor = Color.AliceBlue;
                    this.flexChart.ChartLabels[i + 1].AttachMethodData.PointIndex = i;
                    this.flexChart.ChartLabels[i + 1].AttachMethodData.SeriesIndex = 0;
                    this.flexChart.ChartLabels[i + 1].Text = String.Format("{0:F4}", response);
                }
            }

            dataSetPoint.AddSeries(pts0);

            dataSetPoint.SeriesCollection[0].Style.SymbolStyle.Color = System.Drawing.Color.Blue;

            dataSetPoint.SeriesCollection[0].Style.SymbolStyle.Shape = SymbolShapeEnum.Sphere;

            // Axes switch to value labels so the ticks show the texts from the table instead of
            // numbers.
            flexChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
            flexChart.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.ValueLabels;

            flexChart.ChartArea.AxisX.Visible = true;
            flexChart.ChartArea.AxisY.Visible = true;

            flexChart.ChartArea.AxisX.ValueLabels.Clear();
            flexChart.ChartArea.AxisY.ValueLabels.Clear();

            if (props.Length > 2)
            {
                flexChart.ChartArea.AxisZ.AnnoMethod = AnnotationMethodEnum.ValueLabels;
                flexChart.ChartArea.AxisZ.Visible = true;

                flexChart.ChartArea.AxisZ.ValueLabels.Clear();

                flexChart.ChartArea.AxisX.Title = props.Substring(0,1);
                flexChart.ChartArea.AxisY.Title = props.Substring(1,1);
                flexChart.ChartArea.AxisZ.Title = props.Substring(2,1);
            }
            else
            {
                flexChart.ChartArea.AxisX.Title = props.Substring(0, 1);
                flexChart.ChartArea.AxisY.Title = props.Substring(1, 1);
            }

            // Each row adds a tick per axis at its coordinate, with the text from the matching
            // label column; for a triple, column 0's value gets column 3's text on X. Rows where
            // either cell is null add no tick.
            for (int i = 0; i < rowCount; i++)
            {
                if (props.Length > 2)
                {
                    if (data[i, 0] != null && data[i, 3] != null)
                    {
                        flexChart.ChartArea.AxisX.ValueLabels.Add(Convert.ToDouble(data[i, 0]), data[i, 3].ToString());
                    }
                    if (data[i, 1] != null && data[i, 4] != null)
                    {
                        flexChart.ChartArea.AxisY.ValueLabels.Add(Convert.ToDouble(data[i, 1]), data[i, 4].ToString());
                    }
                    if (data[i, 2] != null && data[i, 5] != null)
                    {
                        flexChart.ChartArea.AxisZ.ValueLabels.Add(Convert.ToDouble(data[i, 2]), data[i, 5].ToString());
                    }
                }
                else
                {
                    if (data[i, 0] != null && data[i, 2] != null)
                        flexChart.ChartArea.AxisX.ValueLabels.Add(Convert.ToDouble(data[i, 0]), data[i, 2].ToString());

                    if (data[i, 1] != null && data[i, 3] != null)
                        flexChart.ChartArea.AxisY.ValueLabels.Add(Convert.ToDouble(data[i, 1]), data[i, 3].ToString());
                }

            }
        }

        /// <summary>
        /// Handles mouse movement over the flex chart control.
        /// </summary>
        public override void flexChart_MouseMove(object sender, MouseEventArgs e)
        {
            // After the inherited handling, the cube plot reapplies the label visibility, so
            // labels follow the response toggle after each mouse move.
            base.flexChart_MouseMove(sender, e);
            if (this.plotTypeCubePlot)
            {
                this.ResponseLabelVisibility();
            }
        }

        /// <summary>
        /// Builds the X series from LoadWeights: one point per row, read from the three selected
        /// columns.
        /// </summary>
        private void CreateFirstSeries()
        {
            if (pts0 != null)
                pts0 = null;

            rowCount = Convert.ToInt32(LoadWeights.GetSize(0));
            pts0 = (Chart3DPoint[])Array.CreateInstance(typeof(Chart3DPoint), rowCount);
            for (int i = 0; i < rowCount; i++)
            {
                // Rows where any selected element is null are skipped and keep the array's default
                // point.
                if (this.LoadWeights.GetElement(i, this.cmbColumnX.SelectedIndex) != null
                    && this.LoadWeights.GetElement(i, this.cmbColumnY.SelectedIndex) != null
                    && this.LoadWeights.GetElement(i, this.cmbColumnZ.SelectedIndex) != null)
                {
                    double valueX = Convert.ToDouble(this.LoadWeights.GetElement(i, this.cmbColumnX.SelectedIndex));
                    double valueY = Convert.ToDouble(this.LoadWeights.GetElement(i, this.cmbColumnY.SelectedIndex));
                    double valueZ = Convert.ToDouble(this.LoadWeights.GetElement(i, this.cmbColumnZ.SelectedIndex));

                    // The Y combo's column goes into the point's Z and the Z combo's column into
                    // its Y; CreateSecondSeries uses the same crossing.
                    pts0[i].X = valueX;
                    pts0[i].Y = valueZ;
                    pts0[i].Z = valueY;
                }
            }

            dataSetPoint.AddSeries(pts0);

            dataSetPoint.SeriesCollection[0].Style.SymbolStyle.Color = System.Drawing.Color.Blue;

            dataSetPoint.SeriesCollection[0].Style.SymbolStyle.Shape = SymbolShapeEnum.Sphere;
        }

        /// <summary>
        /// Builds the Y series from yLoadings with the same column choice and axis crossing as
        /// CreateFirstSeries.
        /// </summary>
        private void CreateSecondSeries()
        {
            if (pts1 != null)
                pts1 = null;

            // This rowCount is local, so the rowCount field keeps the value that was set by
            // CreateFirstSeries.
            int rowCount = Convert.ToInt32(yLoadings.GetSize(0));
            pts1 = (Chart3DPoint[])Array.CreateInstance(typeof(Chart3DPoint), rowCount);
            for (int i = 0; i < rowCount; i++)
            {
                if (this.yLoadings.GetElement(i, this.cmbColumnX.SelectedIndex) != null 
                    && this.yLoadings.GetElement(i, this.cmbColumnY.SelectedIndex) != null
                    && this.yLoadings.GetElement(i, this.cmbColumnZ.SelectedIndex) != null)
                {
                    double valueX = Convert.ToDouble(this.yLoadings.GetElement(i, this.cmbColumnX.SelectedIndex));
                    double valueY = Convert.ToDouble(this.yLoadings.GetElement(i, this.cmbColumnY.SelectedIndex));
                    double valueZ = Convert.ToDouble(this.yLoadings.GetElement(i, this.cmbColumnZ.SelectedIndex));

                    pts1[i].X = valueX;
                    pts1[i].Y = valueZ;
                    pts1[i].Z = valueY;
                }
            }

            dataSetPoint.AddSeries(pts1);

            // With only Y checked this is the sole series (index 0); otherwise it follows the X
            // series at index 1.
            if (dataSetPoint.SeriesCollection.Count == 1)
            {
                dataSetPoint.SeriesCollection[0].Style.SymbolStyle.Color = System.Drawing.Color.Red;

                dataSetPoint.SeriesCollection[0].Style.SymbolStyle.Shape = SymbolShapeEnum.Sphere;
            }
            else
            {
                dataSetPoint.SeriesCollection[1].Style.SymbolStyle.Color = System.Drawing.Color.Red;

                dataSetPoint.SeriesCollection[1].Style.SymbolStyle.Shape = SymbolShapeEnum.Sphere;
            }
        }

        /// <summary>
        /// Draws the 3D influence plot for the selected component: each row i gives a point from
        /// column cmbNavigate.SelectedIndex of matOne, matTwo and matThree.
        /// </summary>
        private void SetInfluence(ELROTIA.Interfaces.IMatrix matOne, ELROTIA.Interfaces.IMatrix matTwo, ELROTIA.Interfaces.IMatrix matThree)
        {
            // matrixData is pointed at hi so inherited code works on the influence matrix.
            this.matrixData = matOne;

            this.flexChart.ChartGroups[0].ChartData.ResetContourData(); 
            dataSetPoint = new Chart3DDataSetPoint();

            // Set axis for z so sample can have clipping on z-axis for clipping in other axis
            Chart3DPoint[] testz = (Chart3DPoint[])Array.CreateInstance(typeof(Chart3DPoint), 1);
            // The one-point series is series 0 and is labelled "Origin" below; the real samples
            // become series 1.
            dataSetPoint.AddSeries(testz);

            rowCount = Convert.ToInt32(matOne.GetSize(0));
            pts0 = (Chart3DPoint[])Array.CreateInstance(typeof(Chart3DPoint), rowCount);

            // If reading any element throws, the exception is caught and the loop stops; the rows
            // not yet read keep default points and the chart is still drawn.
            try
            {
                for (int i = 0; i < rowCount; i++)
                {
                    if (matOne.GetElement(i, this.cmbNavigate.SelectedIndex) != null
                        && matTwo.GetElement(i, this.cmbNavigate.SelectedIndex) != null
                        && matThree.GetElement(i, this.cmbNavigate.SelectedIndex) != null)
                    {
                        double valueX = Convert.ToDouble(matOne.GetElement(i, this.cmbNavigate.SelectedIndex));
                        double valueY = Convert.ToDouble(matTwo.GetElement(i, this.cmbNavigate.SelectedIndex));
                        double valueZ = Convert.ToDouble(matThree.GetElement(i, this.cmbNavigate.SelectedIndex));

                        pts0[i].X = valueX;
                        pts0[i].Y = valueY;
                        pts0[i].Z = valueZ;
                    }
                }
            }
            catch (Exception)
            {
            }

            // The point's Y value comes from matTwo while AxisZ carries matTwo's name, and the
            // reverse holds for matThree, matching the crossing used in the loading series.
            flexChart.ChartArea.AxisX.Title = matOne.GetName();
            flexChart.ChartArea.AxisY.Title = matThree.GetName();
            flexChart.ChartArea.AxisZ.Title = matTwo.GetName();

            dataSetPoint.AddSeries(pts0); // Add to chart data set
            flexChart.ChartGroups[0].ChartData.Set = dataSetPoint; // Show chart

            dataSetPoint.SeriesCollection[0].Label = "Origin";

            // The grid is refreshed here because it copies pts0, which has just been rebuilt.
            this.SetNumericalGridData();
        }

        /// <summary>
        /// Fills the numerical grid with what the chart shows: the influence points, or the
        /// selected loading columns.
        /// </summary>
        public override void SetNumericalGridData()
        {
            if (grid == null)
                this.CreateNumericalGrid();

            ELROTIA.Interfaces.IMatrix influenceData = null;

            if (this.plotTypeXYInfluence)
            {
                if (this.cmbColumnX.Items.Count >= 0 && this.cmbColumnY.Items.Count >= 0
                && this.cmbColumnZ.Items.Count >= 0 && this.grid != null)
                {
                    // Builds a rowCount × 3 real matrix from pts0 in X, Y and Z order, so it
                    // depends on SetInfluence having filled pts0 and rowCount.
                    influenceData = new ELROTIA.Interfaces.Matrix("Matrix", ELROTIA.Interfaces.DataType.REAL, new long[] { this.rowCount, 3 });
                    for (int i = 0; i < this.rowCount; i++)
                    {
                        influenceData.SetElement(this.pts0[i].X, new long[] { i, 0 });
                        influenceData.SetElement(this.pts0[i].Y, new long[] { i, 1 });
                        influenceData.SetElement(this.pts0[i].Z, new long[] { i, 2 });
                    }
                    influenceData.SetHeaderCount(0, 1);
                    influenceData.SetHeaderCount(1, 1);
                    // Row headers are taken from hiMatrix's dimension 0, so the grid rows keep the
                    // sample names.
                    influenceData.SetHeaders(0, 0, this.hiMatrix.GetHeaders(0, 0));

                    ((IMatrixViewer)grid).SetMatrix(influenceData);

                }
            }
            else
            {

                if (this.cmbColumnX.Items.Count >= 0 && this.cmbColumnY.Items.Count >= 0
                    && this.cmbColumnZ.Items.Count >= 0 && this.grid != null)
                {

                    // Vertical attachment places the Y loadings after the X loadings when both are
                    // shown.
                    ELROTIA.Interfaces.VirtualMatrix tempMat = new ELROTIA.Interfaces.VirtualMatrix(ELROTIA.Interfaces.MatrixAttachType.Vertical);
                    if (xStrip.Checked && yStrip.Checked)
                    {
                        // The column list holds 1-based indices joined by commas; selections PC
                        // -1, PC -2 and PC -3 (indices 0, 1, 2) give "1,2,3".
                        ELROTIA.Interfaces.MatrixTransWrapper tempLoadWgts =
                            new ELROTIA.Interfaces.MatrixTransWrapper(this.LoadWeights, null, (this.cmbColumnX.SelectedIndex + 1).ToString()
                            + "," + (this.cmbColumnY.SelectedIndex + 1).ToString()
                            + "," + (this.cmbColumnZ.SelectedIndex + 1).ToString());
                        ELROTIA.Interfaces.MatrixTransWrapper tempYLoads =
                            new ELROTIA.Interfaces.MatrixTransWrapper(this.yLoadings, null, (this.cmbColumnX.SelectedIndex + 1).ToString()
                            + "," + (this.cmbColumnY.SelectedIndex + 1).ToString() + ","
                            + (this.cmbColumnZ.SelectedIndex + 1).ToString());

                        tempMat.AddMatrix(tempLoadWgts);
                        tempMat.AddMatrix(tempYLoads);

                    }
                    else if (xStrip.Checked)
                    {
                        ELROTIA.Interfaces.MatrixTransWrapper tempLoadWgts =
                            new ELROTIA.Interfaces.MatrixTransWrapper(this.LoadWeights, null, (this.cmbColumnX.SelectedIndex + 1).ToString()
                            + "," + (this.cmbColumnY.SelectedIndex + 1).ToString() + ","
                            + (this.cmbColumnZ.SelectedIndex + 1).ToString());
                        tempMat.AddMatrix(tempLoadWgts);
                    }
                    else
                    {
                        // Reached when X is unchecked; the toggle rules never leave both X and Y
                        // unchecked, so Y is shown here.
                        ELROTIA.Interfaces.MatrixTransWrapper tempYLoads =
                            new ELROTIA.Interfaces.MatrixTransWrapper(this.yLoadings, null, (this.cmbColumnX.SelectedIndex + 1).ToString()
                            + "," + (this.cmbColumnY.SelectedIndex + 1).ToString() + ","
                            + (this.cmbColumnZ.SelectedIndex + 1).ToString());
                        tempMat.AddMatrix(tempYLoads);
                    }
                    // The combined matrix takes its name from the inherited plotProperties header.
                    tempMat.SetName(this.plotProperties.header);

                    ((IMatrixViewer)grid).SetMatrix(tempMat);
                }
            }
        }

        /// <summary>
        /// When only X or only Y is selected in the influence view, the embedded 2D plot is the one
        /// on screen, so the copy is taken from it.
        /// </summary>
        public override void Copy(System.Drawing.Graphics g)
        {
            if ((this.xStrip.Checked && this.yStrip.Checked) || !this.plotTypeXYInfluence)
            {
                base.Copy(g);
            }
            else
            {
                this.exPlot.Copy(g);
            }
        }


    }
}
