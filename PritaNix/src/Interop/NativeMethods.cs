namespace PritaNix.Interop {
    /// <summary>
    /// Custom draw results and window styles. PritaNix.NativeMethods is the same class under its
    /// other name.
    /// </summary>
    internal abstract class NativeMethods {
        public const int S_OK = 0;
        public const int CDRF_DODEFAULT = 0x0;
        public const int CDRF_NEWFONT = 0x2;
        public const int CDRF_NOTIFYPOSTPAINT = 0x10;
        public const int CDRF_NOTIFYITEMDRAW = 0x20;
        public const int CDRF_NOTIFYSUBITEMDRAW = 0x20;

        public enum WindowStylesEx : uint {
            WS_EX_LAYOUTRTL = 0x00400000,
        }
    }
}

namespace PritaNix {
    internal abstract class NativeMethods : Interop.NativeMethods {
    }
}
