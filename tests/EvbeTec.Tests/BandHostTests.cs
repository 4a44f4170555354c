/*
 * Each test loads real bands into a plain shown form through BandHost.Program.LoadBand, drives
 * them through public members or, where needed, private members reached by reflection, and checks
 * the result. Every band is released with CloseDW in a finally block, so a failed assertion does
 * not leave it attached to the form. Tests that change Config settings read the old values first
 * and put them back afterwards. The collection attribute groups this class with the other tests
 * that share the same registry state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BandObjectLib;
using PritaNix;
using PritaNix.Interop;
using Xunit;

namespace PritaNix.Tests {
    /// <summary>
    /// The bands as examples/BandHost loads them: created, sited in its one window, whose service
    /// provider hands out the shell browser stand-in, placed and shown.
    /// </summary>
    [Collection("PritaNix registry")]
    public class BandHostTests {
        /// <summary>
        /// xUnit creates a new instance for each test, so this setup runs again before every test
        /// and always before any band is created.
        /// </summary>
        public BandHostTests() {
            Config.Initialize(false);
            StringResources.Initialize();
            UserEvents.Initialize();
        }

        [Fact]
        public void CommandBarCreatesTheButtonsOfItsList() {
            CommandButtonManager.Initialize();
            using(var form = new Form()) {
                form.Show();
                var bar = (QCommandBar)BandHost.Program.LoadBand(form, typeof(QCommandBar));
                try {
                    ToolStrip toolStrip = ((ICommandControlOwner)bar).CommandControl.Controls.OfType<ToolStrip>().Single();
                    // Without this check the next assertion would pass on two empty sequences.
                    Assert.NotEmpty(CommandButtonManager.Items1st);
                    // Command buttons are compared by ButtonInfo and other items by Tag. The two
                    // sequences must match in count and order.
                    Assert.Equal(CommandButtonManager.Items1st, toolStrip.Items.Cast<ToolStripItem>().Select(item => (item as ICommandButton)?.ButtonInfo ?? item.Tag));
                }
                finally {
                    // Runs even when an assertion fails, so the band is always closed.
                    bar.CloseDW(0);
                }
            }
        }

        /// <summary>
        /// A locked tab that goes up opens the parent in a tab beside it.
        /// </summary>
        [Fact]
        public void GoUpOneLevelFromALockedTabOpensANewTab() {
            // Both settings are saved here so the finally block can restore them for later tests.
            bool fCanNotNavigate = Config.Bool(Scts.LockedTabCanNotNavigate), fPrevents = Config.Bool(Scts.LockedTabPreventsSelectionChange);
            using(var form = new Form()) {
                form.Show();
                // The window's first horizontal bar sets its manager up.
                BandObject commandBar = BandHost.Program.LoadBand(form, typeof(QCommandBar));
                var bar = (QSecondViewBar)BandHost.Program.LoadBand(form, typeof(QSecondViewBar));
                try {
                    Config.Set(Scts.LockedTabCanNotNavigate, true);
                    Config.Set(Scts.LockedTabPreventsSelectionChange, false);
                    var log = new NavigationLog();
                    log.OnNavigationComplete(new byte[] { 6, 0, 0x31, 0x61, 6, 0, 0x31, 0x62, 0, 0 });
                    bar.ReparentTab(new QTabItem(log, true));

                    bar.InvokeCommand(new CommandInfo(BarCommand.GoUpOneLevel));
                    // With LockedTabCanNotNavigate on, the tab cannot move to the parent itself.
                    // The parent therefore opens in a second tab.
                    Assert.Equal(2, bar.tabControl.TabCount);
                }
                finally {
                    Config.Set(Scts.LockedTabCanNotNavigate, fCanNotNavigate);
                    Config.Set(Scts.LockedTabPreventsSelectionChange, fPrevents);
                    bar.CloseDW(0);
                    commandBar.CloseDW(0);
                }
            }
        }

        /// <summary>
        /// A group sub item whose list of group names is empty becomes a disabled entry.
        /// </summary>
        [Fact]
        public void GroupSubItemWithNoGroupNamesIsDisabled() {
            CommandButtonManager.Initialize();
            using(var form = new Form()) {
                form.Show();
                var bar = (QCommandBar)BandHost.Program.LoadBand(form, typeof(QCommandBar));
                try {
                    CommandControl control = ((ICommandControlOwner)bar).CommandControl;
                    var cbi = new CommandButtonInfo { Type = CommandType.Group, GroupNames = new string[0], DisplayText = "Work" };
                    // CreateSubItem is private, so it is called by reflection with a new drop-down
                    // to hold the item.
                    var item = (ToolStripItem)typeof(CommandControl).GetMethod("CreateSubItem", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { cbi, new DropDownMenuEx(null) });
                    Assert.False(item.Enabled);
                }
                finally {
                    bar.CloseDW(0);
                }
            }
        }

        /// <summary>
        /// A sub item deleted in the command editor leaves no shortcut registered once the editor
        /// is closed with OK, whether the key was stored or just given in the sub item's editor.
        /// </summary>
        [Fact]
        public void DeletedSubItemLeavesNoShortcutAfterOK() {
            CommandButtonManager.Initialize();
            // The two keys differ only in the function key, so each can be checked on its own
            // after OK.
            const int key = (int)(Keys.Control | Keys.Alt | Keys.F11), newKey = (int)(Keys.Control | Keys.Alt | Keys.F12);
            var cbi = new CommandButtonInfo { Type = CommandType.Group, GroupNames = new[] { "Work" }, DisplayText = "Work" };
            cbi.SubItems = new List<CommandButtonInfo> { new CommandButtonInfo(cbi, 0) { KeyboardShortcut = key | 0x100000 }, new CommandButtonInfo(cbi, 0) };
            var count = 0;
            // The count passed by reference is not checked afterwards.
            CommandButtonManager.RefreshCommandButtonInfoKey(cbi, ref count);
            try {
                using(var editor = new CommandEditorForm(cbi, null, false, null, null, null, true)) {
                    editor.Show();
                    editor.tabControl.SelectedTab = editor.tabPageSubItems;
                    // The second sub item gets newKey in a child editor made as EditSubItem makes it.
                    object Field(string name) => typeof(CommandEditorForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
                    // Field reads private fields of the parent editor; the child receives the
                    // second sub item from its temporary copy.
                    var info = ((CommandButtonInfo)Field("temporaryInfo")).SubItems[1];
                    using(var child = (CommandEditorForm)Activator.CreateInstance(typeof(CommandEditorForm), info, editor, false, null, Field("overwriteKeyShortcutHandler"), Field("keyItemsSubsetClone"), true)) {
                        child.Show();
                        // The key goes through the private PreviewKeyDown handler, as if it were
                        // typed. OK is then pressed, and the parent is told by hand that the child
                        // was applied.
                        typeof(CommandEditorForm).GetMethod("tbKeyshortcut_PreviewKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(child, new object[] { child.tbKeyshortcut, new PreviewKeyDownEventArgs((Keys)newKey) });
                        child.btnOK.PerformClick();
                        typeof(CommandEditorForm).GetMethod("OnSubItemEditorApplied", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { child });
                    }
                    // The second item is deleted first, so index 0 still points at the first sub
                    // item. In the opposite order, the second item would shift to index 0.
                    editor.lbSubItems.SelectedIndex = 1;
                    editor.btnDeleteSubItem.PerformClick();
                    editor.lbSubItems.SelectedIndex = 0;
                    editor.btnDeleteSubItem.PerformClick();
                    editor.btnOK.PerformClick();
                }
                // Disabled entries are included, so a shortcut that is still registered but turned
                // off also fails the test.
                Assert.False(KeyboardShortcutManager.TryGetItemIncludingDisabled(key, out _));
                Assert.False(KeyboardShortcutManager.TryGetItemIncludingDisabled(newKey, out _));
            }
            finally {
                // Reloads the button list so the editor's changes do not carry into other tests.
                CommandButtonManager.Initialize();
            }
        }

        [Fact]
        public void ReverseOrderOfTheSecondViewReversesItsTabs() {
            using(var form = new Form()) {
                form.Show();
                // The window's first horizontal bar sets its manager up.
                var commandBar = BandHost.Program.LoadBand(form, typeof(QCommandBar));
                var bar = (QSecondViewBar)BandHost.Program.LoadBand(form, typeof(QSecondViewBar));
                try {
                    // Three tabs are built from logs that differ in a single byte, so each tab
                    // holds a distinct entry.
                    foreach(byte c in new byte[] { 0x61, 0x62, 0x63 }) {
                        var log = new NavigationLog();
                        log.OnNavigationComplete(new byte[] { 4, 0, 0x31, c, 0, 0 });
                        bar.ReparentTab(new QTabItem(log, false));
                    }
                    // The order before the command is saved. The assertion then maps each tab back
                    // to its old index.
                    var tabs = bar.tabControl.Tabs.ToList();
                    bar.InvokeCommand(new CommandInfo(BarCommand.ReorderTabs, 3));
                    // An old-index sequence of 2, 1, 0 means the three tabs are now in reverse
                    // order.
                    Assert.Equal(new[] { 2, 1, 0 }, bar.tabControl.Tabs.Select(t => tabs.IndexOf(t)));
                }
                finally {
                    bar.CloseDW(0);
                    commandBar.CloseDW(0);
                }
            }
        }

        /// <summary>
        /// Records every CommandInfo it receives and reports success, so CommandInvoker can be
        /// tested without a real window. GetView returns null and the handle is zero.
        /// </summary>
        private sealed class InvokerWindow : ICommandInvokerWindow {
            public readonly List<CommandInfo> Infos = new List<CommandInfo>();
            public bool InvokeCommand(CommandInfo info) { Infos.Add(info); return true; }
            public CustomViewBase GetView(TargetView targetView) => null;
            public IntPtr CommandWindowHandle => IntPtr.Zero;
        }

        /// <summary>
        /// A click on a group button set to open its groups in a new window opens them there.
        /// </summary>
        [Fact]
        public void GroupButtonWithTheNewWindowActionOpensItsGroupsInANewWindow() {
            var window = new InvokerWindow();
            var cbi = new CommandButtonInfo { Type = CommandType.Group, GroupNames = new[] { "Work" }, GroupAction = CommandGroupAction.NewWindow };
            // The second argument is false, and the call is made as the menu root.
            new CommandInvoker(window, TargetView.None, TargetView.Default).Perform(cbi, false, PopupMenuCommand.InvokedAsRoot);
            // Assert.Single fails unless exactly one command was sent.
            CommandInfo info = Assert.Single(window.Infos);
            Assert.Equal(BarCommand.Group, info.Command);
            // The Window option is what sends the group to a new window rather than the current
            // one.
            Assert.True(info.Options.HasFlag(BarCommandOptions.Window));
        }
    }
}
