/*
 * Classifies path strings (drive roots, UNC paths, shell namespace "::" paths, internet URLs,
 * compressed-folder paths) and turns them into display, tooltip and menu text, truncating with
 * ellipses. It also sanitizes and validates names and paths, and parses extensions and file names
 * by hand rather than through System.IO.Path. MakeDisplayText picks the first matching text
 * source: drive, namespace, internet, GUID-extension folder, optional ID list, then the last path
 * segment. Two static caches, searchResult and compressedExts, are filled on first read without
 * locking; the compressed-extension list drives every compressed-folder check.
 */
using Microsoft.Win32;
using PritaNix.Interop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PritaNix {
    static class PathString {
        public const string PATH_DEFAULTFOLDER = "::{52205FD8-5DFB-447D-801A-D0B52F2E83E1}";
        public const string PATH_MYCOMPUTER = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
        public const string PATH_TRASHBIN = "::{645FF040-5081-101B-9F08-00AA002F954E}";
        public const string PATH_MYNETWORK = "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}";
        public const string PATH_SEARCHFOLDER = "::{9343812E-1C37-4A49-A12E-4B2D810D956B}";
        public const string PATH_LIBRARY = "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}";
        public const string PATH_CONTROLPANEL = "::{26EE0668-A00A-44D7-9371-BEB064C98683}";
        public const string SHELLCOMMAND_DEFAULTFOLDER = "shell:::{52205fd8-5dfb-447d-801a-d0b52f2e83e1}";
        public const string SHELLCOMMAND_QUICKACCESS = "shell:::{679f85cb-0220-4080-b29b-5540cc05aab6}";
        public const string INDICATOR_NETWORK = @"\\";
        public const string INDICATOR_NAMESPACE = @"::";
        public const string INDICATOR_HTTP = @"http://";
        public const string INDICATOR_FTP = @"ftp://";

        /// <summary>
        /// Cache for SearchResultPath: null means not loaded yet, and once loaded it is never null
        /// because a failed load is stored as an empty string.
        /// </summary>
        static string searchResult;
        /// <summary>
        /// Filled on the first read of CompressedFolderExts and reused by all compressed-file
        /// checks after that.
        /// </summary>
        static string[] compressedExts = null;

        /// <summary>There are some folders which System.IO.Path functions cannot deal with well.</summary>
        /// <remarks>Currently these are:
        /// <para>- Network (\\Server\Share or \\Server)</para>
        /// <para>- Library</para>
        /// <para>- Control Panel</para>
        /// </remarks>
        public static string MakeDisplayText(string path, byte[] idl, int maxLength, bool fParseIDL) {
            // Only receives MakeEndEllipsis's out value and is never read.
            bool fTruncated;
            // A drive whose shell name comes back empty returns the raw path untruncated, unlike
            // every other branch.
            if(IsDrive(path)) {
                string text = GetDriveDisplayText(path, idl);
                if(!string.IsNullOrEmpty(text))
                    return MakeEndEllipsis(text, maxLength, out fTruncated);
                return path;
            }
            // If the item is unavailable or has an empty name, this branch falls through to the
            // final GetFileName line instead of trying the later branches.
            if(IsNamespace(path)) {
                using(ShellItem item = new ShellItem(idl, false))
                    if(item.Available) {
                        var text = item.DisplayName;
                        if(!string.IsNullOrEmpty(text))
                            return MakeEndEllipsis(text, maxLength, out fTruncated);
                    }
            }
            else if(IsInternetPath(path)) {
                return MakeEndEllipsis(path, maxLength, out fTruncated);
            }
            else if(IsGodModesRoot(path)) {
                // For a folder named like "Tools.{guid}", the GUID extension is dropped and
                // "Tools" is shown.
                return MakeEndEllipsis(Path.GetFileNameWithoutExtension(path), maxLength, out fTruncated);
            }
            else if(fParseIDL) {
                if(!ShellMethods.IsIDLNullOrEmpty(idl)) {
                    using(ShellItem item = new ShellItem(idl, false))
                        if(item.Available) {
                            var text = item.DisplayName;
                            if(!string.IsNullOrEmpty(text))
                                return MakeEndEllipsis(text, maxLength, out fTruncated);
                        }
                }
            }
            // Fallback uses the text after the last '\', '/' or ':', e.g. "C:\Work\Notes" gives
            // "Notes".
            return MakeEndEllipsis(GetFileName(path), maxLength, out fTruncated);
        }

        public static string MakeTooltipText(string path, byte[] idl) {
            if(IsNamespace(path))
                using(ShellItem item = new ShellItem(idl, false))
                    if(item.Available)
                        return item.DisplayName;
            return path;
        }

        /// <summary>
        /// Truncates to Config.MaxMenuChar with a trailing "...".
        /// </summary>
        public static string MakeMenuEllipsis(string name) {
            bool fTruncated;
            return MakeEndEllipsis(name, Config.MaxMenuChar, out fTruncated);
        }

        public static string MakeMenuEllipsis(string name, out bool fTruncated, bool fPathEllipsis = false) {
            // This value survives only in the path-ellipsis branch; MakeEndEllipsis overwrites it
            // in the other branch.
            fTruncated = name.Length > Config.MaxMenuChar;
            if(!fPathEllipsis)
                return MakeEndEllipsis(name, Config.MaxMenuChar, out fTruncated);
            return MakePathEllipsis(name, Config.MaxMenuChar);
        }

        /// <summary>
        /// The result is exactly maxLength long when truncated, e.g. "Documents" with maxLength 6
        /// gives "Doc...". Truncation needs maxLength of at least 3 or Substring throws, and a null
        /// name throws.
        /// </summary>
        public static string MakeEndEllipsis(string name, int maxLength, out bool fTruncated) {
            fTruncated = false;
            if(name.Length > maxLength) {
                name = name.Substring(0, maxLength - 3) + "...";
                fTruncated = true;
            }
            return name;
        }

        /// <summary>
        /// Keeps the first and last segments around "\...\" and then adds segments from the front
        /// and back in turn while the result stays shorter than maxLength. Example:
        /// "C:\a\bb\ccc\dd\file.txt" (23 chars), maxLength 20: start "C:\...\file.txt" (15). Adding
        /// "a" gives "C:\a\...\file.txt" (17). Adding "dd" would reach 20, so the loop stops at 17
        /// chars.
        /// </summary>
        public static string MakePathEllipsis(string path, int maxLength) {
            // Math.Max keeps very small limits from forcing an ellipsis onto paths of three
            // characters or fewer.
            if(path.Length <= Math.Max(3, maxLength))
                return path;

            // 0123456789                
            // \\abc\xyz
            // Remove first "\\"
            bool fUNCPath = path.StartsWith(INDICATOR_NETWORK);
            if(fUNCPath)
                path = path.Substring(2);
            var split = path.Split(new[] { Path.DirectorySeparatorChar });
            // With two or fewer segments there is no middle part to replace with "\...\".
            if(split.Length <= 2)
                return path;

            string toAdd = @"\...\";
            var names = new List<string>(split);
            // After these two removals, names holds only the middle segments, consumed from both
            // ends by the loop.
            names.RemoveAt(0);
            names.RemoveAt(names.Count - 1);

            string detPath = split[0];
            string fileName = split[split.Length - 1];
            string tempDetPath, tempCompPath;
            string result = detPath + toAdd + fileName;
            // Each pass tries one front segment and then one back segment, so head and tail grow
            // alternately; any candidate reaching maxLength ends the loop with the last accepted
            // result.
            while(result.Length < maxLength) {
                if(names.Count > 0) {
                    tempDetPath = detPath + Path.DirectorySeparatorChar + names[0];
                    names.RemoveAt(0);
                    tempCompPath = tempDetPath + toAdd + fileName;
                    if(tempCompPath.Length >= maxLength)
                        break;
                    detPath = tempDetPath;
                    result = tempCompPath;
                }
                // Stops once every middle segment has been used, either accepted or rejected.
                if(names.Count <= 0)
                    break;

                string cLast = names[names.Count - 1];
                string tempFileName = cLast + Path.DirectorySeparatorChar + fileName;
                names.RemoveAt(names.Count - 1);
                tempCompPath = detPath + toAdd + tempFileName;
                if(tempCompPath.Length >= maxLength)
                    break;
                fileName = tempFileName;
                result = tempCompPath;
            }
            // The UNC prefix was excluded from the length budget and is put back only here.
            if(fUNCPath)
                result = INDICATOR_NETWORK + result;
            return result;
        }

        public static string GetDriveDisplayText(string path, byte[] idl) {
            // Drive types ordered at or below NOROOT, and network drives, keep the raw path;
            // others use the shell display name from the ID list when it can be loaded.
            DRIVETYPE type = PInvoke.GetDriveType(path);
            if(type <= DRIVETYPE.NOROOT || type == DRIVETYPE.REMOTE)
                return path;
            if(!ShellMethods.IsIDLNullOrEmpty(idl))
                using(ShellItem item = new ShellItem(idl, false))
                    if(item.Available)
                        return item.DisplayName;
            return path;
        }

        /// <summary>
        /// Trims, then drops characters IsValidPathChar rejects; ':', '\' and '/' are kept, so "
        /// C:\a?b " becomes "C:\ab".
        /// </summary>
        public static string SanitizePathString(string path) {
            if(path == null)
                return null;
            path = path.Trim();
            var sb = new StringBuilder(path.Length);
            for(int i = 0; i < path.Length; i++)
                if(IsValidPathChar(path[i]) && path[i] > 0x1F)
                    sb.Append(path[i]);
            return sb.ToString();
        }

        /// <summary>
        /// Drops characters IsValidFileNameChar rejects, e.g. "a:b" becomes "ab".
        /// </summary>
        public static string SanitizeNameString(string name) {
            if(name == null)
                return null;
            name = name.Trim();
            var sb = new StringBuilder(name.Length);
            // Stays true while nothing but dots has been kept, so "..", "." and an empty input all
            // end up as an empty string.
            bool dots = true;
            for(int i = 0; i < name.Length; i++)
                if(IsValidFileNameChar(name[i])) {
                    sb.Append(name[i]);
                    if(name[i] != '.')
                        dots = false;
                }
            if(dots)
                return string.Empty;
            return sb.ToString();
        }

        public static bool IsValidFileName(string name) {
            // Only a lone "." is rejected by value; every other name is judged character by
            // character.
            if(string.IsNullOrWhiteSpace(name) || name == ".")
                return false;
            for(int i = 0; i < name.Length; i++)
                if(!IsValidFileNameChar(name[i]))
                    return false;
            return true;
        }

        public static bool IsValidFilePath(string path) {
            if(string.IsNullOrEmpty(path) || path.Length < 2)
                return false;
            // A leading ASCII letter followed by ':' is accepted at once, without checking the
            // rest of the string.
            if('a' <= path[0] && path[0] <= 'z' || 'A' <= path[0] && path[0] <= 'Z')
                if(path[1]==':')
                    return true;
            // Without a drive prefix at least three characters are required, so "ab" fails while
            // "a\b" can pass.
            if(path.Length < 3)
                return false;

            for(int i = 0; i < path.Length; i++)
                if(!IsValidPathChar(path[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// Rejects the nine reserved file-name characters and control characters 0–31.
        /// </summary>
        public static bool IsValidFileNameChar(char ch) {
            switch(ch) {
                case '<':
                case '>':
                case ':':
                case '\"':
                case '\\':
                case '/':
                case '|':
                case '?':
                case '*':
                    return false;
            }
            return ch > 31;
        }

        /// <summary>
        /// Same as IsValidFileNameChar but allows ':', '\' and '/', because they appear in paths as
        /// volume and directory separators.
        /// </summary>
        public static bool IsValidPathChar(char ch) {
            switch(ch) {
                case '<':
                case '>':
                case '\"':
                case '|':
                case '?':
                case '*':
                    return false;
            }
            return ch > 31;
        }        

        /// <summary>
        /// Plain cut with no ellipsis; nMax must not be negative when the string is longer than it.
        /// </summary>
        public static string LimitLength(string str, int nMax) {
            if(str == null)
                return null;
            if(str.Length > nMax)
                return str.Substring(0, nMax);
            return str;
        }

        /// <remarks>In general, always use the parameterized form of creating a process rather than concatenating 
        /// arguments into a string and passing to ProcessStartInfo.Arguments, because the latter presents
        /// the risk of argument injection vulnerabilities by escaping the intended arguments.
        /// It will always be necessary to enclose the path in quotes because we don't really know what the path may contain,
        /// but most other things don't need to be enclosed in quotes.</remarks>
        public static string QuoteArgument(string str) {
            // Null or empty input gives an empty string, not a pair of quotes.
            if(string.IsNullOrEmpty(str))
                return string.Empty;
            // A trailing backslash is doubled so it is not read as escaping the closing quote
            // under Windows command-line parsing: C:\dir\ becomes "C:\dir\\".
            if(str.EndsWith("\\"))
                str += "\\";
            return "\"" + str + "\"";
        }

        /// <summary>
        /// Trim removes any run of either quote character from both ends independently, so
        /// mismatched quotes such as "'a\"" also become a.
        /// </summary>
        public static string Unquote(string str) {
            if(!string.IsNullOrEmpty(str))
                return str.Trim(new[] { '\"', '\'' });
            return str;
        }

        /// <summary>
        /// Scans backwards and returns the text from the last dot, dot included, e.g. "x.tar.gz"
        /// gives ".gz".
        /// </summary>
        public static string GetExtension(string path) {
            if(string.IsNullOrEmpty(path))
                return string.Empty;

            int i = path.Length;
            while(--i >= 0) {
                char ch = path[i];
                if(ch == '.') {
                    // A trailing dot, as in "file.", counts as no extension.
                    if(i != path.Length - 1)
                        return path.Substring(i, path.Length - i);
                    return string.Empty;
                }
                // Stops at a separator so a dot in a directory name, as in "C:\a.b\file", is not
                // taken as the extension.
                if(ch == Path.DirectorySeparatorChar || ch == Path.AltDirectorySeparatorChar || ch == Path.VolumeSeparatorChar)
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the text after the last '\', '/' or ':'; "C:" gives an empty string, and a
        /// string with no separator is returned whole.
        /// </summary>
        public static string GetFileName(string path) {
            if(string.IsNullOrEmpty(path))
                return string.Empty;

            int len = path.Length;
            int i = len;
            while(--i >= 0) {
                char ch = path[i];
                if(ch == Path.DirectorySeparatorChar || ch == Path.AltDirectorySeparatorChar || ch == Path.VolumeSeparatorChar)
                    return path.Substring(i + 1, len - i - 1);
            }
            return path;
        }

        public static string GetDirectoryName(string path) {
            // Any exception from Path.GetDirectoryName is swallowed and reported as null.
            try {
                return Path.GetDirectoryName(path);
            }
            catch {}
            return null;
        }

        /// <summary>
        /// Unlike GetExtension, this cuts at the last dot even when it ends the name, so "file."
        /// gives "file" and ".gitignore" gives an empty string.
        /// </summary>
        public static string GetFileNameWithoutExtension(string path) {
            if(string.IsNullOrWhiteSpace(path))
                return string.Empty;

            path = GetFileName(path);
            int index = path.LastIndexOf('.');
            if(index == -1)
                return path;
            return path.Substring(0, index);
        }

        /// <summary>
        /// Resolves path relative to folder using Uri; an empty folder or any failure returns path
        /// unchanged.
        /// </summary>
        public static string GetFullPath(string folder, string path) {
            try {
                if(!string.IsNullOrWhiteSpace(folder)) {
                    // The trailing backslash makes Uri treat folder as a directory, so folder
                    // "C:\a" and path "b.txt" give "C:\a\b.txt" rather than "C:\b.txt".
                    if(!folder.EndsWith(@"\"))
                        folder += @"\";
                    Uri source = new Uri(folder);
                    return new Uri(source, path).LocalPath;
                }
            }
            catch {}
            return path;
        }

        /// <summary>
        /// Null passes through unchanged, and any exception returns the input unexpanded.
        /// </summary>
        public static string ExpandEnvironmentVariables(string str) {
            try {
                if(str != null)
                    return Environment.ExpandEnvironmentVariables(str);
            }
            catch {}
            return str;
        }

        public static string GetAssocString(string ext) {
            int pcchOut = 0;
            // First call queries only the needed length; 1 is S_FALSE, the result given when no
            // output buffer is passed. A missing association or a zero length gives an empty
            // string.
            if((1 == PInvoke.AssocQueryString(
                ASSOCF.INIT_IGNOREUNKNOWN, ASSOCSTR.EXECUTABLE, ext, null, null, ref pcchOut)) && (pcchOut != 0)) {
                StringBuilder pszOut = new StringBuilder(pcchOut);
                // The second call's result is not checked; pszOut is read as is.
                PInvoke.AssocQueryString(ASSOCF.INIT_IGNOREUNKNOWN, ASSOCSTR.EXECUTABLE, ext, null, pszOut, ref pcchOut);
                return pszOut.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// For a ready removable or CD drive, cuts the display name at the volume label, e.g.
        /// "Removable Disk BACKUP (E:)" with label "BACKUP" gives "Removable Disk".
        /// </summary>
        public static string GetDefaultRemovableDriveDisplayName(string path, string displayName) {
            if(!string.IsNullOrEmpty(displayName))
                try {
                    DriveInfo drive = new DriveInfo(path);
                    if(drive.IsReady && (drive.DriveType == DriveType.Removable || drive.DriveType == DriveType.CDRom)) {
                        // An empty volume label matches at index 0, which makes the result an
                        // empty string.
                        int index = displayName.IndexOf(drive.VolumeLabel);
                        if(index != -1)
                            return displayName.Substring(0, index).Trim();
                    }
                }
                catch {}
            return displayName;
        }

        public static bool IsDrive(string path) {
            if(path != null) {
                // Environment variables are expanded first, so a variable that expands to "c:"
                // also counts as a drive.
                path = ExpandEnvironmentVariables(path);
                if(path != null) {
                    path = path.ToLower();
                    // Only "x:" or "x:\" with an ASCII letter qualifies; "C:\x" is not a drive.
                    if(path.Length == 2)
                        return 'a' <= path[0] && path[0] <= 'z' && path[1] == ':';
                    if(path.Length == 3)
                        return 'a' <= path[0] && path[0] <= 'z' && path[1] == ':' && path[2] == '\\';
                }
            }
            return false;
        }

        public static bool IsFloppyDrive(string path) {
            // Only the backslash-terminated forms match, and a null path throws.
            return path.Equals(@"A:\", StringComparison.OrdinalIgnoreCase) || path.Equals(@"B:\", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Returns true regardless of whether the remote folder exists.</summary>
        public static bool IsNetwork(string path) {
            // Any path starting with two backslashes counts.
            return path != null && path.StartsWith(INDICATOR_NETWORK);
        }

        /// <summary>Returns true regardless of whether the remote folder exists.</summary>
        /// <remarks>Server(string path) is also a NetworkRootFolder.</remarks>
        public static bool IsNetworkServer(string path) {
            // True when no backslash follows the prefix: "\\server" passes, "\\server\share" does
            // not, and "\\" alone also passes.
            return (path != null && path.StartsWith(INDICATOR_NETWORK)) && (path.IndexOf(Path.DirectorySeparatorChar, 2) == -1);
        }

        /// <summary>Returns true regardless of whether the remote folder exists.</summary>
        /// <remarks>The root of server, eg. \\Server\Share</remarks>
        public static bool IsNetworkRootFolder(string path) {
            // True for exactly "\\server\share": "\\server\share\dir" and "\\server\" (empty
            // share) both fail.
            if(path != null && path.StartsWith(INDICATOR_NETWORK)) {
                string server = path.Substring(2);
                int n = server.IndexOf(Path.DirectorySeparatorChar);
                if(n != -1) {
                    string share = server.Substring(n + 1);
                    if(share.Length > 0)
                        return (share.IndexOf(Path.DirectorySeparatorChar) == -1);
                }
            }
            return false;
        }

        public static bool IsNamespace(string path) {
            return path != null && path.StartsWith(INDICATOR_NAMESPACE);
        }

        public static bool IsRecycleBin(string path) {
            // Exact case-insensitive match only, so items inside the recycle bin do not count.
            return string.Equals(path, PATH_TRASHBIN, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsInternetPath(string path) {
            // Prefix check is case-sensitive and covers only http and ftp.
            return path != null && (path.StartsWith(INDICATOR_FTP) || path.StartsWith(INDICATOR_HTTP));
        }

        public static bool IsExecutable(string ext) {
            // Looks for the uppercased extension inside the pipe-joined list, so the dot must be
            // included: ".exe" matches ".EXE". The length check rejects empty and one- or
            // two-character input.
            return (ext != null) && (ext.Length > 2) && (-1 != ".COM|.EXE|.BAT|.CMD|.VBS|.VBE|.JS|.JSE|.WSF|.WSH|.MSC|.LNK".IndexOf(ext.ToUpper()));
        }

        /// <summary>Returns true if the ext is COM/EXE/BAT/CMD.</summary>
        public static bool IsPureExecutable(string ext) {
            return (ext != null) && (ext.Length > 2) && (-1 != ".COM|.EXE|.BAT|.CMD".IndexOf(ext.ToUpper()));
        }

        public static bool IsHtmlFile(string path) {
            string ext = GetExtension(path);
            return (string.Equals(ext, ".html", StringComparison.OrdinalIgnoreCase) || string.Equals(ext, ".htm", StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsGodModesRoot(string path) {
            if(!string.IsNullOrEmpty(path)) {
                var ext = GetExtension(path);
                // 39 is one dot plus a braced 38-character GUID such as
                // ".{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}".
                if(ext.Length == 39) {
                    Guid _;
                    return Guid.TryParse(ext.Substring(1), out _);
                }
            }
            return false;
        }

        /// <summary>
        /// A path ending in a compressed extension is checked as the archive itself;
        /// fValidateExistence false skips the disk check.
        /// </summary>
        public static bool IsCompressedFileOrInCompressedFolder(string path, bool fValidateExistence) {
            if(IsCompressedFile(path))
                return !fValidateExistence || File.Exists(path);
            foreach(string ext in CompressedFolderExts) {
                // The first list entry followed by a backslash wins, and the path is cut back to
                // the archive, e.g. "C:\a\b.zip\c\d.txt" becomes "C:\a\b.zip" when ".zip" is
                // listed.
                int index = path.IndexOf(ext + @"\", StringComparison.OrdinalIgnoreCase);
                if(index != -1) {
                    path = path.Substring(0, index + ext.Length);
                    return !fValidateExistence || File.Exists(path);
                }
            }
            return false;
        }


        public static bool IsInCompressedFolder2(string path) {
            // True when any listed extension is followed by a backslash anywhere in the path; a
            // null path throws.
            return CompressedFolderExts.Any(ext => path.IndexOf(ext + @"\", StringComparison.OrdinalIgnoreCase) != -1);
        }

        public static bool IsCompressedFile(string path) {
            return CompressedFolderExts.Any(ext => path.EndsWith(ext, StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsLibraryItemRoot(string path) {
            return path.EndsWith(".library-ms", StringComparison.OrdinalIgnoreCase);
        }

        public static bool HasIcon(string ext) {
            // Case-sensitive comparisons against lowercase values, so the extension must already
            // be lowercase: ".EXE" returns false.
            return (ext == ".exe") || (ext == ".lnk") || (ext == ".ico") || (ext == ".url") || (ext == ".sln") || (ext == ".QTTabGroup".ToLower());
        }

        /// <summary>There isn't any special reason for this function to be in this class.</summary>
        public static bool IsResolvablePath(string path) {
            var ext = GetExtension(path);
            // Paths with no extension or a ".lnk" extension count; the extension is read by
            // GetExtension, so a dot in a directory name does not count.
            return string.IsNullOrEmpty(ext) || string.Equals(ext, ".lnk", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsUnderControlPanel(string path) {
            // Case-sensitive prefix match, unlike IsRecycleBin and IsDefaultPath.
            return path != null && path.StartsWith(PATH_CONTROLPANEL);
        }

        public static bool IsUnderLibrary(string path) {
            return path != null && path.StartsWith(PATH_LIBRARY);
        }

        public static bool CompareExtension(string path, string ext) {
            return path != null && path.EndsWith(ext, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsDefaultPath(string path) {
            // Accepts the namespace form and the "shell:" command form of the default folder.
            return string.Equals(path, PATH_DEFAULTFOLDER, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(path, SHELLCOMMAND_DEFAULTFOLDER, StringComparison.OrdinalIgnoreCase);
        }

        public static string MakeDefaultWorkingDirectoryStr(string path) {
            // Only executable extensions on non-namespace paths get their containing folder;
            // everything else gets an empty string.
            if(IsExecutable(GetExtension(path)) && !IsNamespace(path)) {
                string directoryName = Path.GetDirectoryName(path);
                if(directoryName != null)
                    return directoryName;
            }
            return string.Empty;
        }

        public static List<string> MakeDriveLettersFromMask(int unitmask) {
            List<string> result = new List<string>();
            // Bit 0 maps to A, so mask 0x0C (bits 2 and 3) gives "C:\" and "D:\"; only the low 26
            // bits are read.
            for(ushort i = 0; i < 26; i++) {
                if((unitmask & 0x01) != 0)
                    result.Add(((char)(i + 'A')).ToString() + ":\\");
                unitmask >>= 1;
            }
            return result;
        }

        public static int GetVolumeSerialNumber(string drive) {
            if(!string.IsNullOrEmpty(drive)) {
                // Turns off system critical-error dialogs during the query, for example for a
                // drive with no media, and restores the previous mode in the finally block.
                int errorMode = PritaNix.Interop.PInvoke.SetErrorMode(PritaNix.Interop.PInvoke.SEM_FAILCRITICALERRORS);
                try {
                    int volumeSerialNo;
                    int _0, _1;
                    StringBuilder _2 = new StringBuilder(50), _3 = new StringBuilder(50);
                    // The volume name, file-system name and flag outputs are discarded; a failed
                    // call falls through to -1.
                    if(PritaNix.Interop.PInvoke.GetVolumeInformation(drive, _2, 50, out volumeSerialNo, out _0, out _1, _3, 50))
                        return volumeSerialNo;
                }
                finally {
                    PritaNix.Interop.PInvoke.SetErrorMode(errorMode);
                }
            }
            return -1;
        }

        public static string SearchResultPath {
            get {
                // Loaded once; a null result is cached as an empty string so the load is not
                // repeated.
                if(searchResult == null)
                    searchResult = StringResources.LoadIndirectString(@"@searchfolder.dll,-30581", null, false) ?? string.Empty;
                return searchResult;
            }
        }

        public static string Concatenate(IEnumerable<string> args, ArgumentConcatenationOptions options) {
            var sb = new StringBuilder();
            // The delimiter is built in the fixed order comma, space, CRLF, so CommaSeparated with
            // SpaceSeparated gives ", ".
            string delimiter = "";
            if(options.HasFlag(ArgumentConcatenationOptions.CommaSeparated))
                delimiter += ",";
            if(options.HasFlag(ArgumentConcatenationOptions.SpaceSeparated))
                delimiter += " ";
            if(options.HasFlag(ArgumentConcatenationOptions.CRLF))
                delimiter += "\r\n";

            foreach(string _path in args) {
                string path = _path;
                // DoubleQuoted takes precedence over SingleQuoted when both flags are set.
                if(options.HasFlag(ArgumentConcatenationOptions.DoubleQuoted))
                    path = "\"" + path + "\"";
                else if(options.HasFlag(ArgumentConcatenationOptions.SingleQuoted))
                    path = "'" + path + "'";
                sb.Append(path + delimiter);
            }
            // Strips the trailing delimiter: args "a","b" with comma, space and double quotes give
            // "\"a\", \"b\"". No arguments give an empty string.
            return sb.Length > delimiter.Length ? sb.ToString().Substring(0, sb.Length - delimiter.Length) : string.Empty;
        }

        public static IList<String> CompressedFolderExts {
            get { 
                // The first read loads the list from QEnvironment, and later reads return the same
                // array.
                if(compressedExts == null)
                    compressedExts = QEnvironment.GetCompressedFolderExts();
                return compressedExts;
            }
        }
    }
}
