/*
 * A COM shell icon handler for files with this class's Extension. The shell first calls Initialize
 * with the item, which records its path. Then GetIconLocation reads the IconResource element from
 * the file's XML and returns an expanded icon path and index. Extract always returns S_FALSE,
 * leaving the shell to extract the icon from that location itself. Register and Unregister add and
 * remove the registry entries that map the extension to a file type whose IconHandler is this
 * class's GUID.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;
using System.Xml.Linq;
using PritaNix.Interop;

namespace PritaNix {
    [ComVisible(true)]
    [Guid("61F5361B-3010-405D-8D5B-C9C34E69FFA4")]
    public sealed class CommandButtonFile : IInitializeWithItem, IExtractIconUnsafe {
        internal const string Extension = ".EvbeTecCommand";
        private string path;
        private string pathIcon;
        private int iconIndex;

        /// <summary>
        /// Any failure ends in the same result: null path, index -1 and false. This covers an
        /// unavailable file, an exception while loading the XML, and a missing CommandButton or
        /// IconResource element.
        /// </summary>
        private static bool readIconPathAndIndex(string path, out string pathIcon, out int index) {
            try {
                // The ShellItem is built only to check Available before the file is opened.
                using(var si = new ShellItem(path, IntPtr.Zero, ResolveOption.Silent, 200)) {
                    if(si.Available) {
                        using(var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                            var xroot = XElement.Load(fs);
                            if(xroot != null) {
                                var xel = xroot.Element("CommandButton");
                                if(xel != null) {
                                    var _xel = xel.Element("IconResource");
                                    if(_xel != null) {
                                        return Graphic.TryParseIconResourceToPathIndex(_xel.Value, out pathIcon, out index);
                                    }
                                }
                            }
                        }
                    }
                }
            } catch { }
            pathIcon = null;
            index = -1;
            return false;
        }

        internal static void InitializeUser() { }

        /// <summary>
        /// Only the path is kept, for later GetIconLocation calls, and grfMode is not used.
        /// </summary>
        public int Initialize(object psi, int grfMode) {
            using(var si = new ShellItem(psi as IShellItem, false)) {
                path = si.Path;
            }
            return (int)HRESULT.S_OK;
        }

        /// <summary>
        /// The file is reread on every call, and environment variables in the icon path are
        /// expanded before it is copied into the shell's buffer of cchMax characters.
        /// </summary>
        public unsafe int GetIconLocation(int uFlags, char* pszIconFile, int cchMax, out int piIndex, out int pwFlags) {
            if(readIconPathAndIndex(path, out pathIcon, out iconIndex)) {
                UnsafeMethods.CopyStringToBuffer(pszIconFile, cchMax, PathString.ExpandEnvironmentVariables(pathIcon));
                piIndex = iconIndex;
                pwFlags = 0;
                return (int)HRESULT.S_OK;
            }
            // S_FALSE with index -1 reports that this handler supplies no icon location.
            piIndex = -1;
            pwFlags = 0;
            return (int)HRESULT.S_FALSE;
        }

        public unsafe int Extract(string pszFile, int nIconIndex, IntPtr* phiconLarge, IntPtr* phiconSmall, uint nIconSize) {
            return (int)HRESULT.S_FALSE;
        }

        [ComRegisterFunction]
        static void Register(Type t) {
            // The "B" format gives the braced GUID string used as the IconHandler value.
            string guid = t.GUID.ToString("B");
            using(RegistryKey key = Registry.ClassesRoot.CreateSubKey(Extension)) {
                key.SetValue(string.Empty, "PritaNix.CommandButtonFile");
                key.SetValue("PerceivedType", "text");
            }
            using(RegistryKey key = Registry.ClassesRoot.CreateSubKey("PritaNix.CommandButtonFile")) {
                // The type's display name is chosen by QEnvironment.IsJapanese.
                key.SetValue(string.Empty, QEnvironment.IsJapanese ? "EvbeTec コマンドボタンファイル" : "EvbeTec Command button file");
                key.SetValue("NoOpen", string.Empty);
                using(RegistryKey cmkey = key.CreateSubKey("shellex")) {
                    using(RegistryKey ikey = cmkey.CreateSubKey("IconHandler")) {
                        ikey.SetValue(string.Empty, guid);
                    }
                }
            }
        }

        [ComUnregisterFunction]
        static void Unregister(Type t) {
            string guid = t.GUID.ToString("B");
            // Each deletion has its own try block, so a missing or inaccessible key does not stop
            // the remaining removals.
            try {
                using(RegistryKey key = Registry.ClassesRoot.OpenSubKey("CLSID", true)) {
                    key.DeleteSubKeyTree(guid, false);
                }
            } catch { }
            try {
                Registry.ClassesRoot.DeleteSubKeyTree(Extension, false);
            } catch { }
            try {
                Registry.ClassesRoot.DeleteSubKeyTree("PritaNix.CommandButtonFile", false);
            } catch { }
        }
    }
}
