/*
 * Requires implementers to expose read-write UsePrefix and ExpandTabs boolean properties.
 */
using System.Windows.Forms;

namespace PritaNix {
	internal interface IToolStripWithOptions {
		bool UsePrefix { get; set; }
		bool ExpandTabs { get; set; }
	}
}
