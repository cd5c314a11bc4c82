// Stand-in for the commercial ComponentOne 2-D chart, C1.Win.C1Chart (not available here):
// chart groups, their data, series, data arrays and the per-series and per-point styles.
using System;
using System.Collections;
using System.Drawing;

namespace C1.Win.C1Chart
{
    public class ChartLineStyle : ChartObject
    {
        private LinePatternEnum? pattern;
        private int? thickness;
        private Color? color;
        public LinePatternEnum Pattern { get { return pattern ?? LinePatternEnum.Solid; } set { pattern = value; Changed(); } }
        public int Thickness { get { return thickness ?? 1; } set { thickness = value; Changed(); } }
        public Color Color { get { return color ?? Color.Empty; } set { color = value; Changed(); } }

        /// <summary>This style's own values over those of <paramref name="b"/>.</summary>
        internal ChartLineStyle Over(ChartLineStyle b)
        {
            return new ChartLineStyle { pattern = pattern ?? b.Pattern, thickness = thickness ?? b.Thickness, color = color ?? b.Color };
        }
    }

    public class ChartSymbolStyle : ChartObject
    {
        private SymbolShapeEnum? shape;
        private int? size, outlineWidth;
        private Color? color, outlineColor;
        public SymbolShapeEnum Shape { get { return shape ?? SymbolShapeEnum.Box; } set { shape = value; Changed(); } }
        public int Size { get { return size ?? 5; } set { size = value; Changed(); } }
        public Color Color { get { return color ?? Color.Empty; } set { color = value; Changed(); } }
        public Color OutlineColor { get { return outlineColor ?? Color.Empty; } set { outlineColor = value; Changed(); } }
        public int OutlineWidth { get { return outlineWidth ?? 1; } set { outlineWidth = value; Changed(); } }

        internal ChartSymbolStyle Over(ChartSymbolStyle b)
        {
            return new ChartSymbolStyle
            {
                shape = shape ?? b.Shape, size = size ?? b.Size, color = color ?? b.Color,
                outlineColor = outlineColor ?? b.OutlineColor, outlineWidth = outlineWidth ?? b.OutlineWidth
            };
        }
    }

    public class ChartFillStyle : ChartObject
    {
        private Color? color1, color2;
        private FillTypeEnum? fillType;
        private int? outlineThickness, alpha;
        private HatchStyleEnum? hatchStyle;
        public Color Color1 { get { return color1 ?? Color.Empty; } set { color1 = value; Changed(); } }
        public Color Color2 { get { return color2 ?? Color.White; } set { color2 = value; Changed(); } }
        public FillTypeEnum FillType { get { return fillType ?? FillTypeEnum.Solid; } set { fillType = value; Changed(); } }
        public int OutlineThickness { get { return outlineThickness ?? 1; } set { outlineThickness = value; Changed(); } }
        /// <summary>Opacity of the fill colours, 0 (clear) to 255 (opaque).</summary>
        public int Alpha { get { return alpha ?? 255; } set { alpha = value; Changed(); } }
        public HatchStyleEnum HatchStyle { get { return hatchStyle ?? HatchStyleEnum.DiagonalCross; } set { hatchStyle = value; Changed(); } }

        internal ChartFillStyle Over(ChartFillStyle b)
        {
            return new ChartFillStyle
            {
                color1 = color1 ?? b.Color1, color2 = color2 ?? b.Color2, fillType = fillType ?? b.FillType,
                outlineThickness = outlineThickness ?? b.OutlineThickness, alpha = alpha ?? b.Alpha, hatchStyle = hatchStyle ?? b.HatchStyle
            };
        }
    }

    public class ChartDataArrayStatistics
    {
        private readonly ChartDataArray array;
        internal ChartDataArrayStatistics(ChartDataArray a) { array = a; }
        public double Mean { get { double m, v; array.Moments(out m, out v); return m; } }
        /// <summary>Sample variance (divisor n - 1) of the values that are not holes.</summary>
        public double Variance { get { double m, v; array.Moments(out m, out v); return v; } }
        public double StdDev { get { return Math.Sqrt(Variance); } }
    }

    /// <summary>A resizable array of doubles (X, Y, Y1 of a series, histogram results).</summary>
    public class ChartDataArray : ChartObject
    {
        private double[] values = new double[0];
        private int count;

        public ChartDataArray() { Statistics = new ChartDataArrayStatistics(this); }

