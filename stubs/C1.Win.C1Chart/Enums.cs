// Stand-in for the commercial ComponentOne 2-D chart, C1.Win.C1Chart (not available here):
// the enumerations the program uses, with the values it names.
using System;

namespace C1.Win.C1Chart
{
    public enum AnnotationMethodEnum { Values, ValueLabels, Automatic }
    public enum AttachMethodEnum { Coordinate, DataCoordinate, DataIndex }
    public enum AutoLabelArrangementMethodEnum { Fast, Accurate }
    [Flags] public enum AutoLabelArrangementOptions { None = 0, LabelPosition = 1, KeepInArea = 2 }
    public enum BorderStyleEnum { None, Empty, Solid, Inset, Outset, Groove, Ridge, DotRaised, DoubleGroove, DoubleRidge, Crease, Shadow }
    public enum Chart2DTypeEnum { XYPlot, Bar, Histogram, Pie }
    public enum ChartRegionEnum { Nowhere, ChartArea, Header, Footer, Legend, PlotArea, AxisX, AxisY, AxisY2 }
    public enum CompassEnum { North, South, East, West }
    public enum CoordinateFocusEnum { XCoord, YCoord, XandYCoord }
    public enum DisplayTypeEnum { Column }
    public enum FillTypeEnum { Solid, Gradient, Hatch }
    public enum FitTypeEnum { Line, Spline }
    public enum HatchStyleEnum { DiagonalCross }
    public enum IntervalMethodEnum { Automatic, Bounds }
    public enum LabelCompassEnum { North, South, East, West, Radial }
    public enum LegendOrientationEnum { Auto, Vertical, Horizontal }
    public enum LinePatternEnum { Solid, Dash, Dot, None }
    public enum PlotElementEnum { Points, Lines }
    public enum PlotFilterMethodEnum { Default, None, AlwaysShown, FirstLast, GraterThan, Index, Marked, RegularOrder }
    public enum SeriesDisplayEnum { Show, Hidden }
    public enum SymbolShapeEnum { None, Dot, Box, Circle, UpTriangle, DownTriangle, DiamondSize, Plus, Star5 }
    public enum TickLabelsEnum { NextToAxis, None }
    public enum TickMarksEnum { None, Inside, Outside }

    /// <summary>Value of ChartDataSeries.PlotFilter that, with the Marked method, keeps the marked points.</summary>
    public static class PlotFilterEnum
    {
        public const double Yes = 1;
    }

    /// <summary>
    /// A line pattern written as a dash style. The program casts its LinePatternEnum to this
    /// type and assigns the result to ChartLineStyle.Pattern, so it converts back to the pattern.
    /// </summary>
    public struct ChartDashStyleEnum
    {
        private readonly LinePatternEnum pattern;
        private ChartDashStyleEnum(LinePatternEnum p) { pattern = p; }
        public static explicit operator ChartDashStyleEnum(LinePatternEnum p) { return new ChartDashStyleEnum(p); }
        public static implicit operator LinePatternEnum(ChartDashStyleEnum d) { return d.pattern; }
        public override string ToString() { return pattern.ToString(); }
    }
}
