using System.Reflection;
using System.Windows.Forms;
using PritaNix;
using Xunit;

namespace PritaNix.Tests {
    public class OptionDialogTests {
        /// <summary>
        /// The option dialog built over the default settings opens, shows each of its pages once
        /// and closes, with no exception.
        /// </summary>
        [Fact]
        public void OptionDialogOpensAndShowsEachPage() {
            Config.Initialize(false);
            StringResources.Initialize();
            UserEvents.Initialize();
            using(var dialog = new OptionDialog(new PluginManager(null), null)) {
                dialog.Show();
                Application.DoEvents();
                var optionControl = (OptionControl)typeof(OptionDialog).GetField("optionControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                for(int i = 0; i < optionControl.Items.Count - 1; i++) {
                    optionControl.SelectedIndex = i;
                    Application.DoEvents();
                    Assert.True(optionControl.Items[i].Visible);
                }
                dialog.Close();
            }
        }
    }
}
