using System.Runtime.InteropServices;

namespace PritaNix {
    /// <summary>
    /// The head of a WM_COPYDATA buffer that InterProcessCommunication.SendSerializedData sends:
    /// the message and its three options, followed by the serialized array.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct InterProcComHeader {
        public int Message;
        public int Option1;
        public int Option2;
        public int Option3;
    }
}
