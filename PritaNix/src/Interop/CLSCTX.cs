namespace PritaNix.Interop {
    using System;

    /// <summary>
    /// The execution contexts CoCreateInstance may create an object in.
    /// </summary>
    [Flags]
    internal enum CLSCTX {
        INPROC_SERVER = 0x1,
        INPROC_HANDLER = 0x2,
        LOCAL_SERVER = 0x4,
        REMOTE_SERVER = 0x10
    }
}
