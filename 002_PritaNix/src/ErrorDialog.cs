using System;
using System.Windows.Forms;

namespace PritaNix {
    internal static class ErrorDialog { }
}
