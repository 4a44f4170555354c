using System.Linq;

namespace PritaNix {
    /// <summary>
    /// For each scripting command, the indexes of the arguments whose tokens and sub-commands are
    /// evaluated before the call; every argument is, for all commands.
    /// </summary>
    internal static class ScriptingArgumentMaskTable {
        public static readonly int[][] Mask = Enumerable.Repeat(Enumerable.Range(0, 8).ToArray(), ScriptingCommandTable.Items.Length).ToArray();
    }
}
