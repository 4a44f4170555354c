// Stand-in for Google's Drive v2 service (Google.Apis.Drive.v2, with its request and upload base
// classes). It keeps the files in a local folder, DRIVE_STUB_FOLDER (default: drive-stub in the
// temp folder), each as its content "<id>" and its metadata "<id>.xml"; lists them in pages of
// DRIVE_STUB_PAGE_SIZE (default 100); and serves each DownloadUrl over http on loopback, port
// DRIVE_STUB_PORT (default 8790), to requests that carry a token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Xml.Serialization;
using Google.Apis.Authentication;
using Google.Apis.Requests;
using Google.Apis.Upload;
using Google.Apis.Util;
using File = Google.Apis.Drive.v2.Data.File;
using FileList = Google.Apis.Drive.v2.Data.FileList;

namespace Google.Apis.Requests {
    public abstract class ClientServiceRequest<TResponse> {
        public abstract TResponse Fetch();
    }
}

namespace Google.Apis.Upload {
    public abstract class ResumableUpload<TResponse> {
        public abstract void Upload();
        public TResponse ResponseBody { get; protected set; }
    }
}

namespace Google.Apis.Drive.v2 {
    public class DriveService {
        public enum Scopes {
            [StringValue("https://www.googleapis.com/auth/drive")]
            Drive
        }

        public DriveService(IAuthenticator authenticator) {
            Authenticator = authenticator;
            Files = new FilesResource(new FileStore());
        }

        public IAuthenticator Authenticator { get; private set; }
        public FilesResource Files { get; private set; }
    }

    public class FilesResource {
        private readonly FileStore store;

        internal FilesResource(FileStore store) {
            this.store = store;
        }

        public ListRequest List() {
            return new ListRequest(store);
        }

        public InsertMediaUpload Insert(File body, Stream stream, string contentType) {
            return new InsertMediaUpload(store, body, stream, contentType);
        }

        public DeleteRequest Delete(string fileId) {
            return new DeleteRequest(store, fileId);
        }

        public class ListRequest : ClientServiceRequest<FileList> {
            private readonly FileStore store;

            internal ListRequest(FileStore store) {
                this.store = store;
            }

            /// <summary>Null or empty for the first page.</summary>
            public string PageToken { get; set; }

            public override FileList Fetch() {
                // In this stub a page token is the decimal index of the page's first file, so a
                // token not made here throws FormatException. The real service's page tokens are
                // opaque strings.
                int start = string.IsNullOrEmpty(PageToken) ? 0 : int.Parse(PageToken);
                List<File> all = store.All();
                List<File> page = all.Skip(start).Take(store.PageSize).ToList();
                int next = start + page.Count;
                return new FileList { Items = page, NextPageToken = next < all.Count ? next.ToString() : null };
            }
        }

        public class InsertMediaUpload : ResumableUpload<File> {
            private readonly FileStore store;
            private readonly File body;
            private readonly Stream stream;

            internal InsertMediaUpload(FileStore store, File body, Stream stream, string contentType) {
                this.store = store;
                this.body = body;
                this.stream = stream;
                body.MimeType = contentType;
            }

            public override void Upload() {
                ResponseBody = store.Add(body, stream);
            }
        }

        public class DeleteRequest : ClientServiceRequest<string> {
            private readonly FileStore store;
            private readonly string fileId;

            internal DeleteRequest(FileStore store, string fileId) {
                this.store = store;
                this.fileId = fileId;
            }

            public override string Fetch() {
                store.Delete(fileId);
                return string.Empty;
            }
        }
    }

    /// <summary>The files of one folder, and the loopback server of their contents.</summary>
    internal sealed class FileStore {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(File));
        private static HttpListener listener;

