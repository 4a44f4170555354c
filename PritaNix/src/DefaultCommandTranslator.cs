/*
 * Turns scripting commands into CommandInfoBase requests, runs them, and gives back their results.
 * InvokeCommand first lets ProcessMenuCommand take high-numbered commands straight to InvokeCore.
 * Every other command gets its entry from ScriptingCommandTable and goes through InvokeInternal,
 * which unpacks positional arguments into the info's fields and calls the abstract InvokeCore.
 * InvokeInternal then reads the result from RemoteObject's Return* properties, so each read must
 * come right after its InvokeCore call. The static translators convert tab and window values
 * between their scripting objects and the IDs and handles used elsewhere. DesktopCommandTranslator
 * supplies an InvokeCore that forwards each request to RemoteObject.InvokeDesktopCommand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;

using TabWrapper = PritaNix.TabBarBase.TabWrapper;

namespace PritaNix
{
    /// <summary>
    /// Subclasses decide where a filled CommandInfoBase is carried. The base class never keeps
    /// results itself: every value it returns is either computed locally or read from RemoteObject
    /// after InvokeCore.
    /// </summary>
    internal abstract class DefaultCommandTranslator
    {
        /// <summary>
        /// Compared against CommandSite.Scripting by several cases that act differently for
        /// scripts. It also sets info.Scripting in InvokeCommand.
        /// </summary>
        protected CommandSite site;

        /// <summary>
        /// Must run the command described by info and leave any result in RemoteObject before
        /// returning. InvokeInternal reads ReturnString, ReturnInt32, ReturnBoolean, ReturnObject
        /// or ReturnStringArray straight after this call.
        /// </summary>
        protected abstract void InvokeCore(CommandInfoBase info);

        /// <summary>
        /// Serves two roles: it is the channel the derived class sends desktop commands through,
        /// and it holds the return slots. The private setter means it only changes in the
        /// constructor.
        /// </summary>
        protected ScriptingObject RemoteObject { get; private set; }

        public DefaultCommandTranslator(ScriptingObject remoteObject, CommandSite site)
        {
            RemoteObject = remoteObject;
            this.site = site;
        }

        /// <summary>
        /// Executes a scripting command.
        /// </summary>
        /// <param name="command">Command to execute</param>
        /// <param name="hwnd">Sender window handle</param>
        /// <param name="args">Parameter array. Pass <c>null</c> if not required.</param>
        public object InvokeCommand(ScriptingCommand command, IntPtr hwnd, params object[] args)
        {
            // A command taken by ProcessMenuCommand is finished there, and InvokeCommand then
            // always returns null for it, whatever the command produced.
            if (ProcessMenuCommand(command, hwnd, args)) return null;

            int barCommand = (int)command;
            // Runs before the number is used as an index into ScriptingCommandTable.Items on the
            // next line.
            ScriptingHelper.AssertCommand(barCommand, true);
            var info = new CommandInfoBase(ScriptingCommandTable.Items[barCommand],
                hwnd, command);
            info.Scripting = (site == CommandSite.Scripting);
            return InvokeInternal(info, hwnd, args);
        }

        /// <summary>
        /// Returns true only when it ran the command. The view starts as targetView; a present
        /// args[0], parsed as ScriptingView, replaces it; None then becomes Default. For example,
        /// args null and targetView None gives TargetView.Default.
        /// </summary>
        protected virtual bool ProcessMenuCommand(ScriptingCommand command, IntPtr hwnd, object[] args = null, TargetView targetView = TargetView.None)
        {
            // Commands numbered above 28672 skip the command table and the switch in
            // InvokeInternal. Their numeric value is cast directly to BarCommand.
            if ((int)command > 28672)
            {
                var view = targetView;
                if (args != null && args.Length > 0)
                    view = (TargetView)ScriptingHelper.ParseEnum<ScriptingView>(args[0]);
                if (view == TargetView.None)
                    view = TargetView.Default;
                InvokeCore(new CommandInfoBase((BarCommand)command, hwnd, command) { TargetView = view });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each case copies its arguments into info fields (Str, Strs, Int, Ints, Bool, Object,
        /// IDLs, TargetView), calls InvokeCore, and returns the matching Return* value. Cases that
        /// only break end at the final return null.
        /// </summary>
        protected object InvokeInternal(CommandInfoBase info, IntPtr hwnd, params object[] args)
        {
            // Missing trailing arguments become null, so scripts can leave out optional
            // parameters. Only eight are read this way. The Evaluate family reads the full args
            // array directly instead.
            var arg0 = (args != null && args.Length > 0) ? args[0] : null;
            var arg1 = (args != null && args.Length > 1) ? args[1] : null;
            var arg2 = (args != null && args.Length > 2) ? args[2] : null;
            var arg3 = (args != null && args.Length > 3) ? args[3] : null;
            var arg4 = (args != null && args.Length > 4) ? args[4] : null;
            var arg5 = (args != null && args.Length > 5) ? args[5] : null;
            var arg6 = (args != null && args.Length > 6) ? args[6] : null;
            var arg7 = (args != null && args.Length > 7) ? args[7] : null;
            switch (info.ScriptingCommand)
            {
                case ScriptingCommand.NoOp:
                    break;
                case ScriptingCommand.Evaluate:
                    // Returns the first argument that IsArgNull rejects. If the first argument
                    // counts as null and the second does not, the second is returned. If every
                    // argument counts as null, the case falls through to null.
                    if (args != null)
                    {
                        foreach (var arg in args)
                            if (!ScriptingHelper.IsArgNull(arg))
                                return arg;
                    }
                    break;
                case ScriptingCommand.EvaluateAll:
                    // Only the scripting site gets a value: the last argument, so (1, 2, 3) gives
                    // 3. Other sites get null.
                    if (this.site == CommandSite.Scripting)
                    {
                        if (args == null)
                            return null;
                        return args[args.Length - 1];
                    }
                    break;
                case ScriptingCommand.EvaluateByModifierKeys:
                    // A script always gets the first argument. Other sites use the current
                    // modifier keys to pick the argument index. An index past the end of args
                    // gives null.
                    if (this.site == CommandSite.Scripting)
                        return arg0;
                    if (args != null)
                    {
                        var index = ScriptingHelper.ArgIndexFromModifierKeys(Control.ModifierKeys);
                        if (args.Length > index)
                            return args[index];
                    }
                    break;
                case ScriptingCommand.Condition:
                    // Outside scripts this acts as a ternary: true arg0 returns arg1, otherwise
                    // arg2. Inside scripts the condition value arg0 itself is returned.
                    if (this.site != CommandSite.Scripting)
                        return ScriptingHelper.EnsureArg<bool>(arg0) ? arg1 : arg2;
                    return arg0;
                case ScriptingCommand.Negative:
                    return !ScriptingHelper.EnsureArg<bool>(arg0);
                case ScriptingCommand.Equals:
                    return ScriptingHelper.Equals(arg0, arg1);
                case ScriptingCommand.LargerThan:
                case ScriptingCommand.LargerOrEqual:
                    // Both operands must cast to int. If either cast fails, the result is false
                    // instead of an exception. For (3, 3), LargerThan gives false and
                    // LargerOrEqual gives true.
                    int a, b;
                    if (ScriptingHelper.TryCastArgument(arg0, out a) && ScriptingHelper.TryCastArgument(arg1, out b))
                    {
                        return (info.ScriptingCommand == ScriptingCommand.LargerThan) ? (a > b) : (a >= b);
                    }
                    return false;
                case ScriptingCommand.PlaySound:
                    // PlaySound is sent through CommandInvoker.InvokeNeutral, not InvokeCore. The
                    // scripting flag travels in info.Bool.
                    info.Object = arg0;
                    info.Bool = info.Scripting;
                    CommandInvoker.InvokeNeutral(info, hwnd);
                    break;
                case ScriptingCommand.GetModifierKeys:
                    return ScriptingHelper.ArgIndexFromModifierKeys(Control.ModifierKeys);
                case ScriptingCommand.SetClipboardSelectionPaths:
                case ScriptingCommand.SetClipboardSelectionNames:
                case ScriptingCommand.SetClipboardCurrentPath:
                case ScriptingCommand.SetClipboardCurrentName:
                case ScriptingCommand.SetClipboardSelectionHashes:
                case ScriptingCommand.RefreshIconCache:
                case ScriptingCommand.RefreshFolderSettings:
                case ScriptingCommand.PasteInto:
                    InvokeCore(info);
                    break;
                case ScriptingCommand.GetWindowText:
                case ScriptingCommand.GetCurrentPath:
                    InvokeCore(info);
                    // Read right after InvokeCore, so the value belongs to the command that just
                    // ran.
                    return RemoteObject.ReturnString;
                case ScriptingCommand.DeleteApplicationLauncher:
                case ScriptingCommand.SaveDesktopIconPos:
                case ScriptingCommand.LoadDesktopIconPos:
                case ScriptingCommand.AnalyzeFolder:
                case ScriptingCommand.EditAttributes:
                    info.Str = ScriptingHelper.EnsureArg<string>(arg0);
                    InvokeCore(info);
                    break;
                case ScriptingCommand.Alert:
                    info.Str = ScriptingHelper.ObjectToString(arg0);
                    InvokeCore(info);
                    break;
                case ScriptingCommand.LaunchApplication:
                    info.Str = ScriptingHelper.EnsureArg<string>(arg0);
                    info.TargetView = (TargetView)ScriptingHelper.ParseEnum<ScriptingView>(arg1);
                    InvokeCore(info);
                    break;
                case ScriptingCommand.CreateGroup:
                    // When arg0 counts as null, the command is still sent, but Strs and Str stay
                    // unset.
                    if (!ScriptingHelper.IsArgNull(arg0))
                    {
                        info.Strs = ScriptingHelper.MakeStringArrayFromArg(arg0);
                        info.Str = ScriptingHelper.EnsureArg<string>(arg1);
                    }
                    InvokeCore(info);
                    return RemoteObject.ReturnString;
                case ScriptingCommand.CreateLibrary:
                    {
                        // arg0 can be a collection, which is turned into ID lists, or a single
                        // path. A path is added only when its ShellItem is Available, and the
                        // using block disposes the item. An empty list from either route throws.
                        var idls = ScriptingHelper.ExtractQCollectionToIDLists(arg0);
                        if (idls == null)
                        {
                            string path = ScriptingHelper.EnsureArg<string>(arg0);
                            if (string.IsNullOrWhiteSpace(path))
                                throw new ArgumentException("The first parameter is not valid for the command.");
                            idls = new List<byte[]>();
                            using (var item = new ShellItem(path))
                            {
                                if (item.Available)
                                    idls.Add(item.IDL);
                            }
                        }
                        if (idls.Count == 0)
                            throw new ArgumentException("The first parameter is not valid for the command.");
                        info.IDLs = idls;
                        info.Str = ScriptingHelper.EnsureArg<string>(arg1);
                        info.Bool = ScriptingHelper.EnsureArg<bool>(arg2);
                        InvokeCore(info);
                        return RemoteObject.ReturnString;
                    }
                case ScriptingCommand.DeleteSelectedFiles:
                    info.Bool = ScriptingHelper.EnsureArg<bool>(arg0);
                    InvokeCore(info);
                    break;
                case ScriptingCommand.NewWindow:
                    // NewWindow and BrowseFolderAndOpenNew do not use InvokeCore. Each creates a
                    // Scripting object and returns its result directly, with arg1 parsed as the
                    // view.
                    var scriptObj = new Scripting();
                    return scriptObj.OpenWindow(arg0, ScriptingHelper.ParseEnum<ScriptingView>(arg1));
                case ScriptingCommand.BrowseFolderAndOpenNew:
                    var script = new Scripting();
                    return script.InvokeCommand(ScriptingCommand.BrowseFolderAndOpenNew, arg0, ScriptingHelper.ParseEnum<ScriptingView>(arg1));
                case ScriptingCommand.GetClipboard:
                    InvokeCore(info);
                    return RemoteObject.ReturnString;
                case ScriptingCommand.SetClipboard:
                    // Null becomes an empty string, so the command always receives a string to
                    // set.
                    if (ScriptingHelper.IsArgNull(arg0))
                        arg0 = string.Empty;
                    info.Str = ScriptingHelper.EnsureArg<string>(arg0);
                    InvokeCore(info);
                    break;
                case ScriptingCommand.CreateNewFolder:
                case ScriptingCommand.CreateNewFile:
                    info.Str = ScriptingHelper.EnsureArg<string>(arg0);
                    InvokeCore(info);
                    return RemoteObject.ReturnString;
                case ScriptingCommand.ShowProperties:
                    // Only a string arg0 runs the command. Any other value does nothing and ends
                    // with a null return.
                    var properties = arg0 as string;
                    if (properties != null)
                    {
                        info.Str = properties;
                        InvokeCore(info);
                    }
                    break;
                case ScriptingCommand.DebugGetType:
                    MessageBox.Show(arg0.GetType().ToString());
                    break;
                case ScriptingCommand.Run:
                    {
                        // arg0 can be a collection, of which the first three strings are used, or
                        // a single non-blank string. Strs is always padded to three entries. For
                        // example, the single string "a.exe" gives { "a.exe", null, null }. arg3
                        // gives the target view.
                        var collection = ScriptingHelper.ExtractQCollectionToStrings(arg0);
                        if (collection == null)
                        {
                            var exe = ScriptingHelper.EnsureArg<string>(arg0);
                            if (string.IsNullOrWhiteSpace(exe))
                                throw new ArgumentException("The first parameter is not valid for the command.");
                            collection = new string[] { exe };
                        }
                        else if (collection.Length == 0 || string.IsNullOrEmpty(collection[0]))
                            throw new ArgumentException("The first parameter is not valid for the command.");

                        info.Strs = new[] { collection[0], (collection.Length > 1) ? collection[1] : null, (collection.Length > 2) ? collection[2] : null };
                        info.TargetView = (TargetView)ScriptingHelper.ParseEnum<ScriptingView>(arg3);
                        InvokeCore(info);
                        // The command has to hand back exactly three strings. These go to
                        // AppLauncher.Execute with arg1 as the window style (SHOWNORMAL when
                        // absent) and arg2 as the wait flag, and the launcher's result is
                        // returned.
                        if (RemoteObject.ReturnStringArray != null && RemoteObject.ReturnStringArray.Length == 3)
                        {
                            return AppLauncher.Execute(new MenuItemArguments(RemoteObject.ReturnStringArray[0], RemoteObject.ReturnStringArray[1], RemoteObject.ReturnStringArray[2], 0, MenuGenre.None)
                            {
                                WindowStyle = ScriptingHelper.IsArgNull(arg1) ? Interop.SHOWWINDOW.SHOWNORMAL : ScriptingHelper.ParseEnum<SHOWWINDOW>(arg1, false),
                                WaitOnReturn = ScriptingHelper.EnsureArg<bool>(arg2),
                                Scripting = true
                            }, hwnd);
                        }
                        // Reached when ReturnStringArray is null or does not hold exactly three
                        // items.
                        throw new Exception("Internal error.");
                    }
                case ScriptingCommand.CreateApplicationLauncher:
                    {
                        var strs = ScriptingHelper.ExtractQCollectionToStrings(arg0);
                        // The collection must hold at least two strings. A single string, a
                        // shorter collection or a non-collection argument throws.
                        if (strs != null && strs.Length > 1)
                        {
                            info.Strs = strs;
                            info.Bool = ScriptingHelper.EnsureArg<bool>(arg1);
                            InvokeCore(info);
                            return RemoteObject.ReturnString;
                        }
                        throw new ArgumentException("The parameter is not valid for the command.");
                    }
                case ScriptingCommand.GetApplicationLauncher:
                    info.Str = ScriptingHelper.EnsureArg<string>(arg0);
                    if (string.IsNullOrWhiteSpace(info.Str))
                        throw new ArgumentException("The parameter is not valid for the command.");
                    InvokeCore(info);
                    // The returned array is wrapped as a QCollection for the script.
                    return new Scripting.QCollection(RemoteObject.ReturnStringArray);
                case ScriptingCommand.Export:
                case ScriptingCommand.Import:
                    info.Str = ScriptingHelper.EnsureArg<string>(arg0);
                    // A relative path is made absolute against the process's current directory.
                    // For example, "cfg.ini" with current directory C:\work becomes
                    // C:\work\cfg.ini. Empty or null paths are left unchanged.
                    if (!string.IsNullOrEmpty(info.Str) && !Path.IsPathRooted(info.Str))
                        info.Str = Environment.CurrentDirectory + @"\" + info.Str;
                    // arg1 is parsed as ConfigExportParts and passed as an int.
                    info.Int = (int)ScriptingHelper.ParseEnum<ConfigExportParts>(arg1);
                    InvokeCore(info);
                    break;
                case ScriptingCommand.Option:
                    info.Int = ScriptingHelper.EnsureArg<int>(arg0);
                    InvokeCore(info);
                    break;
                case ScriptingCommand.Rename:
                    info.Strs = new[]
                    {
                        ScriptingHelper.EnsureArg<string>(arg0),
                        ScriptingHelper.EnsureArg<string>(arg1),
                    };
                    // The two names go in Strs. arg2 is parsed as ScriptingFileOperations and
                    // passed as an int.
                    info.Int = (int)ScriptingHelper.ParseEnum<ScriptingFileOperations>(arg2);
                    InvokeCore(info);
                    return RemoteObject.ReturnString;
                case ScriptingCommand.GetSelectionInDesktop:
                    InvokeCore(info);
                    return RemoteObject.ReturnStringArray;
                case ScriptingCommand.SetSelectionInDesktop:
                    info.Strs = ScriptingHelper.EnsureArg<string[]>(arg0);
                    InvokeCore(info);
                    return null;


                case ScriptingCommand.GetDataInternal:
                    info.Int = ScriptingHelper.EnsureArg<int>(arg0);
                    InvokeCore(info);
                    // ReturnBoolean signals that data exists. The tuple pairs the type code in
                    // ReturnInt32 with the raw payload, and GetData consumes it.
                    return (RemoteObject.ReturnBoolean) ?
                        Tuple.Create(RemoteObject.ReturnInt32, RemoteObject.ReturnObject) : null;
                case ScriptingCommand.GetData:
                    // Calls InvokeInternal again on the GetDataInternal case with the same args,
                    // then deserializes the payload using the type code as a SlotDataType. It
                    // returns null when there is no data, the payload is null, or deserialization
                    // fails.
                    var data = InvokeInternal(new CommandInfoBase(BarCommand.GetDataInternal, hwnd, ScriptingCommand.GetDataInternal),
                        hwnd, args) as Tuple<int, object>;
                    if (data != null && data.Item2 != null)
                    {
                        object ret;
                        if (ScriptingHelper.TryDeserializeData(data.Item2, (SlotDataType)data.Item1, out ret))
                            return ret;
                    }
                    return null;

                case ScriptingCommand.SetDataInternal:
                    info.Object = arg0;
                    // Ints holds the values from arg1 and arg2. SetData fills these with the slot
                    // from its own arg1 and the serialized type code.
                    info.Ints = new[] { ScriptingHelper.EnsureArg<int>(arg1), ScriptingHelper.EnsureArg<int>(arg2) };
                    InvokeCore(info);
                    return RemoteObject.ReturnBoolean;
                case ScriptingCommand.SetData:
                    SlotDataType type;
                    object ret2;
                    // Serializes arg0 into a type code and payload, then calls InvokeInternal
                    // again on SetDataInternal with { payload, arg1, type }. The (bool) cast
                    // depends on that case returning ReturnBoolean.
                    if (!ScriptingHelper.TrySerializeData(arg0, out type, out ret2))
                        throw new ArgumentException("The parameter is not valid for the command.");
                    return (bool)InvokeInternal(new CommandInfoBase(BarCommand.SetDataInternal, hwnd, ScriptingCommand.SetDataInternal),
                        hwnd, new [] { ret2, ScriptingHelper.EnsureArg<int>(arg1), (int)type });
                case ScriptingCommand.SetReturn:
                    // Reuses the type and ret2 variables declared in the SetData case, because all
                    // switch sections share one scope. Ints carries arg1 and the type code, and
                    // Object carries the payload.
                    if (!ScriptingHelper.TrySerializeData(arg0, out type, out ret2))
                        throw new ArgumentException("The parameter is not valid for the command.");
                    info.Object = ret2;
                    info.Ints = new[] { ScriptingHelper.EnsureArg<int>(arg1), (int)type };
                    InvokeCore(info);
                    break;

                case ScriptingCommand.MessageBox:
                    info.Str = ScriptingHelper.EnsureArg<string>(arg0);
                    // The button and icon enums are sent as ints. ReturnInt32 carries the
                    // command's result back to the script.
                    info.Ints = new[]
                    {
                        (int)ScriptingHelper.ParseEnum<MessageBoxButtons>(arg1),
                        (int)ScriptingHelper.ParseEnum<MessageBoxIcon>(arg2)
                    };
                    InvokeCore(info);
                    return RemoteObject.ReturnInt32;
                case ScriptingCommand.InputBox:
                    info.Str = ScriptingHelper.EnsureArg<string>(arg0);
                    // arg0 goes both in Str and as the first element of Strs, with arg1 as the
                    // second element. arg2 is the flag.
                    info.Strs = new[] { info.Str, ScriptingHelper.EnsureArg<string>(arg1) };
                    info.Bool = ScriptingHelper.EnsureArg<bool>(arg2);
                    InvokeCore(info);
                    return RemoteObject.ReturnString;

                case ScriptingCommand.SetHiddenFileVisible:
                    // The second element is the same code that the matching Is...Visible command
                    // sends as info.Int: 1 for hidden files, 3 for super-hidden. The first element
                    // is that code when arg0 is true and 0 when it is false.
                    info.Ints = new[] { ScriptingHelper.EnsureArg<bool>(arg0) ? 1 : 0, 1 };
                    InvokeCore(info);
                    break;
                case ScriptingCommand.SetSuperHiddenFileVisible:
                    info.Ints = new[] { ScriptingHelper.EnsureArg<bool>(arg0) ? 3 : 0, 3 };
                    InvokeCore(info);
                    break;
                case ScriptingCommand.IsHiddenFileVisible:
                    info.Int = 1;
                    InvokeCore(info);
                    return RemoteObject.ReturnBoolean;
                case ScriptingCommand.IsSuperHiddenFileVisible:
                    info.Int = 3;
                    InvokeCore(info);
                    return RemoteObject.ReturnBoolean;

                case ScriptingCommand.Sort:
                    info.Str = ScriptingHelper.EnsureArg<string>(arg0);
                    // Str takes arg0 and Int takes arg1. GetSort and GetSortDirection read back by
                    // view.
                    info.Int = ScriptingHelper.EnsureArg<int>(arg1);
                    InvokeCore(info);
                    break;
                case ScriptingCommand.GetSort:
                    info.Int = ScriptingHelper.EnsureArg<int>(arg0);
                    info.TargetView = (TargetView)ScriptingHelper.ParseEnum<ScriptingView>(arg1);
                    InvokeCore(info);
                    return RemoteObject.ReturnString;
                case ScriptingCommand.GetSortDirection:
                    info.TargetView = (TargetView)ScriptingHelper.ParseEnum<ScriptingView>(arg0);
                    InvokeCore(info);
                    return RemoteObject.ReturnInt32;

                case ScriptingCommand.DeleteMRU:
                    // arg0 is parsed as ShellMRU and passed as an int.
                    info.Int = (int)ScriptingHelper.ParseEnum<ShellMRU>(arg0);
                    InvokeCore(info);
                    break;

                case ScriptingCommand.GetEventData:
                    info.Int = ScriptingHelper.EnsureArg<int>(arg0);
                    InvokeCore(info);
                    // The same logic as GetData, done inline. When ReturnBoolean is set, the
                    // payload is deserialized with its type code. Otherwise the result is null, as
                    // it is when deserialization fails.
                    if (RemoteObject.ReturnBoolean)
                    {
                        var data2 = Tuple.Create(RemoteObject.ReturnInt32, RemoteObject.ReturnObject);
                        if (data2.Item2 != null)
                        {
                            object ret;
                            if (ScriptingHelper.TryDeserializeData(data2.Item2, (SlotDataType)data2.Item1, out ret))
                                return ret;
                        }
                    }
                    return null;
                    
                case ScriptingCommand.GetEventSource:
                case ScriptingCommand.GetEventKeyState:
                case ScriptingCommand.GetEventTargetView:
                    // These three event queries share the slot-index argument and the int result.
                    info.Int = ScriptingHelper.EnsureArg<int>(arg0);
                    InvokeCore(info);
                    return RemoteObject.ReturnInt32;
                case ScriptingCommand.GetEventSourceStr:
                    info.Int = ScriptingHelper.EnsureArg<int>(arg0);
                    InvokeCore(info);
                    return RemoteObject.ReturnString;

                case ScriptingCommand.OpenFileDialog:
                    // Strs holds arg0, arg2 and arg1 in that order, so the second and third
                    // arguments are swapped on their way to the callee. With the Multiple flag the
                    // result is a QCollection, or null when there is no array; without it the
                    // result is a single string.
                    info.Int = (int)ScriptingHelper.ParseEnum<ScriptingDialogOptions>(arg3);
                    info.Strs = new[] { ScriptingHelper.EnsureArg<string>(arg0), ScriptingHelper.EnsureArg<string>(arg2), ScriptingHelper.EnsureArg<string>(arg1) };
                    InvokeCore(info);
                    if ((info.Int & (int)ScriptingDialogOptions.Multiple) == 0)
                        return RemoteObject.ReturnString;
                    else
                        return (RemoteObject.ReturnStringArray != null) ?
                            new Scripting.QCollection(RemoteObject.ReturnStringArray) : null;
                case ScriptingCommand.SaveFileDialog:
                    info.Int = (int)ScriptingHelper.ParseEnum<ScriptingDialogOptions>(arg3);
                    // Uses the same argument layout and swap as OpenFileDialog, but always returns
                    // one string.
                    info.Strs = new[] { ScriptingHelper.EnsureArg<string>(arg0), ScriptingHelper.EnsureArg<string>(arg2), ScriptingHelper.EnsureArg<string>(arg1) };
                    InvokeCore(info);
                    return RemoteObject.ReturnString;
                case ScriptingCommand.FolderBrowserDialog:
                    // The options come from arg2, and the two strings from arg0 and arg1 keep
                    // their order.
                    info.Int = (int)ScriptingHelper.ParseEnum<ScriptingDialogOptions>(arg2);
                    info.Strs = new[] { ScriptingHelper.EnsureArg<string>(arg0), ScriptingHelper.EnsureArg<string>(arg1) };
                    InvokeCore(info);
                    return RemoteObject.ReturnString;

                case ScriptingCommand.ComputeFileHash:
                case ScriptingCommand.CopyFile:
                case ScriptingCommand.MoveFile:
                case ScriptingCommand.DeleteFile:
                case ScriptingCommand.PasteToFolder:
                case ScriptingCommand.WriteText:
                case ScriptingCommand.EmptyRecycleBin:
                case ScriptingCommand.RenameMultiple:
                case ScriptingCommand.GetVersion:
                case ScriptingCommand.GetPluginLibVersion:
                case ScriptingCommand.GetSystemDpi:
                    // These commands skip InvokeCore. Up to eight arguments go to
                    // ScriptingCommandInvokerProxy, and its return value is passed straight back.
                    return ScriptingCommandInvokerProxy.Invoke(info, arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7);

                case ScriptingCommand.GetCommandName:
                    // Returns the enum name that matches arg0. If parsing throws, the exception is
                    // swallowed and the case returns null.
                    try
                    {
                        var cmd = ScriptingHelper.ParseEnum<ScriptingCommand>(arg0, false);
                        return cmd.ToString();
                    }
                    catch { }
                    break;

                    
                case ScriptingCommand.ClearPreviewCache:
                    InvokeCore(info);
                    return null;
                case ScriptingCommand.CreateSymbolicLink:
                    {
                        string targetName = ScriptingHelper.EnsureArg<string>(arg0);
                        string linkName = ScriptingHelper.EnsureArg<string>(arg1);
                        // The link type falls back to SymbolicLink when arg2 is absent. The link
                        // is created directly through Link.Create, without InvokeCore.
                        var linkType = ScriptingHelper.ParseEnum<LinkType>(arg2, LinkType.SymbolicLink);
                        Link.Create(targetName, linkName, linkType);
                        return null;
                    }
            }

            // Cases that break, and any command with no case, end here with null.
            return null;
        }
		#region Translator Modules
        /// <summary>
        /// Builds an array of the same length for plugins. A TabWrapper becomes its ID. An IntPtr
        /// becomes the Scripting.Window of its explorer manager, or stays null when there is none.
        /// A string is kept as it is. Any other enumerable becomes a QCollection of strings, and
        /// all other values are copied unchanged. Null entries stay null.
        /// </summary>
        public static object[] TranslatePluginArgs(object[] args)
        {
            if(args == null)
                return null;
            object[] ret = new object[args.Length];

            for(int i = 0; i < args.Length; i++)
            {
                if(args[i] != null)
                {
                    var w = args[i] as TabBarBase.TabWrapper;
                    if(w != null)
                    {
                        ret[i] = w.ID;
                        continue;
                    }
                    if(args[i] is IntPtr)
                    {
                        IntPtr em = InstanceManager.ExplorerManagerFromExplorer((IntPtr)args[i]);
                        if(em != IntPtr.Zero)
                        {
                            ret[i] = Scripting.Window.Instance(em);
                        }
                        continue;
                    }

                    // This check has to come before the IEnumerable test, because a string is
                    // enumerable and would otherwise become a collection of its characters.
                    if(args[i] is string)
                    {
                        ret[i] = args[i];
                        continue;
                    }

                    var e2 = args[i] as System.Collections.IEnumerable;
                    if(e2 != null)
                    {
                        var strs = new List<string>();
                        foreach(var s in e2)
                            strs.Add((s != null) ? s.ToString() : "null");
                        ret[i] = new Scripting.QCollection(strs);
                        continue;
                    }

                    ret[i] = args[i];
                }
            }
            return ret;
        }

        /// <summary>
        /// Reverses TranslatePluginArgs for return values. A Tab becomes a TabWrapper and a
        /// TabCollection a list of them; both need em with an available tab bar, otherwise the
        /// result is null. Windows become their handles. Anything else is returned unchanged.
        /// </summary>
        public static object TranslateScriptingReturn(object ret, ExplorerManager em = null)
        {
            {
                var tab = ret as Scripting.Tab;
                if(tab != null)
                {
                    return (em != null && em.Toolbars.IsTabBarAvailable)
                        ? TabWrapper.CreateTabWrapper(tab.ID, em.Toolbars.TabBar) : null;
                }
            }

            {
                var window = ret as Scripting.Window;
                if(window != null)
                {
                    return window.Handle;
                }
            }

            {
                var tabs = ret as Scripting.TabCollection;
                if(tabs != null)
                {
                    return (em != null && em.Toolbars.IsTabBarAvailable)
                        ? tabs.InnerCollection.OfType<Scripting.Tab>().Select(t =>
                            TabWrapper.CreateTabWrapper(t.ID, em.Toolbars.TabBar)).ToList()
                        : null;
                }
            }

            {
                var windows = ret as Scripting.WindowCollection;
                if(windows != null)
                {
                    return windows.InnerCollection.OfType<Scripting.Window>().Select(w =>
                        w.Handle).ToList();
                }
            }

            return ret;
        }
        #endregion
        #region Utilities
        /// <summary>
        /// A Scripting.Tab gives its ID. An argument that IsArgNullOrEmpty accepts, such as null,
        /// gives -1. Any other value must convert to int through EnsureArg.
        /// </summary>
        protected static int makeIDFromArg(object arg)
        {
            return (arg is Scripting.Tab) ? ((Scripting.Tab)arg).ID :
                (ScriptingHelper.IsArgNullOrEmpty(arg) ? -1 : ScriptingHelper.EnsureArg<int>(arg));
        }
        #endregion
    }

    /// <summary>
    /// Runs every InvokeCore request as a desktop command through RemoteObject.
    /// </summary>
    internal sealed class DesktopCommandTranslator : DefaultCommandTranslator
    {
        public DesktopCommandTranslator(ScriptingObject scriptingObject, CommandSite site)
            : base(scriptingObject, site)
        { }

        protected override void InvokeCore(CommandInfoBase info)
        {
            // Handled is set before the call. If the call fails and ExceptionString is set, that
            // message is thrown as an Exception. A failure with no ExceptionString returns
            // silently, and the Return* values are then read as they stand.
            info.Handled = true;
            if (!RemoteObject.InvokeDesktopCommand(info))
            {
                if (RemoteObject.ExceptionString != null)
                    throw new Exception(RemoteObject.ExceptionString);
            }
        }
    }
}
