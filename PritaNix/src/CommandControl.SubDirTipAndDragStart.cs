/*
 * Keeps command bar buttons in step with shell change notifications, switches their text/image
 * layout and recomputes the bar's size limits, runs button commands on click, shows a sub-folder
 * tip while the pointer hovers folder or group buttons, and starts and inspects drag-and-drop of
 * buttons. BeforeMouseDown records a drag candidate in tsiDragStart, cbiDragStart,
 * separatorDragStart and pntDragStart, mirroring it in the explorer manager's
 * CommandBarDragStartItem and Source. MouseMoveEx then either starts the drag once the pointer
 * passes the system drag distance or, with no candidate, drives the sub-folder tip. MouseUpEx and
 * ClearDragStartItems drop the candidate again. Hover state lives in tsiSubDirTipped and
 * cbiSubDirTipped, and DragEnter only sets flags describing the incoming data.
 */
using Microsoft.Win32;
using PritaNix.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace PritaNix {
    internal sealed partial class CommandControl : DpiAwareControl {

        #region Methods (27) 

        /// <summary>
        /// Each pair holds a toolstrip item and its button info, and the event code picks the
        /// handling. Create and mkdir events call UpdateItem with both flags true. Delete, rmdir
        /// and UPDATEDIR call it with both flags false. Drive and media events rebuild text, icon
        /// and drop-down. Rename events retarget the button to the new pidl. Any other event code
        /// leaves the items unchanged.
        /// </summary>
        private void RefreshItemsOnNotifyShellChange(IEnumerable<Tuple<ToolStripItem, CommandButtonInfo>> affectedItems, ShellNotifyInfo sni) {
            switch((SHCNE)sni.lEvent) {
                case SHCNE.CREATE:
                case SHCNE.MKDIR:
                    foreach(var item in affectedItems) {
                        UpdateItem(item.Item1, true, true);
                    }
                    break;

                case SHCNE.DELETE:
                case SHCNE.RMDIR:
                    foreach(var item in affectedItems) {
                        UpdateItem(item.Item1, false, false);
                    }
                    break;

                case SHCNE.DRIVEADD:
                case SHCNE.DRIVEREMOVED:
                case SHCNE.MEDIAINSERTED:
                case SHCNE.MEDIAREMOVED: {
                    var rootPath = ShellMethods.GetPath(sni.pidl1);
                    // Because && binds tighter than ||, this reads MEDIAINSERTED || (DRIVEADD &&
                    // IsReady): inserted media counts as ready outright, an added drive only if
                    // DriveMonitor says so, and DRIVEREMOVED or MEDIAREMOVED never.
                    var driveIsReady = (SHCNE)sni.lEvent == SHCNE.MEDIAINSERTED ||
                        (SHCNE)sni.lEvent == SHCNE.DRIVEADD && DriveMonitor.IsReady(rootPath);
                    var thisIsRoot = PathString.IsDrive(rootPath);
                    // The ShellItem wraps pidl1 for the whole loop, because its DisplayName and
                    // IDL are read for every item, and it is disposed only after the last item is
                    // done.
                    using(var si = new ShellItem(sni.pidl1, false)) {
                        foreach(var item in affectedItems) {
                            UpdateItem(item.Item1, driveIsReady, driveIsReady);
                            // The icon is regenerated for every affected item whether or not the
                            // drive is ready, so a removed drive's button also gets a fresh image.
                            item.Item1.Image = commandBarImageCache.CreateImageForInfo(item.Item2, IconSize, ImageTrash, true);
                            if(driveIsReady) {
                                if(thisIsRoot) {
                                    // ドライブ状態変化コマンドのパスがドライブルートの時
                                    var vol_sn = PathString.GetVolumeSerialNumber(rootPath);
                                    string displayName;
                                    // A name stored for this volume serial number wins. Otherwise
                                    // the shell display name replaces the text only when the
                                    // button still shows the default removable-drive name, so any
                                    // other text the button holds is kept.
                                    if(CommandButtonManager.dicVolumeDisplayNames.TryGetValue(vol_sn, out displayName)) {
                                        item.Item1.Text = displayName;
                                    } else {
                                        var removableDriveName =
                                            PathString.GetDefaultRemovableDriveDisplayName(rootPath, si.DisplayName);
                                        if(item.Item2.DisplayText == removableDriveName) {
                                            item.Item1.Text = si.DisplayName;
                                        }
                                    }
                                }
                                if(item.Item2.ExpandTypeDependentMembers) {
                                    var dd = item.Item1 as ToolStripDropDownItem;
                                    if(dd != null) {
                                        // The old drop-down is disposed before a new one listing
                                        // the drive root is attached. Clearing OnceOpened on
                                        // QMenuItem lets the fresh menu be treated as never
                                        // opened.
                                        if(dd.HasDropDownItems) {
                                            dd.DropDown.Dispose();
                                        }
                                        dd.DropDown = (ToolStripDropDown)CreateSubDirTip().CreateDirectoryDropDown(si.IDL, TipSource, null, TargetView.Default);
                                        var qt = dd as QMenuItem;
                                        if(qt != null) {
                                            qt.OnceOpened = false;
                                        }
                                    }
                                }
                            } else {
                                // When the drive is not ready, the text falls back to the stored
                                // DisplayText and the drop-down keeps its object but loses its
                                // items.
                                item.Item1.Text = item.Item2.DisplayText;
                                if(item.Item2.ExpandTypeDependentMembers) {
                                    var dd = item.Item1 as ToolStripDropDownItem;
                                    if(dd != null && dd.HasDropDownItems) {
                                        dd.DropDown.Items.Clear();
                                    }
                                }
                            }
                        }
                    }

                    break;
                }
                case SHCNE.RENAMEITEM:
                case SHCNE.RENAMEFOLDER: {
                    // pidl2 carries the item after the rename. Copying its IDL and Path into the
                    // button info means later clicks and tips use the new location.
                    using(var si = new ShellItem(sni.pidl2, false)) {
                        foreach(var item in affectedItems) {
                            item.Item2.IDL = si.IDL;
                            item.Item2.Path = si.Path;
                            item.Item1.Image = commandBarImageCache.CreateImageForInfo(item.Item2, IconSize, ImageTrash);
                        }
                    }

                    break;
                }
                case SHCNE.UPDATEDIR: {
                    foreach(var item in affectedItems) {
                        UpdateItem(item.Item1, false, false);
                    }

                    break;
                }
            }
        }

        /// <param name="imageAboveText"></param>
        public void SetTextImageRelation(bool imageAboveText) {
            // Each branch acts only when the relation really changes. It then relays out the
            // items, saves the bar's config and syncs the other bars through the explorer window
            // handle, so repeating the current value does no work.
            if(imageAboveText) {
                if(TextImageRelation != TextImageRelation.ImageAboveText) {
                    TextImageRelation = TextImageRelation.ImageAboveText;
                    RefreshItemTextImageRelation();
                    QCommandBar.SaveSettings(CommandBarSyncGenres.Config, BarType);
                    QCommandBar.Sync(CommandBarSyncGenres.Config, BarType, explorerManager.Handle);
                }
            } else {
                if(TextImageRelation != TextImageRelation.ImageBeforeText) {
                    TextImageRelation = TextImageRelation.ImageBeforeText;
                    RefreshItemTextImageRelation();
                    QCommandBar.SaveSettings(CommandBarSyncGenres.Config, BarType);
                    QCommandBar.Sync(CommandBarSyncGenres.Config, BarType, explorerManager.Handle);
                }
            }
        }

        /// <summary>
        /// Layout is suspended while every item gets the new relation and the image scaling size
        /// becomes IconSize square. The size limits are recomputed afterwards because ResetMaxSize
        /// reads the items' text widths through MaxFullTextWidth.
        /// </summary>
        private void RefreshItemTextImageRelation() {
            var textImageRelationNew = TextImageRelation;
            toolStrip.SuspendLayout();
            toolStrip.ImageScalingSize = new Size(IconSize, IconSize);
            foreach(ToolStripItem tsi in toolStrip.Items) {
                tsi.TextImageRelation = textImageRelationNew;
            }
            toolStrip.ResumeLayout();
            ResetMinSize();
            ResetMaxSize();
            Proxy.RefreshRebar();
        }

        private void RefreshCommandBar() {
            ResetMinSize();
            ResetMaxSize();
            Proxy.RefreshRebar();
        }
        private void ResetMinSize() {
            // The minimum is one 16-pixel icon scaled by the DPI factor across, with BarHeight as
            // the other side.
            Proxy.MinSize = new Size(Graphic.ScaleBy(Scaling, IconSizeSmall16), BarHeight);
        }
        private void ResetMaxSize() {
            // Only vertical bars get a maximum, so a horizontal bar keeps whatever MaxSize it had.
            // Example: text width 80, propping 4, item padding 4, strip padding 2 gives 90 for
            // image-above-text, and adding IconSize 16 gives 106 for image-before-text. Each sum
            // is raised to BarHeight or to the minimum height if it is smaller.
            if(IsVertical) {
                if(TextImageRelation == TextImageRelation.ImageAboveText) {
                    Proxy.MaxSize = new Size(-1, Math.Max(MaxFullTextWidth + toolStrip.GetPropping() +
                                                         toolStrip.GetItemPadding().Horizontal +
                                                         toolStrip.Padding.Horizontal, BarHeight));
                } else if(TextImageRelation == TextImageRelation.ImageBeforeText) {
                    Proxy.MaxSize = new Size(-1, Math.Max(MaxFullTextWidth + IconSize + toolStrip.GetPropping() +
                                                         toolStrip.GetItemPadding().Horizontal +
                                                         toolStrip.Padding.Horizontal, Proxy.MinSize.Height));
                }
            }
        }

        private int MaxFullTextWidth {
            get {
                // -2 marks "no command buttons seen", which yields a default of 64. Any real width
                // replaces it, and Max(0, …) clamps negatives: a single button reporting -1 ends
                // as 0.
                int result = -2;
                foreach(ToolStripItem tsi in toolStrip.Items) {
                    var ib = tsi as ICommandButton;
                    if(ib != null && result < ib.FullTextWidth) {
                        result = ib.FullTextWidth;
                    }
                }
                if(result == -2) {
                    result = 64;
                }
                return Math.Max(0, result);
            }
        }

        private object InvokeCommand(CommandButtonInfo cbi, ToolStripItem tsi, MouseButtons mouseButton = MouseButtons.Left, PopupMenuCommand menuCommand = PopupMenuCommand.InvokedAsRoot) {
            // ナビゲートの時だけ
            if(cbi.Type == CommandType.BuiltIn) {
                // Back and forward hide the tooltip first, before the command runs.
                switch((BuiltinCommandID)cbi.CommandID) {
                    case BuiltinCommandID.NavigationBack:
                    case BuiltinCommandID.NavigationForward:
                        toolStrip.HideToolTip();
                        break;
                }
            }
            // Only root invocations consult the user's mouse mapping. When it maps to 15, the
            // button enters editing via StartEditItem, null is returned and the command never
            // runs.
            if(menuCommand == PopupMenuCommand.InvokedAsRoot) {
                int userEventValue = UserEvents.GetInteractiveValueFrom(mouseButton, UserEvents.CommandButtonClick,
                    UserEvents.CommandButtonMiddleClick, null, null, false, false);
                if(15 == userEventValue) {
                    StartEditItem(cbi, tsi);
                    return null;
                }
            }
            // The invoker receives the button's own target view and the currently focused view,
            // and its Perform result is passed back to the caller.
            return new CommandInvoker(explorerManager, cbi.TargetView, explorerManager.GetFocusedTargetView(false), null).Perform(cbi, false, menuCommand, mouseButton);
        }

        private void toolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            toolStrip.HideToolTip();
            // Items with a drop-down do not run a command from this handler. Buttons flagged
            // IgnoreClickEvent are skipped as well.
            if(e.ClickedItem is ToolStripDropDownItem) {
                return;
            }
            var cb = GetCommandButtonInfoFromItem(e.ClickedItem);
            if(cb != null && !cb.IgnoreClickEvent) {
                InvokeCommand(cb, e.ClickedItem);
            }
        }

        /// <summary>
        /// Clicks on a split button's button part arrive through this separate event and run the
        /// command the same way as a plain click.
        /// </summary>
        private void toolStrip_SplitButtonClick(object sender, ToolStripItemClickedEventArgs e) {
            var cb = GetCommandButtonInfoFromItem(e.ClickedItem);
            if(cb != null && !cb.IgnoreClickEvent) {
                InvokeCommand(cb, e.ClickedItem);
            }
        }

        #region SubDirTip Pointing

        /// <summary>
        /// The tip is created lazily, and the subfolder menu handler is attached only together with
        /// that creation, so repeated calls never subscribe twice.
        /// </summary>
        private SubDirTip CreateSubDirTip() {
            if(subDirTip == null) {
                subDirTip = explorerManager.View.CreateSubFolderTip();
                explorerManager.SubFolderMenuEvents += new EventHandler<ExplorerManagerEventArgs>(explorerManager_SubFolderMenuEvents);
            }
            return subDirTip;
        }

        /// <summary>
        /// Places the tip near a corner of the item in screen coordinates. GetTipSize is measured
        /// at the corner before any shift is applied. Left-to-right example: an item ending at
        /// screen (124, 24) with tipSize 12 and large icons gives (112, 12). With icons of 16 or
        /// less, only 2/3 of the size is subtracted, 8 each way here.
        /// </summary>
        private Point MakeSubDirTipPoint(ToolStripItem tsi) {
            Point result;
            int tipSize;
            if(QEnvironment.RightToLeft) {
                // Right-to-left starts from the top-left corner and moves down by the item height,
                // so the reference becomes the bottom-left corner.
                result = toolStrip.PointToScreen(tsi.Bounds.Location);
                tipSize = SubDirTip.GetTipSize(result);
                result.Y += tsi.Bounds.Size.Height;
                if(IconSize <= IconSizeSmall16) {		// ベタ。指し棒状態描画とバー高さ関連
                    result.X -= tipSize / 3;
                    result.Y -= tipSize * 2 / 3;
                } else {
                    result.Y -= tipSize;
                    // Icons larger than 16 but smaller than IconSizeMedium get a 2-pixel nudge:
                    // horizontally on vertical bars, vertically otherwise.
                    if(IconSize < IconSizeMedium) {
                        if(IsVertical) {
                            result.X -= 2;
                        } else {
                            result.Y += 2;
                        }
                    }
                }
            } else {
                result = toolStrip.PointToScreen(tsi.Bounds.Location + tsi.Bounds.Size);
                tipSize = SubDirTip.GetTipSize(result);
                if(IconSize <= IconSizeSmall16) {		// ベタ。指し棒状態描画とバー高さ関連
                    result.X -= tipSize * 2 / 3;
                    result.Y -= tipSize * 2 / 3;
                } else {
                    result.X -= tipSize;
                    result.Y -= tipSize;
                    if(IconSize < IconSizeMedium) {
                        if(IsVertical) {
                            result.X += 2;
                        } else {
                            result.Y += 2;
                        }
                    }
                }
            }
            return result;
        }

        private bool ShowSubDirTip(ToolStripItem tsi, CommandButtonInfo cbi, bool fExplicit) {
            // The item and info are recorded even if no tip can be shown. MouseMoveEx returns
            // early while the hovered info equals cbiSubDirTipped, so a failed button is not
            // retried on every move until HideSubDirTip clears it.
            tsiSubDirTipped = tsi;
            cbiSubDirTipped = cbi;
            string path = cbi.Path;
            byte[] idl = cbi.IDL;
            bool isDesktop;
            // TryMakeSubFolderTipPath may rewrite path and idl through ref and reports whether the
            // target is the desktop. A false result leaves the tip untouched.
            if(ExplorerManager.TryMakeSubFolderTipPath(ref path, ref idl, false, fExplicit, out isDesktop, hwndExplorer)) {
                CreateSubDirTip();
                subDirTip.ShowSubDirTip(idl, MakeSubDirTipPoint(tsi), isDesktop, TipSource, cbi.TargetView);
                // An explicit, key-driven request also presses the tip at once, so its menu opens
                // without further input.
                if(fExplicit) {
                    subDirTip.PerformClickByKey();
                }
                return true;
            }
            return false;
        }

        private bool ShowSubDirTipForGroup(ToolStripItem tsi, CommandButtonInfo cbi, bool fByKey) {
            tsiSubDirTipped = tsi;
            cbiSubDirTipped = cbi;
            // A group with null names, or names that yield no GroupItemInfo entries, shows nothing
            // and returns false.
            if(cbi.GroupNames != null) {
                var gii = GroupItemInfo.FromNames(cbi.GroupNames);
                if(gii.Length != 0) {
                    CreateSubDirTip();
                    subDirTip.ShowSubDirTip(gii, MakeSubDirTipPoint(tsi), TipSource, cbi.TargetView);
                    if(fByKey) {
                        subDirTip.PerformClickByKey();
                    }
                    return true;
                }
            }
            return false;
        }

        private void HideSubDirTip() {
            // The tracked item is cleared unconditionally, but the tip is hidden and the drag-over
            // timer stopped only while the tip is visible.
            tsiSubDirTipped = null;
            cbiSubDirTipped = null;
            if(subDirTip != null && subDirTip.Visible) {
                subDirTip.HideSubDirTip(true);
                if(timerDragOver != null) {
                    timerDragOver.Enabled = false;
                }
            }
        }

        private bool MouseIsOnSubDirTip() {
            return (subDirTip != null && subDirTip.Visible && subDirTip.MouseIsOnThis());
        }

        private bool SubDirTipEnabled {
            get {
                // GetObjectForCommandBar picks the setting key that matches this bar, and
                // Config.Bool reads it.
                return Config.Bool(GetObjectForCommandBar(Scts.CommandBar_EnableSubDirTip2nd, Scts.CommandBar_EnableSubDirTip2nd, Scts.CommandBar_EnableSubDirTipVrt));
            }
        }

        #endregion

        #region Command Drag & Drop


        private void toolStrip_BeforeMouseDown(object sender, MouseEventArgs e) {
            // Any press clears the pending middle-click item, so only the latest middle press can
            // trigger MouseUpEx.
            tsiMiddleClicked = null;

            if(e.Button == MouseButtons.Left) {
                if(!Config.Bool(Scts.CommandBar_NoStartDrag)) {
                    ToolStripItem tsi = toolStrip.GetItemAt(e.Location);
                    if(tsi != null) {
                        // An enabled item whose drop-down is closed cannot start a drag. The
                        // exception is a split button pressed on its button part. Disabled items
                        // skip this check and can still become drag candidates.
                        if(tsi.Enabled) {
                            var dd = tsi as ToolStripDropDownItem;
                            if(dd != null && !dd.DropDown.Visible) {
                                var splitButton = tsi as ToolStripSplitDropDownButtonSB;
                                if(splitButton == null) {
                                    return;
                                } else if(splitButton.CurrentItemPart != ToolStripSplitDropDownButtonSB.ItemPart.Button) {
                                        return;
                                }
                            }
                        }
                        // Separators are recorded only in separatorDragStart, leaving cbiDragStart
                        // null. MouseMoveEx relies on that to take their button info from Tag
                        // instead.
                        var sep = tsi as ToolStripSeparator;
                        if(sep != null) {
                            separatorDragStart = sep;
                            explorerManager.CommandBarDragStartItem = sep;
                            pntDragStart = e.Location;
                            explorerManager.CommandBarDragStartSource = BarType;
                        } else {
                            CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
                            // Buttons whose info forbids drag-and-drop simply never become a drag
                            // candidate.
                            if(cbi != null && cbi.CanDragDrop) {
                                tsiDragStart = tsi;
                                explorerManager.CommandBarDragStartItem = tsi;
                                cbiDragStart = cbi;
                                pntDragStart = e.Location;
                                explorerManager.CommandBarDragStartSource = BarType;
                            }
                        }
                    }
                }
            } else if(e.Button == MouseButtons.Middle) {
                tsiMiddleClicked = toolStrip.GetItemAt(e.Location);
            }
        }

        private void toolStrip_MouseMoveEx(object sender, MouseEventArgs e) {
            if(tsiDragStart != null || separatorDragStart != null) {
                // The drag starts only after the pointer leaves the DPI-scaled system drag
                // rectangle around the press point. Afterwards the candidate is cleared whatever
                // effect the drop produced.
                if(DragDropUtils.OutOfSystemDragSize(pntDragStart, e.Location, Scaling)) {
                    if(cbiDragStart != null) {
                        DoDragDropCommandButtonInfo(cbiDragStart, tsiDragStart);
                    } else if(separatorDragStart != null) {
                        DoDragDropCommandButtonInfo((CommandButtonInfo)separatorDragStart.Tag, separatorDragStart);
                    }
                    ClearDragStartItems();
                    return;
                }
            } else {
                // With no drag pending, the pointer drives the tip. It shows only when tips are
                // enabled and the explorer window is in the foreground, unless tips for inactive
                // windows are allowed.
                if(SubDirTipEnabled && (Config.Bool(Scts.SubDirTipForInactiveWindow) || hwndExplorer == PInvoke.GetForegroundWindow())) {
                    ToolStripItem tsi = toolStrip.GetItemAt(e.Location);
                    var qcb = tsi as ICommandButton;
                    if(qcb != null && tsi.Enabled) {
                        // Hovering the button that already owns the tip returns at once and keeps
                        // it. Groups and folder or group-file buttons show a tip unless they
                        // already expand their members into a drop-down. Every other case falls
                        // through to HideSubDirTip.
                        if(qcb.ButtonInfo != cbiSubDirTipped) {
                            if(qcb.ButtonInfo.Type == CommandType.Group) {
                                if((!qcb.ButtonInfo.ExpandTypeDependentMembers || !qcb.ButtonInfo.HasDropDown) &&
                                    ShowSubDirTipForGroup(tsi, qcb.ButtonInfo, false)) {
                                    return;
                                }
                            } else if((qcb.ButtonInfo.Type == CommandType.File &&
                                        (qcb.ButtonInfo.IsFolder || qcb.ButtonInfo.IsGroupFile)) &&
                                       (!qcb.ButtonInfo.ExpandTypeDependentMembers ||
                                        !qcb.ButtonInfo.HasDropDown) &&
                                       ShowSubDirTip(tsi, qcb.ButtonInfo, false)) {
                                return;
                            }
                        } else {
                            return;
                        }
                    }
                }
                HideSubDirTip();
            }
        }

        private void toolStrip_MouseUpEx(object sender, MouseEventArgs e) {
            // Any release ends a pending drag candidate.
            ClearDragStartItems();
            if(e.Button == MouseButtons.Middle) {
                ToolStripItem tsi = toolStrip.GetItemAt(e.Location);
                var qcb = tsi as ICommandButton;
                // A middle click runs only when the release lands on the same enabled command
                // button that was pressed. The tooltip is then refreshed and the pending item
                // cleared.
                if(qcb != null && tsi.Enabled && tsi == tsiMiddleClicked) {
                    InvokeCommand(qcb.ButtonInfo, tsi, MouseButtons.Middle);
                    ReflectionUtil.UpdateToolTip(toolStrip, null);
                }
                tsiMiddleClicked = null;
            }
        }

        private DragDropEffects DoDragDropCommandButtonInfo(CommandButtonInfo cbi, ToolStripItem tsiSource) {
            // File buttons travel as a shell data object built without resolving links, plus the
            // private CommandButtonInfo format carrying the button ID. SHDoDragDrop offers copy,
            // move and link and returns the chosen effect. If the data object or memory block
            // cannot be made, the result is None.
            if(cbi.Type == CommandType.File) {
                using(var sifactory = new DataObjectFactory(cbi.CreateShellItemNoResolution())) {
                    System.Runtime.InteropServices.ComTypes.IDataObject dataObj = sifactory.Create();
                    if(dataObj != null) {
                        IntPtr hGlobal = AllocateGlobalMemForDragDrop(cbi);
                        if(hGlobal != IntPtr.Zero) {
                            var fmt = ClipboardFormats.CreateDefaultFormat(ClipboardFormats.CommandButtonInfo, TYMED.TYMED_HGLOBAL);
                            var stg = new STGMEDIUM { tymed = TYMED.TYMED_HGLOBAL, unionmember = hGlobal };
                            dataObj.SetDataEx(ref fmt, ref stg);
                            DragDropEffects de;
                            PInvoke.SHDoDragDrop(IntPtr.Zero, dataObj, null, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link, out de);
                            return de;
                        }
                    }
                }
            } else {
                try {
                    using(QDataObject qdo = new QDataObject()) {
                        IntPtr hGlobal = AllocateGlobalMemForDragDrop(cbi);
                        if(hGlobal != IntPtr.Zero) {
                            var fmtCB = ClipboardFormats.CreateDefaultFormat(ClipboardFormats.CommandButtonInfo, TYMED.TYMED_HGLOBAL);
                            var stgCB = new STGMEDIUM { tymed = TYMED.TYMED_HGLOBAL, unionmember = hGlobal };
                            qdo.SetDataEx(ref fmtCB, ref stgCB);
                            // Group buttons also carry their names in the Groups format as a
                            // 4-byte byte count followed by the characters. Example: a 5-character
                            // string with 2-byte chars gives a count of 10 in a 14-byte block.
                            // GHND memory starts zero-filled.
                            if(cbi.Type == CommandType.Group) {
                                var groupStr = ShellMethods.MakeZeroDelimitedStrings(cbi.GroupNames);
                                int groupStrSize = groupStr.Length * Marshal.SystemDefaultCharSize;
                                IntPtr _hGlobalforGroupDragDrop = PInvoke.GlobalAlloc(PInvoke.GHND, (IntPtr)(4 + groupStrSize));
                                if(_hGlobalforGroupDragDrop != IntPtr.Zero) {
                                    IntPtr p = PInvoke.GlobalLock(_hGlobalforGroupDragDrop);
                                    Marshal.WriteInt32(p, groupStrSize);
                                    Marshal.Copy(groupStr.ToCharArray(), 0, p + 4, groupStr.Length);
                                    PInvoke.GlobalUnlock(_hGlobalforGroupDragDrop);
                                    var fmtGroup = ClipboardFormats.CreateDefaultFormat(ClipboardFormats.Groups, TYMED.TYMED_HGLOBAL);
                                    var stgGroup = new STGMEDIUM { tymed = TYMED.TYMED_HGLOBAL, unionmember = _hGlobalforGroupDragDrop };
                                    qdo.SetDataEx(ref fmtGroup, ref stgGroup);
                                }
                            }
                            // The drag image is the item painted onto a bitmap, with a white
                            // background passed as a Win32 color. The helper is disposed once the
                            // data object has been initialized from it.
                            qdo.SetDropDescription(new DROPDESCRIPTION { type = DROPIMAGETYPE.INVALID });
                            int background = ColorTranslator.ToWin32(Color.White);
                            // 文字列及び画像
                            using(QDragDropHelper qdh = new QDragDropHelper(CreateDragImageFromItem(tsiSource))) {
                                qdh.EnableDescription();
                                qdh.InitializeFromBitmap(qdo, tsiSource.TranslateScreenToItemCoords(MousePosition), background, toolStrip.Handle);
                            }

                            // Plug-in buttons may only be moved, and not even that when their
                            // owning strip is a ToolStripEx and the bar is frozen. Other buttons
                            // allow move, copy and link.
                            var ownerIsFrozen = tsiSource.Owner is ToolStripEx && IsFrozen;

                            var allowed = cbi.Type == CommandType.PlugIn
                                ? ownerIsFrozen ? 0 : DragDropEffects.Move
                                : DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Link;

                            // NotFileDragDrop is raised only for the duration of this drag.
                            // Exceptions from the whole non-file path are logged and end in None.
                            QDragSourceHelper.NotFileDragDrop = true;
                            var result = QDragSourceHelper.DoDragDrop(qdo, toolStrip, allowed);
                            QDragSourceHelper.NotFileDragDrop = false;
                            return result;
                        }
                    }
                } catch(Exception ex) {
                    DebugUtil.AppendToCriticalExceptionLog(ex);
                }
            }
            return DragDropEffects.None;
        }

        /// <summary>
        /// Allocates a 4-byte block holding the button ID. A zero handle means the allocation
        /// failed, and callers then skip building the drag.
        /// </summary>
        private static IntPtr AllocateGlobalMemForDragDrop(CommandButtonInfo cbi) {
            IntPtr hGlobal = PInvoke.GlobalAlloc(PInvoke.GHND, (IntPtr)4/*size of int type*/);
            if(hGlobal != IntPtr.Zero) {
                IntPtr p = PInvoke.GlobalLock(hGlobal);
                Marshal.WriteInt32(p, cbi.ID);
                PInvoke.GlobalUnlock(hGlobal);
            }
            return hGlobal;
        }

        private static Bitmap CreateDragImageFromItem(ToolStripItem tsi) {
            // Hosted controls draw themselves into the bitmap. Other items are painted through the
            // renderer only when they have button info, so an item without one yields a blank
            // bitmap of its size.
            if(tsi is ToolStripControlHost) {
                Size size = tsi.Size;
                var bitmap = new Bitmap(size.Width, size.Height);
                var rect = new Rectangle(tsi.TranslateClientToItemCoords(((ToolStripControlHost)tsi).Control.Location),
                    size);
                ((ToolStripControlHost)tsi).Control.DrawToBitmap(bitmap, rect);
                return bitmap;
            }
            Size size2 = tsi.Size;
            Bitmap bitmap2 = new Bitmap(size2.Width, size2.Height);
            CommandButtonInfo commandButtonInfoFromItem = GetCommandButtonInfoFromItem(tsi);
            if(commandButtonInfoFromItem != null) {
                using(Graphics graphics = Graphics.FromImage(bitmap2)) {
                    ToolStripRendererHelper.OnPaintToolStripButtonCore(new PaintEventArgs(graphics, new Rectangle(Point.Empty, size2)), tsi, commandButtonInfoFromItem, false, true);
                }
            }
            return bitmap2;
        }

        private void ClearDragStartItems() {
            // The shared drag-start fields are reset only while they still point at this bar's
            // items, so a drag recorded by another bar is left alone.
            if(explorerManager.CommandBarDragStartItem == tsiDragStart ||
                explorerManager.CommandBarDragStartItem == separatorDragStart) {
                explorerManager.CommandBarDragStartItem = null;
                explorerManager.CommandBarDragStartSource = 0;
            }
            if(explorerManager.CommandBarDragStartMenuItem == tsiDragStartSubitem) {
                explorerManager.CommandBarDragStartMenuItem = null;
                explorerManager.CommandBarDragStartMenuSource = 0;
            }
            tsiDragStart = null;
            cbiDragStart = null;
            tsiDragStartSubitem = null;
            separatorDragStart = null;
            pntDragStart = Point.Empty;
        }

        #endregion Command Drag & Drop

        #region Drop

        private void qdropTarget_DragEnter(object sender, QDragEventArgs e) {
            // The effect starts at None with Continue set. The flags below only record what the
            // data carries, and drop handling reads them later.
            e.Effect = DragDropEffects.None;
            e.Continue = true;
            ushort[] formats;
            if(e.Data.QueryAllDataFormats(new ushort[] { ClipboardFormats.CommandButtonInfo, ClipboardFormats.ShellIDList, ClipboardFormats.CF_HDROP, ClipboardFormats.Tab, ClipboardFormats.CommandOptionItemInfo }, out formats)) {
                fAllowedDropFormat = true;
                // The first 4 bytes are read as the button ID. A missing block or ID 0 skips the
                // lookup. A forbidden built-in dragged from outside this bar may not be duplicated
                // at all, while one dragged from this bar may only be moved.
                if(formats.Contains(ClipboardFormats.CommandButtonInfo)) {
                    using(var gmo = e.Data.Extract(ClipboardFormats.CommandButtonInfo)) {
                        int id = 0;
                        if(gmo != null && gmo.Pointer != IntPtr.Zero) {
                            var buffer = new byte[4];
                            Marshal.Copy(gmo.Pointer, buffer, 0, 4);
                            id = BitConverter.ToInt32(buffer, 0);
                        }
                        if(id != 0) {
                            cbiDragSource = CommandButtonManager.FindByID(id);
                            if(cbiDragSource != null) {
                                if(cbiDragSource.Fixation != 0) {
                                    fDragSourceButtonIsFixed = true;
                                }
                                if(cbiDragSource.Type == CommandType.BuiltIn && IsForbiddenBuiltinDuplication(cbiDragSource.BuiltinCommand)) {
                                    if(tsiDragStart == null) {
                                        fNotAllowedDuplicaton = true;
                                    } else {
                                        fOnlyMoveAllowedDuplication = true;
                                    }
                                }
                            }
                        }
                    }
                } else if(formats.Contains(ClipboardFormats.CommandOptionItemInfo)) {
                    using(var gmo = e.Data.Extract(ClipboardFormats.CommandOptionItemInfo)) {
                        if(gmo != null && gmo.Pointer != IntPtr.Zero) {
                            var coii = PInvoke.PtrToStructure<CommandOptionItemInfo>(gmo.Pointer);
                            // Option items with an ID are looked up in the pool. Without an ID,
                            // their type and command ID fields decide whether the item is a
                            // forbidden built-in.
                            if(coii.id != 0) {
                                CommandButtonInfo cb = CommandButtonManager.FindInPool(coii.id);
                                if(cb != null && cb.Type == CommandType.BuiltIn && IsForbiddenBuiltinDuplication(cb.BuiltinCommand)) {
                                    fNotAllowedDuplicaton = true;
                                }
                            } else {
                                if((CommandType)coii.type == CommandType.BuiltIn && IsForbiddenBuiltinDuplication((BuiltinCommandID)coii.commandID)) {
                                    fNotAllowedDuplicaton = true;
                                }
                            }
                        }
                    }
                }
            }
            // Shell ID lists and HDROP both mark data that carries files.
            fDataSourceContainsFile = formats.Contains(ClipboardFormats.ShellIDList) || formats.Contains(ClipboardFormats.CF_HDROP);
        }


        #endregion Drop

        #endregion Methods 
    }
}
