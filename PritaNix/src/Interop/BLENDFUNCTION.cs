/*
 * Mirrors the Win32 BLENDFUNCTION: four bytes in native order.
 */
namespace PritaNix.Interop {
    internal struct BLENDFUNCTION {
        public byte BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public byte AlphaFormat;
    }
}
