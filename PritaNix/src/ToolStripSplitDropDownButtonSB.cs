/*
 * Turns a drop-down item into a split button: ButtonBounds and DropDownButtonBounds divide it into
 * a button part and an arrow part placed by the owner's orientation and RTL mode. A left press on
 * the enabled button part sets ButtonPressed, and a release inside it runs OnButtonClick, which
 * notifies the owning ToolStripEx, toggles Checked when CheckOnClick is set, and raises
 * ButtonClick. Other presses reach the base drop-down handling only when DropDownButtonEnabled is
 * true. OnClick does nothing, so the base Click event is not raised.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PritaNix
{
    sealed class ToolStripSplitDropDownButtonSB : ToolStripDropDownButtonSB
    {
        public event EventHandler CheckedChanged;
        public event EventHandler ButtonClick;

        /// <summary>
        /// Both parts start out enabled.
        /// </summary>
        public ToolStripSplitDropDownButtonSB(CommandButtonInfo cbi) : base(cbi) {
            ButtonEnabled = true;
            DropDownButtonEnabled = true;
        }
        protected override void OnMouseDown(MouseEventArgs e) {
            if(e.Button == MouseButtons.Left) {
                if(ButtonBounds.Contains(e.Location)) {
                    if(ButtonEnabled) {
                        // Pressing the button part first closes a drop-down that is open.
                        if(HasDropDownItems && DropDown.Visible) {
                            DropDown.Close(ToolStripDropDownCloseReason.CloseCalled);
                        }
                        ButtonPressed = true;
                        Invalidate();
                    }
                }
                else {
                    if(DropDownButtonEnabled) {
                        base.OnMouseDown(e);
                    }
                }
            }
            else {
                if(DropDownButtonEnabled) {
                    base.OnMouseDown(e);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            // The item repaints only when the hovered part changes, and CurrentItemPart exposes
            // that part.
            ItemPart part = ButtonBounds.Contains(e.Location) ? ItemPart.Button : ItemPart.DropDownButton;
            if(part != previousItemPart) {
                previousItemPart = part;
                Invalidate();
            }
            base.OnMouseMove(e);
        }
        protected override void OnMouseLeave(EventArgs e) {
            // Leaving the item clears the press, so moving back in and releasing does not count as
            // a click.
            previousItemPart = ItemPart.None;
            ButtonPressed = false;
            Invalidate();
            base.OnMouseLeave(e);
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            // A release outside the button part cancels the click, and base.OnMouseUp is skipped
            // whenever the button part was pressed.
            if(ButtonPressed) {
                ButtonPressed = false;
                Invalidate();
                if(ButtonBounds.Contains(e.Location)) {
                    OnButtonClick();
                }
            }
            else {
                base.OnMouseUp(e);
            }
        }
        protected override void OnClick(EventArgs e) {
            //nop
        }

#region button properties
        public void PerformButtonClick() {
            if(ButtonEnabled) OnButtonClick();
        }
        public Rectangle ButtonBounds {
            // Example: a width of 40 with DropDownButtonWidth 12 in left-to-right mode gives a
            // button part of (0, 0, 28, Height) and an arrow part at x 28. RTL puts the arrow at x
            // 0, and a vertical owner puts it along the bottom.
            get {
                if(OwnerIsVertical)
                    return new Rectangle(0, 0, this.Width, this.Height - DropDownButtonWidth);
                return QEnvironment.RightToLeft ? new Rectangle(DropDownButtonWidth, 0, this.Width - DropDownButtonWidth, this.Height)
                     : new Rectangle(0, 0, this.Width - DropDownButtonWidth, this.Height);
            }
        }
        public Rectangle DropDownButtonBounds {
            get {
                if(OwnerIsVertical)
                    return new Rectangle(0, this.Height - DropDownButtonWidth, this.Width, DropDownButtonWidth);
                return QEnvironment.RightToLeft ? new Rectangle(0, 0, DropDownButtonWidth, this.Height)
                     : new Rectangle(this.Width - DropDownButtonWidth, 0, DropDownButtonWidth, this.Height);
            }
        }

        public override void SetExtraButtonSize(int iconSize, bool fVertical) {
            // Widens the arrow part by 4 pixels over the base size, or by 8 when vertical; a base
            // size of 10 gives 14 or 18.
            base.SetExtraButtonSize(iconSize, fVertical);
            ExtraButtonSize += 4; //Kinda works as a right padding
            if(fVertical) {
                ExtraButtonSize += 4; //Kinda works as a bottom padding
            }
            DropDownButtonWidth = ExtraButtonSize;
        }
        public override bool UseLargeArrow {
            get { return IconSize >= 48; }
        }

        /// <summary>
        /// drop down button width
        /// </summary>
        public int DropDownButtonWidth { get; private set; }
        private void OnButtonClick() {
            // The order is the owner's SplitButtonClick, then the Checked toggle with its
            // CheckedChanged, then ButtonClick.
            ToolStripEx owner = Owner as ToolStripEx;
            if(owner != null) owner.OnSplitButtonClick(new ToolStripItemClickedEventArgs(this));
            if(CheckOnClick) {
                Checked = !Checked;
            }
            if(ButtonClick != null) {
                ButtonClick(this, EventArgs.Empty);
            }
        }

#endregion

        private bool fChecked;
        public bool Checked {
            get { return fChecked; }
            set {
                // CheckedChanged is raised only when the value actually changes.
                if(value != fChecked) {
                    fChecked = value;
                    Invalidate();
                    if(CheckedChanged != null) {
                        CheckedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        private bool fButtonEnabled;
        public bool ButtonEnabled {
            get { return fButtonEnabled; }
            set {
                if(fButtonEnabled != value) {
                    fButtonEnabled = value;
                    Invalidate();
                }
            }
        }
        private bool fDropDownButtonEnabled;
        public bool DropDownButtonEnabled {
            get { return fDropDownButtonEnabled; }
            set {
                if(fDropDownButtonEnabled != value) {
                    fDropDownButtonEnabled = value;
                    Invalidate();
                }
            }
        }
        public override bool Enabled {
            get { return base.Enabled; }
            // Setting Enabled has no effect; each part is enabled through ButtonEnabled and
            // DropDownButtonEnabled.
            set { /*nop*/ }
        }
        private System.Windows.Forms.ToolStripItemClickedEventHandler dropdownClickedHandler;
        /// <summary>
        /// Once a handler is set, it gets DropDown as the sender, and base.OnDropDownItemClicked is
        /// skipped, so DropDownItemClicked is not raised.
        /// </summary>
        public void InitializeDropDownClickedEvent(ToolStripItemClickedEventHandler handler) {
            dropdownClickedHandler = handler;
        }
        protected override void OnDropDownItemClicked(ToolStripItemClickedEventArgs e) {
            if(dropdownClickedHandler != null) {
                dropdownClickedHandler(DropDown, e);
                return;
            }
            base.OnDropDownItemClicked(e);
        }
        public bool CheckOnClick { get; set; }
        public bool UseAltImage { get; set; }
        public bool ButtonPressed { get; private set; }
        public bool DropDownButtonPressed {
            // True while the drop-down is shown.
            get { return DropDown.Visible; }
        }
        internal enum ItemPart {
            None,
            Button,
            DropDownButton
        }
        public ItemPart CurrentItemPart { get { return previousItemPart; } }
        private ItemPart previousItemPart = ItemPart.None;
    }
}
