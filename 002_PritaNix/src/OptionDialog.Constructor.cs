using System;

namespace PritaNix {
    internal sealed partial class OptionDialog {
        /// <summary>
        /// Builds the dialog and fills every page from Config. pluginManager is the one of the
        /// window that opens the dialog; callBack hears what the dialog changed.
        /// </summary>
        public OptionDialog(PluginManager pluginManager, Action<OptionDialogCallbackInfo> callBack) {
            this.pluginManager = pluginManager;
            this.callBack = callBack;
            InitializeComponent();
            optionControl.SetImages(imageStrip);
            Localize();
            InitializeValues(OptionDialogTab.NotSpecified, true);
            InitializeValues2();
        }
    }
}
