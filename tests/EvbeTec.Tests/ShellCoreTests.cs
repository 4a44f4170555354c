/*
 * Integration tests for batch and list renaming, the rename window, new file creation, file
 * hashing, group files, saved groups, script equality, the tab table's keys and selection events,
 * menu and toolbar image drawing, and the rename verb on a second view. Each test instance gets
 * its own temporary folder, which Dispose removes with its contents. Tests that change shared
 * state such as the current directory, UI culture, Config values or registry groups restore it in
 * finally blocks. Background work is awaited either through a callback that sets an event or by
 * pumping the message loop with a bounded number of tries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using PritaNix;
using PritaNix.Interop;
using Xunit;

namespace PritaNix.Tests {
    /// <summary>
    /// Needs PritaNix built with FileRenamer and its window (FileRenameCommand, FileRenameTargetInfo,
    /// ComparableObject, FileTypeCache, RegexLib), QHash with FileHashComputer and HashAlgorithms,
    /// and QGroupOpener (Resources_String for its texts), and ExplorerManager with its extra view bar.
    /// </summary>
    public class ShellCoreTests : IDisposable {
        /// <summary>
        /// A GUID per instance keeps parallel or leftover folders apart; the "N" format has no
        /// hyphens.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ShellCoreTests_" + Guid.NewGuid().ToString("N"));

        public ShellCoreTests() {
            Directory.CreateDirectory(dir);
        }

        public void Dispose() {
            // Recursive delete, so files written by the test go with the folder.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void BatchRenameNumbersAndUppercasesMatchingFilesOnly() {
            // Only the two .txt names match the find pattern below; c.log must end up unfetched.
            foreach(var name in new[] { "a.txt", "b.txt", "c.log" }) {
                File.WriteAllText(Path.Combine(dir, name), name);
            }
            // The regex captures the base name. Per the assertion, "$U[$1]" yields the capture in
            // uppercase and "??" a two-digit counter from Start by Increment, so "a" becomes
            // "A_01.txt" and "b" becomes "B_02.txt".
            var command = new FileRenameCommand(FileRenameMode.Replace) {
                FindString = @"(.*)\.txt", UseRegex = true, ReplaceString = "$U[$1]_??.txt",
                Targets = FileRenameTargets.File, Consecutive = true, Start = 1, Increment = 1
            };
            // FetchTargets reports completion through FetchCallback. The wait is capped at ten
            // seconds, and a timeout fails the test.
            var done = new ManualResetEventSlim();
            command.FetchCallback = c => done.Set();
            new FileRenamer(null, null) { Path = dir }.FetchTargets(command);
            Assert.True(done.Wait(10000));

            // number is passed by ref and advanced by each call, so sorting by name first fixes a
            // → 01 and b → 02.
            int number = command.Start;
            var newNames = command.FetchedItems.OrderBy(t => t.Name).Select(t => FileRenamer.CreateSubstitutedName(t.Name, command, ref number));
            Assert.Equal(new[] { "A_01.txt", "B_02.txt" }, newNames);
            Assert.Equal("c.log", Assert.Single(command.UnfetchedItems).Name);
        }

        [Fact]
        public void ListRenameWithAnInvalidPatternReportsFailure() {
            File.WriteAllText(Path.Combine(dir, "a.txt"), "a");
            var command = new FileRenameCommand(FileRenameMode.List) {
                FindString = "(", UseRegex = true, Names = new System.Collections.Generic.List<string> { "b.txt" }
            };
            // "(" is an unbalanced group, so RenameByList must return false instead of throwing.
            Assert.False(new FileRenamer(null, null) { Path = dir }.RenameByList(command));
        }

        [Fact]
        public void RenameWindowPreviewsNumberedNamesAndReportsTheRename() {
            foreach(var name in new[] { "b.txt", "a.txt" }) {
                File.WriteAllText(Path.Combine(dir, name), name);
            }
            // The proxy is given a callback that returns no paths and an action that does nothing.
            using(var dialog = new FileRenameDialog(new FileOperationProxy(tv => new string[0], () => { }), IntPtr.Zero)) {
                Func<string, object> field = name => typeof(FileRenameDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                var preview = (ListView)field("lvPreview");
                var status = (Label)field("lblStatus");
                // Flattens the preview into "old>new" pairs joined by spaces, with "!" for rows
                // drawn in red, so any error row changes the string.
                Func<string> shown = () => string.Join(" ", preview.Items.Cast<ListViewItem>().Select(i => i.Text + ">" + i.SubItems[1].Text + (i.ForeColor == Color.Red ? "!" : "")));
                // Polls up to 500 times with 20 ms sleeps, about ten seconds, pumping messages
                // between tries. It returns either way, and the assertion that follows decides the
                // outcome.
                Action<Func<bool>> pumpUntil = done => {
                    for(int i = 0; i < 500 && !done(); i++) {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                };
                // b.txt is written first, yet the expected preview lists a.txt as 01, so the
                // numbering follows name order and not creation order.
                dialog.Show(null, dir, false, TargetView.Invalid);
                ((CheckBox)field("chbNumber")).Checked = true;
                ((TextBox)field("tbFind")).Text = "*.txt";
                ((TextBox)field("tbReplace")).Text = "new_??.txt";
                pumpUntil(() => shown() == "a.txt>new_01.txt b.txt>new_02.txt");
                Assert.Equal("a.txt>new_01.txt b.txt>new_02.txt", shown());

                ((Button)field("btnRename")).PerformClick();
                // Waits for the status line, which the rename updates once it has run.
                pumpUntil(() => status.Text.StartsWith("Renamed "));
                Assert.StartsWith("Renamed ", status.Text);
            }
        }

        [Fact]
        public void NewFileFromABareNameIsMadeInTheCurrentFolder() {
            string cwd = Environment.CurrentDirectory;
            // The current directory is process-wide, so it is restored in finally even if an
            // assertion fails.
            Environment.CurrentDirectory = dir;
            try {
                // A bare name resolves against the current directory, and the bare name is
                // returned.
                Assert.Equal("new.txt", FileOperationHelper.CreateNewFileFromPath(null, "new.txt", true, true));
                Assert.True(File.Exists(Path.Combine(dir, "new.txt")));
            }
            finally {
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void FileHashOfAFile() {
            string path = Path.Combine(dir, "abc.bin");
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes("abc"));
            // Digests come back as uppercase hex: 32 digits for MD5, 8 for XXHash32 and 16 for
            // XXHash64. The last one goes through QHash's synchronous entry point.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", FileHashComputer.GetForPath(path, (int)HashAlgorithms.MD5));
            Assert.Equal("32D153FF", FileHashComputer.GetForPath(path, (int)HashAlgorithms.XXHash32));
            Assert.Equal("44BC2CF5AD770999", QHash.GetForPathSync(path, (int)HashAlgorithms.XXHash64));
        }

        [Fact]
        public void GroupFileListsItsGroupNames() {
            string path = Path.Combine(dir, "work" + QGroupOpener.EXT_QTG);
            // The lines are "Projects", an empty line, 129 x's and "Photos". Only the first and
            // last come back, so both the empty line and the 129-character line are skipped.
            File.WriteAllText(path, "Projects\r\n\r\n" + new string('x', 129) + "\r\nPhotos\r\n", Encoding.UTF8);
            Assert.Equal(new[] { "Projects", "Photos" }, QGroupOpener.ReadGroupFiles(new[] { path }, true, IntPtr.Zero));
        }

        [Fact]
        public void ListRenameRangeTokenTakesATwoDigitGroupNumber() {
            // Twelve one-letter groups, so group 12 holds "l". The expected result is that text,
            // which means "12" in the token is read as a single group number.
            var command = new FileRenameCommand(FileRenameMode.List) { Regex = new Regex("(a)(b)(c)(d)(e)(f)(g)(h)(i)(j)(k)(l)") };
            Assert.Equal("l", FileRenamer.CreateSubstitutedNameForList("abcdefghijkl", "$[1-12]", string.Empty, command));
        }

        [Fact]
        public void SavedGroupKeepsItsColor() {
            // A random name keeps the test clear of real groups; one item is added before saving.
            var group = new GroupItemInfo("ShellCoreTests_" + Guid.NewGuid().ToString("N")) { Color = 0x3366CC };
            group.Add(new byte[] { 2, 0, 0, 0 });
            group.Save();
            try {
                using(var key = RegistryUtil.OpenUserRoot(@"Groups\" + group.Name, false)) {
                    Assert.Equal(0x3366CC, GroupItemInfo.FromRegistryKey(key, group.Name).Color);
                }
            }
            finally {
                // The saved subkey is deleted in finally, so a failed assertion leaves nothing in
                // the registry.
                using(var groups = RegistryUtil.OpenUserRoot("Groups", true)) {
                    groups.DeleteSubKeyTree(group.Name, false);
                }
            }
        }

        [Fact]
        public void ScriptEqualsTakesEqualIntegersAsEqual() {
            Assert.True(ScriptingHelper.Equals(1, 1));
        }

        [Fact]
        public void DownKeyInRightToLeftTabTableSelectsTheNextItem() {
            var culture = Thread.CurrentThread.CurrentUICulture;
            // A right-to-left UI culture; Down must still move the selection from index 0 to 1.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("ar-SA");
            try {
                using(var form = new DpiAwareForm())
                using(var table = new TableLayoutPanelEx { ParentForm = form }) {
                    // Keeps layout from running while items are added.
                    table.SuspendLayout();
                    table.AddItem(new TableTabItem(new byte[2]));
                    table.AddItem(new TableTabItem(new byte[2]));
                    table.SelectedIndices = new List<int> { 0 };
                    // ProcessCmdKey is protected, so it is invoked by reflection with an empty
                    // Message.
                    typeof(TableLayoutPanelEx).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(table, new object[] { new Message(), Keys.Down });
                    Assert.Equal(new[] { 1 }, table.SelectedIndices);
                }
            } finally {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void SelectingTheFirstOfThreeTabTableItemsIsReportedAsSelected() {
            using(var form = new DpiAwareForm())
            using(var table = new TableLayoutPanelEx { ParentForm = form }) {
                table.SuspendLayout();
                for(int i = 0; i < 3; i++) {
                    table.AddItem(new TableTabItem(new byte[2]));
                }
                var actions = new List<TabControlAction>();
                // Collects each action raised; selecting index 0 must raise exactly one, and it
                // must be Selected.
                table.SelectedItemChanged += (sender, e) => actions.Add(e.Action);
                table.SelectedIndices = new List<int> { 0 };
                Assert.Equal(TabControlAction.Selected, Assert.Single(actions));
            }
        }

        [Fact]
        public void NavigationArrowStaysInTheImageCacheAfterAHoverPaint() {
            using(var menu = new DropDownMenuBase(null, false, false, true))
            using(var canvas = new Bitmap(16, 16))
            using(var g = Graphics.FromImage(canvas)) {
                var item = new QMenuItem("Back") { MenuItemArguments = new MenuItemArguments(dir, null, null, 0, MenuGenre.None) { IsBack = true } };
                menu.Items.Add(item);
                // Selecting the back item makes the renderer draw it in its hovered state.
                item.Select();
                typeof(Win7MenuRenderer).GetMethod("RenderItemImageCore", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(new Win7MenuRenderer(), new object[] { new ToolStripItemImageRenderEventArgs(g, item, new Rectangle(0, 0, 16, 16)), false });
                // After the paint, the back arrow bitmap must still be in the shared cache with a
                // nonzero width.
                Assert.True(ToolStripRendererHelper.ImageCache[BmpCacheKey.Back16].Width > 0);
            }
        }

        /// <summary>
        /// A .bmp toolbar background tiled over white: its magenta half is transparent, so white
        /// shows there.
        /// </summary>
        [Fact]
        public void TiledBmpToolbarImageShowsTheBackColorWhereMagenta() {
            string path = Path.Combine(dir, "toolbar.bmp");
            using(var image = new Bitmap(4, 4)) {
                using(var g = Graphics.FromImage(image)) {
                    g.Clear(Color.Magenta);
                    // The left two columns of the 4×4 image are blue and the right two magenta.
                    g.FillRectangle(Brushes.Blue, 0, 0, 2, 4);
                }
                image.Save(path, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            Config.Initialize(false);
            // The previous path and mode are saved here and restored in finally, since Config is
            // shared by other tests.
            string pathBefore = Config.Path_RebarImage;
            int modeBefore = Config.Get(Scts.RebarBackgroundImageMode);
            try {
                Config.Path_RebarImage = path;
                // Mode 0 is the tiled mode this test exercises.
                Config.Set(Scts.RebarBackgroundImageMode, 0);
                var msg = new Message();
                using(var helper = new ToolbarImageHelper())
                using(var canvas = new Bitmap(8, 8)) {
                    using(var g = Graphics.FromImage(canvas)) {
                        // The 4×4 image tiles twice each way over 8×8. Pixel (5,5) falls on column
                        // 1 of the second tile, which is blue, and (7,5) on column 3, which is
                        // magenta and shows the white back color.
                        Assert.True(helper.Draw(g, new Rectangle(0, 0, 8, 8), ref msg, null, Color.White));
                    }
                    Assert.Equal(Color.Blue.ToArgb(), canvas.GetPixel(5, 5).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), canvas.GetPixel(7, 5).ToArgb());
                }
            } finally {
                Config.Path_RebarImage = pathBefore;
                Config.Set(Scts.RebarBackgroundImageMode, modeBefore);
            }
        }

        /// <summary>
        /// A view stub with a fixed folder and no shell view or navigation pane.
        /// </summary>
        private sealed class FolderView : CustomViewBase {
            public FolderView(string path) { Path = path; }
            public override bool ReleaseShellView => false;
            public override NavigationPane NavigationPane => null;
            public override void OnViewCreated(IShellView shellView) { }
        }

        /// <summary>
        /// A bar whose active view is always the stub.
        /// </summary>
        private sealed class ViewBar : QSecondViewBar {
            private readonly CustomViewBase view;
            public ViewBar(CustomViewBase view) { this.view = view; }
            internal override CustomViewBase ActiveView => view;
        }

        [Fact]
        public void RenameToolOfTheSecondViewOpensTheRenamerOnItsFolder() {
            File.WriteAllText(Path.Combine(dir, "alpha.txt"), "a");
            File.WriteAllText(Path.Combine(dir, "beta.log"), "b");
            using(var window = new Form())
            using(var bar = new ViewBar(new FolderView(dir))) {
                var manager = new ExplorerManager(window.Handle, null);
                bar.CreateControl();
                manager.Toolbars.SecondViewBar = bar;
                // Sends the StartRename verb as a context menu message aimed at the second view.
                // The rename window must open on the stub's folder.
                manager.OnDynamicVerbInvoked(Message.Create(IntPtr.Zero, RegisteredMessage.ShellContextmenuHandler, (IntPtr)(int)ShellContextMenuVerb.StartRename, IntPtr.Zero), TargetView.Second);
                // Single asserts exactly one rename window is open; its first control is a table
                // whose first text box is the find pattern.
                using(FileRenameDialog renamer = Application.OpenForms.OfType<FileRenameDialog>().Single()) {
                    Control table = renamer.Controls[0];
                    table.Controls.OfType<TextBox>().First().Text = "*.txt";
                    ListView preview = table.Controls.OfType<ListView>().Single();
                    // The same bounded polling, until the preview has any rows.
                    for(int i = 0; i < 500 && preview.Items.Count == 0; i++) {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                    // Only alpha.txt matches "*.txt", so beta.log is not listed.
                    Assert.Equal("alpha.txt", Assert.Single(preview.Items.Cast<ListViewItem>()).Text);
                }
                manager.Close();
            }
        }
    }
}
