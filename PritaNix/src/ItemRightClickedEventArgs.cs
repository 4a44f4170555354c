using System;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A right (or middle) click on a menu item. Point is in the menu's client coordinates;
    /// MessageHandlerObject carries the shell context menu the handler shows, and PostProcess
    /// tells the menu what to do afterwards.
    /// </summary>
    internal sealed class ItemRightClickedEventArgs : EventArgs {
        public ItemRightClickedEventArgs(ToolStripItem clickedItem, bool fMultipleItemClicked, Point point, ContextMenuMessageHandler messageHandler, IntPtr hwndShield) {
            ClickedItem = clickedItem;
            MultipleItemClicked = fMultipleItemClicked;
            Point = point;
            MessageHandlerObject = messageHandler;
            ShieldWindow = hwndShield;
        }

        public ToolStripItem ClickedItem { get; private set; }
        public bool MultipleItemClicked { get; private set; }
        public Point Point { get; private set; }
        public ContextMenuMessageHandler MessageHandlerObject { get; private set; }

        /// <summary>
        /// The window that owns dialogs shown from the handler, so they stay in front.
        /// </summary>
        public IntPtr ShieldWindow { get; private set; }

        public RightClickedPostProcess PostProcess { get; set; }
    }
}
