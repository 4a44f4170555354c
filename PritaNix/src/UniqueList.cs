/*
 * Keeps an ordered list in which the position of an item records how recently it was added. Add
 * first removes an equal item found by the comparer, then appends, then trim cuts the front down
 * to maxCapacity. IsDirty is set by each change but never cleared here, so the owner resets it
 * after saving and reads it to learn whether anything changed since. Turning NoLimit back off does
 * not trim by itself; the next Add or MaxCapacity assignment does.
 */
using System.Collections;
using System.Collections.Generic;

namespace PritaNix {
    /// <summary>
    /// A list that keeps each item once: adding an item already present moves it to the end.
    /// When MaxCapacity is passed, the oldest items (at the start) are dropped. Every change marks
    /// the list dirty.
    /// </summary>
    internal sealed class UniqueList<T> : IEnumerable<T> {
        private readonly List<T> list = new List<T>();
        private readonly IEqualityComparer<T> comparer;
        private int maxCapacity;

        public UniqueList() : this(EqualityComparer<T>.Default, 16) {
        }

        public UniqueList(IEqualityComparer<T> comparer, int maxCapacity) {
            // A null comparer falls back to the default equality of T.
            this.comparer = comparer ?? EqualityComparer<T>.Default;
            this.maxCapacity = maxCapacity;
        }

        /// <summary>
        /// The copy starts with IsDirty false whatever the source's state, and holds the same item
        /// references.
        /// </summary>
        public UniqueList(UniqueList<T> other) : this(other.comparer, other.maxCapacity) {
            list.AddRange(other.list);
            NoLimit = other.NoLimit;
            NoUnique = other.NoUnique;
        }

        public bool NoLimit { get; set; }
        public bool NoUnique { get; set; }
        public bool IsDirty { get; set; }

        public int MaxCapacity {
            get { return maxCapacity; }
            set {
                maxCapacity = value;
                // Lowering the limit drops the oldest items at once; e.g. 10 items with
                // MaxCapacity set to 4 keep the last 4 and mark the list dirty.
                trim();
            }
        }

        public int Count => list.Count;

        public T this[int index] => list[index];

        public void Add(T item) {
            if(!NoUnique) {
                // Only the first match is removed, which is the only one as long as NoUnique
                // stayed false; with NoUnique on, equal items accumulate.
                int index = list.FindIndex(t => comparer.Equals(t, item));
                if(index != -1) {
                    list.RemoveAt(index);
                }
            }
            list.Add(item);
            trim();
            IsDirty = true;
        }

        public bool Remove(T item) {
            // Only the first equal item goes, so with NoUnique on, later duplicates stay.
            int index = list.FindIndex(t => comparer.Equals(t, item));
            if(index == -1) {
                return false;
            }
            list.RemoveAt(index);
            IsDirty = true;
            return true;
        }

        public bool Contains(T item) {
            return list.Exists(t => comparer.Equals(t, item));
        }

        public void Clear() {
            // Clearing an empty list leaves IsDirty as it was.
            if(list.Count > 0) {
                list.Clear();
                IsDirty = true;
            }
        }

        public T[] ToArray() => list.ToArray();

        private void trim() {
            // A limit of zero or less means no limit. With 18 items and a limit of 16,
            // RemoveRange(0, 2) drops the two oldest.
            if(!NoLimit && maxCapacity > 0 && list.Count > maxCapacity) {
                list.RemoveRange(0, list.Count - maxCapacity);
                IsDirty = true;
            }
        }

        public IEnumerator<T> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }
}
