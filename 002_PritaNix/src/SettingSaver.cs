using Microsoft.Win32;

namespace PritaNix {
    /// <summary>
    /// Where and how often the settings are exported by themselves (the Miscs page), kept in the
    /// per-user root.
    /// </summary>
    internal static class SettingSaver {
        public static string DirectoryPath {
            get {
                using(RegistryKey rk = RegistryUtil.OpenUserRoot(false)) {
                    return RegistryUtil.GetValueSafe(rk, REGNAME.VAL_EXPORTDIR, string.Empty);
                }
            }
            set {
                using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                    rk.SetValue(REGNAME.VAL_EXPORTDIR, value ?? string.Empty);
                }
            }
        }

        /// <summary>
        /// Days between two exports; 7 unless set.
        /// </summary>
        public static int IntervalDay {
            get {
                using(RegistryKey rk = RegistryUtil.OpenUserRoot(false)) {
                    return RegistryUtil.GetValueSafe(rk, REGNAME.VAL_EXPORTINT, 7);
                }
            }
            set {
                using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                    rk.SetValue(REGNAME.VAL_EXPORTINT, value);
                }
            }
        }
    }
}
