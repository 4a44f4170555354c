/*
 * Converts loosely typed scripting arguments into the values commands need, compares them, and
 * turns them into string lists, shell ID lists and enum values. TrySerializeData and
 * TryDeserializeData work as a pair: the first flattens tabs, windows, collections and primitives
 * into handles, IDs and arrays tagged with a SlotDataType, and the second rebuilds objects from
 * that data. MakePortName builds the per-process IPC port name that the remoting classes publish
 * and look up. Two static caches, the scripting option bytes from the user registry and the
 * current process name, are filled on first read without locking.
 */
using PritaNix.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;
using static PritaNix.Scripting;

namespace PritaNix {
    static class ScriptingHelper {
        public const string MESSAGE_ARGUMENTEXCEPTION = "The parameter is not valid for the command.";
        public const string MESSAGE_ARGUMENTEXCEPTION_FIRSTARG = "The first parameter is not valid for the command.";
        public const string MESSAGE_INTERNALERROR = "Internal error.";

        /// <summary>
        /// {0} takes the argument's text and {1} the expected type name from
        /// TypeToScriptingTypeStr.
        /// </summary>
        public const string MESSAGE_ARGUMENT_INVALIDTYPE = "The argument '{0}' is not valid for the command. '{1}' value is expected.";
        /// <summary>
        /// Used by ParseEnum: {0} takes the enum type name and {1} the rejected argument.
        /// </summary>
        public const string MESSAGE_ARGUMENT_ENUM_NUMBER = "A parameter is not valid number that represents {0}. A value {1} was passed.";
        public const string MESSAGE_ARGUMENT_ENUM_STRING = "A parameter is not valid string that represents {0}. A value {1} was passed.";

        public const string MESSAGE_EXPLORERDISPOSED = "The Explorer window seems to be closed already.";
        public const string MESSAGE_DESKTOPTOOLDISABLED = "The Dekstop Tool is required for this operation.";

        /// <summary>
        /// Null means not loaded yet; the Options getter fills it once and keeps it.
        /// </summary>
        static byte[] options;
        /// <summary>
        /// Filled once by IsExplorerProcess and compared on every later read.
        /// </summary>
        static string currentProcessName;

        /// <summary>
        /// Coerces a script argument to T. Null or DBNull gives default(T), and a value that
        /// already is a T is returned as it is. Only Boolean, Int32 and String targets have
        /// conversion rules. Any other mismatch, and any Int32 conversion that fails, ends in an
        /// ArgumentException.
        /// </summary>
        public static T EnsureArg<T>(object arg) {
            if(IsArgNull(arg)) {
                return default(T);
            }
            if(arg is T) {
                return (T)arg;
            }
            // Boolean rules: nonzero numbers are true and NaN is false. Text is tried as
            // "true"/"false", then with a leading "!" that negates it, then as integer text, and
            // last any non-blank text counts as true. Other types are always true. Examples:
            // "!false" gives true, "0" gives false, "abc" gives true.
            if(typeof(T) == typeof(Boolean)) {
                if(arg is Int32) {
                    return (T)(object)((Int32)arg != 0);
                }
                if(arg is Double) {
                    Double d = (Double)arg;
                    return (T)(object)(d != 0 && !Double.IsNaN(d));
                }
                if(arg is String) {
                    string strArg = (string)arg ?? String.Empty;
                    Boolean b;
                    if(Boolean.TryParse(strArg, out b)) {
                        return (T)(object)b;
                    }
                    // The length test keeps a lone "!" out of Substring. That string falls through
                    // to the non-blank check and yields true.
                    if(strArg.StartsWith("!") && (strArg.Length > 1) && Boolean.TryParse(strArg.Substring(1), out b)) {
                        return (T)(object)!b;
                    }
                    int i;
                    if(Int32.TryParse(strArg, out i)) {
                        return (T)(object)(i != 0);
                    }
                    return (T)(object)!String.IsNullOrWhiteSpace(strArg);
                }
                return (T)(object)true;
            }
            if(typeof(T) == typeof(Int32)) {
                if(arg is Double) {
                    Double d = (Double)arg;
                    // The bounds are strict, so Int32.MaxValue and MinValue themselves are
                    // rejected. The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
                    if(!Double.IsNaN(d) && (d < Int32.MaxValue) && (d > Int32.MinValue)) {
                        return (T)(object)(Int32)d;
                    }
                    // NaN or out of range.
                }
                else if(arg is String) {
                    int value;
                    if(Int32.TryParse((string)arg, out value)) {
                        return (T)(object)value;
                    }
                    // Blank or whitespace text counts as 0 rather than an error.
                    if(String.IsNullOrWhiteSpace((string)arg)) {
                        return (T)(object)0;
                    }
                    // Invalid
                }
                else if(arg is Boolean) {
                    return (T)(object)((bool)arg ? 1 : 0);
                }
            }
            else if(typeof(T) == typeof(String)) {
                // Any non-null value converts through ToString, so the number 5 becomes "5".
                return (T)(object)arg.ToString();
            }
            // Reached by NaN or out-of-range doubles, non-numeric text and other types when
            // converting to Int32, and by any target type without a rule.
            throw new ArgumentException(string.Format(MESSAGE_ARGUMENT_INVALIDTYPE, arg.ToString(), TypeToScriptingTypeStr(typeof(T))));
        }

