/*
 * Moves data between windows with WM_COPYDATA and reads it back on the receiving side.
 * SendStringData sends a UTF-16 string with a caller-chosen number in dwData. SendSerializedData
 * writes an InterProcComHeader followed by either raw bytes or a BinaryFormatter image of the
 * array into one unmanaged block, and DeserializePtr splits such a block back into header and
 * array. Senders free their block after SendMessage returns, so the receiver must read or copy the
 * data while it handles the message. Deserialization goes through RestrictedBinder, which limits
 * which types the formatter may create.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using RestoreWindow;

namespace PritaNix.Interop {
    internal static class InterProcessCommunication {
        public static IntPtr SendStringData(IntPtr hwndDest, IntPtr hwndSource, string strMsg, int data) {
            if(string.IsNullOrEmpty(strMsg)) {
                // An empty or null string is sent as the literal text "null", so the receiver
                // always gets a non-empty string.
                strMsg = "null";
            }
            unsafe {
                COPYDATASTRUCT copyData;

                copyData.lpData = Marshal.StringToCoTaskMemUni(strMsg);
                // The byte count includes the terminating NUL: "abc" gives (3 + 1) * 2 = 8 bytes.
                copyData.cbData = (strMsg.Length + 1) * 2;
                copyData.dwData = (IntPtr)data;

                IntPtr result = PInvoke.SendMessage(hwndDest, WM.COPYDATA, (IntPtr*)hwndSource, &copyData);

                // SendMessage does not return until the receiver has handled the message, so the
                // block can be freed here.
                Marshal.FreeCoTaskMem(copyData.lpData);

                return result;
            }
        }

        public static IntPtr SendSerializedData<T>(IntPtr hwnd, IntPtr hwndSource, int message, T[] arr, int dataOpt1 = 0, int dataOpt2 = 0, int dataOpt3 = 0) {
            // A null array yields -1 without sending anything; the same value is returned when
            // serialization produces no bytes.
            if(arr == null)
                return new IntPtr(-1);
            // A byte array is sent as-is; any other element type is serialized with
            // BinaryFormatter.
            byte[] buf = arr as byte[];
            if(buf == null) {
                using(MemoryStream ms = new MemoryStream()) {
                    new BinaryFormatter().Serialize(ms, arr);
                    buf = ms.ToArray();
                }
            }
            if(buf == null || buf.Length == 0)
                return new IntPtr(-1);

            InterProcComHeader header = new InterProcComHeader {
                Message = message,
                Option1 = dataOpt1,
                Option2 = dataOpt2,
                Option3 = dataOpt3,
            };
            // The block holds the header at offset 0 followed by the payload, which is the layout
            // DeserializePtr expects.
            int headerSize = Marshal.SizeOf(header);
            IntPtr cbstr = Marshal.AllocCoTaskMem(headerSize + buf.Length);
            Marshal.StructureToPtr(header, cbstr, false);
            Marshal.Copy(buf, 0, cbstr + headerSize, buf.Length);
            unsafe {
                COPYDATASTRUCT copyData;
                copyData.lpData = cbstr;
                copyData.cbData = headerSize + buf.Length;
                copyData.dwData = MCR.MAKELPARAM(message, 0);

                IntPtr result = PInvoke.SendMessage(hwnd, WM.COPYDATA, (IntPtr*)hwndSource, &copyData);

                Marshal.FreeCoTaskMem(cbstr);

                return result;
            }
        }

        /// <summary>
        /// Returns null when the pointer is zero or size does not exceed the header size, leaving
        /// header at its default values; otherwise header holds the copied struct.
        /// </summary>
        public static T[] DeserializePtr<T>(IntPtr p, int size, out InterProcComHeader header) {
            header = new InterProcComHeader();
            int headerSize = Marshal.SizeOf(header);
            byte[] buf;
            if(p != IntPtr.Zero && size > headerSize) {
                header = PInvoke.PtrToStructure<InterProcComHeader>(p);
                buf = new byte[size - headerSize];
                Marshal.Copy(p + headerSize, buf, 0, size - headerSize);
                // Byte arrays are returned raw, matching the byte[] shortcut in
                // SendSerializedData.
                if(typeof(T) == typeof(byte)) {
                    return buf as T[];
                }
                using(MemoryStream ms = new MemoryStream(buf)) {
                    BinaryFormatter bf = new BinaryFormatter();
                    // The binder admits types from T's own assembly, so a payload is limited to
                    // that assembly plus the core-library types that IsAllowed accepts.
                    bf.Binder = new RestrictedBinder(typeof(T).Assembly);
                    return bf.Deserialize(ms) as T[];
                }
            }
            return null;
        }

        /// <summary>
        /// Messages that an extra view's verbs send its window's ExplorerManager: one ID list
        /// (raw bytes) or several, to open as tabs in the view given by Option2.
        /// </summary>
        public static class DataType {
            public const int aSingleTab = 3;
            public const int SeveralTabs = 4;
        }

        private sealed class RestrictedBinder : SerializationBinder {
            private readonly Assembly allowedAssembly;

            public RestrictedBinder(Assembly allowedAssembly) {
                this.allowedAssembly = allowedAssembly;
            }

            public override Type BindToType(string assemblyName, string typeName) {
                // Type.GetType with throwOnError false returns null for an unknown type; unknown
                // and rejected types both end in a SerializationException.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if(type == null || !IsAllowed(type)) {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type and delegates are refused. A closed generic
            /// passes only if every type argument passes and its definition is a core-library
            /// System.Collections.Generic type or clears the assembly checks below. For example,
            /// List&lt;int&gt; passes because int is a core value type and List&lt;&gt; lives in
            /// System.Collections.Generic, while object fails because it is a core reference type
            /// other than string.
            /// </summary>
            private bool IsAllowed(Type type) {
                if(type.IsArray) {
                    return IsAllowed(type.GetElementType());
                }
                if(typeof(Delegate).IsAssignableFrom(type)) {
                    return false;
                }
                if(type.IsGenericType && !type.IsGenericTypeDefinition) {
                    foreach(Type arg in type.GetGenericArguments()) {
                        if(!IsAllowed(arg)) {
                            return false;
                        }
                    }
                    type = type.GetGenericTypeDefinition();
                    if(type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic") {
                        return true;
                    }
                }
                if(type.Assembly == allowedAssembly) {
                    return true;
                }
                if(type.Assembly != typeof(object).Assembly) {
                    return false;
                }
                return type.IsValueType || type == typeof(string);
            }
        }
    }
}
