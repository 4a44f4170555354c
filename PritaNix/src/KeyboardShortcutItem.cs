/*
 * Holds one configurable keyboard shortcut together with its source: a group, a launcher item, a
 * plugin entry, a command button or a built-in command. Each constructor sets Type to match the
 * source it receives and stores the packed key Value. Only the group, launcher and command-button
 * constructors set Name.
 */
namespace PritaNix {
    /// <summary>
    /// グループやPluginなどのキーボードショートカットの設定を保持します。
    /// </summary>
    internal sealed class KeyboardShortcutItem {
        public KeyboardShortcutItem(GroupItemInfo gi) {
            this.GroupItemInfo = gi;
            // The key is taken from the source object at construction and is not kept in sync with
            // later changes to it.
            this.Value = gi.KeyboardShortcut;
            this.Type = KeyboardShortcutType.Group;
            this.Name = gi.Name;
        }

        public KeyboardShortcutItem(MenuItemArguments mia) {
            this.MenuItemArguments = mia;
            this.Value = mia.KeyShortcut;
            this.Type = KeyboardShortcutType.AppLauncher;
            this.Name = mia.DisplayName;
        }

        public KeyboardShortcutItem(int value, string pluginID, int index) {
            this.PluginID = pluginID;
            this.Index = index;
            this.Value = value;
            this.Type = KeyboardShortcutType.Plugin;
        }

        public KeyboardShortcutItem(int value, CommandButtonInfo cbi) {
            this.CommandButtonInfo = cbi;
            this.Value = value;
            this.Type = KeyboardShortcutType.CommandButton;
            this.Name = cbi.DisplayText;
        }

        public KeyboardShortcutItem(int value, int index) {
            this.Index = index;
            this.Value = value;
            this.Type = KeyboardShortcutType.Default;
        }

        public int Value {
            get;
            set;
        }

        public int RawKey {
            get {
                // Clears bits 0x100000 and 0x200000, so 0x300041 gives 0x41. All other bits pass
                // through.
                return Value & ~0x300000;
            }
        }

        public KeyboardShortcutType Type {
            get;
            private set;
        }

        public CommandButtonInfo CommandButtonInfo {
            get;
            private set;
        }

        public MenuItemArguments MenuItemArguments {
            get;
            private set;
        }

        public GroupItemInfo GroupItemInfo {
            get;
            private set;
        }

        public string PluginID {
            get;
            private set;
        }

        public int Index {
            get;
            private set;
        }

        public string Name {
            get;
            set;
        }

        public bool IsPreviewKey {
            get {
                // True only for built-in shortcuts whose Index lies in 84–98 or 119–123, both
                // ranges inclusive.
                return Type == KeyboardShortcutType.Default && ((84 <= Index && Index <= 98) || (119 <= Index && Index <= 123));
            }
        }
    }
}
