using System.Collections;
using System.Windows.Forms;

namespace Files_1_0
{
    /// <summary>
    /// Sorts list view rows by the text of column SortColumn, in the order Order; with SortOrder.None
    /// the rows keep their order.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        public int SortColumn;
        public SortOrder Order = SortOrder.None;

        public int Compare(object x, object y)
        {
            int result = new CaseInsensitiveComparer().Compare(((ListViewItem)x).SubItems[SortColumn].Text, ((ListViewItem)y).SubItems[SortColumn].Text);
            if (Order == SortOrder.Ascending)
                return result;
            if (Order == SortOrder.Descending)
                return -result;
            return 0;
        }
    }
}
