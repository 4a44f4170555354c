/*
 * Maps a resource section name and an entry position to a fixed note that explains that entry, and
 * returns null when there is no note for it. The outer switch picks the section by its exact name.
 * Most sections then switch on index2, so only the listed positions get a note. Two sections
 * return one note for every position. The class holds no state, so calls can come in any order and
 * repeat freely.
 */
using System.Linq;

namespace EvbeTec {
    /// <summary>
    /// Static and stateless. Every note is a string literal written into the switch below, so
    /// lookups allocate nothing new.
    /// </summary>
    internal static class Remarks {
        /// <summary>
        /// A name that is not listed, including null, matches no case and reaches the final return
        /// null. Example: "ButtonBarMenu" with index2 14 returns the drop-down note, while index2 2
        /// matches no inner case, breaks out and yields null.
        /// </summary>
        public static string Get(string name, int index, int index2) {
            // The match is case-sensitive and ordinal, so a section name spelled with different
            // casing gets null.
            switch(name) {
                case "ButtonBarButtons":
                    switch(index2) {
                        case 0: return "'ButtonBar' is renamed to 'CommandBar'. For compatibility, these section names remain as it was.";
                    }
                    // Each break leaves the outer switch for the final return null. An unlisted
                    // index2 in a known section therefore gets no note, never a neighbouring one.
                    break;
                case "ButtonBarMenu":
                    switch(index2) {
                        case 1:
                            return "Not used from 512.";
                        case 14:
                            return "Menu text that is displayed when a command button's drop down has no items as children.";
                    }
                    break;
                case "ButtonBarTooltip":
                    switch(index2) {
                        case 31: return "Not used from 512.";
                    }
                    break;
                // Stacked case labels share one note, so positions 0, 1 and 2 all return the same
                // drag-and-drop tooltip note.
                case "CommandBarDragDrop":
                    switch(index2) {
                        case 0:
                        case 1:
                        case 2: return "Tooltip text while drag & drop over command bar.";
                    }
                    break;
                case "CommandBarEditor":
                    switch(index2) {
                        case 41: return "Used when editing command is menu item. Title of sub menu options.";
                        case 42: return "a sub menu option. menu item has no drop down menu.";
                        case 43: return "a sub menu option. menu item can have drop down menu and child items. acts like a folder.";
                    }
                    break;
                // There is no inner switch here, so every index2 in this section returns the same
                // note. The CR LF pair inside the literal splits it into two lines.
                case "CommandTokens": return "These replace \"CommandBarEditorArgs\" in 512 betas.\r\nThese appear in the \"%\" button menus of Command Button Editor.";
                case "DialogError":
                    switch(index2) {
                        case 20: return "additional message to navigation-failed message box. /root is a commandline switch of explorer.exe.";
                    }
                    break;
                case "DialogFileRenamer":
                    switch(index2) {
                        case 25: return "Menu text to explain regular expression element. \"^\" is a regular expression character. \"\\t\" is a tab character which is inserted to menu text.";
                        case 26: return "Menu text to explain regular expression element. \"$\" is a regular expression character. \"\\t\" is a tab character which is inserted to menu text.";
                        case 27: return "Menu text to explain regular expression element. \".\" is a regular expression character. \"\\t\" is a tab character which is inserted to menu text.";
                        case 28: return "Menu text to explain regular expression element. \"[\" and \"]\" are regular expression characters. \"\\t\" is a tab character which is inserted to menu text.";
                        case 29: return "Menu text to explain regular expression element. \"[\", \"^\" and \"]\" are regular expression characters. \"\\t\" is a tab character which is inserted to menu text.";
                        case 30: return "Menu text to explain regular expression element. \"\\s\" is a regular expression elemnt. \"\\t\" is a tab character which is inserted to menu text.";
                        case 31: return "Menu text to explain regular expression element. \"\\d\" is a regular expression elemnt. \"\\t\" is a tab character which is inserted to menu text.";
                        case 32: return "Menu text to explain regular expression element. \"*\" is a regular expression character. \"\\t\" is a tab character which is inserted to menu text.";
                        // The note joins two literals with +. The first literal ends in a newline,
                        // so the returned note spans two lines.
                        case 86: return "Menu text to explain regular expression element. \n" +
                                "regex substitution, named group. This will be displayed like \"${label}         Named group\"";
                        case 87: return "Menu text to explain regular expression element.";
                        // This position, like 90 through 94, returns an empty string, which
                        // differs from the null returned for unlisted positions.
                        case 88: return "";
                        case 89: return "\"...\" is a placeholder.";
                        case 90: return "";
                        case 91: return "";
                        case 92: return "";
                        case 93: return "";
                        case 94: return "";
                        case 95: return "Uppercase In The First Letter Of A Word.";
                    }
                    break;
                case "Global":
                    switch(index2) {
                        case 1: return "Folder default verb text. EvbeTec writes this to HKEY_CURRENT_USER\\Software\\Classes\\Folder\\shell\\EvbeTec.openInTab.";
                        case 3: return "Fodler verb text. EvbeTec write this to HKEY_CURRENT_USER\\Software\\Classes\\Folder\\shell\\EvbeTec.openNewTab.";
                    }
                    break;
                case "OptionEventActions":
                    switch(index2) {
                        case 58:
                        case 59:
                        case 60: return "An action executed when \"+\" button on the tabbars is pressed.";
                    }
                    break;
                case "OptionExtraView":
                    switch(index2) {
                        case 17: return "An option that specifies to open default locaion when the last tab closed in ExtraView.";
                    }
                    break;
                case "OptionFolderView":
                    switch(index2) {
                        case 62: return "Drop Helper is tooltips which is displayed when drag & drop over a folder, allowing user to choose Copy or Move.";
                        case 96: return "A matching option in Custom Color of Compatible View.";
                        case 97: return "Used in preset menu of Custom Color.";
                    }
                    break;
                // Twelve positions, 0 through 11, share one note about the registry cache used by
                // the shell context menu extension.
                case "ShellContextMenu":
                    switch(index2) {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 10:
                        case 11: return "These appear in the shell context menu extension. EvbeTec creates cache in registry key, HKEY_CURRENT_USER\\Software\\Zenrabex\\EvbeTec\\Volatile\\ShellExt";
                    }
                    break;
                case "VersatileBarMenu":
                    switch(index2) {
                        case 0: return "'VersatileBar' is renamed to 'CommandBar'. For compatibility, these section names remain as it was.";
                        // Positions 12 to 15 share one icon-size note, and 26 has its own note for
                        // the largest size.
                        case 12:
                        case 13:
                        case 14:
                        case 15: return "Icon size texts used by Explorer.";
                        case 26: return "Name of the largest icon size, 256px.";
                    }
                    break;
                case "ViewColor":
                    switch(index2) {
                        case 0: return "Used in Shell context menu. EvbeTec writes this to HKEY_CURRENT_USER\\Software\\Classes\\AllFilesystemObjects\\shell\\EvbeTec.editColor.";
                    }
                    break;
                case "OptionEvent":
                    switch(index2) {
                        case 0: return "OptionEvent** values include values in old \"OptionTabAndWindow\".";
                    }
                    break;
                // Like CommandTokens, this section returns its note for any index2 without a
                // nested switch.
                case "UserInitialization":
                    return "These are used as Group names and Command names for users who install for the first time.";
                case "CommandBarDialog":
                    switch(index2) {
                        case 0: return "Dialog message that is shown when user is about to add too many files or folders.";
                    }
                    break;
            }
            // Reached both for unknown section names and for unlisted positions within known
            // sections.
            return null;
        }
    }
}
