/*
 * Declares what an owner of a CommandControl must offer callers: work on its filter box, clicking
 * built-in items or items by ID, updating plugin buttons, refreshing bar and instance state,
 * telling whether wheel scrolling over a window may scroll the tab bar, and taking shell change
 * notifications. It also reports its bar type and whether a dropdown holds key focus.
 */
using System;

namespace PritaNix {
    internal interface ICommandControlOwner {
        CommandControl CommandControl { get; }

        bool FocusFilterBox();
        bool ClearFilterBox(bool fFocusListView);
        /// <summary>
        /// A caller that leaves out fFiringEvent passes true.
        /// </summary>
        bool TrySetFilterBoxText(string str, bool fFiringEvent = true);
        bool ClearFilterBoxAutoCompleteSource();

        bool PerformClickBuiltInItem(BuiltinCommandID id);
        bool PerformClickFromID(int id);
        bool UpdatePluginButton(QTPlugin.IBarButton barButton,
                                bool fEnabled, bool fRefreshImage);

        /// <summary>
        /// A caller that leaves out source passes BuiltinButtonRefreshSource.All, so that the
        /// refresh covers every source value.
        /// </summary>
        void RefreshBarState(BuiltinButtonRefreshes flag,
                             BuiltinButtonRefreshes mask,
                             BuiltinButtonRefreshSource source 
                                 = BuiltinButtonRefreshSource.All);
        void RefreshBarStaticState(CommandBarSyncStaticCommand command,
                                   int value);
        void RefreshInstance(CommandBarSyncGenres flags);
        bool CanScrollTabBarWhenWheeledOnThis(IntPtr hwnd);

        bool DropdownHasKeyFocus { get; }
        CommandBarType BarType { get; }

        void NotifyShellChange(ShellNotifyInfo sni, bool fPrimaryInProcess);

        void RefreshVerticalBar();
    }
}
