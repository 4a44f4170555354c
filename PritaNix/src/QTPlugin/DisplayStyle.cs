namespace QTPlugin {
    /// <summary>
    /// Image shows only the icon; ImageAndText adds the label.
    /// </summary>
    public enum DisplayStyle {
        Image,
        ImageAndText,
    }
}
