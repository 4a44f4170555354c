/*
 * Holds, as string constants in one static class, the registry key paths and value names that
 * settings are stored under, and defines small enums for post-click handling, item resolution and
 * scripting options. KEY_USERROOT, KEY_APPLAUNCHERROOT and KEY_EXPLORER are full paths. The other
 * KEY_ constants are relative names, some spanning two levels through a backslash. VAL_ constants
 * name values inside keys. Nothing here joins these strings together. Several enums give one
 * number more than one name, so a stored value cannot show which alias produced it.
 */
using System;

namespace PritaNix
{
	/// <summary>
	/// The string text, not the identifier, is what the registry sees. Renaming a constant leaves
	/// stored data alone. Editing a string moves the setting to a new name, and data already saved
	/// under the old text is no longer reached through that constant. Because these are const, each
	/// use embeds the text, so a change reaches every caller at once. Keys and values have separate
	/// namespaces within a key, so a subkey and a value can both be called, for example, "Groups".
	/// </summary>
	internal static class REGNAME
	{
		/// <summary>
		/// KEY_APPLAUNCHERROOT is this path plus "\AppLauncher", the same segment KEY_APPLICATIONS
		/// holds. Opening KEY_APPLICATIONS beneath this root therefore reaches the same key as
		/// opening KEY_APPLAUNCHERROOT directly.
		/// </summary>
		public const string KEY_USERROOT = @"Software\Zenrabex\EvbeTec";
		public const string KEY_APPLAUNCHERROOT = @"Software\Zenrabex\EvbeTec\AppLauncher";
		/// <summary>
		/// KEY_GROUPS, KEY_PENDINGS_GRPS, VAL_TAB_RSTRGRPS and VAL_PENDINGS_GROUPS all hold
		/// "Groups". They lead to different entries only through the parent key they are opened
		/// under, and through whether they are used as a key or as a value.
		/// </summary>
		public const string KEY_GROUPS = "Groups";
		public const string KEY_RECENT_TABS = "RecentlyClosed";
		public const string KEY_RECENT_FILE = "RecentFiles";
		public const string KEY_APPLICATIONS = "AppLauncher";
		public const string KEY_PLUGINS = "Plugins";
		public const string KEY_PLUGINS_PATHS = "Paths";
		/// <summary>
		/// KEY_ACSOURCE, KEY_SHELLEXT_RES and KEY_PENDINGS each start with this name and a
		/// backslash. Opened from the same parent, all three lie inside this key's subtree, so
		/// removing that subtree removes them too.
		/// </summary>
		public const string KEY_VOLATILE = @"Volatile";
		public const string KEY_ACSOURCE = @"Volatile\AutoCompleteSource";
		public const string KEY_SHELLEXT_RES = @"Volatile\ShellExt";
		/// <summary>
		/// The three restoration names differ only by suffix. KEY_RESTORATION_INFO is a further
		/// relative name, not a path under any one of them.
		/// </summary>
		public const string KEY_RESTORATION = "Restoration";
		public const string KEY_RESTORATION2ND = "Restoration2nd";
		public const string KEY_RESTORATION3RD = "Restoration3rd";
		public const string KEY_RESTORATION_INFO = "Info";
		public const string KEY_NOCAPTURINGS = "NoCapturing";
		public const string KEY_EVENTS = "Events";
		public const string KEY_EVENTS_INTERACTIVE = "Interactive";
		public const string KEY_PENDINGS = @"Volatile\Pending";
		public const string KEY_PENDINGS_IDLS = "IDLs";
		public const string KEY_PENDINGS_GRPS = "Groups";
		public const string KEY_RECENT_TABS_TIMES = "Optional";
		/// <summary>
		/// The attribute covers only this constant, so each use of it draws a build warning. The
		/// KEY_VERSATILEBAR_ names that follow are not marked.
		/// </summary>
		[Obsolete]
		public const string KEY_VERSATILEBAR = "VersatileBar";
		/// <summary>
		/// "Vertical" is shared with KEY_COMMANDS_VERT. The two are separated only by the parent
		/// key they are opened beneath.
		/// </summary>
		public const string KEY_VERSATILEBAR_ITEMS_VERTICAL = "Vertical";
		public const string KEY_VERSATILEBAR_ITEMS_HORIZONTAL = "Horizontal";
		/// <summary>
		/// KEY_VERSATILEBAR_CACHE and KEY_VOLUMECACHE hold the same text, "VolumeCache".
		/// KEY_VERSATILEBAR_ICON shares "IconResource" with VAL_ICONRESOURCE and
		/// VAL_COMMANDS_ICONRESOURCE. Here it names a key, while those two name values.
		/// </summary>
		public const string KEY_VERSATILEBAR_CACHE = "VolumeCache";
		public const string KEY_VERSATILEBAR_ICON = "IconResource";
		public const string KEY_BANDLAYOUT = "BandLayout";
		public const string KEY_GROUPOPENER = "GroupOpener";
		public const string KEY_ACSOURCE_SEARCHBOX = "SearchBox";
		public const string KEY_ACSOURCE_FILERENAME_FIND = "FileRenamerFind";
		public const string KEY_ACSOURCE_FILERENAME_RPLC = "FileRenamerReplace";
		public const string KEY_COLORS = "Colors";
		/// <summary>
		/// Two levels in one string: a Colors subkey beneath FolderView, resolved relative to
		/// whatever key it is opened from.
		/// </summary>
		public const string KEY_FOLDERVIEW_COLOR = @"FolderView\Colors";
		public const string KEY_COMMANDS = "Commands";
		public const string KEY_COMMANDS_HORZ1 = "Horizontal1st";
		public const string KEY_COMMANDS_HORZ2 = "Horizontal2nd";
		public const string KEY_COMMANDS_VERT = "Vertical";
		public const string KEY_COMMANDS_POOL = "Pool";
		public const string KEY_VOLUMECACHE = "VolumeCache";

