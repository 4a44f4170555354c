/*
 * Lets the user pick one icon from a file. The path, typed or browsed, is read icon by icon into
 * an image list shown in a list view, and the selected item's position together with the path
 * forms the result. Setting Path or IconResource refills the list, and so does leaving the path
 * box. indexInitial carries the icon to preselect from IconResource into LoadIcons, while setting
 * Path resets it to 0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Chooses an icon from a file (a program, library or icon file): the icons of Path are
    /// listed, and the one chosen is given as IconResource, "path,index".
    /// </summary>
    internal sealed class IconPickDialog : Form {
        private const int IconSize = 32;
        private readonly TextBox tbPath = new TextBox { Width = 320 };
        private readonly ListView lvIcons = new ListView { Size = new Size(400, 240), MultiSelect = false, HideSelection = false };
        private readonly ImageList imageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(IconSize, IconSize) };
        private int indexInitial;

        public IconPickDialog() {
            Text = "Change Icon";
            Font = Graphic.CreateDefaultFont();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            lvIcons.LargeImageList = imageList;
            var btnBrowse = new Button { Text = "...", AutoSize = true };
            var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            var rowPath = new FlowLayoutPanel { AutoSize = true };
            rowPath.Controls.AddRange(new Control[] { tbPath, btnBrowse });
            var rowButtons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            rowButtons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            var panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12) };
            panel.Controls.AddRange(new Control[] { rowPath, lvIcons, rowButtons });
            Controls.Add(panel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            btnBrowse.Click += (s, e) => {
                using(var ofd = new OpenFileDialog { Filter = "Icons (*.ico;*.exe;*.dll)|*.ico;*.exe;*.dll|All files (*.*)|*.*" }) {
                    if(ofd.ShowDialog(this) == DialogResult.OK) {
                        // Assigning Path reloads the list and makes the first icon the one to
                        // preselect.
                        Path = ofd.FileName;
                    }
                }
            };
            // A typed path is read only when focus leaves the box, not on every keystroke.
            tbPath.Leave += (s, e) => LoadIcons();
            // Setting DialogResult on the modal form closes it, so a double-click acts like OK.
            lvIcons.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };
        }

        /// <summary>
        /// The file whose icons are listed.
        /// </summary>
        public string Path {
            get { return tbPath.Text; }
            set {
                tbPath.Text = value ?? string.Empty;
                indexInitial = 0;
                LoadIcons();
            }
        }

        /// <summary>
        /// "path,index" of the chosen icon, or empty when none is chosen.
        /// </summary>
        public string IconResource {
            get {
                // The item index equals the icon index because LoadIcons adds item i with image i
                // in order. For example, the third icon of a.dll gives "a.dll,2".
                return lvIcons.SelectedIndices.Count == 0 ? string.Empty : tbPath.Text + "," + lvIcons.SelectedIndices[0];
            }
            set {
                string path;
                int index;
                // A value that can't be parsed leaves the path, the list and the preselection as
                // they were.
                if(Graphic.TryParseIconResourceToPathIndex(value, out path, out index)) {
                    tbPath.Text = path;
                    indexInitial = index;
                    LoadIcons();
                }
            }
        }

        /// <summary>
        /// Lists icons 0, 1, ... of the file until one can't be had, and selects the initial one.
        /// </summary>
        private void LoadIcons() {
            lvIcons.BeginUpdate();
            lvIcons.Items.Clear();
            imageList.Images.Clear();
            // The loop has no upper bound and stops at the first index for which no icon loads. A
            // bad path or a file without icons therefore leaves the list empty.
            for(int i = 0; ; i++) {
                IntPtr hIcon = Graphic.LoadIconFromResource(tbPath.Text + "," + i, IconSize);
                if(hIcon == IntPtr.Zero) {
                    break;
                }
                using(Icon icon = Icon.FromHandle(hIcon)) {
                    imageList.Images.Add(icon.ToBitmap());
                }
                // Icon.FromHandle does not own the handle, so the handle is destroyed here once
                // its bitmap copy is in the image list.
                Interop.PInvoke.DestroyIcon(hIcon);
                lvIcons.Items.Add(new ListViewItem(string.Empty, i));
            }
            // An index past the icons found, for example 5 when the file has 3, selects nothing.
            if(indexInitial >= 0 && indexInitial < lvIcons.Items.Count) {
                lvIcons.Items[indexInitial].Selected = true;
                lvIcons.Items[indexInitial].EnsureVisible();
            }
            lvIcons.EndUpdate();
        }

        /// <summary>
        /// The image list is not among the form's controls, so it is disposed here.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing) {
                imageList.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
