/*
 * Holds public fields for button bar option values: button indexes, a text order list, an image
 * strip path and a text mode number.
 */
using QTPlugin;
using PritaNix.Interop;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Windows.Forms;
namespace PritaNix
{
	internal sealed class ButtonBarOptionResult
	{
		public int[] ButtonIndexes;
		public List<int> ButtonTextOrder;
		public string ImageStripPath;
		public int ItemTextMode;
	}
}
