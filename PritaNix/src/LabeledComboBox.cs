using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A row of the option dialog: a label on the left and a drop-down list of ComboBoxWidth on
    /// the right. SelectedIndexChanged comes from the list with this control as sender.
    /// </summary>
    internal sealed class LabeledComboBox : UserControl {
        private readonly Label label = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true, BackColor = Color.Transparent };
        private readonly ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private bool fUseStripeColor;

        public event EventHandler SelectedIndexChanged;

        public LabeledComboBox() {
            Controls.Add(label);
            Controls.Add(comboBox);
            comboBox.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e);
        }

        public ComboBox ComboBox {
            get { return comboBox; }
        }

        [DefaultValue("")]
        public string LabelText {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public int ComboBoxWidth {
            get { return comboBox.Width; }
            set { comboBox.Width = value; PerformLayout(); }
        }

        /// <summary>
        /// Paints the row in the stripe colour of the option dialog.
        /// </summary>
        [DefaultValue(false)]
        public bool UseStripeColor {
            get { return fUseStripeColor; }
            set { fUseStripeColor = value; Invalidate(); }
        }

        public ComboBox.ObjectCollection Items {
            get { return comboBox.Items; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex {
            get { return comboBox.SelectedIndex; }
            set { comboBox.SelectedIndex = value; }
        }

        /// <summary>
        /// The user event (a command button's persistent ID) that the "user event" item stands
        /// for; -2 while none is chosen.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int UserEventValue { get; set; }

        /// <summary>
        /// The row number of the control among the rows its handler serves.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Index { get; set; }

        protected override void OnPaintBackground(PaintEventArgs e) {
            base.OnPaintBackground(e);
            if(fUseStripeColor) {
                using(SolidBrush brush = new SolidBrush(ControlColors.StripeBackground)) {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }
        }

        /// <summary>
        /// The list stands at the right end, centred in the row; the label takes the rest.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e) {
            base.OnLayout(e);
            comboBox.Location = new Point(ClientSize.Width - comboBox.Width, Math.Max(0, (ClientSize.Height - comboBox.Height) / 2));
            label.Bounds = new Rectangle(0, 0, Math.Max(0, comboBox.Left - 4), ClientSize.Height);
        }
    }
}
