using System;
using System.Drawing;
using System.IO;

namespace PritaNix {
    /// <summary>
    /// A bitmap read from a file without keeping the file open or locked; Clone gives null when
    /// the file can't be read as an image.
    /// </summary>
    internal sealed class FreeBitmap : IDisposable {
        private Bitmap bitmap;

        public FreeBitmap(string path) {
            try {
                using(MemoryStream ms = new MemoryStream(File.ReadAllBytes(path)))
                using(Bitmap bmp = new Bitmap(ms)) {
                    bitmap = new Bitmap(bmp);
                }
            }
            catch(Exception) {
            }
        }

        /// <summary>
        /// A copy that outlives this object, or null.
        /// </summary>
        public Bitmap Clone() {
            return bitmap == null ? null : new Bitmap(bitmap);
        }

        public void Dispose() {
            if(bitmap != null) {
                bitmap.Dispose();
                bitmap = null;
            }
        }
    }
}
