using System.Text.RegularExpressions;

namespace PritaNix {
    /// <summary>
    /// Gives the incremental selector the expression of a filter plugin, or null so that the
    /// typed text is matched as it is.
    /// </summary>
    internal sealed class RegexProvider : IObjectWithRegex {
        private PluginManager pluginManager;

        public RegexProvider(PluginManager pluginManager) {
            this.pluginManager = pluginManager;
        }

        public Regex Regex(string input) {
            Regex re;
            return pluginManager != null && pluginManager.IFilterQueryRegex(input, out re) ? re : null;
        }
    }
}