		/// <summary>
		/// Unlike the other paths, this lies outside the program's own root, under Windows
		/// Explorer's key. Explorer reads AltColor and AltEncryptionColor there for the display
		/// colors of compressed and encrypted NTFS items. Writing either value therefore changes
		/// how Explorer draws them as well.
		/// </summary>
		public const string KEY_EXPLORER = @"Software\Microsoft\Windows\CurrentVersion\Explorer";
		public const string VAL_NTFS_COMPCOLOR = @"AltColor";
		public const string VAL_NTFS_ECPTCOLOR = @"AltEncryptionColor";

		/// <summary>
		/// Top-level values, read and written inside a key opened at a root such as KEY_USERROOT
		/// rather than in a named subkey.
		/// </summary>
		public const string VAL_CONFIG = "Config";
		public const string VAL_LANGUAGEFILE = "LanguageFile";
		public const string VAL_HANDLE_EXPLORERMANAGER = "ExplorerManager";

		public const string VAL_TABBAR_ENABLED = "TabBarEnabled";
		public const string VAL_STARTUP_GROUP = "StartUpGroupNames";

		public const string VAL_WINDOWALPHA = "WindowAlpha";
		public const string VAL_MAX_RECENTTAB = "RecentTabMax";
		public const string VAL_MAX_RECENTFILE = "RecentFileMax";
		public const string VAL_MAX_RECENTEXE = "RecentFileMax_Exe";
		public const string VAL_IEWARNED = "IEWarned";
		public const string VAL_COMPRESSEDEXTS = "CompressedFolderExts";
		public const string VAL_NEXTWINDOWPOS = "TabDroppedLocation";
		public const string VAL_PREFERREDSCREEN = "PreferredScreenBounds";
		public const string VAL_TABSWITCHITEM = "TabSwitchItem";
		public const string VAL_RESOLVERLONGTIMEOUT = "ResolverLongTimeout";
		public const string VAL_SOUNDVOLUME = "SoundVolume";

