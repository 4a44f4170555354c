using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace PritaNix {
	internal static class BreadcrumbsHelper {
        #region MakeBrowsablePath
        private static Dictionary<string, string> dicEnvironmentValues;
        public static string MakeBrowsablePath(string path) {
            Dictionary<string, string> dcEnvironment = GetEnvironmentVariables();
            foreach(string k in dcEnvironment.Keys) {
                // Doubling each $ in the value keeps Regex.Replace from reading it as a
                // substitution group reference.
                path = Regex.Replace(path, Regex.Escape(k), dcEnvironment[k].Replace("$", "$$"), RegexOptions.IgnoreCase);
            }
            if(path.StartsWith("file:///", StringComparison.OrdinalIgnoreCase)) {
                path = path.Substring(8);
            }
            // Without the added backslash, a bare "D:" would name the current directory on that
            // drive rather than its root.
            if(path.Length == 2 && path[1] == ':') {
                path += "\\";
            }
            path = path.Replace("/", "\\");
            return path;
        }

        private static Dictionary<string, string> GetEnvironmentVariables() {
            // The environment table is built once on first use and cached, so later changes to the
            // process environment are not seen.
            if(dicEnvironmentValues == null) {
                dicEnvironmentValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach(System.Collections.DictionaryEntry v in System.Environment.GetEnvironmentVariables()) {
                    dicEnvironmentValues["%" + v.Key.ToString() + "%"] = v.Value.ToString();
                }
            }
            return dicEnvironmentValues;
        }
		#endregion
	}
}
