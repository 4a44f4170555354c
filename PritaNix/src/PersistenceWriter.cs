using System;
using System.Globalization;
using System.Text;
using Microsoft.Win32;

namespace PritaNix {
    /// <summary>
    /// Writes settings to a registry key: numbers as DWORDs, text as strings, byte arrays as
    /// binary. Floating-point numbers go as invariant text and null deletes the value.
    /// </summary>
    internal sealed class PersistenceWriter {
        private readonly RegistryKey key;

        public PersistenceWriter(RegistryKey key) {
            this.key = key;
        }

        public void Write(string name, object value) {
            if(value == null) {
                key.DeleteValue(name, false);
            }
            else if(value is float || value is double) {
                key.SetValue(name, ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
            }
            else {
                key.SetValue(name, value);
            }
        }

        /// <summary>
        /// Two upper-case hex digits per byte; null gives an empty string.
        /// </summary>
        public static string ByteArrayToString(byte[] bytes) {
            var sb = new StringBuilder();
            if(bytes != null) {
                foreach(byte b in bytes) {
                    sb.Append(b.ToString("X2"));
                }
            }
            return sb.ToString();
        }
    }
}