		public const string VAL_ICONRESOURCE = "IconResource";
		public const string VAL_COLOR = "Color";
		public const string VAL_SHORTCUTKEYS = "KeyboardShortcuts";
		public const string VAL_TAB_DEFAULTLOC = "DefaultTabLocation";
		public const string VAL_SFTMENUOPACITY = "SubFolderMenuOpacity";
		public const string VAL_MENU_FONTNAME = "MenuFont";
		public const string VAL_MENU_FONTSIZE = "MenuFontSize";
		public const string VAL_MENU_FONTSTYLE = "MenuFontStyle";
		public const string VAL_MAX_MENUCHAR = "MaxMenuChar";
		public const string VAL_MENUOPACITY = "MenuOpacity";
		public const string VAL_TAB_WIDTH = "TabWidth";
		public const string VAL_TAB_HEIGHT = "TabHeight";
		public const string VAL_TAB_MAXWIDTH = "TabWidthMax";
		public const string VAL_TAB_MINWIDTH = "TabWidthMin";
		public const string VAL_TAB_FONTNAME = "TabFont";
		public const string VAL_TAB_FONTSIZE = "TabFontSize";
		public const string VAL_TAB_FONTSTYLE = "TabFontStyle";
		public const string VAL_TAB_FONTSTYLEACTIVE = "TabFontStyleActive";
		public const string VAL_TAB_IMAGEPATH = "TabImage";
		public const string VAL_TAB_CLOSEBUTTONIMAGE = "TabCloseButtonImage";
		public const string VAL_TAB_LOCKIMAGE = "TabLockImage";
		public const string VAL_TAB_IMGMARGIN = "TabImageSizingMargin";
		public const string VAL_TAB_TEXTOFFSET = "TabTextOffsets";
		public const string VAL_TAB_ICONOFFSET = "TabIconOffsets";
		public const string VAL_TAB_CLOSEBUTTONOFFSET = "TabCloseButtonOffsets";
		public const string VAL_TAB_LOCKBUTTONOFFSET = "TabLockImageOffsets";
		public const string VAL_TAB_ANIMATIONFACTOR = "TabAnimationFactor";
		public const string VAL_TAB_PADDING = "TabPadding";
		public const string VAL_TAB_RSTRGRPS = "Groups";
		public const string VAL_HOVERMENUDELAY = "HoverMenuDelay";
		public const string VAL_TAB_HOVERCHANGEDELAY = "HoverTabChangeDelay";
		public const string VAL_CLR_TAB_ACTIVE = "ColorActive";
		public const string VAL_CLR_TAB_INACTV = "ColorInactive";
		public const string VAL_CLR_TAB_SHADOW_ACTIVE = "ColorShadowActive";
		public const string VAL_CLR_TAB_SHADOW_INACTV = "ColorShadowInacitve";
		public const string VAL_CLR_TOOLBAR_BG = "ColorToolbarBackground";
		public const string VAL_CLR_EXPLRBAR_BG_VERT = "ColorVerticalBarBackground";
		public const string VAL_CLR_EXPLRBAR_BG_HRZT = "ColorHorizontalBarBackground";
		public const string VAL_CLR_HILITE_CLASSIC = "ColorHighlightClassic";
		public const string VAL_CLR_TREE_BACK = "ColorNavigationPaneBackground";
		public const string VAL_CLR_TREE_FORE = "ColorNavigationPaneText";
		public const string VAL_TOOLBAR_IMAGEFILE = "ToolbarBGImage";
		public const string VAL_TOOLBAR_AUTOHIDEDELAY = "AutoHideToolbarDelay";
		public const string VAL_TOOLBAR_AUTOSHOWDELAY = "AutoShowToolbarDelay";
		/// <summary>
		/// VAL_BB_BUTTONORDER is marked obsolete, but its text "ButtonOrder" is also held by the
		/// unmarked VAL_PLGIN_BUTTONORDER. The same value name can therefore still be used under
		/// the plugin key.
		/// </summary>
		[Obsolete]
		public const string VAL_BB_BUTTONORDER = "ButtonOrder";
		[Obsolete]
		public const string VAL_BB_BUTTONTEXTENABLED = "ButtonTextEnabled";
		public const string VAL_BB_SEARCHBOXWIDTH = "SearchBoxWidth";
		public const string VAL_DT_HANDLE = "DesktopToolWindow";
		public const string VAL_DT_MENUOPACITY = "DesktopToolMenuOpacity";
		public const string VAL_DT_IMGPATH = "DesktopToolImage";
		public const string VAL_DT_IMGMARGIN = "DesktopToolImageSizingMargin";

