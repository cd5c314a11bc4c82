/*
 * Draws a histogram of one numeric matrix column as a plot plugin built on FlexBarPlot, with a red
 * normal curve painted over it and an optional box of statistics. A matrix arrives through one of
 * the SetMatrix overloads, directly, from stored metadata, from the scope dialog or from a range.
 * SetMatrix configures the chart, fills the column combo and the bar-count combo, and picks
 * defaults; when that changes the bar index, the combo's change handler calls ChangePlotColumns.
 * ChangePlotColumns gathers the non-missing values, builds equal-width bin bounds, and stores the
 * count, moments, bin width and extremes in fields. ResetToAutoScale, DoPaint, DrawNormalCurve and
 * SetTooltip later read those fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1Chart;
using ELROTIA;
using ELROTIA.Interfaces;
using ELROTIA.Plugins.MatrixViewer;

namespace ELROTIA.Plugins.MatrixViewer
{
	/// <summary>
	/// flexChart, the toolbars, cmbColumnX and plotProperties come from FlexBarPlot. Chart group 0
	/// carries the histogram series, and the curve is painted by hand over it.
	/// </summary>
	public class FlexHistogramPlot : FlexBarPlot
	{
		/// <summary>
		/// Bar-count selector, created once in SetMatrix. The item at index i is the number i + 2,
		/// so ChangePlotColumns uses SelectedIndex + 2 as the bar count.
		/// </summary>
		private ToolStripComboBox cmbExtra;
		
		/// <summary>
		/// Statistics of the column last plotted by ChangePlotColumns. DoPaint shows them in the
		/// statistics box, and DrawNormalCurve uses noOfEle, mean and variance to place and scale
		/// the curve. Both early exits of ChangePlotColumns set the count and moments back to zero.
		/// </summary>
		private long noOfEle;
		private double mean;
		private double variance;
		private double sd;
		private double skew;
		private double kurtosis;
		
		/// <summary>
		/// Bin width and the smallest and largest samples from the last successful
		/// ChangePlotColumns. ResetToAutoScale pads the X axis around min and max, and
		/// DrawNormalCurve multiplies by binWidth.
		/// </summary>
		double binWidth;
		double min;
		double max;
		
		/// <summary>
		/// Non-missing values of the plotted column, sorted ascending by ChangePlotColumns.
		/// SetTooltip reads the last entry as the upper end of the final bar.
		/// </summary>
		List<double> samples = new List<double>();
		
		/// <summary>
		/// Native density function, evaluated at every point of the overlay curve with the stored
		/// mean and variance.
		/// </summary>
		[DllImport("corenumeric.dll")]
		private static extern double STAT_NormPDF(double val, double a, double b);
		
		/// <summary>
		/// Native univariate statistics routine. CalcStatDetails passes a one-column matrix and
		/// reads skewness and kurtosis from rows 8 and 9 of the 13-row output.
		/// </summary>
		[DllImport("corenumeric.dll")]
		private static extern int univariatestat(TMatrix X, TMatrix UStat, bool calcCorr, TMatrix tCorr);
		
		private bool firstTime = true;
		
		public FlexHistogramPlot()
		{
			// Shadowed border with square corners on both the chart and its chart area.
			this.flexChart.Style.Border.BorderStyle = C1.Win.C1Chart.BorderStyleEnum.Shadow;
			
			this.flexChart.BorderStyle = BorderStyle.None;
			this.flexChart.ChartArea.Style.Border.Rounding.All = 0;
			this.flexChart.Style.Border.Rounding.All = 0;
			
			// The chart's own tooltip stays off because SetTooltip shows the interval text through
			// chtTooltip instead.
			this.flexChart.ToolTip.Enabled = false;
			// The header holds the hint text but stays hidden.
			this.plotProperties.header = GetHintText();
			this.plotProperties.headerVisible = false;

			tooltipVisible = true;
			
			this.SetHelpLocation("Plots", "5-histogram.htm");
			showXAxisLabelOption = ShowXLabelOption.ALWAYS_SHOW;
		}
		

		/// <summary>
		/// These focus handlers keep the inherited cmbFocused flag true while the bar combo is
		/// hovered, entered or has its list open. They set it false when the pointer or the focus
		/// leaves.
		/// </summary>
		void cmbExtra_DropDown(object sender, EventArgs e)
		{
			this.cmbFocused = true;
		}
		
		void cmbExtra_DropDownClosed(object sender, EventArgs e)
		{
			// After the list closes, keyboard focus returns to the chart.
			this.flexChart.Focus();
			this.cmbFocused = true;
		}
		
		void cmbExtra_Leave(object sender, EventArgs e)
		{
			this.cmbFocused = false;
		}
		
		void cmbExtra_Enter(object sender, EventArgs e)
		{
			this.cmbFocused = true;
		}
		
		void cmbExtra_MouseLeave(object sender, EventArgs e)
		{
			this.cmbFocused = false;
		}
		
		void cmbExtra_MouseEnter(object sender, EventArgs e)
		{
			this.cmbFocused = true;
		}
		
		void cmbExtra_SelectedIndexChanged(object sender, EventArgs e)
		{
			// When nothing is selected, the first item is selected if there is one. That
			// assignment raises this event again with a valid index, which then replots. With an
			// empty list nothing is plotted.
			if (this.cmbExtra.SelectedIndex < 0)
			{
				if (this.cmbExtra.Items.Count >= 1)
				{
					this.cmbExtra.SelectedIndex = 0;
				}
				return;
			}
			this.ChangePlotColumns();
		}
		
		void cmbExtra_TextChanged(object sender, EventArgs e)
		{
		}
		
		/// <summary>
		/// Gets the optimal number of bars for the selected column
		/// </summary>
		/// <returns>number of bars</returns>
		int GetOptimalBar()
		{
			// Picks a bar count by Scott's rule, h = 3.5·sd / n^(1/3), over every row of the
			// selected column, with the range widened to whole numbers. Example: n = 8, sd = 2,
			// values from 0.3 to 13.6 give h = 3.5·2/2 = 3.5 and a range of 14 − 0 = 14, so 14 /
			// 3.5 = 4 bars. Results below 2 become 2, and the int cast drops any fraction.
			List<double> sampleValues = new List<double>();
			int eleCount = (int)matrixData.GetSize(0);
			for (int eleIndex = 0; eleIndex < eleCount; eleIndex++)
			{
				sampleValues.Add((double)Convert.ToDouble(matrixData.GetElement(eleIndex, GetMatrixColumn(this.cmbColumnX.SelectedIndex))));
			}
			sampleValues.Sort();
			double min = sampleValues[0];
			double max = sampleValues[sampleValues.Count - 1];
			
			//clear the datasource now
			this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
			
			// The temporary series is filled only so that the chart's Statistics can supply the
			// standard deviation. The series list is cleared again before returning.
			ChartDataSeries ds = this.flexChart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
			ds.FillStyle.Alpha = 64;
			ds.FillStyle.Color1 = Color.Blue;
			ds.Histogram.DisplayType = DisplayTypeEnum.Column;
			ds.Histogram.IntervalCreationMethod = IntervalMethodEnum.Bounds;
			ds.Y.CopyDataIn(sampleValues.ToArray());
			this.sd = ds.Y.Statistics.StdDev;
			// A zero deviation, as when all values are equal, is treated as 1 so that h is never
			// zero.
			if (this.sd == 0)
			{
				this.sd = 1;
			}
			double h = (3.5 * this.sd) / Math.Pow(eleCount, (1.0/3.0));
			double numOfBars = ((Math.Ceiling(max) - Math.Floor(min)) / h);
			if (numOfBars < 2)
			{
				numOfBars = 2;
			}
			
			this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
			return (int)numOfBars;
		}
		
		public override void ChangePlotColumns() 
		{
			// Replots for the current selections. It returns without change when either combo has
			// no selection, or when the bar index is not below the row count.
			if (this.cmbColumnX.SelectedIndex < 0 || this.cmbExtra.SelectedIndex < 0 
			    || this.cmbExtra.SelectedIndex >= this.matrixData.GetSize(0))
			{
				return;
			}

			// A non-flag column whose values are all missing clears the series and zeroes every
			// statistic, the bin width and both limits. It blinks a status message instead of
			// plotting.
			if (matrixData.GetColumnDataType(GetMatrixColumn(cmbColumnX.SelectedIndex)) != DataType.FLAGS 
			    && matrixData.IsAllMissing(1, GetMatrixColumn(cmbColumnX.SelectedIndex)))
			{
				this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
				
				//Initialize
				this.noOfEle = 0;
				this.mean = 0;
				this.variance =0;
				this.sd=0;
				this.skew=0;
				this.kurtosis=0;
				this.binWidth = 0;
				this.min=0;
				this.max=0;
				
				app.SetStatusBarTextBlink("Data contains non-numeric values",0);
				return;
			}
			
			try
			{
				AddTextShape();
				
				// Bar combo items start at 2, so index 0 means 2 bars and index 10 means 12 bars.
				int barcount = cmbExtra.SelectedIndex + 2;
				samples.Clear();
				int eleCount = (int)matrixData.GetSize(0);
				int missingCount = 0;
				
				
				// In flag columns every element is converted, and a NaN counts as missing.
				// float.CompareTo treats NaN as equal to NaN, so the test returns 0 exactly for
				// NaN values.
				if (matrixData.GetColumnDataType(GetMatrixColumn(cmbColumnX.SelectedIndex)) == DataType.FLAGS)
				{
					for (int eleIndex = 0; eleIndex < eleCount; eleIndex++)
					{
						float val = (float)Convert.ToDouble(matrixData.GetElement(eleIndex, GetMatrixColumn(cmbColumnX.SelectedIndex)));
						if (val.CompareTo(float.NaN) == 0)
						{
							missingCount++;
							continue;
						}
						else
						{
							samples.Add(val);
						}
					}
				}
				else
				{
					// In other columns, cells that IsNAN reports and cells whose conversion throws
					// are counted as missing and skipped. Values pass through float in both
					// branches, so the samples keep only single precision.
					for (int rowIndex = 0; rowIndex < eleCount; rowIndex++)
					{
						if (matrixData.IsNAN(rowIndex, GetMatrixColumn(cmbColumnX.SelectedIndex)))
						{
							missingCount++;
							continue;
						}
						else
						{
							float val = float.NaN;
							try
							{
								val = (float)Convert.ToDouble(matrixData.GetElement(rowIndex, GetMatrixColumn(cmbColumnX.SelectedIndex)));
								samples.Add(val);
							}
							catch
							{
								missingCount++;
							}
						}
					}
				}
				
				// The status bar is cleared before the method either plots or reports that data is
				// missing.
				app.SetStatusBarText("",0);
				// With no usable value, the series is cleared and the count and moments shown in
				// the statistics box are zeroed.
				if (samples.Count == 0)
				{
					this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
					app.SetStatusBarTextBlink("Insufficient data",0);
					this.noOfEle = 0;
					this.skew = 0;
					this.kurtosis = 0;
					this.mean = 0;
					this.variance = 0;
					this.sd =0;
					return;
				}
				
				//sort the data
				samples.Sort();
				// After sorting, the extremes sit at both ends of the list. SetTooltip relies on
				// the last element being the largest.
				min = samples[0];
				max = samples[samples.Count - 1];
				
				//clear the datasource already set
				this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
				
				// The samples become the series' Y values. With Bounds interval creation, the X
				// array copied in below supplies the bin boundaries that SetTooltip later reads
				// back as IntervalBounds.
				ChartDataSeries ds = this.flexChart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
				ds.FillStyle.Alpha = 64;
				ds.FillStyle.Color1 = Color.Blue;
				ds.Histogram.DisplayType = DisplayTypeEnum.Column;
				ds.Histogram.IntervalCreationMethod = IntervalMethodEnum.Bounds;
				ds.Y.CopyDataIn(samples.ToArray());
				this.noOfEle = samples.Count;
				// Standard deviation, mean and variance come from the chart's statistics over the
				// Y values.
				this.sd = ds.Y.Statistics.StdDev;
				this.mean = ds.Y.Statistics.Mean;
				this.variance = ds.Y.Statistics.Variance;
				
				// The bins have equal width across [min, max], so barcount bars need barcount + 1
				// bounds. Example: min 0, max 10 and 4 bars give a width of 2.5 and bounds 0, 2.5,
				// 5, 7.5 and 10.
				this.binWidth = (max-min)/barcount;
				double[] arrayX = new double[barcount+1];
				
				for (int i = 0; i <= barcount; i++)
				{
					arrayX[i] = min + i * binWidth;	
				}
				// The last bound is raised by a hundred-thousandth of a bin, so 10 becomes
				// 10.000025 in the example above and the largest sample lies strictly below it.
				// When all samples are equal, binWidth is 0 and every bound coincides.
				arrayX[arrayX.Length - 1] += binWidth * ( 1.0E-5);
				ds.X.CopyDataIn(arrayX);
				// Skewness and kurtosis come from the native routine, not from the chart's
				// statistics.
				CalcStatDetails();
				
				// The numerical grid is refreshed only when that view is on. The box is redrawn
				// only when it is checked; ShowStatTable causes a repaint through InvalidateChart.
				if (this.strpNumerical.Checked)
				{
					this.SetNumericalGridData();
				}
				this.SetXAxisText(this.cmbColumnX.SelectedItem.ToString());

				if (this.strpStatTable.Checked)
				{
					ShowStatTable(true);
				}
				
				// Axis limits are set last because they depend on the min, max and sd just stored.
				ResetToAutoScale();
			}
			catch (Exception)
			{
			}
		}
		
		private void CalcStatDetails()
		{
			
			if (cmbExtra.SelectedIndex >= 0)
			{
				// Runs only when a bar count is selected.
				MatrixColumnRange rangeForCalc = new MatrixColumnRange();
				rangeForCalc.Matrix = matrixData;
				rangeForCalc.Name = matrixData.GetName();
				// Column ranges here are 1-based text, so matrix column 0 becomes "1".
				rangeForCalc.Range = (GetMatrixColumn(cmbColumnX.SelectedIndex) + 1).ToString();
				IMatrix mat = rangeForCalc.GetAsMatrix();
				TMatrix ti1 = Matrix.ConvertIMatrixToTMatrix(mat);
				TMatrix tStatOut1 = new TMatrix();
				// The output holds 13 rows, of which only rows 8 and 9 are read below.
				tStatOut1 = Matrix.AllocateTMatrix(13, 1);
				TMatrix tCorrOut = new TMatrix();
				tCorrOut = Matrix.AllocateTMatrix(13, 1);
				int vub1 = univariatestat(ti1, tStatOut1, false, tCorrOut);
				IMatrix tMatrixOut = Matrix.ConvertTMatrixToIMatrix(tStatOut1);
				this.skew = Convert.ToDouble(tMatrixOut.GetElement(8, 0));
				this.kurtosis = Convert.ToDouble(tMatrixOut.GetElement(9, 0));
			}
			
		} 
		
		public override void ResetToAutoScale()
		{
			// The base scaling runs first. Unless auto-scaling is disabled, the X axis then
			// reaches 2.5 sd past the smallest and largest sample so the curve's tails show, and Y
			// starts at zero. Example: min 2, max 8 and sd 1.5 give an X axis from −1.75 to 11.75.
			base.ResetToAutoScale();
			if (this.autoScaleDisabled == true)
			{
				return;	
			}
			
			try
			{
				flexChart.ChartArea.AxisX.Min = min - 2.5 * sd;
				flexChart.ChartArea.AxisX.Max = max + 2.5 * sd;
				flexChart.ChartArea.AxisY.Min = 0;
			}
			catch{}
		}
		
		/// <summary>
		/// Draws the tooltip
		/// </summary>
		/// <param name="pt">Current mouse location</param>
		protected override void SetTooltip(Point pt)
		{
			// Does nothing when tooltips are off or no series exists.
			if (!this.tooltipVisible || this.flexChart.ChartGroups[0].ChartData.SeriesList.Count == 0)
				return;
			
			try
			{
				ChartDataSeries cds = this.flexChart.ChartGroups[0].ChartData.SeriesList[0];
				int seriesIndex = 0, pointIndex = 0, distance = 0;
				
				// A hit counts only within 6 pixels of a bar. pointIndex picks the bar, whose
				// bounds sit at pointIndex and pointIndex + 1.
				if(flexChart.ChartGroups[0].CoordToDataIndex(pt.X, pt.Y, CoordinateFocusEnum.XandYCoord, ref seriesIndex, ref pointIndex, ref distance)
				   && distance <= 6)
                {
					double start = cds.Histogram.IntervalBounds[pointIndex];
					double end = cds.Histogram.IntervalBounds[pointIndex + 1];
					// For the final bar, the end shows the largest sample instead of the nudged
					// last bound, so the 1.0E-5 offset never appears in the text.
					if (pointIndex == cds.Histogram.IntervalCounts.Length - 1)
					{
						end = samples[samples.Count - 1];
					}
					
					//Show tooltip
					tooltipStr = new StringBuilder();
					// The first line shows the bar's sample count from IntervalCounts, and the
					// second shows its interval with five decimals.
					tooltipStr.AppendFormat(" Bar Number   : {0}\n Interval         : {1}\n ", cds.Histogram.IntervalCounts[pointIndex], 
                                       start.ToString("N5")+" - "+end.ToString("N5"));
				}
				
				// Shows a balloon with no delay, fading or animation, which stays for 10 seconds.
				chtTooltip.IsBalloon = true;
				chtTooltip.AutomaticDelay = 0;
				chtTooltip.AutoPopDelay = 10000;
				chtTooltip.UseFading = false;
				chtTooltip.InitialDelay = 0;
				chtTooltip.UseAnimation = false;
				chtTooltip.Active = true;
				
				chtTooltip.SetToolTip(this.flexChart, tooltipStr.ToString());
			}
			catch
			{}
		}
		
		protected override void DoPaint(Graphics g)
		{
			
			base.DoPaint(g);
			// The statistics box is drawn only when the toolbar button exists and is checked. The
			// normal curve is drawn afterwards in either case.
			if (this.strpStatTable!=null) if (this.strpStatTable.Checked == true)
			 {
			 	// Row height is the measured height of a sample string in the default font, and
			 	// the rows start half a row below the box top.
			 	SizeF size = g.MeasureString("Test",SystemFonts.DefaultFont);
				float increment = size.Height / 2.0f;
				Font fnt = new Font(SystemFonts.DefaultFont,FontStyle.Bold);
				 
			 	//Show	
			 	string skull = this.skew.ToString("N5");
				string kurt = this.kurtosis.ToString("N5");
				string mea = this.mean.ToString("N5");
				string var = this.variance.ToString("N5");
				string sdev = this.sd.ToString("N5");
				
				// Each value is formatted with five decimals and cut to at most ten characters to
				// fit the 140-pixel box. Example: 123456.78901 formats as "123,456.78901" and is
				// shown as "123,456.78" in a culture that groups digits with commas.
				if (skull.Length > 10)
				{
					skull = skull.Substring(0,10);
				}
				
				if (kurt.Length > 10)
				{
					kurt = kurt.Substring(0,10);
				}
				
				if (mea.Length > 10)
				{
					mea = mea.Substring(0,10);
				}
				
				if (var.Length > 10)
				{
					var = var.Substring(0,10);
				}
				
				if (sdev.Length > 10)
				{
					sdev = sdev.Substring(0,10);
				}
				
				// A 140×90 box sits at the top-left of the plot area, 4 pixels down. It is filled
				// with the plot area's back colour so bars behind it are hidden, and outlined in
				// black.
				Brush bbrush = new SolidBrush(this.flexChart.ChartArea.PlotArea.BackColor);
				Rectangle rect = new Rectangle(this.flexChart.ChartArea.PlotArea.Location.X, 
				                               this.flexChart.ChartArea.PlotArea.Location.Y + 4, 140, 90);
				g.FillRectangle(bbrush, rect);
				g.DrawRectangle(Pens.Black, rect);

				bbrush.Dispose();
				
				g.DrawString("Elements:", fnt, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + 10,this.flexChart.ChartArea.PlotArea.Location.Y + increment));
				g.DrawString("Skewness:", fnt, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + 10,this.flexChart.ChartArea.PlotArea.Location.Y + size.Height + increment));
				g.DrawString("Kurtosis:", fnt, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + 10,this.flexChart.ChartArea.PlotArea.Location.Y + 2 * size.Height + increment));
				g.DrawString("Mean:", fnt, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + 10,this.flexChart.ChartArea.PlotArea.Location.Y + 3 * size.Height + increment));
				g.DrawString("Variance:", fnt, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + 10,this.flexChart.ChartArea.PlotArea.Location.Y + 4 * size.Height + increment));
				g.DrawString("SDev:", fnt, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + 10,this.flexChart.ChartArea.PlotArea.Location.Y + 5 * size.Height + increment));
				
				// Values start 75 pixels right of the plot area's left edge. Negative values start
				// 5 pixels further left, at 70, so the minus sign sits in front of the digit
				// column.
				int textPositionX = 75;
				int negTextPosX = 70;
				
				// The element count needs no sign check because it is a count of samples.
				g.DrawString(this.noOfEle.ToString(), this.plotProperties.fntHeader, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + textPositionX,this.flexChart.ChartArea.PlotArea.Location.Y + increment));
				
				if (skull.StartsWith("-"))
				{
					g.DrawString(skull, this.plotProperties.fntHeader, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + negTextPosX,this.flexChart.ChartArea.PlotArea.Location.Y + 1 * size.Height + increment));
				}
				else
				{
				g.DrawString(skull, this.plotProperties.fntHeader, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + textPositionX,this.flexChart.ChartArea.PlotArea.Location.Y + 1 * size.Height + increment));
				}
				if (kurt.StartsWith("-"))
				{
					g.DrawString(kurt, this.plotProperties.fntHeader, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + negTextPosX,this.flexChart.ChartArea.PlotArea.Location.Y + 2 * size.Height + increment));
				}
				else
				{
				g.DrawString(kurt, this.plotProperties.fntHeader, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + textPositionX,this.flexChart.ChartArea.PlotArea.Location.Y + 2 * size.Height + increment));
				}
				if (mea.StartsWith("-"))
				{
				g.DrawString(mea, this.plotProperties.fntHeader, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + negTextPosX,this.flexChart.ChartArea.PlotArea.Location.Y + 3 * size.Height + increment));
				}
				else
				{
					g.DrawString(mea, this.plotProperties.fntHeader, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + textPositionX,this.flexChart.ChartArea.PlotArea.Location.Y + 3 * size.Height + increment));
				}
				if (var.StartsWith("-"))
				{
					
				g.DrawString(var, this.plotProperties.fntHeader, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + negTextPosX,this.flexChart.ChartArea.PlotArea.Location.Y + 4 * size.Height + increment));
				}
				else
				{
				g.DrawString(var, this.plotProperties.fntHeader, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + textPositionX,this.flexChart.ChartArea.PlotArea.Location.Y + 4 * size.Height + increment));
				}
				if (sdev.StartsWith("-"))
				{
				g.DrawString(sdev, this.plotProperties.fntHeader, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + negTextPosX,this.flexChart.ChartArea.PlotArea.Location.Y + 5 * size.Height + increment));
				}
				else
				{
				g.DrawString(sdev, this.plotProperties.fntHeader, Brushes.Blue, 
				             new PointF(this.flexChart.ChartArea.PlotArea.Location.X + textPositionX,this.flexChart.ChartArea.PlotArea.Location.Y + 5 * size.Height + increment));
				}
			 }
			
			DrawNormalCurve(g);
		}
		
		private void DrawNormalCurve(Graphics g)
		{
			// Drawing is clipped to the plot area so the curve does not spill onto the axes.
			g.SetClip(new Rectangle(flexChart.ChartArea.PlotArea.Location, flexChart.ChartArea.PlotArea.Size));
			// Uses 200 segments spread evenly over the current X axis range, so the curve follows
			// any change to the axis limits.
			long noOfPoints = 200;
			double fx, fy, x, y, ix;
			double minVal= flexChart.ChartArea.AxisX.Min;
			double maxVal = flexChart.ChartArea.AxisX.Max;

			double curVariance = this.variance;
			double curMean = this.mean;
			// This factor turns the density into an expected count per bin, n·w. Example: 100
			// samples and a bin width of 0.5 give 50, so a density of 0.4 plots at 20 on the
			// frequency axis.
			double multFactor = this.noOfEle * binWidth;
			
			ix = (maxVal - minVal) / noOfPoints;
			
			fx = minVal;
			fy = multFactor * STAT_NormPDF(fx, curMean, curVariance);
			
			x = fx;
			y = fy;
			
			float pos1x = 0, pos1y = 0, pos2x = 0, pos2y = 0;
			for (int i = 0; i < noOfPoints; i++)
			{
				x += ix;
				y = multFactor * STAT_NormPDF(x, curMean, curVariance);
				
				// Both ends of each segment are converted from data to pixel coordinates, running
				// from the previous point (fx, fy) to the current one (x, y).
				flexChart.ChartGroups[0].DataCoordToCoord(fx, fy, ref pos1x, ref pos1y);
				flexChart.ChartGroups[0].DataCoordToCoord(x, y, ref pos2x, ref pos2y);
				try
				{
					// A segment is drawn only when both of its end points map inside the chart's
					// client area.
					if (this.flexChart.ClientRectangle.Contains((int)pos1x, (int)pos1y))
					{
						if (this.flexChart.ClientRectangle.Contains((int)pos2x, (int)pos2y))
						{
							g.DrawLine(Pens.Red, pos1x, pos1y, pos2x, pos2y);
						}
					}
				}
				catch{}
				
				// The current point becomes the start of the next segment.
				fx = x;
				fy = y;
			}
		}
		
		#region implement IViewer interface

		/// <summary>
		/// Displays the Dialog for selecting the Model Matrix
		/// </summary>
		/// <param name="viewerSelType">Row or Column variables</param>
		/// <returns>true when successful</returns>
		public override bool ShowViewerDialog(SelectionType viewerSelType)
		{
			//prevent the overlay rows and columns from being shown
			this.SetOverLay(true);
			frmPlotScope dlgViewerMatrix = null;
			
			// Opens the scope dialog. Choosing row variables sets VariableType false, which leads
			// to a transposed wrapper below.
			dlgViewerMatrix = new frmPlotScope(app, this);
			
			if (viewerSelType == SelectionType.ROW)
			{
				dlgViewerMatrix.VariableType = false;
			}
			else
			{
				dlgViewerMatrix.VariableType = true;
			}
				
			// On OK, the chosen row and column ranges are stored in metadata under "selrow" and
			// "selcol", and the layer under "sellayer". The metadata overload of SetMatrix can
			// then rebuild the same view. A cancelled dialog still returns true.
			if (dlgViewerMatrix.ShowDialog() == DialogResult.OK)
			{
				if (dlgViewerMatrix.SelectedMatrix == null)
				{
					return false;
				}
				
				string selectedRows = null;
				string selectedCols = null;

				if (dlgViewerMatrix.SelectedRowRange != null)
				{
					selectedRows = dlgViewerMatrix.SelectedRowRange.Range;
				}
				
				if (dlgViewerMatrix.SelectedColRange != null)
				{
					selectedCols = dlgViewerMatrix.SelectedColRange.Range;
				}
				
				
				if (selectedRows != null)
				{
					this.metadata.Add("selrow", selectedRows);
				}
				
				if (selectedCols != null)
				{
					this.metadata.Add("selcol", selectedCols);
				}
				
				
				
				
				IMatrix m = null;
				
				// For three or more dimensions, the layer comes from the row range, else from the
				// column range, else from the dialog's layer. The wrapper then shows that layer.
				if (dlgViewerMatrix.SelectedMatrix.GetDimensionCount() >= 3)
				{
					
					int currentLayer = 0;
					if (dlgViewerMatrix.SelectedRowRange != null)
					{
						currentLayer = dlgViewerMatrix.SelectedRowRange.LayerIndex;
					}
					else if (dlgViewerMatrix.SelectedColRange != null)
					{
						currentLayer = dlgViewerMatrix.SelectedColRange.LayerIndex;
					}
					else
					{
						currentLayer = dlgViewerMatrix.SelectedLayer;
					}
					
					this.metadata.Add("sellayer", currentLayer.ToString());
					
					m = new MatrixTransWrapper(dlgViewerMatrix.SelectedMatrix, selectedRows, selectedCols, currentLayer);
					
				}
				else
				{
					// For two dimensions, the wrapper transposes when rows were chosen as
					// variables.
					m = new MatrixTransWrapper(dlgViewerMatrix.SelectedMatrix, selectedRows, selectedCols, !dlgViewerMatrix.VariableType);
				}
				
				// With row variables, the transpose is recorded in metadata, the flag is set, and
				// the sample group menus are disabled when they exist.
				if (!dlgViewerMatrix.VariableType)
				{
					this.metadata.Add("transpose", "true"); 
					this.transposed = true;
					if (this.SetMatrix(m) == false)
					{
						return false;
					}
					
					if (this.mnuSampleGroup != null)
					{
						this.mnuSampleGroup.Enabled = false;
						this.mnuContSampleGroup.Enabled = false;
					}
				}
				else
				{
					if (this.SetMatrix(m) == false)
					{
						return false;
					}
				}
			}
	
			return true;
		}
		
		
		/// <summary>
		/// Plots the data from the given matrix according to given metadata
		/// </summary>
		/// <param name="mat">matrix to be plotted</param>
		/// <param name="metaData">metadata descirbing bahaviour and display</param>
		/// <returns>plot successful</returns>
		public override bool SetMatrix(IMatrix mat, Dictionary<string, string> metaData)
		{
			if (mat == null)
			{
				return false;
			}
			
			// The stored dictionary is the caller's own. Its "matrix" entry is set to the matrix's
			// internal name.
			this.metadata = metaData;
			if (!this.metadata.ContainsKey("matrix"))
			{
				this.metadata.Add("matrix", mat.GetInternalName());
			}
			else
			{
				this.metadata["matrix"] = mat.GetInternalName();
			}
			
			
			string sellayer = null;
			string selRows = null;
			string selCols = null;
			
			if (this.metadata != null && this.metadata.Count > 0)
			{
				
				if (this.metadata.ContainsKey("sellayer"))
				{
					sellayer = this.metadata["sellayer"];
				}
				
				// A non-empty "sellayer" builds a layer wrapper and hands it to the
				// single-argument SetMatrix. The "transpose" key is not read on this path.
				if (!string.IsNullOrEmpty(sellayer))
				{

					if (this.metadata.ContainsKey("selrow"))
					{
						selRows = this.metadata["selrow"];
					}
					
					if (this.metadata.ContainsKey("selcol"))
					{
						selCols = this.metadata["selcol"];
					}
					
					mat = new MatrixTransWrapper(mat, selRows, selCols, Convert.ToInt32(sellayer));
					
					return this.SetMatrix(mat);
				}
				
				
				
				// Otherwise the transposed flag is restored from "transpose" equal to exactly
				// "true". The wrapper applies it together with the row and column selections.
				this.transposed = false;
				if (this.metadata.ContainsKey("transpose") && this.metadata["transpose"].ToString() == "true")
				{
					this.transposed = true;
				}
				
				if (this.metadata.ContainsKey("selrow"))
				{
					selRows = this.metadata["selrow"];
				}
				
				if (this.metadata.ContainsKey("selcol"))
				{
					selCols = this.metadata["selcol"];
				}
				
				mat = new MatrixTransWrapper(mat,selRows, selCols, this.transposed);
			}
			return this.SetMatrix(mat);
		}
		
		/// <summary>
		/// Plots the data from a given matrix
		/// </summary>
		/// <param name="matrix">matrix used for plotting</param>
		/// <returns>plot successful</returns>
		public override bool SetMatrix(IMatrix matrix)
		{
			//check if matrix is of invalid dimension
			if (matrix == null || matrix.GetDimensionCount() != 2 || matrix.GetSize(0) <= 1 
			    || matrix.GetDataType() == DataType.APPLYRES || matrix.GetDataType() == DataType.STRING)
			{
				// Rejects the matrix with a cleared chart and a status message when it is null,
				// not two-dimensional, has fewer than 2 rows, or has type APPLYRES or STRING.
				this.flexChart.ChartGroups[0].ChartData.SeriesList.Clear();
				this.flexChart.Header.Text = System.String.Empty;
				this.plotProperties.header = System.String.Empty;
				
				this.app.SetStatusBarTextBlink("Invalid matrix type.",0);
				return false;
			}
			
			
			// Group 0 becomes a histogram with the chart's own normal display hidden, because
			// DrawNormalCurve paints the curve. Group 1 becomes an XY plot.
			this.flexChart.ChartGroups[0].ChartType = Chart2DTypeEnum.Histogram;
			this.flexChart.ChartGroups[0].Histogram.NormalDisplay.Visible = false;
			this.flexChart.Interaction.Enabled = true;
			this.flexChart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
			this.flexChart.ChartGroups[0].ChartData.SeriesList[0].Histogram.DisplayType = DisplayTypeEnum.Column;
			this.flexChart.ChartGroups[1].ChartType = Chart2DTypeEnum.XYPlot;

			// The Y axis steps in whole numbers because it shows counts.
			flexChart.ChartArea.AxisY.AutoMinor = false;
			flexChart.ChartArea.AxisY.UnitMajor = 1;
			flexChart.ChartArea.AxisY.UnitMinor = 0;
			
			CreateMenuAndToolbars();
			AddBarPlotSpecifics();
			
			//keep matrix reference
			this.matrixData = matrix;
			this.SetSelectionModes(false, false, false);
			this.flexChart.Header.Visible = false;
			
			// The combo and the statistics button are created and added to the navigation strip
			// only once. Later calls just clear the bar items, so the handlers are never attached
			// twice.
			if (cmbExtra == null)
			{
				cmbExtra = new ToolStripComboBox();
				cmbExtra.Size = new System.Drawing.Size(20, 20);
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
				this.strpNavigate.Items.Add(new ToolStripSeparator());
				this.strpNavigate.Items.Add(new ToolStripLabel("Bars:"));
				this.strpNavigate.Items.Add(cmbExtra);
			}
			else
			{
				cmbExtra.Items.Clear();
			}
			
			if (strpStatTable == null)
			{
				this.strpNavigate.Items.Add(new ToolStripSeparator());
				strpStatTable = new ToolStripButton(null, FlexPlotResources.statTable.ToBitmap(), new EventHandler(strpStatTable_Click));
				strpStatTable.ToolTipText = "Statistics Table";
				strpStatTable.Name = "strpStatTable";
				strpStatTable.Enabled = true;
				strpStatTable.Checked = false;
				strpStatTable.CheckOnClick = false;
				this.strpNavigate.Items.Add(strpStatTable);
			}
			
			//get the default bar
			int preBarCount = -1;
			if (cmbExtra.Items.Count > 0)
			{
				preBarCount = cmbExtra.SelectedIndex;
			}
			
			long rows =  matrix.GetSize(0);
			
			// Offers bar choices from 2 to rows − 1; for example, 20 rows give 2 to 19, which is
			// 18 items. A matrix with 2 rows gives no choices.
			for (int r = 2; r < rows; r++)
			{
				cmbExtra.Items.Add(r);
			}

			
			//get the previously selected column
			int preSelectedCol = -1;
			if (this.cmbColumnX.Items.Count > 0)
			{
				this.cmbColumnX.Items.Clear();
				preSelectedCol = cmbColumnX.SelectedIndex;
			}
			
			object[] colHeaders = null;
			
			// Columns are named from their headers when a header is present and non-empty, else
			// "C" plus the 1-based index. A column is offered only when the matrix is RAWDATA or
			// FLAGS, or is INTVALUE with a column that is not STRING. Other methods pass the combo
			// index through GetMatrixColumn before reading the matrix.
			if (this.matrixData.GetHeaderCount(1) > 0)
			{
				colHeaders = this.matrixData.GetHeaders(1, 0);
			}
			
			if (colHeaders == null || colHeaders.GetLength(0) == 0)
			{
				for(int c = 0; c < matrixData.GetSize(1); ++c)
				{
					if (this.matrixData.GetDataType() == DataType.RAWDATA
					    || this.matrixData.GetDataType() == DataType.FLAGS
					    || (this.matrixData.GetDataType() == DataType.INTVALUE 
					    		&& this.matrixData.GetColumnDataType(c) != DataType.STRING))
					{
						this.cmbColumnX.Items.Add("C" + (c+1));
					}
				}
			}
			else
			{
				for(int c = 0; c < colHeaders.GetLength(0); ++c)
				{
					if (this.matrixData.GetDataType() == DataType.RAWDATA
					    || this.matrixData.GetDataType() == DataType.FLAGS
					    || (this.matrixData.GetDataType() == DataType.INTVALUE 
					    		&& this.matrixData.GetColumnDataType(c) != DataType.STRING))
					{
						if (colHeaders[c] != null)
						{
							if (colHeaders[c].ToString() != string.Empty)
							{
								this.cmbColumnX.Items.Add(colHeaders[c].ToString());
							}
							else
							{
								this.cmbColumnX.Items.Add("C" + (c+1));
							}
						}
						else
						{
							this.cmbColumnX.Items.Add("C" + (c+1));
						}
					}
				}
			}
			
			this.ResetToolbox();
			this.strpNormal.Checked = true;
			this.Mode_Normal();
			
			//set Y axis label
			SetYAxisText("Frequency");

			// The statistics box starts out visible.
			this.ShowStatTable(true);
			
			this.DisableCreateRange();

			// Restores or defaults the column and the bar count. The default bar index is 10,
			// meaning 12 bars, when there are more than 11 choices; otherwise it is the last
			// choice. Example: 8 rows give choices 2 to 7, so index 5 gives 7 bars. With no
			// choices the index becomes −1.
			if (preSelectedCol != -1)
			{
				this.cmbColumnX.SelectedIndex = preSelectedCol;
			}
			else if (this.cmbColumnX.Items.Count > 0)
			{
				this.cmbColumnX.SelectedIndex = 0;
			}

			if (preBarCount != -1)
			{
				this.cmbExtra.SelectedIndex = preBarCount;
			}
			else if (this.cmbExtra.Items.Count > 11)
			{
				cmbExtra.SelectedIndex = 10;
			}
			else
			{
				this.cmbExtra.SelectedIndex = this.cmbExtra.Items.Count - 1;
			}
			return true;
		}
		
		private void strpStatTable_Click(object sender, EventArgs e)
		{
			// CheckOnClick is false, so the checked state flips only here.
			if (this.strpStatTable.Checked)
			{
				ShowStatTable(false);
			}
			else
			{
				ShowStatTable(true);
			}
		}
		
		/// <summary>
		/// Toggles the stat table visibilty
		/// </summary>
		/// <param name="show">true for show</param>
		public void ShowStatTable(bool show)
		{
			// Sets the button state and invalidates the chart so DoPaint redraws with or without
			// the box.
			if (show == true)
			{
				this.strpStatTable.Checked = true;
			}
			else
			{
				this.strpStatTable.Checked = false;
			}
			
			this.InvalidateChart();
		}
		
		public override string GetXML()
		{
			// Returns a plot element holding the full type name.
			return "<plot>" + this.GetType ().FullName + "</plot>";
		}
		#endregion
		
		public override void SetNumericalGridData()
		{
			//Create the numerical grid if not instantiated
			if (this.grid == null)
			{
				// The grid is created on first use. It then receives a wrapper holding only the
				// selected column, given as 1-based column range text.
				this.CreateNumericalGrid();
			}
			
			if (cmbColumnX.Items.Count > 0 && this.grid != null)
			{
				IMatrix m = new MatrixTransWrapper(this.matrixData, null, (GetMatrixColumn(cmbColumnX.SelectedIndex) + 1).ToString());
				((IMatrixViewer)this.grid).SetMatrix(m);
			}
		}
		
		public override List<int>[] GetSelection()
		{
			// With the numerical view on, the selection is the grid's. Otherwise it is the bar
			// indices last stored by SetSelection.
			if (this.mnuNumerical.Checked)
			{
				return ((IMatrixViewer)this.grid).GetSelection();
			}
			else
			{
				return this.selectedPoints;
			}
		}
		
		public override void SetSelection(List<int>[] list)
		{
			// list[0] holds bar indices. After the old styles are cleared, each listed bar gets a
			// diagonal-cross hatch on series 0. An empty first list only removes the marks.
			if (list[0].Count > 0)
			{
				//replot the selection
				//first clear the old plot if any
				this.flexChart.ChartGroups[0].ChartData.PointStylesList.Clear();
				
				foreach (int pointIndex in list[0])
				{
					PointStyle ppoint = this.flexChart.ChartGroups[0].ChartData.PointStylesList.AddNewPointStyle();
					ppoint.FillStyle.FillType = FillTypeEnum.Hatch;
					ppoint.FillStyle.HatchStyle = HatchStyleEnum.DiagonalCross;
					ppoint.SeriesIndex = 0;
					ppoint.PointIndex = pointIndex;
				}
				this.selectedPoints = list;
			}
			else
			{
				//remove selection
				this.flexChart.ChartGroups[0].ChartData.PointStylesList.Clear();
			}
		}
		
		#region ICanCache interface

		/// <summary>
		/// Returns the internal matrix
		/// </summary>
		/// <returns>internal matrix</returns>
		public override IMatrix GetMatrix()
		{
			return matrixData;
		}
		#endregion
		#region implement IPlugin interface

		/// <summary>
		/// Returns the name of the plugin
		/// </summary>
		/// <returns></returns>
		public override string GetName()
		{
			return "Histogram Plot";
		}
		
		
		public override bool SetMatrixRange(MatrixRange range)
		{
			// Returns false for a null range or a range without a parent matrix.
			if (range == null || range.ParentMatrix == null)
			{
				return false;
			}
			
			base.SetMatrixRange(range);
			
			this.matrixRange = range;
			IMatrix newMat = range.GetAsMatrix(true);
			newMat.SetName(range.Name);
			
			// When the range covers every column of its parent, the matrix is transposed through
			// the Transpose transform plugin and marked RAWDATA. If the plugin is missing or
			// returns null, the untransposed matrix is plotted.
			if (range.Ranges[1].Count == range.ParentMatrix.GetSize(1))
			{		
				IPlugin plg = this.app.GetPluginManager().GetPluginByName("ELROTIA.Plugins.Transform.Transpose");
				if (plg != null)
				{
					ITransform matTrans = (ITransform)plg;
					IResult result = matTrans.ApplyTransform(newMat, null);
					if (result != null)
					{
						newMat = (IMatrix)result.GetRootNode().Item;
						newMat.SetDataType(DataType.RAWDATA);
					}
				}
			}
			
			return this.SetMatrix(newMat);
		}
				
		/// <summary>
		/// Gets the current matrix range
		/// </summary>
		/// <returns>matrix range</returns>
		public override MatrixRange GetMatrixRange()
		{
			return this.matrixRange;
		}
		#endregion

		#region IPlugin Members

		/// <summary>
		/// Returns the short name
		/// </summary>
		/// <returns>short name</returns>
		public override string GetShortName()
		{
			return "HistogramPlot";
		}

		/// <summary>
		/// Returns the description
		/// </summary>
		/// <returns>description</returns>
		public override string GetDescription()
		{
			return "Draws Histogramplot";
		}

		/// <summary>
		/// Returns the text for menu
		/// </summary>
		/// <returns>menu</returns>
		public override string GetMenuText()
		{
			return "&Histogram";
		}

		/// <summary>
		/// Initializes the plugin
		/// </summary>
		/// <param name="app">IApplication</param>
		/// <returns>initialization successful</returns>
		public bool Initialize(IApplication app)
		{
			// Stores the host application used for status messages and plugin lookup.
			this.app = app;
			return true;
		}

		/// <summary>
		/// Refreshes the view
		/// </summary>
		public override void Refresh()
		{
			
		}

		/// <summary>
		/// Terminates the plugin
		/// </summary>
		public override void Terminate()
		{
			base.Terminate();
		}

		/// <summary>
		/// Returns the version
		/// </summary>
		/// <returns>version</returns>
		public override string GetVersion()
		{
			return "1.0";
		}
		
		/// <summary>
		/// Returns the icon
		/// </summary>
		/// <returns>icon</returns>
		public override System.Drawing.Image GetIcon()
		{
			return FlexPlotResources.histogram_16;
		}

		/// <summary>
		/// Actvates the plugin
		/// </summary>
		/// <param name="parameter">parameter</param>
		/// <returns>activation successful</returns>
		public override bool Activate(Dictionary<string, string> parameter)
		{
			return true;
		}

		#endregion
		
		/// <summary>
		/// Returns the hint text
		/// </summary>
		/// <returns>view name</returns>
		public override string GetHintText()
		{
			return "Histogram Plot";
		}

	}
}
