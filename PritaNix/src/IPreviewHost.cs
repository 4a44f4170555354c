/*
 * Lets a host say whether it can resize to a content size, and show content in a rectangle.
 */
using System.Drawing;

namespace PritaNix {
    internal interface IPreviewHost {
        bool ResizableTo(Size contentSize);
        void ShowMe(Rectangle rct, IPreviewContent content);
    }
}
