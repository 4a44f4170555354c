using System.Drawing;
using System.IO;
using Microsoft.Win32;
using PritaNix;
using Xunit;

namespace EvbeTec.Tests {
    /// <summary>
    /// The settings core of 002: saving through Config and reading back, and the option dialog's
    /// XML export and import. Both write the per-user root and delete it afterwards.
    /// </summary>
    public class ConfigTests {
        [Fact]
        public void SavedOptionsLoadIntoAFreshArray() {
            try {
                Config.Initialize(false);
                Config.Set(Scts.ShowTooltip, true);
                Config.Set(Scts.NewTabLocation, 3);
                Config.SetComboBoxIndex(Scts.ExtraViewAddressBar2nd, 2);
                Config.TabWidth = 123;
                Config.TabTextOffset = new Point(3, -2);
                // As the option dialog writes its settings.
                using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                    Config.Save(rk);
                    Config.SavePersistentValues(new PersistenceWriter(rk));
                }
                Config.LoadValue(RegistryUtil.ByteToInt32(Config.Default.Value));
                Config.TabWidth = 80;
                Config.TabTextOffset = Point.Empty;

                Config.Initialize();
                using(RegistryKey rk = RegistryUtil.OpenUserRoot(false)) {
                    Config.LoadPersistentValues(new PersistenceReader(rk));
                }
                Assert.True(Config.Bool(Scts.ShowTooltip));
                Assert.Equal(3, Config.Get(Scts.NewTabLocation));
                Assert.False(Config.Positive(Scts.ExtraViewAddressBar2nd));
                Assert.Equal(2, Config.GetComboBoxIndex(Scts.ExtraViewAddressBar2nd));
                Assert.False(Config.Bool(Scts.MultiRow));
                Assert.Equal(123, Config.TabWidth);
                Assert.Equal(new Point(3, -2), Config.TabTextOffset);
            }
            finally {
                Registry.CurrentUser.DeleteSubKeyTree(REGNAME.KEY_USERROOT, false);
            }
        }

        [Fact]
        public void ExportedSettingsImportBack() {
            string path = Path.GetTempFileName();
            try {
                Config.Initialize(false);
                Config.Set(Scts.CaptureWindow, true);
                Config.PreviewMaxWidth = 640;
                using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                    Config.Save(rk);
                    Config.SavePersistentValues(new PersistenceWriter(rk));
                }
                using(RegistryKey rk = RegistryUtil.CreateUserRoot(REGNAME.KEY_GROUPS)) {
                    rk.SetValue("Work", new[] { "C:\\Work" });
                }
                // The calls of the option dialog's Export and Import buttons.
                Config.Serialize(path, ConfigExportParts.All);
                Registry.CurrentUser.DeleteSubKeyTree(REGNAME.KEY_USERROOT, false);
                Config.Set(Scts.CaptureWindow, false);
                Config.PreviewMaxWidth = 512;

                Assert.True(Config.Deserialize(path, ConfigExportParts.All));
                Assert.True(Config.Bool(Scts.CaptureWindow));
                Assert.Equal(640, Config.PreviewMaxWidth);
                using(RegistryKey rk = RegistryUtil.OpenUserRoot(REGNAME.KEY_GROUPS, false)) {
                    Assert.Equal(new[] { "C:\\Work" }, (string[])rk.GetValue("Work"));
                }
            }
            finally {
                File.Delete(path);
                Registry.CurrentUser.DeleteSubKeyTree(REGNAME.KEY_USERROOT, false);
            }
        }
    }
}