        /// <summary>
        /// Succeeds only when the argument already is a T, with no conversion tried. Null and
        /// DBNull always fail and leave default(T).
        /// </summary>
        public static Boolean TryCastArgument<T>(object arg, out T value) {
            if(!IsArgNull(arg) && (arg is T)) {
                value = (T)arg;
                return true;
            }

            value = default(T);
            return false;
        }

        /// <summary>
        /// DBNull.Value is treated the same as a null reference.
        /// </summary>
        public static bool IsArgNull(object arg) {
            return ((arg == null) || (arg == DBNull.Value));
        }

        /// <summary>
        /// Also counts as empty any value whose text is empty or exactly "null", which is the text
        /// ObjectToString and TrySerializeData give for null.
        /// </summary>
        public static bool IsArgNullOrEmpty(object arg) {
            if(IsArgNull(arg)) {
                return true;
            }
            string str = arg.ToString();
            return ((str == string.Empty) || (str == "null"));
        }

        /// <summary>
        /// The type of the first argument picks the comparison: booleans, then windows by Handle,
        /// tabs by ID, numbers, and last strings with a case-sensitive current-culture compare.
        /// When the types don't match the result is false, so true never equals 1, "1" never equals
        /// 1, and two nulls are not equal.
        /// </summary>
        public static bool Equals(object arg1, object arg2) {
            bool b1, b2;
            if(TryCastArgument<Boolean>(arg1, out b1)) {
                return (TryCastArgument<Boolean>(arg2, out b2) && (b1 == b2));
            }

            Window w1, w2;
            if(TryCastArgument<Window>(arg1, out w1)) {
                return (TryCastArgument<Window>(arg2, out w2) && (w1.Handle == w2.Handle));
            }

            Tab t1, t2;
            if(TryCastArgument<Tab>(arg1, out t1)) {
                return (TryCastArgument<Tab>(arg2, out t2) && (t1.ID == t2.ID));
            }

            Double d1, d2;
            int i2;
            long l2;
            if(TryCastArgument<Double>(arg1, out d1)) {
                if(TryCastArgument<Double>(arg2, out d2)) {
                    return (d1 == d2);
                }
                if(TryCastArgument<int>(arg2, out i2)) {
                    return (d1 == i2);
                }
                if(TryCastArgument<long>(arg2, out l2)) {
                    return (d1 == l2);
                }
                return false;
            }
            else if(TryCastArgument<Double>(arg2, out d1)) {
                int i1;
                if(TryCastArgument<int>(arg1, out i1)) {
                    return (d1 == i1);
                }
                long l1;
                if(TryCastArgument<long>(arg1, out l1)) {
                    return (d1 == l1);
                }
                return false;
            }

            // int and long are not mixed: an int 2 against a long 2 compares false, in either
            // order.
            int i1_2;
            if(TryCastArgument<int>(arg1, out i1_2)) {
                return (TryCastArgument<int>(arg2, out i2) && (i1_2 == i2));
            }

            long l1_2;
            if(TryCastArgument<long>(arg1, out l1_2)) {
                return (TryCastArgument<long>(arg2, out l2) && (l1_2 == l2));
            }

            string s1, s2;
            return (TryCastArgument<string>(arg1, out s1) && TryCastArgument<string>(arg2, out s2) && string.Equals(s1, s2, StringComparison.CurrentCulture));
        }

