/*
 * Mirrors the text of the hovered item of each subscribed tool strip into the Explorer window's
 * status bar, and clears the bar when the pointer leaves. Subscribe attaches the handlers once per
 * strip and records a per-strip details flag, which MouseMove reads on every move. A strip's entry
 * is removed when the strip is disposed.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Shows the text of the item under the mouse of a subscribed strip or menu in the window's
    /// status bar: its status text when details are asked for, otherwise its tooltip or text.
    /// </summary>
    internal sealed class StatusbarMessageHelper {
        private ExplorerManager explorerManager;
        /// <summary>
        /// The presence of a key means the handlers are attached. The value is the details flag,
        /// which a repeat Subscribe replaces without attaching the handlers twice.
        /// </summary>
        private Dictionary<ToolStrip, bool> dicSubscribed = new Dictionary<ToolStrip, bool>();

        public StatusbarMessageHelper(ExplorerManager explorerManager) {
            this.explorerManager = explorerManager;
        }

        public void Subscribe<T>(T toolStrip, bool fDetails = false) where T : ToolStrip {
            if(toolStrip == null) {
                return;
            }
            if(!dicSubscribed.ContainsKey(toolStrip)) {
                toolStrip.MouseMove += toolStrip_MouseMove;
                toolStrip.MouseLeave += toolStrip_MouseLeave;
                toolStrip.Disposed += (sender, e) => dicSubscribed.Remove((ToolStrip)sender);
            }
            dicSubscribed[toolStrip] = fDetails;
        }

        private void toolStrip_MouseMove(object sender, MouseEventArgs e) {
            var toolStrip = (ToolStrip)sender;
            ToolStripItem item = toolStrip.GetItemAt(e.Location);
            string text = null;
            if(item != null) {
                var statusItem = item as IStatusbarTextItem;
                // With details on and a StatusText of "x", "x" is shown. With details off, or an
                // empty StatusText, a non-empty ToolTipText is used, and otherwise Text.
                text = dicSubscribed[toolStrip] && statusItem != null && !string.IsNullOrEmpty(statusItem.StatusText) ? statusItem.StatusText
                    : !string.IsNullOrEmpty(item.ToolTipText) ? item.ToolTipText : item.Text;
            }
            // A null text, from no item under the pointer or a null Text, becomes empty and clears
            // the bar.
            explorerManager.Explorer.StatusText = text ?? string.Empty;
        }

        private void toolStrip_MouseLeave(object sender, System.EventArgs e) {
            explorerManager.Explorer.StatusText = string.Empty;
        }
    }
}
