using System.Drawing;

namespace QTPlugin {
    /// <summary>
    /// A plugin shown as a button on the command bar.
    /// </summary>
    public interface IBarButton : IPluginClient {
        void InitializeItem();
        Image GetImage(bool fLarge);
        void OnButtonClick();
        string Text { get; }
    }
}
