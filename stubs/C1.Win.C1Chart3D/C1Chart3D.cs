// Stand-in for the commercial ComponentOne 3-D chart control (C1.Win.C1Chart3D.C1Chart3D), not
// available here. A plain renderer: grids as a projected surface (filled by contour zones or
// shading, with mesh and contour lines) or as bars, point series as markers, a box with value
// labels on its axes, chart labels, header and legend. The view is turned by RotationX/Y/Z
// (parallel projection; z is up); the pixel/data conversions use the same projection.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace C1.Win.C1Chart3D
{
    public class C1Chart3D : Control, ISupportInitialize
    {
        static readonly Graphics measure = Graphics.FromImage(new Bitmap(1, 1));
        Point dragFrom;
        bool rotating, loaded;

        public C1Chart3D()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint |
                ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            ChartArea = new Chart3DArea(this);
            ChartGroups = new Chart3DGroups(this);
            ChartLabels = new Chart3DLabels(this);
        }

        public Chart3DArea ChartArea { get; }
        public Chart3DGroups ChartGroups { get; }
        public Chart3DLabels ChartLabels { get; }
        public Chart3DInteraction Interaction { get; } = new Chart3DInteraction();
        public Chart3DStyle Style { get; } = new Chart3DStyle();
        public Chart3DTitle Header { get; } = new Chart3DTitle();
        public Chart3DLegend Legend { get; } = new Chart3DLegend();
        public new BorderStyle BorderStyle { get; set; }
        public bool UseAntiAliasedGraphics { get; set; } = true;
        public bool UseAntiAliasedText { get; set; } = true;
        public bool UseDoubleBuffer { get { return DoubleBuffered; } set { DoubleBuffered = value; } }
        /// <summary>The commercial control's saved layout; not read by this stand-in.</summary>
        public string PropBag { get; set; }
        /// <summary>The commercial control's mouse-binding string; not read (left drag rotates).</summary>
        public string InteractionData { get; set; }

        public event EventHandler Load;

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!loaded) { loaded = true; Load?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Shows the chart's properties in a property grid.</summary>
        public void ShowProperties()
        {
            using (Form f = new Form { Text = "Chart properties", Size = new Size(400, 500) })
            {
                f.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = this });
                f.ShowDialog(this);
            }
            Invalidate();
        }

        // ---- images ----

        /// <summary>The chart as a Bitmap, or for Emf/Wmf as a Metafile (EMF holding the picture).</summary>
        public Image GetImage(ImageFormat format)
        {
            Bitmap bmp = RenderBitmap();
            if (!IsMetafile(format)) return bmp;
            byte[] emf = EmfBytes(bmp);
            bmp.Dispose();
            return new Metafile(new MemoryStream(emf));
        }

        public void SaveImage(string fileName, ImageFormat format)
        {
            using (Bitmap bmp = RenderBitmap())
            {
                if (IsMetafile(format)) File.WriteAllBytes(fileName, EmfBytes(bmp));
                else bmp.Save(fileName, format);
            }
        }

        static bool IsMetafile(ImageFormat f) { return f.Guid == ImageFormat.Emf.Guid || f.Guid == ImageFormat.Wmf.Guid; }

        Bitmap RenderBitmap()
        {
            Bitmap bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            using (Graphics g = Graphics.FromImage(bmp)) Render(g, new Rectangle(0, 0, bmp.Width, bmp.Height));
            return bmp;
        }

        /// <summary>An enhanced metafile of one EMR_STRETCHDIBITS record that holds the bitmap.</summary>
        static byte[] EmfBytes(Bitmap bmp)
        {
            int w = bmp.Width, h = bmp.Height, bits = w * h * 4;
            byte[] pixels = new byte[bits];
            BitmapData d = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < h; y++)   // DIB rows run bottom-up
                Marshal.Copy(d.Scan0 + y * d.Stride, pixels, (h - 1 - y) * w * 4, w * 4);
            bmp.UnlockBits(d);
            MemoryStream ms = new MemoryStream();
            BinaryWriter o = new BinaryWriter(ms);
            Action<int[]> ints = a => { foreach (int i in a) o.Write(i); };
            // EMR_HEADER: bounds, frame (0.01 mm at 96 dpi), signature, version, size, records, handles
            ints(new[] { 1, 88, 0, 0, w - 1, h - 1, 0, 0, w * 2540 / 96, h * 2540 / 96,
                0x464D4520, 0x10000, 88 + 80 + 40 + bits + 20, 3, 1 /* handles; reserved */, 0, 0, 0, 1024, 768, 270, 203 });
            // EMR_STRETCHDIBITS: bounds, dest, src, bitmap info/bits offsets, DIB_RGB_COLORS, SRCCOPY, dest size
            ints(new[] { 81, 80 + 40 + bits, 0, 0, w - 1, h - 1, 0, 0, 0, 0, w, h, 80, 40, 120, bits, 0, 0x00CC0020, w, h });
            ints(new[] { 40, w, h }); o.Write((short)1); o.Write((short)32); ints(new[] { 0, bits, 0, 0, 0, 0 });
            o.Write(pixels);
            ints(new[] { 14, 20, 0, 16, 20 });   // EMR_EOF
            o.Flush();
            return ms.ToArray();
        }

        // ---- layout and projection ----

        internal Rectangle AreaRect(Rectangle bounds)
        {
            int top = Header.Visible && !string.IsNullOrEmpty(Header.Text) ? (int)Header.Style.Font.GetHeight() + 8 : 0;
            int right = Legend.Visible ? 120 : 0;
            Point loc = ChartArea.location ?? new Point(0, top);
            return new Rectangle(bounds.X + loc.X, bounds.Y + loc.Y,
                Math.Max(1, bounds.Width - right - loc.X), Math.Max(1, bounds.Height - loc.Y));
        }

        internal void DataRange(int dim, out double lo, out double hi)
        {
            lo = double.MaxValue; hi = double.MinValue;
            foreach (Chart3DGroup grp in ChartGroups.groups)
            {
                Chart3DDataSetGrid grid = grp.ChartData.Set as Chart3DDataSetGrid;
                Chart3DDataSetPoint pts = grp.ChartData.Set as Chart3DDataSetPoint;
                bool bars = grp.ChartType == Chart3DTypeEnum.Bar;
                if (grid != null && dim < 2)
                {
                    double a = dim == 0 ? grid.XLow : grid.YLow, step = dim == 0 ? grid.XDiff : grid.YDiff;
                    double b = a + step * ((dim == 0 ? grid.ColumnCount : grid.RowCount) - 1), pad = bars ? Math.Abs(step) / 2 : 0;
                    lo = Math.Min(lo, Math.Min(a, b) - pad); hi = Math.Max(hi, Math.Max(a, b) + pad);
                }
                else if (grid != null && bars)
                    foreach (double v in grid.Values) { Extend(v, ref lo, ref hi); Extend(0, ref lo, ref hi); }
                else if (grid != null)
                    foreach (double v in grid.Values) Extend(v, ref lo, ref hi);
                else if (pts != null)
                    foreach (Chart3DPointSeries s in pts.SeriesCollection)
                        foreach (Chart3DPoint p in s.Points) Extend(dim == 0 ? p.X : dim == 1 ? p.Y : p.Z, ref lo, ref hi);
            }
            if (lo > hi) { lo = 0; hi = 1; }
            else if (lo == hi) { lo -= 0.5; hi += 0.5; }
        }

        static void Extend(double v, ref double lo, ref double hi)
        {
            if (double.IsNaN(v) || double.IsInfinity(v)) return;
            if (v < lo) lo = v;
            if (v > hi) hi = v;
        }

        /// <summary>Maps data to pixels: the axis ranges to a cube of [-1, 1], turned and scaled into the plot area.</summary>
        internal class Projector
        {
            readonly double[] lo = new double[3], span = new double[3], scale = { 1, 1, 1 };
            readonly double[,] m;
            readonly double cx, cy, s;
            internal readonly Rectangle Area;

            internal Projector(C1Chart3D c, Rectangle bounds)
            {
                Chart3DAxis[] ax = { c.ChartArea.AxisX, c.ChartArea.AxisY, c.ChartArea.AxisZ };
                for (int i = 0; i < 3; i++)
                {
                    lo[i] = ax[i].Min;
                    span[i] = ax[i].Max - lo[i];
                    if (span[i] == 0) span[i] = 1;
                }
                Chart3DView v = c.ChartArea.View;
                scale[0] = v.XScale > 0 ? v.XScale : 1;
                scale[1] = v.YScale > 0 ? v.YScale : 1;
                double rz = v.RotationZ * Math.PI / 180, rx = v.RotationX * Math.PI / 180, ry = v.RotationY * Math.PI / 180;
                double[,] z = { { Math.Cos(rz), -Math.Sin(rz), 0 }, { Math.Sin(rz), Math.Cos(rz), 0 }, { 0, 0, 1 } };
                double[,] x = { { 1, 0, 0 }, { 0, Math.Cos(rx), Math.Sin(rx) }, { 0, -Math.Sin(rx), Math.Cos(rx) } };
                double[,] y = { { Math.Cos(ry), 0, Math.Sin(ry) }, { 0, 1, 0 }, { -Math.Sin(ry), 0, Math.Cos(ry) } };
                m = Mul(y, Mul(x, z));   // turn about z, tilt about the screen's x, then turn about its y
                Area = c.AreaRect(bounds);
                cx = Area.X + Area.Width / 2.0;
                cy = Area.Y + Area.Height / 2.0;
                // fit the turned box (half sizes scale x, scale y, 1) into the area, leaving room for axis labels
                double ex = Math.Abs(m[0, 0]) * scale[0] + Math.Abs(m[0, 1]) * scale[1] + Math.Abs(m[0, 2]);
                double ey = Math.Abs(m[1, 0]) * scale[0] + Math.Abs(m[1, 1]) * scale[1] + Math.Abs(m[1, 2]);
                s = Math.Max(1, Math.Min((Area.Width / 2.0 - 65) / ex, (Area.Height / 2.0 - 45) / ey));
            }

            static double[,] Mul(double[,] a, double[,] b)
            {
                double[,] r = new double[3, 3];
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        for (int k = 0; k < 3; k++) r[i, j] += a[i, k] * b[k, j];
                return r;
            }

            /// <summary>Half the box size along dim in normalized units.</summary>
            internal double Extent(int dim) { return scale[dim]; }

            internal double Norm(int dim, double v) { return (2 * (v - lo[dim]) / span[dim] - 1) * scale[dim]; }

            /// <summary>Screen point of normalized coordinates; depth grows toward the viewer.</summary>
            internal PointF FromNorm(double nx, double ny, double nz, out double depth)
            {
                depth = m[2, 0] * nx + m[2, 1] * ny + m[2, 2] * nz;
                return new PointF((float)(cx + s * (m[0, 0] * nx + m[0, 1] * ny + m[0, 2] * nz)),
                    (float)(cy - s * (m[1, 0] * nx + m[1, 1] * ny + m[1, 2] * nz)));
            }

            internal PointF ToScreen(double x, double y, double z, out double depth)
            {
                return FromNorm(Norm(0, x), Norm(1, y), Norm(2, z), out depth);
            }

            internal PointF ToScreen(double x, double y, double z) { double d; return ToScreen(x, y, z, out d); }

            /// <summary>Data point at a pixel on the plane z = middle (or y = middle when that plane is seen edge-on).</summary>
            internal void Unproject(int px, int py, out double x, out double y, out double z)
            {
                double u = (px - cx) / s, w = (cy - py) / s;
                double[] n = new double[3];
                int j = Math.Abs(m[0, 0] * m[1, 1] - m[0, 1] * m[1, 0]) > 1e-3 ? 1 : 2;
                double det = m[0, 0] * m[1, j] - m[0, j] * m[1, 0];
                if (Math.Abs(det) > 1e-9)
                {
                    n[0] = (u * m[1, j] - w * m[0, j]) / det;
                    n[j] = (m[0, 0] * w - m[1, 0] * u) / det;
                }
                x = lo[0] + (n[0] / scale[0] + 1) * span[0] / 2;
                y = lo[1] + (n[1] / scale[1] + 1) * span[1] / 2;
                z = lo[2] + (n[2] + 1) * span[2] / 2;
            }
        }

        internal Projector Project(Rectangle bounds) { return new Projector(this, bounds); }

        internal Chart3DPoint DataPoint(Chart3DDataSet set, int a, int b)
        {
            Chart3DDataSetGrid grid = set as Chart3DDataSetGrid;
            if (grid != null) return new Chart3DPoint(grid.XLow + a * grid.XDiff, grid.YLow + b * grid.YDiff, grid.Values[a, b]);
            return ((Chart3DDataSetPoint)set)[a, b];
        }

        bool ValidIndex(Chart3DDataSet set, int a, int b)
        {
            Chart3DDataSetGrid grid = set as Chart3DDataSetGrid;
            if (grid != null) return a >= 0 && b >= 0 && a < grid.ColumnCount && b < grid.RowCount && !double.IsNaN(grid.Values[a, b]);
            Chart3DDataSetPoint pts = set as Chart3DDataSetPoint;
            return pts != null && a >= 0 && a < pts.SeriesCollection.Count && b >= 0 && b < pts.SeriesCollection[a].Points.Length;
        }

        /// <summary>The drawn data point nearest to (x, y) within a few pixels: grid indices or series/point.</summary>
        internal bool HitTest(Chart3DDataSet set, Projector p, int x, int y, out int a, out int b)
        {
            a = b = -1;
            if (set == null || !p.Area.Contains(x, y)) return false;
            double best = double.MaxValue, bestDepth = double.MinValue, tol;
            Chart3DDataSetGrid grid = set as Chart3DDataSetGrid;
            if (grid != null)
            {
                tol = Math.Max(5, 0.6 * Math.Min(p.Area.Width, p.Area.Height) / Math.Max(2, Math.Max(grid.ColumnCount, grid.RowCount)));
                for (int i = 0; i < grid.ColumnCount; i++)
                    for (int j = 0; j < grid.RowCount; j++)
                        if (!double.IsNaN(grid.Values[i, j])) Closer(p, DataPoint(grid, i, j), x, y, i, j, ref best, ref bestDepth, ref a, ref b);
            }
            else
            {
                Chart3DDataSetPoint pts = (Chart3DDataSetPoint)set;
                tol = 4;
                for (int i = 0; i < pts.SeriesCollection.Count; i++)
                {
                    Chart3DPointSeries s = pts.SeriesCollection[i];
                    if (!s.Visible) continue;
                    tol = Math.Max(tol, s.Style.SymbolStyle.Size / 2.0 + 3);
                    for (int j = 0; j < s.Points.Length; j++) Closer(p, s.Points[j], x, y, i, j, ref best, ref bestDepth, ref a, ref b);
                }
            }
            return best <= tol;
        }

        static void Closer(Projector p, Chart3DPoint pt, int x, int y, int i, int j, ref double best, ref double bestDepth, ref int a, ref int b)
        {
            double depth;
            PointF s = p.ToScreen(pt.X, pt.Y, pt.Z, out depth);
            double d = Math.Sqrt((s.X - x) * (s.X - x) + (s.Y - y) * (s.Y - y));
            if (d < best - 0.5 || (d < best + 0.5 && depth > bestDepth)) { best = d; bestDepth = depth; a = i; b = j; }
        }

        /// <summary>The label's box in pixels, placed by its compass and offset around its data point.</summary>
        internal Rectangle LabelBox(Chart3DLabel l, Rectangle bounds)
        {
            SizeF sz = measure.MeasureString(l.Text ?? "", l.Style.Font);
            int w = (int)Math.Ceiling(sz.Width) + 6, h = (int)Math.Ceiling(sz.Height) + 4;
            PointF at = LabelAnchor(l, Project(bounds));
            float d = l.Offset, e = d * 0.7f;
            switch (l.LabelCompass)
            {
                case LabelCompassEnum.North: return new Rectangle((int)(at.X - w / 2f), (int)(at.Y - d - h), w, h);
                case LabelCompassEnum.NorthEast: return new Rectangle((int)(at.X + e), (int)(at.Y - e - h), w, h);
                case LabelCompassEnum.East: return new Rectangle((int)(at.X + d), (int)(at.Y - h / 2f), w, h);
                case LabelCompassEnum.SouthEast: return new Rectangle((int)(at.X + e), (int)(at.Y + e), w, h);
                case LabelCompassEnum.SouthWest: return new Rectangle((int)(at.X - e - w), (int)(at.Y + e), w, h);
                default: return new Rectangle((int)(at.X - w / 2f), (int)(at.Y - h / 2f), w, h);
            }
        }

        PointF LabelAnchor(Chart3DLabel l, Projector p)
        {
            Chart3DDataSet set = ChartGroups[0].ChartData.Set;
            int a = l.AttachMethodData.First, b = l.AttachMethodData.Second;
            if (!ValidIndex(set, a, b)) return p.Area.Location;
            Chart3DPoint pt = DataPoint(set, a, b);
            return p.ToScreen(pt.X, pt.Y, pt.Z);
        }

        // ---- mouse rotation ----

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (CanFocus) Focus();
            rotating = e.Button == MouseButtons.Left && Interaction.Enabled && Interaction.Actions["Rotate"].Enabled;
            dragFrom = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (rotating && e.Button == MouseButtons.Left && (e.X != dragFrom.X || e.Y != dragFrom.Y))
            {
                Chart3DView v = ChartArea.View;
                v.RotationZ = (v.RotationZ + (e.X - dragFrom.X) * 0.5) % 360;
                v.RotationX = Math.Max(0, Math.Min(180, v.RotationX - (e.Y - dragFrom.Y) * 0.5));
                dragFrom = e.Location;
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            rotating = false;
            base.OnMouseUp(e);
        }

        // ---- drawing ----

        protected override void OnPaint(PaintEventArgs e)
        {
            Render(e.Graphics, ClientRectangle);
            base.OnPaint(e);
        }

        void Render(Graphics g, Rectangle bounds)
        {
            g.SmoothingMode = UseAntiAliasedGraphics ? SmoothingMode.AntiAlias : SmoothingMode.None;
            g.TextRenderingHint = UseAntiAliasedText ? System.Drawing.Text.TextRenderingHint.AntiAlias : System.Drawing.Text.TextRenderingHint.SystemDefault;
            Color back = Style.BackColor.IsEmpty ? BackColor : Style.BackColor;
            using (SolidBrush b = new SolidBrush(back)) g.FillRectangle(b, bounds);
            Projector p = Project(bounds);
            if (!ChartArea.Style.BackColor.IsEmpty)
                using (SolidBrush b = new SolidBrush(ChartArea.Style.BackColor)) g.FillRectangle(b, p.Area);

            if (Header.Visible && !string.IsNullOrEmpty(Header.Text))
                using (SolidBrush b = new SolidBrush(Header.Style.ForeColor))
                    g.DrawString(Header.Text, Header.Style.Font, b, new RectangleF(bounds.X, bounds.Y + 3, bounds.Width, p.Area.Y - bounds.Y),
                        new StringFormat { Alignment = StringAlignment.Center });

            GraphicsState state = g.Save();
            g.SetClip(p.Area);
            if (ChartArea.View.Boxed || ChartArea.View.View3D == View3DEnum.Box) DrawBox(g, p);
            for (int k = 0; k < 3; k++) DrawAxis(g, p, k);
            foreach (Chart3DGroup grp in ChartGroups.groups)
            {
                Chart3DDataSetGrid grid = grp.ChartData.Set as Chart3DDataSetGrid;
                Chart3DDataSetPoint pts = grp.ChartData.Set as Chart3DDataSetPoint;
                if (grid != null && grp.ChartType == Chart3DTypeEnum.Bar) DrawBars(g, p, grp, grid);
                else if (grid != null) DrawSurface(g, p, grp, grid);
                else if (pts != null) DrawPoints(g, p, pts);
            }
            g.Restore(state);
            foreach (Chart3DLabel l in ChartLabels.LabelsCollection) DrawLabel(g, p, l, bounds);
            if (Legend.Visible) DrawLegend(g, bounds, p.Area);
            DrawBorder(g, Style.Border.BorderStyle, new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1));
            DrawBorder(g, ChartArea.Style.Border.BorderStyle, new Rectangle(p.Area.X, p.Area.Y, p.Area.Width - 1, p.Area.Height - 1));
        }

        static void DrawBorder(Graphics g, BorderStyleEnum style, Rectangle r)
        {
            if (style == BorderStyleEnum.None) return;
            using (Pen pen = new Pen(Color.Gray) { DashStyle = style == BorderStyleEnum.Dotted ? DashStyle.Dot : DashStyle.Solid })
                g.DrawRectangle(pen, r);
        }

        static readonly int[][] cubeEdges =
        {
            new[] { 0, 1 }, new[] { 2, 3 }, new[] { 4, 5 }, new[] { 6, 7 }, new[] { 0, 2 }, new[] { 1, 3 },
            new[] { 4, 6 }, new[] { 5, 7 }, new[] { 0, 4 }, new[] { 1, 5 }, new[] { 2, 6 }, new[] { 3, 7 },
        };

        static PointF Corner(Projector p, int c)
        {
            double d;
            return p.FromNorm(((c & 1) * 2 - 1) * p.Extent(0), ((c >> 1 & 1) * 2 - 1) * p.Extent(1), (c >> 2 & 1) * 2 - 1, out d);
        }

        void DrawBox(Graphics g, Projector p)
        {
            using (Pen pen = new Pen(Color.LightGray))
                foreach (int[] e in cubeEdges) g.DrawLine(pen, Corner(p, e[0]), Corner(p, e[1]));
        }

        /// <summary>Axis k along the front box edge, with ticks, value labels and its title outside the box.</summary>
        void DrawAxis(Graphics g, Projector p, int k)
        {
            Chart3DAxis axis = k == 0 ? ChartArea.AxisX : k == 1 ? ChartArea.AxisY : ChartArea.AxisZ;
            if (!axis.Visible) return;
            double lo = axis.Min, hi = axis.Max, depth;
            // the other two coordinates of the edge: pick the corner nearest the viewer (left-most for z)
            double[] n = new double[3], bestN = null;
            double best = double.MinValue;
            for (int c = 0; c < 4; c++)
            {
                int o1 = (k + 1) % 3, o2 = (k + 2) % 3;
                n[k] = 0;
                n[o1] = ((c & 1) * 2 - 1) * p.Extent(o1);
                n[o2] = ((c >> 1) * 2 - 1) * p.Extent(o2);
                if (k != 2 && n[2] > 0) continue;   // x and y axes on the floor
                PointF s = p.FromNorm(n[0], n[1], n[2], out depth);
                double score = k == 2 ? -s.X : depth + 1e-6 * s.Y;
                if (score > best) { best = score; bestN = (double[])n.Clone(); }
            }
            double[] a = (double[])bestN.Clone(), b = (double[])bestN.Clone();
            a[k] = p.Norm(k, lo); b[k] = p.Norm(k, hi);
            PointF pa = p.FromNorm(a[0], a[1], a[2], out depth), pb = p.FromNorm(b[0], b[1], b[2], out depth);
            if (Math.Abs(pa.X - pb.X) + Math.Abs(pa.Y - pb.Y) < 2) return;   // seen end-on
            PointF centre = p.FromNorm(0, 0, 0, out depth), mid = new PointF((pa.X + pb.X) / 2, (pa.Y + pb.Y) / 2);
            float dx = mid.X - centre.X, dy = mid.Y - centre.Y, len = (float)Math.Sqrt(dx * dx + dy * dy);
            if (len < 1) { dx = 0; dy = 1; } else { dx /= len; dy /= len; }
            Font font = ChartArea.Axes.AxisFont;
            g.DrawLine(Pens.Black, pa, pb);
            List<KeyValuePair<double, string>> ticks = new List<KeyValuePair<double, string>>();
            if (axis.AnnoMethod == AnnotationMethodEnum.ValueLabels)
            {
                for (int i = 0; i < axis.ValueLabels.Count; i++)
                    ticks.Add(new KeyValuePair<double, string>(axis.ValueLabels[i].Value, axis.ValueLabels[i].Text));
            }
            else
            {
                double step = axis.UnitMajor;
                for (double v = Math.Ceiling(lo / step - 1e-9) * step; v <= hi + step * 1e-9 && ticks.Count < 100; v += step)
                    ticks.Add(new KeyValuePair<double, string>(v, Math.Round(v, 10).ToString("G6")));
            }
            float reach = 0;
            StringFormat centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            foreach (KeyValuePair<double, string> t in ticks)
            {
                if (t.Key < lo - 1e-9 * (hi - lo) || t.Key > hi + 1e-9 * (hi - lo) || string.IsNullOrEmpty(t.Value)) continue;
                double[] q = (double[])bestN.Clone();
                q[k] = p.Norm(k, t.Key);
                PointF s = p.FromNorm(q[0], q[1], q[2], out depth);
                g.DrawLine(Pens.Black, s, new PointF(s.X + dx * 4, s.Y + dy * 4));
                SizeF sz = g.MeasureString(t.Value, font);
                float ext = Math.Abs(dx) * sz.Width / 2 + Math.Abs(dy) * sz.Height / 2;
                reach = Math.Max(reach, 2 * ext);
                g.DrawString(t.Value, font, Brushes.Black, s.X + dx * (6 + ext), s.Y + dy * (6 + ext), centred);
            }
            if (!string.IsNullOrEmpty(axis.Title))
                using (Font bold = new Font(font, FontStyle.Bold))
                {
                    SizeF sz = g.MeasureString(axis.Title, bold);
                    float ext = Math.Abs(dx) * sz.Width / 2 + Math.Abs(dy) * sz.Height / 2;
                    g.DrawString(axis.Title, bold, Brushes.Black, mid.X + dx * (10 + reach + ext), mid.Y + dy * (10 + reach + ext), centred);
                }
        }

        static void GridRange(Chart3DDataSetGrid grid, out double lo, out double hi)
        {
            lo = double.MaxValue; hi = double.MinValue;
            foreach (double v in grid.Values) Extend(v, ref lo, ref hi);
            if (lo > hi) { lo = 0; hi = 1; }
            else if (lo == hi) { lo -= 0.5; hi += 0.5; }
        }

        static int Zone(double z, double lo, double hi, int levels)
        {
            return Math.Max(0, Math.Min(levels - 1, (int)Math.Floor((z - lo) / (hi - lo) * levels)));
        }

        static readonly Color[] eightClasses = { Color.Navy, Color.Blue, Color.Cyan, Color.Lime, Color.Yellow, Color.Orange, Color.Red, Color.Maroon };
        static readonly Color[] seriesColors = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Magenta, Color.Teal, Color.Brown, Color.Black };

        Color Palette(int k, int n)
        {
            if (ChartGroups.ContourStyles.ColorSet == ColorSetEnum.EightClasses)
                return eightClasses[(n <= 8 ? k : k * 8 / n) % 8];
            double h = n > 1 ? 240.0 * (n - 1 - k) / (n - 1) : 120, x = 1 - Math.Abs(h / 60 % 2 - 1);   // blue (low) to red (high)
            double r = h < 60 ? 1 : h < 120 ? x : h < 180 ? 0 : h < 240 ? 0 : x;
            double gr = h < 60 ? x : h < 180 ? 1 : h < 240 ? x : 0;
            double b = h < 120 ? 0 : h < 180 ? x : 1;
            return Color.FromArgb((int)(r * 255), (int)(gr * 255), (int)(b * 255));
        }

        Color ZoneColor(Chart3DGroup grp, int k, int levels)
        {
            Color c = grp.Contour.Levels[k].Style.FillColor;
            return c.IsEmpty ? Palette(k, levels) : c;
        }

        static Color Lerp(Color a, Color b, double t)
        {
            t = Math.Max(0, Math.Min(1, t));
            return Color.FromArgb((int)(a.R + (b.R - a.R) * t), (int)(a.G + (b.G - a.G) * t), (int)(a.B + (b.B - a.B) * t));
        }

        static Color Darker(Color c, double f) { return Color.FromArgb(c.A, (int)(c.R * f), (int)(c.G * f), (int)(c.B * f)); }

        /// <summary>Grid cells far to near, each filled (contour zone, elevation shading or plain) with its contour and mesh lines.</summary>
        void DrawSurface(Graphics g, Projector p, Chart3DGroup grp, Chart3DDataSetGrid grid)
        {
            int nx = grid.ColumnCount, ny = grid.RowCount, levels = Math.Max(1, grp.Contour.NumLevels);
            double zlo, zhi;
            GridRange(grid, out zlo, out zhi);
            PointF[,] scr = new PointF[nx, ny];
            double[,] dep = new double[nx, ny];
            for (int i = 0; i < nx; i++)
                for (int j = 0; j < ny; j++)
                    if (!double.IsNaN(grid.Values[i, j]))
                    {
                        Chart3DPoint pt = DataPoint(grid, i, j);
                        scr[i, j] = p.ToScreen(pt.X, pt.Y, pt.Z, out dep[i, j]);
                    }
            List<KeyValuePair<double, int>> cells = new List<KeyValuePair<double, int>>();
            for (int i = 0; i < nx - 1; i++)
                for (int j = 0; j < ny - 1; j++)
                    if (!double.IsNaN(grid.Values[i, j] + grid.Values[i + 1, j] + grid.Values[i, j + 1] + grid.Values[i + 1, j + 1]))
                        cells.Add(new KeyValuePair<double, int>(dep[i, j] + dep[i + 1, j] + dep[i, j + 1] + dep[i + 1, j + 1], i * ny + j));
            cells.Sort((a, b) => a.Key.CompareTo(b.Key));
            Color plain = ChartArea.Style.BackColor.IsEmpty ? (Style.BackColor.IsEmpty ? BackColor : Style.BackColor) : ChartArea.Style.BackColor;
            Chart3DSurface mesh = grp.Surface;
            int rf = Math.Max(1, mesh.RowMeshFilter), cf = Math.Max(1, mesh.ColumnMeshFilter);
            using (SolidBrush brush = new SolidBrush(plain))
            using (Pen meshPen = new Pen(Color.DimGray))
            using (Pen line = new Pen(Color.Black))
                foreach (KeyValuePair<double, int> cell in cells)
                {
                    int i = cell.Value / ny, j = cell.Value % ny;
                    double[] v = { grid.Values[i, j], grid.Values[i + 1, j], grid.Values[i + 1, j + 1], grid.Values[i, j + 1] };
                    double avg = (v[0] + v[1] + v[2] + v[3]) / 4;
                    brush.Color = grp.Contour.IsZoned ? ZoneColor(grp, Zone(avg, zlo, zhi, levels), levels)
                        : grp.Elevation.IsShaded ? Lerp(grp.Elevation.ShadedBottomColor, grp.Elevation.ShadedTopColor, (avg - zlo) / (zhi - zlo))
                        : plain;
                    PointF[] poly = { scr[i, j], scr[i + 1, j], scr[i + 1, j + 1], scr[i, j + 1] };
                    g.FillPolygon(brush, poly);
                    if (grp.Contour.IsContoured)
                        for (int k = 1; k < levels; k++)
                        {
                            double level = zlo + k * (zhi - zlo) / levels;
                            Color c = grp.Contour.Levels[k - 1].Style.LineStyle.Color;
                            line.Color = c.IsEmpty ? Palette(k - 1, levels) : c;
                            ContourSegment(g, p, line, grid, i, j, v, level);
                        }
                    if (mesh.IsRowMeshShowing)
                    {
                        if (j % rf == 0) g.DrawLine(meshPen, poly[0], poly[1]);
                        if ((j + 1) % rf == 0) g.DrawLine(meshPen, poly[3], poly[2]);
                    }
                    if (mesh.IsColumnMeshShowing)
                    {
                        if (i % cf == 0) g.DrawLine(meshPen, poly[0], poly[3]);
                        if ((i + 1) % cf == 0) g.DrawLine(meshPen, poly[1], poly[2]);
                    }
                }
        }

        /// <summary>Where the level crosses the cell's edges (marching squares), joined in pairs.</summary>
        void ContourSegment(Graphics g, Projector p, Pen pen, Chart3DDataSetGrid grid, int i, int j, double[] v, double level)
        {
            int[] di = { 0, 1, 1, 0 }, dj = { 0, 0, 1, 1 };
            List<PointF> cross = new List<PointF>(4);
            for (int e = 0; e < 4; e++)
            {
                int f = (e + 1) % 4;
                if ((v[e] < level) == (v[f] < level)) continue;
                double t = (level - v[e]) / (v[f] - v[e]);
                cross.Add(p.ToScreen(grid.XLow + (i + di[e] + t * (di[f] - di[e])) * grid.XDiff,
                    grid.YLow + (j + dj[e] + t * (dj[f] - dj[e])) * grid.YDiff, level));
            }
            for (int k = 0; k + 1 < cross.Count; k += 2) g.DrawLine(pen, cross[k], cross[k + 1]);
        }

        /// <summary>One box per grid value from the floor (or zero) up to the value, far to near.</summary>
        void DrawBars(Graphics g, Projector p, Chart3DGroup grp, Chart3DDataSetGrid grid)
        {
            int levels = Math.Max(1, grp.Contour.NumLevels);
            double zlo, zhi, depth;
            GridRange(grid, out zlo, out zhi);
            double wx = grid.XDiff * Math.Min(100, grp.Bar.ColumnWidth) / 200.0, wy = grid.YDiff * Math.Min(100, grp.Bar.RowWidth) / 200.0;
            double zmin = ChartArea.AxisZ.Min, zmax = ChartArea.AxisZ.Max, floor = zmin <= 0 && zmax >= 0 ? 0 : zmin;
            List<KeyValuePair<double, int>> bars = new List<KeyValuePair<double, int>>();
            for (int i = 0; i < grid.ColumnCount; i++)
                for (int j = 0; j < grid.RowCount; j++)
                    if (!double.IsNaN(grid.Values[i, j]))
                    {
                        Chart3DPoint pt = DataPoint(grid, i, j);
                        p.ToScreen(pt.X, pt.Y, (pt.Z + floor) / 2, out depth);
                        bars.Add(new KeyValuePair<double, int>(depth, i * grid.RowCount + j));
                    }
            bars.Sort((a, b) => a.Key.CompareTo(b.Key));
            int[][] faces = { new[] { 0, 1, 3, 2 }, new[] { 4, 5, 7, 6 }, new[] { 0, 1, 5, 4 }, new[] { 2, 3, 7, 6 }, new[] { 0, 2, 6, 4 }, new[] { 1, 3, 7, 5 } };
            using (SolidBrush brush = new SolidBrush(Color.White))
                foreach (KeyValuePair<double, int> bar in bars)
                {
                    int i = bar.Value / grid.RowCount, j = bar.Value % grid.RowCount;
                    Chart3DPoint pt = DataPoint(grid, i, j);
                    Color own = grp.Bar.GetColor(i, j);
                    Color col = grp.Contour.IsZoned ? ZoneColor(grp, Zone(pt.Z, zlo, zhi, levels), levels)
                        : !own.IsEmpty ? own
                        : grp.Elevation.IsShaded ? Lerp(grp.Elevation.ShadedBottomColor, grp.Elevation.ShadedTopColor, (pt.Z - zlo) / (zhi - zlo))
                        : Palette(0, 1);
                    PointF[] c = new PointF[8];
                    double[] d = new double[8];
                    for (int k = 0; k < 8; k++)
                        c[k] = p.ToScreen(pt.X + ((k & 1) * 2 - 1) * wx, pt.Y + ((k >> 1 & 1) * 2 - 1) * wy, (k & 4) == 0 ? floor : pt.Z, out d[k]);
                    int[] order = { 0, 1, 2, 3, 4, 5 };
                    Array.Sort(order, (a, b) => (d[faces[a][0]] + d[faces[a][2]]).CompareTo(d[faces[b][0]] + d[faces[b][2]]));
                    foreach (int f in order)
                    {
                        PointF[] poly = { c[faces[f][0]], c[faces[f][1]], c[faces[f][2]], c[faces[f][3]] };
                        brush.Color = f < 2 ? col : Darker(col, 0.8);
                        g.FillPolygon(brush, poly);
                        g.DrawPolygon(Pens.DimGray, poly);
                    }
                }
        }

        /// <summary>The markers of the visible series, far to near.</summary>
        void DrawPoints(Graphics g, Projector p, Chart3DDataSetPoint pts)
        {
            List<KeyValuePair<double, long>> order = new List<KeyValuePair<double, long>>();
            for (int si = 0; si < pts.SeriesCollection.Count; si++)
            {
                Chart3DPointSeries s = pts.SeriesCollection[si];
                if (!s.Visible) continue;
                for (int i = 0; i < s.Points.Length; i++)
                {
                    double depth;
                    p.ToScreen(s.Points[i].X, s.Points[i].Y, s.Points[i].Z, out depth);
                    order.Add(new KeyValuePair<double, long>(depth, ((long)si << 32) | (uint)i));
                }
            }
            order.Sort((a, b) => a.Key.CompareTo(b.Key));
            foreach (KeyValuePair<double, long> o in order)
            {
                int si = (int)(o.Value >> 32), i = (int)(o.Value & 0xFFFFFFFF);
                Chart3DPointSeries s = pts.SeriesCollection[si];
                Chart3DPoint pt = s.Points[i];
                DrawSymbol(g, s.Style.SymbolStyle, si, p.ToScreen(pt.X, pt.Y, pt.Z));
            }
        }

        static void DrawSymbol(Graphics g, Chart3DSymbolStyle st, int series, PointF at)
        {
            Color col = st.Color.IsEmpty ? seriesColors[series % seriesColors.Length] : st.Color;
            float r = Math.Max(1, st.Size) / 2f + 0.5f;
            using (Pen pen = new Pen(col))
            using (SolidBrush brush = new SolidBrush(col))
            {
                int n = 0;
                double rot = 0;
                switch (st.Shape)
                {
                    case SymbolShapeEnum.Exes:
                        g.DrawLine(pen, at.X - r, at.Y - r, at.X + r, at.Y + r);
                        g.DrawLine(pen, at.X - r, at.Y + r, at.X + r, at.Y - r);
                        return;
                    case SymbolShapeEnum.Asterisks:
                        for (int k = 0; k < 3; k++)
                        {
                            double a = Math.PI * (0.5 + k / 3.0);
                            float dx = (float)(r * Math.Cos(a)), dy = (float)(r * Math.Sin(a));
                            g.DrawLine(pen, at.X - dx, at.Y - dy, at.X + dx, at.Y + dy);
                        }
                        return;
                    case SymbolShapeEnum.Squares: n = 4; rot = Math.PI / 4; r *= 1.3f; break;
                    case SymbolShapeEnum.Diamonds: n = 4; r *= 1.2f; break;
                    case SymbolShapeEnum.Triangle: n = 3; rot = -Math.PI / 2; r *= 1.3f; break;
                    case SymbolShapeEnum.Heptagons: n = 7; rot = -Math.PI / 2; break;
                }
                if (n == 0)
                {
                    g.FillEllipse(brush, at.X - r, at.Y - r, 2 * r, 2 * r);
                    if (st.Shape == SymbolShapeEnum.Sphere)
                        using (Pen rim = new Pen(Darker(col, 0.6))) g.DrawEllipse(rim, at.X - r, at.Y - r, 2 * r, 2 * r);
                    return;
                }
                PointF[] poly = new PointF[n];
                for (int k = 0; k < n; k++)
                    poly[k] = new PointF(at.X + (float)(r * Math.Cos(rot + 2 * Math.PI * k / n)), at.Y + (float)(r * Math.Sin(rot + 2 * Math.PI * k / n)));
                g.FillPolygon(brush, poly);
            }
        }

        void DrawLabel(Graphics g, Projector p, Chart3DLabel l, Rectangle bounds)
        {
            if (!l.Visible || string.IsNullOrEmpty(l.Text)) return;
            Rectangle box = LabelBox(l, bounds);
            if (l.Connected)
                g.DrawLine(Pens.Gray, LabelAnchor(l, p), new PointF(box.X + box.Width / 2f, box.Y + box.Height / 2f));
            if (!l.Style.BackColor.IsEmpty && l.Style.BackColor.A > 0)
                using (SolidBrush b = new SolidBrush(l.Style.BackColor)) g.FillRectangle(b, box);
            DrawBorder(g, l.Style.Border.BorderStyle, box);
            StringFormat f = new StringFormat { Alignment = l.Style.HorizontalAlignment == AlignHorzEnum.Left ? StringAlignment.Near : StringAlignment.Center };
            using (SolidBrush b = new SolidBrush(l.Style.ForeColor))
                g.DrawString(l.Text, l.Style.Font, b, new RectangleF(box.X + 3, box.Y + 2, box.Width - 4, box.Height - 2), f);
        }

        /// <summary>Right of the plot area: the contour zones of grids (high to low) and the labelled point series.</summary>
        void DrawLegend(Graphics g, Rectangle bounds, Rectangle area)
        {
            Font font = ChartArea.Axes.AxisFont;
            float x = area.Right + 6, y = area.Y + 10, h = font.GetHeight() + 3;
            foreach (Chart3DGroup grp in ChartGroups.groups)
            {
                Chart3DDataSetGrid grid = grp.ChartData.Set as Chart3DDataSetGrid;
                Chart3DDataSetPoint pts = grp.ChartData.Set as Chart3DDataSetPoint;
                if (grid != null && (grp.Contour.IsZoned || grp.Contour.IsContoured))
                {
                    int levels = Math.Max(1, grp.Contour.NumLevels);
                    double lo, hi;
                    GridRange(grid, out lo, out hi);
                    for (int k = levels - 1; k >= 0 && y < bounds.Bottom; k--, y += h)
                    {
                        using (SolidBrush b = new SolidBrush(ZoneColor(grp, k, levels))) g.FillRectangle(b, x, y, 14, h - 3);
                        g.DrawString((lo + k * (hi - lo) / levels).ToString("G4") + " - " + (lo + (k + 1) * (hi - lo) / levels).ToString("G4"),
                            font, Brushes.Black, x + 18, y);
                    }
                }
                else if (pts != null)
                    for (int si = 0; si < pts.SeriesCollection.Count && y < bounds.Bottom; si++)
                    {
                        Chart3DPointSeries s = pts.SeriesCollection[si];
                        if (!s.Visible || string.IsNullOrEmpty(s.Label)) continue;
                        DrawSymbol(g, s.Style.SymbolStyle, si, new PointF(x + 7, y + h / 2));
                        g.DrawString(s.Label, font, Brushes.Black, x + 18, y);
                        y += h;
                    }
            }
        }
    }
}
