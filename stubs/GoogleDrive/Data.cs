// Stand-in for Google's Drive v2 data classes (Google.Apis.Drive.v2.Data): a file's metadata and
// one page of a file list, as the Drive stand-in (DriveService.cs) keeps and lists them.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Google.Apis.Drive.v2.Data {
    public class File {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string MimeType { get; set; }
        /// <summary>RFC 3339, in UTC.</summary>
        public string CreatedDate { get; set; }
        /// <summary>The size in bytes, as a decimal string.</summary>
        public string FileSize { get; set; }
        /// <summary>MD5 of the content, lowercase hex.</summary>
        public string Md5Checksum { get; set; }
        /// <summary>Where the content is served; set when the file is listed or uploaded.</summary>
        [XmlIgnore]
        public string DownloadUrl { get; set; }
    }

    public class FileList {
        public IList<File> Items { get; set; }
        /// <summary>Null on the last page.</summary>
        public string NextPageToken { get; set; }
    }
}
