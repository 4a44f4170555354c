/*
 * Holds the program's shared enums, flag sets, small structs, delegates and numeric limits, with
 * no logic of its own. Enums without explicit values number their members from 0 in declaration
 * order, so inserting a member in the middle renumbers every later one. Enums marked Flags are
 * combined with bitwise OR and read back with AND. Several enums declare alias names that share
 * another member's value, so a value cannot tell which name was written.
 */
using System;
using System.Windows.Forms;

namespace PritaNix {
	[Flags]
	enum DebugOutputRestriction : uint {
		/// <summary>
		/// 4294967295 is uint.MaxValue, with every bit set, so a test such as (value &amp; Dpi) !=
		/// 0 succeeds for No as well as for each named bit.
		/// </summary>
		No = 4294967295U,
		Dpi = 1U,
		Window = 2U,
	}

	/// <summary>
	/// None is 0, so an unassigned Direction field reads as None.
	/// </summary>
	enum Direction {
		None,
		Left,
		Right,
	}

	/// <summary>
	/// The values are explicit and out of order, so a raw number converts by value, never by member
	/// position.
	/// </summary>
	enum ExifOrientaion {
		Horizontal = 1,
		Rotate270 = 8,
		Rotate180 = 3,
		Rotate90 = 6,
	}

	/// <summary>
	/// Numbered 0 through 9 in the order shown, so reordering changes the number each command
	/// carries.
	/// </summary>
	enum EMCommand {
		RefreshBrowser,
		GlobalOption,
		IsTabBarAvailable,
		RefreshToolbarsOnConfigImported,
		RefreshBuiltinButtonEnabledForCommandBars,
		RefreshCommandBarItemAndConfig,
		RefreshAllExtraViews,
		GetExplorer,
		GetVersion,
		RefreshThemeColors,
	}

    enum ExplorerMenuCommand {
        Paste = 28698,
        PasteShortcut = 28700,
        Undo = 28699,
        Redo = 28704,
        Delete = 28689,
        Rename = 28690,
        Properties = 28691,
        Cut = 28696,
        Copy = 28697,
        SelectAll = 28705,
        InvertSelection = 28706,
        HideFileName = 28727,
        CreateShortcut = 28688,
        CopyToFolder = 28702,
        MoveToFolder = 28703,
        Details = 28747,
        Tiles = 28748,
        ExtraLargeIcon = 28749,
        Icon = 28750,
        LargeIcon = 28751,
        SmallIcon = 28752,
        List = 28753,
        Contents = 28754,
        ExpandAllGroups = 28755,
        CollapseAllGroups = 28756,
        AutoArrange = 28785,
        AlignToGrid = 28788,
        CustomizeThisFolder = 28722,
        ChooseDetails = 28723,
        Refresh1 = 28931,
        GroupByNone = 30210,
        GroupAscending = 30208,
        GroupDescending = 30209,
        OrderAscending = 31488,
        OrderDescending = 31489,
        Close = 40993,
        GoUpOneLevel = 40994,
        MapNetworkDrive = 41089,
        DisconNetworkDrive = 41090,
        ShowSynchCenter = 41096,
        GoBack = 41249,
        GoFrwd = 41250,
        FolderOptions = 41251,
        InternetOptions = 41329,
        ToggleToolbarLock = 41484,
        ToggleStatusBar = 41474,
        GenuineWindows = 41220,
        OSVersion = 41218,
        Refresh2 = 41504,
        Unknown01 = 41008,
        /// <summary>
        /// The five view-mode ids the shell adds to a view's menu for its content-dependent
        /// modes; accepted and left to the shell.
        /// </summary>
        DynamicContentViewMode_FIRST = 28760,
        /// <summary>
        /// 28760 + 4 = 28764, so the range is inclusive at both ends: test an id with id &gt;=
        /// FIRST &amp;&amp; id &lt;= LAST.
        /// </summary>
        DynamicContentViewMode_LAST = DynamicContentViewMode_FIRST + 4,
    }

