using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The image key of an item whose icon is loaded only when it is first shown: Reserve gives
    /// the key at once, LoadReservedImage puts the icon into the image list later.
    /// </summary>
    internal sealed class ImageReservationKey {
        private readonly IItemWithImage item;
        private readonly string path;
        private readonly string ext;

        private ImageReservationKey(IItemWithImage item, string path, string ext) {
            this.item = item;
            this.path = path;
            this.ext = ext;
            ImageKey = Graphic.MakeImageKey(path, ext);
        }

        public static ImageReservationKey Reserve(IItemWithImage item, string path, string ext) {
            return new ImageReservationKey(item, path, ext);
        }

        public string ImageKey { get; private set; }

        public ImageList ImageList { get; set; }

        /// <summary>
        /// The control to repaint once the image is there.
        /// </summary>
        public Control Control { get; set; }

        public TreeNode TreeNode { get; set; }

        public ListView ListView { get; set; }

        public ListViewItem ListViewItem { get; set; }

        /// <summary>
        /// Loads the icon into the image list and shows it on the node or item. False when there
        /// was nothing to load: the list already holds the key, or no icon could be had.
        /// </summary>
        public static bool LoadReservedImage(ImageReservationKey irk) {
            if(irk == null || irk.ImageList == null || irk.ImageList.Images.ContainsKey(irk.ImageKey)) {
                return false;
            }
            Bitmap bmp = Graphic.LoadImageForList(irk.path, irk.item == null ? null : irk.item.IDL, irk.ext, irk.ImageList.ImageSize.Width);
            if(bmp == null) {
                return false;
            }
            irk.ImageList.Images.Add(irk.ImageKey, bmp);
            int index = irk.ImageList.Images.IndexOfKey(irk.ImageKey);
            if(irk.TreeNode != null) {
                irk.TreeNode.ImageIndex = irk.TreeNode.SelectedImageIndex = index;
            }
            if(irk.ListViewItem != null) {
                irk.ListViewItem.ImageIndex = index;
            }
            if(irk.Control != null) {
                irk.Control.Invalidate();
            }
            return true;
        }
    }
}
