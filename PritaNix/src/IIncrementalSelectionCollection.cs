/*
 * Abstracts a list whose items are reached by index, each with text and a Select method, plus the
 * index of the focused item and a way to clear the selection.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace PritaNix {
    /// <summary>
    /// These are bit flags, so First and All can be combined as 0x3, while Normal is 0 and sets no
    /// bit.
    /// </summary>
    [Flags]
    internal enum IncrementalSelectionModes {
        Normal = 0x0,
        First  = 0x1,
        All    = 0x2,
    }

    interface IIncrementalSelectionCollection {
        int Count { get; }
        IIncrementalSelectionItem Item(int index);
        int FocusedItem { get; }
        void ClearSelection();
    }

    interface IIncrementalSelectionItem {
        string Text { get; }
        void Select(IncrementalSelectionModes modes = IncrementalSelectionModes.Normal);
    }
}