        internal FileStore() {
            Folder = Environment.GetEnvironmentVariable("DRIVE_STUB_FOLDER");
            if(string.IsNullOrEmpty(Folder)) {
                Folder = Path.Combine(Path.GetTempPath(), "drive-stub");
            }
            Directory.CreateDirectory(Folder);
            string pageSize = Environment.GetEnvironmentVariable("DRIVE_STUB_PAGE_SIZE");
            PageSize = string.IsNullOrEmpty(pageSize) ? 100 : int.Parse(pageSize);
            string port = Environment.GetEnvironmentVariable("DRIVE_STUB_PORT");
            BaseUrl = "http://127.0.0.1:" + (string.IsNullOrEmpty(port) ? "8790" : port) + "/";
            Serve();
        }

        internal string Folder { get; private set; }
        internal int PageSize { get; private set; }
        internal string BaseUrl { get; private set; }

        internal List<File> All() {
            var files = new List<File>();
            foreach(string path in Directory.GetFiles(Folder, "*.xml")) {
                using(var reader = System.IO.File.OpenRead(path)) {
                    var file = (File)serializer.Deserialize(reader);
                    file.DownloadUrl = BaseUrl + file.Id;
                    files.Add(file);
                }
            }
            return files.OrderBy(file => file.CreatedDate, StringComparer.Ordinal).ToList();
        }

        internal File Add(File body, Stream stream) {
            byte[] content;
            using(var ms = new MemoryStream()) {
                stream.CopyTo(ms);
                content = ms.ToArray();
            }
            var file = new File {
                Id = Guid.NewGuid().ToString("N"),
                Title = body.Title,
                Description = body.Description,
                MimeType = body.MimeType,
                CreatedDate = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'"),
                FileSize = content.Length.ToString()
            };
            using(var md5 = MD5.Create()) {
                file.Md5Checksum = BitConverter.ToString(md5.ComputeHash(content)).Replace("-", "").ToLowerInvariant();
            }
            System.IO.File.WriteAllBytes(Path.Combine(Folder, file.Id), content);
            using(var writer = System.IO.File.Create(Path.Combine(Folder, file.Id + ".xml"))) {
                serializer.Serialize(writer, file);
            }
            file.DownloadUrl = BaseUrl + file.Id;
            return file;
        }

        internal void Delete(string fileId) {
            string path = ContentPath(fileId);
            if(path == null) {
                // In this stub an unknown or malformed id throws FileNotFoundException. The real
                // client reports a failed request through its own API exception type instead.
                throw new FileNotFoundException("File not found: " + fileId);
            }
            System.IO.File.Delete(path + ".xml");
            System.IO.File.Delete(path);
        }

        /// <summary>The content's path, or null when the id names no file here.</summary>
        private string ContentPath(string fileId) {
            Guid guid;
            if(fileId == null || !Guid.TryParseExact(fileId, "N", out guid)) {
                return null;
            }
            string path = Path.Combine(Folder, fileId);
            return System.IO.File.Exists(path + ".xml") ? path : null;
        }

        /// <summary>
        /// Starts the loopback server once per process. When another process already serves the
        /// port, that one answers the download URLs.
        /// </summary>
        private void Serve() {
            lock(serializer) {
                if(listener != null) {
                    return;
                }
                listener = new HttpListener();
                listener.Prefixes.Add(BaseUrl);
                try {
                    listener.Start();
                }
                catch(System.ComponentModel.Win32Exception) {
                    // HttpListenerException, or under Mono SocketException: the port is taken.
                    return;
                }
            }
            var thread = new Thread(() => {
                while(listener.IsListening) {
                    Answer(listener.GetContext());
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private void Answer(HttpListenerContext context) {
            using(HttpListenerResponse response = context.Response) {
                string path = ContentPath(context.Request.Url.AbsolutePath.Trim('/'));
                string authorization = context.Request.Headers["Authorization"];
                // Any header starting with "Bearer " is accepted and the token itself is never
                // checked. The real service rejects invalid tokens.
                if(authorization == null || !authorization.StartsWith("Bearer ")) {
                    response.StatusCode = 401;
                }
                else if(path == null || context.Request.HttpMethod != "GET") {
                    response.StatusCode = 404;
                }
                else {
                    byte[] content = System.IO.File.ReadAllBytes(path);
                    response.ContentLength64 = content.Length;
                    response.OutputStream.Write(content, 0, content.Length);
                }
            }
        }
    }
}
