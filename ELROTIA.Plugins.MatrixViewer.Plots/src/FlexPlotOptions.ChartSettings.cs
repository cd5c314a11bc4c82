/*
 * Moves chart settings in both directions between the C1Chart held in flexChart and the controls
 * of this options form. The Load methods read the chart, chartBase and chartType into check boxes,
 * text boxes and combos. The Set methods read those controls back and write them to flexChart,
 * chartBase or plotProperties. The form's fields are the shared state, including the fonts fntX,
 * fntY, fntHeader and fntLegend, which are chosen elsewhere and only applied here. Axis and value
 * labels use an integer option on chartBase (0 hidden, 1 numbers, 2 names), and after changing one
 * the matching chartBase method is called to apply it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using C1.Win.C1Chart;

namespace ELROTIA.Plugins.MatrixViewer
{
    public partial class FlexPlotOptions : System.Windows.Forms.Form
    {
        #region Appearance

        /// <summary>
        /// LoadAppearance() method loads chart properties to Appearance page of the Options form.
        /// </summary>
        /// 
        private void LoadAppearance()
        {
            // Fills the Appearance page from the live chart so the form opens with the current
            // values; nothing is written back to the chart here.
            txtABgColor.BackColor = flexChart.BackColor;
            // The border style is shown as the name of its enum value in the combo text, and the
            // float thickness is cast to decimal for the NumericUpDown.
            cboAStyle.Text = flexChart.Style.Border.BorderStyle.ToString();
            nudAThickness.Value = (decimal)flexChart.Style.Border.Thickness;

            // One check box stands for two chart flags: it is checked only when anti-aliased
            // graphics and anti-aliased text are both on, so a chart with just one of them shows
            // unchecked.
            if (flexChart.UseAntiAliasedGraphics && flexChart.UseAntiAliasedText)
            {
                chkAAntialiasing.Checked = true;
            }
            else
            {
                chkAAntialiasing.Checked = false;
            }

            // Series controls are filled from the first series of the first chart group only; with
            // no series at all the group box is disabled below and no style is read.
            if (flexChart.ChartGroups[0].ChartData.SeriesList.Count > 0)
            {
                grpSeries.Enabled = true;

                // Pie and histogram charts keep the series group disabled and return before any
                // series style is read, even though series exist.
                if (flexChart.ChartGroups[0].ChartType == Chart2DTypeEnum.Pie || flexChart.ChartGroups[0].ChartType == Chart2DTypeEnum.Histogram)
                {
                    grpSeries.Enabled = false;
                    return;
                }

                // Only line, scatter and cnd load values into the series group; any other type,
                // such as bar, leaves the group enabled but unfilled.
                if (chartType == "line")
                {
                    lblLineSize.Text = "Line size:";

                    // A line pattern of None is read as lines hidden, and the line size box is
                    // disabled to match, the same pairing chkShowLines_CheckedChanged keeps.
                    if (flexChart.ChartGroups[0].ChartData.SeriesList[0].LineStyle.Pattern == LinePatternEnum.None)
                    {
                        chkShowLines.Checked = false;
                        nupdnLineSize.Enabled = false;
                    }
                    else
                    {
                        chkShowLines.Checked = true;
                        nupdnLineSize.Enabled = true;
                    }

                    // The same rule holds for points: a symbol shape of None is read as points
                    // hidden.
                    if (flexChart.ChartGroups[0].ChartData.SeriesList[0].SymbolStyle.Shape == SymbolShapeEnum.None)
                    {
                        chkShowPoints.Checked = false;
                        nupdnPointSize.Enabled = false;
                    }
                    else
                    {
                        chkShowPoints.Checked = true;
                        nupdnPointSize.Enabled = true;
                    }

                    // NumericUpDown.Value throws ArgumentOutOfRangeException for a value outside
                    // the control's Minimum and Maximum, so those limits must cover the thickness
                    // and symbol size the chart can hold.
                    nupdnLineSize.Value = (decimal)flexChart.ChartGroups[0].ChartData.SeriesList[0].LineStyle.Thickness;
                    nupdnPointSize.Value = (decimal)flexChart.ChartGroups[0].ChartData.SeriesList[0].SymbolStyle.Size;
                }
                else if (chartType == "scatter" || chartType == "cnd")
                {
                    lblLineSize.Text = "Line size:";

                    // For scatter and cnd only the check boxes are set and the size boxes' Enabled
                    // state is not assigned; a change to Checked raises CheckedChanged, so if the
                    // handlers below are attached, the size boxes follow it.
                    if (flexChart.ChartGroups[0].ChartData.SeriesList[0].LineStyle.Pattern == LinePatternEnum.None)
                    {
                        chkShowLines.Checked = false;
                    }
                    else
                    {
                        chkShowLines.Checked = true;
                    }

                    if (flexChart.ChartGroups[0].ChartData.SeriesList[0].SymbolStyle.Shape == SymbolShapeEnum.None)
                    {
                        chkShowPoints.Checked = false;
                    }
                    else
                    {
                        chkShowPoints.Checked = true;
                    }

                    nupdnLineSize.Value = (decimal)flexChart.ChartGroups[0].ChartData.SeriesList[0].LineStyle.Thickness;
                    nupdnPointSize.Value = (decimal)flexChart.ChartGroups[0].ChartData.SeriesList[0].SymbolStyle.Size;
                }

            }
            else
            {
                // With no series there is nothing to style, so the whole series group is greyed
                // out.
                grpSeries.Enabled = false;
            }
        }

        /// <summary>
        /// chkShowPoints_CheckedChanged() method enables/disables point size selection fields depending on the point selection by the user.
        /// </summary>
        /// 
        private void chkShowPoints_CheckedChanged(object sender, System.EventArgs e)
        {
            // Keeps the point size box usable only while points are shown; LoadAppearance sets the
            // same pairing directly for line charts.
            if (chkShowPoints.Checked)
            {
                nupdnPointSize.Enabled = true;
            }
            else
            {
                nupdnPointSize.Enabled = false;
            }
        }

        /// <summary>
        /// chkShowLines_CheckedChanged() method enables/disables line size selection fields depending on the line selection by the user.
        /// </summary>
        /// 
        private void chkShowLines_CheckedChanged(object sender, System.EventArgs e)
        {
            // Mirrors chkShowPoints_CheckedChanged for the line size box.
            if (chkShowLines.Checked)
            {
                nupdnLineSize.Enabled = true;
            }
            else
            {
                nupdnLineSize.Enabled = false;
            }
        }

        #endregion

        /// <summary>
        /// GetFonts() method collects the names of the installed font families and finds the ones used by the axes, header and legend.
        /// </summary>
        /// 
        private void GetFonts()
        {
            // Walks the installed font families in the collection's order and stores each name in
            // objFonts at the same index, so an index recorded here selects that same name from
            // the array.
            System.Drawing.Text.InstalledFontCollection fc = new System.Drawing.Text.InstalledFontCollection();
            // The loop writes one slot per installed family, so fontFamilies must have at least as
            // many entries as fc.Families.
            objFonts = new object[fontFamilies.Length];
            int nIndex = 0;

            foreach (FontFamily ff in fc.Families)
            {
                objFonts.SetValue(ff.Name, nIndex);

                // Each of the four checks records the index of the family whose name equals that
                // element's font name; if the X-axis font is the third family listed, xIndex
                // becomes 2. A font whose family is not in the collection leaves its index field
                // unchanged.
                if (flexChart.ChartArea.AxisX.Font.Name == ff.Name)
                {
                    xIndex = nIndex;
                }

                if (flexChart.ChartArea.AxisY.Font.Name == ff.Name)
                {
                    yIndex = nIndex;
                }

                if (flexChart.Header.Style.Font.Name == ff.Name)
                {
                    hdrIndex = nIndex;
                }

                if (flexChart.Legend.Style.Font.Name == ff.Name)
                {
                    lgdIndex = nIndex;
                }

                nIndex++;
            }
        }

        #region X-Axis Settings


        /// <summary>
        /// SetXAxis() method sets X-axis setting to the chart based on the options selected by the user.
        /// </summary>
        /// 
        public void SetXAxis()
        {
            // Applies the X-axis page in a fixed order. A numeric box that fails to parse shows
            // its error, switches to the first tab, and focuses and selects that box. The method
            // then continues with the remaining settings, so one call can show several messages.
            flexChart.ChartArea.AxisX.Font = fntX;

            // Titles longer than 50 characters are cut to their first 50 and get "..." appended; a
            // 60-character title becomes 53 characters, and a 50-character one is used as is.
            if (txtXTitle.Text.Length > 50)
            {
                flexChart.ChartArea.AxisX.Text = string.Format("{0}...", txtXTitle.Text.Substring(0, 50));
            }
            else
            {
                flexChart.ChartArea.AxisX.Text = txtXTitle.Text;
            }

            // Index 0 of the position combo puts the axis at the top (North); any other index,
            // including -1 for no selection, puts it at the bottom.
            if (cboXPosition.SelectedIndex == 0)
            {
                flexChart.ChartArea.AxisX.Compass = CompassEnum.North;
            }
            else
            {
                flexChart.ChartArea.AxisX.Compass = CompassEnum.South;
            }

            flexChart.ChartArea.AxisX.ForeColor = txtXColor.BackColor;

            if (chkXScaleReversed.Checked)
            {
                flexChart.ChartArea.AxisX.Reversed = true;
            }
            else
            {
                flexChart.ChartArea.AxisX.Reversed = false;
            }

            if (chkXScaleLogarithmic.Checked)
            {
                flexChart.ChartArea.AxisX.IsLogarithmic = true;
            }
            else
            {
                flexChart.ChartArea.AxisX.IsLogarithmic = false;
            }

            // Each Auto flag is written before its manual value, so when the value fails to parse
            // the flag is already false and the axis keeps its previous number.
            if (chkXScaleMajorAuto.Checked)
            {
                flexChart.ChartArea.AxisX.AutoMajor = true;
            }
            else
            {
                flexChart.ChartArea.AxisX.AutoMajor = false;

                try
                {
                    flexChart.ChartArea.AxisX.UnitMajor = Convert.ToDouble(txtXScaleMajor.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                    PlotTab.SelectedIndex = 0;
                    txtXScaleMajor.Focus();
                    txtXScaleMajor.SelectAll();
                }

            }

            if (chkXScaleMinorAuto.Checked)
            {
                flexChart.ChartArea.AxisX.AutoMinor = true;
            }
            else
            {
                flexChart.ChartArea.AxisX.AutoMinor = false;

                try
                {
                    flexChart.ChartArea.AxisX.UnitMinor = Convert.ToDouble(txtXScaleMinor.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                    PlotTab.SelectedIndex = 0;
                    txtXScaleMinor.Focus();
                    txtXScaleMinor.SelectAll();
                }

            }

            if (chkXScaleMaximumAuto.Checked)
            {
                flexChart.ChartArea.AxisX.AutoMax = true;
            }
            else
            {
                flexChart.ChartArea.AxisX.AutoMax = false;

                try
                {
                    flexChart.ChartArea.AxisX.Max = Convert.ToDouble(txtXScaleMaximum.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                    PlotTab.SelectedIndex = 0;
                    txtXScaleMaximum.Focus();
                    txtXScaleMaximum.SelectAll();
                }
            }

            if (chkXScaleMinimumAuto.Checked)
            {
                flexChart.ChartArea.AxisX.AutoMin = true;
            }
            else
            {

                flexChart.ChartArea.AxisX.AutoMin = false;

                try
                {
                    flexChart.ChartArea.AxisX.Min = Convert.ToDouble(txtXScaleMinimum.Text);
                }
                catch (Exception ex)
                {

                    MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                    PlotTab.SelectedIndex = 0;
                    txtXScaleMinimum.Focus();
                    txtXScaleMinimum.SelectAll();
                }
            }

            if (chkXScaleOriginAuto.Checked)
            {
                flexChart.ChartArea.AxisX.AutoOrigin = true;
            }
            else
            {
                flexChart.ChartArea.AxisX.AutoOrigin = false;

                try
                {
                    flexChart.ChartArea.AxisX.Origin = Convert.ToDouble(txtXScaleOrigin.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                    PlotTab.SelectedIndex = 0;
                    txtXScaleOrigin.Focus();
                    txtXScaleOrigin.SelectAll();
                }
            }

            // Grid colours come from the BackColor of the colour swatch boxes, not from their
            // text.
            flexChart.ChartArea.AxisX.GridMajor.Color = txtXmjColor.BackColor;
            flexChart.ChartArea.AxisX.GridMinor.Color = txtXmnColor.BackColor;

            // Grid spacing is parsed on every call, whether or not that grid is shown or
            // auto-spaced, so an invalid spacing box reports an error even for a hidden grid.
            try
            {
                flexChart.ChartArea.AxisX.GridMajor.Spacing = Convert.ToDouble(txtXMjSpacing.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                PlotTab.SelectedIndex = 0;
                txtXMjSpacing.Focus();
                txtXMjSpacing.SelectAll();
            }

            try
            {
                flexChart.ChartArea.AxisX.GridMinor.Spacing = Convert.ToDouble(txtXmnSpacing.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                PlotTab.SelectedIndex = 0;
                txtXmnSpacing.Focus();
                txtXmnSpacing.SelectAll();
            }

            // Visibility is written after all scale values, so a hidden axis still receives them.
            if (chkXVisible.Checked)
            {
                flexChart.ChartArea.AxisX.Visible = true;
            }
            else
            {
                flexChart.ChartArea.AxisX.Visible = false;
            }

            // The origin line switch is stored on chartBase rather than on the chart's axis.
            if (chkXOriginVisible.Checked)
            {
                chartBase.showXOrigin = true;
            }
            else
            {
                chartBase.showXOrigin = false;
            }


            // Showing a grid sets Visible and a dashed pattern. Hiding it only sets the pattern to
            // None and leaves Visible as it was.
            if (chkXmjVisible.Checked)
            {
                flexChart.ChartArea.AxisX.GridMajor.Visible = true;
                flexChart.ChartArea.AxisX.GridMajor.Pattern = LinePatternEnum.Dash;
            }
            else
                flexChart.ChartArea.AxisX.GridMajor.Pattern = LinePatternEnum.None;


            if (chkXmnVisible.Checked)
            {
                flexChart.ChartArea.AxisX.GridMinor.Visible = true;
                flexChart.ChartArea.AxisX.GridMinor.Pattern = LinePatternEnum.Dash;
            }
            else
                flexChart.ChartArea.AxisX.GridMinor.Pattern = LinePatternEnum.None;


            // AutoSpace has three outcomes: shown and auto gives true, not auto gives false
            // whether shown or not, and auto but hidden leaves the previous setting untouched.
            if (chkXmjVisible.Checked && chkXmjAuto.Checked)
            {
                flexChart.ChartArea.AxisX.GridMajor.AutoSpace = true;
            }
            else if (!chkXmjAuto.Checked)
            {
                flexChart.ChartArea.AxisX.GridMajor.AutoSpace = false;
            }


            if (chkXmnVisible.Checked && chkXmnAuto.Checked)
            {
                flexChart.ChartArea.AxisX.GridMinor.AutoSpace = true;
            }
            else if (!chkXmnAuto.Checked)
            {
                flexChart.ChartArea.AxisX.GridMinor.AutoSpace = false;
            }

            // Convert.ToInt32 on a decimal rounds to the nearest integer with ties to even, so
            // 45.5 becomes 46 and 44.5 becomes 44.
            flexChart.ChartArea.AxisX.AnnotationRotation = Convert.ToInt32(nupdnXRotation.Value);

            // At exactly 90 degrees, double buffering and annotation overlap avoidance are both
            // turned off; any other angle, including -90, turns both on.
            if (flexChart.ChartArea.AxisX.AnnotationRotation == 90)
            {
                flexChart.UseDoubleBuffer = false;
                flexChart.ChartArea.AxisX.NoAnnoOverlap = false;
            }
            else
            {
                flexChart.UseDoubleBuffer = true;
                flexChart.ChartArea.AxisX.NoAnnoOverlap = true;
            }
        }

        /// <summary>
        /// LoadAxisLabels() method loads X-axis labels properties to Axis tab of the Options form.
        /// </summary>
        public void LoadAxisLabels()
        {
            // Option 0 means X-axis labels are hidden: the check box is cleared and the whole
            // group disabled before any other control is touched.
            if (chartBase.showXAxisLabelOption == 0)
            {
                chkAxisVisible.Checked = false;
                grpAxis.Enabled = false;
                return;
            }

            grpAxis.Enabled = true;
            chkAxisVisible.Checked = true;
            // Numbers are always offered, and names only for line and bar charts; for other types
            // a stored option of 2 still checks rdoAxisName even though it is disabled.
            rdoAxisNumber.Enabled = true;
            rdoAxisName.Enabled = false;

            if (chartType == "line" || chartType == "bar")
            {
                rdoAxisName.Enabled = true;
            }

            // Any option other than 1 (0 has already returned) is shown as names, and only then is
            // the layout group enabled and filled.
            if (chartBase.showXAxisLabelOption == 1)
            {
                rdoAxisNumber.Checked = true;
                grpAxisLayout.Enabled = false;
            }
            else
            {
                rdoAxisName.Checked = true;
                grpAxisLayout.Enabled = true;

                // Layouts map to combo indices Full 0, First 1, Last 2 and Range 3, and any other
                // value falls back to 0; SetAxisLabels uses the same mapping in reverse.
                if (chartBase.xAxisLabelLayout == ChartBase.LabelLayout.Full)
                {
                    cmbAxisLayout.SelectedIndex = 0;
                }
                else if (chartBase.xAxisLabelLayout == ChartBase.LabelLayout.First)
                {
                    cmbAxisLayout.SelectedIndex = 1;
                }
                else if (chartBase.xAxisLabelLayout == ChartBase.LabelLayout.Last)
                {
                    cmbAxisLayout.SelectedIndex = 2;
                }
                else if (chartBase.xAxisLabelLayout == ChartBase.LabelLayout.Range)
                {
                    cmbAxisLayout.SelectedIndex = 3;
                }
                else
                {
                    cmbAxisLayout.SelectedIndex = 0;
                }

                // Both character bounds are shown whatever the layout, although SetAxisLabels
                // reads the From bound only for Range.
                txtAxisFrom.Text = chartBase.xAxisLabelFromChar.ToString();
                txtAxisTo.Text = chartBase.xAxisLabelToChar.ToString();
            }
        }

        #endregion

        #region Value Labels

        /// <summary>
        /// LoadValueLabels() method loads point value labels properties which are labelled on the charts point to the Axis tab of the Options form.
        /// </summary>
        /// 
        public void LoadValueLabels()
        {
            // Uses the same 0/1/2 option scheme as the axis labels, here for the labels drawn at
            // the data points.
            if (chartBase.showPointValueOption == 0)
            {
                chkLabVisible.Checked = false;
                rbtnLabNumber.Enabled = false;
                rbtnLabName.Enabled = false;
                grpLabels.Enabled = false;
            }
            else
            {
                grpLabels.Enabled = true;

                chkLabVisible.Checked = true;
                rbtnLabNumber.Enabled = true;
                rbtnLabName.Enabled = false;
                // Name labels are offered only for scatter and cnd charts, while axis labels offer
                // names for line and bar.
                if (chartType == "scatter" || chartType == "cnd")
                {
                    rbtnLabName.Enabled = true;
                }

                // Unlike LoadAxisLabels, the layout combo and bounds below are filled for options
                // 1 and 2 alike. For option 1 grpLabLayout is disabled; for option 2 its Enabled
                // state is not changed here.
                if (chartBase.showPointValueOption == 1)
                {
                    rbtnLabNumber.Checked = true;
                    grpLabLayout.Enabled = false;
                }
                else
                {
                    rbtnLabName.Checked = true;
                }

                if (chartBase.pointValueLabelLayout == ChartBase.LabelLayout.Full)
                {
                    cmbLabLayout.SelectedIndex = 0;
                }
                else if (chartBase.pointValueLabelLayout == ChartBase.LabelLayout.First)
                {
                    cmbLabLayout.SelectedIndex = 1;
                }
                else if (chartBase.pointValueLabelLayout == ChartBase.LabelLayout.Last)
                {
                    cmbLabLayout.SelectedIndex = 2;
                }
                else if (chartBase.pointValueLabelLayout == ChartBase.LabelLayout.Range)
                {
                    cmbLabLayout.SelectedIndex = 3;
                }
                else
                {
                    cmbLabLayout.SelectedIndex = 0;
                }

                txtLabFromChar.Text = chartBase.pointValueLabelFromChar.ToString();
                txtLabToChar.Text = chartBase.pointValueLabelToChar.ToString();
            }

            // Runs whatever the option and shows the font's name and point size, drawn in that
            // font; a 9-point font named Sans reads "Sans 9pt".
            btnLabFont.Text = string.Format("{0} {1}pt", chartBase.pointValueLabelFont.Name, chartBase.pointValueLabelFont.SizeInPoints);
            btnLabFont.Font = chartBase.pointValueLabelFont;
        }

        /// <summary>
        /// SetAxisLabels() method sets X-axis labels onto the chart based on the selection of labels, layout, font, etc. by the user.
        /// </summary>
        /// 
        public void SetAxisLabels()
        {
            // Writes the X-axis label choice back to chartBase and then always calls
            // chartBase.SetXAxisLabel, so turning labels off also goes through that call, with
            // option 0.
            if (chkAxisVisible.Checked)
            {
                if (rdoAxisName.Checked)
                {
                    chartBase.showXAxisLabelOption = 2;

                    try
                    {
                        // Inverse of the mapping in LoadAxisLabels. Only the Range case reads the
                        // From bound, while the To bound is parsed after the switch for every
                        // layout.
                        switch (cmbAxisLayout.SelectedIndex)
                        {
                            case 0:
                                chartBase.xAxisLabelLayout = ChartBase.LabelLayout.Full;
                                break;
                            case 1:
                                chartBase.xAxisLabelLayout = ChartBase.LabelLayout.First;
                                break;
                            case 2:
                                chartBase.xAxisLabelLayout = ChartBase.LabelLayout.Last;
                                break;
                            case 3:
                                chartBase.xAxisLabelLayout = ChartBase.LabelLayout.Range;
                                chartBase.xAxisLabelFromChar = Convert.ToInt32(txtAxisFrom.Text);
                                break;
                            default:
                                chartBase.xAxisLabelLayout = ChartBase.LabelLayout.Full;
                                break;
                        }

                        // Convert.ToInt32 throws FormatException for text such as "" or "2.5" and
                        // OverflowException beyond the Int32 range; both land in the catch below.
                        chartBase.xAxisLabelToChar = Convert.ToInt32(txtAxisTo.Text);
                    }
                    catch
                    {
                        // A parse failure forces the Full layout without a message, but keeps
                        // option 2 and any From bound already stored. For Range with From "2" and
                        // To "x", xAxisLabelFromChar becomes 2 and the layout ends as Full.
                        chartBase.xAxisLabelLayout = ChartBase.LabelLayout.Full;
                    }
                }
                else
                {
                    chartBase.showXAxisLabelOption = 1;
                }
            }
            else
            {
                chartBase.showXAxisLabelOption = 0;
            }

            chartBase.SetXAxisLabel();
        }

        /// <summary>
        /// SetValueLabels() method sets point value label onto the chart based on the selection of labels, layout, font, etc. by the user.
        /// </summary>
        public void SetValueLabels()
        {
            // Nothing is applied when labels were off and stay off, so chartBase.SetValueLabels is
            // skipped; every other path ends in exactly one call to it.
            if ((chartBase.showPointValueOption == 0 && !chkLabVisible.Checked))
            {
                return;
            }

            if (chkLabVisible.Checked)
            {
                // The font is taken from the button's Font, which LoadValueLabels set, and is
                // stored before the option so that both name and number labels use it.
                chartBase.pointValueLabelFont = btnLabFont.Font;

                if (rbtnLabName.Checked)
                {
                    chartBase.showPointValueOption = 2;

                    try
                    {
                        // Uses the same index-to-layout mapping and parsing rules as
                        // SetAxisLabels, with the same silent fallback to Full on bad input.
                        switch (cmbLabLayout.SelectedIndex)
                        {
                            case 0:
                                chartBase.pointValueLabelLayout = ChartBase.LabelLayout.Full;
                                break;
                            case 1:
                                chartBase.pointValueLabelLayout = ChartBase.LabelLayout.First;
                                break;
                            case 2:
                                chartBase.pointValueLabelLayout = ChartBase.LabelLayout.Last;
                                break;
                            case 3:
                                chartBase.pointValueLabelLayout = ChartBase.LabelLayout.Range;
                                chartBase.pointValueLabelFromChar = Convert.ToInt32(txtLabFromChar.Text);
                                break;
                            default:
                                chartBase.pointValueLabelLayout = ChartBase.LabelLayout.Full;
                                break;
                        }

                        chartBase.pointValueLabelToChar = Convert.ToInt32(txtLabToChar.Text);
                    }
                    catch
                    {
                        chartBase.pointValueLabelLayout = ChartBase.LabelLayout.Full;
                    }

                    chartBase.SetValueLabels();
                }
                else
                {
                    chartBase.showPointValueOption = 1;
                    chartBase.SetValueLabels();
                }
            }
            else
            {
                // Turning labels off from an on state still calls chartBase, now with option 0.
                chartBase.showPointValueOption = 0;
                chartBase.SetValueLabels();
            }
        }

        #endregion

        #region Y-Axis Settings

        /// <summary>
        /// SetYAxis() method sets Y-axis setting to the chart based on the options selected by the user.
        /// </summary>
        /// 
        public void SetYAxis()
        {

            // Follows the same order and error handling as SetXAxis. The tab shown after an error
            // depends on which box failed: scale boxes go to tab 0, and the font and spacing go to
            // tab 1.
            try
            {
                flexChart.ChartArea.AxisY.Font = fntY;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                this.PlotTab.SelectedIndex = 1;
            }

            // Uses the same 50-character cut with "..." appended as the X-axis title.
            if (txtYTitle.Text.Length > 50)
            {
                flexChart.ChartArea.AxisY.Text = string.Format("{0}...", txtYTitle.Text.Substring(0, 50));
            }
            else
            {
                flexChart.ChartArea.AxisY.Text = txtYTitle.Text;
            }

            // Index 0 puts the axis on the left (West); any other index, including no selection,
            // puts it on the right (East).
            if (cmbYPosition.SelectedIndex == 0)
            {
                flexChart.ChartArea.AxisY.Compass = CompassEnum.West;
            }
            else
            {
                flexChart.ChartArea.AxisY.Compass = CompassEnum.East;
            }

            flexChart.ChartArea.AxisY.ForeColor = txtYColor.BackColor;

            if (chkYScaleReversed.Checked)
            {
                flexChart.ChartArea.AxisY.Reversed = true;
            }
            else
            {
                flexChart.ChartArea.AxisY.Reversed = false;
            }

            if (chkYScaleLogarithmic.Checked)
            {
                flexChart.ChartArea.AxisY.IsLogarithmic = true;
            }
            else
            {
                flexChart.ChartArea.AxisY.IsLogarithmic = false;
            }

            if (chkYScaleMajorAuto.Checked)
            {
                flexChart.ChartArea.AxisY.AutoMajor = true;
            }
            else
            {
                flexChart.ChartArea.AxisY.AutoMajor = false;

                try
                {
                    flexChart.ChartArea.AxisY.UnitMajor = Convert.ToDouble(txtYScaleMajor.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                    PlotTab.SelectedIndex = 0;
                    txtYScaleMajor.Focus();
                    txtYScaleMajor.SelectAll();
                }
            }

            if (chkYScaleMinorAuto.Checked)
            {
                flexChart.ChartArea.AxisY.AutoMinor = true;
            }
            else
            {
                flexChart.ChartArea.AxisY.AutoMinor = false;

                try
                {
                    flexChart.ChartArea.AxisY.UnitMinor = Convert.ToDouble(txtYScaleMinor.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                    PlotTab.SelectedIndex = 0;
                    txtYScaleMinor.Focus();
                    txtYScaleMinor.SelectAll();
                }
            }

            if (chkYScaleMaximumAuto.Checked)
            {
                flexChart.ChartArea.AxisY.AutoMax = true;
            }
            else
            {
                flexChart.ChartArea.AxisY.AutoMax = false;

                try
                {
                    flexChart.ChartArea.AxisY.Max = Convert.ToDouble(txtYScaleMaximum.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                    PlotTab.SelectedIndex = 0;
                    txtYScaleMaximum.Focus();
                    txtYScaleMaximum.SelectAll();
                }
            }

            if (chkYScaleMinimumAuto.Checked)
            {
                flexChart.ChartArea.AxisY.AutoMin = true;
            }
            else
            {

                flexChart.ChartArea.AxisY.AutoMin = false;

                try
                {
                    flexChart.ChartArea.AxisY.Min = Convert.ToDouble(txtYScaleMinimum.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                    PlotTab.SelectedIndex = 0;
                    txtYScaleMinimum.Focus();
                    txtYScaleMinimum.SelectAll();
                }
            }

            if (chkYScaleOriginAuto.Checked)
            {
                flexChart.ChartArea.AxisY.AutoOrigin = true;
            }
            else
            {
                flexChart.ChartArea.AxisY.AutoOrigin = false;

                try
                {
                    flexChart.ChartArea.AxisY.Origin = Convert.ToDouble(txtYScaleOrigin.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                    PlotTab.SelectedIndex = 0;
                    txtYScaleOrigin.Focus();
                    txtYScaleOrigin.SelectAll();
                }
            }

            flexChart.ChartArea.AxisY.GridMajor.Color = txtYmjColor.BackColor;
            flexChart.ChartArea.AxisY.GridMinor.Color = txtYmnColor.BackColor;

            // For cnd charts, hiding values removes both tick labels and tick marks. For other
            // types it switches annotations to value labels and removes tick marks, but leaves
            // TickLabels as it was. Showing values restores TickLabels to NextToAxis only for cnd.
            if (this.chartType == "cnd")
            {
                if (!chkYValueVisible.Checked)
                {
                    flexChart.ChartArea.AxisY.TickLabels = TickLabelsEnum.None;
                    flexChart.ChartArea.AxisY.TickMajor = TickMarksEnum.None;
                    flexChart.ChartArea.AxisY.TickMinor = TickMarksEnum.None;
                }
                else
                {
                    flexChart.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.Values;
                    flexChart.ChartArea.AxisY.TickLabels = TickLabelsEnum.NextToAxis;
                    flexChart.ChartArea.AxisY.TickMajor = TickMarksEnum.Outside;
                    flexChart.ChartArea.AxisY.TickMinor = TickMarksEnum.Outside;
                }
            }
            else
            {
                if (!chkYValueVisible.Checked)
                {
                    flexChart.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.ValueLabels;
                    flexChart.ChartArea.AxisY.TickMajor = TickMarksEnum.None;
                    flexChart.ChartArea.AxisY.TickMinor = TickMarksEnum.None;
                }
                else
                {
                    flexChart.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.Values;
                    flexChart.ChartArea.AxisY.TickMajor = TickMarksEnum.Outside;
                    flexChart.ChartArea.AxisY.TickMinor = TickMarksEnum.Outside;
                }
            }


            // As on the X axis, the origin line switch goes to chartBase, not to the chart.
            if (chkYOriginVisible.Checked)
            {
                chartBase.showYOrigin = true;
            }
            else
            {
                chartBase.showYOrigin = false;
            }

            try
            {
                flexChart.ChartArea.AxisY.GridMajor.Spacing = Convert.ToDouble(txtYmjSpacing.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                PlotTab.SelectedIndex = 1;
                txtYmjSpacing.Focus();
                txtYmjSpacing.SelectAll();
            }

            try
            {
                flexChart.ChartArea.AxisY.GridMinor.Spacing = Convert.ToDouble(txtYmnSpacing.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                PlotTab.SelectedIndex = 1;
                txtYmnSpacing.Focus();
                txtYmnSpacing.SelectAll();
            }

            if (chkYVisible.Checked)
            {
                flexChart.ChartArea.AxisY.Visible = true;
            }
            else
            {
                flexChart.ChartArea.AxisY.Visible = false;
            }

            // This test reads plotProperties.chartType rather than the form's chartType. For cnd
            // the major grid switch is stored in plotProperties.showCNDGrid, and the chart's
            // GridMajor.Visible is not changed.
            if (plotProperties.chartType == "cnd")
            {
                if (chkYmjVisible.Checked)
                {
                    plotProperties.showCNDGrid = true;
                }
                else
                {
                    plotProperties.showCNDGrid = false;
                }
            }
            else
            {
                if (chkYmjVisible.Checked)
                {
                    flexChart.ChartArea.AxisY.GridMajor.Visible = true;
                }
                else
                {
                    flexChart.ChartArea.AxisY.GridMajor.Visible = false;
                }
            }

            // Unlike the X axis, Y grid visibility sets Visible in both directions and never
            // touches the line pattern, so a pattern set elsewhere stays in effect.
            if (chkYmnVisible.Checked)
            {
                flexChart.ChartArea.AxisY.GridMinor.Visible = true;
            }
            else
            {
                flexChart.ChartArea.AxisY.GridMinor.Visible = false;
            }

            // AutoSpace follows its check box directly, whether or not that grid is shown.
            if (chkYmjAuto.Checked)
            {
                flexChart.ChartArea.AxisY.GridMajor.AutoSpace = true;
            }
            else
            {
                flexChart.ChartArea.AxisY.GridMajor.AutoSpace = false;
            }

            if (chkYmnAuto.Checked)
            {
                flexChart.ChartArea.AxisY.GridMinor.AutoSpace = true;
            }
            else
            {
                flexChart.ChartArea.AxisY.GridMinor.AutoSpace = false;
            }

            // Uses the same ties-to-even rounding as the X rotation, but the Y axis has no
            // double-buffer or overlap switch.
            flexChart.ChartArea.AxisY.AnnotationRotation = Convert.ToInt32(nupdnYRotation.Value);
        }
        #endregion

        #region Header

        /// <summary>
        /// SetHeader() method sets header setting to the chart based on the options selected by the user.
        /// </summary>
        /// 
        private void SetHeader()
        {
            // The header is not written to the chart: font, text, colour and visibility go to
            // plotProperties, and propChanged is set last to mark them changed.
            try
            {
                plotProperties.fntHeader = fntHeader;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                PlotTab.SelectedIndex = 2;
            }

            // Uses the same 50-character cut with "..." appended as the axis titles.
            if (txtHTitle.Text.Length > 50)
            {
                plotProperties.header = string.Format("{0}...", txtHTitle.Text.Substring(0, 50));
            }
            else
            {
                plotProperties.header = txtHTitle.Text;
            }

            // Sets the colour on the existing headerPen object rather than assigning a new pen.
            plotProperties.headerPen.Color = txtHFColor.BackColor;

            if (chkHVisible.Checked)
            {
                plotProperties.headerVisible = true;
            }
            else
            {
                plotProperties.headerVisible = false;
            }

            // Set on every call, even when no value differs from before.
            plotProperties.propChanged = true;
        }


        #endregion

        #region Legend

        /// <summary>
        /// This method sets the legend setting to the chart based on the options selected by the user.
        /// </summary>
        /// 
        private void SetLegend()
        {
            // A failed font assignment shows the message and switches to tab 4, and the remaining
            // legend settings are still applied.
            try
            {
                flexChart.Legend.Style.Font = fntLegend;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message.ToString(), "The Unscrambler X");
                this.PlotTab.SelectedIndex = 4;
            }

            // Position and orientation are fixed at West and Auto and do not come from any control
            // on the form.
            flexChart.Legend.Compass = CompassEnum.West;
            flexChart.Legend.Text = txtLTitle.Text;
            flexChart.Legend.Style.ForeColor = txtLFColor.BackColor;
            flexChart.Legend.Style.BackColor = txtLBgColor.BackColor;

            if (chkLVisible.Checked)
            {
                flexChart.Legend.Visible = true;
            }
            else
            {
                flexChart.Legend.Visible = false;
            }

            flexChart.Legend.Orientation = LegendOrientationEnum.Auto;
            // The border style combo's selected index is passed to getBorderStyle, whose result
            // becomes the legend border style.
            flexChart.Legend.Style.Border.BorderStyle = getBorderStyle(cboLBStyle.SelectedIndex);
            flexChart.Legend.Style.Border.Color = txtLBBgColor.BackColor;
            // Uses the same ties-to-even decimal-to-int rounding as the rotation angles.
            flexChart.Legend.Style.Border.Thickness = Convert.ToInt32(nudLBThickness.Value);
        }
        #endregion

        #region ChartArea

        /// <summary>
        ///  This method sets the chartarea properties to the chart based on the options selected by the user.
        /// </summary>
        ///
        private void SetChartArea()
        {
            // Only the plot area's background colour and its boxed frame come from this page.
            flexChart.ChartArea.PlotArea.BackColor = txtCPBgColor.BackColor;

            if (chkCPBoxed.Checked)
            {
                flexChart.ChartArea.PlotArea.Boxed = true;
            }
            else
            {
                flexChart.ChartArea.PlotArea.Boxed = false;
            }

        }
        #endregion

    }
}
