/*
 * Loads preview content for files: bitmaps from the shell thumbnail cache or a thumbnail provider,
 * images decoded from streams (including a picture embedded in FLAC files), icons, and text
 * decoded with a detected encoding. Image results are PreviewDataItem objects, scaled to fit
 * Config.PreviewMaxWidth and PreviewMaxHeight unless full size is requested. LoadShellThumbnail
 * and LoadIcon both go through CreateDataFromBitmap. Text is read from a file by LoadTextFile, or
 * from a shell stream item by LoadTextFileFromStream via CreateStreamOrBuffer, and both decode
 * through BufferToString. COM objects obtained along the way are released in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    internal static class PreviewProvider {
        /// <summary>
        /// Ordered from largest to smallest, so LoadIcon keeps the biggest size the icon provides
        /// exactly.
        /// </summary>
        private static readonly int[] iconSizeTable = {
            256, // IconThumbnail - 128 * 2
            128, // IconThumbnail - default
             96, // IconLarge
             48, // IconExtraLarge
             32, // IconLarge - 96 / 3
             24, // IconSmall - 48 / 2
             16, // IconSmall, IconList, and IconDetails
        };
        /// <summary>
        /// Upper limit for images read into memory. Larger streams are refused by
        /// LoadImageFromStream and CreateStreamOrBuffer.
        /// </summary>
        private const int MAX_FILESIZE = 128 * 1024 * 1024; // 128MiB
        /// <summary>
        /// The chunk size for image reads in CreateStreamOrBuffer, and the lower bound of
        /// TextReadSize.
        /// </summary>
        private const int MIN_TEXTREADSIZE_DETECTENCODING = 4096;
        /// <summary>
        /// The Exif thumbnail path is taken when either target side is below this. It also caps the
        /// cache request size when fMemCache is set.
        /// </summary>
        private const int THRESHOLD_BUILTIN_THUMBNAIL = 256;
        /// <summary>
        /// Base unit for MaxTextReadSize, and also the upper bound on requested thumbnail sizes.
        /// </summary>
        private const int DEFAULT_TEXTREADSIZE = 1024;
        /// <summary>
        /// Images with more pixels than 5120 * 3200 = 16,384,000 count as enormous. For example,
        /// 6000 x 4000 = 24,000,000 does.
        /// </summary>
        private const int ENORMOUS_IMAGE_WIDTH = 5120;
        private const int ENORMOUS_IMAGE_HEIGHT = 3200;
        private const int ENORMOUS_IMAGE_PIXELS = ENORMOUS_IMAGE_WIDTH * ENORMOUS_IMAGE_HEIGHT;

        /// <summary>
        /// Tries the local thumbnail cache first and, if that yields no bitmap, asks the parent
        /// shell folder for the item's IThumbnailProvider. Returns null when both fail or the item
        /// is unavailable. A returned item is marked as a thumbnail, with tooltip text from
        /// ShellMethods.GetShellInfoTipText.
        /// </summary>
        public static PreviewDataItem LoadShellThumbnail(string path, bool fullSize) {
            bool fMemCache = false;
            IThumbnailCache ipTC = null;
            ISharedBitmap ipSB = null;
            IShellFolder ipSF = null;
            object ium;
            try {
                using(ShellItem pitem = new ShellItem(path)) {
                    if(pitem.Available) {
                        var shitemInterface = pitem.ComObject;
                        if(shitemInterface != null && MCR.SUCCEEDED(PInvoke.CoCreateInstance(
                                COMGUIDS.CLSID_LocalThumbnailCache,
                                IntPtr.Zero,
                                CLSCTX.INPROC_SERVER,
                                COMGUIDS.IID_IThumbnailCache,
                                out ium))) {
                            ipTC = ium as IThumbnailCache;
                            if(ipTC != null) {
                                // The requested edge is the smaller of 1024 and the smaller
                                // preview limit; for example, limits of 800 x 600 request 600.
                                // fMemCache is set false above and never changed, so the next two
                                // lines keep this size and pass WTS_NONE.
                                uint cxyRequestedThumbSize = Math.Min((uint)DEFAULT_TEXTREADSIZE, (uint)Math.Min(Config.PreviewMaxWidth, Config.PreviewMaxHeight));
                                cxyRequestedThumbSize = (fMemCache ? Math.Min(THRESHOLD_BUILTIN_THUMBNAIL, cxyRequestedThumbSize) : cxyRequestedThumbSize);
                                var flags = (uint)(fMemCache ? WTS_FLAGS.WTS_EXTRACTDONOTCACHE : WTS_FLAGS.WTS_NONE);
                                uint uiThumbIdOutParam = 0U;
                                var thumbId = new WTS_THUMBNAILID();
                                if(ipTC.GetThumbnail(shitemInterface, cxyRequestedThumbSize, flags, out ipSB, ref uiThumbIdOutParam, ref thumbId) == MCR.S_OK) {
                                    if(ipSB != null) {
                                        IntPtr hbmp;
                                        // Detach hands the HBITMAP to this code.
                                        // CreateDataFromBitmap copies it into a managed Bitmap and
                                        // then deletes the handle.
                                        if(ipSB.Detach(out hbmp) == MCR.S_OK) {
                                            var data = CreateDataFromBitmap(path, hbmp, null, fullSize);
                                            data.Thumbnail = true;
                                            data.TooltipText = ShellMethods.GetShellInfoTipText(pitem, false);
                                            return data;
                                        }
                                    }
                                }
                            }
                        }
                        // Reached when the cache gave no usable bitmap. Binding through the parent
                        // folder yields the child ID list that BindToObject needs.
                        if(ShellMethods.TryBindToParent(pitem, out ipSF, out var pidl)) {
                            object oiTP;
                            if(MCR.SUCCEEDED(ipSF.BindToObject(pidl, IntPtr.Zero, COMGUIDS.IID_IThumbnailProvider, out oiTP))) {
                                try {
                                    var ipTP = oiTP as IThumbnailProvider;
                                    if(ipTP != null) {
                                        IntPtr hbmp;
                                        int dwAlpha;
                                        // This path returns only when a non-zero handle comes
                                        // back. The reported alpha type is not used.
                                        ipTP.GetThumbnail(Math.Min(DEFAULT_TEXTREADSIZE, Math.Min(Config.PreviewMaxWidth, Config.PreviewMaxHeight)),
                                                out hbmp, out dwAlpha);
                                        if(hbmp != IntPtr.Zero) {
                                            var data = CreateDataFromBitmap(path, hbmp, null, fullSize);
                                            data.Thumbnail = true;
                                            data.TooltipText = ShellMethods.GetShellInfoTipText(pitem, false);
                                            return data;
                                        }
                                    }
                                } finally {
                                    // Released in its own finally because oiTP is scoped to this
                                    // block and is not covered by the outer cleanup.
                                    if(oiTP != null) {
                                        Marshal.ReleaseComObject(oiTP);
                                    }
                                }
                            }
                        }
                    }
                }
            } finally {
                // Runs on every exit, including the early returns with data, so each COM object
                // obtained above is released before the method leaves.
                if(ipTC != null) {
                    Marshal.ReleaseComObject(ipTC);
                    ipTC = null;
                }
                if(ipSB != null) {
                    Marshal.ReleaseComObject(ipSB);
                    ipSB = null;
                }
                if(ipSF != null) {
                    Marshal.ReleaseComObject(ipSF);
                    ipSF = null;
                }
            }
            return null;
        }

        /// <summary>
        /// On a normal return, the stream is either disposed here or kept inside the returned item.
        /// </summary>
        public static PreviewDataItem LoadImageFromStream(Stream stream, string path, string ext, bool fullSize) {
            // FLAC is not supported by Image.FromStream.
            if(PreviewHelper.ExtIsFlac(ext)) {
                using(stream) {
                    var flacImage = ExtractFlac(stream);
                    if(flacImage != null) {
                        var size = flacImage.Size;
                        return new PreviewDataItem(flacImage, null, stream.Length, path, size, size, true);
                    }
                    return null;
                }
            }

            // Streams over 128 MiB are disposed and rejected before any copying.
            if(stream.Length > MAX_FILESIZE) {
                stream.Dispose();
                return null;
            }
            // A MemoryStream is used as is. Any other stream is copied into a new MemoryStream
            // rewound to the start and then disposed, so the Bitmap always has an in-memory
            // source.
            var ms = stream as MemoryStream;
            if(ms == null) {
                using(stream) {
                    ms = new MemoryStream();
                    stream.CopyTo(ms);
                    ms.Seek(0, SeekOrigin.Begin);
                }
            }
            ExifOrientaion orientation;
            // naturalSize comes from the bitmap RotateByExif returns, and the orientation it
            // reports is stored in every item built below.
            var image = new Bitmap(ms).RotateByExif(out orientation);
            var naturalSize = image.Size;
            var isEnormous = naturalSize.Width * naturalSize.Height > ENORMOUS_IMAGE_PIXELS;
            // Return Image object
            if(fullSize) {
                // A full-size request for an enormous image still gets a copy scaled to fit 5120 x
                // 3200, and the source bitmap and stream are disposed. The item records the
                // natural size, is flagged Enormous and is not marked full size.
                if(isEnormous) {
                    using(ms)
                    using(image) {
                        var actualSize = PreviewHelper.Resize(naturalSize, new Size(ENORMOUS_IMAGE_WIDTH, ENORMOUS_IMAGE_HEIGHT));
                        return new PreviewDataItem(new Bitmap(image, actualSize.Width, actualSize.Height), null, ms.Length, path, naturalSize, actualSize, false, orientation) { Enormous = true };
                    }
                }
                // Otherwise the decoded bitmap and the stream it was created from are kept
                // together.
                return new PreviewDataItem(image, ms, ms.Length, path, naturalSize, naturalSize, true, orientation);
            } else {
                Size resized;
                // When IsResizingRequired returns true, resized holds the target size used for the
                // scaled copy below.
                if(PreviewHelper.IsResizingRequired(naturalSize, new Size(Config.PreviewMaxWidth, Config.PreviewMaxHeight), out resized)) {
                    // If the image is animatable, no resizing.
                    if(!isEnormous && ImageAnimator.CanAnimate(image)) {
                        return new PreviewDataItem(image, ms, ms.Length, path, naturalSize, naturalSize, true, orientation);
                    }
                    using(ms)
                    using(image) {
                        // When Exif thumbnails are enabled and the extension can carry Exif data,
                        // GetThumbnailImage is used if either target side is under 256. That call
                        // can return an embedded thumbnail instead of scaling the full image.
                        if(Config.Bool(Scts.PreviewTryExifThumbnail) && PreviewHelper.ExtCanHaveExif(ext)) {
                            if(resized.Width < THRESHOLD_BUILTIN_THUMBNAIL || resized.Height < THRESHOLD_BUILTIN_THUMBNAIL) {
                                var bmp = ((Bitmap)image.GetThumbnailImage(resized.Width, resized.Height, null, IntPtr.Zero));
                                return new PreviewDataItem(bmp, null, ms.Length, path, naturalSize, resized, false, orientation);
                            }
                        }

                        // Otherwise a scaled copy is made. The using blocks dispose the source
                        // bitmap and stream only after the item is built, so ms.Length is read
                        // while the stream is still open.
                        var bitmap = new Bitmap(image, resized.Width, resized.Height);
                        return new PreviewDataItem(bitmap, null, ms.Length, path, naturalSize, resized, false, orientation);
                    }
                }
                // No scaling is needed, so the image is returned as decoded, together with its
                // stream.
                return new PreviewDataItem(image, ms, ms.Length, path, naturalSize, naturalSize, true, orientation);
            }
        }

        /// <summary>
        /// Tries each table size in turn and keeps the first icon whose loaded width equals the
        /// requested size. Exceptions for a single size are ignored. Returns null when no image is
        /// obtained or any later step throws.
        /// </summary>
        public static PreviewDataItem LoadIcon(string path, bool fullSize) {
            try {
                Bitmap image = null;
                int maxGiantIconSize = 0;
                foreach(var item in iconSizeTable) {
                    try {
                        using(var icon = new Icon(path, item, item)) {
                            if(icon.Size.Width == item) {
                                image = icon.ToBitmap();
                                break;
                            } else {
                                // Widths that match no table entry are remembered. For example, if
                                // every attempt comes back 64 wide, maxGiantIconSize ends as 64
                                // and the icon is reloaded at that size below.
                                maxGiantIconSize = Math.Max(icon.Size.Width, maxGiantIconSize);
                            }
                        }
                    } catch {}
                }
                if(image == null && maxGiantIconSize != 0) {
                    try {
                        using(var icon = new Icon(path, maxGiantIconSize, maxGiantIconSize)) {
                            image = icon.ToBitmap();
                        }
                    } catch {}
                }

                if(image != null) {
                    // Passing IntPtr.Zero makes CreateDataFromBitmap use the managed bitmap and
                    // delete no handle.
                    var data = CreateDataFromBitmap(path, IntPtr.Zero, image, fullSize);
                    using(ShellItem pitem = new ShellItem(path)) {
                        data.TooltipText = ShellMethods.GetShellInfoTipText(pitem, false);
                    }
                    return data;
                }
            } catch {}
            return null;
        }

        /// <summary>
        /// Accepts either a GDI bitmap handle or a managed Bitmap; when bmp is null, the handle is
        /// copied into a new managed Bitmap. Any non-zero handle is then deleted, so callers hand
        /// over ownership of hbmp. FileSize is always 0 here. If the image needs resizing for a
        /// preview, a scaled copy replaces the original, which is disposed.
        /// </summary>
        private static PreviewDataItem CreateDataFromBitmap(string path, IntPtr hbmp, Bitmap bmp, bool fullSize) {
            if(bmp == null) {
                bmp = Image.FromHbitmap(hbmp);
            }
            if(hbmp != IntPtr.Zero) {
                PInvoke.DeleteObject(hbmp);
            }
            var naturalSize = bmp.Size;
            if(fullSize) {
                return new PreviewDataItem(bmp, null, 0L, path, naturalSize, naturalSize, true);
            }
            Size resized;
            if(PreviewHelper.IsResizingRequired(naturalSize, new Size(Config.PreviewMaxWidth, Config.PreviewMaxHeight), out resized)) {
                using(bmp) {
                    return new PreviewDataItem(new Bitmap(bmp, resized), null, 0L, path, naturalSize, resized, false);
                }
            }
            return new PreviewDataItem(bmp, null, 0L, path, naturalSize, naturalSize, true);
        }

        /// <summary>
        /// Scans the first 64 KiB one byte at a time for a fixed four-byte marker. It then walks
        /// the metadata blocks after the marker, looking for block type 6, and decodes that block's
        /// payload as an image. Returns null if the marker is absent, the last block passes with no
        /// picture, a header read runs short, or anything throws.
        /// </summary>
        private static Bitmap ExtractFlac(Stream stream) {
            try {
                bool fFind = false;
                var buffer = new byte[4];
                while(stream.Read(buffer, 0, 1) > 0 && stream.Position < 65536) {
                    if(buffer[0] == 0x66) {
                        if(3 != stream.Read(buffer, 1, 3)) {
                            break;
                        } else if(buffer[1] == 0x4C && buffer[2] == 0x61 && buffer[3] == 0x43) {
                            fFind = true;
                            break;
                        } else {
                            // On a partial match the three extra bytes are given back, so scanning
                            // resumes right after the first byte and overlapping candidates are
                            // not skipped.
                            stream.Seek(-3, System.IO.SeekOrigin.Current);
                        }
                    }
                }
                if(!fFind) {
                    return null;
                }

                // offset is the length of the block body to skip before the next 4-byte header is
                // read. It is 0 for the first header, which follows the marker directly.
                long offset = 0;
                while(stream.Position + offset <= stream.Length) {
                    stream.Seek(offset, SeekOrigin.Current);
                    if(4 != stream.Read(buffer, 0, 4)) {
                        break;
                    }

                    // The low seven bits of the first header byte give the block type, and the top
                    // bit flags the last block.
                    int blockType = buffer[0] & 0x7F; // 0x7F = 0111 1111
                    bool fLast = (buffer[0] & 0x80) != 0; // 0x80 = 1000 0000
                    if(blockType == 6) {
                        var tempBuf = new byte[4];
                        // Inside block type 6, one 4-byte field is skipped. Then two
                        // length-prefixed fields are skipped, each using the length read just
                        // before it, followed by 16 more bytes. After that, the picture length and
                        // then the picture bytes are read.
                        stream.Seek(4, SeekOrigin.Current);
                        stream.Read(tempBuf, 0, 4);
                        stream.Seek(ConvertToLittleEndian(tempBuf), SeekOrigin.Current);
                        stream.Read(tempBuf, 0, 4);
                        stream.Seek(ConvertToLittleEndian(tempBuf) + 16, SeekOrigin.Current);
                        stream.Read(tempBuf, 0, 4);
                        int pictSize = ConvertToLittleEndian(tempBuf);
                        var picture = new byte[pictSize];
                        stream.Read(picture, 0, pictSize);
                        using(var ms = new MemoryStream(picture.Length)) {
                            ms.Write(picture, 0, picture.Length);
                            ms.Seek(0, SeekOrigin.Begin);
                            // The bitmap is cloned so it stays usable after the MemoryStream
                            // holding the picture bytes is disposed.
                            return (Bitmap)Image.FromStream(ms, false, false).Clone();
                        }
                    } else if(fLast) {
                        return null;
                    } else {
                        // Clearing the type byte leaves the other three header bytes as the block
                        // length. For example, a header of 0x01 0x00 0x00 0x22 gives an offset of
                        // 34.
                        buffer[0] = 0;
                        offset = ConvertToLittleEndian(buffer);
                    }
                }

            } catch {}
            return null;
        }

        /// <summary>
        /// Reverses the four bytes before BitConverter.ToInt32, so on a little-endian platform the
        /// first byte is the most significant. For example, {0, 0, 1, 2} gives 258.
        /// </summary>
        private static int ConvertToLittleEndian(byte[] buffer) {
            return BitConverter.ToInt32(new[] { buffer[3], buffer[2], buffer[1], buffer[0] }, 0);
        }

        /// <summary>
        /// Reads up to TextReadSize bytes from the start of the file, decodes them, and appends
        /// "..." when the file is longer than MaxTextReadSize. On an I/O or access error, fIOError
        /// is set and a localized error message indented by three spaces is returned instead of
        /// throwing. The share flags allow reading while others hold the file open for writing or
        /// deletion.
        /// </summary>
        public static string LoadTextFile(string path, out bool fIOError, out long readSize) {
            fIOError = false;
            readSize = 0;
            try {
                using(var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete)) {
                    var length = fs.Length;
                    // With a read factor of 2, MaxTextReadSize is 2048 and TextReadSize is 4096. A
                    // 10,000-byte file then reads 4096 bytes for detection, decodes the first
                    // 2048, and gets "..." appended.
                    var buffer = new byte[Math.Min(length, TextReadSize)];
                    fs.Read(buffer, 0, buffer.Length);
                    var str = BufferToString(buffer, PathString.IsHtmlFile(path), out readSize);
                    if(length > MaxTextReadSize)
                        str += "...";
                    return str;
                }
            } catch(IOException) {
                fIOError = true;
                return "   " + StringResources.Dialogs.Error[9];
            } catch(UnauthorizedAccessException) {
                fIOError = true;
                return "   " + StringResources.Dialogs.Error[10];
            }
        }

        /// <summary>
        /// Sets infoBucket.Length to the full stream size and infoBucket.ReadSize to the decoded
        /// byte count. Returns null when the path is not an available shell stream item.
        /// </summary>
        public static string LoadTextFileFromStream(PreviewInfoBucket infoBucket) {
            byte[] sharedBuffer;
            MemoryStream ms;
            long streamLength;
            if(CreateStreamOrBuffer(infoBucket.Path, false, out sharedBuffer, out ms, out streamLength)) {
                infoBucket.Length = streamLength;
                return BufferToString(sharedBuffer, PathString.IsHtmlFile(infoBucket.Path), out infoBucket.ReadSize);
            }
            return null;
        }

        /// <summary>
        /// Opens the item as a COM IStream through its parent folder. With fImage set, streams
        /// under 128 MiB are read into ms in 4096-byte chunks, and larger ones return false.
        /// Otherwise bufferText receives at most TextReadSize bytes from a single read.
        /// streamLength is set from Stat once the stream is obtained, even when false is returned.
        /// </summary>
        public static bool CreateStreamOrBuffer(string path, bool fImage, out byte[] bufferText, out MemoryStream ms, out long streamLength) {
            bufferText = null;
            ms = null;
            streamLength = 0;
            using(var pipidlAf = new ShellItem(path)) {
                if(pipidlAf.Available) {
                    if(pipidlAf.IsStream) {
                        IShellFolder ipSF = null;
                        object stream = null;
                        try {
                            IntPtr pidlChild;
                            if(ShellMethods.TryBindToParent(pipidlAf, out ipSF, out pidlChild)) {
                                if(ipSF.BindToObject(pidlChild, IntPtr.Zero, COMGUIDS.IID_IStream, out stream) == MCR.S_OK) {
                                    var ipStream = stream as IStream;
                                    if(ipStream != null) {
                                        System.Runtime.InteropServices.ComTypes.STATSTG stat;
                                        ipStream.Stat(out stat, (int)STATFLAG.STATFLAG_NONAME);
                                        streamLength = stat.cbSize;
                                        // IStream.Read reports the byte count through a pointer,
                                        // so a small unmanaged cell is allocated here and freed in
                                        // the finally below.
                                        IntPtr pcbData = Marshal.AllocCoTaskMem(sizeof(Int32));
                                        try {
                                            if(fImage) {
                                                if(stat.cbSize < MAX_FILESIZE) {
                                                    var tempBuf = new byte[MIN_TEXTREADSIZE_DETECTENCODING];
                                                    ms = new MemoryStream((int)stat.cbSize);
                                                    int dataSize;
                                                    if(stat.cbSize > 0) {
                                                        do {
                                                            ipStream.Read(tempBuf, MIN_TEXTREADSIZE_DETECTENCODING, pcbData);
                                                            dataSize = Marshal.ReadInt32(pcbData);
                                                            ms.Write(tempBuf, 0, dataSize);
                                                        } while(MIN_TEXTREADSIZE_DETECTENCODING <= dataSize);
                                                        ms.Seek(0, SeekOrigin.Begin);
                                                    }
                                                    return true;
                                                }
                                            } else {
                                                if(stat.cbSize > 0) {
                                                    var tempBuf = new byte[Math.Min(stat.cbSize, TextReadSize)];
                                                    ipStream.Read(tempBuf, tempBuf.Length, pcbData);
                                                    int dataSize = Marshal.ReadInt32(pcbData);
                                                    // If fewer bytes arrive than requested, the buffer
                                                    // is trimmed to the count actually read, so decoding
                                                    // sees no unread trailing zeros.
                                                    if(dataSize < tempBuf.Length) {
                                                        bufferText = new byte[dataSize];
                                                        Array.Copy(tempBuf, bufferText, dataSize);
                                                    } else {
                                                        bufferText = tempBuf;
                                                    }
                                                } else {
                                                    // An empty stream still succeeds, with an empty
                                                    // buffer that BufferToString turns into an empty
                                                    // string.
                                                    bufferText = new byte[0];
                                                }
                                                return true;
                                            }
                                        } finally {
                                            Marshal.FreeCoTaskMem(pcbData);
                                        }
                                    }
                                }
                            }
                        } finally {
                            if(ipSF != null) {
                                Marshal.ReleaseComObject(ipSF);
                            }
                            if(stream != null) {
                                Marshal.ReleaseComObject(stream);
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Picks an encoding in this order: the plugin encoding detector if one is registered, then
        /// TryGetEncoding, then Encoding.Default. Decodes at most MaxTextReadSize bytes and reports
        /// that count in readSize. A null or empty buffer yields an empty string and 0.
        /// </summary>
        private static string BufferToString(byte[] buffer, bool fHtml, out long readSize) {
            if(buffer != null && buffer.Length != 0) {
                Encoding encoding = null;
                if(PluginManager.IEncodingDetector != null) {
                    try {
                        // The detector receives the buffer by reference and may replace it; the
                        // replacement is what gets decoded and measured.
                        encoding = PluginManager.IEncodingDetector.GetEncoding(ref buffer);
                    } catch(Exception ex) {
                        // A throwing detector is reported and logged, and detection falls back to
                        // the built-in steps.
                        PluginManager.HandlePluginException(ex, IntPtr.Zero, "Unknown IEncodingDetector", "Getting Enconding object.");
                        DebugUtil.AppendToCriticalExceptionLog(ex);
                    }
                }
                if(encoding == null) {
                    if(!TryGetEncoding(buffer, fHtml, out encoding)) {
                        encoding = Encoding.Default;
                    }
                }
                if(encoding == null) {
                    encoding = Encoding.ASCII;
                }
                if(buffer.Length > MaxTextReadSize) {
                    var cache = new byte[MaxTextReadSize];
                    Array.Copy(buffer, cache, cache.Length);
                    readSize = cache.Length;
                    return encoding.GetString(cache);
                }
                readSize = buffer.Length;
                return encoding.GetString(buffer);
            }
            readSize = 0;
            return string.Empty;
        }

        /// <summary>
        /// Checks byte order marks first: UTF-8 needs at least four bytes here, and big- or
        /// little-endian UTF-32 needs at least five. Otherwise it asks the COM MultiLanguage
        /// service for one best code page, using HTML detection for HTML files. Returns false with
        /// a null encoding when nothing is found or when .NET has no encoding for the detected code
        /// page.
        /// </summary>
        private static unsafe bool TryGetEncoding(byte[] buffer, bool fHtml, out Encoding encoding) {
            if(buffer != null) {
                // BOM checking
                if(buffer.Length > 3) {
                    if(buffer[0] == 0xEF && buffer[1] == 0xBB && buffer[2] == 0xBF) {
                        encoding = Encoding.UTF8;
                        return true;
                    }
                    if(buffer.Length > 4) {
                        if(buffer[0] == 0x00 && buffer[1] == 0x00 && buffer[2] == 0xFE && buffer[3] == 0xFF) {
                            encoding = new UTF32Encoding(true, true);
                            return true;
                        }
                        if(buffer[0] == 0xFF && buffer[1] == 0xFE && buffer[2] == 0x00 && buffer[3] == 0x00) {
                            encoding = new UTF32Encoding(false, true);
                            return true;
                        }
                    }
                }
                // MultiLanguage
                object iml = null;
                try {
                    if(MCR.SUCCEEDED(PInvoke.CoCreateInstance(COMGUIDS.CLSID_CMultiLanguage, IntPtr.Zero, CLSCTX.INPROC_SERVER,
                            COMGUIDS.IID_IMultiLanguage2, out iml))) {
                        var impl = iml as IMultiLanguage2;
                        if(impl != null) {
                            // One result slot is allocated on the stack, and cBufSize tells the
                            // detector how many bytes of the pinned buffer to examine.
                            int cInfo = 1;
                            int cBufSize = buffer.Length;
                            var info = stackalloc DetectEncodingInfo[cInfo];
                            fixed (byte* ptr = buffer) {
                                var option = (fHtml ? MLDETECTCP.MLDETECTCP_HTML : MLDETECTCP.MLDETECTCP_NONE);
                                // PreferredCodePage always returns 0, and that is the value passed
                                // as the preferred code page.
                                int uiPrefCP = PreferredCodePage;
                                if(impl.DetectInputCodepage((int)option, uiPrefCP, ptr, ref cBufSize, info, ref cInfo) == MCR.S_OK) {
                                    try {
                                        encoding = Encoding.GetEncoding((*info).nCodePage);
                                        return true;
                                    } catch {}
                                }
                            }
                        }
                    }
                } finally {
                    if(iml != null) {
                        Marshal.ReleaseComObject(iml);
                    }
                }
            }
            encoding = null;
            return false;
        }

        /// <summary>
        /// Scales the 1024-byte base by Config.TextPreviewReadFactor; for example, a factor of 4
        /// gives 4096 bytes.
        /// </summary>
        public static int MaxTextReadSize {
            get { return DEFAULT_TEXTREADSIZE * Config.TextPreviewReadFactor; }
        }

        /// <summary>
        /// Never below 4096, so detection sees more bytes than are decoded when MaxTextReadSize is
        /// small. For example, a factor of 1 reads 4096 bytes but decodes only 1024.
        /// </summary>
        public static int TextReadSize {
            get {
                return Math.Max(MIN_TEXTREADSIZE_DETECTENCODING, MaxTextReadSize);
            }
        }

        public static int PreferredCodePage {
            get { return 0; }
        }
    }
}
