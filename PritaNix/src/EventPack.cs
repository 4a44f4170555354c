/*
 * Carries handlers and window context from a built menu to the submenus made from its items. Each
 * constructor fills a different subset. The click-only one sets just ItemClickedHandler, and the
 * tip one sets the sub-folder tip maker and its source. The full one chains to the tip one and
 * then adds the window handles and the other callbacks. Properties that the chosen constructor
 * does not set stay null or IntPtr.Zero. TargetView and the two drag handlers are the only ones
 * that can be set after construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The handlers and context a built menu's items pass on to the sub-menus made from them:
    /// owner windows, click handlers, the sub-folder tip maker and the view the items open in.
    /// </summary>
    internal sealed class EventPack {
        public EventPack(ToolStripItemClickedEventHandler itemClickedHandler) {
            ItemClickedHandler = itemClickedHandler;
        }

        public EventPack(Func<SubDirTip> createSubDirTip, SubFolderTipSource tipSource) {
            CreateSubDirTip = createSubDirTip;
            TipSource = tipSource;
        }

        /// <summary>
        /// Chains to the tip constructor, so CreateSubDirTip and TipSource are set first;
        /// ItemClickedHandler is left null by this path.
        /// </summary>
        public EventPack(IntPtr hwnd, IntPtr hwndExplorer, EventHandler<ItemRightClickedEventArgs> itemRightClickedHandler, EventHandler doubleClickHandler,
                Action<IEnumerable<ToolStripItem>, bool, TargetView> replaceTokenCallback, Func<SubDirTip> createSubDirTip, SubFolderTipSource tipSource,
                Action<DropDownMenuEx> subscribeStatusText) : this(createSubDirTip, tipSource) {
            Hwnd = hwnd;
            HwndExplorer = hwndExplorer;
            ItemRightClickedHandler = itemRightClickedHandler;
            DoubleClickHandler = doubleClickHandler;
            ReplaceTokenCallback = replaceTokenCallback;
            SubscribeStatusText = subscribeStatusText;
        }

        public IntPtr Hwnd { get; private set; }
        public IntPtr HwndExplorer { get; private set; }
        public ToolStripItemClickedEventHandler ItemClickedHandler { get; private set; }
        public EventHandler<ItemRightClickedEventArgs> ItemRightClickedHandler { get; private set; }
        public EventHandler DoubleClickHandler { get; private set; }
        public Action<IEnumerable<ToolStripItem>, bool, TargetView> ReplaceTokenCallback { get; private set; }
        public Func<SubDirTip> CreateSubDirTip { get; private set; }
        public SubFolderTipSource TipSource { get; private set; }
        public Action<DropDownMenuEx> SubscribeStatusText { get; private set; }
        public TargetView TargetView { get; set; }
        public EventHandler<QDragEventArgs> DropToMenuEventHandler { get; set; }
        public EventHandler<QDragEventArgs> QueryDropDescriptionHandler { get; set; }
    }
}
