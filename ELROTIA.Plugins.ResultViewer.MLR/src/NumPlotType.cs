namespace ELROTIA.Plugins.ResultViewer
{
    // The plot types MLRViewer passes to CustomLinePlot.ChangePlotType(int): 1 line, 2 bar, 3 stacked bar, 4 symbol.
    public enum NumPlotType { Line = 1, Bar, StackedBar, Symbol }
}
