/*
 * Drives MessageListenerWindow by handing messages straight to its window procedure and checks
 * what changes in the registry and in static state. After 0x801B the view colours include a colour
 * entry written by the test and the registry holds the window's handle; after 0x8018 the tab image
 * path and sizing margin are loaded into Config; a WM_COPYDATA restore request sets all three
 * restoring flags in InstanceManager. Each test writes its values under ROOT in HKCU and removes
 * them in finally.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix;
using RestoreWindow;
using Xunit;

namespace PritaNix.Tests {
    [Collection("PritaNix registry")]
    public class ListenerTests {
        private const string ROOT = @"Software\Zenrabex\EvbeTec";

        /// <summary>
        /// Hands the message to the listener window's own procedure on its thread, as the system
        /// does with a message sent to it (SendMessage is the Windows stand-in here).
        /// </summary>
        private static IntPtr Send(int msg, IntPtr lParam) {
            // Config is initialized again on every Send before the message is handled, so what the
            // asserts read afterwards was loaded while that message was handled.
            Config.Initialize(false);
            MessageListenerWindow.CreateListenerWindow();
            var listener = (MessageListenerWindow)NativeWindow.FromHandle(MessageListenerWindow.WindowHandle);
            MethodInfo wndProc = typeof(MessageListenerWindow).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            // WndProc takes its Message by reference, and reflection copies the changed argument
            // back into args, so Result can be read from args[0].
            var args = new object[] { Message.Create(MessageListenerWindow.WindowHandle, msg, IntPtr.Zero, lParam) };
            BackgroundThreadInvoker.Invoke(() => wndProc.Invoke(listener, args));
            return ((Message)args[0]).Result;
        }

        [Fact]
        public void ListenerReloadsViewColoursAndAppliesImageBrowserSkin() {
            using(RegistryKey root = Registry.CurrentUser.CreateSubKey(ROOT)) {
                // The margin is written as four raw bytes, and the assert expects Padding(1, 2, 3,
                // 4) from them.
                root.SetValue("TabImage", @"C:\skins\tab.png");
                root.SetValue("TabImageSizingMargin", new byte[] { 1, 2, 3, 4 }, RegistryValueKind.Binary);
                using(RegistryKey colors = root.CreateSubKey(@"FolderView\Colors")) {
                    // The first string of the entry is the value the colour assert looks for.
                    colors.SetValue("1", new[] { @"C:\EvbeTecTestColor", "255", "0", "0", "0", "0", "0" });
                }
            }
            try {
                Assert.Equal((IntPtr)1, Send(0x801B, IntPtr.Zero));
                Assert.Contains(ViewColorManager.Items, item => item.Value == @"C:\EvbeTecTestColor");
                using(RegistryKey root = Registry.CurrentUser.OpenSubKey(ROOT)) {
                    // The listener must have stored its own handle under the MessageListenerWindow
                    // value.
                    Assert.Equal(MessageListenerWindow.WindowHandle, RegistryUtil.ReadPtr("MessageListenerWindow", root));
                }

                Assert.Equal((IntPtr)1, Send(0x8018, IntPtr.Zero));
                Assert.Equal(@"C:\skins\tab.png", Config.Path_TabImage);
                Assert.Equal(new Padding(1, 2, 3, 4), Config.TabImageSizingMargin);
            }
            finally {
                using(RegistryKey root = Registry.CurrentUser.OpenSubKey(ROOT, true)) {
                    root.DeleteValue("TabImage", false);
                    root.DeleteValue("TabImageSizingMargin", false);
                    // Passing false keeps the deletes from throwing when a value or the subkey is
                    // already gone.
                    root.DeleteSubKeyTree(@"FolderView\Colors", false);
                }
                // Initializing again drops the test colour held in memory.
                ViewColorManager.Initialize();
            }
        }

        [Fact]
        public void RestoreWindowRequestRestoresFromTheRestorationKey() {
            using(RegistryKey key = Registry.CurrentUser.CreateSubKey(ROOT + @"\Volatile\Restoration")) {
                key.SetValue("0", new byte[] { 4, 0, 0x1F, 0x50, 0, 0 }, RegistryValueKind.Binary);
                key.SetValue("1", new byte[] { 4, 0, 0x1F, 0x60, 0, 0 }, RegistryValueKind.Binary);
                key.SetValue(string.Empty, "1");
            }
            // Unmanaged memory the size of COPYDATASTRUCT, since the lParam has to point at the
            // structure; it is freed in finally.
            IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
            try {
                // The flags are cleared first, so the assert shows they were set by handling the
                // message.
                InstanceManager.NowRestoringWindow = InstanceManager.NowRestoringWindow2nd = InstanceManager.NowRestoringWindow3rd = false;
                // Only dwData is set, and false tells StructureToPtr there are no old contents at
                // the address to free.
                Marshal.StructureToPtr(new COPYDATASTRUCT { dwData = (IntPtr)COPYDATASTRUCT.COPYDATA_RESTORE_WINDOW }, data, false);
                // 0x004A is WM_COPYDATA, which has its COPYDATASTRUCT pointer in lParam.
                Assert.Equal((IntPtr)1, Send(0x004A, data));
                Assert.True(InstanceManager.NowRestoringWindow && InstanceManager.NowRestoringWindow2nd && InstanceManager.NowRestoringWindow3rd);
            }
            finally {
                Marshal.FreeHGlobal(data);
                InstanceManager.NowRestoringWindow = InstanceManager.NowRestoringWindow2nd = InstanceManager.NowRestoringWindow3rd = false;
                using(RegistryKey root = Registry.CurrentUser.OpenSubKey(ROOT, true)) {
                    root.DeleteSubKeyTree(@"Volatile\Restoration", false);
                }
            }
        }
    }
}
