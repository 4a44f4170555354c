namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// The variant type and the first two pointer-sized words of its value.
    /// </summary>
    internal struct PROPVARIANT {
        public ushort vt;
        public ushort wReserved1;
        public ushort wReserved2;
        public ushort wReserved3;
        public IntPtr p;
        public IntPtr p2;
    }
}
