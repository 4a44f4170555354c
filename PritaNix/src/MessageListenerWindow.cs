/*
 * Runs a hidden window on a background thread and answers requests from other processes. Those
 * processes find the window by its caption or by the handle stored in the per-user root.
 * CreateListenerWindow must run first: it starts the loop, creates the single instance there and
 * writes its handle, and only then do WindowHandle and Handles return it. WndProc sends
 * WM_COPYDATA to OnCopyData and skin messages to ApplySkin, which reads skin paths from the
 * registry. Sync messages reload a manager and then tell the command bar threads through
 * InstanceManager. The key finder is created on demand, and a volatile flag tracks whether it is
 * visible so that the key-relay messages can check it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;
using RestoreWindow;

namespace PritaNix {
    /// <summary>
    /// The process's hidden window captioned "EvbeTecMessageListenerWindow", on the background
    /// thread. The suite's other programs and the other file manager processes find it by its
    /// caption, or by its handle in the per-user root's MessageListenerWindow value, and send it
    /// their requests: open or restore windows, apply skins and colours, sync settings, and the
    /// shortcut finder.
    /// </summary>
    internal sealed class MessageListenerWindow : NativeWindow {
        public const string WINDOWCAPTION = "EvbeTecMessageListenerWindow";
        private const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Each private message number is an offset from this base; MLW_SYNC_COMMANDBAR alone is
        /// public, so other code can send it.
        /// </summary>
        private const int MLW_FIRST = 0x8000;
        private const int MLW_SYNC_SEARCHBOX = MLW_FIRST + 0x02;
        private const int MLW_SYNC_GROUPS = MLW_FIRST + 0x04;
        private const int MLW_SYNC_RECENTTABS = MLW_FIRST + 0x05;
        private const int MLW_SYNC_LAUNCHER = MLW_FIRST + 0x06;
        private const int MLW_SYNC_RECENTFILES = MLW_FIRST + 0x07;
        private const int MLW_SYNC_HVBAR = MLW_FIRST + 0x08;
        private const int MLW_SYNC_VVBAR = MLW_FIRST + 0x09;
        private const int MLW_GET_EXPLORERMANAGER = MLW_FIRST + 0x0D;
        private const int MLW_KBF_KEYDOWN = MLW_FIRST + 0x11;
        private const int MLW_KBF_KEYUP = MLW_FIRST + 0x12;
        private const int MLW_SYNC_LAUNCHER2 = MLW_FIRST + 0x16;
        private const int MLW_SETSKIN_BUTTONBAR = MLW_FIRST + 0x17;
        private const int MLW_SETSKIN_TABBAR = MLW_FIRST + 0x18;
        private const int MLW_SETSKIN_DESKTOPTOOL = MLW_FIRST + 0x19;
        private const int MLW_UPDATE_FOLDERVIEW_COLOR = MLW_FIRST + 0x1B;
        public const int MLW_SYNC_COMMANDBAR = MLW_FIRST + 0x1C;
        private const int MLW_SETSKIN_TABCLOSE = MLW_FIRST + 0x1F;
        private const int MLW_SETSKIN_TABLOCK = MLW_FIRST + 0x20;
        private const int MLW_OPEN_NEW = MLW_FIRST + 0x21;
        private const int MLW_GET_SYSTEMDPI = MLW_FIRST + 0x23;

        /// <summary>
        /// Set only on the background thread by CreateListenerWindow; while it is null,
        /// WindowHandle returns zero.
        /// </summary>
        private static MessageListenerWindow instance;
        /// <summary>
        /// Created on the first QTUSER_KBF_SHOW and created again after it has been disposed.
        /// </summary>
        private static KeyboardShortcutFinder keyFinder;
        /// <summary>
        /// Volatile, so a read through IsKeyFinderVisible from another thread sees the latest value
        /// written by the finder's event handlers.
        /// </summary>
        private static volatile bool fKeyFinderVisible;

        /// <summary>
        /// Creates the window on the background thread, whose loop serves it, and publishes its
        /// handle.
        /// </summary>
        public static void CreateListenerWindow() {
            // The loop is started before Invoke, so the window is created on the loop thread that
            // then serves its messages.
            BackgroundThreadInvoker.StartMessageLoop();
            BackgroundThreadInvoker.Invoke(() => {
                // The null check keeps repeated calls from creating a second window, but the
                // registry write below still runs on every call.
                if(instance == null) {
                    instance = new MessageListenerWindow();
                    instance.CreateHandle(new CreateParams { Caption = WINDOWCAPTION });
                }
            });
            // Stores whatever WindowHandle returns at this point, which is zero if instance is
            // still null.
            using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                RegistryUtil.WritePtr("MessageListenerWindow", rk, WindowHandle);
            }
        }

        public static IntPtr WindowHandle {
            get { return instance != null ? instance.Handle : IntPtr.Zero; }
        }

        /// <summary>
        /// The listener windows of every process, this one's included.
        /// </summary>
        public static IEnumerable<IntPtr> Handles {
            get {
                var lst = new List<IntPtr>();
                // Collects every top-level window whose caption matches exactly, whichever process
                // owns it.
                EnumWndProc callback = (hwnd, lParam) => {
                    if(PInvoke.GetWindowText(hwnd) == WINDOWCAPTION) {
                        lst.Add(hwnd);
                    }
                    return true;
                };
                PInvoke.EnumWindows(callback, IntPtr.Zero);
                // Keeps the delegate reachable until EnumWindows returns, because native code
                // holds it only as a function pointer.
                GC.KeepAlive(callback);
                // Adds this process's own window if enumeration did not find it, without adding it
                // twice.
                if(WindowHandle != IntPtr.Zero && !lst.Contains(WindowHandle)) {
                    lst.Add(WindowHandle);
                }
                return lst;
            }
        }

        public static bool IsKeyFinderVisible {
            get { return fKeyFinderVisible; }
        }

        /// <summary>
        /// Each handled message returns early and skips base.WndProc; unhandled messages, and any
        /// message whose handling throws, fall through to it.
        /// </summary>
        protected override void WndProc(ref Message m) {
            try {
                if(m.Msg == WM_COPYDATA) {
                    // The sender gets 1 when the data was acted on and zero otherwise.
                    m.Result = OnCopyData(m.LParam) ? (IntPtr)1 : IntPtr.Zero;
                    return;
                }
                if(m.Msg == (int)WM.QTUSER_KBF_SHOW) {
                    // A new finder gets new handlers that keep fKeyFinderVisible in step; the
                    // Disposed handler clears the flag so key relays stop.
                    if(keyFinder == null || keyFinder.IsDisposed) {
                        keyFinder = new KeyboardShortcutFinder();
                        keyFinder.VisibleChanged += (sender, e) => fKeyFinderVisible = keyFinder.Visible;
                        keyFinder.Disposed += (sender, e) => fKeyFinderVisible = false;
                    }
                    keyFinder.ShowCore();
                    return;
                }
                if(m.Msg == (int)WM.QTUSER_REFRESHKBFSOURCE) {
                    // Ignored when no live finder exists.
                    if(keyFinder != null && !keyFinder.IsDisposed) {
                        keyFinder.RefreshSourceCore();
                    }
                    return;
                }
                switch(m.Msg) {
                    case MLW_GET_EXPLORERMANAGER:
                        // Returns the current ExplorerManager handle as the result of the sender's
                        // message.
                        m.Result = InstanceManager.CurrentHandle;
                        return;
                    case MLW_KBF_KEYDOWN:
                    case MLW_KBF_KEYUP:
                        // Key messages are dropped while the finder is hidden; for key-down,
                        // WParam carries the key code.
                        if(fKeyFinderVisible) {
                            if(m.Msg == MLW_KBF_KEYDOWN) {
                                keyFinder.Notify_KeyDown((Keys)(int)m.WParam);
                            }
                            else {
                                keyFinder.Notify_KeyUp();
                            }
                        }
                        return;
                    case MLW_SETSKIN_BUTTONBAR:
                    case MLW_SETSKIN_TABBAR:
                    case MLW_SETSKIN_DESKTOPTOOL:
                    case MLW_SETSKIN_TABCLOSE:
                    case MLW_SETSKIN_TABLOCK:
                        // The result is 1 when ApplySkin could open the per-user root and 0 when
                        // it could not.
                        m.Result = (IntPtr)(ApplySkin(m.Msg) ? 1 : 0);
                        return;
                    case MLW_UPDATE_FOLDERVIEW_COLOR:
                        // Colours are reloaded once; each ExplorerManager then refreshes its views
                        // on its own thread through BeginInvoke, so 1 is returned before those
                        // refreshes run.
                        ViewColorManager.Initialize();
                        foreach(ExplorerManager em in InstanceManager.ExplorerManagerInstances) {
                            em.BeginInvoke(new Action(() => {
                                foreach(CustomViewBase view in em.Toolbars.Views) {
                                    view.Refresh();
                                }
                            }));
                        }
                        m.Result = (IntPtr)1;
                        return;
                    case MLW_GET_SYSTEMDPI:
                        m.Result = (IntPtr)DpiManager.DefaultDpi;
                        return;
                    case MLW_SYNC_SEARCHBOX:
                        // WParam selects the action: 5 passes the new width in LParam, 6 reports
                        // an autocomplete update, and any other value does nothing.
                        if((int)m.WParam == 5) {
                            InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.SearchBoxWidthChanged, IntPtr.Zero, (int)m.LParam);
                        }
                        else if((int)m.WParam == 6) {
                            InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.SearchBoxACUpdated, IntPtr.Zero, 0);
                        }
                        return;
                    case MLW_SYNC_GROUPS:
                        // Each sync message reloads its manager in this process before telling the
                        // command bar threads to update the matching button.
                        GroupManager.Initialize(true, false);
                        InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.EnableGroupButton, IntPtr.Zero, 0);
                        return;
                    case MLW_SYNC_RECENTTABS:
                        RecentTabManager.Initialize(false);
                        InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.EnableRecentTabButton, IntPtr.Zero, 0);
                        return;
                    case MLW_SYNC_LAUNCHER:
                    // Both launcher messages are handled the same way.
                    case MLW_SYNC_LAUNCHER2:
                        LauncherManager.Initialize(true);
                        InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.EnableLauncherButton, IntPtr.Zero, 0);
                        return;
                    case MLW_SYNC_RECENTFILES:
                        RecentFileManager.Initialize(false);
                        InstanceManager.SyncCommandBarThreads(CommandBarSyncStaticCommand.EnableRecentFileButton, IntPtr.Zero, 0);
                        return;
                    case MLW_SYNC_HVBAR:
                    case MLW_SYNC_VVBAR: {
                            // The first bar of the kind reloads from the registry and passes the
                            // change to its siblings (QTVersatileBar's reload message).
                            const int WM_RELOADVBAR = 0x8000;
                            // WParam of the posted message is 1 for the vertical bar and 0 for the
                            // horizontal one; the sender's WParam is passed on as LParam, and
                            // nothing is posted when no bar exists.
                            IntPtr hwndBar = InstanceManager.GetHandles(m.Msg == MLW_SYNC_VVBAR ? Toolbar.VerticalVersatileBar : Toolbar.HorizontalVersatileBar).FirstOrDefault();
                            if(hwndBar != IntPtr.Zero) {
                                PInvoke.PostMessage(hwndBar, WM_RELOADVBAR, (IntPtr)(m.Msg == MLW_SYNC_VVBAR ? 1 : 0), m.WParam);
                            }
                            return;
                        }
                    case MLW_SYNC_COMMANDBAR: {
                            // WParam packs two 16-bit fields, genres in the low word and bar types
                            // in the high word; for example, 0x00030001 gives genres 1 and types
                            // 3.
                            var genres = (CommandBarSyncGenres)((int)m.WParam & 0xFFFF);
                            var types = (CommandBarType)(((int)m.WParam >> 16) & 0xFFFF);
                            // Settings are reloaded and windows refreshed first, then items and
                            // plugins are reloaded, and only after all of these are the threads
                            // synced.
                            if(genres.HasFlag(CommandBarSyncGenres.Config)) {
                                Initializer.LoadSettings();
                                InstanceManager.RefreshAll(false);
                            }
                            if(genres.HasFlag(CommandBarSyncGenres.Items)) {
                                CommandButtonManager.Initialize();
                            }
                            if(genres.HasFlag(CommandBarSyncGenres.Plugins)) {
                                PluginManager.RefreshProcess(false);
                            }
                            // Only genre bits that lie within All are passed to the threads.
                            InstanceManager.SyncCommandBarThreads(genres & CommandBarSyncGenres.All, types, IntPtr.Zero);
                            return;
                        }
                }
            }
            catch(Exception ex) {
                // The message number is logged in hex, and the message still reaches the default
                // handler.
                DebugUtil.AppendToCriticalExceptionLog(ex, "MessageListenerWindow, msg: " + m.Msg.ToHexString());
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// WM_COPYDATA: 004's request to reopen the window closed last, or items to open in a
        /// window of this process (InterProcessCommunication.SendSerializedData, WM_APP + 33).
        /// </summary>
        private static bool OnCopyData(IntPtr lParam) {
            // The structure is copied out at once, because the sender's data is only valid while
            // this message is being handled.
            var cds = Marshal.PtrToStructure<COPYDATASTRUCT>(lParam);
            // Only an exact dwData match restores the last closed window.
            if((int)cds.dwData == COPYDATASTRUCT.COPYDATA_RESTORE_WINDOW) {
                ExplorerOpener.Restore();
                return true;
            }
            // Only the low word of dwData selects the open request; header.Option1 becomes the
            // command options and Option2 the target view.
            if(((int)cds.dwData & 0xFFFF) == MLW_OPEN_NEW) {
                InterProcComHeader header;
                byte[][] idls = InterProcessCommunication.DeserializePtr<byte[]>(cds.lpData, cds.cbData, out header);
                ExplorerManager em = InstanceManager.ExplorerManagerFromHandle(InstanceManager.CurrentHandle);
                // Returns false when deserializing gives no lists or there is no current
                // ExplorerManager; otherwise the tabs open later on that manager's thread.
                if(idls != null && em != null) {
                    em.BeginInvoke(new Action(() => em.InvokeCommand(new CommandInfo(BarCommand.NewTabs, idls.ToList(), (BarCommandOptions)header.Option1) { TargetView = (TargetView)header.Option2 })));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The image browser saved a skin and its path (and sizing margin) in the per-user root:
        /// the settings take it, and the bars it belongs to repaint.
        /// </summary>
        private static bool ApplySkin(int msg) {
            // Returns false, changing nothing, when the per-user root cannot be opened.
            using(RegistryKey rk = RegistryUtil.OpenUserRoot(false)) {
                if(rk == null) {
                    return false;
                }
                switch(msg) {
                    case MLW_SETSKIN_BUTTONBAR:
                        // The button bar case saves and syncs its own images and returns without
                        // the RefreshAll that ends the other cases.
                        Config.Path_ButtonBarIamge = rk.GetValue("ButtonImagePath") as string;
                        QCommandBar.SaveSettings(CommandBarSyncGenres.Config, CommandBarType.All);
                        InstanceManager.SyncCommandBarThreads(CommandBarSyncGenres.Images, CommandBarType.All, IntPtr.Zero);
                        return true;
                    case MLW_SETSKIN_TABBAR:
                        Config.Path_TabImage = rk.GetValue("TabImage") as string;
                        // A missing or malformed margin gives Padding.Empty.
                        Config.TabImageSizingMargin = ReadMargin(rk, "TabImageSizingMargin");
                        break;
                    case MLW_SETSKIN_DESKTOPTOOL:
                        Config.Path_DesktopToolMenuImage = rk.GetValue("DesktopToolImage") as string;
                        Config.DesktopToolSizingMargin = ReadMargin(rk, "DesktopToolImageSizingMargin");
                        // Only the desktop tool case also turns on the title skin and syncs the
                        // settings.
                        Config.Set(Scts.Desktop_EnableTitleSkin, true);
                        Config.Sync();
                        break;
                    case MLW_SETSKIN_TABCLOSE:
                        Config.Path_TabCloseButtonImage = rk.GetValue("TabCloseButtonImage") as string;
                        break;
                    case MLW_SETSKIN_TABLOCK:
                        Config.Path_TabLockImage = rk.GetValue("TabLockImage") as string;
                        break;
                }
            }
            // Reached by the tab bar, desktop tool, tab close and tab lock cases, and by any other
            // msg, which changes nothing but still triggers a refresh.
            InstanceManager.RefreshAll(false);
            return true;
        }

        /// <summary>
        /// A margin is stored as four bytes: left, top, right, bottom.
        /// </summary>
        private static Padding ReadMargin(RegistryKey rk, string valueName) {
            byte[] margin = rk.GetValue(valueName) as byte[];
            // Any value that is not exactly four bytes gives Padding.Empty; for example, bytes
            // {2,3,2,3} give left 2, top 3, right 2 and bottom 3.
            return margin != null && margin.Length == 4 ? new Padding(margin[0], margin[1], margin[2], margin[3]) : Padding.Empty;
        }
    }
}
