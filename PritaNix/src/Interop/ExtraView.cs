/*
 * Hosts extra folder views and applies name filters across views. ExtraView embeds an
 * ExplorerBrowser control whose panes are configured from separate second-view and third-view
 * settings. It keeps the IShellView handed to OnViewCreated and passes navigation, focus,
 * view-mode and key handling on to that browser. DesktopView wraps the desktop's existing list
 * view and asks the shell browser for the active view on every access. ViewFilter turns user text
 * into a Regex and applies a match delegate to the default view, the extra views, or both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix.Interop;

/// <summary>
/// An additional shell view hosted in an embedded explorer browser
/// </summary>
internal sealed class ExtraView : CustomViewBase {
    /// <summary>
    /// Owned by this view and disposed in Dispose; most members dereference it without a null
    /// check, so they must not run after disposal.
    /// </summary>
    private ExplorerBrowser explorerBrowser;
    private IShellBrowser shellBrowser;
    private bool fFirstViewCreated;

    public ExtraView(NavigationLog navigationLog, TargetView tv, IntPtr hwndOwner, QTabItemWithView ownerTab) {
        TargetView = tv;
        OwnerTab = ownerTab;
        // Settings are chosen by whether tv is Second; any other value reads the Third settings.
        // The details pane flag is stored as a "No" option, hence the negation.
        explorerBrowser = new ExplorerBrowser(navigationLog, this, hwndOwner) {
            Dock = DockStyle.Fill,
            Size = new Size(256, 256),
            DetailsPaneVisible = tv == TargetView.Second ? !Config.Bool(Scts.ExtraViewNoDetailsPane2nd) : !Config.Bool(Scts.ExtraViewNoDetailsPane3rd),
            CommandBarVisible = tv == TargetView.Second ? Config.Bool(Scts.ExtraViewCommandBar2nd) : Config.Bool(Scts.ExtraViewCommandBar3rd),
            NavigationPaneEnabled = tv == TargetView.Second ? Config.Bool(Scts.ExtraViewTreeVisible2nd) : Config.Bool(Scts.ExtraViewTreeVisible3rd),
        };
        explorerBrowser.SetVistaLayout(Config.Bool(Scts.ViewVistaLayout));
    }

    public void Initialize(QSecondViewBar secondViewBar) {
        // TargetView is overwritten from the bar here, so the value given to the constructor only
        // decides the initial pane settings.
        ExplorerHandle = ExplorerManager.ThreadExplorerHandle;
        TargetView = secondViewBar.TargetView;
    }

    protected override void Dispose(bool disposing) {
        if (explorerBrowser != null) {
            explorerBrowser.Dispose();
            explorerBrowser = null;
        }

        // Releases the reference taken in OnViewCreated, because this class keeps that reference
        // itself.
        if (ShellView != null) {
            QMarshal.ReleaseComObject(ShellView);
            ShellView = null;
        }

        base.Dispose(disposing);
    }

    public QTabItemWithView OwnerTab { get; private set; }
    public ExplorerBrowser BrowserControl => explorerBrowser;

    public override IShellBrowser ShellBrowser {
        get {
            // The browser's shell browser is fetched once it exists and cached; later changes in
            // explorerBrowser are not picked up.
            shellBrowser ??= explorerBrowser.ShellBrowser;
            return shellBrowser;
        }
        // Assignments from the base class are ignored; the value always comes from the browser
        // control.
        protected set { }
    }

    /// <summary>
    /// False because ShellView is a reference this class keeps and releases, unlike DesktopView
    /// whose getter hands out a fresh reference each time.
    /// </summary>
    public override bool ReleaseShellView => false;

    /// <summary>
    /// Control Panel pages get focus in their own window, so the focus check compares it with that
    /// window as well as the browser control.
    /// </summary>
    public override bool Focused => explorerBrowser.Focused || (PathString.IsUnderControlPanel(Path) &&
                                    WindowUtil.GetControlPanelView(shellBrowser) == PInvoke.GetFocus());

    public override NavigationPane NavigationPane => explorerBrowser.NavigationPane;

    /// <summary>
    /// Each new view replaces the previous one: the old COM reference is released first, then list
    /// view and shell view handles are looked up again before Initialize runs.
    /// </summary>
    public override void OnViewCreated(IShellView shellView) {
        if (ShellView != null) {
            QMarshal.ReleaseComObject(ShellView);
            ShellView = null;
        }
        ShellView = shellView;
        VistaLayout = WindowUtil.GetListView(ShellView, out var hwndListView, out var hwndShellView);
        ListViewHandle = hwndListView;
        ShellViewHandle = hwndShellView;
        Initialize();
        if (VistaLayout && QEnvironment.RightToLeft) {
            // The extra style bits are applied only for the Vista layout in a right-to-left
            // environment.
            compatibleView.ExStyle |= 0x402000;
        }
        if (!fFirstViewCreated) {
            fFirstViewCreated = true;
        }
    }

    public override void OnNavigationComplete(IntPtr pidlFolder, string url = null) {
        // The url argument is not passed on; the base always receives null.
        base.OnNavigationComplete(pidlFolder, null);
        if (VistaLayout && Config.Bool(Scts.ViewWatermarking)) {
            RefreshViewWatermark(false);
        }
    }

    public override void OnContentEnumerationComplete() {
        // The owner tab is notified before the base class handles the event.
        OwnerTab.EventProxy.OnContentEnumerationComplete(OwnerTab);
        base.OnContentEnumerationComplete();
    }

    public void NotifyNavigationFailure(string path) {
        OwnerTab.EventProxy?.OnNavigationFailed(OwnerTab, new NavigationFailedEventArgs { Path = path });
    }

    public override void OnFocusChanged(bool fGotFocus, IntPtr hwnd) {
        var noborder = Config.Bool(Scts.ViewNoFocusedBorder);
        // On systems later than 7 the browser border matches the view background (night mode) or
        // the window color. Otherwise it is hidden with the window color, or drawn Gray when
        // focused and Silver when not.
        explorerBrowser.BorderColor = QEnvironment.LaterThan7 ?
            QEnvironment.InNightMode ? ShellColors.ViewBack : SystemColors.Window :
            noborder ? SystemColors.Window : fGotFocus ? Color.Gray : Color.Silver;
        if (!noborder) {
            // The view's own border uses the configured focused or unfocused colors; in night mode
            // without borders it uses shell colors instead.
            BorderColor = ColorTranslator.FromWin32(fGotFocus ? Config.ListViewFocusedBorderColor : Config.ListViewBorderColor);
        } else if (QEnvironment.InNightMode) {
            BorderColor = fGotFocus ? ShellColors.Border : ShellColors.ViewBack;
        }
        base.OnFocusChanged(fGotFocus, hwnd);
    }

    /// <summary>
    /// Ctrl+wheel forward steps Content, Tile, Details, List, then 16-pixel small icons, then
    /// larger icon sizes; backward walks the same chain in reverse. It always returns true, so the
    /// wheel event counts as handled.
    /// </summary>
    protected override bool OnMouseWheelWithControlKey(bool fForward) {
        switch (ViewMode) {
            case FOLDERVIEWMODE.FVM_CONTENT:
                if (fForward) {
                    ViewMode = FOLDERVIEWMODE.FVM_TILE;
                }
                break;
            case FOLDERVIEWMODE.FVM_TILE:
                ViewMode = fForward ? FOLDERVIEWMODE.FVM_DETAILS : FOLDERVIEWMODE.FVM_CONTENT;
                break;
            case FOLDERVIEWMODE.FVM_DETAILS:
                ViewMode = fForward ? FOLDERVIEWMODE.FVM_LIST : FOLDERVIEWMODE.FVM_TILE;
                break;
            case FOLDERVIEWMODE.FVM_LIST:
                if (fForward) {
                    if (ShellView is IFolderView2 ifv2) {
                        // Small icon mode is set through IFolderView2 so the 16-pixel size can be
                        // set along with the mode.
                        ifv2.SetViewModeAndIconSize(FOLDERVIEWMODE.FVM_SMALLICON, 16);
                    }
                } else {
                    ViewMode = FOLDERVIEWMODE.FVM_DETAILS;
                }
                break;
            case FOLDERVIEWMODE.FVM_ICON:
            case FOLDERVIEWMODE.FVM_SMALLICON:
                // Inside the icon modes the wheel changes the icon size instead of the mode.
                IncrementIconSize(fForward);
                break;
        }
        return true;
    }
    
    public unsafe bool ProcessViewKey(MSG* msg) => explorerBrowser.ProcessViewKey(msg);

    public void OnViewUpdating(QSecondViewBar secondViewBar) {
        var is2=secondViewBar.TargetView == TargetView.Second;
        // Only the details pane and command bar are refreshed here; the navigation pane keeps the
        // setting it got in the constructor.
        explorerBrowser.DetailsPaneVisible = is2 ? !Config.Bool(Scts.ExtraViewNoDetailsPane2nd) : !Config.Bool(Scts.ExtraViewNoDetailsPane3rd);
        explorerBrowser.CommandBarVisible = is2 ? Config.Bool(Scts.ExtraViewCommandBar2nd) : Config.Bool(Scts.ExtraViewCommandBar3rd);
    }

    protected override void OnDpiChanged(int dpi) {
    }

    public override int BrowseTo(IntPtr pidl, bool fRelative = false, bool fNoSound = false, bool fNoFocus = false) {
        // The temporary ShellItem is disposed as soon as BrowseTo returns.
        using var item=new ShellItem(pidl,false);
        return explorerBrowser.BrowseTo(item, fRelative, fNoSound, fNoFocus);
    }

    public override int BrowseTo(ShellItem shellItem, SBSP flags = SBSP.DEFBROWSER) {
        // Of the SBSP flags, only PLAYNOSOUND and ACTIVATE_NOFOCUS are passed on; browsing is
        // never relative.
        return explorerBrowser.BrowseTo(shellItem, false, flags.HasFlag(SBSP.PLAYNOSOUND), flags.HasFlag(SBSP.ACTIVATE_NOFOCUS));
    }

    public void GoUp() {
        explorerBrowser.GoUp();
    }

    protected override bool Browsable(ViewSyncAction action) {
        // When the extra view is available, back and forward are allowed only if its own log can
        // travel that way; every other case returns true.
        if (ExplorerManager.ThreadInstance.Toolbars.IsExtraViewAvailable(TargetView)) {
            switch (action) {
                case ViewSyncAction.GoingBack:
                    // Comparing with true turns a missing navigation log into false.
                    return explorerBrowser.NavigationLog?.CanTravel(true) == true;
                case ViewSyncAction.GoingForward:
                    return explorerBrowser.NavigationLog?.CanTravel(false) == true;
            }
        }
        return true;
    }

    /// <summary>
    /// Moves to the neighboring entry of IconSizeTable. With entries 16, 32, 48 in that order and a
    /// current size of 32, forward picks 48 and backward picks 16.
    /// </summary>
    private void IncrementIconSize(bool fIncrement) {
        if (ShellView is IFolderView2 ifv2) {
            FOLDERVIEWMODE mode;
            int size;
            if (MCR.SUCCEEDED(ifv2.GetViewModeAndIconSize(out mode, out size))) {
                if (fIncrement) {
                    var newSize = IconSizeTable.FirstOrDefault(s => s > size);
                    // FirstOrDefault yields 0 when no larger entry exists, so at the top of the
                    // table nothing changes.
                    if (newSize != 0) {
                        var newMode = FOLDERVIEWMODE.FVM_SMALLICON;
                        // Sizes of 32 and above use the icon mode; smaller sizes use the small
                        // icon mode.
                        if (newSize > 31)
                            newMode = FOLDERVIEWMODE.FVM_ICON;
                        ifv2.SetViewModeAndIconSize(newMode, newSize);
                    }
                } else {
                    var newSize = IconSizeTable.LastOrDefault(s => s < size);
                    if (newSize != 0) {
                        var newMode = FOLDERVIEWMODE.FVM_SMALLICON;
                        if (newSize > 31)
                            newMode = FOLDERVIEWMODE.FVM_ICON;
                        ifv2.SetViewModeAndIconSize(newMode, newSize);
                    } else {
                        // With no smaller entry, the view falls back to list mode, leaving the
                        // icon modes.
                        ifv2.SetCurrentViewMode(FOLDERVIEWMODE.FVM_LIST);
                    }
                }
            }
        }
    }

    public void ForceFocus() => explorerBrowser.ForceFocus();

    public override void InvokeMenuCommand(ExplorerMenuCommand command) => ExplorerMenuCommandHelper.Invoke(command, this);

    protected override void SetView(QFolderViewMode viewMode) {
        var folderViewMode = FOLDERVIEWMODE.FVM_ICON;
        // Content, Details, List and Tile keep -1 here because they have no explicit icon size; an
        // unmatched value leaves FVM_ICON with -1.
        var iconSize = -1;
        switch (viewMode) {
            case QFolderViewMode.Content:
                folderViewMode = FOLDERVIEWMODE.FVM_CONTENT;
                break;
            case QFolderViewMode.Details:
                folderViewMode = FOLDERVIEWMODE.FVM_DETAILS;
                break;
            case QFolderViewMode.ExtraLargeIcon:
                folderViewMode = FOLDERVIEWMODE.FVM_ICON;
                iconSize = 256;
                break;
            case QFolderViewMode.Icon:
                folderViewMode = FOLDERVIEWMODE.FVM_ICON;
                iconSize = 48;
                break;
            case QFolderViewMode.LargeIcon:
                folderViewMode = FOLDERVIEWMODE.FVM_ICON;
                iconSize = 96;
                break;
            case QFolderViewMode.List:
                folderViewMode = FOLDERVIEWMODE.FVM_LIST;
                break;
            case QFolderViewMode.SmallIcon:
                folderViewMode = FOLDERVIEWMODE.FVM_SMALLICON;
                iconSize = 16;
                break;
            case QFolderViewMode.Tile:
                folderViewMode = FOLDERVIEWMODE.FVM_TILE;
                break;
        }
        // The mode is changed only if the current view supports IFolderView2; otherwise the call
        // does nothing.
        if (ShellView is IFolderView2 ifv2) {
            ifv2.SetViewModeAndIconSize(folderViewMode, iconSize);
        }
    }

    public override void OnSettingChanged() {
        explorerBrowser.SetVistaLayout(Config.Bool(Scts.ViewVistaLayout));
        explorerBrowser.OnSettingChanged();
    }

    /// <summary>
    /// Calls to this method are dropped from builds without the DEBUG symbol.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public void DebugExtra() {
    }
}

/// <summary>
/// A special ShellView to represent the desktop
/// </summary>
internal sealed class DesktopView : CustomViewBase {
    /// <summary>
    /// The handles are supplied by the caller rather than looked up. IsDesktop is set before
    /// compatibleView.Initialize runs.
    /// </summary>
    public DesktopView(IShellBrowser sb, IntPtr listViewHandle, IntPtr shellViewHandle) {
        ShellBrowser = sb;

        ListViewHandle = listViewHandle;
        ShellViewHandle = shellViewHandle;
        VistaLayout = true;
        compatibleView.IsDesktop = true;
        compatibleView.Initialize(listViewHandle, sb);
    }
    
    public override void OnViewCreated(IShellView shellView) {
    }

    public override IShellView ShellView {
        // Each read queries the shell browser again; a nonzero HRESULT yields null. Setter calls
        // are ignored.
        get => ShellBrowser.QueryActiveShellView(out var shellView) == 0 ? shellView : null;
        protected set {}
    }

    /// <summary>
    /// True because every ShellView read returns a new reference that the user must release.
    /// </summary>
    public override bool ReleaseShellView => true;

    public override bool Focused => PInvoke.GetFocus() == ListViewHandle;

    public override ItemIDList ItemIDList => ShellItem.RootItemIDList;

    public override ShellItem ShellItem => ShellItem.Desktop;

    public bool SelectIncrementallyDesktop(char ch, bool fRepeat) {
        bool fSelecting;
        // Typing selects items only when incremental search is enabled and no modifier key is
        // held; otherwise the key is left unhandled (false).
        if (Config.Bool(Scts.IncrementalSearch) && Control.ModifierKeys == Keys.None) {
            // The selector is created on first use and reused afterwards.
            incrementalSelector ??= new IncrementalSelector(components,new DesktopTool.RegexProvider());
            // The collection is disposed after one selection pass, passing ReleaseShellView on so
            // it handles the queried view reference.
            using (var collection = new ViewIncrementalSelectionCollection(ShellView, ReleaseShellView)) {
                fSelecting = incrementalSelector.Select(collection, ch, fRepeat);
            }
        } else {
            return false;
        }
        return fSelecting;
    }

    public override NavigationPane NavigationPane => null;
}

internal sealed class ViewFilter {
    private ExplorerManager explorerManager;

    public ViewFilter(ExplorerManager explorerManager) {
        this.explorerManager = explorerManager;
    }
    /// <summary>
    /// None targets every view; Default, Second or Third target only that group. A pattern that
    /// fails to build returns before any view changes.
    /// </summary>
    public void Filter(string str, TargetView targetView) {
        var re=createRegex(str);
        if(re == null)
            return;
        var dlg = createDelegate(re);
        if (targetView == TargetView.None || targetView == TargetView.Default)
            explorerManager.View.Filter(dlg,str);
        if (targetView == TargetView.None || targetView == TargetView.Second)
            explorerManager.GetExtraViews(TargetView.Second).ForEach(view => view.Filter(dlg, str));
        if (targetView == TargetView.None || targetView == TargetView.Third)
            explorerManager.GetExtraViews(TargetView.Third).ForEach(view => view.Filter(dlg, str));
    }

    public static void Filter(ExplorerManager explorerManager, CustomViewBase view, string str) {
        // A temporary instance is built only to reach the regex and delegate helpers for a single
        // view.
        var sample = new ViewFilter(explorerManager);
        var re = sample.createRegex(str);
        if (re == null)
            return;
        view.Filter(sample.createDelegate(re), str);
    }

    public void Clear(bool fOnlyDefaultView) {
        // The default view is always cleared; the extra views are cleared only when
        // fOnlyDefaultView is false.
        explorerManager.View.ClearFilter();
        if (!fOnlyDefaultView) {
            explorerManager.GetExtraViews(TargetView.Second).ForEach(view => view.ClearFilter());
            explorerManager.GetExtraViews(TargetView.Third).ForEach(view => view.ClearFilter());
        }
    }

    /// <summary>
    /// True as soon as any view, default or extra, reports an active filter.
    /// </summary>
    public bool Filtered {
        get {
            if (explorerManager.View.Filtered)
                return true;
            if (explorerManager.GetExtraViews(TargetView.Second).Any(view => view.Filtered))
                return true;
            if (explorerManager.GetExtraViews(TargetView.Third).Any(view => view.Filtered))
                return true;
            return false;
        }
    }

    /// <summary>
    /// Text wrapped in slashes is used as a raw case-insensitive pattern and skips the plugin. A
    /// bad pattern plays the asterisk sound and returns null. A lone "/" also lands there, because
    /// Substring(1, -1) throws inside the try.
    /// </summary>
    private Regex createRegex(string str) {
        Regex re;
        if (str.StartsWith("/") && str.EndsWith("/")) {
            try {
                re = new Regex(str.Substring(1, str.Length - 2), RegexOptions.IgnoreCase);
            } catch {
                SystemSounds.Asterisk.Play2();
                return null;
            }
        } else if (explorerManager.PluginManager.IFilterQueryRegex(str,out var pluginRegex) && pluginRegex != null) {
            return pluginRegex;
        } else {
            // Wildcard text: "a*.txt" escapes to "a\*\.txt" and becomes "a.*\.txt". It is not
            // anchored, so it also matches "data.txt.bak"; an empty string matches every name.
            var pattern = Regex.Escape(str);
            pattern = reAsterisc.Replace(pattern, ".*");
            pattern = reQuestion.Replace(pattern, ".");
            re = new Regex(pattern, RegexOptions.IgnoreCase);
        }
        return re;
    }

    private Func<IShellFolder, IntPtr, bool> createDelegate(Regex re) {
        // When the plugin's core matcher is available it decides matches; otherwise the display
        // name is tested.
        if (explorerManager.PluginManager.IFilterCoreAvailable) {
            return (sf, pidl) => explorerManager.PluginManager.IFilterCoreIsMatch(sf, pidl, re);
        } else {
            return (sf, pidl) => displayNameIsMatch(sf, pidl, re);
        }
    }

    private static bool displayNameIsMatch(IShellFolder shellFolder, IntPtr pidl, Regex re) {
        // A null pidl or an empty display name always counts as a non-match.
        if (pidl != IntPtr.Zero) {
            var str = ShellMethods.GetDisplayName(shellFolder, pidl, true);
            if (!string.IsNullOrEmpty(str)) {
                return re.IsMatch(str);
            }
        }
        return false;
    }

    /// <summary>
    /// Both patterns match a backslash followed by the wildcard, which is how Regex.Escape renders
    /// * and ?.
    /// </summary>
    private static readonly Regex reAsterisc = new(@"\\\*");
    private static readonly Regex reQuestion = new(@"\\\?");
}
