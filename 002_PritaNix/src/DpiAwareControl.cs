using System;
using System.Windows.Forms;

namespace PritaNix {
    internal class DpiAwareControl : UserControl { }
}
