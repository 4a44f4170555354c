/*
 * A menu item that widens its preferred size by a fixed amount per tab character and refreshes its
 * cached tab-expanded text size whenever its owner changes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PritaNix
{
    sealed class ExpandTabToolStripMenuItem : ToolStripMenuItem
    {
        public ExpandTabToolStripMenuItem(string text, string name = null) : base(text)
        {
            if(!string.IsNullOrEmpty(name)) {
                this.Name = name;
            }
        }

        protected override void OnOwnerChanged(EventArgs e)
        {
            base.OnOwnerChanged(e);
            // Any error from the refresh is swallowed after the base handler has already run.
            try {
                ReflectionUtil.RefreshCachedTextSizeWithTabsExpanded(this);
            }
            catch {
            }
        }

        public override Size GetPreferredSize(Size constrainingSize)
        {
            int tabCount = this.Text.Count(c => c == '\t');
            Size size = base.GetPreferredSize(constrainingSize);
            // "Open\tCtrl+O" has one tab, so a base width of 100 becomes 130.
            size.Width += 30 * tabCount;
            return size;
        }
    }
}
