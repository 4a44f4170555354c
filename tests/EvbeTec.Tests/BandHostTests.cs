using System;
using System.Linq;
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
                    Assert.NotEmpty(CommandButtonManager.Items1st);
                    Assert.Equal(CommandButtonManager.Items1st, toolStrip.Items.Cast<ToolStripItem>().Select(item => (item as ICommandButton)?.ButtonInfo ?? item.Tag));
                }
                finally {
                    bar.CloseDW(0);
                }
            }
        }

        /// <summary>
        /// A locked tab that goes up opens the parent in a tab beside it.
        /// </summary>
        [Fact]
        public void GoUpOneLevelFromALockedTabOpensANewTab() {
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
    }
}
