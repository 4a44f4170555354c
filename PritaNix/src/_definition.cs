/*
 * Declares shared enums for rename collision handling, preview hiding and tooltip close reasons,
 * plus IThumbnailHost, which reports whether it can be resized to a content size and shows preview
 * content within a rectangle.
 */
using System.Drawing;
using Microsoft.Win32;

namespace PritaNix {
    internal enum FileRenameCollision {
        Confirm = 0,
        Rename = 1,
        KeepNewer = 2
    }

    internal interface IThumbnailHost {
        bool ResizableTo(Size contentSize);
        void ShowMe(Rectangle rct, IPreviewContent content);
    }

    internal enum PreviewHideReason {
        OnNavigating = 200
    }

    internal enum TipCloseReason {
        Windowing = 0,
        SysKey = -1,
        Key = 2,
        ViewScroll = -3,
        ViewInitializing = -4,
        ViewDragDropNA = 5,
        ViewFolderNA = 6,
        ViewMouseLeave = 7,
        ViewLostFocus = -8,
        MouseLeaving = 9,
        HideCalled = 10,
        TabMenuShowing = 11,
        ToolbarShrinking = -12,
        DeleteFile = -13,
        GhostClick = -14
    }
}
