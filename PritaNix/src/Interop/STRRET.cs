namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    internal struct STRRET {
        public uint uType;
        public STRRET_UNION data;
    }

    /// <summary>
    /// pOleStr, uOffset or cStr[MAX_PATH], as uType tells.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 260)]
    internal struct STRRET_UNION {
        [FieldOffset(0)]
        public IntPtr pOleStr;
        [FieldOffset(0)]
        public uint uOffset;
    }
}
