/*
 * Sorts ListView rows by one column. Compare reads each row's cell text, using an empty string
 * when the row has too few sub-items. When both texts parse as doubles they are compared as
 * numbers; otherwise, when both parse as dates, they are compared as dates; otherwise they are
 * compared as strings. The sign of the result is flipped for any order other than Ascending.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace CPDev.TreeItems
{
    public class ListViewComparer : IComparer
    {
        // Specifies the column to be sorted
        private int ColumnNumber;
        private SortOrder SortOrder;
        public ListViewComparer(int column_number, SortOrder sort_order)
        {
            ColumnNumber = column_number;
            SortOrder = sort_order;
        }
        /// <summary>
        /// Both arguments must be ListViewItem instances.
        /// </summary>
        public int Compare(object object_x, object object_y)
        {
            ListViewItem lviX = object_x as ListViewItem;
            ListViewItem lviY = object_y as ListViewItem;
            // Get the sub - item values.
            string string_x;
            // For column 3 and a row with only 2 sub-items, the cell counts as "". Because an
            // empty string fails both parses, it is compared as a string.
            if (lviX.SubItems.Count <= ColumnNumber)
            {
                string_x = "";
            }
            else
            {
                string_x = lviX.SubItems[ColumnNumber].Text;
            }
            string string_y;
            if (lviY.SubItems.Count <= ColumnNumber)
            {
                string_y = "";
            }
            else
            {
                string_y = lviY.SubItems[ColumnNumber].Text;
            }
            int result;
            double dbl_x, dbl_y;
            // Compare the sub-items.
            if (double.TryParse(string_x, out dbl_x) &&
                double.TryParse(string_y, out dbl_y))
            {
                // X is a number.  Compare numerically.
                result = dbl_x.CompareTo(dbl_y);
            }
            else
            {
                DateTime dat_x, dat_y;
                // Dates are tried only when the two cells are not both numbers, so a number
                // compared with plain text falls through to string comparison. Numeric parsing
                // first makes "9" sort before "10".
                if (DateTime.TryParse(string_x, out dat_x) &&
                    DateTime.TryParse(string_y, out dat_y))
                {
                    // X is a date.  Compare numerically.
                    result = dat_x.CompareTo(dat_y);
                }
                else
                {
                    // X is not a number or a date.  Compare as strings.
                    result = string_x.CompareTo(string_y);
                }
            }
            // Descending and None both reverse the result.
            if (SortOrder == SortOrder.Ascending) return result;
            else return -result;
        }
    }
}
