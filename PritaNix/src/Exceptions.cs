/*
 * Declares the program's own exception types, each fixing its message or carrying a value for the
 * handler to read.
 */
using System;

namespace PritaNix {
    internal sealed class RegularExpressionException : Exception {
        public string Pattern { get; private set; }

        /// <summary>
        /// No message is passed to the base constructor, so Message is the default text and the
        /// pattern can only be read through Pattern.
        /// </summary>
        public RegularExpressionException(string pattern) {
            Pattern = pattern;
        }
    }

    internal sealed class NameTooLongException : Exception {
        public NameTooLongException() : base("Name is too long.") { }
    }

    internal sealed class DirectoryTooDeepException : Exception {
        public DirectoryTooDeepException() : base("Directory is too deep.") { }
    }

    internal sealed class BrowserBusyException : Exception {
        public BrowserBusyException() : base("The explorer is busy. Try to add a 'Sleep' command before this call in your script.") { }
    }

    internal sealed class ThirdPartyPluginNotAllowedException : Exception {
        /// <summary>
        /// The path follows the fixed text on a new line after a CR LF pair.
        /// </summary>
        public ThirdPartyPluginNotAllowedException(string path) : base("Loading thirdparty plugin is not allowed. \r\n" + path) { }
    }
}
