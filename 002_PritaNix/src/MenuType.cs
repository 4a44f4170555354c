namespace QTPlugin {
    public enum MenuType { }
}
