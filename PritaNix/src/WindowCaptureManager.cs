/*
 * Keeps the user's list of folders excluded from window capture as native pidls, loaded from the
 * per-user NoCapturing registry key and rewritten by Save. Initialize builds the array once, or
 * again when fRefresh is set, freeing the old pidls first. IsExcluded loads the list on demand and
 * tests an item against each entry through the desktop folder. Initialize, Save and that test all
 * lock syncObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using PritaNix.Interop;
using System.Runtime.InteropServices;
using System.IO;

namespace PritaNix {
    internal static class WindowCaptureManager {
        private static bool fInitialized;
        private static IntPtr[] excludedPidls;

        public static void Initialize(bool fRefresh = false) {
            lock(syncObject) {
                // Runs when the list has not been loaded or a refresh is asked for. fInitialized
                // is set first, so a missing key still counts as loaded.
                if(!fInitialized | fRefresh) {
                    fInitialized = true;
                    if(excludedPidls != null) {
                        QExtensionMethods.FreePidls(excludedPidls);
                        excludedPidls = null;
                    }
                    // If the key is missing, excludedPidls stays null after the old array is
                    // freed. IsExcluded treats null as no exclusions.
                    using(RegistryKey root = RegistryUtil.OpenUserRoot("NoCapturing", false, false)) {
                        if(root != null) {
                            var idls = new List<IntPtr>();
                            foreach(string name in root.GetValueNames()) {
                                // We don't know what kind of data will exist, check it
                                var idl = root.GetValue(name) as byte[];
                                // Prevent create a wrong pidl, for example, create a 
                                // pidl reference to CSIDL_DESKTOP from a zero-sized idl
                                if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
                                    IntPtr p = ShellMethods.CreateIDL(idl);
                                    if(p != IntPtr.Zero) {
                                        idls.Add(p);
                                    }
                                }
                            }
                            excludedPidls = idls.ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes all values, then writes one value per entry named by its index, so three entries
        /// become "0", "1" and "2". Empty entries are still written to the registry but left out of
        /// the in-memory array.
        /// </summary>
        public static void Save(IList<byte[]> idls) {
            lock(syncObject) {
                using(RegistryKey root = RegistryUtil.CreateUserRoot("NoCapturing")) {
                    QExtensionMethods.DeleteAllValues(root);
                    for(int i = 0; i < idls.Count; i++) {
                        root.SetValue(i.ToString(), idls[i]);
                    }
                }
                excludedPidls = idls.Where(idl => !ShellMethods.IsIDLNullOrEmpty(idl))
                                    .Select(idl => ShellMethods.CreateIDL(idl)).ToArray();
            }
        }

        public static bool IsExcluded(ShellItem si) {
            // An unavailable item is never excluded.
            if(si.Available) {
                // Debug enabler
                try {
                    using(RegistryKey debag = RegistryUtil.OpenUserRoot(false)) {
                        // A nonzero NoCaptureCheck value turns off every exclusion, including the
                        // control panel rule below.
                        if(debag != null && RegistryUtil.GetValueSafe(debag, "NoCaptureCheck", 0) != 0) {
                            return false;
                        }
                    }
                }
                catch { }
                if(QEnvironment.IsWindows10AndLater) {
                    // Control panel items are always excluded
                    if(si.HasPath && PathString.IsUnderControlPanel(si.Path)) {
                        return true;
                    }
                }
                lock(syncObject) {
                    // Any failure while loading or comparing is swallowed, and the item is then
                    // reported as not excluded.
                    try {
                        if(!fInitialized) {
                            Initialize();
                        }
                        IShellFolder fld = null;
                        try {
                            PInvoke.SHGetDesktopFolder(out fld);
                            if(fld != null && excludedPidls != null) {
                                foreach(IntPtr p in excludedPidls) {
                                    // The test asks the desktop folder's CompareIDs to match each
                                    // stored pidl against the item.
                                    if(ShellMethods.CompareIDs(p, (IntPtr)si, fld)) {
                                        return true;
                                    }
                                }
                            }
                        }
                        finally {
                            if(fld != null) {
                                Marshal.ReleaseComObject(fld);
                            }
                        }
                    }
                    catch(Exception) {}
                }
            }
            return false;
        }

        private static object syncObject = new object();
        /// <summary>
        /// Returns the loaded pidls, or an empty sequence when none are loaded. These are the same
        /// pointers that a later Initialize with fRefresh frees.
        /// </summary>
        public static IEnumerable<IntPtr> Items {
            get { return excludedPidls ?? Enumerable.Empty<IntPtr>(); }
        }
    }
}
