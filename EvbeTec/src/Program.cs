/*
 * Starts a Windows Forms tool in one of three modes chosen by the first command-line argument. For
 * modes 1 and 2 it first looks for another instance to bring forward instead of opening a second
 * window. Program.Main sets CurrentMode and searches for another process running the same
 * executable whose main window answers WM_APP with that same mode number. If one is found in mode
 * 1 or 2, Main restores and focuses it and exits. Otherwise it checks the registry for .NET 4.0
 * Full, loads Config from the current user's registry, runs the form for the mode, and saves
 * Config once that form closes.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;

namespace EvbeTec {
    static class Program {
        /// <summary>
        /// WM_APP is the first message number Windows reserves for application-defined messages;
        /// here it asks another instance's main window which mode it is running in.
        /// </summary>
        public const int WM_APP = 0x8000;
        /// <summary>
        /// 0 runs the editor (no argument or an unrecognised one), 1 runs the language file browser
        /// ("/l") and 2 runs the image browser ("/i"); GetRunningProcess compares against this, so
        /// it must be set first.
        /// </summary>
        static public int CurrentMode;
        /// <summary>
        /// Null when Config.Initialize hit an exception.
        /// </summary>
        static public Config config;

        [STAThread]
        static void Main(string[] args)
        {
            // Only the first argument is looked at, and it is matched case-insensitively, so "/L"
            // and "/l" both select mode 1.
            if(args != null && args.Length > 0) {
                if(String.Equals(args[0], "/l", StringComparison.OrdinalIgnoreCase)) {
                    CurrentMode = 1;
                } else if(String.Equals(args[0], "/i", StringComparison.OrdinalIgnoreCase)) {
                    CurrentMode = 2;
                }
            }
            Process current = GetRunningProcess();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault (false);
            // In mode 0 a found process is not activated and a new editor starts anyway.
            if(current != null) {
                if(CurrentMode == 1) {
                    ActivateMainWindow(current);
                    return;
                }
                if(CurrentMode == 2) {
                    ActivateMainWindow(current);
                    return;
                }
            }
            // Check for framework.
            if (!ValidateEnvironment()) {
                MessageBox.Show("This application requires .NET Framework 4.0 Full.");
            }
            // Read settings
            config = Config.Initialize();
            // Application.Run blocks until the form closes, which is why config.Save runs after
            // it.
            if(CurrentMode == 1) {
                Application.Run(new LanguageFileBrowser(true));
            } else if(CurrentMode == 2) {
                Application.Run(new ImageBrowser());
            } else {
                // Run application
                Application.Run(new LanguageFileEditor());
            }
            // Save settings
            config.Save();
        }
        /// <summary>
        /// Returns another process of the same name and executable path whose main window reports
        /// the current mode, or null if there is none.
        /// </summary>
        static private Process GetRunningProcess()
        {
            Process current = Process.GetCurrentProcess();
            int currentid = current.Id;
            foreach(Process p in Process.GetProcessesByName(current.ProcessName)) {
                if(p.Id!=currentid) {
                    string modulePath;
                    try {
                        // Reading MainModule throws Win32Exception when the process's module can't
                        // be read; such processes are skipped.
                        modulePath = p.MainModule.FileName;
                    } catch(System.ComponentModel.Win32Exception) {
                        continue;
                    }
                    // Slashes are turned into backslashes so the assembly location matches the
                    // module path's form; the comparison ignores case, as Windows paths do.
                    if(String.Equals(Assembly.GetExecutingAssembly().Location.Replace("/", "\\"),
                                     modulePath, StringComparison.OrdinalIgnoreCase)) {
                        // SendMessage waits until the other window handles the message. For
                        // example, when started with "/i", a copy whose window returns 2 is chosen
                        // and one returning 1 is skipped.
                        if(CurrentMode == (int)PInvoke.SendMessage(p.MainWindowHandle, WM_APP, IntPtr.Zero, IntPtr.Zero)) {
                            return p;
                        }
                    }
                }
            }
            return null;
        }

        static void ActivateMainWindow(Process p) {
            // Restoring first brings back a minimized window before it is moved to the foreground.
            PInvoke.ShowWindow(p.MainWindowHandle, SHOWWINDOW.RESTORE);
            PInvoke.SetForegroundWindow(p.MainWindowHandle);
        }

        /// <summary>
        /// Returns true when v4\Full has a Version and Install is 1, when v4 is absent but
        /// v4.0\Full has Install 1, when neither v4 nor v4.0 exists, or when any exception occurs.
        /// It returns false when the NDP key is missing or the expected Full values are absent.
        /// </summary>
        static bool ValidateEnvironment() {
            try {
                using(RegistryKey nfkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP")) {
                    if(nfkey != null) {
                        using(RegistryKey key_40 = nfkey.OpenSubKey("v4")) {
                            if(key_40 != null) {
                                using(RegistryKey key = key_40.OpenSubKey("Full")) {
                                    if(key != null) {
                                        string version = key.GetValue("Version") as string;
                                        if(!String.IsNullOrEmpty(version)) {
                                            // A default of 0 makes a missing Install value count
                                            // as not installed.
                                            object o = key.GetValue("Install", 0);
                                            if(o is int) {
                                                return (int)o == 1;
                                            }
                                        }
                                    }
                                }
                            // Then try the old way.
                            } else {
                                using(RegistryKey key_40_old = nfkey.OpenSubKey("v4.0")) {
                                    if(key_40_old != null) {
                                        using(RegistryKey key = key_40_old.OpenSubKey("Full")) {
                                            if(key != null) {
                                                object o = key.GetValue("Install", 0);
                                                if(o is int) {
                                                    return (int)o == 1;
                                                }
                                            }
                                        }
                                    } else {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                return false;
            }
            catch {
                return true;
            }
        }
    }

    /// <summary>
    /// Holds the per-user settings, which are read once by Initialize and written back by Save, all
    /// under one HKCU key. Rectangles are stored as 16-byte binary values and author names as
    /// numbered string values in an Authors subkey.
    /// </summary>
    sealed class Config {
        const string KEY_USERROOT = @"Software\Zenrabex\EvbeTec";
        const string KEY_DISTRIBUTOR = KEY_USERROOT + @"\Volatile\Tools\Distributor";
        // Window Bounds
        public Rectangle EditorBounds;
        public Rectangle LanguageFileBrowserBounds;
        public Rectangle ImageBrowserBounds;
        public bool ApplyImageOnDownload;
        // Folder
        public string pathLanguageFolder;
        public string pathImageFolder;

        // Auto Complete List
        public AutoCompleteStringCollection authorNameAutoCompleteSource = new AutoCompleteStringCollection();

        /// <summary>
        /// CreateSubKey creates the path if it is missing, so a first run yields Empty rectangles,
        /// empty folder strings, a false flag and no authors; null is returned only on an
        /// exception.
        /// </summary>
        static public Config Initialize() {
            try {
                using(RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_DISTRIBUTOR)) {
                    if(key != null) {
                        Config config = new Config();

                        // Read Editor Bounds
                        config.EditorBounds = RectFromBytes(key.GetValue("EditorBounds") as byte[]);
                        config.LanguageFileBrowserBounds = RectFromBytes(key.GetValue("LanguageFileBrowserBounds") as byte[]);
                        config.ImageBrowserBounds = RectFromBytes(key.GetValue("ImageBrowserBounds") as byte[]);
                        // A missing value, or one that isn't a string, becomes an empty string.
                        config.pathLanguageFolder = key.GetValue("LanguageFolder") as string ?? String.Empty;
                        config.pathImageFolder = key.GetValue("ImageFolder") as string ?? String.Empty;

                        // A DWORD value arrives as int, and any nonzero number means true; a value
                        // of another type leaves the flag false.
                        object o = key.GetValue("ApplyImageOnDownload", 0);
                        if(o != null && o is int) {
                            config.ApplyImageOnDownload = (int)o != 0;
                        }

                        // Read Authors
                        using(RegistryKey subKey = key.CreateSubKey("Authors")) {
                            if(subKey != null) {
                                // Read strings
                                foreach(string name in subKey.GetValueNames()) {
                                    string author = subKey.GetValue(name) as string;
                                    if(!String.IsNullOrWhiteSpace(author)) {
                                        config.authorNameAutoCompleteSource.Add(author);
                                    }
                                }
                            }
                        }

                        return config;
                    }
                }
            }
            catch {
                // ignored
            }
            return null;
        }
        
        /// <summary>
        /// Empty rectangles are not written, so bounds stored earlier stay in place; any exception
        /// is swallowed.
        /// </summary>
        public void Save() {
            try {
                using(RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_DISTRIBUTOR)) {
                    if(key != null) {
                        // Save Editor bounds
                        if(EditorBounds!=Rectangle.Empty) {
                            key.SetValue("EditorBounds", BytesFromRectangle(EditorBounds));
                        }
                        if(LanguageFileBrowserBounds!=Rectangle.Empty) {
                            key.SetValue("LanguageFileBrowserBounds", BytesFromRectangle(LanguageFileBrowserBounds));
                        }
                        if(ImageBrowserBounds!=Rectangle.Empty) {
                            key.SetValue("ImageBrowserBounds", BytesFromRectangle(ImageBrowserBounds));
                        }
                        key.SetValue("ApplyImageOnDownload", ApplyImageOnDownload ? 1 : 0);
                        key.SetValue("LanguageFolder", pathLanguageFolder ?? String.Empty);
                        key.SetValue("ImageFolder", pathImageFolder ?? String.Empty);

                        // Save Authors
                        using(RegistryKey subKey = key.CreateSubKey("Authors")) {
                            if(subKey != null) {
                                // Every old value is deleted first so removed authors don't
                                // linger, then the list is written under the names "0", "1" and so
                                // on; for example, three authors become "0", "1" and "2".
                                foreach(string name in subKey.GetValueNames()) {
                                    subKey.DeleteValue(name, false);
                                }
                                for(int i = 0; i < authorNameAutoCompleteSource.Count; i++) {
                                    subKey.SetValue(i.ToString(), authorNameAutoCompleteSource[i]);
                                }
                            }
                        }
                    }
                }
            }
            catch {
                // ignored
            }
        }

        public void AddAuthor(string author) {
            // Skips a name the list already holds, so repeated calls add no duplicates.
            if(!authorNameAutoCompleteSource.Contains(author)) {
                authorNameAutoCompleteSource.Add(author);
            }
        }

        /// <summary>
        /// Expects exactly 16 bytes holding X, Y, Width and Height as four Int32 values. Any other
        /// length, or a top-left corner that is on no screen, gives Rectangle.Empty.
        /// </summary>
        static Rectangle RectFromBytes(byte[] arr) {
            if(arr!=null && arr.Length==16) {
                int[] bounds = ByteToInt32(arr);
                if(ValidateBounds(bounds)) {
                    return new Rectangle(bounds[0], bounds[1], bounds[2], bounds[3]);
                }
            }
            return Rectangle.Empty;
        }

        static byte[] BytesFromRectangle(Rectangle rct) {
            // Left and Top equal X and Y, so this writes the same four-value order that
            // RectFromBytes reads, giving 16 bytes.
            return Int32ToByte(new[] { rct.Left, rct.Top, rct.Width, rct.Height });
        }

        /// <summary>
        /// Null input gives null and an empty array gives an empty array; otherwise each int
        /// becomes 4 bytes in BitConverter's byte order.
        /// </summary>
        static byte[] Int32ToByte(int[] input) {
            if(input != null) {
                if(input.Length > 0) {
                    var res = new System.Collections.Generic.List<byte>();
                    for(int i = 0; i < input.Length; ++i) {
                        res.AddRange(BitConverter.GetBytes(input[i]));
                    }
                    return res.ToArray();
                }
                return new byte[0];
            }
            return null;
        }

        static int[] ByteToInt32(byte[] input) {
            // The length must be a positive multiple of 4; for example, 16 bytes give four ints
            // read from offsets 0, 4, 8 and 12.
            if(input!=null && input.Length>3 && input.Length%4==0) {
                var res = new System.Collections.Generic.List<int>();
                for(int i = 0; i < input.Length; i+=4) {
                    res.Add(BitConverter.ToInt32(input, i));
                }
                return res.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Only the top-left corner is tested, so a window whose corner lies on any connected
        /// monitor is accepted even if part of it runs off-screen; for example, (-1900, 100) passes
        /// when a monitor sits to the left of the primary.
        /// </summary>
        static bool ValidateBounds(int[] bounds) {
            if(bounds!=null && bounds.Length==4) {
                Point check = new Point(bounds[0], bounds[1]);
                foreach(var screen in Screen.AllScreens) {
                    if(screen.Bounds.Contains(check)) {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
