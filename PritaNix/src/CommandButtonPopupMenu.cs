/*
 * Shows a command button's context menu as a native Win32 popup menu and reports the user's pick
 * as a PopupMenuCommand. Show puts the entries of Items, the buttons of the named groups and, when
 * asked, the shell's own context menu for the button's target into one menu handle. It then blocks
 * in TrackPopupMenu until the user chooses or cancels. The returned id falls into one of three
 * ranges: 1 to 130 are PopupMenuCommand values; ids from 131 are group items, looked up in a
 * dictionary and exposed through InvokedSubItem; ids from shellBase up go back to the shell's
 * IContextMenu2 to run. The finally block releases the COM object, sub-menus and bitmaps made
 * during Show.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;
namespace PritaNix {
    class CommandButtonPopupMenu : PopupMenu {
        /// <summary>
        /// Set only when Show returns GroupSubItemInvoked. After any other result it keeps its
        /// previous value.
        /// </summary>
        public ItemIDList InvokedSubItem { get; private set; }
        CommandButtonInfo cbi;
        IList<PopupMenuNode> Items;
        public CommandButtonPopupMenu(CommandButtonInfo cbi, IList<PopupMenuNode> items) {
            this.cbi = cbi;
            this.Items = items;
        }

        public override PopupMenuCommand Show(PopupMenuInfo info) {
            IContextMenu2 shellContextMenu = null;
            var submenus = new List<ContextMenu>();
            var bitmaps = new List<IntPtr>();
            // Maps each group-item command id to the item it opens. It is filled while the menu is
            // built and read after tracking.
            var spDic = new Dictionary<int, ItemIDList>();
            // RETURNCMD makes TrackPopupMenu return the chosen id instead of posting a message.
            // Right-to-left layouts also align and mirror the menu.
            uint flags = (uint)(QEnvironment.RightToLeft ? TPM.RETURNCMD | TPM.RIGHTALIGN | TPM.LAYOUTRTL : TPM.RETURNCMD);

            try {
                // Either the link target is resolved, within the button's timeout, or the shell
                // item is used as it is. Any failure here ends in the catch block as Error.
                using(var shellItem = cbi.CreateShellItem(info.Explorer, (ResolveOption)(cbi.SkipResolution ? ResolveOption.ShellItem : ResolveOption.LinkTarget), cbi.ResolutionTimeout, false, false))
                using(var menu = new ContextMenu()) {

                    // The first id above the PopupMenuCommand range, which
                    // CommandIDIsPopupMenuCommand caps below 131. Group items count upward from
                    // here.
                    var subId = 131;
                    // First id for shell items, past every id the group items can take, so the
                    // order of the cases in Items does not matter.
                    var shellBase = subId;
                    // Example: groups with 3 and 2 items take ids 131 to 135, giving shellBase
                    // 136. An unknown group name adds nothing.
                    if (cbi.GroupNames != null) {
                        foreach (var groupName in cbi.GroupNames) {
                            GroupItemInfo g;
                            if (GroupManager.TryGet(groupName, out g)) {
                                shellBase += g.Items.Count;
                            }
                        }
                    }
                    // Only file commands depend on the shell item being available. Every other
                    // command type counts as available.
                    bool isAvailable = (cbi.Type != CommandType.File ||  shellItem.Available);

                    // Each entry is inserted at position 0, so walking Items backwards leaves the
                    // final menu in the original order of Items.
                    foreach (var node in Items.Reverse()) {
                        PopupMenuCommand pmc = node.PopupMenuCommand;
                        string text = MenuTextTable.Get(pmc);

                        // The target's enabled state only disables the commands listed in
                        // DisabledWhenItemIsDisabled. A separator target disables everything that
                        // uses this value.
                        bool enabled = isAvailable
                                    && (info.TargetIsEnabled || !DisabledWhenItemIsDisabled(pmc))
                                    && !info.TargetIsSeparator;

                        switch(pmc) {
                            case PopupMenuCommand.OpenInPlace:
                                // Opening in place needs a folder, whatever the command type.
                                PInvoke.InsertMenu(menu.Handle, 0, makeMenuFlags(enabled && shellItem.IsFolder), pmc, text);
                                break;
                            case PopupMenuCommand.OpenBackground:
                                // Non-file commands always qualify. File commands qualify only
                                // when they point at a folder.
                                PInvoke.InsertMenu(menu.Handle, 0, makeMenuFlags(enabled && (cbi.Type != CommandType.File || shellItem.IsFolder)), pmc, text);
                                break;
                            case PopupMenuCommand.OpenParent:
                                // The desktop has no parent to open.
                                PInvoke.InsertMenu(menu.Handle, 0, makeMenuFlags(enabled && !shellItem.IsDesktop), pmc, text);
                                break;
                            case PopupMenuCommand.OpenNewWindow:
                                PInvoke.InsertMenu(menu.Handle, 0, makeMenuFlags(enabled && (cbi.Type != CommandType.File || shellItem.IsFolder)), pmc, text);
                                break;
                            case PopupMenuCommand.RemoveThis:
                                // Enabled only while the bar is not frozen, regardless of
                                // availability or the target's state.
                                PInvoke.InsertMenu(menu.Handle, 0, makeMenuFlags(!info.BarFrozen), pmc, text);

                                // The HBITMAP is recorded in bitmaps so that the finally block
                                // deletes it after tracking.
                                var hbmRemove = Graphic.ImageStripCache[Graphic.SelectValueByMaxScaling(ImageStripKey.FileOperations16, ImageStripKey.FileOperations24)][4].GetHbitmap(Color.Black);
                                if (hbmRemove != IntPtr.Zero) {
                                    bitmaps.Add(hbmRemove);
                                    PInvoke.SetMenuItemBitmaps(menu.Handle, (int)pmc, MenuFlags.BYCOMMAND, hbmRemove, IntPtr.Zero);
                                }
                                break;
                            case PopupMenuCommand.RenameItem:       // セパレータでない場合のみ有効にする。
                                PInvoke.InsertMenu(menu.Handle, 0, makeMenuFlags(!info.TargetIsSeparator), pmc, text);
                                break;
                            case PopupMenuCommand.ToggleTextLabel:  // セパレータでない場合のみ有効にする。
                                PInvoke.InsertMenu(menu.Handle, 0, makeMenuFlags(!info.TargetIsSeparator, cbi.TextLabelEnabled), pmc, text);
                                break;
                            case PopupMenuCommand.SetIcon:          // セパレータでない場合のみ有効にする。
                                PInvoke.InsertMenu(menu.Handle, 0, makeMenuFlags(!info.TargetIsSeparator), pmc, text);
                                break;
                            case PopupMenuCommand.RemoveIcon:       // セパレーターでないかつアイコンリソース指定されてる時だけ
                                PInvoke.InsertMenu(menu.Handle, 0, makeMenuFlags(!info.TargetIsSeparator && this.cbi.UseIconResource), pmc, text);
                                break;
                            case PopupMenuCommand.Separator:
                                // Separators carry the Separator command as their id but cannot be
                                // chosen.
                                PInvoke.InsertMenu(menu.Handle, 0, MenuFlags.BYPOSITION | MenuFlags.SEPARATOR, pmc, null);
                                break;
                            case PopupMenuCommand.EditThis:
                                // Always enabled, even for separators and unavailable targets.
                                PInvoke.InsertMenu(menu.Handle, 0, MenuFlags.BYPOSITION, pmc, text);
                                break;
                            case PopupMenuCommand.ExportThis:
                                PInvoke.InsertMenu(menu.Handle, 0, makeMenuFlags(!info.TargetIsSeparator), pmc, text);
                                break;
                            case PopupMenuCommand.Execute:
                                PInvoke.InsertMenu(menu.Handle, 0, makeMenuFlags(enabled && !info.TargetIsSeparator), pmc, text);
                                break;
                            case PopupMenuCommand.GroupSubItems:
                                if (cbi.GroupNames != null) {
                                    // Groups and their items are walked backwards because of the
                                    // insertion at position 0. For groups A with 2 items and B
                                    // with 1, B0 gets id 131, a separator follows, then A1 gets
                                    // 132 and A0 gets 133. The menu reads A0, A1, separator, B0.
                                    for (int i = cbi.GroupNames.Length - 1; i > -1; i--) {
                                        GroupItemInfo gi;
                                        if (GroupManager.TryGet(cbi.GroupNames[i], out gi) && gi.Items.Count > 0) {
                                            var subItems = MenuUtility.MakeGroupSubItems(gi, false, null);
                                            for (int ii = subItems.Count - 1; ii > -1; ii--) {
                                                PInvoke.InsertMenu(menu.Handle, 0, MenuFlags.BYPOSITION, (IntPtr)subId, subItems[ii].Text);

                                                // Each item's image is turned into an HBITMAP with a
                                                // black background. It is kept for deletion in
                                                // finally.
                                                string key = Graphic.GetImageKey(gi.EnsurePath(ii), gi.Items[ii], null, null, Graphic.ImageList, false);
                                                var hbm = ((Bitmap)Graphic.ImageList.Images[key]).GetHbitmap(Color.Black);
                                                if (hbm != IntPtr.Zero) {
                                                    bitmaps.Add(hbm);
                                                    PInvoke.SetMenuItemBitmaps(menu.Handle, subId, MenuFlags.BYCOMMAND, hbm, IntPtr.Zero);
                                                }

                                                // subId is incremented only here, so after the loop
                                                // it is one past the last group id. The range test
                                                // after tracking relies on that.
                                                spDic[subId] = (ItemIDList)gi.Items[ii];
                                                subId++;
                                                // Inserted after a group's first item, which places
                                                // it above that group, between it and the previous
                                                // group. No separator is added before the first
                                                // group.
                                                if (ii == 0 && i != 0) {
                                                    PInvoke.InsertMenu(menu.Handle, 0, MenuFlags.BYPOSITION | MenuFlags.SEPARATOR, PopupMenuCommand.Separator, null);
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case PopupMenuCommand.ShellContextMenuItems:
                                // Both shell cases share one lazily created menu object. It is
                                // handed to the message handler while the popup is tracked, and
                                // finally clears it again.
                                if (shellContextMenu == null) {
                                    shellContextMenu = CreateComContextMenu(shellItem);
                                    info.MessageHandlerObject.ContextMenu2 = shellContextMenu;
                                }
                                // If the target cannot give a shell menu, nothing is added and the
                                // other entries still show.
                                if (shellContextMenu != null) {
                                    // Shell items take ids from shellBase upward, which is past the
                                    // group range whichever case is handled first.
                                    // Holding Shift adds the extended verbs.
                                    shellContextMenu.QueryContextMenu(menu.Handle, 0, (uint)shellBase, uint.MaxValue,
                                        (Control.ModifierKeys.HasFlag(Keys.Shift))
                                        ? CMF.CMF_NORMAL | CMF.CMF_EXTENDEDVERBS
                                        : CMF.CMF_NORMAL);
                                }
                                break;
                            case PopupMenuCommand.ShellContextMenuItemsInSubItem:
                                if (shellContextMenu == null) {
                                    shellContextMenu = CreateComContextMenu(shellItem);
                                    info.MessageHandlerObject.ContextMenu2 = shellContextMenu;
                                }
                                if (shellContextMenu != null) {
                                    // The shell verbs fill a separate native menu, which is
                                    // attached as a pop-up entry. It is kept in submenus so that
                                    // finally disposes it.
                                    var mnu = new ContextMenu();
                                    shellContextMenu.QueryContextMenu(mnu.Handle, 0, (uint)shellBase, uint.MaxValue,
                                        (Control.ModifierKeys.HasFlag(Keys.Shift))
                                        ? CMF.CMF_NORMAL | CMF.CMF_EXTENDEDVERBS
                                        : CMF.CMF_NORMAL);
                                    submenus.Add(mnu);
                                    PInvoke.InsertMenu(menu.Handle, 0, MenuFlags.BYPOSITION | MenuFlags.POPUP, mnu.Handle, text);
                                }
                                break;
                        }
                    }

                    // With no message handler, tracking uses no owner window and the invoked shell
                    // command gets a zero window handle.
                    var hwndMessageFilter = info.MessageHandlerObject != null ? info.MessageHandlerObject.Hwnd : IntPtr.Zero;

                    var commandId = PInvoke.TrackPopupMenu(menu.Handle, flags, info.Location.X, info.Location.Y, 0, hwndMessageFilter, IntPtr.Zero);
                    // Ids 1 to 130 are returned as the command itself.
                    if(CommandIDIsPopupMenuCommand(commandId)) {
                        return (PopupMenuCommand)(int)commandId;
                    } else if(131 <= commandId && commandId < subId) {
                        this.InvokedSubItem = spDic[(int)commandId];
                        return PopupMenuCommand.GroupSubItemInvoked;
                    } else if(commandId != 0) {
                        // A non-zero id outside both ranges can only come from the shell menu.
                        // Without one it is reported as Error.
                        if(shellContextMenu != null) {
                            var cmd = new CMINVOKECOMMANDINFO();
                            cmd.cbSize = Marshal.SizeOf(cmd);
                            cmd.fMask = 0;
                            cmd.hwnd = hwndMessageFilter;
                            // The shell expects the verb as an offset from the idCmdFirst passed
                            // to QueryContextMenu. With shellBase 136, id 140 becomes verb 4.
                            cmd.lpVerb = MCR.MAKEINTRESOURCE((int)commandId - shellBase);
                            cmd.lpParameters = IntPtr.Zero;
                            cmd.lpDirectory = IntPtr.Zero;
                            cmd.nShow = 1;
                            cmd.dwHotKey = 0;
                            cmd.hIcon = IntPtr.Zero;
                            shellContextMenu.InvokeCommand(ref cmd);
                            return PopupMenuCommand.ShellContextMenuInvoked;
                        } else {
                            return PopupMenuCommand.Error;
                        }
                    } else {
                        // TrackPopupMenu returns 0 when the menu is dismissed without a choice.
                        return PopupMenuCommand.UserCancel;
                    }
                }
            } catch {
                // Any exception from resolving, building, tracking or invoking is reported as
                // Error. The finally block still cleans up.
                return PopupMenuCommand.Error;
            } finally {
                // The message handler stops using the shell menu before the COM reference is
                // released.
                if(shellContextMenu != null) {
                    info.MessageHandlerObject.ContextMenu2 = null;
                    Marshal.ReleaseComObject(shellContextMenu);
                }
                foreach(var mnu in submenus) {
                    if(mnu != null)
                        mnu.Dispose();
                }
                foreach(var hbm in bitmaps) {
                    PInvoke.DeleteObject(hbm);
                }
            }
        }

        /// <summary>
        /// Returns null when the item is unavailable, when binding to its parent fails, or when the
        /// shell object lacks IContextMenu2. The parent folder is released on every path.
        /// </summary>
        static IContextMenu2 CreateComContextMenu(ShellItem shellItem) {
            IShellFolder ppsf = null;
            try {
                IntPtr ppidlChild;
                if(shellItem.Available && ShellMethods.TryBindToParent((IntPtr)shellItem, out ppsf, out ppidlChild)) {
                    // Asks the parent folder for the context-menu UI object of the single child
                    // id.
                    var uiobj = ppsf.GetUIObjectOf(QExtensionMethods.AsArray(ppidlChild), COMGUIDS.IID_IContextMenu);
                    if(uiobj != null) {
                        // The as-cast queries the COM object for IContextMenu2. On failure the
                        // object is released so that no reference leaks.
                        var menu = uiobj as IContextMenu2;
                        if(menu != null) {
                            return menu;
                        } else {
                            Marshal.ReleaseComObject(uiobj);
                        }
                    }
                }
            } finally {
                if(ppsf != null) {
                    Marshal.ReleaseComObject(ppsf);
                }
            }
            return null;
        }

        static bool CommandIDIsPopupMenuCommand(uint commandID) {
            // The upper bound must equal the first group id in Show. Any PopupMenuCommand value of
            // 131 or more would be read as a group item instead.
            return 1u <= commandID && commandID < 131u;
        }

        static bool DisabledWhenItemIsDisabled(PopupMenuCommand pmc) {
            // Commands listed here are greyed when the target button is disabled. All other
            // commands ignore the target's enabled state.
            switch(pmc) {
                case PopupMenuCommand.OpenInPlace:
                case PopupMenuCommand.OpenBackground:
                case PopupMenuCommand.OpenParent:
                case PopupMenuCommand.OpenNewWindow:
                case PopupMenuCommand.RemoveThis:
                case PopupMenuCommand.RenameItem:
                case PopupMenuCommand.ToggleTextLabel:
                    return true;
                default:
                    return false;
            }
        }

        static MenuFlags makeMenuFlags(bool fEnabled, bool fChecked = false) {
            MenuFlags flags = MenuFlags.BYCOMMAND;
            // Every result contains both BYCOMMAND and BYPOSITION. A disabled entry also gets
            // GRAYED, and a checked one gets CHECKED, so makeMenuFlags(false, true) gives
            // BYCOMMAND, BYPOSITION, GRAYED and CHECKED.
            flags |= fEnabled ? MenuFlags.BYPOSITION : MenuFlags.BYPOSITION | MenuFlags.GRAYED;
            if(fChecked) {
                flags |= MenuFlags.CHECKED;
            }
            return flags;
        }
    }
}
