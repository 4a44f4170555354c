/*
 * Shows one shared window that lists files with their hashes in the algorithm picked in its combo
 * box. ShowForm creates the window or brings the open one forward, then adds the paths it is
 * given. Each addition and each algorithm change calls ComputeAll, which hashes every row on a
 * background thread and posts each result back to the UI thread with BeginInvoke. The generation
 * counter is shared by both threads: every run takes a new number, and a run whose number is no
 * longer current stops and drops its results.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The hash window: lists files with their hashes in the algorithm chosen in its list, which
    /// is kept in the HashWindowHashType setting. Files given while it is open are added to it.
    /// </summary>
    internal sealed class FileHashComputer : Form {
        /// <summary>
        /// The single open window, or null once it has closed, so ShowForm knows whether to build a
        /// new one.
        /// </summary>
        private static FileHashComputer instance;
        private readonly ListView listView;
        private readonly ComboBox cmbAlgorithm;
        private readonly Button btnCopy;
        /// <summary>
        /// Raised on the UI thread by each ComputeAll and read by its workers to tell whether their
        /// run is still the newest.
        /// </summary>
        private int generation;

        private FileHashComputer() {
            Text = "EvbeTec - Hash";
            Size = new Size(640, 320);
            StartPosition = FormStartPosition.CenterScreen;
            listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            listView.Columns.Add("Path", 360);
            listView.Columns.Add("Hash", 240);
            cmbAlgorithm = new ComboBox { Dock = DockStyle.Left, DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
            cmbAlgorithm.Items.AddRange(Enum.GetNames(typeof(HashAlgorithms)));
            // Clamps the stored setting into the list's range: with five names, a stored 9 gives 4
            // and -1 gives 0. The handler below is attached after this line, so it neither saves
            // the setting nor starts hashing here.
            cmbAlgorithm.SelectedIndex = Math.Max(0, Math.Min(Config.Get(Scts.HashWindowHashType), cmbAlgorithm.Items.Count - 1));
            cmbAlgorithm.SelectedIndexChanged += (s, e) => {
                Config.Set(Scts.HashWindowHashType, cmbAlgorithm.SelectedIndex);
                ComputeAll();
            };
            btnCopy = new Button { Dock = DockStyle.Right, Text = "Copy", Width = 80 };
            btnCopy.Click += (s, e) => CopyHashes();
            var panel = new Panel { Dock = DockStyle.Bottom, Height = 28, Padding = new Padding(2) };
            panel.Controls.Add(cmbAlgorithm);
            panel.Controls.Add(btnCopy);
            Controls.Add(listView);
            Controls.Add(panel);
        }

        public static void ShowForm(IEnumerable<string> paths) {
            if(instance == null || instance.IsDisposed) {
                instance = new FileHashComputer();
                // Clearing the field on close makes the next ShowForm build a fresh window rather
                // than reuse a closed one.
                instance.FormClosed += (s, e) => instance = null;
                instance.Show();
            }
            else {
                instance.Activate();
            }
            // Runs for both a new and an already open window, so later calls add to the existing
            // list.
            instance.AddFiles(QHash.BuildPathsRecursively(paths));
        }

        /// <summary>
        /// The hash of one file as a hex string, or an empty string when it can't be read.
        /// </summary>
        public static string GetForPath(string path, int algorithm) {
            // Any failure, such as a locked or unreadable file, becomes an empty hash, which
            // CopyHashes leaves out.
            try {
                return QHash.GetForPathSync(path, algorithm);
            }
            catch(Exception) {
                return string.Empty;
            }
        }

        private void AddFiles(IEnumerable<string> files) {
            if(files == null) {
                return;
            }
            foreach(var path in files) {
                // A path already listed, compared without regard to case, is not added a second
                // time.
                if(!listView.Items.Cast<ListViewItem>().Any(item => string.Equals(item.Text, path, StringComparison.OrdinalIgnoreCase))) {
                    listView.Items.Add(new ListViewItem(new[] { path, string.Empty }));
                }
            }
            // Rehashes every row, not only the new ones, so earlier results are recomputed as
            // well.
            ComputeAll();
        }

        /// <summary>
        /// Hashes every listed file on a worker thread; a newer run (another algorithm, more
        /// files) makes the older one stop writing its results.
        /// </summary>
        private void ComputeAll() {
            int gen = ++generation;
            int algorithm = cmbAlgorithm.SelectedIndex;
            // Takes a copy of the paths on the UI thread, so the worker never reads the ListView.
            var paths = listView.Items.Cast<ListViewItem>().Select(item => item.Text).ToList();
            new Thread(() => {
                for(int i = 0; i < paths.Count && gen == generation; i++) {
                    // A path that is no longer a file keeps an empty hash.
                    string hash = File.Exists(paths[i]) ? GetForPath(paths[i], algorithm) : string.Empty;
                    int index = i;
                    // Stops before posting when the form is gone or a newer run has begun.
                    if(IsDisposed || gen != generation) {
                        return;
                    }
                    BeginInvoke((Action)(() => {
                        // Checked again on the UI thread, because a newer run can start after the
                        // post; the index check guards against a list that has become shorter.
                        if(gen == generation && index < listView.Items.Count) {
                            listView.Items[index].SubItems[1].Text = hash;
                        }
                    }));
                }
            }) { IsBackground = true }.Start();
        }

        private void CopyHashes() {
            var items = listView.SelectedItems.Count > 0 ? listView.SelectedItems.Cast<ListViewItem>() : listView.Items.Cast<ListViewItem>();
            // Rows without a hash are skipped; each remaining row becomes the path and its hash
            // separated by a tab.
            var lines = items.Where(item => item.SubItems[1].Text.Length > 0).Select(item => item.Text + "\t" + item.SubItems[1].Text).ToList();
            // When no row has a hash, the clipboard is left unchanged.
            if(lines.Count > 0) {
                Clipboard.SetText(string.Join("\r\n", lines));
            }
        }
    }
}
