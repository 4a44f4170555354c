/*
 * Exposes the program's string resources as static properties. Each property reads the entry whose
 * key matches its own name from the EvbeTec.Resources_String resources embedded in this assembly.
 * A single ResourceManager is created on first use and shared by all properties, and the Culture
 * setting applies to every later lookup. String values are not cached at this level: each read
 * asks the ResourceManager again, so a Culture change takes effect on the next read.
 */
namespace EvbeTec {
    /// <summary>
    /// DebuggerNonUserCode lets the debugger step over these members by default.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources_String {

        /// <summary>
        /// Null until the first ResourceManager read, then reused by every property for the life of
        /// the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null by default. GetString treats a null culture as the current thread's
        /// CurrentUICulture, so each thread sees its own UI language.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources_String() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // ReferenceEquals tests for null without invoking any equality operator.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the manifest name of the embedded
                    // EvbeTec.Resources_String.resources. Satellite assemblies are found relative
                    // to this type's assembly; for example, a fr-FR lookup probes the fr-FR
                    // subfolder and then the fr subfolder.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvbeTec.Resources_String", typeof(Resources_String).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Setting this to ja-JP makes every property try ja-JP resources, then ja, then the
        /// neutral resources embedded in this assembly.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // Stored without checks, and assigning null restores the CurrentUICulture
                // behavior. The field is static, so one assignment affects all threads.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Keys are matched case-sensitively, since IgnoreCase is left false: a stored entry named
        /// buttonbarbuttons would not satisfy this lookup.
        /// </summary>
        internal static string ButtonBarButtons {
            get {
                return ResourceManager.GetString("ButtonBarButtons", resourceCulture);
            }
        }

        internal static string ButtonBarMenu {
            get {
                return ResourceManager.GetString("ButtonBarMenu", resourceCulture);
            }
        }

