using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A click on a menu item with the button used, whether it stands for several chosen items,
    /// and the view the item is to open in.
    /// </summary>
    internal sealed class ItemClickedEventArgs : ToolStripItemClickedEventArgs {
        public ItemClickedEventArgs(ToolStripItem clickedItem, bool fMultipleItemClicked, MouseButtons button, TargetView targetView) : base(clickedItem) {
            MultipleItemClicked = fMultipleItemClicked;
            Button = button;
            TargetView = targetView;
        }

        public bool MultipleItemClicked { get; private set; }
        public MouseButtons Button { get; private set; }
        public TargetView TargetView { get; private set; }
    }
}
