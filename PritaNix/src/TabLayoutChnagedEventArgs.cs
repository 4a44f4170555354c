/*
 * Hands handlers the TabLayoutChanges value given at construction; only this class can change it.
 */
using System;

namespace PritaNix {
    internal sealed class TabLayoutChnagedEventArgs : EventArgs {
        public TabLayoutChnagedEventArgs(TabLayoutChanges changes) {
            Changes = changes;
        }

        public TabLayoutChanges Changes { get; private set; }
    }
}
