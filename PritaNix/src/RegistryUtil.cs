using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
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
            /// <summary>
        /// Opens a key under the per-user root, creating what is missing; null opens the root.
        /// </summary>
        public static RegistryKey CreateUserRoot(string subKey) {
            return OpenUserRoot(subKey, true, true);
        }

        /// <summary>
        /// The install key of the machine (HKLM\Software\Zenrabex\EvbeTec), read only; null when
        /// it is missing.
        /// </summary>
        public static RegistryKey OpenLocalMachine() {
            return Registry.LocalMachine.OpenSubKey(REGNAME.KEY_USERROOT, false);
        }

        /// <summary>
        /// A window handle is kept as a QWORD; a DWORD from a 32-bit writer is read as well.
        /// </summary>
        public static IntPtr ReadPtr(string valueName, RegistryKey key) {
            object obj = key?.GetValue(valueName);
            if(obj is long) {
                return (IntPtr)(long)obj;
            }
            return obj is int ? (IntPtr)(int)obj : IntPtr.Zero;
        }

        public static void WritePtr(string valueName, RegistryKey key, IntPtr ptr) {
            key?.SetValue(valueName, (long)ptr, RegistryValueKind.QWord);
        }

        public static int GetInt32(RegistryKey key, string valueName, int defaultValue) {
            return GetValueSafe(key, valueName, defaultValue);
        }

        /// <summary>
        /// Four bytes per value, little endian; null gives null and a tail shorter than four bytes
        /// is dropped.
        /// </summary>
        public static int[] ByteToInt32(byte[] bytes) {
            if(bytes == null) {
                return null;
            }
            var ints = new int[bytes.Length / 4];
            Buffer.BlockCopy(bytes, 0, ints, 0, ints.Length * 4);
            return ints;
        }

        public static byte[] Int32ToByte(int[] ints) {
            if(ints == null) {
                return null;
            }
            var bytes = new byte[ints.Length * 4];
            Buffer.BlockCopy(ints, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        public static byte[] BooleanToByte(bool[] values) {
            return values?.Select(f => f ? (byte)1 : (byte)0).ToArray();
        }

        /// <summary>
        /// Returns count flags; bytes missing from a short array read as false.
        /// </summary>
        public static bool[] ByteToBoolean(byte[] bytes, int count) {
            var values = new bool[count];
            for(int i = 0; bytes != null && i < count && i < bytes.Length; i++) {
                values[i] = bytes[i] != 0;
            }
            return values;
        }

        /// <summary>
        /// Stores the array as one binary value.
        /// </summary>
        public static void Serialize<T>(T[] values, string valueName, RegistryKey key) {
            using(var ms = new MemoryStream()) {
                new BinaryFormatter().Serialize(ms, values);
                key.SetValue(valueName, ms.ToArray(), RegistryValueKind.Binary);
            }
        }

        /// <summary>
        /// Deletes subKeyPath under root, then each parent of it, up to root, that is left with no
        /// subkey and no value.
        /// </summary>
        public static void DeleteSubkeyIfNoSiblings(RegistryKey root, string subKeyPath) {
            root.DeleteSubKeyTree(subKeyPath, false);
            for(int i = subKeyPath.LastIndexOf('\\'); i > 0; i = subKeyPath.LastIndexOf('\\')) {
                subKeyPath = subKeyPath.Substring(0, i);
                using(RegistryKey parent = root.OpenSubKey(subKeyPath)) {
                    if(parent != null && (parent.SubKeyCount > 0 || parent.ValueCount > 0)) {
                        return;
                    }
                }
                root.DeleteSubKey(subKeyPath, false);
            }
        }

        /// <summary>
        /// Calls action for every user hive loaded under HKEY_USERS (the *_Classes hives are
        /// skipped). With noEnumSubtree the action gets the hive itself; otherwise it gets that
        /// user's root of this program, and users without one are skipped.
        /// </summary>
        public static void ForEachUsers(Action<RegistryKey> action, bool noEnumSubtree = false) {
            foreach(string sid in Registry.Users.GetSubKeyNames()) {
                if(sid.EndsWith("_Classes", StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }
                try {
                    using(RegistryKey rk = Registry.Users.OpenSubKey(noEnumSubtree ? sid : sid + @"\" + REGNAME.KEY_USERROOT, true)) {
                        if(rk != null) {
                            action(rk);
                        }
                    }
                }
                catch(UnauthorizedAccessException) {
                }
                catch(System.Security.SecurityException) {
                }
            }
        }

        /// <summary>
        /// Writes the key under HKEY_CURRENT_USER and all its subkeys to path as a registry
        /// editor file (version 5.00, UTF-16).
        /// </summary>
        public static void Export(string keyPath, string path) {
            var sb = new StringBuilder("Windows Registry Editor Version 5.00\r\n");
            using(RegistryKey rk = Registry.CurrentUser.OpenSubKey(keyPath)) {
                if(rk != null) {
                    ExportKey(rk, @"HKEY_CURRENT_USER\" + keyPath, sb);
                }
            }
            File.WriteAllText(path, sb.ToString(), Encoding.Unicode);
        }

        private static void ExportKey(RegistryKey rk, string name, StringBuilder sb) {
            sb.Append("\r\n[").Append(name).Append("]\r\n");
            foreach(string valueName in rk.GetValueNames()) {
                sb.Append(valueName.Length == 0 ? "@" : "\"" + Escape(valueName) + "\"").Append('=');
                object value = rk.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                RegistryValueKind kind = rk.GetValueKind(valueName);
                byte[] bytes;
                switch(kind) {
                    case RegistryValueKind.String:
                        sb.Append('"').Append(Escape((string)value)).Append("\"\r\n");
                        continue;
                    case RegistryValueKind.DWord:
                        sb.Append("dword:").Append(((int)value).ToString("x8")).Append("\r\n");
                        continue;
                    case RegistryValueKind.QWord:
                        bytes = BitConverter.GetBytes((long)value);
                        break;
                    case RegistryValueKind.ExpandString:
                        bytes = Encoding.Unicode.GetBytes((string)value + "\0");
                        break;
                    case RegistryValueKind.MultiString:
                        bytes = Encoding.Unicode.GetBytes(string.Concat(((string[])value).Select(s => s + "\0")) + "\0");
                        break;
                    default:
                        bytes = value as byte[] ?? new byte[0];
                        break;
                }
                sb.Append(kind == RegistryValueKind.Binary ? "hex:" : "hex(" + ((int)kind).ToString("x") + "):")
                  .Append(string.Join(",", bytes.Select(b => b.ToString("x2")))).Append("\r\n");
            }
            foreach(string subKeyName in rk.GetSubKeyNames()) {
                using(RegistryKey sub = rk.OpenSubKey(subKeyName)) {
                    if(sub != null) {
                        ExportKey(sub, name + @"\" + subKeyName, sb);
                    }
                }
            }
        }

        private static string Escape(string s) {
            return s.Replace(@"\", @"\\").Replace("\"", "\\\"");
        }
    }
}
