/*
 * Wraps a SysTreeView32 window used as the navigation pane. It is reached either through an
 * IShellBrowser, from which the handle is looked up on demand, or directly through a given handle.
 * Its members send tree-view messages to hit-test, start a label edit, get or set the caret item,
 * and set colors. GetShellItemFromNode builds a full pidl for a node by walking up to the root,
 * then combining each level's pidl on the way back down.
 */
using System;
using System.Collections.Generic;
using PritaNix.Interop;
using System.Drawing;

namespace PritaNix
{
    internal sealed class NavigationPane
    {
        /// <summary>
        /// Null when the handle constructor was used, or after Cleanup; Handle then cannot look the
        /// window up again.
        /// </summary>
        IShellBrowser sb;
        IntPtr hwnd;

        public NavigationPane(IShellBrowser shellBrowser)
        {
            this.sb = shellBrowser;
            this.TargetView = TargetView.Default;
        }

        public NavigationPane(IntPtr hwndSysTreeView32)
        {
            this.hwnd = hwndSysTreeView32;
        }

        /// <summary>
        /// Looked up on first read and cached. After InitializeHandle zeroes it, the next read
        /// looks it up again through sb, if sb is still set.
        /// </summary>
        public IntPtr Handle
        {
            get {
                if((hwnd == IntPtr.Zero) && (sb != null))
                {
                    this.hwnd = WindowUtil.GetTreeView(this.sb);
                }
                return hwnd;
            }
        }

        public bool Available => Handle != IntPtr.Zero;

        public bool Focused => (Handle != IntPtr.Zero) && (this.Handle == PInvoke.GetFocus());

        public void Cleanup()
        {
            this.sb = null;
        }

        public void InitializeHandle()
        {
            this.hwnd = IntPtr.Zero;
        }

        /// <summary>
        /// Unpacks the point from lParam into TVHITTESTINFO and sends TVM_HITTEST. It returns the
        /// item under the point, or zero when there is none, and passes the hit flags out.
        /// </summary>
        public unsafe IntPtr HitTest(IntPtr lParam, out int flags)
        {
            TVHITTESTINFO hitTestInfo = new TVHITTESTINFO();
            hitTestInfo.pt = new POINT(MCR.GET_POINT_LPARAM(lParam));
            TVHITTESTINFO* lpht = &hitTestInfo;
            IntPtr result = PInvoke.SendMessage(Handle, TV.HITTEST, null, lpht);
            flags = (int)hitTestInfo.flags;
            return result;
        }

        public void StartRename(IntPtr hitem)
        {
            // Focus moves to the tree before the label edit starts.
            PInvoke.SetFocus(Handle);
            PInvoke.SendMessage(Handle, TV.EDITLABEL, IntPtr.Zero, hitem);
        }

        public IntPtr SelectedNode
        {
            // TVGN_CARET addresses the tree's selected item.
            get => PInvoke.SendMessage(Handle, TV.GETNEXTITEM, TVGN.CARET, IntPtr.Zero);
            set => PInvoke.SendMessage(Handle, TV.SELECTITEM, TVGN.CARET, value);
        }

        public void Focus() => PInvoke.SetFocus(Handle);

        public Point DragStartPoint { get; set; }

        public IntPtr PreviousMouseDownItemHandle { get; set; }

