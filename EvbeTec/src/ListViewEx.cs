/*
 * A ListView subclass that adds nothing to ListView itself.
 */
using System.Windows.Forms;

namespace EvbeTec {
    internal class ListViewEx : ListView {
    }
}