	enum ExplorerManagerEventKind {
		DoubleClickOnListView,
		SingleClickOnListView,
		EnterKeyDownOnListView,
		SelectionChanged,
        XButtonDown,
        XButtonUp,
        WindowDeactivated,
	}

	enum ExplorerWindowState {
		Normal,
		Minimized,
		Maximized,
		HorizontallyMaximized,
		MinimizedToTaskTray,
	}

	struct EnumWindowsInfo {
		public int cbData;
		public int pid;
		public IntPtr ptr;
	}

	struct ExtractIconData {
		public bool fID;
		public int ID;
		public int Index;
		public int counter;
		public bool fSuccess;
		public IntPtr pszName;
	}

	enum EventClick {
		Left,
		LeftDouble,
		Middle,
		Right,
        Enter,
	}

	enum FileOperationCollision {
		Confirm,
		Rename,
		KeepNewer,
		Default,
		RenameOnPasteSameFile,
		NoOpForIfCollision,
		/// <summary>
		/// Equals Rename (1), so a switch cannot have separate cases for both.
		/// </summary>
		RenameIfCollision = Rename,
	}

	delegate void FileOperationEventHandler(FileOperationVerb verb, int flags, int hresult, bool fFirst, Interop.IShellItem psiOld, Interop.IShellItem psiNew, object operationData);

	delegate void FileOperationFinishedEventHandler(long success, long skipped, long numItem, DateTime startTime, object operationdata);

	[Flags]
	enum FileOperationOptions {
		Normal = 0,
        Nuke = 1,
		Silent = 2,
		/// <summary>
		/// Each setting has separate on and off bits, so a value can carry either, both or neither.
		/// </summary>
		CopyCreationTime = 0x10,
		NoCopyCreationTime = 0x20,
		PlaySound = 0x40,
		NoPlaySound = 0x80,
		Verify = 0x100,
		NoVerify = 0x200,
		/// <summary>
		/// Default and RECYCLE are 0 like Normal, so they carry no bits, and HasFlag(Normal) is
		/// true for every value.
		/// </summary>
		Default = Normal,
		RECYCLE = Normal,
		PermanentlyDelete = Nuke,
		PERMDELETE = Nuke,
		/// <summary>
		/// Nuke | Silent is 1 | 2 = 3, the same value as PERMDELETE combined with Silent.
		/// </summary>
		NoUI = Nuke | Silent,
	}

	enum FileOperationVerb {
		Copy,
		Move,
		Delete,
		Paste,
		Link,
		Rename,
	}

	enum FileRenameMode {
		Replace,
		List,
	}

    enum FileRenameSort {
        OriginalName,
        NewName,
        Path,
        Modified,
        Created,
        Size,
        Type,
    }

    [Flags]
    enum FileRenameTargets {
        /// <summary>
        /// Folder | File = 3 selects both kinds.
        /// </summary>
        Folder = 1,
        File = 2,
    }

	enum FocusableWindow {
		FolderView,
		Tree,
		Tab,
		VerticalBar,
		SearchBar,
		FilterBox,
		AddressBar,
		SecondView,
		ThirdView,
        /// <summary>
        /// The aliases reuse SecondView (7) and ThirdView (8), so Bottom and ExtraViewBottom
        /// compare equal to SecondView.
        /// </summary>
        ExtraViewBottom = SecondView,
        Bottom = SecondView,
        ExtraViewLeft = ThirdView,
        Left = ThirdView,
	}

    [Flags]
    enum FolderOptionValues {
        None = 0,
        ShowHidden = 1,
        /// <summary>
        /// 3 includes bit 1, so a value of ShowSuperHidden also passes a ShowHidden test.
        /// </summary>
        ShowSuperHidden = 3,
        ShowAll = ShowSuperHidden,
    }

