/*
 * Wraps a read-only FileStream, opened so other readers may share the file, and lets a caller
 * cancel a long read between chunks. The constructor records the file length once and passes it to
 * the reporter before any read. For files larger than 2 MiB, Read adds each requested count to a
 * running total and asks the cancel callback each time that total reaches the interval. When the
 * callback answers true, Read returns 0, so consumers see an end of stream, and IsAborted lets
 * them tell a cancel from a real end. Write, SetLength and Flush do nothing.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting;
namespace PritaNix {
    sealed class InterruptableFileStream : System.IO.Stream {
        /// <summary>
        /// The size test is strict, so a file of exactly 2 MiB never calls the callback.
        /// </summary>
        private const long MIN_REPORTSIZE = 2 * 1024 * 1024;
        /// <summary>
        /// Counted in requested bytes, taken from Read's count argument rather than the bytes
        /// actually returned.
        /// </summary>
        private long lCallbackInterval = 400 * 1024;
        private FileStream fs;
        private Func<IFileReadReporter, bool> callbackCancel;
        private IFileReadReporter reporter;
        private string path;
        private long lCounter;
        /// <summary>
        /// fEnoughSize is fixed from the length at construction; once fAborted is set, nothing in
        /// this class clears it.
        /// </summary>
        private bool fEnoughSize, fAborted;

        public InterruptableFileStream(string path, Func<IFileReadReporter, bool> callbackCancel, IFileReadReporter reporter) {
            // FileShare.Read lets other handles read the file but refuses them write access while
            // this stream is open.
            fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            this.path = path;
            long lSize = fs.Length;
            fEnoughSize = lSize > MIN_REPORTSIZE;
            this.callbackCancel = callbackCancel;
            this.reporter = reporter;
            if(this.reporter != null) {
                // The size reaches the reporter before the first Read, so the callback already has
                // it on its first call.
                this.reporter.FileSize = lSize;
            }
        }
        protected override void Dispose(bool disposing) {
            if(fs != null) {
                fs.Dispose();
            }
            // Dropping the callback keeps any later Read from invoking it.
            callbackCancel = null;
            base.Dispose(disposing);
        }

        public override bool CanRead {
            get {
                return fs.CanRead;
            }
        }
        public override bool CanSeek {
            get {
                return fs.CanSeek;
            }
        }
        public override bool CanWrite {
            get {
                return false;
            }
        }
        public override void Flush() {
        }
        public override long Length {
            get {
                return fs.Length;
            }
        }
        public override long Position {
            get {
                return fs.Position;
            }
            set {
                fs.Position = value;
            }
        }
        /// <summary>
        /// Example: with 81920-byte requests on a large file, the total reaches 409600 on the fifth
        /// call. The callback runs, and the counter resets to 0, discarding any overshoot.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count) {
            if(fEnoughSize) {
                lCounter += count;
                if(lCounter >= lCallbackInterval) {
                    lCounter = 0;
                    if(callbackCancel != null && callbackCancel(reporter)) {
                        fAborted = true;
                        // The buffer is left untouched and the file position does not advance on a
                        // cancelled read.
                        return 0;
                    }
                }
            }
            return fs.Read(buffer, offset, count);
        }
        public override long Seek(long offset, SeekOrigin origin) {
            return fs.Seek(offset, origin);
        }
        public override void SetLength(long value) {

        }
        public override void Write(byte[] buffer, int offset, int count) {
        }
        public bool IsAborted {
            get { return fAborted; }
        }
        public string Path {
            get { return path; }
        }
        public IFileReadReporter Reporter {
            get { return reporter; }
        }
    }
}
