/*
 * Carries out an explorer menu command on an ExtraView's shell view. Depending on the command, it
 * changes the selection, fills the clipboard, pastes, deletes, shows properties, creates
 * shortcuts, switches the view mode, refreshes, or forwards the command to the view window as
 * WM_COMMAND. Sounds play only when the operation reports success, or for paste when the clipboard
 * holds files. Copy-to and move-to share CopyTo, which asks for a target folder and releases the
 * selection array it fetched.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Media;
using ComTypes = PritaNix.Interop;
namespace PritaNix.Interop {
    internal static class ExplorerMenuCommandHelper {
        /// <summary>
        /// Selection modes passed to IShellFolderView.Select.
        /// </summary>
        const int
            SFVS_SELECT_NONE = 0,
            SFVS_SELECT_ALLITEMS = 1,
            SFVS_SELECT_INVERT = 2;

        /// <summary>
        /// Commands not listed, and the explicitly listed Rename and dynamic content modes, do
        /// nothing.
        /// </summary>
        public static void Invoke(ExplorerMenuCommand command, ExtraView view) {
            switch (command) {
                case ExplorerMenuCommand.SelectAll:
                    (view.ShellView as ComTypes.IShellFolderView)?.Select(SFVS_SELECT_ALLITEMS);
                    break;
                case ExplorerMenuCommand.InvertSelection:
                    (view.ShellView as ComTypes.IShellFolderView)?.Select(SFVS_SELECT_INVERT);
                    break;
                case ExplorerMenuCommand.Copy:
                    // The boolean argument selects copy (false) or cut (true); the sound plays
                    // only when the clipboard was filled.
                    if (ShellMethods.SetClipboardFileDropPaths(view.ShellView, false, view.ExplorerHandle)) {
                        FileOperationSound.Play(OperationSound.Copy);
                    }
                    break;
                case ExplorerMenuCommand.Cut:
                    if (ShellMethods.SetClipboardFileDropPaths(view.ShellView, true, view.ExplorerHandle)) {
                        // The cut effect is applied only after the clipboard was successfully
                        // filled.
                        view.ShellView.SetCutEffect();
                        FileOperationSound.Play(OperationSound.Cut);
                    }
                    break;
                case ExplorerMenuCommand.Paste: {
                        // Paste runs only when the clipboard holds a file drop list; the sound
                        // plays before pasting starts, and the target item is disposed afterwards.
                        if (ShellMethods.ClipboardContainsFileDropList()) {
                            using (var sh = view.ShellItem) {
                                FileOperationSound.Play(OperationSound.Paste);
                                sh.PasteInto();
                            }
                        }
                        break;
                    }
                case ExplorerMenuCommand.PasteShortcut: {
                        if (ShellMethods.ClipboardContainsFileDropList()) {
                            using (var sh = view.ShellItem) {
                                FileOperationSound.Play(OperationSound.Paste);
                                ShellFileOperation.PasteShortcutsTo(sh);
                            }
                        }
                        break;
                    }
                case ExplorerMenuCommand.Delete: {
                        var psia = view.ShellView.GetSelectionArray();
                        if (psia != null
                                && ShellFileOperation.Delete(psia, view.ExplorerHandle, Control.ModifierKeys.HasFlag(Keys.Shift) ? FileOperationOptions.PermanentlyDelete : 0)) {
                            FileOperationSound.Play(OperationSound.Delete);
                        }
                    }
                    break;
                case ExplorerMenuCommand.Properties: {
                        var psia = view.ShellView.GetSelectionArray();
                        if (psia != null) {
                            ShellMethods.ShowProperties(psia, view.ExplorerHandle);
                        }
                    }
                    break;
                case ExplorerMenuCommand.CreateShortcut:
                    ShellMethods.CreateShortcutFromSelection(view.ShellView);
                    break;
                case ExplorerMenuCommand.CopyToFolder:
                    CopyTo(view);
                    break;
                case ExplorerMenuCommand.MoveToFolder:
                    CopyTo(view, false);
                    break;
                case ExplorerMenuCommand.Details:
                    view.ExactViewMode = QFolderViewMode.Details;
                    break;
                case ExplorerMenuCommand.Tiles:
                    view.ExactViewMode = QFolderViewMode.Tile;
                    break;
                case ExplorerMenuCommand.ExtraLargeIcon:
                    view.ExactViewMode = QFolderViewMode.ExtraLargeIcon;
                    break;
                case ExplorerMenuCommand.Icon:
                    view.ExactViewMode = QFolderViewMode.Icon;
                    break;
                case ExplorerMenuCommand.LargeIcon:
                    view.ExactViewMode = QFolderViewMode.LargeIcon;
                    break;
                case ExplorerMenuCommand.SmallIcon:
                    view.ExactViewMode = QFolderViewMode.SmallIcon;
                    break;
                case ExplorerMenuCommand.List:
                    view.ExactViewMode = QFolderViewMode.List;
                    break;
                case ExplorerMenuCommand.Contents:
                    view.ExactViewMode = QFolderViewMode.Content;
                    break;
                case ExplorerMenuCommand.Refresh1:
                // Both refresh command ids map to the same refresh.
                case ExplorerMenuCommand.Refresh2:
                    view.Refresh();
                    break;
                case ExplorerMenuCommand.Undo:
                case ExplorerMenuCommand.Redo:
                    // The enum value itself is sent as the WM_COMMAND identifier, so these values
                    // must match the view window's own command ids.
                    PInvoke.SendMessage(
                        view.ShellViewHandle,
                        (uint)WM.COMMAND,
                        (IntPtr)(int)command,
                        IntPtr.Zero
                    );
                    break;
                case ExplorerMenuCommand.Rename:
                case ExplorerMenuCommand.DynamicContentViewMode_FIRST + 0:
                case ExplorerMenuCommand.DynamicContentViewMode_FIRST + 1:
                case ExplorerMenuCommand.DynamicContentViewMode_FIRST + 2:
                case ExplorerMenuCommand.DynamicContentViewMode_FIRST + 3:
                case ExplorerMenuCommand.DynamicContentViewMode_LAST:
                    break;
            }
        }

        /// <summary>
        /// Beeps when there is no selection array, when the count query fails, or when nothing is
        /// selected. With exactly one item, its display name seeds the dialog; with several, for
        /// example 3, the dialog gets an empty name and count 3. A dialog result that is not
        /// Available (for example when cancelled) copies nothing and does not beep. The early
        /// return skips the beep, and the finally block releases the array on every path.
        /// </summary>
        private static void CopyTo(ExtraView view, bool fCopy = true) {
            var psia = view.ShellView.GetSelectionArray();
            try {
                if (psia != null && psia.GetCount(out int count) == (int)HRESULT.S_OK) {
                    string name = string.Empty;
                    if (count > 0) {
                        if (count == 1) {
                            IShellItem ppsi = null;
                            if (MCR.SUCCEEDED(psia.GetItemAt(0, out ppsi))) {
                                using (var si = new ShellItem(ppsi, true)) {
                                    name = si.DisplayName;
                                }
                            }
                        }
                        using (var target = new ShellItem(ShellUtils.OpenCopyToDialog(name, count, fCopy, view.ExplorerHandle), true)) {
                            if (target.Available) {
                                ShellFileOperation.Copy(
                                    psia,
                                    target,
                                    new ShellFileOperationArgs(
                                        fCopy,
                                        ShellFileOperation.DefaultPostOperationsCallback
                                    )
                                );
                            }
                            return;
                        }
                    }
                    SystemSounds.Beep.Play2();
                }
                else {
                    SystemSounds.Beep.Play2();
                }
            }
            finally {
                if (psia != null) {
                    Marshal.ReleaseComObject(psia);
                }
            }
        }
    }
}
