// Stand-in for the commercial ComponentOne 2-D chart, C1.Win.C1Chart (not available here):
// the chart's appearance objects (styles, titles, legend, area, axes, labels). They only hold
// what the program sets; C1Chart lays them out and draws them. Every change repaints the chart.
using System;
using System.Collections;
using System.Drawing;

namespace C1.Win.C1Chart
{
    /// <summary>Part of a chart: finds its chart through its parent and reports changes to it.</summary>
    public abstract class ChartObject
    {
        internal ChartObject parentObject;
        internal C1Chart rootChart;

        internal C1Chart Chart { get { return rootChart ?? (parentObject == null ? null : parentObject.Chart); } }

        internal void Changed()
        {
            C1Chart c = Chart;
            if (c != null) c.ModelChanged();
        }

        protected T Own<T>(T child) where T : ChartObject
        {
            child.parentObject = this;
            return child;
        }
    }

    public class Rounding : ChartObject
    {
        private int all;
        public int All { get { return all; } set { all = value; Changed(); } }
    }

    public class Border : ChartObject
    {
        private BorderStyleEnum borderStyle = BorderStyleEnum.None;
        private Color color = Color.Black;
        private int thickness = 1;
        public Border() { Rounding = Own(new Rounding()); }
        public BorderStyleEnum BorderStyle { get { return borderStyle; } set { borderStyle = value; Changed(); } }
        public Color Color { get { return color; } set { color = value; Changed(); } }
        public int Thickness { get { return thickness; } set { thickness = value; Changed(); } }
        public Rounding Rounding { get; private set; }
    }

    /// <summary>Font and colours of a chart element; unset values come from the parent style or the chart.</summary>
    public class Style : ChartObject
    {
        private Font font;
        private Color backColor = Color.Empty, foreColor = Color.Empty;
        private bool autowrap;
        internal Style parentStyle;

        public Style() { Border = Own(new Border()); }

        public Font Font
        {
            get
            {
                if (font != null) return font;
                if (parentStyle != null) return parentStyle.Font;
                C1Chart c = Chart;
                return c != null ? c.Font : Defaults.DefaultFontValue;
            }
            set { font = value; Changed(); }
        }
        public Color BackColor
        {
            get { return backColor.IsEmpty && parentStyle != null ? parentStyle.BackColor : backColor; }
            set { backColor = value; Changed(); }
        }
        public Color ForeColor
        {
            get
            {
                if (!foreColor.IsEmpty) return foreColor;
                return parentStyle != null ? parentStyle.ForeColor : Color.Black;
            }
            set { foreColor = value; Changed(); }
        }
        public bool Autowrap { get { return autowrap; } set { autowrap = value; Changed(); } }
        public Border Border { get; private set; }
    }

    internal static class Defaults
    {
        internal static readonly Font DefaultFontValue = System.Windows.Forms.Control.DefaultFont;
    }

