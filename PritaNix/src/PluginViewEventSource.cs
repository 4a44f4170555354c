/*
 * Relays Explorer view and tab notifications to plugins through nine events of the QTPlugin event
 * source interface. A caller invokes the matching On method with a PluginEventInfo. That info is
 * turned into PluginEventArgs carrying an index, an Address built from the item ID list and path,
 * and the target view cast to QTPlugin.View. Plugins subscribe to the events directly.
 * RemoveEvents detaches one plugin's handlers and ClearEvents detaches all of them, so one of
 * these must run before handlers stop firing.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using QTPlugin;

namespace PritaNix {
    internal sealed class PluginViewEventSource : QTPlugin.IEventSource {
        private ExplorerManager explorerManager;

        public PluginViewEventSource(ExplorerManager explorerManager) {
            this.explorerManager = explorerManager;
        }

        public event PluginEventHandler ActiveViewChanged;
        public event PluginEventHandler MouseEnter;
        public event PluginEventHandler MouseLeave;
        public event PluginEventHandler NavigationComplete;
        public event PluginEventHandler PointedTabChanged;
        public event PluginEventHandler SelectionChanged;
        public event PluginEventHandler TabAdded;
        public event PluginEventHandler TabChanged;
        public event PluginEventHandler TabRemoved;

        /// <summary>
        /// Removes, from every event, each handler whose delegate Target is this plugin client
        /// object, compared by reference. A handler written as a static method, or as a lambda that
        /// captures locals, has a different Target and stays attached. GetInvocationList returns a
        /// separate array, so unsubscribing inside the loop does not disturb the iteration.
        /// </summary>
        public void RemoveEvents(IPluginClient pluginClient) {
            // The null check skips events with no subscribers, because GetInvocationList cannot be
            // called on a null delegate.
            if(this.TabChanged != null) {
                foreach(PluginEventHandler item in this.TabChanged.GetInvocationList()) {
                    if(item.Target == pluginClient)
                        this.TabChanged -= item;
                }
            }
            if(this.TabAdded != null) {
                foreach(PluginEventHandler item in this.TabAdded.GetInvocationList()) {
                    if(item.Target == pluginClient)
                        this.TabAdded -= item;
                }
            }
            if(this.TabRemoved != null) {
                foreach(PluginEventHandler item in this.TabRemoved.GetInvocationList()) {
                    if(item.Target == pluginClient)
                        this.TabRemoved -= item;
                }
            }
            if(this.NavigationComplete != null) {
                foreach(PluginEventHandler item in this.NavigationComplete.GetInvocationList()) {
                    if(item.Target == pluginClient)
                        this.NavigationComplete -= item;
                }
            }
            if(this.SelectionChanged != null) {
                foreach(PluginEventHandler item in this.SelectionChanged.GetInvocationList()) {
                    if(item.Target == pluginClient)
                        this.SelectionChanged -= item;
                }
            }
            if(this.MouseEnter != null) {
                foreach(PluginEventHandler item in this.MouseEnter.GetInvocationList()) {
                    if(item.Target == pluginClient)
                        this.MouseEnter -= item;
                }
            }
            if(this.PointedTabChanged != null) {
                foreach(PluginEventHandler item in this.PointedTabChanged.GetInvocationList()) {
                    if(item.Target == pluginClient)
                        this.PointedTabChanged -= item;
                }
            }
            if(this.MouseLeave != null) {
                foreach(PluginEventHandler item in this.MouseLeave.GetInvocationList()) {
                    if(item.Target == pluginClient)
                        this.MouseLeave -= item;
                }
            }
            if(this.ActiveViewChanged != null) {
                foreach(PluginEventHandler item in this.ActiveViewChanged.GetInvocationList()) {
                    if(item.Target == pluginClient)
                        this.ActiveViewChanged -= item;
                }
            }
        }

        /// <summary>
        /// Drops every subscriber of every event at once, whoever added it. Afterwards each On
        /// method does nothing until plugins subscribe again.
        /// </summary>
        public void ClearEvents() {
            this.TabChanged = null;
            this.TabAdded = null;
            this.TabRemoved = null;
            this.NavigationComplete = null;
            this.SelectionChanged = null;
            this.MouseEnter = null;
            this.PointedTabChanged = null;
            this.MouseLeave = null;
            this.ActiveViewChanged = null;
        }

        /// <summary>
        /// Raises TabChanged only when someone is subscribed. The args take the tab index from
        /// info.Index and an Address from info.IDL and info.Path, the same shape used by TabAdded,
        /// TabRemoved, NavigationComplete, SelectionChanged and PointedTabChanged.
        /// </summary>
        public void OnTabChanged(PluginEventInfo info) {
            if(this.TabChanged != null) {
                // The explicit cast turns info.TargetView into the plugin-facing QTPlugin.View
                // type before it is set on the args.
                this.TabChanged(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)) { View = (QTPlugin.View)info.TargetView });
            }
        }

        public void OnTabAdded(PluginEventInfo info) {
            if(this.TabAdded != null) {
                this.TabAdded(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)) { View = (QTPlugin.View)info.TargetView });
            }
        }

        public void OnTabRemoved(PluginEventInfo info) {
            if(this.TabRemoved != null) {
                this.TabRemoved(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)) { View = (QTPlugin.View)info.TargetView });
            }
        }

        public void OnNavigationComplete(PluginEventInfo info) {
            if(this.NavigationComplete != null) {
                this.NavigationComplete(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)) { View = (QTPlugin.View)info.TargetView });
            }
        }

        public void OnSelectionChanged(PluginEventInfo info) {
            if(this.SelectionChanged != null) {
                this.SelectionChanged(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)) { View = (QTPlugin.View)info.TargetView });
            }
        }

        /// <summary>
        /// Mouse events carry no item, so the args are built with index 0 and an empty Address,
        /// ignoring info.Index, IDL and Path. Only the view is passed on.
        /// </summary>
        public void OnMouseEnter(PluginEventInfo info) {
            if(this.MouseEnter != null) {
                this.MouseEnter(this, new PluginEventArgs(0, new Address()) { View = (QTPlugin.View)info.TargetView });
            }
        }

        public void OnPointedTabChanged(PluginEventInfo info) {
            if(this.PointedTabChanged != null) {
                this.PointedTabChanged(this, new PluginEventArgs(info.Index, new Address(info.IDL, info.Path)) { View = (QTPlugin.View)info.TargetView });
            }
        }

        public void OnMouseLeave(PluginEventInfo info) {
            if(this.MouseLeave != null) {
                this.MouseLeave(this, new PluginEventArgs(0, new Address()) { View = (QTPlugin.View)info.TargetView });
            }
        }

        /// <summary>
        /// As with the mouse events, only the target view is forwarded here, and a handler reading
        /// Index always gets 0.
        /// </summary>
        public void OnActiveViewChanged(PluginEventInfo info) {
            if(this.ActiveViewChanged != null) {
                this.ActiveViewChanged(this, new PluginEventArgs(0, new Address()) { View = (QTPlugin.View)info.TargetView });
            }
        }
    }
}
