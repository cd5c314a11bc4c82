/*
 * Wraps a 3D chart control with the view and export operations a viewer needs. These are toggling
 * a maximized full-screen form, drawing origin lines, copying or saving images, and zooming and
 * panning by rewriting axis Min and Max values. Every operation in FlexChartHelper3D works on the
 * single chart passed to its constructor. The parent captured at construction is where the chart
 * goes back after full screen. Rubber-band feedback uses reversible XOR frames and lines, and
 * SampleRangeInfo holds per-range marker color, symbol index, symbol size and a visibility flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using C1.Win.C1Chart3D;

using ELROTIA.Interfaces;
using static ELROTIA.Plugins.MatrixViewer.ClipboardHelper;
using TooltipControl;

namespace ELROTIA.Plugins.MatrixViewer
{
	public class FlexChartHelper3D
	{
		C1Chart3D flexChart;
		/// <summary>
		/// Captured once in the constructor; FullScreenMode always returns the chart to this
		/// control, even if the chart was moved elsewhere in between.
		/// </summary>
		Control flxParent;
		
		Form fullScreenForm;
		/// <summary>
		/// True while the chart sits in fullScreenForm; FullScreenMode reads it to choose the
		/// direction of the toggle.
		/// </summary>
		bool bfullscreen = false;

		public bool FullScreen
		{
			get
			{
				return bfullscreen;
			}
		}


		public FlexChartHelper3D(C1Chart3D chart)
		{
			flexChart = chart;
			flxParent = chart.Parent;
		}


		public void FullScreenMode()
		{
			if (bfullscreen)
			{
				// Adding the chart back to its original parent first removes it from the
				// full-screen form, so disposing that form afterwards does not dispose the chart
				// with it; swapping these steps would destroy the chart.
				flxParent.Controls.Add(flexChart);
				bfullscreen = false;

				fullScreenForm.Dispose();
				fullScreenForm = null;
			}
			else
			{
				fullScreenForm = new Form();
				fullScreenForm.Controls.Add(flexChart);
				fullScreenForm.ControlBox = false;
				fullScreenForm.WindowState = FormWindowState.Maximized;
				fullScreenForm.ShowInTaskbar = false;
				fullScreenForm.Name = "FullScreen";
				flexChart.Focus();

				bfullscreen = true;

				// ShowDialog blocks until the form closes, so switching back has to come from a
				// second call made while the dialog is running.
				fullScreenForm.ShowDialog();
			}
		}


		public void DrawOriginLines(Graphics g, bool showX, bool showY)
		{
			int x1 = 0;
			int y1 = 0;
			int x2 = 0;
			int y2 = 0;

			int z = 0;
			// An OverflowException from the coordinate mapping is swallowed, which skips any line
			// not yet drawn.
			try
			{
				if(showX)
				{
					// Projects the data points (AxisX.Min, 0, 0) and (AxisX.Max, 0, 0) to pixels;
					// the line is drawn only if both ends fall inside the chart bounds, so a zero
					// outside the visible range draws nothing.
					flexChart.ChartGroups[0].ChartData.DataCoordToCoord(flexChart.ChartArea.AxisX.Min, 0, z, ref x1, ref y1);
					flexChart.ChartGroups[0].ChartData.DataCoordToCoord(flexChart.ChartArea.AxisX.Max, 0, z, ref x2, ref y2);
					
					if(this.flexChart.Bounds.Contains(x1, y1) && this.flexChart.Bounds.Contains(x2, y2))
						g.DrawLine(Pens.Black, x1, y1, x2, y2);
				}

				if(showY)
				{
					this.flexChart.ChartGroups[0].ChartData.DataCoordToCoord(0, flexChart.ChartArea.AxisY.Min, z, ref x1, ref y1);
					this.flexChart.ChartGroups[0].ChartData.DataCoordToCoord(0, flexChart.ChartArea.AxisY.Max, z, ref x2, ref y2);

					if(this.flexChart.Bounds.Contains(x1, y1) && this.flexChart.Bounds.Contains(x2, y2))
						g.DrawLine(Pens.Black, x1, y1, x2, y2);
				}
			}
			catch(OverflowException)
			{}
		}


		/// <summary>
		/// Copy chart image to clipboard.
		/// </summary>
		public void CopyImageToClipBoard()
		{
			Clipboard.Clear();

			// Puts a bitmap and then an enhanced metafile on the clipboard, so a paste target can
			// take either format; Clear first drops formats left from earlier copies.
			Bitmap bitmap = (Bitmap)this.flexChart.GetImage(System.Drawing.Imaging.ImageFormat.Bmp);
			Clipboard.SetImage(bitmap);

			Metafile met = (Metafile)this.flexChart.GetImage(System.Drawing.Imaging.ImageFormat.Emf);
			ClipboardMetafileHelper.PutEnhMetafileOnClipboard(flexChart.Handle, met);
		}


		/// <summary>
		/// Copy data and chart image to clipboard.
		/// </summary>
		public void CopyAll(Control[] ctrl)
		{
			MemoryStream memStream = new MemoryStream();
			// A metafile needs a reference device context; the screen DC obtained from a null
			// window handle supplies it and is released right after construction, before any
			// drawing.
			Graphics graphics2 = Graphics.FromHwndInternal(IntPtr.Zero);

			IntPtr hDC = graphics2.GetHdc();
			Metafile met = new Metafile(memStream, hDC);
			graphics2.ReleaseHdc(hDC);

			graphics2.Dispose();

			Graphics g = Graphics.FromImage(met);
			for(int i = 0; i < ctrl.Length; i++)
			{
				// Only ChartBase controls draw, all onto the one shared Graphics in array order;
				// other controls and null entries are skipped.
				if((ctrl[i] as ChartBase) != null)
				{
					((ChartBase)ctrl[i]).Copy(g);
				}
			}

			// The Graphics must be disposed before the metafile goes to the clipboard, so that its
			// recording is complete.
			g.Dispose();

			ClipboardMetafileHelper.PutEnhMetafileOnClipboard1(this.flexChart.Handle, met);

			memStream.Close();
			memStream.Dispose();
			met.Dispose();
		}


		/// <summary>
		/// Save chart in differen file formats.
		/// </summary>
		public void SaveAs()
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "EMF Format (*.emf)|*.emf|PNG Format (*.png)|*.png|GIF Format (*.gif)|*.gif|JPEG Format (*.jpg)|*.jpg|TIFF Format (*.tif)|*.tif|BMP Format (*.bmp)|*.bmp";
			if(sfd.ShowDialog() == DialogResult.OK)
			{
				// FilterIndex is 1-based and follows the order of the Filter string; Png is kept
				// if the index matches no case.
				System.Drawing.Imaging.ImageFormat format = ImageFormat.Png;
				switch(sfd.FilterIndex)
				{
					case 1:
						format = ImageFormat.Emf;
						break;

					case 2:
						format = ImageFormat.Png;
						break;

					case 3:
						format = ImageFormat.Gif;
						break;

					case 4:
						format = ImageFormat.Jpeg;
						break;

					case 5:
						format = ImageFormat.Tiff;
						break;

					case 6:
						format = ImageFormat.Bmp;
						break;
				}

				this.flexChart.SaveImage(sfd.FileName, format);
			}
		}
		/// <summary>
		/// Non-interactive counterpart of SaveAs; the caller supplies both the path and the format.
		/// </summary>
		public void Save(string filename, ImageFormat format)
		{
			this.flexChart.SaveImage(filename, format);
		}


		/// <summary>
		/// Switch axis on AutoScale mode.
		/// </summary>
		public void ResetToAutoScale()
		{
			// Turning the Auto flags back on lets the chart recompute limits and tick spacing from
			// its data, discarding ranges set by ZoomIn, ZoomOut, Pan and PanByMouse.
			this.flexChart.ChartArea.AxisX.AutoMajor = true;
			this.flexChart.ChartArea.AxisX.AutoMax = true;
			this.flexChart.ChartArea.AxisX.AutoMin = true;
			this.flexChart.ChartArea.AxisX.AutoMinor = true;

			this.flexChart.ChartArea.AxisY.AutoMajor = true;
			this.flexChart.ChartArea.AxisY.AutoMax = true;
			this.flexChart.ChartArea.AxisY.AutoMin = true;
			this.flexChart.ChartArea.AxisY.AutoMinor = true;

			this.flexChart.ChartArea.AxisZ.AutoMajor = true;
			this.flexChart.ChartArea.AxisZ.AutoMax = true;
			this.flexChart.ChartArea.AxisZ.AutoMin = true;
			this.flexChart.ChartArea.AxisZ.AutoMinor = true;
		}


		/// <summary>
		/// Zoom in the chart approx. 10%.
		/// </summary>
		public void ZoomIn()
		{
			double xMin = this.flexChart.ChartArea.AxisX.Min;
			double xMax = this.flexChart.ChartArea.AxisX.Max;
			// Each end moves inward by 5% of the span, narrowing it by 10% about its centre: a
			// range 0..100 becomes 5..95. The same is done on all three axes.
			double diff = (xMax - xMin) * 0.05;
			this.flexChart.ChartArea.AxisX.Min = xMin + diff;
			this.flexChart.ChartArea.AxisX.Max = xMax - diff;

			double yMin = this.flexChart.ChartArea.AxisY.Min;
			double yMax = this.flexChart.ChartArea.AxisY.Max;
			diff = (yMax - yMin) * 0.05;
			this.flexChart.ChartArea.AxisY.Min = yMin + diff;
			this.flexChart.ChartArea.AxisY.Max = yMax - diff;

			double zMin = this.flexChart.ChartArea.AxisZ.Min;
			double zMax = this.flexChart.ChartArea.AxisZ.Max;
			diff = (zMax - zMin) * 0.05;
			this.flexChart.ChartArea.AxisZ.Min = zMin + diff;
			this.flexChart.ChartArea.AxisZ.Max = zMax - diff;
		}


		/// <summary>
		/// Zoom out the chart approx. 10%.
		/// </summary>
		public void ZoomOut()
		{
			double xMin = this.flexChart.ChartArea.AxisX.Min;
			double xMax = this.flexChart.ChartArea.AxisX.Max;
			// Each end moves outward by 5%, so 0..100 becomes -5..105. This does not exactly undo
			// ZoomIn: 5..95 (span 90, step 4.5) widens to 0.5..99.5.
			double diff = (xMax - xMin) * 0.05;
			this.flexChart.ChartArea.AxisX.Min = xMin - diff;
			this.flexChart.ChartArea.AxisX.Max = xMax + diff;

			double yMin = this.flexChart.ChartArea.AxisY.Min;
			double yMax = this.flexChart.ChartArea.AxisY.Max;
			diff = (yMax - yMin) * 0.05;
			this.flexChart.ChartArea.AxisY.Min = yMin - diff;
			this.flexChart.ChartArea.AxisY.Max = yMax + diff;

			double zMin = this.flexChart.ChartArea.AxisZ.Min;
			double zMax = this.flexChart.ChartArea.AxisZ.Max;
			diff = (zMax - zMin) * 0.05;
			this.flexChart.ChartArea.AxisZ.Min = zMin - diff;
			this.flexChart.ChartArea.AxisZ.Max = zMax + diff;
		}


		/// <summary>
		/// Pan chart area (used in zoom mode).
		/// </summary>
		/// <param name="key">Arrow key.</param>
		public void Pan(Keys key)
		{
			// Each arrow key shifts one axis by 5% of its span while keeping the span; Up raises
			// the Y range and Down lowers it. Other keys change nothing, and Z is never panned.
			if(key == Keys.Left)
			{
				double xMin = this.flexChart.ChartArea.AxisX.Min;
				double xMax = this.flexChart.ChartArea.AxisX.Max;
				double diff = (xMax - xMin) * 0.05;
				this.flexChart.ChartArea.AxisX.Min = xMin - diff;
				this.flexChart.ChartArea.AxisX.Max = xMax - diff;
			}

			if(key == Keys.Right)
			{
				double xMin = this.flexChart.ChartArea.AxisX.Min;
				double xMax = this.flexChart.ChartArea.AxisX.Max;
				double diff = (xMax - xMin) * 0.05;
				this.flexChart.ChartArea.AxisX.Min = xMin + diff;
				this.flexChart.ChartArea.AxisX.Max = xMax + diff;
			}

			if(key == Keys.Up)
			{
				double yMin = this.flexChart.ChartArea.AxisY.Min;
				double yMax = this.flexChart.ChartArea.AxisY.Max;
				double diff = (yMax - yMin) * 0.05;
				this.flexChart.ChartArea.AxisY.Min = yMin + diff;
				this.flexChart.ChartArea.AxisY.Max = yMax + diff;
			}
			
			if(key == Keys.Down)
			{
				double yMin = this.flexChart.ChartArea.AxisY.Min;
				double yMax = this.flexChart.ChartArea.AxisY.Max;
				double diff = (yMax - yMin) * 0.05;
				this.flexChart.ChartArea.AxisY.Min = yMin - diff;
				this.flexChart.ChartArea.AxisY.Max = yMax - diff;
			}
		}


		/// <summary>
		/// Pan chart area (used in pan mode).
		/// </summary>
		public void PanByMouse(Point ptOrigin, Point ptLast)
		{
			double x1=0, y1=0;
			double x2=0, y2=0;
			double dummy = 0;

			// Both pixels are mapped to data values, and X shifts by origin minus last so the
			// content follows the pointer: dragging from x=3 to x=5 moves AxisX from 0..10 to
			// -2..8. Only the X axis moves.
			this.flexChart.ChartGroups[0].ChartData.CoordToDataCoord(ptOrigin.X, ptOrigin.Y, ref x1, ref y1, ref dummy);
			this.flexChart.ChartGroups[0].ChartData.CoordToDataCoord(ptLast.X, ptLast.Y, ref x2, ref y2, ref dummy);

			this.flexChart.ChartArea.AxisX.Min = this.flexChart.ChartArea.AxisX.Min + (x1-x2);
			this.flexChart.ChartArea.AxisX.Max = this.flexChart.ChartArea.AxisX.Max + (x1-x2);
		}


		/// <summary>
		/// Draw rectangle.
		/// </summary>
		public void DrawReversibleRectangle(Point ptTopLeft, Point ptBottomRight)
		{
			// Both corners are clamped to the chart area first, then converted to screen
			// coordinates, which DrawReversibleFrame expects.
			ptTopLeft = this.MakePointInsideChart(ptTopLeft);
			ptBottomRight = this.MakePointInsideChart(ptBottomRight);

			ptTopLeft = this.flexChart.PointToScreen(ptTopLeft);
			ptBottomRight = this.flexChart.PointToScreen(ptBottomRight);

			Rectangle rect = new Rectangle();

			// The corners may arrive in any order; these branches normalize them so width and
			// height are non-negative, e.g. (50,80) and (20,30) give X=20, Y=30, width 30, height
			// 50.
			if (ptTopLeft.X < ptBottomRight.X)
			{
				rect.X = ptTopLeft.X;
				rect.Width = ptBottomRight.X - ptTopLeft.X;
			}
			else
			{
				rect.X = ptBottomRight.X; 
				rect.Width = ptTopLeft.X - ptBottomRight.X;
			}

			if (ptTopLeft.Y < ptBottomRight.Y)
			{
				rect.Y = ptTopLeft.Y;
				rect.Height = ptBottomRight.Y - ptTopLeft.Y;
			}
			else
			{
				rect.Y = ptBottomRight.Y; 
				rect.Height = ptTopLeft.Y - ptBottomRight.Y;
			}

			// The frame is XOR-drawn, so drawing it again with the same corners erases it.
			ControlPaint.DrawReversibleFrame(rect, Color.Black, FrameStyle.Dashed);
		}


		/// <summary>
		/// Draw simple line.
		/// </summary>
		public void DrawReversibleLine(Point ptFrom, Point ptTo)
		{
			if(this.InsideChartArea(ptFrom, ptTo))
			{
				// ControlPaint draws in screen coordinates, so the points are converted only after
				// the check; like the frame, drawing the same line twice removes it.
				ptFrom = this.flexChart.PointToScreen(ptFrom);
				ptTo = this.flexChart.PointToScreen(ptTo);

				ControlPaint.DrawReversibleLine(ptFrom, ptTo, Color.Black);
			}
		}


		public bool InsideChartArea(Point stPnt, Point edPnt)
		{
			return true;
		}


		/// <summary>
		/// Move given point into the chart area.
		/// </summary>
		public Point MakePointInsideChart(Point pnt)
		{
			int height;
			int width;
			int left;
			int top;

			height = flexChart.ChartArea.Size.Height;
			width = this.flexChart.ChartArea.Size.Width;
			left = this.flexChart.ChartArea.Location.X;
			top = this.flexChart.ChartArea.Location.Y;

			// Clamps each coordinate to the ChartArea rectangle, edges included: with left=10 and
			// width=200, X=250 becomes 210 and X=-5 becomes 10.
			if (pnt.X < left) pnt.X = left;
			if (pnt.Y < top) pnt.Y = top;
			if (pnt.X > left + width) pnt.X = left + width;
			if (pnt.Y > top + height) pnt.Y = top + height;

			return pnt;
		}
	}

	/// <summary>
	/// Marker settings for one row range. MarkColor defaults to blue and SymbolSize to 1, and the
	/// constructor sets the color and symbol index.
	/// </summary>
	public class SampleRangeInfo
	{
		public MatrixRowRange RowRange;
		public Color MarkColor = Color.Blue;
		public int SymbolIndex;
		public bool showrange =false;
		public int SymbolSize=1;
		
		public SampleRangeInfo(MatrixRowRange range, Color color, int symbolIndex)
		{
			RowRange = range;
			MarkColor = color;
			SymbolIndex = symbolIndex;
		}

		public override string ToString()
		{
			// The display text comes from RowRange, so a null RowRange makes this throw.
			return RowRange.ToString();
		}
	}


	/// <summary>
	/// Summary description for SampleGroupInfo.
	/// </summary>
	public class  SampleGroupInfo
	{
		List<SampleRangeInfo> Ranges = new List<SampleRangeInfo>();

		public SampleGroupInfo()
		{}

		public System.Drawing.Color GetColor(int sampleIndex)
		{
			return Color.Black;
		}

		public int GetSymbolIndex(int sampleIndex)
		{
			return 0;
		}
	}
}
