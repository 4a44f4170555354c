/*
 * Maps an input string to a Regex through its one method.
 */
using System.Text.RegularExpressions;

namespace PritaNix {
    interface IObjectWithRegex {
        Regex Regex(string input);
    }
}
