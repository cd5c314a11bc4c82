namespace ELROTIA.Plugins.MatrixViewer
{
    /// <summary>
    /// Values of ChartBase.showXAxisLabelOption: 0 no labels, 1 numbers, 2 a name at every point.
    /// </summary>
    public static class ShowXLabelOption
    {
        public const int ALWAYS_SHOW = 2;
    }
}
