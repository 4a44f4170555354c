namespace PritaNix.Interop {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The fixed head of an extended dialog template; resources pack it on word boundaries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct DLGTEMPLATEEX {
        public ushort dlgVer;
        public ushort signature;
        public uint helpID;
        public uint exStyle;
        public uint style;
        public ushort cDlgItems;
        public short x;
        public short y;
        public short cx;
        public short cy;
    }
}
