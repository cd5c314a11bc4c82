/*
 * Shows up to five numeric columns of a two-dimensional matrix as a grid of pairwise scatter
 * plots, as a plugin of a host application. SetMatrix checks the data and sizes a square
 * TableLayoutPanel. It fills the diagonal with column pickers, the cells above it with read-only
 * scatter plots and the cells below it with R² panels. Picking a column calls ChangePlotColumns,
 * which sets that column as the X axis of the plots above it in its column and as the Y axis of
 * the plots to its right in its row, then refreshes the mirrored R² panels. The metadata overload
 * and the scope dialog turn transpose, layer and row or column selections into a wrapped matrix
 * before calling SetMatrix, and Copy All renders every cell into an enhanced metafile on the
 * clipboard.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ELROTIA.Interfaces;
using C1.Win.C1Chart;
using Label = System.Windows.Forms.Label;
using System.Drawing.Imaging;

namespace ELROTIA.Plugins.MatrixViewer
{
	/// <summary>
	/// Implements both the plugin and the matrix viewer contracts; most viewer members other than
	/// loading data and exporting an image do nothing, or return null, zero or a fixed value.
	/// </summary>
	public class TrellisPlot : UserControl, IPlugin, IMatrixViewer
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.ToolStripMenuItem mnucopyAll;

		#region IPlugin members
		private IApplication app;
		/// <summary>
		/// Holds the matrix last accepted by the two-dimensional SetMatrix; ChangePlotColumns and
		/// GetColumnIndex read it to map picker choices back to columns, and GetMatrix returns it.
		/// </summary>
		private IMatrix matrixData = null;
		/// <summary>
		/// Set from the transpose key by the metadata overload, and reset to false whenever a
		/// metadata dictionary is supplied.
		/// </summary>
		private bool transposed = false;
		/// <summary>
		/// One-based row and column lists parsed from the selrow and selcol metadata; both are
		/// reset to null before each parse.
		/// </summary>
		protected List<int> selRows;
		protected List<int> selCols;
		/// <summary>
		/// ShowHelp calls the host only when both parts are non-empty; the constructor sets them.
		/// </summary>
		protected string helpDir = null;
		protected string helpFile = null;
		
		public string GetShortName()
		{
			return "Multiple Scatter";
		}

		public string GetDescription()
		{
			return "Multiple Scatter";
		}

		public string GetMenuText()
		{
			return "&Multiple Scatter";
		}

		public string GetHintText()
		{
			return "Multiple Scatter";
		}

		/// <summary>
		/// Must run before SetMatrix, the Enter handler or ShowHelp, since each of them calls into
		/// the stored host.
		/// </summary>
		public bool Initialize(IApplication app)
		{
			this.app = app;
			return true;
		}
		public void Refresh(Dictionary<string, string> type)
		{
		}
		public void Terminate()
		{
		}

		public string GetVersion()
		{
			return "1.0";
		}

		public Image GetIcon()
		{
			return FlexPlotResources.trellis;
		}

		public bool Activate(Dictionary<string, string> parameter)
		{
			return true;
		}

		#endregion

		public event PointsSelectedHandler PointsSelected;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Designer layout with a 14-by-7 grid; SetMatrix clears these styles and controls and
		/// replaces them with a square grid sized to the data.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 14;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.Location = new System.Drawing.Point(53, 55);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 7;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(517, 366);
			this.tableLayoutPanel1.TabIndex = 1;
			// 
			// TrellisPlot
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "UserControl1";
			this.Size = new System.Drawing.Size(634, 496);
			this.ResumeLayout(false);
		}

		#endregion

		#region IImageProvider Members

		public virtual void ShowHelp()
		{
			if (!string.IsNullOrEmpty(helpDir) && !string.IsNullOrEmpty(helpFile))
			{
				this.app.ShowHelp(helpDir, helpFile);
			}
		}
		public void SetHelpLocation(string dir, string file)
		{
			helpDir = dir;
			helpFile = file;
		}
		#endregion

		/// <summary>
		/// Collects every cell in row-major order, then draws them into one metafile: chart
		/// controls copy themselves onto the metafile graphics, and any other control is rendered
		/// to a bitmap and drawn at its offset.
		/// </summary>
		public Image GetImage(ImageFormat frmt)
		{
			List<Control> chartControlList = new List<Control>();

			for (int i = 0; i < this.tableLayoutPanel1.RowCount; i++)
				for (int j = 0; j < this.tableLayoutPanel1.ColumnCount; j++)
				{
					Control c = this.tableLayoutPanel1.GetControlFromPosition(j, i);
					chartControlList.Add(c);
				}

			System.IO.MemoryStream ms = new System.IO.MemoryStream();

			// A Graphics for the screen supplies the reference device context that the metafile
			// constructor needs; the handle is released and the Graphics disposed once the
			// metafile exists.
			Graphics screenGraphics = Graphics.FromHwndInternal(IntPtr.Zero);
			IntPtr hdc = screenGraphics.GetHdc();

			Metafile mf = new Metafile(ms, hdc);
			screenGraphics.ReleaseHdc(hdc);
			screenGraphics.Dispose();

			Graphics g = Graphics.FromImage(mf);
			
			for (int i = 0; i < chartControlList.Count; i++)
			{
				if (chartControlList[i] is ChartBase)
				{
					ChartBase cb = (ChartBase)chartControlList[i];
					if (cb != null)
					{
						cb.Copy(g);
					}
				}
				else
				{
					Control c = chartControlList[i];
					Bitmap c_bm2 = new Bitmap(c.ClientRectangle.Width, c.ClientRectangle.Height);

					c.DrawToBitmap(c_bm2, c.ClientRectangle);

					// Offset example: a control whose client area starts at screen (300, 200),
					// inside a grandparent whose client area starts at (100, 50), is drawn at
					// (200, 150).
					Rectangle r1 = c.RectangleToScreen(c.ClientRectangle);
					Rectangle r2 = this.Parent.Parent.RectangleToScreen(this.Parent.Parent.ClientRectangle);

					r1.X = r1.X - r2.X;
					r1.Y = r1.Y - r2.Y;

					g.DrawImage(c_bm2, r1);
				}
			}
			g.Dispose();
			ms.Close();
			ms.Dispose();

			return mf;
		}		
	
		#region IPlugin members


		public void SetMetadata(Dictionary<string, string> metaData)
		{
		}

		public void SetMetadata(string key, string value)
		{
		}

		public Dictionary<string, string> GetAllMetadata()
		{
			return null;
		}

		public string GetMetadata(string key)
		{
			return null;
		}
		#endregion
		public System.Collections.Generic.Dictionary<string, string> metadata = new System.Collections.Generic.Dictionary<string, string>();
		
		/// <summary>
		/// Hooks F1 help and the Edit menu swap, and creates the Copy All item that the Enter
		/// handler inserts into the host menu.
		/// </summary>
		public TrellisPlot()
		{
			InitializeComponent();
			this.KeyDown += new KeyEventHandler(TrellisPlot_KeyDown);
			this.Enter += new EventHandler(TrellisPlot_Enter);

			mnucopyAll = new System.Windows.Forms.ToolStripMenuItem("Copy All");
			mnucopyAll.Click += new EventHandler(mnucopyAll_Click);

			this.SetHelpLocation("Plots", "7-multiple.htm");
		}

		private void mnucopyAll_Click(object sender, EventArgs e)
		{
			// The metafile from GetImage is placed on the clipboard through the helper with this
			// control's window handle, and is then disposed.
			Image img = GetImage(ImageFormat.Emf);
			ClipboardHelper.ClipboardMetafileHelper.PutEnhMetafileOnClipboard1(this.Handle, (Metafile)img);
			img.Dispose();
		}

		/// <summary>
		/// Each time the control gains focus, the host's Edit menu is emptied and gets only Copy
		/// All; this relies on the host finding at least one item named mnuEdit, with a
		/// ToolStripMenuItem first.
		/// </summary>
		private void TrellisPlot_Enter(object sender, EventArgs e)
		{
			app.RestoreDefaultToolbars();

			System.Windows.Forms.ToolStripItem[] toolStripItemArray = app.GetMenu().GetMenuItemFromName("mnuEdit");
			ToolStripMenuItem tsmenu = (ToolStripMenuItem)toolStripItemArray[0];
			tsmenu.DropDownItems.Clear();
			tsmenu.DropDownItems.Add(this.mnucopyAll);
		}

		private void TrellisPlot_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				ShowHelp();
			}
		}

		#region IMatrixViewer members

		/// <summary>
		/// Rejects null, non-two-dimensional, row-less, single-column, complex or string matrices
		/// with a blinking status message. The grid side is the column count capped at five, so
		/// three columns give a 3-by-3 grid with three pickers, three plots and three R² panels.
		/// </summary>
		public bool SetMatrix(IMatrix mat)
		{
			if (mat == null || mat.GetDimensionCount() != 2 || mat.GetSize(0) <= 0 || mat.GetSize(1) <= 1 || mat.GetDataType() == DataType.COMPLEX || mat.GetDataType() == DataType.STRING)
			{
				app.SetStatusBarTextBlink("Insufficient data", 0);
				return false;
			}

			matrixData = mat;

			int col_count = (int) matrixData.GetSize(1);
			int plot_count = 5;

			if (col_count < plot_count)
			{
				plot_count = col_count;
			}

			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.AutoScroll = true;
			tableLayoutPanel1.AutoSize = true;

			// Each call clears the styles and controls first, so repeated calls rebuild the grid
			// instead of stacking cells; the equal 50 percent styles split the space evenly for
			// any count.
			tableLayoutPanel1.RowStyles.Clear();
			tableLayoutPanel1.ColumnStyles.Clear();

			tableLayoutPanel1.Controls.Clear();
			tableLayoutPanel1.ColumnCount = plot_count;
			tableLayoutPanel1.RowCount = plot_count;
			
			for (int i = 0; i < plot_count; i++)
			{
				tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
				tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			}


			// Controls.Add takes the column before the row, so i is the column and j the row: j <
			// i lies above the diagonal and j > i below it.
			for (int i = 0; i < plot_count; i++)
				for (int j = 0; j < plot_count; j++)
				{
					if (i == j)
					{
						// Add combo box
						Panel panel = new Panel();
						panel.Dock = DockStyle.Fill;
						panel.BorderStyle = BorderStyle.FixedSingle;

						ComboBox cmb = new ComboBox();
						cmb.BackColor = SystemColors.Window;
						cmb.DropDownStyle = ComboBoxStyle.DropDownList;
						FillCombo(this.matrixData, cmb);
						cmb.SelectedIndexChanged += new EventHandler(cmb_SelectedIndexChanged);
						cmb.Tag = i;
						cmb.Dock = DockStyle.Fill;
						
						panel.Controls.Add(cmb);
						tableLayoutPanel1.Controls.Add(panel, i, j);
					}
					// Each plot receives the whole matrix; its axes are chosen later by the
					// diagonal pickers.
					if (j < i)
					{
						// Add Flex Scatter Plot
						FlexScatterPlot plot = new FlexScatterPlot();
						((IPlugin)plot).Initialize(app);

						plot.Dock = DockStyle.Fill;
						plot.SetReadonly(true);
						plot.SetInteraction(false);
						plot.BorderStyle = BorderStyle.FixedSingle;

						plot.ShowPointValues(0);
						plot.ShowXAxis(false);
						plot.ShowYAxis(false);
						plot.ShowXOrigin(false);
						plot.ShowYOrigin(false);

						plot.SetMatrix(matrixData);
                        plot.AllowNavigation(false);
						plot.ShowRegressionLine(true);

                        plot.flexChart.Style.Border.BorderStyle = BorderStyleEnum.Solid;
						plot.flexChart.Style.Border.Color = Color.Black;
						plot.flexChart.Style.Border.Thickness = 1;

						plot.BorderStyle = BorderStyle.None;
						tableLayoutPanel1.Controls.Add(plot, i, j);
					}
					// The label starts empty; ChangePlotColumns fills it when the mirrored plot
					// gets its axes.
					if (j > i)
					{
						// Add R2 Label
						Panel panel = new Panel();
						panel.Dock = DockStyle.Fill;
						panel.BorderStyle = BorderStyle.FixedSingle;

						Label lbl = new Label();
						lbl.BackColor = SystemColors.Window;
						lbl.AutoSize = true;
						lbl.Dock = DockStyle.Left;
						lbl.TextAlign = ContentAlignment.MiddleLeft;						
						lbl.Text = "";

						panel.Controls.Add(lbl);
						tableLayoutPanel1.Controls.Add(panel, i, j);
					}
				}

			// Setting index i in each picker fires SelectedIndexChanged in order 0, 1, 2 and so
			// on. The plot at column c, row r (r < c) first gets its Y axis from picker r and then
			// its X axis from picker c, so its R² panel is last updated with both axes set. A
			// picker with fewer items than its position stays unselected.
			for (int i = 0; i < plot_count; i++)
			{
				Control c = tableLayoutPanel1.GetControlFromPosition(i, i);

				if (c != null && c is Panel)
				{
					Panel panel = c as Panel;

					if (panel.Controls.Count > 0 && panel.Controls[0] is ComboBox)
					{
						ComboBox cmb = panel.Controls[0] as ComboBox;
						if (i < cmb.Items.Count)
						{
							cmb.SelectedIndex = i;
						}
					}
				}
			}
			
			return true;
		}

		private void cmb_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox cmb = sender as ComboBox;
			ChangePlotColumns(cmb);
		}

		/// <summary>
		/// The picker's parent panel sits on the diagonal, so its column and row are equal. The
		/// first loop walks the plots above it in its column and sets their X axis; the second
		/// walks the plots to its right in its row and sets their Y axis. For each plot, the cell
		/// with column and row swapped shows its R² and is shaded by it.
		/// </summary>
		private void ChangePlotColumns(ComboBox cmb)
		{
			TableLayoutPanelCellPosition pos = tableLayoutPanel1.GetCellPosition((Control) cmb.Parent);

			int left_pos = pos.Column;
			int upper_pos = pos.Row;

			for (int i = 0; i < left_pos; i++)
			{
				Control scatter_plot_control = tableLayoutPanel1.GetControlFromPosition(left_pos, i);
				if (scatter_plot_control != null && scatter_plot_control is FlexScatterPlot)
				{
					FlexScatterPlot fsp = (FlexScatterPlot) scatter_plot_control;
					fsp.SetXAxisIndex(GetColumnIndex(matrixData, cmb.SelectedIndex));

					double r_sq = 0;
					Control rsq_label = tableLayoutPanel1.GetControlFromPosition(i, left_pos);

					if (rsq_label != null)
					{
						Panel panel = (Panel)rsq_label;
						Label label = (Label)panel.Controls[0];

						r_sq = fsp.GetRsqValueFromRegressionLine();
						label.Text = "R²=" + String.Format("{0:0.####}", r_sq);

						double coeff = fsp.GetCoeffValueFromRegressionLine();

						// Alpha grows with R²: 0.5 gives 75 and 1 gives 150. The tint is blue for
						// a non-negative regression coefficient and red for a negative one.
						int transparency = (int) (150 * r_sq);
						Color color_to_use = Color.Blue;
						if (coeff >= 0)
						{
							color_to_use = Color.Blue;
						}
						else
						{
							color_to_use = Color.Red;
						}

						// Color.FromArgb throws for an alpha outside 0 to 255, such as one from a
						// negative R²; the panel then gets a fully transparent tint.
						try
						{
							panel.BackColor = Color.FromArgb(transparency, color_to_use);
						}
						catch
						{
							panel.BackColor = Color.FromArgb(0, color_to_use);
						}
					}
				}
			}

			for (int i = upper_pos + 1; i < 5; i++)
			{
				Control scatter_plot_control = tableLayoutPanel1.GetControlFromPosition(i, upper_pos);
				if (scatter_plot_control != null && scatter_plot_control is FlexScatterPlot)
				{
					FlexScatterPlot fsp = (FlexScatterPlot)scatter_plot_control;
					fsp.SetYAxisIndex(GetColumnIndex(matrixData, cmb.SelectedIndex));

					double r_sq = 0;
					// The same mirroring applies in the row: the panel for the plot at column i,
					// row upper_pos sits at column upper_pos, row i.
					Control rsq_label = tableLayoutPanel1.GetControlFromPosition(upper_pos, i);

					if (rsq_label != null)
					{
						Panel panel = (Panel)rsq_label;
						Label label = (Label)panel.Controls[0];

						r_sq = fsp.GetRsqValueFromRegressionLine();
						label.Text = "R²=" + String.Format("{0:0.####}", r_sq);

						double coeff = fsp.GetCoeffValueFromRegressionLine();

						int transparency = (int)(150 * r_sq);
						Color color_to_use = Color.Blue;
						if (coeff >= 0)
						{
							color_to_use = Color.Blue;
						}
						else
						{
							color_to_use = Color.Red;
						}

						try
						{
							panel.BackColor = Color.FromArgb(transparency, color_to_use);
						}
						catch
						{
							panel.BackColor = Color.FromArgb(0, color_to_use);
						}
					}
				}
			}
		}

		/// <summary>
		/// Lists the columns treated as numeric: every column of a FLOAT or MIXED matrix, only the
		/// non-string columns of an OBJECT matrix, and none for other types. Each item is the
		/// first-row column header, or C plus the one-based column number when the header is null
		/// or empty. When headers exist, the loop runs over the header count rather than the column
		/// count.
		/// </summary>
		protected void FillCombo(IMatrix mat, ComboBox cmb)
		{
			object[] headerItems = null;
 
			if (mat.GetHeaderCount(1) > 0)
			{
				headerItems = (object[])mat.GetHeaders(1, 0);
			}

			long nckols = mat.GetSize(1);

			if (headerItems == null || headerItems.GetLength(0) == 0)
			{
				#region If Header is not available
				for (int j = 0; j < nckols; j++)
				{
					if ((mat.GetDataType() == DataType.FLOAT || mat.GetDataType() == DataType.MIXED || (mat.GetDataType() == DataType.OBJECT && mat.GetColumnDataType(j) != DataType.STRING)))
					{
						cmb.Items.Add("C" + (j + 1));
					}
				}
				#endregion
			}
			else
			{
				#region If Header is available
				for (int j = 0; j < headerItems.GetLength(0); j++)
				{
					if ((mat.GetDataType() == DataType.FLOAT || mat.GetDataType() == DataType.MIXED || (mat.GetDataType() == DataType.OBJECT && mat.GetColumnDataType(j) != DataType.STRING)))
					{
						if (headerItems[j] != null  )
						{
							if (headerItems[j].ToString() != String.Empty)
							{
								cmb.Items.Add(headerItems[j].ToString());
							}
							else
							{
								cmb.Items.Add("C" + (j+1));
							}
						}
						else
						{
							cmb.Items.Add("C" + (j + 1));
						}
					}
				}
				#endregion
			}
		}

		/// <summary>
		/// Inverts FillCombo's filter to turn a picker index into a matrix column, skipping columns
		/// that fail the same numeric test. For an OBJECT matrix with columns number, string,
		/// number, the items are C1 and C3, and index 1 maps to column 2. A negative index, as with
		/// no selection, is returned unchanged.
		/// </summary>
		private int GetColumnIndex(IMatrix mat, int comboIndex)
		{
			if (comboIndex < 0)
			{
				return comboIndex;
			}
			for (int j = 0; j < mat.GetSize(1); j++)
			{
				if ((mat.GetDataType() == DataType.FLOAT || mat.GetDataType() == DataType.MIXED || (mat.GetDataType() == DataType.OBJECT && mat.GetColumnDataType(j) != DataType.STRING)))
				{
					if (comboIndex == 0)
					{
						return j;
					}
					comboIndex--;
				}
			}
			return comboIndex;
		}

		#region Object IO

		/// <summary>
		/// Parses a range expression by loading it into a RangeParserControl bounded by minVal and
		/// maxVal and returning the list it builds.
		/// </summary>
		public List<int> GetRangeListFromString(string str, int minVal, int maxVal)
		{
			RangeParserControl ctrlRangeParser = new RangeParserControl();
			ctrlRangeParser.Text = str;
			ctrlRangeParser.MaxValue = maxVal;
			ctrlRangeParser.MinValue = minVal;
			ctrlRangeParser.UpdateSelection();

			return ctrlRangeParser.GetRangeList();
		}

		/// <summary>
		/// Opens the scope dialog with advanced settings hidden. On OK it wraps the chosen matrix
		/// with the chosen row and column ranges and passes the result to SetMatrix. Returns false
		/// only when OK yields no matrix or SetMatrix rejects the data, so cancelling returns true.
		/// </summary>
		public bool ShowViewerDialog(SelectionType viewerSelType)
		{
			frmPlotScope scope = new frmPlotScope(this.app, this);
			scope.HideAdvancedSettings();

			if (viewerSelType == SelectionType.VARIABLE)
			{
				scope.VariableType = true;
			}
			else
			{
				scope.VariableType = false;
			}

			if (scope.ShowDialog() == DialogResult.OK)
			{
				if (scope.SelectedMatrix == null)
				{
					return false;
				}

				string rowRange = null;
				string colRange = null;

				if (scope.SelectedRowRange != null)
				{
					rowRange = scope.SelectedRowRange.Range;
				}

				if (scope.SelectedColRange != null)
				{
					colRange = scope.SelectedColRange.Range;
				}

				IMatrix data = null;

				// For three or more dimensions, the layer comes from the row range, else from the
				// column range, else from the dialog's selected layer.
				if (scope.SelectedMatrix.GetDimensionCount() >= 3)
				{
					int lyrIndex = 0;

					if (scope.SelectedRowRange != null)
					{
						lyrIndex = scope.SelectedRowRange.LayerIndex;
					}
					else if (scope.SelectedColRange != null)
					{
						lyrIndex = scope.SelectedColRange.LayerIndex;
					}
					else
					{
						lyrIndex = scope.SelectedLayer;
					}

					data = new MatrixTransWrapper(scope.SelectedMatrix, rowRange, colRange, lyrIndex);
				}
				else
				{
					data = new MatrixTransWrapper(scope.SelectedMatrix, rowRange, colRange, scope.VariableType);
				}

				if (this.SetMatrix(data) == false)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Unlike the plain overload, the first check allows more than two dimensions so that a
		/// wrapper can reduce layered data. Every path that does not return false ends in the
		/// two-dimensional SetMatrix, which checks the final matrix again.
		/// </summary>
		public bool SetMatrix(IMatrix mat, Dictionary<string, string> metaData)
		{
			if (mat == null || mat.GetDimensionCount() < 2 || mat.GetSize(0) <= 0 || mat.GetSize(1) <= 1 || mat.GetDataType() == DataType.COMPLEX || mat.GetDataType() == DataType.STRING)
			{
				app.SetStatusBarTextBlink("Insufficient data", 0);
				return false;
			}

			string layerIndex = null;
			string selRow = null;
			string selCol = null;

			// The passed dictionary replaces the public metadata field; a null dictionary skips
			// all the processing below.
			metadata = metaData;

			if (metadata != null)
			{
				transposed = false;
				if (metadata.ContainsKey("transpose"))
				{
					if (metadata["transpose"].ToString() == "true")
					{
						transposed = true;
						mat = new MatrixTransWrapper(mat);
					}
				}

				if (metadata.ContainsKey("sellayer"))
				{
					layerIndex = metadata["sellayer"];
				}

				// All and None ignore the row and column lists unless a layer is given, in which
				// case the lists are used with that layer to take a slice.
				if (metadata.ContainsKey("selectiontype"))
				{
					if (metadata["selectiontype"].ToString() == "All" || metadata["selectiontype"].ToString() == "None")
					{
						if (!String.IsNullOrEmpty(layerIndex))
						{
							if (metadata.ContainsKey("selrow"))
							{
								selRow = metadata["selrow"];
							}

							if (metadata.ContainsKey("selcol"))
							{
								selCol = metadata["selcol"];
							}

							mat = new MatrixTransWrapper(mat, selRow, selCol, Convert.ToInt32(layerIndex));
							return this.SetMatrix(mat);
						}
						else
						{
							return this.SetMatrix(mat);
						}
					}
					else
					{
						if (metadata.ContainsKey("selrow"))
						{
							selRow = metadata["selrow"];
						}

						if (metadata.ContainsKey("selcol"))
						{
							selCol = metadata["selcol"];
						}

						selRows = null;
						selCols = null;

						// Selections are parsed as one-based lists bounded by the matrix row and
						// column counts.
						if (selRow != null)
						{
							selRows = GetRangeListFromString(selRow, 1, (int)mat.GetSize(0));
						}

						if (selCol != null)
						{
							selCols = GetRangeListFromString(selCol, 1, (int)mat.GetSize(1));
						}

						if (selRows == null && selCols == null)
						{
							if (!String.IsNullOrEmpty(layerIndex))
							{
								return this.SetMatrix(new MatrixTransWrapper(mat, null, null, Convert.ToInt32(layerIndex)));
							}
							else
							{
								return this.SetMatrix(mat);
							}
						}
						else if (selRows != null && selCols != null && selRows.Count == mat.GetSize(0) && selCols.Count == mat.GetSize(1))
						{
							// Selections that cover every row and every column need no wrapping.
							return this.SetMatrix(mat);
						}
						else
						{
							// With only rows selected, a single row is rejected as insufficient;
							// otherwise the rows are wrapped through the boolean overload. The
							// other branch always has columns selected, and a single column is
							// rejected there.
							if (selCols == null && selRows != null)
							{
								if (selRows.Count == 1)
								{
									app.SetStatusBarTextBlink("Insufficient data", 0);
									return false;
								}
								mat = new MatrixTransWrapper(mat, selRow, selCol, true);
							}
							else
							{
								if (selCols.Count == 1)
								{
									app.SetStatusBarTextBlink("Insufficient data", 0);
									return false;
								}

								if (!String.IsNullOrEmpty(layerIndex))
								{
									mat = new MatrixTransWrapper(mat, selRow, selCol, Convert.ToInt32(layerIndex));
								}
								else
								{
									mat = new MatrixTransWrapper(mat, selRow, selCol);
								}
							}
						}
					}
				}
			}
			// Reached when there is no metadata or no selectiontype key, and after a partial
			// selection has been wrapped.
			return this.SetMatrix(mat);
		}

		public bool SetMatrixRange(MatrixRange range)
		{
			return true;
		}

		public IMatrix GetMatrix()
		{
			return matrixData;
		}

		public MatrixRange GetMatrixRange()
		{
			return null;
		}

		public string GetName()
		{
			return "Multiple Scatter";
		}

		public List<int>[] GetSelection()
		{
			return null;
		}

		public void SetSelection(List<int>[] list)
		{
		}

		public SelectionType GetSelectionType()
		{
			return SelectionType.NONE;
		}

		public void Undo()
		{
		}

		public void Redo()
		{
		}

		public void SetReadonly(bool isReadOnly)
		{
		}

		public String GetXML()
		{
			return null;
		}


		public void UpdateMatrix()
		{
		}

		public void SetSelectionType(SelectionType selType)
		{
		}

		public int SetData(object[][] data)
		{
			return 0;
		}

		public object[][] GetData()
		{
			return null;
		}

		#endregion

		#endregion

		/// <summary>
		/// Explicit implementation that routes the viewer interface's Focus to Control.Focus.
		/// </summary>
		bool IMatrixViewer.Focus()
	
		{
			return this.Focus();
		}
	
	}
}
