/*
 * Declares the shared named constants of the command bars, their buttons, bar syncing,
 * breadcrumbs, the bitmap cache and the settings export, plus one interop struct. Most enums take
 * no explicit values and number their members from 0 in declaration order, so inserting a member
 * in the middle renumbers every member after it. The [Flags] enums give each member its own bit
 * and build wider members as ORs of those bits, so their values combine and are tested with
 * bitwise operations; a zero-valued member in them names the absence of every bit.
 */
namespace PritaNix {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// One bit per bar; All is 1 | 2 | 4 = 7, so it covers exactly these three bars.
    /// </summary>
    [Flags]
    internal enum CommandBarSyncTargetTypes {
        Horizontal1st = 1,
        Horizontal2nd = 2,
        Vertical = 4,
        All = 7,
    }

    /// <summary>
    /// Sequential layout with Unicode strings: three 4-byte ints, then pluginID as an inline buffer
    /// of 256 UTF-16 characters, 12 + 512 = 524 bytes when marshaled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct CommandOptionItemInfo {
        public int type;
        public int commandID;
        public int id;
        /// <summary>
        /// ByValTStr with SizeConst 256 holds at most 255 characters plus the terminating null; a
        /// longer pluginID is cut short when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string pluginID;
    }

    internal enum CustomViewEventKind {
        EnterKeyDown,
        SelectionChanged,
        EnterModal,
        ExitModal,
        BrowserRefresh,
        XButtonDown,
        XButtonUp,
        ViewDoubleClicked,
        ViewMiddleClicked,
        BrowsingBack,
        BrowsingForward,
        BrowsingBackPending,
        BrowsingForwardPending,
    }

    internal enum CommandType {
        BuiltIn,
        ScriptingCommand,
        PlugIn,
        File,
        Group,
    }

    internal enum BuiltinCommandID {
        Separator,
        NavigationBack,
        NavigationForward,
        Group,
        RecentTab,
        AppLauncher,
        NewWindow,
        Clone,
        Lock,
        MiscTool,
        WindowTopMost,
        CloseCurrent,
        CloseAllButCurrent,
        CloseWindow,
        CloseLeft,
        CloseRight,
        GoUpOne,
        RefreshBrowser,
        ShellSearch,
        Option,
        RecentFile,
        WindowOpacity,
        StopPreview,
        FilterBox,
        /// <summary>
        /// Max shares FilterBox's value, 23, counting from Separator at 0; GroupLink, declared
        /// after Max, therefore gets 24 and lies above Max.
        /// </summary>
        Max = FilterBox,
        /// <summary>
        /// Outside the bar's commands: a button of it takes no click.
        /// </summary>
        GroupLink,
    }

    internal enum CommandFileAction {
        Default,
        NewTab,
        NewTabBackground,
        InPlace,
        NewWindow,
        ShellExecute,
        NewTabIn2ndView,
        NewTabBackgroundIn2ndView,
        InPlaceIn2ndView,
        NewTabIn3rdView,
        NewTabBackgroundIn3rdView,
        InPlaceIn3rdView,
        NewTabInPriorityView,
        NewTabBackgroundInPriorityView,
        InPlaceInPriorityView,
    }

    internal enum CommandGroupAction {
        Default,
        Background,
        NewWindow,
        Replace,
    }

    /// <summary>
    /// Each member is one bit, so one value can name several buttons at once: TravelBack |
    /// CloseWindow = 0x101.
    /// </summary>
    [Flags]
    internal enum BuiltinButtonRefreshes {
        TravelBack = 1,
        TravelForward = 2,
        CloseLeft = 4,
        CloseRight = 8,
        CloseAllButActive = 0x10,
        CloseActive = 0x20,
        Topmost = 0x40,
        DisableGoUpOneLevel = 0x80,
        CloseWindow = 0x100,
        ActiveView = 0x200,
        NoTabBar = 0x400,

        TravelButtons = TravelBack | TravelForward,
        /// <summary>
        /// TabCloseButtons is 0x20 | 0x10 | 4 | 8 = 0x3C.
        /// </summary>
        TabCloseButtons = CloseActive | CloseAllButActive | CloseLeft | CloseRight,
        /// <summary>
        /// CloseButtons adds CloseWindow: 0x3C | 0x100 = 0x13C.
        /// </summary>
        CloseButtons = TabCloseButtons | CloseWindow,
    }

    [Flags]
    internal enum BuiltinButtonRefreshSource {
        None = 0,
        Default = 1,
        Second = 2,
        Third = 4,
        All = Default | Second | Third,
    }

    [Flags]
    internal enum BarCommandOptions {
        None = 0,
        Window = 1,
        NoActivate = 2,
        Activate = 4,
        New = 8,
        IgnoreModKeys = 0x10,
        NoFocusView = 0x20,
        MousePosition = 0x40,
        Nuke = 0x80,
        Cut = 0x100,
        Async = 0x400,
        StartUpSelection = 0x800,
        OtherView = 0x1000,
        /// <summary>
        /// -1 has every bit set, so a HasFlag or bitwise test of DoNothing against any member
        /// succeeds; only an equality test tells it apart.
        /// </summary>
        DoNothing = -1,
    }

    internal enum BarCommandArg {
        /// <summary>
        /// Next is 0x10000 and each following member counts up by one: Previous 0x10001, Start
        /// 0x10002, through Right 0x10008.
        /// </summary>
        Next = 0x10000,
        Previous,
        Start,
        End,
        Current,
        All,
        AllButCurrent,
        Left,
        Right,
    }

    /// <summary>
    /// Quoting takes the low bits (1, 2) and separation the bits from 16 up, so one choice of each
    /// group can be ORed: DoubleQuoted | CommaSeparated = 33.
    /// </summary>
    [Flags]
    internal enum ArgumentConcatenationOptions {
        /// <summary>
        /// NoQuotation and NoSeparation both equal 0, so each means no bit of its group is set, and
        /// HasFlag with either is always true.
        /// </summary>
        NoQuotation = 0,
        DoubleQuoted = 1,
        SingleQuoted = 2,

        NoSeparation = 0,
        SpaceSeparated = 16,
        CommaSeparated = 32,
        CRLF = 64,
    }

    internal enum CommandSite {
        Scripting,
        Explorer,
        Plugin,
    }

    internal enum DefaultEventSource {
        NavigationComplete,
        NavigationFailed,
        WindowOpened,
        WindowClosing,
        TabChanged,
    }

    internal enum CommandSubType {
        Normal,
        DropDown,
        Split,
    }

    internal enum CommandEvent {
        None,
        FirstNavigateComplete,
        NavigateComplete,
        SelectionChanged,
        WindowClosing,
    }

    [Flags]
    internal enum CommandButtonStateEvent {
        /// <summary>
        /// AlwaysEnabled is 0: a button state with no condition bit set.
        /// </summary>
        AlwaysEnabled = 0,
        NoSelection = 1,
        Selection = 2,
        NoBackHistory = 4,
        NoForwardHistory = 8,
        FileSystem = 16, // 0x00000010
        NotFileSystem = 32, // 0x00000020
    }

    internal enum CommandReturnType {
        None,
        Int,
        Ints,
        Str,
        Strs,
        Bytes,
        Bool,
        Object,
        Long,
    }

    [Flags]
    internal enum CommandBarSyncGenres {
        None = 0,
        Config = 1,
        Items = 2,
        Images = 4,
        Plugins = 8,

        /// <summary>
        /// All is 7 = Config | Items | Images; Plugins (8) lies outside it.
        /// </summary>
        All = 7,
    }

    internal enum CommandBarSyncStaticCommand {
        EnableGroupButton,
        EnableRecentTabButton,
        EnableLauncherButton,
        EnableRecentFileButton,
        RefreshMediaButton,
        SearchBoxWidthChanged,
        SearchBoxACUpdated,
    }

    [Flags]
    internal enum CommandBarType {
        Horizontal1st = 1,
        Horizontal2nd = 2,
        Vertical = 4,
        All = 7,
        /// <summary>
        /// Where a change was made (this bar, its menu, its wheel, the button pool), naming no
        /// other bar to save with it.
        /// </summary>
        Bar = 0,
        /// <summary>
        /// Bar, Menu, Bottom and QTButtonBar all equal 0 and so equal each other; HasFlag with any
        /// of them is always true, and the name of a 0 value cannot tell which one was meant.
        /// </summary>
        Menu = 0,
        Bottom = 0,
        QTButtonBar = 0,
    }

    internal enum BreadcrumbsEvent {
        Navigation,
        Refresh,
        Menu,
        RootMenu,
        DragStart,
        NodeClick,
        Stop,
    }

    enum BmpCacheKey {
        MenuSelectionWin7,
        MenuSelectionWin7Hot,
        MenuSelectionWin7Disabled,
        MenuSelectionWin8,
        MenuSelectionWin8Disabled,
        MenuSelectionWin8Hot,

        Unknown256,
        Unknown48,
        Unknown32,
        Unknown24,
        Unknown16,
    
        UnknownFolder256,
        UnknownFolder48,
        UnknownFolder32,
        UnknownFolder24,
        UnknownFolder16,
    
        Qtg10,
        Qtg16,
        Qtg64,

        NewTab16,
        NewWindow16,
        Back16,
        Fwrd16,

        mediaPlay,
        mediaPlayInv,
        mediaPause,
        mediaPauseInv,
        mediaStop,
        mediaStopInv,
        mediaBack,
        mediaBackInv,
        mediaForward,
        mediaForwardInv,
        mediaFaster,
        mediaFasterInv,
        mediaSlower,
        mediaSlowerInv,
        mediaMute,
        mediaMuteInv,
        mediaVolume,
        mediaVolumeInv,

        Watermark_General,
        Watermark_Document,
        Watermark_Picture,
        Watermark_Music,
        Watermark_Movie,

        Shield16,

        PreviewLock,
        PreviewLockGrayed,
        NewOption,
        GroupBackground,

        MenuCheckBackground7,
        MenuCheckBackground8,
    }

    internal enum DebugLevel {
        Shallow,
        Normal,
        Deep,
    }

    [Flags]
    internal enum ConfigExportParts {
        /// <summary>
        /// Each part is one bit; All (0xFFFF) sets all eight named bits and the unnamed ones above
        /// them, so HasFlag of any named part on All is true.
        /// </summary>
        None =      0x0000,
        Config =    0x0001,
        Group =     0x0002,
        AppLauncher=0x0004,
        Plugins =   0x0008,
        ButtonBar = 0x0010,
        VersatileBar= 0x0020,
        CommandBar= 0x0040,
        Events =    0x0080,
        All =       0xFFFF,
    }

    internal enum CommandBarBitmapResourceSize {
        /// <summary>
        /// Each member's value is its size in pixels, so casting to int gives the size: (int)_48 is
        /// 48.
        /// </summary>
        _16 = 16,
        _24 = 24,
        _32 = 32,
        _48 = 48,
        _256 = 256,
    }
}
