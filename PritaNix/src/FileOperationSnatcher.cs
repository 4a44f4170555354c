/*
 * Intercepts copy, cut, paste and delete keystrokes in a shell view to play operation sounds, and
 * performs paste or delete itself when logging or creation-time copying needs it. A per-key config
 * check first drops keystrokes no enabled setting cares about and picks the attribute the
 * selection must share. Work happens only when the list view has focus outside a menu loop: paste
 * goes through the view's Paste, while the other keys query the selected shell items. It returns
 * true when it carried out the operation, and false to let default handling run, including after
 * any swallowed exception.
 */
using System;
using System.Security;
using System.Windows.Forms;

namespace PritaNix {
    static class FileOperationSnatcher {
        public static bool OnKeyDown(Keys keys, Interop.CustomViewBase view, OperationLogger.LogSite site = OperationLogger.LogSite.Unknown) {
            try {
                // CANCOPY stays in effect for Ctrl+C; Ctrl+V returns before the attribute query.
                Interop.SFGAO psfgaoItems = Interop.SFGAO.CANCOPY;
                switch(keys) {
                    case Keys.C | Keys.Control:
                    if(!Config.Bool(Scts.PlaySoundOnCopy)) {
                        return false;
                    }
                    break;
                    case Keys.X | Keys.Control:
                    if(!Config.Bool(Scts.PlaySoundOnCut)) {
                        return false;
                    }
                    psfgaoItems = Interop.SFGAO.CANMOVE;
                    break;
                    case Keys.V | Keys.Control:
                    // Paste continues if any one of the three settings is on.
                    if(!(Config.Bool(Scts.PlaySoundOnPaste) || Config.Bool(Scts.LogFileOperations) || Config.Bool(Scts.CopyCreationTime))) {
                        return false;
                    }
                    break;
                    case Keys.Delete:
                    case Keys.Delete | Keys.Shift:
                    // Creation-time copying has no part in delete, so only sound or logging let it
                    // through.
                    if(!Config.Bool(Scts.PlaySoundOnDelete) && !Config.Bool(Scts.LogFileOperations)) {
                        return false;
                    }
                    psfgaoItems = Interop.SFGAO.CANDELETE;
                    break;
                    default:
                    return false;
                }
                // Keystrokes aimed elsewhere, or arriving during a menu loop, fall through to
                // false.
                if(!MenuUtility.InMenuLoop && (view.ListViewHandle == Interop.PInvoke.GetFocus())) {
                    if(keys == (Keys.V | Keys.Control)) {
                        using(ShellItem currentItem = view.ShellItem) {
                            if(currentItem.Available && !currentItem.IsReadOnly && Interop.ShellMethods.ClipboardContainsFileDropList()) {
                                // Pasting through view.Paste passes the log site on, and returning
                                // true stops the default paste from running a second time.
                                if(Config.Bool(Scts.LogFileOperations) || Config.Bool(Scts.CopyCreationTime)) {
                                    if(Config.Bool(Scts.PlaySoundOnPaste)) {
                                        FileOperationSound.Play(OperationSound.Paste);
                                    }
                                    view.Paste(site);
                                    return true;
                                }
                                // Reaching here means only PlaySoundOnPaste is set, so the shell's
                                // own paste still runs after the sound.
                                FileOperationSound.Play(OperationSound.Paste);
                            }
                            return false;
                        }
                    }
                    Interop.IShellView shvw = view.ShellView;
                    {
                        Interop.IShellItemArray psiaInput = null;
                        try {
                            Interop.IFolderView ifv = shvw as Interop.IFolderView;
                            if(ifv != null && ifv.GetShellItemArray(Interop.SVGIO.SELECTION, out psiaInput) == 0) {
                                Interop.SFGAO attributes;
                                // A nonzero result from the attribute query ends handling without
                                // sound.
                                if(psiaInput.GetAttributes(Interop.SIATTRIBFLAGS.AND, psfgaoItems, out attributes) != 0) {
                                    return false;
                                }
                                switch(keys) {
                                    case (Keys.C | Keys.Control):
                                    FileOperationSound.Play(OperationSound.Copy);
                                    break;
                                    case (Keys.X | Keys.Control):
                                    FileOperationSound.Play(OperationSound.Cut);
                                    break;
                                    case Keys.Delete:
                                    case Keys.Delete | Keys.Shift:
                                    // Shift+Delete maps to option value 1 and plain Delete to 0.
                                    FileOperationOptions flags = (FileOperationOptions)(keys == (Keys.Delete | Keys.Shift) ? 1 : 0);
                                    // The delete runs here because logging alone can bring control
                                    // to this point, which is also why the sound is checked again.
                                    if(Interop.ShellFileOperation.Delete(psiaInput, view.ListViewHandle, flags, site)) {
                                        if(Config.Bool(Scts.PlaySoundOnDelete)) {
                                            FileOperationSound.Play(OperationSound.Delete);
                                        }

                                        if (view.VistaLayout) {
                                            // These two calls on item 0 reset the selection in the
                                            // Vista layout once the deleted items are gone.
                                            ifv.SelectItem(0, Interop.SVSIF.SELECT | Interop.SVSIF.DESELECTOTHERS);
                                            ifv.SelectItem(0, Interop.SVSIF.DESELECTOTHERS);
                                        }

                                        // True signals the delete is done, so the caller should
                                        // not pass the key on.
                                        return true;
                                    }
                                    break;
                                }
                            }
                        } finally {
                            // The selection array is always released, but the shell view only when
                            // the view reports that the caller must release it.
                            if(psiaInput != null) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(psiaInput);
                            }
                            if(shvw != null && view.ReleaseShellView) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(shvw);
                            }
                        }
                    }
                }
            } catch(Exception) {
            }
            return false;
        }
    }
}
