/*
 * Tracks the bars attached to one Explorer window and answers which of them can be used. Add files
 * each bar that joins the window into a slot chosen by its runtime type. Command bars are split by
 * BarType, and versatile bars are handed to the owning ExplorerManager. The queries read those
 * slots through Available, which requires a live, undisposed control with a handle, and the
 * visibility checks add Visible on top of that. Show and ShowExtraView toggle bars through the
 * Explorer's ShowBrowserBar, passing the GUID of the bar's type.
 */
using System;
using PritaNix.Interop;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PritaNix {
    internal sealed partial class ExplorerManager {
        /// <summary>
        /// The bars of one window, by kind; a bar is available while it exists and visible while
        /// it is shown.
        /// </summary>
        internal sealed class ToolbarManager {
            private ExplorerManager explorerManager;

            public ToolbarManager(ExplorerManager explorerManager) {
                this.explorerManager = explorerManager;
            }

            /// <summary>
            /// No window of the process has a tab bar.
            /// </summary>
            public static bool AllTabBarDisabled {
                get { return !InstanceManager.ExplorerManagerInstances.Any(em => em.Toolbars.TabBars.Any()); }
            }

            public TabBarBase TabBar { get; set; }
            public QSecondViewBar SecondViewBar { get; set; }
            public QThirdViewBar ThirdViewBar { get; set; }
            public QCommandBar CommandBar1st { get; set; }
            public QCommandBar CommandBar2nd { get; set; }
            public QCommandBar CommandBarVrt { get; set; }
            public IntPtr CommandBar1stHandle { get; set; }
            public IntPtr CommandBar2ndHandle { get; set; }
            public IntPtr CommandBarVrtHandle { get; set; }

            /// <summary>
            /// Puts a bar that joined the window in its place.
            /// </summary>
            internal void Add(BandObject bar) {
                // The order of the tests matters. QThirdViewBar is tried before QSecondViewBar,
                // and QSecondViewBar before TabBarBase, because each is also an instance of the
                // later type and would otherwise land in the wrong slot.
                if(bar is QThirdViewBar third) {
                    ThirdViewBar = third;
                }
                else if(bar is QSecondViewBar second) {
                    SecondViewBar = second;
                }
                else if(bar is TabBarBase tabBar) {
                    TabBar = tabBar;
                }
                else if(bar is QCommandBar commandBar) {
                    // A BarType outside these three cases leaves every command bar slot unchanged.
                    switch(commandBar.BarType) {
                        case CommandBarType.Horizontal1st: CommandBar1st = commandBar; break;
                        case CommandBarType.Horizontal2nd: CommandBar2nd = commandBar; break;
                        case CommandBarType.Vertical: CommandBarVrt = commandBar; break;
                    }
                }
                else if(bar is QTVersatileBar versatileBar) {
                    // Versatile bars are stored on the owning ExplorerManager rather than here,
                    // split by orientation.
                    if(versatileBar.IsVertical) {
                        explorerManager.VerticalVersatileBar = versatileBar;
                    }
                    else {
                        explorerManager.HorizontalVersatileBar = versatileBar;
                    }
                }
            }

            /// <summary>
            /// A null control counts as unavailable, which also covers an owner that is not a
            /// Control, since the "as Control" cast then yields null.
            /// </summary>
            private static bool Available(Control control) {
                return control != null && !control.IsDisposed && control.IsHandleCreated;
            }

            public bool IsTabBarAvailable => Available(TabBar);
            public bool IsTabBarVisible => IsTabBarAvailable && TabBar.Visible;
            public bool IsTopTabBarVisible => IsTabBarVisible && !TabBar.IsBottomBar;
            public IntPtr TabBarHandle => IsTabBarAvailable ? TabBar.Handle : IntPtr.Zero;
            public bool IsSecondViewBarAvailable => Available(SecondViewBar);
            public bool IsSecondViewBarVisible => IsSecondViewBarAvailable && SecondViewBar.Visible;
            public bool IsSecondViewBarTabAvailable => IsSecondViewBarAvailable && SecondViewBar.TabManager.ActiveTab != null;
            public bool IsThirdViewBarAvailable => Available(ThirdViewBar);
            public bool IsThirdViewBarVisible => IsThirdViewBarAvailable && ThirdViewBar.Visible;
            public bool IsThirdViewBarTabAvailable => IsThirdViewBarAvailable && ThirdViewBar.TabManager.ActiveTab != null;
            /// <summary>
            /// Unlike the checks above, this one only tests whether a handle was recorded for the
            /// first command bar, not the control's state.
            /// </summary>
            public bool IsCommandBar1stVisible => CommandBar1stHandle != IntPtr.Zero;

            public IEnumerable<TabBarBase> TabBars {
                // Lists the default, second and third tab bars in that order and skips any that
                // are unavailable; Views inherits this order.
                get { return new TabBarBase[] { TabBar, SecondViewBar, ThirdViewBar }.Where(Available); }
            }

            /// <summary>
            /// The active view of each tab bar, the default view first.
            /// </summary>
            public IEnumerable<CustomViewBase> Views {
                get { return TabBars.Select(tb => tb.ActiveView).Where(view => view != null); }
            }

            public IEnumerable<ICommandControlOwner> CommandControlOwners {
                // Keeps every non-null owner, including ones that are disposed or have no handle;
                // the third view bar is included as an owner too.
                get { return new ICommandControlOwner[] { CommandBar1st, CommandBar2nd, CommandBarVrt, ThirdViewBar }.Where(cco => cco != null); }
            }

            public IEnumerable<ICommandControlOwner> AvailableCommandControlOwners {
                get { return CommandControlOwners.Where(cco => Available(cco as Control)); }
            }

            public void AllAvailableCommandControlOwner(Action<ICommandControlOwner> action) {
                // Copies the owners into a list first, so the set is fixed before any action runs,
                // even if an action changes the slots.
                foreach(ICommandControlOwner cco in AvailableCommandControlOwners.ToList()) {
                    action(cco);
                }
            }

            /// <summary>
            /// True as soon as one shown command bar says so.
            /// </summary>
            public bool FirstVisibleCommandControlOwner(Func<ICommandControlOwner, bool> func) {
                // The cast is safe because AvailableCommandControlOwners only yields owners that
                // are Controls; Any stops at the first shown bar for which func returns true.
                return AvailableCommandControlOwners.Where(cco => ((Control)cco).Visible).Any(func);
            }

            public TabBarBase GetTabBar(TargetView targetView, bool fAllowInvisible) {
                // Any target other than Second, Third or Default gives null, and a hidden bar is
                // returned only when fAllowInvisible is true.
                TabBarBase tb = targetView == TargetView.Second ? SecondViewBar : targetView == TargetView.Third ? (TabBarBase)ThirdViewBar : targetView == TargetView.Default ? TabBar : null;
                return Available(tb) && (fAllowInvisible || tb.Visible) ? tb : null;
            }

            public bool IsExtraViewAvailable(TargetView targetView) {
                // Only the two extra views count; Default or any other value gives false.
                return targetView == TargetView.Second ? IsSecondViewBarAvailable : targetView == TargetView.Third && IsThirdViewBarAvailable;
            }

            public bool TryGetAvailableExtraViewBar(TargetView targetView, out QSecondViewBar extraViewBar) {
                // ThirdViewBar fits the QSecondViewBar out parameter because it derives from that
                // type.
                extraViewBar = targetView == TargetView.Second && IsSecondViewBarAvailable ? SecondViewBar : targetView == TargetView.Third && IsThirdViewBarAvailable ? ThirdViewBar : null;
                return extraViewBar != null;
            }

            /// <summary>
            /// Where an item from the given view goes when sent to the other one: the other extra
            /// view if it is there, otherwise the default view; from the default view, the first
            /// extra view there is.
            /// </summary>
            public TargetView GetTheOtherView(TargetView targetView) {
                switch(targetView) {
                    case TargetView.Second:
                        // For example, from Second with the third bar absent the result is
                        // Default.
                        return IsThirdViewBarAvailable ? TargetView.Third : TargetView.Default;
                    case TargetView.Third:
                        return IsSecondViewBarAvailable ? TargetView.Second : TargetView.Default;
                    default:
                        // From Default or any other value, prefers Second, then Third, and gives
                        // None when neither is available; with only the third bar present the
                        // result is Third.
                        return IsSecondViewBarAvailable ? TargetView.Second : IsThirdViewBarAvailable ? TargetView.Third : TargetView.None;
                }
            }

            public void ShowExtraView(TargetView targetView, bool fShow) {
                // Any target other than Third, including Default, toggles the second view bar.
                explorerManager.Explorer.ShowBrowserBar(targetView == TargetView.Third ? typeof(QThirdViewBar).GUID : typeof(QSecondViewBar).GUID, fShow);
            }

            public void ShowSecondView(bool fShow) {
                ShowExtraView(TargetView.Second, fShow);
            }

            public void ShowThirdView(bool fShow) {
                ShowExtraView(TargetView.Third, fShow);
            }

            /// <summary>
            /// Shows or hides the bar; without fForce nothing is sent while it already is so.
            /// </summary>
            public void Show(Toolbar toolbar, bool fShow, bool fForce) {
                Type type;
                IntPtr hwnd;
                switch(toolbar) {
                    // Each case pairs the type whose GUID ShowBrowserBar takes with the handle
                    // recorded for that bar.
                    case Toolbar.CommandBar1: type = typeof(QCommandBar); hwnd = CommandBar1stHandle; break;
                    case Toolbar.CommandBar2: type = typeof(QCommandBar2nd); hwnd = CommandBar2ndHandle; break;
                    case Toolbar.HorizontalVersatileBar: type = typeof(QTVersatileBar); hwnd = explorerManager.HorizontalVersatileBarHandle; break;
                    // Every other value is treated as the vertical versatile bar.
                    default: type = typeof(QTVersatileBarVertical); hwnd = explorerManager.VerticalVersatileBarHandle; break;
                }
                // A non-zero recorded handle is read as the bar being shown, so without fForce the
                // call is skipped when the state already matches. For example, fShow true with a
                // handle set sends nothing, and fShow false with a zero handle also sends nothing.
                if(fForce || (hwnd != IntPtr.Zero) != fShow) {
                    explorerManager.Explorer.ShowBrowserBar(type.GUID, fShow);
                }
            }
        }
    }
}
