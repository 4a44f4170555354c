namespace PritaNix {
    /// <summary>
    /// Makes the image lists of rebuilt drop-down items.
    /// </summary>
    internal static class CImageListHost {
        /// <summary>
        /// A list of count empty images of width x height, one for each item.
        /// </summary>
        public static CImageListEx Create(int count, int width, int height) {
            return new CImageListEx(count, width, height);
        }
    }
}
