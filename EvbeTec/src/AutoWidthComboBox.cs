/*
 * Widens a combo box's drop-down list to fit its longest item text, and draws items named in
 * Disableds in gray italics. The width is measured when the handle is created and on each
 * UpdateDropDownWidth call, and it never falls below the starting width. OnDrawItem runs only in
 * an owner-draw DrawMode.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.ComponentModel;

namespace EvbeTec {
    sealed class AutoWidthComboBox : ComboBox {
        /// <summary>
        /// DropDownWidth at construction; UpdateDropDownWidth only ever raises the width above this
        /// floor.
        /// </summary>
        private int initialDropDownWidth;

        public AutoWidthComboBox() {
            initialDropDownWidth = this.DropDownWidth;
        }

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            // Items changed after the handle exists are not remeasured until UpdateDropDownWidth
            // is called again.
            UpdateDropDownWidth();
        }

        public void UpdateDropDownWidth() {
            using(Graphics g = this.CreateGraphics()) {
                float maxWidth = 0.0F;
                foreach(object item in Items) {
                    // DisplayMember指定時はDisplayMemberの値を使う
                    if(!string.IsNullOrEmpty(this.DisplayMember)) {
                        // The property lookup ignores case; a missing property or a null value
                        // falls back to the item's ToString text.
                        PropertyDescriptor descriptor =
                            TypeDescriptor.GetProperties(item).Find(this.DisplayMember, true);
                        if(descriptor != null) {
                            object value = descriptor.GetValue(item);
                            if(value != null) {
                                maxWidth = Math.Max(maxWidth, TextRenderer.MeasureText(value.ToString(), this.Font).Width);
                                continue;
                            }
                        }
                    }
                    maxWidth = Math.Max(maxWidth, TextRenderer.MeasureText(item.ToString(), this.Font).Width);
                }
                // Adds a fixed 30 to the widest text. MeasureText widths are whole pixels, so a
                // widest width of 170 rounds to exactly 200.
                maxWidth += 30.0F;
                int dropDownWidth = (int)(decimal)Decimal.Round((decimal)maxWidth, 0);
                if(dropDownWidth > Screen.GetWorkingArea(this).Width) {
                    dropDownWidth = Screen.GetWorkingArea(this).Width;
                }
                if(dropDownWidth > this.initialDropDownWidth) {
                    this.DropDownWidth = dropDownWidth;
                }
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e) {
            Color fore = e.ForeColor;
            Font italic = null;
            if(IsDisabled(e.Index)) {
                fore = SystemColors.GrayText;
                italic = new Font(this.Font, FontStyle.Italic);
            }

            e.DrawBackground();

            if(-1 < e.Index && e.Index < this.Items.Count) {
                TextRenderer.DrawText(e.Graphics, this.Items[e.Index].ToString(), italic ?? this.Font,
                    e.Bounds, fore, e.BackColor);
            }

            if(italic != null) {
                italic.Dispose();
            }
        }

        public object[] Disableds { get; set; }
        private bool IsDisabled(int index) {
            if(this.Disableds == null) {
                return false;
            }
            // Array.IndexOf compares the item's ToString text with Equals, so an entry in
            // Disableds matches only if it is a string.
            return (-1 < index && index < Items.Count) && (Array.IndexOf(this.Disableds, Items[index].ToString()) != -1);
        }
    }
}
