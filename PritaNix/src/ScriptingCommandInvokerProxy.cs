/*
 * Turns a file, dialog or system scripting command into the fields of a CommandInfoBase and runs
 * it through CommandInvoker.InvokeNeutral, then reads the Return* fields that the call leaves on
 * the same info object. A few commands skip the neutral invoker and answer directly:
 * ComputeFileHash hashes through QHash, EmptyRecycleBin calls the shell, GetSystemDpi queries a
 * window whose handle is read from the registry, and the two version commands read the version
 * locally. Missing required arguments throw when the call comes from a script. From any other
 * caller they show a message box and return null.
 */
using System;
using System.Media;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;
using static PritaNix.Scripting;

namespace PritaNix {
	internal static class ScriptingCommandInvokerProxy {
		/// <summary>
		/// Only the arguments a command uses are read, and the rest are ignored. A command not in
		/// the switch, or a branch that ends in break, returns null.
		/// </summary>
		public static object Invoke(CommandInfoBase info, object arg1, object arg2,
			object arg3, object arg4, object arg5, object arg6, object arg7, object arg8) {
			ScriptingCommand command = info.ScriptingCommand;
			switch(command) {
				case ScriptingCommand.CopyFile:
				case ScriptingCommand.MoveFile:
					// CopyFile and MoveFile need both a source and a destination. The other file
					// commands jump here with goto so that they share this null handling.
					if(arg1 == null || arg2 == null) {
						if(info.Scripting) {
							throw new ArgumentNullException();
						}
						alertArgNull(info.Hwnd);
						return null;
					}
					info.Strs = ScriptingHelper.MakeStringArrayFromArg(arg1);
					info.Str = arg2.ToString();
					// Int picks the operation for the shared file handler: 0 is copy, 1 is move, 2
					// is delete (DeleteFile) and 3 is paste (PasteToFolder).
					info.Int = (info.ScriptingCommand == ScriptingCommand.MoveFile) ? 1 : 0;
					info.Ints = new int[] {
						(int)ScriptingHelper.ParseEnum<FileOperationOptions>(arg3, true)
					};
					CommandInvoker.InvokeNeutral(info, info.Hwnd);
					break;
				case ScriptingCommand.DeleteFile:
					if(arg1 == null) {
						// arg1 is null here, so the CopyFile branch's check always hits and either
						// throws or alerts.
						goto case ScriptingCommand.CopyFile;
					}
					info.Strs = ScriptingHelper.MakeStringArrayFromArg(arg1);
					FileOperationOptions options = FileOperationOptions.Normal;
					// Two calling styles are accepted. If either arg2 or arg3 is a bool, both are
					// read as flags: (paths, true, false) gives Normal | Nuke. Otherwise arg2 is
					// parsed as a FileOperationOptions value.
					if(arg2 is bool || arg3 is bool) {
						if(ScriptingHelper.EnsureArg<bool>(arg2)) {
							options |= FileOperationOptions.Nuke;
						}
						if(ScriptingHelper.EnsureArg<bool>(arg3)) {
							options |= FileOperationOptions.Silent;
						}
					} else {
						options = ScriptingHelper.ParseEnum<FileOperationOptions>(arg2, true);
					}
					info.Ints = new int[] {
						(int)options
					};
					info.Int = 2;
					CommandInvoker.InvokeNeutral(info, info.Hwnd);
					break;
				case ScriptingCommand.PasteToFolder:
					if(arg1 == null) {
						goto case ScriptingCommand.CopyFile;
					}
					info.Str = arg1.ToString();
					info.Int = 3;
					CommandInvoker.InvokeNeutral(info, info.Hwnd);
					break;
				case ScriptingCommand.WriteText:
					if(arg1 == null || arg2 == null) {
						// Both the file path and the text are required. The null case reuses the
						// CopyFile branch's handling.
						goto case ScriptingCommand.CopyFile;
					}
					info.Strs = new string[] {
						arg1.ToString(),
						arg2.ToString(),
					};
					info.Ints = new int[] {
						(int)ScriptingHelper.ParseEnum<ScriptingTextFileModes>(arg3, true),
						ScriptingHelper.EnsureArg<int>(arg4),
					};
					CommandInvoker.InvokeNeutral(info, info.Hwnd);
					break;
				case ScriptingCommand.ComputeFileHash:
					string path = ScriptingHelper.EnsureArg<string>(arg1);
					if(!string.IsNullOrEmpty(path)) {
						// The hash is computed synchronously and returned directly. A null or
						// empty path falls through to break and yields null.
						return QHash.GetForPathSync(path, ScriptingHelper.EnsureArg<int>(arg2));
					}
					break;
				case ScriptingCommand.EmptyRecycleBin:
					PInvoke.SHEmptyRecycleBin(info.Hwnd, null, 0);
					break;
				case ScriptingCommand.OpenFileDialog:
					info.Int = (int)ScriptingHelper.ParseEnum<ScriptingDialogOptions>(arg4, true);
					// The strings are packed as arg1, arg3, arg2, so the second and third script
					// arguments swap places in Strs. The same order is used for SaveFileDialog.
					info.Strs = new string[] {
						ScriptingHelper.EnsureArg<string>(arg1),
						ScriptingHelper.EnsureArg<string>(arg3),
						ScriptingHelper.EnsureArg<string>(arg2)
					};
					CommandInvoker.InvokeNeutral(info, info.Hwnd);
					// Bit 0 of info.Int, read after the call, chooses the return shape. When it is
					// clear, a single path string is returned. When it is set, the path array is
					// wrapped in a QCollection, or null is returned if there is none.
					if((info.Int & 1) == 0) {
						return info.ReturnString;
					}
					if(info.ReturnStringArray == null) {
						return null;
					}
					return new QCollection(info.ReturnStringArray);
				case ScriptingCommand.SaveFileDialog:
					info.Int = (int)ScriptingHelper.ParseEnum<ScriptingDialogOptions>(arg4, true);
					info.Strs = new string[] {
						ScriptingHelper.EnsureArg<string>(arg1),
						ScriptingHelper.EnsureArg<string>(arg3),
						ScriptingHelper.EnsureArg<string>(arg2)
					};
					CommandInvoker.InvokeNeutral(info, info.Hwnd);
					return info.ReturnString;
				case ScriptingCommand.FolderBrowserDialog:
					info.Int = (int)ScriptingHelper.ParseEnum<ScriptingDialogOptions>(arg3, true);
					info.Strs = new string[] {
						ScriptingHelper.EnsureArg<string>(arg1),
						ScriptingHelper.EnsureArg<string>(arg2)
					};
					CommandInvoker.InvokeNeutral(info, info.Hwnd);
					return info.ReturnString;
				case ScriptingCommand.RenameMultiple:
					info.Strs = ScriptingHelper.MakeStringArrayFromArg(arg1);
					info.Object = ScriptingHelper.MakeStringArrayFromArg(arg2);
					info.Int = (int)ScriptingHelper.ParseEnum<ScriptingFileOperations>(arg3, true);
					CommandInvoker.InvokeNeutral(info, info.Hwnd);
					// RenameMultiple passes the old names in Strs and the new names in Object.
					return info.ReturnBoolean;
				case ScriptingCommand.GetSystemDpi:
					// Each step can fail quietly: no user root key or a zero stored handle makes
					// the command return null. Otherwise the message result is cast to int and
					// returned.
					using(RegistryKey root = RegistryUtil.OpenUserRoot(false)) {
						if(root != null) {
							IntPtr listenerWndPtr = RegistryUtil.ReadPtr("MessageListenerWindow", root);
							if(listenerWndPtr != IntPtr.Zero) {
								return (int)PInvoke.SendMessage(listenerWndPtr, 0x8023, IntPtr.Zero, IntPtr.Zero);
							}
						}
					}
					break;
				case ScriptingCommand.GetVersion:
					return QEnvironment.CurrentVersion.Major;
				case ScriptingCommand.GetPluginLibVersion:
					// Returns the file version string of the assembly that defines IPluginClient,
					// or null if that attribute is absent.
					Assembly asm = Assembly.GetAssembly(typeof(QTPlugin.IPluginClient));
					if(asm != null) {
						object[] attribs = asm.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
						if(attribs != null && attribs.Length > 0) {
							return ((AssemblyFileVersionAttribute)attribs[0]).Version;
						}
					}
					break;
				case ScriptingCommand.CreateGroup:
					info.Strs = ScriptingHelper.MakeStringArrayFromArg(arg1);
					info.Str = ScriptingHelper.EnsureArg<string>(arg2);
					CommandInvoker.InvokeNeutral(info, info.Hwnd);
					return info.ReturnString;
				case ScriptingCommand.CreateApplicationLauncher:
					info.Strs = ScriptingHelper.MakeStringArrayFromArg(arg1);
					info.Bool = ScriptingHelper.EnsureArg<bool>(arg2);
					CommandInvoker.InvokeNeutral(info, info.Hwnd);
					return info.ReturnString;
			}
			return null;
		}

		/// <summary>
		/// Used only on the non-script path, where a missing argument is reported in a modal
		/// message box instead of an exception.
		/// </summary>
		private static void alertArgNull(IntPtr hwnd) {
			MessageForm.Show(hwnd, "Argument(s) null.", "EvbeTec",
				MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}
}
