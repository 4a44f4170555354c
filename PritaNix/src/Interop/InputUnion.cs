namespace PritaNix.Interop {
    using System.Runtime.InteropServices;

    /// <summary>
    /// The union of INPUT: the mouse member is the largest and sets its size.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct InputUnion {
        [FieldOffset(0)]
        public MOUSEINPUT mi;
        [FieldOffset(0)]
        public KEYBDINPUT ki;
    }
}
