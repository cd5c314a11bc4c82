/*
 * Implements the behaviour of a chart options dialog. Colour and font buttons store the user's
 * choice in a swatch text box's BackColor, in a font field, or in shapeProperties and
 * plotProperties, and check boxes enable or disable the controls that depend on them.
 * SetAppearance reads the appearance and series controls and writes them into flexChart and
 * plotProperties. Navigation runs through a tree: LoadTab selects the node whose text equals prop,
 * using ParseChildNode and the shared find field, and the AfterSelect handler passes that node's
 * caption to SelectTab, which shows the single tab page with the same caption. The graphics shape
 * list is read by position, 0 to 4 for lines, arrows, rectangles, ellipses and text, and every
 * colour, fill and thickness handler relies on that order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Chart;

namespace ELROTIA.Plugins.MatrixViewer
{
	/// <summary>
	/// Summary description for FlexPlotOptions.
	/// </summary>
	public partial class FlexPlotOptions : System.Windows.Forms.Form
	{
		/// <summary>
		/// Writes the appearance controls into flexChart. When the series group is enabled, it also
		/// applies the line and point options to every series of the first chart group and records
		/// the applied values in plotProperties.
		/// </summary>
		private void SetAppearance()
		{
			// Chart tab #1: Appearance
			flexChart.Style.BackColor = txtABgColor.BackColor;
			// The chart and its chart area take the same colour from one swatch.
			flexChart.ChartArea.Style.BackColor = txtABgColor.BackColor;
			// getBorderStyle maps the combo position to a border style. A position of -1, meaning
			// nothing is selected, or any position past 7 falls back to Inset.
			flexChart.Style.Border.BorderStyle = getBorderStyle(cboAStyle.SelectedIndex);
			flexChart.Style.Border.Color = txtABBgColor.BackColor;
			// The spinner's decimal Value is rounded by Convert.ToInt32 to the nearest integer,
			// with ties going to the even number, so 2.5 becomes 2 and 3.5 becomes 4.
			flexChart.Style.Border.Thickness = Convert.ToInt32(nudAThickness.Value);
			// One check box drives both anti-aliasing flags, so graphics and text are always
			// switched together.
			if (chkAAntialiasing.Checked == true)
			{
				flexChart.UseAntiAliasedGraphics = true;
				flexChart.UseAntiAliasedText = true;
			}
			else
			{
				flexChart.UseAntiAliasedText = false;
				flexChart.UseAntiAliasedGraphics = false;
			}
            
			// Chart tab #2: Series
			if (grpSeries.Enabled == true)
			{
				// Lines and points are handled only when their check boxes are enabled. A disabled
				// box leaves both the series styles and plotProperties as they were.
				if (chkShowLines.Enabled == true)
				{
					if (chkShowLines.Checked == true)
					{
						// Only ChartGroups[0] is updated; series in any other group keep their
						// line styles.
						foreach(ChartDataSeries csd in flexChart.ChartGroups[0].ChartData.SeriesList)
						{
							csd.LineStyle.Pattern = LinePatternEnum.Solid;
							csd.LineStyle.Thickness = Convert.ToInt32(nupdnLineSize.Value);
						}
						// plotProperties keeps a copy of what was applied, so the settings stay
						// available apart from the chart's series.
						plotProperties.linePattern = LinePatternEnum.Solid;
						plotProperties.lineThickness = Convert.ToInt32(nupdnLineSize.Value);
					}
					else
					{
						// Hiding lines changes only the pattern. Thickness is left as it was in
						// both the series and plotProperties, and turning lines back on takes the
						// spinner value again.
						foreach (ChartDataSeries csd in flexChart.ChartGroups[0].ChartData.SeriesList)
						{
							csd.LineStyle.Pattern = LinePatternEnum.None;
						}
						plotProperties.linePattern = LinePatternEnum.None;
					}
				}
				if (chkShowPoints.Enabled == true)
				{
					if (chkShowPoints.Checked == true)
					{
						foreach (ChartDataSeries csd in flexChart.ChartGroups[0].ChartData.SeriesList)
						{
							// A series that already has a symbol shape keeps it; only series with
							// no symbol are given Box. The size is set for every series.
							if (csd.SymbolStyle.Shape == SymbolShapeEnum.None)
							{
								csd.SymbolStyle.Shape = SymbolShapeEnum.Box;
							}
							csd.SymbolStyle.Size = Convert.ToInt32(nupdnPointSize.Value);
						}
						// plotProperties records Box even when some series kept a different
						// existing shape.
						plotProperties.symbolPattern = SymbolShapeEnum.Box;
						plotProperties.symbolSize = Convert.ToInt32(nupdnPointSize.Value);
					}
					else
					{
						foreach (ChartDataSeries csd in flexChart.ChartGroups[0].ChartData.SeriesList)
						{
							csd.SymbolStyle.Shape = SymbolShapeEnum.None;
						}
						plotProperties.symbolPattern = SymbolShapeEnum.None;
					}
				}
			}
		}

		/// <summary>
		/// Converts a style name to FontStyle. "Bold Italic" combines two flags. Any other string
		/// falls to Regular, and so does null, because a null switch value matches no case label.
		/// </summary>
		private FontStyle getFontStyle(string fntStyle)
		{
			switch (fntStyle)
			{
				case "Regular":
					return FontStyle.Regular;
				case "Italic":
					return FontStyle.Italic;
				case "Bold":
					return FontStyle.Bold;
				case "Bold Italic":
					return FontStyle.Bold | FontStyle.Italic;
				default:
					return FontStyle.Regular;
			}
		}

		/// <summary>
		/// Positions 0 to 7 map to fixed border styles. Any other value, such as -1 for no
		/// selection, returns Inset, the same as position 0.
		/// </summary>
		private BorderStyleEnum getBorderStyle(int index)
		{
			switch (index)
			{
				case 0:
					return BorderStyleEnum.Inset;
				case 1:
					return BorderStyleEnum.Outset;
				case 2:
					return BorderStyleEnum.Groove;
				case 3:
					return BorderStyleEnum.Ridge;
				case 4:
					return BorderStyleEnum.DotRaised;
				case 5:
					return BorderStyleEnum.DoubleGroove;
				case 6:
					return BorderStyleEnum.DoubleRidge;
				case 7:
					return BorderStyleEnum.Crease;
				default:
					return BorderStyleEnum.Inset;
			}
		}

		/// <summary>
		/// Positions 0 to 3 give East, West, South and North in that order. Any other value returns
		/// East, the same as position 0.
		/// </summary>
		private CompassEnum getCompass(int index)
		{
			switch (index)
			{
				case 0:
					return CompassEnum.East;
				case 1:
					return CompassEnum.West;
				case 2:
					return CompassEnum.South;
				case 3:
					return CompassEnum.North;
				default:
					return CompassEnum.East;
			}
		}

        /// <summary>
        /// Every colour button shares colorDlg, so the dialog opens on the colour last picked by
        /// any button. Unless the dialog is cancelled, the choice is kept as the swatch's
        /// BackColor, and code such as SetAppearance later reads that swatch as the stored colour.
        /// </summary>
        private void btnXColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtXColor.BackColor = colorDlg.Color;
            }
        }
		/// <summary>
		/// Same pattern as btnXColor_Click, storing into txtXmjColor.
		/// </summary>
		private void btnXmjColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtXmjColor.BackColor = colorDlg.Color;
            }
        }

        private void btnXmnColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtXmnColor.BackColor = colorDlg.Color;
            }
        }

        private void btnYColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtYColor.BackColor = colorDlg.Color;
            }
        }

        private void btnYmjColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtYmjColor.BackColor = colorDlg.Color;
            }
        }

        private void btnYmnColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtYmnColor.BackColor = colorDlg.Color;
            }
        }

        private void btnHFColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtHFColor.BackColor = colorDlg.Color;
            }
        }

        private void btnHBgColor_Click(object sender, System.EventArgs e)
        {
            colorDlg.ShowDialog();
        }

        private void btnLFColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtLFColor.BackColor = colorDlg.Color;
            }
        }

        private void btnLBgColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtLBgColor.BackColor = colorDlg.Color;
            }
        }

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			ApplyChanges();
		}

        private void btnCPBgColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtCPBgColor.BackColor = colorDlg.Color;
            }
        }

        private void btnABgColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtABgColor.BackColor = colorDlg.Color;
            }
        }

        private void btnLBBgColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtLBBgColor.BackColor = colorDlg.Color;
            }
        }

        private void btnABBgColor_Click(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtABBgColor.BackColor = colorDlg.Color;
            }
        }

		/// <summary>
		/// Positions 0, 2 and 3 turn off the legend border colour button and reset its swatch to
		/// the system control colour. Every other position, including -1, turns the button on.
		/// </summary>
		private void cboLBStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ((cboLBStyle.SelectedIndex == 0) || (cboLBStyle.SelectedIndex == 2) || (cboLBStyle.SelectedIndex == 3))
			{
				btnLBBgColor.Enabled = false;
				txtLBBgColor.BackColor = System.Drawing.SystemColors.Control;
			}
			else
			{
				btnLBBgColor.Enabled = true;
			}
		}

		/// <summary>
		/// Uses the same positions as the legend border, but leaves txtABBgColor unchanged.
		/// SetAppearance still reads that swatch as the border colour.
		/// </summary>
		private void cboAStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ((cboAStyle.SelectedIndex == 0) || (cboAStyle.SelectedIndex == 2) || (cboAStyle.SelectedIndex == 3))
			{
				btnABBgColor.Enabled = false;
			}
			else
			{
				btnABBgColor.Enabled = true;
			}
		}

        /// <summary>
        /// Lets digits, '+', '-' and '.' through. Any other character is marked handled so that it
        /// never reaches the text box. Char.IsNumber also accepts Unicode numeric characters beyond
        /// 0 to 9.
        /// </summary>
        private void txtYmjSpacing_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(Char.IsNumber(e.KeyChar)) && (e.KeyChar != '+') && (e.KeyChar != '-') && (e.KeyChar != '.'))
                e.Handled = true;
        }

        /// <summary>
        /// Same key filter as txtYmjSpacing_KeyPress.
        /// </summary>
        private void txtYmnSpacing_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(Char.IsNumber(e.KeyChar)) && (e.KeyChar != '+') && (e.KeyChar != '-') && (e.KeyChar != '.'))
                e.Handled = true;
        }

        /// <summary>
        /// Same key filter as the Y spacing boxes.
        /// </summary>
        private void txtXMjSpacing_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(Char.IsNumber(e.KeyChar)) && (e.KeyChar != '+') && (e.KeyChar != '-') && (e.KeyChar != '.'))
                e.Handled = true;
        }

        /// <summary>
        /// Same key filter as the other spacing boxes.
        /// </summary>
        private void txtXmnSpacing_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(Char.IsNumber(e.KeyChar)) && (e.KeyChar != '+') && (e.KeyChar != '-') && (e.KeyChar != '.'))
                e.Handled = true;
        }

        /// <summary>
        /// The dialog is not given the current axis font first, so it opens on whatever font fntDlg
        /// last held.
        /// </summary>
        private void btnXFont_Click(object sender, System.EventArgs e)
        {
			if (fntDlg.ShowDialog() != DialogResult.Cancel)
			{
				// The caption shows the font name and its point size, for example "Arial 10pt".
				// ToString uses the current culture, so a fractional size may show a comma as the
				// decimal separator.
				btnXFont.Text = fntDlg.Font.Name + " " + fntDlg.Font.SizeInPoints.ToString() + "pt";
				// fntX holds the chosen Font object itself; the button caption is only a label for
				// it.
				fntX = fntDlg.Font;
			}
        }

        /// <summary>
        /// Works like btnXFont_Click but stores into fntY.
        /// </summary>
        private void btnYFont_Click(object sender, System.EventArgs e)
        {
			if (fntDlg.ShowDialog() != DialogResult.Cancel)
			{
				btnYFont.Text = fntDlg.Font.Name + " " + fntDlg.Font.SizeInPoints.ToString() + "pt";
				fntY = fntDlg.Font;
			}
		}

		/// <summary>
		/// Shows the picked line colour in the swatch and stores it in the shapeProperties field
		/// for the shape selected in lstGShapes. With no selection (-1), only the swatch changes.
		/// </summary>
		private void btnGPColor_Click(object sender, System.EventArgs e)
		{
			if (colorDlg.ShowDialog() != DialogResult.Cancel)
			{
				txtGPColor.BackColor = colorDlg.Color;
				
				if (lstGShapes.SelectedIndex == 0)			//Lines
				{
					shapeProperties.lineColor = colorDlg.Color;
				}
				else if (lstGShapes.SelectedIndex == 1)		//Arrows
				{
					shapeProperties.arrowColor = colorDlg.Color;
				}
				else if (lstGShapes.SelectedIndex == 2)		//Rects
				{
					shapeProperties.rectColor = colorDlg.Color;
				}
				else if (lstGShapes.SelectedIndex == 3)		//Ellipses
				{
					shapeProperties.ellipseColor = colorDlg.Color;
				}
				else if (lstGShapes.SelectedIndex == 4)		//Text
				{
					shapeProperties.textColor = colorDlg.Color;
				}
			}
		}

		/// <summary>
		/// Loads the stored values of the chosen shape into the shared editors and enables only the
		/// editors that apply to it. The colour editors are turned on first, then position 4 turns
		/// them off again.
		/// </summary>
		private void lstGShapes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			txtGPColor.Enabled = true;
			btnGPColor.Enabled = true;
			switch (lstGShapes.SelectedIndex)
			{
				// Lines have no fill or font. Clearing chkGPFill here may raise the fill handlers,
				// but they store nothing while position 0 is selected.
				case 0:
					btnGPFillColor.Enabled = false;
					chkGPFill.Checked = false;
					chkGPFill.Enabled = false;
                    grpGFontStyle.Enabled = false;
					txtGPFillColor.Enabled = false;
					txtGPThickness.Enabled = true;
					txtGPFillColor.BackColor = System.Drawing.SystemColors.Control;
					txtGPColor.BackColor = shapeProperties.lineColor;
					// Setting a NumericUpDown Value outside its Minimum to Maximum range throws,
					// so stored widths must stay within the spinner's range.
					txtGPThickness.Value = shapeProperties.lineWidth;
					break;
				// Arrows use the same editors as lines but read the arrow fields.
				case 1:
					btnGPFillColor.Enabled = false;
					chkGPFill.Checked = false;
					chkGPFill.Enabled = false;
                    grpGFontStyle.Enabled = false;
					txtGPFillColor.Enabled = false;
					txtGPFillColor.BackColor = System.Drawing.SystemColors.Control;
					txtGPThickness.Enabled = true;
					txtGPColor.BackColor = shapeProperties.arrowColor;
					txtGPThickness.Value = shapeProperties.arrowWidth;
					break;
				// Rectangles can be filled. The fill swatch is set before Checked, because
				// checking the box raises chkGPFill_CheckedChanged, which copies the swatch into
				// rectFillColor. In this order the stored colour is written back unchanged.
				case 2:
                    chkGPFill.Enabled = true;
					txtGPFillColor.Enabled = true;
					txtGPThickness.Enabled = true;
					btnGFont.Enabled = false;
					txtGPColor.BackColor = shapeProperties.rectColor;
                    txtGPThickness.Value = shapeProperties.rectWidth;
                    if (shapeProperties.rectFilled == true)
                    {
                        txtGPFillColor.BackColor = shapeProperties.rectFillColor;
                        chkGPFill.Checked = true;
                    }
                    else
                    {
                        // When rectFilled is false, the fill swatch keeps whatever colour the
                        // previously selected shape left there.
                        chkGPFill.Checked = false;
                    }
					break;
				// Ellipses follow the same steps as rectangles, using the ellipse fields.
				case 3:
                    chkGPFill.Enabled = true;
					txtGPFillColor.Enabled = true;
					txtGPThickness.Enabled = true;
					btnGFont.Enabled = false;
					txtGPColor.BackColor = shapeProperties.ellipseColor;
                    txtGPThickness.Value = shapeProperties.ellipseWidth;
                    if (shapeProperties.ellipseFilled == true)
                    {
                        txtGPFillColor.BackColor = shapeProperties.ellipseFillColor;
                        chkGPFill.Checked = true;
                    }
                    else
                    {
                        chkGPFill.Checked = false;
                    }
					break;
				// Text uses the fill button for its background colour and the font editors. The
				// line colour editors are turned off.
				case 4:
					grpGFontStyle.Enabled = true;
					btnGPFillColor.Enabled = true;
					chkGPFill.Enabled = false;
					txtGPColor.Enabled = false;
                    btnGPColor.Enabled = false;
					// A Transparent text fill is shown as the system control colour, so the swatch
					// never displays a transparent colour.
					if (shapeProperties.textFillColor == Color.Transparent)
					{
						txtGPFillColor.BackColor = System.Drawing.SystemColors.Control;
					}
					else
					{
						txtGPFillColor.BackColor = shapeProperties.textFillColor;
					}
					btnGFont.Enabled = true;
					btnGFont.Font = shapeProperties.textFont;
                    // The thickness spinner, which stores textBorderWidth for text, can be edited
                    // only while the text border is shown.
                    if (shapeProperties.textShowBorder == true)
                    {
                        txtGPThickness.Enabled = true;
                    }
                    else
                    {
                        txtGPThickness.Enabled = false;
                    }
					// Setting Checked here can raise the fill change handlers. Those handlers only
					// act for positions 2 and 3, so nothing is stored for text.
					chkGPFill.Checked = true;
					break;
			}
		}

		/// <summary>
		/// Only rectangles, ellipses and text store a fill colour; for lines, arrows or no
		/// selection, only the swatch changes.
		/// </summary>
		private void btnGPFillColor_Click(object sender, System.EventArgs e)
		{
			if (colorDlg.ShowDialog() != DialogResult.Cancel)
			{
				txtGPFillColor.BackColor = colorDlg.Color;
				
				if (lstGShapes.SelectedIndex == 2)			//Rects
				{
					shapeProperties.rectFillColor = colorDlg.Color;
				}
				else if (lstGShapes.SelectedIndex == 3)		//Ellipses
				{
					shapeProperties.ellipseFillColor = colorDlg.Color;
				}
				else if (lstGShapes.SelectedIndex == 4)		//Text
				{
					shapeProperties.textFillColor = colorDlg.Color;
				}
			}
		}

		/// <summary>
		/// Indexes 2 and 3 here go to the rectangle and ellipse fill flags in plotProperties,
		/// matching the positions used elsewhere on this page.
		/// </summary>
		private void chkGPFill_CheckStateChanged(object sender, System.EventArgs e)
		{
            // This handler keeps the plotProperties fill flags in step with the check box, while
            // chkGPFill_CheckedChanged keeps the shapeProperties flags.
            if (lstGShapes.SelectedIndex == 2)
            {
                if (chkGPFill.Checked == true)
                {
                    plotProperties.rectFillVisible = true;
                }
                else
                {
                    plotProperties.rectFillVisible = false;
                }
            }
            else if (lstGShapes.SelectedIndex == 3)
            {
                if (chkGPFill.Checked == true)
                {
                    plotProperties.ellFillVisible = true;
                }
                else
                {
                    plotProperties.ellFillVisible = false;
                }
            }
		}
        
		/// <summary>
		/// The width is stored when focus leaves the spinner, not on each change of its value.
		/// Convert.ToInt32 rounds the decimal Value to an integer.
		/// </summary>
		private void txtGPThickness_Leave(object sender, System.EventArgs e)
		{
            int width = Convert.ToInt32(txtGPThickness.Value);
            
			if (lstGShapes.SelectedIndex == 0)			//Lines
			{
				shapeProperties.lineWidth = width;
			}
			else if (lstGShapes.SelectedIndex == 1)		//Arrows
			{
                shapeProperties.arrowWidth = width;
			}
			else if (lstGShapes.SelectedIndex == 2)		//Rects
			{
                shapeProperties.rectWidth = width;
			}
			else if (lstGShapes.SelectedIndex == 3)		//Ellipses
			{
                shapeProperties.ellipseWidth = width;
			}
			else if (lstGShapes.SelectedIndex == 4)		//Text
			{
                // For text, the same spinner holds the border width.
                shapeProperties.textBorderWidth = width;
			}
		}

        private void trvChart_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
        {
        }

        /// <summary>
        /// Hides every tab page and remembers the last page whose caption equals tabName, then
        /// shows that page. If no caption matches, index stays 0 and the first page is shown.
        /// </summary>
        private void SelectTab(string tabName)
        {
            int index = 0;

            for (int i = 0 ; i < PlotTab.TabPages.Count; i++)
            {
                PlotTab.TabPages[i].TabVisible = false;

                if (tabName == PlotTab.TabPages[i].Text)
                {
                    index = i;
                }
            }
            
            PlotTab.TabPages[index].TabVisible = true;
            PlotTab.TabPages[index].Show();
        }

        /// <summary>
        /// Searches the tree two levels deep for a node whose text equals prop and selects it. A
        /// top-level match stops with child set to -1; a match among a node's direct children stops
        /// with child set to find. If nothing matches, index holds the last top-level node and that
        /// node is selected. With an empty tree, Nodes[0] throws.
        /// </summary>
        private void LoadTab()
        {
            int index = 0;
            int child = 0;

            foreach (TreeNode nd in trvChart.Nodes)
            {
                // child is reset on every pass, so only a match found in this node's own children
                // sets it.
                child = -1;
                index = nd.Index;

                if (nd.Text == prop)
                {
                    break;
                }
                else
                {
                    if (nd.Nodes.Count > 0)
                    {
                        if (ParseChildNode(nd))
                        {
                            child = find;
                            break;
                        }
                    }
                }
               
            }

            if (child >= 0)
            {
                // Setting SelectedNode raises AfterSelect when the selection changes, and that
                // handler then shows the matching tab.
                trvChart.SelectedNode = trvChart.Nodes[index].Nodes[child];
            }
            else
            {
                trvChart.SelectedNode = trvChart.Nodes[index];
            }

            trvChart.ExpandAll();
            trvChart.Focus();

        }

        /// <summary>
        /// Returns true and sets find to the position of the first direct child whose text equals
        /// prop. For children "Axis", "Grid" and "Labels" with prop "Grid", find becomes 1. find is
        /// reset to 0 first, so it reads 0 after a false result.
        /// </summary>
        public bool ParseChildNode(TreeNode node)
        {
            int ind = 0;
            bool retVal = false;
            find = 0;

            foreach (TreeNode nd in node.Nodes)
            {
                if (nd.Text == prop)
                {
                    find = ind;
                    retVal = true;
                    break;
                }

                ind++;
            }

            return retVal;
        }

        /// <summary>
        /// The dialog opens on the current header font, so a cancelled dialog leaves fntHeader and
        /// the caption unchanged.
        /// </summary>
        private void btnHFont_Click(object sender, System.EventArgs e)
        {
            fntDlg.Font = fntHeader;
            
            if (fntDlg.ShowDialog() != DialogResult.Cancel)
			{
				btnHFont.Text = fntDlg.Font.Name + " " + fntDlg.Font.SizeInPoints.ToString() + "pt";
				fntHeader = fntDlg.Font;
			}
        }

        /// <summary>
        /// Works like btnHFont_Click for the legend font.
        /// </summary>
        private void btnLFont_Click(object sender, System.EventArgs e)
        {
            fntDlg.Font = fntLegend;
            
            if (fntDlg.ShowDialog() != DialogResult.Cancel)
            {
                btnLFont.Text = fntDlg.Font.Name + " " + fntDlg.Font.SizeInPoints.ToString() + "pt";
                fntLegend = fntDlg.Font;
            }
        }

		/// <summary>
		/// The chosen font is stored both as the annotation font in plotProperties and as textFont
		/// in shapeProperties. Selecting the text shape later shows textFont on this button.
		/// </summary>
		private void btnGFont_Click(object sender, System.EventArgs e)
		{
			fntDlg.Font = shapeProperties.textFont;

			if (fntDlg.ShowDialog() != DialogResult.Cancel)
			{
				btnGFont.Text = fntDlg.Font.Name + " " + fntDlg.Font.SizeInPoints.ToString() + "pt";
				plotProperties.fntAnnotation = fntDlg.Font;
				shapeProperties.textFont = fntDlg.Font;
			}
		}

        private void btnAdvProp_Click(object sender, System.EventArgs e)
        {
            flexChart.ShowProperties();
        }

        /// <summary>
        /// Tree captions double as tab captions, so renaming one without the other leaves SelectTab
        /// showing the first page.
        /// </summary>
        private void trvChart_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SelectTab(e.Node.Text);
        }

        /// <summary>
        /// The label font is kept only as the button's own Font; no separate field holds it.
        /// </summary>
        private void btnLabFont_Click(object sender, System.EventArgs e)
        {
            if (fntDlg.ShowDialog() != DialogResult.Cancel)
            {
                btnLabFont.Text = fntDlg.Font.Name + " " + fntDlg.Font.SizeInPoints.ToString() + "pt";
                btnLabFont.Font = fntDlg.Font;
            }
        }

        /// <summary>
        /// A checked auto box turns off the manual major spacing entry.
        /// </summary>
        private void chkXmjAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkXmjAuto.Checked == true)
            {
                txtXMjSpacing.Enabled = false;
            }
            else
            {
                txtXMjSpacing.Enabled = true;
            }
        }

        private void chkXmnAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkXmnAuto.Checked == true)
            {
                txtXmnSpacing.Enabled = false;
            }
            else
            {
                txtXmnSpacing.Enabled = true;
            }
        }

        /// <summary>
        /// When the grid is shown, the spacing box is enabled according to the chart's current
        /// AutoSpace, not according to chkXmjAuto.
        /// </summary>
        private void chkXmjVisible_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkXmjVisible.Checked == true)
            {
                // If grid is visible, leave the current setting for AutoSpace on.
                if (flexChart.ChartArea.AxisX.GridMajor.AutoSpace == true)
                {
                    txtXMjSpacing.Enabled = false;
                }
                else
                {
                    txtXMjSpacing.Enabled = true;
                }
                chkXmjAuto.Enabled = true;
                btnXmjColor.Enabled = true;
            }
            else
            {
                // A hidden grid turns off its spacing, auto and colour controls together.
                txtXMjSpacing.Enabled = false;
                chkXmjAuto.Enabled = false;
                btnXmjColor.Enabled = false;
            }
        }

        /// <summary>
        /// Same logic as chkXmjVisible_CheckedChanged, for the minor X grid.
        /// </summary>
        private void chkXmnVisible_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkXmnVisible.Checked == true)
            {
                // If grid is visible, leave the current setting for AutoSpace on.
                if (flexChart.ChartArea.AxisX.GridMinor.AutoSpace == true)
                {
                    txtXmnSpacing.Enabled = false;
                }
                else
                {
                    txtXmnSpacing.Enabled = true;
                }
                chkXmnAuto.Enabled = true;
                btnXmnColor.Enabled = true;
            }
            else
            {
                txtXmnSpacing.Enabled = false;
                chkXmnAuto.Enabled = false;
                btnXmnColor.Enabled = false;
            }
        }

        /// <summary>
        /// Same result as btnXmjColor_Click; both handlers set txtXmjColor.
        /// </summary>
        private void btnXmjColor_Click_1(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtXmjColor.BackColor = colorDlg.Color;
            }
        }

        /// <summary>
        /// Same result as btnXmnColor_Click.
        /// </summary>
        private void btnXmnColor_Click_1(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtXmnColor.BackColor = colorDlg.Color;
            }
        }

        /// <summary>
        /// Same logic as the X grids, reading the Y axis AutoSpace.
        /// </summary>
        private void chkYmjVisible_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkYmjVisible.Checked == true)
            {
                // If grid is visible, leave the current setting for AutoSpace on.
                if (flexChart.ChartArea.AxisY.GridMajor.AutoSpace == true)
                {
                    txtYmjSpacing.Enabled = false;
                }
                else
                {
                    txtYmjSpacing.Enabled = true;
                }
                chkYmjAuto.Enabled = true;
                btnYmjColor.Enabled = true;
            }
            else
            {
                txtYmjSpacing.Enabled = false;
                chkYmjAuto.Enabled = false;
                btnYmjColor.Enabled = false;
            }
        }

        /// <summary>
        /// Same logic, for the minor Y grid.
        /// </summary>
        private void chkYmnVisible_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkYmnVisible.Checked == true)
            {
                // If grid is visible, leave the current setting for AutoSpace on.
                if (flexChart.ChartArea.AxisY.GridMinor.AutoSpace == true)
                {
                    txtYmnSpacing.Enabled = false;
                }
                else
                {
                    txtYmnSpacing.Enabled = true;
                }
                chkYmnAuto.Enabled = true;
                btnYmnColor.Enabled = true;
            }
            else
            {
                txtYmnSpacing.Enabled = false;
                chkYmnAuto.Enabled = false;
                btnYmnColor.Enabled = false;
            }
        }

        /// <summary>
        /// A checked auto box turns off the manual entry; the same rule applies to each auto box
        /// that follows.
        /// </summary>
        private void chkYmjAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkYmjAuto.Checked == true)
            {
                txtYmjSpacing.Enabled = false;
            }
            else
            {
                txtYmjSpacing.Enabled = true;
            }
        }

        private void chkYmnAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkYmnAuto.Checked == true)
            {
                txtYmnSpacing.Enabled = false;
            }
            else
            {
                txtYmnSpacing.Enabled = true;
            }
        }

        /// <summary>
        /// Same result as btnYmjColor_Click.
        /// </summary>
        private void btnYmjColor_Click_1(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtYmjColor.BackColor = colorDlg.Color;
            }
        }

        /// <summary>
        /// Same result as btnYmnColor_Click.
        /// </summary>
        private void btnYmnColor_Click_1(object sender, System.EventArgs e)
        {
            if (colorDlg.ShowDialog() != DialogResult.Cancel)
            {
                txtYmnColor.BackColor = colorDlg.Color;
            }
        }

        /// <summary>
        /// Each scale auto box turns off its manual value entry while it is checked.
        /// </summary>
        private void chkXScaleMinimumAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkXScaleMinimumAuto.Checked == true)
            {
                txtXScaleMinimum.Enabled = false;
            }
            else
            {
                txtXScaleMinimum.Enabled = true;
            }
        }

        private void chkXScaleMaximumAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkXScaleMaximumAuto.Checked == true)
            {
                txtXScaleMaximum.Enabled = false;
            }
            else
            {
                txtXScaleMaximum.Enabled = true;
            }
        }

        private void chkXScaleMajorAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkXScaleMajorAuto.Checked == true)
            {
                txtXScaleMajor.Enabled = false;
            }
            else
            {
                txtXScaleMajor.Enabled = true;
            }
        }

        private void chkXScaleMinorAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkXScaleMinorAuto.Checked == true)
            {
                txtXScaleMinor.Enabled = false;
            }
            else
            {
                txtXScaleMinor.Enabled = true;
            }
        }

        private void chkXScaleOriginAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkXScaleOriginAuto.Checked == true)
            {
                txtXScaleOrigin.Enabled = false;
            }
            else
            {
                txtXScaleOrigin.Enabled = true;
            }
        }

        private void chkXScaleLogarithmic_CheckedChanged(object sender, System.EventArgs e)
        {

        }

        private void chkXScaleReversed_CheckedChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// The Y scale auto boxes follow the same rule as the X scale boxes.
        /// </summary>
        private void chkYScaleMinimumAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if(chkYScaleMinimumAuto.Checked == true)
            {
                txtYScaleMinimum.Enabled = false;
            }
            else
            {
                txtYScaleMinimum.Enabled = true;
            }
        }

        private void chkYScaleMaximumAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if(chkYScaleMaximumAuto.Checked == true)
            {
                txtYScaleMaximum.Enabled = false;
            }
            else
            {
                txtYScaleMaximum.Enabled = true;
            }
        }

        private void chkYScaleMajorAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if(chkYScaleMajorAuto.Checked == true)
            {
                txtYScaleMajor.Enabled = false;
            }
            else
            {
                txtYScaleMajor.Enabled = true;
            }
        }

        private void chkYScaleMinorAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if(chkYScaleMinorAuto.Checked == true)
            {
                txtYScaleMinor.Enabled = false;
            }
            else
            {
                txtYScaleMinor.Enabled = true;
            }
        }

        private void chkYScaleOriginAuto_CheckedChanged(object sender, System.EventArgs e)
        {
            if(chkYScaleOriginAuto.Checked == true)
            {
                txtYScaleOrigin.Enabled = false;
            }
            else
            {
                txtYScaleOrigin.Enabled = true;
            }
        }

        private void chkYScaleLogarithmic_CheckedChanged(object sender, System.EventArgs e)
        {

        }

        private void chkYScaleReversed_CheckedChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// When labels are shown, chartType decides the options. For "scatter" and "cnd", the name
        /// option and the layout group are turned on; for "line" and "bar", the layout group is
        /// turned off and the name option is left as it was. The number option and the labels group
        /// are turned on for every type.
        /// </summary>
        private void chkLabVisible_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkLabVisible.Checked == true)
            {
                if (chartType == "scatter" || chartType == "cnd")
                {
                    rbtnLabName.Enabled = true;
                    grpLabLayout.Enabled = true;
                }
                else if (chartType == "line" || chartType == "bar")
                {
                    grpLabLayout.Enabled = false;
                }
                rbtnLabNumber.Enabled = true;
                grpLabels.Enabled = true;
            }
            else
            {
                // Hiding labels turns off both radio buttons and the labels group; grpLabLayout
                // keeps its state.
                rbtnLabName.Enabled = false;
                rbtnLabNumber.Enabled = false;
                grpLabels.Enabled = false;
            }
        }

        /// <summary>
        /// The fill button follows the check box. For rectangles and ellipses, checking the box
        /// stores the swatch colour as the fill colour. For example, after selecting lines resets
        /// the swatch to the control colour, selecting an unfilled rectangle and then checking the
        /// box stores that control colour as rectFillColor.
        /// </summary>
        private void chkGPFill_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkGPFill.Checked == true)
            {
                btnGPFillColor.Enabled = true;
				if (lstGShapes.SelectedIndex == 2)			//Rects
				{
                    shapeProperties.rectFilled = true;
					shapeProperties.rectFillColor = this.txtGPFillColor.BackColor;
				}
				else if (lstGShapes.SelectedIndex == 3)		//Ellipses
				{
                    shapeProperties.ellipseFilled = true;
					shapeProperties.ellipseFillColor = this.txtGPFillColor.BackColor;
				}
            }
            else
            {
                btnGPFillColor.Enabled = false;

				if (lstGShapes.SelectedIndex == 2)			//Rects
				{
					shapeProperties.rectFilled = false;
				}
				else if (lstGShapes.SelectedIndex == 3)		//Ellipses
				{
					shapeProperties.ellipseFilled = false;
				}
            }
        }
        
        /// <summary>
        /// Position 0 keeps the whole text, so neither input is needed. Position 3 needs both a
        /// start and a count. Other positions need only the count in txtLabToChar. The preview is
        /// refreshed after every change.
        /// </summary>
        private void cmbLabLayout_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (cmbLabLayout.SelectedIndex == 0)
            {
                lblLabFromChar.Visible = false;
                txtLabFromChar.Visible = false;
                txtLabFromChar.Enabled = false;
                txtLabToChar.Enabled = false;
            }
            else if (cmbLabLayout.SelectedIndex == 3)
            {
                lblLabFromChar.Visible = true;
                txtLabFromChar.Visible = true;
                txtLabFromChar.Enabled = true;
                txtLabToChar.Enabled = true;
            }
            else
            {
                lblLabFromChar.Visible = false;
                txtLabFromChar.Visible = false;
                txtLabFromChar.Enabled = false;
                txtLabToChar.Enabled = true;
            }
            this.ShowLabelExample();
        }

        private void chkLVisible_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkLVisible.Checked == true)
            {
                grpLegend.Enabled = true;
            }
            else
            {
                grpLegend.Enabled = false;
            }
        }

        /// <summary>
        /// Previews how label text is cut, using lblLabExBefore as the sample. With "ABCDEFGH" and
        /// a count of 3, position 1 shows "ABC" and position 2 shows Substring(5, 3), "FGH".
        /// Position 3 with start 2 takes Substring(1, 3), "BCD", because the start is 1-based.
        /// </summary>
        private void ShowLabelExample()
        {
            string xsample = lblLabExBefore.Text;
            int start = 1;
            int len = xsample.Length;

            // Any parse or range failure shows the whole sample. For example, an empty box makes
            // Convert.ToInt32 throw FormatException, and a count longer than the sample makes
            // Substring throw. A count of 0 shows an empty preview.
            try
            {
                switch (this.cmbLabLayout.SelectedIndex)
                {
                    case 0:
                        this.lblLabExAfter.Text = xsample;
                        break;
                    case 1:
                        len = Convert.ToInt32(this.txtLabToChar.Text);
                        this.lblLabExAfter.Text = xsample.Substring(0, len);
                        break;
                    case 2:
                        len = Convert.ToInt32(this.txtLabToChar.Text);
                        this.lblLabExAfter.Text = xsample.Substring(xsample.Length - len, len);
                        break;
                    case 3:
                        start = Convert.ToInt32(this.txtLabFromChar.Text);
                        len = Convert.ToInt32(this.txtLabToChar.Text);
                        this.lblLabExAfter.Text = xsample.Substring(start-1, len);
                        break;
                    default:
                        this.lblLabExAfter.Text = xsample;
                        break;
                }
            }
            catch
            {
                this.lblLabExAfter.Text = xsample;
            }
        }

        /// <summary>
        /// Each edit of the count box refreshes the preview at once.
        /// </summary>
        private void txtLabToChar_TextChanged(object sender, System.EventArgs e)
        {
            this.ShowLabelExample();
        }

        /// <summary>
        /// Each edit of the start box refreshes the preview at once.
        /// </summary>
        private void txtLabFromChar_TextChanged(object sender, System.EventArgs e)
        {
            this.ShowLabelExample();
        }
    }
}
