namespace ELROTIA.MatrixViewer
{
    /// <summary>
    /// Modes of the "grideditor" viewer that frmExcelPreview sets through the viewer's Mode property by reflection,
    /// so that this plug-in builds without the grid editor's assembly. The value is the viewer's mode number: reflection
    /// turns a plain number into the viewer's own mode type (the ASCII import's preview passes 1 the same way).
    /// </summary>
    internal static class MatrixMode
    {
        /// <summary>Preview: cells can be selected, not edited.</summary>
        public const int EditSelect = 1;
    }
}
