using System;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A menu item of the suite. Besides its text it carries what it stands for: a genre, a
    /// command, a command button, a group, a launcher item (MenuItemArguments) or a shell item
    /// (Path, IDL), and how it is drawn (group colour, special colours, a cut or dead item).
    /// </summary>
    internal class QMenuItem : ToolStripMenuItem, IItemWithImage, IStatusbarTextItem {
        private ImageReservationKey imageReservationKey;

        public QMenuItem(string text) : this(text, MenuGenre.None) {
        }

        public QMenuItem(string text, MenuGenre genre) : base(text) {
            Genre = genre;
        }

        public QMenuItem(string text, BarCommand command) : base(text) {
            Command = command;
        }

        /// <summary>
        /// An item for a command button; the text is the button's.
        /// </summary>
        public QMenuItem(CommandButtonInfo cbi) : base(cbi.DisplayText) {
            ButtonInfo = cbi;
            Genre = MenuGenre.CommandBarBuilin;
        }

        /// <summary>
        /// An item of a popup menu that answers pmc when chosen.
        /// </summary>
        public QMenuItem(PopupMenuCommand pmc, MenuGenre genre, string text, string toolTipText, string imageKey = null) : base(text) {
            PopupMenuCommand = pmc;
            Genre = genre;
            ToolTipText = toolTipText;
            if(imageKey != null) {
                ImageKey = imageKey;
            }
        }

        public MenuGenre Genre { get; set; }
        public BarCommand Command { get; set; }
        public PopupMenuCommand PopupMenuCommand { get; set; }
        public CommandButtonInfo ButtonInfo { get; set; }
        public GroupItemInfo GroupItemInfo { get; set; }
        public MenuItemArguments MenuItemArguments { get; set; }
        public MenuTarget Target { get; set; }
        public string Path { get; set; }
        public byte[] IDL { get; set; }
        public string Extension { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string StatusText { get; set; }

        /// <summary>
        /// The place of the item in the list its handler serves.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Whether the item stands for a locked tab of its group.
        /// </summary>
        public bool GroupItemIsLocked { get; set; }

        /// <summary>
        /// Whether the group colour is drawn behind the image.
        /// </summary>
        public bool HasValidColor { get; set; }

        public Color SpecialForeColor { get; set; }
        public Color SpecialBackColor { get; set; }

        public bool HasSpecialColor {
            get { return !SpecialForeColor.IsEmpty || !SpecialBackColor.IsEmpty; }
        }

        /// <summary>
        /// The item's file is cut to the clipboard; its image is drawn faded.
        /// </summary>
        public bool IsCut { get; set; }

        /// <summary>
        /// The item is a link whose target is missing.
        /// </summary>
        public bool IsDeadLink { get; set; }

        /// <summary>
        /// The item's submenu was filled once.
        /// </summary>
        public bool OnceOpened { get; set; }

        /// <summary>
        /// '&amp;' in the text marks a mnemonic, even in a menu that shows it as text.
        /// </summary>
        public bool UsePrefix { get; set; }

        /// <summary>
        /// Gives the item the image key of path (and extension); the icon is loaded into the
        /// shared image list when the item is first drawn.
        /// </summary>
        public void SetImageReservationKey(string path, string ext) {
            imageReservationKey = ImageReservationKey.Reserve(this, path, ext);
            imageReservationKey.ImageList = Graphic.ImageList;
            ImageKey = imageReservationKey.ImageKey;
        }

        protected override void OnPaint(PaintEventArgs e) {
            if(imageReservationKey != null) {
                ImageReservationKey irk = imageReservationKey;
                imageReservationKey = null;
                ImageReservationKey.LoadReservedImage(irk);
            }
            base.OnPaint(e);
        }
    }
}
