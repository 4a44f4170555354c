using System;
using Microsoft.Win32;

namespace PritaNix {
    /// <summary>
    /// Access to the per-user root (HKCU\Software\Zenrabex\EvbeTec) and its values.
    /// This file is also compiled into 005 ViewColorSetter: it holds no member that needs another
    /// 002 class beyond REGNAME.
    /// </summary>
    internal static class RegistryUtil {
        public static RegistryKey OpenUserRoot(bool writable) {
            return OpenUserRoot(null, writable, writable);
        }

        /// <summary>
        /// Opens a key under the per-user root. With create, a missing key is created; otherwise
        /// null is returned when it is missing.
        /// </summary>
        public static RegistryKey OpenUserRoot(string subKey, bool writable, bool create = false) {
            string name = String.IsNullOrEmpty(subKey) ? REGNAME.KEY_USERROOT : REGNAME.KEY_USERROOT + @"\" + subKey;
            if(create) {
                return Registry.CurrentUser.CreateSubKey(name);
            }
            return Registry.CurrentUser.OpenSubKey(name, writable);
        }

        /// <summary>
        /// Returns the value when it exists and is of type T; otherwise defaultValue.
        /// </summary>
        public static T GetValueSafe<T>(RegistryKey key, string valueName, T defaultValue) {
            if(key != null) {
                try {
                    object obj = key.GetValue(valueName, defaultValue);
                    if(obj is T) {
                        return (T)obj;
                    }
                }
                catch {
                }
            }
            return defaultValue;
        }
    }
}
