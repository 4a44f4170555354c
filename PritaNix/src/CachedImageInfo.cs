namespace PritaNix {
    /// <summary>
    /// The icon pair a command button's image was made from; the image cache keeps the image's
    /// size under it (CommandBarImageCache.SetImageInfo).
    /// </summary>
    internal sealed class CachedImageInfo {
        public object XIcon { get; set; }
        public object YIcon { get; set; }
    }
}
