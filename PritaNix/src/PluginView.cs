using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The plugin list of the options: a row for each plugin with its name, author and
    /// description, and buttons to set its options, enable or disable it and remove its
    /// assembly. Plugin files can be dropped on it.
    /// </summary>
    internal sealed class PluginView : TableLayoutPanel {
        /// <summary>
        /// Rows read Options, Remove and About when they are built, but read Enable and Disable on
        /// every refresh, so changing those two later still shows.
        /// </summary>
        public static string BTN_OPTION = "Options", BTN_DISABLE = "Disable", BTN_ENABLE = "Enable", BTN_REMOVE = "Remove", MNU_PLUGINABOUT = "About";

        public PluginView() {
            AllowDrop = true;
        }

        public event EventHandler<PluginOptionEventArgs> PluginRemoved, PluginOptionRequired, PluginAboutRequired, QueryPluginInfoHasOption;
        public event EventHandler DragDropEx;

        /// <summary>
        /// A snapshot list rather than a live view, so callers can remove controls while they loop
        /// over it.
        /// </summary>
        public IEnumerable<PluginViewItem> PluginViewItems => Controls.OfType<PluginViewItem>().ToList();
        public int ItemsCount => Controls.OfType<PluginViewItem>().Count();
        public IList<string> DroppedFiles { get; private set; } = new List<string>();

        public void AddPluginViewItem(PluginInformation pluginInfo, PluginAssembly pluginAssembly) {
            var item = new PluginViewItem(this, pluginInfo, pluginAssembly);
            var e = new PluginOptionEventArgs(item);
            // Subscribers set HasOption, and that value decides whether the new row shows its
            // Options button.
            QueryPluginInfoHasOption?.Invoke(this, e);
            item.SetHasOption(e.HasOption);
            // RowCount is raised first, so the row index Controls.Count, read before the add, is
            // inside the table.
            RowCount = Controls.Count + 1;
            Controls.Add(item, 0, Controls.Count);
        }

        public void RemovePluginsRange(PluginInformation[] pluginInfos) {
            // Rows match by PluginInformation equality, and rows whose info is not in the array
            // stay.
            foreach(var item in PluginViewItems.Where(i => pluginInfos.Contains(i.PluginInfo))) {
                Controls.Remove(item);
                item.Dispose();
            }
        }

        public void SelectPlugin(int index) {
            var items = PluginViewItems.ToList();
            if(index > -1 && index < items.Count) {
                items[index].Focus();
                ScrollControlIntoView(items[index]);
            }
        }

        /// <summary>
        /// After Apply the rows show the plugins' enabled state as saved.
        /// </summary>
        public void NotifyApplied() {
            foreach(var item in PluginViewItems) {
                item.RefreshState();
            }
        }

        internal void OnRemove(PluginViewItem item) {
            var e = new PluginOptionEventArgs(item);
            PluginRemoved?.Invoke(this, e);
            // A handler can keep the row by setting Cancel. The Contains check stops a row that is
            // no longer in the list from being removed and disposed again.
            if(!e.Cancel && Controls.Contains(item)) {
                Controls.Remove(item);
                item.Dispose();
            }
        }

        internal void OnOption(PluginViewItem item) => PluginOptionRequired?.Invoke(this, new PluginOptionEventArgs(item));
        internal void OnAbout(PluginViewItem item) => PluginAboutRequired?.Invoke(this, new PluginOptionEventArgs(item));

        protected override void OnDragEnter(DragEventArgs e) {
            // Only file drops get the Copy effect, and anything else is refused at entry.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            base.OnDragEnter(e);
        }

        protected override void OnDragDrop(DragEventArgs e) {
            base.OnDragDrop(e);
            // DroppedFiles is replaced on every drop, even by an empty list. Only .dll paths are
            // kept, matched case-insensitively, and DragDropEx fires only when at least one is
            // left.
            DroppedFiles = (e.Data.GetData(DataFormats.FileDrop) as string[] ?? new string[0]).Where(p => p.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)).ToList();
            if(DroppedFiles.Count > 0) {
                DragDropEx?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
