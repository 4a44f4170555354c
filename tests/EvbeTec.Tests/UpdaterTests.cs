/*
 * Drives the updater's download form through reflection and checks its decisions. Each version
 * test writes an installed Version value under the HKLM key, passes version text to the private
 * CheckCompleteCore and compares the string form of the result, then puts the registry back in a
 * finally block. The version text has three CRLF-separated lines of semicolon-separated fields.
 * The hash test calls CheckCompleteCore first so that CheckHashes compares the file against the
 * MD5 given in that text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using EvbeTecUpdater;
using Microsoft.Win32;
using Xunit;

namespace EvbeTec.Tests {
    public class UpdaterTests {
        private const string KEY = @"Software\Zenrabex\EvbeTec";
        private const BindingFlags PRIVATE = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Passes the text and null for the method's second parameter, and turns the result into a
        /// string so tests can compare it with names such as Latest.
        /// </summary>
        private static string CheckCompleteCore(DownloaderForm form, string verText) {
            return typeof(DownloaderForm).GetMethod("CheckCompleteCore", PRIVATE).Invoke(form, new object[] { verText, null }).ToString();
        }

        [Fact]
        public void CheckOffersNewerVersionAndNoBetaWithNoBeta() {
            // Whether the key and its Version value existed is recorded first, so the finally
            // block can restore exactly that state and delete the key if this test created it.
            bool existed;
            object old;
            using(RegistryKey key = Registry.LocalMachine.OpenSubKey(KEY)) {
                existed = key != null;
                old = key?.GetValue("Version");
            }
            using(RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY)) {
                key.SetValue("Version", "5;;0");
            }
            try {
                using(var form = new DownloaderForm(new string[0])) {
                    // Installed 5;;0 against offered 6;;0 is expected to give NewVerFound and set
                    // VersionToDownload to 6.0.
                    Assert.Equal("NewVerFound", CheckCompleteCore(form, "6;;0\r\n100;0\r\nabc;"));
                    Assert.Equal(new Version(6, 0), typeof(DownloaderForm).GetField("VersionToDownload", PRIVATE).GetValue(form));
                }
                // With /nobeta, the offered 5;6;2 is expected to be Latest against installed 5;;0,
                // even though its second field is 6.
                using(var form = new DownloaderForm(new[] { "/nobeta" })) {
                    Assert.Equal("Latest", CheckCompleteCore(form, "5;6;2\r\n100;200\r\nabc;def"));
                }
            }
            finally {
                if(!existed) {
                    Registry.LocalMachine.DeleteSubKey(KEY, false);
                }
                else using(RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY)) {
                    if(old != null) {
                        key.SetValue("Version", old);
                    }
                    else {
                        key.DeleteValue("Version", false);
                    }
                }
            }
        }

        [Fact]
        public void CheckOffersNoBetaOlderThanInstalledVersion() {
            object old;
            using(RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY)) {
                old = key.GetValue("Version");
                key.SetValue("Version", "6;;0");
            }
            try {
                using(var form = new DownloaderForm(new string[0])) {
                    // Against installed 6;;0, a second field of 5 gives Latest and a second field
                    // of 6 gives NewBetaFound, both on the same form instance.
                    Assert.Equal("Latest", CheckCompleteCore(form, "6;5;3\r\n100;200\r\nabc;def"));
                    Assert.Equal("NewBetaFound", CheckCompleteCore(form, "6;6;2\r\n100;200\r\nabc;def"));
                }
            }
            finally {
                using(RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY)) {
                    if(old != null) {
                        key.SetValue("Version", old);
                    }
                    else {
                        key.DeleteValue("Version", false);
                    }
                }
            }
        }

        [Fact]
        public void DownloadedFileIsCheckedAgainstMD5OfVerText() {
            // GetTempFileName creates the file, so it is deleted in finally even when an assertion
            // fails.
            string path = Path.GetTempFileName();
            try {
                using(var form = new DownloaderForm(new string[0])) {
                    // MD5("abc"), written in lower case as a server may write it
                    CheckCompleteCore(form, "9999;;0\r\n3;0\r\n900150983cd24fb0d6963f7d28e17f72;");
                    // ExecutablePath points at the temp file, so the content written below is what
                    // CheckHashes is expected to judge.
                    typeof(DownloaderForm).GetProperty("ExecutablePath", PRIVATE).SetValue(form, path);
                    MethodInfo checkHashes = typeof(DownloaderForm).GetMethod("CheckHashes", PRIVATE);
                    File.WriteAllText(path, "abc", Encoding.ASCII);
                    Assert.True((bool)checkHashes.Invoke(form, null));
                    // A one-letter change in content must make the check fail.
                    File.WriteAllText(path, "abd", Encoding.ASCII);
                    Assert.False((bool)checkHashes.Invoke(form, null));
                }
            }
            finally {
                File.Delete(path);
            }
        }
    }
}
