/*
 * Binds the thumbnail cache interface: GetThumbnail takes the wanted size in pixels and fills a
 * shared bitmap, output flags and a cache id.
 */
namespace PritaNix.Interop {
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("F676C15D-596A-4CE2-8234-33996F445DB1")]
    internal interface IThumbnailCache {
        [PreserveSig]
        int GetThumbnail(IShellItem pShellItem, uint cxyRequestedThumbSize, uint flags, out ISharedBitmap ppvThumb, ref uint pOutFlags, ref WTS_THUMBNAILID pThumbnailID);
    }
}
