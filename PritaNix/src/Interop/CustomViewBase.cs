/*
 * Base for a wrapper around one shell folder view. Subclasses supply the shell browser, the shell
 * view and the window handles, and this class adds navigation, selection, filtering, tips and list
 * view message hooks on top of them. Once a subclass has set ListViewHandle it calls Initialize,
 * which attaches a NativeWindow hook. The hook's WndProc sends each list view message to
 * OnListViewMessage first; if that doesn't handle it, the message goes to the default procedure
 * and then to OnListViewMessageDone. Results go out as events. A stored filter is reapplied by
 * Initialize and by OnContentEnumerationComplete, so it lasts across navigations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PritaNix.Interop {
    /// <summary>
    /// A shell folder view this program works with (an extra view's or the desktop's): its
    /// list view window, the current folder and selection, view mode, filtering, sync with the
    /// other views, and the events of its list view (clicks, keys, scrolling, focus).
    /// </summary>
    internal abstract class CustomViewBase : IDisposable {
        /// <summary>
        /// Icon pixel sizes in ascending order, 16 to 256, shared with subclasses.
        /// </summary>
        protected static readonly int[] IconSizeTable = { 16, 24, 32, 48, 64, 96, 128, 192, 256 };
        /// <summary>
        /// Message codes the list view hook tests, plus the WM_CHANGEUISTATE parts;
        /// HandleUIStateMessages compares UIS_SET and UISF_HIDEFOCUS against the low and high words
        /// of wParam.
        /// </summary>
        private const int WM_SETFOCUS = 0x0007, WM_KILLFOCUS = 0x0008, WM_KEYDOWN = 0x0100, WM_LBUTTONDBLCLK = 0x0203,
            WM_MBUTTONUP = 0x0208, WM_MOUSEWHEEL = 0x020A, WM_XBUTTONUP = 0x020C, WM_HSCROLL = 0x0114, WM_VSCROLL = 0x0115,
            WM_CHANGEUISTATE = 0x0127, UIS_SET = 1, UISF_HIDEFOCUS = 1;

        /// <summary>
        /// Holds disposable parts that subclasses register; it is disposed together with the view.
        /// </summary>
        protected readonly IContainer components = new Container();
        /// <summary>
        /// Bound to the list view window and shell browser by Initialize or by a subclass
        /// constructor; hit tests, scroll positions and the exact view mode come from it.
        /// </summary>
        protected CompatibleView compatibleView = new CompatibleView();
        /// <summary>
        /// Left to subclasses to set; while it is null, the incremental selection methods do
        /// nothing.
        /// </summary>
        protected IncrementalSelector incrementalSelector;
        /// <summary>
        /// The hook on the current list view window; each Initialize replaces it and Dispose
        /// releases it.
        /// </summary>
        private ListViewSubclass listViewSubclass;
        /// <summary>
        /// The active filter, or null when the view is unfiltered; it is kept across navigations
        /// and reapplied.
        /// </summary>
        private ViewFolderFilter folderFilter;
        private bool disposed;

        public event EventHandler<ExplorerBrowserNavigationEventArgs> NavigationComplete, NavigationFailed;
        public event EventHandler<ExplorerBrowserEventArgs> ExplorerBrowserEvents;
        public event EventHandler<CustomViewEventArgs> CustomViewEvent;
        public event EventHandler<TipControlEventArgs> TipControlEvent;
        /// <summary>
        /// Scrolled carries the scroll direction and the new position, which another view's
        /// SyncScroll can replay.
        /// </summary>
        public event EventHandler<ViewScrollEventArgs> Scrolled;

        #region The view

        /// <summary>
        /// Set by subclasses and may be null; the members below check it before use.
        /// </summary>
        public virtual IShellBrowser ShellBrowser { get; protected set; }
        public virtual IShellView ShellView { get; protected set; }

        /// <summary>
        /// True when each ShellView read gives a new reference that the reader releases.
        /// </summary>
        public abstract bool ReleaseShellView { get; }
        public abstract NavigationPane NavigationPane { get; }
        public abstract void OnViewCreated(IShellView shellView);

        /// <summary>
        /// Zero until a subclass sets it; the focus, border, scroll and hook code all test for zero
        /// first.
        /// </summary>
        public IntPtr ListViewHandle { get; protected set; }
        public IntPtr ShellViewHandle { get; protected set; }
        /// <summary>
        /// Looked up on every read as the direct child of the explorer window whose class is
        /// ShellTabWindowClass; zero when there is no explorer handle or no such child.
        /// </summary>
        public IntPtr ShellTabWindowHandle => ExplorerHandle == IntPtr.Zero ? IntPtr.Zero : PInvoke.FindWindowEx(ExplorerHandle, IntPtr.Zero, "ShellTabWindowClass", null);
        public IntPtr ExplorerHandle { get; protected set; }
        public TargetView TargetView { get; set; }
        public bool VistaLayout { get; protected set; }
        /// <summary>
        /// None makes Sync refuse every move.
        /// </summary>
        public ViewSynchronizationLevel SyncLevel { get; set; }
        public CompatibleView CompatibleView => compatibleView;
        public Color BorderColor { get; set; }
        public SubDirTip SubDirTip { get; private set; }
        public string Path { get; protected set; }

        /// <summary>
        /// True only when the list view window itself holds keyboard focus.
        /// </summary>
        public virtual bool Focused => ListViewHandle != IntPtr.Zero && PInvoke.GetFocus() == ListViewHandle;

        /// <summary>
        /// Gives a new wrapper on each read, so callers dispose it (as ItemIDList does); with no
        /// folder it wraps a zero PIDL rather than returning null.
        /// </summary>
        public virtual ShellItem ShellItem {
            get {
                IntPtr pidl = GetCurrentFolder();
                return pidl == IntPtr.Zero ? new ShellItem(IntPtr.Zero) : new ShellItem(pidl, true);
            }
        }

        public virtual ItemIDList ItemIDList {
            get {
                using(ShellItem si = ShellItem) {
                    return si.ItemIDList;
                }
            }
        }

        public FOLDERVIEWMODE ViewMode {
            // Falls back to FVM_ICON when there is no browser; setting does nothing unless the
            // view implements IFolderView2.
            get { return ShellBrowser == null ? FOLDERVIEWMODE.FVM_ICON : ShellBrowser.GetCurrentViewMode(); }
            set { (ShellView as IFolderView2)?.SetCurrentViewMode(value); }
        }

        /// <summary>
        /// Reads the finer mode tracked by compatibleView; writing goes through SetView, which does
        /// nothing unless a subclass overrides it.
        /// </summary>
        public QFolderViewMode ExactViewMode {
            get { return compatibleView.ExactView; }
            set { SetView(value); }
        }

        /// <summary>
        /// Stays 0 when there is no view or the view isn't an IFolderView2.
        /// </summary>
        public int SelectedItemCount {
            get {
                int count = 0;
                (ShellView as IFolderView2)?.ItemCount(SVGIO.SELECTION, out count);
                return count;
            }
        }

        /// <summary>
        /// After a new view was made: follows its list view window.
        /// </summary>
        protected void Initialize() {
            // Unhook the old list view before hooking the new one; otherwise the old window would
            // keep sending its messages into this view.
            listViewSubclass?.ReleaseHandle();
            listViewSubclass = null;
            if(ListViewHandle != IntPtr.Zero) {
                // compatibleView is bound before the hook goes in, so the first hooked messages
                // can already use it for hit tests and scroll positions.
                compatibleView.Initialize(ListViewHandle, ShellBrowser);
                listViewSubclass = new ListViewSubclass(this);
                listViewSubclass.AssignHandle(ListViewHandle);
            }
            // Reapplies a filter kept from before, so the new view shows the same subset.
            if(folderFilter != null) {
                ApplyFilter();
            }
        }

        protected virtual void OnDpiChanged(int dpi) {
        }

        public virtual void OnSettingChanged() {
        }

        public void Focus() {
            if(ListViewHandle != IntPtr.Zero) {
                PInvoke.SetFocus(ListViewHandle);
            }
        }

        public void Refresh() {
            ShellView?.Refresh();
        }

        /// <summary>
        /// Repaints the whole list view with background erase; OnFocusChanged calls it on every
        /// focus change.
        /// </summary>
        public void RefreshBorders() {
            if(ListViewHandle != IntPtr.Zero) {
                PInvoke.InvalidateRect(ListViewHandle, IntPtr.Zero, true);
            }
        }

        /// <summary>
        /// The watermark image of the view, or none when watermarking is off.
        /// </summary>
        protected void RefreshViewWatermark(bool fForce) {
            // Passing null clears the watermark; fForce clears it whatever the ViewWatermarking
            // setting says.
            if(fForce || Config.Bool(Scts.ViewWatermarking)) {
                compatibleView.SetWaterMarkImage(null);
            }
        }

        protected virtual void SetView(QFolderViewMode viewMode) {
        }

        /// <summary>
        /// Returning false sends the wheel message on to the list view's own handling.
        /// </summary>
        protected virtual bool OnMouseWheelWithControlKey(bool fForward) {
            return false;
        }

        public virtual void InvokeMenuCommand(ExplorerMenuCommand command) {
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Returns -1 when there is no browser, otherwise BrowseObject's HRESULT (0 on success);
        /// this base version reads only fRelative, not fNoSound or fNoFocus.
        /// </summary>
        public virtual int BrowseTo(IntPtr pidl, bool fRelative = false, bool fNoSound = false, bool fNoFocus = false) {
            return ShellBrowser == null ? -1 : ShellBrowser.BrowseObject(pidl, fRelative ? SBSP.RELATIVE : SBSP.SAMEBROWSER);
        }

        public virtual int BrowseTo(ShellItem shellItem, SBSP flags = SBSP.DEFBROWSER) {
            // Maps PLAYNOSOUND and ACTIVATE_NOFOCUS onto the boolean overload and drops every
            // other flag; the PIDL is browsed as absolute. With the default DEFBROWSER, both
            // booleans are false.
            return BrowseTo(shellItem.PIDL, false, flags.HasFlag(SBSP.PLAYNOSOUND), flags.HasFlag(SBSP.ACTIVATE_NOFOCUS));
        }

        public virtual void OnNavigationComplete(IntPtr pidlFolder, string url = null) {
            // Path is set before the handlers run, so they and later control-panel checks see the
            // new folder.
            Path = ShellMethods.GetPath(pidlFolder);
            // The ShellItem is disposed as soon as the handlers return, so handlers must not keep
            // it.
            using(var si = new ShellItem(pidlFolder, false)) {
                NavigationComplete?.Invoke(this, new ExplorerBrowserNavigationEventArgs(si, 0, url));
            }
        }

        public void OnNavigationFailed(IntPtr pidlFolder, int hresult) {
            using(var si = new ShellItem(pidlFolder, false)) {
                NavigationFailed?.Invoke(this, new ExplorerBrowserNavigationEventArgs(si, hresult));
            }
        }

        /// <summary>
        /// True when the navigation was taken over (the view then stays where it is).
        /// </summary>
        public bool OnNavigationPending(IntPtr pidlFolder) {
            // Always lets the navigation go ahead; first it closes any open subfolder menus and
            // the preview tip.
            HideSubDirTip(true, true, true);
            return false;
        }

        public virtual void OnContentEnumerationComplete() {
            // Reapplies a stored filter once the folder's items have been listed.
            if(folderFilter != null) {
                ApplyFilter();
            }
        }

        public void OnExplorerBrowserEvents(ExplorerBrowserEventArgs e) {
            ExplorerBrowserEvents?.Invoke(this, e);
        }

        public void OnSelectionChanged() {
            RaiseCustomViewEvent(CustomViewEventKind.SelectionChanged, new Message());
        }

        /// <summary>
        /// Raises the same SelectionChanged kind as OnSelectionChanged, with an empty message.
        /// </summary>
        public void OnSelectedItemChanged() {
            RaiseCustomViewEvent(CustomViewEventKind.SelectionChanged, new Message());
        }

        public void OnContentChanged() {
            HideSubDirTip(true, true, true);
        }

        public void OnBeginDrag() {
            HideSubDirTip(true, true, true);
            HidePreviewTip(true);
        }

        public virtual void OnFocusChanged(bool fGotFocus, IntPtr hwnd) {
            RefreshBorders();
        }

        /// <summary>
        /// Whether the view may take part in this kind of synchronised move.
        /// </summary>
        protected virtual bool Browsable(ViewSyncAction action) {
            // The base version allows every action; overrides may refuse some.
            return true;
        }

        /// <summary>
        /// Follows a move of another view: to the same place, or the same travel step.
        /// </summary>
        public bool Sync(ShellItem shellItem, ViewSyncAction action) {
            // Declines when the subclass refuses the action or sync is off. Otherwise it succeeds
            // only if the item is available and BrowseTo returns 0; the action matters only to
            // Browsable, and the move itself is always a plain browse.
            if(!Browsable(action) || SyncLevel == ViewSynchronizationLevel.None) {
                return false;
            }
            return shellItem != null && shellItem.Available && BrowseTo(shellItem) == 0;
        }

        public void SyncScroll(ViewScrollEventArgs e) {
            if(ListViewHandle != IntPtr.Zero) {
                // Scrolls by the gap between the other view's position and this one's. For
                // example, other at 300 and this at 120 gives a delta of 180, sent as the vertical
                // or the horizontal amount depending on e.Vertical; no message is sent when the
                // gap is 0.
                int delta = e.Position - compatibleView.ScrollPosition;
                if(delta != 0) {
                    // LVM_SCROLL scrolls by the given amounts.
                    PInvoke.SendMessage(ListViewHandle, 0x1000 + 20, e.Vertical ? IntPtr.Zero : (IntPtr)delta, e.Vertical ? (IntPtr)delta : IntPtr.Zero);
                }
            }
        }

        #endregion

        #region Selection

        public IntPtr GetCurrentFolder() {
            // Returns a PIDL for the caller to free (GetPIDLFromMouseEvent frees it with
            // CoTaskMemFree); zero when there is no view.
            return ShellView == null ? IntPtr.Zero : ShellView.GetCurFolder();
        }

        public IList<ShellItem> GetSelection() {
            // With no view, this gives an empty list rather than null, as GetSelectionItemIDList
            // does too.
            return ShellView == null ? new List<ShellItem>() : ShellView.GetSelection();
        }

        public IList<ItemIDList> GetSelectionItemIDList(bool fAbsolute, Predicate<ShellItem> predicate = null) {
            return ShellView == null ? new List<ItemIDList>() : ShellView.GetSelectionIDL(out ItemIDList _, fAbsolute, predicate);
        }

        public IList<string> GetSelectionString(bool fPath) {
            // Each ShellItem is disposed right after its string is read. Items whose path or name
            // is null or empty are left out, so the result can be shorter than the selection.
            return GetSelection().Select(si => {
                using(si) {
                    return fPath ? si.Path : si.DisplayName;
                }
            }).Where(s => !string.IsNullOrEmpty(s)).ToList();
        }

        public void SelectItem(IntPtr pidl, SVSIF flags) {
            ShellView?.SelectItem(pidl, flags);
        }

        /// <summary>
        /// The item under the mouse of a mouse message (absolute, for the caller to free);
        /// fBackground when the message hit no item.
        /// </summary>
        public IntPtr GetPIDLFromMouseEvent(Message msg, out bool fBackground) {
            // fBackground stays true on every early return: no item under the point, no
            // IFolderView2, or a failed Item call.
            fBackground = true;
            // HitTest gives -1 when the point is on no item.
            int index = compatibleView.HitTest(msg.LParam);
            if(index == -1 || !(ShellView is IFolderView2 fv) || fv.Item(index, out IntPtr pidlChild) != HResult.Ok) {
                return IntPtr.Zero;
            }
            fBackground = false;
            IntPtr pidlFolder = GetCurrentFolder();
            try {
                // Item yields a PIDL relative to the folder, and ILCombine joins it with the
                // folder's PIDL into a new absolute one. The finally block frees both inputs
                // whether or not combining succeeds.
                return PInvoke.ILCombine(pidlFolder, pidlChild);
            }
            finally {
                PInvoke.CoTaskMemFree(pidlFolder);
                PInvoke.CoTaskMemFree(pidlChild);
            }
        }

        /// <summary>
        /// Selected files go to the recent files.
        /// </summary>
        public void UpdateRecentFileFromSelection() {
            // Only file-system files reach the recent list, one Add call each; folders and items
            // without a path are skipped.
            foreach(ShellItem si in GetSelection()) {
                using(si) {
                    if(si.HasPath && !si.IsFolder) {
                        RecentFileManager.Add(new[] { new[] { si.Path } });
                    }
                }
            }
        }

        /// <summary>
        /// Pastes into the current folder through a temporary ShellItem that is disposed
        /// afterwards.
        /// </summary>
        public void Paste(OperationLogger.LogSite site) {
            using(ShellItem si = ShellItem) {
                si.PasteInto(site);
            }
        }

        /// <summary>
        /// Type-ahead: the next (or previous) item matching what was typed, or all of them.
        /// </summary>
        public void SelectIncrementallyPrevNext(bool fNext) {
            if(incrementalSelector != null) {
                // The collection wraps the current ShellView for one step and is then disposed;
                // ReleaseShellView tells it whether that reference is its own to release.
                using(var collection = new ViewIncrementalSelectionCollection(ShellView, ReleaseShellView)) {
                    if(fNext) {
                        incrementalSelector.Next(collection);
                    }
                    else {
                        incrementalSelector.Previous(collection);
                    }
                }
            }
        }

        public void SelectIncrementallyAll() {
            if(incrementalSelector != null) {
                using(var collection = new ViewIncrementalSelectionCollection(ShellView, ReleaseShellView)) {
                    incrementalSelector.SelectAll(collection);
                }
            }
        }

        #endregion

        #region Filter

        public string FilterString => folderFilter?.Text;
        /// <summary>
        /// True while a filter is stored, even if the view has no IFolderFilterSite to apply it.
        /// </summary>
        public bool Filtered => folderFilter != null;

        /// <summary>
        /// Shows only the items the predicate accepts, through the view's folder filter site.
        /// </summary>
        public void Filter(Func<IShellFolder, IntPtr, bool> predicate, string str) {
            // A new filter replaces any earlier one; the predicate receives the folder and the
            // item's relative PIDL.
            folderFilter = new ViewFolderFilter(predicate, str);
            ApplyFilter();
        }

        public void ClearFilter() {
            // Clearing an unfiltered view does nothing, so no refresh happens.
            if(folderFilter != null) {
                folderFilter = null;
                ApplyFilter();
            }
        }

        private void ApplyFilter() {
            // A null filter (from ClearFilter) removes filtering; Refresh makes the view show the
            // change.
            if(ShellView is IFolderFilterSite site) {
                site.SetFilter(folderFilter);
                ShellView.Refresh();
            }
        }

        #endregion

        #region Tips

        public SubDirTip CreateSubFolderTip() {
            // The tip is created lazily and made again after it has been disposed; its menu events
            // are forwarded as TipControlEvent.
            if(SubDirTip == null || SubDirTip.IsDisposed) {
                SubDirTip tip = SubDirTip = new SubDirTip(ExplorerHandle, null);
                tip.MenuItemClicked += (s, e) => RaiseTipControlEvent(TipControlEventKind.MenuItemClicked, e);
                tip.MenuItemRightClicked += (s, e) => RaiseTipControlEvent(TipControlEventKind.MenuItemRightClicked, e);
                tip.MenuClosed += (s, e) => RaiseTipControlEvent(TipControlEventKind.MenuClosed, e);
                tip.MouseLeaving += (s, e) => RaiseTipControlEvent(TipControlEventKind.MouseLeaving, e);
            }
            return SubDirTip;
        }

        private void RaiseTipControlEvent(TipControlEventKind kind, EventArgs e) {
            // Source, ExecutedIDLs and SourceTab are read from the tip when the event fires.
            TipControlEvent?.Invoke(this, new TipControlEventArgs(kind, SubDirTip.Source, e) {
                ExecutedIDLs = SubDirTip.ExecutedIDLs,
                SourceTab = SubDirTip.SourceTab
            });
        }

        public void HideSubDirTip(bool fForce, bool fSubMenu, bool bPreview) {
            // Without fForce, the menu stays open while the mouse is on it; bPreview separately
            // decides about the preview tip.
            if(SubDirTip != null && !SubDirTip.IsDisposed && (fForce || !SubDirTip.IsMouseOnMenus)) {
                SubDirTip.HideSubDirTip(fSubMenu);
            }
            if(bPreview) {
                HidePreviewTip(fForce);
            }
        }

        public void HidePreviewTip(bool fForce) {
            // Without fForce, a preview for which PreviewTip.IsByKey returns true is left showing.
            if(fForce || !PreviewTip.IsByKey(ListViewHandle)) {
                PreviewTip.Hide(ListViewHandle);
            }
        }

        #endregion

        #region List view messages

        /// <summary>
        /// Makes a menu opened by the keyboard show focus rectangles, which the shell hides.
        /// </summary>
        public static void HandleUIStateMessages(ref Message m) {
            // In wParam, the low word is the action and the high word the state bits. Only the
            // exact UIS_SET plus UISF_HIDEFOCUS request gets a zero Result; whether the message is
            // then swallowed is up to the caller.
            long wParam = (long)m.WParam;
            if(m.Msg == WM_CHANGEUISTATE && (wParam & 0xFFFF) == UIS_SET && ((wParam >> 16) & 0xFFFF) == UISF_HIDEFOCUS) {
                m.Result = IntPtr.Zero;
            }
        }

        private bool RaiseCustomViewEvent(CustomViewEventKind kind, Message msg) {
            // Handlers set Handled to claim the message; the arguments also tell whether Path lies
            // under Control Panel.
            var e = new CustomViewEventArgs(kind, msg, PathString.IsUnderControlPanel(Path));
            CustomViewEvent?.Invoke(this, e);
            return e.Handled;
        }

        /// <summary>
        /// Watches the list view window; returns true when the message was handled here.
        /// </summary>
        private bool OnListViewMessage(ref Message m) {
            // Returning true keeps the message from the list view's own procedure and from
            // OnListViewMessageDone.
            switch(m.Msg) {
                case WM_LBUTTONDBLCLK:
                    return RaiseCustomViewEvent(CustomViewEventKind.ViewDoubleClicked, m);
                case WM_MBUTTONUP:
                    return RaiseCustomViewEvent(CustomViewEventKind.ViewMiddleClicked, m);
                case WM_XBUTTONUP:
                    return RaiseCustomViewEvent(CustomViewEventKind.XButtonUp, m);
                case WM_KEYDOWN:
                    // Only Enter is reported; every other key falls through to the list view.
                    return (Keys)(int)m.WParam == Keys.Return && RaiseCustomViewEvent(CustomViewEventKind.EnterKeyDown, m);
                case WM_MOUSEWHEEL:
                    if(Control.ModifierKeys == Keys.Control) {
                        // Only Ctrl on its own counts. fForward is true when the wheel delta, the
                        // signed high word of wParam, is negative, for example -120.
                        return OnMouseWheelWithControlKey((short)((long)m.WParam >> 16) < 0);
                    }
                    return false;
                case WM_SETFOCUS:
                case WM_KILLFOCUS:
                    // Focus changes are reported but never consumed; wParam carries the handle of
                    // the other window involved.
                    OnFocusChanged(m.Msg == WM_SETFOCUS, m.WParam);
                    return false;
            }
            return false;
        }

        private void OnListViewMessageDone(Message m) {
            // Runs after default processing, so ScrollPosition already holds the new position;
            // wheel scrolling counts as vertical.
            if(m.Msg == WM_VSCROLL || m.Msg == WM_HSCROLL || m.Msg == WM_MOUSEWHEEL) {
                Scrolled?.Invoke(this, new ViewScrollEventArgs(m.Msg != WM_HSCROLL, compatibleView.ScrollPosition));
            }
        }

        private sealed class ListViewSubclass : NativeWindow {
            private readonly CustomViewBase view;

            public ListViewSubclass(CustomViewBase view) {
                this.view = view;
            }

            protected override void WndProc(ref Message m) {
                // A handled message skips both the default processing and the after-hook.
                if(!view.OnListViewMessage(ref m)) {
                    base.WndProc(ref m);
                    view.OnListViewMessageDone(m);
                }
            }
        }

        #endregion

        #region Folder filter

        /// <summary>
        /// COM declarations of the shell's folder filter interfaces; the view's IFolderFilterSite
        /// receives a ViewFolderFilter.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("9CC22886-DC8E-11D2-B1D0-00C04F8EEB3E")]
        private interface IFolderFilter {
            [PreserveSig]
            int ShouldShow(IShellFolder psf, IntPtr pidlFolder, IntPtr pidlItem);
            [PreserveSig]
            int GetEnumFlags(IShellFolder psf, IntPtr pidlFolder, IntPtr phwnd, ref int pgrfFlags);
        }

        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("C0A651F5-B48B-11D2-B5ED-006097C686F6")]
        private interface IFolderFilterSite {
            [PreserveSig]
            int SetFilter([MarshalAs(UnmanagedType.IUnknown)] object punk);
        }

        [ComVisible(true)]
        private sealed class ViewFolderFilter : IFolderFilter {
            private readonly Func<IShellFolder, IntPtr, bool> predicate;

            public ViewFolderFilter(Func<IShellFolder, IntPtr, bool> predicate, string text) {
                this.predicate = predicate;
                Text = text;
            }

            public string Text { get; private set; }

            public int ShouldShow(IShellFolder psf, IntPtr pidlFolder, IntPtr pidlItem) {
                // S_OK shows the item and 1 (S_FALSE) hides it; pidlFolder is not passed on to the
                // predicate.
                return predicate(psf, pidlItem) ? HResult.Ok : 1;
            }

            /// <summary>
            /// Leaves the enumeration flags unchanged.
            /// </summary>
            public int GetEnumFlags(IShellFolder psf, IntPtr pidlFolder, IntPtr phwnd, ref int pgrfFlags) {
                return HResult.Ok;
            }
        }

        #endregion

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only once; releasing the hook hands the list view back to its own window procedure.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(!disposed) {
                disposed = true;
                listViewSubclass?.ReleaseHandle();
                SubDirTip?.Dispose();
                components.Dispose();
            }
        }
    }
}
