/*
 * Keeps the location, navigation direction and scroll position of the explorer manager's toolbar
 * views in step. When a navigation completes while no sync is pending, each other view is flagged
 * and asked to Sync to the same item. The Sync call carries whether the move was back, forward or
 * up, as recorded by the earlier browsing callbacks. Later completion or failure reports from the
 * flagged views unset them one by one until none is left. A view that refuses to sync, or a tab
 * change, cancels the round and raises SyncCanceled. SyncLocation separately copies a location
 * between the focused view and the first extra view or the main view on demand.
 */
using System;

using PritaNix.Interop;

namespace PritaNix
{
    sealed class ViewSyncManager
    {
        // Fields //

        private ExplorerManager explorerManager;

        /// <summary>
        /// Raised by Cancel after pending flags and direction state are reset, which happens when a
        /// view's Sync returns false or the tab changes.
        /// </summary>
        public event EventHandler SyncCanceled;

        /// <summary>
        /// Tracks which views still owe a completion report for the current sync round; Cleared
        /// means no round is in progress, which decides whether an incoming event starts a round or
        /// answers one.
        /// </summary>
        private FlagManager flagManager = new FlagManager();

        /// <summary>
        /// Direction of the navigation about to be mirrored; the browsing callbacks set at most one
        /// of them, only while no round is pending, and SyncFinished resets all three.
        /// </summary>
        bool fBrowsingBack, fBrowsingForward, fBrowsingUp;

        private ViewSynchronizationLevel level;

        // Constructors //

        public ViewSyncManager(ExplorerManager explorerManager)
        {
            this.explorerManager = explorerManager;
        }

        // Methods //

        public void OnNavigationComplete(CustomViewBase viewSource, ShellItem siDestination)
        {
            // No pending views means this navigation came from the user, so it starts a round;
            // otherwise it is a flagged view reporting that its own sync navigation completed.
            if(flagManager.Cleared)
            {
                bool fallbackRequired = false;

                foreach(CustomViewBase viewDest in explorerManager.Toolbars.Views)
                {
                    if(viewDest != viewSource)
                    {
                        // The flag is set before Sync is called so the destination's own
                        // completion report is recognised as part of this round rather than
                        // starting a new one.
                        flagManager.SetFlag(viewDest);
                        ViewSyncAction action = ViewSyncAction.Navigation;
                        // Back takes precedence over forward and up if several are set; with none
                        // set the action stays plain Navigation.
                        if(fBrowsingBack)
                        {
                            action = ViewSyncAction.GoingBack;
                        }
                        else if(fBrowsingForward)
                        {
                            action = ViewSyncAction.GoingForward;
                        }
                        else if(fBrowsingUp)
                        {
                            action = ViewSyncAction.GoingUp;
                        }
                        // A false return marks that this view could not follow; the loop still
                        // syncs the remaining views before the whole round is cancelled.
                        if(!viewDest.Sync(siDestination, action))
                        {
                            fallbackRequired = true;
                        }
                    }
                }
                if(fallbackRequired)
                {
                    Cancel();
                }
            }
            else
            {
                // For example, with views A, B and C and the user navigating in A, B and C are
                // flagged; B's report unsets B, C's report unsets C, the manager is cleared and
                // the direction flags reset.
                flagManager.Unset(viewSource);
                if(flagManager.Cleared)
                {
                    // they have all synced
                    SyncFinished();
                }
            }
        }

        public void OnNavigationFailed(CustomViewBase viewSource)
        {
            // A failure with no round pending is ignored; during a round a failed view counts as
            // answered, so the round can still finish.
            if(!flagManager.Cleared)
            {
                flagManager.Unset(viewSource);
                if(flagManager.Cleared)
                {
                    SyncFinished();
                }
            }
        }

        public void OnBrowsingBack(CustomViewBase viewSource, bool fBack)
        {
            // Ignored while a round is pending so the destination views' own back or forward moves
            // don't overwrite the direction taken from the source.
            if(flagManager.Cleared)
            {
                if(fBack)
                {
                    fBrowsingBack = true;
                    fBrowsingForward = false;
                }
                else
                {
                    fBrowsingBack = false;
                    fBrowsingForward = true;
                }
                fBrowsingUp = false;
            }
        }

