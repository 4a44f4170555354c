/*
 * Loads the program's localized UI strings into per-area string arrays, and adds helpers for
 * plural forms, tolerant formatting and reading strings out of system modules. Initialize builds
 * dic from an optional language XML file. It then fills every key in ResourceNames2.Items from the
 * built-in ';'-separated resources wherever the file's entries are missing, short or blank, and
 * reads an optional culture. Finally it copies each array into the public fields of the nested
 * holder classes, which stay null until then. LoadIndirectString resolves shell resource strings
 * through an optional shared cache, while LoadMenuString and LoadDialogResource read menu item
 * text and dialog control text directly from a module's resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using PritaNix.Interop;
using Res = PritaNix.Resources_String;

namespace PritaNix {
    internal static class StringResources {
        /// <summary>
        /// Built-in resources store each list as one string split on ';', whereas language files
        /// put one entry per line.
        /// </summary>
        private static readonly char[] SEPARATOR_CHAR = new char[] { ';' };
        /// <summary>
        /// Maps each key name to its list of entries. It is created by Initialize and shared by
        /// reference with the holder fields assigned in InitializeFields.
        /// </summary>
        private static Dictionary<string, string[]> dic;
        /// <summary>
        /// Set to true at the very start of Initialize, so it reports that initialization was
        /// attempted even when a later failure was only logged.
        /// </summary>
        public static bool Initialized { get; private set; }
        /// <summary>
        /// Keyed by the raw indirect string; only LoadIndirectString calls made with fCache set
        /// read or write it.
        /// </summary>
        private static IDictionary<string, string> indirectStringCache = new Dictionary<string, string>();
        /// <summary>
        /// An element of this name marks a language file of the current format; its value is also
        /// stored in dic like any other element.
        /// </summary>
        private const string FormatVersion = "FormatVersion";
        private const string KEY_LOCALE = "Locale";
        /// <summary>
        /// Null unless the language file has a Locale element whose first entry names a culture
        /// that CultureInfo recognizes.
        /// </summary>
        public static CultureInfo Locale { get; private set; }

        /// <summary>
        /// Returns the length in UTF-16 units of a null-terminated string; LoadDialogResource uses
        /// it to step its ushort cursor past strings inside a resource.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int lstrlen(IntPtr lpString);

        /// <summary>Call this before everything else.</summary>
        public static void Initialize() {
            try {
                Initialized = true;
                // A new dictionary is created on each call, so calling Initialize again reloads
                // everything from scratch instead of merging; the indirect string cache is left as
                // it is.
                dic = new Dictionary<string, string[]>();
                // Only an existing file is read; otherwise the else branch clears the configured
                // path, so later code sees no language file.
                if(!string.IsNullOrEmpty(Config.Path_LanguageFile) && File.Exists(Config.Path_LanguageFile)) {
                    try {
                        // TOKEN separates the entries in an element's text, while REPATTERN is the
                        // four-character escape \r\n that lets a single entry hold a real line
                        // break.
                        const string TOKEN = "\r\n";
                        const string REPATTERN = "\\r\\n";
                        bool fFormatVersionReaded = false;
                        using(var xr = new XmlTextReader(Config.Path_LanguageFile)) {
                            // With no resolver, the reader does not fetch external entities or
                            // DTDs referenced by the file.
                            xr.XmlResolver = null;
                            while(xr.Read()) {
                                // Every element except root becomes a key, including FormatVersion
                                // and Locale.
                                if(xr.NodeType == XmlNodeType.Element && xr.Name != "root") {
                                    if(xr.Name == FormatVersion)
                                        fFormatVersionReaded = true;
                                    string strLoadedValue = xr.ReadString();
                                    // Element text normally starts with a line break after the
                                    // opening tag, which would otherwise produce an empty first
                                    // entry. For example, text made of a line break, "Open", a
                                    // line break, then "Close\r\nAll" written with literal
                                    // backslashes becomes two entries: "Open", and "Close" and
                                    // "All" joined by a real line break.
                                    if(strLoadedValue.StartsWith(TOKEN))
                                        strLoadedValue = strLoadedValue.Substring(2);
                                    var val = strLoadedValue.Split(new string[] { TOKEN }, System.StringSplitOptions.None);
                                    for(int i = 0; i < val.Length; i++)
                                        val[i] = val[i].Replace(REPATTERN, TOKEN);
                                    // If an element name appears twice, the later element
                                    // overwrites the earlier entry.
                                    dic[xr.Name] = val;
                                }
                            }
                            // The old-format check runs only inside the explorer process; in any
                            // other process, a file without FormatVersion is accepted as it is.
                            if(!fFormatVersionReaded && string.Equals("explorer", Process.GetCurrentProcess().ProcessName, System.StringComparison.OrdinalIgnoreCase)) {
                                throw new FileFormatException("This language file format is old.\r\nPlease convert it with Language File Editor.");
                            }
                        }
                    }
                    catch(XmlException XE) {
                        // An invalid language file exists
                        try {
                            // The error dialog appears only when running in explorer. In every
                            // process, the entries read so far are then discarded and the built-in
                            // strings are used for all keys.
                            if(string.Equals("explorer", Process.GetCurrentProcess().ProcessName, System.StringComparison.OrdinalIgnoreCase)) {
                                string message = QEnvironment.IsJapanese
                                    ? "不正な言語ファイルです。\r\n\r\n\"" + XE.SourceUri + "\"\r\n行: " + XE.LineNumber + "\r\n位置: " + XE.LinePosition + "\r\n\r\n既定の言語リソースが使用されます。"
                                    : "Invalid language file.\r\n\r\n\"" + XE.SourceUri + "\"\r\nLine: " + XE.LineNumber + "\r\nPosition: " + XE.LinePosition + "\r\n\r\nDefault language resource is used.";
                                string caption = QEnvironment.IsJapanese ? "EvbeTec - XML エラー" : "EvbeTec - XML Error";
                                ErrorDialog.Show(ErrorKind.InvalidLanguageXMLFile, IntPtr.Zero, message, caption, null);
                            }
                        }
                        catch {;}
                        // Drops whatever was read before the error, so entries from a half-loaded
                        // file are never mixed with the defaults.
                        dic.Clear();
                    }
                    catch(FileFormatException ffe) {
                        try {
                            // This dialog is not limited by process name, but the exception itself
                            // is only raised inside explorer.
                            ErrorDialog.Show(ErrorKind.InvalidLanguageXMLFile, IntPtr.Zero, ffe.Message, "Old language file", null);
                        }
                        catch {;}
                        dic.Clear();
                    }
                    catch(Exception) {
                        // Any other failure discards the file silently.
                        dic.Clear();
                    }
                }
                else
                    Config.Path_LanguageFile = string.Empty;

                // Fill out empty resources
                foreach(string keyname in ResourceNames2.Items) {
                    // The built-in list sets how many entries a key must have. With built-in
                    // "A;B;C", a loaded ["X"] is padded to ["X","B","C"], and a loaded ["", "Y",
                    // "Z"] has its blank first entry replaced, giving ["A","Y","Z"]. If the
                    // built-in resources lack a key, GetString returns null and Split throws, so
                    // Initialize ends in the outer catch before InitializeFields runs.
                    string[] lang = Res.ResourceManager.GetString(keyname).Split(SEPARATOR_CHAR);
                    string[] loaded = null;
                    dic.TryGetValue(keyname, out loaded);
                    if(loaded == null)
                        dic[keyname] = lang;
                    else {
                        // Padding copies the built-in entries for the positions the file did not
                        // supply, then stores the longer array in place of the loaded one.
                        if(loaded.Length < lang.Length) {
                            var newcol = new List<string>(loaded);
                            for(int i = loaded.Length; i < lang.Length; i++)
                                newcol.Add(lang[i]);
                            loaded = newcol.ToArray();
                            dic[keyname] = loaded;
                        }
                        else if(loaded.Length > lang.Length) {
                            // Trim is called with the built-in count and its result replaces the
                            // stored array; the blank-filling loop below only indexes it up to
                            // lang.Length.
                            loaded = loaded.Trim(lang.Length);
                            dic[keyname] = loaded;
                        }
                        // loaded refers to the array now held in dic, so blank or whitespace-only
                        // entries are replaced in place.
                        for(int i = 0; i < lang.Length; i++)
                            if(string.IsNullOrWhiteSpace(loaded[i]))
                                loaded[i] = lang[i];
                    }
                }

                // Load culture infomation
                Locale = null;
                string[] locale;
                // Locale is not in ResourceNames2.Items, so it never comes from the built-in
                // resources, only from the language file. An unknown culture name makes
                // GetCultureInfo throw; the exception is ignored and Locale stays null.
                if(dic.TryGetValue(KEY_LOCALE, out locale) && locale != null && locale.Length > 0 && !string.IsNullOrEmpty(locale[0])) {
                    try {
                        Locale = CultureInfo.GetCultureInfo(locale[0]);
                    }
                    catch {;}
                }

                // Must run after the fill loop, because InitializeFields indexes dic directly and
                // would throw for any key still missing.
                InitializeFields();
            }
            catch(Exception ex) {
                // Failures are logged rather than rethrown, so callers go on with whatever fields
                // were assigned before the failure, possibly none.
                DebugUtil.AppendToCriticalExceptionLog(ex, "StringResources.Initialize");
            }
        }

        [Conditional("DEBUG")]
        private static void Assert() {
        }

        /// <summary>
        /// Each field holds the entries of one key in file order; the mapping is set in
        /// InitializeFields, and every field is null until that runs.
        /// </summary>
        public static class Global {
            public static string[] _Global;
            public static string[] Menu;
            public static string[] Tooltip;
            public static string[] NotifyIcon;
            public static string[] ShortcutKeyName;
            public static string[] Toolbar;
            public static string[] GroupOpener;
            public static string[] DefaultFont;
            public static string[] ViewColor;
            public static string[] DropHelper;
            public static string[] ShellContextMenu;
            public static string[] Tokens;
            public static string[] ViewSync;
            public static string[] IEWarning;
            public static string[] UserInitialization;
        }

        /// <summary>
        /// Filled from Dialog and the Dialog-prefixed keys.
        /// </summary>
        public static class Dialogs {
            public static string[] _Dialog;
            public static string[] Buttons;
            public static string[] Group;
            public static string[] AppLauncher;
            public static string[] CopyMove;
            public static string[] Library;
            public static string[] Error;
            public static string[] FileHashComputer;
            public static string[] KeyFinder;
            public static string[] VersatileBar;
            public static string[] FileRenamer;
        }

        public static class TabBar {
            public static string[] _TabBar;
            public static string[] Menu;
            public static string[] MenuOrder;
            public static string[] MenuViewActions;
            public static string[] Tooltip;
            public static string[] TooltipViewActions;
            public static string[] DragAndDrop;
        }

        public static class ButtonBar {
            public static string[] Buttons;
            public static string[] Menu;
            public static string[] Tooltip;
        }

        public static class VersatileBar {
            public static string[] Menu;
        }

        public static class DesktopTool {
            public static string[] _DesktopTool;
        }

        /// <summary>
        /// Filled from Option and the Option-prefixed keys; several members are named differently
        /// from their keys.
        /// </summary>
        public static class Option {
            public static string[] _Option;
            public static string[] OptionGenre;
            public static string[] OptionTooltip;
            public static string[] General;
            public static string[] History;
            public static string[] Tab;
            public static string[] Window;
            public static string[] Toolbar;
            public static string[] FolderView;
            public static string[] Appearance;
            public static string[] Group;
            public static string[] AppLauncher;
            public static string[] Plugin;
            public static string[] KeyShortcut;
            public static string[] Preview;
            public static string[] SubFolderMenu;
            public static string[] DesktopTool;
            public static string[] Sounds;
            public static string[] Miscs;
            public static string[] Commandbar;
            public static string[] ExtraView;
            public static string[] Event;
            public static string[] EventSource;
            public static string[] EventActions;
            public static string[] SearchOpt;
        }

        /// <summary>
        /// Replaces each [[singular|plural]] marker with its plural part when c is greater than 1,
        /// and with its singular part otherwise, including for 0 and negative values. The loop
        /// walks the matches of the original string while each pass replaces only the first marker
        /// still present, so markers are used up from left to right. For example, "[[a file|{0}
        /// files]] in [[folder|folders]]" with c = 3 becomes "{0} files in folders".
        /// </summary>
        public static string Pluralize(string strRes, int c) {
            Regex regex = new Regex(@"\[\[(.*?)\|(.*?)\]\]", RegexOptions.Compiled);
            for(Match m = regex.Match(strRes); m.Success; m = m.NextMatch()) {
                if(m.Groups.Count == 3) {
                    strRes = regex.Replace(strRes, m.Groups[(c > 1 ? 2 : 1)].Value, 1);
                }
            }
            return strRes;
        }

        /// <summary>
        /// Picks the plural form first, then substitutes c into {0}; for example, "[[one item|{0}
        /// items]]" with c = 4 gives "4 items".
        /// </summary>
        public static string PluralizeWithFormat(string strRes, int c) {
            return Format(Pluralize(strRes, c), c);
        }

        /// <summary>
        /// Returns an empty string for null or empty input and keeps at most the first 256
        /// characters; a 300-character string comes back as its first 256.
        /// </summary>
        public static string EnsureSafeLength(string str) {
            //https://msdn.microsoft.com/ja-jp/library/windows/desktop/aa365247.aspx?f=255&MSPPError=-2147217396#win32_file_size_limits
            const int MAX_SIZE = 256;
            return string.IsNullOrEmpty(str)
                ? string.Empty
                : str.Length > MAX_SIZE
                    ? str.Substring(0, MAX_SIZE)
                    : str;
        }

        /// <summary>
        /// Null or empty input returns strAlternative. Input longer than maxLen returns
        /// strAlternative when fAlternateIfExcess is set, and its first maxLen characters
        /// otherwise. Any other input is returned unchanged.
        /// </summary>
        public static string EnsureSafeLength(string str, string strAlternative, int maxLen, bool fAlternateIfExcess) {
            return !string.IsNullOrEmpty(str)
                ? str.Length > maxLen
                    ? fAlternateIfExcess
                        ? strAlternative
                        : str.Substring(0, maxLen)
                    : str
                : strAlternative;
        }

        /// <summary>
        /// Catches any exception from string.Format and returns the template untouched. A
        /// translation with a placeholder such as "{1}" but only one argument therefore shows its
        /// raw text instead of throwing.
        /// </summary>
        public static string Format(string format, params object[] args) {
            try {
                return string.Format(format, args);
            }
            catch {
                return format;
            }
        }

        /// <summary>
        /// When fCache is set, a cached value is returned first. Otherwise the string is resolved
        /// through SHLoadIndirectString into a buffer of 260 characters.
        /// </summary>
        public static string LoadIndirectString(string strIndirect, string defaultString, bool fCache = false) {
            string cache;
            if(fCache && indirectStringCache.TryGetValue(strIndirect, out cache))
                return cache;

            // http://msdn.microsoft.com/en-us/library/bb762106%28v=VS.85%29.aspx
            const int MAX = 260;
            var buf = new StringBuilder(MAX);
            // Only a zero (S_OK) result with non-empty text counts as success and is cached. A
            // failure returns defaultString without caching it, so the next call tries again.
            if(PInvoke.SHLoadIndirectString(strIndirect, buf, buf.Capacity, IntPtr.Zero) == 0 && buf.Length > 0) {
                string value = buf.ToString();
                if(fCache)
                    indirectStringCache[strIndirect] = value;
                return value;
            }
            else
                return defaultString;
        }

        #region window menu definition
        /// <summary>
        /// Loads menu resource id from the module at path as image and data only, without running
        /// its code. With index -1 it returns the item texts of the whole menu, otherwise those of
        /// the submenu at that position. It returns null when the module, the menu or the submenu
        /// cannot be loaded.
        /// </summary>
        public static string[] LoadMenuString(string path, int id, int index = -1) {
            // Suppresses the system's critical-error dialogs while the module is opened; the
            // previous mode is restored in the outer finally.
            int prv = PInvoke.SetErrorMode(PInvoke.SEM_FAILCRITICALERRORS);
            try {
                IntPtr hMod = PInvoke.LoadLibraryEx(path, IntPtr.Zero, 0x20/*LOAD_LIBRARY_AS_IMAGE_RESOURCE*/| 0x2/*LOAD_LIBRARY_AS_DATAFILE*/);
                if(hMod != IntPtr.Zero) {
                    try {
                        var hmenu = PInvoke.LoadMenu(hMod, MCR.MAKEINTRESOURCE(id));
                        if(hmenu != IntPtr.Zero) {
                            try {
                                if(index == -1) {
                                    return LoadMenuStringFromHmenu(hmenu);
                                }
                                else {
                                    var submenu = PInvoke.GetSubMenu(hmenu, index);
                                    if(submenu != IntPtr.Zero) {
                                        return LoadMenuStringFromHmenu(submenu);
                                    }
                                }
                            }
                            finally {
                                // The nested finally blocks destroy the menu before the module it
                                // came from is freed, even when reading a string throws.
                                PInvoke.DestroyMenu(hmenu);
                            }
                        }
                    }
                    finally {
                        PInvoke.FreeLibrary(hMod);
                    }
                }
            }
            finally {
                PInvoke.SetErrorMode(prv);
            }
            return null;
        }

        /// <summary>
        /// Items with no text, such as separators, are skipped, so indexes in the result need not
        /// match menu positions.
        /// </summary>
        private static string[] LoadMenuStringFromHmenu(IntPtr hmenu) {
            int count = PInvoke.GetMenuItemCount(hmenu);
            var result = new List<string>();

            for(int i = 0; i < count; i++) {
                // The first call passes no buffer and returns the text length in characters. The
                // buffer then gets length*2+2 bytes, enough for the UTF-16 text plus its
                // terminator, and length+1 is passed as the character limit; a 5-character item
                // gets 12 bytes and a limit of 6.
                int length = PInvoke.GetMenuString(hmenu, i, IntPtr.Zero, 0, 0x0400/*MF_BYPOSITION*/);
                if(length > 0) {
                    var buf = Marshal.AllocCoTaskMem(length * 2 + 2);
                    if(buf != IntPtr.Zero) {
                        try {
                            // https://msdn.microsoft.com/ja-jp/library/windows/desktop/ms647980.aspx
                            if(PInvoke.GetMenuString(hmenu, i, buf, length + 1, 0x0400/*MF_BYPOSITION*/) > 0)
                                result.Add(Marshal.PtrToStringUni(buf));
                        }
                        finally {
                            Marshal.FreeCoTaskMem(buf);
                        }
                    }
                }
            }
            return result.ToArray();
        }
        #endregion

        #region dialog definition
        /// <summary>
        /// Reads the dialog resource whose ID is index from the module at path, after expanding
        /// environment variables. It returns the title text of each control in template order, with
        /// null for a control whose title is an ordinal, and caption receives the dialog's own
        /// title. Only extended templates are parsed; a classic template, a missing resource or a
        /// module that cannot be loaded returns null.
        /// </summary>
        public static unsafe string[] LoadDialogResource(string path, int index, out string caption) {
            caption = null;
            int prv = PInvoke.SetErrorMode(PInvoke.SEM_FAILCRITICALERRORS);
            try {
                var hMod = PInvoke.LoadLibraryEx(PathString.ExpandEnvironmentVariables(path), IntPtr.Zero, 0x20/*LOAD_LIBRARY_AS_IMAGE_RESOURCE*/| 0x2/*LOAD_LIBRARY_AS_DATAFILE*/);
                if(hMod != IntPtr.Zero) {
                    try {
                        var hResInfo = PInvoke.FindResource(hMod, MCR.MAKEINTRESOURCE(index), (IntPtr)5/*RT_DIALOG*/);
                        if(hResInfo != IntPtr.Zero) {
                            IntPtr hMem = PInvoke.LoadResource(hMod, hResInfo);
                            IntPtr data = PInvoke.LockResource(hMem);

                            #region read dialog
                            // Walks the template with a 16-bit cursor. An extended template starts
                            // with a version word followed by 0xFFFF, which is what curs[1]
                            // checks.
                            ushort* curs = (ushort*)data.ToPointer();
                            // https://msdn.microsoft.com/ja-jp/library/ms647583.aspx
                            if(curs[1] == 0xFFFF) {// extended dialog template header
                                var dtex = (DLGTEMPLATEEX*)curs;
                                // Taken together, this tests whether either the DS_SETFONT bit or
                                // the DS_FIXEDSYS bit is present; when it is, a font block follows
                                // the title.
                                bool fUseFont = (dtex->style & 0x40/*DS_SETFONT*/) != 0
                                    || (dtex->style & (0x40/*DS_SETFONT*/| 8/*DS_FIXEDSYS*/)) != 0;

                                curs = (ushort*)(data + sizeof(DLGTEMPLATEEX)).ToPointer();
                                // https://msdn.microsoft.com/ja-jp/library/ms644996.aspx
                                curs = (ushort*)((ulong)curs + 1 & 0xFFFFFFFFFFFFFFFE); // ensure pointer alignment
                                // This is the menu field. A zero word means no menu and takes one
                                // word; 0xFFFF means an ordinal follows and takes two words;
                                // anything else is a null-terminated string, skipped by its length
                                // plus its terminator.
                                if(*curs == 0) curs++;
                                else if(*curs == 0xFFFF) curs += 2;
                                else curs += lstrlen((IntPtr)curs) + 1;

                                curs = (ushort*)((ulong)curs + 1 & 0xFFFFFFFFFFFFFFFE); // ensure pointer alignment
                                // The window class field, encoded the same way as the menu field.
                                if(*curs == 0) curs++;
                                else if(*curs == 0xFFFF) curs += 2;
                                else curs += lstrlen((IntPtr)curs) + 1;

                                // PtrToStringUni copies the title into a managed string, which
                                // must happen before FreeLibrary releases the mapped module in the
                                // finally.
                                curs = (ushort*)((ulong)curs + 1 & 0xFFFFFFFFFFFFFFFE); // ensure pointer alignment
                                // caption
                                caption = Marshal.PtrToStringUni((IntPtr)curs);
                                curs += lstrlen((IntPtr)curs) + 1;

                                // The font block is a point size, a weight, and one word holding
                                // the italic and charset bytes, followed by the typeface name
                                // string, which is also skipped.
                                if(fUseFont) {
                                    // https://msdn.microsoft.com/ja-jp/library/ms645475.aspx
                                    curs++;// pointsize
                                    curs++;// weight
                                    curs++;// italic
                                    curs = (ushort*)((ulong)curs + 1 & 0xFFFFFFFFFFFFFFFE); // ensure pointer alignment
                                    curs += lstrlen((IntPtr)curs) + 1;
                                }

                                var result = new List<string>();
                                // Each control starts on a 4-byte boundary: (x + 3) & ~3 moves
                                // 0x1006 to 0x1008. The fixed DLGITEMTEMPLATEEX part is skipped,
                                // then the class, then the title, which is the only part kept.
                                for(int i = 0; i < dtex->cDlgItems; i++) {
                                    // https://msdn.microsoft.com/ja-jp/library/ms645389.aspx
                                    curs = (ushort*)((ulong)curs + 3 & 0xFFFFFFFFFFFFFFFC); // ensure pointer alignment
                                    curs = (ushort*)((byte*)curs + sizeof(DLGITEMTEMPLATEEX));
                                    curs = (ushort*)((ulong)curs + 1 & 0xFFFFFFFFFFFFFFFE); // ensure pointer alignment
                                    if(*curs == 0xFFFF) curs += 2; // predefined class
                                    else curs += lstrlen((IntPtr)curs) + 1;

                                    curs = (ushort*)((ulong)curs + 1 & 0xFFFFFFFFFFFFFFFE); // ensure pointer alignment
                                    // An ordinal title adds null, so the result keeps exactly one
                                    // entry per control and positions match control order.
                                    if(*curs == 0xFFFF) {
                                        curs += 2;
                                        result.Add(null);
                                    }
                                    else {
                                        string text = Marshal.PtrToStringUni((IntPtr)curs);
                                        result.Add(text);
                                        curs += lstrlen((IntPtr)curs) + 1;
                                    }

                                    // The word after the title gives the byte size of the creation
                                    // data that follows. That data is skipped by byte count, and
                                    // the next pass realigns to 4 bytes.
                                    var datalen = *curs++;
                                    if(datalen > 0) {
                                        curs = (ushort*)((ulong)curs + 1 & 0xFFFFFFFFFFFFFFFE); // ensure pointer alignment
                                        byte* temp = (byte*)curs;
                                        temp += datalen;
                                        curs = (ushort*)temp;
                                    }
                                }

                                return result.ToArray();
                            }
                            #endregion
                        }
                    }
                    finally {
                        PInvoke.FreeLibrary(hMod);
                    }
                }
            }
            finally {
                PInvoke.SetErrorMode(prv);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// In DEBUG builds only, writes a language-file fragment built from the built-in resources
        /// to LanguageTemplatePart.xml on the desktop, as UTF-8, overwriting any earlier copy. Each
        /// key becomes an element whose text starts with a line break and holds one entry per line,
        /// the layout that Initialize splits apart again. Empty entries become "(n/a)", real line
        /// breaks inside an entry become the \r\n escape, and XML special characters are escaped.
        /// No root element is written.
        /// </summary>
        [Conditional("DEBUG")]
        public static void MakeLanguageFile() {
            string xml = string.Empty;
            string substituteEmpty = "(n/a)";
            foreach(string keyname in ResourceNames2.Items) {
                var langalter = Res.ResourceManager.GetString(keyname).Split(SEPARATOR_CHAR);
                xml += "<" + keyname + ">\r\n";
                foreach(string value2 in langalter) {
                    string v = value2;
                    if(v.Length == 0)
                        v = substituteEmpty;
                    xml += System.Security.SecurityElement.Escape(v.Replace("\r\n", "\\r\\n")) + "\r\n";
                }
                // Because of the line break before the closing tag, reading the element back
                // yields one extra empty entry at the end, which Initialize's length check sees as
                // longer than the built-in list.
                xml += "</" + keyname + ">\r\n\r\n\r\n";
            }
            using(var sw = new System.IO.StreamWriter(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + @"\LanguageTemplatePart.xml", false, System.Text.Encoding.UTF8)) {
                sw.Write(xml);
            }
        }

        /// <summary>
        /// Copies each dic entry into its holder field, looked up by literal key string. The arrays
        /// are shared, not copied, so changing an element through a field also changes dic. A key
        /// string here that matches no ResourceNames2 constant throws KeyNotFoundException unless
        /// the language file supplied that key.
        /// </summary>
        private static void InitializeFields() {
            Global._Global = dic["Global"];
            Global.Menu = dic["GlobalMenu"];
            Global.Tooltip = dic["GlobalTooltip"];
            Global.NotifyIcon = dic["NotifyIcon"];
            Global.ShortcutKeyName = dic["ShortcutKeyName"];
            Global.Toolbar = dic["GlobalToolbar"];
            Global.DefaultFont = dic["DefaultFont"];
            Global.GroupOpener = dic["GroupOpener"];
            Global.ViewColor = dic["ViewColor"];
            Global.DropHelper = dic["DropHelper"];
            Global.ShellContextMenu = dic["ShellContextMenu"];
            Global.Tokens = dic["GlobalTokens"];
            Global.ViewSync = dic["ViewSync"];
            Global.IEWarning = dic["IEWarning"];
            Global.UserInitialization = dic["UserInitialization"];

            Dialogs._Dialog = dic["Dialog"];
            Dialogs.Buttons = dic["DialogButtons"];
            Dialogs.Group = dic["DialogGroup"];
            Dialogs.AppLauncher = dic["DialogAppLauncher"];
            Dialogs.CopyMove = dic["DialogCopyMove"];
            Dialogs.Library = dic["DialogLibrary"];
            Dialogs.Error = dic["DialogError"];
            Dialogs.FileHashComputer = dic["DialogFileHashComputer"];
            Dialogs.KeyFinder = dic["DialogKeyFinder"];
            Dialogs.VersatileBar = dic["DialogVersatileBar"];
            Dialogs.FileRenamer = dic["DialogFileRenamer"];

            TabBar._TabBar = dic["TabBar"];
            TabBar.Menu = dic["TabBarMenu"];
            TabBar.MenuOrder = dic["TabBarMenuOrder"];
            TabBar.MenuViewActions = dic["TabBarMenuViewActions"];
            TabBar.Tooltip = dic["TabBarTooltip"];
            TabBar.TooltipViewActions = dic["TabBarTooltipViewActions"];
            TabBar.DragAndDrop = dic["TabBarDragAndDrop"];

            ButtonBar.Buttons = dic["ButtonBarButtons"];
            ButtonBar.Menu = dic["ButtonBarMenu"];
            ButtonBar.Tooltip = dic["ButtonBarTooltip"];

            VersatileBar.Menu = dic["VersatileBarMenu"];

            DesktopTool._DesktopTool = dic["DesktopTool"];

            Option._Option = dic["Option"];
            Option.OptionGenre = dic["OptionGenre"];
            Option.OptionTooltip = dic["OptionTooltip"];
            Option.General = dic["OptionGeneral"];
            Option.History = dic["OptionHistory"];
            Option.Tab = dic["OptionTab"];
            Option.Window = dic["OptionWindow"];
            Option.Toolbar = dic["OptionToolbar"];
            Option.FolderView = dic["OptionFolderView"];
            Option.Appearance = dic["OptionAppearance"];
            Option.Group = dic["OptionGroup"];
            Option.AppLauncher = dic["OptionAppLauncher"];
            Option.Plugin = dic["OptionPlugin"];
            Option.KeyShortcut = dic["OptionKeyShortcuts"];
            Option.Preview = dic["OptionPreview"];
            Option.SubFolderMenu = dic["OptionSubFolderMenu"];
            Option.DesktopTool = dic["OptionDesktopTool"];
            Option.Sounds = dic["OptionSound"];
            Option.Miscs = dic["OptionMiscs"];
            Option.Commandbar = dic["OptionCommandBar"];
            Option.ExtraView = dic["OptionExtraView"];
            Option.Event = dic["OptionEvent"];
            Option.EventSource = dic["OptionEventSource"];
            Option.EventActions = dic["OptionEventActions"];
            Option.SearchOpt = dic["OptionSearchOpt"];

            CommandBar.Type = dic["CommandBarType"];
            CommandBar.SubType = dic["CommandBarSubType"];
            CommandBar.FileAction = dic["CommandBarFileAction"];
            CommandBar.GroupAction = dic["CommandBarGroupAction"];
            CommandBar.Editor = dic["CommandBarEditor"];
            CommandBar.DragDrop = dic["CommandBarDragDrop"];
            CommandBar.Tokens = dic["CommandTokens"];
            CommandBar.WindowSize = dic["CommandBarWindowSize"];
            CommandBar.Dialog = dic["CommandBarDialog"];
        }

        /// <summary>
        /// These strings are loaded from shell32 through the cache; the first four fallback texts
        /// contain a %1 placeholder.
        /// </summary>
        public static string CopyTo { get { return LoadIndirectString(@"@shell32.dll,-49872", "Copy to %1", true); } }
        public static string MoveTo { get { return LoadIndirectString(@"@shell32.dll,-49873", "Move to %1", true); } }
        public static string LinkIn { get { return LoadIndirectString(@"@shell32.dll,-49874", "Create link in %1", true); } }
        public static string OpenWith { get { return LoadIndirectString("@shell32.dll,-49875", "Open with %1", true); } }
        public static string Copy { get { return LoadIndirectString(@"@shell32.dll,-4146", "Copy", true); } }
        public static string Move { get { return LoadIndirectString(@"@shell32.dll,-4145", "Move", true); } }
        public static string Link { get { return LoadIndirectString(@"@shell32.dll,-4149", "Link", true); } }
        /// <summary>
        /// OpenHelp is resolved again on every read because it passes false for fCache.
        /// </summary>
        public static string OpenHelp { get { return LoadIndirectString(@"@shell32.dll,-4465", "Opens Help.", false); } }

        /// <summary>
        /// Filled from the CommandBar-prefixed keys and from CommandTokens.
        /// </summary>
        public static class CommandBar {
            public static string[] Type;
            public static string[] SubType;
            public static string[] FileAction;
            public static string[] GroupAction;
            public static string[] Editor;
            public static string[] DragDrop;
            public static string[] Tokens;
            public static string[] WindowSize;
            public static string[] Dialog;
        }
        /// <summary>
        /// In DEBUG builds only, writes a desktop file named with Res._lang. It holds the current
        /// time, Res._lang, and for each resource in the current-culture set, loaded with
        /// parent-culture fallback, its name and how many ';'-separated entries it has.
        /// </summary>
        [Conditional("DEBUG")]
        public static void VerifyResourceCounts() {
            using(var file = new StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\ResourceVerification_" + Res._lang + ".txt")) {
                file.WriteLine(DateTime.Now);
                file.WriteLine(Res._lang);
                foreach(DictionaryEntry item in Res.ResourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, true)) {
                    // Split always returns at least one element, so an empty resource counts as 1
                    // item and "a;b;" counts as 3.
                    int count = item.Value.ToString().Split(new char[] { ';' }).Length;
                    file.WriteLine(item.Key.ToString() + "\t" + count.ToString() + " items");
                }
            }
        }
    }
}
