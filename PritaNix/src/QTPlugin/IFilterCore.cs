using System;
using System.Text.RegularExpressions;

namespace QTPlugin {
    /// <summary>
    /// A plugin that decides itself whether a view item (its shell folder and relative PIDL)
    /// matches the filter.
    /// </summary>
    public interface IFilterCore {
        bool IsMatch(object shellFolder, IntPtr pidl, Regex regex);
    }
}
