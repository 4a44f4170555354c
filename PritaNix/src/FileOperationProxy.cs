/*
 * Bundles a selection delegate with an undo action, and GetSelection calls that delegate with the
 * current TargetView. Changing the property therefore changes which view's selection later calls
 * return.
 */
using System;
using System.Collections.Generic;

namespace PritaNix {
	#region DoFileOperation

	internal sealed class FileOperationProxy {
		private Func<TargetView, IEnumerable<String>> dlgGetSelection;
		public Action Undo;

		public FileOperationProxy(Func<TargetView, IEnumerable<String>> dlgGetSelection, Action dlgUndo, TargetView targetView = TargetView.Default) {
			this.dlgGetSelection = dlgGetSelection;
			this.Undo = dlgUndo;
			this.TargetView = targetView;
		}

		public IEnumerable<String> GetSelection() {
			return dlgGetSelection(this.TargetView);
		}

		public TargetView TargetView { get; set; }
	}
	#endregion
}
