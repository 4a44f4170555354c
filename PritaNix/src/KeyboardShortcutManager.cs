/*
 * Keeps a process-wide registry of keyboard shortcuts, split into enabled and disabled
 * dictionaries keyed by a masked shortcut value, with lookups and per-type listings over them.
 * Register sorts each item by KeyShortcuts.Enabled, and most reads and writes take a shared lock
 * object. It also decides when an edit control should keep a keystroke, and it routes overwrite
 * notices to the manager that owns the shortcut's type.
 */
using PritaNix.Interop;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace PritaNix
{
    internal static class KeyboardShortcutManager
    {
        public static void Register(KeyboardShortcutItem ksi, bool fOverWrite = false)
        {
            lock (KeyboardShortcutManager.syncObj)
            {
                // The mask equals ~0x300000, so bits 0x100000 and 0x200000 are cleared and the
                // rest becomes the key. For example, values 0x130041 and 0x30041 both map to key
                // 0x30041 and compete for one entry.
                int num = ksi.Value & -3145729;
                if (KeyShortcuts.Enabled(ksi.Value))
                {
                    // With fOverWrite the new item replaces any entry. Without it, the first item
                    // registered under a key is kept.
                    if (fOverWrite)
                    {
                        KeyboardShortcutManager.dic[num] = ksi;
                        return;
                    }
                    if (!KeyboardShortcutManager.dic.ContainsKey(num))
                    {
                        KeyboardShortcutManager.dic[num] = ksi;
                        return;
                    }
                }
                else if (num != 0)
                {
                    if (fOverWrite)
                    {
                        KeyboardShortcutManager.dicDisabled[num] = ksi;
                    }
                    else if (!KeyboardShortcutManager.dicDisabled.ContainsKey(num))
                    {
                        KeyboardShortcutManager.dicDisabled[num] = ksi;
                    }
                }
            }
        }
        /// <summary>
        /// Only enabled shortcuts are searched. The key must already be in the masked form used by
        /// Register.
        /// </summary>
        public static bool TryGetItem(int key, out KeyboardShortcutItem ksi)
        {
            lock (KeyboardShortcutManager.syncObj)
            {
                return KeyboardShortcutManager.dic.TryGetValue(key, out ksi);
            }
        }
        public static bool IsAssigned(int key)
        {
            bool result;
            lock (KeyboardShortcutManager.syncObj)
            {
                result = KeyboardShortcutManager.dic.ContainsKey(key);
            }
            return result;
        }
        /// <summary>
        /// Enabled entries are checked first, so a key present in both dictionaries returns the
        /// enabled item.
        /// </summary>
        public static bool TryGetItemIncludingDisabled(int rawKey, out KeyboardShortcutItem ksi)
        {
            bool result;
            lock (KeyboardShortcutManager.syncObj)
            {
                result = (KeyboardShortcutManager.dic.TryGetValue(rawKey, out ksi) || KeyboardShortcutManager.dicDisabled.TryGetValue(rawKey, out ksi));
            }
            return result;
        }
        public static void Clear(KeyboardShortcutType type)
        {
            // Each dictionary is filtered on its own, so items of other types stay where they are.
            QExtensionMethods.RemoveByValue<int, KeyboardShortcutItem>(KeyboardShortcutManager.dic, (KeyboardShortcutItem ksi) => ksi.Type == type);
            QExtensionMethods.RemoveByValue<int, KeyboardShortcutItem>(KeyboardShortcutManager.dicDisabled, (KeyboardShortcutItem ksi) => ksi.Type == type);
        }
        public static void ClearAll()
        {
            KeyboardShortcutManager.dic.Clear();
            KeyboardShortcutManager.dicDisabled.Clear();
        }
        public static IEnumerable<KeyboardShortcutItem> Get(KeyboardShortcutType type)
        {
            lock (KeyboardShortcutManager.syncObj)
            {
                // The query is deferred, so it reads the dictionary's contents when the caller
                // enumerates it, not when this method returns.
                return from ksi in KeyboardShortcutManager.dic.Values
                where ksi.Type == type
                select ksi;
            }
        }
        public static IEnumerable<KeyboardShortcutItem> GetAll(KeyboardShortcutType type)
        {
            lock (KeyboardShortcutManager.syncObj)
            {
                // Enabled items come first, followed by disabled items of the same type.
                return (from ksi in KeyboardShortcutManager.dic.Values
                where ksi.Type == type
                select ksi).Concat(from ksi in KeyboardShortcutManager.dicDisabled.Values
                where ksi.Type == type
                select ksi);
            }
        }
        public static IEnumerable<KeyboardShortcutItem> GetAll()
        {
            lock (KeyboardShortcutManager.syncObj)
            {
                return KeyboardShortcutManager.dic.Values.Concat(KeyboardShortcutManager.dicDisabled.Values);
            }
        }
        public static bool EditControlShouldProcessKey(KeyboardShortcutItem ksi, bool fSeeSearchBox = false)
        {
            // Only the upper 16 bits are kept, which is where the Keys enum stores modifiers. For
            // example, Ctrl+A leaves Keys.Control, so the method returns false.
            Keys modifiers = (Keys)(ksi.RawKey & -65536);
            bool result;
            // Only unmodified or Shift-only keys count as text input that an edit control may
            // claim.
            if (modifiers == Keys.None || modifiers == Keys.Shift)
            {
                nint hwndFocus;
                if ((hwndFocus = PInvoke.GetFocus()) != 0)
                {
                    // The match is a case-insensitive substring test on the focused window's class
                    // name, so any class containing "EDIT" counts.
                    int index = PInvoke.GetClassName(hwndFocus).IndexOf("EDIT", StringComparison.OrdinalIgnoreCase);
                    result = ((index != -1) || (fSeeSearchBox && WindowUtil.SearchBarHasFocus()));
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Notifies the owner of the shortcut's type. Types without a case of their own fall
        /// through to Config.
        /// </summary>
        public static void OnKeyboardShortcutOverwritten(KeyboardShortcutItem ksi)
        {
            switch (ksi.Type)
            {
                case KeyboardShortcutType.AppLauncher:
                    LauncherManager.OnKeyboardShortcutOverwritten(ksi);
                    break;
                case KeyboardShortcutType.Plugin:
                    PluginManager.OnKeyboardShortcutOverwritten(ksi);
                    break;
                case KeyboardShortcutType.CommandButton:
                    CommandButtonManager.OnKeyboardShortcutOverwritten(ksi);
                    break;
                case KeyboardShortcutType.Group:
                    GroupManager.OnKeyboardShortcutOverwritten(ksi);
                    break;
                default:
                    Config.OnKeyboardShortcutOverwritten(ksi);
                    break;
            }
        }
        /// <summary>
        /// Calls to this method are removed when DEBUG is not defined.
        /// </summary>
        [Conditional("DEBUG")]
        public static void ShowValues()
        {
            string text = "";
            for (int i = 0; i < Config.ShortcutKeys.Length; i++)
            {
                text = text + "0x" + Config.ShortcutKeys[i].ToString("X", CultureInfo.InvariantCulture) + ", ";
            }
            _ = MessageBox.Show(text);
        }
        /// <summary>
        /// Holds enabled shortcuts keyed by the masked value from Register.
        /// </summary>
        private static Dictionary<int, KeyboardShortcutItem> dic = new Dictionary<int, KeyboardShortcutItem>();
        /// <summary>
        /// Holds disabled shortcuts that have a nonzero masked key.
        /// </summary>
        private static Dictionary<int, KeyboardShortcutItem> dicDisabled = new Dictionary<int, KeyboardShortcutItem>();
        /// <summary>
        /// The lock shared by Register and the lookup and listing methods.
        /// </summary>
        private static object syncObj = new object();
    }
}
