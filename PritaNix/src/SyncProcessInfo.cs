/*
 * Pairs a process ID with a Windows Forms Message; copying the struct copies both.
 */
using System.Windows.Forms;

namespace PritaNix {
    internal struct SyncProcessInfo {
        public int pid;
        public Message message;
    }
}
