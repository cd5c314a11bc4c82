/*
 * Pairs a range string with a name, both held as internal fields.
 */
using C1.Win.C1FlexGrid;

namespace ELROTIA.Plugins.MatrixViewer
{
    struct RangeInfo
    {
        internal string range;
        internal string name;
    }
}
