using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// A menu of folders and files (recent tabs, launcher items, desktop contents). Items being
    /// dragged are watched, so a move, rename or delete done by the drop shows in the menu, and a
    /// renamed item renames the file it stands for.
    /// </summary>
    internal sealed class FolderDropDownMenu : DropDownMenuEx {
        private readonly IntPtr hwndOwner;
        private readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();

        public FolderDropDownMenu(IContainer container, bool fRespondModKeys, bool fEnableShiftKey, bool fEnableMouseEnter,
                IntPtr hwndOwner, bool fRecentTabs, bool fAppLauncher, bool fDesktop)
                : base(container, fRespondModKeys, fEnableShiftKey, fEnableMouseEnter) {
            this.hwndOwner = hwndOwner;
            Closed += (s, e) => {
                StopWatching();
                if(ThumbnailOwnerHandle != IntPtr.Zero) {
                    PreviewTip.Hide(ThumbnailOwnerHandle);
                }
            };
        }

        /// <summary>
        /// The folder whose items the menu shows.
        /// </summary>
        public byte[] IDL { get; set; }

        /// <summary>
        /// The window whose thumbnail tips the items show; they are hidden when the menu closes.
        /// </summary>
        public IntPtr ThumbnailOwnerHandle { get; set; }

        /// <summary>
        /// Follows the items' files until the menu closes: a renamed file renames its item, a
        /// deleted one removes it.
        /// </summary>
        public void StartWatchingShellChange(IEnumerable<QMenuItem> items) {
            foreach(QMenuItem qmi in items) {
                string path = qmi.Path;
                string folder = string.IsNullOrEmpty(path) ? null : System.IO.Path.GetDirectoryName(path);
                if(string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) {
                    continue;
                }
                var watcher = new FileSystemWatcher(folder, System.IO.Path.GetFileName(path)) { NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName };
                watcher.Renamed += (s, e) => BeginInvoke((Action)(() => {
                    qmi.Text = e.Name;
                    qmi.Path = e.FullPath;
                    qmi.IDL = ShellMethods.GetIDLData(e.FullPath);
                }));
                watcher.Deleted += (s, e) => BeginInvoke((Action)(() => Items.Remove(qmi)));
                watcher.EnableRaisingEvents = true;
                watchers.Add(watcher);
            }
        }

        private void StopWatching() {
            watchers.ForEach(w => w.Dispose());
            watchers.Clear();
        }

        /// <summary>
        /// Renames the file or folder of the renamed item; an invalid name or a failed rename
        /// cancels, keeping the old text.
        /// </summary>
        public void folderDropDownMenu_Renamed(object sender, QCancelEventArgs e) {
            if(string.IsNullOrEmpty(e.DisplayName) || !PathString.IsValidFileName(e.DisplayName)) {
                e.Cancel = true;
                return;
            }
            using(var sink = new FileOperationProgressSink(false)) {
                if(!ShellMethods.Rename(e.QMenuItem.IDL, e.DisplayName, hwndOwner, sink, false)) {
                    e.Cancel = true;
                    return;
                }
                using(var si = new ShellItem(sink.PIDL, false)) {
                    e.QMenuItem.IDL = si.IDL;
                    e.QMenuItem.Path = si.Path;
                }
            }
        }

        protected override void Dispose(bool disposing) {
            StopWatching();
            base.Dispose(disposing);
        }
    }
}