        public void OnGoingUp()
        {
            if(flagManager.Cleared)
            {
                fBrowsingBack = false;
                fBrowsingForward = false;
                fBrowsingUp = true;
            }
        }

        public void OnScroll(CustomViewBase viewSource, ViewScrollEventArgs e)
        {
            // Scrolling uses no flags and is forwarded immediately to every view except the one
            // that scrolled.
            foreach(CustomViewBase viewDest in explorerManager.Toolbars.Views)
            {
                if(viewDest != viewSource)
                {
                    viewDest.SyncScroll(e);
                }
            }
        }

        public void OnTabChanged()
        {
            Cancel();
        }

        private void Cancel()
        {
            // Flags are cleared before the event fires, so handlers and later calls see no round
            // in progress.
            flagManager.Clear();
            SyncFinished();
            if(SyncCanceled != null)
            {
                SyncCanceled(this, EventArgs.Empty);
            }
        }

        private void SyncFinished()
        {
            fBrowsingBack = fBrowsingForward = fBrowsingUp = false;
        }

        // Properties //

        public ViewSynchronizationLevel SynchronizationLevel
        {
            get { return level; }
            set
            {
                // Changing the level resets the recorded direction and pushes the same value to
                // every view; pending flags are left as they are.
                level = value;
                SyncFinished();
                foreach(CustomViewBase cvb in explorerManager.Toolbars.Views)
                {
                    cvb.SyncLevel = value;
                }
            }
        }
        
        /// <summary>
        /// Modes 0 and 1 push the focused view's location outward, and any other value pulls a
        /// location into the focused view; nothing happens when no view has focus.
        /// </summary>
        public void SyncLocation(int mode)
        {
            // Local to External
            if(mode == 0 || mode == 1)
            {
                TargetView location;
                CustomViewBase view = explorerManager.GetFocusedView(out location);
                if(view != null)
                {
                    // The using block disposes this ShellItem once the browse calls return.
                    using(ShellItem siTarget = view.ShellItem)
                    {
                        if(mode == 1)
                        {
                            // if local, do to all others
                            foreach(CustomViewBase viewDest in explorerManager.Toolbars.Views)
                            {
                                if(viewDest != view)
                                {
                                    viewDest.BrowseTo(siTarget, false, false, true);
                                }
                            }
                        }
                        else
                        {
                            // Mode 0 from the second or third view targets the first extra view,
                            // if there is one; from any other location it targets the main view.
                            if(location == TargetView.Second || location == TargetView.Third)
                            {
                                // if external, do just to first
                                ExtraView evFirst = explorerManager.GetFirstExtraView();
                                if(evFirst != null)
                                {
                                    evFirst.BrowseTo(siTarget, false, false, true);
                                }
                            }
                            else
                            {
                                // from one set via Sync
                                explorerManager.View.BrowseTo(siTarget, false, false, true);
                            }
                        }
                    }
                }

            }
            // External to local
            else
            {
                TargetView location;
                CustomViewBase view = explorerManager.GetFocusedView(out location);
                if(view != null)
                {
                    // The source mirrors mode 0: a focused second or third view takes the first
                    // extra view's location, and any other focused view takes the main view's
                    // location.
                    if(location == TargetView.Second || location == TargetView.Third)
                    {
                        ExtraView evFirst = explorerManager.GetFirstExtraView();
                        if(evFirst != null)
                        {
                            using(ShellItem siTarget = evFirst.ShellItem)
                            {
                                view.BrowseTo(siTarget, SBSP.SAMEBROWSER);
                            }
                        }
                    }
                    else
                    {
                        using (ShellItem siTarget = explorerManager.View.ShellItem)
                        {
                            view.BrowseTo(siTarget, SBSP.SAMEBROWSER);
                        }
                    }
                }
            }
        }
    }
}
