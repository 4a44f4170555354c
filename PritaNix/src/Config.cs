/*
 * Keeps the program's settings in static state and moves them between memory, the per-user
 * registry root and XML files. The static constructor gives every Scts field its section in one
 * bit array and snapshots the defaults; Initialize lays the stored binary value over a copy of
 * those defaults, and Get, Set and the combo box helpers work on sections in memory until Save or
 * Sync writes them back. The typed options are separate fields moved by name through a
 * PersistenceReader or PersistenceWriter. Serialize and Deserialize copy chosen registry parts to
 * and from XML, and Deserialize then reloads both kinds of settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using BitVectors;
using Microsoft.Win32;

namespace PritaNix {
    /// <summary>
    /// The settings: the flags and small numbers of Scts, packed in one bit array stored as the
    /// binary value Config of the per-user root, and the typed options stored as values of their
    /// own beside it.
    /// </summary>
    internal static partial class Config {
        #region Sections

        /// <summary>
        /// The largest value of each section that holds a number, by name without its modifier
        /// suffix (Ctrl, Shft, Alt, WithCtrlKey, ...); every other section is a one-bit flag. A
        /// section read by a combo box is sized for the index of its last item, which stands for
        /// "none" and is stored as all bits set.
        /// </summary>
        private static readonly Dictionary<string, int> sectionMaxValues = new[] {
            new { Max = 2, Names = "ShowNavigationButtons MultiRow MenuRendererEx TabDragHoverAction CapturingView HowToCaptureVirtualDesktop GroupStartUpIndicator SaveRecentFileFromAppLauncher PreviewFullscreenInfo SubDirTip TabSizeAuto PlaySoundOnNavigation ExtraViewNavButtons2nd ExtraViewNavButtons3rd ExtraViewVisibleMode3rd ExtraViewAddressBar2nd ExtraViewAddressBar3rd WindowCloseButtonClicked JumpListCloseExecuted" },
            new { Max = 3, Names = "MenuRenderer NewTabLocation TabDefaultDropEffect GroupFileEnabled SaveRecentTabWhen PreviewFullscreenMonitor TabRenderingMode TabGroupColor RebarBackgroundImageMode" },
            new { Max = 4, Names = "NextActiveTab SubDirMenuSort Desktop_FirstItem Desktop_SecondItem Desktop_ThirdItem Desktop_FourthItem Desktop_FifthItem VersatileBar_IconSizeH VersatileBar_IconSizeV TreeItemClicked TreeItemMiddleClicked TreeItemEnterKeyDown BreadcrumbsLeftClick BreadcrumbsMiddleClick" },
            new { Max = 5, Names = "ViewIconMiddleClicked" },
            new { Max = 6, Names = "FocusOnStartUp HashWindowHashType VersatileBarItemClick VersatileBarItemMiddleClick" },
            new { Max = 12, Names = "TabDoubleClicked TabClicked TabMiddleClicked TabBarDoubleClicked TabBarMiddleClicked" },
            new { Max = 17, Names = "ViewBackgroundDoubleClicked ViewBackgroundMiddleClicked" },
        }.SelectMany(g => g.Names.Split(' ').Select(name => new { name, g.Max })).ToDictionary(x => x.name, x => x.Max);

        /// <summary>
        /// Holds the value of every section; its Data array is what Initialize, LoadValue and Save
        /// exchange with the registry.
        /// </summary>
        private static readonly BitVectorArray bva = new BitVectorArray();
        /// <summary>
        /// A copy of Data taken at the end of the static constructor and kept apart from later
        /// changes; each Initialize starts from a clone of it.
        /// </summary>
        private static readonly int[] defaultData;
        /// <summary>
        /// Set by Initialize so that Initialize(false) returns without reading the registry again.
        /// </summary>
        private static bool fInitialized;

        /// <summary>
        /// Assigns every Scts section in the order Scts declares them, then keeps the defaults:
        /// all zero except the desktop menu order, which is the order of the item names.
        /// </summary>
        static Config() {
            // GetFields with Public | Static takes every public static field of Scts; each must be
            // of type BitVectorArray.Section, or SetValue throws.
            foreach(FieldInfo fi in typeof(Scts).GetFields(BindingFlags.Public | BindingFlags.Static)) {
                int max;
                // The regex strips one trailing modifier suffix before the lookup, so a field
                // named TabClickedCtrl would use the entry of TabClicked, 12. A name absent from
                // the table leaves max at 0.
                sectionMaxValues.TryGetValue(Regex.Replace(fi.Name, "(WithCtrlKey|WithShftKey|WithAltKey|Ctrl|Shft|Alt)$", string.Empty), out max);
                // Math.Max lifts a missing entry's 0 to 1, which makes the section a one-bit flag.
                fi.SetValue(null, bva.CreateSection(Math.Max(max, 1)));
            }
            // Desktop_FirstItem keeps 0 and the other four items get 1 to 4, within their Max of
            // 4, so each item's default slot is its place in the list.
            Set(Scts.Desktop_SecondItem, 1);
            Set(Scts.Desktop_ThirdItem, 2);
            Set(Scts.Desktop_FourthItem, 3);
            Set(Scts.Desktop_FifthItem, 4);
            // Cloned after the desktop order is set, so the defaults include it; the clone keeps
            // later Set calls on bva from reaching defaultData.
            defaultData = (int[])bva.Data.Clone();
            // The field initializers have already made the three extension lists empty; this call
            // replaces them with the built-in lists.
            InitializePreviewExtensions();
        }

        /// <summary>
        /// Fills the preview extension lists with the built-in ones (in
        /// Config.PreviewAndShortcuts.cs, which needs the preview classes).
        /// </summary>
        static partial void InitializePreviewExtensions();

        /// <summary>
        /// Any non-zero value counts as true, including the all-bits-set "none" of a wider section.
        /// </summary>
        public static bool Bool(BitVectorArray.Section section) {
            return bva[section] != 0;
        }

        /// <summary>
        /// The raw stored number; "none" comes back as the section's Mask, which GetComboBoxIndex
        /// maps to the last item.
        /// </summary>
        public static int Get(BitVectorArray.Section section) {
            return bva[section];
        }

        /// <summary>
        /// Convert.ChangeType converts the stored int to T, so T must be a type reachable from
        /// Int32 such as byte, long or bool; bool gives true for any non-zero value.
        /// </summary>
        public static T Get<T>(BitVectorArray.Section section) {
            return (T)Convert.ChangeType(bva[section], typeof(T));
        }

        /// <summary>
        /// Stores 1 or 0; on a wider section true stores 1, not its Max.
        /// </summary>
        public static void Set(BitVectorArray.Section section, bool value) {
            bva[section] = value ? 1 : 0;
        }

        /// <summary>
        /// The value reaches the section as given; this method does not check it against the
        /// section's Max.
        /// </summary>
        public static void Set(BitVectorArray.Section section, int value) {
            bva[section] = value;
        }

        /// <summary>
        /// True unless the section holds "none" (all bits set).
        /// </summary>
        public static bool Positive(BitVectorArray.Section section) {
            // "None" gives false and every other value true; for a two-bit section, all bits set
            // is 3, so only a stored 3 gives false.
            return bva[section] != section.Mask;
        }

        /// <summary>
        /// The combo box index of a section: the stored value, with "none" (all bits set) shown as
        /// the last item.
        /// </summary>
        public static int GetComboBoxIndex(BitVectorArray.Section section) {
            int value = bva[section];
            // For a section with Max 2 and a two-bit Mask of 3, a stored 3 shows as item 2, while
            // 0 and 1 show as themselves; any value other than Mask passes through unchanged.
            return value == section.Mask ? section.Max : value;
        }

        public static void SetComboBoxIndex(BitVectorArray.Section section, int index) {
            // The reverse of GetComboBoxIndex: the last item (index Max) is stored as Mask, any
            // other index as itself, so the pair round-trips.
            bva[section] = index == section.Max ? section.Mask : index;
        }

        /// <summary>
        /// Puts data in place of the flags and returns the flags it replaces.
        /// </summary>
        public static int[] LoadValue(int[] data) {
            // The array that was in place comes back to the caller, so passing it to LoadValue
            // again puts the earlier flags back.
            int[] current = bva.Data;
            // Cloned so that later changes to the caller's array do not reach the flags.
            bva.Data = (int[])data.Clone();
            return current;
        }

        /// <summary>
        /// The names of the sections that suppress a dialog.
        /// </summary>
        private static IEnumerable<FieldInfo> NoDialogSections {
            // GetFields() without binding flags returns public instance and static fields; any
            // Scts field whose name starts with NoDialogFor, in any letter case, joins the set,
            // and the reflection runs on each access.
            get { return typeof(Scts).GetFields().Where(fi => fi.Name.StartsWith("NoDialogFor", StringComparison.OrdinalIgnoreCase)); }
        }

        public static bool AnyDialogSuppressed {
            // True as soon as one of those sections is non-zero; Any stops at the first.
            get { return NoDialogSections.Any(fi => Bool((BitVectorArray.Section)fi.GetValue(null))); }
        }

        /// <summary>
        /// Clears the sections in memory only; Save or Sync must follow for the change to reach the
        /// registry.
        /// </summary>
        public static void ClearNoDialogFlags() {
            foreach(FieldInfo fi in NoDialogSections) {
                Set((BitVectorArray.Section)fi.GetValue(null), false);
            }
        }

        #endregion

        #region Typed options

        /// <summary>
        /// Each initializer here is the value used until LoadPersistentValues runs, and it stays
        /// when the store lacks the name, since every read passes the current value as its default.
        /// </summary>
        public static string Path_LanguageFile = string.Empty;
        public static int ResolverLongTimeout = 10000;
        public static int SoundVolume = -1;
        public static int TabSwitchItemCount = 10;
        /// <summary>
        /// A copy, so that editing a key here leaves Default.ShortcutKeys, which
        /// LoadPersistentValues uses as padding, unchanged.
        /// </summary>
        public static int[] ShortcutKeys = (int[])Default.ShortcutKeys.Clone();
        public static Dictionary<string, int[]> PluginShortcutKeys = new Dictionary<string, int[]>();
        public static byte[] DefaultTabLocation;
        /// <summary>
        /// Sixteen bytes; LoadPersistentValues pads a shorter stored value back to this length with
        /// zeros.
        /// </summary>
        public static byte[] ScriptingOptions = new byte[16];

        public static int TabWidth = 80, TabHeight = 29, MaxTabWidth = 150, MinTabWidth = 70;
        public static int TabAnimationFactor = 0, HoverTabChangeDelay = 700, HoverMenuDelay = 1200;
        public static string TabFontName, MenuFontName, PreviewFontName;
        public static float TabFontSize, MenuFontSize, PreviewFontSize;
        public static int TabFontStyle, TabFontStyleActive, MenuFontStyle, PreviewFontStyle;
        public static Color TabTextActiveColor = Color.Black, TabTextInactiveColor = Color.Black;
        public static Color TabTextShadowActiveColor = Color.FromArgb(unchecked((int)0xffd4d4d4)), TabTextShadowInactiveColor = Color.White;
        public static Color TabHiliteColor = SystemColors.Highlight;
        public static string Path_TabImage = string.Empty, Path_TabCloseButtonImage = string.Empty, Path_TabLockImage = string.Empty;
        public static Padding TabImageSizingMargin, TabPadding, DesktopToolSizingMargin;
        public static Point TabTextOffset, TabIconOffset, TabCloseButtonOffset, TabLockButtonOffset;
        /// <summary>
        /// The tab bar click actions are stored under literal names, with C, S or A appended for
        /// the Ctrl, Shift and Alt variants; SavePersistentValues writes under the same literals.
        /// </summary>
        public static string BarDblClickAction = string.Empty, BarMdlClickAction = string.Empty;
        public static string BarDblClickAction_Ctrl = string.Empty, BarMdlClickAction_Ctrl = string.Empty;
        public static string BarDblClickAction_Shft = string.Empty, BarMdlClickAction_Shft = string.Empty;
        public static string BarDblClickAction_Alt = string.Empty, BarMdlClickAction_Alt = string.Empty;

        public static Color RebarBackgroundColor = Default.RebarBackgroundColor;
        public static Color ExplorerBarVertBGColor = Default.ExplorerBarVertBGColor, ExplorerBarHrztBGColor = Default.ExplorerBarHrztBGColor;
        public static string Path_RebarImage = string.Empty, Path_ButtonBarIamge;
        public static int AutoHideToolbarDelay = 2000, AutoShowToolbarDelay = 500;
        public static int CommandBarIconSize1st = 16, CommandBarIconSize2nd = 16, CommandBarIconSizeVrt = 16;
        public static int SearchBoxWidth = 100;
        public static float FilterBoxWidth2nd = Default.FilterBoxWidth, FilterBoxWidth3rd = Default.FilterBoxWidth;
        /// <summary>
        /// Bytes in memory but stored as ints; LoadPersistentValues casts the value it reads back
        /// to byte.
        /// </summary>
        public static byte MenuOpacity = 255, SubFolderMenuOpacity = 255, PreviewOpacity = 255, DesktopMenuOpacity = 255;
        public static int MaxMenuChar = 40;
        public static Color FolderTreeBackColor = SystemColors.Window, FolderTreeForeColor = SystemColors.WindowText;
        public static string Path_DesktopToolMenuImage = string.Empty;

        /// <summary>
        /// View colours are COLORREFs; a set high byte (0xFF000000) marks a colour as not used.
        /// </summary>
        public static int ListViewFocusedBackColor = (QEnvironment.IsWindows7 ? 0xfcfcfc : 0xffffff) | -16777216;
        /// <summary>
        /// -16777216 is 0xFF000000 as an int, so the OR keeps the COLORREF in the low three bytes
        /// and adds the unused marker; the result, 0xFFFAF5F1, is negative.
        /// </summary>
        public static int ListViewBackColor = 0xfaf5f1 | -16777216;
        /// <summary>
        /// ToWin32 turns the system text colour into a COLORREF, and the OR then adds the unused
        /// marker.
        /// </summary>
        public static int ListViewFocusedForeColor = ColorTranslator.ToWin32(SystemColors.WindowText) | -16777216;
        public static int ListViewForeColor = 0x6d6d6d | -16777216;
        /// <summary>
        /// These two and the sort column colours carry no marker, so they count as used.
        /// </summary>
        public static int ListViewFocusedBorderColor = 0xd3d3d3, ListViewBorderColor = 0xffffff;
        /// <summary>
        /// Both start equal; on load both take the stored user colour, and only the user colour is
        /// saved.
        /// </summary>
        public static int ListViewSortColumnColor = 0xfff3e5, ListViewSortColumnUserColor = 0xfff3e5;
        public static int SelectedColumnAccentColorLuminosity = 95, IncrementalSearchTimeout = 2000, ViewColumnWidthList = 300;
        public static Color ViewRowColorOdd = Default.ViewRowColorOdd, ViewRowColorEven = Default.ViewRowColorEven;
        public static Color ViewRowTextColorOdd = Default.ViewRowTextColorOdd, ViewRowTextColorEven = Default.ViewRowTextColorEven;
        public static string Path_Watermark_General = string.Empty, Path_Watermark_Document = string.Empty, Path_Watermark_Picture = string.Empty;
        public static string Path_Watermark_Music = string.Empty, Path_Watermark_Movie = string.Empty;

        public static int PreviewMaxWidth = 512, PreviewMaxHeight = 100, PreviewMovieMaxWidth = 512, PreviewMovieMaxHeight = 100;
        public static int TextPreviewMaxWidth = 256, TextPreviewMaxHeight = 100, TextPreviewReadFactor = 1, PreviewCacheSize = 256;
        public static int PreviewDelayOnView = Default.PreviewDelayOnView, PreviewDelayOnMenu = 0, PreviewSlideShowInterval = 10000;
        public static double PreviewSoundVolume = 0.25;
        public static Color PreviewTextForeColor = Default.PreviewTextForeColor, PreviewTextBackColor = Default.PreviewTextBackColor;
        public static string PreviewFullScreenMonitorID;
        /// <summary>
        /// Replaced in the static constructor by the built-in extension lists.
        /// </summary>
        public static List<string> PreviewImageExtensions = new List<string>(), PreviewMovieExtensions = new List<string>(), PreviewTextExtensions = new List<string>();

        /// <summary>
        /// Installed is true once this user's settings exist; UserFirstLoad is true when the
        /// machine's installation was not an update.
        /// </summary>
        public static bool Installed, UserFirstLoad;

        /// <summary>
        /// The factory values.
        /// </summary>
        public static class Default {
            /// <summary>
            /// The factory flags in the byte form that Save writes, built from defaultData on each
            /// read.
            /// </summary>
            public static byte[] Value {
                get { return RegistryUtil.Int32ToByte(defaultData); }
            }

            /// <summary>
            /// One entry per shortcut index the option dialog lists (0 to 180), each 0: no key.
            /// </summary>
            public static readonly int[] ShortcutKeys = new int[181];
            public static readonly Color RebarBackgroundColor = SystemColors.Control;
            public static readonly Color ExplorerBarVertBGColor = SystemColors.Window, ExplorerBarHrztBGColor = SystemColors.Window;
            public static readonly Color ViewRowColor = SystemColors.Window;
            public static readonly Color ViewRowColorOdd = SystemColors.Window, ViewRowColorEven = Color.FromArgb(0xf0, 0xf0, 0xf0);
            public static readonly Color ViewRowTextColorOdd = SystemColors.WindowText, ViewRowTextColorEven = SystemColors.WindowText;
            public static readonly int PreviewDelayOnView = 0;
            /// <summary>
            /// Preview text colours carry alpha 0 while they are not used.
            /// </summary>
            public static readonly Color PreviewTextForeColor = Color.FromArgb(0, Color.Black), PreviewTextBackColor = Color.FromArgb(0, Color.White);
            public static readonly float FilterBoxWidth = 0.5f;
        }

        #endregion

        #region Load & Save

        /// <summary>
        /// Reads the flags from the per-user root; once read, fReload = false leaves them. A
        /// shorter stored array (written before sections were added) keeps the defaults of the
        /// sections it lacks.
        /// </summary>
        public static void Initialize(bool fReload = true) {
            // Initialize(false) after a first load keeps the flags in memory, including Set calls
            // not yet saved.
            if(fInitialized && !fReload) {
                return;
            }
            // Works on a clone so that defaultData keeps the factory values for the next load.
            int[] data = (int[])defaultData.Clone();
            using(RegistryKey rk = RegistryUtil.OpenUserRoot(false)) {
                // A missing value gives null here, and the defaults then stand whole.
                int[] stored = RegistryUtil.ByteToInt32(RegistryUtil.GetValueSafe<byte[]>(rk, REGNAME.VAL_CONFIG, null));
                if(stored != null) {
                    // Math.Min copies at most as many ints as the current layout has: a stored
                    // array of 10 ints over 12 defaults keeps the defaults in the last two, and a
                    // longer stored array loses its tail.
                    Array.Copy(stored, data, Math.Min(stored.Length, data.Length));
                }
            }
            // fInitialized is set only after the new data is in place.
            bva.Data = data;
            fInitialized = true;
        }

        /// <summary>
        /// Writes the factory flags for a user who has no settings yet.
        /// </summary>
        public static void InitializeUserInstallation() {
            // Installed is not set here; whatever set it decides whether the factory flags are
            // written.
            if(!Installed) {
                Save();
            }
        }

        public static void Save(RegistryKey rk) {
            // Written as Binary so that Initialize reads it back as a byte array.
            rk.SetValue(REGNAME.VAL_CONFIG, RegistryUtil.Int32ToByte(bva.Data), RegistryValueKind.Binary);
        }

        public static void Save() {
            using(RegistryKey rk = RegistryUtil.CreateUserRoot(null)) {
                Save(rk);
            }
        }

        /// <summary>
        /// Writes the flags at once, so the other processes read the change at their next
        /// Initialize.
        /// </summary>
        public static void Sync() {
            // The same as Save: it writes every flag, not only the changed ones.
            Save();
        }

        /// <summary>
        /// Every read passes the field's current value as the default, so a name missing from the
        /// store leaves that field as it was, whether from its initializer or an earlier load.
        /// </summary>
        public static void LoadPersistentValues(PersistenceReader pr) {
            Path_LanguageFile = pr.Read(REGNAME.VAL_LANGUAGEFILE, Path_LanguageFile);
            ResolverLongTimeout = pr.Read(REGNAME.VAL_RESOLVERLONGTIMEOUT, ResolverLongTimeout);
            SoundVolume = pr.Read(REGNAME.VAL_SOUNDVOLUME, SoundVolume);
            TabSwitchItemCount = pr.Read(REGNAME.VAL_TABSWITCHITEM, TabSwitchItemCount);
            // A missing value keeps the current array. The result is padded to the 181 entries of
            // Default.ShortcutKeys with zeros, meaning no key: a stored array of 150 gets 0 at
            // indexes 150 to 180. A longer stored array is kept whole, since fTruncate is false.
            ShortcutKeys = EnsureArrayLength(RegistryUtil.ByteToInt32(pr.Read<byte[]>(REGNAME.VAL_SHORTCUTKEYS, null)) ?? ShortcutKeys, Default.ShortcutKeys, false);
            DefaultTabLocation = pr.Read(REGNAME.VAL_TAB_DEFAULTLOC, DefaultTabLocation);
            // Padded to 16 bytes with zeros; a longer stored value is kept as it is.
            ScriptingOptions = EnsureArrayLength(pr.Read(REGNAME.VAL_SCRIPTINGOPTIONS, ScriptingOptions), new byte[16], false);
            // The export directory and interval of SettingSaver load here with the other options.
            SettingSaver.DirectoryPath = pr.Read(REGNAME.VAL_EXPORTDIR, SettingSaver.DirectoryPath);
            SettingSaver.IntervalDay = pr.Read(REGNAME.VAL_EXPORTINT, SettingSaver.IntervalDay);

            TabWidth = pr.Read(REGNAME.VAL_TAB_WIDTH, TabWidth);
            TabHeight = pr.Read(REGNAME.VAL_TAB_HEIGHT, TabHeight);
            MaxTabWidth = pr.Read(REGNAME.VAL_TAB_MAXWIDTH, MaxTabWidth);
            MinTabWidth = pr.Read(REGNAME.VAL_TAB_MINWIDTH, MinTabWidth);
            TabAnimationFactor = pr.Read(REGNAME.VAL_TAB_ANIMATIONFACTOR, TabAnimationFactor);
            HoverTabChangeDelay = pr.Read(REGNAME.VAL_TAB_HOVERCHANGEDELAY, HoverTabChangeDelay);
            HoverMenuDelay = pr.Read(REGNAME.VAL_HOVERMENUDELAY, HoverMenuDelay);
            TabFontName = pr.Read(REGNAME.VAL_TAB_FONTNAME, TabFontName);
            TabFontSize = pr.Read(REGNAME.VAL_TAB_FONTSIZE, TabFontSize);
            TabFontStyle = pr.Read(REGNAME.VAL_TAB_FONTSTYLE, TabFontStyle);
            TabFontStyleActive = pr.Read(REGNAME.VAL_TAB_FONTSTYLEACTIVE, TabFontStyleActive);
            MenuFontName = pr.Read(REGNAME.VAL_MENU_FONTNAME, MenuFontName);
            MenuFontSize = pr.Read(REGNAME.VAL_MENU_FONTSIZE, MenuFontSize);
            MenuFontStyle = pr.Read(REGNAME.VAL_MENU_FONTSTYLE, MenuFontStyle);
            PreviewFontName = pr.Read(REGNAME.VAL_PREV_FONTNAME, PreviewFontName);
            PreviewFontSize = pr.Read(REGNAME.VAL_PREV_FONTSIZE, PreviewFontSize);
            PreviewFontStyle = pr.Read(REGNAME.VAL_PREV_FONTSTYLE, PreviewFontStyle);
            // Colours go through ReadColor, which reads the ARGB int written by
            // SavePersistentValues.
            TabTextActiveColor = ReadColor(pr, REGNAME.VAL_CLR_TAB_ACTIVE, TabTextActiveColor);
            TabTextInactiveColor = ReadColor(pr, REGNAME.VAL_CLR_TAB_INACTV, TabTextInactiveColor);
            TabTextShadowActiveColor = ReadColor(pr, REGNAME.VAL_CLR_TAB_SHADOW_ACTIVE, TabTextShadowActiveColor);
            TabTextShadowInactiveColor = ReadColor(pr, REGNAME.VAL_CLR_TAB_SHADOW_INACTV, TabTextShadowInactiveColor);
            TabHiliteColor = ReadColor(pr, REGNAME.VAL_CLR_HILITE_CLASSIC, TabHiliteColor);
            Path_TabImage = pr.Read(REGNAME.VAL_TAB_IMAGEPATH, Path_TabImage);
            Path_TabCloseButtonImage = pr.Read(REGNAME.VAL_TAB_CLOSEBUTTONIMAGE, Path_TabCloseButtonImage);
            Path_TabLockImage = pr.Read(REGNAME.VAL_TAB_LOCKIMAGE, Path_TabLockImage);
            TabImageSizingMargin = ReadPadding(pr, REGNAME.VAL_TAB_IMGMARGIN, TabImageSizingMargin);
            TabPadding = ReadPadding(pr, REGNAME.VAL_TAB_PADDING, TabPadding);
            DesktopToolSizingMargin = ReadPadding(pr, REGNAME.VAL_DT_IMGMARGIN, DesktopToolSizingMargin);
            TabTextOffset = ReadPoint(pr, REGNAME.VAL_TAB_TEXTOFFSET, TabTextOffset);
            TabIconOffset = ReadPoint(pr, REGNAME.VAL_TAB_ICONOFFSET, TabIconOffset);
            TabCloseButtonOffset = ReadPoint(pr, REGNAME.VAL_TAB_CLOSEBUTTONOFFSET, TabCloseButtonOffset);
            TabLockButtonOffset = ReadPoint(pr, REGNAME.VAL_TAB_LOCKBUTTONOFFSET, TabLockButtonOffset);
            BarDblClickAction = pr.Read("TabBarDoubleClicked", BarDblClickAction);
            BarMdlClickAction = pr.Read("TabBarMiddleClicked", BarMdlClickAction);
            BarDblClickAction_Ctrl = pr.Read("TabBarDoubleClickedC", BarDblClickAction_Ctrl);
            BarMdlClickAction_Ctrl = pr.Read("TabBarMiddleClickedC", BarMdlClickAction_Ctrl);
            BarDblClickAction_Shft = pr.Read("TabBarDoubleClickedS", BarDblClickAction_Shft);
            BarMdlClickAction_Shft = pr.Read("TabBarMiddleClickedS", BarMdlClickAction_Shft);
            BarDblClickAction_Alt = pr.Read("TabBarDoubleClickedA", BarDblClickAction_Alt);
            BarMdlClickAction_Alt = pr.Read("TabBarMiddleClickedA", BarMdlClickAction_Alt);

            RebarBackgroundColor = ReadColor(pr, REGNAME.VAL_CLR_TOOLBAR_BG, RebarBackgroundColor);
            ExplorerBarVertBGColor = ReadColor(pr, REGNAME.VAL_CLR_EXPLRBAR_BG_VERT, ExplorerBarVertBGColor);
            ExplorerBarHrztBGColor = ReadColor(pr, REGNAME.VAL_CLR_EXPLRBAR_BG_HRZT, ExplorerBarHrztBGColor);
            Path_RebarImage = pr.Read(REGNAME.VAL_TOOLBAR_IMAGEFILE, Path_RebarImage);
            Path_ButtonBarIamge = pr.Read(REGNAME.VAL_COMMANDBAR_BUTTONIMAGE, Path_ButtonBarIamge);
            AutoHideToolbarDelay = pr.Read(REGNAME.VAL_TOOLBAR_AUTOHIDEDELAY, AutoHideToolbarDelay);
            AutoShowToolbarDelay = pr.Read(REGNAME.VAL_TOOLBAR_AUTOSHOWDELAY, AutoShowToolbarDelay);
            CommandBarIconSize1st = pr.Read(REGNAME.VAL_COMMANDBAR_ICONSIZE1st, CommandBarIconSize1st);
            CommandBarIconSize2nd = pr.Read(REGNAME.VAL_COMMANDBAR_ICONSIZE2nd, CommandBarIconSize2nd);
            CommandBarIconSizeVrt = pr.Read(REGNAME.VAL_COMMANDBAR_ICONSIZEVrt, CommandBarIconSizeVrt);
            FilterBoxWidth2nd = pr.Read(REGNAME.VAL_FILTERBOXWIDTH2ND, FilterBoxWidth2nd);
            FilterBoxWidth3rd = pr.Read(REGNAME.VAL_FILTERBOXWIDTH3RD, FilterBoxWidth3rd);
            // The stored int is cast to byte, so a value outside 0 to 255 wraps: 300 becomes 44.
            MenuOpacity = (byte)pr.Read(REGNAME.VAL_MENUOPACITY, (int)MenuOpacity);
            SubFolderMenuOpacity = (byte)pr.Read(REGNAME.VAL_SFTMENUOPACITY, (int)SubFolderMenuOpacity);
            PreviewOpacity = (byte)pr.Read(REGNAME.VAL_PREV_OPACITY, (int)PreviewOpacity);
            DesktopMenuOpacity = (byte)pr.Read(REGNAME.VAL_DT_MENUOPACITY, (int)DesktopMenuOpacity);
            MaxMenuChar = pr.Read(REGNAME.VAL_MAX_MENUCHAR, MaxMenuChar);
            FolderTreeBackColor = ReadColor(pr, REGNAME.VAL_CLR_TREE_BACK, FolderTreeBackColor);
            FolderTreeForeColor = ReadColor(pr, REGNAME.VAL_CLR_TREE_FORE, FolderTreeForeColor);
            Path_DesktopToolMenuImage = pr.Read(REGNAME.VAL_DT_IMGPATH, Path_DesktopToolMenuImage);

            // The view colours are read as raw ints, so the high-byte unused marker survives the
            // round trip.
            ListViewFocusedBackColor = pr.Read(REGNAME.VAL_VIEW_FOCUSEDBACKGROUNDCOLOR, ListViewFocusedBackColor);
            ListViewBackColor = pr.Read(REGNAME.VAL_VIEW_BACKGROUNDCOLOR, ListViewBackColor);
            ListViewFocusedForeColor = pr.Read(REGNAME.VAL_VIEW_FOCUSEDFORECOLOR, ListViewFocusedForeColor);
            ListViewForeColor = pr.Read(REGNAME.VAL_VIEW_FORECOLOR, ListViewForeColor);
            ListViewFocusedBorderColor = pr.Read(REGNAME.VAL_VIEW_BORDERCOLOR_FOCUS, ListViewFocusedBorderColor);
            ListViewBorderColor = pr.Read(REGNAME.VAL_VIEW_BORDERCOLOR, ListViewBorderColor);
            // Both fields take the stored user colour; only ListViewSortColumnUserColor is written
            // back.
            ListViewSortColumnColor = ListViewSortColumnUserColor = pr.Read(REGNAME.VAL_VIEW_SELCOLUMNBGCOLOR, ListViewSortColumnUserColor);
            SelectedColumnAccentColorLuminosity = pr.Read(REGNAME.VAL_VIEW_SELCOLUMNLUMINOSITY, SelectedColumnAccentColorLuminosity);
            IncrementalSearchTimeout = pr.Read(REGNAME.VAL_VIEW_INCREMENTALSEARCHTIMEOUT, IncrementalSearchTimeout);
            ViewColumnWidthList = pr.Read(REGNAME.VAL_VIEW_COLUMNWIDTH_LIST, ViewColumnWidthList);
            // The row colours are stored under literal names, matched by the writes in
            // SavePersistentValues.
            ViewRowColorOdd = ReadColor(pr, "ColorViewRowOdd", ViewRowColorOdd);
            ViewRowColorEven = ReadColor(pr, "ColorViewRowEven", ViewRowColorEven);
            ViewRowTextColorOdd = ReadColor(pr, "ColorViewRowTextOdd", ViewRowTextColorOdd);
            ViewRowTextColorEven = ReadColor(pr, "ColorViewRowTextEven", ViewRowTextColorEven);
            Path_Watermark_General = pr.Read(REGNAME.VAL_WATERMARK_GENERAL, Path_Watermark_General);
            Path_Watermark_Document = pr.Read(REGNAME.VAL_WATERMARK_DOCUMENT, Path_Watermark_Document);
            Path_Watermark_Picture = pr.Read(REGNAME.VAL_WATERMARK_PICTURE, Path_Watermark_Picture);
            Path_Watermark_Music = pr.Read(REGNAME.VAL_WATERMARK_MUSIC, Path_Watermark_Music);
            Path_Watermark_Movie = pr.Read(REGNAME.VAL_WATERMARK_MOVIE, Path_Watermark_Movie);

            PreviewMaxWidth = pr.Read(REGNAME.VAL_PREV_MAXWIDTH, PreviewMaxWidth);
            PreviewMaxHeight = pr.Read(REGNAME.VAL_PREV_MAXHIGHT, PreviewMaxHeight);
            PreviewMovieMaxWidth = pr.Read(REGNAME.VAL_PREV_MOVIEMAXWIDTH, PreviewMovieMaxWidth);
            PreviewMovieMaxHeight = pr.Read(REGNAME.VAL_PREV_MOVIEMAXHIGHT, PreviewMovieMaxHeight);
            TextPreviewMaxWidth = pr.Read(REGNAME.VAL_PREV_TEXTMAXWIDTH, TextPreviewMaxWidth);
            TextPreviewMaxHeight = pr.Read(REGNAME.VAL_PREV_TEXTMAXHIGHT, TextPreviewMaxHeight);
            TextPreviewReadFactor = pr.Read(REGNAME.VAL_PREV_TEXTREADSIZE, TextPreviewReadFactor);
            PreviewCacheSize = pr.Read(REGNAME.VAL_PREV_MAXCACHESIZE, PreviewCacheSize);
            PreviewDelayOnView = pr.Read(REGNAME.VAL_PREV_DELAY_FOLDERVIEW, PreviewDelayOnView);
            PreviewDelayOnMenu = pr.Read(REGNAME.VAL_PREV_DELAY_MENU, PreviewDelayOnMenu);
            PreviewSlideShowInterval = pr.Read(REGNAME.VAL_PREV_SLIDESHOWINTV, PreviewSlideShowInterval);
            PreviewSoundVolume = pr.Read(REGNAME.VAL_PREV_SOUNDVOLUME, PreviewSoundVolume);
            PreviewTextForeColor = ReadColor(pr, REGNAME.VAL_PREV_TEXTFORECLR, PreviewTextForeColor);
            PreviewTextBackColor = ReadColor(pr, REGNAME.VAL_PREV_TEXTBACKCLR, PreviewTextBackColor);
            PreviewFullScreenMonitorID = pr.Read(REGNAME.VAL_PREV_FIXEDMONITOR, PreviewFullScreenMonitorID);
            // A missing value keeps the built-in list; a stored empty string gives an empty list
            // instead.
            PreviewImageExtensions = ReadList(pr, REGNAME.VAL_PREV_IMGEXT, PreviewImageExtensions);
            PreviewMovieExtensions = ReadList(pr, REGNAME.VAL_PREV_MOVEXT, PreviewMovieExtensions);
            PreviewTextExtensions = ReadList(pr, REGNAME.VAL_PREV_TXTEXT, PreviewTextExtensions);
        }

        /// <summary>
        /// Writes each option under the same name LoadPersistentValues reads; a name changed on one
        /// side only leaves that option at its in-memory value on the next load.
        /// </summary>
        public static void SavePersistentValues(PersistenceWriter pw) {
            pw.Write(REGNAME.VAL_LANGUAGEFILE, Path_LanguageFile);
            pw.Write(REGNAME.VAL_RESOLVERLONGTIMEOUT, ResolverLongTimeout);
            pw.Write(REGNAME.VAL_SOUNDVOLUME, SoundVolume);
            pw.Write(REGNAME.VAL_TABSWITCHITEM, TabSwitchItemCount);
            // Shortcut keys go out as bytes through Int32ToByte, the reverse of the ByteToInt32
            // used on load.
            pw.Write(REGNAME.VAL_SHORTCUTKEYS, RegistryUtil.Int32ToByte(ShortcutKeys));
            pw.Write(REGNAME.VAL_TAB_DEFAULTLOC, DefaultTabLocation);
            pw.Write(REGNAME.VAL_SCRIPTINGOPTIONS, ScriptingOptions);
            pw.Write(REGNAME.VAL_EXPORTDIR, SettingSaver.DirectoryPath);
            pw.Write(REGNAME.VAL_EXPORTINT, SettingSaver.IntervalDay);

            pw.Write(REGNAME.VAL_TAB_WIDTH, TabWidth);
            pw.Write(REGNAME.VAL_TAB_HEIGHT, TabHeight);
            pw.Write(REGNAME.VAL_TAB_MAXWIDTH, MaxTabWidth);
            pw.Write(REGNAME.VAL_TAB_MINWIDTH, MinTabWidth);
            pw.Write(REGNAME.VAL_TAB_ANIMATIONFACTOR, TabAnimationFactor);
            pw.Write(REGNAME.VAL_TAB_HOVERCHANGEDELAY, HoverTabChangeDelay);
            pw.Write(REGNAME.VAL_HOVERMENUDELAY, HoverMenuDelay);
            pw.Write(REGNAME.VAL_TAB_FONTNAME, TabFontName);
            pw.Write(REGNAME.VAL_TAB_FONTSIZE, TabFontSize);
            pw.Write(REGNAME.VAL_TAB_FONTSTYLE, TabFontStyle);
            pw.Write(REGNAME.VAL_TAB_FONTSTYLEACTIVE, TabFontStyleActive);
            pw.Write(REGNAME.VAL_MENU_FONTNAME, MenuFontName);
            pw.Write(REGNAME.VAL_MENU_FONTSIZE, MenuFontSize);
            pw.Write(REGNAME.VAL_MENU_FONTSTYLE, MenuFontStyle);
            pw.Write(REGNAME.VAL_PREV_FONTNAME, PreviewFontName);
            pw.Write(REGNAME.VAL_PREV_FONTSIZE, PreviewFontSize);
            pw.Write(REGNAME.VAL_PREV_FONTSTYLE, PreviewFontStyle);
            // Colours are written as ARGB ints. A system colour such as SystemColors.Window is
            // saved as its current ARGB value and reads back as that fixed colour.
            pw.Write(REGNAME.VAL_CLR_TAB_ACTIVE, TabTextActiveColor.ToArgb());
            pw.Write(REGNAME.VAL_CLR_TAB_INACTV, TabTextInactiveColor.ToArgb());
            pw.Write(REGNAME.VAL_CLR_TAB_SHADOW_ACTIVE, TabTextShadowActiveColor.ToArgb());
            pw.Write(REGNAME.VAL_CLR_TAB_SHADOW_INACTV, TabTextShadowInactiveColor.ToArgb());
            pw.Write(REGNAME.VAL_CLR_HILITE_CLASSIC, TabHiliteColor.ToArgb());
            pw.Write(REGNAME.VAL_TAB_IMAGEPATH, Path_TabImage);
            pw.Write(REGNAME.VAL_TAB_CLOSEBUTTONIMAGE, Path_TabCloseButtonImage);
            pw.Write(REGNAME.VAL_TAB_LOCKIMAGE, Path_TabLockImage);
            // Each side is cast to one byte, so a side above 255 wraps: 260 becomes 4.
            pw.Write(REGNAME.VAL_TAB_IMGMARGIN, PaddingToBytes(TabImageSizingMargin));
            pw.Write(REGNAME.VAL_TAB_PADDING, PaddingToBytes(TabPadding));
            pw.Write(REGNAME.VAL_DT_IMGMARGIN, PaddingToBytes(DesktopToolSizingMargin));
            // Points are packed into one int by PointToInt32, which ReadPoint unpacks.
            pw.Write(REGNAME.VAL_TAB_TEXTOFFSET, PointToInt32(TabTextOffset));
            pw.Write(REGNAME.VAL_TAB_ICONOFFSET, PointToInt32(TabIconOffset));
            pw.Write(REGNAME.VAL_TAB_CLOSEBUTTONOFFSET, PointToInt32(TabCloseButtonOffset));
            pw.Write(REGNAME.VAL_TAB_LOCKBUTTONOFFSET, PointToInt32(TabLockButtonOffset));
            pw.Write("TabBarDoubleClicked", BarDblClickAction);
            pw.Write("TabBarMiddleClicked", BarMdlClickAction);
            pw.Write("TabBarDoubleClickedC", BarDblClickAction_Ctrl);
            pw.Write("TabBarMiddleClickedC", BarMdlClickAction_Ctrl);
            pw.Write("TabBarDoubleClickedS", BarDblClickAction_Shft);
            pw.Write("TabBarMiddleClickedS", BarMdlClickAction_Shft);
            pw.Write("TabBarDoubleClickedA", BarDblClickAction_Alt);
            pw.Write("TabBarMiddleClickedA", BarMdlClickAction_Alt);

            pw.Write(REGNAME.VAL_CLR_TOOLBAR_BG, RebarBackgroundColor.ToArgb());
            pw.Write(REGNAME.VAL_CLR_EXPLRBAR_BG_VERT, ExplorerBarVertBGColor.ToArgb());
            pw.Write(REGNAME.VAL_CLR_EXPLRBAR_BG_HRZT, ExplorerBarHrztBGColor.ToArgb());
            pw.Write(REGNAME.VAL_TOOLBAR_IMAGEFILE, Path_RebarImage);
            pw.Write(REGNAME.VAL_COMMANDBAR_BUTTONIMAGE, Path_ButtonBarIamge);
            pw.Write(REGNAME.VAL_TOOLBAR_AUTOHIDEDELAY, AutoHideToolbarDelay);
            pw.Write(REGNAME.VAL_TOOLBAR_AUTOSHOWDELAY, AutoShowToolbarDelay);
            pw.Write(REGNAME.VAL_COMMANDBAR_ICONSIZE1st, CommandBarIconSize1st);
            pw.Write(REGNAME.VAL_COMMANDBAR_ICONSIZE2nd, CommandBarIconSize2nd);
            pw.Write(REGNAME.VAL_COMMANDBAR_ICONSIZEVrt, CommandBarIconSizeVrt);
            pw.Write(REGNAME.VAL_FILTERBOXWIDTH2ND, FilterBoxWidth2nd);
            pw.Write(REGNAME.VAL_FILTERBOXWIDTH3RD, FilterBoxWidth3rd);
            pw.Write(REGNAME.VAL_MENUOPACITY, (int)MenuOpacity);
            pw.Write(REGNAME.VAL_SFTMENUOPACITY, (int)SubFolderMenuOpacity);
            pw.Write(REGNAME.VAL_PREV_OPACITY, (int)PreviewOpacity);
            pw.Write(REGNAME.VAL_DT_MENUOPACITY, (int)DesktopMenuOpacity);
            pw.Write(REGNAME.VAL_MAX_MENUCHAR, MaxMenuChar);
            pw.Write(REGNAME.VAL_CLR_TREE_BACK, FolderTreeBackColor.ToArgb());
            pw.Write(REGNAME.VAL_CLR_TREE_FORE, FolderTreeForeColor.ToArgb());
            pw.Write(REGNAME.VAL_DT_IMGPATH, Path_DesktopToolMenuImage);

            pw.Write(REGNAME.VAL_VIEW_FOCUSEDBACKGROUNDCOLOR, ListViewFocusedBackColor);
            pw.Write(REGNAME.VAL_VIEW_BACKGROUNDCOLOR, ListViewBackColor);
            pw.Write(REGNAME.VAL_VIEW_FOCUSEDFORECOLOR, ListViewFocusedForeColor);
            pw.Write(REGNAME.VAL_VIEW_FORECOLOR, ListViewForeColor);
            pw.Write(REGNAME.VAL_VIEW_BORDERCOLOR_FOCUS, ListViewFocusedBorderColor);
            pw.Write(REGNAME.VAL_VIEW_BORDERCOLOR, ListViewBorderColor);
            // Only the user's sort column colour is saved.
            pw.Write(REGNAME.VAL_VIEW_SELCOLUMNBGCOLOR, ListViewSortColumnUserColor);
            pw.Write(REGNAME.VAL_VIEW_SELCOLUMNLUMINOSITY, SelectedColumnAccentColorLuminosity);
            pw.Write(REGNAME.VAL_VIEW_INCREMENTALSEARCHTIMEOUT, IncrementalSearchTimeout);
            pw.Write(REGNAME.VAL_VIEW_COLUMNWIDTH_LIST, ViewColumnWidthList);
            pw.Write("ColorViewRowOdd", ViewRowColorOdd.ToArgb());
            pw.Write("ColorViewRowEven", ViewRowColorEven.ToArgb());
            pw.Write("ColorViewRowTextOdd", ViewRowTextColorOdd.ToArgb());
            pw.Write("ColorViewRowTextEven", ViewRowTextColorEven.ToArgb());
            pw.Write(REGNAME.VAL_WATERMARK_GENERAL, Path_Watermark_General);
            pw.Write(REGNAME.VAL_WATERMARK_DOCUMENT, Path_Watermark_Document);
            pw.Write(REGNAME.VAL_WATERMARK_PICTURE, Path_Watermark_Picture);
            pw.Write(REGNAME.VAL_WATERMARK_MUSIC, Path_Watermark_Music);
            pw.Write(REGNAME.VAL_WATERMARK_MOVIE, Path_Watermark_Movie);

            pw.Write(REGNAME.VAL_PREV_MAXWIDTH, PreviewMaxWidth);
            pw.Write(REGNAME.VAL_PREV_MAXHIGHT, PreviewMaxHeight);
            pw.Write(REGNAME.VAL_PREV_MOVIEMAXWIDTH, PreviewMovieMaxWidth);
            pw.Write(REGNAME.VAL_PREV_MOVIEMAXHIGHT, PreviewMovieMaxHeight);
            pw.Write(REGNAME.VAL_PREV_TEXTMAXWIDTH, TextPreviewMaxWidth);
            pw.Write(REGNAME.VAL_PREV_TEXTMAXHIGHT, TextPreviewMaxHeight);
            pw.Write(REGNAME.VAL_PREV_TEXTREADSIZE, TextPreviewReadFactor);
            pw.Write(REGNAME.VAL_PREV_MAXCACHESIZE, PreviewCacheSize);
            pw.Write(REGNAME.VAL_PREV_DELAY_FOLDERVIEW, PreviewDelayOnView);
            pw.Write(REGNAME.VAL_PREV_DELAY_MENU, PreviewDelayOnMenu);
            pw.Write(REGNAME.VAL_PREV_SLIDESHOWINTV, PreviewSlideShowInterval);
            pw.Write(REGNAME.VAL_PREV_SOUNDVOLUME, PreviewSoundVolume);
            pw.Write(REGNAME.VAL_PREV_TEXTFORECLR, PreviewTextForeColor.ToArgb());
            pw.Write(REGNAME.VAL_PREV_TEXTBACKCLR, PreviewTextBackColor.ToArgb());
            pw.Write(REGNAME.VAL_PREV_FIXEDMONITOR, PreviewFullScreenMonitorID);
            // Each extension is followed by ';', so .txt and .log become ".txt;.log;", and an
            // empty list becomes an empty string.
            pw.Write(REGNAME.VAL_PREV_IMGEXT, string.Concat(PreviewImageExtensions.Select(ext => ext + ";")));
            pw.Write(REGNAME.VAL_PREV_MOVEXT, string.Concat(PreviewMovieExtensions.Select(ext => ext + ";")));
            pw.Write(REGNAME.VAL_PREV_TXTEXT, string.Concat(PreviewTextExtensions.Select(ext => ext + ";")));
        }

        /// <summary>
        /// Colours are stored as ARGB.
        /// </summary>
        private static Color ReadColor(PersistenceReader pr, string name, Color defaultValue) {
            // With no stored value the default's ARGB comes back; FromArgb returns a plain colour,
            // so a default system colour loses its name.
            return Color.FromArgb(pr.Read(name, defaultValue.ToArgb()));
        }

        /// <summary>
        /// X in the low 16 bits and Y in the high 16 bits, each signed.
        /// </summary>
        private static Point ReadPoint(PersistenceReader pr, string name, Point defaultValue) {
            int value = pr.Read(name, PointToInt32(defaultValue));
            // Example: Point(-2, 5) is stored as 0x0005FFFE; the low half 0xFFFE cast to short
            // gives -2, and the arithmetic shift gives 5. A negative Y keeps its sign through >>.
            return new Point((short)(value & 0xFFFF), value >> 16);
        }

        private static int PointToInt32(Point pnt) {
            // X is masked to 16 bits and Y shifted into the top 16; a coordinate outside the short
            // range does not survive: X 40000 reads back as -25536.
            return (pnt.X & 0xFFFF) | (pnt.Y << 16);
        }

        /// <summary>
        /// One byte per side: left, top, right, bottom.
        /// </summary>
        private static Padding ReadPadding(PersistenceReader pr, string name, Padding defaultValue) {
            byte[] bytes = pr.Read<byte[]>(name, null);
            // Anything but exactly four bytes, including a missing value, gives the default.
            return bytes != null && bytes.Length == 4 ? new Padding(bytes[0], bytes[1], bytes[2], bytes[3]) : defaultValue;
        }

        private static byte[] PaddingToBytes(Padding padding) {
            return new[] { (byte)padding.Left, (byte)padding.Top, (byte)padding.Right, (byte)padding.Bottom };
        }

        /// <summary>
        /// A ';'-terminated list such as ".jpg;.png;".
        /// </summary>
        private static List<string> ReadList(PersistenceReader pr, string name, List<string> defaultValue) {
            string value = pr.Read<string>(name, null);
            // RemoveEmptyEntries drops the empty piece after the final ';' and any empty piece
            // from ';;'.
            return value == null ? defaultValue : value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        #endregion

        #region Export & Import

        /// <summary>
        /// The key of each part under the per-user root; the Config part is the values of the
        /// root itself.
        /// </summary>
        private static readonly Dictionary<ConfigExportParts, string> exportKeys = new Dictionary<ConfigExportParts, string> {
            { ConfigExportParts.Config, null },
            { ConfigExportParts.Group, REGNAME.KEY_GROUPS },
            { ConfigExportParts.AppLauncher, REGNAME.KEY_APPLICATIONS },
            { ConfigExportParts.Plugins, REGNAME.KEY_PLUGINS },
            { ConfigExportParts.VersatileBar, REGNAME.KEY_VERSATILEBAR },
            { ConfigExportParts.CommandBar, REGNAME.KEY_COMMANDS },
            { ConfigExportParts.Events, REGNAME.KEY_EVENTS },
        };

        /// <summary>
        /// Window handles of the running session are not settings and are not exported.
        /// </summary>
        private static readonly string[] sessionValues = { REGNAME.VAL_HANDLE_EXPLORERMANAGER, REGNAME.VAL_MESSAGELISTENERWINDOW, REGNAME.VAL_DT_HANDLE };

        /// <summary>
        /// Writes the chosen parts of the stored settings to an XML file: one element per part,
        /// holding Value elements (Name, Kind, text) and, below keys, Key elements.
        /// </summary>
        public static void Serialize(string path, ConfigExportParts parts) {
            // Deserialize accepts only a file whose root element has this name.
            var root = new XElement("EvbeTec");
            using(RegistryKey rkUser = RegistryUtil.OpenUserRoot(false)) {
                // HasFlag picks each part whose bit is in parts; All (0xFFFF) selects every entry
                // of exportKeys.
                foreach(var part in exportKeys.Where(p => parts.HasFlag(p.Key))) {
                    // The Config part has no subkey, so sub stays null and the using block
                    // disposes nothing; rkUser?. also gives null when rkUser is null, and that
                    // part is then skipped.
                    using(RegistryKey sub = part.Value == null ? null : rkUser?.OpenSubKey(part.Value)) {
                        RegistryKey rk = part.Value == null ? rkUser : sub;
                        if(rk != null) {
                            // The element is named after the part, such as Group. The Config part
                            // passes false: only the root's own values, without subkeys and
                            // without the session handles.
                            root.Add(KeyToXml(new XElement(part.Key.ToString()), rk, part.Value != null));
                        }
                    }
                }
            }
            // XElement.Save writes the whole file, replacing any file already at path.
            root.Save(path);
        }

        /// <summary>
        /// Writes the chosen parts found in the file back to the registry (a part's key is
        /// replaced; the Config part's values are overwritten) and reloads the settings. False
        /// when the file cannot be read or is not such an export.
        /// </summary>
        public static bool Deserialize(string path, ConfigExportParts parts) {
            XElement root;
            try {
                root = XElement.Load(path);
            }
            catch(Exception) {
                // Any load failure, such as a missing file or malformed XML, returns false before
                // the registry is touched.
                return false;
            }
            if(root.Name != "EvbeTec") {
                return false;
            }
            using(RegistryKey rkUser = RegistryUtil.CreateUserRoot(null)) {
                foreach(var part in exportKeys.Where(p => parts.HasFlag(p.Key))) {
                    XElement xe = root.Element(part.Key.ToString());
                    // A part chosen but absent from the file leaves its registry key as it is.
                    if(xe == null) {
                        continue;
                    }
                    if(part.Value == null) {
                        // The Config part writes its values over the root; root values not in the
                        // file stay, and subkeys are not touched.
                        XmlToKey(xe, rkUser);
                        continue;
                    }
                    // With throwOnMissingSubKey false a missing key passes; the old tree is
                    // removed so the imported key holds only what the file has.
                    rkUser.DeleteSubKeyTree(part.Value, false);
                    using(RegistryKey rk = rkUser.CreateSubKey(part.Value)) {
                        XmlToKey(xe, rk);
                    }
                }
                // Runs after every part is written: Initialize rereads the flags (fReload defaults
                // to true), then LoadPersistentValues rereads the typed options from the same
                // root.
                Initialize();
                LoadPersistentValues(new PersistenceReader(rkUser));
            }
            return true;
        }

        private static XElement KeyToXml(XElement xe, RegistryKey rk, bool fSubKeys) {
            // Session values are dropped only at the level of the Config part (fSubKeys false);
            // under a part key every value is kept.
            foreach(string name in rk.GetValueNames().Where(name => fSubKeys || !sessionValues.Contains(name))) {
                RegistryValueKind kind = rk.GetValueKind(name);
                // DoNotExpandEnvironmentNames keeps %NAME% references in expandable strings as
                // written, so an import writes them back unexpanded.
                object value = rk.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                var xeValue = new XElement("Value", new XAttribute("Name", name), new XAttribute("Kind", kind));
                // Binary values become one string through ByteArrayToString, which ParseByteArray
                // reads on import.
                if(value is byte[]) {
                    xeValue.Value = PersistenceWriter.ByteArrayToString((byte[])value);
                }
                else if(value is string[]) {
                    // Multi-string values become Item children, one per string.
                    xeValue.Add(((string[])value).Select(s => new XElement("Item", s)));
                }
                else {
                    // Numbers and strings use the invariant culture, matching the invariant
                    // parsing in XmlToKey.
                    xeValue.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                xe.Add(xeValue);
            }
            // Subkeys are walked only when fSubKeys is set; each becomes a Key element named after
            // it, exported recursively with all its values.
            foreach(string name in fSubKeys ? rk.GetSubKeyNames() : new string[0]) {
                using(RegistryKey sub = rk.OpenSubKey(name)) {
                    xe.Add(KeyToXml(new XElement("Key", new XAttribute("Name", name)), sub, true));
                }
            }
            return xe;
        }

        private static void XmlToKey(XElement xe, RegistryKey rk) {
            foreach(XElement xeValue in xe.Elements("Value")) {
                // Enum.Parse, int.Parse and long.Parse throw on bad text; the exception leaves
                // Deserialize with the earlier values already written.
                var kind = (RegistryValueKind)Enum.Parse(typeof(RegistryValueKind), (string)xeValue.Attribute("Kind"));
                object value;
                switch(kind) {
                    case RegistryValueKind.DWord: value = int.Parse(xeValue.Value, CultureInfo.InvariantCulture); break;
                    case RegistryValueKind.QWord: value = long.Parse(xeValue.Value, CultureInfo.InvariantCulture); break;
                    // When ParseByteArray gives null, an empty array is written.
                    case RegistryValueKind.Binary: value = PersistenceReader.ParseByteArray(xeValue.Value) ?? new byte[0]; break;
                    case RegistryValueKind.MultiString: value = xeValue.Elements("Item").Select(x => x.Value).ToArray(); break;
                    // String, ExpandString and any other kind are written as the element's text.
                    default: value = xeValue.Value; break;
                }
                rk.SetValue((string)xeValue.Attribute("Name"), value, kind);
            }
            foreach(XElement xeKey in xe.Elements("Key")) {
                // CreateSubKey opens the key when it exists, so keys merge; under a part key
                // replaced above, every key is new.
                using(RegistryKey sub = rk.CreateSubKey((string)xeKey.Attribute("Name"))) {
                    XmlToKey(xeKey, sub);
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Clamps value between the two bounds, which may come in either order.
        /// </summary>
        public static int EnsureRange(int value, int bound1, int bound2) {
            // Example: EnsureRange(150, 100, 50) takes 50 as the low and 100 as the high bound and
            // returns 100; EnsureRange(20, 100, 50) returns 50.
            return Math.Min(Math.Max(value, Math.Min(bound1, bound2)), Math.Max(bound1, bound2));
        }

        /// <summary>
        /// Pads values that are shorter than defaults with the defaults' tail; with fTruncate,
        /// longer values are cut to the defaults' length.
        /// </summary>
        public static T[] EnsureArrayLength<T>(T[] values, T[] defaults, bool fTruncate) {
            if(values.Length < defaults.Length) {
                // Example: values of length 3 with defaults of length 5 give values[0] to
                // values[2] followed by defaults[3] and defaults[4]. Neither array may be null.
                return values.Concat(defaults.Skip(values.Length)).ToArray();
            }
            // Without fTruncate, or when the lengths match, the same array comes back, not a copy.
            return fTruncate && values.Length > defaults.Length ? values.Take(defaults.Length).ToArray() : values;
        }

        /// <summary>
        /// Parses an integer; missing or invalid text gives defaultValue.
        /// </summary>
        public static bool TryParse(string str, int defaultValue, out int value) {
            // NumberStyles.Integer allows surrounding white space and a leading sign; null or
            // empty text fails.
            if(int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
                return true;
            }
            // On failure value takes defaultValue, and the false return tells the caller the text
            // was not used.
            value = defaultValue;
            return false;
        }

        public static float StringToSingle(string str, float defaultValue) {
            float value;
            // Parsed with the invariant culture: "0.5" gives 0.5, while "0,5" fails, since Float
            // allows no group separator, and gives defaultValue.
            return float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        #endregion
    }
}
