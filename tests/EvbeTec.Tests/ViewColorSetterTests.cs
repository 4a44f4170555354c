/*
 * Exercises the folder view color form against the HKCU Colors key. Tests set private controls
 * through reflection, invoke SaveColors, Localize or Reset, and then read the registry values
 * back. Each value is a string array whose first element is the folder path. Entry finds a value
 * by that element, and Remove deletes matching values and then prunes the keys once they are
 * empty. GUID-based paths keep test entries apart from existing ones, and cleanup runs in finally
 * blocks.
 */
extern alias ViewColorSetterExe;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using ViewColorSetterExe::ViewColorSetter;
using Xunit;

namespace EvbeTec.Tests {
    public class ViewColorSetterTests {
        private const string KEY = @"Software\Zenrabex\EvbeTec\FolderView\Colors";
        private const BindingFlags PRIVATE = BindingFlags.Instance | BindingFlags.NonPublic;

        private static T Field<T>(ViewColorSetterForm form, string name) {
            return (T)typeof(ViewColorSetterForm).GetField(name, PRIVATE).GetValue(form);
        }

        private static string[] Entry(string path) {
            using(RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY)) {
                // The value name is not used for matching. The first element is compared with ==,
                // so the match is case-sensitive, and null comes back when the key is missing or
                // nothing matches.
                return key?.GetValueNames().Select(x => key.GetValue(x) as string[]).FirstOrDefault(x => x != null && x[0] == path);
            }
        }

        private static void Remove(params string[] paths) {
            using(RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY, true)) {
                // A missing key yields an empty list, so nothing is deleted in that case.
                foreach(string name in key?.GetValueNames() ?? new string[0]) {
                    if(key.GetValue(name) is string[] strs && paths.Contains(strs[0])) {
                        key.DeleteValue(name);
                    }
                }
            }
            // The keys the tests created are dropped again once nothing is left in them.
            foreach(string name in new[] { KEY, @"Software\Zenrabex\EvbeTec\FolderView" }) {
                using(RegistryKey key = Registry.CurrentUser.OpenSubKey(name)) {
                    if(key == null || key.ValueCount > 0 || key.SubKeyCount > 0) {
                        continue;
                    }
                }
                // Passing false keeps DeleteSubKey from throwing when the key is already gone.
                Registry.CurrentUser.DeleteSubKey(name, false);
            }
        }

        [Fact]
        public void SaveColorsWritesPathWithColorsAndDisabledFlag() {
            string path = "/tmp/vcs-test-" + Guid.NewGuid().ToString("N");
            try {
                using(var form = new ViewColorSetterForm(new[] { path })) {
                    Field<ColorChooseButton>(form, "btnChooseTextColor").Color = Color.Red;
                    Field<ColorChooseButton>(form, "btnChooseBackColor").Color = Color.Blue;
                    // Unchecking the background group is expected to keep the blue back color out
                    // of the saved entry.
                    Field<CheckableGroupBox>(form, "cgbBackColor").Checked = false;
                    typeof(ViewColorSetterForm).GetMethod("SaveColors", PRIVATE).Invoke(form, null);
                }
                // Color.Red as a signed ARGB int is 0xFFFF0000, which reads as -65536.
                Assert.Equal(new[] { path, "255", unchecked((int)0xFFFF0000).ToString(), "0", "0" }, Entry(path));
            }
            finally {
                Remove(path);
            }
        }

        [Fact]
        public void ExtensionCheckBoxNamesTheExtensions() {
            // .TXT differs from .txt only in case and is expected to be listed once, with .txt
            // first and .log second in the order given.
            using(var form = new ViewColorSetterForm(new[] { "/tmp/a.txt", "/tmp/b.log", "/tmp/c.TXT" })) {
                // The checkbox text is set by Localize, so Localize has to run before the text is
                // read.
                typeof(ViewColorSetterForm).GetMethod("Localize", PRIVATE).Invoke(form, null);
                Assert.Equal("Apply to .txt, .log Extensions", Field<System.Windows.Forms.CheckBox>(form, "chbUseExtension").Text);
            }
        }

        [Fact]
        public void ResetRemovesOnlyTheGivenPaths() {
            string path = "/tmp/vcs-test-" + Guid.NewGuid().ToString("N");
            string other = path + "-other";
            using(RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY)) {
                // The stored first element is upper case while the form gets the original path, so
                // its removal shows that Reset matches paths without regard to case.
                key.SetValue(path, new[] { path.ToUpperInvariant(), "255", "0", "0", "0" });
                key.SetValue(other, new[] { other, "255", "0", "0", "0" });
            }
            try {
                using(var form = new ViewColorSetterForm(new[] { path })) {
                    typeof(ViewColorSetterForm).GetMethod("Reset", PRIVATE).Invoke(form, null);
                }
                Assert.Null(Entry(path.ToUpperInvariant()));
                Assert.NotNull(Entry(other));
            }
            finally {
                // Both possible leftovers are removed whether or not Reset did its job.
                Remove(path.ToUpperInvariant(), other);
            }
        }
    }
}
