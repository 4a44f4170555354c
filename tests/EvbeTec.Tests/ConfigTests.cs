/*
 * Saves options through Config into the per-user registry root and checks they come back, once by
 * loading the persistent values into a freshly initialized option array and once by an XML export
 * and import. The constructor records the root's value names before each test, so Dispose deletes
 * only names the test added; values that already existed stay, holding whatever the test wrote
 * into them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using PritaNix;
using Xunit;

namespace PritaNix.Tests {
    /// <summary>
    /// The settings core of 002: saving through Config and reading back, and the option dialog's
    /// XML export and import. Both write the per-user root; what they add is removed afterwards.
    /// </summary>
    public class ConfigTests : IDisposable {
        private const string GroupName = "EvbeTec.Tests.Work";
        /// <summary>
        /// Value names on the user root before the test; Dispose treats every other name as added
        /// by the test.
        /// </summary>
        private readonly string[] valuesBefore;

        public ConfigTests() {
            using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                valuesBefore = rk.GetValueNames();
            }
        }

        public void Dispose() {
            using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                // Except leaves just the names that were not there when the constructor ran.
                foreach(string name in rk.GetValueNames().Except(valuesBefore)) {
                    rk.DeleteValue(name);
                }
                using(RegistryKey groups = rk.OpenSubKey(REGNAME.KEY_GROUPS, true)) {
                    // The null check covers a missing Groups key, and false keeps DeleteValue from
                    // throwing when the group value is absent, as it is after
                    // SavedOptionsLoadIntoAFreshArray, which never writes it.
                    groups?.DeleteValue(GroupName, false);
                }
            }
            RegistryUtil.DeleteSubkeyIfNoSiblings(Registry.CurrentUser, REGNAME.KEY_USERROOT + @"\" + REGNAME.KEY_GROUPS + @"\" + GroupName);
        }

        [Fact]
        public void SavedOptionsLoadIntoAFreshArray() {
            Config.Initialize(false);
            Config.Set(Scts.ShowTooltip, true);
            Config.Set(Scts.NewTabLocation, 3);
            Config.SetComboBoxIndex(Scts.ExtraViewAddressBar2nd, 2);
            Config.TabWidth = 123;
            Config.TabTextOffset = new Point(3, -2);
            SaveAll();
            // Loads the converted Default array into the live options, and the next two lines
            // reset TabWidth and TabTextOffset, so the asserts can pass only if the values come
            // back from the registry.
            Config.LoadValue(RegistryUtil.ByteToInt32(Config.Default.Value));
            Config.TabWidth = 80;
            Config.TabTextOffset = Point.Empty;

            // Initialize runs again before the load, and the root is opened read-only because the
            // load only reads.
            Config.Initialize();
            using(RegistryKey rk = RegistryUtil.OpenUserRoot(false)) {
                Config.LoadPersistentValues(new PersistenceReader(rk));
            }
            Assert.True(Config.Bool(Scts.ShowTooltip));
            Assert.Equal(3, Config.Get(Scts.NewTabLocation));
            // Index 2 set through SetComboBoxIndex must come back from the registry as 2 and must
            // not make Positive report the option as on.
            Assert.False(Config.Positive(Scts.ExtraViewAddressBar2nd));
            Assert.Equal(2, Config.GetComboBoxIndex(Scts.ExtraViewAddressBar2nd));
            // MultiRow was never set, so it must keep its default after the load.
            Assert.False(Config.Bool(Scts.MultiRow));
            Assert.Equal(123, Config.TabWidth);
            Assert.Equal(new Point(3, -2), Config.TabTextOffset);
        }

        [Fact]
        public void ExportedSettingsImportBack() {
            string path = Path.GetTempFileName();
            try {
                Config.Initialize(false);
                Config.Set(Scts.CaptureWindow, true);
                Config.PreviewMaxWidth = 640;
                SaveAll();
                // The group is stored as a string array under the Groups subkey, so the export
                // also has to carry group data.
                using(RegistryKey rk = RegistryUtil.CreateUserRoot(REGNAME.KEY_GROUPS)) {
                    rk.SetValue(GroupName, new[] { "C:\\Work" });
                }
                // The calls of the option dialog's Export and Import buttons.
                Config.Serialize(path, ConfigExportParts.All);
                // Every exported value is changed or removed after the export, so only the import
                // can bring back the checked values.
                Config.Set(Scts.CaptureWindow, false);
                Config.PreviewMaxWidth = 512;
                SaveAll();
                using(RegistryKey rk = RegistryUtil.CreateUserRoot(REGNAME.KEY_GROUPS)) {
                    rk.DeleteValue(GroupName);
                }

                // Deserialize returns true, and the imported file then restores the option, the
                // preview width and the group value that was deleted.
                Assert.True(Config.Deserialize(path, ConfigExportParts.All));
                Assert.True(Config.Bool(Scts.CaptureWindow));
                Assert.Equal(640, Config.PreviewMaxWidth);
                using(RegistryKey rk = RegistryUtil.OpenUserRoot(REGNAME.KEY_GROUPS, false)) {
                    Assert.Equal(new[] { "C:\\Work" }, (string[])rk.GetValue(GroupName));
                }
            }
            finally {
                File.Delete(path);
            }
        }

        /// <summary>
        /// As the option dialog writes its settings.
        /// </summary>
        private static void SaveAll() {
            // CreateUserRoot(null) gives the writable root, and both the option array and the
            // persistent values are saved into that same key.
            using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                Config.Save(rk);
                Config.SavePersistentValues(new PersistenceWriter(rk));
            }
        }
    }
}
