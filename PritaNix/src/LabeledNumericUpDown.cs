/*
 * Joins a label or check box and a number box into one option row, and raises the inner controls'
 * change events with the row as sender. The CheckBox property swaps which left-hand control shows,
 * and while it is on, the check state enables or disables the number box. Layout pins the number
 * box to the right edge and gives the left-hand control the rest of the width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A row of the option dialog: a label, or with CheckBox a check box, on the left and a number
    /// box of NumericUpDownWidth on the right. With CheckBox the number box is usable only while
    /// Checked. Values outside Minimum and Maximum are held to the nearer end.
    /// </summary>
    internal sealed class LabeledNumericUpDown : UserControl {
        /// <summary>
        /// The label and the check box share bounds and text, and only one of them is visible at a
        /// time.
        /// </summary>
        private readonly Label label = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true, BackColor = Color.Transparent };
        private readonly CheckBox checkBox = new CheckBox { AutoSize = false, Visible = false, BackColor = Color.Transparent };
        private readonly NumericUpDown numericUpDown = new NumericUpDown { TextAlign = HorizontalAlignment.Right };
        private bool fUseStripeColor;

        public event EventHandler ValueChanged;
        public event EventHandler CheckedChanged;

        public LabeledNumericUpDown() {
            Controls.Add(label);
            Controls.Add(checkBox);
            Controls.Add(numericUpDown);
            numericUpDown.ValueChanged += (s, e) => ValueChanged?.Invoke(this, e);
            // The number box is enabled or disabled before handlers run, so a handler that reads
            // it sees its new state.
            checkBox.CheckedChanged += (s, e) => {
                numericUpDown.Enabled = checkBox.Checked;
                CheckedChanged?.Invoke(this, e);
            };
        }

        [DefaultValue("")]
        public string LabelText {
            get { return label.Text; }
            // Both left-hand controls get the text, so switching CheckBox later needs no copy.
            set { label.Text = checkBox.Text = value; }
        }

        [DefaultValue(false)]
        public bool CheckBox {
            get { return checkBox.Visible; }
            set {
                checkBox.Visible = value;
                label.Visible = !value;
                // Without the check box the number box stays enabled; with it, the number box is
                // enabled only while the box is checked.
                numericUpDown.Enabled = !value || checkBox.Checked;
            }
        }

        [DefaultValue(false)]
        public bool Checked {
            get { return checkBox.Checked; }
            set { checkBox.Checked = value; }
        }

        public decimal Value {
            get { return numericUpDown.Value; }
            // Clamps before assigning, because NumericUpDown throws on out-of-range values: with a
            // range of 0 to 100, 150 becomes 100 and -5 becomes 0.
            set { numericUpDown.Value = Math.Max(numericUpDown.Minimum, Math.Min(numericUpDown.Maximum, value)); }
        }

        public decimal Minimum {
            get { return numericUpDown.Minimum; }
            set { numericUpDown.Minimum = value; }
        }

        public decimal Maximum {
            get { return numericUpDown.Maximum; }
            set { numericUpDown.Maximum = value; }
        }

        public int NumericUpDownWidth {
            get { return numericUpDown.Width; }
            // A new width moves the number box, so the layout is redone at once.
            set { numericUpDown.Width = value; PerformLayout(); }
        }

        [DefaultValue(false)]
        public bool UseStripeColor {
            get { return fUseStripeColor; }
            // Repaints so OnPaintBackground applies or drops the stripe colour.
            set { fUseStripeColor = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            base.OnPaintBackground(e);
            if(fUseStripeColor) {
                using(SolidBrush brush = new SolidBrush(ControlColors.StripeBackground)) {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }
        }

        /// <summary>
        /// The number box stands at the right end, centred in the row; the label takes the rest.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e) {
            base.OnLayout(e);
            // For example, a 300 by 24 row with an 80 by 20 box puts the box at (220, 2) and makes
            // the label 216 wide; a box taller than the row stays at top 0.
            numericUpDown.Location = new Point(ClientSize.Width - numericUpDown.Width, Math.Max(0, (ClientSize.Height - numericUpDown.Height) / 2));
            label.Bounds = checkBox.Bounds = new Rectangle(0, 0, Math.Max(0, numericUpDown.Left - 4), ClientSize.Height);
        }
    }
}
