/*
 * Builds a fixed dialog for choosing a dynamic colour for a folder view rule. The user picks
 * either the accent or the background colour and sets a luminosity, and a swatch shows the result
 * as it changes. The constructor seeds the radio buttons and the track bar from the given values
 * and lays them out with OK and Cancel in a top-down flow. It wires every change to UpdateSample.
 * The caller reads DynamicColor and Luminosity after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Picks a dynamic colour for a folder view rule: the accent or the background colour of the
    /// system, at a luminosity from 0 to 100 percent, with a swatch of the result.
    /// </summary>
    internal sealed class DynamicColorForm : Form {
        private readonly RadioButton rbAccent = new RadioButton { Text = "Accent color", AutoSize = true };
        private readonly RadioButton rbBackground = new RadioButton { Text = "Background color", AutoSize = true };
        private readonly TrackBar trackBar = new TrackBar { Minimum = 0, Maximum = 100, TickFrequency = 10, Width = 240 };
        private readonly Panel panelSample = new Panel { Size = new Size(240, 32), BorderStyle = BorderStyle.FixedSingle };

        public DynamicColorForm(FolderViewDynamicColor dynamicColor, int luminosity) {
            Text = "Dynamic color";
            Font = Graphic.CreateDefaultFont();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Any value other than Background starts with Accent checked, so exactly one of the
            // pair begins checked.
            rbAccent.Checked = dynamicColor != FolderViewDynamicColor.Background;
            rbBackground.Checked = dynamicColor == FolderViewDynamicColor.Background;
            // Clamps the seed into the track bar's 0 to 100 range, because TrackBar rejects a
            // Value outside Minimum and Maximum; for example 130 becomes 100 and -5 becomes 0.
            trackBar.Value = Math.Max(0, Math.Min(100, luminosity));
            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12) };
            var buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.AddRange(new Control[] { btnOK, btnCancel });
            panel.Controls.AddRange(new Control[] { rbAccent, rbBackground, trackBar, panelSample, buttons });
            Controls.Add(panel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            // Only rbAccent is watched: both radio buttons sit in the same panel, so checking
            // either one also flips rbAccent and raises this event.
            rbAccent.CheckedChanged += (s, e) => UpdateSample();
            trackBar.ValueChanged += (s, e) => UpdateSample();
            // Paints the swatch once for the starting values, since the handlers above were
            // attached after those values were set.
            UpdateSample();
        }

        public FolderViewDynamicColor DynamicColor {
            get { return rbBackground.Checked ? FolderViewDynamicColor.Background : FolderViewDynamicColor.Accent; }
        }

        public int Luminosity {
            get { return trackBar.Value; }
        }

        private void UpdateSample() {
            // Divides by 100.0 rather than 100 so the fraction keeps its decimals; a track value
            // of 35 gives 0.35 instead of 0.
            panelSample.BackColor = ViewColorManager.GetCurrentDynamicColor(DynamicColor, Luminosity / 100.0);
        }
    }
}
