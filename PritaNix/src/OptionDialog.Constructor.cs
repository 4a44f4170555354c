using System;

namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {
        /// <summary>
        /// The dialog of a window (ExplorerManager.OpenOptionDialog): its plugins fill the plugin
        /// pages and the callback hears of Apply, OK and the plugin option requests.
        /// </summary>
        public OptionDialog(PluginManager pluginManager, Action<OptionDialogCallbackInfo> callBack) {
            this.pluginManager = pluginManager;
            this.callBack = callBack;
            InitializeStaticFields();
            InitializeComponent();
            optionControl.SetImages(imageStrip);
            Localize();
            InitializeValues(OptionDialogTab.NotSpecified, true);
            InitializeValues2();
        }
    }
}
