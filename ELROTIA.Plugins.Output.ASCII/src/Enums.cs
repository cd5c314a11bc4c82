namespace ELROTIA.Plugins.Output
{
    /// <summary>
    /// Names for the dimension numbers IMatrix.GetSize takes.
    /// </summary>
    internal static class Enums
    {
        internal static class ModeType
        {
            public const int Row = 0;
            public const int Column = 1;
        }
    }
}
