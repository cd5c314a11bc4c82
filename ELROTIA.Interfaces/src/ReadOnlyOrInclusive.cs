namespace ELROTIA.Interfaces
{
    /// <summary>
    /// Selection types a data selector passes on to the range editor (its RowSelectionType and
    /// ColumnSelectionType); the values are the range editor's selection modes.
    /// </summary>
    public static class ReadOnlyOrInclusive
    {
        /// <summary>Column selection, as for the single category column of the LDA dialog.</summary>
        public const int ReadOnlyColumn = 3;
    }
}
