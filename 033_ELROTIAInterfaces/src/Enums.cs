namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Tells whether an item is attached to the rows or to the columns of a matrix.
    /// </summary>
    public enum MatrixAttachType
    {
        rows, columns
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
        debug, warning, error
    }

    /// <summary>
    /// Licence kinds. None stands for no licence.
    /// </summary>
    public enum LicenseType
    {
        Trial, Absolute, Full, Client, None
    };
}
