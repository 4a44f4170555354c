using System.Text.RegularExpressions;

namespace PritaNix {
    internal sealed partial class DesktopTool {
        /// <summary>
        /// The regex provider of the desktop's menus and of views outside a window's plugins: no
        /// filter plugin applies, so the typed text is matched as it is.
        /// </summary>
        internal sealed class RegexProvider : IObjectWithRegex {
            public Regex Regex(string input) {
                return null;
            }
        }
    }
}
