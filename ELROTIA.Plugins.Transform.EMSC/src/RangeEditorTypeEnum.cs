namespace ELROTIA.Plugins.Transform
{
    /// <summary>
    /// Selection types passed to IApplication.ShowRangeEditor: the range editor's grid selection
    /// modes for whole rows (samples) and whole columns (variables).
    /// </summary>
    public static class RangeEditorTypeEnum
    {
        public const int Sample = 2;
        public const int Variable = 3;
    }
}
