/*
 * Routes window messages and hook callbacks on the desktop thread into tool features: preview
 * tips, subfolder tips, desktop menus, click and shortcut actions, and file-operation logging. Two
 * subclass procedures inspect messages sent to the desktop list view and to the shell view window
 * that hosts it, and they return true for messages they treat as consumed. A message hook and a
 * keyboard hook see desktop-thread input before it is dispatched. Shared fields tie these
 * together: the last mouse-move parameters and rctUIItemHover avoid repeated hit tests,
 * subDirIndex records which item owns the subfolder tip, timerSelectionChanged is created on
 * key-up and read by infotip handling, and fMenuWasVisibleBeforeMouseUp is set on button down and
 * consumed on button up. Both hooks pass the message to CallNextHookEx, except when the keyboard
 * hook blocks a handled key down.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix
{
    internal sealed partial class DesktopTool : Control, IPreviewSourceWindow, ICommandInvokerWindow
    {
        /// <summary>
        /// Subclass procedure for the desktop list view. It returns true when it handles a message
        /// itself and false to leave the message unhandled here.
        /// </summary>
        private bool listViewSubclassProc(ref Message msg)
        {
            switch (msg.Msg)
            {
                case WM.KEYDOWN:
                    {
                        // The repeat state is read once from lParam and reused, so auto-repeat
                        // keystrokes neither reopen items nor toggle the preview again.
                        var repeat = WM.KeyMessageIsRepeat(msg.LParam);
                        var keyCode = (Keys) msg.WParam.ToInt64();
                        View.CompatibleView.HideFocus(!repeat);
                        // A fresh key press closes an open preview. The one exception is Shift
                        // while the preview is configured to show with Shift held.
                        if (!repeat && PreviewTip.IsEnabled)
                        {
                            if (!Config.Bool(Scts.PreviewWithShiftKeyDown) || keyCode != Keys.ShiftKey)
                            { HidePreviewTip(true); }
                        }
                        switch (keyCode)
                        {
                            // Enter with any modifier is swallowed here. The first selected item,
                            // if there is one, is opened through OnViewItemClick as an Enter
                            // click. The method returns true even for repeats or an empty
                            // selection, so the list view never receives a modified Enter. Plain
                            // Enter does not match this case and passes on normally.
                            case Keys.Return when ModifierKeys is not Keys.None:
                                {
                                    if (!repeat)
                                    {
                                        var itemIdList = GetSelectionItemIDList(true);
                                        if (itemIdList is {Count: > 0})
                                        {
                                            // The first selection entry is a raw item ID list. The
                                            // ShellItem built from it is disposed when this case
                                            // returns.
                                            using var shellItem = new ShellItem((byte[]) itemIdList[0]);
                                            return OnViewItemClick(shellItem, EventClick.Enter);
                                        }
                                    }
                                    return true;
                                }
                            // A fresh Shift press brings up the preview used by the
                            // Shift-triggered mode.
                            case Keys.ShiftKey when !repeat:
                                ShowPreviewTipByShiftKey();
                                break;
                        }
                        break;
                    }
                // Releasing a navigation key restarts the selection-changed timer. An existing
                // timer is stopped first, so a run of quick arrow presses produces only one tick
                // after the last release.
                case WM.KEYUP:
                    var keyUp = (Keys) msg.WParam.ToInt64();
                    switch (keyUp)
                    {
                        case Keys.Down:
                        case Keys.Left:
                        case Keys.Right:
                        case Keys.Up:
                        case Keys.Home:
                        case Keys.End:
                        case Keys.PageDown:
                        case Keys.PageUp:
                            if (timerSelectionChanged is {})
                            { timerSelectionChanged.Enabled = false; }
                            else
                            {
                                // The timer is created on the first navigation key-up and added to
                                // the components_Taskbar container. The Tick handler is attached
                                // only here, so it is never attached twice.
                                timerSelectionChanged = new Timer(components_Taskbar);
                                timerSelectionChanged.Tick += timerSelectionChanged_Tick;
                            }
                            // With a modifier held, for example Shift+Down extending a selection,
                            // the timer stays stopped and no tick follows that release.
                            if (ModifierKeys is Keys.None)
                            {
                                timerSelectionChanged.Interval = PreviewTip.IsFullScreen ? 100 : 100;
                                timerSelectionChanged.Enabled = true;
                            }
                            break;
                    }
                    View.CompatibleView.HideFocus(true);
                    break;
                case WM.SETFOCUS:
                    View.CompatibleView.HideFocus(true);
                    break;
                // Losing focus closes the preview and the subfolder tip.
                case WM.KILLFOCUS:
                    if (PreviewTip.IsEnabled)
                    { HidePreviewTip(false); }
                    HideSubDirTip_DesktopInactivated();
                    View.CompatibleView.HideFocus(true);
                    break;
                case WM.MOUSEMOVE:
                    {
                        // A move with the same key state and position as the previous one returns
                        // false before any hit test is done.
                        if (msg.WParam == wParamPreviousMouseMove && msg.LParam == lParamPreviousMouseMove)
                        { return false; }
                        wParamPreviousMouseMove = msg.WParam;
                        lParamPreviousMouseMove = msg.LParam;
                        // Hover tracking runs only when no window has captured the mouse.
                        if (PInvoke.GetCapture() == IntPtr.Zero)
                        {
                            // The client point is mapped to screen coordinates, both for the
                            // comparison with the cached bounds and for the hit test.
                            var pt = MCR.GET_POINT_LPARAM(msg.LParam);
                            PInvoke.MapWindowPoints(msg.HWnd, IntPtr.Zero, ref pt, 1);
                            // While the pointer stays inside the bounds cached from the last hit
                            // test, nothing is recomputed. rctUIItemHover is replaced only in the
                            // inner else branch below.
                            if (!rctUIItemHover.Contains(pt))
                            {
                                var itemOnFocusWindow = (IntPtr)hwndListView == PInvoke.GetFocus();
                                // Each tip is active only if its feature is on and either the list
                                // view holds keyboard focus or the matching inactive-window
                                // setting allows it.
                                var previewEnabled = PreviewTip.IsEnabled && (Config.Bool(Scts.PreviewForInactiveWindow) || itemOnFocusWindow);
                                var subDirEnabled = Config.Get(Scts.SubDirTip) > 0 && (Config.Bool(Scts.SubDirTipForInactiveWindow) || itemOnFocusWindow);
                                if (previewEnabled || subDirEnabled)
                                {
                                    var info = new QHitTestInfo(msg.HWnd, View.ViewMode, pt);
                                    // The hit test fills info with the item index, bounds and
                                    // path. A false result leaves both tips untouched.
                                    if (QUIAutomation.HitTestOnView(info))
                                    {
                                        // An item was reported, but the pointer lies outside its
                                        // bounds. Tips owned by any other item are hidden. The
                                        // hover cache is not updated, so the next move hit-tests
                                        // again.
                                        if (!info.UIItemBounds.Contains(MousePosition) && info.index > -1)
                                        {
                                            if (info.index != previewDelayer.Index) { HidePreviewTip(false); }
                                            if (info.index != subDirIndex) {HideSubDirTip();}
                                        }
                                        else
                                        {
                                            // Caching these bounds lets later moves inside the
                                            // same item skip hit testing.
                                            rctUIItemHover = info.UIItemBounds;
                                            if (previewEnabled)
                                            {
                                                // This parses as (!setting) ^ (wParam == 4). With
                                                // the shift-mode setting off, true ^ (wParam == 4)
                                                // shows the preview whenever wParam is not 4. With
                                                // the setting on, false ^ (wParam == 4) shows it
                                                // only when wParam is exactly 4.
                                                if (!Config.Bool(Scts.PreviewWithShiftKeyDown) ^ (int) msg.WParam == 4)
                                                {
                                                    if (info.index > -1 && ShowPreviewTip(info, false, false))
                                                    {
                                                        // After a preview is shown, break leaves the whole
                                                        // mouse-move case and skips subfolder-tip handling.
                                                        // Paths ending in .QTTabGroup are the exception:
                                                        // they continue to the subfolder-tip step as well.
                                                        if (string.IsNullOrEmpty(info.Path) || !info.Path .EndsWith(".QTTabGroup", StringComparison.OrdinalIgnoreCase)) {break;}
                                                    }
                                                    else
                                                    {
                                                        HidePreviewTip(false);
                                                    }
                                                }
                                                else
                                                {
                                                    HidePreviewTip(false);
                                                }
                                            }

                                            if (subDirEnabled)
                                            {
                                                // The same XOR rule applies here. With SubDirTip at
                                                // 1 the tip shows when wParam is not 4. With any
                                                // other positive value it shows only when wParam is
                                                // 4.
                                                if (Config.Get(Scts.SubDirTip) == 1 ^ (int) msg.WParam == 4)
                                                {
                                                    // The same item already owns the tip, so the tip is
                                                    // kept as it is.
                                                    if (subDirIndex == info.index) { break; }
                                                    // subDirIndex is claimed before the attempt. It is
                                                    // reset to -1 if ShowSubDirTip fails, so the next
                                                    // move over that item tries again. When no item is
                                                    // hit, it becomes -1 and the tip is hidden below.
                                                    subDirIndex = info.index;
                                                    if (info.index > -1)
                                                    {
                                                        if (ShowSubDirTip(GetItemPIDL(info.index), info.index, true,
                                                                          false)) { break; }
                                                        subDirIndex = -1;
                                                    }
                                                }

                                                HideSubDirTip();
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    }
                case WM.CHAR:
                    // Typed characters drive incremental name selection on the desktop. A
                    // character is consumed only when that selection reports success.
                    if (View.SelectIncrementallyDesktop((char) msg.WParam.ToInt32(), WM.KeyMessageIsRepeat(msg.LParam)))
                    { return true; }
                    break;
                case WM.UPDATEUISTATE:
                case WM.CHANGEUISTATE:
                    CustomViewBase.HandleUIStateMessages(ref msg);
                    break;
                case WM.QUERYUISTATE:
                    // Unless the original focus rectangle is turned off, UI-state queries are
                    // answered here with the fixed result 3 and consumed. With the setting on,
                    // they fall through unhandled.
                    if (!Config.Bool(Scts.NoOriginalFocusRectangle))
                    {
                        msg.Result = (IntPtr) 3;
                        return true;
                    }
                    break;
            }

            // The registered select-item message carries the item identifier in wParam and SVSIF
            // flags in lParam, truncated to 32 bits.
            if (msg.Msg == RegisteredMessage.SelectItem)
            {
                View.SelectItem(msg.WParam, (SVSIF) msg.LParam.ToInt32());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Subclass procedure for the shell view window that parents the list view. It receives the
        /// list view's notifications and the menu commands sent to the view.
        /// </summary>
        private unsafe bool shellViewSubclassProc(ref Message msg)
        {
            switch (msg.Msg)
            {
                case WM.SETCURSOR:
                    // While the subfolder tip's menu is open and ghosting is allowed, each cursor
                    // update shows a ghost tip for a different item under the pointer. The ghost
                    // tip is hidden when the pointer is over no item, over the tip's own item, or
                    // when ShowGhostTip fails.
                    if (subDirTip != null && subDirTip.MenuIsVisible && !Config.Bool(Scts.SubDirTipNoGhost))
                    {
                        var index = View.CompatibleView.HitTest(MousePosition);
                        if (index > -1 && subDirIndex != index && ShowGhostTip(index)) { }
                        else { HideGhostTip(); }
                    }
                    break;

                case WM.ENTERMENULOOP:
                    // InMenuLoop is read by the message hook to stop forwarding keys to the rename
                    // dialog, and by the key-down handler to keep full-screen preview keys out of
                    // menus.
                    MenuUtility.InMenuLoop = true;
                    break;

                case WM.EXITMENULOOP:
                    MenuUtility.InMenuLoop = false;
                    break;

                case WM.COMMAND:
                    {
                        // The command id is the low 16 bits of wParam; the high word is dropped.
                        var cmd = (ExplorerMenuCommand) ((int) msg.WParam & 0xffff);
                        switch (cmd)
                        {
                            // Paste from the menu is handled as if Ctrl+V had been pressed, and
                            // the snatcher's result decides whether the command is consumed. Undo
                            // and Redo are only logged and then continue normally.
                            case ExplorerMenuCommand.Paste:
                                using (ShellItem.Desktop)
                                { return FileOperationSnatcher.OnKeyDown(Keys.V | Keys.Control, View, OperationLogger.LogSite.Desktop); }
                            case ExplorerMenuCommand.Undo:
                                OperationLogger.Add(OperationLogger.LogOperation.Undo, OperationLogger.LogSite.Desktop);
                                break;
                            case ExplorerMenuCommand.Redo:
                                OperationLogger.Add(OperationLogger.LogOperation.Redo, OperationLogger.LogSite.Desktop);
                                break;
                        }
                        break;
                    }

                case WM.NOTIFY:
                    {
                        var mhdr = (NMHDR*) msg.LParam;
                        // Only notifications from the desktop list view are examined; any other
                        // sender returns false at once.
                        if (mhdr->hwndFrom != (IntPtr)hwndListView) { return false; }
                        switch (mhdr->code)
                        {
                            case -158: // LVN_GETINFOTIPW
                                // The list view's own infotip is suppressed (the method returns
                                // true) while the preview is busy for this window: shown, loading,
                                // pending in the delayer, or armed by the selection timer. The
                                // condition parses as (!setting ^ Shift-only held) && (...). With
                                // the setting off, suppression needs Shift up; with the setting
                                // on, it needs Shift alone held.
                                if (PreviewTip.IsEnabled && !Config.Bool(Scts.PreviewStop))
                                {
                                    if (!Config.Bool(Scts.PreviewWithShiftKeyDown) ^ ModifierKeys == Keys.Shift && (PreviewTip.IsVisibleFor(PreviewIDWindow) || PreviewTip.IsBusyFor(PreviewIDWindow) || previewDelayer.Pending || timerSelectionChanged is {Enabled: true}))
                                    { return true; }
                                }
                                break;
                            case -103: // LVN_DELETEITEM
                                if (Config.Get(Scts.SubDirTip) > 0) { HideSubDirTip(); }
                                break;
                            case -114: // LVN_ITEMACTIVATE
                                UpdateRecentFileFromSelection();
                                break;
                            case -109: // LVN_BEGINDRAG
                            case -111: // LVN_BEGINRDRAG
                                HidePreviewTip(false);
                                break;
                            case -12: // NM_CUSTOMDRAW
                                // Custom drawing is delegated to the view along with a delegate to
                                // the subclass's default window procedure. If that throws, the
                                // notification falls back to returning false.
                                if ((IntPtr) mhdr->hwndFrom == (IntPtr)hwndListView && shellBrowser is {})
                                {
                                    try
                                    {
                                        return View.CompatibleView.OnCustomDraw(ref msg,
                                                                                new DefWndProc(
                                                                                             shellViewWindowSubclass.
                                                                                               DefaultWindowProcedure));
                                    }
                                    catch (Exception)
                                    {
                                        break;
                                    }
                                }
                                break;

                            case -101: // LVN_ITEMCHANGED
                                if (SubDirTip.DropHiliteMenuEnabled)
                                {
                                    // The header is reinterpreted as NMLISTVIEW. It is acted on
                                    // only when bit 8 of uChanged is set and the DROPHILITED bit
                                    // differs between the old and new state. For example, an old
                                    // state without the bit and a new state with it calls
                                    // HandleDROPHILITED(item, true).
                                    var pnmlv = (NMLISTVIEW*) mhdr;
                                    if ((pnmlv->uChanged & 8) == 0 || (pnmlv->uNewState & LVIS.DROPHILITED) ==
                                        (pnmlv->uOldState & LVIS.DROPHILITED)) { break; }
                                    HandleDROPHILITED(pnmlv->iItem, (pnmlv->uNewState & LVIS.DROPHILITED) != 0);
                                }

                                break;
                        }

                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Message-hook callback for the desktop thread. It does work only when nCode &gt;= 0, no
        /// modal dialog is open, and wParam is 1. Eaten messages are still passed on to
        /// CallNextHookEx.
        /// </summary>
        private unsafe nint GetMsgProc_Desktop(int nCode, nint wParam, nint lParam)
        {
            if (nCode >= 0 && !fNowModalDialog && (int) wParam == 1)
            {
                var pmsg = (MSG*) lParam;
                var msg = *pmsg;
                // Keyboard messages are offered to the rename dialog while it is the foreground
                // window and no menu loop is running. If the dialog processes one, the queued
                // message is eaten through EatHookedMessage.
                if ((WM.KEYFIRST <= msg.message && msg.message <= WM.KEYLAST) && !MenuUtility.InMenuLoop &&
                    fileRenameDialog is {} && fileRenameDialog.IsHandleCreated && fileRenameDialog.Handle ==
                    PInvoke.GetForegroundWindow())
                {
                    var message = msg.ToMessage();
                    if (fileRenameDialog.PreProcessControlMessage(ref message) == PreProcessControlState.MessageProcessed)
                    {
                        PInvoke.EatHookedMessage(pmsg);
                        return PInvoke.CallNextHookEx(hHook_MsgDesktop, nCode, wParam, lParam);
                    }
                }
                
                switch (msg.message)
                {
                    // A wheel message over a DropDownMenuEx that is not its target window is sent
                    // to that menu only if the menu can scroll. It is eaten either way, so the
                    // desktop does not scroll beneath an open menu.
                    case WM.MOUSEWHEEL:
                        {
                            var hwndUnderCursor = PInvoke.WindowFromPoint(MCR.GET_POINT_LPARAM(msg.lParam));
                            if (hwndUnderCursor != IntPtr.Zero && hwndUnderCursor != msg.hwnd)
                            {
                                var ctrlUnderCursor = Control.FromHandle(hwndUnderCursor);
                                if (ctrlUnderCursor is DropDownMenuEx dropDownMenuEx)
                                {
                                    if (dropDownMenuEx.CanScroll)
                                    { PInvoke.SendMessage(hwndUnderCursor, WM.MOUSEWHEEL, msg.wParam, msg.lParam); }
                                    PInvoke.EatHookedMessage(pmsg);
                                }
                            }
                            break;
                        }
                    // The condition parses as list view || (shell view && list view hidden).
                    // Whether hwndThis replies nonzero to message 0x8001 is stored for the
                    // matching button-up.
                    case WM.LBUTTONDOWN:
                    case WM.MBUTTONDOWN:
                        if ((IntPtr) msg.hwnd == (IntPtr)hwndListView || 
                          (IntPtr) msg.hwnd == hwndShellView &&
                          !PInvoke.IsWindowVisible(hwndListView))
                        { fMenuWasVisibleBeforeMouseUp = IntPtr.Zero != PInvoke.SendMessage(hwndThis, 0x8001, IntPtr.Zero, IntPtr.Zero); }
                        break;
                    case WM.LBUTTONUP:
                    case WM.LBUTTONDBLCLK:
                    case WM.MBUTTONUP:
                        if ((IntPtr) msg.hwnd == (IntPtr)hwndListView ||              
                            (IntPtr)msg.hwnd == hwndShellView &&
                            !PInvoke.IsWindowVisible(hwndListView))
                        {
                            if (View is { })
                            {
#region #DropDownMenu1 
                                // A desktop menu is requested only on empty background (hit test
                                // -1), with the all-menus switch off, and for a click kind whose
                                // own setting is on: double click, left button up or middle button
                                // up.
                                if (!Config.Bool(Scts.Desktop_NoDesktopMenuAtAll)&&
                                    (msg.message == WM.LBUTTONDBLCLK &&
                                       Config.Bool(Scts.Desktop_DesktopDoubleClickEnabled) ||
                                       (msg.message == WM.LBUTTONUP &&
                                          Config.Bool(
                                                      Scts
                                                        .Desktop_1ClickMenuOnDesktop) ||
                                          (msg.message == WM.MBUTTONUP &&
                                             Config.Bool(
                                                         Scts
                                                           .Desktop_1MiddelClickMenuOnDesktop))))
                                        && View.CompatibleView.HitTest(msg.lParam) == -1)
                                {
                                    // The button-down flag is cleared on every path. For single
                                    // clicks, a set flag cancels this menu request and also skips
                                    // the other click handling below.
                                    if(msg.message != WM.LBUTTONDBLCLK && fMenuWasVisibleBeforeMouseUp)
                                    {
                                        fMenuWasVisibleBeforeMouseUp = false;
                                        break;
                                    }
                                    else
                                        fMenuWasVisibleBeforeMouseUp = false;

                                    // The client point is mapped to the screen and packed into
                                    // lParam. PostMessage queues the request, so the menu opens
                                    // after the hook has returned.
                                    Point pt = MCR.GET_POINT_LPARAM(msg.lParam);
                                    PInvoke.MapWindowPoints(msg.hwnd, IntPtr.Zero, ref pt, 1);
                                    PInvoke.PostMessage(hwndThis,
                                                        RegisteredMessage.
                                                          ShowDesktopToolMenu,
                                                        IntPtr.Zero,
                                                        MCR.MAKELPARAM(pt.X,
                                                                       pt.Y));
                                    break;
                                }
#endregion

                                if (msg.message == WM.LBUTTONDBLCLK)
                                {
                                    // Modified double clicks are handled here. On an available
                                    // folder item, OnViewItemClick decides whether the message is
                                    // eaten. On the background, the handler runs but the message
                                    // is not eaten. Files and unavailable items are left alone.
                                    if (ModifierKeys is not Keys.None)
                                    {
#region DesktopDoubleClickEnabled_ModKeyDoubleClick
                                        var indexF = View.CompatibleView.HitTest(msg.lParam);
                                        if (indexF != -1)
                                        {
                                            using var shellItem = new ShellItem(GetItemPIDL(indexF), true);

                                            if (shellItem.Available && shellItem.IsFolder && OnViewItemClick(shellItem, EventClick.LeftDouble))
                                            {
                                                PInvoke.EatHookedMessage(pmsg);
                                            }
                                        }
                                        else
                                        {
                                            OnViewBackgroundClick(EventClick.LeftDouble);
                                        }
                                    }
#endregion
                                }
                                else if (msg.message == WM.MBUTTONUP)
                                {
                                    // The middle-button release is eaten only when an item click
                                    // handler reports that it handled it.
                                    if (OnViewMiddleClick(msg))
                                    { PInvoke.EatHookedMessage(pmsg); }
                                }
                            }
                        }
                        break;
                    case WM.MOUSELEAVE:
                        // When the pointer leaves the list view, the preview closes. The subfolder
                        // tip also closes unless the pointer has moved onto it.
                        if ((IntPtr) msg.hwnd == (IntPtr)hwndListView)
                        {
                            HidePreviewTip(true);
                            if (subDirTip is {Visible: true} && !subDirTip.MouseIsOnThis())
                            { HideSubDirTip(); }
                        }

                        break;
                }

                // Cross-thread requests are dispatched here. wParam 4 refreshes the folder view, 1
                // refreshes plugins and reports a settings change, and 2 reports a renderer
                // change. Each plugin call has its own try block, so one that throws does not stop
                // the next. The message is eaten for every wParam, known or not.
                if (msg.message == RegisteredMessage.InvokeInDesktopThread)
                {
                    switch ((int) msg.wParam)
                    {
                        case 4:
                            GetFolderView();
                            break;
                        case 1:
                            if (pluginServer is {})
                            {
                                try { pluginServer.Refresh(); }
                                catch {}

                                try { pluginServer.OnSettingsChanged(); }
                                catch {}
                            }
                            break;
                        case 2:
                            if (pluginServer is {})
                            {
                                try { pluginServer.OnMenuRendererChanged(); }
                                catch {}
                            }

                            break;
                    }
                    PInvoke.EatHookedMessage(pmsg);
                }
                else if (msg.message == RegisteredMessage.ShellContextmenuHandler)
                {
                    // Context-menu verbs map to tab transfers, folder commands or bar commands.
                    // StartRename passes whether the high word of lParam is nonzero. These
                    // messages are not eaten.
                    switch ((ShellContextMenuVerb) (int) msg.wParam)
                    {
                        case ShellContextMenuVerb.CopyToTab:
                            CopyMoveToTab(DragDropEffects.Copy);
                            break;
                        case ShellContextMenuVerb.MoveToTab:
                            CopyMoveToTab(DragDropEffects.Move);
                            break;
                        case ShellContextMenuVerb.LinkInTab:
                            CopyMoveToTab(DragDropEffects.Link);
                            break;
                        case ShellContextMenuVerb.CopyToFolder:
                            InvokeDesktopCommand(ExplorerMenuCommand.CopyToFolder);
                            break;
                        case ShellContextMenuVerb.MoveToFolder:
                            InvokeDesktopCommand(ExplorerMenuCommand.MoveToFolder);
                            break;
                        case ShellContextMenuVerb.StartRename:
                            ShowFileRenamer(MCR.HIWORD(msg.lParam) != 0);
                            break;
                        case ShellContextMenuVerb.ComputeHash:
                            InvokeDesktopCommand(new CommandInfo(BarCommand.ShowHashWindowForSelection));
                            break;
                        case ShellContextMenuVerb.SendHashToClipboard:
                            InvokeDesktopCommand(new CommandInfo(BarCommand.ClipboardSelectionHashes));
                            break;
                        case ShellContextMenuVerb.AnlyzeDirectory:
                            InvokeDesktopCommand(new CommandInfo(BarCommand.AnalyzeFolder));
                            break;
                        case ShellContextMenuVerb.EditAttributes:
                            InvokeDesktopCommand(new CommandInfo(BarCommand.EditAttributes));
                            break;
                        case ShellContextMenuVerb.CreateSymbolicLink:
                            InvokeDesktopCommand(new CommandInfo(BarCommand.CreateSymbolicLink));
                            break;
                    }
                }
            }

            return PInvoke.CallNextHookEx(hHook_MsgDesktop, nCode, wParam, lParam);
        }

        /// <summary>
        /// Returns true only when an item click handler reports that it handled the click.
        /// Background cases run the background handler and return false. They are: no item, an
        /// unavailable item, or the configured value 4 for files or 18 for other items. The test
        /// parses as (file &amp;&amp; value == 4) || (!file &amp;&amp; value == 18).
        /// </summary>
        private bool OnViewMiddleClick(MSG msg)
        {
            var indexR = View.CompatibleView.HitTest(msg.lParam);
            if (indexR == -1) { OnViewBackgroundClick(EventClick.Middle);}
            else
            {
                using var shellItem = new ShellItem(GetItemPIDL(indexR), true);
                if (!shellItem.Available)
                { OnViewBackgroundClick(EventClick.Middle); }
                else
                {
                    var isFile = shellItem.IsFileSystemFile;
                    if (isFile &&
                        UserEvents.GetInteractiveValue(UserEvents.ViewFileIconMiddleClick) ==
                        4 ||
                        !isFile &&
                        UserEvents.GetInteractiveValue(UserEvents.ViewIconMiddleClick) ==
                        18)
                    { OnViewBackgroundClick(EventClick.Middle); }
                    else { return (isFile ? OnViewFileItemClick(shellItem, EventClick.Middle) : OnViewItemClick(shellItem, EventClick.Middle)); }
                }
            }

            return false;
        }

        /// <summary>
        /// Keyboard-hook callback. A key down goes to HandleKEYDOWN_Desktop; if that returns true,
        /// the hook returns 1 without calling the next hook. A key up hides the subfolder tip when
        /// SubDirTip is 2 and its menu is closed. It then reports the key to the key finder with
        /// lParam 1, whereas key-down reports use zero.
        /// </summary>
        private nint KeyboardProc_Desktop(int nCode, nint wParam, nint lParam)
        {
            if (nCode >= 0 && !fNowModalDialog)
            {
                if (WM.KeyMessageKeyPressed(lParam))
                {
                    if (HandleKEYDOWN_Desktop((int) wParam, WM.KeyMessageIsRepeat(lParam)))
                    { return new IntPtr(1); }
                }
                else
                {
                    if (Config.Get(Scts.SubDirTip) == 2 && subDirTip is {MenuIsVisible: false})
                    { HideSubDirTip(); }
                    if (MessageListenerWindow.IsKeyFinderVisible)
                    { PInvoke.PostMessage(MessageListenerWindow.WindowHandle, 0x8011, wParam, (IntPtr) 1); }
                }
            }

            return PInvoke.CallNextHookEx(hHook_KeyDesktop, nCode, wParam, lParam);
        }

        /// <summary>
        /// Decides whether a desktop key down is consumed. key combines the raw virtual key with
        /// the modifier bits: Ctrl+V gives key = Keys.V | Keys.Control while rawKey stays Keys.V.
        /// The raw key is matched first, for modifier keys, Delete, Escape and key-finder reports.
        /// The combined key is matched second, for clipboard keys and shortcuts.
        /// </summary>
        private bool HandleKEYDOWN_Desktop(int rawKey, bool fRepeat)
        {
            var modifierKeys = ModifierKeys;
            var key = rawKey | (int) modifierKeys;

            // The full-screen preview gets first pick outside menu loops. PassThrough continues;
            // the other two results end the method.
            if (!MenuUtility.InMenuLoop && PreviewTip.IsFullScreen && PreviewTip.IsVisible)
            {
                switch (PreviewTip.HandleFullScreenPreviewKeys(key, fRepeat, true))
                {
                    case KeyProcResult.PassThrough:
                        break;
                    case KeyProcResult.Handled:
                        return true;
                    case KeyProcResult.Unhandle:
                        return false;
                }
            }

            // While the rename dialog is the foreground window, keys are left to it. Errors while
            // reading its handle are ignored, and handling continues.
            try
            {
                if (fileRenameDialog is {} && fileRenameDialog.IsHandleCreated &&
                    fileRenameDialog.Handle == PInvoke.GetForegroundWindow())
                { return false; }
            }
            catch {}         

            switch ((Keys) rawKey)
            {
                // Modifier key presses are never consumed. A fresh Shift closes the normal-mode
                // preview and a SubDirTip-1 tip whose menu is closed. Key-finder reports carry the
                // current modifier mask.
                case Keys.ShiftKey:
                    if (!fRepeat)
                    {
                        if (PreviewTip.IsEnabled && !Config.Bool(Scts.PreviewWithShiftKeyDown))
                        { HidePreviewTip(false); }
                        if (Config.Get(Scts.SubDirTip) == 1 && subDirTip is {Visible: true, MenuIsVisible: false})
                        { HideSubDirTip(); }
                        if (MessageListenerWindow.IsKeyFinderVisible)
                        { PInvoke.PostMessage(MessageListenerWindow.WindowHandle, 0x8011, (IntPtr) (int) modifierKeys, IntPtr.Zero); }
                    }
                    return false;
                case Keys.ControlKey:
                case Keys.Menu:
                    if (!fRepeat && MessageListenerWindow.IsKeyFinderVisible)
                    { PInvoke.PostMessage(MessageListenerWindow.WindowHandle, 0x8011, (IntPtr) (int) modifierKeys, IntPtr.Zero); }
                    return false;
                // A fresh Delete outside menu mode closes the tips and lets FileOperationSnatcher
                // decide. The combined key is passed, so Shift+Delete arrives as Keys.Delete |
                // Keys.Shift. Repeats are not consumed.
                case Keys.Delete:
                    if (!fRepeat)
                    {
                        if (MenuUtility.InMenuMode) { return false; }
                        if (PreviewTip.IsEnabled) { HidePreviewTip(false); }
                        if (Config.Get(Scts.SubDirTip) > 0 && subDirTip is {Visible: true, MenuIsVisible: false})
                        { HideSubDirTip(); }
                        return FileOperationSnatcher.OnKeyDown((Keys)key, View, OperationLogger.LogSite.Desktop);
                    }
                    return false;
                case Keys.Escape:
                    if (!fRepeat)
                    {
                        // If a message form is recorded and still exists, it is sent 0x8003,
                        // forgotten, and the Escape is consumed. A stale handle is only cleared.
                        // In every other case Escape continues to the shortcut lookup.
                        if (!(hwndMessageForm == IntPtr.Zero))
                        {
                            if (PInvoke.IsWindow(hwndMessageForm))
                            {
                                PInvoke.SendMessage(hwndMessageForm, 0x8003, IntPtr.Zero, IntPtr.Zero);
                                hwndMessageForm = IntPtr.Zero;
                                return true;
                            }

                            hwndMessageForm = IntPtr.Zero;
                        }

                        if (MessageListenerWindow.IsKeyFinderVisible)
                        { PInvoke.PostMessage(MessageListenerWindow.WindowHandle, 0x8012, IntPtr.Zero, IntPtr.Zero); }
                    }
                    break;
                default:
                    if (!fRepeat && MessageListenerWindow.IsKeyFinderVisible)
                    { PInvoke.PostMessage(MessageListenerWindow.WindowHandle, 0x8011, (IntPtr) key, IntPtr.Zero); }
                    break;
            }

            switch ((Keys) key)
            {
                case Keys.F2:
                    if (Config.Bool(Scts.ViewF2ChangeTextSelection)) { ExplorerManager.HandleF2(hwndListView, true); }
                    break;
                // Copy and cut are reported to the snatcher but never consumed. Paste returns the
                // snatcher's verdict, and repeats of Ctrl+V are not consumed.
                case Keys.C | Keys.Control:
                case Keys.X | Keys.Control:
                    if (!fRepeat) { FileOperationSnatcher.OnKeyDown((Keys)key, View, OperationLogger.LogSite.Unknown); }
                    break;
                case Keys.V | Keys.Control:
                    return !fRepeat && FileOperationSnatcher.OnKeyDown((Keys)key, View, OperationLogger.LogSite.Desktop);
                default:
                    // Unmodified keys act only while the list view has focus and no menus are
                    // visible. Unless AllowShortcutsWithoutModKeys is on, they are limited to
                    // preview-tip keys.
                    if (rawKey == key)
                    {
                        if ((IntPtr) hwndListView != PInvoke.GetFocus() || MenusVisible()) { return false; }
                        if (!Config.Bool(Scts.AllowShortcutsWithoutModKeys))
                        {
                            if (PreviewTip.HandleKeyDown(key, fRepeat)) { return true; }
                            return false;
                        }
                    }

                    // A matching shortcut consumes the key even when a repeat makes it do nothing.
                    // It is not consumed when an edit control should get the key or when a default
                    // action fails. Plugins receive repeats and decide for themselves.
                    if (KeyboardShortcutManager.TryGetItem(key, out var shortcutItem))
                    {
                        if (KeyboardShortcutManager.EditControlShouldProcessKey(shortcutItem)) { return false; }
                        switch (shortcutItem.Type)
                        {
                            case KeyboardShortcutType.Group:
                                if (!fRepeat) { OpenGroups((new[] {shortcutItem.GroupItemInfo.Name}), TargetView.None, BarCommandOptions.IgnoreModKeys | BarCommandOptions.Async); }
                                break;
                            case KeyboardShortcutType.AppLauncher:
                                if (!fRepeat && Config.Bool(Scts.Desktop_EnbleApplicationShortcuts))
                                { PerformAppLauncherKey(shortcutItem.MenuItemArguments); }
                                break;
                            case KeyboardShortcutType.Plugin:
                                pluginServer?.PerformShortcutKey(shortcutItem.PluginID, shortcutItem.Index, key, fRepeat);
                                break;
                            case KeyboardShortcutType.Default:
                                if (!PerformDefaultKey(key, shortcutItem, fRepeat)) { return false; }
                                break;
                        }

                        return true;
                    }
                    // Keys with no shortcut are offered last to the preview tip.
                    if (PreviewTip.HandleKeyDown(key, fRepeat)) { return true; }
                    break;
            }

            return false;
        }
    }
}