		public const string VAL_PREV_TXTEXT = "PreviewTextExtensions";
		public const string VAL_PREV_IMGEXT = "PreviewImageExtensions";
		public const string VAL_PREV_MOVEXT = "PreviewMovieExtensions";
		public const string VAL_PREV_FONTNAME = "PreviewFont";
		public const string VAL_PREV_FONTSIZE = "PreviewFontSize";
		public const string VAL_PREV_FONTSTYLE = "PreviewFontStyle";
		public const string VAL_PREV_MAXWIDTH = "PreviewMaxWidth";
		public const string VAL_PREV_MAXHIGHT = "PreviewMaxHeight";
		public const string VAL_PREV_TEXTMAXWIDTH = "PreviewTextMaxWidth";
		public const string VAL_PREV_TEXTMAXHIGHT = "PreviewTextMaxHeight";
		public const string VAL_PREV_TEXTREADSIZE = "PreviewTextReadSizeKB";
		public const string VAL_PREV_MOVIEMAXWIDTH = "PreviewMovieMaxWidth";
		public const string VAL_PREV_MOVIEMAXHIGHT = "PreviewMovieMaxHeight";
		public const string VAL_PREV_MAXCACHESIZE = "PreviewMaxCacheSize";
		public const string VAL_PREV_OPACITY = "PreviewOpacity";
		public const string VAL_PREV_SOUNDVOLUME = "PreviewSoundVolume";
		public const string VAL_PREV_DELAY_FOLDERVIEW = "PreviewDelayOnFolderView";
		public const string VAL_PREV_DELAY_MENU = "PreviewDelayOnMenu";
		public const string VAL_PREV_FIXEDMONITOR = "PreviewFullScreenMonitor";
		public const string VAL_PREV_TEXTFORECLR = "PreviewTextForeColor";
		public const string VAL_PREV_TEXTBACKCLR = "PreviewTextBackColor";
		public const string VAL_PREV_SLIDESHOWINTV = "PreviewSlideShowInterval";

		/// <summary>
		/// "KeyboardShortcuts", "LanguageFile" and "ButtonOrder" also appear among the non-plugin
		/// names. Which entry is read depends only on the key these are looked up in.
		/// </summary>
		public const string VAL_PLGIN_BUTTONORDER = "ButtonOrder";
		public const string VAL_PLGIN_ENABLEDS = "Enabled";
		public const string VAL_PLGIN_SHORTCUTKEYS = "KeyboardShortcuts";
		public const string VAL_PLGIN_LANGUAGEFILE = "LanguageFile";

		public const string VAL_LASTCHECKED = "UpdateLastChecked";
		public const string VAL_LASTSAVED = "ExportLastDate";
		public const string VAL_EXPORTDIR = "ExportDirectory";
		public const string VAL_EXPORTINT = "ExportInterval";
		public const string VAL_HASHFORM_BOUNDS = "HashWindowBounds";
		public const string VAL_HASHFORM_OPACITY = "HashWindowOpacity";
		public const string VAL_MESSAGELISTENERWINDOW = "MessageListenerWindow";
		public const string VAL_KEYFINDER_BOUNDS = "KeyFinderBounds";
		public const string VAL_LOGWINDOW_BOUNDS = "LogWindowBounds";
		public const string VAL_ICONPCKR_SIZE = "IconPickerSize";
		public const string VAL_ICONPCKR_ICONSIZE = "IconPickerIconSize";


		/// <summary>
		/// Generic names such as "Width" and "Height" only make sense inside a bar-specific key.
		/// Looked up at the root, they would match nothing tied to a bar.
		/// </summary>
		public const string VAL_VBAR_WIDTH = "Width";
		public const string VAL_VBAR_HEIGHT = "Height";
		public const string VAL_VBAR_ITEMSTATEH = "ItemStateH";
		public const string VAL_VBAR_ITEMSTATEV = "ItemStateV";
		public const string VAL_VBAR_TEXTPOSH = "TextImageRelationH";
		public const string VAL_VBAR_TEXTPOSV = "TextImageRelationV";
		public const string VAL_COPYMOVEDLG_BOUNDS = "CopyToTabDialogBounds";
		/// <summary>
		/// A registry value name may contain spaces, so "Menu Bar" is stored exactly as written.
		/// </summary>
		public const string VAL_BANDLAYOUT_MENUBAR = "Menu Bar";