        public ChartDataArrayStatistics Statistics { get; private set; }

        public int Length
        {
            get { return count; }
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException("value");
                if (value > values.Length) Array.Resize(ref values, Math.Max(value, values.Length * 2));
                for (int i = count; i < value; i++) values[i] = 0;
                count = value;
                Changed();
            }
        }

        public double this[int index]
        {
            get { if (index < 0 || index >= count) throw new IndexOutOfRangeException(); return values[index]; }
            set { if (index < 0 || index >= count) throw new IndexOutOfRangeException(); values[index] = value; Changed(); }
        }

        public void Add(double value)
        {
            if (count == values.Length) Array.Resize(ref values, Math.Max(4, values.Length * 2));
            values[count++] = value;
            Changed();
        }

        /// <summary>Replaces the contents by the elements of an array or list of numbers.</summary>
        public void CopyDataIn(object data)
        {
            var list = new System.Collections.Generic.List<double>();
            IEnumerable e = data as IEnumerable;
            if (e != null)
                foreach (object o in e)
                    list.Add(o == null || o is DBNull ? double.NaN : Convert.ToDouble(o));
            else if (data != null)
                list.Add(Convert.ToDouble(data));
            values = list.ToArray();
            count = values.Length;
            Changed();
        }

        internal double[] ToArray()
        {
            double[] r = new double[count];
            Array.Copy(values, r, count);
            return r;
        }

        internal void Moments(out double mean, out double variance)
        {
            ChartData d = FindData();
            double s = 0, ss = 0; int n = 0;
            for (int i = 0; i < count; i++)
            {
                double v = values[i];
                if (d != null ? d.IsHole(v) : double.IsNaN(v)) continue;
                s += v; n++;
            }
            mean = n > 0 ? s / n : 0;
            for (int i = 0; i < count; i++)
            {
                double v = values[i];
                if (d != null ? d.IsHole(v) : double.IsNaN(v)) continue;
                ss += (v - mean) * (v - mean);
            }
            variance = n > 1 ? ss / (n - 1) : 0;
        }

