namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Axis numbers of IMatrix.GetSize / GetHeaderCount used by the reduce dialog and plug-in.
    /// </summary>
    public static class RC
    {
        public const int ROW = 0;
        public const int COL = 1;
    }

    /// <summary>
    /// The direction code ReduceAverageWrapper passes to native reduceaverage: 0 averages groups
    /// of adjacent columns, 1 groups of adjacent rows.
    /// </summary>
    public enum ReduceDirection
    {
        ALONG_COLUMNS = 0,
        ALONG_ROWS = 1
    }
}
