/*
 * Wraps one Win32 list-view window, the folder view, and reads or changes its state by sending
 * LVM_ and HDM_ messages through PInvoke: view mode, styles, focus, hit tests, item rectangles,
 * column order and widths, sort arrows, scrolling, watermark and background colors. It also paints
 * custom colors during NM_CUSTOMDRAW. OnCustomDraw is the entry point: in Details view it handles
 * every draw stage itself, and in other views it passes the message to OnCustomDrawForViews. Each
 * PREPAINT stage stores a snapshot of the view in the *CustomDraw fields, and the later item,
 * subitem and postpaint stages of the same paint cycle read it, so those stages rely on that
 * order. Every message goes to Handle, which Initialize sets and Uninitialize resets to zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PritaNix.Interop;

namespace PritaNix {
	internal sealed class CompatibleView {
		/// <summary>
		/// Set by Initialize and cleared by Uninitialize; may be null. ExactView and
		/// CreateObjectForCustomDraw test it before use.
		/// </summary>
		private IShellBrowser shellBrowser;
		private const string DEBUGCATEGORY = "CompatibleView";

		/// <summary>
		/// Snapshot taken at the Details PREPAINT stage: the selected column index, the window
		/// width used to paint full rows, the hot item index and the horizontal scroll offset used
		/// to shift column positions.
		/// </summary>
		private int selectedColumnCustomDraw;
		private int widthViewCustomDraw;
		private int hotIndexCustomDraw;
		private int scrollWidthCustomDraw;
		/// <summary>
		/// Per-item view colors filled by ViewColorManager.TryGetColors at the item prepaint stage
		/// and reset to -1 at each PREPAINT, so a color from the previous paint cycle is not
		/// reused.
		/// </summary>
		private int colorForeCustomDraw;
		private int colorBackCustomDraw;
		/// <summary>
		/// Chosen at PREPAINT from the focused or unfocused Config colors, depending on whether the
		/// list view had keyboard focus at that moment.
		/// </summary>
		private int customBackColorDependOnFocus;
		private int customForeColorDependOnFocus;
		/// <summary>
		/// Copy of the ViewNoFullRowSelect setting, read once per paint cycle at PREPAINT.
		/// </summary>
		private bool fNoFullRowSelectCD;
		/// <summary>
		/// State of the item now being drawn, set at its item prepaint stage and read by its
		/// subitem stages and by the final postpaint stage.
		/// </summary>
		private bool fFocusAndSelected;
		private bool fCurrentItemSelected;
		private bool fCurrentItemFocused;
		private bool fCurrentItemHot;
		private bool fCurrentItemDropHilited;
		private bool fOriginalSelectionColors;
		/// <summary>
		/// Set when the focused item is drawn without full-row select, so that subitem
		/// notifications are requested. The subitem stage clears it at subitem 0; while it is still
		/// set, other subitems are left to default drawing.
		/// </summary>
		private bool fSubItemPrePaintRequired;
		/// <summary>
		/// Client rectangle of the selected column: left from the header item minus the scroll
		/// offset, width from the header, Y and height from item 0. Callers replace Y with each
		/// row's top before filling it.
		/// </summary>
		private Rectangle rctSelectedColumn;
		/// <summary>
		/// Where the postpaint stage draws the focus rectangle; Rectangle.Empty means none is
		/// drawn.
		/// </summary>
		private Rectangle rctFocusedItem;
		/// <summary>
		/// Header indices in display order, used to add up column widths from left to right when
		/// placing gridlines.
		/// </summary>
		private int[] columnOrder;
		/// <summary>
		/// Header format flags and widths, indexed by header item index and rebuilt at each Details
		/// PREPAINT.
		/// </summary>
		private List<int> columnFormatsCustomDraw;
		private List<int> columnWidthCustomDraw;
		/// <summary>
		/// Shell view mode captured at the non-Details PREPAINT; CurrentViewIsTileOrContent reads
		/// it.
		/// </summary>
		private FOLDERVIEWMODE currentViewCustomDraw;
		/// <summary>
		/// Both are set to the same incremented counter at each PREPAINT and compared at POSTPAINT
		/// before the focus rectangle is drawn.
		/// </summary>
		private ulong cookieCD;
		private ulong currentIDCD;

		/// <summary>
		/// Win32 COLORREF values used as focus backgrounds; FocusColor and FocusColorDetails choose
		/// among them.
		/// </summary>
		private const int COLOR_FOCUSANDSELECTED = 0xFFC79B; // int で書いたときの色
		private const int COLOR_FOCUSANDSELECTED_DETAILS = 0xFFE2CC; // int で書いたときの色
		private const int COLOR_FOCUSANDSELECTED_DESKTOP = 0xDD0000;
		private const int COLOR_FOCUSANDSELECTED_10 = 0xFFF2EB;// Win10
		/// <summary>
		/// Static, so it is computed once when the type is initialized; UpdateDesktopFocusedColor
		/// replaces it. It is -1 when a wallpaper is set.
		/// </summary>
		private static int COLOR_FOCUSANDSELECTED_DESKTOP_10 = MakeDesktopFocusedColor();

		/// <summary>
		/// Leaves Handle at IntPtr.Zero until Initialize is called.
		/// </summary>
		public CompatibleView() {
			
		}
		/// <summary>
		/// No shell browser is attached, so ExactView returns Icon and the custom draw stages find
		/// no folder view.
		/// </summary>
		public CompatibleView(IntPtr hwnd) {
			Initialize(hwnd, null);
		}

		/// <summary>
		/// Only stores the values; no message is sent, so it is safe to call before the window is
		/// shown.
		/// </summary>
		public void Initialize(IntPtr hwnd, IShellBrowser shellBrowser) {
			Handle = hwnd;
			this.shellBrowser = shellBrowser;
		}
		/// <summary>
		/// Afterwards every message is sent to a null window handle.
		/// </summary>
		public void Uninitialize() {
			Handle = IntPtr.Zero;
			shellBrowser = null;
		}

		/// <summary>
		/// Applies the dark theme once the window exists, because SetWindowTheme needs a real
		/// handle.
		/// </summary>
		public void OnViewCreated() {
			EnableDarkTheme();
		}

		/// <summary>
		/// Target window of every SendMessage and window call in this class.
		/// </summary>
		public IntPtr Handle { get; private set; }

		/// <summary>
		/// The list view's own mode from LVM_GETVIEW. It differs from the shell mode used by
		/// ExactView, for example Tile and Content come from the shell.
		/// </summary>
		public ListViewMode View {
			get {
				return (ListViewMode)(int)PInvoke.SendMessage(Handle, Msg.LVM_GETVIEW, IntPtr.Zero, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Maps the shell's FOLDERVIEWMODE to QFolderViewMode. FVM_ICON is split by image-list icon
		/// width: 256 or more is ExtraLargeIcon, 96 to 255 LargeIcon, 48 to 95 Icon, and anything
		/// smaller, or no image list, is SmallIcon. For example, width 32 gives SmallIcon. With no
		/// shell browser, or an unlisted mode, the result is Icon.
		/// </summary>
		public QFolderViewMode ExactView {
			get {
				if(shellBrowser != null) {
					IntPtr hIml;
					FOLDERVIEWMODE fvm = shellBrowser.GetCurrentViewMode();
					switch(fvm) {
						case FOLDERVIEWMODE.FVM_ICON:
							hIml = PInvoke.SendMessage(Handle, Msg.LVM_GETIMAGELIST, IntPtr.Zero, IntPtr.Zero);
							int x, y;
							if(hIml != IntPtr.Zero && PInvoke.ImageList_GetIconSize(hIml, out x, out y)) {
								if(x >= 256) {
									return QFolderViewMode.ExtraLargeIcon;
								}
								if(x >= 96) {
									return QFolderViewMode.LargeIcon;
								}
								if(x >= 48) {
									return QFolderViewMode.Icon;
								}
							}
							return QFolderViewMode.SmallIcon;
						case FOLDERVIEWMODE.FVM_SMALLICON:
							return QFolderViewMode.SmallIcon;
						case FOLDERVIEWMODE.FVM_LIST:
							return QFolderViewMode.List;
						case FOLDERVIEWMODE.FVM_DETAILS:
							return QFolderViewMode.Details;
						case FOLDERVIEWMODE.FVM_TILE:
							return QFolderViewMode.Tile;
						case FOLDERVIEWMODE.FVM_CONTENT:
							return QFolderViewMode.Content;
					}
				}
				return QFolderViewMode.Icon;
			}
		}

		/// <summary>
		/// The setter passes FULLROWSELECT as the mask in wParam, so only that one extended style
		/// bit changes and the other bits stay as they were.
		/// </summary>
		public bool FullRowSelect {
			get {
				return ((int)PInvoke.SendMessage(Handle, Msg.LVM_GETEXTENDEDLISTVIEWSTYLE, IntPtr.Zero, IntPtr.Zero) & (int)LVS_EX.FULLROWSELECT) != 0; // BitCheck Full Row Select Style
			}
			set {
				PInvoke.SendMessage(Handle, Msg.LVM_SETEXTENDEDLISTVIEWSTYLE, new IntPtr((int)LVS_EX.FULLROWSELECT), new IntPtr((value ? (int)LVS_EX.FULLROWSELECT : 0)));
			}
		}

		/// <summary>
		/// Screen coordinates from GetWindowRect. Width and Height below each make their own
		/// GetWindowRect call.
		/// </summary>
		public Rectangle Bounds {
			get {
				return PInvoke.GetWindowRect(Handle);
			}
		}

		public int Width {
			get {
				return PInvoke.GetWindowRect(Handle).Width;
			}
		}

		public int Height {
			get {
				return PInvoke.GetWindowRect(Handle).Height;
			}
		}

		/// <summary>
		/// True only when this exact window has keyboard focus. When a child, such as the label
		/// edit box, has focus, it is false.
		/// </summary>
		public bool Focused {
			get {
				return Handle != IntPtr.Zero && PInvoke.GetFocus() == Handle;
			}
		}

		/// <summary>
		/// The pointer-sized window long is cut down to int on read and widened again on write.
		/// </summary>
		public int Style {
			get {
				return (int)(long)PInvoke.GetWindowLongPtr(Handle, GWL.STYLE);
			}
			set {
				PInvoke.SetWindowLongPtr(Handle, GWL.STYLE, (IntPtr)value);
			}
		}

		public int ExStyle {
			get {
				return (int)(long)PInvoke.GetWindowLongPtr(Handle, GWL.EXSTYLE);
			}
			set {
				PInvoke.SetWindowLongPtr(Handle, GWL.EXSTYLE, (IntPtr)value);
			}
		}

		/// <summary>
		/// Handle of the in-place label editor, or zero when no label is being edited.
		/// </summary>
		public IntPtr EditControlWindow {
			get {
				return PInvoke.SendMessage(Handle, Msg.LVM_GETEDITCONTROL, IntPtr.Zero, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Starting at -1 searches from the first item; the result is -1 when nothing is selected.
		/// </summary>
		public int FirstSelectedIndex {
			get {
				return (int)PInvoke.SendMessage(Handle, Msg.LVM_GETNEXTITEM, new IntPtr(-1), new IntPtr((int)LVNI.SELECTED));
			}
		}

		public int ItemCount {
			get {
				return (int)PInvoke.SendMessage(Handle, Msg.LVM_GETITEMCOUNT, IntPtr.Zero, IntPtr.Zero);
			}
		}

		/// <summary>
		/// returns null when none attached.
		/// </summary>
		public IShellBrowser ShellBrowser {
			get {
				return shellBrowser;
			}
		}

		public bool IsDesktop { get; set; }

		/// <summary>
		/// The lParam carries client coordinates packed as in mouse messages. The result is the
		/// item index, or -1 when no item is hit.
		/// </summary>
		public int HitTest(IntPtr lParam) {
			LVHITTESTINFO htInfo = new LVHITTESTINFO {
				pt = {
					x = MCR.GET_X_LPARAM(lParam),
					y = MCR.GET_Y_LPARAM(lParam)
				}
			};
			return (int)PInvoke.SendMessage(Handle, Msg.LVM_HITTEST, IntPtr.Zero, ref htInfo);
		}
		/// <summary>
		/// Takes a screen point and maps it into client coordinates before LVM_HITTEST.
		/// </summary>
		public int HitTest(Point pnt) {
			PInvoke.MapWindowPoints(IntPtr.Zero, Handle, ref pnt, 1);
			LVHITTESTINFO htInfo = new LVHITTESTINFO {
				pt = { x = pnt.X, y = pnt.Y }
			};
			return (int)PInvoke.SendMessage(Handle, Msg.LVM_HITTEST, IntPtr.Zero, ref htInfo);
		}

		/// <summary>
		/// Returns the column (subitem) index that LVM_SUBITEMHITTEST writes back into the
		/// structure, not the item index.
		/// </summary>
		public int HitTestSubItem(Point pnt) {
			PInvoke.MapWindowPoints(IntPtr.Zero, Handle, ref pnt, 1);
			LVHITTESTINFO htInfo = new LVHITTESTINFO {
				pt = { x = pnt.X, y = pnt.Y }
			};
			PInvoke.SendMessage(Handle, Msg.LVM_SUBITEMHITTEST, IntPtr.Zero, ref htInfo);
			return htInfo.iSubItem;
		}

		/// <summary>
		/// LVM_GETITEMRECT and LVM_GETSUBITEMRECT read their input from the RECT itself: the
		/// portion code in left and the subitem in top. A failed call gives Rectangle.Empty.
		/// Otherwise the result is in screen coordinates unless fClientCoordinates is true.
		/// </summary>
		public Rectangle GetItemBounds(int iItem, int iSubItem = 0, ListViewItemPortion portion = ListViewItemPortion.Bounds,
			bool fClientCoordinates = false) {
			RECT rc = new RECT {
				left = (int)portion,
				top = iSubItem
			};
			// Subitem 0 uses LVM_GETITEMRECT, which honours the portion code for the whole item.
			if(iSubItem == 0) {
				if(IntPtr.Zero == PInvoke.SendMessage(Handle, Msg.LVM_GETITEMRECT, new IntPtr(iItem), ref rc)) {
					return Rectangle.Empty;
				}
			}
			//LVM_GETSUBITEMRECT = LVM_FIRST + 56
			//LVIR.BOUNDS = 0
			else if(IntPtr.Zero == PInvoke.SendMessage(Handle, Msg.LVM_GETSUBITEMRECT, new IntPtr(iItem), ref rc)) {
				return Rectangle.Empty;
			}
			if(!fClientCoordinates) {
				// Two points are mapped, the RECT's two corners, so the whole rectangle moves to
				// screen coordinates.
				PInvoke.MapWindowPoints(Handle, IntPtr.Zero, ref rc, 2);
			}
			return rc.ToRectangle();
		}

		/// <summary>
		/// Reads the header's column count, lets the list view fill a stack buffer of that size,
		/// and copies it into a managed array. It returns an empty array when there is no header or
		/// the request fails.
		/// </summary>
		public int[] GetColumnOrder() {
			IntPtr hdrWnd = PInvoke.SendMessage(Handle, Msg.LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
			if(hdrWnd != IntPtr.Zero) {
				int n = (int)PInvoke.SendMessage(hdrWnd, Msg.HDM_GETITEMCOUNT, IntPtr.Zero, IntPtr.Zero);
				unsafe {
					int* ordersPtr = stackalloc int[n];
					if(IntPtr.Zero != PInvoke.SendMessage(Handle, Msg.LVM_GETCOLUMNORDERARRAY, new IntPtr(n), new IntPtr(ordersPtr))) {
						int[] array = new int[n];
						for(int i = 0; i < n; i++) {
							array[i] = ordersPtr[i];
						}
						return array;
					}
				}
			}
			return new int[0];
		}

		/// <summary>
		/// Turns off redrawing, sends one line-scroll message per configured wheel line (wParam 1
		/// is line down or right, 0 is line up or left), then turns redrawing back on and
		/// invalidates once. If the wheel setting is zero or negative, no scroll message is sent.
		/// </summary>
		public bool Scroll(bool fForward, bool fVertical) {
			PInvoke.SendMessage(Handle, Msg.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
			for(int i = 0; i < SystemInformation.MouseWheelScrollLines; ++i) {
				PInvoke.SendMessage(Handle, fVertical ? Msg.WM_VSCROLL : Msg.WM_HSCROLL, fForward ? (IntPtr)1 : IntPtr.Zero, IntPtr.Zero);
			}
			PInvoke.SendMessage(Handle, Msg.WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
			PInvoke.InvalidateRect(Handle, IntPtr.Zero, true);
			SCROLLINFO sci = new SCROLLINFO {
				cbSize = Marshal.SizeOf(typeof(SCROLLINFO)),
				fMask = SIF.PAGE | SIF.POS | SIF.RANGE
			};
			// The result tells whether more scrolling is possible in that direction. For example,
			// with nPos 90, nPage 10 and nMax 100, forward gives 100 < 100, which is false.
			if(PInvoke.GetScrollInfo(Handle, fVertical ? (int)SB.VERT : (int)SB.HORZ, ref sci)) {
				if(fForward) {
					return sci.nPos + sci.nPage < sci.nMax;
				}
				return sci.nPos != 0;
			}
			return false;
		}

		/// <summary>
		/// Both indices are passed straight to LVM_REDRAWITEMS, which takes an inclusive range.
		/// </summary>
		public void RedrawItems(int iFrom, int iTo) {
			PInvoke.SendMessage(Handle, Msg.LVM_REDRAWITEMS, new IntPtr(iFrom), new IntPtr(iTo));
		}
		/// <summary>
		/// Acts only when the focused item is also selected. It first walks forward (flag 0 means
		/// any next item) to the first unselected item, then backward with LVNI.PREVIOUS, and moves
		/// focus there without changing the selection. If every item is selected, focus stays where
		/// it is.
		/// </summary>
		public void MoveFocusToNextItem() {
			int iItem = (int)PInvoke.SendMessage(Handle, Msg.LVM_GETNEXTITEM, new IntPtr(-1), new IntPtr((int)LVNI.FOCUSED));
			if(iItem != -1 && (int)PInvoke.SendMessage(Handle, Msg.LVM_GETITEMSTATE, new IntPtr(iItem), new IntPtr((int)LVIS.SELECTED)) != 0) {
				int iNext = iItem;
				while((iNext = (int)PInvoke.SendMessage(Handle, Msg.LVM_GETNEXTITEM, new IntPtr(iNext), IntPtr.Zero)) != -1) {
					if((int)PInvoke.SendMessage(Handle, Msg.LVM_GETITEMSTATE, new IntPtr(iNext), new IntPtr((int)LVIS.SELECTED)) == 0) {
						SetFocus(iNext);
						return;
					}
				}
				iNext = iItem;
				while((iNext = (int)PInvoke.SendMessage(Handle, Msg.LVM_GETNEXTITEM, new IntPtr(iNext), new IntPtr((int)LVNI.PREVIOUS)))
					!= -1) {
					if((int)PInvoke.SendMessage(Handle, Msg.LVM_GETITEMSTATE, new IntPtr(iNext), new IntPtr((int)LVIS.SELECTED)) == 0) {
						SetFocus(iNext);
						return;
					}
				}
			}
		}
		/// <summary>
		/// stateMask limits the change to the focus bit, so the item's selection state is not
		/// touched.
		/// </summary>
		private void SetFocus(int index) {
			LVITEM item = new LVITEM {
				mask = (int)LVIF.STATE,
				stateMask = LVIS.FOCUSED,
				state = LVIS.FOCUSED
			};
			PInvoke.SendMessage(Handle, Msg.LVM_SETITEMSTATE, (IntPtr)index, ref item);
		}

		/// <summary>
		/// Does nothing when the NoOriginalFocusRectangle setting is on. WM_CHANGEUISTATE can be
		/// skipped through the flag, but WM_UPDATEUISTATE is always sent so the control itself
		/// hides focus cues.
		/// </summary>
		public void HideFocus(bool fSendChangeUIState = true) {
			if(!Config.Bool(Scts.NoOriginalFocusRectangle)) {
				if(fSendChangeUIState) {
					PInvoke.SendMessage(Handle, Msg.WM_CHANGEUISTATE, (IntPtr)MCR.MAKELONG((int)UIS.UIS_SET, (int)UISF.UISF_HIDEFOCUS), IntPtr.Zero);
				}
				PInvoke.SendMessage(Handle, Msg.WM_UPDATEUISTATE, (IntPtr)MCR.MAKELONG((int)UIS.UIS_SET, (int)UISF.UISF_HIDEFOCUS), IntPtr.Zero);
			}
		}

		/// <summary>
		/// 指定されたキーのためのアイテムのインデックスを返す。
		/// 該当が無い場合は -1 を返す。
		/// </summary>
		public int GetNextItemByKey(Keys key) {
			// Back and next keys are swapped in right-to-left layout, so "back" is always the key
			// that points toward earlier items.
			Keys dirBack = (Keys)(QEnvironment.RightToLeft ? Keys.Right : Keys.Left);
			Keys dirNext = (Keys)(QEnvironment.RightToLeft ? Keys.Left : Keys.Right);
			int focused = (int)PInvoke.SendMessage(Handle, Msg.LVM_GETNEXTITEM, new IntPtr(-1), new IntPtr((int)LVNI.FOCUSED));
			int itemCount = ItemCount;
			// Needs a focused item and at least two items; with zero or one item every key gives
			// -1.
			if(focused != -1 && itemCount > 1) {
				var viewType = View;
				// Wrap-around at the ends: from item 0, Up (or back outside List view) goes to the
				// last item; from the last item, Down or next goes to 0. For example, with 10
				// items and focus on 0, Up returns 9.
				if(focused == 0) { // First Item
					if(key == Keys.Up || (key == dirBack && viewType != ListViewMode.List)) {
						return itemCount - 1;
					}
				}
				else if(focused == itemCount - 1) { // Last Item
					if(key == Keys.Down || (key == dirNext && viewType != ListViewMode.List)) {
						return 0;
					}
				}
				// In List view, Up and Down return -1 so the control keeps its own handling; left
				// and right fall through to the grid logic. Details view always returns -1.
				switch(viewType) {
					case ListViewMode.List:
						if(key == Keys.Up || key == Keys.Down) {
							return -1;
						}
						goto default;
					case ListViewMode.Details:
					return -1; // Details は列移動がない。
					case ListViewMode.Icon:
					case ListViewMode.Tile:
					default:
						// When the control finds no neighbour in that direction, or returns the
						// same item, the move wraps to the end of the adjacent row through
						// GetLastItemInGrid.
						if(key == dirBack) {
							int index = (int)PInvoke.SendMessage(Handle, Msg.LVM_GETNEXTITEM, new IntPtr(focused), new IntPtr((int)LVNI.TOLEFT));
							if(index == -1 || index == focused) {
								return GetLastItemInGrid(focused, key);
							}
							return index;
						}
						if(key == dirNext) {
							int index = (int)PInvoke.SendMessage(Handle, Msg.LVM_GETNEXTITEM, new IntPtr(focused), new IntPtr((int)LVNI.TORIGHT));
							if(index == -1 || index == focused) {
								return GetLastItemInGrid(focused, key);
							}
							return index;
						}
						if(key == Keys.Up) {
							return (int)PInvoke.SendMessage(Handle, Msg.LVM_GETNEXTITEM, new IntPtr(focused), new IntPtr((int)LVNI.ABOVE));
						}
						if(key == Keys.Down) {
							return (int)PInvoke.SendMessage(Handle, Msg.LVM_GETNEXTITEM, new IntPtr(focused), new IntPtr((int)LVNI.BELOW));
						}
						break;
				}
			}
			return -1;
		}

		/// <summary>
		/// 現在地 focused のアイテムから key の示す左右方向へ進んだ行の一番端のアイテムのインデックスを返す。
		/// </summary>
		private int GetLastItemInGrid(int focused, Keys key) {
			// Reads every item's position and groups items by y, treating equal y as one row.
			// GroupBy keeps the rows in order of first item index, so "first" and "last" below
			// follow index order.
			POINT pntFocus;
			POINT pnt = new POINT();
			List<KeyValuePair<int, POINT>> dic = new List<KeyValuePair<int, POINT>>();
			pntFocus = new POINT();
			for(int i = 0; i < ItemCount; i++) {
				PInvoke.SendMessage(Handle, Msg.LVM_GETITEMPOSITION, new IntPtr(i), ref pnt);
				dic.Add(new KeyValuePair<int, POINT>(i, pnt));
				if(i == focused) {
					pntFocus = pnt;
				}
			}
			// アイテムの(x, y)座標を、yが等しいものごとにグループ分け IGrouping<int, KeyValuePair<int, Point>>
			// yには行の最上部にくる値が入っているものとみなす。(y が grp.Key に入る)
			bool fHead = QEnvironment.RightToLeft ? key == Keys.Left : key == Keys.Right;
			var grouped = dic.GroupBy(kv => kv.Value.y);
			// For the back key it takes the last row whose top is above the focused item (or the
			// last row overall when none is above) and returns the highest index in that row. For
			// example, with rows y=0 holding items 0-3 and y=100 holding items 4-7, Left from item
			// 4 returns 3.
			if(!fHead) {
				// Focusedアイテムより上にあり、アイテムの最上部が Focused より小さいグループ
				var grp = grouped.LastOrDefault(ig => ig.Key < pntFocus.y) ?? grouped.Last(); // 上記条件に一致するもののうち最後のもの
				return grp.Max(kv => kv.Key); // グループの中で最もインデックスが大きいアイテムのインデックスを返す
			}
			else { // fHead
				// For the next key it takes the first row below the focused item and returns its
				// lowest index, so Right from item 3 in the same layout returns 4. When no row is
				// below, it wraps to 0.
				var grp = grouped.FirstOrDefault(ig => ig.Key > pntFocus.y);
				if(grp == null) {
					return 0;
				}
				return grp.Min(kv => kv.Key);
			}
		}

		public bool IsItemSelected(int index) {
			// LVM_GETITEMSTATE returns only the masked bits, so a selected item yields exactly the
			// LVIS_SELECTED value, 2.
			return 2 == (int)PInvoke.SendMessage(Handle, Msg.LVM_GETITEMSTATE, new IntPtr(index), new IntPtr((int)LVIS.SELECTED));
		}

		/// <summary>
		/// Gets IVisualProperties from the list view through LVM_QUERYINTERFACE, passing stack
		/// pointers to the GUID and to the out pointer. It sets the background and sort-column
		/// colors only when each one passes IsValidColor. When no interface comes back, nothing is
		/// changed.
		/// </summary>
		public void SetBackColor(int colorBack, int colorSortColumn) {
			unsafe {
				IntPtr* pUnknown = stackalloc IntPtr[1] { IntPtr.Zero };
				Guid* pGuid = stackalloc Guid[1] { COMGUIDS.IID_IVisualProperties };
				PInvoke.SendMessage(Handle, Msg.LVM_QUERYINTERFACE, (IntPtr)pGuid, (IntPtr)pUnknown);
				IntPtr pVisualProperties = *pUnknown;
				if(pVisualProperties != IntPtr.Zero) {
					try {
						if(Marshal.GetObjectForIUnknown(pVisualProperties) is IVisualProperties visualProp) {
							try {
								if(ViewColorManager.IsValidColor(colorBack)) {
									visualProp.SetColor(VPCOLORFLAGS.VPCF_BACKGROUND, colorBack);
								}
								if(ViewColorManager.IsValidColor(colorSortColumn)) {
									visualProp.SetColor(VPCOLORFLAGS.VPCF_SORTCOLUMN, colorSortColumn);
								}
								return;
							}
							finally {
								Marshal.ReleaseComObject(visualProp);
							}
						}
					}
					finally {
						// The raw pointer holds its own reference from the query, apart from the
						// runtime wrapper, so both are released.
						Marshal.Release(pVisualProperties);
					}
				} // COMポインタなしで終了
			}
		}

		/// <summary>
		/// Invalidates the whole client area and erases the background; RedrawWindow below repaints
		/// at once and includes the frame.
		/// </summary>
		public void Invalidate() {
			PInvoke.InvalidateRect(Handle, IntPtr.Zero, true);
		}
		public void RedrawWindow() {
			PInvoke.RedrawWindow(Handle, IntPtr.Zero, IntPtr.Zero, RDW.INVALIDATE | RDW.UPDATENOW | RDW.FRAME);
		}

		/// <summary>
		/// Creates an alpha-blended watermark from the bitmap, with transparent pixels turned
		/// black. The GDI handle is deleted only when LVM_SETBKIMAGE returns zero; on success it is
		/// left to the list view. A null bitmap clears the watermark.
		/// </summary>
		public void SetWaterMarkImage(Bitmap bmp) {
			if(bmp != null) {
				unsafe {
					LVBKIMAGE triple = new LVBKIMAGE {
						ulFlags = (int)(LVBKIF.TYPE_WATERMARK | LVBKIF.FLAG_ALPHABLEND),
						hbm = bmp.GetHbitmap(Color.Black)
					};
					if(IntPtr.Zero == PInvoke.SendMessage(Handle, Msg.LVM_SETBKIMAGE, IntPtr.Zero, ref triple)
					&& triple.hbm != IntPtr.Zero) {
						PInvoke.DeleteObject(triple.hbm);
					}
				}
			}
			else {
				unsafe {
					LVBKIMAGE clear = new LVBKIMAGE {
						ulFlags = (int)LVBKIF.TYPE_WATERMARK
					};
					PInvoke.SendMessage(Handle, Msg.LVM_SETBKIMAGE, IntPtr.Zero, ref clear);
				}
			}
		}

		/// <summary>
		/// Acts only in List view. When the fixed column width setting is on, fRefresh first asks
		/// the shell folder view to bring item 0 into view. The width is then set to width+1 and
		/// back whenever it already has the target value, so the second LVM_SETCOLUMNWIDTH is
		/// always a real change; for example 200 becomes 201 and then 200.
		/// </summary>
		public void RefreshColumnWidth(bool fRefresh) {
			//ALLVIEW is Vista and up, SHOWALLOBJECTS is <=XP
			if(ListViewMode.List == View) {
				if(Config.Bool(Scts.ViewFixWidthListColumn)) {
					if(fRefresh) {
						IShellView pSV = null;
						try {
							if(shellBrowser.QueryActiveShellView(out pSV) == NativeMethods.S_OK) {
								if(pSV is IFolderView pFV) {
									pFV.ItemCount(SVGIO.ALLVIEW, out int count);
									if(count > 0) {
										pFV.SelectItem(0, SVSIF.ENSUREVISIBLE);
									}
								}
							}
						}
						finally {
							if(pSV != null) {
								Marshal.ReleaseComObject(pSV);
							}
						}
					}
					if(Config.ViewColumnWidthList == (int)PInvoke.SendMessage(Handle, Msg.LVM_GETCOLUMNWIDTH, IntPtr.Zero, IntPtr.Zero)) {
						PInvoke.SendMessage(Handle, Msg.LVM_SETCOLUMNWIDTH, IntPtr.Zero, new IntPtr(Config.ViewColumnWidthList + 1));
					}
					PInvoke.SendMessage(Handle, Msg.LVM_SETCOLUMNWIDTH, IntPtr.Zero, new IntPtr(Config.ViewColumnWidthList));
				}
				else {
					// このサイズは、アイテムに対しての自動調整になるが、
					// ユーザが列サイズを変更するとその値が保存される。
					int natural = (int)PInvoke.SendMessage(Handle, Msg.LVM_GETCOLUMNWIDTH, IntPtr.Zero, IntPtr.Zero);
					PInvoke.SendMessage(Handle, Msg.LVM_SETCOLUMNWIDTH, IntPtr.Zero, new IntPtr(natural + 1));
					PInvoke.SendMessage(Handle, Msg.LVM_SETCOLUMNWIDTH, IntPtr.Zero, new IntPtr(natural));
				}
			}
		}

		public int SelectedColumn {
			get {
				return (int)PInvoke.SendMessage(Handle, Msg.LVM_GETSELECTEDCOLUMN, IntPtr.Zero, IntPtr.Zero);
			}
			set {
				PInvoke.SendMessage(Handle, Msg.LVM_SETSELECTEDCOLUMN, new IntPtr(value), IntPtr.Zero);
			}
		}

		/// <summary>
		/// mask 4 is HDI_FORMAT. On the given column, Ascending sets HDF_SORTUP (0x400) and clears
		/// HDF_SORTDOWN (0x200), and Descending does the opposite. Every other column, and every
		/// column when order is None, has both bits cleared. The same HDITEM is reused because each
		/// HDM_GETITEM refreshes fmt before it is changed.
		/// </summary>
		public void SetSortIcon(int columnIndex, SortOrder order) {
			IntPtr hdrWnd = PInvoke.SendMessage(Handle, Msg.LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
			int n = (int)PInvoke.SendMessage(hdrWnd, Msg.HDM_GETITEMCOUNT, IntPtr.Zero, IntPtr.Zero);
			HDITEM col = new HDITEM {
				mask = 4
			};
			for(int i = 0; i < n; i++) {
				PInvoke.SendMessage(hdrWnd, Msg.HDM_GETITEM, new IntPtr(i), ref col);
				if((order != SortOrder.None) && (i == columnIndex)) {
					if(order == SortOrder.Ascending) {
						col.fmt &= ~0x200;
						col.fmt |= 0x400;
					}
					else if(order == SortOrder.Descending) {
						col.fmt &= ~0x400;
						col.fmt |= 0x200;
					}
				}
				else {
					col.fmt &= ~0x600;
				}
				PInvoke.SendMessage(hdrWnd, Msg.HDM_SETITEM, new IntPtr(i), ref col);
			}
		}

		/// <summary>
		/// ヘッダーの全列の幅の合計(最後の列の右端の位置)を返す
		/// </summary>
		public static int GetLastColumnFarPos(IntPtr hwndHeader) {
			// mask 1 is HDI_WIDTH. The widths are added in header index order; the total does not
			// depend on display order. For example, widths 100, 80 and 60 give 240.
			if(hwndHeader != IntPtr.Zero) {
				HDITEM item = new HDITEM {
					mask = 1
				};
				int last = 0;
				int itemCount = (int)PInvoke.SendMessage(hwndHeader, Msg.HDM_GETITEMCOUNT, IntPtr.Zero, IntPtr.Zero);
				for(int i = 0; i < itemCount; i++) {
					PInvoke.SendMessage(hwndHeader, Msg.HDM_GETITEM, new IntPtr(i), ref item);
					last += item.cxy;
				}
				return last;
			}
			return -1; // ヘッダーが見つからない場合
		}

		/// <summary>
		/// In Details view it returns the LVM_GETORIGIN y, which can be negative. List view reads
		/// the horizontal scroll bar position and other views the vertical one. It returns 0 when
		/// GetScrollInfo fails.
		/// </summary>
		public int ScrollPosition {
			get {
				var viewType = View;
				if(viewType == ListViewMode.Details) {
					// SB_HORZ ではなく LVM_GETORIGIN を使わないと負の値が取れない
					PInvoke.SendMessage(Handle, Msg.LVM_GETORIGIN, IntPtr.Zero, out POINT pnt);
					return pnt.y;
				}
				SCROLLINFO si = new SCROLLINFO {
					cbSize = Marshal.SizeOf(typeof(SCROLLINFO)),
					fMask = SIF.POS
				};
				if(PInvoke.GetScrollInfo(Handle, viewType == ListViewMode.List ? (int)SB.HORZ : (int)SB.VERT, ref si)) {
					return si.nPos;
				}
				return 0;
			}
		}

		/// <summary>
		/// Position divided by the scrollable span (max - min - page + 1). For example, min 0, max
		/// 999, page 100 and pos 450 give 450 / 900 = 0.5. It returns 0 when the span is zero or
		/// the call fails.
		/// </summary>
		public double ScrollRatio {
			get {
				SCROLLINFO si = new SCROLLINFO {
					cbSize = Marshal.SizeOf(typeof(SCROLLINFO)),
					fMask = SIF.PAGE | SIF.POS | SIF.RANGE
				};
				if(PInvoke.GetScrollInfo(Handle, View == ListViewMode.List ? (int)SB.HORZ : (int)SB.VERT, ref si)) {
					int scrollable = si.nMax - si.nMin - (int)si.nPage + 1;
					if(scrollable != 0) {
						return (double)si.nPos / scrollable;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Handles NM_CUSTOMDRAW, whose LParam points to an NMLVCUSTOMDRAW. It returns false only
		/// from the Details item stage when no custom color applies; every other path returns true,
		/// sometimes leaving msg.Result as it was.
		/// </summary>
		public bool OnCustomDraw(ref Message msg, DefWndProc defWndProc) {
			if(View == ListViewMode.Details) {
				unsafe {
					NMLVCUSTOMDRAW* lplvcd = (NMLVCUSTOMDRAW*)(void*)msg.LParam;
					int iItemIndex = (int)lplvcd->nmcd.dwItemSpec;
					IntPtr hDC = lplvcd->nmcd.hdc;
					// When this is set, the Details code paints the focused, selected item's
					// background itself with FocusColorDetails.
					bool fVS = QEnvironment.IsWindows7;
					int colorFAS = -1;

					switch(lplvcd->nmcd.dwDrawStage) {
						case (int)CDDS.PREPAINT:
						// A new paint cycle starts here, so both counters are moved to the same
						// new value.
						currentIDCD = cookieCD = ++currentIDCD;
						selectedColumnCustomDraw = SelectedColumn;
						widthViewCustomDraw = PInvoke.GetWindowRect(Handle).Width;
						hotIndexCustomDraw = (int)PInvoke.SendMessage(Handle, Msg.LVM_GETHOTITEM, IntPtr.Zero, IntPtr.Zero);
						// Bar 0 is SB_HORZ, so this is the horizontal pixel offset that shifts
						// column edges and the selected column to the left.
						scrollWidthCustomDraw = PInvoke.GetScrollPos(Handle, 0);
						columnOrder = GetColumnOrder();
						colorBackCustomDraw = -1;
						colorForeCustomDraw = -1;
						// Focus is checked once per cycle, so all rows in this paint use the same
						// focused or unfocused Config colors.
						bool f = Focused;
						customBackColorDependOnFocus = f ? Config.ListViewFocusedBackColor : Config.ListViewBackColor;
						customForeColorDependOnFocus = f ? Config.ListViewFocusedForeColor : Config.ListViewForeColor;
						fNoFullRowSelectCD = Config.Bool(Scts.ViewNoFullRowSelect);
						rctFocusedItem = Rectangle.Empty;
						columnFormatsCustomDraw = new List<int>();
						columnWidthCustomDraw = new List<int>();
						IntPtr hHeader = PInvoke.SendMessage(Handle, Msg.LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);

						// Columns are stored by header index; columnOrder later maps display
						// position to these entries.
						if(hHeader != IntPtr.Zero) {
							HDITEM hdi = new HDITEM { mask = (int)(HDI.FORMAT | HDI.WIDTH) };
							int c = (int)PInvoke.SendMessage(hHeader, Msg.HDM_GETITEMCOUNT, IntPtr.Zero, IntPtr.Zero);
							for(int i = 0; i < c; i++) {
								PInvoke.SendMessage(hHeader, Msg.HDM_GETITEM, new IntPtr(i), ref hdi);
								columnFormatsCustomDraw.Add(hdi.fmt);
								columnWidthCustomDraw.Add(hdi.cxy);
							}

							//selected column width
							RECT rcSubItem;
							unsafe {
								// Header rectangle of the selected column, which becomes the
								// sort-column band that is painted under each row.
								PInvoke.SendMessage(hHeader, Msg.HDM_GETITEMRECT, (IntPtr)selectedColumnCustomDraw, (IntPtr)(&rcSubItem));
							}
							// Item 0 supplies the row height for the band. Each row later takes
							// only the height from it and uses its own top.
							Rectangle rcItem0 = GetItemBounds(0, 0, ListViewItemPortion.Bounds, true);
							rctSelectedColumn = new Rectangle(rcSubItem.left - scrollWidthCustomDraw, rcItem0.Y, rcSubItem.Width, rcItem0.Height);
						}

						// Asks the control to send item-level notifications and a final postpaint,
						// which draws the focus rectangle.
						msg.Result = (IntPtr)(NativeMethods.CDRF_NOTIFYITEMDRAW | NativeMethods.CDRF_NOTIFYPOSTPAINT);
						break;

						case (int)CDDS.ITEMPREPAINT:
						{
							IFolderView pFV = null;
							try {
								// Any nonzero masked state counts as selected here.
								fCurrentItemSelected = IntPtr.Zero != PInvoke.SendMessage(Handle, Msg.LVM_GETITEMSTATE, new IntPtr(iItemIndex), new IntPtr((int)LVIS.SELECTED));
								fCurrentItemHot = iItemIndex == hotIndexCustomDraw;
								fCurrentItemFocused = ((lplvcd->nmcd.uItemState & CDIS.FOCUS) != 0);
								fCurrentItemDropHilited = ((lplvcd->nmcd.uItemState & CDIS.DROPHILITED) != 0);
								// Night mode only: the selection, drop and hot backgrounds are
								// painted by this code instead of the theme.
								fOriginalSelectionColors = UseOriginalSelectionColor && (fCurrentItemSelected || fCurrentItemDropHilited || fCurrentItemHot);
								bool fDrawItemBg = false;
								Rectangle rcItemSel = Rectangle.Empty;
								Rectangle rcItemBounds = lplvcd->nmcd.rc.ToRectangle();
								// For the focused item, the focus rectangle is cleared when the
								// item is also selected and fVS is set. The full-row background is
								// drawn only with full-row select, and subitem notifications are
								// needed when full-row select is off.
								if(fCurrentItemFocused) {
									rctFocusedItem = (fCurrentItemSelected && fVS) ? Rectangle.Empty : rcItemBounds;
									fFocusAndSelected = fCurrentItemSelected;
									fSubItemPrePaintRequired = fNoFullRowSelectCD;
									fDrawItemBg = (fCurrentItemSelected && !fNoFullRowSelectCD);
								}
								else {
									fSubItemPrePaintRequired = false;
									fFocusAndSelected = false;
								}
								if(fVS) {
									// With full-row select the whole row gets the focus color, and
									// the sort-column band is blended with it when a sort-column
									// color is configured.
									if(fDrawItemBg) {
										var clr = FocusColorDetails;
										CompatibleViewDrawHelper.DrawItemBackground(hDC, rcItemBounds, clr);
										if(selectedColumnCustomDraw != -1 && ViewColorManager.IsSortColumnColorSet) {
											Rectangle rc = new Rectangle(rctSelectedColumn.X, lplvcd->nmcd.rc.top, rctSelectedColumn.Width, rctSelectedColumn.Height);
											var colorBg = MakeFocusAndSelectedBackColor(Config.ListViewSortColumnColor, clr);
											CompatibleViewDrawHelper.DrawItemBackground(hDC, rc, colorBg);
										}
									}
									else if(fFocusAndSelected) {
										// Without full-row select only the label's selection
										// bounds are filled, shrunk by 3 pixels on the far side,
										// and blended with the sort-column color when column 0 is
										// the sorted one.
										rcItemSel = GetItemBounds(iItemIndex, 0, ListViewItemPortion.SelectBounds, true);
										DrawingUtil.ShrinkFar(ref rcItemSel, 3, QEnvironment.RightToLeft);
										var colorBg = selectedColumnCustomDraw == 0 && ViewColorManager.IsSortColumnColorSet ?
											MakeFocusAndSelectedBackColor(Config.ListViewSortColumnColor, FocusColorDetails)
											: FocusColorDetails;
										CompatibleViewDrawHelper.DrawItemBackground(hDC, rcItemSel, colorBg);
									}
								}
								// colorFAS stays -1 unless night-mode selection colors apply with
								// full-row select, so later blends leave the base color unchanged.
								if(fOriginalSelectionColors && !fNoFullRowSelectCD) {
									colorFAS = MakeOriginalSelectionColors();
								}

								// The folder view is needed to look up per-item view colors; it is
								// released in the finally block on every exit path.
								pFV = CreateObjectForCustomDraw();
								// 注意: ビューカラー(フォアグラウンド)は WM_PAINT のあとここに来る
								if(ViewColorManager.Enabled && ViewColorManager.TryGetColors(pFV, IsDesktop, iItemIndex, FOLDERVIEWMODE.FVM_DETAILS, out colorForeCustomDraw, out colorBackCustomDraw)
									&& ViewColorManager.IsValidColor(colorBackCustomDraw)) { // アイテムの背景色
									defWndProc.Invoke(ref msg);
									Rectangle rcFullRowBack = lplvcd->nmcd.rc.ToRectangle();
									rcFullRowBack.Width = widthViewCustomDraw;
									rcFullRowBack.X = 0;
									CompatibleViewDrawHelper.DrawItemBackground(hDC, rcFullRowBack, MakeFocusAndSelectedBackColor(colorBackCustomDraw, colorFAS));

									if(fVS) {
										if(fDrawItemBg) {
											CompatibleViewDrawHelper.DrawItemBackground(hDC, rcItemBounds, MakeFocusAndSelectedBackColor(colorBackCustomDraw, FocusColorDetails));
										}
										else if(fFocusAndSelected) {
											CompatibleViewDrawHelper.DrawItemBackground(hDC, rcItemSel, MakeFocusAndSelectedBackColor(colorBackCustomDraw, FocusColorDetails));
										}
									}

									// The sort-column band is painted over the view color only
									// when one of the two options asks for it. The blend option
									// mixes the two colors with BlendCMY; otherwise the plain
									// sort-column color is used.
									if(selectedColumnCustomDraw != -1 && ViewColorManager.IsSortColumnColorSet) {
										if(Config.Bool(Scts.ViewSelClmnClrOverExtClrs) || Config.Bool(Scts.ViewSelClmnClrBlendExtClrs)) {
											int colorBg = Config.Bool(Scts.ViewSelClmnClrBlendExtClrs) ? Graphic.BlendCMY(Config.ListViewSortColumnColor, colorBackCustomDraw) : Config.ListViewSortColumnColor;
											colorBg = MakeFocusAndSelectedBackColor(colorBg, colorFAS);
											if(fVS && fDrawItemBg) {
												colorBg = MakeFocusAndSelectedBackColor(colorBg, FocusColorDetails);
											}
											Rectangle rc = new Rectangle(rctSelectedColumn.X, lplvcd->nmcd.rc.top, rctSelectedColumn.Width, rctSelectedColumn.Height);
											CompatibleViewDrawHelper.DrawItemBackground(hDC, rc, colorBg);
											if(fVS && selectedColumnCustomDraw == 0 && fFocusAndSelected && fNoFullRowSelectCD) {
												CompatibleViewDrawHelper.DrawItemBackground(hDC, rcItemSel, MakeFocusAndSelectedBackColor(colorBg, FocusColorDetails));
											}
										}
									}

									// Each gridline sits one pixel left of a column's right edge.
									// Edges are found by adding widths in display order from minus
									// the scroll offset; for example, offset 0 and widths 200 and
									// 100 give lines at x = 199 and x = 299.
									Color colorGridline = QEnvironment.InNightMode ? ShellColors.Border : CompatibleViewDrawHelper.GridLineColor;
									if(QEnvironment.RightToLeft) {
										int xReverse = -scrollWidthCustomDraw;
										for(int i = 0; i < columnOrder.Length; i++) {
											xReverse += columnWidthCustomDraw[columnOrder[i]];
											Graphic.DrawLineRTL(hDC, Graphic.Blend(ColorTranslator.FromWin32(colorBackCustomDraw), colorGridline),
												new Point(xReverse - 1, lplvcd->nmcd.rc.top),
												new Point(xReverse - 1, lplvcd->nmcd.rc.bottom - 1));
										}
									}
									else {
										using(Graphics g = Graphics.FromHdc(hDC))
										using(Pen gridPen = new Pen(colorGridline)) {
											int x = -scrollWidthCustomDraw;
											for(int i = 0; i < columnOrder.Length; i++) {
												x += columnWidthCustomDraw[columnOrder[i]];
												g.DrawLine(gridPen, x - 1, lplvcd->nmcd.rc.top, x - 1, lplvcd->nmcd.rc.bottom - 1);
											}
										}
									}
									// Subitem notifications follow so that text colors can be set
									// per column. The flag is cleared because the background has
									// already been handled.
									msg.Result = (IntPtr)NativeMethods.CDRF_NOTIFYSUBITEMDRAW;
									fSubItemPrePaintRequired = false;
									return true;
								}
								// A folder background color is configured, so all coloring moves
								// to the subitem stages.
								if(ViewColorManager.IsBackColorSet) {
									defWndProc.Invoke(ref msg);
									msg.Result = (IntPtr)NativeMethods.CDRF_NOTIFYSUBITEMDRAW;
									fSubItemPrePaintRequired = false;
									return true;
								}

								// Only a foreground view color: the text color is set here.
								// Night-mode selection rows also get their full-row background
								// painted after default processing.
								if(ViewColorManager.IsValidColor(colorForeCustomDraw)) {
									lplvcd->clrText = colorForeCustomDraw;

									if(colorFAS != -1) {
										defWndProc.Invoke(ref msg);
										Rectangle rcFullRowBack = lplvcd->nmcd.rc.ToRectangle();
										rcFullRowBack.Width = widthViewCustomDraw;
										rcFullRowBack.X = 0;
										CompatibleViewDrawHelper.DrawItemBackground(hDC, rcFullRowBack, colorFAS);

										msg.Result = (IntPtr)(NativeMethods.CDRF_NOTIFYSUBITEMDRAW | NativeMethods.CDRF_NEWFONT);
									}
									else if(fSubItemPrePaintRequired) {
										msg.Result = (IntPtr)(NativeMethods.CDRF_NOTIFYSUBITEMDRAW | NativeMethods.CDRF_NEWFONT);
									}
									else {
										msg.Result = (IntPtr)NativeMethods.CDRF_NEWFONT;
									}
									return true;
								}
								// ビューカラーを取れなかった時のフォアグラウンド。
								if(ViewColorManager.IsValidColor(customForeColorDependOnFocus)) {
									lplvcd->clrText = customForeColorDependOnFocus;
									if(fSubItemPrePaintRequired) {
										msg.Result = (IntPtr)(NativeMethods.CDRF_NOTIFYSUBITEMDRAW | NativeMethods.CDRF_NEWFONT);
									}
									else {
										msg.Result = (IntPtr)NativeMethods.CDRF_NEWFONT;
									}
									return true;
								}

								if(fSubItemPrePaintRequired) {
									msg.Result = (IntPtr)NativeMethods.CDRF_NOTIFYSUBITEMDRAW;
									return true;
								}
								// Night-mode selection colors without any custom text color: the
								// row background is painted here when a color was computed, and
								// subitems are still requested.
								if(fOriginalSelectionColors) {
									if(colorFAS != -1) {
										defWndProc.Invoke(ref msg);
										Rectangle rcFullRowBack = lplvcd->nmcd.rc.ToRectangle();
										rcFullRowBack.Width = widthViewCustomDraw;
										rcFullRowBack.X = 0;
										CompatibleViewDrawHelper.DrawItemBackground(hDC, rcFullRowBack, colorFAS);
									}
									msg.Result = (IntPtr)NativeMethods.CDRF_NOTIFYSUBITEMDRAW;
									return true;
								}
								msg.Result = (IntPtr)NativeMethods.CDRF_DODEFAULT;
								return false;
							}
							finally {
								if(pFV != null) {
									Marshal.ReleaseComObject(pFV);
								}
							}
						}
						// Subitem prepaint in Details view. At subitem 0 the focus rectangle is
						// recomputed for rows without full-row select, with 16 pixels, scaled by
						// window scaling, cut off its left side.
						case (int)CDDS.SUBITEM | (int)CDDS.ITEMPREPAINT:
						{
							if(lplvcd->iSubItem == 0) {
								fSubItemPrePaintRequired = false;
								if(fNoFullRowSelectCD && fCurrentItemFocused) {
									rctFocusedItem = (fCurrentItemSelected && fVS) ? Rectangle.Empty : lplvcd->nmcd.rc.ToRectangle();
									DrawingUtil.ShrinkLeft(ref rctFocusedItem, Graphic.ScaleBy(ExplorerManager.WindowScaling, 16));
								}
							}
							else if(fSubItemPrePaintRequired) {
								break;
							}
							// 全行選択ではないけど行選択の場合
							if((fCurrentItemHot || fCurrentItemDropHilited || fCurrentItemSelected) && (!fNoFullRowSelectCD || lplvcd->iSubItem == 0)) {
								// Night-mode selection backgrounds are painted by the subitem
								// postpaint stage, so only that notification is requested.
								if(fOriginalSelectionColors) {
									msg.Result = (IntPtr)NativeMethods.CDRF_NOTIFYPOSTPAINT;
								}
								// 暗号/圧縮ファイルを別の色のまま表示する
								else if((lplvcd->clrText == QEnvironment.NTFSCompressionColor || lplvcd->clrText == QEnvironment.NTFSEncryptionColor)
									&& !Config.Bool(Scts.ViewExtClrOverwritesNTFSClr)) {
									msg.Result = (IntPtr)NativeMethods.CDRF_DODEFAULT;
								}
								else if(ViewColorManager.Enabled && ViewColorManager.IsValidColor(colorForeCustomDraw)) {
									lplvcd->clrText = colorForeCustomDraw;
									msg.Result = (IntPtr)NativeMethods.CDRF_NEWFONT;
								}
								else if(ViewColorManager.IsValidColor(customForeColorDependOnFocus)) {
									lplvcd->clrText = customForeColorDependOnFocus;
									msg.Result = (IntPtr)NativeMethods.CDRF_NEWFONT;
								}
								else {
									msg.Result = (IntPtr)NativeMethods.CDRF_DODEFAULT;
								}
							}
							// 行選択していない場合
							else if(lplvcd->iSubItem == selectedColumnCustomDraw
								&& ViewColorManager.Enabled && ViewColorManager.IsValidColor(colorBackCustomDraw)) {
								if(selectedColumnCustomDraw != -1 && ViewColorManager.IsSortColumnColorSet
									&& Config.Bool(Scts.ViewSelClmnClrOverExtClrs)) {
									if(ViewColorManager.IsValidColor(colorForeCustomDraw)) {
										lplvcd->clrText = colorForeCustomDraw;
										msg.Result = (IntPtr)NativeMethods.CDRF_NEWFONT;
									}
									else if(ViewColorManager.IsValidColor(customForeColorDependOnFocus)) {
										lplvcd->clrText = customForeColorDependOnFocus;
										msg.Result = (IntPtr)NativeMethods.CDRF_NEWFONT;
									}
									else {
										msg.Result = (IntPtr)NativeMethods.CDRF_DODEFAULT; // 何もしない
									}
								}
								else {
									msg.Result = (IntPtr)NativeMethods.CDRF_NOTIFYPOSTPAINT; // 後景色は PostPaint で描いているのでここでは何もしない
								}
							}
							else {
								// Other cells: the text color comes from the view color, then from
								// Config; the background comes from the view color, then from the
								// folder background setting. If neither applies, msg.Result is not
								// changed.
								bool retFlag = false;
								if(ViewColorManager.Enabled) {
									if(!(lplvcd->clrText == QEnvironment.NTFSCompressionColor
										|| lplvcd->clrText == QEnvironment.NTFSEncryptionColor)
										|| Config.Bool(Scts.ViewExtClrOverwritesNTFSClr)) {
										if(ViewColorManager.IsValidColor(colorForeCustomDraw)) {
											lplvcd->clrText = colorForeCustomDraw;
											retFlag = true;
										}
										else if(ViewColorManager.IsValidColor(customForeColorDependOnFocus)) {
											lplvcd->clrText = customForeColorDependOnFocus;
											retFlag = true;
										}
									}
								}
								else if(ViewColorManager.IsValidColor(customForeColorDependOnFocus)) {
									lplvcd->clrText = customForeColorDependOnFocus;
									retFlag = true;
								}
								if(ViewColorManager.Enabled && ViewColorManager.IsValidColor(colorBackCustomDraw)) {
									lplvcd->clrTextBk = colorBackCustomDraw;
									retFlag = true;
								}
								else if(ViewColorManager.IsBackColorSet) {
									lplvcd->clrTextBk = customBackColorDependOnFocus;
									retFlag = true;
								}
								if(!retFlag) {
									break;
								}
								msg.Result = (IntPtr)NativeMethods.CDRF_NEWFONT;
							}
							break;
						}
						case (int)CDDS.SUBITEM | (int)CDDS.ITEMPOSTPAINT:
						{
							// カスタムカラー(PrePaintで指定した前景色・背景色)
							LVITEM lvItem = new LVITEM();
							// The text is read into a 260-character stack buffer, because this
							// stage erases the cell and draws the text again.
							unsafe {
								// 変数にアイテムのテキストを格納
								char* szBuf = stackalloc char[260]; // * 2(2bytes)
								lvItem.pszText = (IntPtr)szBuf;
							}
							lvItem.cchTextMax = 260;
							lvItem.iItem = iItemIndex;
							lvItem.iSubItem = lplvcd->iSubItem;
							lvItem.mask = (int)(LVIF.TEXT | LVIF.STATE);
							lvItem.stateMask = LVIS.FOCUSED;
							PInvoke.SendMessage(Handle, Msg.LVM_GETITEM, IntPtr.Zero, ref lvItem);
							RECT rc = lplvcd->nmcd.rc;
							// Column 0 starts 16 pixels further right, scaled by window scaling,
							// so the fill does not cover the item's icon.
							if(lplvcd->iSubItem == 0) {
								rc.left += Graphic.ScaleBy(ExplorerManager.WindowScaling, 16);
							}
							bool colorBackFromTintColor = false;
							int colorBack;
							bool fBgColor = false;
							// Background order: the view color (blended with the sort-column color
							// for the selected column when the blend option is on), then the
							// folder background setting, then the control's own text background.
							if(ViewColorManager.Enabled && ViewColorManager.IsValidColor(colorBackCustomDraw)) {
								if(selectedColumnCustomDraw == lplvcd->iSubItem && ViewColorManager.IsSortColumnColorSet && Config.Bool(Scts.ViewSelClmnClrBlendExtClrs)) {
									colorBack = Graphic.BlendCMY(Config.ListViewSortColumnColor, colorBackCustomDraw);
									colorBackFromTintColor = true;
								}
								else {
									colorBack = colorBackCustomDraw;
								}
								fBgColor = true;
							}
							else if(ViewColorManager.IsBackColorSet) {
								colorBack = customBackColorDependOnFocus;
								fBgColor = true;
							}
							else {
								colorBack = lplvcd->clrTextBk;
							}
							// In night mode the selection color is blended over a custom
							// background, or replaces the control's color when no custom one
							// exists. Focused, hot or drop-target items use the stronger selection
							// color.
							if(fOriginalSelectionColors) {
								if(Focused) {
									colorFAS = ColorTranslator.ToWin32(
										fCurrentItemFocused || fCurrentItemHot || fCurrentItemDropHilited
										? ShellColors.ViewSelectionAndFocused : ShellColors.ViewSelection);
								}
								else {
									colorFAS = ColorTranslator.ToWin32(
										fCurrentItemFocused || fCurrentItemHot || fCurrentItemDropHilited
										? ShellColors.ViewSelectionAndFocused : ShellColors.ViewSelectionInactive);
								}
								colorBack = fBgColor ? Graphic.BlendCMY(colorBack, colorFAS) : colorFAS;
							}
							if(QEnvironment.RightToLeft) {
								Graphic.FillRectangleRTL(hDC, ColorTranslator.FromWin32(colorBack), rc.ToRectangle());
							}
							else {
								using(Graphics g = Graphics.FromHdc(hDC))
								using(SolidBrush brush = new SolidBrush(ColorTranslator.FromWin32(colorBack))) {
									g.FillRectangle(brush, rc.ToRectangle());
								}
							}
							// テキストの色・形式はアイテムごとに決定される。
							TextFormatFlags textFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
							if(QEnvironment.RightToLeft) {
								textFlags |= TextFormatFlags.RightToLeft;
							}
							// Columns with HDF_RIGHT in the header are drawn right-aligned with a
							// 6-pixel right margin. Column 0 gets 2-pixel margins and other
							// columns 6 pixels.
							if((columnFormatsCustomDraw.Count > lplvcd->iSubItem) && ((columnFormatsCustomDraw[lplvcd->iSubItem] & (int)HDF.RIGHT) == (int)HDF.RIGHT)) {
								textFlags |= TextFormatFlags.Right;
								rc.right -= 6; // Right Column
							}
							else if(lplvcd->iSubItem == 0) {
								rc.left += 2; //名称は前にアイコンがあるので左余白を狭くする。
								rc.right -= 2;
							}
							else {
								rc.left += 6; // Left Column
								rc.right -= 6;
							}
							int colorText;
							// Text color order: NTFS colors kept unless overwritten by the option,
							// then the view foreground, then the Config foreground, then the
							// control's color.
							if((lplvcd->clrText == QEnvironment.NTFSCompressionColor || lplvcd->clrText == QEnvironment.NTFSEncryptionColor)
								&& !Config.Bool(Scts.ViewExtClrOverwritesNTFSClr)) {
								colorText = lplvcd->clrText;
							}
							else if(ViewColorManager.Enabled && ViewColorManager.IsValidColor(colorForeCustomDraw)) {
								colorText = colorForeCustomDraw;
							}
							else if(ViewColorManager.IsValidColor(customForeColorDependOnFocus)) {
								colorText = customForeColorDependOnFocus;
							}
							else {
								colorText = lplvcd->clrText;
							}
							// Only when the background came from a sort-column blend: if the text
							// is too close to it, the RGB bits are flipped, for example 0x202020
							// becomes 0xDFDFDF.
							if(colorBackFromTintColor && !Graphic.DistinctColors(colorText, colorBack)) {
								colorText ^= 0xffffff;
							}

							// The DC's previous text color is restored after drawing, because the
							// control keeps using this DC.
							int oldColor = PInvoke.SetTextColor(hDC, colorText);
							PInvoke.DrawTextExW(hDC, lvItem.pszText, -1, ref rc, (int)textFlags, IntPtr.Zero);
							PInvoke.SetTextColor(hDC, oldColor);
							break;
						}
						case (int)CDDS.POSTPAINT:
						{
							// The focus rectangle is drawn after the whole control has painted, so
							// no row fill can cover it. The counter check ties it to the cycle
							// that set rctFocusedItem.
							if(!fCurrentItemSelected || QEnvironment.LaterThan7) {
								if(rctFocusedItem != Rectangle.Empty && cookieCD == currentIDCD) {
									CompatibleViewDrawHelper.DrawFocusRectangle(lplvcd->nmcd.hdc, rctFocusedItem, fFocusAndSelected);
								}
							}
							break;
						}
						default:
						break;
					}
				}
			}
			else {
				// Every other view goes to OnCustomDrawForViews; OnCustomDraw still returns true
				// for it.
				OnCustomDrawForViews(ref msg, defWndProc);
			}
			return true;
		}
		/// <summary>
		/// Custom draw for views other than Details. It keeps its own PREPAINT snapshot, including
		/// the shell view mode, and otherwise has the same stage order as the Details handler.
		/// </summary>
		private void OnCustomDrawForViews(ref Message msg, DefWndProc defWndProc) {
			unsafe {
				NMLVCUSTOMDRAW* lplvcd = (NMLVCUSTOMDRAW*)(void*)msg.LParam;
				int iItemIndex = (int)lplvcd->nmcd.dwItemSpec;
				bool fBgColor = false;
				switch(lplvcd->nmcd.dwDrawStage) {
					case (int)CDDS.PREPAINT:
					currentIDCD = cookieCD = ++currentIDCD;
					currentViewCustomDraw = shellBrowser.GetCurrentViewMode();
					colorBackCustomDraw = -1;
					colorForeCustomDraw = -1;
					// The desktop does not use Config list colors, so the previous values are left
					// in place for it.
					if(!IsDesktop) {
						bool f = Focused;
						customBackColorDependOnFocus = f ? Config.ListViewFocusedBackColor : Config.ListViewBackColor;
						customForeColorDependOnFocus = f ? Config.ListViewFocusedForeColor : Config.ListViewForeColor;
					}
					rctFocusedItem = Rectangle.Empty;
					msg.Result = (IntPtr)(NativeMethods.CDRF_NOTIFYITEMDRAW | NativeMethods.CDRF_NOTIFYPOSTPAINT);
					return;

					case (int)CDDS.ITEMPREPAINT:
					{
						IFolderView pFV = null;
						try {
							fSubItemPrePaintRequired = false;
							fCurrentItemSelected = IntPtr.Zero != PInvoke.SendMessage(Handle, Msg.LVM_GETITEMSTATE, new IntPtr(iItemIndex), new IntPtr((int)LVIS.SELECTED));
							int colorFAS = -1;
							// A focused, selected item with visual styles enabled gets the focus
							// color as its background. It is drawn first and also written to
							// clrFace and clrTextBk so the control's text background matches.
							if((lplvcd->nmcd.uItemState & CDIS.FOCUS) != 0) {
								rctFocusedItem = lplvcd->nmcd.rc.ToRectangle();
								if(fCurrentItemSelected && Graphic.IsVisualStyleEnabled) {
									colorFAS = FocusColor;
								}
							}
							if(colorFAS != -1) {
								Rectangle rcFocusBack = lplvcd->nmcd.rc.ToRectangle();
								CompatibleViewDrawHelper.DrawItemBackground(lplvcd->nmcd.hdc, rcFocusBack, colorFAS, !QEnvironment.LaterThan7);
								lplvcd->clrFace = lplvcd->clrTextBk = colorFAS;
							}

							pFV = CreateObjectForCustomDraw();
							// 注意: ビューカラー(フォアグラウンド)は WM_PAINT のあとここに来る
							if(ViewColorManager.Enabled && ViewColorManager.TryGetColors(pFV, IsDesktop, iItemIndex, currentViewCustomDraw, out colorForeCustomDraw, out colorBackCustomDraw)) {
								if(ViewColorManager.IsValidColor(colorForeCustomDraw)) {
									defWndProc.Invoke(ref msg);
									if(!(lplvcd->clrText == QEnvironment.NTFSCompressionColor
										|| lplvcd->clrText == QEnvironment.NTFSEncryptionColor)
										|| Config.Bool(Scts.ViewExtClrOverwritesNTFSClr)) {
										lplvcd->clrText = colorForeCustomDraw;
									}
									fBgColor = true;
								}
								else if(!IsDesktop && ViewColorManager.IsValidColor(customForeColorDependOnFocus)) {
									defWndProc.Invoke(ref msg);
									if(!(lplvcd->clrText == QEnvironment.NTFSCompressionColor
										|| lplvcd->clrText == QEnvironment.NTFSEncryptionColor)
										|| Config.Bool(Scts.ViewExtClrOverwritesNTFSClr)) {
										lplvcd->clrText = customForeColorDependOnFocus;
									}
									fBgColor = true;
								}

								// In Icon and Small Icon modes only the label area is filled;
								// other modes fill the whole item rectangle. The focus color is
								// blended in through MakeFocusAndSelectedBackColor and also into
								// clrFace and clrTextBk.
								if(ViewColorManager.IsValidColor(colorBackCustomDraw)) {
									if(colorFAS != -1) {
										CompatibleViewDrawHelper.DrawItemBackground(lplvcd->nmcd.hdc, lplvcd->nmcd.rc.ToRectangle(), colorFAS, !QEnvironment.LaterThan7);
									}
									Rectangle rc = (currentViewCustomDraw == FOLDERVIEWMODE.FVM_ICON || currentViewCustomDraw == FOLDERVIEWMODE.FVM_SMALLICON) ? GetItemBounds(iItemIndex, 0, ListViewItemPortion.Label, true) : lplvcd->nmcd.rc.ToRectangle();
									CompatibleViewDrawHelper.DrawItemBackground(lplvcd->nmcd.hdc, rc, MakeFocusAndSelectedBackColor(colorBackCustomDraw, colorFAS), false);
									lplvcd->clrFace = lplvcd->clrTextBk = colorBackCustomDraw;
									if(colorFAS != -1) {
										lplvcd->clrFace = lplvcd->clrTextBk = Graphic.BlendCMY(colorFAS, lplvcd->clrFace);
									}
									fBgColor = true;
								}
							}
							// ビューカラーを取れなかった時のフォアグラウンド。
							else if(!IsDesktop && ViewColorManager.IsValidColor(customForeColorDependOnFocus)) {
								// No view colors came back, so the Config foreground is used for
								// non-desktop views.
								defWndProc.Invoke(ref msg);
								if(!(lplvcd->clrText == QEnvironment.NTFSCompressionColor ||
									lplvcd->clrText == QEnvironment.NTFSEncryptionColor) ||
									Config.Bool(Scts.ViewExtClrOverwritesNTFSClr)) {
									lplvcd->clrText = customForeColorDependOnFocus;
								}
								fBgColor = true;
							}

							// Classic フォルダ設定
							if(!IsDesktop && ViewColorManager.IsBackColorSet) {// 背景色
								if(!(fBgColor && ViewColorManager.IsValidColor(colorBackCustomDraw))) {
									if(colorFAS != -1) {
										CompatibleViewDrawHelper.DrawItemBackground(lplvcd->nmcd.hdc, lplvcd->nmcd.rc.ToRectangle(), Graphic.BlendCMY(colorFAS, customBackColorDependOnFocus), false);
									}
									Rectangle rc = (currentViewCustomDraw == FOLDERVIEWMODE.FVM_ICON || currentViewCustomDraw == FOLDERVIEWMODE.FVM_SMALLICON) ? GetItemBounds(iItemIndex, 0, ListViewItemPortion.Label, true) : lplvcd->nmcd.rc.ToRectangle();
									CompatibleViewDrawHelper.DrawItemBackground(lplvcd->nmcd.hdc, rc, MakeFocusAndSelectedBackColor(customBackColorDependOnFocus, colorFAS), false);
									lplvcd->clrFace = lplvcd->clrTextBk = customBackColorDependOnFocus;
									if(colorFAS != -1) {
										lplvcd->clrFace = lplvcd->clrTextBk = Graphic.BlendCMY(colorFAS, lplvcd->clrFace);
									}
									fBgColor = true;
								}
							}
							if(fBgColor) {
								// Tile and Content show extra text lines as subitems, so they also
								// need subitem notifications to color those lines.
								msg.Result = new IntPtr(CurrentViewIsTileOrContent ? NativeMethods.CDRF_NOTIFYSUBITEMDRAW | NativeMethods.CDRF_NEWFONT : NativeMethods.CDRF_NEWFONT);
							}
							else {
								msg.Result = (IntPtr)NativeMethods.CDRF_DODEFAULT;
							}
						}
						finally {
							if(pFV != null) {
								Marshal.ReleaseComObject(pFV);
							}
						}
					}
					break;

					// Applies the same text and background color priority as the item stage, but
					// only by setting fields; nothing is painted here.
					case (int)CDDS.SUBITEM | (int)CDDS.ITEMPREPAINT:
					{
						if(ViewColorManager.Enabled) {
							if(ViewColorManager.IsValidColor(colorForeCustomDraw)) {
								lplvcd->clrText = colorForeCustomDraw;
								fBgColor = true;
							}
							else if(!IsDesktop && ViewColorManager.IsValidColor(customForeColorDependOnFocus)) {
								lplvcd->clrText = customForeColorDependOnFocus;
								fBgColor = true;
							}
							if(ViewColorManager.IsValidColor(colorBackCustomDraw)) {
								lplvcd->clrFace = lplvcd->clrTextBk = colorBackCustomDraw;
								fBgColor = true;
							}
						}
						else if(!IsDesktop && ViewColorManager.IsValidColor(customForeColorDependOnFocus)) {
							lplvcd->clrText = customForeColorDependOnFocus;
							fBgColor = true;
						}
						if(!IsDesktop && ViewColorManager.IsBackColorSet) {
							if(!(fBgColor && ViewColorManager.IsValidColor(colorBackCustomDraw))) {
								lplvcd->clrFace = lplvcd->clrTextBk = customBackColorDependOnFocus;
								fBgColor = true;
							}
						}
						if(fBgColor) {
							msg.Result = (IntPtr)NativeMethods.CDRF_NEWFONT;
						}
					}
					break;

					case (int)CDDS.POSTPAINT:
					{
						// In Tile and Content view the rectangle is taken again from the focused
						// item's full bounds, in place of the one recorded at the item stage.
						if(CurrentViewIsTileOrContent) {
							int item = (int)PInvoke.SendMessage(Handle, Msg.LVM_GETNEXTITEM, new IntPtr(-1), new IntPtr((int)LVNI.FOCUSED));
							rctFocusedItem = GetItemBounds(item, 0, ListViewItemPortion.Bounds, true);
						}
						if(rctFocusedItem != Rectangle.Empty && cookieCD == currentIDCD) {
							CompatibleViewDrawHelper.DrawFocusRectangle(lplvcd->nmcd.hdc, rctFocusedItem, false);
						}
					}
					break;
					default:
					break;
				}
			}
		}

		/// <summary>
		/// Returns the active shell view as an IFolderView, or null when view colors are off, there
		/// is no browser or the query fails. The caller must release it. When the cast fails, the
		/// shell view wrapper is released here.
		/// </summary>
		private IFolderView CreateObjectForCustomDraw() {
			IShellView objSV;
			if(ViewColorManager.Enabled && shellBrowser != null && shellBrowser != null && shellBrowser.QueryActiveShellView(out objSV) == NativeMethods.S_OK && objSV != null) {
				IFolderView objFV = objSV as IFolderView;
				if(objFV != null) {
					return objFV;
				}
				else {
					Marshal.ReleaseComObject(objSV);
				}
			}
			return null;
		}
		/// <summary>
		/// DrawItemBackground を行ったのちに、その前面に描く場合、その前に使う。
		/// </summary>
		/// <returns>colorFocusAndSelected が -1 でなければブレンド色を、-1 の場合 baseColor をそのまま返す</returns>
		private static int MakeFocusAndSelectedBackColor(int baseColor, int colorFocusAndSelected) {
			// -1 means no focus color, so the base color is returned unchanged; otherwise the two
			// are mixed with BlendCMY.
			if(colorFocusAndSelected != -1) {
				return Graphic.BlendCMY(baseColor, colorFocusAndSelected);
			}
			return baseColor;
		}

		/// <summary>
		/// WM_PAINT 時のフォーカス色
		/// </summary>
		private int FocusColor { // フォーカス
			get {
				// The desktop uses the value computed from the desktop background; with a
				// wallpaper this is -1, so no focus background is painted. Night mode takes the
				// shell's selection color, and the other cases use the constants.
				if(QEnvironment.LaterThan7) {
					if(IsDesktop) {
						return COLOR_FOCUSANDSELECTED_DESKTOP_10;
					}
					return QEnvironment.InNightMode ? ColorTranslator.ToWin32(ShellColors.ViewSelectionAndFocused) : COLOR_FOCUSANDSELECTED_10;
				}
				return IsDesktop ? COLOR_FOCUSANDSELECTED_DESKTOP : COLOR_FOCUSANDSELECTED;
			}
		}
		/// <summary>
		/// Details 時の WM_PAINT アイテムのフォーカス色
		/// </summary>
		private int FocusColorDetails { // Details フォーカス
			get {
				// Only the older path has a separate Details color; the newer path uses FocusColor
				// for every view.
				return QEnvironment.LaterThan7 ? FocusColor : COLOR_FOCUSANDSELECTED_DETAILS;
			}
		}
		private bool CurrentViewIsTileOrContent {
			get {
				// Reads the mode stored at the non-Details PREPAINT, so it reflects the current
				// paint cycle.
				return currentViewCustomDraw == FOLDERVIEWMODE.FVM_CONTENT
					|| currentViewCustomDraw == FOLDERVIEWMODE.FVM_TILE;
			}
		}
		/// <summary>
		/// デスクトップのフォーカス色を、デスクトップの背景色を基に調整して返す
		/// </summary>
		private static int MakeDesktopFocusedColor() {
			// With a wallpaper it returns -1, meaning no color. A background cache still at -1
			// gives white. Pure black becomes 0x101010. Otherwise each channel is lowered by 10
			// with a floor of 0, for example 0x805005 becomes 0x764600.
			if(!string.IsNullOrEmpty(QEnvironment.WallpaperPath)) {
				return -1;//壁紙デスクトップなら指定なし
			}
			int color = ViewColorManager.BackgroundColorCache.ColorRef;
			//デスクトップ背景色を取得できたら、黒の場合は 0x101010 に変更し、それ以外は各要素を10暗くする
			int[] bgr;
			if(color != -1) { // 遅延読み込み前は -1 なので白を返す
				if(color == 0) {
					return 0x101010;
				}
				else {
					bgr = new int[3];
					//color要素分解
					bgr[0] = (int)(color & 255);
					bgr[1] = (int)((color & 65280) >> 8);
					bgr[2] = (int)((color & 16711680) >> 16);
					for(int i = 0; i < 3; i++) {
						if(bgr[i] > 10) {
							bgr[i] -= 10;
						}
						else {
							bgr[i] = 0;
						}
					}
					// 色要素を再合成
					return (byte)(bgr[0]) | (byte)(bgr[1]) << 8 | (byte)(bgr[2]) << 16;
				}
			}
			return 0xffffff;
		}
		public static void UpdateDesktopFocusedColor() {
			// The static field is set only once by its initializer, so this is the one way to
			// recompute it.
			COLOR_FOCUSANDSELECTED_DESKTOP_10 = MakeDesktopFocusedColor();
		}
		/// <summary>
		/// ナイトモードで Invoke。
		/// </summary>
		private int MakeOriginalSelectionColors() {
			// Focused, drop-target and hot items get the focused selection color. Other selected
			// items get the active or inactive selection color, depending on whether the list view
			// has focus.
			if(Focused) {
				return ColorTranslator.ToWin32(
					fCurrentItemFocused || fCurrentItemDropHilited || fCurrentItemHot ? ShellColors.ViewSelectionAndFocused : ShellColors.ViewSelection);
			}
			else {
				return ColorTranslator.ToWin32(
					fCurrentItemFocused || fCurrentItemDropHilited || fCurrentItemHot ? ShellColors.ViewSelectionAndFocused : ShellColors.ViewSelectionInactive);
			}
		}

		private static bool UseOriginalSelectionColor {
			// Night mode is the only condition that switches drawing to the shell's own selection
			// colors.
			get { return QEnvironment.InNightMode; }
		}

		/// <summary>
		/// ダークモードのEnabled。Win10で有効にしたい場合使用する
		/// </summary>
		public void EnableDarkTheme() {
			// Only in night mode: the list view gets the dark Explorer theme and its header the
			// normal Explorer theme. Outside night mode nothing is changed or undone.
			if(QEnvironment.InNightMode) {
				PInvoke.SetWindowTheme(Handle, "DarkMode_Explorer", null);
				PInvoke.SetWindowTheme(PInvoke.SendMessage(Handle, Msg.LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero), "Explorer", null);
			}
		}
	}
}