		public const string VAL_PATH_SOUND_COPY = "WavePath_Copy";
		public const string VAL_PATH_SOUND_CUT = "WavePath_Cut";
		public const string VAL_PATH_SOUND_PASTE = "WavePath_Paste";
		public const string VAL_PATH_SOUND_DELETE = "WavePath_Delete";
		public const string VAL_PATH_SOUND_FINISHED = "WavePath_Finish";
		public const string VAL_GROUPFILECONTAINS = "localized1";
		public const string VAL_EMPTYGROUPFILE = "localized2";

		public const string VAL_VIEW_COLUMNWIDTH_LIST = "ColumnWidthForList";
		public const string VAL_VIEW_BACKGROUNDCOLOR = "CompatibleViewBackgroundColor";
		public const string VAL_VIEW_FOCUSEDBACKGROUNDCOLOR = "CompatibleViewFocusedBackgroundColor";
		public const string VAL_VIEW_FORECOLOR = "CompatibleViewForeColor";
		public const string VAL_VIEW_FOCUSEDFORECOLOR = "CompatibleViewFocusedForeColor";
		public const string VAL_VIEW_SELCOLUMNBGCOLOR = "CompatibleViewSelctedColumnColor";
		public const string VAL_VIEW_SELCOLUMNLUMINOSITY = "CompatibleViewSelctedColumnLuminosity";
		public const string VAL_VIEW_INCREMENTALSEARCHTIMEOUT = "IncrementalSearchTimeout";
		public const string VAL_WATERMARK_GENERAL = "CompatibleViewWatermarkGeneral";
		public const string VAL_WATERMARK_DOCUMENT = "CompatibleViewWatermarkDocument";
		public const string VAL_WATERMARK_PICTURE = "CompatibleViewWatermarkPicture";
		public const string VAL_WATERMARK_MUSIC = "CompatibleViewWatermarkMusic";
		public const string VAL_WATERMARK_MOVIE = "CompatibleViewWatermarkMovie";
		public const string VAL_VIEW_BORDERCOLOR_FOCUS = "ViewFocusedBorderColor";
		public const string VAL_VIEW_BORDERCOLOR = "ViewBorderColor";
		public const string VAL_EXTRAVIEW_DEFAULTLOC_2ND = "DefaultTabLocationExtra2nd";
		public const string VAL_EXTRAVIEW_DEFAULTLOC_3RD = "DefaultTabLocationExtra3rd";
		public const string VAL_EXTRAVIEW_RATIO_ON_CLOSED_2ND = "ExtraViewWidthRatio2nd";
		public const string VAL_EXTRAVIEW_RATIO_ON_CLOSED_3RD = "ExtraViewWidthRatio3rd";
		public const string VAL_SHELLEXECUTEHOOK_ENABLED = "ShellExecuteHookEnabledByEvbeTec";

		public const string VAL_FILERENAMER_BOUNDS = "FileRenamerBounds";
		public const string VAL_FILERENAMER_DEPTH = "FileRenamerDepth";
		public const string VAL_FILERENAMER_START = "FileRenamerNumStart";
		public const string VAL_FILERENAMER_INCRMT = "FileRenamerNumIncrement";
		public const string VAL_FILERENAMER_SPLITDISTANCE = "FileRenamerSplitDistance";
		public const string VAL_FILERENAMER_CLMNWIDTH = "FileRenamerColumns";
		public const string VAL_FILERENAMER_CLMNDISPINDEX = "FileRenamerColumnDisplayIndex";
		public const string VAL_FILERENAMER_CLMNINDEX = "FileRenamerSelectedColumn";
		public const string VAL_FILERENAMER_CLMNASCENDING = "FileRenamerSelectedColumnAscending";
	
		public const string VAL_VERSION = "Version";
		public const string VAL_DATEINSTALLED = "DateInstalled";
		public const string VAL_OPTION_BOUNDS = "OptionWindowBounds";
		public const string VAL_OPTION_ACTVTAB = "OptionActiveTab";
		public const string VAL_OPTION_ACTVTAB_INTAB = "OptionActiveTabInner";
		public const string VAL_OPTION_CLPSGRP_KEY = "OptionKeyCollapsedGroups";
		public const string VAL_OPTION_WINDOW = "OptionWindow";
		public const string VAL_SELECTBYARG = "StartUpSelection";
		public const string VAL_SELECTBYARG_VIEW = "StartUpSelectionView";
		public const string VAL_COMMANDEDITOR_BOUNDS = "CommandEditorBounds";
	