        /// <summary>
        /// Gives the script-facing names for int and string. Other types fall back to their full
        /// name, for example System.Boolean.
        /// </summary>
        public static string TypeToScriptingTypeStr(Type t) {
            if(t == typeof(int)) {
                return "Integer";
            }
            if(t == typeof(string)) {
                return "String";
            }

            return t.ToString();
        }

        /// <summary>
        /// Returns null rather than an empty array for anything that is not a QCollection.
        /// MakeStringArrayFromArg relies on that null to try the next form.
        /// </summary>
        public static string[] ExtractQCollectionToStrings(object arg) {
            QCollection array;
            if(TryCastArgument<QCollection>(arg, out array)) {
                return array.ToStringList().ToArray();
            }
            return null;
        }

        /// <summary>
        /// A QCollection is read item by item, and any other argument is split with
        /// SplitQuotedStrings. Each entry becomes a ShellItem whose IDL is kept only when Available
        /// is true, so unresolvable entries are dropped and the list can be empty. The ShellItem is
        /// disposed right after its IDL is read.
        /// </summary>
        public static List<byte[]> ExtractQCollectionToIDLists(object arg) {
            QCollection array;
            if(TryCastArgument<QCollection>(arg, out array)) {
                List<byte[]> array2 = new List<byte[]>();
                foreach(string item in array.ToStringList()) {
                    using(ShellItem shellItem = new ShellItem(item)) {
                        if(shellItem.Available) {
                            array2.Add(shellItem.IDL);
                        }
                    }
                }
                return array2;
            }

            // A null argument, or text with no quoted parts, makes SplitQuotedStrings return null,
            // and then this method returns null too.
            string[] strArray = SplitQuotedStrings(arg);
            if((strArray != null) && (strArray.Length > 0)) {
                List<byte[]> array3 = new List<byte[]>();
                foreach(string item2 in strArray) {
                    using(ShellItem shellItem2 = new ShellItem(item2)) {
                        if(shellItem2.Available) {
                            array3.Add(shellItem2.IDL);
                        }
                    }
                }
                return array3;
            }

            return null;
        }

