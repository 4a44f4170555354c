/*
 * Fetches update information and downloads the update file over HTTP on thread-pool tasks,
 * reporting back through callbacks. Check reads a version text and two release-note texts in one
 * background task, while StartAsync streams a response body into a file and reports byte counts as
 * it goes. Both methods attach their completion callback with
 * TaskScheduler.FromCurrentSynchronizationContext, so they must be called from a thread that has a
 * synchronization context, such as the UI thread, and the callback then runs on that thread. IsJa
 * decides which release-notes address and encoding Check uses.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace EvbeTecUpdater {
    internal static class DownloadHelper {
        /// <summary>
        /// Request timeout in milliseconds for the file download in StartAsync.
        /// </summary>
        private const int TIMEOUT = 10000;
        /// <summary>
        /// Shorter timeout in milliseconds for each text request made by Check.
        /// </summary>
        private const int TIMEOUT_CHECK = 5000;
        private const int BUFFERSIZE = 4096;
        /// <summary>
        /// Bytes that must pass between progress reports; the comparison below is strict, so the
        /// count has to exceed it.
        /// </summary>
        private const int NOTIFY_PER = 4096;
        private const Boolean DEBUG_JA = false;

        #region Methods

        /// <summary>
        /// The three texts are read one after another in a single task, and each callback argument
        /// is null when its request failed.
        /// </summary>
        public static void Check(String url, String urlReleaseNotes, String urlReleaseNotesJa, String urlReleaseNotesBeta, 
            Action<String, String, String, AggregateException> callBackComplete) {
            String strData = null;
            String strRN = null;
            String strRNB = null;
            Task.Factory.StartNew(delegate {
                              strData = readTextFile(url, Encoding.ASCII);
                              // Under ja-JP the Japanese notes are decoded as UTF-8, and otherwise
                              // the default notes are decoded as ASCII.
                              strRN = IsJa ? readTextFile(urlReleaseNotesJa, Encoding.UTF8) : readTextFile(urlReleaseNotes, Encoding.ASCII);
                              strRNB = readTextFile(urlReleaseNotesBeta, Encoding.ASCII);
                          })
                .ContinueWith(t => callBackComplete(strData, strRN, strRNB, t.Exception),
                              TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Returns the whole response body decoded with the given encoding.
        /// </summary>
        private static String readTextFile(String url, Encoding encoding) {
            try {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = TIMEOUT_CHECK;
                using(var response = (HttpWebResponse)request.GetResponse()) {
                    using(var sr = new StreamReader(response.GetResponseStream(), encoding)) {
                        return sr.ReadToEnd();
                    }
                }
            } catch {
                // Any failure, such as a timeout, a bad URL or an HTTP error status, becomes null
                // here, so Check's task does not fault on these.
                return null;
            }
        }
        /// <summary>
        /// Creates or overwrites the file at path, and other processes may read it while it is
        /// being written.
        /// </summary>
        public static void StartAsync(String url, String path, CancellationToken ct, Action<Int32> callbackProgress, Action<AggregateException> callBackComplete) {
            Task.Factory.StartNew(delegate {
                                      var request = (HttpWebRequest)WebRequest.Create(url);
                                      request.Timeout = TIMEOUT;
                                      using(var response = (HttpWebResponse)request.GetResponse()) {
                                          using(var fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read)) {
                                              using(Stream st = response.GetResponseStream()) {
                                                  var buffer = new Byte[4096];
                                                  Int32 bytesRead, notified = 0, totalRead = 0;
                                                  // The token is checked only after each read returns.
                                                  // Because ct is not passed to StartNew, the
                                                  // OperationCanceledException faults the task and
                                                  // reaches callBackComplete inside t.Exception.
                                                  while((bytesRead = st.Read(buffer, 0, buffer.Length)) > 0) {
                                                      // キャンセルされていたら終了
                                                      if(ct.IsCancellationRequested)
                                                          ct.ThrowIfCancellationRequested();
                                                      fs.Write(buffer, 0, bytesRead);
                                                      totalRead += bytesRead;
                                                      notified += bytesRead;
                                                      // Example with full 4096-byte reads: after the first
                                                      // read notified is 4096, which is not over the
                                                      // limit, so no report is made; after the second it
                                                      // is 8192, so 8192 is reported and the counter
                                                      // resets. callbackProgress runs on the worker
                                                      // thread, not the UI thread.
                                                      if(notified > NOTIFY_PER) {
                                                          notified = 0;
                                                          // 変更通知
                                                          callbackProgress(totalRead);
                                                      }
                                                  }
                                                  // This final report sends the total even when the
                                                  // last chunk fell below the threshold.
                                                  callbackProgress(totalRead);
                                              }
                                          }
                                      }
                                  })
                .ContinueWith(t => { callBackComplete(t.Exception); },
                              TaskScheduler.FromCurrentSynchronizationContext());
        }
        #endregion

        /// <summary>
        /// True only when the current culture name is exactly ja-JP.
        /// </summary>
        public static Boolean IsJa {
            get { return CultureInfo.CurrentCulture.Name == "ja-JP"; }
        }
    }
}
