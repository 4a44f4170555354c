using System;
using System.Windows.Forms;

namespace PritaNix {
    internal sealed class MenuItemArguments { }
}
