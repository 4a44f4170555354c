/*
 * A folder view column's sort key and direction.
 */
namespace PritaNix.Interop {
    internal struct SORTCOLUMN {
        public PROPERTYKEY propkey;
        public SORTDIRECTION direction;

        /// <summary>
        /// Any value other than ASCENDING, zero included, becomes ASCENDING.
        /// </summary>
        public void Reverse() {
            direction = direction == SORTDIRECTION.ASCENDING ? SORTDIRECTION.DESCENDING : SORTDIRECTION.ASCENDING;
        }
    }
}
