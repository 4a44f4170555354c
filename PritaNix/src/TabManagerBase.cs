/*
 * Keeps the tabs of one QTabControl in order and carries the tab logic that every concrete manager
 * shares. It finds an open tab by shell location, sorts or reverses tabs, keeps a stack of closed
 * tab sets for reopening, restores saved tabs, places new tabs by the configured location, and
 * opens batches of shell items. Subclasses supply opening, adding, closing, cloning, the active
 * tab, the target view and the dialog owner window. Bulk changes run between SuspendTabLayout and
 * ResumeTabLayout, and the resume sits in a finally so layout comes back even when a step throws.
 * All methods share the tabControl field and the closed-tab stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PritaNix.Interop;

namespace PritaNix {
    internal abstract class TabManagerBase {
        /// <summary>
        /// The control passed here is the one every member reads and changes; nothing else is
        /// stored at construction.
        /// </summary>
        public TabManagerBase(QTabControl tabControl) {
            this.tabControl = tabControl;
        }

        /// <summary>
        /// Count, SelectedIndex and Items pass straight through to the control, so their values
        /// follow its current state.
        /// </summary>
        public int Count {
            get { return tabControl.TabCount; }
        }
        public int SelectedIndex {
            get { return tabControl.SelectedIndex; }
            set { tabControl.SelectedIndex = value; }
        }
        public IEnumerable<QTabItem> Items {
            get { return tabControl.Tabs; }
        }

        /// <summary>
        /// Returns true and sets tab to the first tab whose location matches idl, using shellFolder
        /// for the comparison. When shellFolder is null the method gets the desktop folder itself
        /// and releases it at the end. A folder the caller passes in is never released here. If
        /// getting the desktop folder fails (nonzero result), no tab is compared and the result is
        /// false.
        /// </summary>
        public bool TabExists(byte[] idl, IShellFolder shellFolder, out QTabItem tab) {
            bool fOpened = shellFolder == null;
            tab = null;
            try {
                using(ShellItem siSearched = new ShellItem(idl, false)) {
                    // Either the caller's folder is used, or SHGetDesktopFolder must succeed
                    // before any comparison is made.
                    if(!fOpened || PInvoke.SHGetDesktopFolder(out shellFolder) == 0) {
                        // The selected tab is checked first, so a match there returns without
                        // walking the whole list.
                        if(IsActiveTabAvailable) {
                            using(ShellItem set = new ShellItem(tabControl.SelectedTab.CurrentIDL, false)) {
                                if(ShellMethods.CompareIDs(siSearched.PIDL, set.PIDL, shellFolder)) {
                                    tab = tabControl.SelectedTab;
                                    return true;
                                }
                            }
                        }
                        // Each tab is compared by its ID list when that is non-empty, otherwise by
                        // its path. A tab with neither is skipped.
                        foreach(var item in tabControl.Tabs) {
                            ShellItem siTest = null;
                            if(!ShellMethods.IsIDLNullOrEmpty(item.CurrentIDL)) {
                                siTest = new ShellItem(item.CurrentIDL, false);
                            }
                            else if(!String.IsNullOrEmpty(item.CurrentPath)) {
                                siTest = new ShellItem(item.CurrentPath);
                            }
                            if(siTest != null) {
                                using(siTest) {
                                    if(ShellMethods.CompareIDs(siSearched.PIDL, siTest.PIDL, shellFolder)) {
                                        tab = item;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally {
                // Only a folder obtained by this method is released; fOpened records that
                // shellFolder came in as null.
                if(fOpened && shellFolder != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(shellFolder);
                }
            }
            return false;
        }

        /// <summary>
        /// order picks the sort key: 0 text, 1 path, 2 activation index, 3 reverse, 4 disk then
        /// path. Any other value compares empty strings and moves nothing. fDescending flips the
        /// sign of every comparison. The sort swaps in place: for each i, j walks from the last tab
        /// down to i+1 and swaps whenever tab i should follow tab j, so position i ends holding the
        /// extreme of the remaining tabs.
        /// </summary>
        public void Reorder(int order, bool fDescending) {
            tabControl.SuspendTabLayout(false);
            try {
                if(order == 3) { // ReverseOrder
                    if(tabControl.TabCount > 1) {
                        // Walks i up from the front and j down from the back, swapping the two
                        // tabs at each step. With fewer than two tabs the loop is skipped by the
                        // guard above.
                        for(int i = 0, j = (tabControl.TabCount - 1); i < j; i++, j--) {
                            tabControl.Tabs.Swap(i, j);
                        }
                    }
                    // Reversal returns before EnsureVisible is called; the finally still resumes
                    // layout.
                    return;
                }
                int n = fDescending ? -1 : 1;
                for(int i = 0; i < (tabControl.TabCount - 1); i++) {
                    for(int j = tabControl.TabCount - 1; j > i; j--) {
                        if(order == 2) { // ActivationOrder
                            // With n = 1, tabs swap when tab i has the lower activation index, so
                            // higher indexes move to the front. Example: indexes 2 at i and 5 at j
                            // give (2 - 5) * 1 = -3 < 0, a swap.
                            if((tabControl.Tabs[i].ActivationIndex - tabControl.Tabs[j].ActivationIndex) * n < 0) {
                                tabControl.Tabs.Swap(i, j);
                            }
                            continue;
                        }
                        string left, right;
                        if(order == 4) { // DiskOrder
                            STORAGE_DEVICE_NUMBER sdn = DeviceHelper.GetDeviceNumbers(tabControl.Tabs[i].CurrentPath);
                            // The key packs the low byte of the device number above the low byte
                            // of the partition number. Example: device 1, partition 2 gives (1 <<
                            // 8) | 2 = 258. Equal keys fall back to comparing paths.
                            int n2 = ((sdn.DeviceNumber & 0xFF) << 8) | (sdn.PartitionNumber & 0xFF);
                            sdn = DeviceHelper.GetDeviceNumbers(tabControl.Tabs[j].CurrentPath);
                            int n3 = ((sdn.DeviceNumber & 0xFF) << 8) | (sdn.PartitionNumber & 0xFF);
                            if(n2 == n3) {
                                if(String.Compare(tabControl.Tabs[i].CurrentPath, tabControl.Tabs[j].CurrentPath) * n > 0) {
                                    tabControl.Tabs.Swap(i, j);
                                }
                            }
                            else if((n2 - n3) * n > 0) {
                                tabControl.Tabs.Swap(i, j);
                            }
                            continue;
                        }
                        left = right = String.Empty;
                        if(order == 0) { // NameOrder
                            left = tabControl.Tabs[i].Text;
                            right = tabControl.Tabs[j].Text;
                        }
                        else if(order == 1) { // PathOrder
                            left = tabControl.Tabs[i].CurrentPath;
                            right = tabControl.Tabs[j].CurrentPath;
                        }
                        // String.Compare(string, string) is case-sensitive, uses the current
                        // culture and orders null before any string. Example: "b" at i and "a" at
                        // j with n = 1 give a positive result and a swap.
                        if(String.Compare(left, right) * n > 0) {
                            tabControl.Tabs.Swap(i, j);
                        }
                    }
                }
                tabControl.EnsureVisible(tabControl.SelectedTab);
            }
            finally {
                tabControl.ResumeTabLayout();
            }
        }

        #region Stack for closed tabs

        /// <summary>
        /// Each entry holds the closed tabs and an index; ReopenLastClosedTabSet selects the first
        /// restored tab only when that index is 0.
        /// </summary>
        public void PushOntoStack(Tuple<QTabItem[], int> closedTabs) {
            stckClosedTabs.Push(closedTabs);
        }

        public int StackCount {
            get { return stckClosedTabs.Count; }
        }

        /// <summary>
        /// With a closed set on the stack, either opens all of its locations in a new Explorer
        /// window (fWindow) or pops it and puts its tabs back into this control. The window path
        /// only peeks, so the set stays on the stack. With an empty stack and SaveRecentTabWhen at
        /// 0, it falls back to recent-tab history. It returns the first reopened tab's ID, or -1
        /// for the window path or when nothing opened.
        /// </summary>
        public int ReopenLastClosedTabSet(bool fWindow) {
            if(stckClosedTabs.Count > 0) {
                if(fWindow) {
                    ExplorerOpener.Perform(stckClosedTabs.Peek().Item1.Select(t => (ItemIDList)t.CurrentIDL).ToList(),
                        TargetView.None, null, 0, false, false);
                    return -1;
                }
                Tuple<QTabItem[], int> set = stckClosedTabs.Pop();
                QTabItem[] tabs = set.Item1;
                int index = set.Item2;
                tabControl.SuspendTabLayout(true);
                tabControl.SetSequentialEstimate(tabs.Length);
                try {
                    // tabs[0] is read without a length check, so a pushed set must hold at least
                    // one tab.
                    QTabItem tFirst = tabs[0];
                    tFirst.Status = TabStatus.Loaded;
                    // Each tab is marked loaded, re-bound to this control and has its rectangle
                    // refreshed before the subclass Add places it.
                    tFirst.ResetOwner(tabControl, false);
                    tFirst.RefreshRectangle();
                    Add(tFirst);
                    if(index == 0) {
                        tabControl.SelectTab(tFirst);
                    }
                    int i = 1;
                    while(i < tabs.Length) {
                        QTabItem tab = tabs[i];
                        tab.Status = TabStatus.Loaded;
                        tab.ResetOwner(tabControl, false);
                        tab.RefreshRectangle();
                        Add(tab);
                        i++;
                    }
                    return tFirst.ID;
                }
                finally {
                    tabControl.ResumeTabLayout();
                }
            }

            if(Config.Get(Scts.SaveRecentTabWhen) == 0) {
                Stack<LogData> stack;
                using(RecentTabManager.ReadLocker) {
                    // new Stack<T>(IEnumerable) pushes the items in enumeration order, so the last
                    // recent item is popped first. The copy is taken under the read lock, and the
                    // loop then runs without holding it.
                    stack = new Stack<LogData>(RecentTabManager.Items);
                }
                while(stack.Count > 0) {
                    LogData data = stack.Pop();
                    QTabItem tab;
                    // History entries already shown in some tab are skipped, as are items that are
                    // no longer available. The first usable entry is opened and the method
                    // returns.
                    if(!TabExists(data.IDL, null, out tab)) {
                        using(ShellItem item = new ShellItem(data.IDL, true)) {
                            if(item.Available) {
                                if(fWindow) {
                                    OpenWindow(item);
                                    return -1;
                                }
                                return OpenNewTab(item, false);
                            }
                        }
                    }
                }
            }

            return -1;
        }

        #endregion

        #region Open1

        public abstract QTabItem Open(ShellItem shellItem, int insertPos = -1);
        public abstract void OpenWindow(ShellItem shellItem);

        #endregion

        #region Restore Tab

        /// <summary>
        /// Opens every saved tab for TargetView and returns the ID of the first opened tab, or -1
        /// if none opened.
        /// </summary>
        public int RestoreTabs() {
            int selectedIndex = -1;
            int indexToSelect;
            List<RestorationData> list = RestorationData.Get(false, out indexToSelect, TargetView);
            if(list.Count > 0) {
                // fOutOfRange is true when indexToSelect lies inside the list. In that case only
                // the tab at that index may be activated; otherwise every tab opens without
                // activation.
                bool fOutOfRange = (0 <= indexToSelect && indexToSelect < list.Count);
                int loc = Config.Get(Scts.NewTabLocation);
                // NewTabLocation is forced to 0, which AddCore treats as appending, and the old
                // value is put back in the finally even if opening throws.
                Config.Set(Scts.NewTabLocation, 0); // Top
                tabControl.SuspendTabLayout(true);
                tabControl.SetSequentialEstimate(list.Count);
                try {
                    for(int i = 0; i < list.Count; i++) {
                        using(ShellItem shellItem = new ShellItem(list[i].IDL, false)) {
                            GroupItemInfo gi = null;
                            if(!String.IsNullOrEmpty(list[i].GroupName)) {
                                GroupManager.TryGet(list[i].GroupName, out gi);
                            }
                            // fForceNew is false, so with NoSameTab on, an entry already open
                            // returns the existing tab's ID instead of a new tab.
                            int id = OpenNewTab(shellItem, fOutOfRange ? (i != indexToSelect) : true, false, -1, gi);
                            // selectedIndex keeps the first ID returned; a -1 leaves it at -1, so
                            // a later tab can still supply it.
                            if(selectedIndex == -1) {
                                selectedIndex = id;
                            }
                        }
                    }
                }
                finally {
                    Config.Set(Scts.NewTabLocation, loc);
                    tabControl.ResumeTabLayout();
                }
            }
            return selectedIndex;
        }

        /// <summary>
        /// Opens the saved tabs at startup around the tab already shown. index is indexToSelect, or
        /// 0 when that is out of range. In the default view with an active tab, the entry at index
        /// gives its lock and group to the existing active tab and is removed from the list. The
        /// remaining entries then open as new tabs.
        /// </summary>
        public void RestoreTabsOnStartUp() {
            int indexToSelect;
            List<RestorationData> list = RestorationData.Get(false, out indexToSelect, TargetView);
            if(list.Count > 0) {
                int index;
                if(0 <= indexToSelect && indexToSelect < list.Count) {
                    index = indexToSelect;
                }
                else {
                    index = 0;
                }
                bool isActiveTabAvailable = IsActiveTabAvailable;
                if(isActiveTabAvailable && (TargetView == TargetView.Default)) {
                    if(list[index].Locked) {
                        ActiveTab.Locked = true;
                    }
                    GroupItemInfo info;
                    if(!String.IsNullOrEmpty(list[index].GroupName) && 
                        GroupManager.TryGet(list[index].GroupName, out info)) {
                        ActiveTab.Group = info;
                    }
                    list.RemoveAt(index);
                }
                // In the default view fOneTab means exactly one tab exists and it is selected; in
                // other views it means the control is empty. Both sides of & are always evaluated.
                bool fOneTab = TargetView == TargetView.Default ? tabControl.TabCount == 1 & isActiveTabAvailable
                    : tabControl.TabCount == 0;
                QTabItem current = null;
                tabControl.SuspendTabLayout(false);
                try {
                    for(int i = 0; i < list.Count; i++) {
                        int insertPos;
                        // With a single starting tab, entries before index are inserted at the
                        // selected tab's position and later ones are appended. Otherwise all
                        // entries are appended.
                        if(fOneTab) {
                            if(i < index) {
                                insertPos = tabControl.SelectedIndex;
                            }
                            else {
                                insertPos = tabControl.TabCount;
                            }
                        }
                        else {
                            insertPos = tabControl.TabCount;
                        }
                        using(ShellItem shellItem = new ShellItem(list[i].IDL, false)) {
                            // Unavailable locations are skipped, so fewer tabs than entries can
                            // open and current can stay null.
                            if(shellItem.Available) {
                                QTabItem tab = Open(shellItem, insertPos);
                                tab.Locked = list[i].Locked;
                                // IsRestored lets AddCoreStartUp place later startup tabs relative
                                // to these restored ones.
                                tab.IsRestored = true;
                                if(i == index) {
                                    current = tab;
                                }
                                GroupItemInfo gi;
                                if(!String.IsNullOrEmpty(list[i].GroupName) && GroupManager.TryGet(list[i].GroupName, out gi)) {
                                    tab.Group = gi;
                                }
                            }
                        }
                    }
                    // The tab at index becomes active only when there was no active tab before; an
                    // existing active tab keeps focus.
                    if(!isActiveTabAvailable && current != null) {
                        ActiveTab = current;
                    }
                }
                finally {
                    tabControl.ResumeTabLayout();
                }
            }
        }

        #endregion

        #region Add

        /// <summary>
        /// Places a startup tab. In Normal mode it inserts at the front for Left. Otherwise it
        /// scans from the right over tabs that are not startup tabs and inserts by NewTabLocation,
        /// falling back to the front. In Advanced mode it scans from the left and falls back to the
        /// end.
        /// </summary>
        protected void AddCoreStartUp(QTabItem tab) {
            if(Config.Get(Scts.GroupStartUpTabLocation) == 0) { // Normal
                if(Config.Get(Scts.NewTabLocation) == 1) { // Left
                    tabControl.Tabs.Insert(0, tab);
                    return;
                }
                // Example for Right: tabs [R (restored), X, S (startup)] skip S, then insert after
                // X at position 2, ahead of S.
                for(int i = tabControl.TabCount - 1; i > -1; i--) {
                    QTabItem item = tabControl.Tabs[i];
                    if(!item.IsStartUp) {
                        switch(Config.Get(Scts.NewTabLocation)) {
                            case 0: // Right
                            default:
                                if(item.IsRestored) {
                                    continue;
                                }
                                tabControl.Tabs.Insert(i + 1, tab);
                                return;
                            case 2: // Right of Active Tab
                                if(item != ActiveTab) {
                                    continue;
                                }
                                tabControl.Tabs.Insert(i + 1, tab);
                                return;
                            case 3: // Left of Active Tab
                                if(item == ActiveTab) {
                                    tabControl.Tabs.Insert(i, tab);
                                    return;
                                }
                                // This break leaves only the switch, so the scan moves on to the
                                // next tab to the left.
                                break;
                        }
                    }
                }
                tabControl.Tabs.Insert(0, tab);
            }
            else { // Advanced
                // In Advanced mode, Right inserts before the first restored tab that is not
                // active, and Left inserts before the first non-startup tab. Values without a case
                // match nothing and reach the append below.
                for(int i = 0; i < tabControl.TabCount; i++) {
                    QTabItem item = tabControl.Tabs[i];
                    if(!item.IsStartUp) {
                        switch(Config.Get(Scts.NewTabLocation)) {
                            case 0: // Right
                                if(item != ActiveTab && item.IsRestored) {
                                    tabControl.Tabs.Insert(i, tab);
                                    return;
                                }
                                break;
                            case 1: // Left
                                tabControl.Tabs.Insert(i, tab);
                                return;
                            case 2: // Right of Active Tab
                                if(item == ActiveTab) {
                                    tabControl.Tabs.Insert(i + 1, tab);
                                    return;
                                }
                                break;
                            case 3: // Left of Active Tab
                                if(item == ActiveTab) {
                                    tabControl.Tabs.Insert(i, tab);
                                    return;
                                }
                                break;
                        }
                    }
                }
                tabControl.Tabs.Add(tab);
            }
        }

        /// <summary>
        /// Places a new tab by NewTabLocation relative to the end, the front or the selected index.
        /// An empty control, or a value outside 0 to 3, appends.
        /// </summary>
        protected void AddCore(QTabItem tab) {
            if(tabControl.TabCount > 0) {
                switch(Config.Get(Scts.NewTabLocation)) {
                    case 0: // Right
                        tabControl.Tabs.Add(tab);
                        return;
                    case 1: // Left
                        tabControl.Tabs.Insert(0, tab);
                        return;
                    case 2: // Right of Active Tab
                        tabControl.Tabs.Insert(tabControl.SelectedIndex + 1, tab);
                        return;
                    case 3: // Left of Active Tab
                        tabControl.Tabs.Insert(tabControl.SelectedIndex, tab);
                        return;
                }
            }
            tabControl.Tabs.Add(tab);
        }

        #endregion

        public abstract void Add(QTabItem tab);

        public abstract void Insert(int index, QTabItem tab);

        public abstract bool Close(QTabItem tabClosing, bool fIgnoreLock = false, bool fNoSaveSync = false, bool fNoAddToStack = false, bool fNoCloseLast = false);

        public abstract QTabItem Clone(QTabItem tab, byte[] idl = null, bool fSelect = true, int insertPos = -1);

        public abstract QTabItem ActiveTab { get; set; }

        protected abstract TargetView TargetView { get; }
        protected abstract IntPtr DialogParentWindow { get; }

        #region Navigate

        /// <summary>
        /// Chooses the tab to show after a change, or null when no tabs remain. A negative index
        /// forces the last-activated rule. Mode 0 returns the last tab and mode 1 the first. Mode 2
        /// clamps index into range. Mode 3 returns the tab before index, clamped. Example for mode
        /// 3 with 3 tabs: index 2 gives Tabs[1], and index 5 gives Tabs[2].
        /// </summary>
        public QTabItem GetNextTab(int index) {
            if(tabControl.TabCount == 0) {
                return null;
            }
            int nextActiveTab = Config.Get(Scts.NextActiveTab);
            if(index < 0) {
                nextActiveTab = 4; // Last Activated Tab
            }
            switch(nextActiveTab) {
                case 0: // Tab on Left 
                    return tabControl.Tabs[tabControl.TabCount - 1];
                case 1: // Tab on Right
                    return tabControl.Tabs[0];
                case 2: // Tab Moved into Index
                    if(index > tabControl.TabCount - 1) {
                        return tabControl.Tabs[tabControl.TabCount - 1];
                    }
                    if(index < 0) {
                        return tabControl.Tabs[0];
                    }
                    return tabControl.Tabs[index];
                case 3: // Tab Left in Index
                    if(index < 1) {
                        return tabControl.Tabs[0];
                    }
                    if(index > tabControl.TabCount - 1) {
                        return tabControl.Tabs[tabControl.TabCount - 1];
                    }
                    return tabControl.Tabs[index - 1];

                case 4: // Last activated Tab
                default:
                    return LastActivatedTab;
            }
        }

        /// <summary>
        /// Returns the tab other than the active one with the highest ActivationIndex, the leftmost
        /// on ties. When the active tab is the only tab, Tabs[0] is returned, which is that tab.
        /// </summary>
        public QTabItem LastActivatedTab {
            get {
                if(Count <= 0) {
                    return null;
                }
                List<QTabItem> tabs = Items.ToList();
                if(ActiveTab != null) {
                    tabs.Remove(ActiveTab);
                }
                if(tabs.Count > 0) {
                    return tabs.FirstOrDefault(t1 => t1.ActivationIndex == tabs.Max(t2 => t2.ActivationIndex));
                }
                return tabControl.Tabs[0];
            }
        }

        #endregion

        #region New Tab

        public bool IsActiveTabAvailable {
            get { return tabControl.SelectedTab != null; }
        }

        /// <summary>
        /// Opens shellItem and returns the tab ID, or -1 for a null, unavailable or dead-link item.
        /// The dead-link check resolves silently with no owner window.
        /// </summary>
        public int OpenNewTab(ShellItem shellItem, bool fNoActivate = false, bool fForceNew = false, int insertPos = -1,
            GroupItemInfo gi = null) {
            if(shellItem == null || !shellItem.Available || shellItem.IsDeadLink(IntPtr.Zero, ResolveOption.Silent)) {
                return -1;
            }
            // Unless forced, with NoSameTab on an existing tab at the same location is reused. Its
            // Group is overwritten with gi, even when gi is null, and it is selected only if
            // activation is allowed.
            if(!fForceNew && Config.Bool(Scts.NoSameTab)) {
                QTabItem item;
                if(TabExists(shellItem.IDL, null, out item)) {
                    item.Group = gi;
                    if(!fNoActivate && Config.Bool(Scts.ActivateNewTab)) {
                        tabControl.SelectTab(item);
                    }
                    return item.ID;
                }
            }
            // && binds tighter than ||, so the new tab is selected when activation is wanted and
            // allowed, or whenever the control was empty.
            if(!fNoActivate && Config.Bool(Scts.ActivateNewTab) || tabControl.TabCount == 0) {
                tabControl.SuspendTabLayout(false);
                try {
                    QTabItem tab = Open(shellItem, insertPos);
                    tab.Group = gi;
                    tabControl.SelectTab(tab);
                    return tab.ID;
                }
                finally {
                    tabControl.ResumeTabLayout();
                }
            }
            QTabItem item2 = Open(shellItem, insertPos);
            item2.Group = gi;
            return item2.ID;
        }

        #endregion

        #region Open Multiple

        /// <summary>
        /// Sorts each PIDL into a folder to open, a path or a dead link. Folders open as tabs, or
        /// are gathered for one new window with fNewWindow. Dead links are reported in one dialog
        /// after the loop. Any exception on one item is swallowed so the rest still process.
        /// </summary>
        public void OpenMultipleTabs(IList<IntPtr> lstPIDLs, bool fBlockSelecting = false, bool fForceNew = false,
            bool fNewWindow = false, int insertPos = -1, GroupItemInfo gi = null) {

            List<byte[]> lstFolders = new List<byte[]>();
            List<string> lstOtherPath = new List<string>();
            List<string> lstFileNames = new List<string>();
            bool fFolderOpened = false;
            string deadlinkTarget = null;
            // lstIds starts with the IDs already open. An opened ID not yet listed means a new
            // tab, and only then does posInsert advance, so a reused tab does not shift the next
            // insert.
            List<int> lstIds = tabControl.Tabs.Select(t => t.ID).ToList();
            tabControl.SuspendTabLayout(true);
            try {
                int posInsert = insertPos;
                foreach(IntPtr pidl in lstPIDLs) {
                    try {
                        using(ShellItem si1 = new ShellItem(pidl, true)) {
                            if(!si1.Available) {
                                continue;
                            }
                            if(si1.IsLink) {
                                // Links are resolved with modal UI owned by DialogParentWindow and
                                // the long timeout. If the target is a ready folder, the link
                                // itself is used when it is a folder, otherwise the target.
                                using(ShellItem si2 = si1.ResolveLink(DialogParentWindow, ResolveOption.ModalUI, Config.ResolverLongTimeout)) {
                                    if(si2.Available) {
                                        if(si2.IsFolder && si2.IsReadyIfDrive) {
                                            ShellItem addItem = si1.IsFolder ? si1 : si2;
                                            if(fNewWindow) {
                                                lstFolders.Add(addItem.IDL);
                                            }
                                            else {
                                                if(insertPos != -1) {
                                                    int resultId = OpenNewTab(addItem, fBlockSelecting, fForceNew,
                                                        posInsert);
                                                    if(!lstIds.Contains(resultId)) {
                                                        lstIds.Add(resultId);
                                                        posInsert++;
                                                    }
                                                    // After the first folder opens, fBlockSelecting is
                                                    // set, so later tabs open without taking activation.
                                                    fBlockSelecting = true;
                                                }
                                                else {
                                                    OpenNewTab(addItem, fBlockSelecting, fForceNew);
                                                    fBlockSelecting = true;
                                                }
                                            }
                                            fFolderOpened = true;
                                        }
                                        else if(si1.HasPath) {
                                            lstOtherPath.Add(si1.Path);
                                        }
                                    }
                                    else {
                                        // An unavailable target marks a dead link; the name and
                                        // target path feed the dialog below.
                                        lstFileNames.Add(si1.DisplayName);
                                        deadlinkTarget = si1.TargetPath;
                                    }
                                    continue;
                                }
                            }
                            if(si1.IsFolder && si1.IsReadyIfDrive) {
                                if(fNewWindow) {
                                    lstFolders.Add(si1.IDL);
                                }
                                else {
                                    if(insertPos != -1) {
                                        int resultId = OpenNewTab(si1, fBlockSelecting, fForceNew, posInsert);
                                        if(!lstIds.Contains(resultId)) {
                                            lstIds.Add(resultId);
                                            posInsert++;
                                        }
                                        fBlockSelecting = true;
                                    }
                                    else {
                                        OpenNewTab(si1, fBlockSelecting, fForceNew);
                                        fBlockSelecting = true;
                                    }

                                }
                                fFolderOpened = true;
                            }
                            else if(si1.HasPath) {
                                lstOtherPath.Add(si1.Path);
                            }
                        }
                    }
                    catch(Exception) {
                    }
                }
            }
            finally {
                tabControl.ResumeTabLayout();
            }
            if(lstFileNames.Count > 0) {
                // Several dead links give one pluralized message. A single one gives its quoted
                // name, and only then is its target path passed.
                string msg = ((lstFileNames.Count > 1)
                    ? StringResources.PluralizeWithFormat(StringResources.Global._Global[0], lstFileNames.Count)
                    : "'" + lstFileNames[0] + "'");
                string deadlink = lstFileNames.Count == 1 ? deadlinkTarget : null;
                ErrorDialog.Show(ErrorKind.DeadLink, DialogParentWindow, msg, "EvbeTec", deadlink);
                // When every item was a dead link, the method returns without the new-window step.
                if(lstPIDLs.Count == lstFileNames.Count) {
                    return;
                }
            }
            if(fNewWindow) {
                if(lstFolders.Count > 0) {
                    ExplorerOpener.Perform(lstFolders.ToItemIDList());
                }
            }
        }

        #endregion

        #region Utility

        /// <summary>
        /// Moves the selected tab one place left or right by swapping with its neighbour. It does
        /// nothing with no selection or at an edge. Example: index 0 with fLeft moves nothing.
        /// </summary>
        public void SwapCurrentWithNext(bool fLeft) {
            int index = tabControl.SelectedIndex;
            if(index == -1) {
                return;
            }
            if((fLeft && (index > 0)) || (!fLeft && (index < (tabControl.TabCount - 1)))) {
                tabControl.Tabs.Swap(index, fLeft ? (index - 1) : (index + 1));
                tabControl.EnsureVisible(tabControl.SelectedTab);
            }
        }

        public void SetPseudoHotIndex(int index) {
            tabControl.SetPseudoHotIndex(index);
        }

        #endregion

        public abstract ShellItem CreateDefaultLocation();

        /// <summary>
        /// Item1 is the array of closed tabs and Item2 the index used when they are reopened; the
        /// most recent set is on top.
        /// </summary>
        protected Stack<Tuple<QTabItem[], int>> stckClosedTabs = new Stack<Tuple<QTabItem[], int>>(); // Item1 = tabs, Item2 = index

        protected QTabControl tabControl;
    }
}
