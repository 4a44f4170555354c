/*
 * Checks that the description LanguageFileBrowser writes for a language file is parsed back by
 * LanguageFileItem with author, locale, revision, target version and delete key intact.
 */
using EvbeTec;
using Xunit;
using File = Google.Apis.Drive.v2.Data.File;

namespace EvbeTec.Tests {
    public class LanguageFileBrowserTests {
        [Fact]
        public void UploadDescriptionIsReadBackByParseDescription() {
            // The author holds a ';', and the revision is passed as 3.
            var item = new LanguageFileItem("Al;ice", 3, "de-DE") { DeleteKey = DriveServiceUtil.ComputeKeyHash("k") };
            var read = new LanguageFileItem(new File { Description = LanguageFileBrowser.MakeDescriptionString(item) });
            Assert.Equal(new object[] { "Al;ice", "de-DE", 3, 1031, item.DeleteKey },
                new object[] { read.Author, read.Locale, read.Revision, read.TargetVersion, read.DeleteKey });
        }
    }
}
