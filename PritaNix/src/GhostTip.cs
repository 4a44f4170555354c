using System;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The faint mark at a folder icon of the desktop that tells a subfolder menu is there; a
    /// click on it opens that menu. It keeps the folder (IDL), whether it is a group file (QTG)
    /// and the index of the icon.
    /// </summary>
    internal sealed class GhostTip : Form {
        public GhostTip() {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            BackgroundImage = Resources_Image.subDirTipGhost;
            BackgroundImageLayout = ImageLayout.Stretch;
            Size = BackgroundImage.Size;
        }

        public byte[] IDL { get; private set; }
        public bool QTG { get; private set; }
        public int Index { get; private set; }

        protected override bool ShowWithoutActivation {
            get { return true; }
        }

        public void Show(byte[] idl, Point location, bool fQTG, int index) {
            IDL = idl;
            QTG = fQTG;
            Index = index;
            Location = location;
            Show();
        }
    }
}
