using System;
using System.Globalization;
using Microsoft.Win32;

namespace PritaNix {
    /// <summary>
    /// Reads settings from a registry key. A missing key, a missing value or a value that does
    /// not convert to the asked type gives the default.
    /// </summary>
    internal sealed class PersistenceReader {
        private readonly RegistryKey key;

        public PersistenceReader(RegistryKey key) {
            this.key = key;
        }

        /// <summary>
        /// Numbers stored as text (sizes, ratios, volume) are parsed with the invariant culture.
        /// </summary>
        public T Read<T>(string name, T defaultValue) {
            object obj = key?.GetValue(name);
            if(obj is T) {
                return (T)obj;
            }
            try {
                if(obj != null && !(obj is byte[]) && !(obj is string[])) {
                    return (T)Convert.ChangeType(obj, typeof(T), CultureInfo.InvariantCulture);
                }
            }
            catch(FormatException) {
            }
            catch(InvalidCastException) {
            }
            catch(OverflowException) {
            }
            return defaultValue;
        }

        /// <summary>
        /// The inverse of PersistenceWriter.ByteArrayToString; null or empty text gives null.
        /// </summary>
        public static byte[] ParseByteArray(string str) {
            if(string.IsNullOrEmpty(str)) {
                return null;
            }
            var bytes = new byte[str.Length / 2];
            for(int i = 0; i < bytes.Length; i++) {
                bytes[i] = byte.Parse(str.Substring(i * 2, 2), NumberStyles.HexNumber);
            }
            return bytes;
        }
    }
}
