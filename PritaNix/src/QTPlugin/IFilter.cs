using System.Text.RegularExpressions;

namespace QTPlugin {
    /// <summary>
    /// A plugin that turns the filter box text into the expression the views filter with.
    /// </summary>
    public interface IFilter {
        bool QueryRegex(string query, out Regex regex);
    }
}
