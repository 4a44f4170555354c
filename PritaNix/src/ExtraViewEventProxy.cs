/*
 * Relays view events from tabs to subscribers: each On… method raises its matching event and does
 * nothing when no handler is attached. Navigation, enumeration and rename events send the proxy as
 * sender and wrap the tab in a QEventArgs. Failure, custom view, tip control and scroll events
 * pass the tab itself as sender, with the caller's own arguments unchanged.
 */
using System;

namespace PritaNix {
    internal sealed class ExtraViewEventProxy {
        public event EventHandler<QEventArgs> NavigationComplete;
        public event EventHandler<QEventArgs> ContentEnumerationComplete;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;
        public event EventHandler<QEventArgs> Renamed;
        public event EventHandler<CustomViewEventArgs> CustomViewEvent;
        public event EventHandler<TipControlEventArgs> TipControlEvent;
        public event EventHandler<PritaNix.Interop.ExplorerBrowserEventArgs> DynamicVerbInvoked;
        public event EventHandler<ViewScrollEventArgs> Scrolled;

        public void OnNavigationComplete(QTabItemWithView tab) {
            NavigationComplete?.Invoke(this, new QEventArgs(tab));
        }

        public void OnContentEnumerationComplete(QTabItemWithView tab) {
            ContentEnumerationComplete?.Invoke(this, new QEventArgs(tab));
        }

        public void OnNavigationFailed(QTabItemWithView tab, NavigationFailedEventArgs e) {
            // Here the sender is the tab, not the proxy, so a handler that casts sender must
            // expect a QTabItemWithView.
            NavigationFailed?.Invoke(tab, e);
        }

        public void OnRename(QTabItemWithView tab, ShellItem si) {
            // The renamed item travels on the QEventArgs, so handlers read both the tab and the
            // new ShellItem from one argument.
            Renamed?.Invoke(this, new QEventArgs(tab) { ShellItem = si });
        }

        public void OnCustomViewEvent(QTabItemWithView tab, CustomViewEventArgs e) {
            CustomViewEvent?.Invoke(tab, e);
        }

        public void OnTipControlEvent(QTabItemWithView tab, TipControlEventArgs e) {
            TipControlEvent?.Invoke(tab, e);
        }

        public void OnDynamicVerbInvoked(System.Windows.Forms.Message msg) {
            // No tab is involved: the raw window message is wrapped in an ExplorerBrowserEventArgs
            // marked DynamicVerbInvoked, with the proxy as sender.
            DynamicVerbInvoked?.Invoke(this, new PritaNix.Interop.ExplorerBrowserEventArgs(PritaNix.Interop.ExplorerBrowserEventAction.DynamicVerbInvoked) {
                Message = msg,
            });
        }

        public void OnScrolled(QTabItemWithView tab, ViewScrollEventArgs e) {
            Scrolled?.Invoke(tab, e);
        }
    }
}
