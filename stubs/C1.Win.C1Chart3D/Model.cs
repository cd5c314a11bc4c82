// Stand-in for the commercial ComponentOne 3-D chart (C1.Win.C1Chart3D), not available here:
// the settings and data objects the chart holds, with only the members the program uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.C1Chart3D
{
    public class Chart3DRounding { public int All { get; set; } }

    public class Chart3DBorder
    {
        public BorderStyleEnum BorderStyle { get; set; }
        public Chart3DRounding Rounding { get; } = new Chart3DRounding();
    }

    public class Chart3DSymbolStyle
    {
        public Color Color { get; set; } = Color.Empty;
        public SymbolShapeEnum Shape { get; set; } = SymbolShapeEnum.Circles;
        public int Size { get; set; } = 5;
    }

    public class Chart3DStyle
    {
        public Chart3DBorder Border { get; } = new Chart3DBorder();
        public Chart3DSymbolStyle SymbolStyle { get; } = new Chart3DSymbolStyle();
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Black;
        public Font Font { get; set; } = new Font("Arial", 9f);
        public AlignHorzEnum HorizontalAlignment { get; set; } = AlignHorzEnum.Center;
        public AlignVertEnum VerticalAlignment { get; set; }
    }

    public class Chart3DTitle
    {
        public Chart3DStyle Style { get; } = new Chart3DStyle();
        public string Text { get; set; } = "";
        public bool Visible { get; set; } = true;
    }

    public class Chart3DLegend { public bool Visible { get; set; } }

    public class Action { public bool Enabled { get; set; } = true; }

    public class Chart3DActionsCollection
    {
        readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();
        public Action this[string name]
        {
            get
            {
                Action a;
                if (!actions.TryGetValue(name, out a)) actions[name] = a = new Action();
                return a;
            }
        }
    }

    public class Chart3DInteraction
    {
        public bool Enabled { get; set; }
        public Chart3DActionsCollection Actions { get; } = new Chart3DActionsCollection();
    }

    public class Chart3DView
    {
        public View3DEnum View3D { get; set; } = View3DEnum.Box;
        public PreviewMethodEnum PreviewMethod { get; set; }
        public double RotationX { get; set; } = 60;
        public double RotationY { get; set; }
        public double RotationZ { get; set; } = 30;
        public bool Boxed { get; set; } = true;
        public bool AutoFit { get; set; } = true;
        public double XScale { get; set; } = 1;
        public double YScale { get; set; } = 1;
    }

    public class Chart3DValueLabel
    {
        public double Value { get; set; }
        public string Text { get; set; }
    }

    public class Chart3DValueLabelsCollection
    {
        readonly List<Chart3DValueLabel> list = new List<Chart3DValueLabel>();
        public Chart3DValueLabel this[int i] { get { return list[i]; } }
        public int Count { get { return list.Count; } }
        public void Clear() { list.Clear(); }
        public Chart3DValueLabel Add(double value, string text)
        {
            Chart3DValueLabel v = new Chart3DValueLabel { Value = value, Text = text };
            list.Add(v);
            return v;
        }
    }

    /// <summary>One of the three axes. With the Auto flags on, Min, Max and UnitMajor follow the data.</summary>
    public class Chart3DAxis
    {
        readonly C1Chart3D chart;
        readonly int dim;
        double min, max;

        internal Chart3DAxis(C1Chart3D chart, int dim) { this.chart = chart; this.dim = dim; }

        public bool AutoMin { get; set; } = true;
        public bool AutoMax { get; set; } = true;
        public bool AutoMajor { get; set; } = true;
        public bool AutoMinor { get; set; } = true;
        public double Min
        {
            get { return AutoMin ? AutoRange(true) : min; }
            set { min = value; AutoMin = false; }
        }
        public double Max
        {
            get { return AutoMax ? AutoRange(false) : max; }
            set { max = value; AutoMax = false; }
        }
        public double UnitMajor { get { return NiceStep(Max - Min); } }
        public string Title { get; set; } = "";
        /// <summary>The axis caption; the same text as Title.</summary>
        public string Text { get { return Title; } set { Title = value; } }
        public bool Visible { get; set; } = true;
        public AnnotationMethodEnum AnnoMethod { get; set; }
        public bool AnnoRotated { get; set; }
        public Chart3DValueLabelsCollection ValueLabels { get; } = new Chart3DValueLabelsCollection();

        double AutoRange(bool low)
        {
            double lo, hi;
            chart.DataRange(dim, out lo, out hi);
            double step = NiceStep(hi - lo);
            return low ? Math.Floor(lo / step + 1e-9) * step : Math.Ceiling(hi / step - 1e-9) * step;
        }

        internal static double NiceStep(double span)
        {
            if (!(span > 0) || double.IsInfinity(span)) return 1;
            double raw = span / 5, mag = Math.Pow(10, Math.Floor(Math.Log10(raw))), n = raw / mag;
            return (n < 1.5 ? 1 : n < 3.5 ? 2 : n < 7.5 ? 5 : 10) * mag;
        }
    }

    public class Chart3DAxes { public Font AxisFont { get; set; } = new Font("Arial", 8f); }

    public class Chart3DArea
    {
        readonly C1Chart3D chart;
        internal Point? location;

        internal Chart3DArea(C1Chart3D chart)
        {
            this.chart = chart;
            AxisX = new Chart3DAxis(chart, 0);
            AxisY = new Chart3DAxis(chart, 1);
            AxisZ = new Chart3DAxis(chart, 2);
        }

        public Chart3DAxis AxisX { get; }
        public Chart3DAxis AxisY { get; }
        public Chart3DAxis AxisZ { get; }
        public Chart3DAxes Axes { get; } = new Chart3DAxes();
        public Chart3DView View { get; } = new Chart3DView();
        public Chart3DStyle Style { get; } = new Chart3DStyle();
        /// <summary>Top-left of the plot area in the control, below the header and left of the legend.</summary>
        public Point Location
        {
            get { return chart.AreaRect(chart.ClientRectangle).Location; }
            set { location = value; }
        }
        public Size Size { get { return chart.AreaRect(chart.ClientRectangle).Size; } }
    }

    public class Chart3DLineStyle { public Color Color { get; set; } = Color.Empty; }

    public class Chart3DContourStyle
    {
        public Chart3DLineStyle LineStyle { get; } = new Chart3DLineStyle();
        public Color FillColor { get; set; } = Color.Empty;
    }

    public class Chart3DContourLevel { public Chart3DContourStyle Style { get; } = new Chart3DContourStyle(); }

    public class Chart3DContourLevels
    {
        readonly List<Chart3DContourLevel> list = new List<Chart3DContourLevel>();
        public Chart3DContourLevel this[int i]
        {
            get
            {
                while (list.Count <= i) list.Add(new Chart3DContourLevel());
                return list[i];
            }
        }
    }

    /// <summary>NumLevels levels split the z range of a grid into NumLevels equal zones.</summary>
    public class Chart3DContour
    {
        public int NumLevels { get; set; } = 10;
        public bool IsContoured { get; set; }
        public bool IsZoned { get; set; }
        public ZoneMethodEnum ZoneMethod { get; set; }
        public Chart3DContourLevels Levels { get; } = new Chart3DContourLevels();
    }

    public class Chart3DContourStyles { public ColorSetEnum ColorSet { get; set; } }

    public class Chart3DElevation
    {
        public bool IsMeshed { get; set; } = true;
        public bool IsShaded { get; set; }
        public Color ShadedTopColor { get; set; } = Color.White;
        public Color ShadedBottomColor { get; set; } = Color.SteelBlue;
        public bool DepthCue { get; set; }
        public bool DropLines { get; set; }
    }

    public class Chart3DSurface
    {
        public bool IsColumnMeshShowing { get; set; } = true;
        public bool IsRowMeshShowing { get; set; } = true;
        /// <summary>Above 1, only every n-th mesh line is drawn.</summary>
        public int ColumnMeshFilter { get; set; }
        public int RowMeshFilter { get; set; }
    }

    public class Chart3DBar
    {
        internal readonly Dictionary<long, Color> colors = new Dictionary<long, Color>();
        /// <summary>Bar width in percent of the grid step (100 and more: bars touch).</summary>
        public int ColumnWidth { get; set; } = 80;
        public int RowWidth { get; set; } = 80;
        /// <summary>Colour of the bar at (column, row); -1, -1 colours every bar.</summary>
        public void SetBarColor(int column, int row, Color color) { colors[((long)column << 32) | (uint)row] = color; }
        internal Color GetColor(int column, int row)
        {
            Color c;
            if (colors.TryGetValue(((long)column << 32) | (uint)row, out c)) return c;
            return colors.TryGetValue(-1L << 32 | uint.MaxValue, out c) ? c : Color.Empty;
        }
    }

    public struct Chart3DPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public Chart3DPoint(double x, double y, double z) { X = x; Y = y; Z = z; }
    }

    public abstract class Chart3DDataSet { }

    /// <summary>Values over a regular grid: value [i, j] lies at x = xlow + i * xdiff, y = ylow + j * ydiff.</summary>
    public class Chart3DDataSetGrid : Chart3DDataSet
    {
        internal readonly double XLow, YLow, XDiff, YDiff;
        internal readonly double[,] Values;

        public Chart3DDataSetGrid(double xlow, double ylow, double xdiff, double ydiff, double[,] values)
        {
            XLow = xlow; YLow = ylow; XDiff = xdiff; YDiff = ydiff; Values = values;
        }

        /// <summary>Number of values along X (first index).</summary>
        public int ColumnCount { get { return Values.GetLength(0); } }
        /// <summary>Number of values along Y (second index).</summary>
        public int RowCount { get { return Values.GetLength(1); } }
    }

    public class Chart3DPointSeries
    {
        internal Chart3DPoint[] Points;
        public Chart3DStyle Style { get; } = new Chart3DStyle();
        public string Label { get; set; } = "";
        public bool Visible { get; set; } = true;
    }

    public class Chart3DPointSeriesCollection : CollectionBase
    {
        public Chart3DPointSeries this[int i] { get { return (Chart3DPointSeries)List[i]; } }
        public void RemoveRange(int index, int count) { InnerList.RemoveRange(index, count); }
        internal void Add(Chart3DPointSeries s) { List.Add(s); }
    }

    /// <summary>Scattered points, grouped in series.</summary>
    public class Chart3DDataSetPoint : Chart3DDataSet
    {
        public Chart3DPointSeriesCollection SeriesCollection { get; } = new Chart3DPointSeriesCollection();
        public Chart3DPoint this[int series, int point] { get { return SeriesCollection[series].Points[point]; } }
        public void AddSeries(Chart3DPoint[] points)
        {
            SeriesCollection.Add(new Chart3DPointSeries { Points = (Chart3DPoint[])points.Clone() });
        }
    }

    /// <summary>
    /// A label's anchor: Column and Row, or SeriesIndex and PointIndex, name the same two indices here
    /// (X and Y index in a grid, series and point in a point set); the program sets either pair.
    /// </summary>
    public class Chart3DAttachMethodData
    {
        internal int First, Second;
        public int Column { get { return First; } set { First = value; } }
        public int Row { get { return Second; } set { Second = value; } }
        public int SeriesIndex { get { return First; } set { First = value; } }
        public int PointIndex { get { return Second; } set { Second = value; } }
    }

    /// <summary>
    /// A text box near a data point. Absolute labels are placed like DataIndex ones, at the data
    /// point their AttachMethodData names, as the program gives them no pixel position.
    /// </summary>
    public class Chart3DLabel
    {
        readonly C1Chart3D chart;
        internal Chart3DLabel(C1Chart3D chart) { this.chart = chart; }

        public string Text { get; set; } = "";
        public bool Visible { get; set; } = true;
        public bool Connected { get; set; }
        public int Offset { get; set; }
        public LabelCompassEnum LabelCompass { get; set; } = LabelCompassEnum.North;
        public AttachMethodEnum AttachMethod { get; set; }
        public Chart3DAttachMethodData AttachMethodData { get; } = new Chart3DAttachMethodData();
        public Chart3DStyle Style { get; } = new Chart3DStyle();
        public Point Location { get { return chart.LabelBox(this, chart.ClientRectangle).Location; } }
        public Size Size { get { return chart.LabelBox(this, chart.ClientRectangle).Size; } }
    }

    public class Chart3DLabelsCollection : CollectionBase
    {
        internal Chart3DLabel this[int i] { get { return (Chart3DLabel)List[i]; } }
        internal void Add(Chart3DLabel l) { List.Add(l); }
    }

    public class Chart3DLabels
    {
        readonly C1Chart3D chart;
        internal Chart3DLabels(C1Chart3D chart) { this.chart = chart; }

        public Chart3DLabelsCollection LabelsCollection { get; } = new Chart3DLabelsCollection();
        public Chart3DLabel this[int i] { get { return LabelsCollection[i]; } }
        public Chart3DLabel AddNewLabel()
        {
            Chart3DLabel l = new Chart3DLabel(chart);
            LabelsCollection.Add(l);
            return l;
        }
    }

    public class Chart3DGroup
    {
        internal Chart3DGroup(C1Chart3D chart) { ChartData = new Chart3DData(chart); }

        public Chart3DTypeEnum ChartType { get; set; }
        public Chart3DData ChartData { get; }
        public Chart3DContour Contour { get; } = new Chart3DContour();
        public Chart3DSurface Surface { get; } = new Chart3DSurface();
        public Chart3DElevation Elevation { get; } = new Chart3DElevation();
        public Chart3DBar Bar { get; } = new Chart3DBar();
    }

    public class Chart3DGroups
    {
        internal readonly Chart3DGroup[] groups;
        internal Chart3DGroups(C1Chart3D chart) { groups = new[] { new Chart3DGroup(chart), new Chart3DGroup(chart) }; }

        public Chart3DGroup this[int i] { get { return groups[i]; } }
        public Chart3DGroup Group0 { get { return groups[0]; } }
        public Chart3DContourStyles ContourStyles { get; } = new Chart3DContourStyles();
    }

    /// <summary>A group's data set and the conversions between pixels and data for it.</summary>
    public class Chart3DData
    {
        readonly C1Chart3D chart;
        Chart3DDataSet set;
        readonly Chart3DDataSetPoint emptyPoints = new Chart3DDataSetPoint();

        internal Chart3DData(C1Chart3D chart) { this.chart = chart; }

        public Chart3DDataSet Set { get { return set; } set { set = value; chart.Invalidate(); } }
        public Chart3DDataSetGrid SetGrid { get { return set as Chart3DDataSetGrid; } set { Set = value; } }
        public Chart3DDataSetPoint SetPoint { get { return set as Chart3DDataSetPoint ?? emptyPoints; } }

        /// <summary>Contour levels follow the data's z range whenever the chart is drawn; this redraws.</summary>
        public void ResetContourData() { chart.Invalidate(); }

        /// <summary>
        /// True when pixel (x, y) lies on a drawn data point (grid node or marker); then x, y, z are
        /// its data values. Otherwise they get the data point at the pixel on the plane through the
        /// middle of the box.
        /// </summary>
        public bool CoordToDataCoord(int x, int y, ref double dataX, ref double dataY, ref double dataZ)
        {
            C1Chart3D.Projector p = chart.Project(chart.ClientRectangle);
            int a, b;
            if (chart.HitTest(set, p, x, y, out a, out b))
            {
                Chart3DPoint pt = chart.DataPoint(set, a, b);
                dataX = pt.X; dataY = pt.Y; dataZ = pt.Z;
                return true;
            }
            p.Unproject(x, y, out dataX, out dataY, out dataZ);
            return false;
        }

        public bool CoordToDataCoord(int x, int y, ref float dataX, ref float dataY, ref float dataZ)
        {
            double dx = 0, dy = 0, dz = 0;
            bool hit = CoordToDataCoord(x, y, ref dx, ref dy, ref dz);
            dataX = (float)dx; dataY = (float)dy; dataZ = (float)dz;
            return hit;
        }

        /// <summary>
        /// True when pixel (x, y) lies on a drawn data point: first and second get its X and Y index
        /// in a grid, or its series and point index in a point set.
        /// </summary>
        public bool CoordToDataIndex(int x, int y, ref int first, ref int second)
        {
            int a, b;
            if (!chart.HitTest(set, chart.Project(chart.ClientRectangle), x, y, out a, out b)) return false;
            first = a; second = b;
            return true;
        }

        /// <summary>Pixel of a data point; OverflowException when it lies too far outside the view.</summary>
        public void DataCoordToCoord(double x, double y, double z, ref int px, ref int py)
        {
            PointF s = chart.Project(chart.ClientRectangle).ToScreen(x, y, z);
            px = Convert.ToInt32(s.X);
            py = Convert.ToInt32(s.Y);
        }
    }
}
