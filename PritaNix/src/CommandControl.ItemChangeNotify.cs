/*
 * Reacts to a shell change notification by walking every command button, nested drop-down items
 * included, and updating those whose File-type target is affected. The event kind comes from the
 * control's shellEvent field with the ASSOCCHANGED and UPDATEIMAGE bits masked off, and the
 * notification's pidl1 and pidl2 identify the item involved. Each case builds a recursive search
 * delegate that resolves a ShellItem per button and collects matches. It then offers removal
 * through a message bar, refreshes icons, or rewrites the stored location and calls
 * CommandBarChange. Buttons flagged IsSlow are skipped and never resolved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
	internal sealed partial class CommandControl : DpiAwareControl {

        /// <summary>
        /// sni must carry pidl1 for every handled case; the RENAMEITEM case also reads pidl2 as the
        /// item's new location.
        /// </summary>
        private void ItemChangeNotify(ShellNotifyInfo sni) {
            string path;
            List<Tuple<ToolStripItem, CommandButtonInfo>> lstAffectedItems;
            // search starts as null and is assigned later, so each delegate can call itself
            // recursively through the captured variable.
            Action<ToolStripItem> search = null;
            // Masking leaves one event value for the switch; for example DELETE|UPDATEIMAGE
            // becomes DELETE, while any unlisted value reaches the default branch.
            SHCNE shcne = this.shellEvent & ~(SHCNE.ASSOCCHANGED|SHCNE.UPDATEIMAGE);   // 重複不可なビットを除外する

            switch(shcne) {
                // A button is queued only when pidl1 is a parent of its item, its target is local
                // or has no file path, and Validate reports it no longer valid; network paths are
                // left alone.
                case SHCNE.DELETE: // Verify
                    lstAffectedItems = new List<Tuple<ToolStripItem, CommandButtonInfo>>();
                    search = delegate(ToolStripItem tsi) {
                        ICommandButton cmdButton = tsi as ICommandButton;
                        if(cmdButton != null && cmdButton.ButtonInfo != null) {
                            if(cmdButton.ButtonInfo.Type == CommandType.File && !cmdButton.ButtonInfo.IsSlow) {
                                // The ShellItem is disposed at the end of this block, so all
                                // checks on it must happen inside.
                                using(ShellItem si = cmdButton.ButtonInfo.CreateShellItem(hwndExplorer, ResolveOption.Silent, 200)) {
                                    if(PritaNix.Interop.PInvoke.ILIsParent(sni.pidl1, si.PIDL, false)) {
                                        if(!si.HasPath || !PathString.IsNetwork(si.Path)) {
                                        // 該当ボタンを削除対象に積む
                                            if(!si.Validate()) {
                                                lstAffectedItems.Add(Tuple.Create(tsi, cmdButton.ButtonInfo));
                                            }
                                        }
                                    }
                                }
                            }
                            // Drop-down children are searched for every command button with
                            // ButtonInfo, whether or not the button itself matched, so nested
                            // favorites are reached too.
                            ToolStripDropDownItem tsddi = tsi as ToolStripDropDownItem;
                            if(tsddi != null && tsddi.HasDropDownItems) {
                                foreach(ToolStripItem tsiChild in tsddi.DropDownItems) {
                                    search(tsiChild);
                                }
                            }
                        }
                    };
                    // Only top-level items from the indexer start the walk; deeper items are
                    // reached by the recursion.
                    for(int j = 0; j < Count; j++) {
                        search(this[j]);
                    }
                    if(lstAffectedItems.Count != 0) {
                        // Nothing is removed until the user accepts the message bar, which lists
                        // the names of the affected entries; the removal lambda runs later over
                        // the captured list.
                        MsgBar.Show(StringResources.LoadArray(StringResources.Dialogs.DeleteFavorite), lstAffectedItems.Select(item => item.Item2.Name), () => {
                            foreach(Tuple<ToolStripItem, CommandButtonInfo> tuple in lstAffectedItems) {
                                // Docked items are detached first, then the button infos are
                                // removed from the command store in one call.
                                DockRemove(tuple.Item1);
                            }
                            bool fChange = RemoveCommands(lstAffectedItems.Select(item => item.Item2).ToList());
                            if(fChange) {
                                // map finds the arItemList entry for each removed ButtonInfo, and
                                // only infos still present there are rearranged in their
                                // drop-down.
                                var map = arItemList.ToDictionary(item => item.ButtonInfo, item => item);
                                foreach(Tuple<ToolStripItem, CommandButtonInfo> tuple in lstAffectedItems) {
                                    if(map.ContainsKey(tuple.Item2)) {
                                        DropDownArrangement.RemoveItemAndArrange(map[tuple.Item2]);
                                    }
                                }
                            }
                        });
                    }
                    break;
                case SHCNE.MKDIR:    // fall through
                case SHCNE.DELETEFOLDER: {
                    // Without a file-system path the notification is ignored, because matching
                    // here compares paths.
                    path = sni.pidl1.GetPath();
                    if(string.IsNullOrEmpty(path)) {
                        return;
                    }
                    lstAffectedItems = new List<Tuple<ToolStripItem, CommandButtonInfo>>();
                    search = delegate(ToolStripItem tsi) {
                        ICommandButton cmdButton = tsi as ICommandButton;
                        if(cmdButton != null && cmdButton.ButtonInfo != null) {
                            if(cmdButton.ButtonInfo.Type == CommandType.File && !cmdButton.ButtonInfo.IsSlow) {
                                using(ShellItem si = cmdButton.ButtonInfo.CreateShellItem(hwndExplorer, ResolveOption.Silent, 200)) {
                                    // fCreate is passed as ILIsParent's third argument; in this
                                    // case it is true only for MKDIR, while the DELETE case always
                                    // passes false.
                                    bool fCreate=(shellEvent==SHCNE.MKDIR||shellEvent==SHCNE.CREATE);
                                    // A button matches if its path equals the folder path ignoring
                                    // case, or if pidl1 is a parent of its item.
                                    if((si.HasPath && String.Equals(path, si.Path, StringComparison.OrdinalIgnoreCase)) ||
                                            PritaNix.Interop.PInvoke.ILIsParent(sni.pidl1, si.PIDL, fCreate)) {
                                        lstAffectedItems.Add(Tuple.Create(tsi, cmdButton.ButtonInfo));    // 該当アイテムをリストアップ
                                    }
                                }
                            }
                            ToolStripDropDownItem tsddi = tsi as ToolStripDropDownItem;
                            if(tsddi != null && tsddi.HasDropDownItems) {
                                foreach(ToolStripItem tsiChild in tsddi.DropDownItems) {
                                    search(tsiChild);
                                }
                            }
                        }
                    };
                    for(int j = 0; j < Count; j++) {
                        search(this[j]);
                    }
                    foreach(Tuple<ToolStripItem, CommandButtonInfo> tuple in lstAffectedItems) {
                        // Matched buttons are kept; only their icons are rebuilt so they reflect
                        // the folder's new state, with ImageTrash supplied to the cache.
                        tuple.Item1.Image = commandBarImageCache.CreateImageForInfo(tuple.Item2, IconSize, ImageTrash);
                    }
                    break;
                }
                case SHCNE.RENAMEITEM:  // リネーム・移動
                    // pidl1 is bound as an IShellFolder that then serves both for comparing IDs
                    // and for naming pidl2; a null folder skips the event.
                    using(ComObject<IShellFolder> shellFolder = ShellMethods.BindToFolder<IShellFolder>(sni.pidl1)) {
                        /* shellFolder === null の時は除外対象 */
                        if(!shellFolder.IsNull()) {
                            lstAffectedItems = new List<Tuple<ToolStripItem, CommandButtonInfo>>();
                            search = delegate(ToolStripItem tsi) {
                                ICommandButton cmdButton = tsi as ICommandButton;
                                if(cmdButton != null && cmdButton.ButtonInfo != null) {
                                    if(cmdButton.ButtonInfo.Type == CommandType.File && !cmdButton.ButtonInfo.IsSlow) {
                                        using(ShellItem si = cmdButton.ButtonInfo.CreateShellItem(hwndExplorer, ResolveOption.Silent, 200)) {
                                            if(si.Available && ShellMethods.CompareIDs(sni.pidl1, si.PIDL, shellFolder)) {
                                                // A button that stores an IDL gets pidl2's IDL data,
                                                // one without gets pidl2's display name as its Path,
                                                // so the button follows the renamed or moved item.
                                                if(!ShellMethods.IsIDLNullOrEmpty(cmdButton.ButtonInfo.IDL)) {
                                                    cmdButton.ButtonInfo.IDL = ShellMethods.GetIDLData(sni.pidl2);
                                                } else {
                                                    cmdButton.ButtonInfo.Path = ShellMethods.GetDisplayName(shellFolder, sni.pidl2, false);
                                                }
                                                lstAffectedItems.Add(Tuple.Create(tsi, cmdButton.ButtonInfo));
                                            }
                                        }
                                    }
                                    ToolStripDropDownItem tsddi = tsi as ToolStripDropDownItem;
                                    if(tsddi != null && tsddi.HasDropDownItems) {
                                        foreach(ToolStripItem tsiChild in tsddi.DropDownItems) {
                                            search(tsiChild);
                                        }
                                    }
                                }
                            };
                            for(int j = 0; j < Count; j++) {
                                search(this[j]);
                            }
                            foreach(Tuple<ToolStripItem, CommandButtonInfo> tuple in lstAffectedItems) {
                                tuple.Item1.Image = commandBarImageCache.CreateImageForInfo(tuple.Item2, IconSize, ImageTrash);
                            }
                            // CommandBarChange runs only when at least one button was rewritten.
                            if(lstAffectedItems.Count != 0) {
                                CommandBarChange();
                            }
                        }
                    }
                    break;
                case SHCNE.CREATE:  // 新規作成
                case SHCNE.MEDIAINSERTED:   // デバイス
                    // CREATE and MEDIAINSERTED share handling: matching buttons get refreshed
                    // icons, and those with a local path and a stored IDL have the IDL rebuilt
                    // from that path.
                    using(ComObject<IShellFolder> shellFolder = ShellMethods.BindToFolder<IShellFolder>(sni.pidl1)) {
                        /* shellFolder === null の時は除外対象 */
                        if(!shellFolder.IsNull()) {
                            bool fAnyChange = false;
                            lstAffectedItems = new List<Tuple<ToolStripItem, CommandButtonInfo>>();
                            search = delegate(ToolStripItem tsi) {
                                ICommandButton cmdButton = tsi as ICommandButton;
                                if(cmdButton != null && cmdButton.ButtonInfo != null) {
                                    if(cmdButton.ButtonInfo.Type == CommandType.File && !cmdButton.ButtonInfo.IsSlow) {
                                        using(ShellItem si = cmdButton.ButtonInfo.CreateShellItem(hwndExplorer, ResolveOption.Silent, 200)) {
                                            if(si.Available && ShellMethods.CompareIDs(sni.pidl1, si.PIDL, shellFolder)) {
                                                if(si.HasPath && !PathString.IsNetwork(si.Path)) {
                                                    // A fresh ShellItem from the path supplies the
                                                    // current IDL; fAnyChange records that stored data
                                                    // changed, and only that triggers CommandBarChange.
                                                    using(ShellItem si2 = new ShellItem(si.Path)) {
                                                        if(si2.Available && !ShellMethods.IsIDLNullOrEmpty(cmdButton.ButtonInfo.IDL)) {
                                                            cmdButton.ButtonInfo.IDL = si2.IDL;
                                                            fAnyChange = true;
                                                        }
                                                    }
                                                }
                                                // The icon is refreshed for every match, even when
                                                // the IDL was not replaced.
                                                tsi.Image = commandBarImageCache.CreateImageForInfo(cmdButton.ButtonInfo, IconSize, ImageTrash);
                                            }
                                        }
                                    }
                                    ToolStripDropDownItem tsddi = tsi as ToolStripDropDownItem;
                                    if(tsddi != null && tsddi.HasDropDownItems) {
                                        foreach(ToolStripItem tsiChild in tsddi.DropDownItems) {
                                            search(tsiChild);
                                        }
                                    }
                                }
                            };
                            for(int j = 0; j < Count; j++) {
                                search(this[j]);
                            }
                            if(fAnyChange) {
                                CommandBarChange();
                            }
                            // This break leaves the switch from inside the using block, disposing
                            // shellFolder; the later break covers the null-folder path.
                            break;
                        }
                    }
                    break;
                default:
                    // Only the listed events are expected to be registered; other values assert in
                    // debug builds and are otherwise ignored.
                    Debug.Assert(false, "不要なイベントが登録されている");
                    break;
            }
        }
    }
}