        /// <summary>
        /// Collects the first capture group of every RegexLib.QuoteConcat match and skips empty
        /// captures. Returns null when nothing is captured or when anything throws, including a
        /// null argument reaching ToString.
        /// </summary>
        public static string[] SplitQuotedStrings(object arg) {
            try {
                List<string> resultList = new List<string>();

                var matches = RegexLib.QuoteConcat.Matches(arg.ToString());
                foreach(Match match in matches) {
                    if(match.Groups[0].Success) {
                        string path = match.Groups[1].Value;
                        if(!String.IsNullOrEmpty(path)) {
                            resultList.Add(path);
                        }
                    }
                }

                if(resultList.Count > 0) {
                    return resultList.ToArray();
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Tries three forms in order: a QCollection, then quoted-string splitting, then the whole
        /// string as a single element. Null, and non-string arguments that fit neither of the first
        /// two forms, give null.
        /// </summary>
        public static string[] MakeStringArrayFromArg(object arg) {
            if(arg != null) {
                string[] strArray = ExtractQCollectionToStrings(arg);
                if(strArray == null) {
                    strArray = SplitQuotedStrings(arg);
                    if((strArray == null) && (arg is string)) {
                        strArray = new string[ ] { (string)arg };
                    }
                }
                return strArray;
            }
            return null;
        }

        /// <summary>
        /// Maps a number, enum value or name to T. Null or DBNull gives the zero value when
        /// fAllowNull is set; otherwise it reaches the string branch and throws. Enum.TryParse
        /// accepts any integer text even without a matching member, but such a value prints as
        /// digits, so the first-character test rejects it. Example: with members 0 and 1, the
        /// number 1 returns its member, while 5 prints as "5" and throws
        /// MESSAGE_ARGUMENT_ENUM_NUMBER. Names match case-insensitively; when none matches,
        /// MESSAGE_ARGUMENT_ENUM_STRING is thrown.
        /// </summary>
        public static T ParseEnum<T>(object arg, bool fAllowNull = true) where T : struct, IConvertible {
            if(IsArgNull(arg) && fAllowNull) {
                return (T)(object)0;
            }
            T enumValue;
            if(arg is Int32 || arg is T) {
                if(Enum.TryParse(arg.ToString(), out enumValue)) {
                    var first = enumValue.ToString()[0];
                    // check if there wasn't a double default value
                    if(!Char.IsDigit(first) && first != '-') {
                        return enumValue;
                    }
                }
            }
            else if(arg is Enum) {
                if(Enum.TryParse(((Int32)arg).ToString(), out enumValue)) {
                    var first = enumValue.ToString()[0];
                    // check if there wasn't a double default value
                    if(!Char.IsDigit(first) && first != '-') {
                        return enumValue;
                    }
                }
            }
            else {
                var str = arg as string;
                if(str != null) {
                    if(Enum.TryParse(str, true, out enumValue)) {
                        return enumValue;
                    }
                }
                throw new ArgumentException(string.Format(MESSAGE_ARGUMENT_ENUM_STRING, typeof(T).Name, arg));
            }
            throw new ArgumentException(string.Format((MESSAGE_ARGUMENT_ENUM_NUMBER), typeof(T).Name, arg));
        }

        /// <summary>
        /// Uses the same matching rules as the other overload, but every failure returns
        /// defaultValue instead of throwing. That includes a null argument when fAllowNull is
        /// false.
        /// </summary>
        public static T ParseEnum<T>(object arg, T defaultValue, bool fAllowNull = true) where T : struct, IConvertible {
            if(ScriptingHelper.IsArgNull(arg) && fAllowNull) {
                return defaultValue;
            }

            T enumValue;
            if(arg is Int32 || arg is T) {
                if(Enum.TryParse(arg.ToString(), out enumValue)) {
                    var first = enumValue.ToString()[0];
                    // check if there wasn't a double default value
                    if(!Char.IsDigit(first) && first != '-') {
                        return enumValue;
                    }
                }
            }
            else if(arg is Enum) {
                if(Enum.TryParse(((Int32)arg).ToString(), out enumValue)) {
                    var first = enumValue.ToString()[0];
                    // check if there wasn't a double default value
                    if(!Char.IsDigit(first) && first != '-') {
                        return enumValue;
                    }
                }
            }
            else {
                var str = arg as string;
                if(str != null) {
                    if(Enum.TryParse(str, true, out enumValue)) {
                        return enumValue;
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Appends the process ID in uppercase hex, so ID 4660 gives the suffix "_1234".
        /// ScriptingRemoteServer registers this name, and the clients look it up.
        /// </summary>
        public static string MakePortName(int processID) {
            return Scripting.RemotingPortName + "_" + processID.ToString("X");
        }

        /// <summary>
        /// Flattens a script value into plain data for TryDeserializeData to rebuild. A tab becomes
        /// {ID, window handle}, a window {handle}, a tab collection two parallel arrays of IDs and
        /// handles, a window collection a bare handle array, a QCollection strings, and the desktop
        /// no data at all. Null and DBNull succeed as SlotDataType.Null, and unsupported types
        /// return false.
        /// </summary>
        public static Boolean TrySerializeData(object dataIn, out SlotDataType type, out object dataOut) {
            type = SlotDataType.Null;
            dataOut = null;
            if(IsArgNull(dataIn)) {
                return true;
            }
            Tab tab = dataIn as Tab;
            if(tab != null) {// Tab
                type = SlotDataType.Tab;
                dataOut = new object[] { tab.ID, tab.Window.Handle };
                return true;
            }
            Window win = dataIn as Window;
            if(win != null) {// Window
                type = SlotDataType.Window;
                dataOut = new object[] { win.Handle };
                return true;
            }
            TabCollection tabs = dataIn as TabCollection;
            if(tabs != null) {// Scripting.Tabs
                type = SlotDataType.TabCollection;
                // Both arrays come from the same OfType<Tab> sequence, so index i in each refers
                // to the same tab. Items that are not Tabs are skipped.
                dataOut = new object[] { tabs.InnerCollection.OfType<Tab>().Select<Tab, int>(t => t.ID).ToArray(), tabs.InnerCollection.OfType<Tab>().Select<Tab, IntPtr>(t => t.Window.Handle).ToArray() };
                return true;
            }
            WindowCollection wins = dataIn as WindowCollection;
            if(wins != null) {// Scripting.Windows
                type = SlotDataType.WindowCollection;
                // Unlike the tab forms, this is a bare IntPtr array not wrapped in object[], which
                // is why TryDeserializeData reads it from dataIn directly.
                dataOut = wins.InnerCollection.OfType<Window>().Select<Window, IntPtr>(w => w.Handle).ToArray() as Object;
                return true;
            }
            if(dataIn is Desktop) { // desktop
                type = SlotDataType.Desktop;
                return true;
            }
            QCollection array = dataIn as QCollection;
            if(array != null) {// Scripting.Array
                type = SlotDataType.Collection;
                // Items are reduced to text, with "null" for null items, so a collection of tabs
                // or numbers comes back as strings.
                dataOut = array.InnerCollection.Select<Object, string>(o => o != null ? o.ToString() : "null").ToArray();
                return true;
            }
            String str = dataIn as String;
            if(str != null) { //String
                type = SlotDataType.String;
                dataOut = str;
                return true;
            }
            if(dataIn is Boolean) {        // Boolean
                type = SlotDataType.Boolean;
                dataOut = dataIn;
                return true;
            }
            if(dataIn is int) {            // Integer
                type = SlotDataType.Int32;
                dataOut = dataIn;
                return true;
            }
            if(dataIn is long) {        // Integer
                type = SlotDataType.Int64;
                dataOut = dataIn;
                return true;
            }
            if(dataIn is double) {            // Double
                type = SlotDataType.Double;
                dataOut = dataIn;
                return true;
            }
            if(dataIn is decimal) {        // Double
                type = SlotDataType.Decimal;
                dataOut = dataIn;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds a value from TrySerializeData output using its tag. For Tab and TabCollection
        /// the parts come from an object[] whose first two elements go into arg1 and arg2, while
        /// other types read dataIn directly. Data of the wrong shape returns false.
        /// SlotDataType.Null matches no case, so it also returns false with dataOut left null.
        /// </summary>
        public static Boolean TryDeserializeData(object dataIn, SlotDataType type, out object dataOut) {
            object arg1 = null, arg2 = null;
            {// prepare result array
                object[] result = dataIn as object[];
                if(result != null) {
                    if(result.Length > 0) arg1 = result[0];
                    if(result.Length > 1) arg2 = result[1];
                }
            }
            dataOut = null;
            switch(type) {
                case SlotDataType.Tab: {
                        if(arg1 != null) {
                            IntPtr hwnd = IntPtr.Zero;
                            // A missing handle, or one of another type, leaves hwnd at zero and
                            // throws instead of returning false.
                            if(arg2 is IntPtr) hwnd = (IntPtr)arg2;
                            if(hwnd == IntPtr.Zero) throw new Exception("failed TryDeserializeData");
                            dataOut = new Tab((int)arg1, Window.Instance(hwnd));
                            return true;
                        }
                    }
                    break;
                case SlotDataType.Window: {
                        if(arg1 != null && arg1 is IntPtr) {
                            dataOut = Window.Instance((IntPtr)arg1);
                            return true;
                        }
                    }
                    break;
                case SlotDataType.TabCollection: {
                        int[] tabs = arg1 as int[];
                        if(tabs != null) {
                            IntPtr[] wins = arg2 as IntPtr[];
                            if(wins != null) {
                                // The lengths must match so each tab ID pairs by index with its
                                // window's handle.
                                if(wins.Length == tabs.Length) {
                                    List<Tab> list = new List<Tab>();
                                    for(int i = 0; i < tabs.Length; i++) {
                                        list.Add(new Tab(tabs[i], Window.Instance(wins[i])));
                                    }
                                    dataOut = new TabCollection(list);
                                    return true;
                                }
                            }
                        }
                    }
                    break;
                case SlotDataType.WindowCollection: {
                        IntPtr[] wins = dataIn as IntPtr[];
                        if(wins != null) {
                            dataOut = new WindowCollection(wins.Select<IntPtr, Window>(p => Window.Instance(p)));
                            return true;
                        }
                    }
                    break;
                // Needs no data and always returns the shared Desktop.Instance.
                case SlotDataType.Desktop: {
                        dataOut = Desktop.Instance;
                        return true;
                    }
                case SlotDataType.Collection: {
                        string[] array = dataIn as string[];
                        if(array != null) {
                            dataOut = new QCollection(array);
                            return true;
                        }
                    }
                    break;
                case SlotDataType.String: {
                        string str = dataIn as string;
                        if(str != null) {
                            dataOut = str;
                            return true;
                        }
                    }
                    return false;
                case SlotDataType.Boolean:
                    if(dataIn is bool) {
                        dataOut = (bool)dataIn;
                        return true;
                    }
                    break;
                case SlotDataType.Int32:
                    if(dataIn is int) {
                        dataOut = (int)dataIn;
                        return true;
                    }
                    break;
                case SlotDataType.Int64:
                    if(dataIn is long) {
                        dataOut = (long)dataIn;
                        return true;
                    }
                    break;
                case SlotDataType.Double:
                    if(dataIn is double) {
                        dataOut = (double)dataIn;
                        return true;
                    }
                    break;
                case SlotDataType.Decimal:
                    if(dataIn is decimal) {
                        dataOut = (decimal)dataIn;
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Packs modifier keys into an index from 0 to 7: Control is 1, Shift 2 and Alt 4. Ctrl+Alt
        /// gives 5, and no modifier gives 0.
        /// </summary>
        public static int ArgIndexFromModifierKeys(System.Windows.Forms.Keys modKeys) {
            int result = 0;
            if(modKeys.HasFlag(System.Windows.Forms.Keys.Control)) {
                result |= 1;
            }
            if(modKeys.HasFlag(System.Windows.Forms.Keys.Shift)) {
                result |= 2;
            }
            if(modKeys.HasFlag(System.Windows.Forms.Keys.Alt)) {
                result |= 4;
            }
            return result;
        }

        /// <summary>
        /// Reads the binary ScriptingOptions value from the user registry root once. A missing key,
        /// a non-binary value or any exception gives 16 zero bytes instead. Either result is
        /// cached, so later registry changes are not seen.
        /// </summary>
        public static byte[] Options {
            get {
                if(options == null) {
                    try {
                        using(var regkey = RegistryUtil.OpenUserRoot(false)) {
                            if(regkey != null) {
                                options = regkey.GetValue("ScriptingOptions", null) as byte[];
                            }
                        }
                    }
                    catch { }
                    if(options == null) {
                        options = new byte[16];
                    }
                }
                return options;
            }
        }

        /// <summary>
        /// Checks the index against ScriptingCommandTable.Items. Out of range gives false, or an
        /// ArgumentException with no message when fThrowOnInvalid is set.
        /// </summary>
        public static Boolean AssertCommand(int index, bool fThrowOnInvalid) {
            if((index < 0) || (ScriptingCommandTable.Items.Length <= index)) {
                if(fThrowOnInvalid) {
                    throw new ArgumentException();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Text form of a script value: a tab gives its path, a window its title text, a
        /// QCollection a prefixed comma list, null gives "null", and anything else its ToString.
        /// </summary>
        public static string ObjectToString(object obj) {
            Tab tab = obj as Tab;
            if(tab != null) {
                return tab.Path;
            }

            Window win = obj as Window;
            if(win != null) {
                return win.Text.ToString();
            }

            QCollection array = obj as QCollection;
            if(array != null) {
                string result = "(Scripting.QCollection) ";
                foreach(string item in array.ToStringList()) {
                    result += item + ", ";
                }
                // TrimEnd strips the trailing ", " left by the loop. An empty collection leaves
                // just "(Scripting.QCollection)".
                result = result.TrimEnd(new char[] { ',', ' ' });
                return result;
            }

            return (obj ?? "null").ToString();
        }

        /// <summary>
        /// Accepts two numeric ranges, 0 through 153 and 181 through 41218. Values between or
        /// outside them fail.
        /// </summary>
        public static bool IsValidCommad(ScriptingCommand command) {
            return ((((int)command >= 0) && ((int)command < 154)) || (((int)command > 180) && ((int)command < 41219)));
        }

        /// <summary>
        /// Compares the cached process name exactly and case-sensitively with "explorer". The
        /// Process object is disposed once its name has been copied.
        /// </summary>
        public static bool IsExplorerProcess {
            get {
                if(currentProcessName == null) {
                    using(var proc = Process.GetCurrentProcess()) {
                        currentProcessName = proc.ProcessName;
                    }
                }
                return (currentProcessName == "explorer");
            }
        }
    }
}
