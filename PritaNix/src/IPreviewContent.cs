/*
 * Preview content that Start begins from an info bucket and that returns a rectangle. The content
 * can then stop, recalculate its size, widen by a delta, go full size, and report whether it can
 * go full screen.
 */
using System.Drawing;

namespace PritaNix {
    internal interface IPreviewContent {
        Rectangle Start(PreviewInfoBucket infoBucket);
        void Stop();
        Size RecalculateBounds(Size size);
        void Widen(int delta, bool fRepeat = false);
        void FullSize();
        bool FullSized { get; }
        bool CanFullScreen { get; }
    }
}
