namespace QTPlugin {
    /// <summary>
    /// How and where the host loads a plugin.
    /// </summary>
    public enum PluginType {
        Expendable,
        Resident,
        Background,
        BackgroundMultiple,
        Static,
        Factory,
        InfoPanel,
        ClickableItem,
        CustomizableItem,
        MultipleCustomizableItems,
        DesktopTool,
        Either,
    }
}
