/*
 * Declares sizing operations for something placed in a host: recomputing bounds from the parent's
 * client size, widening, full size and full screen.
 */
using System.Drawing;

namespace PritaNix {
	internal interface IRestrictedSize {
		void Initialize(IThumbnailHost host);

        Size RecalculateBounds(Size parentClientSize);

		void Widen(int delta);

		bool FullSize();

		bool FullSized { get; }

		bool CanFullScreen { get; }

		void FullScreen(Size sizeScreen);
	}
}
