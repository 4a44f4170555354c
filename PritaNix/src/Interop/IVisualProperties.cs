/*
 * Binds the visual properties interface: a watermark bitmap with its flags, and colors set per
 * flag as COLORREF values.
 */
namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("E693CF68-D967-4112-8763-99172AEE5E5A")]
    internal interface IVisualProperties {
        [PreserveSig]
        int SetWatermark(IntPtr hbmp, int vpwf);

        [PreserveSig]
        int SetColor(VPCOLORFLAGS vpcf, int cr);
    }
}
