/*
 * Pairs a header string with a column index, and ToString shows only the header.
 */
namespace ELROTIA.Plugins.Analysis
{
    internal struct CategoryColumn
    {
        public string header;
        public int colIndex;

        public override string ToString()
        {
            return header;
        }
    }
}
