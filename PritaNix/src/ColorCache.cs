using System;
using System.Drawing;

namespace PritaNix {
    /// <summary>
    /// A COLORREF read once through the getter; -1 means not read yet.
    /// </summary>
    internal sealed class ColorCache {
        private int colorRef;
        private readonly Func<int> getter;

        public ColorCache(int colorRef, Func<int> getter) {
            this.colorRef = colorRef;
            this.getter = getter;
        }

        public int ColorRef {
            get {
                if(colorRef == -1) {
                    colorRef = getter();
                }
                return colorRef;
            }
        }

        public Color Color => ColorTranslator.FromWin32(ColorRef);
    }
}
