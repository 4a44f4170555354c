/*
 * Names the keys under which localized string lists are stored, both as elements of the language
 * XML file and as entries of the built-in string resources. Each constant's value is the same text
 * as its identifier, so the key that appears in a file is exactly the member name. Items gathers
 * every key into one array. StringResources.Initialize walks that array to fill any key the
 * language file lacks, and MakeLanguageFile walks it to write its template. InitializeFields then
 * reads each key back into a typed holder field. A key must be both declared here and listed in
 * Items to be filled from the built-in resources.
 */
using System.Collections.Generic;

namespace PritaNix {
    /// <summary>List of resouce keyname.</summary>
    internal static class ResourceNames2 {
        /// <summary>
        /// The three ButtonBar keys are read into StringResources.ButtonBar.Buttons, Menu and
        /// Tooltip.
        /// </summary>
        public const string ButtonBarButtons = "ButtonBarButtons";
        public const string ButtonBarMenu = "ButtonBarMenu";
        public const string ButtonBarTooltip = "ButtonBarTooltip";
        /// <summary>
        /// The CommandBar keys, together with CommandTokens below, fill StringResources.CommandBar;
        /// CommandTokens goes to CommandBar.Tokens, not to Global.
        /// </summary>
        public const string CommandBarDialog = "CommandBarDialog";
        public const string CommandBarDragDrop = "CommandBarDragDrop";
        public const string CommandBarEditor = "CommandBarEditor";
        public const string CommandBarFileAction = "CommandBarFileAction";
        public const string CommandBarGroupAction = "CommandBarGroupAction";
        public const string CommandBarSubType = "CommandBarSubType";
        public const string CommandBarType = "CommandBarType";
        public const string CommandBarWindowSize = "CommandBarWindowSize";
        public const string CommandTokens = "CommandTokens";
        /// <summary>
        /// DefaultFont, DropHelper, GroupOpener, IEWarning, NotifyIcon, ShellContextMenu,
        /// ShortcutKeyName, ViewColor, ViewSync and UserInitialization all end up in
        /// StringResources.Global alongside the Global-prefixed keys. DesktopTool has its own
        /// holder class.
        /// </summary>
        public const string DefaultFont = "DefaultFont";
        public const string DesktopTool = "DesktopTool";
        /// <summary>
        /// Dialog and every Dialog-prefixed key map to StringResources.Dialogs; the bare Dialog key
        /// becomes Dialogs._Dialog.
        /// </summary>
        public const string Dialog = "Dialog";
        public const string DialogAppLauncher = "DialogAppLauncher";
        public const string DialogButtons = "DialogButtons";
        public const string DialogCopyMove = "DialogCopyMove";
        public const string DialogError = "DialogError";
        public const string DialogFileHashComputer = "DialogFileHashComputer";
        public const string DialogFileRenamer = "DialogFileRenamer";
        public const string DialogGroup = "DialogGroup";
        public const string DialogKeyFinder = "DialogKeyFinder";
        public const string DialogLibrary = "DialogLibrary";
        public const string DialogVersatileBar = "DialogVersatileBar";
        public const string DropHelper = "DropHelper";
        /// <summary>
        /// The bare Global key becomes Global._Global, and GlobalTokens becomes Global.Tokens.
        /// </summary>
        public const string Global = "Global";
        public const string GlobalMenu = "GlobalMenu";
        public const string GlobalTokens = "GlobalTokens";
        public const string GlobalToolbar = "GlobalToolbar";
        public const string GlobalTooltip = "GlobalTooltip";
        public const string GroupOpener = "GroupOpener";
        public const string IEWarning = "IEWarning";
        public const string NotifyIcon = "NotifyIcon";
        /// <summary>
        /// Option-prefixed keys map to StringResources.Option, some under other member names:
        /// OptionKeyShortcuts becomes KeyShortcut, OptionSound becomes Sounds and OptionCommandBar
        /// becomes Commandbar, while OptionGenre and OptionTooltip keep their prefix.
        /// </summary>
        public const string Option = "Option";
        public const string OptionAppearance = "OptionAppearance";
        public const string OptionAppLauncher = "OptionAppLauncher";
        public const string OptionCommandBar = "OptionCommandBar";
        public const string OptionDesktopTool = "OptionDesktopTool";
        public const string OptionEvent = "OptionEvent";
        public const string OptionEventActions = "OptionEventActions";
        public const string OptionEventSource = "OptionEventSource";
        public const string OptionExtraView = "OptionExtraView";
        public const string OptionFolderView = "OptionFolderView";
        public const string OptionGeneral = "OptionGeneral";
        public const string OptionGenre = "OptionGenre";
        public const string OptionGroup = "OptionGroup";
        public const string OptionHistory = "OptionHistory";
        public const string OptionKeyShortcuts = "OptionKeyShortcuts";
        public const string OptionMiscs = "OptionMiscs";
        public const string OptionPlugin = "OptionPlugin";
        public const string OptionPreview = "OptionPreview";
        public const string OptionSearchOpt = "OptionSearchOpt";
        public const string OptionSound = "OptionSound";
        public const string OptionSubFolderMenu = "OptionSubFolderMenu";
        public const string OptionTab = "OptionTab";
        public const string OptionToolbar = "OptionToolbar";
        public const string OptionTooltip = "OptionTooltip";
        public const string OptionWindow = "OptionWindow";
        public const string ShellContextMenu = "ShellContextMenu";
        public const string ShortcutKeyName = "ShortcutKeyName";
        /// <summary>
        /// TabBar keys map to StringResources.TabBar, with the bare key stored as TabBar._TabBar.
        /// </summary>
        public const string TabBar = "TabBar";
        public const string TabBarDragAndDrop = "TabBarDragAndDrop";
        public const string TabBarMenu = "TabBarMenu";
        public const string TabBarMenuOrder = "TabBarMenuOrder";
        public const string TabBarMenuViewActions = "TabBarMenuViewActions";
        public const string TabBarTooltip = "TabBarTooltip";
        public const string TabBarTooltipViewActions = "TabBarTooltipViewActions";
        public const string VersatileBarMenu = "VersatileBarMenu";
        public const string ViewColor = "ViewColor";
        public const string ViewSync = "ViewSync";
        /// <summary>
        /// Declared last rather than in alphabetical order, and also last in Items. Order only
        /// affects the iteration order in Initialize and the element order of the generated
        /// template.
        /// </summary>
        public const string UserInitialization = "UserInitialization";