        private ChartData FindData()
        {
            for (ChartObject o = parentObject; o != null; o = o.parentObject)
                if (o is ChartData) return (ChartData)o;
            return null;
        }
    }

    /// <summary>Text shown beside each point of a series; the template may hold {#XVAL}, {#YVAL}, {#Y1VAL}, {#TEXT}.</summary>
    public class DataLabel : ChartObject
    {
        private bool visible;
        private LabelCompassEnum compass = LabelCompassEnum.North;
        private double filter;
        private string text = "";
        public DataLabel() { Style = Own(new Style()); }
        public Style Style { get; private set; }
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }
        public LabelCompassEnum Compass { get { return compass; } set { compass = value; Changed(); } }
        /// <summary>Every how many points a label is shown (1 or less: every point).</summary>
        public double Filter { get { return filter; } set { filter = value; Changed(); } }
        public string Text { get { return text; } set { text = value; Changed(); } }
    }

    /// <summary>Histogram of a series: its Y values are the samples; with Bounds its X values are the interval edges.</summary>
    public class ChartHistogram : ChartObject
    {
        private DisplayTypeEnum displayType;
        private IntervalMethodEnum method = IntervalMethodEnum.Automatic;
        public DisplayTypeEnum DisplayType { get { return displayType; } set { displayType = value; Changed(); } }
        public IntervalMethodEnum IntervalCreationMethod { get { return method; } set { method = value; Changed(); } }

        public ChartDataArray IntervalBounds { get { double[] b, c; Compute(out b, out c); return Wrap(b); } }
        public ChartDataArray IntervalCounts { get { double[] b, c; Compute(out b, out c); return Wrap(c); } }

        private static ChartDataArray Wrap(double[] v)
        {
            ChartDataArray a = new ChartDataArray();
            a.CopyDataIn(v);
            return a;
        }

        /// <summary>Interval edges and the number of samples in each [edge i, edge i+1).</summary>
        internal void Compute(out double[] bounds, out double[] counts)
        {
            ChartDataSeries s = (ChartDataSeries)parentObject;
            ChartData d = s.parentObject as ChartData;
            double[] y = s.Y.ToArray();
            var samples = new System.Collections.Generic.List<double>();
            foreach (double v in y) if (d == null ? !double.IsNaN(v) : !d.IsHole(v)) samples.Add(v);
            if (method == IntervalMethodEnum.Bounds && s.X.Length >= 2)
                bounds = s.X.ToArray();
            else
            {
                double lo = 0, hi = 1;
                if (samples.Count > 0) { lo = double.MaxValue; hi = double.MinValue; foreach (double v in samples) { lo = Math.Min(lo, v); hi = Math.Max(hi, v); } }
                if (hi <= lo) hi = lo + 1;
                int n = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(samples.Count)));
                bounds = new double[n + 1];
                for (int i = 0; i <= n; i++) bounds[i] = lo + (hi - lo) * i / n;
                bounds[n] = hi + (hi - lo) * 1e-9;
            }
            counts = new double[Math.Max(0, bounds.Length - 1)];
            foreach (double v in samples)
                for (int i = 0; i < counts.Length; i++)
                    if (v >= bounds[i] && v < bounds[i + 1]) { counts[i]++; break; }
        }
    }

    /// <summary>One data series: X, Y (and Y1 for labels), how it is drawn and its legend text.</summary>
    public class ChartDataSeries : ChartObject
    {
        private bool legendEntry = true;
        private string label = "";
        private PlotFilterMethodEnum plotFilterMethod;
        private double plotFilter;
        private SeriesDisplayEnum display;
        private FitTypeEnum fitType;
        private object tag;

        public ChartDataSeries()
        {
            X = Own(new ChartDataArray());
            Y = Own(new ChartDataArray());
            Y1 = Own(new ChartDataArray());
            SymbolStyle = Own(new ChartSymbolStyle());
            LineStyle = Own(new ChartLineStyle());
            FillStyle = Own(new ChartFillStyle());
            DataLabel = Own(new DataLabel());
            Histogram = Own(new ChartHistogram());
        }

        public ChartDataArray X { get; private set; }
        public ChartDataArray Y { get; private set; }
        public ChartDataArray Y1 { get; private set; }
        public ChartSymbolStyle SymbolStyle { get; private set; }
        public ChartLineStyle LineStyle { get; private set; }
        public ChartFillStyle FillStyle { get; private set; }
        public DataLabel DataLabel { get; private set; }
        public ChartHistogram Histogram { get; private set; }
        public bool LegendEntry { get { return legendEntry; } set { legendEntry = value; Changed(); } }
        public string Label { get { return label; } set { label = value; Changed(); } }
        /// <summary>Thinning of dense series; kept, the stand-in draws every point.</summary>
        public PlotFilterMethodEnum PlotFilterMethod { get { return plotFilterMethod; } set { plotFilterMethod = value; Changed(); } }
        public double PlotFilter { get { return plotFilter; } set { plotFilter = value; Changed(); } }
        public SeriesDisplayEnum Display { get { return display; } set { display = value; Changed(); } }
        public FitTypeEnum FitType { get { return fitType; } set { fitType = value; Changed(); } }
        public object Tag { get { return tag; } set { tag = value; } }

        /// <summary>Number of points: the Y values (X defaults to the point index where missing).</summary>
        public int Length { get { return Y.Length; } }

        /// <summary>One entry per point.</summary>
        public ChartDataArray PointData { get { ChartDataArray a = new ChartDataArray(); a.CopyDataIn(Y.ToArray()); return a; } }

        public double MinY { get { double lo, hi; YRange(out lo, out hi); return lo; } }
        public double MaxY { get { double lo, hi; YRange(out lo, out hi); return hi; } }

        private void YRange(out double lo, out double hi)
        {
            ChartData d = parentObject as ChartData;
            lo = double.MaxValue; hi = double.MinValue;
            for (int i = 0; i < Y.Length; i++)
            {
                double v = Y[i];
                if (d != null ? d.IsHole(v) : double.IsNaN(v)) continue;
                lo = Math.Min(lo, v); hi = Math.Max(hi, v);
            }
            if (lo > hi) lo = hi = 0;
        }

        internal double XAt(int i) { return i < X.Length ? X[i] : i; }

        internal void AssignDefaultColors(int index)
        {
            Color c = C1Chart.Palette[index % C1Chart.Palette.Length];
            if (LineStyle.Color.IsEmpty) LineStyle.Color = c;
            if (SymbolStyle.Color.IsEmpty) SymbolStyle.Color = c;
            if (SymbolStyle.OutlineColor.IsEmpty) SymbolStyle.OutlineColor = c;
            if (FillStyle.Color1.IsEmpty) FillStyle.Color1 = c;
        }
    }

    public class ChartDataSeriesCollection : CollectionBase
    {
        private readonly ChartData owner;
        internal ChartDataSeriesCollection(ChartData owner) { this.owner = owner; }

        /// <summary>
        /// The series at <paramref name="index"/>. Series the program reads before adding them
        /// (those a designer file would have made) are created empty on first reading.
        /// </summary>
        public ChartDataSeries this[int index]
        {
            get
            {
                if (index < 0) throw new ArgumentOutOfRangeException("index");
                while (index >= Count) AddNewSeries();
                return (ChartDataSeries)List[index];
            }
        }

        public ChartDataSeries AddNewSeries()
        {
            ChartDataSeries s = new ChartDataSeries();
            List.Add(s);
            return s;
        }

        public int Add(ChartDataSeries series) { return List.Add(series); }

        public int IndexOf(ChartDataSeries series) { return List.IndexOf(series); }

        protected override void OnInsertComplete(int index, object value)
        {
            ChartDataSeries s = (ChartDataSeries)value;
            s.parentObject = owner;
            s.AssignDefaultColors(index);
            owner.Changed();
        }
        protected override void OnRemoveComplete(int index, object value) { ((ChartDataSeries)value).parentObject = null; owner.Changed(); }
        protected override void OnClearComplete() { owner.Changed(); }
        protected override void OnSetComplete(int index, object oldValue, object newValue) { ((ChartDataSeries)newValue).parentObject = owner; owner.Changed(); }
    }

    /// <summary>Style of chosen points: SeriesIndex/PointIndex pick them (-1 = every one); unset values come from the series.</summary>
    public class PointStyle : ChartObject
    {
        private int seriesIndex = -1, pointIndex = -1;
        public PointStyle()
        {
            FillStyle = Own(new ChartFillStyle());
            SymbolStyle = Own(new ChartSymbolStyle());
            LineStyle = Own(new ChartLineStyle());
        }
        public ChartFillStyle FillStyle { get; private set; }
        public ChartSymbolStyle SymbolStyle { get; private set; }
        public ChartLineStyle LineStyle { get; private set; }
        public int SeriesIndex { get { return seriesIndex; } set { seriesIndex = value; Changed(); } }
        public int PointIndex { get { return pointIndex; } set { pointIndex = value; Changed(); } }
        internal bool Applies(int s, int p) { return (seriesIndex < 0 || seriesIndex == s) && (pointIndex < 0 || pointIndex == p); }
    }

    public class PointStyleCollection : CollectionBase
    {
        private readonly ChartData owner;
        internal PointStyleCollection(ChartData owner) { this.owner = owner; }
        public PointStyle this[int index] { get { return (PointStyle)List[index]; } }
        public PointStyle AddNewPointStyle()
        {
            PointStyle p = new PointStyle();
            List.Add(p);
            return p;
        }
        protected override void OnInsertComplete(int index, object value) { ((PointStyle)value).parentObject = owner; owner.Changed(); }
        protected override void OnRemoveComplete(int index, object value) { owner.Changed(); }
        protected override void OnClearComplete() { owner.Changed(); }

        /// <summary>The last point style that picks this point, or null.</summary>
        internal PointStyle Find(int s, int p)
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                PointStyle ps = (PointStyle)List[i];
                if (ps.Applies(s, p)) return ps;
            }
            return null;
        }
    }

    /// <summary>Trend lines of a group; the program only clears them.</summary>
    public class TrendsCollection : CollectionBase
    {
    }

    public class ChartData : ChartObject
    {
        public ChartData()
        {
            SeriesList = new ChartDataSeriesCollection(this);
            PointStylesList = new PointStyleCollection(this);
            TrendsList = new TrendsCollection();
        }
        public ChartDataSeriesCollection SeriesList { get; private set; }
        public PointStyleCollection PointStylesList { get; private set; }
        public TrendsCollection TrendsList { get; private set; }

        /// <summary>The value that marks a missing point: such points are not drawn and break lines.</summary>
        public double Hole { get { return hole; } set { hole = value; Changed(); } }
        private double hole = double.MaxValue;

        internal bool IsHole(double v)
        {
            return v == Hole || double.IsNaN(v) || double.IsInfinity(v) || (float)v == (float)Hole;
        }
    }

    public class NormalCurve : ChartObject
    {
        private bool visible;
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }
    }

    public class ChartGroupHistogram : ChartObject
    {
        public ChartGroupHistogram() { NormalDisplay = Own(new NormalCurve()); }
        /// <summary>The normal curve over a histogram; kept, the stand-in does not draw it.</summary>
        public NormalCurve NormalDisplay { get; private set; }
    }

    /// <summary>
    /// A group of series sharing a chart type; group 0 uses AxisY, group 1 AxisY2. The coordinate
    /// methods convert between pixels of the chart control and data, exactly as the chart draws.
    /// </summary>
    public class ChartGroup : ChartObject
    {
        internal readonly int Index;
        private Chart2DTypeEnum chartType;
        private bool stacked;

        internal ChartGroup(int index)
        {
            Index = index;
            ChartData = Own(new ChartData());
            Histogram = Own(new ChartGroupHistogram());
        }

        public ChartData ChartData { get; private set; }
        public ChartGroupHistogram Histogram { get; private set; }
        public Chart2DTypeEnum ChartType { get { return chartType; } set { chartType = value; Changed(); } }
        public bool Stacked { get { return stacked; } set { stacked = value; Changed(); } }

        private ChartLayout L { get { C1Chart c = Chart; return c == null ? null : c.Layout; } }

        public bool DataCoordToCoord(double x, double y, ref int cx, ref int cy)
        {
            float fx = 0, fy = 0;
            bool ok = DataCoordToCoord(x, y, ref fx, ref fy);
            cx = (int)Math.Round(fx); cy = (int)Math.Round(fy);
            return ok;
        }

        public bool DataCoordToCoord(double x, double y, ref float cx, ref float cy)
        {
            ChartLayout l = L;
            if (l == null || !l.Valid) return false;
            PointF p = l.ToPixel(Index, x, y);
            cx = p.X; cy = p.Y;
            return true;
        }

        public bool CoordToDataCoord(int cx, int cy, ref double x, ref double y)
        {
            ChartLayout l = L;
            if (l == null || !l.Valid) return false;
            l.ToData(Index, cx, cy, out x, out y);
            return true;
        }

        public bool CoordToDataCoord(int cx, int cy, ref float x, ref float y)
        {
            double dx = 0, dy = 0;
            bool ok = CoordToDataCoord(cx, cy, ref dx, ref dy);
            x = (float)dx; y = (float)dy;
            return ok;
        }

        public bool DataIndexToCoord(int series, int point, ref int cx, ref int cy)
        {
            ChartLayout l = L;
            PointF p;
            if (l == null || !l.Valid || !l.PointPixel(Index, series, point, out p)) return false;
            cx = (int)Math.Round(p.X); cy = (int)Math.Round(p.Y);
            return true;
        }

        public bool CoordToDataIndex(int cx, int cy, CoordinateFocusEnum focus, ref int series, ref int point, ref int distance)
        {
            ChartLayout l = L;
            return l != null && l.Valid && l.Nearest(Index, cx, cy, focus, -1, false, ref series, ref point, ref distance);
        }

        public bool CoordToPointIndex(int cx, int cy, PlotElementEnum element, int series, ref int point, ref int distance)
        {
            ChartLayout l = L;
            int s = series;
            return l != null && l.Valid && l.Nearest(Index, cx, cy, CoordinateFocusEnum.XandYCoord, series, element == PlotElementEnum.Lines, ref s, ref point, ref distance);
        }

        public bool CoordToSeriesIndex(int cx, int cy, PlotElementEnum element, ref int series, ref int distance)
        {
            ChartLayout l = L;
            int p = 0;
            return l != null && l.Valid && l.Nearest(Index, cx, cy, CoordinateFocusEnum.XandYCoord, -1, element == PlotElementEnum.Lines, ref series, ref p, ref distance);
        }
    }

    public class ChartGroups : ChartObject
    {
        private readonly ChartGroup[] groups;
        public ChartGroups() { groups = new[] { Own(new ChartGroup(0)), Own(new ChartGroup(1)) }; }
        public ChartGroup this[int index] { get { return groups[index]; } }
        public ChartGroup Group0 { get { return groups[0]; } }
        public ChartGroup Group1 { get { return groups[1]; } }
        internal int Count { get { return groups.Length; } }
    }
}
