using System;
using System.Diagnostics;
using System.IO;
using System.Media;
using PritaNix.Interop;

namespace PritaNix {
    /// <summary>
    /// Starts launcher items and the suite's own programs: EvbeTec.exe for the language file
    /// editor, the language file browser (/l) and the image browser (/i).
    /// </summary>
    internal static class AppLauncher {
        /// <summary>
        /// Runs the item after replacing its tokens with tokenReplacer (when given and not done
        /// yet). Returns the exit code when the item waits on return, otherwise 0; -1 when it
        /// could not start.
        /// </summary>
        public static int Execute(MenuItemArguments mia, IntPtr hwnd, TokenReplacer tokenReplacer = null) {
            if(mia == null || string.IsNullOrEmpty(mia.Path)) {
                return -1;
            }
            if(tokenReplacer != null && !mia.TokenReplaced) {
                tokenReplacer.Process(mia);
            }
            try {
                var psi = new ProcessStartInfo(Environment.ExpandEnvironmentVariables(mia.Path), mia.Argument ?? string.Empty) {
                    UseShellExecute = true,
                    ErrorDialog = hwnd != IntPtr.Zero,
                    ErrorDialogParentHandle = hwnd,
                    WindowStyle = ToProcessWindowStyle(mia.WindowStyle)
                };
                if(!string.IsNullOrEmpty(mia.WorkingDirectory)) {
                    psi.WorkingDirectory = Environment.ExpandEnvironmentVariables(mia.WorkingDirectory.Trim('"'));
                }
                else if(File.Exists(psi.FileName)) {
                    psi.WorkingDirectory = Path.GetDirectoryName(psi.FileName);
                }
                using(var process = Process.Start(psi)) {
                    if(mia.WaitOnReturn && process != null) {
                        process.WaitForExit();
                        return process.ExitCode;
                    }
                }
                return 0;
            }
            catch(Exception) {
                if(!mia.Scripting) {
                    SystemSounds.Hand.Play();
                }
                return -1;
            }
        }

        /// <summary>
        /// Runs the launcher item stored under this name (its folders separated by '\').
        /// </summary>
        public static int Execute(string name, IntPtr hwnd, TokenReplacer tokenReplacer) {
            var values = LauncherManager.Get(name);
            if(values == null) {
                return -1;
            }
            return Execute(new MenuItemArguments(values[0], values[1], values[2], 0, MenuGenre.Application), hwnd, tokenReplacer);
        }

        /// <summary>
        /// True when the arguments or working directory hold tokens to fill from the selection.
        /// </summary>
        public static bool IsTokened(MenuItemArguments mia) {
            return mia != null && ((!string.IsNullOrEmpty(mia.Argument) && RegexLib.ApplicationLauncherTokens.IsMatch(mia.Argument)) ||
                (!string.IsNullOrEmpty(mia.WorkingDirectory) && RegexLib.ApplicationLauncherTokens.IsMatch(mia.WorkingDirectory)));
        }

        /// <summary>
        /// Language downloader: the language file browser (EvbeTec.exe /l); language editor:
        /// EvbeTec.exe alone; image downloader: the image browser (EvbeTec.exe /i).
        /// </summary>
        public static void ExecuteDistributionTools(int tool) {
            string argument;
            switch(tool) {
                case QTDistributionTools.LanguageDownloader:
                    argument = "/l";
                    break;
                case QTDistributionTools.ImageDownloader:
                    argument = "/i";
                    break;
                default:
                    argument = string.Empty;
                    break;
            }
            StartProgram(QEnvironment.EvbeTecExePath, argument);
        }

        public static void ExecuteDirectoryAnalyzer(string path) {
            StartProgram(Path.Combine(ToolsFolder, "DirectoryAnalyzer.exe"), PathString.QuoteArgument(path));
        }

        public static void ExecuteAttributeEditor(string path) {
            StartProgram(Path.Combine(ToolsFolder, "AttributeEditor.exe"), PathString.QuoteArgument(path));
        }

        private static string ToolsFolder => Path.Combine(Path.GetDirectoryName(QEnvironment.EvbeTecExePath), "Tools");

        private static void StartProgram(string path, string argument) {
            try {
                Process.Start(new ProcessStartInfo(path, argument) { UseShellExecute = true })?.Dispose();
            }
            catch(Exception) {
                SystemSounds.Hand.Play();
            }
        }

        private static ProcessWindowStyle ToProcessWindowStyle(SHOWWINDOW sw) {
            switch(sw) {
                case SHOWWINDOW.SHOWMAXIMIZED:
                    return ProcessWindowStyle.Maximized;
                case SHOWWINDOW.SHOWMINNOACTIVE:
                    return ProcessWindowStyle.Minimized;
                default:
                    return ProcessWindowStyle.Normal;
            }
        }
    }
}
