using System.ComponentModel;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A reorderable menu of launcher items that also reports a double click on a folder item
    /// (one with its own submenu), which a single click only opens.
    /// </summary>
    internal sealed class DropDownMenuReorderable : DropDownMenuEx {
        public event ToolStripItemClickedEventHandler DirectoryItemClicked;

        public DropDownMenuReorderable(IContainer container, bool fRespondModKeys, bool fEnableShiftKey, bool fChangeImageSelected) : base(container, fRespondModKeys, fEnableShiftKey, fChangeImageSelected) {
            ReorderEnabled = true;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e) {
            base.OnMouseDoubleClick(e);
            ToolStripDropDownItem item = GetItemAt(e.Location) as ToolStripDropDownItem;
            if(item != null && item.HasDropDownItems) {
                DirectoryItemClicked?.Invoke(this, new ToolStripItemClickedEventArgs(item));
            }
        }
    }
}
