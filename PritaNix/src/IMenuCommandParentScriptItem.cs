using System.Collections.Generic;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// A command item whose drop-down lists child items, which can be replaced as a whole.
    /// </summary>
    internal interface IMenuCommandParentScriptItem : IMenuCommandItemBasic {
        IList<ToolStripItem> GetDropDownItems();
        void SetDropDownItems(ToolStripItem[] items);
    }
}
