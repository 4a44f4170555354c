/*
 * Keeps an in-memory list of folder-view color rules loaded from the user's registry settings. It
 * answers which foreground and background color applies to an item, either by its position in an
 * IFolderView or by its path. Initialize fills the list and sets Enabled, Save writes a list back
 * in the same value layout, and Update renames or drops path rules and can persist the result. It
 * also registers or removes a per-user shell verb for all file-system objects, and OnVerbInvoked
 * passes the selected paths to an external setter program. Colors are Win32 COLORREF ints in which
 * any bit of the top byte marks a disabled color. Further helpers derive lighter or darker colors
 * from cached accent and desktop-background colors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Microsoft.Win32;
using PritaNix.Interop;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;


namespace PritaNix {
    /// <summary>
    /// All state is static and shared. The rule list starts empty, so TryGetColors finds nothing
    /// until Initialize has loaded rules.
    /// </summary>
    internal static class ViewColorManager {
        /// <summary>
        /// 全フォルダビューの色設定リストを読み込む
        /// </summary>
        public static void Initialize() {
            try {
                // Clearing first makes a repeated Initialize replace the rules instead of
                // appending duplicates. If opening the key then throws, the list stays empty.
                lstAllPaths.Clear();

                using(RegistryKey rk = RegistryUtil.OpenUserRoot("FolderView\\Colors", false, false)) {
                    if(rk != null) {
                        // Each named value is one rule. The unnamed default value is skipped, and
                        // a value that is not a string array reaches TryParseToColors as null and
                        // is rejected. The inner try lets one bad value be dropped without
                        // stopping the rest.
                        foreach(string name in rk.GetValueNames()) {
                            try {
                                FolderViewItemColor fvic;
                                if(name.Length > 0 && TryParseToColors(rk.GetValue(name) as string[], out fvic)) {
                                    lstAllPaths.Add(fvic);
                                }
                            }
                            catch {
                            }
                        }
                    }
                }
                // Enabled is true only when the extended-color option is not switched off in
                // Config and at least one rule was parsed.
                Enabled = !Config.Bool(Scts.ViewDisableExtendedColor) && lstAllPaths.Count > 0;
            }
            catch(Exception ex) {
                // Failures are only logged. Enabled then keeps whatever value it had before the
                // call.
                DebugUtil.AppendToCriticalExceptionLog(ex, "ViewColorManager.Initialize");
            }
        }
        /// <summary>
        /// フォルダビューの色設定ツールのシェル拡張をインストールする
        /// </summary>
        /// <param name="fInstall"></param>
        public static void InstallShellExtension(bool fInstall) {
            try {
                // The key is opened under HKEY_CURRENT_USER\Software\Classes, so installing and
                // removing affect only the current user's registration.
                using(RegistryKey root = Registry.CurrentUser.OpenSubKey("Software\\Classes", true)) {
                    if(root != null) {
                        if(fInstall) {
                            using(RegistryKey rk = root.CreateSubKey("AllFilesystemObjects\\shell\\EvbeTec.editColor")) {
                                // The default value is the menu text, taken from the string
                                // resources through EnsureSafeLength with a limit of 64. Position
                                // "Bottom" places the verb at the end of the menu.
                                rk.SetValue(string.Empty, StringResources.EnsureSafeLength(StringResources.Global.ViewColor[0], Resources_String.ViewColor, 64, true));
                                rk.SetValue("Position", "Bottom");
                                using(RegistryKey subkey = rk.CreateSubKey("DropTarget")) {
                                    // The DropTarget CLSID is the GUID of StaticVerbInvocation in
                                    // braced "B" form, so the shell routes the verb to that COM
                                    // class.
                                    subkey.SetValue("CLSID", typeof(StaticVerbInvocation).GUID.ToString("B"));
                                }
                            }
                        }
                        else {
                            /// 指定されたキーとその配下のサブキー、値を削除します。
                            /// また、サブキーが値をひとつも持っていなかった場合には、さらに上のキーも削除します。
                            bool fLeave1 = true;
                            // Removal deletes the verb key and then prunes parents that became
                            // empty. For example, if shell held only this verb and no values,
                            // shell is deleted, and if AllFilesystemObjects then has no subkeys or
                            // values, it is deleted as well. fLeave1 starts true, so a missing
                            // AllFilesystemObjects key leads to no further deletes.
                            using(RegistryKey parent1 = root.OpenSubKey("AllFilesystemObjects", true)) {
                                if(parent1 != null) {
                                    bool fLeave2 = true;
                                    using(RegistryKey parent2 = parent1.OpenSubKey("shell", true)) {
                                        if(parent2 != null) {
                                            parent2.DeleteSubKeyTree("EvbeTec.editColor", false);
                                            // fLeave2 stays true while other verbs or values
                                            // remain under shell, which keeps them from being
                                            // deleted along with the parent.
                                            fLeave2 = (parent2.GetSubKeyNames().Length != 0) || (parent2.GetValueNames().Length != 0);
                                        }
                                    }
                                    if(!fLeave2) {
                                        parent1.DeleteSubKeyTree("shell", false);
                                    }
                                    // This check runs after shell may have been removed, so it
                                    // sees the pruned state.
                                    fLeave1 = (parent1.GetSubKeyNames().Length != 0) || (parent1.GetValueNames().Length != 0);
                                }
                            }
                            if(!fLeave1) {
                                root.DeleteSubKeyTree("AllFilesystemObjects", false);
                            }
                        }
                    }
                }
            }
            catch(Exception) {
            }
        }
        /// <summary>
        /// 設定ツールを起動
        /// </summary>
        /// <param name="pDataObj"></param>
        /// <returns></returns>
        public static int OnVerbInvoked(IDataObject pDataObj) {
            /// 選択されたアイテムのパスを渡して設定ツールを実行
            object comItemArray = null;
            try {
                // A zero HRESULT (S_OK) means the data object was converted to a shell item array.
                if(PInvoke.SHCreateShellItemArrayFromDataObject(pDataObj, COMGUIDS.IID_IShellItemArray, out comItemArray) == 0) {
                    IShellItemArray itemArray = comItemArray as IShellItemArray;
                    if(itemArray != null) {
                        List<nint> list = itemArray.ExtractToPidl();
                        if(list.Count > 0) {
                            string strArguments = string.Empty;
                            int nCount = 0;
                            foreach(nint pidl in list) {
                                /// 登録できる色のパスの数は32個まで
                                using(ShellItem si = new ShellItem(pidl, true)) {
                                    if(si.HasPath) {
                                        // Each path is quoted and followed by a space. Two items
                                        // C:\a and C:\b give "C:\a" "C:\b" with a trailing space
                                        // that is trimmed later.
                                        strArguments += ("\"" + si.Path + "\" ");
                                        // Only items that have a file-system path are counted.
                                        // When the count passes MAXPARAMCOUNT, that is on the 33rd
                                        // such item, a warning is shown and the method returns
                                        // without starting the tool at all.
                                        if(++nCount > MAXPARAMCOUNT) {
                                            MessageBox.Show("You are creating too many color items.\r\n\r\nPlease consider using Conditions to avoid affecting performance.", "EvbeTec", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            return 0;
                                        }
                                    }
                                }
                            }
                            // If no selected item had a path, the string stays empty and no
                            // process is started.
                            strArguments = strArguments.Trim();
                            if(strArguments.Length > 0) {
                                // The setter executable is looked up under the Program Files
                                // folder. The quoted paths are passed as its command line.
                                Process.Start(new ProcessStartInfo(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\EvbeTec\\ShellExt\\ViewColor\\ViewColorSetter.exe") {
                                    Arguments = strArguments
                                });
                            }
                        }
                    }
                }
            }
            catch(Exception) {
            }
            finally {
                // The finally block runs on the early return too, so both the item array and the
                // incoming data object are released on every path.
                if(comItemArray != null) {
                    Marshal.ReleaseComObject(comItemArray);
                }
                QMarshal.ReleaseComObject(pDataObj);
            }
            // The result is 0 whatever happened. Exceptions from creating the array or starting
            // the process are swallowed.
            return 0;
        }
        /// <summary>
        /// フォルダビューの色取得
        /// </summary>
        /// <param name="folderView"></param>
        /// <param name="fDesktop"></param>
        /// <param name="index"></param>
        /// <param name="currentView"></param>
        /// <param name="colorFore"></param>
        /// <param name="colorBack"></param>
        /// <returns></returns>
        public static bool TryGetColors(IFolderView folderView, bool fDesktop, int index, FOLDERVIEWMODE currentView, out int colorFore, out int colorBack) {
            // A value of -1 in colorFore or colorBack means no color. Rules are checked in list
            // order, and each side takes the first valid color among the matching rules. For
            // example, rule 1 matches with red foreground and a disabled background, then rule 2
            // matches with blue background: the result is red on blue and true. The loop stops as
            // soon as both sides are set.
            bool fFolder;
            string path;
            string displayName;
            /// 指定されたフォルダビューに置いた指定された番目のアイテムのパスと種類を取得する
            GetPathForListViewItem(folderView, index, out fFolder, out path, out displayName);
            // Both outputs are reset before the path check, so a false result always comes with -1
            // in both.
            colorFore = colorBack = -1;
            if(path != null) {
                foreach(FolderViewItemColor fvic in lstAllPaths) {
                    /// 指定されたアイテムが色設定に一致しているか判定
                    if(fvic.IsMatch(path, displayName, fFolder, fDesktop, false, index, currentView)) {
                        if((colorFore == -1) && IsValidColor(fvic.ForeColor)) {
                            colorFore = fvic.ForeColor;
                        }
                        if((colorBack == -1) && IsValidColor(fvic.BackColor)) {
                            colorBack = fvic.BackColor;
                        }
                        if((colorFore != -1) && (colorBack != -1)) {
                            return true;
                        }
                    }
                }
                // True when at least one side was found, for example a foreground from one rule
                // while no matching rule had a valid background.
                return ((colorFore != -1) || (colorBack != -1));
            }
            return false;
        }
        /// <summary>
        /// パスから色取得
        /// </summary>
        /// <param name="path"></param>
        /// <param name="displayName"></param>
        /// <param name="fFolder"></param>
        /// <param name="colorFore"></param>
        /// <param name="colorBack"></param>
        /// <returns></returns>
        public static bool TryGetColors(string path, string displayName, bool fFolder, out int colorFore, out int colorBack) {
            // Same first-valid-wins merge as the view overload. Here there is no folder view, so
            // false is passed as the desktop flag, true as the next flag, -1 as the index and
            // FVM_AUTO as the view mode.
            colorFore = colorBack = -1;
            foreach(FolderViewItemColor fvic in lstAllPaths) {
                /// 指定されたアイテムが色設定に一致しているか判定
                if(fvic.IsMatch(path, displayName, fFolder, false, true, -1, FOLDERVIEWMODE.FVM_AUTO)) {
                    if((colorFore == -1) && IsValidColor(fvic.ForeColor)) {
                        colorFore = fvic.ForeColor;
                    }
                    if((colorBack == -1) && IsValidColor(fvic.BackColor)) {
                        colorBack = fvic.BackColor;
                    }
                    if((colorFore != -1) && (colorBack != -1)) {
                        return true;
                    }
                }
            }
            // This returns true when either side was found, the same result as the view overload's
            // final expression.
            if(colorFore == -1) {
                return colorBack != -1;
            }
            return true;
        }
        /// <summary>
        /// 指定されたフォルダビューに置いた指定された番目のアイテムのパスと種類を取得する
        /// </summary>
        /// <param name="folderView"></param>
        /// <param name="index"></param>
        /// <param name="fFolder"></param>
        /// <param name="path"></param>
        /// <param name="displayName"></param>
        private static void GetPathForListViewItem(IFolderView folderView, int index, out bool fFolder, out string path, out string displayName) {
            // The defaults describe failure: path stays null, which TryGetColors treats as no
            // color, and fFolder stays true.
            fFolder = true;
            path = displayName = null;
            IShellFolder psf = null;
            nint pidl = IntPtr.Zero;
            try {
                if(folderView != null) {
                    folderView.GetShellFolder(out psf);
                    // Item returns a PIDL that this method owns. It is freed with CoTaskMemFree in
                    // the finally block, and the shell folder is released there too.
                    if((psf != null) && (folderView.Item(index, out pidl) == 0)) {
                        // The parsing name, a full path where the item has one, is what rules
                        // match against. The normal name is the name shown in the view.
                        if((psf.GetDisplayNameOf(pidl, SHGDNF.FORPARSING, out path) == 0) && (psf.GetDisplayNameOf(pidl, SHGDNF.NORMAL, out displayName) == 0)) {
                            // Only STREAM and FOLDER are requested. An item counts as a folder
                            // only when it has FOLDER without STREAM, so a stream the shell also
                            // browses as a folder is treated as a file.
                            SFGAO sfgaoOut = (SFGAO.STREAM | SFGAO.FOLDER);
                            // If the attribute query fails, fFolder keeps its default of true.
                            if(psf.GetAttributesOf(1, new IntPtr[] { pidl }, ref sfgaoOut) == 0) {
                                fFolder = (sfgaoOut.HasFlag(SFGAO.FOLDER) && !sfgaoOut.HasFlag(SFGAO.STREAM));
                            }
                        }
                    }
                }
            }
            finally {
                if(pidl != IntPtr.Zero) {
                    PInvoke.CoTaskMemFree(pidl);
                }
                if(psf != null) {
                    Marshal.ReleaseComObject(psf);
                }
            }
        }
        /// <summary>
        /// 色設定の文字列をパースして色設定に追加
        /// </summary>
        /// <param name="strs"></param>
        /// <param name="fvic"></param>
        /// <returns></returns>
        private static bool TryParseToColors(string[] strs, out FolderViewItemColor fvic) {
            // The expected layout is: path, foreground, background and conditions, all required,
            // followed by optional enabled-conditions, dynamic foreground and dynamic background.
            // This is the same seven-entry order that Save writes.
            string pathValue = string.Empty;
            int fore = -1;
            int back = -1;
            FolderViewColorConditions conditions = 0;
            FolderViewColorEnabledConditions enableds = FolderViewColorEnabledConditions.ZeroMeansAll;
            FolderViewDynamicColor dynamicColorFore = FolderViewDynamicColor.None;
            FolderViewDynamicColor dynamicColorBack = FolderViewDynamicColor.None;
            fvic = null;
            // A null array or one with fewer than four entries is rejected, and fvic stays null.
            if((strs != null) && (strs.Length >= 4)) {
                pathValue = strs[0] ?? string.Empty;
                // int.TryParse writes 0 when the text cannot be parsed, so the -1 initial value
                // does not survive a present but unreadable entry.
                int.TryParse(strs[1], out fore);
                int.TryParse(strs[2], out back);
                int tmpConditions;
                int.TryParse(strs[3], out tmpConditions);
                conditions = (FolderViewColorConditions)tmpConditions;
                int tmpLife;
                if((strs.Length > 4) && int.TryParse(strs[4], out tmpLife)) {
                    enableds = (FolderViewColorEnabledConditions)tmpLife;
                }
                int tmpDynamicColorFore;
                if((strs.Length > 5) && int.TryParse(strs[5], out tmpDynamicColorFore)) {
                    dynamicColorFore = (FolderViewDynamicColor)tmpDynamicColorFore;
                }
                int tmpDynamicColorBack;
                if((strs.Length > 6) && int.TryParse(strs[6], out tmpDynamicColorBack)) {
                    dynamicColorBack = (FolderViewDynamicColor)tmpDynamicColorBack;
                }
                // When the enabled set is ZeroMeansAll, because the fifth entry is absent or holds
                // that value, it is rebuilt from the condition groups that have bits set. For
                // example, conditions with bits only in TypeMask and ViewMask yield Type|View.
                if(enableds == FolderViewColorEnabledConditions.ZeroMeansAll) {
                    enableds = FolderViewColorEnabledConditions.Disabled;
                    if((conditions & FolderViewColorConditions.LocMask) != 0) {
                        enableds |= FolderViewColorEnabledConditions.Location;
                    }
                    if((conditions & FolderViewColorConditions.TypeMask) != 0) {
                        enableds |= FolderViewColorEnabledConditions.Type;
                    }
                    if((conditions & FolderViewColorConditions.ViewMask) != 0) {
                        enableds |= FolderViewColorEnabledConditions.View;
                    }
                    if((conditions & FolderViewColorConditions.IndexMask) != 0) {
                        enableds |= FolderViewColorEnabledConditions.Index;
                    }
                    // Within this branch, a rule that has no parsing bit is given FullPath.
                    if((conditions & FolderViewColorConditions.ParsingMask) == 0) {
                        conditions |= FolderViewColorConditions.FullPath;
                    }
                }
                fvic = new FolderViewItemColor(pathValue, fore, back, conditions, enableds, dynamicColorFore, dynamicColorBack);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 指定された色が有効か判定
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static bool IsValidColor(int color) {
            // Any set bit in the top byte marks a color as disabled. 0x00FF0000 is valid, while -1
            // (all bits set) is disabled, which is why -1 also works as the "no color" value in
            // TryGetColors.
            return ((color & FLAG_COLORDISABLED) == 0);
        }
        /// <summary>
        /// 指定された色と有効フラグから色情報形式に変換する
        /// </summary>
        /// <param name="color"></param>
        /// <param name="fEnabled"></param>
        /// <returns></returns>
        public static int MakeColor(Color color, bool fEnabled) {
            // ToWin32 yields 0x00BBGGRR. A disabled color also gets the top byte set, so pure red
            // disabled becomes 0xFF0000FF, which is a negative int.
            return ColorTranslator.ToWin32(color) | (fEnabled ? 0 : unchecked((int)FLAG_COLORDISABLED));
        }

        /// <summary>
        /// フォルダビューの色設定の機能が有効か判定
        /// </summary>
        public static bool Enabled { 
            // Enabled can be set from outside, but each Initialize call overwrites it.
            get; set; 
        }
        /// <summary>
        /// 色設定リストのアイテムのプロパティ
        /// </summary>
        public static IEnumerable<FolderViewItemColor> Items {
            get {
                // This returns the cached list object itself. Update replaces the field with a new
                // list, so an enumerable obtained earlier keeps showing the old rules.
                return lstAllPaths;
            }
        }
        /// <summary>
        /// 条件表現を文字列に変換
        /// </summary>
        /// <param name="cnd"></param>
        /// <param name="enableds"></param>
        /// <param name="dynamicColorFore"></param>
        /// <param name="dynamicColorBack"></param>
        /// <returns></returns>
        public static string ConditionsToString(FolderViewColorConditions cnd, FolderViewColorEnabledConditions enableds, FolderViewDynamicColor dynamicColorFore, FolderViewDynamicColor dynamicColorBack) {
            // Labels come from LocalizedStrings by fixed index. The type, view, index and location
            // groups are listed only when their flag is set in enableds, and FullPath is listed
            // whatever enableds holds. Odd wins over Even. For example, Type enabled with the
            // Folder and File bits gives "Folder, File". The dynamic-color labels are appended
            // whenever the dynamic color is not None.
            string[] str = LocalizedStrings;
            string result = "";
            if(enableds.HasFlag(FolderViewColorEnabledConditions.Type)) {
                if(cnd.HasFlag(FolderViewColorConditions.Folder)) {
                    result += (str[0] + ", ");
                }
                if(cnd.HasFlag(FolderViewColorConditions.File)) {
                    result += (str[1] + ", ");
                }
                if(cnd.HasFlag(FolderViewColorConditions.Drive)) {
                    result += (str[2] + ", ");
                }
            }
            if(enableds.HasFlag(FolderViewColorEnabledConditions.View)) {
                if(cnd.HasFlag(FolderViewColorConditions.Icon)) {
                    result += (str[3] + ", ");
                }
                if(cnd.HasFlag(FolderViewColorConditions.SmallIcon)) {
                    result += (str[4] + ", ");
                }
                if(cnd.HasFlag(FolderViewColorConditions.List)) {
                    result += (str[5] + ", ");
                }
                if(cnd.HasFlag(FolderViewColorConditions.Details)) {
                    result += (str[6] + ", ");
                }
                if(cnd.HasFlag(FolderViewColorConditions.Tile)) {
                    result += (str[7] + ", ");
                }
                if(cnd.HasFlag(FolderViewColorConditions.Content)) {
                    result += (str[8] + ", ");
                }
            }
            if(enableds.HasFlag(FolderViewColorEnabledConditions.Index)) {
                if(cnd.HasFlag(FolderViewColorConditions.Odd)) {
                    result += (str[9] + ", ");
                }
                else if(cnd.HasFlag(FolderViewColorConditions.Even)) {
                    result += (str[10] + ", ");
                }
            }
            if(cnd.HasFlag(FolderViewColorConditions.FullPath)) {
                result += (str[11] + ", ");
            }
            if(enableds.HasFlag(FolderViewColorEnabledConditions.Location)) {
                if(cnd.HasFlag(FolderViewColorConditions.FolderWindow)) {
                    result += (str[13] + ", ");
                }
                if(cnd.HasFlag(FolderViewColorConditions.Desktop)) {
                    result += (str[14] + ", ");
                }
                if(cnd.HasFlag(FolderViewColorConditions.SubfolderMenu)) {
                    result += (str[15] + ", ");
                }
            }
            if(dynamicColorFore != FolderViewDynamicColor.None) {
                result += (StringResources.Option.FolderView[105] + ", ");
            }
            if(dynamicColorBack != FolderViewDynamicColor.None) {
                result += (StringResources.Option.FolderView[106] + ", ");
            }
            // Every label is followed by ", ", and trimming removes the last separator. If no
            // condition applies, the result is an empty string.
            result = result.TrimEnd(new char[] { ' ', ',' });
            return result;
        }
        /// <summary>
        /// ローカライズ言語設定から色設定の条件表現を文字列取得
        /// </summary>
        public static string[] LocalizedStrings {
            [ SuppressMessage("Microsoft.ReliabilityBreakingChange", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Collections.Generic.List`1.ConvertAll<System.String>(System.Converter`2<!0,!!0>)") ]
            get {
                // The array is built once and cached, so later language changes are not picked up.
                // Its order must match the indexes used in ConditionsToString. The Drive label has
                // its "%c:" placeholder removed, and the view labels have "|" characters removed.
                if(stringResources == null) {
                    stringResources = new List<string> { 
                        StringResources.LoadIndirectString("@shell32.dll,-4131", "Folder", false), 
                        StringResources.LoadIndirectString("@shell32.dll,-4130", "File", false), 
                        StringResources.LoadIndirectString("@shell32.dll,-4122", "Drive", false).Replace("%c:", "").Trim(),
                        StringResources.LoadIndirectString("@shell32.dll,-31090", "Icon", false), 
                        StringResources.LoadIndirectString("@shell32.dll,-31139", "Small icon", false).Replace("|", ""), 
                        StringResources.LoadIndirectString("@shell32.dll,-31140", "List", false).Replace("|", ""), 
                        StringResources.LoadIndirectString("@shell32.dll,-31141", "Details", false).Replace("|", ""),
                        StringResources.LoadIndirectString("@shell32.dll,-31142", "Tiles", false).Replace("|", ""), 
                        StringResources.LoadIndirectString("@shell32.dll,-31143", "Content", false).Replace("|", ""),
                        StringResources.Option.FolderView[53], 
                        StringResources.Option.FolderView[54],
                        StringResources.Option.FolderView[55],
                        StringResources.Option.FolderView[96],
                        StringResources.Option.FolderView[58],
                        StringResources.Option.FolderView[59],
                        StringResources.Option.FolderView[70]
                    }.ToArray();
                }
                return stringResources;
            }
        }
        /// <summary>
        /// 色設定リストをレジストリに保存する
        /// </summary>
        /// <param name="rkUser"></param>
        /// <param name="colors"></param>
        public static void Save(RegistryKey rkUser, IEnumerable<FolderViewItemColor> colors) {
            // The whole Colors subkey is deleted and recreated, so rules missing from colors
            // disappear. The values are named "1", "2" and so on in enumeration order. Each holds
            // seven strings in the layout TryParseToColors reads, with the raw colors stored.
            // Exceptions are swallowed.
            try {
                rkUser.DeleteSubKeyTree("FolderView\\Colors", false);
                using(RegistryKey rk = rkUser.CreateSubKey("FolderView\\Colors")) {
                    if(rk != null) {
                        int number = 1;
                        foreach(FolderViewItemColor fvic in colors) {
                            rk.SetValue((number++).ToString(), new string[] {
                                fvic.Value ?? string.Empty,
                                fvic.RawForeColor.ToString(),
                                fvic.RawBackColor.ToString(),
                                ((int)fvic.Conditions).ToString(),
                                ((int)fvic.Enableds).ToString(),
                                ((int)fvic.DynamicForeColor).ToString(),
                                ((int)fvic.DynamicBackColor).ToString()
                            });
                        }
                    }
                }
            }
            catch(Exception) {
            }
        }
        /// <summary>
        /// パスの変更・削除を色設定リストに反映する
        /// </summary>
        /// <param name="pathOld"></param>
        /// <param name="pathNew"></param>
        /// <param name="fSave"></param>
        public static void Update(string pathOld, string pathNew, bool fSave) {
            // A null or empty pathOld does nothing and saves nothing. Otherwise, rules of kind
            // Path whose path equals pathOld, ignoring case under the current culture, are moved
            // to pathNew, or dropped when pathNew is empty. For example, Update("c:\old",
            // "D:\New", true) turns a rule for C:\Old into one for D:\New and writes the list
            // back.
            if(!string.IsNullOrEmpty(pathOld)) {
                lstAllPaths = lstAllPaths.Where(fvic => {
                    if(fvic.KeywordKind == FolderViewColorKeywordKind.Path && string.Equals(fvic.Path, pathOld, StringComparison.CurrentCultureIgnoreCase)) {
                        if(string.IsNullOrEmpty(pathNew)) {
                            return false;
                        }
                        fvic.InitializeWithNewPath(pathNew);
                    }
                    return true;
                }).ToList();
                if(fSave) {
                    // Save receives the user root and writes under FolderView\Colors below it, the
                    // same location Initialize reads from.
                    using(RegistryKey rk = RegistryUtil.OpenUserRoot(true)) {
                        if(rk != null) {
                            Save(rk, lstAllPaths);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 良く使用されそうなプロパティ
        /// </summary>
        public static bool IsBackColorSet {
            get {
                // Both the normal and the focused background must be valid for this to report a
                // set color. IsForeColorSet below applies the same rule to the foreground pair.
                return IsValidColor(Config.ListViewBackColor) && IsValidColor(Config.ListViewFocusedBackColor);
            }
        }
        public static bool IsForeColorSet {
            get {
                return IsValidColor(Config.ListViewForeColor) && IsValidColor(Config.ListViewFocusedForeColor);
            }
        }
        public static bool IsSortColumnColorSet {
            get {
                // The sort-column color is a single value, so only that one is checked.
                return IsValidColor(Config.ListViewSortColumnUserColor);
            }
        }

        /// <summary>
        /// 色を指定された比率だけ薄くしたり濃くしたりしたものを作成する
        /// </summary>
        /// <param name="color"></param>
        /// <param name="luminosity"></param>
        /// <returns></returns>
        public static int SetColorLuminosity(int color, double luminosity) {
            /// 色情報形式からHSLColor構造体を作成し、輝度を変更して
            /// Color構造体へ変換したのち、色情報形式へ戻す
            return ((Color)new HSLColor(color) { Luminosity = 240 * luminosity }).ToColoref();
        }

        /// <summary>
        /// 強調色を取得
        /// </summary>
        public static ColorCache AccentColorCache {
            get {
                // The cache is created on first use, with -1 and a loader that reads the DWM
                // settings. GetCurrentDynamicColor reads its ColorRef.
                if(accentColorCache == null) {
                    /// Windows10以降
                    /// Computer\HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\DWM\AccentColor
                    /// 
                    /// Windows 10未満（Vista以降）
                    /// Computer\HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\DWM\ColorizationColor
                    accentColorCache = new ColorCache(-1, () => {
                        using(RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\DWM")) {
                            if(rk != null) {
                                if(QEnvironment.IsWindows10AndLater) {
                                    // On Windows 10 and later, AccentColor is returned as stored.
                                    // If the value is missing, white (0xFFFFFF) is used.
                                    return RegistryUtil.GetValueSafe(rk, "AccentColor", 0xFFFFFF);
                                }
                                else {
                                    int color = RegistryUtil.GetValueSafe(rk, "ColorizationColor", 0xFFFFFF);
                                    // This swaps bits 16–23 with bits 0–7 and drops the top byte.
                                    // For example, 0xFF2080C0 becomes 0x00C08020, which turns the
                                    // stored value into COLORREF byte order.
                                    return ((color & 0x00FF0000) >> 16) | (color & 0x0000FF00) | ((color & 0x000000FF) << 16);
                                }
                            }
                        }
                        // If the DWM key is missing, white is used.
                        return 0xFFFFFF;
                    });
                }
                return accentColorCache;
            }
        }
        /// <summary>
        /// 背景色を取得
        /// </summary>
        public static ColorCache BackgroundColorCache {
            get {
                if(backgroundColorCache == null) {
                    /// Computer\HKEY_CURRENT_USER\Control Panel\Colors\Background空白1つ区切りの0～255の数値(RGB)
                    backgroundColorCache = new ColorCache(-1, () => {
                        try {
                            using(RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Control Panel\Colors")) {
                                if(rk != null) {
                                    // The value holds three space-separated numbers from 0 to 255
                                    // in R G B order. For example, "58 110 165" becomes the
                                    // COLORREF 0x00A56E3A. An unparsable part becomes 0, a number
                                    // above 255 is truncated by the byte cast, and any count other
                                    // than three falls through to white.
                                    string sz = rk.GetValue("Background") as string;
                                    if(!string.IsNullOrEmpty(sz)) {
                                        string[] strs = sz.Split(' ');
                                        if((strs != null) && (strs.Length == 3)) {
                                            int[] rgb = new int[3];
                                            for(int i = 0; i < 3; i++) {
                                                int.TryParse(strs[i], out rgb[i]);
                                            }
                                            return (byte)rgb[0] | ((byte)rgb[1] << 8) | ((byte)rgb[2] << 16);
                                        }
                                    }
                                }
                            }
                        }
                        catch {
                        }
                        // If the key or value is missing, or reading fails, the fallback is white
                        // as a COLORREF.
                        return Color.White.ToColoref();
                    });
                }
                return backgroundColorCache;
            }
        }
        /// <summary>
        /// 強調色または背景色から指定された明るさの色を取得する
        /// </summary>
        /// <param name="dynamicColor"></param>
        /// <param name="luminosity"></param>
        /// <returns></returns>
        public static Color GetCurrentDynamicColor(FolderViewDynamicColor dynamicColor, double luminosity) {
            // Only Accent and Background are handled. Any other value, None included, throws, so
            // callers must check for None first.
            switch(dynamicColor) {
                case FolderViewDynamicColor.Accent:
                    // SetColorLuminosity scales luminosity by 240, so 0.9 sets the HSL luminosity
                    // to 216. The result is a lighter or darker shade of the cached accent color,
                    // converted back from COLORREF to a Color.
                    return ColorTranslator.FromWin32(SetColorLuminosity(AccentColorCache.ColorRef, luminosity));
                case FolderViewDynamicColor.Background:
                    return ColorTranslator.FromWin32(SetColorLuminosity(BackgroundColorCache.ColorRef, luminosity));
            }
            throw new Exception();
        }


        /// <summary>
        /// フォルダビューの色設定リストのキャッシュ
        /// </summary>
        private static List<FolderViewItemColor> lstAllPaths = new List<FolderViewItemColor>();

        /// <summary>
        /// 色設定の条件の文字列
        /// </summary>
        private static string[] stringResources;

        /// <summary>
        /// 色情報形式の符号無し整数で、色が無効であることを示すビット
        /// </summary>
        private const uint FLAG_COLORDISABLED = 0xFF000000;
        /// <summary>
        /// 設定ツールに一度に渡せるパスの最大数
        /// </summary>
        private const int MAXPARAMCOUNT = 32;

        /// <summary>
        /// 強調色
        /// </summary>
        private static ColorCache accentColorCache;
        /// <summary>
        /// 背景色
        /// </summary>
        private static ColorCache backgroundColorCache;
    }
}
