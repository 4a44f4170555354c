/*
 * Sequential native record: an unsigned type tag, then a union payload.
 */
using System.Runtime.InteropServices;

namespace PritaNix.Interop {
    [StructLayout(LayoutKind.Sequential)]
    internal struct INPUT
    {
        public uint type;
        public InputUnion Union;
    }
}
