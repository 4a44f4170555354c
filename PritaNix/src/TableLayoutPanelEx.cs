/*
 * Hosts TableTabItem controls in a single-column table, one row per item, and keeps a
 * multi-selection over them. Keyboard input in ProcessCmdKey and the mouse handlers wired onto
 * each item both end in the SelectedIndices setter, whose SelectItems marks items and raises
 * SelectedItemChanged; Enter and double-click raise ItemActivated instead. previousItem is the
 * anchor for Shift range selection. KeyOperation records whether the last input came from the
 * keyboard, so items draw their focus rectangle only then. Row heights come from each item's
 * Measure, capped by MaxItemHeight, which depends on ViewMode and the parent form's DPI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PritaNix {
	sealed class TableLayoutPanelEx : TableLayoutPanel {
		/// <summary>
		/// Bar rows show a large icon with name, path and description; List rows are a single line
		/// with a small icon.
		/// </summary>
		internal enum TableViewMode { Bar, List }

		/// <summary>
		/// Anchor for Shift range selection: moved by plain arrow moves, plain clicks, Ctrl-clicks
		/// and Ctrl+Space, and initially set to the first item added.
		/// </summary>
		TableTabItem previousItem;

		public event EventHandler<QEventArgs> ItemActivated;
		public event EventHandler<QEventArgs> SelectedItemChanged;

		/// <summary>
		/// Sizes are given for 96 DPI and scaled; at 144 DPI Scaling is 1.5, so a default bar is
		/// 111 and the bar cap is 195.
		/// </summary>
		public float DEFAULT_BAR_HEIGHT => Graphic.ScaleBy(Scaling, 74);
		public float DEFAULT_LIST_HEIGHT => Graphic.ScaleBy(Scaling, 22);
		public int MAX_BAR_HEIGHT => Graphic.ScaleBy(Scaling, 130);

		/// <summary>
		/// Falls back to DpiManager.DefaultDpi while no ParentForm is set.
		/// </summary>
		private float Scaling => (ParentForm?.Dpi ?? DpiManager.DefaultDpi) / 96f;

		public TableLayoutPanelEx() {
			this.DoubleBuffered = true;
		}

		/// <summary>
		/// Handled keys return true so the base class does not also act on them, such as arrows
		/// moving focus to another control.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			// Masking drops the modifier bits so the cases compare only the bare key.
			Keys keyCode = keyData & Keys.KeyCode;
			switch (keyCode) {
				case Keys.Enter:
					// The event carries a null tab so the handler works on the current selection;
					// Enter is swallowed even when nothing is selected.
					if (ItemActivated != null && SelectedIndices.Count > 0) {
						ItemActivated(this, new QEventArgs(null));
					}
					return true;
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					// Keyboard use turns on the focus rectangle that the focused item paints.
					KeyOperation = true;
					if (keyData.HasFlag(Keys.Control)) {
						// Ctrl+arrow only moves focus; the selection and the anchor stay as they
						// are.
						var item = FocuedItem;
						if (item != null) {
							int index = item.Index;
							// Left means previous unless RightToLeft is on, where Right is previous
							// and Left moves forward.
							index += ((keyCode == Keys.Up) || (keyCode == (QEnvironment.RightToLeft ? Keys.Right : Keys.Left))) ? -1 : +1;
							// Steps past either end are ignored: Up on index 0 gives -1 and
							// nothing happens.
							if (-1 < index && index < ItemCount) {
								Controls[index].Focus();
								this.ScrollControlIntoView(Controls[index]);
							}
						}
					} else if (keyData.HasFlag(Keys.Shift)) {
						var item = FocuedItem;
						if (item != null) {
							int index = item.Index;
							index += ((keyCode == Keys.Up) || (keyCode == (QEnvironment.RightToLeft ? Keys.Right : Keys.Left))) ? -1 : +1;
							if (-1 < index && index < ItemCount) {
								Controls[index].Focus();
								if (Controls[index] == previousItem) { // 前のアイテムへ戻ったのなら前回の選択アイテムを解除
									SelectedIndices = new List<int>() { index };
									this.ScrollControlIntoView(Controls[index]);
								} else {
									// Otherwise the selection becomes the contiguous range from
									// the anchor to the new focus, and the anchor stays put.
									SelectFromPreviousItemTo((TableTabItem)Controls[index]);
								}
							}
						}
					} else {
						var item = FocuedItem;
						if (item != null) {
							int index = item.Index;
							index += ((keyData == Keys.Up) || (keyData == (QEnvironment.RightToLeft ? Keys.Right : Keys.Left))) ? -1 : +1;
							if (-1 < index && index < ItemCount) {
								SelectedIndices = new List<int>() { index };
								this.ScrollControlIntoView(Controls[index]);
								previousItem = (TableTabItem)Controls[index];
							}
						} else if (SelectedItems.Count > 0) {
							int index = SelectedItems[0].Index;
							index += ((keyCode == Keys.Up) || (keyCode == (QEnvironment.RightToLeft ? Keys.Right : Keys.Left))) ? -1 : +1;
							if (-1 < index && index < ItemCount) {
								SelectedIndices = new List<int>() { index };
								this.ScrollControlIntoView(Controls[index]);
								previousItem = (TableTabItem)Controls[index];
							}
						}
					}
					return true;
				case Keys.Home:
					KeyOperation = true;
					// Home and End select the first or last item but leave the anchor unchanged;
					// an empty panel does nothing.
					if (Controls.Count > 0) {
						SelectedIndices = new List<int>() { 0 };
					}
					return true;
				case Keys.End:
					KeyOperation = true;
					if (Controls.Count > 0) {
						SelectedIndices = new List<int>() { ItemCount - 1 };
					}
					return true;
				case Keys.Space:
					KeyOperation = true;
					if (keyData.HasFlag(Keys.Control)) {
						var item = FocuedItem;
						if (item != null) {
							// Going through Selected routes the toggle to OnItemSelected or
							// OnItemDeselected, so the change event fires.
							item.Selected = !item.Selected;
							item.Refresh();
							this.ScrollControlIntoView(item);
							previousItem = item;
						}
					} else if (keyData.HasFlag(Keys.Shift)) {
						var item = FocuedItem;
						if (item != null) {
							SelectFromPreviousItemTo(item);
						}
					}
					return true;
				case Keys.A:
					KeyOperation = true;
					// Only Ctrl+A alone selects every item; A with other modifiers or none falls
					// through to the base class.
					if (keyData == (Keys.Control | Keys.A)) {
						if (ItemCount > 0) {
							SelectedIndices = Enumerable.Range(0, ItemCount).ToList();
						}
						return true;
					}
					break;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnMouseWheel(MouseEventArgs e) {
			// Wheel scrolling counts as mouse use and hides the focus rectangle.
			KeyOperation = false;
			base.OnMouseWheel(e);
		}

		/// <summary>
		/// Must be set before AddItem, which reads its Scaling without a null check.
		/// </summary>
		public DpiAwareForm ParentForm { get; set; }

		/// <summary>
		/// Each item gets an absolute-height row of min(Measure(), MaxItemHeight), and RowCount is
		/// kept one above the item count.
		/// </summary>
		public void AddItem(TableTabItem item) {
			this.SuspendLayout();
			item.MouseDown += item_MouseDown;
			item.MouseDoubleClick += item_MouseDoubleClick;
			item.Margin = Graphic.ScaleBy(ParentForm.Scaling, ((ViewMode == TableViewMode.Bar) ? new Padding(2, 2, 2, 2) : new Padding(2, 0, 0, 1)));
			int index = Controls.Count;
			RowStyles.Insert(index, new RowStyle(SizeType.Absolute, Math.Min(item.Measure(), MaxItemHeight)));
			Controls.Add(item, 0, index);
			RowCount = Controls.Count + 1;
			this.ResumeLayout();
			// Rows are renumbered so each control's row equals its position in Controls, the index
			// every selection method relies on.
			for (int i = 0; i < Controls.Count; i++) {
				this.SetRow(Controls[i], i);
			}
			if (previousItem == null) {
				previousItem = item;
			}
		}

		/// <summary>
		/// Indices are read in Controls order; assigning replaces the whole selection rather than
		/// adding to it.
		/// </summary>
		public List<int> SelectedIndices {
			get => (
				from item in Controls.OfType<TableTabItem>()
				where item.Selected
				select item.Index
			).ToList();
			set => SelectItems(value);
		}

		/// <summary>
		/// Sets SelectedInternal directly, which does not call back into OnItemSelected. flag
		/// records whether any item changed state, and focus whether any given index matched an
		/// item; indices out of range are ignored.
		/// </summary>
		void SelectItems(IList<int> indices) {
			bool flag = false;
			bool focus = false;
			this.SuspendLayout();
			for (int i = 0; i < Controls.Count; i++) {
				TableTabItem item = (TableTabItem)Controls[i];
				if (indices.Contains(i)) {
					flag |= !item.Selected;
					focus = true;
					item.SelectedInternal = true;
					// Only a single selection takes keyboard focus, so range and select-all keep
					// focus where it was.
					if (indices.Count == 1) {
						item.Focus();
					}
				} else {
					flag |= item.Selected;
					// An item left unselected does not change the event action: it is Selected if
					// any index given was selected, otherwise Deselecting.
					item.SelectedInternal = false;
				}
			}
			this.ResumeLayout();
			this.Refresh();
			// No event when nothing changed: assigning {2} while only item 2 is selected raises
			// nothing, while going from {1,2} to {2} raises it with Selected.
			if (flag && SelectedItemChanged != null) {
				SelectedItemChanged(this, new QEventArgs(null, -1, false, focus ? TabControlAction.Selected : TabControlAction.Deselecting, false));
			}
		}

		/// <summary>
		/// Items not in this panel give -1 from IndexOf and are ignored.
		/// </summary>
		public void RefreshRow(TableTabItem item) {
			int index = Controls.IndexOf(item);
			if (-1 < index) {
				RowStyles[index].Height = Math.Min(item.Measure(), MaxItemHeight);
			}
		}

		/// <summary>
		/// Recomputes every row height and margin, used after a resize when measured text wraps
		/// differently.
		/// </summary>
		public void RefreshRows() {
			this.SuspendLayout();
			for (int i = 0; i < Controls.Count; i++) {
				var item = (TableTabItem)Controls[i];
				item.Margin = ((ViewMode == TableViewMode.Bar) ? new Padding(2, 2, 2, 2) : new Padding(2, 0, 0, 1));
				RowStyles[i].Height = Math.Min(item.Measure(), MaxItemHeight);
			}
			this.ResumeLayout();
		}

		public IList<TableTabItem> SelectedItems {
			get => (
				from tti in Controls.OfType<TableTabItem>()
				where tti.Selected
				select tti
			).ToList();
		}

		/// <summary>
		/// Casts each control, so the panel is expected to hold only TableTabItem.
		/// </summary>
		public IEnumerable<TableTabItem> Items {
			get {
				foreach (var control in this.Controls) {
					yield return (TableTabItem)control;
				}
			}
		}

		public int ItemCount => Controls.Count;

		public TableViewMode ViewMode { get; set; }

		float DefaultItemHeight => (ViewMode == TableViewMode.Bar) ? DEFAULT_BAR_HEIGHT : DEFAULT_LIST_HEIGHT;

		/// <summary>
		/// In List mode the cap equals the default list height, so list rows never exceed one line.
		/// </summary>
		float MaxItemHeight => (ViewMode == TableViewMode.Bar) ? MAX_BAR_HEIGHT : DEFAULT_LIST_HEIGHT;

		/// <summary>
		/// Null while focus is outside the items.
		/// </summary>
		TableTabItem FocuedItem => Items.FirstOrDefault(tti => tti.Focused);

		/// <summary>
		/// Selects the inclusive range between the anchor and tti: anchor 5 and tti 2 give 2, 3, 4,
		/// 5. Nothing happens without an anchor, on the anchor itself, or if the anchor has left
		/// the panel (Index -1).
		/// </summary>
		void SelectFromPreviousItemTo(TableTabItem tti) {
			if (previousItem != null && tti != previousItem) {
				int current = Math.Min(previousItem.Index, tti.Index);
				int last = Math.Max(previousItem.Index, tti.Index);
				if (-1 < current && current != last && last < ItemCount) {
					SelectedIndices = Enumerable.Range(current, last - current + 1).ToList();
					this.ScrollControlIntoView(tti);
				}
			}
		}

		void item_MouseDown(object sender, MouseEventArgs e) {
			var item = (TableTabItem)sender;
			// Ctrl-click toggles one item and moves the anchor; Shift-click extends from the
			// anchor; a plain click selects only this item.
			if (ModifierKeys.HasFlag(Keys.Control)) {
				item.Selected = !item.Selected;
				previousItem = item;
			} else if (ModifierKeys.HasFlag(Keys.Shift)) {
				SelectFromPreviousItemTo(item);
			} else {
				var index = Controls.IndexOf(item);
				if (index != -1) {
					SelectedIndices = new List<int>() { index };
					this.ScrollControlIntoView(item);
					previousItem = item;
				}
			}

			KeyOperation = false;
		}

		void item_MouseDoubleClick(object sender, MouseEventArgs e) {
			var item = (TableTabItem)sender;
			// Ctrl+double-click adds the item silently and passes a null tab so the handler acts
			// on the whole selection; otherwise the item's own tab is passed. Disabled items and
			// other buttons are ignored.
			if (!item.Disabled && e.Button == MouseButtons.Left && ItemActivated != null) {
				if (ModifierKeys.HasFlag(Keys.Control)) {
					item.SelectedInternal = true;
				}
				ItemActivated(
					this, 
					new QEventArgs(
						ModifierKeys.HasFlag(Keys.Control) ? null : item.Tab,
						-1,
						false,
						TabControlAction.Selecting,
						false));
			}
		}

		internal bool KeyOperation { get; set; }

		/// <summary>
		/// Adds the index to the current selection; an already selected item changes nothing. Focus
		/// is set here because SelectItems focuses only when a single index is given.
		/// </summary>
		internal void OnItemSelected(TableTabItem tableTabItem) {
			int index = tableTabItem.Index;
			if (index != -1) {
				var indices = SelectedIndices;
				if (!indices.Contains(index)) {
					indices.Add(index);
					SelectItems(indices);
					this.ScrollControlIntoView(tableTabItem);
					tableTabItem.Focus();
				}
			}
		}

		/// <summary>
		/// Removes the index and reapplies the rest; an item that was not selected changes nothing.
		/// </summary>
		internal void OnItemDeselected(TableTabItem tableTabItem) {
			int index = tableTabItem.Index;
			if (index != -1) {
				var indices = SelectedIndices;
				if (indices.Remove(index)) {
					SelectItems(indices);
					this.Refresh();
				}
			}
		}

		internal void OnWindowResized() {
			RefreshRows();
		}
	}
}
