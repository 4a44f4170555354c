using System;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// An image list that starts with a number of empty (transparent) images, to be drawn on.
    /// </summary>
    internal sealed class CImageListEx : IDisposable {
        private readonly ImageList imageList;

        public CImageListEx(int count, int width, int height) {
            imageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(width, height) };
            for(int i = 0; i < count; i++) {
                imageList.Images.Add(new Bitmap(width, height));
            }
        }

        public ImageList.ImageCollection Images {
            get { return imageList.Images; }
        }

        public void Dispose() {
            imageList.Dispose();
        }
    }
}
