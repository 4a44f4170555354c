/*
 * Shows that the desktop tool, once enabled with three of its include options on, opens its
 * context menu when its window procedure receives ShowDesktopToolMenu, and that the menu lists
 * three of the tool's resource strings.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PritaNix;
using Xunit;

namespace PritaNix.Tests {
    [Collection("PritaNix registry")]
    public class DesktopToolTests {
        /// <summary>
        /// The tool started as Initializer starts it gets the message its desktop hook posts on a
        /// click on empty desktop space, handed to its own procedure on its thread.
        /// </summary>
        [Fact]
        public void ShowDesktopToolMenuShowsTheSectionsOfTheSettings() {
            Config.Initialize(false);
            StringResources.Initialize();
            Config.Set(Scts.Desktop_IncludeGroup, true);
            Config.Set(Scts.Desktop_IncludeRecentTab, true);
            Config.Set(Scts.Desktop_IncludeApplication, true);

            // EnableDesktopTool has to return true; the instance it creates is then taken from
            // InstanceManager.
            Assert.True(DesktopTool.EnableDesktopTool(false));
            DesktopTool tool = InstanceManager.DesktopTool;
            // WndProc and contextMenu are non-public, so the test reaches both through reflection.
            MethodInfo wndProc = typeof(DesktopTool).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            var contextMenu = (ToolStripDropDown)typeof(DesktopTool).GetField("contextMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tool);
            bool visible = false;
            string[] texts = null;
            // Visibility and item texts are read inside the lambda and the menu is closed there as
            // well; the asserts only check the copies afterwards.
            BackgroundThreadInvoker.Invoke(() => {
                // The lParam has 100 in its low 16 bits and 200 in its high 16 bits: 200 << 16 is
                // 13107200, and OR-ing in 100 gives 13107300.
                wndProc.Invoke(tool, new object[] { Message.Create(tool.Handle, RegisteredMessage.ShowDesktopToolMenu, IntPtr.Zero, (IntPtr)(100 | 200 << 16)) });
                visible = contextMenu.Visible;
                texts = contextMenu.Items.Cast<ToolStripItem>().Select(item => item.Text).ToArray();
                contextMenu.Close();
            });
            Assert.True(visible);
            Assert.Contains(StringResources.DesktopTool._DesktopTool[7], texts);
            Assert.Contains(StringResources.DesktopTool._DesktopTool[8], texts);
            Assert.Contains(StringResources.DesktopTool._DesktopTool[9], texts);
        }
    }
}