        /// <summary>
        /// Returns an empty ShellItem when any node on the path cannot be read or has no lParam. A
        /// link is replaced by its resolved target.
        /// </summary>
        public unsafe ShellItem GetShellItemFromNode(IntPtr hitem)
        {
            IntPtr pidl = IntPtr.Zero;
            Stack<IntPtr> stack = new Stack<IntPtr>();
            IntPtr hParent;
            // Example: for node C under B under A, the loop pushes C, B, A, so the pops below run
            // from the root A down to C.
            do
            {
                stack.Push(hitem);
                hParent = PInvoke.SendMessage(Handle, TV.GETNEXTITEM, TVGN.PARENT, hitem);
                hitem = hParent;
            }
            while (hParent != IntPtr.Zero);
            TVITEM tvItem = new TVITEM();
            // Only lParam is requested from TVM_GETITEM.
            tvItem.mask = TVIF.PARAM;
            TVITEM* item = &tvItem;
            int depth = 0;
            while (stack.Count > 0)
            {
                item->hItem = stack.Pop();
                // At the last node, the pidl built so far is compared with one of two fixed paths,
                // the first at depth 2 (fLibraries) and the second at depth 1 (fHome).
                bool fLibraries = depth == 2 && stack.Count == 0 && ShellMethods.GetPath(pidl) == "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}";
                bool fHome = depth == 1 && stack.Count == 0 && ShellMethods.GetPath(pidl) == "::{679F85CB-0220-4080-B29B-5540CC05AAB6}";
                if (IntPtr.Zero != PInvoke.SendMessage(Handle, TV.GETITEM, null, item))
                {
                    if (item->lParam != IntPtr.Zero)
                    {
                        // lParam is followed through two pointers: its first field points to a
                        // block whose first field is the pidl that ILCombine appends to the pidl
                        // built so far.
                        IntPtr pidlCombined = PInvoke.ILCombine(pidl, *(IntPtr*)(void*)(*(IntPtr*)((void*)item->lParam)));
                        // The previous accumulated pidl is freed once combined, so only one
                        // accumulated pidl is held at a time.
                        if (pidl != IntPtr.Zero)
                        {
                            PInvoke.CoTaskMemFree(pidl);
                        }
                        if (fLibraries || fHome)
                        {
                            // In the two special cases, the combined pidl is replaced by a fresh
                            // one parsed from its path, and the combined one is freed. An empty
                            // path keeps the combined pidl.
                            string path = ShellMethods.GetPath(pidlCombined);
                            if (!string.IsNullOrEmpty(path))
                            {
                                PInvoke.SHParseDisplayName(path, out pidl);
                                if (pidlCombined != IntPtr.Zero)
                                {
                                    PInvoke.CoTaskMemFree(pidlCombined);
                                }
                            }
                            else
                            {
                                pidl = pidlCombined;
                            }
                        }
                        else
                        {
                            pidl = pidlCombined;
                        }
                    }
                    else
                    {
                        return new ShellItem(IntPtr.Zero, true);
                    }
                }
                else
                {
                    return new ShellItem(IntPtr.Zero, true);
                }
                depth++;
            }
            ShellItem shellItem = new ShellItem(pidl, true);
            ShellItem result;
            // For a link, the resolved item is returned and the link item is disposed by the using
            // block. The tree handle is the owner for any modal UI.
            if (shellItem.IsLink)
            {
                using (shellItem)
                {
                    result = shellItem.ResolveLink(Handle, ResolveOption.ModalUI, Config.ResolverLongTimeout);
                    return result;
                }
                
            }
            return shellItem;
        }

        public TargetView TargetView { get; set; }

        /// <summary>
        /// In night mode, a color that is not overridden is set to the explicit shell color.
        /// Otherwise -1 is sent, which the tree-view control treats as its system default.
        /// </summary>
        public void UpdateColors(bool fFore, bool fBack)
        {
            if (QEnvironment.InNightMode)
            {
                PInvoke.SendMessage(Handle, TVM.TVM_SETTEXTCOLOR, 0, ColorTranslator.ToWin32(fFore ? Config.FolderTreeForeColor : ShellColors.Text));
                PInvoke.SendMessage(Handle, TVM.TVM_SETBKCOLOR, 0, ColorTranslator.ToWin32(fBack ? Config.FolderTreeBackColor : ShellColors.TreeViewBack));
            }
            else
            {
                PInvoke.SendMessage(Handle, TVM.TVM_SETTEXTCOLOR, 0, fFore ? ColorTranslator.ToWin32(Config.FolderTreeForeColor) : -1);
                PInvoke.SendMessage(Handle, TVM.TVM_SETBKCOLOR, 0, fBack ? ColorTranslator.ToWin32(Config.FolderTreeBackColor) : -1);
            }
        }
    }
}
