/*
 * Wraps access to a Google Drive v2 service shared through the driveService field, with
 * dtTokenObtained recording when its token was obtained so that expiry can be judged. DownloadFile
 * applies the service's authenticator to a plain HTTP request, and ListAllFiles pages through the
 * whole file list. FileExists builds on that listing by comparing MD5 checksums, deleting copies
 * whose author and delete key match, and reporting the first match that remains. Semicolon
 * escaping lets free text sit in a ';'-separated value.
 */
using System;
using System.Collections.Generic;
using Google.Apis.Authentication.OAuth2;
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Util;
using System.IO;
using System.Text;
using Google.Apis.Requests;
using System.Net;
using System.Security.Cryptography;
using File = Google.Apis.Drive.v2.Data.File;

namespace EvbeTec {
    internal static partial class DriveServiceUtil {
        public static volatile bool YOU_MIGHT_CRACK_THIS_WITHOUT_DIFFICULTY_BUT_WHAT_IS_THE_GOOD_OF_DOING_IT = true;

        /// <summary>
        /// The value read from Service is discarded; the result is whether the driveService field
        /// is non-null after that read.
        /// </summary>
        public static bool IsServiceAvailable {
            get {
                DriveService service = Service;
                return null != driveService;
            }
        }
        /// <summary>
        /// Reports expiry once more than 55 minutes of local time have passed; for example, a token
        /// obtained at 10:00 counts as expired from just after 10:55.
        /// </summary>
        private static bool IsTokenExpired {
            get {
                return (DateTime.Now - dtTokenObtained).TotalMinutes > 55;
            }
        }
        /// <summary>
        /// Stays at DateTime.MinValue until assigned, so IsTokenExpired is true before any token
        /// has been obtained.
        /// </summary>
        static DateTime dtTokenObtained;
        private static DriveService driveService = null;

        /// <summary>
        /// Returns the decrypted bytes of the embedded resource, or null when decryption fails.
        /// </summary>
        private static byte[] GetKey() {
            byte[] iv;
            return EncryptionUtil.TryDecrypt(Resource.file, "<KEY_FILE_PASSWORD>", out iv) ? iv : null;
        }
        private static string GetServiceAccountId() {
            return DecryptString("<ENCRYPTED_SERVICE_ACCOUNT_ID_BASE64>", "<SERVICE_ACCOUNT_ID_PASSWORD>");
        }
        /// <summary>
        /// Decodes base64, decrypts, and reads the result as UTF-8, returning null when decryption
        /// fails; malformed base64 makes Convert throw FormatException instead.
        /// </summary>
        private static string DecryptString(string strBase64, string password) {
            byte[] buf;
            return EncryptionUtil.TryDecrypt(Convert.FromBase64String(strBase64), password, out buf) ?
                System.Text.Encoding.UTF8.GetString(buf) : null;
        }

        /// <summary>
        /// Both a null and an empty URL throw ArgumentNullException, and a response other than 200
        /// throws WebException with the status text. The caller receives the open response stream
        /// and must dispose of it.
        /// </summary>
        public static Stream DownloadFile(string downloadURL, DriveService service) {
            if(!string.IsNullOrEmpty(downloadURL)) {
                var httpRequest = (HttpWebRequest)WebRequest.Create(new Uri(downloadURL));
                service.Authenticator.ApplyAuthenticationToRequest(httpRequest);

                var response = (HttpWebResponse)httpRequest.GetResponse();
                if(response.StatusCode == HttpStatusCode.OK)
                    return response.GetResponseStream();
                else
                    throw new WebException(response.StatusDescription);
            }
            else
                throw new ArgumentNullException("downloadURL");
        }
        /// <summary>
        /// Keeps fetching while NextPageToken is non-empty and appends each page. An exception
        /// during a fetch clears the token, which ends the loop, so a failure returns the pages
        /// already collected, possibly none, instead of throwing.
        /// </summary>
        public static List<File> ListAllFiles(this DriveService service) {
            List<File> result = new List<File>();
            FilesResource.ListRequest request = service.Files.List();

            do {
                try {
                    FileList files = request.Fetch();
                    result.AddRange(files.Items);
                    request.PageToken = files.NextPageToken;
                }
                catch(Exception) {
                    request.PageToken = null;
                }
            } while(!String.IsNullOrEmpty(request.PageToken));
            return result;
        }
        /// <summary>
        /// Null becomes empty, and each ';' becomes "&amp;#59" with no trailing semicolon. Text
        /// that already contained "&amp;#59" looks the same once escaped and also comes back from
        /// UnescapeDelimiter as ';'.
        /// </summary>
        public static string EscapeDelimiter(string str) {
            if(str == null)
                return string.Empty;
            else
                return str.Replace(";", "&#59");
        }
        public static string UnescapeDelimiter(string str) {
            if(str == null)
                return string.Empty;
            else
                return str.Replace("&#59", ";");
        }

        /// <summary>
        /// Hashes the UTF-16LE bytes of the key (Encoding.Unicode) into 32 uppercase hex
        /// characters, so any key compared with this hash must be hashed the same way.
        /// </summary>
        public static string ComputeKeyHash(string key) {
            using(var md5 = new MD5CryptoServiceProvider()) {
                StringBuilder retVal = new StringBuilder();
                byte[] hash = md5.ComputeHash(Encoding.Unicode.GetBytes(key));
                foreach(byte b in hash)
                    retVal.Append(b.ToString("X2"));
                return retVal.ToString();
            }
        }

        /// <summary>
        /// Produces the same 32-character uppercase hex form, and FileExists compares it to Drive's
        /// checksum without regard to case.
        /// </summary>
        public static string ComputeFileHash(byte[] buffer) {
            using(var md5 = new MD5CryptoServiceProvider()) {
                StringBuilder retVal = new StringBuilder();
                byte[] hash = md5.ComputeHash(buffer);
                foreach(byte b in hash)
                    retVal.Append(b.ToString("X2"));
                return retVal.ToString();
            }
        }

        /// <summary>
        /// Lists every file on each call. Returns true with the id of the first matching copy that
        /// is kept, otherwise false with id null. keyword is the delete key's hash, as stored.
        /// </summary>
        public static bool FileExists(byte[] buffer, string author, string keyword, bool fImage, out string id) {
            id = null;
            string fileHash = ComputeFileHash(buffer);
            foreach(var item in DriveServiceUtil.Service.ListAllFiles()) {
                if(string.Equals(item.Md5Checksum, fileHash, StringComparison.OrdinalIgnoreCase))
                {
                    // 削除キーが同じならファイルは削除される
                    UserFileItem file;
                    // fImage selects which wrapper reads Author and DeleteKey from the Drive file.
                    if(fImage)
                        file = new ImageFileItem(item);
                    else
                        file = new LanguageFileItem(item);
                    // A match with the same author and delete key is deleted and the search goes
                    // on, so re-uploading one's own file replaces it; a match with any other
                    // author or key ends the search with its id.
                    if(file.Author == author && file.DeleteKey == keyword) {
                        DriveServiceUtil.Service.Files.Delete(item.Id).Fetch();
                        continue;
                    }

                    id = item.Id;
                    return true;
                }
            }
            return false ;
        }
    }

    /// <summary>
    /// The existing file's id travels as the exception message.
    /// </summary>
    internal sealed class FileAlreadyExistsException : Exception {
        public FileAlreadyExistsException(string id)
            : base(id) {
        }
    }
}
