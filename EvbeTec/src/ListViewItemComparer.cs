using System.Windows.Forms;

namespace EvbeTec {
    /// <summary>
    /// Keeps the sort column of a list view: a click on a new column sorts it ascending, a second
    /// click on the same column reverses the order.
    /// </summary>
    internal sealed class ListViewItemComparer {
        private int column = -1;
        private SortOrder order = SortOrder.None;

        public int Column {
            get {
                return column;
            }
            set {
                order = (value == column && order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
                column = value;
            }
        }

        /// <summary>None for a column that is not the sort column.</summary>
        public SortOrder GetSortOrder(int column) {
            return column == this.column ? order : SortOrder.None;
        }
    }
}
