// Stand-in for the commercial ComponentOne 2-D chart, C1.Win.C1Chart (not available here):
// the layout of one chart at one size: where header, legend, plot area and axes go, the axis
// ranges and ticks, and the mapping between data and pixels that drawing and hit tests share.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace C1.Win.C1Chart
{
    /// <summary>The range, ticks and labels of one axis and its data-to-fraction mapping.</summary>
    internal class AxisScale
    {
        public double Min, Max, Major, Minor;
        public bool Log, Reversed;
        public readonly List<double> MajorTicks = new List<double>();
        public readonly List<double> MinorTicks = new List<double>();
        public readonly List<KeyValuePair<double, string>> Labels = new List<KeyValuePair<double, string>>();

        /// <summary>0 at Min, 1 at Max (the other way round when reversed).</summary>
        public double Frac(double v)
        {
            double f = Log
                ? (Math.Log10(Math.Max(v, double.Epsilon)) - Math.Log10(Min)) / (Math.Log10(Max) - Math.Log10(Min))
                : (v - Min) / (Max - Min);
            return Reversed ? 1 - f : f;
        }

        public double FromFrac(double f)
        {
            if (Reversed) f = 1 - f;
            return Log ? Math.Pow(10, Math.Log10(Min) + f * (Math.Log10(Max) - Math.Log10(Min))) : Min + f * (Max - Min);
        }
    }

    /// <summary>Bar geometry of one bar group: slot width and, when stacked, each bar's base.</summary>
    internal class BarInfo
    {
        public double Slot = 1;
        public List<int> Series = new List<int>();
        public Dictionary<long, double> Bases = new Dictionary<long, double>();
    }

    internal class ChartLayout
    {
        private readonly C1Chart chart;
        public bool Valid;
        public Rectangle Client, Area, Plot, HeaderRect, LegendRect;
        public Rectangle XBand, YBand, Y2Band;
        public AxisScale X, Y, Y2;
        public readonly BarInfo[] Bars = new BarInfo[2];
        public readonly Dictionary<ChartDataSeries, double[][]> Histograms = new Dictionary<ChartDataSeries, double[][]>();
        public readonly List<ChartDataSeries> LegendSeries = new List<ChartDataSeries>();
        public bool Y2Used;

        public AxisScale ScaleOf(AxisKind k) { return k == AxisKind.X ? X : k == AxisKind.Y ? Y : Y2; }

        public ChartLayout(C1Chart chart, Size size)
        {
            this.chart = chart;
            Client = new Rectangle(Point.Empty, size);
            using (Bitmap b = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(b))
                Compute(g);
        }

        // ---- data extents ------------------------------------------------------------------

        private static bool Shown(ChartDataSeries s) { return s.Display == SeriesDisplayEnum.Show; }

        internal double[][] HistogramOf(ChartDataSeries s)
        {
            double[][] r;
            if (!Histograms.TryGetValue(s, out r))
            {
                double[] b, c;
                s.Histogram.Compute(out b, out c);
                r = new[] { b, c };
                Histograms[s] = r;
            }
            return r;
        }

        private void PrepareBars(int gi)
        {
            ChartGroup grp = chart.ChartGroups[gi];
            BarInfo bi = new BarInfo();
            Bars[gi] = bi;
            if (grp.ChartType != Chart2DTypeEnum.Bar) return;
            ChartData d = grp.ChartData;
            List<double> xs = new List<double>();
            for (int s = 0; s < d.SeriesList.Count; s++)
            {
                ChartDataSeries ser = (ChartDataSeries)d.SeriesList[s];
                if (!Shown(ser)) continue;
                bi.Series.Add(s);
                for (int p = 0; p < ser.Length; p++) if (!d.IsHole(ser.XAt(p))) xs.Add(ser.XAt(p));
            }
            xs.Sort();
            double gap = double.MaxValue;
            for (int i = 1; i < xs.Count; i++) if (xs[i] - xs[i - 1] > 1e-12) gap = Math.Min(gap, xs[i] - xs[i - 1]);
            bi.Slot = gap == double.MaxValue ? 1 : gap;
            if (grp.Stacked)
            {
                Dictionary<double, double> pos = new Dictionary<double, double>(), neg = new Dictionary<double, double>();
                foreach (int s in bi.Series)
                {
                    ChartDataSeries ser = (ChartDataSeries)d.SeriesList[s];
                    for (int p = 0; p < ser.Length; p++)
                    {
                        double x = ser.XAt(p), y = ser.Y[p];
                        if (d.IsHole(x) || d.IsHole(y)) continue;
                        Dictionary<double, double> acc = y >= 0 ? pos : neg;
                        double b0;
                        acc.TryGetValue(x, out b0);
                        bi.Bases[((long)s << 32) | (uint)p] = b0;
                        acc[x] = b0 + y;
                    }
                }
            }
        }

        private double BarBase(int gi, int s, int p)
        {
            double b;
            return Bars[gi].Bases.TryGetValue(((long)s << 32) | (uint)p, out b) ? b : 0;
        }

        /// <summary>Data rectangle of a bar: x0, x1, y0 (base), y1 (value end).</summary>
        internal bool BarData(int gi, int s, int p, out double x0, out double x1, out double y0, out double y1)
        {
            x0 = x1 = y0 = y1 = 0;
            ChartGroup grp = chart.ChartGroups[gi];
            ChartData d = grp.ChartData;
            BarInfo bi = Bars[gi];
            int k = bi.Series.IndexOf(s);
            if (k < 0) return false;
            ChartDataSeries ser = (ChartDataSeries)d.SeriesList[s];
            if (p < 0 || p >= ser.Length) return false;
            double x = ser.XAt(p), y = ser.Y[p];
            if (d.IsHole(x) || d.IsHole(y)) return false;
            double cluster = bi.Slot * 0.8;
            if (grp.Stacked)
            {
                x0 = x - cluster / 2; x1 = x + cluster / 2;
                y0 = BarBase(gi, s, p); y1 = y0 + y;
            }
            else
            {
                double w = cluster / bi.Series.Count;
                x0 = x - cluster / 2 + k * w; x1 = x0 + w;
                y0 = 0; y1 = y;
            }
            return true;
        }

        private void Extents(int gi, ref double xlo, ref double xhi, ref double ylo, ref double yhi, bool xLog, bool yLog)
        {
            ChartGroup grp = chart.ChartGroups[gi];
            ChartData d = grp.ChartData;
            double xl = xlo, xh = xhi, yl = ylo, yh = yhi;
            Action<double, bool> addX = (v, log) => { if (!d.IsHole(v) && (!log || v > 0)) { xl = Math.Min(xl, v); xh = Math.Max(xh, v); } };
            Action<double, bool> addY = (v, log) => { if (!d.IsHole(v) && (!log || v > 0)) { yl = Math.Min(yl, v); yh = Math.Max(yh, v); } };
            for (int s = 0; s < d.SeriesList.Count; s++)
            {
                ChartDataSeries ser = (ChartDataSeries)d.SeriesList[s];
                if (!Shown(ser)) continue;
                if (grp.ChartType == Chart2DTypeEnum.Histogram)
                {
                    double[][] h = HistogramOf(ser);
                    foreach (double b in h[0]) addX(b, xLog);
                    if (h[1].Length > 0) { addY(0, yLog); foreach (double c in h[1]) addY(c, yLog); }
                }
                else if (grp.ChartType == Chart2DTypeEnum.Bar)
                {
                    for (int p = 0; p < ser.Length; p++)
                    {
                        double x0, x1, y0, y1;
                        if (!BarData(gi, s, p, out x0, out x1, out y0, out y1)) continue;
                        double half = Bars[gi].Slot / 2, x = ser.XAt(p);
                        addX(x - half, xLog); addX(x + half, xLog);
                        addY(y0, yLog); addY(y1, yLog);
                    }
                }
                else
                {
                    for (int p = 0; p < ser.Length; p++)
                    {
                        double x = ser.XAt(p), y = ser.Y[p];
                        if (d.IsHole(x) || d.IsHole(y)) continue;
                        addX(x, xLog); addY(y, yLog);
                    }
                }
            }
            xlo = xl; xhi = xh; ylo = yl; yhi = yh;
        }

        // ---- axis scales -------------------------------------------------------------------

        private static double Nice(double raw)
        {
            if (!(raw > 0) || double.IsInfinity(raw)) return 1;
            double e = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double f = raw / e;
            return (f < 1.5 ? 1 : f < 3 ? 2 : f < 7 ? 5 : 10) * e;
        }

        private static AxisScale MakeScale(Axis a, double lo, double hi, bool exactEnds, double pixels, double pixelsPerTick)
        {
            AxisScale sc = new AxisScale { Log = a.IsLogarithmic, Reversed = a.Reversed };
            bool hasData = lo <= hi;
            if (sc.Log)
            {
                if (!hasData) { lo = 1; hi = 10; }
                double mn = a.AutoMin ? Math.Pow(10, Math.Floor(Math.Log10(lo))) : a.SetMin;
                double mx = a.AutoMax ? Math.Pow(10, Math.Ceiling(Math.Log10(hi))) : a.SetMax;
                if (!(mn > 0)) mn = mx > 0 ? mx / 10 : 1;
                if (!(mx > mn)) mx = mn * 10;
                sc.Min = mn; sc.Max = mx; sc.Major = 10; sc.Minor = a.AutoMinor ? 1 : a.SetMinor;
                for (double k = Math.Floor(Math.Log10(mn)); k <= Math.Ceiling(Math.Log10(mx)) && sc.MajorTicks.Count < 400; k++)
                {
                    double v = Math.Pow(10, k);
                    if (v >= mn * (1 - 1e-9) && v <= mx * (1 + 1e-9)) sc.MajorTicks.Add(v);
                    for (int m = 2; m <= 9; m++)
                    {
                        double w = m * v;
                        if (w > mn && w < mx) sc.MinorTicks.Add(w);
                    }
                }
            }
            else
            {
                if (!hasData) { lo = 0; hi = 10; }
                if (!a.AutoMin) lo = a.SetMin;
                if (!a.AutoMax) hi = a.SetMax;
                if (hi - lo <= Math.Abs(hi) * 1e-12)
                {
                    double pad = lo == 0 ? 1 : Math.Abs(lo) * 0.1;
                    if (a.AutoMin) lo -= pad;
                    if (a.AutoMax || hi <= lo) hi = lo + 2 * pad;
                }
                double target = Math.Max(2, Math.Min(12, pixels / pixelsPerTick));
                double step = !a.AutoMajor && a.SetMajor > 0 ? a.SetMajor : Nice((hi - lo) / target);
                // Labels closer than about 12 pixels would run into each other.
                double most = Math.Max(2, Math.Min(400, pixels / 12));
                while ((hi - lo) / step > most) step = Nice(step * 1.5);
                double mn = a.AutoMin && !exactEnds ? Math.Floor(lo / step + 1e-9) * step : lo;
                double mx = a.AutoMax && !exactEnds ? Math.Ceiling(hi / step - 1e-9) * step : hi;
                if (!(mx > mn)) mx = mn + step;
                sc.Min = mn; sc.Max = mx; sc.Major = step;
                sc.Minor = a.AutoMinor ? step / 5 : a.SetMinor;
                for (double t = Math.Ceiling(mn / step - 1e-9) * step; t <= mx + step * 1e-9 && sc.MajorTicks.Count < 500; t += step)
                    sc.MajorTicks.Add(Math.Abs(t) < step * 1e-9 ? 0 : t);
                if (sc.Minor > 0 && (mx - mn) / sc.Minor < 2000)
                    for (double t = Math.Ceiling(mn / sc.Minor - 1e-9) * sc.Minor; t <= mx + sc.Minor * 1e-9; t += sc.Minor)
                        sc.MinorTicks.Add(t);
            }
            if (a.AnnoMethod == AnnotationMethodEnum.ValueLabels)
            {
                foreach (ValueLabel vl in a.ValueLabels)
                    if (vl.NumericValue >= Math.Min(sc.Min, sc.Max) - 1e-9 * Math.Abs(sc.Max - sc.Min) && vl.NumericValue <= Math.Max(sc.Min, sc.Max) + 1e-9 * Math.Abs(sc.Max - sc.Min))
                        sc.Labels.Add(new KeyValuePair<double, string>(vl.NumericValue, vl.Text ?? ""));
            }
            else
            {
                string fmt = Format(sc);
                foreach (double t in sc.MajorTicks) sc.Labels.Add(new KeyValuePair<double, string>(t, t.ToString(fmt, CultureInfo.CurrentCulture)));
            }
            return sc;
        }

        private static string Format(AxisScale sc)
        {
            if (sc.Log) return "G6";
            double big = Math.Max(Math.Abs(sc.Min), Math.Abs(sc.Max));
            if (big >= 1e7 || (big > 0 && big < 1e-4)) return "0.###E+0";
            int d = 0;
            double st = sc.Major;
            while (d < 10 && Math.Abs(st * Math.Pow(10, d) - Math.Round(st * Math.Pow(10, d))) > 1e-6 * st * Math.Pow(10, d)) d++;
            return d == 0 ? "0" : "0." + new string('0', d);
        }

        private void Scales(Size plot)
        {
            double xlo = double.MaxValue, xhi = double.MinValue, ylo = double.MaxValue, yhi = double.MinValue;
            double y2lo = double.MaxValue, y2hi = double.MinValue;
            Area ar = chart.ChartArea;
            Extents(0, ref xlo, ref xhi, ref ylo, ref yhi, ar.AxisX.IsLogarithmic, ar.AxisY.IsLogarithmic);
            Extents(1, ref xlo, ref xhi, ref y2lo, ref y2hi, ar.AxisX.IsLogarithmic, ar.AxisY2.IsLogarithmic);
            Y2Used = y2lo <= y2hi;
            bool barX = chart.ChartGroups[0].ChartType == Chart2DTypeEnum.Bar || chart.ChartGroups[0].ChartType == Chart2DTypeEnum.Histogram;
            X = MakeScale(ar.AxisX, xlo, xhi, barX, plot.Width, 80);
            Y = MakeScale(ar.AxisY, ylo, yhi, false, plot.Height, 40);
            Y2 = Y2Used ? MakeScale(ar.AxisY2, y2lo, y2hi, false, plot.Height, 40) : MakeScale(ar.AxisY2, ylo, yhi, false, plot.Height, 40);
            if (!Y2Used && ar.AxisY2.AutoMin && ar.AxisY2.AutoMax) { Y2.Min = Y.Min; Y2.Max = Y.Max; }
        }

        // ---- layout ------------------------------------------------------------------------

        internal static SizeF LabelSize(Graphics g, string text, Font f, int rotation)
        {
            SizeF s = g.MeasureString(text ?? "", f);
            if (rotation == 0) return s;
            double r = rotation * Math.PI / 180;
            double c = Math.Abs(Math.Cos(r)), sn = Math.Abs(Math.Sin(r));
            return new SizeF((float)(s.Width * c + s.Height * sn), (float)(s.Width * sn + s.Height * c));
        }

        private float AxisDepth(Graphics g, Axis a, AxisScale sc, bool vertical, out float labelDepth)
        {
            labelDepth = 0;
            if (!a.Visible) return 0;
            float depth = 2;
            if (a.TickMajor == TickMarksEnum.Outside || a.TickMinor == TickMarksEnum.Outside) depth += 5;
            if (a.TickLabels != TickLabelsEnum.None)
            {
                foreach (var l in sc.Labels)
                {
                    SizeF s = LabelSize(g, l.Value, a.Font, a.AnnotationRotation);
                    labelDepth = Math.Max(labelDepth, vertical ? s.Width : s.Height);
                }
                depth += labelDepth + 2;
            }
            if (!string.IsNullOrEmpty(a.Text)) depth += g.MeasureString(a.Text, a.Font).Height + 2;
            return depth;
        }

        private void Compute(Graphics g)
        {
            Rectangle r = Client;
            int inset = chart.BorderStyle == System.Windows.Forms.BorderStyle.None ? 0 : chart.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D ? 2 : 1;
            Border cb = chart.Style.Border;
            if (cb.BorderStyle != BorderStyleEnum.None && cb.BorderStyle != BorderStyleEnum.Empty) inset += Math.Max(1, cb.Thickness);
            r.Inflate(-inset, -inset);

            Title h = chart.Header;
            if (h.Visible && !string.IsNullOrEmpty(h.Text))
            {
                SizeF s = g.MeasureString(h.Text, h.Style.Font, Math.Max(1, r.Width));
                HeaderRect = new Rectangle(r.X, r.Y, r.Width, (int)Math.Ceiling(s.Height) + 6);
                r.Y += HeaderRect.Height; r.Height -= HeaderRect.Height;
            }

            Legend lg = chart.Legend;
            if (lg.Visible)
            {
                for (int gi = 0; gi < chart.ChartGroups.Count; gi++)
                    foreach (ChartDataSeries s in chart.ChartGroups[gi].ChartData.SeriesList)
                        if (s.LegendEntry && Shown(s) && !string.IsNullOrEmpty(s.Label)) LegendSeries.Add(s);
                Font f = lg.Style.Font;
                float rowH = Math.Max(g.MeasureString("Ag", f).Height, 12) + 2;
                bool horizontal = lg.Compass == CompassEnum.North || lg.Compass == CompassEnum.South;
                float titleH = string.IsNullOrEmpty(lg.Text) ? 0 : g.MeasureString(lg.Text, f).Height + 2;
                float w = string.IsNullOrEmpty(lg.Text) ? 0 : g.MeasureString(lg.Text, f).Width;
                float sum = 0;
                foreach (ChartDataSeries s in LegendSeries)
                {
                    float ew = 24 + g.MeasureString(s.Label, f).Width;
                    w = Math.Max(w, ew); sum += ew + 8;
                }
                if (LegendSeries.Count > 0 || titleH > 0)
                {
                    int lw = (int)Math.Ceiling((horizontal ? Math.Max(w, sum) : w) + 8);
                    int lh = (int)Math.Ceiling(titleH + (horizontal ? rowH : rowH * LegendSeries.Count) + 6);
                    lw = Math.Min(lw, r.Width); lh = Math.Min(lh, r.Height);
                    switch (lg.Compass)
                    {
                        case CompassEnum.West: LegendRect = new Rectangle(r.X + 2, r.Y + (r.Height - lh) / 2, lw, lh); r.X += lw + 4; r.Width -= lw + 4; break;
                        case CompassEnum.North: LegendRect = new Rectangle(r.X + (r.Width - lw) / 2, r.Y + 2, lw, lh); r.Y += lh + 4; r.Height -= lh + 4; break;
                        case CompassEnum.South: LegendRect = new Rectangle(r.X + (r.Width - lw) / 2, r.Bottom - lh - 2, lw, lh); r.Height -= lh + 4; break;
                        default: LegendRect = new Rectangle(r.Right - lw - 2, r.Y + (r.Height - lh) / 2, lw, lh); r.Width -= lw + 4; break;
                    }
                }
            }

            Area = r;
            Area ar = chart.ChartArea;
            Rectangle inner = r;
            Border ab = ar.Style.Border;
            if (ab.BorderStyle != BorderStyleEnum.None && ab.BorderStyle != BorderStyleEnum.Empty) inner.Inflate(-Math.Max(1, ab.Thickness), -Math.Max(1, ab.Thickness));

            for (int gi = 0; gi < 2; gi++) PrepareBars(gi);

            // Two passes: the tick count depends on the plot size, the margins on the tick labels.
            Size guess = new Size(Math.Max(1, inner.Width - 80), Math.Max(1, inner.Height - 60));
            Rectangle plot = inner;
            for (int pass = 0; pass < 2; pass++)
            {
                Scales(pass == 0 ? guess : plot.Size);
                float dl, d2l, dxl;
                float dy = AxisDepth(g, ar.AxisY, Y, true, out dl);
                float dy2 = AxisDepth(g, ar.AxisY2, Y2, true, out d2l);
                float dx = AxisDepth(g, ar.AxisX, X, false, out dxl);
                float left = 0, right = 0, top = 0, bottom = 0;
                if (ar.AxisY.Compass == CompassEnum.East) right += dy; else left += dy;
                if (ar.AxisY2.Compass == CompassEnum.West) left += dy2; else right += dy2;
                if (ar.AxisX.Compass == CompassEnum.North) top += dx; else bottom += dx;
                float fh = g.MeasureString("0", ar.AxisX.Font).Height;
                float lastW = 0;
                if (ar.AxisX.Visible && X.Labels.Count > 0) lastW = LabelSize(g, X.Labels[X.Labels.Count - 1].Value, ar.AxisX.Font, ar.AxisX.AnnotationRotation).Width / 2;
                left = Math.Max(left, 10); right = Math.Max(right, Math.Max(10, lastW + 2));
                top = Math.Max(top, Math.Max(10, fh / 2 + 2)); bottom = Math.Max(bottom, 10);
                plot = Rectangle.FromLTRB(inner.Left + (int)Math.Ceiling(left), inner.Top + (int)Math.Ceiling(top),
                    inner.Right - (int)Math.Ceiling(right), inner.Bottom - (int)Math.Ceiling(bottom));
                if (plot.Width < 1) plot.Width = 1;
                if (plot.Height < 1) plot.Height = 1;
            }
            Plot = plot;
            Valid = Client.Width > 0 && Client.Height > 0;

            XBand = ar.AxisX.Compass == CompassEnum.North ? Rectangle.FromLTRB(plot.Left, inner.Top, plot.Right, plot.Top) : Rectangle.FromLTRB(plot.Left, plot.Bottom, plot.Right, inner.Bottom);
            YBand = ar.AxisY.Compass == CompassEnum.East ? Rectangle.FromLTRB(plot.Right, plot.Top, inner.Right, plot.Bottom) : Rectangle.FromLTRB(inner.Left, plot.Top, plot.Left, plot.Bottom);
            Y2Band = (ar.AxisY2.Visible ? (ar.AxisY2.Compass == CompassEnum.West ? Rectangle.FromLTRB(inner.Left, plot.Top, plot.Left, plot.Bottom) : Rectangle.FromLTRB(plot.Right, plot.Top, inner.Right, plot.Bottom)) : Rectangle.Empty);
        }

        // ---- mapping -----------------------------------------------------------------------

        private AxisScale YOf(int gi) { return gi == 1 ? Y2 : Y; }

        public PointF ToPixel(int gi, double x, double y)
        {
            return new PointF((float)(Plot.Left + X.Frac(x) * Plot.Width), (float)(Plot.Bottom - YOf(gi).Frac(y) * Plot.Height));
        }

        public void ToData(int gi, double px, double py, out double x, out double y)
        {
            x = X.FromFrac((px - Plot.Left) / Plot.Width);
            y = YOf(gi).FromFrac((Plot.Bottom - py) / Plot.Height);
        }

        /// <summary>Pixel rectangle of a bar or histogram column.</summary>
        public bool ColumnRect(int gi, int s, int p, out RectangleF rect)
        {
            rect = RectangleF.Empty;
            ChartGroup grp = chart.ChartGroups[gi];
            double x0, x1, y0, y1;
            if (grp.ChartType == Chart2DTypeEnum.Histogram)
            {
                ChartDataSeries ser = (ChartDataSeries)grp.ChartData.SeriesList[s];
                double[][] h = HistogramOf(ser);
                if (p < 0 || p >= h[1].Length) return false;
                x0 = h[0][p]; x1 = h[0][p + 1]; y0 = 0; y1 = h[1][p];
            }
            else if (!BarData(gi, s, p, out x0, out x1, out y0, out y1)) return false;
            AxisScale ys = YOf(gi);
            if (ys.Log && y0 <= 0) y0 = ys.Min;
            PointF a = ToPixel(gi, x0, y0), b = ToPixel(gi, x1, y1);
            rect = RectangleF.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
            return true;
        }

        private static bool Columns(ChartGroup g) { return g.ChartType == Chart2DTypeEnum.Bar || g.ChartType == Chart2DTypeEnum.Histogram; }

        /// <summary>Where a data point is drawn: the point itself, or the value end of its bar or column.</summary>
        public bool PointPixel(int gi, int s, int p, out PointF pt)
        {
            pt = PointF.Empty;
            ChartGroup grp = chart.ChartGroups[gi];
            ChartData d = grp.ChartData;
            if (s < 0 || s >= d.SeriesList.Count) return false;
            if (Columns(grp))
            {
                RectangleF r;
                if (!ColumnRect(gi, s, p, out r)) return false;
                ChartDataSeries ser = (ChartDataSeries)d.SeriesList[s];
                bool down = grp.ChartType == Chart2DTypeEnum.Bar && ser.Y[p] < 0 != YOf(gi).Reversed;
                pt = new PointF(r.X + r.Width / 2, down ? r.Bottom : r.Top);
                return true;
            }
            ChartDataSeries sr = (ChartDataSeries)d.SeriesList[s];
            if (p < 0 || p >= sr.Length) return false;
            double x = sr.XAt(p), y = sr.Y[p];
            if (d.IsHole(x) || d.IsHole(y)) return false;
            pt = ToPixel(gi, x, y);
            return true;
        }

        private static double SegDist(PointF a, PointF b, double x, double y)
        {
            double vx = b.X - a.X, vy = b.Y - a.Y, l2 = vx * vx + vy * vy;
            double t = l2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - a.X) * vx + (y - a.Y) * vy) / l2));
            double px = a.X + t * vx - x, py = a.Y + t * vy - y;
            return Math.Sqrt(px * px + py * py);
        }

        /// <summary>
        /// The data point nearest to a pixel. XandYCoord: straight distance; XCoord: horizontal
        /// distance; YCoord: among the points nearest in x, the one nearest in y (distance in y).
        /// Bars and columns count as their rectangles (distance 0 inside). Lines: distance to the
        /// segments, giving the nearer end point.
        /// </summary>
        public bool Nearest(int gi, int cx, int cy, CoordinateFocusEnum focus, int onlySeries, bool lines,
            ref int series, ref int point, ref int distance)
        {
            ChartGroup grp = chart.ChartGroups[gi];
            ChartData d = grp.ChartData;
            bool cols = Columns(grp);
            double best1 = double.MaxValue, best2 = double.MaxValue, bestDist = 0;
            int bs = -1, bp = -1;
            for (int s = 0; s < d.SeriesList.Count; s++)
            {
                if (onlySeries >= 0 && s != onlySeries) continue;
                ChartDataSeries ser = (ChartDataSeries)d.SeriesList[s];
                if (!Shown(ser)) continue;
                int n = cols && grp.ChartType == Chart2DTypeEnum.Histogram ? HistogramOf(ser)[1].Length : ser.Length;
                PointF prev = PointF.Empty; int prevP = -1;
                for (int p = 0; p < n; p++)
                {
                    double dx, dy, dist;
                    if (cols)
                    {
                        RectangleF r;
                        if (!ColumnRect(gi, s, p, out r)) continue;
                        dx = Math.Max(0, Math.Max(r.Left - cx, cx - r.Right));
                        dy = Math.Max(0, Math.Max(r.Top - cy, cy - r.Bottom));
                    }
                    else
                    {
                        PointF pt;
                        if (!PointPixel(gi, s, p, out pt)) { prevP = -1; continue; }
                        if (lines)
                        {
                            if (prevP >= 0)
                            {
                                dist = SegDist(prev, pt, cx, cy);
                                if (dist < best1)
                                {
                                    double da = Math.Abs(prev.X - cx) + Math.Abs(prev.Y - cy), db = Math.Abs(pt.X - cx) + Math.Abs(pt.Y - cy);
                                    best1 = dist; bestDist = dist; bs = s; bp = da <= db ? prevP : p;
                                }
                            }
                            prev = pt; prevP = p;
                            continue;
                        }
                        dx = Math.Abs(pt.X - cx); dy = Math.Abs(pt.Y - cy);
                    }
                    double k1, k2;
                    if (focus == CoordinateFocusEnum.XCoord) { k1 = dx; k2 = dy; dist = dx; }
                    else if (focus == CoordinateFocusEnum.YCoord) { k1 = Math.Round(dx); k2 = dy; dist = dy; }
                    else { k1 = Math.Sqrt(dx * dx + dy * dy); k2 = 0; dist = k1; }
                    if (k1 < best1 || (k1 == best1 && k2 < best2))
                    {
                        best1 = k1; best2 = k2; bestDist = dist; bs = s; bp = p;
                    }
                }
            }
            if (bs < 0) return false;
            series = bs; point = bp; distance = (int)Math.Round(bestDist);
            return true;
        }

        public ChartRegionEnum Region(int x, int y)
        {
            Point p = new Point(x, y);
            if (HeaderRect.Contains(p)) return ChartRegionEnum.Header;
            if (LegendRect.Contains(p)) return ChartRegionEnum.Legend;
            if (Plot.Contains(p)) return ChartRegionEnum.PlotArea;
            if (XBand.Contains(p)) return ChartRegionEnum.AxisX;
            if (YBand.Contains(p)) return ChartRegionEnum.AxisY;
            if (Y2Band.Contains(p)) return ChartRegionEnum.AxisY2;
            if (Area.Contains(p)) return ChartRegionEnum.ChartArea;
            return ChartRegionEnum.Nowhere;
        }
    }
}
