/*
 * Declares the callback delegate for the Win32 EnumWindows function and the enumerations used
 * across the program: a flags set of image kinds, the kind of network operation in progress, and
 * the keys that select string resources.
 */
using System;

namespace EvbeTec {
    #region Delegates
    /// <summary>
    /// EnumWindows API で使うコールバック関数のデリゲート。
    /// </summary>
    /// <param name="hwnd">ウィンドウのハンドル。</param>
    /// <param name="lParam">アプリケーション定義の値。</param>
    /// <returns>
    /// コールバック関数は、列挙を続ける場合は TRUE、列挙を中止する場合は
    /// FALSE を返す必要があります。
    /// </returns>
    unsafe internal delegate bool EnumWndProc(IntPtr hwnd, IntPtr lParam);
    #endregion

    #region Enums
    /// <summary>
    /// Each member except Invalid is a separate bit, so kinds can be combined with OR and tested
    /// with AND; for example Tab | TabCloseButton is 0x0A, and Invalid (zero) means no bit is set.
    /// </summary>
    [Flags]
    internal enum ImageType {
        Invalid = 0x00, Button = 0x01, Tab = 0x02, Desktop = 0x04,
        TabCloseButton = 0x08, TabLockIcon = 0x10, SingleIcon = 0x20
    }

    /// <summary>
    /// The values are explicit and start at zero, so an uninitialized NetworkAction field reads as
    /// Refreshing.
    /// </summary>
    internal enum NetworkAction {
        Refreshing = 0, Uploading = 1, Downloading = 2, Deleting = 3
    }

    /// <summary>
    /// 文字列リソースにアクセスするためのキー
    /// </summary>
    internal enum ResourceNames {
        /// <summary>
        /// These keys take implicit values from 0 upward in declaration order, so inserting a key
        /// in the middle renumbers every key after it.
        /// </summary>
        ButtonBar_BtnName,
        ButtonBar_Misc,
        ButtonBar_Option,
        ButtonBar_SearchBox,
        DefaultFont,
        DetailTooltip,
        Dialogs,
        Dialog_AppLauncher,
        Dialog_CopyMove,
        Dialog_Group,
        Dialog_Library,
        DragDropToolTip,
        Errors,
        FileHashComputer,
        GroupOpener,
        KeyFinder,
        NotifyIcon,
        ShellMethods,
        ShortcutKeys_ActionNames,
        ShortcutKeys_Groups,
        ShortcutKeys_MsgReassign,
        TabBar_Menu,
        TabBar_Message,
        TabBar_NewGroup,
        TabBar_Option,
        TabBar_Option2,
        TabBar_Option3,
        TabBar_Option4,
        TabBar_Option5,
        TabBar_Option_Buttons,
        TabBar_Option_Dialogs,
        TabBar_Option_DropDown,
        TabBar_Option_Genre,
        TabBar_Option_Tokens,
        TabBar_Option_ToolTip,
        TaskBar_Menu,
        TaskBar_Titles,
        Toolbar,
        Tooltip,
        VerbFriendlyName,
        VersatileBar,
    }
    #endregion
}
