using System.Windows.Forms;

namespace QTPlugin {
    public interface IBarDropButton : IBarButton {
        bool IsSplitButton { get; }
        void OnDropDownOpening(ToolStripDropDownMenu menu);
        /// <summary>
        /// mouseButton tells which mouse button clicked the drop-down item.
        /// </summary>
        void OnDropDownItemClick(ToolStripItem item, MouseButtons mouseButton);
    }
}
