using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Clears what Windows remembers: the icon cache, the folders' saved view states and the
    /// history lists (MRUs).
    /// </summary>
    internal static class ShellCleaner {
        private const string KEY_EXPLORER = @"Software\Microsoft\Windows\CurrentVersion\Explorer\";
        private const string KEY_SHELL = @"Software\Classes\Local Settings\Software\Microsoft\Windows\Shell\";

        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(int wEventId, int uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// Tells the shell its associations changed, so it rebuilds the icons it shows.
        /// </summary>
        public static void NotifyShell() {
            SHChangeNotify((int)SHCNE.ASSOCCHANGED, 0, IntPtr.Zero, IntPtr.Zero);
        }

        public static void ClearIconCache() {
            NotifyShell();
        }

        /// <summary>
        /// The views' saved states (BagMRU and Bags); folders open with the defaults again.
        /// </summary>
        public static void ClearFolderStates() {
            Registry.CurrentUser.DeleteSubKeyTree(KEY_SHELL + "BagMRU", false);
            Registry.CurrentUser.DeleteSubKeyTree(KEY_SHELL + "Bags", false);
        }

        public static void DeleteMRU(ShellMRU mru) {
            switch(mru) {
                case ShellMRU.Run:
                    Registry.CurrentUser.DeleteSubKeyTree(KEY_EXPLORER + "RunMRU", false);
                    break;
                case ShellMRU.TypedPath:
                    Registry.CurrentUser.DeleteSubKeyTree(KEY_EXPLORER + "TypedPaths", false);
                    break;
                case ShellMRU.SearchBar:
                    Registry.CurrentUser.DeleteSubKeyTree(KEY_EXPLORER + "WordWheelQuery", false);
                    break;
                case ShellMRU.StartMenuRecentItems:
                    Registry.CurrentUser.DeleteSubKeyTree(KEY_EXPLORER + "RecentDocs", false);
                    break;
                case ShellMRU.StartMenuRecentPrograms:
                    using(RegistryKey rk = Registry.CurrentUser.OpenSubKey(KEY_EXPLORER + "UserAssist", true)) {
                        if(rk != null) {
                            foreach(string name in rk.GetSubKeyNames()) {
                                rk.DeleteSubKeyTree(name + @"\Count", false);
                            }
                        }
                    }
                    break;
            }
            NotifyShell();
        }
    }
}
