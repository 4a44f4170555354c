/*
 * Holds two settable switches that affect how a tool strip renders text: prefix use and tab
 * expansion.
 */
namespace PritaNix {
    interface IToolStripWithRenderingOptions {
        bool UsePrefix { get; set; }
        bool ExpandTabs { get; set; }
    }
}
