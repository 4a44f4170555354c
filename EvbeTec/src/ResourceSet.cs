/*
 * Builds localized string arrays, one per resource name, and keeps them in a shared name-to-array
 * dictionary that asignToFields mirrors into the public fields at the end of each constructor. The
 * parameterless constructor splits each embedded resource string at ';'. The path constructor
 * splits each XML element's text at CRLF, then pads missing or short arrays from the embedded
 * strings or with empty strings and lists those names in IncompleteResourceNames. A file with no
 * FormatVersion element is treated as the old layout: the nested converter copies its entries into
 * pre-sized field arrays and rebuilds the dictionary from them. Load failures show a message box,
 * empty the dictionary and set Excetption rather than throw.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace EvbeTec {
	internal sealed class ResourceSet {
        /// <summary>
        /// Separator for embedded resource strings: an embedded value "A;B;C" becomes the
        /// three-entry array A, B, C. The XML path splits on CRLF instead, so a ';' inside a file
        /// entry is kept as plain text.
        /// </summary>
        private static readonly char[] SEPARATOR_CHAR = new char[] { ';' };

        /// <summary>
        /// After a constructor finishes normally, each of these fields holds the very array stored
        /// in dic under the same name. Writing an element through a field is therefore seen through
        /// the indexer, and the reverse. On the path constructor's error returns, the fields keep
        /// whatever InitializeFiedlds or a partly run conversion left in them.
        /// </summary>
        public string[] ButtonBarButtons;
        public string[] ButtonBarMenu;
        public string[] ButtonBarTooltip;
        public string[] CommandBarDragDrop;
        public string[] CommandBarDialog;
        public string[] CommandBarEditor;
        public string[] CommandBarFileAction;
        public string[] CommandBarGroupAction;
        public string[] CommandBarSubType;
        public string[] CommandBarType;
        public string[] CommandBarWindowSize;
        public string[] CommandTokens;
        public string[] DefaultFont;
        public string[] DesktopTool;
        public string[] Dialog;
        public string[] DialogAppLauncher;
        public string[] DialogButtonBarOption;
        public string[] DialogButtons;
        public string[] DialogCopyMove;
        public string[] DialogError;
        public string[] DialogFileHashComputer;
        public string[] DialogFileRenamer;
        public string[] DialogGroup;
        public string[] DialogKeyFinder;
        public string[] DialogLibrary;
        public string[] DialogVersatileBar;
        public string[] DropHelper;
        public string[] Global;
        public string[] GlobalMenu;
        public string[] GlobalTokens;
        public string[] GlobalToolbar;
        public string[] GlobalTooltip;
        public string[] GroupOpener;
        public string[] IEWarning;
        public string[] NotifyIcon;
        public string[] Option;
        public string[] OptionAppearance;
        public string[] OptionAppLauncher;
        public string[] OptionCommandBar;
        public string[] OptionDesktopTool;
        public string[] OptionEvent;
        public string[] OptionEventActions;
        public string[] OptionEventSource;
        public string[] OptionExtraView;
        public string[] OptionFolderView;
        public string[] OptionGeneral;
        public string[] OptionGenre;
        public string[] OptionGroup;
        public string[] OptionHistory;
        public string[] OptionKeyShortcuts;
        public string[] OptionMiscs;
        public string[] OptionPlugin;
        public string[] OptionPreview;
        public string[] OptionSearchOpt;
        public string[] OptionSound;
        public string[] OptionSubFolderMenu;
        public string[] OptionTab;
        public string[] OptionToolbar;
        public string[] OptionTooltip;
        public string[] OptionWindow;
        public string[] ShellContextMenu;
        public string[] ShortcutKeyName;
        public string[] TabBar;
        public string[] TabBarDragAndDrop;
        public string[] TabBarMenu;
        public string[] TabBarMenuOrder;
        public string[] TabBarMenuViewActions;
        public string[] TabBarTooltip;
        public string[] TabBarTooltipViewActions;
        public string[] VersatileBarMenu;
        public string[] ViewColor;
        public string[] ViewSync;
        public string[] UserInitialization;
        
        /// <summary>
        /// Name-to-array store used by every member. The constructors fill it, the converter reads
        /// old-layout names from it and then rebuilds it, and the indexer and GetMetaData read it.
        /// After a load error it is empty.
        /// </summary>
        private Dictionary<string, string[]> dic = new Dictionary<string, string[]>();

        /// <summary>
        /// Loads only the embedded strings, so IncompleteResourceNames stays empty, Converted stays
        /// false and Excetption stays null. Each name in ResourceNames2.Items must have an embedded
        /// string, or construction stops with a bare Exception at the first name that lacks one.
        /// </summary>
        public ResourceSet() {
            IncompleteResourceNames = new List<string>();

            foreach (string s in ResourceNames2.Items) {
                // ResourceManager.GetString returns null for a name it has no entry for, and that
                // is the case the else branch turns into an exception.
                string stringResource = Resources_String.ResourceManager.GetString(s);
                if (stringResource != null) {
                    dic[s] = stringResource.Split(SEPARATOR_CHAR);
                }
                else {
                    throw new Exception();
                }
            }

            // Must run after every name is in dic, because asignToFields indexes dic directly and
            // throws KeyNotFoundException for any field name that was never added.
            asignToFields();
        }

        /// <summary>
        /// Reads a language file. fFillWithEmbeddedResources picks the filler for names the file
        /// lacks or leaves short: true uses the embedded strings, false uses empty strings. Errors
        /// while reading or converting are shown to the user in a message box and stored in
        /// Excetption instead of being thrown, and dic is left empty.
        /// </summary>
        public ResourceSet(string path, bool fFillWithEmbeddedResources) {
            // Runs before the try block, so a failure here propagates out of the constructor
            // instead of being shown in a message box. It must come before the conversion: the
            // converter's table captures references to these field arrays and writes old entries
            // straight into them.
            InitializeFiedlds();

            // Set as soon as any element named FormatVersion is read, wherever it appears in the
            // file. Its absence is the only signal that the file uses the old layout and needs
            // conversion.
            bool fConverted = false;
            // Created before the try, so the list exists, and is empty, even when loading fails.
            IncompleteResourceNames = new List<string>();
            try {
                // Entries of one element are separated by real CRLF line breaks. A line break
                // wanted inside a single entry is written in the file in encoded form and restored
                // after splitting.
                string separator = "\r\n";
                // As an escaped C# literal this is the four characters backslash, r, backslash, n,
                // not a line break.
                string encodedSeparator = "\\r\\n";

                using (XmlTextReader xmlReader = new XmlTextReader(path)) {
                    // With no resolver, external resources such as a referenced DTD or external
                    // entity are not fetched while the file is parsed.
                    xmlReader.XmlResolver = null;
                    while (xmlReader.Read()) {
                        // Every element except one named root becomes a dictionary entry. This
                        // includes FormatVersion and any metadata elements, so their text is
                        // reachable through the indexer and GetMetaData.
                        if ((xmlReader.NodeType == XmlNodeType.Element) && (xmlReader.Name != "root")) {
                            if (xmlReader.Name == "FormatVersion") {
                                fConverted = true;
                            }
                            // ReadString returns the element's text up to its end tag or the next
                            // child element. For an empty element such as <Dialog/> it returns an
                            // empty string, which then becomes a one-entry array holding an empty
                            // string.
                            string str = xmlReader.ReadString();
                            // Drops one leading CRLF, so text that starts on the line after the
                            // opening tag does not produce an empty first entry. Only one is
                            // removed, so a second leading CRLF still yields an empty entry 0.
                            if (str.StartsWith(separator)) {
                                str = str.Substring(2);
                            }
                            // StringSplitOptions.None keeps empty entries so positions stay
                            // aligned with the expected indexes. For example, "A\r\n\r\nC" gives
                            // A, empty, C, and a trailing CRLF, as in "A\r\nB\r\n", adds a final
                            // empty entry, giving three.
                            string[] strs = str.Split(new string[] { separator }, StringSplitOptions.None);
                            // unpack separators
                            for (int i = 0; i < strs.Length; i++) {
                                // Worked through: an entry that reads Line1, the encoded
                                // separator, Line2 becomes Line1, a real CRLF, Line2. The break
                                // therefore survives the split that would otherwise have cut the
                                // entry in two.
                                strs[i] = strs[i].Replace(encodedSeparator, separator);
                            }
                            // A repeated element name replaces the earlier entry, so the last
                            // occurrence in the file wins.
                            dic[xmlReader.Name] = strs;
                        }
                    }
                }

                // Conversion runs inside the try, so any exception from it, including an index
                // error while the mapping table is built, lands in the general catch below.
                if (!fConverted) {
                    // Convert from oldlang.xml to lang_XX.xml
                    OldResourceConverter.Convert(this);
                    // Set only after Convert returns, so if conversion throws, Converted stays
                    // false.
                    Converted = true;
                }
            }
            catch (XmlException e) {
                // Malformed XML is reported with the file's URI and the line and column where the
                // reader stopped.
                MessageBox.Show("Invalid language file.\r\n\r\n\"" + e.SourceUri + "\"" + "\r\nLine: " + e.LineNumber + "\r\nPosition: " + e.LinePosition, "EvbeTec - XML Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Clearing dic discards anything read before the error. Afterwards the indexer
                // throws KeyNotFoundException for every name and GetMetaData returns null.
                dic.Clear();
                // Returning here skips the padding pass and asignToFields, and
                // IncompleteResourceNames stays empty. Callers must check Excetption to tell a
                // failed load from a complete one.
                Excetption = e;
                return;
            }
            catch (Exception e) {
                // Catches everything else thrown inside the try, such as a missing or unreadable
                // file or a failure in the converter, and handles it the same way: clear and
                // return.
                MessageBox.Show("Unknown error.\r\n\r\n" + e, "EvbeTec - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                dic.Clear();
                Excetption = e;
                return;
            }

            // Padding pass: makes every name in ResourceNames2.Items present in dic and at least
            // as long as its embedded array, and records each name that needed filling. Each of
            // these names must have an embedded string, since this loop runs outside the try and
            // calls Split on the lookup result.
            foreach (string name in ResourceNames2.Items) {
                // The embedded array supplies the target length and, when filling is requested,
                // the texts used to fill.
                string[] embeddedResource = Resources_String.ResourceManager.GetString(name).Split(SEPARATOR_CHAR);
                string[] readStrings = null;
                dic.TryGetValue(name, out readStrings);
                // Name missing from the file: the whole array comes from the filler and the name
                // is recorded as incomplete.
                if (readStrings == null) {
                    // If there is no entry exist, fill with empty values or emmbeded English resources.
                    if (fFillWithEmbeddedResources) {
                        // The embedded array is stored as is; it was freshly split above, so no
                        // other entry shares it.
                        dic[name] = embeddedResource;
                    }
                    else {
                        // Same length as the embedded array but with every entry empty; an
                        // embedded "A;B;C" yields three empty strings.
                        dic[name] = MakeEmptyArray(embeddedResource.Length);
                    }
                    // Recorded whichever filler was used, so the list marks names whose text did
                    // not come from the file.
                    IncompleteResourceNames.Add(name);
                }
                else if (readStrings.Length < embeddedResource.Length) {
                    // If entries of the arry set are fewer than embedded resources, fill with empty values or emmbeded English resources.
                    List<string> lst = new List<string>(readStrings);
                    // Worked example: the embedded array has five entries and the file gave three,
                    // so indexes 3 and 4 are appended, taking embedded[3] and embedded[4] or two
                    // empty strings. An array as long as or longer than the embedded one is left
                    // untouched, extra entries included.
                    for (int index = readStrings.Length; index < embeddedResource.Length; index++) {
                        lst.Add(fFillWithEmbeddedResources ? embeddedResource[index] : string.Empty);
                    }
                    // The padded copy replaces the read array in dic, so only the copy reaches the
                    // fields.
                    dic[name] = lst.ToArray();
                    // A name counts as incomplete even when only one trailing entry was padded.
                    IncompleteResourceNames.Add(name);
                }
            }
            // Runs only after padding, so every field gets an array at least as long as its
            // embedded resource. After a conversion the arrays already had that length, so padding
            // skipped them, and slots that no mapping wrote still hold the nulls InitializeFiedlds
            // put there.
            asignToFields();
        }
        
        /// <summary>
        /// True only when the path constructor found no FormatVersion element and the old-layout
        /// conversion then finished without throwing.
        /// </summary>
        public bool Converted {
            get;
            private set;
        }
        
        /// <summary>
        /// Holds the exception caught while loading a file. It is null after a successful load and
        /// always null after the parameterless constructor.
        /// </summary>
        public Exception Excetption {
            get;
            private set;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so writes through it also change the
        /// matching field. An unknown name throws KeyNotFoundException. A metadata key that Remap
        /// stored as null returns null.
        /// </summary>
        public string[] this[string resourceName] {
            get {
                string[] strs;
                if (dic.TryGetValue(resourceName, out strs)) { return strs; }
                throw new KeyNotFoundException();
            }
        }

        /// <summary>
        /// Joins the entries with no separator, undoing the CRLF split of the element text: a file
        /// value of A, CRLF, B becomes "AB". Returns null both for an absent name and for a null
        /// entry, which Remap stores for a metadata element the old file lacked.
        /// </summary>
        public string GetMetaData(string metaDataName) {
            string[] strs;
            if (dic.TryGetValue(metaDataName, out strs) && (strs != null)) {
                // string.Join treats a null separator as empty, so the entries are simply
                // concatenated in order; a single-entry array returns that entry unchanged.
                return string.Join(null, strs);
            }
            return null;
        }

        /// <summary>
        /// Produces an array of empty strings rather than nulls: amount 3 gives three empty
        /// strings, and 0 gives an empty array.
        /// </summary>
        private static string[] MakeEmptyArray(int amount) {
            string[] strs = new string[amount];
            for (int index = 0; index < amount; index++) {
                strs[index] = string.Empty;
            }
            return strs;
        }

        /// <summary>
        /// Names the padding pass had to fill in whole or in part, in ResourceNames2.Items order.
        /// It is empty after the parameterless constructor or a load error.
        /// </summary>
        public List<string> IncompleteResourceNames { get; private set; }

        /// <summary>
        /// Copies array references, not contents, from dic into the fields, so dic and each field
        /// share one array. Every name read here must already be in dic, or KeyNotFoundException
        /// escapes the constructor.
        /// </summary>
        private void asignToFields() {
            ButtonBarButtons = dic["ButtonBarButtons"];
            ButtonBarMenu = dic["ButtonBarMenu"];
            ButtonBarTooltip = dic["ButtonBarTooltip"];
            CommandBarDragDrop = dic["CommandBarDragDrop"];
            CommandBarDialog = dic["CommandBarDialog"];
            CommandBarEditor = dic["CommandBarEditor"];
            CommandBarFileAction = dic["CommandBarFileAction"];
            CommandBarGroupAction = dic["CommandBarGroupAction"];
            CommandBarSubType = dic["CommandBarSubType"];
            CommandBarType = dic["CommandBarType"];
            CommandBarWindowSize = dic["CommandBarWindowSize"];
            CommandTokens = dic["CommandTokens"];
            DefaultFont = dic["DefaultFont"];
            DesktopTool = dic["DesktopTool"];
            Dialog = dic["Dialog"];
            DialogAppLauncher = dic["DialogAppLauncher"];
            // This field is not read from dic; it is set to a new empty array on every load.
            DialogButtonBarOption = new string[0];
            DialogButtons = dic["DialogButtons"];
            DialogCopyMove = dic["DialogCopyMove"];
            DialogError = dic["DialogError"];
            DialogFileHashComputer = dic["DialogFileHashComputer"];
            DialogFileRenamer = dic["DialogFileRenamer"];
            DialogGroup = dic["DialogGroup"];
            DialogKeyFinder = dic["DialogKeyFinder"];
            DialogLibrary = dic["DialogLibrary"];
            DialogVersatileBar = dic["DialogVersatileBar"];
            DropHelper = dic["DropHelper"];
            Global = dic["Global"];
            GlobalMenu = dic["GlobalMenu"];
            GlobalTokens = dic["GlobalTokens"];
            GlobalToolbar = dic["GlobalToolbar"];
            GlobalTooltip = dic["GlobalTooltip"];
            GroupOpener = dic["GroupOpener"];
            IEWarning = dic["IEWarning"];
            NotifyIcon = dic["NotifyIcon"];
            Option = dic["Option"];
            OptionAppearance = dic["OptionAppearance"];
            OptionAppLauncher = dic["OptionAppLauncher"];
            OptionCommandBar = dic["OptionCommandBar"];
            OptionDesktopTool = dic["OptionDesktopTool"];
            OptionEvent = dic["OptionEvent"];
            OptionEventActions = dic["OptionEventActions"];
            OptionEventSource = dic["OptionEventSource"];
            OptionExtraView = dic["OptionExtraView"];
            OptionFolderView = dic["OptionFolderView"];
            OptionGeneral = dic["OptionGeneral"];
            OptionGenre = dic["OptionGenre"];
            OptionGroup = dic["OptionGroup"];
            OptionHistory = dic["OptionHistory"];
            OptionKeyShortcuts = dic["OptionKeyShortcuts"];
            OptionMiscs = dic["OptionMiscs"];
            OptionPlugin = dic["OptionPlugin"];
            OptionPreview = dic["OptionPreview"];
            OptionSearchOpt = dic["OptionSearchOpt"];
            OptionSound = dic["OptionSound"];
            OptionSubFolderMenu = dic["OptionSubFolderMenu"];
            OptionTab = dic["OptionTab"];
            OptionToolbar = dic["OptionToolbar"];
            OptionTooltip = dic["OptionTooltip"];
            OptionWindow = dic["OptionWindow"];
            ShellContextMenu = dic["ShellContextMenu"];
            ShortcutKeyName = dic["ShortcutKeyName"];
            TabBar = dic["TabBar"];
            TabBarDragAndDrop = dic["TabBarDragAndDrop"];
            TabBarMenu = dic["TabBarMenu"];
            TabBarMenuOrder = dic["TabBarMenuOrder"];
            TabBarMenuViewActions = dic["TabBarMenuViewActions"];
            TabBarTooltip = dic["TabBarTooltip"];
            TabBarTooltipViewActions = dic["TabBarTooltipViewActions"];
            UserInitialization = dic["UserInitialization"];
            VersatileBarMenu = dic["VersatileBarMenu"];
            ViewColor = dic["ViewColor"];
            ViewSync = dic["ViewSync"];

        }

        /// <summary>
        /// Gives each field named in ResourceNames2.Items a new array of nulls sized to its
        /// embedded resource. The converter then has real arrays to write into and bounds to check
        /// against. Each name must match a public instance field exactly, because GetField returns
        /// null otherwise.
        /// </summary>
        private void InitializeFiedlds() {
            int length;
            foreach (string s in ResourceNames2.Items) {
                // Example: an embedded string "A;B;C" gives length 3, so the field becomes a
                // three-slot array of nulls.
                length = Resources_String.ResourceManager.GetString(s).Split(';').Length;
                // Reflection finds the field by its name, so renaming a field without also
                // renaming its resource entry makes this line fail.
                typeof(ResourceSet).GetField(s).SetValue(this, new string[length]);
            }
            // Not in ResourceNames2.Items: the converter's targets in it are skipped, not null.
            DialogButtonBarOption = new string[0];
        }

        /// <summary>
        /// Translates the old file layout into the new one. The constructor builds a table keyed by
        /// old resource name whose slot i says where old entry i goes. Convert copies each old
        /// entry into its target field arrays, and Remap then replaces dic's contents with those
        /// arrays.
        /// </summary>
        private class OldResourceConverter {
            /// <summary>
            /// The set being converted: InitializeTable reads its field arrays, and Remap rewrites
            /// its dictionary.
            /// </summary>
            private ResourceSet resourceSet;
            /// <summary>
            /// For each old name, one slot per old entry; a null slot means that old entry is not
            /// carried over.
            /// </summary>
            private Dictionary<ResourceNames, ConvertTableItem[]> dicTable;

            /// <summary>
            /// Private, so instances exist only inside Convert. The table captures the field arrays
            /// present at this moment, which is why they must already exist when it is built.
            /// </summary>
            private OldResourceConverter(ResourceSet resourceSet) {
                dicTable = new Dictionary<ResourceNames, ConvertTableItem[]>();
                this.resourceSet = resourceSet;
                InitializeTable();
            }

            /// <summary>
            /// Copy pass, then rebuild. For every old name that both appears in the file and has a
            /// table, each non-null slot copies oldResource[OldIndex] into its target array at
            /// Index.
            /// </summary>
            public static void Convert(ResourceSet resourceSet) {
                OldResourceConverter converter = new OldResourceConverter(resourceSet);

                string[] oldResource;
                ConvertTableItem[] ConvertTableItems;
                // Enum.GetValues yields the values sorted by their underlying numbers. That order
                // decides which copy lands last when two old names target the same slot; for
                // instance, FileHashComputer slot 8 and TabBar_Option_Buttons slot 0 both write
                // DialogButtons[8].
                foreach (ResourceNames name in Enum.GetValues(typeof(ResourceNames))) {
                    
                    // Old names missing from the file, and enum values without a table, are
                    // skipped without error.
                    if (resourceSet.dic.TryGetValue(name.ToString(), out oldResource) &&
                        converter.dicTable.TryGetValue(name, out ConvertTableItems)
                        ) {
                        // Slots are visited in index order, so within one old name a later slot
                        // overwrites an earlier one aimed at the same target.
                        foreach (ConvertTableItem converItem in ConvertTableItems) {
                            if (converItem != null) {
                                // A slot built from ResIndexPairs copies one old entry to several
                                // targets; the else branch handles a slot with a single target.
                                if (converItem.lst != null) {
                                    foreach (ResIndexPair rip in converItem.lst) {
                                        // Both indexes are range-checked, and an out-of-range copy
                                        // is skipped silently. For example, an old array with 10
                                        // entries provides nothing for slot 12, and a target array
                                        // shorter than Index receives nothing.
                                        if ((-1 < rip.Index) && (rip.Index < rip.Resource.Length) &&
                                            (-1 < rip.OldIndex) && (rip.OldIndex < oldResource.Length)) {
                                            rip.Resource[rip.Index] = oldResource[rip.OldIndex];
                                        }
                                    }
                                }
                                else {
                                    // Same range rule as above. Example: the ButtonBar_Misc slot 0
                                    // item has OldIndex 0 and Index 2, so old entry 0 goes to
                                    // ButtonBarMenu[2] if that array has at least three slots.
                                    if ((-1 < converItem.Index) && (converItem.Index < converItem.Strs.Length) &&
                                        (-1 < converItem.OldIndex) && (converItem.OldIndex < oldResource.Length)) {
                                        converItem.Strs[converItem.Index] = oldResource[converItem.OldIndex];
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs after every copy, so the rebuilt dictionary carries the converted values.
                converter.Remap();
            }

            /// <summary>
            /// Rebuilds dic for the new layout. Only the four metadata entries survive from the old
            /// file, and every name in ResourceNames2.Items is bound to its field array.
            /// </summary>
            private void Remap() {
                string[] authorValue;
                // A metadata key missing from the file leaves its variable null, and that null is
                // stored below, which is why GetMetaData checks for a null entry.
                resourceSet.dic.TryGetValue(MetaData.Author, out authorValue);
                string[] localeValue;
                resourceSet.dic.TryGetValue(MetaData.Locale, out localeValue);
                string[] revisionValue;
                resourceSet.dic.TryGetValue(MetaData.Revision, out revisionValue);
                string[] contactValue;
                resourceSet.dic.TryGetValue(MetaData.Contact, out contactValue);

                // Dropping every old-layout name here means none of them reaches the padding pass
                // or the indexer afterwards.
                resourceSet.dic.Clear();

                // Stored even when null, so these four keys are present in dic after any completed
                // conversion, possibly holding null.
                resourceSet.dic[MetaData.Author] = authorValue;
                resourceSet.dic[MetaData.Locale] = localeValue;
                resourceSet.dic[MetaData.Revision] = revisionValue;
                resourceSet.dic[MetaData.Contact] = contactValue;

                // Binds each name to the same array object the converter wrote into, so the later
                // asignToFields puts that object back into the field unchanged.
                foreach (string name in ResourceNames2.Items) {
                    System.Reflection.FieldInfo fieldInfo = typeof(ResourceSet).GetField(name);
                    // GetValue returns the field's current value: the array from InitializeFiedlds
                    // that Convert filled.
                    resourceSet.dic[name] = (string[])fieldInfo.GetValue(resourceSet);
                }
            }

            /// <summary>
            /// Declares the slot count of each old name, then fills the slots. A slot never set
            /// stays null, and its old entry is dropped.
            /// </summary>
            private void InitializeTable() {
                // The array length caps which old entries are considered. ButtonBar_BtnName has 24
                // slots, so old entries 24 and beyond are never copied even if the file has them.
                dicTable[ResourceNames.ButtonBar_BtnName] = new OldResourceConverter.ConvertTableItem[24];
                dicTable[ResourceNames.ButtonBar_Misc] = new OldResourceConverter.ConvertTableItem[9];
                dicTable[ResourceNames.ButtonBar_Option] = new OldResourceConverter.ConvertTableItem[16];
                dicTable[ResourceNames.ButtonBar_SearchBox] = new OldResourceConverter.ConvertTableItem[1];
                dicTable[ResourceNames.DefaultFont] = new OldResourceConverter.ConvertTableItem[2];
                dicTable[ResourceNames.DetailTooltip] = new OldResourceConverter.ConvertTableItem[88];
                dicTable[ResourceNames.Dialogs] = new OldResourceConverter.ConvertTableItem[11];
                dicTable[ResourceNames.Dialog_AppLauncher] = new OldResourceConverter.ConvertTableItem[2];
                dicTable[ResourceNames.Dialog_CopyMove] = new OldResourceConverter.ConvertTableItem[10];
                dicTable[ResourceNames.Dialog_Group] = new OldResourceConverter.ConvertTableItem[4];
                dicTable[ResourceNames.Dialog_Library] = new OldResourceConverter.ConvertTableItem[3];
                dicTable[ResourceNames.DragDropToolTip] = new OldResourceConverter.ConvertTableItem[12];
                dicTable[ResourceNames.Errors] = new OldResourceConverter.ConvertTableItem[13];
                dicTable[ResourceNames.FileHashComputer] = new OldResourceConverter.ConvertTableItem[21];
                dicTable[ResourceNames.GroupOpener] = new OldResourceConverter.ConvertTableItem[4];
                dicTable[ResourceNames.KeyFinder] = new OldResourceConverter.ConvertTableItem[9];
                dicTable[ResourceNames.NotifyIcon] = new OldResourceConverter.ConvertTableItem[3];
                dicTable[ResourceNames.ShellMethods] = new OldResourceConverter.ConvertTableItem[4];
                // The largest table: its 115 slots are mapped one to one into ShortcutKeyName by
                // the whole-array call further down.
                dicTable[ResourceNames.ShortcutKeys_ActionNames] = new OldResourceConverter.ConvertTableItem[115];
                dicTable[ResourceNames.ShortcutKeys_Groups] = new OldResourceConverter.ConvertTableItem[7];
                dicTable[ResourceNames.ShortcutKeys_MsgReassign] = new OldResourceConverter.ConvertTableItem[2];
                dicTable[ResourceNames.TabBar_Menu] = new OldResourceConverter.ConvertTableItem[65];
                dicTable[ResourceNames.TabBar_Message] = new OldResourceConverter.ConvertTableItem[6];
                dicTable[ResourceNames.TabBar_NewGroup] = new OldResourceConverter.ConvertTableItem[7];
                dicTable[ResourceNames.TabBar_Option] = new OldResourceConverter.ConvertTableItem[78];
                dicTable[ResourceNames.TabBar_Option2] = new OldResourceConverter.ConvertTableItem[49];
                dicTable[ResourceNames.TabBar_Option3] = new OldResourceConverter.ConvertTableItem[50];
                dicTable[ResourceNames.TabBar_Option4] = new OldResourceConverter.ConvertTableItem[50];
                dicTable[ResourceNames.TabBar_Option5] = new OldResourceConverter.ConvertTableItem[12];
                dicTable[ResourceNames.TabBar_Option_Buttons] = new OldResourceConverter.ConvertTableItem[14];
                dicTable[ResourceNames.TabBar_Option_Dialogs] = new OldResourceConverter.ConvertTableItem[4];
                dicTable[ResourceNames.TabBar_Option_DropDown] = new OldResourceConverter.ConvertTableItem[62];
                dicTable[ResourceNames.TabBar_Option_Genre] = new OldResourceConverter.ConvertTableItem[21];
                dicTable[ResourceNames.TabBar_Option_Tokens] = new OldResourceConverter.ConvertTableItem[6];
                dicTable[ResourceNames.TabBar_Option_ToolTip] = new OldResourceConverter.ConvertTableItem[21];
                dicTable[ResourceNames.TaskBar_Menu] = new OldResourceConverter.ConvertTableItem[7];
                dicTable[ResourceNames.TaskBar_Titles] = new OldResourceConverter.ConvertTableItem[4];
                dicTable[ResourceNames.Toolbar] = new OldResourceConverter.ConvertTableItem[10];
                dicTable[ResourceNames.Tooltip] = new OldResourceConverter.ConvertTableItem[4];
                dicTable[ResourceNames.VerbFriendlyName] = new OldResourceConverter.ConvertTableItem[1];
                dicTable[ResourceNames.VersatileBar] = new OldResourceConverter.ConvertTableItem[29];

                // Whole-array form: slot i maps old entry i to ButtonBarButtons[i] for all 24
                // slots.
                Set(ResourceNames.ButtonBar_BtnName, resourceSet.ButtonBarButtons);
                // ButtonBar_Misc entries 0 to 8 land at ButtonBarMenu 2 to 10, shifted by two.
                // ButtonBarMenu 0 and 1 are filled from ButtonBar_Option slots 9 and 10 further
                // down.
                Set(ResourceNames.ButtonBar_Misc, 0, resourceSet.ButtonBarMenu, 2);
                Set(ResourceNames.ButtonBar_Misc, 1, resourceSet.ButtonBarMenu, 3);
                Set(ResourceNames.ButtonBar_Misc, 2, resourceSet.ButtonBarMenu, 4);
                Set(ResourceNames.ButtonBar_Misc, 3, resourceSet.ButtonBarMenu, 5);
                Set(ResourceNames.ButtonBar_Misc, 4, resourceSet.ButtonBarMenu, 6);
                Set(ResourceNames.ButtonBar_Misc, 5, resourceSet.ButtonBarMenu, 7);
                Set(ResourceNames.ButtonBar_Misc, 6, resourceSet.ButtonBarMenu, 8);
                Set(ResourceNames.ButtonBar_Misc, 7, resourceSet.ButtonBarMenu, 9);
                Set(ResourceNames.ButtonBar_Misc, 8, resourceSet.ButtonBarMenu, 10);
                Set(ResourceNames.ButtonBar_Option, 4, resourceSet.DialogButtons, 12);
                Set(ResourceNames.ButtonBar_Option, 5, resourceSet.DialogButtons, 13);
                Set(ResourceNames.ButtonBar_Option, 6, resourceSet.DialogButtonBarOption, 1);
                Set(ResourceNames.ButtonBar_Option, 7, resourceSet.DialogButtonBarOption, 3);
                Set(ResourceNames.ButtonBar_Option, 8, resourceSet.DialogButtonBarOption, 4);
                Set(ResourceNames.ButtonBar_Option, 9, resourceSet.ButtonBarMenu, 0);
                Set(ResourceNames.ButtonBar_Option, 10, resourceSet.ButtonBarMenu, 1);
                Set(ResourceNames.ButtonBar_Option, 11, resourceSet.DialogButtonBarOption, 2);
                Set(ResourceNames.ButtonBar_Option, 12, resourceSet.DialogButtonBarOption, 5);
                Set(ResourceNames.ButtonBar_Option, 14, resourceSet.DialogButtonBarOption, 6);
                Set(ResourceNames.ButtonBar_Option, 15, resourceSet.DialogButtonBarOption, 0);
                Set(ResourceNames.DefaultFont, resourceSet.DefaultFont);
                Set(ResourceNames.DetailTooltip, 0, resourceSet.ButtonBarTooltip, 3);
                Set(ResourceNames.DetailTooltip, 1, resourceSet.ButtonBarTooltip, 4);
                Set(ResourceNames.DetailTooltip, 2, resourceSet.ButtonBarTooltip, 5);
                Set(ResourceNames.DetailTooltip, 3, resourceSet.ButtonBarTooltip, 6);
                Set(ResourceNames.DetailTooltip, 4, resourceSet.ButtonBarTooltip, 7);
                Set(ResourceNames.DetailTooltip, 5, resourceSet.ButtonBarTooltip, 8);
                Set(ResourceNames.DetailTooltip, 6, resourceSet.ButtonBarTooltip, 9);
                Set(ResourceNames.DetailTooltip, 7, resourceSet.ButtonBarTooltip, 10);
                Set(ResourceNames.DetailTooltip, 8, resourceSet.ButtonBarTooltip, 11);
                // One old entry, two targets: DetailTooltip entry 9 is copied into both
                // ButtonBarTooltip[12] and TabBarTooltip[24]. This Set form also writes OldIndex 9
                // into each pair.
                Set(ResourceNames.DetailTooltip, 9, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.ButtonBarTooltip, 12),
                    new ResIndexPair(resourceSet.TabBarTooltip, 24)
                });
                Set(ResourceNames.DetailTooltip, 10, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.ButtonBarTooltip, 13),
                    new ResIndexPair(resourceSet.TabBarTooltip, 25)
                });
                Set(ResourceNames.DetailTooltip, 11, resourceSet.ButtonBarTooltip, 14);
                Set(ResourceNames.DetailTooltip, 12, resourceSet.ButtonBarTooltip, 15);
                Set(ResourceNames.DetailTooltip, 13, resourceSet.ButtonBarTooltip, 16);
                Set(ResourceNames.DetailTooltip, 14, resourceSet.ButtonBarTooltip, 17);
                Set(ResourceNames.DetailTooltip, 15, resourceSet.ButtonBarTooltip, 18);
                Set(ResourceNames.DetailTooltip, 16, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.ButtonBarTooltip, 19),
                    new ResIndexPair(resourceSet.GlobalTooltip, 6)
                });

                Set(ResourceNames.DetailTooltip, 17, resourceSet.ButtonBarTooltip, 20);
                Set(ResourceNames.DetailTooltip, 18, resourceSet.ButtonBarTooltip, 21);
                Set(ResourceNames.DetailTooltip, 19, resourceSet.ButtonBarTooltip, 22);
                Set(ResourceNames.DetailTooltip, 20, resourceSet.ButtonBarTooltip, 23);
                // DetailTooltip slots 21 to 28 are never set, so those old entries are not carried
                // over.
                Set(ResourceNames.DetailTooltip, 29, resourceSet.GlobalTooltip, 8);
                Set(ResourceNames.DetailTooltip, 30, resourceSet.GlobalTooltip, 9);
                Set(ResourceNames.DetailTooltip, 31, resourceSet.GlobalTooltip, 10);
                Set(ResourceNames.DetailTooltip, 32, resourceSet.GlobalTooltip, 11);
                Set(ResourceNames.DetailTooltip, 33, resourceSet.ButtonBarTooltip, 24);
                Set(ResourceNames.DetailTooltip, 34, resourceSet.ButtonBarTooltip, 25);
                Set(ResourceNames.DetailTooltip, 35, resourceSet.ButtonBarTooltip, 26);
                Set(ResourceNames.DetailTooltip, 36, resourceSet.ButtonBarTooltip, 27);
                Set(ResourceNames.DetailTooltip, 37, resourceSet.ButtonBarTooltip, 28);
                Set(ResourceNames.DetailTooltip, 38, resourceSet.ButtonBarTooltip, 29);
                Set(ResourceNames.DetailTooltip, 39, resourceSet.ButtonBarTooltip, 30);
                Set(ResourceNames.DetailTooltip, 40, resourceSet.ButtonBarTooltip, 31);
                Set(ResourceNames.DetailTooltip, 41, resourceSet.GlobalTooltip, 4);
                Set(ResourceNames.DetailTooltip, 42, resourceSet.GlobalTooltip, 5);
                Set(ResourceNames.DetailTooltip, 43, resourceSet.TabBarTooltip, 22);
                Set(ResourceNames.DetailTooltip, 44, resourceSet.TabBarTooltip, 23);
                Set(ResourceNames.DetailTooltip, 45, resourceSet.TabBarTooltip, 26);
                Set(ResourceNames.DetailTooltip, 46, resourceSet.TabBarTooltip, 0);
                Set(ResourceNames.DetailTooltip, 47, resourceSet.TabBarTooltip, 1);
                Set(ResourceNames.DetailTooltip, 48, resourceSet.TabBarTooltip, 2);
                Set(ResourceNames.DetailTooltip, 49, resourceSet.TabBarTooltip, 3);
                Set(ResourceNames.DetailTooltip, 50, resourceSet.TabBarTooltip, 4);
                Set(ResourceNames.DetailTooltip, 51, resourceSet.TabBarTooltip, 5);
                Set(ResourceNames.DetailTooltip, 52, resourceSet.TabBarTooltip, 6);
                Set(ResourceNames.DetailTooltip, 53, resourceSet.TabBarTooltip, 7);
                Set(ResourceNames.DetailTooltip, 54, resourceSet.TabBarTooltip, 8);
                Set(ResourceNames.DetailTooltip, 55, resourceSet.TabBarTooltip, 9);
                Set(ResourceNames.DetailTooltip, 56, resourceSet.TabBarTooltip, 10);
                Set(ResourceNames.DetailTooltip, 57, resourceSet.TabBarTooltip, 11);
                Set(ResourceNames.DetailTooltip, 58, resourceSet.TabBarTooltip, 12);
                Set(ResourceNames.DetailTooltip, 59, resourceSet.TabBarTooltip, 27);
                Set(ResourceNames.DetailTooltip, 60, resourceSet.TabBarTooltip, 13);
                Set(ResourceNames.DetailTooltip, 61, resourceSet.TabBarTooltip, 14);
                Set(ResourceNames.DetailTooltip, 62, resourceSet.TabBarTooltip, 15);
                Set(ResourceNames.DetailTooltip, 63, resourceSet.TabBarTooltip, 16);
                Set(ResourceNames.DetailTooltip, 64, resourceSet.TabBarTooltip, 17);
                Set(ResourceNames.DetailTooltip, 65, resourceSet.TabBarTooltip, 18);
                Set(ResourceNames.DetailTooltip, 66, resourceSet.TabBarTooltip, 19);
                Set(ResourceNames.DetailTooltip, 67, resourceSet.TabBarTooltip, 20);
                Set(ResourceNames.DetailTooltip, 68, resourceSet.TabBarTooltip, 21);
                Set(ResourceNames.DetailTooltip, 69, resourceSet.GlobalTooltip, 7);
                Set(ResourceNames.DetailTooltip, 70, resourceSet.TabBarTooltip, 28);
                Set(ResourceNames.DetailTooltip, 71, resourceSet.TabBarTooltip, 29);
                Set(ResourceNames.DetailTooltip, 72, resourceSet.TabBarTooltip, 30);
                Set(ResourceNames.DetailTooltip, 73, resourceSet.TabBarTooltip, 31);
                // Slots 74 to 84 all target TabBarTooltipViewActions[0]. Since Convert visits
                // slots in order, the highest of them within the old array's length wins: with 88
                // old entries it is entry 84, and with 80 it is entry 79.
                Set(ResourceNames.DetailTooltip, 74, resourceSet.TabBarTooltipViewActions, 0);
                Set(ResourceNames.DetailTooltip, 75, resourceSet.TabBarTooltipViewActions, 0);
                Set(ResourceNames.DetailTooltip, 76, resourceSet.TabBarTooltipViewActions, 0);
                Set(ResourceNames.DetailTooltip, 77, resourceSet.TabBarTooltipViewActions, 0);
                Set(ResourceNames.DetailTooltip, 78, resourceSet.TabBarTooltipViewActions, 0);
                Set(ResourceNames.DetailTooltip, 79, resourceSet.TabBarTooltipViewActions, 0);
                Set(ResourceNames.DetailTooltip, 80, resourceSet.TabBarTooltipViewActions, 0);
                Set(ResourceNames.DetailTooltip, 81, resourceSet.TabBarTooltipViewActions, 0);
                Set(ResourceNames.DetailTooltip, 82, resourceSet.TabBarTooltipViewActions, 0);
                Set(ResourceNames.DetailTooltip, 83, resourceSet.TabBarTooltipViewActions, 0);
                Set(ResourceNames.DetailTooltip, 84, resourceSet.TabBarTooltipViewActions, 0);
                Set(ResourceNames.DetailTooltip, 85, resourceSet.GlobalTooltip, 0);
                Set(ResourceNames.DetailTooltip, 86, resourceSet.GlobalTooltip, 1);
                Set(ResourceNames.DetailTooltip, 87, resourceSet.GlobalTooltip, 2);
                Set(ResourceNames.Dialogs, 0, resourceSet.DialogButtons, 0);
                Set(ResourceNames.Dialogs, 1, resourceSet.DialogButtons, 1);
                Set(ResourceNames.Dialogs, 2, resourceSet.DialogButtons, 2);
                Set(ResourceNames.Dialogs, 3, resourceSet.DialogButtons, 3);
                Set(ResourceNames.Dialogs, 4, resourceSet.DialogButtons, 4);
                Set(ResourceNames.Dialogs, 5, resourceSet.DialogButtons, 5);
                Set(ResourceNames.Dialogs, 6, resourceSet.DialogError, 12);
                Set(ResourceNames.Dialogs, 7, resourceSet.Dialog, 0);
                Set(ResourceNames.Dialogs, 8, resourceSet.DialogGroup, 9);
                Set(ResourceNames.Dialogs, 9, resourceSet.Dialog, 1);
                Set(ResourceNames.Dialogs, 10, resourceSet.DialogButtons, 11);
                Set(ResourceNames.Dialog_AppLauncher, resourceSet.DialogAppLauncher);
                Set(ResourceNames.Dialog_CopyMove, 0, resourceSet.DialogCopyMove, 0);
                Set(ResourceNames.Dialog_CopyMove, 1, resourceSet.DialogCopyMove, 1);
                Set(ResourceNames.Dialog_CopyMove, 2, resourceSet.DialogCopyMove, 2);
                Set(ResourceNames.Dialog_CopyMove, 3, resourceSet.DialogCopyMove, 3);
                Set(ResourceNames.Dialog_CopyMove, 5, resourceSet.DialogCopyMove, 4);
                Set(ResourceNames.Dialog_CopyMove, 6, resourceSet.DialogCopyMove, 5);
                Set(ResourceNames.Dialog_CopyMove, 7, resourceSet.DialogCopyMove, 6);
                Set(ResourceNames.Dialog_CopyMove, 8, resourceSet.DialogCopyMove, 7);
                Set(ResourceNames.Dialog_CopyMove, 9, resourceSet.DialogCopyMove, 8);
                Set(ResourceNames.Dialog_Group, 0, resourceSet.DialogGroup, 3);
                Set(ResourceNames.Dialog_Group, 1, resourceSet.DialogGroup, 4);
                Set(ResourceNames.Dialog_Group, 2, resourceSet.DialogGroup, 5);
                Set(ResourceNames.Dialog_Group, 3, resourceSet.DialogGroup, 6);
                Set(ResourceNames.Dialog_Library, resourceSet.DialogLibrary);
                Set(ResourceNames.DragDropToolTip, 0, resourceSet.TabBarDragAndDrop, 0);
                Set(ResourceNames.DragDropToolTip, 1, resourceSet.TabBarDragAndDrop, 1);
                Set(ResourceNames.DragDropToolTip, 2, resourceSet.TabBarDragAndDrop, 2);
                Set(ResourceNames.DragDropToolTip, 3, resourceSet.TabBarDragAndDrop, 3);
                Set(ResourceNames.DragDropToolTip, 4, resourceSet.TabBarDragAndDrop, 4);
                Set(ResourceNames.DragDropToolTip, 5, resourceSet.TabBarDragAndDrop, 5);
                Set(ResourceNames.DragDropToolTip, 6, resourceSet.TabBarDragAndDrop, 6);
                Set(ResourceNames.DragDropToolTip, 7, resourceSet.TabBarDragAndDrop, 7);
                Set(ResourceNames.DragDropToolTip, 8, resourceSet.Global, 0);
                Set(ResourceNames.DragDropToolTip, 9, resourceSet.TabBarDragAndDrop, 9);
                Set(ResourceNames.DragDropToolTip, 10, resourceSet.TabBarDragAndDrop, 10);
                Set(ResourceNames.DragDropToolTip, 11, resourceSet.TabBarDragAndDrop, 8);
                Set(ResourceNames.Errors, 0, resourceSet.DialogError, 0);
                Set(ResourceNames.Errors, 1, resourceSet.DialogError, 4);
                Set(ResourceNames.Errors, 2, resourceSet.DialogError, 13);
                Set(ResourceNames.Errors, 3, resourceSet.DialogError, 5);
                Set(ResourceNames.Errors, 4, resourceSet.DialogError, 6);
                Set(ResourceNames.Errors, 5, resourceSet.DialogError, 7);
                Set(ResourceNames.Errors, 6, resourceSet.DialogError, 8);
                Set(ResourceNames.Errors, 7, resourceSet.DialogError, 9);
                Set(ResourceNames.Errors, 8, resourceSet.DialogError, 10);
                Set(ResourceNames.Errors, 9, resourceSet.DialogError, 11);
                Set(ResourceNames.Errors, 10, resourceSet.DialogError, 2);
                Set(ResourceNames.Errors, 12, resourceSet.DialogError, 3);
                Set(ResourceNames.FileHashComputer, 0, resourceSet.DialogFileHashComputer, 0);
                Set(ResourceNames.FileHashComputer, 1, resourceSet.DialogFileHashComputer, 1);
                Set(ResourceNames.FileHashComputer, 2, resourceSet.DialogFileHashComputer, 2);
                Set(ResourceNames.FileHashComputer, 3, resourceSet.DialogFileHashComputer, 3);
                Set(ResourceNames.FileHashComputer, 5, resourceSet.DialogFileHashComputer, 4);
                Set(ResourceNames.FileHashComputer, 6, resourceSet.DialogFileHashComputer, 5);
                Set(ResourceNames.FileHashComputer, 7, resourceSet.DialogButtons, 9);
                Set(ResourceNames.FileHashComputer, 8, resourceSet.DialogButtons, 8);
                Set(ResourceNames.FileHashComputer, 9, resourceSet.DialogButtons, 7);
                Set(ResourceNames.FileHashComputer, 10, resourceSet.DialogButtons, 10);
                Set(ResourceNames.FileHashComputer, 11, resourceSet.DialogFileHashComputer, 6);
                Set(ResourceNames.FileHashComputer, 12, resourceSet.DialogFileHashComputer, 7);
                Set(ResourceNames.FileHashComputer, 13, resourceSet.DialogFileHashComputer, 8);
                Set(ResourceNames.FileHashComputer, 14, resourceSet.DialogFileHashComputer, 9);
                Set(ResourceNames.FileHashComputer, 16, resourceSet.DialogFileHashComputer, 10);
                Set(ResourceNames.FileHashComputer, 17, resourceSet.DialogFileHashComputer, 11);
                Set(ResourceNames.FileHashComputer, 18, resourceSet.DialogFileHashComputer, 12);
                Set(ResourceNames.FileHashComputer, 19, resourceSet.DialogFileHashComputer, 13);
                Set(ResourceNames.FileHashComputer, 20, resourceSet.DialogFileHashComputer, 14);
                // GroupOpener entries 0 and 3 fill both their own new slot and a DialogGroup slot:
                // entry 0 also goes to DialogGroup[8], and entry 3 to DialogGroup[7].
                Set(ResourceNames.GroupOpener, 0, new ResIndexPair[] {
                    new ResIndexPair(resourceSet.GroupOpener, 0),
                    new ResIndexPair(resourceSet.DialogGroup, 8)
                });
                Set(ResourceNames.GroupOpener, 1, resourceSet.GroupOpener, 1);
                Set(ResourceNames.GroupOpener, 2, resourceSet.GroupOpener, 2);
                Set(ResourceNames.GroupOpener, 3, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.GroupOpener, 3),
                    new ResIndexPair(resourceSet.DialogGroup, 7)
                });
                Set(ResourceNames.KeyFinder, 0, resourceSet.DialogKeyFinder, 0);
                Set(ResourceNames.KeyFinder, 1, resourceSet.DialogKeyFinder, 1);
                Set(ResourceNames.KeyFinder, 2, resourceSet.DialogKeyFinder, 2);
                Set(ResourceNames.KeyFinder, 4, resourceSet.DialogKeyFinder, 3);
                Set(ResourceNames.KeyFinder, 5, resourceSet.DialogKeyFinder, 4);
                Set(ResourceNames.KeyFinder, 6, resourceSet.DialogKeyFinder, 5);
                Set(ResourceNames.KeyFinder, 7, resourceSet.DialogKeyFinder, 6);
                Set(ResourceNames.KeyFinder, 8, resourceSet.DialogKeyFinder, 7);
                Set(ResourceNames.NotifyIcon, resourceSet.NotifyIcon);
                // Only slot 3 of ShellMethods is mapped, so its entries 0 to 2 are dropped.
                Set(ResourceNames.ShellMethods, 3, resourceSet.Global, 2);
                Set(ResourceNames.ShortcutKeys_ActionNames, resourceSet.ShortcutKeyName);
                Set(ResourceNames.ShortcutKeys_Groups, 0, resourceSet.OptionKeyShortcuts, 4);
                Set(ResourceNames.ShortcutKeys_Groups, 1, resourceSet.OptionKeyShortcuts, 5);
                Set(ResourceNames.ShortcutKeys_Groups, 2, resourceSet.OptionKeyShortcuts, 6);
                Set(ResourceNames.ShortcutKeys_Groups, 3, resourceSet.OptionKeyShortcuts, 7);
                Set(ResourceNames.ShortcutKeys_Groups, 4, resourceSet.OptionKeyShortcuts, 8);
                Set(ResourceNames.ShortcutKeys_Groups, 5, resourceSet.OptionKeyShortcuts, 9);
                Set(ResourceNames.ShortcutKeys_Groups, 6, resourceSet.OptionKeyShortcuts, 10);
                Set(ResourceNames.ShortcutKeys_MsgReassign, 0, resourceSet.OptionKeyShortcuts, 12);
                Set(ResourceNames.ShortcutKeys_MsgReassign, 1, resourceSet.OptionKeyShortcuts, 13);
                Set(ResourceNames.TabBar_Menu, 0, resourceSet.TabBarMenu, 0);
                Set(ResourceNames.TabBar_Menu, 1, resourceSet.TabBarMenu, 1);
                Set(ResourceNames.TabBar_Menu, 2, resourceSet.TabBarMenu, 2);
                Set(ResourceNames.TabBar_Menu, 3, resourceSet.TabBarMenu, 3);
                Set(ResourceNames.TabBar_Menu, 4, resourceSet.TabBarMenu, 4);
                Set(ResourceNames.TabBar_Menu, 5, resourceSet.TabBarMenu, 5);
                Set(ResourceNames.TabBar_Menu, 6, resourceSet.TabBarMenu, 8);
                Set(ResourceNames.TabBar_Menu, 7, resourceSet.TabBarMenu, 11);
                // TabBar_Menu entry 8 is written to both TabBarMenu[12] and GlobalMenu[12].
                Set(ResourceNames.TabBar_Menu, 8, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.TabBarMenu, 12),
                    new ResIndexPair(resourceSet.GlobalMenu, 12)
                });
                Set(ResourceNames.TabBar_Menu, 9, resourceSet.TabBarMenu, 13);
                Set(ResourceNames.TabBar_Menu, 10, resourceSet.GlobalMenu, 27);
                Set(ResourceNames.TabBar_Menu, 11, resourceSet.TabBarMenu, 15);
                Set(ResourceNames.TabBar_Menu, 12, resourceSet.TabBarMenu, 16);
                Set(ResourceNames.TabBar_Menu, 13, resourceSet.TabBarMenu, 17);
                Set(ResourceNames.TabBar_Menu, 14, resourceSet.TabBarMenu, 19);
                Set(ResourceNames.TabBar_Menu, 15, resourceSet.TabBarMenu, 18);
                Set(ResourceNames.TabBar_Menu, 16, resourceSet.TabBarMenu, 20);
                Set(ResourceNames.TabBar_Menu, 17, resourceSet.TabBarMenu, 21);
                Set(ResourceNames.TabBar_Menu, 18, resourceSet.TabBarMenu, 22);
                Set(ResourceNames.TabBar_Menu, 19, resourceSet.GlobalMenu, 6);
                Set(ResourceNames.TabBar_Menu, 20, resourceSet.TabBarMenu, 9);
                Set(ResourceNames.TabBar_Menu, 21, resourceSet.GlobalMenu, 9);
                Set(ResourceNames.TabBar_Menu, 23, resourceSet.GlobalMenu, 10);
                Set(ResourceNames.TabBar_Menu, 24, resourceSet.GlobalMenu, 8);
                Set(ResourceNames.TabBar_Menu, 25, resourceSet.GlobalMenu, 14);
                Set(ResourceNames.TabBar_Menu, 26, resourceSet.GlobalMenu, 15);
                Set(ResourceNames.TabBar_Menu, 27, resourceSet.TabBarMenu, 10);
                Set(ResourceNames.TabBar_Menu, 28, resourceSet.TabBarMenu, 24);
                Set(ResourceNames.TabBar_Menu, 29, resourceSet.TabBarMenuOrder, 0);
                Set(ResourceNames.TabBar_Menu, 30, resourceSet.TabBarMenuOrder, 1);
                Set(ResourceNames.TabBar_Menu, 31, resourceSet.TabBarMenuOrder, 2);
                Set(ResourceNames.TabBar_Menu, 33, resourceSet.TabBarMenu, 23);
                Set(ResourceNames.TabBar_Menu, 34, resourceSet.TabBarMenuOrder, 3);
                Set(ResourceNames.TabBar_Menu, 35, resourceSet.GlobalMenu, 26);
                Set(ResourceNames.TabBar_Menu, 36, resourceSet.GlobalMenu, 16); 
                Set(ResourceNames.TabBar_Menu, 42, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.GlobalMenu, 21),
                    new ResIndexPair(resourceSet.OptionFolderView, 22)
                });
                Set(ResourceNames.TabBar_Menu, 43, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.GlobalMenu, 22),
                    new ResIndexPair(resourceSet.OptionFolderView, 21)
                });
                Set(ResourceNames.TabBar_Menu, 44, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.GlobalMenu, 23),
                    new ResIndexPair(resourceSet.OptionFolderView, 38)
                });
                // Both pairs target GlobalMenu, so old entry 45 fills two different slots, 13 and
                // 25, of the same array.
                Set(ResourceNames.TabBar_Menu, 45, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.GlobalMenu, 13),
                    new ResIndexPair(resourceSet.GlobalMenu, 25)
                });
                Set(ResourceNames.TabBar_Menu, 46, resourceSet.GlobalMenu, 24);
                Set(ResourceNames.TabBar_Menu, 47, resourceSet.GlobalMenu, 7);
                Set(ResourceNames.TabBar_Menu, 48, resourceSet.TabBarMenu, 14);
                Set(ResourceNames.TabBar_Menu, 49, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.TabBarMenuViewActions, 0),
                    new ResIndexPair(resourceSet.OptionFolderView, 31)
                });
                Set(ResourceNames.TabBar_Menu, 50, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.TabBarMenuViewActions, 1),
                    new ResIndexPair(resourceSet.OptionFolderView, 32)
                });
                Set(ResourceNames.TabBar_Menu, 51, resourceSet.TabBarMenuViewActions, 2);
                Set(ResourceNames.TabBar_Menu, 52, resourceSet.TabBarMenuViewActions, 3);
                Set(ResourceNames.TabBar_Menu, 53, resourceSet.TabBarMenuViewActions, 4);
                Set(ResourceNames.TabBar_Menu, 54, resourceSet.GlobalMenu, 5);
                Set(ResourceNames.TabBar_Menu, 55, resourceSet.TabBarMenuViewActions, 5);
                Set(ResourceNames.TabBar_Menu, 56, resourceSet.TabBarMenuViewActions, 6);
                Set(ResourceNames.TabBar_Menu, 57, resourceSet.TabBarMenuViewActions, 7);
                Set(ResourceNames.TabBar_Menu, 58, resourceSet.TabBarMenuViewActions, 8);
                Set(ResourceNames.TabBar_Menu, 59, resourceSet.TabBarMenuViewActions, 9);
                Set(ResourceNames.TabBar_Menu, 60, resourceSet.TabBarMenuViewActions, 10);
                Set(ResourceNames.TabBar_Menu, 61, resourceSet.GlobalMenu, 4);
                Set(ResourceNames.TabBar_Menu, 62, resourceSet.TabBarMenu, 6);
                Set(ResourceNames.TabBar_Menu, 63, resourceSet.TabBarMenu, 7);
                Set(ResourceNames.TabBar_Menu, 64, resourceSet.GlobalMenu, 11); 
                Set(ResourceNames.TabBar_Message, 0, resourceSet.DialogError, 1);
                Set(ResourceNames.TabBar_Message, 1, resourceSet.TabBar, 0);
                Set(ResourceNames.TabBar_Message, 2, resourceSet.TabBar, 1);
                Set(ResourceNames.TabBar_Message, 3, resourceSet.TabBar, 2);
                Set(ResourceNames.TabBar_Message, 4, resourceSet.TabBar, 3);
                Set(ResourceNames.TabBar_Message, 5, resourceSet.TabBar, 4);
                Set(ResourceNames.TabBar_NewGroup, 0, resourceSet.DialogGroup, 0);
                Set(ResourceNames.TabBar_NewGroup, 1, resourceSet.DialogGroup, 1);
                Set(ResourceNames.TabBar_NewGroup, 2, resourceSet.DialogGroup, 2);
                Set(ResourceNames.TabBar_NewGroup, 3, resourceSet.GlobalMenu, 17);
                Set(ResourceNames.TabBar_NewGroup, 4, resourceSet.GlobalMenu, 18);
                Set(ResourceNames.TabBar_NewGroup, 5, resourceSet.GlobalMenu, 20);
                Set(ResourceNames.TabBar_NewGroup, 6, resourceSet.GlobalMenu, 19);
                // Whole-array form over the 7 TaskBar_Menu slots fills DesktopTool 0 to 6. The
                // TaskBar_Titles lines below continue at DesktopTool 7 to 10, so the two old names
                // share one new array.
                Set(ResourceNames.TaskBar_Menu, resourceSet.DesktopTool);
                Set(ResourceNames.TaskBar_Titles, 0, resourceSet.DesktopTool, 7);
                Set(ResourceNames.TaskBar_Titles, 1, resourceSet.DesktopTool, 8);
                Set(ResourceNames.TaskBar_Titles, 2, resourceSet.DesktopTool, 9);
                Set(ResourceNames.TaskBar_Titles, 3, resourceSet.DesktopTool, 10);
                Set(ResourceNames.Toolbar, 0, resourceSet.GlobalMenu, 0);
                Set(ResourceNames.Toolbar, 1, resourceSet.GlobalMenu, 1);
                Set(ResourceNames.Toolbar, 2, resourceSet.GlobalToolbar, 0);
                Set(ResourceNames.Toolbar, 3, resourceSet.GlobalToolbar, 2);
                Set(ResourceNames.Toolbar, 4, resourceSet.GlobalToolbar, 4);
                Set(ResourceNames.Toolbar, 5, resourceSet.GlobalToolbar, 5);
                Set(ResourceNames.Toolbar, 6, resourceSet.GlobalToolbar, 6);
                Set(ResourceNames.Toolbar, 7, resourceSet.GlobalToolbar, 1);
                Set(ResourceNames.Toolbar, 8, resourceSet.GlobalMenu, 2);
                Set(ResourceNames.Toolbar, 9, resourceSet.GlobalToolbar, 3);
                Set(ResourceNames.Tooltip, 0, resourceSet.ButtonBarTooltip, 0);
                Set(ResourceNames.Tooltip, 1, resourceSet.ButtonBarTooltip, 1);
                Set(ResourceNames.Tooltip, 2, resourceSet.ButtonBarTooltip, 2);
                Set(ResourceNames.VerbFriendlyName, 0, resourceSet.Global, 1);
                Set(ResourceNames.VersatileBar, 0, resourceSet.VersatileBarMenu, 1);
                Set(ResourceNames.VersatileBar, 1, resourceSet.VersatileBarMenu, 2);
                Set(ResourceNames.VersatileBar, 2, resourceSet.VersatileBarMenu, 4);
                Set(ResourceNames.VersatileBar, 5, resourceSet.VersatileBarMenu, 5);
                Set(ResourceNames.VersatileBar, 6, resourceSet.VersatileBarMenu, 8);
                Set(ResourceNames.VersatileBar, 7, resourceSet.VersatileBarMenu, 9);
                Set(ResourceNames.VersatileBar, 8, resourceSet.VersatileBarMenu, 10);
                Set(ResourceNames.VersatileBar, 9, resourceSet.VersatileBarMenu, 12);
                Set(ResourceNames.VersatileBar, 10, resourceSet.VersatileBarMenu, 13);
                Set(ResourceNames.VersatileBar, 11, resourceSet.VersatileBarMenu, 14);
                Set(ResourceNames.VersatileBar, 12, resourceSet.VersatileBarMenu, 15);
                Set(ResourceNames.VersatileBar, 13, resourceSet.VersatileBarMenu, 17);
                Set(ResourceNames.VersatileBar, 14, resourceSet.VersatileBarMenu, 18);
                Set(ResourceNames.VersatileBar, 15, resourceSet.VersatileBarMenu, 19);
                Set(ResourceNames.VersatileBar, 16, resourceSet.VersatileBarMenu, 20);
                Set(ResourceNames.VersatileBar, 17, resourceSet.VersatileBarMenu, 21);
                Set(ResourceNames.VersatileBar, 19, resourceSet.VersatileBarMenu, 16);
                Set(ResourceNames.VersatileBar, 20, resourceSet.VersatileBarMenu, 6);
                Set(ResourceNames.VersatileBar, 21, resourceSet.VersatileBarMenu, 3);
                Set(ResourceNames.VersatileBar, 22, resourceSet.VersatileBarMenu, 22);
                Set(ResourceNames.VersatileBar, 23, resourceSet.VersatileBarMenu, 23);
                Set(ResourceNames.VersatileBar, 24, resourceSet.DialogVersatileBar, 0);
                Set(ResourceNames.VersatileBar, 25, resourceSet.DialogVersatileBar, 1);
                Set(ResourceNames.VersatileBar, 26, resourceSet.VersatileBarMenu, 0);
                Set(ResourceNames.VersatileBar, 27, resourceSet.VersatileBarMenu, 11);
                Set(ResourceNames.VersatileBar, 28, resourceSet.VersatileBarMenu, 7);
                // Order matters: this whole-array call first maps all 21 slots one to one into
                // OptionGenre, and the next call replaces slot 14 only. Swapping the two calls
                // would make the whole-array call overwrite the two-target slot.
                Set(ResourceNames.TabBar_Option_Genre, resourceSet.OptionGenre);
                // The replacement slot must repeat the OptionGenre[14] target, because replacing a
                // slot discards the item the earlier call put there; it adds OptionAppLauncher[7].
                Set(ResourceNames.TabBar_Option_Genre, 14, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.OptionGenre, 14),
                    new ResIndexPair(resourceSet.OptionAppLauncher, 7)
                });
                Set(ResourceNames.TabBar_Option, 0, resourceSet.OptionTab, 8);
                Set(ResourceNames.TabBar_Option, 1, resourceSet.OptionTab, 9);
                Set(ResourceNames.TabBar_Option, 2, resourceSet.OptionGroup, 6);
                Set(ResourceNames.TabBar_Option, 3, resourceSet.OptionGeneral, 0);
                Set(ResourceNames.TabBar_Option, 4, resourceSet.OptionGeneral, 3);
                Set(ResourceNames.TabBar_Option, 5, resourceSet.OptionGeneral, 5);
                Set(ResourceNames.TabBar_Option, 6, resourceSet.OptionHistory, 0);
                Set(ResourceNames.TabBar_Option, 7, resourceSet.OptionHistory, 4);
                Set(ResourceNames.TabBar_Option, 8, resourceSet.OptionTab, 5);
                Set(ResourceNames.TabBar_Option, 9, resourceSet.OptionGeneral, 6);
                Set(ResourceNames.TabBar_Option, 10, resourceSet.OptionTab, 0);
                Set(ResourceNames.TabBar_Option, 11, resourceSet.OptionTab, 1);
                Set(ResourceNames.TabBar_Option, 15, resourceSet.OptionTab, 2);
                Set(ResourceNames.TabBar_Option, 16, resourceSet.OptionTab, 12);
                Set(ResourceNames.TabBar_Option, 17, resourceSet.OptionFolderView, 7);
                Set(ResourceNames.TabBar_Option, 19, resourceSet.OptionWindow, 2);
                Set(ResourceNames.TabBar_Option, 20, resourceSet.OptionWindow, 3);
                Set(ResourceNames.TabBar_Option, 24, resourceSet.OptionFolderView, 3);
                Set(ResourceNames.TabBar_Option, 27, resourceSet.OptionTab, 42);
                Set(ResourceNames.TabBar_Option, 28, resourceSet.OptionWindow, 8);
                Set(ResourceNames.TabBar_Option, 29, resourceSet.OptionWindow, 9);
                Set(ResourceNames.TabBar_Option, 32, resourceSet.OptionAppearance, 0);
                Set(ResourceNames.TabBar_Option, 33, resourceSet.OptionAppearance, 1);
                Set(ResourceNames.TabBar_Option, 34, resourceSet.OptionAppearance, 2);
                Set(ResourceNames.TabBar_Option, 35, resourceSet.OptionAppearance, 3);
                Set(ResourceNames.TabBar_Option, 36, resourceSet.OptionAppearance, 4);
                Set(ResourceNames.TabBar_Option, 37, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.OptionAppearance, 7),
                    new ResIndexPair(resourceSet.OptionPreview, 16)
                });
                Set(ResourceNames.TabBar_Option, 38, resourceSet.OptionAppearance, 13);
                Set(ResourceNames.TabBar_Option, 39, resourceSet.OptionAppearance, 9);
                Set(ResourceNames.TabBar_Option, 40, resourceSet.OptionAppearance, 10);
                Set(ResourceNames.TabBar_Option, 41, resourceSet.OptionAppearance, 11);
                Set(ResourceNames.TabBar_Option, 43, resourceSet.OptionAppearance, 28);
                Set(ResourceNames.TabBar_Option, 44, resourceSet.OptionTab, 35);
                Set(ResourceNames.TabBar_Option, 45, resourceSet.OptionAppLauncher, 4);
                Set(ResourceNames.TabBar_Option, 46, resourceSet.OptionAppLauncher, 5);
                Set(ResourceNames.TabBar_Option, 47, resourceSet.OptionAppLauncher, 6);
                Set(ResourceNames.TabBar_Option, 49, resourceSet.OptionWindow, 5);
                Set(ResourceNames.TabBar_Option, 50, resourceSet.OptionFolderView, 0);
                Set(ResourceNames.TabBar_Option, 54, resourceSet.OptionPreview, 0);
                Set(ResourceNames.TabBar_Option, 55, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.OptionPreview, 4),
                    new ResIndexPair(resourceSet.OptionSubFolderMenu, 5)
                });
                Set(ResourceNames.TabBar_Option, 56, resourceSet.OptionSubFolderMenu, 0);
                Set(ResourceNames.TabBar_Option, 57, resourceSet.OptionSubFolderMenu, 2);
                Set(ResourceNames.TabBar_Option, 58, resourceSet.OptionSubFolderMenu, 1);
                Set(ResourceNames.TabBar_Option, 60, resourceSet.OptionSubFolderMenu, 3);
                Set(ResourceNames.TabBar_Option, 62, resourceSet.OptionPreview, 11);
                Set(ResourceNames.TabBar_Option, 64, resourceSet.OptionAppearance, 31);
                Set(ResourceNames.TabBar_Option, 65, resourceSet.OptionFolderView, 2);
                Set(ResourceNames.TabBar_Option, 66, resourceSet.OptionTab, 32);
                Set(ResourceNames.TabBar_Option, 68, resourceSet.OptionTab, 36);
                Set(ResourceNames.TabBar_Option, 70, resourceSet.OptionTab, 33);
                Set(ResourceNames.TabBar_Option, 71, resourceSet.OptionTab, 34);
                Set(ResourceNames.TabBar_Option, 72, resourceSet.OptionMiscs, 3);
                Set(ResourceNames.TabBar_Option, 73, resourceSet.OptionFolderView, 1);
                Set(ResourceNames.TabBar_Option, 75, resourceSet.OptionWindow, 1);
                Set(ResourceNames.TabBar_Option, 77, resourceSet.OptionAppearance, 34);
                Set(ResourceNames.TabBar_Option2, 1, resourceSet.OptionTab, 43);
                Set(ResourceNames.TabBar_Option2, 2, resourceSet.OptionAppearance, 12);
                Set(ResourceNames.TabBar_Option2, 4, resourceSet.OptionTab, 13);
                Set(ResourceNames.TabBar_Option2, 5, resourceSet.OptionTab, 38);
                Set(ResourceNames.TabBar_Option2, 6, resourceSet.OptionSound, 0);
                Set(ResourceNames.TabBar_Option2, 7, resourceSet.OptionPlugin, 0);
                Set(ResourceNames.TabBar_Option2, 8, resourceSet.OptionPlugin, 1);
                Set(ResourceNames.TabBar_Option2, 9, resourceSet.OptionPlugin, 2);
                Set(ResourceNames.TabBar_Option2, 10, resourceSet.OptionPlugin, 3);
                Set(ResourceNames.TabBar_Option2, 11, resourceSet.OptionPlugin, 4);
                Set(ResourceNames.TabBar_Option2, 12, resourceSet.OptionPlugin, 5);
                Set(ResourceNames.TabBar_Option2, 13, resourceSet.OptionPlugin, 6);
                Set(ResourceNames.TabBar_Option2, 14, resourceSet.OptionPreview, 1);
                Set(ResourceNames.TabBar_Option2, 15, resourceSet.OptionPreview, 2);
                Set(ResourceNames.TabBar_Option2, 16, resourceSet.OptionHistory, 5);
                Set(ResourceNames.TabBar_Option2, 17, resourceSet.OptionHistory, 6);
                Set(ResourceNames.TabBar_Option2, 18, resourceSet.OptionSubFolderMenu, 7);
                Set(ResourceNames.TabBar_Option2, 19, resourceSet.OptionMiscs, 0);
                Set(ResourceNames.TabBar_Option2, 20, resourceSet.OptionMiscs, 1);
                Set(ResourceNames.TabBar_Option2, 21, resourceSet.OptionMiscs, 2);
                Set(ResourceNames.TabBar_Option2, 22, resourceSet.OptionPreview, 6);
                Set(ResourceNames.TabBar_Option2, 24, resourceSet.OptionGroup, 7);
                Set(ResourceNames.TabBar_Option2, 29, resourceSet.OptionAppearance, 6);
                Set(ResourceNames.TabBar_Option2, 30, resourceSet.OptionAppearance, 26);
                Set(ResourceNames.TabBar_Option2, 31, resourceSet.OptionAppearance, 16);
                Set(ResourceNames.TabBar_Option2, 32, resourceSet.OptionAppearance, 24);
                Set(ResourceNames.TabBar_Option2, 33, resourceSet.OptionAppearance, 25);
                Set(ResourceNames.TabBar_Option2, 34, resourceSet.OptionGroup, 8);
                Set(ResourceNames.TabBar_Option2, 35, resourceSet.OptionGroup, 11);
                Set(ResourceNames.TabBar_Option2, 37, resourceSet.OptionSubFolderMenu, 8);
                Set(ResourceNames.TabBar_Option2, 38, resourceSet.OptionGroup, 12);
                Set(ResourceNames.TabBar_Option2, 41, resourceSet.OptionKeyShortcuts, 11);
                Set(ResourceNames.TabBar_Option2, 42, resourceSet.OptionPreview, 3);
                Set(ResourceNames.TabBar_Option2, 43, resourceSet.OptionSubFolderMenu, 9);
                Set(ResourceNames.TabBar_Option2, 44, resourceSet.OptionMiscs, 4);
                Set(ResourceNames.TabBar_Option2, 45, resourceSet.OptionWindow, 6);
                Set(ResourceNames.TabBar_Option2, 46, resourceSet.OptionWindow, 11);
                Set(ResourceNames.TabBar_Option2, 47, resourceSet.OptionWindow, 12);
                Set(ResourceNames.TabBar_Option3, 0, resourceSet.OptionWindow, 0);
                Set(ResourceNames.TabBar_Option3, 1, resourceSet.OptionTab, 10);
                Set(ResourceNames.TabBar_Option3, 2, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.OptionPreview, 5),
                    new ResIndexPair(resourceSet.OptionSubFolderMenu, 6)
                });
                Set(ResourceNames.TabBar_Option3, 3, resourceSet.OptionTab, 37);
                Set(ResourceNames.TabBar_Option3, 4, resourceSet.OptionHistory, 7);
                Set(ResourceNames.TabBar_Option3, 5, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.OptionAppearance, 35),
                    new ResIndexPair(resourceSet.OptionSubFolderMenu, 14)
                });
                Set(ResourceNames.TabBar_Option3, 6, resourceSet.OptionPreview, 23);
                Set(ResourceNames.TabBar_Option3, 7, resourceSet.OptionWindow, 4);
                Set(ResourceNames.TabBar_Option3, 8, resourceSet.OptionDesktopTool, 0);
                Set(ResourceNames.TabBar_Option3, 9, resourceSet.OptionMiscs, 9);
                Set(ResourceNames.TabBar_Option3, 10, resourceSet.OptionSubFolderMenu, 12);
                Set(ResourceNames.TabBar_Option3, 11, resourceSet.OptionSubFolderMenu, 13);
                Set(ResourceNames.TabBar_Option3, 12, resourceSet.OptionPreview, 10);
                Set(ResourceNames.TabBar_Option3, 13, resourceSet.OptionPreview, 13);
                Set(ResourceNames.TabBar_Option3, 14, resourceSet.OptionPreview, 14);
                Set(ResourceNames.TabBar_Option3, 15, resourceSet.OptionFolderView, 8);
                Set(ResourceNames.TabBar_Option3, 16, resourceSet.OptionFolderView, 9);
                Set(ResourceNames.TabBar_Option3, 17, resourceSet.OptionTab, 44);
                Set(ResourceNames.TabBar_Option3, 18, resourceSet.OptionKeyShortcuts, 1);
                Set(ResourceNames.TabBar_Option3, 19, resourceSet.OptionTab, 11);
                Set(ResourceNames.TabBar_Option3, 20, resourceSet.OptionWindow, 10);
                Set(ResourceNames.TabBar_Option3, 21, resourceSet.OptionSound, 2);
                Set(ResourceNames.TabBar_Option3, 22, resourceSet.OptionSound, 3);
                Set(ResourceNames.TabBar_Option3, 23, resourceSet.OptionSound, 4);
                Set(ResourceNames.TabBar_Option3, 24, resourceSet.OptionSound, 5);
                Set(ResourceNames.TabBar_Option3, 25, resourceSet.OptionSound, 6);
                Set(ResourceNames.TabBar_Option3, 26, resourceSet.OptionDesktopTool, 1);
                Set(ResourceNames.TabBar_Option3, 27, resourceSet.OptionDesktopTool, 2);
                Set(ResourceNames.TabBar_Option3, 28, resourceSet.OptionSound, 1);
                Set(ResourceNames.TabBar_Option3, 29, resourceSet.OptionAppearance, 37);
                Set(ResourceNames.TabBar_Option3, 30, resourceSet.OptionGroup, 0);
                Set(ResourceNames.TabBar_Option3, 31, resourceSet.OptionGroup, 1);
                Set(ResourceNames.TabBar_Option3, 32, resourceSet.OptionGroup, 5);
                Set(ResourceNames.TabBar_Option3, 39, resourceSet.OptionSubFolderMenu, 10);
                Set(ResourceNames.TabBar_Option3, 40, resourceSet.OptionFolderView, 4);
                Set(ResourceNames.TabBar_Option3, 41, resourceSet.OptionFolderView, 5);
                Set(ResourceNames.TabBar_Option3, 42, resourceSet.OptionPreview, 18);
                Set(ResourceNames.TabBar_Option3, 43, resourceSet.OptionPreview, 19);
                Set(ResourceNames.TabBar_Option3, 44, resourceSet.OptionPreview, 20);
                Set(ResourceNames.TabBar_Option3, 45, resourceSet.OptionPreview, 17);
                Set(ResourceNames.TabBar_Option3, 46, resourceSet.OptionPreview, 26);
                Set(ResourceNames.TabBar_Option3, 47, resourceSet.OptionPreview, 7);
                Set(ResourceNames.TabBar_Option3, 48, resourceSet.OptionPreview, 12);
                Set(ResourceNames.TabBar_Option3, 49, resourceSet.OptionTab, 3);
                Set(ResourceNames.TabBar_Option4, 0, resourceSet.OptionTab, 4);
                Set(ResourceNames.TabBar_Option4, 1, resourceSet.OptionPreview, 8);
                Set(ResourceNames.TabBar_Option4, 2, resourceSet.OptionPreview, 9);
                Set(ResourceNames.TabBar_Option4, 3, resourceSet.OptionGroup, 9);
                Set(ResourceNames.TabBar_Option4, 4, resourceSet.OptionHistory, 2);
                Set(ResourceNames.TabBar_Option4, 5, resourceSet.OptionTab, 39);
                Set(ResourceNames.TabBar_Option4, 6, resourceSet.OptionTab, 40);
                Set(ResourceNames.TabBar_Option4, 7, resourceSet.OptionTab, 41);
                Set(ResourceNames.TabBar_Option4, 8, resourceSet.OptionFolderView, 6);
                Set(ResourceNames.TabBar_Option4, 9, resourceSet.OptionAppearance, 36);
                Set(ResourceNames.TabBar_Option4, 10, resourceSet.OptionMiscs, 6);
                Set(ResourceNames.TabBar_Option4, 11, resourceSet.OptionWindow, 7);
                Set(ResourceNames.TabBar_Option4, 12, resourceSet.OptionMiscs, 7);
                Set(ResourceNames.TabBar_Option4, 13, resourceSet.Option, 0);
                Set(ResourceNames.TabBar_Option4, 14, resourceSet.OptionHistory, 1);
                Set(ResourceNames.TabBar_Option4, 15, resourceSet.OptionHistory, 3);
                Set(ResourceNames.TabBar_Option4, 16, resourceSet.OptionAppearance, 8);
                Set(ResourceNames.TabBar_Option4, 17, resourceSet.OptionAppearance, 15);
                Set(ResourceNames.TabBar_Option4, 18, resourceSet.OptionAppearance, 27);
                Set(ResourceNames.TabBar_Option4, 19, resourceSet.OptionAppearance, 32);
                Set(ResourceNames.TabBar_Option4, 20, resourceSet.OptionAppearance, 33);
                Set(ResourceNames.TabBar_Option4, 21, resourceSet.OptionKeyShortcuts, 2);
                Set(ResourceNames.TabBar_Option4, 22, resourceSet.OptionKeyShortcuts, 3);
                Set(ResourceNames.TabBar_Option4, 23, resourceSet.OptionPreview, 15);
                Set(ResourceNames.TabBar_Option4, 24, resourceSet.OptionMiscs, 5);
                Set(ResourceNames.TabBar_Option4, 25, resourceSet.OptionMiscs, 8);
                Set(ResourceNames.TabBar_Option4, 26, resourceSet.OptionAppLauncher, 0);
                Set(ResourceNames.TabBar_Option4, 27, resourceSet.OptionAppLauncher, 1);
                Set(ResourceNames.TabBar_Option4, 28, resourceSet.OptionSubFolderMenu, 11);
                Set(ResourceNames.TabBar_Option4, 29, resourceSet.OptionGeneral, 1);
                Set(ResourceNames.TabBar_Option4, 30, resourceSet.OptionGeneral, 2);
                Set(ResourceNames.TabBar_Option4, 31, resourceSet.OptionGroup, 10);
                Set(ResourceNames.TabBar_Option4, 32, resourceSet.OptionPreview, 24);
                Set(ResourceNames.TabBar_Option4, 33, resourceSet.OptionTab, 16);
                Set(ResourceNames.TabBar_Option4, 34, resourceSet.OptionSubFolderMenu, 15);
                Set(ResourceNames.TabBar_Option4, 35, resourceSet.OptionToolbar, 0);
                Set(ResourceNames.TabBar_Option4, 36, resourceSet.OptionToolbar, 1);
                Set(ResourceNames.TabBar_Option4, 37, resourceSet.OptionToolbar, 2);
                Set(ResourceNames.TabBar_Option4, 38, resourceSet.OptionToolbar, 3);
                Set(ResourceNames.TabBar_Option4, 39, resourceSet.OptionToolbar, 5);
                Set(ResourceNames.TabBar_Option4, 40, resourceSet.OptionToolbar, 6);
                Set(ResourceNames.TabBar_Option4, 41, resourceSet.OptionTab, 14);
                Set(ResourceNames.TabBar_Option4, 42, resourceSet.OptionAppearance, 14);
                Set(ResourceNames.TabBar_Option4, 43, resourceSet.OptionToolbar, 7);
                Set(ResourceNames.TabBar_Option4, 44, resourceSet.OptionTab, 15);
                Set(ResourceNames.TabBar_Option4, 45, resourceSet.OptionTab, 17);
                Set(ResourceNames.TabBar_Option4, 46, resourceSet.OptionToolbar, 4);
                Set(ResourceNames.TabBar_Option4, 47, resourceSet.OptionFolderView, 12);
                Set(ResourceNames.TabBar_Option4, 48, resourceSet.OptionFolderView, 10);
                Set(ResourceNames.TabBar_Option4, 49, resourceSet.OptionFolderView, 11);
                Set(ResourceNames.TabBar_Option5, 0, resourceSet.OptionFolderView, 13);
                Set(ResourceNames.TabBar_Option5, 1, resourceSet.OptionFolderView, 15);
                Set(ResourceNames.TabBar_Option5, 2, resourceSet.OptionFolderView, 16);
                Set(ResourceNames.TabBar_Option5, 3, resourceSet.OptionFolderView, 17);
                Set(ResourceNames.TabBar_Option5, 4, resourceSet.OptionFolderView, 18);
                Set(ResourceNames.TabBar_Option5, 5, resourceSet.OptionGeneral, 4);
                Set(ResourceNames.TabBar_Option5, 6, resourceSet.OptionAppearance, 29);
                Set(ResourceNames.TabBar_Option5, 7, resourceSet.OptionAppearance, 30);
                Set(ResourceNames.TabBar_Option5, 9, resourceSet.OptionTab, 6);
                Set(ResourceNames.TabBar_Option5, 10, resourceSet.OptionTab, 7);
                Set(ResourceNames.TabBar_Option5, 11, resourceSet.OptionFolderView, 14);
                // Three-target slot: old entry 0 of TabBar_Option_DropDown is written to
                // OptionGeneral[8], OptionTab[21] and OptionGroup[16].
                Set(ResourceNames.TabBar_Option_DropDown, 0, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.OptionGeneral, 8),
                    new ResIndexPair(resourceSet.OptionTab, 21),
                    new ResIndexPair(resourceSet.OptionGroup, 16)
                });
                Set(ResourceNames.TabBar_Option_DropDown, 1, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.OptionGeneral, 7),
                    new ResIndexPair(resourceSet.OptionTab, 20),
                    new ResIndexPair(resourceSet.OptionGroup, 15)
                });
                Set(ResourceNames.TabBar_Option_DropDown, 2, resourceSet.OptionTab, 18);
                Set(ResourceNames.TabBar_Option_DropDown, 3, resourceSet.OptionTab, 19);
                Set(ResourceNames.TabBar_Option_DropDown, 4, resourceSet.OptionTab, 22);
                Set(ResourceNames.TabBar_Option_DropDown, 13, resourceSet.Option, 1);
                Set(ResourceNames.TabBar_Option_DropDown, 21, resourceSet.OptionTab, 24);
                Set(ResourceNames.TabBar_Option_DropDown, 23, resourceSet.OptionAppearance, 17);
                Set(ResourceNames.TabBar_Option_DropDown, 24, resourceSet.OptionAppearance, 5);
                Set(ResourceNames.TabBar_Option_DropDown, 25, resourceSet.OptionAppearance, 18);
                Set(ResourceNames.TabBar_Option_DropDown, 26, resourceSet.OptionAppearance, 40);
                Set(ResourceNames.TabBar_Option_DropDown, 27, resourceSet.OptionAppearance, 38);
                Set(ResourceNames.TabBar_Option_DropDown, 28, resourceSet.OptionAppearance, 39);
                Set(ResourceNames.TabBar_Option_DropDown, 29, resourceSet.OptionAppearance, 19);
                Set(ResourceNames.TabBar_Option_DropDown, 30, resourceSet.OptionAppearance, 20);
                Set(ResourceNames.TabBar_Option_DropDown, 31, resourceSet.OptionAppearance, 42);
                Set(ResourceNames.TabBar_Option_DropDown, 32, resourceSet.OptionAppearance, 43);
                Set(ResourceNames.TabBar_Option_DropDown, 33, resourceSet.OptionAppearance, 41);
                Set(ResourceNames.TabBar_Option_DropDown, 38, resourceSet.OptionAppearance, 21);
                Set(ResourceNames.TabBar_Option_DropDown, 39, resourceSet.OptionAppearance, 22);
                Set(ResourceNames.TabBar_Option_DropDown, 40, resourceSet.OptionAppearance, 23);
                Set(ResourceNames.TabBar_Option_DropDown, 41, resourceSet.OptionGroup, 13);
                Set(ResourceNames.TabBar_Option_DropDown, 42, resourceSet.OptionGroup, 14);
                Set(ResourceNames.TabBar_Option_DropDown, 45, resourceSet.OptionSound, 7);
                Set(ResourceNames.TabBar_Option_DropDown, 46, resourceSet.OptionSound, 8);
                Set(ResourceNames.TabBar_Option_DropDown, 47, resourceSet.OptionSound, 9);
                Set(ResourceNames.TabBar_Option_DropDown, 51, resourceSet.OptionTab, 26);
                Set(ResourceNames.TabBar_Option_DropDown, 52, resourceSet.OptionTab, 27);
                Set(ResourceNames.TabBar_Option_DropDown, 53, resourceSet.OptionTab, 28);
                Set(ResourceNames.TabBar_Option_DropDown, 54, resourceSet.OptionTab, 29);
                Set(ResourceNames.TabBar_Option_DropDown, 55, resourceSet.OptionTab, 30);
                Set(ResourceNames.TabBar_Option_DropDown, 56, resourceSet.OptionTab, 31);
                Set(ResourceNames.TabBar_Option_DropDown, 57, resourceSet.OptionHistory, 8);
                Set(ResourceNames.TabBar_Option_DropDown, 58, resourceSet.OptionHistory, 9);
                Set(ResourceNames.TabBar_Option_DropDown, 59, resourceSet.OptionHistory, 10);
                Set(ResourceNames.TabBar_Option_DropDown, 60, resourceSet.OptionHistory, 11);
                Set(ResourceNames.TabBar_Option_DropDown, 61, resourceSet.OptionAppearance, 45);
                Set(ResourceNames.TabBar_Option_Buttons, 0, resourceSet.DialogButtons, 8);
                Set(ResourceNames.TabBar_Option_Buttons, 1, resourceSet.DialogButtons, 12);
                Set(ResourceNames.TabBar_Option_Buttons, 2, resourceSet.DialogButtons, 13);
                Set(ResourceNames.TabBar_Option_Buttons, 3, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.OptionGroup, 3),
                    new ResIndexPair(resourceSet.OptionAppLauncher, 3)
                });
                Set(ResourceNames.TabBar_Option_Buttons, 4, resourceSet.OptionGroup, 4);
                Set(ResourceNames.TabBar_Option_Buttons, 8, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.Option, 2),
                    new ResIndexPair(resourceSet.OptionAppearance, 44)
                });
                // A one-element pair list behaves like the single-target form, but it goes through
                // the lst branch in Convert.
                Set(ResourceNames.TabBar_Option_Buttons, 9, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.OptionPreview, 21)
                });
                // Old entry 10 fills three arrays at once: OptionGroup[2], OptionAppLauncher[2]
                // and OptionPreview[22].
                Set(ResourceNames.TabBar_Option_Buttons, 10, new ResIndexPair[]{
                    new ResIndexPair(resourceSet.OptionGroup, 2),
                    new ResIndexPair(resourceSet.OptionAppLauncher, 2),
                    new ResIndexPair(resourceSet.OptionPreview, 22)
                });
                Set(ResourceNames.TabBar_Option_Buttons, 12, resourceSet.OptionKeyShortcuts, 0);
                Set(ResourceNames.TabBar_Option_Buttons, 13, resourceSet.OptionPreview, 25);
                Set(ResourceNames.TabBar_Option_ToolTip, 0, resourceSet.OptionTooltip, 0);
                Set(ResourceNames.TabBar_Option_ToolTip, 1, resourceSet.OptionTooltip, 1);
                Set(ResourceNames.TabBar_Option_ToolTip, 2, resourceSet.OptionTooltip, 2);
                Set(ResourceNames.TabBar_Option_ToolTip, 5, resourceSet.OptionTooltip, 3);
                Set(ResourceNames.TabBar_Option_ToolTip, 6, resourceSet.OptionTooltip, 4);
                Set(ResourceNames.TabBar_Option_ToolTip, 7, resourceSet.OptionTooltip, 5);
                Set(ResourceNames.TabBar_Option_ToolTip, 9, resourceSet.OptionTooltip, 6);
                Set(ResourceNames.TabBar_Option_ToolTip, 10, resourceSet.OptionTooltip, 7);
                Set(ResourceNames.TabBar_Option_ToolTip, 11, resourceSet.OptionTooltip, 8);
                Set(ResourceNames.TabBar_Option_ToolTip, 12, resourceSet.OptionTooltip, 9);
                Set(ResourceNames.TabBar_Option_ToolTip, 13, resourceSet.OptionTooltip, 10);
                Set(ResourceNames.TabBar_Option_ToolTip, 14, resourceSet.OptionTooltip, 11);
                Set(ResourceNames.TabBar_Option_ToolTip, 15, resourceSet.OptionTooltip, 12);
                Set(ResourceNames.TabBar_Option_ToolTip, 16, resourceSet.OptionTooltip, 13);
                Set(ResourceNames.TabBar_Option_ToolTip, 17, resourceSet.OptionTooltip, 14);
                Set(ResourceNames.TabBar_Option_Dialogs, 0, resourceSet.OptionMiscs, 10);
                Set(ResourceNames.TabBar_Option_Dialogs, 1, resourceSet.OptionMiscs, 11);
                Set(ResourceNames.TabBar_Option_Dialogs, 2, resourceSet.Option, 3);
                Set(ResourceNames.TabBar_Option_Dialogs, 3, resourceSet.Option, 4);
                Set(ResourceNames.TabBar_Option_Tokens, 0, resourceSet.OptionAppLauncher, 8);
                Set(ResourceNames.TabBar_Option_Tokens, 1, resourceSet.OptionAppLauncher, 9);
                Set(ResourceNames.TabBar_Option_Tokens, 2, resourceSet.OptionAppLauncher, 10);
                Set(ResourceNames.TabBar_Option_Tokens, 3, resourceSet.OptionAppLauncher, 11);
                Set(ResourceNames.TabBar_Option_Tokens, 4, resourceSet.OptionAppLauncher, 12);
                Set(ResourceNames.TabBar_Option_Tokens, 5, resourceSet.OptionAppLauncher, 13);
            }

            /// <summary>
            /// Single-target slot: entry index of the old resourceName goes to strs[indexNew].
            /// index must be below the slot count set in InitializeTable, or
            /// IndexOutOfRangeException aborts the whole conversion and is reported by the
            /// constructor's general catch.
            /// </summary>
            private void Set(ResourceNames resourceName, int index, string[] strs, int indexNew) {
                // Note the argument order: ConvertTableItem takes the new index before the old
                // one.
                dicTable[resourceName][index] = new ConvertTableItem(strs, indexNew, index);
            }

            /// <summary>
            /// Multi-target slot. Before wrapping the pairs, this stamps index into each pair's
            /// OldIndex, so a pair object must not be passed to a second slot, or the later call
            /// would overwrite its source index.
            /// </summary>
            private void Set(ResourceNames resourceName, int index, IEnumerable<ResIndexPair> items) {
                foreach (ResIndexPair item in items) {
                    item.OldIndex = index;
                }
                dicTable[resourceName][index] = new ConvertTableItem(items);
            }

            /// <summary>
            /// Batch form that pairs indices[i] with indicesNew[i]; indicesNew needs at least as
            /// many elements as indices.
            /// </summary>
            private void Set(ResourceNames resourceName, int[] indices, string[] strs, int[] indicesNew) {
                for (int index = 0; index < indices.Length; index++) {
                    dicTable[resourceName][indices[index]] = new ConvertTableItem(strs, indicesNew[index], indices[index]);
                }
            }

            /// <summary>
            /// Identity mapping for every slot: old entry i goes to strs[i] for each i below the
            /// slot count, so 7 slots give entries 0 to 6.
            /// </summary>
            private void Set(ResourceNames resourceName, string[] strs) {
                for (int index = 0; index < dicTable[resourceName].Length; index++) {
                    dicTable[resourceName][index] = new ConvertTableItem(strs, index, index);
                }
            }

            /// <summary>
            /// One table slot, in one of two shapes: a single target held in Strs and Index
            /// together with OldIndex, or a list of ResIndexPairs held in lst. Convert tests lst
            /// for null to tell the shapes apart.
            /// </summary>
            private sealed class ConvertTableItem {
                public string[] Strs;
                public int Index;
                public int OldIndex;
                /// <summary>
                /// Null for single-target slots; only the list constructor sets it, and that
                /// constructor leaves Strs null and Index and OldIndex at zero.
                /// </summary>
                public List<ResIndexPair> lst;

                /// <summary>
                /// Strs is the field's own array, not a copy, so a value Convert writes through it
                /// appears in the field.
                /// </summary>
                public ConvertTableItem(string[] strs, int index, int oldIndex) {
                    this.Strs = strs;
                    this.Index = index;
                    this.OldIndex = oldIndex;
                }

                /// <summary>
                /// Copies the sequence into a new list; the pair objects themselves are shared, not
                /// cloned.
                /// </summary>
                public ConvertTableItem(IEnumerable<ResIndexPair> items) {
                    lst = new List<ResIndexPair>(items);
                }
            }

            /// <summary>
            /// One target of a multi-target slot. Resource and Index name where the value goes, and
            /// OldIndex, filled in by Set, names the old entry it comes from.
            /// </summary>
            private sealed class ResIndexPair {
                public ResIndexPair(string[] res, int index) {
                    this.Resource = res;
                    this.Index = index;
                }

                public string[] Resource { get; set; }

                public int Index { get; set; }
                
                /// <summary>
                /// Zero until the list Set overload assigns it; Convert reads it as the source
                /// index into the old array.
                /// </summary>
                public int OldIndex { get; set; }
            }
        }
    }
}
