using System;
using System.Windows.Forms;
using BandObjectLib;
using PritaNix;
using PritaNix.Interop;
using Xunit;

namespace PritaNix.Tests {
    /// <summary>
    /// The second view bar as examples/BandHost loads it: created, sited in a window of its own
    /// and shown. A locked tab that goes up opens the parent in a tab beside it.
    /// </summary>
    [Collection("PritaNix registry")]
    public class SecondViewBarTests {
        [Fact]
        public void GoUpOneLevelFromALockedTabOpensANewTab() {
            Config.Initialize(false);
            StringResources.Initialize();
            UserEvents.Initialize();
            bool fCanNotNavigate = Config.Bool(Scts.LockedTabCanNotNavigate), fPrevents = Config.Bool(Scts.LockedTabPreventsSelectionChange);
            using(var form = new Form()) {
                var rebar = new GroupBox();
                form.Controls.Add(rebar);
                form.Show();
                var bar = new QSecondViewBar();
                ((IObjectWithSite)bar).SetSite(new BandSite(rebar));
                rebar.Controls.Add(bar);
                bar.ShowDW(true);
                try {
                    Config.Set(Scts.LockedTabCanNotNavigate, true);
                    Config.Set(Scts.LockedTabPreventsSelectionChange, false);
                    // Here each rebar is a window: its manager is set up as the window's first
                    // horizontal bar sets it up.
                    bar.explorerManager.Initialize(IntPtr.Zero);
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
                }
            }
        }

        private sealed class BandSite : IOleWindow, _IServiceProvider {
            private readonly Control rebar;

            public BandSite(Control rebar) {
                this.rebar = rebar;
            }

            public int GetWindow(out IntPtr phwnd) {
                phwnd = rebar.Handle;
                return 0;
            }

            public int ContextSensitiveHelp(bool fEnterMode) {
                return unchecked((int)0x80004001); // E_NOTIMPL
            }

            public int QueryService(Guid guidService, Guid riid, out object ppvObject) {
                ppvObject = null;
                return unchecked((int)0x80004002); // E_NOINTERFACE
            }
        }
    }
}
