using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A tab control whose pages turn with the mouse wheel while the pointer is over the tabs.
    /// </summary>
    internal sealed class WheelableTabControl : TabControl {
        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
            for(int i = 0; i < TabCount; i++) {
                if(GetTabRect(i).Contains(e.Location)) {
                    int index = SelectedIndex + (e.Delta > 0 ? -1 : 1);
                    if(index >= 0 && index < TabCount) {
                        SelectedIndex = index;
                    }
                    return;
                }
            }
        }
    }
}
