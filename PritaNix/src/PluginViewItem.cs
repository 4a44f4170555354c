using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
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
            // The 64-pixel height fits the bold name at y 4 and the 36-pixel description from y 22
            // to 58, plus a 2-pixel bottom margin between rows.
            Height = 64;
            Dock = DockStyle.Top;
            Margin = new Padding(0, 0, 0, 2);
            labelName = new Label { AutoSize = true, Location = new Point(4, 4), Font = new Font(SystemFonts.DialogFont, FontStyle.Bold) };
            labelDescription = new Label { AutoSize = false, Location = new Point(4, 22), Size = new Size(300, 36), Text = pluginInfo.Description };
            // Hidden until PluginView calls SetHasOption with the subscribers' answer.
            buttonOption = new Button { Text = PluginView.BTN_OPTION, Location = new Point(310, 4), AutoSize = true, Visible = false };
            buttonEnable = new Button { Location = new Point(310, 32), AutoSize = true };
            buttonRemove = new Button { Text = PluginView.BTN_REMOVE, Location = new Point(400, 32), AutoSize = true };
            buttonOption.Click += (s, e) => owner.OnOption(this);
            // The toggle writes straight into PluginInfo.Enabled, and the row repaints only
            // itself. NotifyApplied later refreshes every row.
            buttonEnable.Click += (s, e) => {
                PluginEnabled = !PluginEnabled;
                RefreshState();
            };
            buttonRemove.Click += (s, e) => owner.OnRemove(this);
            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Items.Add(PluginView.MNU_PLUGINABOUT, null, (s, e) => owner.OnAbout(this));
            Controls.AddRange(new Control[] { labelName, labelDescription, buttonOption, buttonEnable, buttonRemove });
            // Fills the name, colour and Enable/Disable caption before the row is first shown.
            RefreshState();
        }

        public PluginInformation PluginInfo { get; private set; }
        public PluginAssembly PluingAssembly { get; private set; }

        /// <summary>
        /// There is no backing field, so the row and its PluginInformation always share one enabled
        /// flag.
        /// </summary>
        public bool PluginEnabled {
            get { return PluginInfo.Enabled; }
            set { PluginInfo.Enabled = value; }
        }

        internal void SetHasOption(bool fHasOption) {
            buttonOption.Visible = fHasOption;
        }

        internal void RefreshState() {
            // The name and author are joined by two spaces.
            labelName.Text = PluginInfo.Name + "  " + PluginInfo.Author;
            labelName.ForeColor = PluginEnabled ? SystemColors.ControlText : SystemColors.GrayText;
            buttonEnable.Text = PluginEnabled ? PluginView.BTN_DISABLE : PluginView.BTN_ENABLE;
        }
    }
}
