/*
 * Gives typed, read-only access to the strings and the one bitmap embedded under
 * PritaNix.Resources_String. Every property goes through a single lazily created ResourceManager
 * and looks up its own key with resourceCulture. This class never assigns resourceCulture, so each
 * lookup uses the current UI culture and its fallback chain.
 */
namespace PritaNix {
    /// <summary>
    /// The English texts, read from the same Resources_String.resx that 001 compiles, embedded here
    /// as PritaNix.Resources_String.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources_String {

        /// <summary>
        /// Created on the first read of ResourceManager, then reused for every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The culture passed to every lookup. While it is null, ResourceManager uses the thread's
        /// current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's manifest name, or every
                    // lookup throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("PritaNix.Resources_String", typeof(Resources_String).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string _lang {
            get {
                // GetString returns null, not an empty string, when the key is missing.
                return ResourceManager.GetString("_lang", resourceCulture);
            }
        }

        internal static string DialogCopyMove {
            get {
                return ResourceManager.GetString("DialogCopyMove", resourceCulture);
            }
        }

        internal static string GroupOpener {
            get {
                return ResourceManager.GetString("GroupOpener", resourceCulture);
            }
        }

        internal static string PayPalURL {
            get {
                return ResourceManager.GetString("PayPalURL", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap paypalBtn {
            get {
                // A missing key gives null through the cast. A value of another type makes the
                // cast throw InvalidCastException.
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("paypalBtn", resourceCulture);
            }
        }

        internal static string ShellContextMenu {
            get {
                return ResourceManager.GetString("ShellContextMenu", resourceCulture);
            }
        }

        internal static string SiteURL {
            get {
                return ResourceManager.GetString("SiteURL", resourceCulture);
            }
        }

        internal static string SiteURL_commands {
            get {
                return ResourceManager.GetString("SiteURL_commands", resourceCulture);
            }
        }

        internal static string ViewColor {
            get {
                return ResourceManager.GetString("ViewColor", resourceCulture);
            }
        }
    }
}
