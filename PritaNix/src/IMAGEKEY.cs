/*
 * Gathers the string keys for images as compile-time constants, so that every caller uses the same
 * spelling. Thirty keys are defined.
 */
using System.Diagnostics.CodeAnalysis;

namespace PritaNix
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal static class IMAGEKEY
    {
        /// <summary>
        /// Values keep their casing exactly as written, so navBack and navFwrd stay mixed case
        /// while most other values are lower case.
        /// </summary>
        public const string MYNETWORK              = "mynetwork";
        public const string FOLDER                 = "folder";
        public const string NOIMAGE                = "noimage";
        public const string NOEXT                  = "noext";
        public const string CURRENT                = "current";
        public const string KEYBOARD               = "keyboard";
        public const string FOLDEROPT              = "folderopt";
        public const string OPTION                 = "option";
        public const string GROUP                  = "group";
        public const string RECENTTAB              = "recenttab";
        public const string RECENTFILE             = "recentfile";
        public const string COPY                   = "copy";
        public const string CUT                    = "cut";
        public const string PASTE                  = "paste";
        /// <summary>
        /// PROPERTY holds the plural "properties", which does not match the constant's name.
        /// </summary>
        public const string PROPERTY               = "properties";
        public const string DELETE                 = "delete";
        public const string NAVBACK                = "navBack";
        public const string NAVFWRD                = "navFwrd";
        public const string HELP                   = "help";
        public const string CLOSE                  = "close";
        /// <summary>
        /// CLOSEXCURRENT holds "closeButCur", which does not match the constant's name.
        /// </summary>
        public const string CLOSEXCURRENT          = "closeButCur";
        public const string CLOSEWINDOW            = "closewin";
        public const string CLOSELEFT              = "closeleft";
        public const string CLOSERIGHT             = "closeright";
        /// <summary>
        /// Each _N key is the value of its counterpart without the suffix plus "_N". For example,
        /// NAVBACK is "navBack", so NAVBACK_N is "navBack_N".
        /// </summary>
        public const string NAVBACK_N              = "navBack_N";
        public const string NAVFWRD_N              = "navFwrd_N";
        public const string GROUP_N                = "group_N";
        public const string RECENTTAB_N            = "recenttab_N";
        public const string RECENTFILE_N           = "recentfile_N";
        public const string OPTION_N               = "option_N";
    }
}
