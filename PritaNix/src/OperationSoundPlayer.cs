/*
 * Plays feedback sounds for copy, cut, paste and delete, plus a navigation sound, and is also
 * reachable through the global alias FileOperationSound. Initialize loads wave file paths from
 * persisted settings into static properties, and Play picks the path for an operation only when
 * its config switch is on. TryPlaySound maps a keyboard shortcut to an operation, checks the
 * focused view's selection, and plays the matching sound; for delete it also performs the deletion
 * itself. Flags for the Win32 PlaySound call are built by makeFlags.
 */
global using FileOperationSound = PritaNix.OperationSoundPlayer;
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    internal static class OperationSoundPlayer {
        /// <summary>
        /// Each path falls back to an empty string when its key is absent, which Play treats as no
        /// sound.
        /// </summary>
        public static void Initialize(PersistenceReader pr) {
            CopySoundPath = pr.Read("WavePath_Copy", string.Empty);
            CutSoundPath = pr.Read("WavePath_Cut", string.Empty);
            PasteSoundPath = pr.Read("WavePath_Paste", string.Empty);
            DeleteSoundPath = pr.Read("WavePath_Delete", string.Empty);
            FinishSoundPath = pr.Read("WavePath_Finish", string.Empty);
        }

        public static string CopySoundPath { get; set; }
        public static string CutSoundPath { get; set; }
        public static string PasteSoundPath { get; set; }
        public static string DeleteSoundPath { get; set; }
        public static string FinishSoundPath { get; set; }

        /// <summary>
        /// With fNeedIntit set, config and the sound paths are reloaded from the user registry root
        /// first, so the paths are filled even if Initialize has not run.
        /// </summary>
        public static void Play(OperationSound sound, bool fSync = false, bool fNeedIntit = false) {
            if(fNeedIntit) {
                Config.Initialize(false);
                using(RegistryKey rkRoot = RegistryUtil.OpenUserRoot(false)) {
                    Initialize(new PersistenceReader(rkRoot));
                }
            }
            
            string strPath = null;
            // A sound outside the four handled cases, or a disabled switch, leaves strPath null so
            // nothing plays.
            switch(sound) {
                case OperationSound.Copy:
                    if(Config.Bool(Scts.PlaySoundOnCopy)) {
                        strPath = CopySoundPath;
                    }
                    break;
                case OperationSound.Cut:
                    if(Config.Bool(Scts.PlaySoundOnCut)) {
                        strPath = CutSoundPath;
                    }
                    break;
                case OperationSound.Paste:
                    if(Config.Bool(Scts.PlaySoundOnPaste)) {
                        strPath = PasteSoundPath;
                    }
                    break;
                case OperationSound.Delete:
                    if(Config.Bool(Scts.PlaySoundOnDelete)) {
                        strPath = DeleteSoundPath;
                    }
                    break;
            }
            if(!string.IsNullOrEmpty(strPath)) {
                SND flags;
                // If reading the app-volume setting throws, the flags fall back to system volume;
                // in both branches NODEFAULT is left out, so a default sound plays if the file
                // can't.
                try {
                    flags = makeFlags(fSync, Config.Bool(Scts.PlaySoundsInAppVolume), true);
                }
                catch {
                    flags = makeFlags(fSync, false, true);
                }
                PInvoke.PlaySound(strPath, IntPtr.Zero, flags);
            }
        }

        /// <summary>
        /// Plays any file without checking config: makeFlags omits SYSTEM and adds NODEFAULT, so a
        /// missing file plays no fallback sound.
        /// </summary>
        public static void Play(string path, bool fSync = false) {
            PInvoke.PlaySound(path, IntPtr.Zero, makeFlags(fSync, true, false));
        }

        /// <summary>
        /// Returns true only when Delete or Shift+Delete was carried out here and succeeded, so the
        /// caller knows the key was handled; copy, cut and paste only play a sound and return
        /// false, and any exception is swallowed into false.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool TryPlaySound(Keys keys, IShellBrowser shellBrowser, byte[] idlTarget, IntPtr hwndListView, bool fVistaLayout = false) {
            try {
                // The selected items must share this capability for a sound to play; copy keeps
                // CANCOPY, while cut and delete replace it below.
                SFGAO attributeFilter = SFGAO.CANCOPY;
                switch(keys) {
                    case (Keys.C | Keys.Control):
                        if(!Config.Bool(Scts.PlaySoundOnCopy)) {
                            return false;
                        }
                        break;
                    case (Keys.X | Keys.Control):
                        if(!Config.Bool(Scts.PlaySoundOnCut)) {
                            return false;
                        }
                        attributeFilter = SFGAO.CANMOVE;
                        break;
                    case (Keys.V | Keys.Control):
                        if(!Config.Bool(Scts.PlaySoundOnPaste)) {
                            return false;
                        }
                        // Paste sounds only when the list view has focus outside a menu loop, the
                        // target folder is available and not read-only, and the clipboard holds a
                        // file drop list; this branch always returns false.
                        if(!MenuUtility.InMenuLoop && hwndListView == PInvoke.GetFocus()) {
                            using(var shItem = new ShellItem(idlTarget, false)) {
                                if(shItem.Available && !shItem.IsReadOnly && ShellMethods.ClipboardContainsFileDropList(true, true)) {
                                    OperationSoundPlayer.Play(OperationSound.Paste);
                                }
                            }
                        }
                        return false;
                    case Keys.Delete:
                    case (Keys.Delete | Keys.Shift):
                        if(!Config.Bool(Scts.PlaySoundOnDelete)) {
                            return false;
                        }
                        attributeFilter = SFGAO.CANDELETE;
                        break;
                    default:
                        return false;
                }

                // Same focus and menu-loop check as paste: keys pressed elsewhere play nothing.
                if(!MenuUtility.InMenuLoop && hwndListView == PInvoke.GetFocus()) {
                    IShellView view = null;
                    IShellItemArray selection = null;
                    try {
                        if(shellBrowser.QueryActiveShellView(out view) == 0) {
                            IFolderView folderView = view as IFolderView;
                            if(folderView != null && folderView.GetShellItemArray(SVGIO.SELECTION, out selection) == 0) {
                                SFGAO attributes;
                                // With AND the result is the attributes common to every selected
                                // item; any non-zero HRESULT ends here with no sound.
                                if(selection.GetAttributes(SIATTRIBFLAGS.AND, attributeFilter, out attributes) != 0) {
                                    return false;
                                }
                                switch(keys) {
                                    case (Keys.C | Keys.Control):
                                        OperationSoundPlayer.Play(OperationSound.Copy);
                                        break;
                                    case (Keys.X | Keys.Control):
                                        OperationSoundPlayer.Play(OperationSound.Cut);
                                        break;
                                    case Keys.Delete:
                                    case (Keys.Delete | Keys.Shift):
                                        // Shift+Delete deletes permanently and plain Delete
                                        // recycles; the sound plays and true is returned only if
                                        // the delete reports success.
                                        FileOperationOptions options = keys == (Keys.Delete | Keys.Shift)
                                            ? FileOperationOptions.PERMDELETE
                                            : FileOperationOptions.RECYCLE;
                                        if(ShellFileOperation.Delete(selection, hwndListView, options)) {
                                            OperationSoundPlayer.Play(OperationSound.Delete);
                                            // In the Vista layout the selection is reset to item 0
                                            // by selecting it with DESELECTOTHERS, then repeating
                                            // the call without SELECT.
                                            if(fVistaLayout) {
                                                folderView.SelectItem(0, SVSIF.SELECT | SVSIF.DESELECTOTHERS);
                                                folderView.SelectItem(0, SVSIF.DESELECTOTHERS);
                                            }
                                            return true;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    finally {
                        // Released in finally so both COM references are freed on every exit,
                        // including the early returns above.
                        if(selection != null) {
                            Marshal.ReleaseComObject(selection);
                        }
                        if(view != null) {
                            Marshal.ReleaseComObject(view);
                        }
                    }
                }
            }
            catch {
            }

            return false;
        }

        /// <summary>
        /// Plays the "Navigating" system event sound by alias, asynchronously at system volume,
        /// with no default sound if the alias is not set.
        /// </summary>
        public static void PlayNavSound() {
            PInvoke.PlaySound("Navigating", IntPtr.Zero, SND.ASYNC | SND.NODEFAULT | SND.ALIAS | SND.APPLICATION | SND.SYSTEM);
        }

        /// <summary>
        /// Starts from FILENAME and adds ASYNC unless synchronous, SYSTEM unless app volume is
        /// wanted, and NODEFAULT unless a default sound should play on failure; for example
        /// makeFlags(false, true, true) gives FILENAME | ASYNC.
        /// </summary>
        private static SND makeFlags(bool fSync = false, bool fAppVolume = false, bool fDefaultOnFail = false) {
            SND flags = SND.FILENAME;
            if(!fSync) {
                flags |= SND.ASYNC;
            }
            if(!fAppVolume) {
                flags |= SND.SYSTEM;
            }
            if(!fDefaultOnFail) {
                flags |= SND.NODEFAULT;
            }
            return flags;
        }
    }
}
