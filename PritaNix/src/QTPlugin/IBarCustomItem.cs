using System.Windows.Forms;

namespace QTPlugin {
    /// <summary>
    /// A plugin that makes its own command bar item.
    /// </summary>
    public interface IBarCustomItem : IPluginClient {
        ToolStripItem CreateItem(bool fLarge, DisplayStyle displayStyle);
    }
}
