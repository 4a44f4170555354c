/*
 * Tests for the option dialog and the check box list, run against the current user's registry
 * root. The constructor records the value names under that root, and Dispose deletes any added
 * since along with the AppLauncher subkey tree, so settings written by Apply do not outlive the
 * test. The dialog test reaches private controls through reflection and pumps the message loop
 * after each page switch. It then applies the changes and reloads Config from the registry to
 * check what was stored.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix;
using Xunit;

namespace PritaNix.Tests {
    public class OptionDialogTests : IDisposable {
        /// <summary>
        /// Value names present under the user root when the fixture was built; Dispose deletes only
        /// names missing from this set, so values that existed before are kept.
        /// </summary>
        private readonly string[] valuesBefore;

        public OptionDialogTests() {
            using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                valuesBefore = rk.GetValueNames();
            }
        }

        /// <summary>
        /// xUnit disposes each test class instance after its test. DeleteSubKeyTree with false does
        /// not throw when AppLauncher is absent.
        /// </summary>
        public void Dispose() {
            using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                foreach(string name in rk.GetValueNames().Except(valuesBefore)) {
                    rk.DeleteValue(name);
                }
                rk.DeleteSubKeyTree("AppLauncher", false);
            }
        }

        /// <summary>
        /// The option dialog built over the default settings opens and shows each of its pages
        /// once; a flag, a number, a launcher entry and a shortcut changed in it are saved by
        /// Apply. A launcher item or group shortcut with Ctrl keeps its Ctrl when shown and when
        /// the group's shortcut box is unticked.
        /// </summary>
        [Fact]
        public void OptionDialogShowsEachPageAndAppliesItsSettings() {
            // Config is initialized here and again before the reload at the end, so the second
            // load starts from fresh values.
            Config.Initialize(false);
            StringResources.Initialize();
            UserEvents.Initialize();
            using(var dialog = new OptionDialog(new PluginManager(null), null)) {
                // Reads a private instance field of the dialog by name and casts it; a name with
                // no such field fails with an exception.
                T Field<T>(string name) => (T)typeof(OptionDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                dialog.Show();
                // Lets the queued show and layout messages run before the pages are inspected.
                Application.DoEvents();
                var optionControl = Field<OptionControl>("optionControl");
                // The last page holds search results.
                for(int i = 0; i < optionControl.Items.Count - 1; i++) {
                    // The loop stops one short of Count, so the search results page is never
                    // selected.
                    optionControl.SelectedIndex = i;
                    Application.DoEvents();
                    Assert.True(optionControl.Items[i].Visible);
                }

                // Takes the opposite of the current value, so the later assertion can only pass if
                // Apply wrote it.
                bool checkUpdate = !Config.Bool(Scts.CheckUpdate);
                Field<CheckBox>("chbUpdateCheck").Checked = checkUpdate;
                // Read back as 7000 after the reload, so 7 in this box is stored as 7 × 1000.
                Field<LabeledNumericUpDown>("lnResolverLongTimeout").Value = 7;

                var treeViewAppLauncher = Field<TreeView>("treeViewAppLauncher");
                // Finds the launcher page as the one whose control contains the tree, not by a
                // fixed index.
                optionControl.SelectedIndex = optionControl.Items.FindIndex(item => item.Contains(treeViewAppLauncher));
                Application.DoEvents();
                Field<Button>("btnNewApplicationItem").PerformClick();
                // Closes any label edit on the new node, keeping its result, before the text is
                // set in code.
                treeViewAppLauncher.SelectedNode.EndEdit(false);
                treeViewAppLauncher.SelectedNode.Text = "Editor";
                Field<TextBox>("tbPath").Text = "/usr/bin/editor";
                TreeNode app = treeViewAppLauncher.SelectedNode;
                ((MenuItemArguments)app.Tag).KeyShortcut = (int)(Keys.Control | Keys.A) | 0x100000;
                // Moving the selection away and back makes the dialog show the node again; the
                // asserts check that the text box shows plain Ctrl+A and that the box is ticked.
                treeViewAppLauncher.SelectedNode = app.Parent;
                treeViewAppLauncher.SelectedNode = app;
                Assert.Equal(KeyShortcuts.ToString(Keys.Control | Keys.A), Field<TextBox>("tbApplicationKey").Text);
                Assert.True(Field<CheckBox>("chbApplicationKey").Checked);

                var treeViewGroup = Field<TreeView>("treeViewGroup");
                optionControl.SelectedIndex = optionControl.Items.FindIndex(item => item.Contains(treeViewGroup));
                Application.DoEvents();
                Field<Button>("btnNewGroupItem").PerformClick();
                TreeNode group = treeViewGroup.SelectedNode;
                group.EndEdit(false);
                ((MenuItemArguments)group.Tag).KeyShortcut = (int)(Keys.Control | Keys.A) | 0x100000;
                treeViewGroup.SelectedNode = group.Parent;
                treeViewGroup.SelectedNode = group;
                Field<CheckBox>("chbGroupKey").Checked = false;
                Assert.Equal((int)(Keys.Control | Keys.A), ((MenuItemArguments)group.Tag).KeyShortcut);
                // Removing the group here means Apply has no group to save.
                group.Remove();

                // As the key is pressed on the first row of the shortcut list.
                var listViewKeyboard = Field<ListView>("listViewKeyboard");
                listViewKeyboard.Items[0].Selected = true;
                // Calls the private handler directly with Ctrl+Shift+F9, standing in for a real
                // key press on the selected row.
                typeof(OptionDialog).GetMethod("listViewKeyboard_PreviewKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(dialog, new object[] { listViewKeyboard, new PreviewKeyDownEventArgs(Keys.Control | Keys.Shift | Keys.F9) });

                Field<Button>("btnApply").PerformClick();
                dialog.Close();

                // Clearing these in memory means the asserts below can only pass on values read
                // back from the registry.
                Config.ResolverLongTimeout = 0;
                Config.ShortcutKeys = new int[0];
                Config.Initialize();
                using(RegistryKey rk = RegistryUtil.OpenUserRoot(false)) {
                    Config.LoadPersistentValues(new PersistenceReader(rk));
                }
                Assert.Equal(checkUpdate, Config.Bool(Scts.CheckUpdate));
                Assert.Equal(7000, Config.ResolverLongTimeout);
                // The saved shortcut carries the same extra bit that the tree shortcuts were
                // given.
                Assert.Contains((int)(Keys.Control | Keys.Shift | Keys.F9) | 0x100000, Config.ShortcutKeys);
                // The launcher item is stored as a value named by its text, and the first element
                // of the string array is its path.
                using(RegistryKey rk = RegistryUtil.OpenUserRoot("AppLauncher", false, false)) {
                    Assert.Equal("/usr/bin/editor", ((string[])rk.GetValue("Editor"))[0]);
                }
            }
        }

        /// <summary>
        /// Shift+Tab in a check box list with no row selected leaves the selection as it is and
        /// lets the focus move on.
        /// </summary>
        [Fact]
        public void ShiftTabInACheckBoxListWithNoRowSelectedKeepsTheSelection() {
            using(var list = new CheckBoxCollection()) {
                list.Items.AddRange(new object[] { "a", "b" });
                var e = new PreviewKeyDownEventArgs(Keys.Tab | Keys.Shift);
                // Calls the protected handler by reflection. SelectedIndex stays -1 and IsInputKey
                // stays false, so Tab is left for focus navigation.
                typeof(CheckBoxCollection).GetMethod("OnPreviewKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { e });
                Assert.Equal(-1, list.SelectedIndex);
                Assert.False(e.IsInputKey);
            }
        }
    }
}