    public class Title : ChartObject
    {
        private string text = "";
        private bool visible = true;
        public Title() { Style = Own(new Style()); }
        public string Text { get { return text; } set { text = value; Changed(); } }
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }
        public Style Style { get; private set; }
    }

    public class Legend : ChartObject
    {
        private bool visible;
        private string text = "";
        private CompassEnum compass = CompassEnum.East;
        private LegendOrientationEnum orientation;
        public Legend() { Style = Own(new Style()); }
        public Style Style { get; private set; }
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }
        public string Text { get { return text; } set { text = value; Changed(); } }
        public CompassEnum Compass { get { return compass; } set { compass = value; Changed(); } }
        public LegendOrientationEnum Orientation { get { return orientation; } set { orientation = value; Changed(); } }
    }

    /// <summary>The rectangle the data are drawn in, in pixels of the chart control.</summary>
    public class PlotArea : ChartObject
    {
        private Color backColor = Color.Empty;
        private bool boxed;
        public Point Location { get { C1Chart c = Chart; return c == null ? Point.Empty : c.Layout.Plot.Location; } }
        public Size Size { get { C1Chart c = Chart; return c == null ? Size.Empty : c.Layout.Plot.Size; } }
        public Color BackColor { get { return backColor; } set { backColor = value; Changed(); } }
        public bool Boxed { get { return boxed; } set { boxed = value; Changed(); } }
    }

    /// <summary>The part of the chart holding the plot area and its axes.</summary>
    public class Area : ChartObject
    {
        public Area()
        {
            Style = Own(new Style());
            PlotArea = Own(new PlotArea());
            AxisX = Own(new Axis(AxisKind.X));
            AxisY = Own(new Axis(AxisKind.Y));
            AxisY2 = Own(new Axis(AxisKind.Y2));
        }
        public PlotArea PlotArea { get; private set; }
        public Axis AxisX { get; private set; }
        public Axis AxisY { get; private set; }
        public Axis AxisY2 { get; private set; }
        public Style Style { get; private set; }
        public Point Location { get { C1Chart c = Chart; return c == null ? Point.Empty : c.Layout.Area.Location; } }
        public Size Size { get { C1Chart c = Chart; return c == null ? Size.Empty : c.Layout.Area.Size; } }
        /// <summary>The area always takes its default place here; nothing to reset.</summary>
        public void ResetLocationDefault() { Changed(); }
    }

    /// <summary>Grid lines of an axis: a line style (the program reads it as one) with spacing.</summary>
    public class ChartGridStyle : ChartLineStyle
    {
        private bool visible, autoSpace = true;
        private double spacing;
        private readonly bool major;
        internal ChartGridStyle(bool major) { this.major = major; Pattern = LinePatternEnum.Dash; Color = Color.LightGray; }
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }
        /// <summary>True: lines at the axis' major (minor) ticks; false: every Spacing.</summary>
        public bool AutoSpace { get { return autoSpace; } set { autoSpace = value; Changed(); } }
        public double Spacing
        {
            get
            {
                Axis a = parentObject as Axis;
                return autoSpace && a != null ? (major ? a.UnitMajor : a.UnitMinor) : spacing;
            }
            set { spacing = value; Changed(); }
        }
    }

    public class ValueLabel : ChartObject
    {
        private string text;
        private double value;
        public string Text { get { return text; } set { text = value; Changed(); } }
        public double NumericValue { get { return value; } set { this.value = value; Changed(); } }
    }

    public class ValueLabelsCollection : ChartObject, IEnumerable
    {
        private readonly ArrayList list = new ArrayList();
        public int Count { get { return list.Count; } }
        public ValueLabel this[int index] { get { return (ValueLabel)list[index]; } }
        public ValueLabel Add(double value, string text)
        {
            ValueLabel v = Own(new ValueLabel());
            v.NumericValue = value;
            v.Text = text;
            list.Add(v);
            Changed();
            return v;
        }
        public void Clear() { list.Clear(); Changed(); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    internal enum AxisKind { X, Y, Y2 }

    /// <summary>
    /// One axis. Min and Max read back the range in use: the automatic one (rounded out to whole
    /// major units around the data) while AutoMin/AutoMax hold, else the one set; setting Min or
    /// Max turns the automatic choice off.
    /// </summary>
    public class Axis : ChartObject
    {
        internal readonly AxisKind Kind;
        private string text = "";
        private double min, max = 1, origin, unitMajor = 1, unitMinor, tickFactorMajor = 1;
        private bool autoMin = true, autoMax = true, autoMajor = true, autoMinor = true, autoOrigin = true;
        private bool isLog, reversed, noAnnoOverlap, visible;
        private Font font;
        private Color foreColor = Color.Black;
        private AnnotationMethodEnum annoMethod = AnnotationMethodEnum.Values;
        private TickMarksEnum tickMajor = TickMarksEnum.Outside, tickMinor = TickMarksEnum.None;
        private TickLabelsEnum tickLabels = TickLabelsEnum.NextToAxis;
        private int annotationRotation, thickness = 1;
        private CompassEnum compass;

        internal Axis(AxisKind kind)
        {
            Kind = kind;
            visible = kind != AxisKind.Y2;
            compass = kind == AxisKind.X ? CompassEnum.South : kind == AxisKind.Y ? CompassEnum.West : CompassEnum.East;
            GridMajor = Own(new ChartGridStyle(true));
            GridMinor = Own(new ChartGridStyle(false));
            ValueLabels = Own(new ValueLabelsCollection());
        }

        private AxisScale Scale { get { C1Chart c = Chart; return c == null ? null : c.Layout.ScaleOf(Kind); } }

        public string Text { get { return text; } set { text = value; Changed(); } }
        public double Min
        {
            get { AxisScale s = Scale; return s != null ? s.Min : min; }
            set { min = value; autoMin = false; Changed(); }
        }
        public double Max
        {
            get { AxisScale s = Scale; return s != null ? s.Max : max; }
            set { max = value; autoMax = false; Changed(); }
        }
        public bool AutoMin { get { return autoMin; } set { autoMin = value; Changed(); } }
        public bool AutoMax { get { return autoMax; } set { autoMax = value; Changed(); } }
        public double UnitMajor
        {
            get { AxisScale s = Scale; return s != null ? s.Major : unitMajor; }
            set { unitMajor = value; autoMajor = false; Changed(); }
        }
        public double UnitMinor
        {
            get { AxisScale s = Scale; return s != null ? s.Minor : unitMinor; }
            set { unitMinor = value; autoMinor = false; Changed(); }
        }
        public bool AutoMajor { get { return autoMajor; } set { autoMajor = value; Changed(); } }
        public bool AutoMinor { get { return autoMinor; } set { autoMinor = value; Changed(); } }
        public double Origin { get { return autoOrigin ? Min : origin; } set { origin = value; autoOrigin = false; Changed(); } }
        public bool AutoOrigin { get { return autoOrigin; } set { autoOrigin = value; Changed(); } }
        public double TickFactorMajor { get { return tickFactorMajor; } set { tickFactorMajor = value; Changed(); } }
        public ChartGridStyle GridMajor { get; private set; }
        public ChartGridStyle GridMinor { get; private set; }
        public Font Font
        {
            get { if (font != null) return font; C1Chart c = Chart; return c != null ? c.Font : Defaults.DefaultFontValue; }
            set { font = value; Changed(); }
        }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; Changed(); } }
        public AnnotationMethodEnum AnnoMethod { get { return annoMethod; } set { annoMethod = value; Changed(); } }
        public ValueLabelsCollection ValueLabels { get; private set; }
        public TickMarksEnum TickMajor { get { return tickMajor; } set { tickMajor = value; Changed(); } }
        public TickMarksEnum TickMinor { get { return tickMinor; } set { tickMinor = value; Changed(); } }
        public TickLabelsEnum TickLabels { get { return tickLabels; } set { tickLabels = value; Changed(); } }
        public bool IsLogarithmic { get { return isLog; } set { isLog = value; Changed(); } }
        public bool Reversed { get { return reversed; } set { reversed = value; Changed(); } }
        public bool NoAnnoOverlap { get { return noAnnoOverlap; } set { noAnnoOverlap = value; Changed(); } }
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }
        public int AnnotationRotation { get { return annotationRotation; } set { annotationRotation = value; Changed(); } }
        public int Thickness { get { return thickness; } set { thickness = value; Changed(); } }
        public CompassEnum Compass { get { return compass; } set { compass = value; Changed(); } }

        // values as set, for the chart's range computation
        internal double SetMin { get { return min; } }
        internal double SetMax { get { return max; } }
        internal double SetMajor { get { return unitMajor; } }
        internal double SetMinor { get { return unitMinor; } }
    }

    public class AttachMethodData : ChartObject
    {
        private int groupIndex, seriesIndex, pointIndex;
        private double x, y;
        public int GroupIndex { get { return groupIndex; } set { groupIndex = value; Changed(); } }
        public int SeriesIndex { get { return seriesIndex; } set { seriesIndex = value; Changed(); } }
        public int PointIndex { get { return pointIndex; } set { pointIndex = value; Changed(); } }
        public double X { get { return x; } set { x = value; Changed(); } }
        public double Y { get { return y; } set { y = value; Changed(); } }
    }

    /// <summary>A text placed on the chart, attached to pixels, data coordinates or a data point.</summary>
    public class Label : ChartObject
    {
        private string text = "";
        private AttachMethodEnum attachMethod;
        private LabelCompassEnum compass = LabelCompassEnum.North;
        private bool connected, visible = true;
        private int offset;
        internal Label(Style defaultStyle)
        {
            AttachMethodData = Own(new AttachMethodData());
            Style = Own(new Style());
            Style.parentStyle = defaultStyle;
        }
        public AttachMethodData AttachMethodData { get; private set; }
        public string Text { get { return text; } set { text = value; Changed(); } }
        public AttachMethodEnum AttachMethod { get { return attachMethod; } set { attachMethod = value; Changed(); } }
        public LabelCompassEnum Compass { get { return compass; } set { compass = value; Changed(); } }
        public bool Connected { get { return connected; } set { connected = value; Changed(); } }
        public int Offset { get { return offset; } set { offset = value; Changed(); } }
        public Style Style { get; private set; }
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }
    }

    public class LabelsCollection : ChartObject, IEnumerable
    {
        private readonly ArrayList list = new ArrayList();
        private readonly Style defaultStyle;
        internal LabelsCollection(Style defaultStyle) { this.defaultStyle = defaultStyle; }
        public int Count { get { return list.Count; } }
        public Label this[int index] { get { return (Label)list[index]; } }
        public Label AddNewLabel()
        {
            Label l = Own(new Label(defaultStyle));
            list.Add(l);
            Changed();
            return l;
        }
        public void Clear() { list.Clear(); Changed(); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>How labels avoid each other; kept, the stand-in places labels where attached.</summary>
    public class AutoLabelArrangement : ChartObject
    {
        private AutoLabelArrangementOptions options;
        private AutoLabelArrangementMethodEnum method;
        public AutoLabelArrangementOptions Options { get { return options; } set { options = value; Changed(); } }
        public AutoLabelArrangementMethodEnum Method { get { return method; } set { method = value; Changed(); } }
    }

    public class ChartLabels : ChartObject
    {
        public ChartLabels()
        {
            DefaultLabelStyle = Own(new Style());
            LabelsCollection = Own(new LabelsCollection(DefaultLabelStyle));
            AutoArrangement = Own(new AutoLabelArrangement());
        }
        public Style DefaultLabelStyle { get; private set; }
        public LabelsCollection LabelsCollection { get; private set; }
        public AutoLabelArrangement AutoArrangement { get; private set; }
    }

    public class ChartToolTip : ChartObject
    {
        public bool Enabled { get; set; }
    }

    /// <summary>Built-in mouse zoom/rotate of the chart; the stand-in has none, the flag is kept.</summary>
    public class Interaction : ChartObject
    {
        public bool Enabled { get; set; }
    }

    public class ShowTooltipEventArgs : EventArgs
    {
        public string TooltipText { get; set; }
    }

    public delegate void ShowTooltipEventHandler(object sender, ShowTooltipEventArgs e);
}
