using System;
using System.Linq;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// One place in a tab's history or the recently closed tabs: its ID list, path and when it
    /// was recorded. Two entries are equal when their ID lists are, or, lacking those, their
    /// paths.
    /// </summary>
    internal sealed class LogData {
        private string path;

        public LogData(byte[] idl, string path = null) {
            IDL = idl;
            this.path = path;
            DateTime = DateTime.Now;
        }

        public static LogData Empty => new LogData(null);

        public byte[] IDL { get; set; }

        public string Path {
            get {
                if(path == null && !IsEmpty) {
                    using(var si = new ShellItem(IDL, false)) {
                        path = si.Path;
                    }
                }
                return path;
            }
        }

        /// <summary>
        /// Drops the remembered path after the ID list changed, so it is read again.
        /// </summary>
        public void ResetPath() {
            path = null;
        }

        public bool IsEmpty => ShellMethods.IsIDLNullOrEmpty(IDL);
        public DateTime DateTime { get; set; }
        public bool Active { get; set; }
        public string SearchString { get; set; }
        public ItemIDList SearchLocation { get; set; }

        public LogData Clone() {
            return new LogData(IDL == null ? null : (byte[])IDL.Clone(), path) {
                DateTime = DateTime,
                Active = Active,
                SearchString = SearchString,
                SearchLocation = SearchLocation
            };
        }

        public override bool Equals(object obj) {
            var other = obj as LogData;
            if(other == null) {
                return false;
            }
            if(IDL != null && other.IDL != null) {
                return IDL.SequenceEqual(other.IDL);
            }
            return IDL == null && other.IDL == null && string.Equals(path, other.path, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode() {
            if(IDL == null) {
                return path == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(path);
            }
            int hash = IDL.Length;
            foreach(byte b in IDL) {
                hash = hash * 31 + b;
            }
            return hash;
        }
    }
}
