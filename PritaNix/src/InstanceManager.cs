using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// The windows of the process: each file manager window's ExplorerManager, the desktop tool,
    /// what other processes left to open, and the flags a restored window is opened with. Also
    /// passes settings changes on to the bars of every thread and to the other processes.
    /// </summary>
    internal static class InstanceManager {
        private static readonly object syncObj = new object();
        private static List<ExplorerManager> lstExplorerManagers = new List<ExplorerManager>();
        private static List<string> pendingGroups;
        private static List<byte[]> pendingIDLs;
        private static IntPtr hwndCurrent;

        /// <summary>
        /// Set by ExplorerOpener.Restore; the tab bars of the window that opens next restore the
        /// closed window's tabs and clear their flag.
        /// </summary>
        public static bool NowRestoringWindow { get; set; }
        public static bool NowRestoringWindow2nd { get; set; }
        public static bool NowRestoringWindow3rd { get; set; }

        public static DesktopTool DesktopTool { get; set; }

        internal static List<ExplorerManager> ExplorerManagerInstances {
            get {
                lock(syncObj) {
                    return lstExplorerManagers.Where(em => !em.IsClosing && !em.IsDisposed).ToList();
                }
            }
        }

        public static int ExplorerCount {
            get { return ExplorerManagerInstances.Count; }
        }

        /// <summary>
        /// The manager window of the window activated last, or of any window when that one is
        /// gone; zero when the process has none.
        /// </summary>
        public static IntPtr CurrentHandle {
            get {
                List<ExplorerManager> lst = ExplorerManagerInstances;
                return lst.Any(em => em.Handle == hwndCurrent) ? hwndCurrent : lst.Select(em => em.Handle).FirstOrDefault();
            }
            set { hwndCurrent = value; }
        }

        /// <summary>
        /// A bar starts in its window: it gets the window's manager, which the window's first bar
        /// creates.
        /// </summary>
        public static ExplorerManager Register(BandObject bar, object site) {
            ExplorerManager explorerManager;
            lock(syncObj) {
                explorerManager = lstExplorerManagers.FirstOrDefault(em => em.ExplorerHandle == bar.hwndExplorer && !em.IsClosing);
                if(explorerManager == null) {
                    explorerManager = new ExplorerManager(bar.hwndExplorer, site);
                    lstExplorerManagers.Add(explorerManager);
                }
            }
            explorerManager.AddBar(bar);
            return explorerManager;
        }

        /// <summary>
        /// A bar closes; with the window's last bar the window's manager closes too.
        /// </summary>
        public static void Unregister(BandObject bar, IntPtr hwndExplorer) {
            ExplorerManager explorerManager;
            lock(syncObj) {
                explorerManager = lstExplorerManagers.FirstOrDefault(em => em.ExplorerHandle == hwndExplorer);
                if(explorerManager == null || !explorerManager.RemoveBar(bar)) {
                    return;
                }
                lstExplorerManagers.Remove(explorerManager);
            }
            if(explorerManager.InvokeRequired) {
                explorerManager.BeginInvoke(new Action(explorerManager.Close));
            }
            else {
                explorerManager.Close();
            }
        }

        public static IEnumerable<IntPtr> ExplorerManagers() {
            return ExplorerManagerInstances.Select(em => em.Handle);
        }

        public static ExplorerManager ExplorerManagerFromHandle(IntPtr hwnd) {
            return ExplorerManagerInstances.FirstOrDefault(em => em.Handle == hwnd || em.ExplorerHandle == hwnd);
        }

        public static ExplorerManager ExplorerManagerFromThreadID(int threadID) {
            return ExplorerManagerInstances.FirstOrDefault(em => PInvoke.GetWindowThreadID(em.ExplorerHandle) == threadID);
        }

        /// <summary>
        /// The manager window of the file manager window; zero when it has none.
        /// </summary>
        public static IntPtr ExplorerManagerFromExplorer(IntPtr hwndExplorer) {
            ExplorerManager explorerManager = ExplorerManagerInstances.FirstOrDefault(em => em.ExplorerHandle == hwndExplorer);
            return explorerManager != null ? explorerManager.Handle : IntPtr.Zero;
        }

        /// <summary>
        /// The shown bars of that kind, in every window.
        /// </summary>
        public static IEnumerable<IntPtr> GetHandles(Toolbar toolbar) {
            return ExplorerManagerInstances.Select(em =>
                toolbar == Toolbar.HorizontalVersatileBar ? em.HorizontalVersatileBarHandle :
                toolbar == Toolbar.VerticalVersatileBar ? em.VerticalVersatileBarHandle :
                toolbar == Toolbar.CommandBar1 ? em.Toolbars.CommandBar1stHandle : em.Toolbars.CommandBar2ndHandle).Where(hwnd => hwnd != IntPtr.Zero).ToList();
        }

        public static IEnumerable<QTabItem> AllTabs {
            get { return ExplorerManagerInstances.SelectMany(em => em.Toolbars.TabBars).SelectMany(tb => tb.TabManager.Items.OfType<QTabItem>()).ToList(); }
        }

        /// <summary>
        /// Leaves groups and folders for the window that takes them next: the one sent
        /// MSG_CREATE_TAB, or the next new window.
        /// </summary>
        public static void InitializeOpeningsWith(List<string> groups, List<byte[]> idls) {
            lock(syncObj) {
                pendingGroups = groups;
                pendingIDLs = idls;
            }
        }

        internal static bool TakeOpenings(out List<string> groups, out List<byte[]> idls) {
            lock(syncObj) {
                groups = pendingGroups;
                idls = pendingIDLs;
                pendingGroups = null;
                pendingIDLs = null;
            }
            return (groups != null && groups.Count > 0) || (idls != null && idls.Count > 0);
        }

        public static IntPtr SendSerializedData<T>(IntPtr hwnd, MessageHeader header, T[] arr, IntPtr option) {
            return InterProcessCommunication.SendSerializedData(hwnd, IntPtr.Zero, (int)header, arr, (int)option);
        }

        /// <summary>
        /// Posts the message to the listener windows of the other processes (and of this one,
        /// unless fExceptCurrentProcess).
        /// </summary>
        public static void SyncProcesses(int msg, IntPtr wParam, IntPtr lParam, bool fExceptCurrentProcess) {
            foreach(IntPtr hwnd in MessageListenerWindow.Handles) {
                if(!fExceptCurrentProcess || hwnd != MessageListenerWindow.WindowHandle) {
                    PInvoke.PostMessage(hwnd, msg, wParam, lParam);
                }
            }
        }

        /// <summary>
        /// Posts the message to the listener windows of the other processes except hwndExclude.
        /// </summary>
        public static void SyncProcesses(int msg, IntPtr wParam, IntPtr lParam, IntPtr hwndExclude) {
            foreach(IntPtr hwnd in MessageListenerWindow.Handles) {
                if(hwnd != hwndExclude && hwnd != MessageListenerWindow.WindowHandle) {
                    PInvoke.PostMessage(hwnd, msg, wParam, lParam);
                }
            }
        }

        /// <summary>
        /// Every command bar of the process but hwndExclude updates the state the command names,
        /// each on its own thread.
        /// </summary>
        public static void SyncCommandBarThreads(CommandBarSyncStaticCommand command, IntPtr hwndExclude, int value) {
            ForEachCommandControlOwner(hwndExclude, cco => true, cco => cco.RefreshBarStaticState(command, value));
        }

        /// <summary>
        /// Every command bar of those types but hwndExclude reloads what the flags name.
        /// </summary>
        public static void SyncCommandBarThreads(CommandBarSyncGenres flags, CommandBarType types, IntPtr hwndExclude) {
            ForEachCommandControlOwner(hwndExclude, cco => (cco.BarType & types) != 0, cco => cco.RefreshInstance(flags));
        }

        private static void ForEachCommandControlOwner(IntPtr hwndExclude, Func<ICommandControlOwner, bool> filter, Action<ICommandControlOwner> action) {
            foreach(ExplorerManager em in ExplorerManagerInstances) {
                foreach(ICommandControlOwner cco in em.Toolbars.AvailableCommandControlOwners) {
                    var control = (Control)cco;
                    if(control.Handle != hwndExclude && filter(cco)) {
                        control.BeginInvoke(new Action(() => action(cco)));
                    }
                }
            }
        }

        /// <summary>
        /// The settings changed: every window of the process applies them, and with
        /// fSyncProcesses the other processes reload and apply them too.
        /// </summary>
        public static void RefreshAll(bool fSyncProcesses) {
            foreach(ExplorerManager em in ExplorerManagerInstances) {
                em.BeginInvoke(new Action(em.RefreshSettings));
            }
            if(fSyncProcesses) {
                SyncProcesses(MessageListenerWindow.MLW_SYNC_COMMANDBAR, MCR.MAKELPARAM((int)(CommandBarSyncGenres.All | CommandBarSyncGenres.Plugins), (int)CommandBarType.All), IntPtr.Zero, true);
            }
        }
    }
}
