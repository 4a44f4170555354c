/*
 * A combo box that, when owner drawing is on, paints each item's text itself and, while an item is
 * highlighted in the open list, shows the string at the same index of TooltipSource beside the
 * control. Closing the list hides the tooltip. Only the IContainer constructor turns owner drawing
 * on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    sealed class ComboBoxWithTooltip : ComboBox {

        private ToolTip toolTip;

        public IList<string> TooltipSource { get; set; }

        public ComboBoxWithTooltip() {
            this.toolTip = new ToolTip();
        }

        public ComboBoxWithTooltip(IContainer component) {
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.toolTip = new ToolTip(component);
        }

        protected override void OnDrawItem(DrawItemEventArgs e) {
            base.OnDrawItem(e);
            e.DrawBackground();

            if(e.Index > -1) {
                using(SolidBrush brush = new SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(GetItemText(this.Items[e.Index]), e.Font, brush, e.Bounds);

                // The tooltip sits 4 pixels right of the control, level with the highlighted row;
                // an index past the end of TooltipSource hides it instead.
                if(e.State.HasFlag(DrawItemState.Selected)) {
                    if(TooltipSource != null && e.Index < TooltipSource.Count)
                        toolTip.Show(TooltipSource[e.Index], this, Width + 4, Height + e.Bounds.Y);
                    else
                        toolTip.Hide(this);
                }
            }
        }

        protected override void OnDropDownClosed(EventArgs e) {
            toolTip.Hide(this);
            base.OnDropDownClosed(e);
        }
    }
}
