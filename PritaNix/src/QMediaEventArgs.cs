using System;
using System.ComponentModel;

namespace PritaNix {
    /// <summary>
    /// The media a preview opens, ends or fails on; a MediaOpened handler may ask it to start
    /// paused.
    /// </summary>
    internal sealed class QMediaEventArgs : CancelEventArgs {
        public QMediaEventArgs(string path, Exception exception = null) {
            Path = path;
            Exception = exception;
        }

        public string Path { get; private set; }
        public Exception Exception { get; private set; }
        public bool Paused { get; set; }
    }
}
