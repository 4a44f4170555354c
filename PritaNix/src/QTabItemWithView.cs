/*
 * Hosts a separate explorer view inside a second view bar as a tab, and keeps the tab's
 * NavigationLog in step with what that view shows. The constructors and ResetOwner call
 * InitializeView, which builds the ExtraView and hooks its events, and then BrowseTo starts a
 * navigation. View_NavigationComplete records the result in the log, updates the tab text and
 * forwards the event to EventProxy. Back and forward moves first shift the log through the base
 * class, then set TravelingIDL so the completion handler does not record the same location again.
 * fFirstNavigationOnCloned does the same for the first navigation after a clone, whose log already
 * holds the current entry.
 */
using System;
using System.Collections.Generic;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed class QTabItemWithView : QTabItem {
        /// <summary>
        /// Backing field for TravelingIDL; it is non-null only while a log-driven navigation is in
        /// flight, and the completion or failure handler clears it.
        /// </summary>
        private ItemIDList travelingIDL;
        public QTabItemWithView(QSecondViewBar secondBar, ShellItem shellItem)
            : this(secondBar, shellItem, null, false) { }

        /// <summary>
        /// A supplied navigationLog replaces the base log before InitializeView, because the view
        /// is created around whatever log is current at that moment.
        /// </summary>
        private QTabItemWithView(QSecondViewBar secondBar, ShellItem shellItem,
                NavigationLog navigationLog, bool fCloned = false)
            : base(PathString.MakeDisplayText(shellItem.Path, shellItem.IDL, 64, true),
                    secondBar.TabControl) {
            OwnerBar = secondBar;
            if(navigationLog != null) {
                NavigationLog = navigationLog;
            }
            fFirstNavigationOnCloned = fCloned;
            // InitializeView reads OwnerBar to find the container window, so OwnerBar must be
            // assigned first.
            InitializeView(secondBar.TargetView);
            if(shellItem != null) {
                View.BrowseTo(shellItem, SBSP.DEFBROWSER);
            }
        }

        /// <summary>
        /// Used by CreateFromLog. OwnerBar stays null here, so the view gets IntPtr.Zero as its
        /// container. The log already holds the current entry, so the first completion must not
        /// append it again. If that entry's item is unavailable, no navigation starts.
        /// </summary>
        private QTabItemWithView(NavigationLog navigationLog, bool fLocked, TargetView targetView)
            : base(navigationLog, fLocked) {
            fFirstNavigationOnCloned = true;
            InitializeView(targetView);
            using(var shellItem = new ShellItem(NavigationLog.Current.IDL, false)) {
                if(shellItem.Available) {
                    View.BrowseTo(shellItem, SBSP.DEFBROWSER);
                }
            }
        }

        private void InitializeView(TargetView tv) {
            IntPtr hWnd = IntPtr.Zero;
            if(OwnerBar != null) {
                hWnd = OwnerBar.ViewContainerHWnd;
            }
            // The view shares this tab's NavigationLog object, so a later Swap in InitializeWith
            // is seen by the view too.
            View = new ExtraView(NavigationLog, tv, hWnd, this);
            View.NavigationComplete += View_NavigationComplete;
            View.NavigationFailed += View_NavigationFailed;
            View.ExplorerBrowserEvents += View_ExplorerBrowserEvents;
            View.CustomViewEvent += View_CustomViewEvent;
            View.TipControlEvent += View_TipControlEvent;
            View.Scrolled += View_Scrolled;
        }

        public ExtraViewEventProxy EventProxy { get; set; }
        private void View_CustomViewEvent(object sender, CustomViewEventArgs e) {
            if(EventProxy != null) {
                EventProxy.OnCustomViewEvent(this, e);
            }
        }
        private void View_TipControlEvent(object sender, TipControlEventArgs e) {
            if(EventProxy != null) {
                EventProxy.OnTipControlEvent(this, e);
            }
        }


        internal bool fFirstNavigationOnCloned;

        /// <summary>
        /// If TravelingIDL is set, the log has already moved, and an entry is added only when the
        /// shell landed somewhere other than the requested IDL. Otherwise the location is appended
        /// unless this is the first navigation of a cloned tab.
        /// </summary>
        private void View_NavigationComplete(object sender, ExplorerBrowserNavigationEventArgs e) {
            if(TravelingIDL != null) {
                using(var si = new ShellItem((byte[])TravelingIDL, false)) {
                    if(!si.Compare(e.ShellItem)) {
                        NavigationLog.OnNavigationComplete(e.ShellItem.IDL);
                    }
                }
                TravelingIDL = null;
            }
            else if(!fFirstNavigationOnCloned) {
                NavigationLog.OnNavigationComplete(e.ShellItem.IDL);
            }
            Text = e.ShellItem.DisplayName;
            OnPathChanged();
            if(EventProxy != null) {
                EventProxy.OnNavigationComplete(this);
            }
            Refresh();

            if(NavigationCompleteAction != null) {
                // The action is cleared before it runs, so it runs only once, and an action it
                // sets during the call is kept for the next completion.
                Action action = NavigationCompleteAction;
                NavigationCompleteAction = null;
                action();
            }
            // This is reset after any completion, so only the first navigation after cloning is
            // kept out of the log.
            fFirstNavigationOnCloned = false;
        }

        /// <summary>
        /// A queued NavigationCompleteAction is discarded without running when a navigation fails.
        /// </summary>
        private void View_NavigationFailed(object sender, ExplorerBrowserNavigationEventArgs e) {
            TravelingIDL = null;
            NavigationLog.OnNavigationFailed();
            if(EventProxy != null) {
                EventProxy.OnNavigationFailed(this, new NavigationFailedEventArgs {
                    ShellItem = e.ShellItem
                });
            }
            NavigationCompleteAction = null;
            fFirstNavigationOnCloned = false;
        }


        /// <summary>
        /// Back and forward requests from the view go through this tab's GoBackward and GoForward,
        /// so the log drives history. Actions not listed in the switch are ignored.
        /// </summary>
        private void View_ExplorerBrowserEvents(object sender, ExplorerBrowserEventArgs e) {
            switch(e.Action) {
                case ExplorerBrowserEventAction.GoingBack:
                    GoBackward();
                    break;
                case ExplorerBrowserEventAction.GoingForward:
                    GoForward();
                    break;
                case ExplorerBrowserEventAction.DynamicVerbInvoked:
                    if(EventProxy != null) {
                        EventProxy.OnDynamicVerbInvoked(e.Message);
                    }
                    break;
            }
        }

        private void View_Scrolled(object sender, ViewScrollEventArgs e) {
            if(EventProxy != null) {
                EventProxy.OnScrolled(this, e);
            }
        }


        public ExtraView View { get; set; }
        public QSecondViewBar OwnerBar { get; set; }


        /// <summary>
        /// After this, View and OwnerBar are null. ResetOwner rebuilds the view when a closed tab
        /// is re-added.
        /// </summary>
        public override void OnClose() {
            base.OnClose();
            if(View != null) {
                View.Dispose();
                View = null;
            }
            OwnerBar = null;
        }

        /// <summary>
        /// Without an owner bar, the clone is built from a copied log alone. Otherwise it navigates
        /// to the current entry with fCloned set, so that navigation is not logged twice, and
        /// copies the visual state. fDeep also copies the lock and the group.
        /// </summary>
        public override QTabItem Duplicate(bool fDeep = false) {
            if(OwnerBar == null) {
                return new QTabItemWithView(NavigationLog.Clone(), Locked, TargetView.Second);
            }
            using(var shellItem = new ShellItem(NavigationLog.Current.IDL, false)) {
                var newTab = new QTabItemWithView(OwnerBar, shellItem, NavigationLog.Clone(), true) {
                    Bounds = this.Bounds,
                    comment = this.Comment,
                    tooltipText = this.tooltipText,
                    tooltipText2 = this.tooltipText2,
                    fNowSlowTip = this.fNowSlowTip,
                    ImageKey = this.ImageKey,
                    status = TabStatus.Cloned
                };
                if(fDeep) {
                    newTab.fLocked = this.fLocked;
                    newTab.Group = this.Group;
                }
                // Both tabs take the original's GetHashCode as Hash, which ties the clone to its
                // source.
                this.Hash = newTab.Hash = this.GetHashCode();
                return newTab;
            }
        }

        /// <summary>
        /// The cast requires that the new owner's toolbar is a QSecondViewBar. For a closed tab
        /// whose view was disposed, a new view is built and navigated to CurrentIDL. TravelingIDL
        /// is set when the log is non-empty, so the completion does not add a duplicate entry.
        /// </summary>
        public override void ResetOwner(QTabControl owner, bool fAdd) {
            OwnerBar = (QSecondViewBar)owner.OwnerToolbar;
            if(View != null) {
                View.TargetView = OwnerBar.TargetView;
            }
            if(fClosed && View == null) {
                InitializeView(OwnerBar.TargetView);
                using(var shellItem = new ShellItem(CurrentIDL, false)) {
                    if(shellItem.Available) {
                        if(NavigationLog.Count > 0) {
                            TravelingIDL = (ItemIDList)CurrentIDL;
                        }
                        View.BrowseTo(shellItem, SBSP.DEFBROWSER);
                    }
                }
            }
            base.ResetOwner(owner, fAdd);
        }

        /// <summary>
        /// Reads always give None and writes are discarded. Duplicate sets the status field
        /// directly instead.
        /// </summary>
        public override TabStatus Status {
            get { return TabStatus.None; }
            set { }
        }

        public void GoUp() {
            if(!Locked) {
                View.GoUp();
            }
        }


        public static QTabItemWithView CreateFromLog(NavigationLog navigationLog, bool fLocked,
                                    TargetView targetView = TargetView.Second) {
            return new QTabItemWithView(navigationLog, fLocked, targetView);
        }


        /// <summary>
        /// This needs a live View, which is null after OnClose until ResetOwner rebuilds it.
        /// </summary>
        public override List<byte[]> GetSelectedItems(out byte[] focused) {
            return View.ShellView.GetSelectionIDL(out focused, true);
        }

        public override void SetSelectedItems(List<byte[]> selectedItems, byte[] focused) {
            View.ShellBrowser.TrySetSelection(selectedItems, focused);
        }


        /// <summary>
        /// The back list contains the current entry, which is matched by reference to set
        /// fCurrentRenamed. The forward list is then scanned too. When an IDL is pending, the
        /// current entry is checked again and that result wins. The return value is true if any
        /// entry changed.
        /// </summary>
        public override bool Rename(IntPtr pidlOld, IntPtr pidlNew, out bool fCurrentRenamed) {
            bool fRenamed = false;
            fCurrentRenamed = false;
            var current = NavigationLog.Current;
            foreach(var log in NavigationLog.GetLogBack()) {
                var flag = renameHistoryCore(pidlOld, pidlNew, log);
                if(log == current) {
                    fCurrentRenamed = flag;
                }
                fRenamed |= flag;
            }
            foreach(var log in NavigationLog.GetLogForward()) {
                fRenamed |= renameHistoryCore(pidlOld, pidlNew, log);
            }
            if(NavigationLog.PendingItemIDList != null) {
                fCurrentRenamed = renameHistoryCore(pidlOld, pidlNew, current);
            }

            // For a renamed current folder, the tab text, tooltip, browser control, proxy and
            // owner layout are refreshed from pidlNew.
            if(fCurrentRenamed) {
                using(var item = new ShellItem(pidlNew, false)) {
                    Text = item.DisplayName;
                    ToolTipText = item.Path;
                    View.BrowserControl.OnRenamed(pidlNew);
                    if(EventProxy != null) {
                        EventProxy.OnRename(this, item);
                    }
                }
                if(owner != null) {
                    owner.OnTabLayoutChanged(TabLayoutChanges.TabText);
                }
            }
            return fRenamed;
        }

        /// <summary>
        /// The two tabs exchange their logs, so this tab takes over the history of tab.
        /// </summary>
        public override void InitializeWith(QTabItem tab) {
            NavigationLog.Swap(tab.NavigationLog);
        }

        /// <summary>
        /// This becomes true once the log holds at least one entry. Assignments are ignored.
        /// </summary>
        public override bool FirstNavigationComplete {
            get { return NavigationLog.Count > 0; }
            set { }
        }

        public override IList<ShellItem> GetSelection() {
            return View.GetSelection();
        }

        public override IntPtr GetCurrentFolder() {
            return View.GetCurrentFolder();
        }

        /// <summary>
        /// An IDL is derived from path when none is given. The method returns false only if neither
        /// source yields one. It fires OnPathChanged only when the location differs from the
        /// current entry, and it never writes to the log.
        /// </summary>
        public override bool NavigatedTo(string path, byte[] idl) {
            if(ShellMethods.IsIDLNullOrEmpty(idl)) {
                idl = ShellMethods.GetIDLData(path);
            }
            if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
                LogData ld = new LogData(idl, path);
                if(!ld.Equals(NavigationLog.Current)) {
                    OnPathChanged();
                }
                return true;
            }
            return false;
        }

        public override LogData GoBackward(int nCount = 1) {
            // A count of -1 means the oldest entry. For example, a back list of 4 entries, which
            // includes the current one, gives 3 steps.
            if(nCount == -1) {
                nCount = NavigationLog.GetLogBack().Length - 1;
            }
            var ld = base.GoBackward(nCount);
            // TravelingIDL is set before NavigateTo, so the completion handler does not re-log an
            // entry the base call already moved to. On failure the method returns null, and the
            // log stays where the base call left it.
            TravelingIDL = (ItemIDList)ld.IDL;
            using(var item = new ShellItem(ld.IDL, false)) {
                if(!NavigateTo(item, 0)) {
                    return null;
                }
            }
            return ld;
        }

        public override LogData GoForward(int nCount = 1) {
            if(nCount == -1) {
                // A count of -1 steps over the whole forward list. For example, 2 entries give 2
                // steps.
                nCount = NavigationLog.GetLogForward().Length;
            }
            var ld = base.GoForward(nCount);
            TravelingIDL = (ItemIDList)ld.IDL;
            using(var item = new ShellItem(ld.IDL, false)) {
                if(!NavigateTo(item, 0)) {
                    return null;
                }
            }
            return ld;
        }


        public ShellItem PendingShellItem {
            get { return View.BrowserControl.PendingShellItem; }
        }

        /// <summary>
        /// This runs once after the next successful navigation and is dropped if that navigation
        /// fails.
        /// </summary>
        public Action NavigationCompleteAction { get; set; }
        private ItemIDList TravelingIDL {
            get { return travelingIDL; }
            // A non-null value tells the browser control that travel is starting. Clearing the
            // value sends no notice.
            set {
                if(value != null) {
                    View.BrowserControl.OnTraveling();
                }
                travelingIDL = value;
            }
        }

        public ItemIDList PendingIDListOnClone { get; set; }
        public string SearchString { get; set; }
        public ItemIDList SearchLocation { get; set; }
        public bool Searching { get; set; }
    }
}
