/*
 * Checks that the Drive description ImageBrowser writes for an image reads back through
 * ImageFileItem field for field, that delete matching accepts only the keyword whose hash was
 * stored, and how DriveServiceUtil.FileExists answers for an upload with the same content. That
 * last test points the Drive service at a fresh folder through DRIVE_STUB_FOLDER and removes the
 * folder afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EvbeTec;
using Xunit;
using File = Google.Apis.Drive.v2.Data.File;

namespace EvbeTec.Tests {
    public class ImageBrowserTests {
        /// <summary>
        /// The description writer and the keyword check are private static methods of ImageBrowser,
        /// so they are called by name through reflection.
        /// </summary>
        static object CallImageBrowser(string method, params object[] args) {
            return typeof(ImageBrowser).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        /// <summary>
        /// The name holds a ';' and every margin side differs, so the round trip shows that such
        /// text and the order of the four sides survive. DeleteKey stores only the keyword's hash.
        /// </summary>
        static ImageFileItem NewItem(string author, string keyword) {
            return new ImageFileItem(ImageType.Tab) {
                Name = "Sun;set", OriginalExt = ".png", Author = author, Revision = 3, Tag = "warm",
                DeleteKey = DriveServiceUtil.ComputeKeyHash(keyword), SizingMargin = new Padding(4, 3, 2, 1)
            };
        }

        [Fact]
        public void DescriptionIsReadBackAsWritten() {
            var description = (string)CallImageBrowser("MakeDescriptionString", NewItem("Bob", "k"));
            // MIME type and size are set only so that IsFileValid can be checked on the same file.
            var file = new File { Description = description, MimeType = "image/png", FileSize = "411" };
            var read = new ImageFileItem(file);
            Assert.True(ImageBrowser.IsFileValid(file));
            // TargetVersion is not set in NewItem, yet the parsed item must report 1031.
            Assert.Equal(new object[] { ImageType.Tab, "Sun;set", ".png", "Bob", 3, 1031, "warm", DriveServiceUtil.ComputeKeyHash("k"), new Padding(4, 3, 2, 1) },
                new object[] { read.ImageType, read.Name, read.OriginalExt, read.Author, read.Revision, read.TargetVersion, read.Tag, read.DeleteKey, read.SizingMargin });
        }

        [Fact]
        public void DeleteTakesOnlyTheUploadKeyword() {
            var description = (string)CallImageBrowser("MakeDescriptionString", NewItem("Bob", "secret"));
            var item = new ImageFileItem(new File { Description = description });
            // KeywordMatchForItem receives the plain keyword, and only the one whose hash was
            // stored as DeleteKey matches.
            Assert.True((bool)CallImageBrowser("KeywordMatchForItem", "secret", item));
            Assert.False((bool)CallImageBrowser("KeywordMatchForItem", "wrong", item));
        }

        [Fact]
        public void UploadReplacesOwnCopyAndRefusesAnothers() {
            // A GUID in the folder name keeps the file store of each run separate.
            string folder = Path.Combine(Path.GetTempPath(), "evbetec-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("DRIVE_STUB_FOLDER", folder);
            try {
                byte[] content = { 1, 2, 3 };
                ImageFileItem item = NewItem("Alice", "k");
                var file = new File { Title = "t", Description = (string)CallImageBrowser("MakeDescriptionString", item) };
                DriveServiceUtil.Service.Files.Insert(file, new MemoryStream(content), "image/png").Upload();
                string id;
                // The same content under another author name counts as existing; id is not
                // checked.
                Assert.True(DriveServiceUtil.FileExists(content, "Bob", item.DeleteKey, true, out id));
                Assert.False(DriveServiceUtil.FileExists(content, "Alice", item.DeleteKey, true, out id));
                // After both checks no file remains in the store.
                Assert.Empty(DriveServiceUtil.Service.ListAllFiles());
            }
            finally {
                Directory.Delete(folder, true);
            }
        }
    }
}
