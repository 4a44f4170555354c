/*
 * Lists nineteen context menu verbs, valued 0 to 18 in declaration order with Separator last;
 * inserting a member shifts the value of every member after it.
 */
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
    internal enum ShellContextMenuVerb {
        CopyToTab,
        MoveToTab,
        LinkInTab,
        CopyToFolder,
        MoveToFolder,
        CopyFromFolder,
        MoveFromFolder,
        LinkFromFolder,
        CopySkeltonToTab,
        SynchronizeFolder,
        StartRename,
        PasteInto,
        Tools,
        ComputeHash,
        SendHashToClipboard,
        AnlyzeDirectory,
        EditAttributes,
        CreateSymbolicLink,
        Separator
    }
}
