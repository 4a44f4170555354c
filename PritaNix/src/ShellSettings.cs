using System;
using Microsoft.Win32;

namespace PritaNix {
    /// <summary>
    /// Windows' own settings that the options and scripts change: the menu delay and the
    /// folder options for hidden and protected system files (Explorer's Advanced key).
    /// </summary>
    internal static class ShellSettings {
        private const string KEY_DESKTOP = @"Control Panel\Desktop";
        private const string KEY_ADVANCED = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced";

        /// <summary>
        /// Milliseconds before a sub-menu opens (400 when not set).
        /// </summary>
        public static int MenuShowDelay {
            get {
                using(RegistryKey rk = Registry.CurrentUser.OpenSubKey(KEY_DESKTOP)) {
                    return int.TryParse(rk?.GetValue("MenuShowDelay") as string, out int delay) ? delay : 400;
                }
            }
            set {
                using(RegistryKey rk = Registry.CurrentUser.CreateSubKey(KEY_DESKTOP)) {
                    rk.SetValue("MenuShowDelay", value.ToString());
                }
            }
        }

        /// <summary>
        /// True when every option of the flags is on.
        /// </summary>
        public static bool GetFolderOptions(FolderOptionValues flags) {
            return (Read() & flags) == flags;
        }

        /// <summary>
        /// Turns the options within mask on or off as value has them; the shell is told to
        /// refresh.
        /// </summary>
        public static void SetFolderOptions(FolderOptionValues value, FolderOptionValues mask) {
            FolderOptionValues options = (Read() & ~mask) | (value & mask);
            using(RegistryKey rk = Registry.CurrentUser.CreateSubKey(KEY_ADVANCED)) {
                rk.SetValue("Hidden", options.HasFlag(FolderOptionValues.ShowHidden) ? 1 : 2, RegistryValueKind.DWord);
                rk.SetValue("ShowSuperHidden", options.HasFlag(FolderOptionValues.ShowSuperHidden) ? 1 : 0, RegistryValueKind.DWord);
            }
            ShellCleaner.NotifyShell();
        }

        private static FolderOptionValues Read() {
            using(RegistryKey rk = Registry.CurrentUser.OpenSubKey(KEY_ADVANCED)) {
                var options = FolderOptionValues.None;
                if(RegistryUtil.GetValueSafe(rk, "Hidden", 2) == 1) {
                    options |= FolderOptionValues.ShowHidden;
                    if(RegistryUtil.GetValueSafe(rk, "ShowSuperHidden", 0) == 1) {
                        options |= FolderOptionValues.ShowSuperHidden;
                    }
                }
                return options;
            }
        }
    }
}
