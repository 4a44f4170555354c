using System;
using System.Windows.Forms;

namespace PritaNix {
    enum MenuTarget { File, Folder, VirtualFolder }
}
