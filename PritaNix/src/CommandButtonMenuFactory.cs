/*
 * Builds the popup menu for one command button. When no node list is given, the constructor
 * derives a default command list from the button's type (and, for files, whether it is a folder)
 * and wraps each command in a leaf node. The menu is built once in the constructor, and Create
 * returns that same instance on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PritaNix {
    sealed class CommandButtonMenuFactory : PopupMenuFactory {
        readonly CommandButtonPopupMenu popupMenu;
        public CommandButtonMenuFactory(CommandButtonInfo cbi, IList<PopupMenuNode> nodes = null) {
            // Only a null argument triggers the defaults; an empty but non-null list is passed
            // through as is and gives an empty menu.
            popupMenu = new(cbi, nodes ?? MakeDefaultMenuItems(cbi).Select(pmc => new PopupMenuNode(pmc)).ToList());
        }
        /// <summary>
        /// No new menu is built per call, so every caller shares one CommandButtonPopupMenu and
        /// whatever state it holds.
        /// </summary>
        public override PopupMenu Create() => popupMenu;
        /// <summary>
        /// Separators are plain entries in each list rather than a separate structure, and every
        /// list ends with RemoveThis. A folder file starts with three open commands before
        /// OpenParent, while a non-folder file starts at OpenParent. Group adds GroupSubItems and
        /// ScriptingCommand starts with Execute. PlugIn and any unmatched type get the same rename,
        /// icon, edit, export and remove list.
        /// </summary>
        static IEnumerable<PopupMenuCommand> MakeDefaultMenuItems(CommandButtonInfo cbi) => cbi.Type switch {
            // Do not modify order.
            CommandType.File => cbi.IsFolder ?
            [
                PopupMenuCommand.OpenInPlace, PopupMenuCommand.OpenBackground, PopupMenuCommand.OpenNewWindow,
                PopupMenuCommand.OpenParent,
                PopupMenuCommand.Separator,
                PopupMenuCommand.RenameItem, PopupMenuCommand.ToggleTextLabel, PopupMenuCommand.Separator,
                PopupMenuCommand.SetIcon, PopupMenuCommand.RemoveIcon, PopupMenuCommand.Separator,
                PopupMenuCommand.EditThis, PopupMenuCommand.ExportThis, PopupMenuCommand.Separator,
                PopupMenuCommand.ShellContextMenuItemsInSubItem, PopupMenuCommand.Separator,
                PopupMenuCommand.RemoveThis,
            ] : [
                PopupMenuCommand.OpenParent,
                PopupMenuCommand.Separator,
                PopupMenuCommand.RenameItem, PopupMenuCommand.ToggleTextLabel, PopupMenuCommand.Separator,
                PopupMenuCommand.SetIcon, PopupMenuCommand.RemoveIcon, PopupMenuCommand.Separator,
                PopupMenuCommand.EditThis, PopupMenuCommand.ExportThis, PopupMenuCommand.Separator,
                PopupMenuCommand.ShellContextMenuItemsInSubItem, PopupMenuCommand.Separator,
                PopupMenuCommand.RemoveThis,
            ],
            CommandType.Group => [
                PopupMenuCommand.OpenNewWindow, PopupMenuCommand.OpenBackground, PopupMenuCommand.Separator,
                PopupMenuCommand.RenameItem, PopupMenuCommand.ToggleTextLabel, PopupMenuCommand.Separator,
                PopupMenuCommand.SetIcon, PopupMenuCommand.RemoveIcon, PopupMenuCommand.Separator,
                PopupMenuCommand.EditThis, PopupMenuCommand.ExportThis, PopupMenuCommand.Separator,
                PopupMenuCommand.GroupSubItems, PopupMenuCommand.Separator,
                PopupMenuCommand.RemoveThis,
            ],
            CommandType.PlugIn => [
                PopupMenuCommand.RenameItem, PopupMenuCommand.ToggleTextLabel, PopupMenuCommand.Separator,
                PopupMenuCommand.SetIcon, PopupMenuCommand.RemoveIcon, PopupMenuCommand.Separator,
                PopupMenuCommand.EditThis, PopupMenuCommand.ExportThis, PopupMenuCommand.Separator,
                PopupMenuCommand.RemoveThis,
            ],
            CommandType.ScriptingCommand => [
                PopupMenuCommand.Execute, PopupMenuCommand.Separator,
                PopupMenuCommand.RenameItem, PopupMenuCommand.ToggleTextLabel, PopupMenuCommand.Separator,
                PopupMenuCommand.SetIcon, PopupMenuCommand.RemoveIcon, PopupMenuCommand.Separator,
                PopupMenuCommand.EditThis, PopupMenuCommand.ExportThis, PopupMenuCommand.Separator,
                PopupMenuCommand.RemoveThis,
            ],
            _ => [
                PopupMenuCommand.RenameItem, PopupMenuCommand.ToggleTextLabel, PopupMenuCommand.Separator,
                PopupMenuCommand.SetIcon, PopupMenuCommand.RemoveIcon, PopupMenuCommand.Separator,
                PopupMenuCommand.EditThis, PopupMenuCommand.ExportThis, PopupMenuCommand.Separator,
                PopupMenuCommand.RemoveThis,
            ],
        };
    }
}
