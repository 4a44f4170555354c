/*
 * Defines the shared pieces of popup menus. A factory returns a PopupMenu, and its Show receives a
 * PopupMenuInfo describing where and how the menu opens, then returns a command. PopupMenuNode
 * forms the item tree: a leaf carries one command, and a submenu node carries its text and a list
 * of children. All menus share one static bitmap cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    internal abstract class PopupMenuFactory {
        public abstract PopupMenu Create();
    }

    internal abstract class DelegateProvider {
        public abstract ToolStripItemClickedEventHandler DefaultEvent { get; }
    }

    internal sealed class PopupMenuInfo {
        public Point Location { get; private set; }
        public IntPtr Explorer { get; set; }
        public bool ByKeyboard { get; private set; }
        public bool TargetIsEnabled { get; private set; }
        public bool BarFrozen { get; private set; }
        public bool BarLocked { get; set; }
        /// <summary>
        /// 设置是否显示
        /// </summary>
        public bool AnyToolbarAutoHide { get; set; }
        /// <summary>
        /// 是否分隔线
        /// </summary>
        public bool TargetIsSeparator { get; private set; }
        public ContextMenuStrip ContextMenuStrip { get; private set; }
        public DelegateProvider DelegateProvider { get; private set; }
        public ContextMenuMessageHandler MessageHandlerObject { get; set; }

        /// <summary>
        /// Leaves every property at its default, so only the public setters (Explorer, BarLocked,
        /// AnyToolbarAutoHide, MessageHandlerObject) can fill it afterwards.
        /// </summary>
        public PopupMenuInfo() { }

        /// <summary> 浏览器上下文菜单（快捷菜单） </summary>
        public PopupMenuInfo(Point pnt, IntPtr hwndExplorer, bool fByKey, bool fFrozen, ContextMenuMessageHandler contextMenuMessageHandler, ToolStripItem tsiTarget) {
            // tsiTarget is dereferenced here, so a null target throws. ContextMenuStrip and
            // DelegateProvider stay null on this path.
            Location = pnt;
            Explorer = hwndExplorer;
            ByKeyboard = fByKey;
            TargetIsEnabled = tsiTarget.Enabled;
            BarFrozen = fFrozen;
            MessageHandlerObject = contextMenuMessageHandler;
            TargetIsSeparator = tsiTarget is ToolStripSeparator;
        }

        public PopupMenuInfo(Point pnt, bool fToolbarLocked, bool fAnyToolbarAutoHide, ContextMenuStrip contextMenuStrip, DelegateProvider delegateProvider) {
            // Explorer stays zero and MessageHandlerObject stays null on this path, though both
            // can still be set later.
            Location = pnt;
            BarLocked = fToolbarLocked;
            AnyToolbarAutoHide = fAnyToolbarAutoHide;
            ContextMenuStrip = contextMenuStrip;
            DelegateProvider = delegateProvider;
        }
    }

    internal sealed class PopupMenuNode {
        public PopupMenuCommand PopupMenuCommand { get; private set; }
        public IList<PopupMenuNode> SubItems { get; set; }
        public string DisplayText { get; private set; }
        public string StatusText { get; private set; }

        // Normal menu item.
        public PopupMenuNode(PopupMenuCommand popupMenuCommand) {
            // SubItems stays null for a leaf, so code walking the tree must check it before
            // iterating.
            PopupMenuCommand = popupMenuCommand;
        }

        // Submenu.
        public PopupMenuNode(string subMenuText, string subStatuText = null) {
            DisplayText = subMenuText;
            StatusText = subStatuText;
            // A submenu is marked by the SubMenu command and starts with an empty, growable child
            // list.
            PopupMenuCommand = PopupMenuCommand.SubMenu;
            SubItems = new List<PopupMenuNode>();
        }
    }

    internal abstract class PopupMenu {
        /// <summary>
        /// Static, so a single cache is shared by every PopupMenu subclass and instance.
        /// </summary>
        protected static ResourceCache<BmpCacheKey, Bitmap> imageCache =
            new ResourceCache<BmpCacheKey, Bitmap>(KeyResourceConverters.ToBitmap, true);

        /// <summary> Opens this ContextMenuStrip. </summary>
        public abstract PopupMenuCommand Show(PopupMenuInfo info);
    }
}
