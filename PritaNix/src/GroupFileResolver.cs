using System;
using System.Collections.Generic;
using System.Linq;

namespace PritaNix {
    /// <summary>
    /// The groups a group button shows: those named in a group file (read when the menu opens,
    /// so edits to the file show at once) or the given groups.
    /// </summary>
    internal sealed class GroupFileResolver {
        private readonly string path;
        private readonly GroupItemInfo[] groups;

        public GroupFileResolver(string path) {
            this.path = path;
        }

        public GroupFileResolver(GroupItemInfo[] groups) {
            this.groups = groups;
        }

        public IEnumerable<GroupItemInfo> Resolve() {
            if(groups != null) {
                return groups.Where(g => g != null);
            }
            var list = new List<GroupItemInfo>();
            foreach(string name in QGroupOpener.ReadGroupFiles(new[] { path }, true, IntPtr.Zero)) {
                if(GroupManager.TryGet(name, out GroupItemInfo gi) && gi.Items.Count > 0) {
                    list.Add(gi);
                }
            }
            return list;
        }
    }
}
