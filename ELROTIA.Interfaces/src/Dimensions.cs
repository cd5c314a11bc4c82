namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Names of the dimension indices IMatrix methods take (GetSize, GetHeaders, GetKeepOut...).
    /// </summary>
    public static class Dimensions
    {
        public const int Rows = 0;
        public const int Columns = 1;
    }
}
