/*
 * Tells an options callback what happened, from Apply to a config file being loaded.
 */
namespace PritaNix {
    enum OptionCallbackKind {
        Apply,
        OK,
        Cancel,
        PluginOption,
        AutoCompleteSourceCleared,
        ConfigFileLoaded,
    }
}
