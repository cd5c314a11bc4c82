namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Tells whether an item is attached to the rows or to the columns of a matrix.
    /// </summary>
    public enum MatrixAttachType
    {
        rows, columns,
        rowWise = rows,
        // Names used by the result plots (ELROTIA.Plugins.ResultViewer): rows stacks matrices below each other, columns side by side
        Row = rows, Vertical = rows, OnRow = rows, Column = columns, Columns = columns, OnColumn = columns, Y_Axis_Vertical = columns, Combine = columns,
        HORIZONTAL = rows, VirtualColumn = columns // ResultViewer.Statistics: the quantile groups stacked; the mean column beside empty ones
    }

    public enum ViewerType
    {
        Editor, ReadOnlyEditor, Preview, Viewer
    }

    /// <summary>
    /// Severity levels passed to IApplication.Log.
    /// </summary>
    public enum LogLevel
    {
        debug, warning, error,
        Information = debug, Normal = debug, CORE_LOG_LEVEL = debug,
        Warning = warning, OFFICIAL_LOG_LEVEL = warning,
        Error = error, Exception = error, CRITICAL_LOG_LEVEL = error
    }

    /// <summary>
    /// Licence kinds. None stands for no licence.
    /// </summary>
    public enum LicenseType
    {
        Trial, Absolute, Full, Client, None, OTHER, ViewerLicense,
        TRIAL = Trial, Evaluation = Trial, ABSOLUTE = Absolute, FULL = Full, Commercial = Full
    };
}
