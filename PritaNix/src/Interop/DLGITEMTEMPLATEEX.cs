namespace PritaNix.Interop {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The fixed head of a control in an extended dialog template.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct DLGITEMTEMPLATEEX {
        public uint helpID;
        public uint exStyle;
        public uint style;
        public short x;
        public short y;
        public short cx;
        public short cy;
        public uint id;
    }
}
