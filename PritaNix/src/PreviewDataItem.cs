/*
 * Holds one loaded preview image and the facts shown about it, and owns the bitmap and any kept
 * source stream until Dispose releases both. The constructor estimates DataSize as the stream
 * length plus three bytes per pixel of the bitmap held. It uses the natural size when fFullSize is
 * set and the scaled size otherwise. For example, a 2,000,000-byte stream with a full-size
 * 1000x800 image gives 2,000,000 + 800,000 * 3 = 4,400,000.
 */
using System;
using System.IO;
using System.Drawing;

namespace PritaNix {
    internal sealed class PreviewDataItem : IDisposable {
        public Bitmap Bitmap;
        /// <summary>
        /// Kept alongside Bitmap because GDI+ needs the stream a bitmap was decoded from to stay
        /// open while that bitmap is used.
        /// </summary>
        MemoryStream ms;
        public long FileSize;
        public long DataSize;
        public string Path;
        public DateTime ModifiedDate;
        public Size NaturalSize;
        public string TooltipText;
        public bool Thumbnail;
        public bool Compressed;
        public bool FullSize;
        public bool Enormous { get; set; }
        public ExifOrientaion Orientation;

        private bool disposed;
        private const int BYTESPERPIXEL = 3;

        public PreviewDataItem(Bitmap bmp, MemoryStream memoryStream, long fileSize, string path, Size naturalSize, Size actualSize, bool fFullSize, ExifOrientaion orientation = ExifOrientaion.Horizontal) {
            this.Bitmap = bmp;
            this.ms = memoryStream;
            this.Path = path;
            this.NaturalSize = naturalSize;
            this.FullSize = fFullSize;
            this.FileSize = fileSize;
            this.Orientation = orientation;
            this.DataSize = (memoryStream != null ? memoryStream.Length : 0)
                + (fFullSize ? naturalSize.Width * naturalSize.Height : actualSize.Width * actualSize.Height) * BYTESPERPIXEL;
        }

        #region IDisposable Members

        /// <summary>
        /// Errors during disposal are swallowed, and the finally block still marks the item
        /// disposed, so a second call does nothing.
        /// </summary>
        public void Dispose() {
            if(!disposed) {
                try {
                    if(Bitmap != null) {
                        Bitmap.Dispose();
                        Bitmap = null;
                    }
                    if(ms != null) {
                        ms.Dispose();
                        ms = null;
                    }
                } catch(Exception) { } finally {
                    disposed = true;
                }
            }
        }

        #endregion
    }
}