		/// <summary>
		/// "Groups" here is a value name, distinct from the "Groups" subkey named by
		/// KEY_PENDINGS_GRPS under the same pending key.
		/// </summary>
		public const string VAL_PENDINGS_TARGETVIEW = "TargetView";
		public const string VAL_PENDINGS_GROUPS = "Groups";
		public const string VAL_PENDINGS_GROUPSINDEX = "GroupIndex";
		public const string VAL_PENDINGS_GROUPSITEMINDEX = "Index";

		/// <summary>
		/// Per-command value names. They hold meaning only inside one command's key, so the same
		/// names repeat for every stored command.
		/// </summary>
		public const string VAL_COMMANDS_ID = "CommandID";
		public const string VAL_COMMANDS_TYPE = "Type";
		public const string VAL_COMMANDS_SUBTYPE = "SubType";
		public const string VAL_COMMANDS_ACTION = "Action";
		public const string VAL_COMMANDS_DISPLAYTXT = "DisplayText";
		public const string VAL_COMMANDS_TOOLTIP = "TooltipText";
		public const string VAL_COMMANDS_ICONRESOURCE = "IconResource";
		public const string VAL_COMMANDS_LABELENABLED = "LabelEnabled";
		public const string VAL_COMMANDS_IMAGEDISABLED = "NoImage";
		public const string VAL_COMMANDS_IDL = "IDL";
		public const string VAL_COMMANDS_PATH = "Path";
		public const string VAL_COMMANDS_PLUGINID = "PluginID";
		public const string VAL_COMMANDS_ARGUMENTS = "Arguments";
		public const string VAL_COMMANDS_VERB = "Verb";
		public const string VAL_COMMANDS_GROUPNAME = "GroupName";
		public const string VAL_COMMANDS_GROUPNAMES = "GroupNames";
		public const string VAL_COMMANDS_TIMEOUT = "Timeout";
		public const string VAL_COMMANDS_SKIPRESO = "SkipResolution";
		public const string VAL_COMMANDS_KEYSHORTCUT = "KeyboardShortcut";
		public const string VAL_COMMANDS_OPTIONS = "Options";
		public const string VAL_COMMANDS_FIXATION = "Fixation";
		public const string VAL_COMMANDS_PERSISTSEED = "PersistentIDSeed";
		public const string VAL_COMMANDS_PERSISTID = "PersistentID";
		public const string VAL_COMMANDS_MAXWAITRET = "MaxReturnValueWait";

		/// <summary>
		/// The three icon-size names differ only in their suffix, one per command bar position:
		/// 1st, 2nd and Vrt.
		/// </summary>
		public const string VAL_COMMANDBAR_ICONSIZE1st = "CommandBarIconSize1st";
		public const string VAL_COMMANDBAR_ICONSIZE2nd = "CommandBarIconSize2nd";
		public const string VAL_COMMANDBAR_ICONSIZEVrt = "CommandBarIconSizeVrt";
		public const string VAL_COMMANDBAR_BUTTONIMAGE = "CommandBarImagePath";
		public const string VAL_COMMANDBAR_WIDTHIN3RDVIEW = "CommandBarWidthVertInExtraViewBar";

		public const string VAL_SHELLEXT_DYNAMICVERBS = "DynamicVerbs";
		public const string VAL_SHELLEXT_DIALOG = "Dialogs";

		public const string VAL_NOCAPTURING_DISABLED = "NoCaptureCheck";

		public const string VAL_FILTERBOXWIDTH2ND = "FilterBoxWidth2nd";
		public const string VAL_FILTERBOXWIDTH3RD = "FilterBoxWidth3rd";

		public const string VAL_SCRIPTINGOPTIONS = "ScriptingOptions";
		public const string VAL_LOGWINDOWOPTIONS = "LoggerOptions";

		public const string VAL_DESKTOPTOOLENABLER = "DesktopToolEnabler";
	}

