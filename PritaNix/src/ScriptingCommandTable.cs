/*
 * Maps a scripting command to the bar command that carries it out, by position: the scripting
 * command's numeric value is its index into Items. For example, value 2 gives BarCommand.Alert and
 * value 13 gives ShowHashWindowForSelection. Several bar commands fill more than one slot, so
 * different scripting commands can end as the same bar command. Examples are BrowseFolder at 4 and
 * 5, GoBack, GoForward, DeleteSelectedFiles, GetDataInternal, SetDataInternal, LaunchApplication
 * and RenameMultiple. ScriptingArgumentMaskTable builds one Mask row per entry from Items.Length,
 * so both tables always have the same length.
 */
namespace PritaNix {
    /// <summary>
    /// The bar command each scripting command is carried out as, by the scripting command's value;
    /// default(BarCommand) for the commands the scripting side answers itself and for the unused
    /// values 154 to 180.
    /// </summary>
    internal static class ScriptingCommandTable {
        /// <summary>
        /// The order of the entries is the contract. Inserting or removing an entry shifts every
        /// later index, so each later scripting command would run a different bar command. It also
        /// changes Items.Length, and with it the number of rows in ScriptingArgumentMaskTable.Mask.
        /// default(BarCommand) is the enum's zero value, and every slot without a bar command of
        /// its own holds that value. The run of 27 uncommented defaults fills the unused values, so
        /// SetColumnWidth and the entries after it keep their numbers.
        /// </summary>
        public static readonly BarCommand[] Items = {
            default(BarCommand), // ActivateRecentTab
            default(BarCommand), // ActivateTabByIndex
            BarCommand.Alert,
            BarCommand.AnalyzeFolder,
            BarCommand.BrowseFolder,
            BarCommand.BrowseFolder,
            default(BarCommand), // ClearPreviewCache
            default(BarCommand), // ClipboardTab
            BarCommand.CloneTab,
            BarCommand.CloseAllButOne,
            default(BarCommand), // CloseLeftRight
            BarCommand.CloseTab,
            BarCommand.CloseWindow,
            BarCommand.ShowHashWindowForSelection,
            default(BarCommand), // Condition
            default(BarCommand), // CopyFile
            BarCommand.CopyFromFolder,
            default(BarCommand), // CopyToTab
            BarCommand.CreateNewApplicationLauncher,
            BarCommand.CreateNewGroup,
            BarCommand.CreateNewGroupFromPath,
            default(BarCommand), // CreateLibrary
            default(BarCommand), // CreateLibraryFromTab
            default(BarCommand), // CreateLinkInTab
            BarCommand.CreateNewTxtFile,
            BarCommand.CreateNewFolder,
            BarCommand.CreateSymbolicLink,
            default(BarCommand), // DebugGetType
            BarCommand.DeleteApplicationLauncher,
            BarCommand.DeleteSelectedFiles,
            BarCommand.DeleteMRU,
            BarCommand.DeleteSelectedFiles,
            default(BarCommand), // DeleteTab
            BarCommand.EditAttributes,
            BarCommand.EmptyRecycleBin,
            default(BarCommand), // EnsureItemVisible
            default(BarCommand), // Equals
            default(BarCommand), // Evaluate
            default(BarCommand), // EvaluateAll
            default(BarCommand), // EvaluateByModifierKeys
            default(BarCommand), // ExpandToolbar
            BarCommand.Export,
            default(BarCommand), // Filter
            BarCommand.FolderBrowserDialog,
            default(BarCommand), // GetActiveTab
            default(BarCommand), // GetActiveView
            BarCommand.GetApplicationLauncher,
            BarCommand.GetClipboardString,
            default(BarCommand), // GetColumnWidth
            default(BarCommand), // GetCommandName
            BarCommand.GetCurrentPath,
            default(BarCommand), // GetCurrentView
            BarCommand.GetDataInternal,
            BarCommand.GetDataInternal,
            default(BarCommand), // GetDpiFromPoint
            default(BarCommand), // GetEventData
            default(BarCommand), // GetEventKeyState
            default(BarCommand), // GetEventSource
            default(BarCommand), // GetEventSourceStr
            default(BarCommand), // GetEventTargetView
            default(BarCommand), // GetExplorer
            default(BarCommand), // GetFocusedView
            default(BarCommand), // GetFocusedViewPath
            default(BarCommand), // GetIconSize
            default(BarCommand), // GetItemsCount
            default(BarCommand), // GetModifierKeys
            default(BarCommand), // GetOtherView
            default(BarCommand), // GetOtherViewPath
            default(BarCommand), // GetPluginLibVersion
            default(BarCommand), // GetSearchText
            default(BarCommand), // GetSelectionFoldersForTab
            default(BarCommand), // GetSelectionForTab
            BarCommand.GetSelectionInDekstop,
            BarCommand.GetViewSort,
            BarCommand.GetViewSortDirection,
            default(BarCommand), // GetSystemDpi
            default(BarCommand), // GetTabPath
            default(BarCommand), // GetTabText
            default(BarCommand), // GetTabs
            default(BarCommand), // GetVersion
            default(BarCommand), // GetViewFromID
            default(BarCommand), // GetViewPath
            default(BarCommand), // GetViewSync
            default(BarCommand), // GetWindowDpi
            BarCommand.GetWindowText,
            BarCommand.GoBack,
            BarCommand.GoBack,
            BarCommand.GoBackToFirst,
            BarCommand.GoForward,
            BarCommand.GoForward,
            BarCommand.GoForwardToLast,
            BarCommand.GoUpOneLevel,
            BarCommand.Group,
            BarCommand.Import,
            BarCommand.InputBox,
            default(BarCommand), // IsHiddenFileVisible
            default(BarCommand), // IsSuperHiddenFileVisible
            default(BarCommand), // IsTabLocked
            default(BarCommand), // IsToolbarVisible
            default(BarCommand), // IsWindowInTasktray
            default(BarCommand), // IsWindowTopmost
            default(BarCommand), // LargerOrEqual
            default(BarCommand), // LargerThan
            BarCommand.LaunchApplication,
            BarCommand.LinkFromFolder,
            BarCommand.LoadDesktopIconPos,
            BarCommand.ToggleLockTab,
            default(BarCommand), // Maximize
            default(BarCommand), // MaximizeHorizontaly
            default(BarCommand), // MergeAllWindows
            BarCommand.MessageBox,
            default(BarCommand), // Minimize
            default(BarCommand), // MinimizeToTasktray
            default(BarCommand), // MoveFile
            BarCommand.MoveFromFolder,
            default(BarCommand), // MoveTabToView
            default(BarCommand), // MoveToTab
            BarCommand.NavigateTabTo,
            default(BarCommand), // Negative
            BarCommand.NewTab,
            BarCommand.NewTabAt,
            BarCommand.NewWindow,
            default(BarCommand), // NoOp
            BarCommand.OpenFileDialog,
            BarCommand.OpenInPlace,
            BarCommand.GlobalOption,
            default(BarCommand), // OrderTab
            BarCommand.ViewPasteInto,
            default(BarCommand), // PasteToFolder
            BarCommand.PlaySound,
            default(BarCommand), // Redo
            BarCommand.RefreshFolderSettings,
            BarCommand.RefreshIconCache,
            BarCommand.RenameItem,
            BarCommand.RenameMultiple,
            default(BarCommand), // RenameTab
            BarCommand.ReplaceByGroup,
            default(BarCommand), // Restore
            default(BarCommand), // RestoreTabs
            BarCommand.LaunchApplication,
            BarCommand.SaveDesktopIconPos,
            BarCommand.SaveFileDialog,
            default(BarCommand), // ScrollView
            default(BarCommand), // Search
            default(BarCommand), // SearchFolder
            default(BarCommand), // SelectFromCursor
            default(BarCommand), // SetActiveTab
            BarCommand.SetClipboardString,
            BarCommand.ClipboardAllTabPaths,
            BarCommand.ClipboardCurrentName,
            BarCommand.ClipboardCurrentPath,
            BarCommand.ClipboardSelectionHashes,
            BarCommand.ClipboardSelectionNames,
            BarCommand.ClipboardSelectionPaths,
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand),
            default(BarCommand), // SetColumnWidth
            default(BarCommand), // SetCurrentView
            BarCommand.SetDataInternal,
            BarCommand.SetDataInternal,
            BarCommand.SetExtraviewSize,
            default(BarCommand), // SetFocusTo
            default(BarCommand), // SetHiddenFileVisible
            default(BarCommand), // SetIconSize
            default(BarCommand), // SetReturn
            default(BarCommand), // SetSelectionForTab
            BarCommand.SetSelectionInDesktop,
            default(BarCommand), // SetSuperHiddenFileVisible
            default(BarCommand), // SetViewSync
            BarCommand.ToggleTopmost,
            default(BarCommand), // SetWindowTransparency
            BarCommand.ShowMessageForm,
            BarCommand.ShowProperties,
            BarCommand.RenameMultiple,
            default(BarCommand), // ShowToolbar
            default(BarCommand), // ShrinkToolbar
            BarCommand.ViewSort,
            default(BarCommand), // SwapTabs
            default(BarCommand), // ToggleTabBarUpDown
            default(BarCommand), // Undo
            BarCommand.UndoClose,
            default(BarCommand), // WindowState
            BarCommand.WriteText,
        };
    }
}
