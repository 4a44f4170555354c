/*
 * Holds the per-user setting values bound to each UI event, and runs the matching command button
 * when an event fires. Initialize fills EventValues and InteractiveEventValues from the Events
 * registry key. EventValues holds one int per plain event. InteractiveEventValues holds eight ints
 * per interactive event, one for each Ctrl/Shift/Alt combination. When the registry cannot be
 * used, Initialize falls back to values migrated from older Config sections or to built-in
 * defaults. RefreshValues replaces the values and writes them back through Save. Click handlers
 * pick one slot with the GetInteractiveValue helpers and IndexFromModifier. Fire turns an event
 * argument into event data and a path string, then runs the command button found by its persistent
 * ID. The value arrays start out null, so Initialize must run before any index property or lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BitVectors;
using Microsoft.Win32;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// All members are static, so the arrays are process-wide state shared by every caller.
    /// RefreshValues replaces each array as a whole rather than editing it in place.
    /// </summary>
    internal static class UserEvents {
        #region Names

        /// <summary>
        /// Holds one array of COUNT values per entry in InteractiveEventNames, in the same order.
        /// The position within an inner array is the modifier index from IndexFromModifier, so
        /// [i][3] is the value for Ctrl+Shift.
        /// </summary>
        public static int[][] InteractiveEventValues;
        /// <summary>
        /// Holds one value per entry in EventNames, in the same order. Initialize reads each one
        /// from the registry value of that name, with 0 as the default. RefreshValues resets all of
        /// them to 0 when it is given an array of the wrong length.
        /// </summary>
        public static int[] EventValues;
        /// <summary>
        /// These are the value names under the Events key. Their order fixes the positions read by
        /// NavigationComplete through TabChanged, so reordering them changes which value each
        /// property returns.
        /// </summary>
        public static string[] EventNames = new[] {
            "NavigationComplete",
            "NavigationFailed",
            "WindowOpened",
            "WindowClosing",
            "TabChanged"
        };
        /// <summary>
        /// These are the value names under Events\Interactive. Position i here is the outer index
        /// of InteractiveEventValues, and entry i gets the default or migrated value for
        /// (InteractiveEventSource)i. The index properties below read these same positions, with
        /// ViewFileIconMiddleClick last at 26.
        /// </summary>
        public static string[] InteractiveEventNames = new[] {
            "TabClick",
            "TabDoubleClick",
            "TabMiddleClick",
            "TabRightClick",
            "TabBarDoubleClick",
            "TabBarMiddleClick",
            "TabBarRightClick",
            "NavPaneClick",
            "NavPaneMiddleClick",
            "NavPaneEnter",
            "BreadcrumbsClick",
            "BreadcrumbsMiddleClick",
            "CommandButtonClick",
            "CommandButtonMiddleClick",
            "WindowCloseButton",
            "JumpListCommand",
            "GroupMenuClick",
            "GroupMenuMiddleClick",
            "ViewIconDoubleClick",
            "ViewIconMiddleClick",
            "ViewBackgroundDoubleClick",
            "ViewBackgroundMiddleClick",
            "SubFolderMenuClick",
            "SubFolderMenuMiddleClick",
            "ViewEnterKey",
            "PlusButtonClick",
            "ViewFileIconMiddleClick"
        };
        /// <summary>
        /// Holds one flag per modifier index and is read only for middle clicks, by
        /// IncludeSelectionForViewItemClick. It is stored as a COUNT-byte binary value of the same
        /// name.
        /// </summary>
        public static bool[] IncludeSelectionMiddleClick = new bool[COUNT];
        /// <summary>
        /// Fire adds this to Environment.TickCount when it seeds a new Random, and bumps it on each
        /// call. Two calls within the same tick therefore still get different seeds.
        /// </summary>
        private static volatile int seed = 0;

        #endregion Names


        #region Values

        #region Indices

        /// <summary>
        /// COUNT is the number of modifier combinations: the Ctrl (1), Shift (2) and Alt (4) bits
        /// give indices 0 to 7. Every inner array of InteractiveEventValues has this length, and so
        /// does IncludeSelectionMiddleClick.
        /// </summary>
        public const int COUNT = 8;
        /// <summary>
        /// Each property returns the live inner array for one event, not a copy. Writing into it
        /// changes the setting in memory until the next RefreshValues or Initialize.
        /// </summary>
        public static int[] TabClick { get { return InteractiveEventValues[0]; } }
        public static int[] TabDoubleClick { get { return InteractiveEventValues[1]; } }
        public static int[] TabMiddleClick { get { return InteractiveEventValues[2]; } }
        public static int[] TabRightClick { get { return InteractiveEventValues[3]; } }
        public static int[] TabBarDoubleClick { get { return InteractiveEventValues[4]; } }
        public static int[] TabBarMiddleClick { get { return InteractiveEventValues[5]; } }
        public static int[] TabBarRightClick { get { return InteractiveEventValues[6]; } }
        public static int[] NavPaneClick { get { return InteractiveEventValues[7]; } }
        public static int[] NavPaneMiddleClick { get { return InteractiveEventValues[8]; } }
        public static int[] NavPaneEnter { get { return InteractiveEventValues[9]; } }
        public static int[] BreadcrumbsClick { get { return InteractiveEventValues[10]; } }
        public static int[] BreadcrumbsMiddleClick { get { return InteractiveEventValues[11]; } }
        public static int[] CommandButtonClick { get { return InteractiveEventValues[12]; } }
        public static int[] CommandButtonMiddleClick { get { return InteractiveEventValues[13]; } }
        public static int[] WindowCloseButton { get { return InteractiveEventValues[14]; } }
        public static int[] JumpListCommand { get { return InteractiveEventValues[15]; } }
        public static int[] GroupMenuClick { get { return InteractiveEventValues[16]; } }
        public static int[] GroupMenuMiddleClick { get { return InteractiveEventValues[17]; } }
        public static int[] ViewIconDoubleClick { get { return InteractiveEventValues[18]; } }
        public static int[] ViewIconMiddleClick { get { return InteractiveEventValues[19]; } }
        /// <summary>
        /// Declared out of order: this event's slot is 26, the last name in InteractiveEventNames,
        /// not the number after ViewIconMiddleClick.
        /// </summary>
        public static int[] ViewFileIconMiddleClick { get { return InteractiveEventValues[26]; } }
        public static int[] ViewBackgroundDoubleClick { get { return InteractiveEventValues[20]; } }
        public static int[] ViewBackgroundMiddleClick { get { return InteractiveEventValues[21]; } }
        public static int[] SubFolderMenuClick { get { return InteractiveEventValues[22]; } }
        public static int[] SubFolderMenuMiddleClick { get { return InteractiveEventValues[23]; } }
        public static int[] ViewEnterKey { get { return InteractiveEventValues[24]; } }
        public static int[] PlusButtonClick { get { return InteractiveEventValues[25]; } }
        /// <summary>
        /// These properties read EventValues at the position of the same name in EventNames.
        /// </summary>
        public static int NavigationComplete { get { return EventValues[0]; } }
        public static int NavigationFailed { get { return EventValues[1]; } }
        public static int WindowOpened { get { return EventValues[2]; } }
        public static int WindowClosing { get { return EventValues[3]; } }
        public static int TabChanged { get { return EventValues[4]; } }
        public const string TokenStr = "%eventdata_str%";
        public const string TokenKey = "%eventdata_key%";
        /// <summary>
        /// Matches the 0 that Initialize uses when an Events value is missing.
        /// </summary>
        public const int STATICEVENT_DEFVALUE = 0;
        /// <summary>
        /// Values of an interactive event that opens an item (OptionFromConfig): a new tab, one in
        /// the background or in place, in this view (0-2), the second (3-5), the third (6-8) or
        /// the priority view (9-11); then a new window, the properties and the path to the
        /// clipboard.
        /// </summary>
        public const int NewTab = 0, NewTabBG = 1, InPlace = 2,
            SecondView = 3, SecondViewBG = 4, SecondViewInPlace = 5,
            ThirdView = 6, ThirdViewBG = 7, ThirdViewInPlace = 8,
            PriorityView = 9, PriorityViewBG = 10, PriorityViewInPlace = 11,
            NewWindow = 12, ShowProperty = 13, ClipboardPath = 14;

        #endregion Indices

        #region Methods

        /// <summary>
        /// Loads every event setting once. Any failure in the registry read switches to Config
        /// migration or built-in defaults, and any later failure is only logged.
        /// </summary>
        public static void Initialize() {
            try {
                // The arrays are sized from the name lists, so every slot starts at 0 or null
                // before any registry read.
                EventValues = new int[EventNames.Length];
                InteractiveEventValues = new int[InteractiveEventNames.Length][];

                try {
                    // Events
                    using(var regkey = RegistryUtil.OpenUserRoot("Events", false, false))
                    {
                        // Everything below, including the early return, sits inside the using
                        // block. A read error anywhere jumps to the empty catch and then to the
                        // fallback loop, which overwrites every interactive slot.
                        if(regkey != null) {
                        for(int n = 0; n < EventNames.Length; n++) {
                            EventValues[n] = RegistryUtil.GetValueSafe(regkey, EventNames[n], 0);
                        }
                        // Whether the Interactive subkey exists decides the format. If present,
                        // current binary values are read; if absent, settings are migrated from
                        // the older Config sections.
                        using(var ikey = regkey.OpenSubKey("Interactive", false)) {
                            if(ikey != null) {
                                for(int i = 0; i < InteractiveEventNames.Length; i++) {
                                    // Each interactive value is read as a byte array, with null
                                    // when it is missing, and converted to ints before the length
                                    // check below.
                                    var byte04 = RegistryUtil.ByteToInt32(RegistryUtil.GetValueSafe<byte[]>(ikey,
                                        InteractiveEventNames[i], null));
                                    // An absent value, or one that does not decode to exactly
                                    // COUNT ints, falls back to that event's built-in default. For
                                    // example, TabClick stored as 5 ints becomes {-1, 2, -1, -1,
                                    // -1, -1, -1, -1}.
                                    if(byte04 == null || byte04.Length != COUNT) {
                                        InteractiveEventValues[i] = makeDefaultValue(i);
                                    }
                                    else {
                                        // Decoded values are kept as they are, with no check on
                                        // the individual numbers.
                                        InteractiveEventValues[i] = byte04;
                                    }
                                }
                                // The default is an all-false COUNT-byte array, and the result is
                                // converted to 8 flags, matching COUNT.
                                IncludeSelectionMiddleClick =
                                    RegistryUtil.ByteToBoolean(
                                        RegistryUtil.GetValueSafe(ikey, "IncludeSelectionMiddleClick", new byte[COUNT]), 8);
                            }
                            else {
                                // With no Interactive subkey, every event is rebuilt from the
                                // older Config sections through makeFromOldValue.
                                for(int i = 0; i < InteractiveEventValues.Length; i++) {
                                    InteractiveEventValues[i] = makeFromOldValue(i);
                                }
                            }
                        }
                        // This return is reached whenever the block finishes without an exception,
                        // so the fallback loop below runs only after an exception.
                        return;
                    }}
                }
                catch(Exception) {
                }
                // In the fallback, an installed Config is migrated and otherwise built-in defaults
                // are used. EventValues keeps whatever was read before the exception.
                for(int i = 0; i < InteractiveEventValues.Length; i++) {
                    if(Config.Installed) {
                        InteractiveEventValues[i] = makeFromOldValue(i);
                    }
                    else {
                        InteractiveEventValues[i] = makeDefaultValue(i);
                    }
                }
            }
            catch(Exception ex2) {
                // Any failure, including one in the fallback, is logged instead of thrown, so the
                // caller never sees an exception.
                DebugUtil.AppendToCriticalExceptionLog(ex2, "UserEvents.Initialize");
            }
        }

        /// <summary>
        /// Rewrites the whole Events key from the in-memory arrays. All values and subkeys are
        /// deleted first, so names no longer in the lists do not survive. Each plain event is then
        /// written as an int value, and each interactive array as binary through Int32ToByte.
        /// </summary>
        private static void Save() {
            // Events
            using(RegistryKey key = RegistryUtil.OpenUserRoot("Events", true, true)) {
                key.DeleteAllValues();
                key.DeleteAllSubKeyTrees();
                for(int n = 0; n < EventNames.Length; n++) {
                    key.SetValue(EventNames[n], EventValues[n]);
                }
                // Recreating Interactive means the next Initialize reads binary values instead of
                // migrating old Config settings.
                using(var ikey = key.CreateSubKey("Interactive")) {
                    for(int i = 0; i < InteractiveEventNames.Length; i++) {
                        ikey.SetValue(InteractiveEventNames[i], RegistryUtil.Int32ToByte(InteractiveEventValues[i]));
                    }
                    ikey.SetValue("IncludeSelectionMiddleClick", RegistryUtil.BooleanToByte(IncludeSelectionMiddleClick));
                }
            }
        }

        /// <summary>
        /// Replaces all three setting arrays and saves them. A null newValues keeps the current
        /// interactive values. Otherwise newValues is read at the same positions, and any entry of
        /// the wrong length gets its default; for example, a 7-long entry at index 2 becomes {0,
        /// -1, -1, -1, -1, -1, -1, -1}.
        /// </summary>
        public static void RefreshValues(int[][] newValues, int[] newDefValues, bool[] includeSelMiddleClick) {
            if(newValues != null) {
                var ls = new List<int[]>();
                // The loop runs over the current count, so newValues must have at least that many
                // entries.
                for(int i = 0; i < InteractiveEventValues.Length; i++) {
                    if(newValues[i].Length == COUNT) {
                        // Values are copied element by element, so later edits to the caller's
                        // arrays do not reach the stored settings.
                        var actValues = new int[COUNT];
                        for(int j = 0; j < COUNT; j++) {
                            actValues[j] = newValues[i][j];
                        }
                        ls.Add(actValues);
                    }
                    else {
                        ls.Add(makeDefaultValue(i));
                    }
                }
                InteractiveEventValues = ls.ToArray();
            }
            // newDefValues is cloned when its length matches EventValues; any other length resets
            // every plain event to 0.
            EventValues = newDefValues.Length == EventValues.Length ? (int[])newDefValues.Clone() :
                                                                       new int[EventValues.Length];
            // A flags array that is null or of the wrong length clears all eight flags.
            if(includeSelMiddleClick != null) {
                IncludeSelectionMiddleClick = includeSelMiddleClick.Length == IncludeSelectionMiddleClick.Length ?
                    (bool[])includeSelMiddleClick.Clone() : new bool[COUNT];
            }
            else {
                IncludeSelectionMiddleClick = new bool[COUNT];
            }
            // The new values are saved right away, rewriting the whole Events key.
            Save();
        }
        
        /// <summary>実行を試みます。</summary>
        /// <returns>実行していない場合null。</returns>
        public static object Fire(int persistentID, ICommandInvokerWindow commandInvokerWindow,
            object arg, EventSource source, TargetView targetViewEnvironment = TargetView.Default) {
            // Only an ExplorerManager window gets the event data stored and can turn a tab
            // argument into tab data. Any other window still runs the command, but without that
            // stored data.
            var invoker = commandInvokerWindow as ExplorerManager;
            // If no command button matches persistentID, Fire returns null without doing anything.
            var cbtni = CommandButtonManager.FindByPersistentID(persistentID);
            if(cbtni != null) {
                string pathStr = null;
                QTabItem tabItem = null;
                Tuple<SlotDataType, object> eventData = null;
                // The argument's runtime type picks the data kind. A string is used as the path. A
                // QTabItem gives the tab's path and a record of tab ID, window handle and target
                // view. A list of ItemIDList gives the paths of its items, and a non-empty ID-list
                // byte array gives that item's path. Any other type leaves pathStr and eventData
                // null.
                if(arg != null) {
                    var str = arg as string;
                    if(str != null) {
                        pathStr = str;
                        eventData = Tuple.Create(SlotDataType.String, arg);
                    }
                    else {
                        var tab = arg as QTabItem;
                        // A tab with no ExplorerManager falls through to the list and byte-array
                        // checks instead.
                        if(tab != null && invoker != null) {
                            pathStr = tab.CurrentPath;
                            tabItem = tab;
                            eventData = Tuple.Create(SlotDataType.Tab, (object)new object[] { tab.ID, invoker.Handle, targetViewEnvironment });
                        }
                        else {
                            var idlCollection = arg as IList<ItemIDList>;
                            if(idlCollection != null) {
                                // Each ID list is cast to a byte array and opened as a ShellItem
                                // only long enough to read its Path. Items without a path are
                                // dropped, so a list of three where one has no path yields two
                                // paths.
                                var resultIDLs = idlCollection.Select(idl => {
                                    using(var shellItem = new ShellItem((byte[])idl, false)) {
                                        return shellItem.Path;
                                    }
                                }).Where(path => !string.IsNullOrEmpty(path));
                                // The paths are joined with CRLF for the string form and kept as
                                // an array for the Collection data.
                                pathStr = PathString.Concatenate(resultIDLs, ArgumentConcatenationOptions.CRLF);
                                eventData = Tuple.Create(SlotDataType.Collection, (object)resultIDLs.ToArray());
                            }
                            else {
                                var idl = arg as byte[];
                                // A null or empty ID list gives no path and no data.
                                if(!ShellMethods.IsIDLNullOrEmpty(idl))
                                    using(var item = new ShellItem(idl, false)) {
                                        pathStr = item.Path;
                                        eventData = Tuple.Create(SlotDataType.String, (object)pathStr);
                                    }
                            }
                        }
                    }
                }

                // This key links the stored event data to the command run below. Next excludes its
                // upper bound, so the key lies between 1 and Int32.MaxValue - 1 and is never 0.
                int key = new Random(Environment.TickCount + seed++).Next(1, Int32.MaxValue);
                // Along with the data, this stores the event source, the current modifier index
                // (for example 5 for Ctrl+Alt) and the target view.
                if(invoker != null) invoker.SetUserEventData(key, eventData, source, IndexFromModifier(System.Windows.Forms.Control.ModifierKeys), targetViewEnvironment);

                // The command runs with both the button's own target view and the caller's, and
                // with the key and path string attached. Its result is what Fire returns.
                return new CommandInvoker(commandInvokerWindow, cbtni.TargetView, targetViewEnvironment, tabItem) { UserEventDataKey = key, UserEventDataStr = pathStr }.Perform(cbtni, false,
                    PopupMenuCommand.InvokedInEvent, System.Windows.Forms.MouseButtons.Left);
            }
            return null;
        }

        /// <summary>
        /// Returns a deep copy of the current interactive values, one fresh COUNT-long array per
        /// event. Edits to the copy do not change the stored settings until it is passed to
        /// RefreshValues.
        /// </summary>
        public static int[][] LoadClonedInteractiveValues() {
            var list = new List<int[]>();
            for(int i = 0; i < InteractiveEventValues.Length; i++) {
                var actValues = new int[COUNT];
                for(int j = 0; j < COUNT; j++) {
                    actValues[j] = InteractiveEventValues[i][j];
                }
                list.Add(actValues);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Builds the defaults for every event, sized by the current array, so Initialize must have
        /// run first.
        /// </summary>
        public static int[][] LoadDefaultInteractiveValues() {
            var list = new List<int[]>();
            for(int i = 0; i < InteractiveEventValues.Length; i++) {
                list.Add(makeDefaultValue(i));
            }
            return list.ToArray();
        }

        /// <summary>
        /// The enum value is used directly as the position; a value with no case in
        /// makeDefaultValue throws ArgumentOutOfRangeException.
        /// </summary>
        public static int[] LoadDefaultInteractiveValueForSource(InteractiveEventSource source) {
            return makeDefaultValue((int)source);
        }

        /// <summary>
        /// Builds a 3-bit index in which Ctrl adds 1, Shift 2 and Alt 4; for example, Shift+Alt
        /// gives 6 and no modifier gives 0. Other keys in the mask are ignored.
        /// </summary>
        public static int IndexFromModifier(System.Windows.Forms.Keys modifierKeys) {
            return
                (modifierKeys.HasFlag(System.Windows.Forms.Keys.Control) ? 1 : 0) |
                (modifierKeys.HasFlag(System.Windows.Forms.Keys.Shift) ? 2 : 0) |
                (modifierKeys.HasFlag(System.Windows.Forms.Keys.Alt) ? 4 : 0);
        }

        /// <summary>
        /// The comparison is unsigned: 0 to 0x10000 give false and larger values give true, and a
        /// negative value wraps to a large unsigned number.
        /// </summary>
        public static bool IsIndexPersistentID(int index) {
            return (uint)index > 0x10000u;
        }

        /// <summary>
        /// Picks the double-click array when fDoubleClick is set, whatever the button, and
        /// otherwise the array for the button. It returns the slot for the current modifiers, or
        /// slot 0 when fIgnoreModifiers is set. Buttons other than Left and Middle use valueRight,
        /// so every array that can be chosen must be passed. For example, a middle click with Ctrl
        /// held reads valueMiddle[1].
        /// </summary>
        public static int GetInteractiveValueFrom(System.Windows.Forms.MouseButtons mb, int[] valueLeft,
            int[] valueMiddle = null, int[] valueRight = null, int[] valueDoubleClick = null, 
            bool fDoubleClick = false, bool fIgnoreModifiers = false) {
            int[] args;
            if(fDoubleClick) {
                args = valueDoubleClick;
            }
            else {
                switch(mb) {
                case System.Windows.Forms.MouseButtons.Middle:
                    args = valueMiddle;
                    break;

                case System.Windows.Forms.MouseButtons.Left:
                    args = valueLeft;
                    break;

                default:
                    args = valueRight;
                    break;
                }
            }
            // Control.ModifierKeys is read at call time, so the keys held now decide the slot.
            return args[fIgnoreModifiers ? 0 : IndexFromModifier(System.Windows.Forms.Control.ModifierKeys)];
        }

        /// <summary>
        /// The same lookup for an EventClick: Enter, LeftDouble, Middle and Left pick their own
        /// arrays, and any other value picks valueRight. Modifiers always apply here.
        /// </summary>
        public static int GetInteractiveValueFromClick(EventClick click, int[] valueLeft, int[] valueMiddle = null,
            int[] valueRight = null, int[] valueDoubleClick = null, int[] valueEnterKey = null) {
            int[] values;
            switch(click) {
            case EventClick.Enter:
                values = valueEnterKey;
                break;

            case EventClick.LeftDouble:
                values = valueDoubleClick;
                break;

            case EventClick.Middle:
                values = valueMiddle;
                break;

            case EventClick.Left:
                values = valueLeft;
                break;

            default:
                values = valueRight;
                break;
            }
            return values[IndexFromModifier(System.Windows.Forms.Control.ModifierKeys)];
        }

        /// <summary>
        /// Returns the slot of one event's array for the modifiers held right now.
        /// </summary>
        public static int GetInteractiveValue(int[] value) {
            return value[IndexFromModifier(System.Windows.Forms.Control.ModifierKeys)];
        }

        /// <summary>
        /// Built-in defaults, eight values each in modifier-index order, with -1 wherever no option
        /// is assigned. Values 0 to 14 line up with the NewTab to ClipboardPath constants, so
        /// TabClick gives -1 for a plain click and InPlace (2) for a Ctrl click. A fresh array is
        /// returned on every call, so callers may change it.
        /// </summary>
        private static int[] makeDefaultValue(int i) {
            switch((InteractiveEventSource)i) {
            case InteractiveEventSource.TabClick: return new [] { -1, 2, -1, -1, -1, -1, -1, -1 };
            case InteractiveEventSource.TabDoubleClick: return new[] { 1, 2, -1, -1, -1, -1, -1, -1 };
            case InteractiveEventSource.TabMiddleClick: return new [] { 0, -1, -1, -1, -1, -1, -1, -1 };
            // Right-click defaults are the same for every modifier combination.
            case InteractiveEventSource.TabRightClick: return new[] { 3, 3, 3, 3, 3, 3, 3, 3 };

            case InteractiveEventSource.TabBarDoubleClick: return new[] { 5, -1, -1, -1, -1, -1, -1, -1 };
            case InteractiveEventSource.TabBarMiddleClick: return new[] { 1, -1, -1, -1, -1, -1, -1, -1 };
            case InteractiveEventSource.TabBarRightClick: return new[] { 4, 4, 4, 4, 4, 4, 4, 4 };

            case InteractiveEventSource.NavPaneClick: return new[] { 2, 0, 1, -1, -1, -1, -1, -1 };
            case InteractiveEventSource.NavPaneMiddleClick: return new[] { 0, 12, -1, -1, -1, -1, -1, -1 };
            case InteractiveEventSource.NavPaneEnter: return new[] { 2, 0, 1, -1, 3, -1, -1, -1 };

            case InteractiveEventSource.BreadcrumbsClick: return new[] { 2, 0, 1, -1, -1, -1, -1, -1 };
            case InteractiveEventSource.BreadcrumbsMiddleClick: return new[] { 0, 12, 1, -1, -1, -1, -1, -1 };

            case InteractiveEventSource.CommandButtonClick: return new[] { 0, 12, 1, -1, 5, -1, -1, -1 };
            case InteractiveEventSource.CommandButtonMiddleClick: return new[] { 15, -1, -1, -1, 13, -1, -1, -1 };

            case InteractiveEventSource.WindowCloseButton: return new[] { 1, -1, 1, -1, -1, -1, -1, -1 };

            case InteractiveEventSource.JumpListCommand: return new[] { 1, -1, 3, -1, -1, -1, -1, -1 };

            case InteractiveEventSource.GroupMenuClick: return new[] { 0, 12, 1, -1, 2, -1, -1, -1 };
            case InteractiveEventSource.GroupMenuMiddleClick: return new[] { 2, -1, -1, -1, -1, -1, -1, -1 };

            case InteractiveEventSource.ViewIconDoubleClick: return new[] { -1, 0, 1, -1, 16, -1, -1, -1 };
            case InteractiveEventSource.ViewIconMiddleClick: return new[] { 0, 12, -1, 1, -1, -1, -1, -1 };

            case InteractiveEventSource.ViewBackgroundDoubleClick: return new[] { 0, -1, -1, -1, -1, -1, -1, -1 };
            case InteractiveEventSource.ViewBackgroundMiddleClick: return new[] { 9, -1, -1, -1, -1, -1, -1, -1 };
            case InteractiveEventSource.ViewEnterKey: return new[] { -1, 0, 1, 12, 16, -1, -1, -1 };

            // Unlike most rows, these two set slots 4 to 7, Alt and its combinations, to 0 instead
            // of -1.
            case InteractiveEventSource.SubFolderMenuClick: return new[] { 2, 12,
                                                                           1, 16, 0, 0,
                                                                           0, 0 };
            case InteractiveEventSource.SubFolderMenuMiddleClick: return new[] { 0, 12,
                                                                                  1, 16, 0, 0,
                                                                                  0, 0 };
            case InteractiveEventSource.PlusButtonClick: return new [] { 0, -1, -1, -1, -1, -1, -1, -1 };
            case InteractiveEventSource.ViewFileIconMiddleClick: return new[] { -1, -1, -1, -1, -1, -1, -1, -1 };
            // Any index whose enum value has no case here throws. Initialize and the Load methods
            // call this for every position of InteractiveEventValues.
            default: throw new ArgumentOutOfRangeException("in makeDefaultValue");
            }
        }

        /// <summary>
        /// Migrates one event from the older bit-packed Config sections. At most slots 0, 1, 2 and
        /// 4 (no modifier, Ctrl, Shift, Alt alone) come from Config, and the combined-modifier
        /// slots stay -1. Events with no case, such as TabRightClick, get the built-in defaults.
        /// </summary>
        private static int[] makeFromOldValue(int i) {
            switch((InteractiveEventSource)i) {
            case InteractiveEventSource.TabClick:
                return new[] {
                            -1,
                            fromSection(Scts.TabClickedWithCtrlKey),
                            fromSection(Scts.TabClickedWithShftKey),
                            -1,
                            fromSection(Scts.TabClickedWithAltKey),
                            -1, -1, -1
                        };

            // Only the plain double-click has an old setting; the modifier slots keep their
            // defaults.
            case InteractiveEventSource.TabDoubleClick: {
                    var ints = makeDefaultValue(i);
                    ints[0] = fromSection(Scts.TabDoubleClicked);
                    return ints;
                }

            case InteractiveEventSource.TabMiddleClick:
                return new[] {
                            fromSection(Scts.TabMiddleClicked),
                            fromSection(Scts.TabMiddleClickedWithCtrlKey),
                            fromSection(Scts.TabMiddleClickedWithShftKey),
                            -1,
                            fromSection(Scts.TabMiddleClickedWithAltKey),
                            -1, -1, -1
                        };

            // Tab bar settings go through fromSection2, which renumbers a few old values.
            case InteractiveEventSource.TabBarDoubleClick:
                return new[] {
                            fromSection2(Scts.TabBarDoubleClicked),
                            fromSection2(Scts.TabBarDoubleClickedWithCtrlKey),
                            fromSection2(Scts.TabBarDoubleClickedWithShftKey),
                            -1,
                            fromSection2(Scts.TabBarDoubleClickedWithAltKey),
                            -1, -1, -1
                        };

            case InteractiveEventSource.TabBarMiddleClick:
                return new[] {
                            fromSection2(Scts.TabBarMiddleClicked),
                            fromSection2(Scts.TabBarMiddleClickedWithCtrlKey),
                            fromSection2(Scts.TabBarMiddleClickedWithShftKey),
                            -1,
                            fromSection2(Scts.TabBarMiddleClickedWithAltKey),
                            -1, -1, -1
                        };

            // Navigation pane and breadcrumb settings use the older numbering that fromSection3
            // translates.
            case InteractiveEventSource.NavPaneClick:
                return new[] {
                            fromSection3(Scts.TreeItemClicked),
                            fromSection3(Scts.TreeItemClickedCtrl),
                            fromSection3(Scts.TreeItemClickedShft),
                            -1,
                            fromSection3(Scts.TreeItemClickedAlt),
                            -1, -1, -1
                        };

            case InteractiveEventSource.NavPaneMiddleClick:
                return new[] {
                            fromSection3(Scts.TreeItemMiddleClicked),
                            fromSection3(Scts.TreeItemMiddleClickedCtrl),
                            fromSection3(Scts.TreeItemMiddleClickedShft),
                            -1,
                            fromSection3(Scts.TreeItemMiddleClickedAlt),
                            -1, -1, -1
                        };

            case InteractiveEventSource.NavPaneEnter:
                return new[] {
                            fromSection3(Scts.TreeItemEnterKeyDown),
                            fromSection3(Scts.TreeItemEnterKeyDownCtrl),
                            fromSection3(Scts.TreeItemEnterKeyDownShft),
                            -1,
                            fromSection3(Scts.TreeItemEnterKeyDownAlt),
                            -1, -1, -1
                        };

            case InteractiveEventSource.BreadcrumbsClick:
                return new[] {
                            fromSection3(Scts.BreadcrumbsLeftClick),
                            fromSection3(Scts.BreadcrumbsLeftClickCtrl),
                            fromSection3(Scts.BreadcrumbsLeftClickShft),
                            -1,
                            fromSection3(Scts.BreadcrumbsLeftClickAlt),
                            -1, -1, -1
                        };

            case InteractiveEventSource.BreadcrumbsMiddleClick:
                return new[] {
                            fromSection3(Scts.BreadcrumbsMiddleClick),
                            fromSection3(Scts.BreadcrumbsMiddleClickCtrl),
                            fromSection3(Scts.BreadcrumbsMiddleClickShft),
                            -1,
                            fromSection3(Scts.BreadcrumbsMiddleClickAlt),
                            -1, -1, -1
                        };

            // Command button settings use the separate numbering in fromSection4.
            case InteractiveEventSource.CommandButtonClick:
                return new[] {
                            fromSection4(Scts.VersatileBarItemClick),
                            fromSection4(Scts.VersatileBarItemClickCtrl),
                            fromSection4(Scts.VersatileBarItemClickShft),
                            -1,
                            fromSection4(Scts.VersatileBarItemClickAlt),
                            -1, -1, -1
                        };

            case InteractiveEventSource.CommandButtonMiddleClick:
                return new[] {
                            fromSection4(Scts.VersatileBarItemMiddleClick),
                            fromSection4(Scts.VersatileBarItemMiddleClickCtrl),
                            fromSection4(Scts.VersatileBarItemMiddleClickShft),
                            -1,
                            fromSection4(Scts.VersatileBarItemMiddleClickAlt),
                            -1, -1, -1
                        };

            case InteractiveEventSource.WindowCloseButton:
                return new[] {
                            fromSection(Scts.WindowCloseButtonClicked),
                            fromSection(Scts.WindowCloseButtonClickedCtrl),
                            fromSection(Scts.WindowCloseButtonClickedShft),
                            -1,
                            fromSection(Scts.WindowCloseButtonClickedAlt),
                            -1, -1, -1
                        };

            case InteractiveEventSource.JumpListCommand:
                return new[] {
                            fromSection(Scts.JumpListCloseExecuted),
                            fromSection(Scts.JumpListCloseExecutedCtrl),
                            fromSection(Scts.JumpListCloseExecutedShft),
                            -1,
                            fromSection(Scts.JumpListCloseExecutedAlt),
                            -1, -1, -1
                        };

            // Only the plain middle click is taken from Config, through fromSection5.
            case InteractiveEventSource.ViewIconMiddleClick:
                return new[] {
                            fromSection5(Scts.ViewIconMiddleClicked),
                            -1, -1, -1, -1, -1, -1, -1
                        };

            case InteractiveEventSource.ViewBackgroundDoubleClick:
                return new[] {
                            fromSection(Scts.ViewBackgroundDoubleClicked),
                            -1, -1, -1, -1, -1, -1, -1
                        };

            case InteractiveEventSource.ViewBackgroundMiddleClick:
                return new[] {
                            fromSection(Scts.ViewBackgroundMiddleClicked),
                            -1, -1, -1, -1, -1, -1, -1
                        };

            default: return makeDefaultValue(i);
            }
        }

        /// <summary>
        /// Reads a packed Config field. A value equal to the section's Mask, for example 15 for a
        /// mask of 15, becomes -1, and any other value is kept as it is.
        /// </summary>
        private static int fromSection(BitVectorArray.Section section) {
            int num = Config.Get(section);
            if(num == section.Mask) {
                return -1;
            }
            return num;
        }

        /// <summary>
        /// Applies fromSection, then turns 9 and 10 into -1 and 11 into 9. For example, an old 11
        /// is stored as 9, the PriorityView value.
        /// </summary>
        private static int fromSection2(BitVectorArray.Section section) {
            int num = fromSection(section);
            if(num == 9 || num == 10) {
                return -1;
            }
            if(num == 11) {
                return 9;
            }
            return num;
        }

        /// <summary>
        /// Translates the older order: 0 to InPlace (2), 1 to NewTab (0), 2 to NewWindow (12), 3 to
        /// ClipboardPath (14) and 4 to 15. The mask value and anything else become -1.
        /// </summary>
        private static int fromSection3(BitVectorArray.Section section) {
            int num = Config.Get(section);
            if(num == section.Mask) {
                return -1;
            }
            switch(num) {
            case 0: return 2;
            case 1: return 0;
            case 2: return 12;
            case 3: return 14;
            case 4: return 15;
            default: return -1;
            }
        }

        /// <summary>
        /// Has no mask check. Values 0 to 6 map to 2, 0, 12, 13, 14, 1 and 15, so an old 5 becomes
        /// NewTabBG (1); anything else becomes -1.
        /// </summary>
        private static int fromSection4(BitVectorArray.Section section) {
            switch(Config.Get(section)) {
            case 0: return 2;
            case 1: return 0;
            case 2: return 12;
            case 3: return 13;
            case 4: return 14;
            case 5: return 1;
            case 6: return 15;
            default: return -1;
            }
        }

        /// <summary>
        /// Values 0 to 4 map to 0, 12, 13, 14 and 16; other values give -1.
        /// </summary>
        private static int fromSection5(BitVectorArray.Section section) {
            switch(Config.Get(section)) {
            case 0: return 0;
            case 1: return 12;
            case 2: return 13;
            case 3: return 14;
            case 4: return 16;
            default: return -1;
            }
        }

        /// <summary>
        /// Folds the view variants together: for 0 to 11, config mod 3 picks new tab, background or
        /// in place, so 7 (ThirdViewBG) gives Background. 12 gives NewWindow. Any other value,
        /// including -1, 13 and 14, throws ArgumentException, so only opening values may be passed.
        /// </summary>
        public static UserEventOption OptionFromConfig(int config) {
            switch(config) {
            case 0: case 3: case 6: case 9: return UserEventOption.NewTab;
            case 1: case 4: case 7: case 10: return UserEventOption.Background;
            case 2: case 5: case 8: case 11: return UserEventOption.InPlace;
            case 12: return UserEventOption.NewWindow;
            }
            throw new ArgumentException();
        }

        /// <summary>
        /// Double-click takes precedence over the button. Right and Middle map to their own
        /// sources, and Left or any other button maps to TabClick.
        /// </summary>
        public static EventSource MakeTabClickEventSource(System.Windows.Forms.MouseButtons mb, bool fDoubleClick) {
            if(fDoubleClick) {
                return EventSource.TabDoubleClick;
            }
            switch(mb) {
            case System.Windows.Forms.MouseButtons.Right: return EventSource.TabRightClick;
            case System.Windows.Forms.MouseButtons.Middle: return EventSource.TabMiddleClick;
            default: return EventSource.TabClick;
            }
        }

        /// <summary>
        /// Left or any other button that is not Right or Middle maps to TabBarDoubleClick.
        /// </summary>
        public static EventSource MakeTabBarClickEventSource(System.Windows.Forms.MouseButtons mb) {
            switch(mb) {
            case System.Windows.Forms.MouseButtons.Right: return EventSource.TabBarRightClick;
            case System.Windows.Forms.MouseButtons.Middle: return EventSource.TabBarMiddleClick;
            default: return EventSource.TabBarDoubleClick;
            }
        }
        
        /// <summary>
        /// Only middle clicks consult IncludeSelectionMiddleClick, at the slot for the modifiers
        /// held now; every other click returns true.
        /// </summary>
        public static bool IncludeSelectionForViewItemClick(EventClick click) {
            switch(click) {
            case EventClick.Middle: return UserEvents.IncludeSelectionMiddleClick[IndexFromModifier(System.Windows.Forms.Control.ModifierKeys)];
            default: return true;
            }
        }
        
        /// <summary>
        /// Only Enter, LeftDouble and Middle have a view icon source; any other click throws.
        /// </summary>
        public static EventSource MakeViewIconEventSource(EventClick click) {
            switch(click) {
            case EventClick.Enter: return EventSource.ViewEnterKey;
            case EventClick.LeftDouble: return EventSource.ViewIconDoubleClick;
            case EventClick.Middle: return EventSource.ViewIconMiddleClick;
            default: throw new Exception();
            }
        }

        /// <summary>
        /// Only Middle is accepted; other clicks throw ArgumentOutOfRangeException.
        /// </summary>
        public static EventSource MakeViewFileIconEventSource(EventClick click) {
            switch(click) {
            case EventClick.Middle: return EventSource.ViewFileIconMiddleClick;
            default: throw new ArgumentOutOfRangeException("click");
            }
        }

        #endregion Methods

        #endregion Values
    }

    /// <summary>
    /// A plain holder for one event's data. Its constructor takes the same four kinds of values
    /// that Fire passes to SetUserEventData: data tuple, source, int and target view.
    /// </summary>
    internal sealed class EventData {
        public EventData(Tuple<SlotDataType, object> data, EventSource source, int keyState, TargetView targetView) {
            Data = data;
            Source = source;
            KeyState = keyState;
            TargetView = targetView;
        }

        /// <summary>
        /// The tuple pairs a kind tag with a payload. In the shapes Fire builds, the payload is a
        /// string path, an object array of tab ID, window handle and target view, or an array of
        /// paths.
        /// </summary>
        public Tuple<SlotDataType, object> Data;
        public EventSource Source;
        public int KeyState;
        public TargetView TargetView;
    }
}