	/// <summary>
	/// None is 0, so a field of this type that is never assigned holds None.
	/// </summary>
	internal enum RightClickedPostProcess
	{
		None,
		Close,
		CloseAll
	}

	/// <summary>
	/// There are four distinct numbers, 0 to 3, plus three aliases: Normal equals UI (2), ShellItem
	/// equals None (0) and LinkTarget equals Silent (1). ModalUI has no alias. A switch cannot list
	/// both UI and Normal, since they are the same constant. Converting 0 to text may yield either
	/// None or ShellItem.
	/// </summary>
	internal enum ResolveOption
	{
		None,
		Silent,
		UI,
		ModalUI,
		/// <summary>
		/// Resolving as a click does (with UI), as the shell item stands, and a link to its
		/// target.
		/// </summary>
		Normal = UI,
		ShellItem = None,
		LinkTarget = Silent,
	}

	/// <summary>
	/// Each nonzero member is one distinct bit, so modes combine with OR. For example, SingleLine |
	/// Overwrite | NoBOM is 0x1 + 0x2 + 0x10 = 0x13. Default is 0, so HasFlag(Default) is true for
	/// every value; testing for "no modes" needs an equality check against Default.
	/// </summary>
	[Flags]
	internal enum ScriptingTextFileModes
	{
		Default = 0x0,
		SingleLine = 0x1,
		Overwrite = 0x2,
		EnsureNew = 0x4,
		NoCreate = 0x8,
		NoBOM = 0x10,
		Silent = 0x20,
	}

	/// <summary>
	/// No member is 0, so an options value with nothing set has no name and prints as "0". Multiple
	/// | NoCheckFileExists gives 0x3.
	/// </summary>
	[Flags]
	internal enum ScriptingDialogOptions
	{
		Multiple = 0x1,
		NoCheckFileExists = 0x2,
		NoCheckPathExists = 0x4,
		NoOverwirtePrompt = 0x8,
		NoShowNewFolderButton = 0x10,
	}

	/// <summary>
	/// Only the bits 0x1, 0x2 and 0x4 exist. RenameCollision and IgnoreReadOnly are both 0, so
	/// OR-ing them in changes nothing, and HasFlag on either is always true. NoOpForIfCollision and
	/// ConfirmCollision are both 0x1. For example, 0x5 sets 0x1 plus PreserveExtension, and nothing
	/// in the number shows which of the two 0x1 names was meant.
	/// </summary>
	[Flags]
	internal enum ScriptingFileOperations
	{
		RenameCollision = 0x0,
		IgnoreReadOnly = 0x0,
		NoOpForIfCollision = 0x1,
		ConfirmCollision = 0x1,
		NoOpForReadOnly = 0x2,

		PreserveExtension = 0x4,
	}

	/// <summary>
	/// Not a flags enum, so members are not meant to be OR-ed. They sit in two ranges: 0 to 4, and
	/// 0x10 to 0x13. Asterinsk and Asterisk are both 1, so parsing either text gives the same
	/// value.
	/// </summary>
	internal enum ScriptingSystemSound
	{
		Beep = 0x0,
		Asterinsk = 0x1,
		Asterisk = 0x1,
		Error = 0x2,
		Question = 0x3,
		Exclamation = 0x4,

		Copy = 0x10,
		Cut = 0x11,
		Paste = 0x12,
		Delete = 0x13,
	}

	/// <summary>
	/// Not a flags enum, and None (-1) lies below every other member. The position names are
	/// aliases: R, Right and RightView equal Default (0); B, Bottom and BottomView equal Second
	/// (1); L, Left and LeftView equal Third (2). Parsing "L" therefore returns the same value as
	/// parsing "Third".
	/// </summary>
	internal enum ScriptingView
	{
		None = -0x1,
		Default = 0x0,
		Second = 0x1,
		Third = 0x2,
		/// <summary>
		/// All is its own value, 3, not a combination. Code that compares against Default, Second
		/// or Third one at a time will not match it.
		/// </summary>
		All = 0x3,

		RightView = 0x0,
		Right = 0x0,
		R = 0x0,

		BottomView = 0x1,
		Bottom = 0x1,
		B = 0x1,

		LeftView = 0x2,
		Left = 0x2,
		L = 0x2,
	}
}
