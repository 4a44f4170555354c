/*
 * Takes read progress through Progress, whose option argument defaults to 0, and holds a settable
 * FileSize.
 */
using System;

namespace PritaNix {
    internal interface IFileReadReporter {
        void Progress(int n, int option = 0);
        long FileSize { get; set; }
    }
}
