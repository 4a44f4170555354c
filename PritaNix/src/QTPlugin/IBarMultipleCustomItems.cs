using System.Windows.Forms;

namespace QTPlugin {
    /// <summary>
    /// A plugin that makes several command bar items; Count -1 means any number.
    /// </summary>
    public interface IBarMultipleCustomItems : IPluginClient {
        int Count { get; }
        void Initialize(int[] order);
        ToolStripItem CreateItem(bool fLarge, DisplayStyle displayStyle, int index);
    }
}
