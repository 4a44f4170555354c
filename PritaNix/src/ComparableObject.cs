using System;

namespace PritaNix {
    /// <summary>
    /// Base of list rows sorted by a clicked column. The column and direction are static for
    /// each row type, so every list of that type sorts the same way.
    /// </summary>
    internal abstract class ComparableObject<T> : IComparable<T> where T : ComparableObject<T> {
        private static int currentSort;
        private static int ascending = 1;

        /// <summary>
        /// Clicking the sorted column again reverses the direction; another column starts
        /// ascending. Returns true when the order is ascending.
        /// </summary>
        public static bool SetSort(int column) {
            if(column == currentSort) {
                ascending = -ascending;
            }
            else {
                currentSort = column;
                ascending = 1;
            }
            return ascending == 1;
        }

        public int CompareTo(T other) {
            return other == null ? 1 : CompareCore(other, currentSort, ascending);
        }

        protected abstract int CompareCore(T other, int currentSort, int ascending);
    }
}