        internal static string ButtonBarTooltip {
            get {
                return ResourceManager.GetString("ButtonBarTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Yields null when no culture in the fallback chain, the neutral resources included, holds
        /// this key.
        /// </summary>
        internal static string CommandBarDialog {
            get {
                return ResourceManager.GetString("CommandBarDialog", resourceCulture);
            }
        }

        internal static string CommandBarDragDrop {
            get {
                return ResourceManager.GetString("CommandBarDragDrop", resourceCulture);
            }
        }

        /// <summary>
        /// resourceCulture is read at call time, not captured when the manager was created.
        /// </summary>
        internal static string CommandBarEditor {
            get {
                return ResourceManager.GetString("CommandBarEditor", resourceCulture);
            }
        }

        internal static string CommandBarFileAction {
            get {
                return ResourceManager.GetString("CommandBarFileAction", resourceCulture);
            }
        }

        internal static string CommandBarGroupAction {
            get {
                return ResourceManager.GetString("CommandBarGroupAction", resourceCulture);
            }
        }

        /// <summary>
        /// The key is a string literal, so it is only checked against the resources at run time; a
        /// typo yields null rather than a build error.
        /// </summary>
        internal static string CommandBarSubType {
            get {
                return ResourceManager.GetString("CommandBarSubType", resourceCulture);
            }
        }

        internal static string CommandBarType {
            get {
                return ResourceManager.GetString("CommandBarType", resourceCulture);
            }
        }

        internal static string CommandBarWindowSize {
            get {
                return ResourceManager.GetString("CommandBarWindowSize", resourceCulture);
            }
        }

        /// <summary>
        /// The stored text is returned as-is; any splitting or parsing of it is left to callers.
        /// </summary>
        internal static string CommandTokens {
            get {
                return ResourceManager.GetString("CommandTokens", resourceCulture);
            }
        }

        /// <summary>
        /// Returns a string, not a Font; converting it is up to the caller.
        /// </summary>
        internal static string DefaultFont {
            get {
                return ResourceManager.GetString("DefaultFont", resourceCulture);
            }
        }

        internal static string DesktopTool {
            get {
                return ResourceManager.GetString("DesktopTool", resourceCulture);
            }
        }

        /// <summary>
        /// If not even the neutral resources can be located, GetString throws
        /// MissingManifestResourceException instead of returning null.
        /// </summary>
        internal static string Dialog {
            get {
                return ResourceManager.GetString("Dialog", resourceCulture);
            }
        }

        internal static string DialogAppLauncher {
            get {
                return ResourceManager.GetString("DialogAppLauncher", resourceCulture);
            }
        }

        internal static string DialogButtons {
            get {
                return ResourceManager.GetString("DialogButtons", resourceCulture);
            }
        }

        internal static string DialogCopyMove {
            get {
                return ResourceManager.GetString("DialogCopyMove", resourceCulture);
            }
        }

        /// <summary>
        /// Fallback works per key: a ja satellite lacking DialogError yields the neutral text for
        /// this key, while other keys still come from ja.
        /// </summary>
        internal static string DialogError {
            get {
                return ResourceManager.GetString("DialogError", resourceCulture);
            }
        }

        internal static string DialogFileHashComputer {
            get {
                return ResourceManager.GetString("DialogFileHashComputer", resourceCulture);
            }
        }

        internal static string DialogFileRenamer {
            get {
                return ResourceManager.GetString("DialogFileRenamer", resourceCulture);
            }
        }

        internal static string DialogGroup {
            get {
                return ResourceManager.GetString("DialogGroup", resourceCulture);
            }
        }

        internal static string DialogKeyFinder {
            get {
                return ResourceManager.GetString("DialogKeyFinder", resourceCulture);
            }
        }

        internal static string DialogLibrary {
            get {
                return ResourceManager.GetString("DialogLibrary", resourceCulture);
            }
        }

        /// <summary>
        /// A missing key surfaces as null here, so callers that use the text directly must handle
        /// null.
        /// </summary>
        internal static string DialogVersatileBar {
            get {
                return ResourceManager.GetString("DialogVersatileBar", resourceCulture);
            }
        }

        internal static string DropHelper {
            get {
                return ResourceManager.GetString("DropHelper", resourceCulture);
            }
        }

        /// <summary>
        /// Every property read goes through the ResourceManager getter, so the first read anywhere
        /// creates the shared manager.
        /// </summary>
        internal static string Global {
            get {
                return ResourceManager.GetString("Global", resourceCulture);
            }
        }

        internal static string GlobalMenu {
            get {
                return ResourceManager.GetString("GlobalMenu", resourceCulture);
            }
        }

        internal static string GlobalTokens {
            get {
                return ResourceManager.GetString("GlobalTokens", resourceCulture);
            }
        }

        internal static string GlobalToolbar {
            get {
                return ResourceManager.GetString("GlobalToolbar", resourceCulture);
            }
        }

        internal static string GlobalTooltip {
            get {
                return ResourceManager.GetString("GlobalTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// GetString returns a value only when the stored resource is a string; a non-string entry
        /// under this key throws InvalidOperationException.
        /// </summary>
        internal static string GroupOpener {
            get {
                return ResourceManager.GetString("GroupOpener", resourceCulture);
            }
        }

        internal static string IEWarning {
            get {
                return ResourceManager.GetString("IEWarning", resourceCulture);
            }
        }

        /// <summary>
        /// The Culture property changes only which resources are read; it does not change
        /// CurrentUICulture or any thread setting.
        /// </summary>
        internal static string NotifyIcon {
            get {
                return ResourceManager.GetString("NotifyIcon", resourceCulture);
            }
        }

        /// <summary>
        /// From Option through OptionWindow, each quoted key is the property name. Renaming a
        /// property alone keeps lookups working, but changing a quoted key requires renaming the
        /// resource entry to match.
        /// </summary>
        internal static string Option {
            get {
                return ResourceManager.GetString("Option", resourceCulture);
            }
        }

        internal static string OptionAppearance {
            get {
                return ResourceManager.GetString("OptionAppearance", resourceCulture);
            }
        }

        internal static string OptionAppLauncher {
            get {
                return ResourceManager.GetString("OptionAppLauncher", resourceCulture);
            }
        }

        internal static string OptionCommandBar {
            get {
                return ResourceManager.GetString("OptionCommandBar", resourceCulture);
            }
        }

        internal static string OptionDesktopTool {
            get {
                return ResourceManager.GetString("OptionDesktopTool", resourceCulture);
            }
        }

        internal static string OptionEvent {
            get {
                return ResourceManager.GetString("OptionEvent", resourceCulture);
            }
        }

        /// <summary>
        /// Properties are ordered alphabetically by key, and the order has no effect on lookup.
        /// </summary>
        internal static string OptionEventActions {
            get {
                return ResourceManager.GetString("OptionEventActions", resourceCulture);
            }
        }

        internal static string OptionEventSource {
            get {
                return ResourceManager.GetString("OptionEventSource", resourceCulture);
            }
        }

        internal static string OptionExtraView {
            get {
                return ResourceManager.GetString("OptionExtraView", resourceCulture);
            }
        }

        internal static string OptionFolderView {
            get {
                return ResourceManager.GetString("OptionFolderView", resourceCulture);
            }
        }

        /// <summary>
        /// ResourceManager caches loaded resource sets per culture, so repeated reads such as this
        /// one do not reload the resources.
        /// </summary>
        internal static string OptionGeneral {
            get {
                return ResourceManager.GetString("OptionGeneral", resourceCulture);
            }
        }

        internal static string OptionGenre {
            get {
                return ResourceManager.GetString("OptionGenre", resourceCulture);
            }
        }

        internal static string OptionGroup {
            get {
                return ResourceManager.GetString("OptionGroup", resourceCulture);
            }
        }

        internal static string OptionHistory {
            get {
                return ResourceManager.GetString("OptionHistory", resourceCulture);
            }
        }

        internal static string OptionKeyShortcuts {
            get {
                return ResourceManager.GetString("OptionKeyShortcuts", resourceCulture);
            }
        }

        internal static string OptionMiscs {
            get {
                return ResourceManager.GetString("OptionMiscs", resourceCulture);
            }
        }

        /// <summary>
        /// A missing satellite assembly is not an error: the lookup falls back toward the neutral
        /// resources without throwing.
        /// </summary>
        internal static string OptionPlugin {
            get {
                return ResourceManager.GetString("OptionPlugin", resourceCulture);
            }
        }

        internal static string OptionPreview {
            get {
                return ResourceManager.GetString("OptionPreview", resourceCulture);
            }
        }

        /// <summary>
        /// Each read returns a string from the cached resource set, and callers may keep it, since
        /// strings are immutable.
        /// </summary>
        internal static string OptionSearchOpt {
            get {
                return ResourceManager.GetString("OptionSearchOpt", resourceCulture);
            }
        }

        internal static string OptionSound {
            get {
                return ResourceManager.GetString("OptionSound", resourceCulture);
            }
        }

        internal static string OptionSubFolderMenu {
            get {
                return ResourceManager.GetString("OptionSubFolderMenu", resourceCulture);
            }
        }

        internal static string OptionTab {
            get {
                return ResourceManager.GetString("OptionTab", resourceCulture);
            }
        }

        internal static string OptionToolbar {
            get {
                return ResourceManager.GetString("OptionToolbar", resourceCulture);
            }
        }

        internal static string OptionTooltip {
            get {
                return ResourceManager.GetString("OptionTooltip", resourceCulture);
            }
        }

        internal static string OptionWindow {
            get {
                return ResourceManager.GetString("OptionWindow", resourceCulture);
            }
        }

        /// <summary>
        /// The culture is taken at each read, so changing Culture between two reads of this
        /// property can return text in two languages.
        /// </summary>
        internal static string ShellContextMenu {
            get {
                return ResourceManager.GetString("ShellContextMenu", resourceCulture);
            }
        }

        internal static string ShortcutKeyName {
            get {
                return ResourceManager.GetString("ShortcutKeyName", resourceCulture);
            }
        }

        /// <summary>
        /// TabBar and its TabBar-prefixed neighbors are separate keys; no lookup here combines or
        /// nests them.
        /// </summary>
        internal static string TabBar {
            get {
                return ResourceManager.GetString("TabBar", resourceCulture);
            }
        }

        internal static string TabBarDragAndDrop {
            get {
                return ResourceManager.GetString("TabBarDragAndDrop", resourceCulture);
            }
        }

        internal static string TabBarMenu {
            get {
                return ResourceManager.GetString("TabBarMenu", resourceCulture);
            }
        }

        internal static string TabBarMenuOrder {
            get {
                return ResourceManager.GetString("TabBarMenuOrder", resourceCulture);
            }
        }

        internal static string TabBarMenuViewActions {
            get {
                return ResourceManager.GetString("TabBarMenuViewActions", resourceCulture);
            }
        }

        internal static string TabBarTooltip {
            get {
                return ResourceManager.GetString("TabBarTooltip", resourceCulture);
            }
        }

        internal static string TabBarTooltipViewActions {
            get {
                return ResourceManager.GetString("TabBarTooltipViewActions", resourceCulture);
            }
        }

        /// <summary>
        /// Like every property here, this one has only a getter, so resource text cannot be changed
        /// through this class.
        /// </summary>
        internal static string UserInitialization {
            get {
                return ResourceManager.GetString("UserInitialization", resourceCulture);
            }
        }

        /// <summary>
        /// When Culture is the invariant culture, GetString reads the neutral resources directly,
        /// with no satellite probing.
        /// </summary>
        internal static string VersatileBarMenu {
            get {
                return ResourceManager.GetString("VersatileBarMenu", resourceCulture);
            }
        }

        internal static string ViewColor {
            get {
                return ResourceManager.GetString("ViewColor", resourceCulture);
            }
        }

        /// <summary>
        /// Adding a string means adding a resource entry and a matching property that passes the
        /// same key to GetString.
        /// </summary>
        internal static string ViewSync {
            get {
                return ResourceManager.GetString("ViewSync", resourceCulture);
            }
        }
    }
}
