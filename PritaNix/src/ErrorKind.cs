/*
 * Names the kinds of failure that error reporting tells apart.
 */
using System;
using System.Windows.Forms;

namespace PritaNix {
    enum ErrorKind { CommandItemException, DeadLink, EmptyGroup, EmptyGroupFile, EnableShellExecuteHooksNotFound, FileNotFound, ForbiddenCommandDuplication, InvalidGroupMember, InvalidLanguageXMLFile, UnknownGroupName }
}
