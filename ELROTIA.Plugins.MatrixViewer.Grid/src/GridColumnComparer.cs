/*
 * Orders grid columns by their Index, ascending when sortingType is 0 and descending for any other
 * value.
 */
using System;
using System.Collections.Generic;

namespace ELROTIA.Plugins.MatrixViewer
{
    class GridColumnComparer:IComparer<GridColumn>
    {
        int sortingType = 0; //0 for Acending
        GridColumnComparer()
        {
        }
        public GridColumnComparer(int sortingType)
        {
            this.sortingType = sortingType;
        }
        public int Compare(GridColumn x, GridColumn y)
        {
            if (sortingType == 0)
            {
                return x.Index.CompareTo(y.Index);
            }
            else
            {
                // Swapping the operands reverses the order, so Index 5 sorts before Index 2.
                return (y.Index).CompareTo(x.Index);
            }
        }
    }
}
