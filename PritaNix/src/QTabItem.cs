/*
 * Keeps a tab's state around its NavigationLog: the current entry gives the path, ID list, icon
 * key and default tooltip, while text, lock and bounds changes are reported to the owning
 * QTabControl so it lays out again. Navigation records new places in the log, or for a tab with a
 * view hands the browse to that view; history travel goes through the owner bar when there is one.
 * Renames and moves rewrite the leading part of each history entry's ID list. Serialize and
 * Deserialize carry text, lock and history as a length-prefixed byte block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// A tab: its history (NavigationLog) with the current place, its text, lock, group and the
    /// place the tab control gave it. A plain tab keeps only the history; a tab with its own view
    /// (QTabItemWithView) also browses.
    /// </summary>
    internal class QTabItem {
        /// <summary>
        /// Shared counter: each new tab takes the next ID, starting at 1, so IDs are not reused
        /// while the process runs.
        /// </summary>
        private static int nextID;
        /// <summary>
        /// Grows on every activation across all tabs, so a higher ActivationIndex means selected
        /// more recently.
        /// </summary>
        private static int activationCounter;

        /// <summary>
        /// Null while the tab belongs to no control or after OnClose; members that notify the owner
        /// then do nothing.
        /// </summary>
        protected QTabControl owner;
        protected bool fClosed;
        protected internal bool fLocked;
        protected internal bool fNowSlowTip;
        protected internal string comment = string.Empty;
        /// <summary>
        /// tooltipText overrides the default tooltip; both texts are dropped whenever the path
        /// changes.
        /// </summary>
        protected internal string tooltipText, tooltipText2;
        protected TabStatus status;
        private string text;

        public QTabItem(string text, QTabControl owner) {
            this.text = text ?? string.Empty;
            this.owner = owner;
            ID = ++nextID;
            NavigationLog = new NavigationLog();
        }

        /// <summary>
        /// The chained constructor assigns the ID and a fresh log, which is then replaced by the
        /// given one; that log needs a current entry, since CurrentIDL reads it.
        /// </summary>
        public QTabItem(NavigationLog navigationLog, bool fLocked) : this(string.Empty, null) {
            NavigationLog = navigationLog;
            this.fLocked = fLocked;
            using(var si = new ShellItem(CurrentIDL, false)) {
                text = si.DisplayName ?? string.Empty;
            }
        }

        #region Properties

        public int ID { get; private set; }
        public int Hash { get; set; }
        public NavigationLog NavigationLog { get; set; }
        public GroupItemInfo Group { get; set; }
        public Rectangle Bounds { get; set; }
        public string ImageKey { get; set; }
        public bool IsDefault { get; set; }
        public bool IsRestored { get; set; }
        public bool IsStartUp { get; set; }
        public int ActivationIndex { get; private set; }
        public bool IsClosed => fClosed;
        /// <summary>
        /// -1 without an owner, or when the owner's tabs don't hold this tab.
        /// </summary>
        public int Index => owner == null ? -1 : owner.Tabs.IndexOf(this);
        public string Comment => comment;

        public string Text {
            get { return text; }
            set {
                // Null becomes empty, and every set lays the owner out again, even with the same
                // text.
                text = value ?? string.Empty;
                owner?.OnTabLayoutChanged(TabLayoutChanges.TabText);
            }
        }

        public string ToolTipText {
            // Falls back to the current path while no explicit tooltip is set.
            get { return tooltipText ?? CurrentPath; }
            set { tooltipText = value; }
        }

        public bool Locked {
            get { return fLocked; }
            set {
                // Only a real change triggers layout.
                if(fLocked != value) {
                    fLocked = value;
                    owner?.OnTabLayoutChanged(TabLayoutChanges.TabLock);
                }
            }
        }

        public LogData CurrentLogData => NavigationLog.Current;
        public byte[] CurrentIDL => NavigationLog.Current.IDL;
        public string CurrentPath => NavigationLog.Current.Path;

        /// <summary>
        /// The view the tab shows, for tabs that have one.
        /// </summary>
        public CustomViewBase AssociatedView => (this as QTabItemWithView)?.View;
        /// <summary>
        /// Tabs without a view report TargetView.Default.
        /// </summary>
        public TargetView TargetView => AssociatedView?.TargetView ?? TargetView.Default;

        public virtual TabStatus Status {
            get { return status; }
            set { status = value; }
        }

        public virtual bool FirstNavigationComplete { get; set; }

        #endregion

        #region Owner and layout

        public void Activate() {
            // Goes through the owner's selection, so a Selecting handler can refuse it; without an
            // owner nothing happens.
            owner?.SelectTab(this);
        }

        /// <summary>
        /// Called by the tab control when this tab becomes the selected one.
        /// </summary>
        internal void OnActivated() {
            // Example: activating A, then B, then A again gives them 1, 2 and 3.
            ActivationIndex = ++activationCounter;
        }

        public virtual void ResetOwner(QTabControl owner, bool updateIcon) {
            // Called by QTabCollection.Insert; a tab added again after OnClose counts as open
            // again.
            this.owner = owner;
            fClosed = false;
            if(updateIcon) {
                UpdateIcon(false);
            }
        }

        public virtual void OnClose() {
            fClosed = true;
            // Dropping the owner stops later text or lock changes from reaching a control.
            owner = null;
        }

        public void RefreshRectangle() {
            Bounds = Rectangle.Empty;
            // Bounds stay empty until the next layout; outside a suspended batch the owner
            // recomputes them at once.
            owner?.OnTabLayoutChanged(TabLayoutChanges.TabText);
        }

        public void Refresh() {
            // Repaints only this tab's area, and only once it has been laid out.
            if(owner != null && !Bounds.IsEmpty) {
                owner.Invalidate(Bounds);
            }
        }

        public void UpdateIcon(bool fForce) {
            // Without force an existing key is kept, so the lookup happens only when the key is
            // missing.
            if(fForce || string.IsNullOrEmpty(ImageKey)) {
                ImageKey = Graphic.GetImageKey(CurrentPath, CurrentIDL, null, ImageKey, Graphic.ImageList, false);
            }
        }

        protected void OnPathChanged() {
            // Cached tooltips describe the old place, so both are dropped with the slow-tip flag
            // before the icon is refreshed.
            tooltipText = tooltipText2 = null;
            fNowSlowTip = false;
            UpdateIcon(true);
            owner?.OnTabLayoutChanged(TabLayoutChanges.TabText | TabLayoutChanges.ActiveHistory);
        }

        #endregion

        #region Navigation

        public virtual bool NavigateTo(ShellItem shellItem, int flags = 0) {
            CustomViewBase view = AssociatedView;
            if(view != null) {
                // A tab with a view browses there and succeeds when BrowseTo returns 0; flags 0
                // means SBSP.DEFBROWSER, other values are cast to SBSP.
                return view.BrowseTo(shellItem, flags == 0 ? SBSP.DEFBROWSER : (SBSP)flags) == 0;
            }
            // A plain tab only records the place.
            return NavigatedTo(shellItem.Path, shellItem.IDL);
        }

        /// <summary>
        /// Records a place reached outside this tab's control; false when it has no ID list.
        /// </summary>
        public virtual bool NavigatedTo(string path, byte[] idl) {
            // A missing ID list is rebuilt from the path; if that fails too, nothing is recorded.
            if(ShellMethods.IsIDLNullOrEmpty(idl)) {
                idl = ShellMethods.GetIDLData(path);
            }
            if(ShellMethods.IsIDLNullOrEmpty(idl)) {
                return false;
            }
            // An entry equal to the current one by LogData.Equals changes nothing but still counts
            // as success.
            if(!new LogData(idl, path).Equals(NavigationLog.Current)) {
                NavigationLog.OnNavigationComplete(idl, path);
                OnPathChanged();
            }
            return true;
        }

        public virtual LogData GoBackward(int nCount = 1) {
            // A plain tab moves only within its log and returns the entry NavigationLog gives.
            return NavigationLog.GoBackward(nCount);
        }

        public virtual LogData GoForward(int nCount = 1) {
            return NavigationLog.GoForward(nCount);
        }

        public LogData Go(bool fBack, int nCount) {
            return fBack ? GoBackward(nCount) : GoForward(nCount);
        }

        /// <summary>
        /// Travels through the owner bar, which handles locked tabs and busy views.
        /// </summary>
        public bool Travel(bool fBack, int nCount, bool fNoFocusView) {
            TabBarBase bar = owner?.OwnerToolbar;
            // Without an owner bar, success means the log returned an entry.
            return bar != null ? bar.OnTabTraveling(this, fBack, nCount, fNoFocusView) : Go(fBack, nCount) != null;
        }

        public virtual void InitializeWith(QTabItem tab) {
            // Takes the other tab's log as it is, where Duplicate clones it.
            NavigationLog = tab.NavigationLog;
        }

        public virtual QTabItem Duplicate(bool fDeep = false) {
            // The copy gets a new ID and no owner; lock and group carry over only in a deep copy,
            // and the display name the constructor looked up is replaced by this tab's text.
            var tab = new QTabItem(NavigationLog.Clone(), fDeep && fLocked) { text = text, ImageKey = ImageKey };
            if(fDeep) {
                tab.Group = Group;
            }
            return tab;
        }

        public virtual List<byte[]> GetSelectedItems(out byte[] focused) {
            // A plain tab has no view, so it reports no selection and a null focused item.
            focused = null;
            return new List<byte[]>();
        }

        public virtual void SetSelectedItems(List<byte[]> selectedItems, byte[] focused) {
        }

        public virtual IList<ShellItem> GetSelection() {
            return new List<ShellItem>();
        }

        public virtual IntPtr GetCurrentFolder() {
            // Builds a new native ID list from the current entry's bytes.
            return ShellMethods.CreateIDL(CurrentIDL);
        }

        /// <summary>
        /// Updates the history after an item was renamed or moved; fCurrentRenamed tells whether
        /// the current place was affected.
        /// </summary>
        public virtual bool Rename(IntPtr pidlOld, IntPtr pidlNew, out bool fCurrentRenamed) {
            fCurrentRenamed = false;
            bool fRenamed = false;
            LogData current = NavigationLog.Current;
            // The current entry is found among the back and forward logs by reference.
            foreach(var log in NavigationLog.GetLogBack().Concat(NavigationLog.GetLogForward())) {
                bool fLogRenamed = renameHistoryCore(pidlOld, pidlNew, log);
                if(log == current) {
                    fCurrentRenamed = fLogRenamed;
                }
                // Stays true once any entry has changed.
                fRenamed |= fLogRenamed;
            }
            // Only a change to the current place refreshes tooltip, icon and layout.
            if(fCurrentRenamed) {
                OnPathChanged();
            }
            return fRenamed;
        }

        /// <summary>
        /// Replaces the old item's ID list with the new one at the start of the entry's list, so
        /// places under a renamed folder follow it.
        /// </summary>
        protected bool renameHistoryCore(IntPtr pidlOld, IntPtr pidlNew, LogData log) {
            byte[] idlOld = ShellMethods.GetIDLData(pidlOld), idlNew = ShellMethods.GetIDLData(pidlNew), idl = log?.IDL;
            // Any null ID list, or an entry shorter than the old one, means no match.
            if(idlOld == null || idlNew == null || idl == null || idl.Length < idlOld.Length) {
                return false;
            }
            // ID lists end in a 2-byte zero terminator, so the old list without it is the prefix
            // to match.
            int prefix = idlOld.Length - 2;
            for(int i = 0; i < prefix; i++) {
                if(idl[i] != idlOld[i]) {
                    return false;
                }
            }
            // An entry of the same length whose bytes after the prefix are not zero is another
            // item; a longer entry with the prefix lies under the old item.
            if(idl.Length > prefix && BitConverter.ToUInt16(idl, prefix) != 0 && idl.Length == idlOld.Length) {
                return false;
            }
            // The new list without its terminator, followed by the entry from the prefix on,
            // terminator included. Example: old 10 bytes, new 14, entry 30: 12 + 22 = 34 bytes.
            log.IDL = idlNew.Take(idlNew.Length - 2).Concat(idl.Skip(prefix)).ToArray();
            // The entry's path is reset after its ID list changes.
            log.ResetPath();
            return true;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// The tab as dragged to another bar: its text, lock, and history as ID lists, led by the
        /// length of the rest.
        /// </summary>
        public byte[] Serialize() {
            using(var ms = new MemoryStream())
            using(var bw = new BinaryWriter(ms)) {
                // Placeholder length, overwritten at the end once the size is known.
                bw.Write(0);
                // BinaryWriter puts a length prefix before the string, which ReadString reads
                // back.
                bw.Write(text);
                bw.Write(fLocked);
                var back = NavigationLog.GetLogBack();
                var forward = NavigationLog.GetLogForward();
                // Only the back count comes before the entries; the reader takes the rest as
                // forward entries.
                bw.Write(back.Length);
                foreach(var log in back.Concat(forward)) {
                    // A missing ID list is written with length 0.
                    byte[] idl = log.IDL ?? new byte[0];
                    bw.Write(idl.Length);
                    bw.Write(idl);
                }
                // The forward count trails the data; the reader stops before these last 4 bytes.
                bw.Write(forward.Length);
                byte[] data = ms.ToArray();
                // The leading int holds the number of bytes after itself. Example: 96 bytes in all
                // gives 92.
                BitConverter.GetBytes(data.Length - 4).CopyTo(data, 0);
                return data;
            }
        }

        /// <summary>
        /// Rebuilds a serialized tab; fWithView gives it its own view in the target view.
        /// </summary>
        public static QTabItem Deserialize(IntPtr pointer, bool fWithView = false, TargetView targetView = TargetView.Second) {
            try {
                // Reads the length prefix written by Serialize, then copies that many bytes from
                // just after it.
                int length = Marshal.ReadInt32(pointer);
                var data = new byte[length];
                Marshal.Copy(pointer + 4, data, 0, length);
                using(var br = new BinaryReader(new MemoryStream(data))) {
                    string text = br.ReadString();
                    bool fLocked = br.ReadBoolean();
                    int backCount = br.ReadInt32();
                    var logs = new List<LogData>();
                    for(int i = 0; i < backCount; i++) {
                        logs.Add(new LogData(br.ReadBytes(br.ReadInt32())));
                    }
                    var forward = new List<LogData>();
                    // Everything before the trailing 4-byte forward count is forward history.
                    while(br.BaseStream.Length - br.BaseStream.Position > 4) {
                        forward.Add(new LogData(br.ReadBytes(br.ReadInt32())));
                    }
                    // The arrays are top first, and a stack built from a sequence pushes in its
                    // order, so each is reversed to keep its top.
                    logs.Reverse();
                    forward.Reverse();
                    // The third list has no size limit.
                    var log = new NavigationLog(new Stack<LogData>(logs), new Stack<LogData>(forward), new UniqueList<LogData> { NoLimit = true });
                    if(fWithView) {
                        // With a view, the tab is built from the log without the stored text.
                        return QTabItemWithView.CreateFromLog(log, fLocked, targetView);
                    }
                    return new QTabItem(log, fLocked) { text = text };
                }
            }
            catch(Exception) {
                // A failure while reading, such as a truncated block, gives null instead of
                // throwing.
                return null;
            }
        }

        #endregion
    }
}
