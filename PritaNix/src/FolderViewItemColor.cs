/*
 * Describes one rule for coloring items in folder views. The constructor classifies the keyword
 * into one of four kinds: no keyword, an extension (leading "."), a regular expression written
 * between slashes with an optional "/i", or a path or name. IsMatch applies the enabled location,
 * index, view and type filters, then tests the item against the keyword. The color getters either
 * return stored COLORREF values or, for dynamic colors, derive a color from the accent or
 * background color at a luminosity given by the stored number as a percent.
 */
using System;
using System.Text.RegularExpressions;

namespace PritaNix {
    /// <summary>
    /// エクスプローラの色設定で行の色を変更するキーワードを保持します。
    /// </summary>
    internal sealed class FolderViewItemColor {
        public FolderViewItemColor(string key, int colorFore, int colorBack, FolderViewColorConditions conditions, FolderViewColorEnabledConditions enableds, FolderViewDynamicColor dynamicColorFore, FolderViewDynamicColor dynamicColorBack) {
            Value = key;
            ForeColor = colorFore;
            BackColor = colorBack;
            Conditions = conditions;
            Enableds = enableds;
            DynamicForeColor = dynamicColorFore;
            DynamicBackColor = dynamicColorBack;

            // A null or empty key matches any item that passes the condition filters.
            if(string.IsNullOrEmpty(key)) {
                this.KeywordKind = FolderViewColorKeywordKind.NotSpecified;
            }
            else if(key.StartsWith(".")) {
                this.KeywordKind = FolderViewColorKeywordKind.Extension;
                // The keyword is stored as given, leading dot included, and is compared
                // case-insensitively with the item's extension.
                this.Extension = key;
            }
            else if(key.StartsWith("/")) {
                try {
                    if(key.EndsWith("/i", StringComparison.OrdinalIgnoreCase)) {
                        // "/abc/i" has length 6, so Substring(1, 3) yields "abc", compiled with
                        // IgnoreCase. "/i" or "//i" leaves no pattern and is rejected. The "/i"
                        // check itself ignores case.
                        if(key.Length > 3) {
                            this.KeywordKind = FolderViewColorKeywordKind.RegularExpression;
                            this.Regex = new Regex(key.Substring(1, key.Length - 3), RegexOptions.IgnoreCase);
                        }
                        else {
                            throw new Exception();
                        }
                    }
                    else {
                        // The closing slash is optional: "/abc/" gives nEnd 5-2=3 and "/abc" gives
                        // 4-1=3, both yielding "abc". "/" or "//" gives nEnd of -1 or 0 and is
                        // rejected.
                        int nEnd = key.EndsWith("/") ? key.Length - 2 : key.Length - 1;
                        if(nEnd > 0) {
                            this.KeywordKind = FolderViewColorKeywordKind.RegularExpression;
                            this.Regex = new Regex(key.Substring(1, nEnd));
                        }
                        else {
                            throw new Exception();
                        }
                    }
                }
                catch {
                    // Both an empty pattern and a pattern the Regex constructor rejects end up as
                    // RegularExpressionException carrying the whole key.
                    throw new RegularExpressionException(key);
                }
            }
            else {
                try {
                    // A rooted, valid path such as "C:\work" becomes a Path keyword. A bare valid
                    // name becomes a Name keyword. Anything else sets Error, which makes IsMatch
                    // return false.
                    if(PathString.IsValidFilePath(key) && System.IO.Path.IsPathRooted(key)) {
                        this.KeywordKind = FolderViewColorKeywordKind.Path;
                    }
                    else if(PathString.IsValidFileName(key)) {
                        this.KeywordKind = FolderViewColorKeywordKind.Name;
                    }
                    else {
                        this.Error = true;
                    }
                }
                catch {
                    this.Error = true;
                }
                // Path is kept even when the key is in error.
                this.Path = key;
            }
        }

