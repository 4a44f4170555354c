/*
 * Holds metadata for user files kept on Google Drive: a base record of common fields, plus image
 * and language variants. Each variant is either filled from a Drive v2 file or built locally with
 * only a few fields set. From a Drive file it takes title, id, creation date, download URL and
 * size directly, and the rest from the file's Description text. Image entries split the
 * description themselves, while language entries pass it to LanguageFileBrowser.ParseDescription;
 * ImageFileItem also supplies per-column sort keys.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace EvbeTec {
    /// <summary>
    /// ID, Date, DownloadURL, TargetVersion and FileSize have protected setters, so only the
    /// derived classes set them.
    /// </summary>
    class UserFileItem {
        public string Name { get; set; }
        public string ID { get; protected set; }
        public string Date { get; protected set; }
        public string Author { get; set; }
        public int Revision { get; set; }
        public string DownloadURL { get; protected set; }
        public string DeleteKey { get; set; }
        public int TargetVersion { get; protected set; }
        public string FileSize { get; protected set; }
        public string Tag { get; set; }
    }

    sealed class ImageFileItem : UserFileItem {
        public ImageFileItem(Google.Apis.Drive.v2.Data.File file) {
            Name = file.Title;
            ID = file.Id;
            DateTime dt;
            // Date stays null if CreatedDate does not parse. The yyyy-MM-dd HH:mm:ss text sorts
            // alphabetically in time order, so comparing the strings from GetSortKey column 4
            // orders entries by time.
            if(DateTime.TryParse(file.CreatedDate, out dt)) {
                Date = dt.ToString("yyyy-MM-dd HH:mm:ss");
            }
            ParseDescription(file.Description, this);
            DownloadURL = file.DownloadUrl;
            FileSize = file.FileSize;
        }

        public ImageFileItem(ImageType proposalType) {
            ImageType = proposalType;
            TargetVersion = 1031;
        }

        /// <summary>
        /// Expects at least 12 semicolon-separated fields: type, name, extension, author, revision,
        /// target version, tag and delete key, then the left, top, right and bottom margins. A
        /// shorter or blank description changes nothing, so the Drive title stays as Name.
        /// </summary>
        private static void ParseDescription(string description, ImageFileItem item) {
            if(!string.IsNullOrWhiteSpace(description)) {
                var ary = description.Split(';');
                if(ary.Length > 11) {
                    int rev = 1;
                    int target = 1031;
                    item.Name = DriveServiceUtil.UnescapeDelimiter(ary[1]);
                    item.OriginalExt = DriveServiceUtil.UnescapeDelimiter(ary[2]);
                    item.Author = DriveServiceUtil.UnescapeDelimiter(ary[3]);
                    // TryParse writes 0 to its out value on failure, so a non-numeric field yields
                    // 0, not the initial 1 or 1031.
                    Int32.TryParse(ary[4], out rev);
                    item.Revision = rev;
                    Int32.TryParse(ary[5], out target);
                    item.TargetVersion = target;
                    item.Tag = DriveServiceUtil.UnescapeDelimiter(ary[6]);
                    item.DeleteKey = ary[7];

                    int left = 0;
                    int top = 0;
                    int right = 0;
                    int bottom = 0;
                    // All four margins must parse: fields 1;2;3;4 give Padding(1,2,3,4), while a
                    // single bad field makes the whole margin Padding.Empty.
                    if(Int32.TryParse(ary[8], out left) && Int32.TryParse(ary[9], out top) &&
                        Int32.TryParse(ary[10], out right) && Int32.TryParse(ary[11], out bottom)) {
                        item.SizingMargin = new Padding(left, top, right, bottom);
                    }
                    else {
                        item.SizingMargin = Padding.Empty;
                    }

                    item.ImageType = ImageBrowser.ImageTypeFromString(ary[0]);
                }
            }
        }

        public object GetSortKey(int column) {
            switch(column) {
                case 0: return Name;
                case 1: return ImageType.ToString();
                case 2: return Author;
                case 3: return Revision;
                case 4: return Date;
                case 5:
                    long size;
                    // Numeric sizes sort as long, so 900 comes before 1200, an order that text
                    // comparison would reverse; an unparsable size is returned as its text.
                    return Int64.TryParse(FileSize, out size) ? (object)size : FileSize;
                case 6: return SizingMargin.ToString();
                default: return Name;
            }
        }

        public ImageType ImageType { get; set; }
        public Padding SizingMargin { get; set; }
        public Bitmap Bitmap { get; set; }
        public Bitmap Thumbnail { get; set; }
        public bool ThubnailRetrieving { get; set; }
        public string OriginalExt { get; set; }
        public Stream Stream { get; set; }
    }

    sealed class LanguageFileItem : UserFileItem {
        public LanguageFileItem(Google.Apis.Drive.v2.Data.File file) {
            Name = file.Title;
            ID = file.Id;
            DateTime dt;
            if(DateTime.TryParse(file.CreatedDate, out dt)) {
                Date = dt.ToString("yyyy-MM-dd HH:mm:ss");
            }

            string author;
            string locale;
            string delkey;
            int rev, targetver;
            LanguageFileBrowser.ParseDescription(file, out author, out locale, out rev, out targetver, out delkey);
            Author = author;
            Locale = locale;
            Revision = rev;
            TargetVersion = targetver;
            DeleteKey = delkey;
            DownloadURL = file.DownloadUrl;
            FileSize = file.FileSize;
        }

        /// <summary>
        /// Local entry: ID, Date, DownloadURL and FileSize stay null, and TargetVersion stays 0.
        /// </summary>
        public LanguageFileItem(string author, int revision, string locale) {
            Author = author;
            Revision = revision;
            Locale = locale;
        }

        string lang = null;
        public string Language {
            get {
                if(lang == null) {
                    try {
                        // Uses the parent culture's native name, so Locale de-DE yields Deutsch. A
                        // null or unknown Locale throws, and the resulting empty string is cached
                        // and never retried.
                        CultureInfo ci = CultureInfo.GetCultureInfo(Locale);
                        lang = ci.Parent.NativeName;
                    }
                    catch {
                        lang = string.Empty;
                    }
                }
                return lang;
            }
        }
        public string Locale { get; private set; }
    }
}
