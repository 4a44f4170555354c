/*
 * Compares recent-file entries, held as string arrays, with ordinal case-insensitive equality.
 * Elements 3 and 4 are left out of the comparison. Arrays of different length, or where either is
 * null, are never equal, even when both are null. One shared instance is created on first access.
 */
using System;
using System.Collections.Generic;

namespace PritaNix {
    internal sealed class RecentFileListComparer : EqualityComparer<string[]> {
        private static RecentFileListComparer rflc;

        public static RecentFileListComparer CaseInsensitiveComparer {
            get {
                if(rflc == null) {
                    rflc = new RecentFileListComparer();
                }

                return rflc;
            }
        }

        private RecentFileListComparer() {
        }

        public override bool Equals(string[] x, string[] y) {
            if(x != null && y != null && x.Length == y.Length) {
                for(int i = 0; i < x.Length; i++) {
                    if(i != 3 && i != 4 && !String.Equals(x[i], y[i], StringComparison.OrdinalIgnoreCase)) {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        public override int GetHashCode(string[] obj) {
            return obj.GetHashCode();
        }
    }
}
