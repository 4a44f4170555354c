using System.Collections.Generic;
using System.Drawing;

namespace PritaNix {
    internal sealed partial class OptionDialog {
        /// <summary>
        /// Images of the dialog, made once for the process (Shield16, Unknown16).
        /// </summary>
        private static ResourceCache<BmpCacheKey, Bitmap> imageCache = new ResourceCache<BmpCacheKey, Bitmap>(KeyResourceConverters.ToBitmap, true);

        /// <summary>
        /// Plugin files the user added in this dialog; they are disposed with it.
        /// </summary>
        private readonly List<PluginAssembly> lstPluginAssembliesUserAdded = new List<PluginAssembly>();

        /// <summary>
        /// For each plugin that can run several instances, how many of its buttons are on the
        /// command bar.
        /// </summary>
        private readonly Dictionary<string, int> dicActivePluginMulti = new Dictionary<string, int>();

        /// <summary>
        /// The keys the command buttons use (by key without flags), to find clashes.
        /// </summary>
        private readonly Dictionary<int, KeyboardShortcutItem> assignedKeyItemsSubset = new Dictionary<int, KeyboardShortcutItem>();

        /// <summary>
        /// Group items not yet known to exist (network or slow); checked when the Group page is
        /// first shown.
        /// </summary>
        private readonly Dictionary<ItemIDList, TreeNodeEx> existencePendingGroupNodes = new Dictionary<ItemIDList, TreeNodeEx>();
    }
}
