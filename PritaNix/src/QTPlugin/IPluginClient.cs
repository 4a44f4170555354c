using QTPlugin.Interop;

namespace QTPlugin {
    /// <summary>
    /// Implemented by every plugin class. The host opens it with its server and the window's shell
    /// browser, asks for its shortcut actions and closes it with the reason.
    /// </summary>
    public interface IPluginClient {
        void Open(IPluginServer pluginServer, IShellBrowser shellBrowser);
        bool QueryShortcutKeys(out string[] actions);
        void OnShortcutKeyPressed(int index);
        void OnOption();
        bool HasOption { get; }
        void Close(EndCode code);
    }
}
