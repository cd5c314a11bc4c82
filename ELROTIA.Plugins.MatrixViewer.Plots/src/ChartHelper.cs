/*
 * Wraps C1Chart and C1Chart3D controls with helpers for placing annotation shapes, converting
 * between pixel and data coordinates, and changing the 2D chart's view. The two IShapeHelper
 * implementations differ in one way. The 2D one converts mouse pixels to data values through the
 * chart's first chart group before it creates a shape. The 3D one passes pixel values through
 * unchanged. FlexChartHelper2D handles full-screen toggling, origin lines, clipboard and file
 * export, and zoom and pan, which it does by rewriting axis Min and Max. The remaining classes
 * hold shape style defaults and two plain data holders, plus a header renderer that keeps the path
 * of its last drawn text for hit testing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Chart;
using C1.Win.C1Chart3D;
using static ELROTIA.Plugins.MatrixViewer.ClipboardHelper;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Lets callers create shapes and convert coordinates without knowing whether the chart is 2D
    /// or 3D. In both implementations, drawType 1 to 4 in AddShape selects line, arrow, rectangle
    /// and ellipse, and any other value returns null.
    /// </summary>
    public interface IShapeHelper
    {
        ShapeBase AddShape(Shapes shp, int drawType, Point ptOriginal, Point ptLast);
        Rectangle DataCoordToCoord(RectangleF dRect);
        Point DataCoordToCoord(PointF dPoint);
        PointF DataCoordToCoord(float x, float y);
        PointF CoordToDataCoord(Point cPoint);
        RectangleF CoordToDataCoord(Rectangle cRect);
        
    }

    /// <summary>
    /// Every conversion goes through flexChart.ChartGroups[0], so the chart must have at least one
    /// chart group. Results follow the axis scales of that first group.
    /// </summary>
    public class FlexShapeHelper2D : IShapeHelper
    {
        C1Chart flexChart = null;

        public FlexShapeHelper2D(C1Chart chart)
        {
            flexChart = chart;
        }

        #region IShapeHelper Members

        
        /// <summary>
        /// Not declared on IShapeHelper, so callers that hold only the interface cannot reach it.
        /// Both corners are converted to data coordinates before AddText, and each call creates a
        /// new SolidBrush from clr.
        /// </summary>
        public ShapeBase AddTextShape(Shapes shp, string text, Font fnt, Color clr, Point ptOriginal, Point ptLast)
        {
            PointF pntFirst = CoordToDataCoord(new Point(ptOriginal.X, ptOriginal.Y));
            PointF pntLast = CoordToDataCoord(new Point(ptLast.X, ptLast.Y));

            return shp.AddText(text, fnt, pntFirst.X, pntFirst.Y, pntLast.X, pntLast.Y,
                new SolidBrush(clr), false);

        }

        /// <summary>
        /// Returns null when the start and end pixels are the same point, so a plain click creates
        /// no shape; an unmatched drawType also returns null. Example: drawType 3 from pixel
        /// (10,20) to (60,80) adds a rectangle whose corners are the data values under those two
        /// pixels.
        /// </summary>
        public ShapeBase AddShape(Shapes shp, int drawType, Point ptOriginal, Point ptLast)
        {
            ShapeBase sc  = null;
            if (ptOriginal.X == ptLast.X && ptOriginal.Y == ptLast.Y)
                return null;

            // drawType has a single value, so at most one of these branches runs. Each branch
            // converts the same two points on its own.
            if (drawType == 1)
            {
                PointF pntFirst = CoordToDataCoord(new Point(ptOriginal.X, ptOriginal.Y));
                PointF pntLast = CoordToDataCoord(new Point(ptLast.X, ptLast.Y));
                sc = shp.AddLine(pntFirst.X, pntFirst.Y, pntLast.X, pntLast.Y);
            }
            if (drawType == 2)
            {
                PointF pntFirst = CoordToDataCoord(new Point(ptOriginal.X, ptOriginal.Y));
                PointF pntLast = CoordToDataCoord(new Point(ptLast.X, ptLast.Y));
                sc = shp.AddArrow(pntFirst.X, pntFirst.Y, pntLast.X, pntLast.Y);

            }
            if (drawType == 3)
            {
                PointF pntFirst = CoordToDataCoord(new Point(ptOriginal.X, ptOriginal.Y));
                PointF pntLast = CoordToDataCoord(new Point(ptLast.X, ptLast.Y));
                sc = shp.AddRectange(pntFirst.X, pntFirst.Y, pntLast.X, pntLast.Y);

            }
            if (drawType == 4)
            {
                PointF pntFirst = CoordToDataCoord(new Point(ptOriginal.X, ptOriginal.Y));
                PointF pntLast = CoordToDataCoord(new Point(ptLast.X, ptLast.Y));
                sc = shp.AddEllipse(pntFirst.X, pntFirst.Y, pntLast.X, pntLast.Y);
            }
            return sc;
        }

        /// <summary>
        /// Converts the top-left corner (X,Y) and the far corner (X+Width, Y+Height) separately,
        /// then rebuilds the size from pixel differences. Example: data X=1, Y=2, W=3, H=4 converts
        /// (1,2) and (4,6). If the pixel mapping reverses an axis, the width or height comes out
        /// negative; nothing here normalises it.
        /// </summary>
        public Rectangle DataCoordToCoord(RectangleF dRect)
        {
            int leftUpX = 0, leftUpY = 0, rightDownX = 0, rightDownY = 0;
            flexChart.ChartGroups[0].DataCoordToCoord(dRect.X, dRect.Y, ref leftUpX, ref leftUpY);
            flexChart.ChartGroups[0].DataCoordToCoord(dRect.Width + dRect.X, dRect.Height + dRect.Y, ref rightDownX, ref rightDownY);

            Rectangle rect = new Rectangle(leftUpX, leftUpY, rightDownX - leftUpX, rightDownY - leftUpY);

            return rect;
        }

        public Point DataCoordToCoord(PointF dPoint)
        {
            int x = 0, y = 0;

            flexChart.ChartGroups[0].DataCoordToCoord(dPoint.X, dPoint.Y, ref x, ref y);
            Point pt = new Point(x, y);

            return pt;
        }

        /// <summary>
        /// Uses the float overload of the chart group conversion, so the returned pixel position is
        /// not rounded to whole pixels.
        /// </summary>
        public PointF DataCoordToCoord(float x1, float y1)
        {
            float x = 0, y = 0;

            flexChart.ChartGroups[0].DataCoordToCoord(x1, y1, ref x, ref y);
            PointF pt = new PointF(x, y);

            return pt;
        }

        /// <summary>
        /// The chart group returns doubles, which are narrowed to float for the PointF.
        /// </summary>
        public PointF CoordToDataCoord(Point cPoint)
        {
            double x = 0, y = 0;

            flexChart.ChartGroups[0].CoordToDataCoord(cPoint.X, cPoint.Y, ref x, ref y);
            PointF pt = new PointF((float)x, (float)y);

            return pt;
        }

        /// <summary>
        /// Same two-corner approach as the rectangle overload of DataCoordToCoord, in the other
        /// direction, so a reversed axis can likewise give a negative width or height.
        /// </summary>
        public RectangleF CoordToDataCoord(Rectangle cRect)
        {

            float leftUpX = 0, leftUpY = 0, rightDownX = 0, rightDownY = 0;
            flexChart.ChartGroups[0].CoordToDataCoord(cRect.X, cRect.Y, ref leftUpX, ref leftUpY);
            flexChart.ChartGroups[0].CoordToDataCoord(cRect.Width + cRect.X, cRect.Height + cRect.Y, ref rightDownX, ref rightDownY);

            RectangleF rect = new RectangleF(leftUpX, leftUpY, rightDownX - leftUpX, rightDownY - leftUpY);

            return rect;

        }
        #endregion
    }

    /// <summary>
    /// Style defaults for each shape kind: width 1 and a black outline; for rectangles and ellipses
    /// a gray fill that is off; for text the default system font, size 8, a transparent fill that
    /// is off and no border.
    /// </summary>
    public class FlexShapeProperties
    {
        public int lineWidth = 1;
        public Color lineColor = Color.Black;
        
        public int arrowWidth = 1;
        public Color arrowColor = Color.Black;

        public int rectWidth = 1;
        public Color rectColor = Color.Black;
        public Color rectFillColor = Color.Gray;
        public bool rectFilled = false;

        public int ellipseWidth = 1;
        public Color ellipseColor = Color.Black;
        public Color ellipseFillColor = Color.Gray;
        public bool ellipseFilled = false;

        public Color textColor = Color.Black;
        public Font textFont = SystemFonts.DefaultFont;
        public int textSize = 8;
        public Color textFillColor = Color.Transparent;
        public bool textFilled = false;
        public bool textShowBorder = false;
        public int textBorderWidth = 1;

       
    }

    /// <summary>
    /// Treats data and pixel coordinates as the same thing. Every conversion is either a cast or a
    /// pass-through, and shapes are added at raw pixel positions.
    /// </summary>
    public class FlexShapeHelper3D : IShapeHelper
    {
        C1Chart3D flexChart = null;

        public FlexShapeHelper3D(C1Chart3D chart)
        {
            flexChart = chart;
        }

        #region IShapeHelper Members

        public ShapeBase AddTextShape(Shapes shp, string text, Font fnt, Color clr, Point ptOriginal, Point ptLast)
        {
            return shp.AddText(text, fnt, ptOriginal.X, ptOriginal.Y, ptLast.X, ptLast.Y,
                new SolidBrush(clr), false);
        }

        /// <summary>
        /// Unlike the 2D helper, this does not reject a start point equal to the end point, so a
        /// zero-size shape can be created.
        /// </summary>
        public ShapeBase AddShape(Shapes shp, int drawType, Point sPnt, Point ePnt)
        {
            ShapeBase sc = null;

            if (drawType == 1)
                sc = shp.AddLine(sPnt.X, sPnt.Y, ePnt.X, ePnt.Y);
            if (drawType == 2)
                sc = shp.AddArrow(sPnt.X, sPnt.Y, ePnt.X, ePnt.Y);
            if (drawType == 3)
                sc = shp.AddRectange(sPnt.X, sPnt.Y, ePnt.X, ePnt.Y);
            if (drawType == 4)
                sc = shp.AddEllipse(sPnt.X, sPnt.Y, ePnt.X, ePnt.Y);

            return sc;
        }

        /// <summary>
        /// The float-to-int casts truncate toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
        /// </summary>
        public Rectangle DataCoordToCoord(RectangleF dRect)
        {
            return new Rectangle((int)dRect.X, (int)dRect.Y, (int)dRect.Width, (int)dRect.Height);
        }

        public Point DataCoordToCoord(PointF dPoint)
        {
            return new Point((int)dPoint.X, (int)dPoint.Y);
        }

        /// <summary>
        /// Relies on the implicit Point-to-PointF conversion; no scaling is applied.
        /// </summary>
        public PointF CoordToDataCoord(Point cPoint)
        {
            return cPoint;
        }

        public RectangleF CoordToDataCoord(Rectangle cRect)
        {
            return cRect;
        }

        public PointF DataCoordToCoord(float x, float y)
        {
            PointF pt = new PointF(x, y);
            return pt;
        }
        #endregion
    }

    /// <summary>
    /// Holds four public fields set once by the constructor. Note that the constructor takes the
    /// new shape before the old one.
    /// </summary>
    public class buffEle
    {
        public ShapeBase objRef;
        public string op;
        public ShapeBase oldE;
        public ShapeBase newE;

        public buffEle(ShapeBase refe, ShapeBase newe, ShapeBase olde, string o)
        {
            objRef = refe;
            oldE = olde;
            newE = newe;
            op = o;
        }
    }

    /// <summary>
    /// A node with Next and Prec links of its own type and an untyped payload. Both links start
    /// null, and nothing in this class assigns them.
    /// </summary>
    public class buffObj
    {
        public buffObj Next = null;
        public buffObj Prec = null;
        public object elem;

        public buffObj(object o)
        {
            elem = o;
        }
    }

    /// <summary>
    /// Keeps the chart's parent as it was at construction. Leaving full-screen mode adds the chart
    /// back to that stored control, so the chart must already have a parent when the helper is
    /// built.
    /// </summary>
    public class FlexChartHelper2D
    {
        bool bfullscreen = false;
        public bool FullScreen
        {
            get
            {
                return bfullscreen;
            }
        }
        C1Chart flexChart = null;
        Form fullScreenForm = null;
        Control flxParent = null;

        public FlexChartHelper2D(C1Chart chart)
        {
            flexChart = chart;
            flxParent = ((Control)chart).Parent;
        }

        /// <summary>
        /// Toggles full-screen mode. Entering it moves the chart into a new maximised form with no
        /// control box that is not shown in the taskbar; in WinForms, adding a control to another
        /// Controls collection removes it from its old parent. ShowDialog is modal, so this call
        /// does not return until that form closes.
        /// </summary>
        public void FullScreenMode()
        {
            if (bfullscreen)
            {
                // The chart goes back to its stored parent before the form is disposed. Disposing
                // a form disposes its child controls, so the chart would be disposed too if it
                // were still on the form.
                flxParent.Controls.Add((Control)flexChart);
                bfullscreen = false;
                fullScreenForm.Dispose();
                fullScreenForm = null;
            }
            else
            {
                fullScreenForm = new System.Windows.Forms.Form();
                fullScreenForm.Controls.Add((Control)flexChart);
                fullScreenForm.ControlBox = false;
                fullScreenForm.WindowState = FormWindowState.Maximized;
                fullScreenForm.ShowInTaskbar = false;
                fullScreenForm.Name = "FullScreen"; 
                ((Control)flexChart).Focus();
                // The flag is set before ShowDialog, so a second call made while the dialog runs
                // takes the restore branch.
                bfullscreen = true;
                fullScreenForm.ShowDialog();
            }
        }

        /// <summary>
        /// The Y origin line runs along data x = 0 in the same way as the X line below. Any pixel
        /// conversion that throws OverflowException is swallowed by the outer catch, and then no
        /// line is drawn.
        /// </summary>
        public void DrawOriginLines(Graphics g, bool showX, bool showY)
        {
            try
            {
                int xOriginX1 = 0, xOriginY1 = 0, xOrginX2 = 0, xOrginY2 = 0;

                if (showX)
                {
                    // The X origin line runs along data y = 0 from the X axis minimum to its
                    // maximum. It is drawn only when both pixel ends fall within the chart's
                    // client area.
                    flexChart.ChartGroups[0].DataCoordToCoord(flexChart.ChartArea.AxisX.Min, 0, ref xOriginX1, ref xOriginY1);
                    flexChart.ChartGroups[0].DataCoordToCoord(flexChart.ChartArea.AxisX.Max, 0, ref xOrginX2, ref xOrginY2);

                    // The X line also has an inner catch that swallows any exception from the
                    // containment test or the drawing. The Y line has no such catch.
                    try
                    {
                        if (((Control)flexChart).ClientRectangle.Contains(xOriginX1, xOriginY1))
                        {
                            if (((Control)flexChart).ClientRectangle.Contains(xOrginX2, xOrginY2))
                            {
                                g.DrawLine(System.Drawing.Pens.Black, xOriginX1, xOriginY1, xOrginX2, xOrginY2);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                if (showY)
                {
                    flexChart.ChartGroups[0].DataCoordToCoord(0, flexChart.ChartArea.AxisY.Min, ref xOriginX1, ref xOriginY1);
                    flexChart.ChartGroups[0].DataCoordToCoord(0, flexChart.ChartArea.AxisY.Max, ref xOrginX2, ref xOrginY2);

                    if (((Control)flexChart).ClientRectangle.Contains(xOriginX1, xOriginY1))
                    {
                        if (((Control)flexChart).ClientRectangle.Contains(xOrginX2, xOrginY2))
                        {
                            g.DrawLine(System.Drawing.Pens.Black, xOriginX1, xOriginY1, xOrginX2, xOrginY2);
                        }
                    }
                }
            }
            catch (System.OverflowException)
            {
                
            }
        }

        /// <summary>
        /// Puts the chart on the clipboard twice: as a bitmap through Clipboard.SetImage, and as an
        /// enhanced metafile through ClipboardMetafileHelper, using the chart's window handle.
        /// </summary>
        public void CopyImageToClipBoard()
        {
            Clipboard.Clear();            
            Bitmap bmp = (Bitmap)flexChart.GetImage(ImageFormat.Bmp);
            Clipboard.SetImage(bmp);

            Metafile mf = (Metafile)flexChart.GetImage(ImageFormat.Emf);
            ClipboardMetafileHelper.PutEnhMetafileOnClipboard(((Control)flexChart).Handle, mf);
        }

        /// <summary>
        /// Records every ChartBase in ctrl into one metafile, in array order, on the same surface;
        /// any other control is skipped. A null array returns at once. An empty array, or one with
        /// no charts, still puts an empty metafile on the clipboard.
        /// </summary>
        public void CopyAll(Control[] ctrl)
        {
            if (ctrl == null)
                return;
            MemoryStream memStrm = new MemoryStream();
            Graphics Grph = Graphics.FromHwndInternal(IntPtr.Zero);

            // The device context of a screen Graphics (window handle zero) serves only as the
            // reference device for creating the metafile. It is released before that Graphics is
            // disposed.
            IntPtr ipHdc = Grph.GetHdc();
            Metafile mf = new Metafile(memStrm, ipHdc);
            Grph.ReleaseHdc(ipHdc);
            Grph.Dispose();

            Graphics g1 = Graphics.FromImage(mf);
            for (int i = 0; i < ctrl.Length; i++)
            {
                ChartBase p3 = ctrl[i] as ChartBase;
                if (p3 != null)
                {
                    p3.Copy(g1);
                    continue;
                }
            }
            // In GDI+ a metafile's recording ends when its Graphics is disposed, so this must come
            // before the metafile is handed to the clipboard helper.
            g1.Dispose();

            ClipboardMetafileHelper.PutEnhMetafileOnClipboard1(((Control)flexChart).Handle, mf);
            memStrm.Close();
            memStrm.Dispose();
            mf.Dispose();
        }


        /// <summary>
        /// FilterIndex is 1-based and follows the order of the filter string: 1 is EMF and 6 is
        /// BMP. An unmatched index keeps the PNG default. The format comes from the chosen filter,
        /// not from the extension the user typed.
        /// </summary>
        public void SaveAs()
        {
            
            SaveFileDialog sDlg = new SaveFileDialog();
            sDlg.Filter = "EMF Format (*.emf)|*.emf|PNG Format (*.png)|*.png|GIF Format (*.gif)|*.gif|JPEG Format (*.jpg)|*.jpg|TIFF Format (*.tif)|*.tif|BMP Format (*.bmp)|*.bmp";
            if (sDlg.ShowDialog() == DialogResult.OK)
            {
                ImageFormat format = ImageFormat.Png;
                switch (sDlg.FilterIndex)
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

                flexChart.SaveImage(sDlg.FileName, format);

            }
        }

        public void Save(String filename, ImageFormat format)
        {
            flexChart.SaveImage(filename, format);
        }

        /// <summary>
        /// Turns on automatic major, minor, min, max and origin for X, Y and Y2, so the chart
        /// computes the scales from its data again.
        /// </summary>
        public void ResetToAutoScale()
        {
            flexChart.ChartArea.AxisX.AutoMajor = true;
            flexChart.ChartArea.AxisX.AutoMax = true;
            flexChart.ChartArea.AxisX.AutoMin = true;
            flexChart.ChartArea.AxisX.AutoMinor = true;
            flexChart.ChartArea.AxisX.AutoOrigin = true;

            flexChart.ChartArea.AxisY.AutoMajor = true;
            flexChart.ChartArea.AxisY.AutoMax = true;
            flexChart.ChartArea.AxisY.AutoMin = true;
            flexChart.ChartArea.AxisY.AutoMinor = true;
            flexChart.ChartArea.AxisY.AutoOrigin = true;

            flexChart.ChartArea.AxisY2.AutoMajor = true;
            flexChart.ChartArea.AxisY2.AutoMax = true;
            flexChart.ChartArea.AxisY2.AutoMin = true;
            flexChart.ChartArea.AxisY2.AutoMinor = true;
            flexChart.ChartArea.AxisY2.AutoOrigin = true;
        }

        /// <summary>
        /// Pulls each axis in by 5% of its span at both ends, 10% in all. Example: X 0..100 becomes
        /// 5..95. These linear offsets are applied only when neither axis is logarithmic; otherwise
        /// nothing changes.
        /// </summary>
        public void ZoomIn()
        {
            if (flexChart.ChartArea.AxisX.IsLogarithmic || flexChart.ChartArea.AxisY.IsLogarithmic)
            {
                return;
            }
            

            double xMin = flexChart.ChartArea.AxisX.Min;
            double xMax = flexChart.ChartArea.AxisX.Max;

            double xOffset = (xMax - xMin) * 0.05;


            double min = xMin + xOffset;
            double max = xMax - xOffset;

            // Guards against a collapsed range. Example: an axis at 3..3 has offset 0, so min
            // equals max and the axis is left as it is.
            if (min != max)
            {
                flexChart.ChartArea.AxisX.Min = min;
                flexChart.ChartArea.AxisX.Max = max;
            }

            double yMin = flexChart.ChartArea.AxisY.Min;
            double yMax = flexChart.ChartArea.AxisY.Max;
            double yOffset = (yMax - yMin) * 0.05;

            min = yMin + yOffset;
            max = yMax - yOffset;

            if (min != max)
            {
                flexChart.ChartArea.AxisY.Min = min;
                flexChart.ChartArea.AxisY.Max = max;
            }
        }

        /// <summary>
        /// Pushes each axis out by 5% of its current span at both ends. Example: 5..95 has span 90
        /// and offset 4.5, giving 0.5..99.5, so zooming out does not exactly undo ZoomIn. An axis
        /// with zero span stays the same.
        /// </summary>
        public void ZoomOut()
        {
            if (flexChart.ChartArea.AxisX.IsLogarithmic || flexChart.ChartArea.AxisY.IsLogarithmic)
            {
                return;
            }

            double min = flexChart.ChartArea.AxisX.Min;
            double max = flexChart.ChartArea.AxisX.Max;

            double offset = (max - min) * 0.05;
            flexChart.ChartArea.AxisX.Min = min - offset;
            flexChart.ChartArea.AxisX.Max = max + offset;

            min = flexChart.ChartArea.AxisY.Min;
            max = flexChart.ChartArea.AxisY.Max;

            offset = (max - min) * 0.05;
            flexChart.ChartArea.AxisY.Min = min - offset;
            flexChart.ChartArea.AxisY.Max = max + offset;
        }	     

        /// <summary>
        /// Shifts the view by 5% of the current span. Left lowers both X bounds, Right raises them,
        /// Up raises both Y bounds and Down lowers them; other keys change nothing. Example: X
        /// 0..100 with Left becomes -5..95.
        /// </summary>
        public void Pan(Keys key)
        {
            if (flexChart.ChartArea.AxisX.IsLogarithmic || flexChart.ChartArea.AxisY.IsLogarithmic)
            {
                return;
            }
            
            
            if (key == Keys.Left)
            {
                double xMin = flexChart.ChartArea.AxisX.Min;
                double xMax = flexChart.ChartArea.AxisX.Max;

                double xOffset = (xMax - xMin) * 0.05;

                flexChart.ChartArea.AxisX.Min = xMin - xOffset;
                flexChart.ChartArea.AxisX.Max = xMax - xOffset;
            }

            if (key == Keys.Right)
            {
                double xMin = flexChart.ChartArea.AxisX.Min;
                double xMax = flexChart.ChartArea.AxisX.Max;

                double xOffset = (xMax - xMin) * 0.05;

                flexChart.ChartArea.AxisX.Min = xMin + xOffset;
                flexChart.ChartArea.AxisX.Max = xMax + xOffset;
            }

            if (key == Keys.Up)
            {

                double yMin = flexChart.ChartArea.AxisY.Min;
                double yMax = flexChart.ChartArea.AxisY.Max;
                double yOffset = (yMax - yMin) * 0.05;
                
                flexChart.ChartArea.AxisY.Min = yMin + yOffset;
                flexChart.ChartArea.AxisY.Max = yMax + yOffset;
            }

            if (key == Keys.Down)
            {
                double yMin = flexChart.ChartArea.AxisY.Min;
                double yMax = flexChart.ChartArea.AxisY.Max;
                double yOffset = (yMax - yMin) * 0.05;

                flexChart.ChartArea.AxisY.Min = yMin - yOffset;
                flexChart.ChartArea.AxisY.Max = yMax - yOffset;
            }
        }

        /// <summary>
        /// Converts both pixels to data values through the first chart group, then moves each axis
        /// by origin minus last. Example: a drag from data x=10 to x=12 shifts X by -2, so on a
        /// linear axis the point under the cursor at the start lies under it at the end.
        /// </summary>
        public void PanByMouse(Point ptOrigin, Point ptLast)
        {

            if (flexChart.ChartArea.AxisX.IsLogarithmic || flexChart.ChartArea.AxisY.IsLogarithmic)
            {
                return;
            } 
            
            
            double origX = 0, origY = 0, lastX = 0, lastY = 0;

            flexChart.ChartGroups[0].CoordToDataCoord(ptOrigin.X, ptOrigin.Y, ref origX, ref origY);
            flexChart.ChartGroups[0].CoordToDataCoord(ptLast.X, ptLast.Y, ref lastX, ref lastY);

            flexChart.ChartArea.AxisX.Min = flexChart.ChartArea.AxisX.Min + (origX - lastX);
            flexChart.ChartArea.AxisX.Max = flexChart.ChartArea.AxisX.Max + (origX - lastX);

            flexChart.ChartArea.AxisY.Min = flexChart.ChartArea.AxisY.Min + (origY - lastY);
            flexChart.ChartArea.AxisY.Max = flexChart.ChartArea.AxisY.Max + (origY - lastY);
        }

        /// <summary>
        /// Clamps both corners to the plot area, then converts them to screen coordinates, which
        /// DrawReversibleFrame needs. The corners are then ordered so the drag can go in any
        /// direction. Drawing the same frame again erases it.
        /// </summary>
        public void DrawReversibleRectangle(Point ptTopLeft, Point ptBottomRight)
        {
            ptTopLeft = MakePointInsideChart(ptTopLeft);
            ptBottomRight = MakePointInsideChart(ptBottomRight);


            ptTopLeft = ((Control)flexChart).PointToScreen(ptTopLeft);
            ptBottomRight = ((Control)flexChart).PointToScreen(ptBottomRight);

            // Example: corners (100,50) and (40,80) give X=40, Width=60, Y=50 and Height=30.
            Rectangle rect = new Rectangle();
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
            ControlPaint.DrawReversibleFrame(rect, Color.Black, FrameStyle.Dashed);
        }

        /// <summary>
        /// Draws only when both ends lie inside the plot area, and otherwise draws nothing; unlike
        /// the rectangle, the points are not clamped.
        /// </summary>
        public void DrawReversibleLine(Point ptFrom, Point ptTo)
        {
            if (InsideChartArea(ptFrom, ptTo))
            {
                ptFrom = ((Control)flexChart).PointToScreen(ptFrom);
                ptTo = ((Control)flexChart).PointToScreen(ptTo);

                ControlPaint.DrawReversibleLine(ptFrom, ptTo, Color.Black);
            }
        }

        /// <summary>
        /// Builds the plot area rectangle from PlotArea's location and size. Rectangle.Contains
        /// excludes the right and bottom edges, so a point at x0+wd or y0+ht counts as outside.
        /// </summary>
        public bool InsideChartArea(Point stPnt, Point edPnt)
        {
            int ht, wd;
            ht = flexChart.ChartArea.PlotArea.Size.Height;
            wd = flexChart.ChartArea.PlotArea.Size.Width;

            Rectangle rect = new Rectangle(flexChart.ChartArea.PlotArea.Location.X,
                flexChart.ChartArea.PlotArea.Location.Y, wd, ht);
            if (rect.Contains(stPnt) && rect.Contains(edPnt))
                return true;
            return false;
        }

        /// <summary>
        /// Clamps each coordinate on its own to the plot area, with the far edges included.
        /// Example: plot at (50,20), size 300x200, moves point (10,250) to (50,220).
        /// </summary>
        public Point MakePointInsideChart(Point pnt)
        {
            int ht, wd, x0, y0;
            ht = flexChart.ChartArea.PlotArea.Size.Height;
            wd = flexChart.ChartArea.PlotArea.Size.Width;
            x0 = flexChart.ChartArea.PlotArea.Location.X;
            y0 = flexChart.ChartArea.PlotArea.Location.Y;

            if (pnt.X < x0) pnt.X = x0;
            if (pnt.Y < y0) pnt.Y = y0;
            if (pnt.X > x0 + wd) pnt.X = x0 + wd;
            if (pnt.Y > y0 + ht) pnt.Y = y0 + ht;
            return pnt;
        }
    }

    /// <summary>
    /// Draws the header text centred on sz.Width and records a GraphicsPath of the same string, so
    /// that HitTest can check points against the text's outline. sz must be set before DrawHeader
    /// is called.
    /// </summary>
    public class CustomChartHeader2D
    {

        public System.Drawing.Drawing2D.GraphicsPath path;

        public Size sz;
        private SolidBrush headerBrsh;
        SizeF stringSize;

        /// <summary>
        /// Creates a new brush and a new path on every call; the path replaces the one before it.
        /// Example: sz.Width 400 and text width 120 give x = 200 - 60 = 140, and y is always 1. A
        /// null header leaves the path empty, so HitTest returns false.
        /// </summary>
        public void DrawHeader(Graphics gr, FlexPlotProperties prop)
        {
            headerBrsh = new SolidBrush(prop.headerPen.Color);
            stringSize = gr.MeasureString(prop.header, prop.fntHeader);

            int middlePoint = sz.Width / 2;
            int hdrXPos = middlePoint - Convert.ToInt32(stringSize.Width) / 2;
            int hdrYPos = 1;

            gr.DrawString(prop.header, prop.fntHeader, headerBrsh, hdrXPos, hdrYPos);

            path = new GraphicsPath();
            if (prop.header != null)
                path.AddString(prop.header, prop.fntHeader.FontFamily, 0, (float)prop.fntHeader.Size,
                    new Point(hdrXPos, hdrYPos), new StringFormat());
        }

        /// <summary>
        /// Returns false until DrawHeader has run at least once; after that it tests against the
        /// most recent path.
        /// </summary>
        public bool HitTest(Point pnt)
        {
            if (path == null)
                return false;

            return path.IsVisible(pnt);
        }

    }
}
