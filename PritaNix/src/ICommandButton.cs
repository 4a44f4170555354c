using System.Diagnostics.CodeAnalysis;

namespace PritaNix {
    internal interface ICommandButton {
        CommandButtonInfo ButtonInfo { get; set; }
        QTPlugin.IPluginClient PluginClient { get; set; }
        /// <summary>
        /// Set while this button's context menu is shown.
        /// </summary>
        bool ContextMenued { get; set; }
        int FullTextWidth { get; set; }
        /// <summary>
        /// The command item the button stands for, or null.
        /// </summary>
        IMenuCommandItemBasic CommandItem { get; set; }
    }
}
