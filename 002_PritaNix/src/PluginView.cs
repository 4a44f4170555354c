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
        public static string BTN_OPTION = "Options", BTN_DISABLE = "Disable", BTN_ENABLE = "Enable", BTN_REMOVE = "Remove", MNU_PLUGINABOUT = "About";

        public PluginView() {
            AllowDrop = true;
        }

        public event EventHandler<PluginOptionEventArgs> PluginRemoved, PluginOptionRequired, PluginAboutRequired, QueryPluginInfoHasOption;
        public event EventHandler DragDropEx;

        public IEnumerable<PluginViewItem> PluginViewItems => Controls.OfType<PluginViewItem>().ToList();
        public int ItemsCount => Controls.OfType<PluginViewItem>().Count();
        public IList<string> DroppedFiles { get; private set; } = new List<string>();

        public void AddPluginViewItem(PluginInformation pluginInfo, PluginAssembly pluginAssembly) {
            var item = new PluginViewItem(this, pluginInfo, pluginAssembly);
            var e = new PluginOptionEventArgs(item);
            QueryPluginInfoHasOption?.Invoke(this, e);
            item.SetHasOption(e.HasOption);
            RowCount = Controls.Count + 1;
            Controls.Add(item, 0, Controls.Count);
        }

        public void RemovePluginsRange(PluginInformation[] pluginInfos) {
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
            if(!e.Cancel && Controls.Contains(item)) {
                Controls.Remove(item);
                item.Dispose();
            }
        }

        internal void OnOption(PluginViewItem item) => PluginOptionRequired?.Invoke(this, new PluginOptionEventArgs(item));
        internal void OnAbout(PluginViewItem item) => PluginAboutRequired?.Invoke(this, new PluginOptionEventArgs(item));

        protected override void OnDragEnter(DragEventArgs e) {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            base.OnDragEnter(e);
        }

        protected override void OnDragDrop(DragEventArgs e) {
            base.OnDragDrop(e);
            DroppedFiles = (e.Data.GetData(DataFormats.FileDrop) as string[] ?? new string[0]).Where(p => p.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)).ToList();
            if(DroppedFiles.Count > 0) {
                DragDropEx?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// One plugin's row in the plugin list.
    /// </summary>
    internal sealed class PluginViewItem : Panel {
        private readonly PluginView owner;
        private readonly Label labelName, labelDescription;
        private readonly Button buttonOption, buttonEnable, buttonRemove;

        public PluginViewItem(PluginView owner, PluginInformation pluginInfo, PluginAssembly pluginAssembly) {
            this.owner = owner;
            PluginInfo = pluginInfo;
            PluingAssembly = pluginAssembly;
            Height = 64;
            Dock = DockStyle.Top;
            Margin = new Padding(0, 0, 0, 2);
            labelName = new Label { AutoSize = true, Location = new Point(4, 4), Font = new Font(SystemFonts.DialogFont, FontStyle.Bold) };
            labelDescription = new Label { AutoSize = false, Location = new Point(4, 22), Size = new Size(300, 36), Text = pluginInfo.Description };
            buttonOption = new Button { Text = PluginView.BTN_OPTION, Location = new Point(310, 4), AutoSize = true, Visible = false };
            buttonEnable = new Button { Location = new Point(310, 32), AutoSize = true };
            buttonRemove = new Button { Text = PluginView.BTN_REMOVE, Location = new Point(400, 32), AutoSize = true };
            buttonOption.Click += (s, e) => owner.OnOption(this);
            buttonEnable.Click += (s, e) => {
                PluginEnabled = !PluginEnabled;
                RefreshState();
            };
            buttonRemove.Click += (s, e) => owner.OnRemove(this);
            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Items.Add(PluginView.MNU_PLUGINABOUT, null, (s, e) => owner.OnAbout(this));
            Controls.AddRange(new Control[] { labelName, labelDescription, buttonOption, buttonEnable, buttonRemove });
            RefreshState();
        }

        public PluginInformation PluginInfo { get; private set; }
        public PluginAssembly PluingAssembly { get; private set; }

        public bool PluginEnabled {
            get { return PluginInfo.Enabled; }
            set { PluginInfo.Enabled = value; }
        }

        internal void SetHasOption(bool fHasOption) {
            buttonOption.Visible = fHasOption;
        }

        internal void RefreshState() {
            labelName.Text = PluginInfo.Name + "  " + PluginInfo.Author;
            labelName.ForeColor = PluginEnabled ? SystemColors.ControlText : SystemColors.GrayText;
            buttonEnable.Text = PluginEnabled ? PluginView.BTN_DISABLE : PluginView.BTN_ENABLE;
        }
    }

    internal sealed class PluginOptionEventArgs : CancelEventArgs {
        public PluginOptionEventArgs(PluginViewItem item) {
            PluginViewItem = item;
        }

        public PluginViewItem PluginViewItem { get; private set; }
        public bool HasOption { get; set; }
    }
}