        /// <summary>
        /// Builds a fresh array on every read, so a caller may change or sort the result without
        /// affecting other callers. Any key left out of this list is never filled from built-in
        /// resources. If InitializeFields reads such a key and the language file lacks it, the dic
        /// lookup throws KeyNotFoundException and Initialize ends in its outer catch.
        /// </summary>
        public static string[] Items {
            get {
                return new string[] {
                    ButtonBarButtons,
                    ButtonBarMenu,
                    ButtonBarTooltip,
                    CommandBarDialog,
                    CommandBarDragDrop,
                    CommandBarEditor,
                    CommandBarFileAction,
                    CommandBarGroupAction,
                    CommandBarSubType,
                    CommandBarType,
                    CommandBarWindowSize,
                    CommandTokens,
                    DefaultFont,
                    DesktopTool,
                    Dialog,
                    DialogAppLauncher,
                    DialogButtons,
                    DialogCopyMove,
                    DialogError,
                    DialogFileHashComputer,
                    DialogFileRenamer,
                    DialogGroup,
                    DialogKeyFinder,
                    DialogLibrary,
                    DialogVersatileBar,
                    DropHelper,
                    Global,
                    GlobalMenu,
                    GlobalTokens,
                    GlobalToolbar,
                    GlobalTooltip,
                    GroupOpener,
                    IEWarning,
                    NotifyIcon,
                    Option,
                    OptionAppearance,
                    OptionAppLauncher,
                    OptionCommandBar,
                    OptionDesktopTool,
                    OptionEvent,
                    OptionEventActions,
                    OptionEventSource,
                    OptionExtraView,
                    OptionFolderView,
                    OptionGeneral,
                    OptionGenre,
                    OptionGroup,
                    OptionHistory,
                    OptionKeyShortcuts,
                    OptionMiscs,
                    OptionPlugin,
                    OptionPreview,
                    OptionSearchOpt,
                    OptionSound,
                    OptionSubFolderMenu,
                    OptionTab,
                    OptionToolbar,
                    OptionTooltip,
                    OptionWindow,
                    ShellContextMenu,
                    ShortcutKeyName,
                    TabBar,
                    TabBarDragAndDrop,
                    TabBarMenu,
                    TabBarMenuOrder,
                    TabBarMenuViewActions,
                    TabBarTooltip,
                    TabBarTooltipViewActions,
                    VersatileBarMenu,
                    ViewColor,
                    ViewSync,
                    UserInitialization
                };
            }
        }
    }
}