	enum FolderVerb {
		Open,
        OpenNewWindow,
        OpenInTab,
        OpenNewProcess,
		Explore,
        OpenNewWindow2,
        /// <summary>
        /// No verb: the folder opens by the shell's default.
        /// </summary>
        Browse,
        /// <summary>
        /// Same value as OpenNewWindow2 (5).
        /// </summary>
        OpenParentInNewWindow = OpenNewWindow2,
	}

    enum FolderViewColorKeywordKind {
        NotSpecified,
        Path,
        Name,
        Extension,
        RegularExpression,
    }

    /// <summary>
    /// Bits fall in groups, each picked out by a mask below: type in the low byte, view in 0xFF00,
    /// odd/even in 0xF0000, path matching in 0xF00000 and location in 0xF000000. For example,
    /// Folder | Details | Odd is 0x10801, and 0x10801 &amp; ViewMask gives 0x800, which is Details.
    /// </summary>
    [Flags]
    enum FolderViewColorConditions {
        Folder = 1,
        File = 2,
        Drive = 4,
        Icon = 0x100,
        SmallIcon = 0x200,
        List = 0x400,
        Details = 0x800,
        Tile = 0x1000,
        Content = 0x2000,
        Odd = 0x10000,
        Even = 0x20000,
        FullPath = 0x100000,
        PartialMatch = 0x400000,
        FolderWindow = 0x1000000,
        Desktop = 0x2000000,
        SubfolderMenu = 0x4000000,
        TypeMask = 0xFF,
        ViewMask = 0xFF00,
        IndexMask = 0xF0000,
        ParsingMask = 0xF00000,
        LocMask = 0xF000000,
    }

    [Flags]
    enum FolderViewColorEnabledConditions {
        Disabled = 0,
        Type = 1,
        View = 2,
        Index = 4,
        Location = 8,

        /// <summary>
        /// 0x7FFFFFFE is All with bit 1 cleared, so it holds View, Index and Location but not Type.
        /// </summary>
        ZeroMeansAll = 0x7FFFFFFE,
        All = 0x7FFFFFFF,
    }

    enum FolderViewDynamicColor {
        None,
        Accent,
        Background,
    }

	enum FullScreenMode {
		Normal,
		Fullscreen,
		Locked,
	}

	internal static class Constants {
		/// <summary>
		/// 260 is the classic Windows path length, counting the terminating null.
		/// </summary>
		public const int MAX_PATH = 260;

		public const int MAX_FILENAME = 255;

		public const int MAX_NAME = 128;

		public const int MAX_DEPTH = 8;

		public const int MAX_REG_NAME = 2560;

		public const int MAX_REG_SZ = 5120;

		public const int MAX_REG_MULTI_SZ_ITEM = 2560;

		public const int MAX_REG_BINARY = 51200;

		public const int MAX_DECIMALSTRING = 30;

		/// <summary>
		/// S_OK and S_FALSE are both non-negative HRESULTs, so both count as success, and only a
		/// comparison with S_OK tells them apart.
		/// </summary>
		public const int S_OK = 0;

		public const int S_FALSE = 1;

		/// <summary>
		/// WM_DRAWITEM and WM_MEASUREITEM are the Win32 owner-draw messages, sent when a window
		/// draws menu or control items itself.
		/// </summary>
		public const int WM_DRAWITEM = 0x2B;

		public const int WM_MEASUREITEM = 0x2C;
	}

	/// <summary>
	/// Each member is a single bit, so any set of them combines with OR, and None is 0.
	/// </summary>
	[Flags]
	enum ContextmenuItemFlags {
		None = 0,
		RemoveThis = 0x1,
		OpenParent = 0x2,
		OpenInPlace = 0x4,
		Rename = 0x8,
		ForceRename = 0x10,
		SetIcon = 0x20,
		ResetIcon = 0x40,
        OpenIn2nd = 0x100,
        OpenIn3rd = 0x200,
        OpenInPriorty = 0x400,
	}

	/// <summary>
	/// The Message is passed by ref, so a handler's changes to it, such as setting Result, reach
	/// the caller.
	/// </summary>
	internal delegate void DefWndProc(ref Message m);
}
