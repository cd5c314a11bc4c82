using System;
using System.Windows.Forms;
using System.Collections;

/* This class is an implementation of the 'IComparer' interface. */
namespace ELROTIA.Plugins.Input
{
    /// <summary>
    /// Sorts ListView rows by one column. Numeric text compares as numbers, so "10" sorts after
    /// "9".
    /// </summary>
    public class ListViewColumnSorter : System.Collections.IComparer
    {
        /* Specifies the column to be sorted */
        private int ColumnToSort;
        /* Specifies the order in which to sort (i.e. 'Ascending'). */
        private System.Windows.Forms.SortOrder OrderOfSort;
        /* Case insensitive comparer object */
        private System.Collections.CaseInsensitiveComparer ObjectCompare;

        /* Class constructor.  Initializes various elements */
        public ListViewColumnSorter()
        {
            // Initialize the column to '0'
            ColumnToSort = 0;

            // Initialize the sort order to 'none'
            OrderOfSort = System.Windows.Forms.SortOrder.None;

            // Initialize the CaseInsensitiveComparer object
            ObjectCompare = new System.Collections.CaseInsensitiveComparer();
        }

        /* This method is inherited from the IComparer interface. It compares
           the two objects numerically when both are numbers, otherwise
           using a case insensitive comparison. */
        public int Compare(object x, object y)
        {
            // If either cell is not numeric, both cells are compared as case-insensitive text.
            int compareResult;
            ListViewItem listviewX, listviewY;
            float X, Y;

            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            listviewY = (ListViewItem)y;

            if (float.TryParse(listviewX.SubItems[ColumnToSort].Text, out X) &&
                float.TryParse(listviewY.SubItems[ColumnToSort].Text, out Y))
            {
                // The order is applied the same way on both paths; with SortOrder.None every pair
                // compares equal.
                compareResult = X.CompareTo(Y);
                if (OrderOfSort == SortOrder.Ascending)
                {
                    // return result of comparison
                    return compareResult;
                }
                else if (OrderOfSort == SortOrder.Descending)
                {
                    // Return '-' to get descending order
                    return (-compareResult);
                }
                else
                {
                    // return '0' to indicate they are equal
                    return 0;
                }
            }
            // Compare the two items
            compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);

            // Calculate correct return value based on object comparison
            if (OrderOfSort == SortOrder.Ascending)
            {
                // return result of comparison
                return compareResult;
            }
            else if (OrderOfSort == SortOrder.Descending)
            {
                // Return '-' to get descending order
                return (-compareResult);
            }
            else
            {
                // return '0' to indicate they are equal
                return 0;
            }
        }

        /* Gets or sets the number of the column to which to apply the sorting
           operation (Defaults to '0'). */
        public int SortColumn
        {
            // Takes effect from the next sort; the ListView has to be re-sorted after this
            // changes.
            set
            {
                ColumnToSort = value;
            }
            get
            {
                return ColumnToSort;
            }
        }

        /* Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending'). */
        public System.Windows.Forms.SortOrder Order
        {
            set
            {
                OrderOfSort = value;
            }
            get
            {
                return OrderOfSort;
            }
        }
    }
}