        public bool IsMatch(string path, string displayName, bool fFolder, bool fDesktop, bool fSubFolderMenu, int index, PritaNix.Interop.FOLDERVIEWMODE currentView) {
            // Every filter runs against its own slice of Conditions. A filter that is not enabled
            // in Enableds passes, so only enabled filters can reject an item.
            if(!this.Error && IsMatchForLoc(fDesktop, fSubFolderMenu, (this.Conditions & FolderViewColorConditions.LocMask)) && IsMatchForIndex(index, this.Conditions & FolderViewColorConditions.IndexMask) && IsMatchForView(currentView, this.Conditions & FolderViewColorConditions.ViewMask) && IsMatchForType(path, fFolder, this.Conditions & FolderViewColorConditions.TypeMask)) {
                switch(KeywordKind) {
                    case FolderViewColorKeywordKind.NotSpecified:
                        return true;
                    case FolderViewColorKeywordKind.Extension:
                        return string.Equals(PathString.GetExtension(path), this.Extension, StringComparison.OrdinalIgnoreCase);
                    case FolderViewColorKeywordKind.Path:
                        if(this.Conditions.HasFlag(FolderViewColorConditions.PartialMatch)) {
                            // With PartialMatch set, the keyword acts as a case-insensitive
                            // prefix: "C:\work" matches "C:\work\a.txt" but also "C:\workspace".
                            return path.StartsWith(Path, StringComparison.OrdinalIgnoreCase);
                        }
                        else {
                            return string.Equals(path, Path, StringComparison.OrdinalIgnoreCase);
                        }
                    case FolderViewColorKeywordKind.Name:
                        if(Conditions.HasFlag(FolderViewColorConditions.FullPath)) {
                            // FullPath tests every segment of the path. "C:\work\doc" against the
                            // name "work" matches the middle segment exactly; with PartialMatch,
                            // "or" would match too.
                            var names = path.Split(new char[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar });
                            if(Conditions.HasFlag(FolderViewColorConditions.PartialMatch)) {
                                foreach(var name in names) {
                                    if(name.IndexOf(Path, StringComparison.OrdinalIgnoreCase) != -1) {
                                        return true;
                                    }
                                }
                                return false;
                            }
                            else {
                                foreach(var name in names) {
                                    if(string.Equals(name, Path, StringComparison.OrdinalIgnoreCase)) {
                                        return true;
                                    }
                                }
                                return false;
                            }
                        }
                        else {
                            if(Conditions.HasFlag(FolderViewColorConditions.PartialMatch)) {
                                // Without FullPath, the test uses the shown name rather than the
                                // path.
                                return displayName.IndexOf(Path, StringComparison.OrdinalIgnoreCase) != -1;
                            }
                            else {
                                return string.Equals(displayName, Path, StringComparison.OrdinalIgnoreCase);
                            }
                        }
                    case FolderViewColorKeywordKind.RegularExpression:
                        if(Conditions.HasFlag(FolderViewColorConditions.FullPath)) {
                            return Regex.IsMatch(path);
                        }
                        else {
                            return Regex.IsMatch(displayName);
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// ロケーション条件の判定を行います
        /// </summary>
        /// <param name="fDesktop">デスクトップの列挙かどうか</param>
        /// <param name="fSubFolderMenu">下位フォルダメニューかどうか</param>
        /// <param name="locFlags">判定するロケーションフラグ</param>
        /// <returns></returns>
        private bool IsMatchForLoc(bool fDesktop, bool fSubFolderMenu, FolderViewColorConditions locFlags) {
            if(this.Enableds.HasFlag(FolderViewColorEnabledConditions.Location)) {
                // The item falls into exactly one location: desktop first, then subfolder menu,
                // otherwise 0x1000000. It matches when that bit is set in the rule's location
                // flags.
                int locFlag = fDesktop ? 0x2000000 : fSubFolderMenu ? 0x4000000 : 0x1000000;
                return (locFlag & (int)locFlags) != 0;
            }
            return true;
        }

        /// <summary>
        /// 種別条件の判定を行います
        /// </summary>
        /// <param name="path">対象のパス</param>
        /// <param name="fFolder">フォルダであるかどうか</param>
        /// <param name="typeFlags">判定する種別条件</param>
        /// <returns></returns>
        private bool IsMatchForType(string path, bool fFolder, FolderViewColorConditions typeFlags) {
            if(this.Enableds.HasFlag(FolderViewColorEnabledConditions.Type)) {
                return (PathToTypeFlags(path, fFolder) & typeFlags) != 0;
            }
            return true;
        }

        /// <summary>
        /// インデックスでの判定を行います
        /// </summary>
        /// <param name="index">index順での並び順</param>
        /// <param name="indexFlags">判定するインデックス条件</param>
        /// <returns></returns>
        private bool IsMatchForIndex(int index, FolderViewColorConditions indexFlags) {
            if(!this.Enableds.HasFlag(FolderViewColorEnabledConditions.Index)) {
                return true;
            }
            if(index < 0) {
                // indexが取れていない場合、デフォルトのみ色がつく
                return indexFlags == (FolderViewColorConditions)0;
            }
            switch(indexFlags) {
                case FolderViewColorConditions.Odd:
                    // The index is tested as zero-based: index 0, the first row, satisfies Odd and
                    // index 1 satisfies Even. With neither condition set, any index matches.
                    return index % 2 == 0;
                case FolderViewColorConditions.Even:
                    return index % 2 != 0;
                default:
                    return true;
            }
        }

        /// <summary>
        /// 現在の表示方式による判定を行います
        /// </summary>
        /// <param name="view">現在の表示方式</param>
        /// <param name="viewFlags">判定する表示方式条件</param>
        /// <returns></returns>
        private bool IsMatchForView(PritaNix.Interop.FOLDERVIEWMODE view, FolderViewColorConditions viewFlags) {
            if(!this.Enableds.HasFlag(FolderViewColorEnabledConditions.View)) {
                return true;
            }
            if(view == PritaNix.Interop.FOLDERVIEWMODE.FVM_AUTO) {
                // An automatic view mode passes regardless of the view flags.
                return true;
            }
            return (ViewModeToViewFlags(view) & viewFlags) != 0;
        }

        /// <summary>
        /// FOLDERVIEWMODEをFolderViewColorConditionsに変換します
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        private static FolderViewColorConditions ViewModeToViewFlags(PritaNix.Interop.FOLDERVIEWMODE view) {
            switch(view) {
                case PritaNix.Interop.FOLDERVIEWMODE.FVM_SMALLICON:
                    return FolderViewColorConditions.SmallIcon;
                case PritaNix.Interop.FOLDERVIEWMODE.FVM_LIST:
                    return FolderViewColorConditions.List;
                case PritaNix.Interop.FOLDERVIEWMODE.FVM_DETAILS:
                    return FolderViewColorConditions.Details;
                case PritaNix.Interop.FOLDERVIEWMODE.FVM_TILE:
                    return FolderViewColorConditions.Tile;
                case PritaNix.Interop.FOLDERVIEWMODE.FVM_CONTENT:
                    return FolderViewColorConditions.Content;
                case PritaNix.Interop.FOLDERVIEWMODE.FVM_ICON:
                    return FolderViewColorConditions.Icon;
                default:
                    // Modes not listed are treated as Details.
                    return FolderViewColorConditions.Details;
            }
        }

        /// <summary>
        /// パスをFolderViewColorConditionsに変換します
        /// </summary>
        /// <param name="path">対象のパス</param>
        /// <param name="fFolder">フォルダであるかどうか</param>
        /// <returns></returns>
        private static FolderViewColorConditions PathToTypeFlags(string path, bool fFolder) {
            // A drive path is classed as Drive whatever fFolder says.
            if(PathString.IsDrive(path)) {
                return FolderViewColorConditions.Drive;
            }
            return fFolder ? FolderViewColorConditions.Folder : FolderViewColorConditions.File;
        }

        public FolderViewColorKeywordKind KeywordKind {
            get;
            private set;
        }

        public FolderViewColorConditions Conditions {
            get;
            private set;
        }
        
        public FolderViewColorEnabledConditions Enableds {
            get;
            set;
        }

        public string Path {
            get;
            private set;
        }

        public string Extension {
            get;
            private set;
        }

        public Regex Regex {
            get;
            private set;
        }

        private int foreColor;
        public int ForeColor {
            get {
                switch(DynamicForeColor) {
                    case FolderViewDynamicColor.Accent:
                        // For dynamic colors the stored number is a percent: 40 passes 0.4 as the
                        // luminosity applied to the cached accent color. RawForeColor returns the
                        // stored number unchanged.
                        return ViewColorManager.SetColorLuminosity(ViewColorManager.AccentColorCache.ColorRef, foreColor / 100.0);
                    case FolderViewDynamicColor.Background:
                        return ViewColorManager.SetColorLuminosity(ViewColorManager.BackgroundColorCache.ColorRef, foreColor / 100.0);
                    default:
                        return foreColor;
                }
            }
            private set {
                this.foreColor = value;
            }
        }
        public int RawForeColor => foreColor;

        private int backColor;
        public int BackColor {
            get {
                switch(DynamicBackColor) {
                    case FolderViewDynamicColor.Accent:
                        // The same percent rule applies, with the back color's stored number.
                        return ViewColorManager.SetColorLuminosity(ViewColorManager.AccentColorCache.ColorRef, backColor / 100.0);
                    case FolderViewDynamicColor.Background:
                        return ViewColorManager.SetColorLuminosity(ViewColorManager.BackgroundColorCache.ColorRef, backColor / 100.0);
                    default:
                        return backColor;
                }
            }
            private set {
                this.backColor = value;
            }
        }
        public int RawBackColor => backColor;

        public string Value { get; private set; }

        public bool Error { get; set; }

        public FolderViewDynamicColor DynamicForeColor { get; private set; }
        public FolderViewDynamicColor DynamicBackColor { get; private set; }

        /// <summary>
        /// Only the keyword text changes. KeywordKind, Extension, Regex and Error keep the values
        /// from construction.
        /// </summary>
        public void InitializeWithNewPath(string path) {
            this.Path = path;
            this.Value = path;
        }
    }
}
