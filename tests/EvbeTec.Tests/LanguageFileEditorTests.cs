/*
 * Saves a ResourceSet with LanguageFileEditor.Save and reads the file back, once through the
 * editor's ResourceSet loader and once through PritaNix.StringResources pointed at it by
 * Config.Path_LanguageFile. It also checks that an old-format XML file is converted on load. Each
 * test writes a temp file and deletes it in finally.
 */
using System.IO;
using System.Threading.Tasks;
using EvbeTec;
using Xunit;

namespace EvbeTec.Tests {
    public class LanguageFileEditorTests {
        // A load that fails shows a message box, which would wait for a click forever.
        static ResourceSet Load(string path) {
            // If the constructor throws, reading Result rethrows its exception wrapped in an
            // AggregateException.
            var task = Task.Run(() => new ResourceSet(path, false));
            Assert.True(task.Wait(60000), "loading showed an error");
            return task.Result;
        }

        [Fact]
        public void SavedFileLoadsWithSameEntriesAndMetaData() {
            string path = Path.GetTempFileName();
            try {
                var set = new ResourceSet();
                // The entry holds a CR LF, so the save and load have to keep line breaks inside a
                // value.
                set["DialogButtons"][0] = "Gut\r\nso";
                LanguageFileEditor.Save(set, path, "Anna", "de-DE", "3", "anna@example.org");

                var loaded = Load(path);
                Assert.False(loaded.Converted);
                Assert.Empty(loaded.IncompleteResourceNames);
                Assert.Equal(set["DialogButtons"], loaded["DialogButtons"]);
                // ShortcutKeyName is never edited, so this compares the default entries.
                Assert.Equal(set["ShortcutKeyName"], loaded["ShortcutKeyName"]);
                Assert.Equal("de-DE", loaded.GetMetaData(MetaData.Locale));
                Assert.Equal("Anna", loaded.GetMetaData(MetaData.Author));
            }
            finally {
                File.Delete(path);
            }
        }

        [Fact]
        public void SavedFileIsReadByPritaNixStringResources() {
            string path = Path.GetTempFileName();
            try {
                var set = new ResourceSet();
                set["DialogButtons"][0] = "Gut\r\nso";
                LanguageFileEditor.Save(set, path, "Anna", "de-DE", "3", "anna@example.org");
                // StringResources is initialized again after the path is set, so it reads the
                // saved file.
                PritaNix.Config.Path_LanguageFile = path;
                PritaNix.StringResources.Initialize();
                Assert.Equal("Gut\r\nso", PritaNix.StringResources.Dialogs.Buttons[0]);
                // The second button keeps the default text, which the file has to carry as well.
                Assert.Equal(set["DialogButtons"][1], PritaNix.StringResources.Dialogs.Buttons[1]);
            }
            finally {
                // Clearing the path and initializing again puts the default strings back for later
                // tests.
                PritaNix.Config.Path_LanguageFile = string.Empty;
                PritaNix.StringResources.Initialize();
                File.Delete(path);
            }
        }

        [Fact]
        public void OldFormatFileIsConverted() {
            string path = Path.GetTempFileName();
            try {
                // The old format keeps each section as an element whose lines are the entries;
                // ButtonBar_Option holds the sixteen lines o0 to o15.
                File.WriteAllText(path, "<root>\r\n<Author>\r\nAnna</Author>\r\n<TabBar_Menu>\r\nSchließen\r\nRechts schließen</TabBar_Menu>\r\n"
                    + "<ButtonBar_Option>\r\n" + string.Join("\r\n", new[] { "o0", "o1", "o2", "o3", "o4", "o5", "o6", "o7", "o8", "o9", "o10", "o11", "o12", "o13", "o14", "o15" })
                    + "</ButtonBar_Option>\r\n</root>");

                var loaded = Load(path);
                Assert.Null(loaded.Excetption);
                Assert.True(loaded.Converted);
                Assert.Equal(new[] { "Schließen", "Rechts schließen" }, new[] { loaded.TabBarMenu[0], loaded.TabBarMenu[1] });
                // Conversion moves old entries to new places: the tenth old option line, o9,
                // becomes the first button bar menu entry, and the fifth, o4, becomes
                // DialogButtons[12].
                Assert.Equal("o9", loaded.ButtonBarMenu[0]);
                Assert.Equal("o4", loaded.DialogButtons[12]);
                Assert.Equal("Anna", loaded.GetMetaData(MetaData.Author));
            }
            finally {
                File.Delete(path);
            }
        }
    }
}
