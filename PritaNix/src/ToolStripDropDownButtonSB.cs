using System.Drawing;
using System.Windows.Forms;
using QTPlugin;

namespace PritaNix {
    /// <summary>
    /// A drop-down button of the command bar. Its arrow part (ExtraBounds) of ExtraButtonSize
    /// lies along the bar: at the bottom on a vertical bar, else at the right (left when mirrored).
    /// </summary>
    internal class ToolStripDropDownButtonSB : ToolStripDropDownButton, ICommandButton, IStatusbarTextItem {
        public ToolStripDropDownButtonSB() : this(null) {
        }

        public ToolStripDropDownButtonSB(CommandButtonInfo cbi) {
            ButtonInfo = cbi;
            ShowDropDownArrow = false;
        }

        public CommandButtonInfo ButtonInfo { get; set; }
        public IPluginClient PluginClient { get; set; }
        public bool ContextMenued { get; set; }
        public int FullTextWidth { get; set; }
        public IMenuCommandItemBasic CommandItem { get; set; }
        public string StatusText { get; set; }

        /// <summary>
        /// Sized and painted as the bars size and paint their command buttons.
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize) {
            int fullTextWidth;
            Size size = ToolStripRendererHelper.GetPreferredSize(base.GetPreferredSize(constrainingSize), this, out fullTextWidth);
            FullTextWidth = fullTextWidth;
            return size;
        }

        protected override void OnPaint(PaintEventArgs e) {
            ToolStripEx owner = Owner as ToolStripEx;
            if(!ToolStripRendererHelper.OnPaintToolStripButtonCore(e, this, ButtonInfo, ContextMenued, false, owner != null ? owner.Scaling : DpiManager.SystemScaling)) {
                base.OnPaint(e);
            }
        }

        public int IconSize { get; private set; }
        public int ExtraButtonSize { get; protected set; }
        public bool OwnerIsVertical { get; private set; }

        /// <summary>
        /// Large icons get the large arrow.
        /// </summary>
        public virtual bool UseLargeArrow {
            get { return IconSize > 32; }
        }

        /// <summary>
        /// Sizes the arrow part for icons of iconSize on a bar of the orientation.
        /// </summary>
        public virtual void SetExtraButtonSize(int iconSize, bool fVertical) {
            IconSize = iconSize;
            OwnerIsVertical = fVertical;
            ExtraButtonSize = UseLargeArrow ? 16 : 12;
        }

        public Rectangle ExtraBounds {
            get {
                if(OwnerIsVertical) {
                    return new Rectangle(0, Height - ExtraButtonSize, Width, ExtraButtonSize);
                }
                return QEnvironment.RightToLeft ? new Rectangle(0, 0, ExtraButtonSize, Height) : new Rectangle(Width - ExtraButtonSize, 0, ExtraButtonSize, Height);
            }
        }
    }
}
