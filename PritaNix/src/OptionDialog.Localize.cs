/*
 * Fills the option dialog's visible text in one pass. Each caption, group title, list entry and
 * tooltip is read by a fixed position from the StringResources tables or from
 * ViewColorManager.LocalizedStrings. List controls are filled in one of two ways: by appending to
 * Items, or by replacing DataSource with a new array. The method also builds the control arrays
 * that tie the event pages together by index, and pairs each interactive-event combo with its own
 * list of action texts. It ends by attaching per-entry tooltips and images, sized from list counts
 * that were set earlier in the method.
 */
using System.CodeDom.Compiler;
using System.Drawing;
using System.Windows.Forms;
namespace PritaNix
{
	internal sealed partial class OptionDialog : DpiAwareForm
	{
		/// <summary>
		/// Every string comes from a fixed index into a table, and one index often serves several
		/// controls. Changing a table entry can therefore rename more than one control. Changing an
		/// index here can also move an entry to a different position in a list.
		/// </summary>
		private void Localize()
		{
			// The revision part is added only when Revision is positive. With Major 3 and Revision
			// 0 the label reads "EvbeTec ver 3"; with Revision 5 it reads "EvbeTec ver 3 rev 5".
			this.lblVer.Text = "EvbeTec ver " + QEnvironment.CurrentVersion.Major.ToString() + ((QEnvironment.Revision > 0) ? (" rev " + QEnvironment.Revision.ToString()) : string.Empty);
			// The beta suffix is appended after any revision part. With Major 3, Revision 5 and
			// BetaRevision 2 the label reads "EvbeTec ver 3 rev 5 Beta 2". With Revision 0 it
			// reads "EvbeTec ver 3 Beta 2".
			if (QEnvironment.BetaRevision > 0)
			{
				this.lblVer.Text = this.lblVer.Text + " Beta " + QEnvironment.BetaRevision.ToString();
			}
			// The option control receives the whole OptionGenre table and one _Option entry. How
			// it uses them is decided inside that control, not here.
			this.optionControl.Localize(StringResources.Option.OptionGenre, StringResources.Option._Option[5]);
			// Dialogs.Buttons positions 0, 1 and 2 caption OK, Cancel and Apply. The same table is
			// used again below: position 8 for both clear buttons, 12 and 13 for the up/down
			// tooltips, and 16 for the edit-command button.
			this.btnOK.Text = StringResources.Dialogs.Buttons[0];
			this.btnCancel.Text = StringResources.Dialogs.Buttons[1];
			this.btnApply.Text = StringResources.Dialogs.Buttons[2];
			// The _Option table is shared across the dialog. Entry 0 titles the window and entry 1
			// closes many of the lists below. Entry 2 labels the default buttons, and 6 labels the
			// colour-choose buttons. Entries 7 and 8 label the set/clear icon buttons, and entry 9
			// labels the sizing-margin labels.
			this.Text = StringResources.Option._Option[0];
			// General entries 2 to 5, 7 and 8 are skipped in this run. Entries 3 and 4 go into the
			// folder view list further down, and entries 5, 7 and 8 label the navigation button
			// combo.
			this.cgShowTooltip.Text = StringResources.Option.General[0];
			this.chbDetailTooltip.Text = StringResources.Option.General[1];
			this.gpLanguageFile.Text = StringResources.Option.General[6];
			this.btnOpenLngFileDwnldr.Text = StringResources.Option.General[9];
			this.btnEditLangFile.Text = StringResources.Option.General[10];
			this.gpUpdate.Text = StringResources.Option.General[11];
			this.chbUpdateCheck.Text = StringResources.Option.General[12];
			this.chbUpdateCheckNoBeta.Text = StringResources.Option.General[13];
			this.btnUpdateCheck.Text = StringResources.Option.General[14];
			this.gpManageSettings.Text = StringResources.Option.General[15];
			this.gbNetworkTimeout.Text = StringResources.Option.General[16];
			// Controls captioned through LabelText carry their text in that property rather than
			// in Text. Writing Text on them instead would not place the string where these calls
			// put it.
			this.lnResolverLongTimeout.LabelText = StringResources.Option.General[17];
			this.chbWaitNetworkTimeout.Text = StringResources.Option.General[18];
			// The export and import captions come from the Miscs table, at positions 3 and 13. The
			// Miscs run near the end of the method skips those two entries because of this.
			this.btnExportSettings.Text = StringResources.Option.Miscs[3];
			this.btnImportSettings.Text = StringResources.Option.Miscs[13];
			this.cgRecentTab.Text = StringResources.Option.History[0];
			this.lnRecentTab.LabelText = StringResources.Option.History[1];
			// History entries 0 to 3 are used for the group, count and when-label and the
			// clear-on-logoff checkbox. The when-label's list items are History 8 to 11.
			this.lcRecentTabWhen.LabelText = StringResources.Option.History[2];

// AddRange appends after whatever Items already holds. If the list starts empty, position 0 shows
// History[8] and position 3 shows History[11]. Because the entries are plain strings, only their
// position tells them apart.
this.lcRecentTabWhen.Items.AddRange(new string[]
	{
		StringResources.Option.History[8],
		StringResources.Option.History[9],
		StringResources.Option.History[10],
		StringResources.Option.History[11]
	});
			// History[12] comes after the recent-file entries 4 to 7. Entry 3 captions both
			// clear-on-logoff checkboxes, here and for recent files.
			this.chbRecentTabAllowDuplication.Text = StringResources.Option.History[12];
			this.chbRecentTabClearOnLogoff.Text = StringResources.Option.History[3];
			this.cgRecentFile.Text = StringResources.Option.History[4];
			// History[1] captions both count fields, for recent tabs and for recent files. Editing
			// that string changes both fields.
			this.lnRecentFile.LabelText = StringResources.Option.History[1];
			this.chbRecentFile_AppMenu.Text = StringResources.Option.History[5];
			this.chbRecentFile_AppArgs.Text = StringResources.Option.History[6];
			this.lnRecentFile_Exe.LabelText = StringResources.Option.History[7];
			this.chbRecentFileClearOnLogoff.Text = StringResources.Option.History[3];
			// Both clear buttons share Dialogs.Buttons[8], so they always show the same caption.
			this.btnClearRecentTab.Text = StringResources.Dialogs.Buttons[8];
			this.btnClearRecentFile.Text = StringResources.Dialogs.Buttons[8];
			// The inner assignment evaluates to the string it stores. The same History[13] text
			// therefore ends up on both order checkboxes.
			this.chbRecentFileOrder.Text = (this.chbRecentTabOrder.Text = StringResources.Option.History[13]);
			this.lcNewtabLoc.LabelText = StringResources.Option.Tab[0];

// The four Tab entries 18 to 21 fill positions 0 to 3 here. The same four strings open the
// next-active-tab list.
this.lcNewtabLoc.Items.AddRange(new string[]
	{
		StringResources.Option.Tab[18],
		StringResources.Option.Tab[19],
		StringResources.Option.Tab[20],
		StringResources.Option.Tab[21]
	});
			this.lcNextActiveTabOnClose.LabelText = StringResources.Option.Tab[1];

// The list repeats Tab 18 to 21 at positions 0 to 3 and adds Tab[22] at position 4. It has one
// more entry than the new-tab location list, and the first four positions show the same texts in
// both.
this.lcNextActiveTabOnClose.Items.AddRange(new string[]
	{
		StringResources.Option.Tab[18],
		StringResources.Option.Tab[19],
		StringResources.Option.Tab[20],
		StringResources.Option.Tab[21],
		StringResources.Option.Tab[22]
	});
			this.lcMultiRows.LabelText = StringResources.Option.Tab[2];

// Three entries are added: Tab 23, 24 and 25 fill positions 0, 1 and 2.
this.lcMultiRows.Items.AddRange(new string[]
	{
		StringResources.Option.Tab[23],
		StringResources.Option.Tab[24],
		StringResources.Option.Tab[25]
	});
			// Assigning DataSource replaces the list outright with these 11 strings. The order is
			// not by table index: Tab[57] sits at position 6, between Tab[14] and Tab[15], and
			// Tab[45], Tab[54] and Tab[58] fill positions 8 to 10. Tab[10] is not in the list; it
			// captions the duplication-on-bar checkbox further down.
			this.cbcTabs.DataSource = new string[]
			{
				StringResources.Option.Tab[8],
				StringResources.Option.Tab[9],
				StringResources.Option.Tab[11],
				StringResources.Option.Tab[12],
				StringResources.Option.Tab[13],
				StringResources.Option.Tab[14],
				StringResources.Option.Tab[57],
				StringResources.Option.Tab[15],
				StringResources.Option.Tab[45],
				StringResources.Option.Tab[54],
				StringResources.Option.Tab[58]
			};
			this.lnTabAnimationFactor.LabelText = StringResources.Option.Tab[17];
			// Tab[55] is also the first page caption on the window tab pages, so both first pages
			// read the same.
			this.tabPageTab1.Text = StringResources.Option.Tab[55];
			this.tabPageTab2.Text = StringResources.Option.Tab[56];
			this.cgTabCloseButton.Text = StringResources.Option.Tab[32];
			// The list has two entries, Tab 33 and 34. Inserting another would shift every later
			// position.
			this.cbcTabCloseButtons.DataSource = new string[]
			{
				StringResources.Option.Tab[33],
				StringResources.Option.Tab[34]
			};
			this.cgTabFolderIcon.Text = StringResources.Option.Tab[35];
			// Tab 36 to 38 fill positions 0 to 2 in table order.
			this.cbcTabIcons.DataSource = new string[]
			{
				StringResources.Option.Tab[36],
				StringResources.Option.Tab[37],
				StringResources.Option.Tab[38]
			};
			this.gpLockedTabBehaviour.Text = StringResources.Option.Tab[39];
			// Tab 40 to 42 follow directly after the group title Tab[39].
			this.cbcLockedTabBehaviors.DataSource = new string[]
			{
				StringResources.Option.Tab[40],
				StringResources.Option.Tab[41],
				StringResources.Option.Tab[42]
			};
			this.cgTabSwitcher.Text = StringResources.Option.Tab[43];
			this.chbTabSwitcherAero.Text = StringResources.Option.Tab[44];
			// Tab[52] and Tab[53] are taken out of table order, between the switcher entries 43
			// and 44 and the drag source entries 46 to 48.
			this.lnTabSwitchItem.LabelText = StringResources.Option.Tab[52];
			this.cgTabAsDragSource.Text = StringResources.Option.Tab[46];
			this.lblTabDDSourceExplanation.Text = StringResources.Option.Tab[53];
			this.rbTabDragSourceAsFolder.Text = StringResources.Option.Tab[47];
			this.rbTabDragSourceAsTab.Text = StringResources.Option.Tab[48];
			this.cgTabAsDropTarget.Text = StringResources.Option.Tab[5];
			this.lcDefaultDragEffect.LabelText = StringResources.Option.Tab[4];

// The drop-effect list uses Tab 28 to 31 at positions 0 to 3. Its label comes from Tab[4], and the
// group box above it from Tab[5].
this.lcDefaultDragEffect.Items.AddRange(new string[]
	{
		StringResources.Option.Tab[28],
		StringResources.Option.Tab[29],
		StringResources.Option.Tab[30],
		StringResources.Option.Tab[31]
	});
			this.lcDragHoverAction.LabelText = StringResources.Option.Tab[3];

// Only the first two entries come from the Tab table. Position 2 is the shared _Option[1] string.
this.lcDragHoverAction.Items.AddRange(new string[]
	{
		StringResources.Option.Tab[26],
		StringResources.Option.Tab[27],
		StringResources.Option._Option[1]
	});
			// Tab[16] labels the hover delay. It is one of the lower Tab entries placed out of
			// sequence among the drop-target captions.
			this.lnTabDragHoverChangeDelay.LabelText = StringResources.Option.Tab[16];
			this.chbTabAcceptsFromTabInTheBar.Text = StringResources.Option.Tab[49];
			this.cgBarAsDropTarget.Text = StringResources.Option.Tab[50];
			this.chbBarAcceptsFromTabInTheBar.Text = StringResources.Option.Tab[51];
			// Tab[10] is the entry left out of the tab options list above.
			this.chbAllowDuplicationOnBar.Text = StringResources.Option.Tab[10];
			this.tabPageWindow1.Text = StringResources.Option.Tab[55];
			this.tabPageWindow2.Text = StringResources.Option.Window[27];
			// Seven entries: Window[13] at position 0, then Window 1 to 5, then Window[7] at
			// position 6. Window[6] is skipped here, and Window[0] captions the capturing group
			// further down.
			this.cbcWindow.DataSource = new string[]
			{
				StringResources.Option.Window[13],
				StringResources.Option.Window[1],
				StringResources.Option.Window[2],
				StringResources.Option.Window[3],
				StringResources.Option.Window[4],
				StringResources.Option.Window[5],
				StringResources.Option.Window[7]
			};
			this.cgRestoreTabInNewWnd.Text = StringResources.Option.Window[8];
			// The list has two entries, Window 9 and 10, right after the group title Window[8].
			this.cbcRestoreTabs.DataSource = new string[]
			{
				StringResources.Option.Window[9],
				StringResources.Option.Window[10]
			};
			this.cgDefaultTab.Text = StringResources.Option.Window[11];
			// Window[12] is used again as the second entry of both extra-view default lists.
			this.chbDoNotCloseDefaultTab.Text = StringResources.Option.Window[12];
			this.lcFocusOnStartup.LabelText = StringResources.Option.Window[17];

// Here _Option[1] opens the list at position 0, whereas other lists in this method put it last.
// The two ExtraView captions fill positions 4 and 5, after Window 18 to 20.
this.lcFocusOnStartup.Items.AddRange(new string[]
	{
		StringResources.Option._Option[1],
		StringResources.Option.Window[18],
		StringResources.Option.Window[19],
		StringResources.Option.Window[20],
		StringResources.Option.ExtraView[0],
		StringResources.Option.ExtraView[1]
	});
			this.cgbCapturing.Text = StringResources.Option.Window[0];
			// Four entries in the order Window 15, 16, 14, 28. Position 0, Window[15], later
			// receives the shield image. Reordering this array moves that image to another text.
			this.cbcCapturing.DataSource = new string[]
			{
				StringResources.Option.Window[15],
				StringResources.Option.Window[16],
				StringResources.Option.Window[14],
				StringResources.Option.Window[28]
			};
			this.lcCaptorView.LabelText = StringResources.Option.Window[26];

// _Option[2] fills position 0, and the same two ExtraView captions follow at positions 1 and 2.
this.lcCaptorView.Items.AddRange(new string[]
	{
		StringResources.Option._Option[2],
		StringResources.Option.ExtraView[0],
		StringResources.Option.ExtraView[1]
	});
			this.lblNoCapture.Text = StringResources.Option.Window[24];
			this.clmNoCapturePath.Text = StringResources.Option.Window[25];
			this.lcCapturingInVirtualDesktop.LabelText = StringResources.Option.Window[29];

// Window 29 labels the combo, and Window 30 to 32 fill its three positions.
this.lcCapturingInVirtualDesktop.Items.AddRange(new string[]
	{
		StringResources.Option.Window[30],
		StringResources.Option.Window[31],
		StringResources.Option.Window[32]
	});
			// The order of this array matters: in the loop below, the combo at index i takes its
			// label from EventSource[i] and its entries from eventOptions[i]. The array holds 27
			// combos, and both other sources must supply at least 27 entries.
			this.interactiveEventComboBoxes = new LabeledComboBox[]
			{
				this.lcTabClick,
				this.lcTabDoubleClick,
				this.lcTabMiddleClick,
				this.lcTabRightClick,
				this.lcTabBarDoubleClick,
				this.lcTabBarMiddleClick,
				this.lcTabBarRightClick,
				this.lcTreeClicked,
				this.lcTreeMiddleClicked,
				this.lcTreeEnterKeyDown,
				this.lcBreadcrumbClicked,
				this.lcBreadcrumbMiddleClicked,
				this.lcVersatileBarClick,
				this.lcVersatileBarMiddleClicked,
				this.lcWndCloseButton,
				this.lcJumpListClose,
				this.lcGroupMenuItem,
				this.lcGroupMenuItemMiddle,
				this.lcViewIconDoubleClick,
				this.lcViewIconMiddleClicked,
				this.lcViewDoubleClicked,
				this.lcViewMiddleClicked,
				this.lcEventSubFolderMenu,
				this.lcEventSubFolderMenuMiddle,
				this.lcViewEnterKey,
				this.lcTabPlusButtonClick,
				this.lcViewFileIconMiddleClicked
			};
			// This array also holds 27 buttons, so index i here lines up with index i of the combo
			// array. For example, index 25 pairs btnAddUserEventPlusBtn with lcTabPlusButtonClick,
			// and index 26 pairs btnAddEventToFileIconMiddleClicked with
			// lcViewFileIconMiddleClicked.
			this.interactiveEventButtons = new Button[]
			{
				this.btnAddUserEvent00,
				this.btnAddUserEvent01,
				this.btnAddUserEvent02,
				this.btnAddUserEvent03,
				this.btnAddUserEvent04,
				this.btnAddUserEvent05,
				this.btnAddUserEvent06,
				this.btnAddUserEvent07,
				this.btnAddUserEvent08,
				this.btnAddUserEvent09,
				this.btnAddUserEvent10,
				this.btnAddUserEvent11,
				this.btnAddUserEvent12,
				this.btnAddUserEvent13,
				this.btnAddUserEvent14,
				this.btnAddUserEvent15,
				this.btnAddUserEvent16,
				this.btnAddUserEvent17,
				this.btnAddUserEventFolderView00,
				this.btnAddUserEventFolderView01,
				this.btnAddUserEventFolderView02,
				this.btnAddUserEventFolderView03,
				this.btnAddUserEventSubFolder00,
				this.btnAddUserEventSubFolder01,
				this.btnAddUserEventFolderViewEnter,
				this.btnAddUserEventPlusBtn,
				this.btnAddEventToFileIconMiddleClicked
			};
			// The three arrays built here each hold five controls in matching order. Index 0
			// collects btnAddEvent01, btnRemoveEvent01 and lblUserEventNavCom, and index 4
			// collects the 05 buttons and lblUserEventTabChanged.
			this.defaultEventButtons = new Button[]
			{
				this.btnAddEvent01,
				this.btnAddEvent02,
				this.btnAddEvent03,
				this.btnAddEvent04,
				this.btnAddEvent05
			};
			this.defaultEventRemoveButtons = new Button[]
			{
				this.btnRemoveEvent01,
				this.btnRemoveEvent02,
				this.btnRemoveEvent03,
				this.btnRemoveEvent04,
				this.btnRemoveEvent05
			};
			this.defaultEventLabels = new Label[]
			{
				this.lblUserEventNavCom,
				this.lblUserEventNavFail,
				this.lblUserEventWndOpened,
				this.lblUserEventClosing,
				this.lblUserEventTabChanged
			};
			// Event entries 0 to 3 caption the explanation labels and the two event tab pages.
			// Entries 4 to 16 and 18 follow after the combo loop.
			this.lblInteractiveEventExpl.Text = StringResources.Option.Event[0];
			this.lblEventExpl.Text = StringResources.Option.Event[1];
			this.tpInteractiveEvents.Text = StringResources.Option.Event[2];
			this.tpEvents.Text = StringResources.Option.Event[3];
			// 22 entries: EventActions 0 to 14 at positions 0 to 14, then 51 to 55, then
			// EventActions[50] at position 20, and _Option[1] last at 21. The same array serves
			// three combos in the pairing below.
			string[] event_a = new string[]
			{
				StringResources.Option.EventActions[0],
				StringResources.Option.EventActions[1],
				StringResources.Option.EventActions[2],
				StringResources.Option.EventActions[3],
				StringResources.Option.EventActions[4],
				StringResources.Option.EventActions[5],
				StringResources.Option.EventActions[6],
				StringResources.Option.EventActions[7],
				StringResources.Option.EventActions[8],
				StringResources.Option.EventActions[9],
				StringResources.Option.EventActions[10],
				StringResources.Option.EventActions[11],
				StringResources.Option.EventActions[12],
				StringResources.Option.EventActions[13],
				StringResources.Option.EventActions[14],
				StringResources.Option.EventActions[51],
				StringResources.Option.EventActions[52],
				StringResources.Option.EventActions[53],
				StringResources.Option.EventActions[54],
				StringResources.Option.EventActions[55],
				StringResources.Option.EventActions[50],
				StringResources.Option._Option[1]
			};
			// This is the previous list without EventActions 9, 10 and 11, giving 19 entries. From
			// position 9 on, every entry sits three places earlier: EventActions[12] is at
			// position 12 in the full list but at position 9 here.
			string[] event_a_dblclick = new string[]
			{
				StringResources.Option.EventActions[0],
				StringResources.Option.EventActions[1],
				StringResources.Option.EventActions[2],
				StringResources.Option.EventActions[3],
				StringResources.Option.EventActions[4],
				StringResources.Option.EventActions[5],
				StringResources.Option.EventActions[6],
				StringResources.Option.EventActions[7],
				StringResources.Option.EventActions[8],
				StringResources.Option.EventActions[12],
				StringResources.Option.EventActions[13],
				StringResources.Option.EventActions[14],
				StringResources.Option.EventActions[51],
				StringResources.Option.EventActions[52],
				StringResources.Option.EventActions[53],
				StringResources.Option.EventActions[54],
				StringResources.Option.EventActions[55],
				StringResources.Option.EventActions[50],
				StringResources.Option._Option[1]
			};
			// 12 entries mixing low and mid indices: EventActions 1, 15 to 17, 3 and 18 to 22,
			// then the usual closing pair EventActions[50] and _Option[1].
			string[] event_t = new string[]
			{
				StringResources.Option.EventActions[1],
				StringResources.Option.EventActions[15],
				StringResources.Option.EventActions[16],
				StringResources.Option.EventActions[17],
				StringResources.Option.EventActions[3],
				StringResources.Option.EventActions[18],
				StringResources.Option.EventActions[19],
				StringResources.Option.EventActions[20],
				StringResources.Option.EventActions[21],
				StringResources.Option.EventActions[22],
				StringResources.Option.EventActions[50],
				StringResources.Option._Option[1]
			};
			// 20 entries: EventActions 23 to 34, then 4, 38, 39, 49, 7, 6, and the closing pair.
			// Two combos in the pairing use this list.
			string[] event_v = new string[]
			{
				StringResources.Option.EventActions[23],
				StringResources.Option.EventActions[24],
				StringResources.Option.EventActions[25],
				StringResources.Option.EventActions[26],
				StringResources.Option.EventActions[27],
				StringResources.Option.EventActions[28],
				StringResources.Option.EventActions[29],
				StringResources.Option.EventActions[30],
				StringResources.Option.EventActions[31],
				StringResources.Option.EventActions[32],
				StringResources.Option.EventActions[33],
				StringResources.Option.EventActions[34],
				StringResources.Option.EventActions[4],
				StringResources.Option.EventActions[38],
				StringResources.Option.EventActions[39],
				StringResources.Option.EventActions[49],
				StringResources.Option.EventActions[7],
				StringResources.Option.EventActions[6],
				StringResources.Option.EventActions[50],
				StringResources.Option._Option[1]
			};
			// Identical to the previous list except that EventActions[57] is inserted at position
			// 18. EventActions[50] and _Option[1] move to positions 19 and 20, so the list has 21
			// entries.
			string[] event_v_middle = new string[]
			{
				StringResources.Option.EventActions[23],
				StringResources.Option.EventActions[24],
				StringResources.Option.EventActions[25],
				StringResources.Option.EventActions[26],
				StringResources.Option.EventActions[27],
				StringResources.Option.EventActions[28],
				StringResources.Option.EventActions[29],
				StringResources.Option.EventActions[30],
				StringResources.Option.EventActions[31],
				StringResources.Option.EventActions[32],
				StringResources.Option.EventActions[33],
				StringResources.Option.EventActions[34],
				StringResources.Option.EventActions[4],
				StringResources.Option.EventActions[38],
				StringResources.Option.EventActions[39],
				StringResources.Option.EventActions[49],
				StringResources.Option.EventActions[7],
				StringResources.Option.EventActions[6],
				StringResources.Option.EventActions[57],
				StringResources.Option.EventActions[50],
				StringResources.Option._Option[1]
			};
			// Seven entries, which match the last seven of the list above: 38, 39, 7, 6, 57, 50
			// and _Option[1].
			string[] event_u = new string[]
			{
				StringResources.Option.EventActions[38],
				StringResources.Option.EventActions[39],
				StringResources.Option.EventActions[7],
				StringResources.Option.EventActions[6],
				StringResources.Option.EventActions[57],
				StringResources.Option.EventActions[50],
				StringResources.Option._Option[1]
			};
			// Unlike the other action lists, the first 17 entries here come from the FolderView
			// table: 24, 25, 20, 26 to 28, 23 and 29 to 38. EventActions[50] and _Option[1]
			// follow, for 19 entries in all.
			string[] event_folderview = new string[]
			{
				StringResources.Option.FolderView[24],
				StringResources.Option.FolderView[25],
				StringResources.Option.FolderView[20],
				StringResources.Option.FolderView[26],
				StringResources.Option.FolderView[27],
				StringResources.Option.FolderView[28],
				StringResources.Option.FolderView[23],
				StringResources.Option.FolderView[29],
				StringResources.Option.FolderView[30],
				StringResources.Option.FolderView[31],
				StringResources.Option.FolderView[32],
				StringResources.Option.FolderView[33],
				StringResources.Option.FolderView[34],
				StringResources.Option.FolderView[35],
				StringResources.Option.FolderView[36],
				StringResources.Option.FolderView[37],
				StringResources.Option.FolderView[38],
				StringResources.Option.EventActions[50],
				StringResources.Option._Option[1]
			};
			// This list shares its first nine entries with the view list. It then takes
			// EventActions 35 to 37 where the view list has 32 to 34, drops 38 and 39, and adds 56
			// before 50. That makes 19 entries.
			string[] event_folderview_f = new string[]
			{
				StringResources.Option.EventActions[23],
				StringResources.Option.EventActions[24],
				StringResources.Option.EventActions[25],
				StringResources.Option.EventActions[26],
				StringResources.Option.EventActions[27],
				StringResources.Option.EventActions[28],
				StringResources.Option.EventActions[29],
				StringResources.Option.EventActions[30],
				StringResources.Option.EventActions[31],
				StringResources.Option.EventActions[35],
				StringResources.Option.EventActions[36],
				StringResources.Option.EventActions[37],
				StringResources.Option.EventActions[4],
				StringResources.Option.EventActions[49],
				StringResources.Option.EventActions[7],
				StringResources.Option.EventActions[6],
				StringResources.Option.EventActions[56],
				StringResources.Option.EventActions[50],
				StringResources.Option._Option[1]
			};
			// The view list without EventActions 38, 39 and 49, which leaves 17 entries with the
			// same closing pair.
			string[] event_breadcrumb = new string[]
			{
				StringResources.Option.EventActions[23],
				StringResources.Option.EventActions[24],
				StringResources.Option.EventActions[25],
				StringResources.Option.EventActions[26],
				StringResources.Option.EventActions[27],
				StringResources.Option.EventActions[28],
				StringResources.Option.EventActions[29],
				StringResources.Option.EventActions[30],
				StringResources.Option.EventActions[31],
				StringResources.Option.EventActions[32],
				StringResources.Option.EventActions[33],
				StringResources.Option.EventActions[34],
				StringResources.Option.EventActions[4],
				StringResources.Option.EventActions[7],
				StringResources.Option.EventActions[6],
				StringResources.Option.EventActions[50],
				StringResources.Option._Option[1]
			};
			// This list follows the folder-view pattern for 35 to 37. It ends with
			// EventActions[40] in place of EventActions[50], so it has no entry for 50. There are
			// 17 entries in all.
			string[] event_folderview_enter = new string[]
			{
				StringResources.Option.EventActions[23],
				StringResources.Option.EventActions[24],
				StringResources.Option.EventActions[25],
				StringResources.Option.EventActions[26],
				StringResources.Option.EventActions[27],
				StringResources.Option.EventActions[28],
				StringResources.Option.EventActions[29],
				StringResources.Option.EventActions[30],
				StringResources.Option.EventActions[31],
				StringResources.Option.EventActions[35],
				StringResources.Option.EventActions[36],
				StringResources.Option.EventActions[37],
				StringResources.Option.EventActions[4],
				StringResources.Option.EventActions[7],
				StringResources.Option.EventActions[6],
				StringResources.Option.EventActions[40],
				StringResources.Option._Option[1]
			};
			// Six entries: EventActions 41, 20, 42 and 16, then the usual closing pair.
			string[] event_jumplist = new string[]
			{
				StringResources.Option.EventActions[41],
				StringResources.Option.EventActions[20],
				StringResources.Option.EventActions[42],
				StringResources.Option.EventActions[16],
				StringResources.Option.EventActions[50],
				StringResources.Option._Option[1]
			};
			// 14 entries with no EventActions[50]. EventActions[4] sits at position 12 and
			// _Option[1] at 13. Positions 3, 4, 6, 7, 9 and 10 reuse the same indices as the view
			// list.
			string[] event_menu = new string[]
			{
				StringResources.Option.EventActions[43],
				StringResources.Option.EventActions[44],
				StringResources.Option.EventActions[45],
				StringResources.Option.EventActions[26],
				StringResources.Option.EventActions[27],
				StringResources.Option.EventActions[46],
				StringResources.Option.EventActions[29],
				StringResources.Option.EventActions[30],
				StringResources.Option.EventActions[47],
				StringResources.Option.EventActions[32],
				StringResources.Option.EventActions[33],
				StringResources.Option.EventActions[48],
				StringResources.Option.EventActions[4],
				StringResources.Option._Option[1]
			};
			// The view list without EventActions[50]. _Option[1] follows EventActions[6] directly,
			// for 19 entries.
			string[] event_submenu = new string[]
			{
				StringResources.Option.EventActions[23],
				StringResources.Option.EventActions[24],
				StringResources.Option.EventActions[25],
				StringResources.Option.EventActions[26],
				StringResources.Option.EventActions[27],
				StringResources.Option.EventActions[28],
				StringResources.Option.EventActions[29],
				StringResources.Option.EventActions[30],
				StringResources.Option.EventActions[31],
				StringResources.Option.EventActions[32],
				StringResources.Option.EventActions[33],
				StringResources.Option.EventActions[34],
				StringResources.Option.EventActions[4],
				StringResources.Option.EventActions[38],
				StringResources.Option.EventActions[39],
				StringResources.Option.EventActions[49],
				StringResources.Option.EventActions[7],
				StringResources.Option.EventActions[6],
				StringResources.Option._Option[1]
			};
			// Seven entries: EventActions 15, 58, 59, 60 and 21, followed by the closing pair.
			string[] event_plusbutton = new string[]
			{
				StringResources.Option.EventActions[15],
				StringResources.Option.EventActions[58],
				StringResources.Option.EventActions[59],
				StringResources.Option.EventActions[60],
				StringResources.Option.EventActions[21],
				StringResources.Option.EventActions[50],
				StringResources.Option._Option[1]
			};
			// There are 27 lists, matched by position to the combo array. For example, index 0
			// (tab click) gets the 22-entry list and index 1 (tab double-click) its 19-entry
			// variant. Indices 18 and 19 get the view list and its middle-click variant. Index 26
			// gets the seven-entry list. Moving a combo in its array without moving its list here
			// gives that combo another list.
			string[][] eventOptions = new string[][]
			{
				event_a, event_a_dblclick, event_a, event_a, event_t, event_t, event_t, event_folderview_f, event_folderview_f, event_folderview_f, event_breadcrumb, event_breadcrumb, event_folderview_enter, event_folderview_enter, event_jumplist, event_jumplist, event_menu, event_menu, event_v, event_v_middle, event_folderview, event_folderview, event_submenu, event_submenu, event_v, event_plusbutton, event_u
			};
			// The loop runs to the combo count. EventSource and eventOptions must each hold at
			// least that many entries. Trace at i = 1: lcTabDoubleClick gets label EventSource[1]
			// and the 19-entry double-click list. At i = 25: lcTabPlusButtonClick gets
			// EventSource[25] and the seven-entry plus-button list.
			for (int i = 0; i < this.interactiveEventComboBoxes.Length; i++)
			{
				this.interactiveEventComboBoxes[i].LabelText = StringResources.Option.EventSource[i];

// Entries are appended in list order, so a combo's item positions match the positions in its list
// only if Items was empty before the call.
this.interactiveEventComboBoxes[i].Items.AddRange(eventOptions[i]);
			}
			// Event entries 4 to 10 title the seven event group boxes in table order. Event[17] is
			// not taken in this method; the run skips from 16 to 18.
			this.gbEventTab.Text = StringResources.Option.Event[4];
			this.gbEventView.Text = StringResources.Option.Event[5];
			this.gbEventTree.Text = StringResources.Option.Event[6];
			this.gbEventAddressbar.Text = StringResources.Option.Event[7];
			this.gbEventCommand.Text = StringResources.Option.Event[8];
			this.gbEventWindow.Text = StringResources.Option.Event[9];
			this.gbEventGroupMenu.Text = StringResources.Option.Event[10];
			this.lblEventNavComp.Text = StringResources.Option.Event[11];
			this.lblEventNavFail.Text = StringResources.Option.Event[12];
			this.lblEventWndOpened.Text = StringResources.Option.Event[13];
			this.lblEventWndClosing.Text = StringResources.Option.Event[14];
			this.gbEventSubFolderMenu.Text = StringResources.Option.Event[15];
			this.chbEventIncludeSelViewMdlClick.Text = StringResources.Option.Event[16];
			this.lblEventTabChanged.Text = StringResources.Option.Event[18];
			this.lcNavigationButton.LabelText = StringResources.Option.General[5];
            // Three entries: General 7 and 8, then _Option[1]. The label above comes from
            // General[5].
            this.lcNavigationButton.Items.AddRange(new string[]
            {
                StringResources.Option.General[7],
                StringResources.Option.General[8],
                StringResources.Option._Option[1]
            });
            // The list has two entries, Toolbar 6 and 9. Toolbar 7 and 8 are used by the sole-tab
            // list and the tab bar priority group.
            this.cbcToolbarOptions.DataSource = new string[]
			{
				StringResources.Option.Toolbar[6],
				StringResources.Option.Toolbar[9]
			};
			this.gbShrinkToolbar.Text = StringResources.Option.Toolbar[0];
			// These strings come from StringResources.Global, not from Option. Global.Toolbar 2
			// and 3 at positions 0 and 1 also caption the top and bottom priority radio buttons
			// further down.
			this.cbcAutoShrinkToolbars.DataSource = new string[]
			{
				StringResources.Global.Toolbar[2],
				StringResources.Global.Toolbar[3],
				StringResources.Global.Toolbar[4],
				StringResources.Global.Toolbar[5],
				StringResources.Global.Toolbar[6]
			};
			this.cbcAutoShrinkOnSoleTab.DataSource = new string[]
			{
				StringResources.Option.Toolbar[7],
				StringResources.Option.Toolbar[7]
			};
			// Toolbar 1 to 3 fill positions 0 to 2. Toolbar[0] titles the group box above, and 4
			// and 5 label the delay fields.
			this.cbcShrinkToolbarOpts.DataSource = new string[]
			{
				StringResources.Option.Toolbar[1],
				StringResources.Option.Toolbar[2],
				StringResources.Option.Toolbar[3]
			};
			this.lnToolbarAutoHideDelay.LabelText = StringResources.Option.Toolbar[4];
			this.lnToolbarAutoExpandDelay.LabelText = StringResources.Option.Toolbar[5];
			this.gbTabbarPriority.Text = StringResources.Option.Toolbar[8];
			// The radio captions reuse Global.Toolbar 2 and 3, the same strings as the first two
			// auto-shrink entries.
			this.rbTopTabbarPriority.Text = StringResources.Global.Toolbar[2];
			this.rbBottomTabbarPriority.Text = StringResources.Global.Toolbar[3];
			// Eight entries mixing two tables: FolderView 0 to 3 and 6, then General 3 and 4 at
			// positions 5 and 6, and FolderView[107] last at position 7.
			this.cbcFolderView.DataSource = new string[]
			{
				StringResources.Option.FolderView[0],
				StringResources.Option.FolderView[1],
				StringResources.Option.FolderView[2],
				StringResources.Option.FolderView[3],
				StringResources.Option.FolderView[6],
				StringResources.Option.General[3],
				StringResources.Option.General[4],
				StringResources.Option.FolderView[107]
			};
			// FolderView[74] also captions the first compatible-view tab page, so both first pages
			// share one string.
			this.tabPageFolderView1.Text = StringResources.Option.FolderView[74];
			this.tabPageShellExt.Text = StringResources.Option.FolderView[76];
			this.gbEvbeTecCommands.Text = StringResources.Option.FolderView[77];
			// Two entries, FolderView 78 and 79, directly after the group title FolderView[77].
			this.cbcEvbeTecCommands.DataSource = new string[]
			{
				StringResources.Option.FolderView[78],
				StringResources.Option.FolderView[79]
			};
			this.gbFolderVerbs.Text = StringResources.Option.FolderView[80];
			this.lblFolderVerbs.Text = StringResources.Option.FolderView[81];
			this.cbFolderVerbs.Text = StringResources.Option.FolderView[82];
			this.cgViewBaseBackColor.Text = StringResources.Option.FolderView[67];
			// FolderView 84 and 85 form an active/inactive pair that is reused for three label
			// pairs: background, text and border. One edit changes all three.
			this.lblViewBGActive.Text = StringResources.Option.FolderView[84];
			this.lblViewBGInactive.Text = StringResources.Option.FolderView[85];
			this.cgViewBaseForeColor.Text = StringResources.Option.FolderView[86];
			this.lblViewTextActive.Text = StringResources.Option.FolderView[84];
			this.lblViewTextInactive.Text = StringResources.Option.FolderView[85];
			this.cgViewBorderColors.Text = StringResources.Option.FolderView[89];
			this.lblViewBorderActive.Text = StringResources.Option.FolderView[84];
			this.lblViewBorderInactive.Text = StringResources.Option.FolderView[85];
			this.cgViewIncrementalSearch.Text = StringResources.Option.FolderView[90];
			// Two entries, FolderView 91 and 94. Entries 92 and 93 label the length field and its
			// explanation.
			this.cbcIncrementalSearch.DataSource = new string[]
			{
				StringResources.Option.FolderView[91],
				StringResources.Option.FolderView[94]
			};
			this.lnIncrementaSearch.LabelText = StringResources.Option.FolderView[92];
			this.lblIncrementalSearch.Text = StringResources.Option.FolderView[93];
			// This label takes its text from the tooltip table, OptionTooltip[14], rather than
			// from FolderView.
			this.lblComptiView.Text = StringResources.Option.OptionTooltip[14];
			this.cgCompatListView.Text = StringResources.Option.FolderView[10];
			// Four entries: FolderView 11 to 13 and then FolderView[98].
			this.cbcCompatListView.DataSource = new string[]
			{
				StringResources.Option.FolderView[11],
				StringResources.Option.FolderView[12],
				StringResources.Option.FolderView[13],
				StringResources.Option.FolderView[98]
			};
			this.lnViewColWidthForList.LabelText = StringResources.Option.FolderView[14];
			this.cgCmptblVwSelClmnBg.Text = StringResources.Option.FolderView[68];
			// Three entries: FolderView 69, 95 and 99. The luminosity label below uses
			// FolderView[104].
			this.cbcSelectedColumnColor.DataSource = new string[]
			{
				StringResources.Option.FolderView[69],
				StringResources.Option.FolderView[95],
				StringResources.Option.FolderView[99]
			};
			// The luminosity value is read from Config at the moment this runs and joined with a
			// spaced colon. A value of 40 gives "<FolderView[104]> : 40". The label keeps that
			// number until its text is set again.
			this.lblSelClmnLuminosity.Text = StringResources.Option.FolderView[104] + " : " + Config.SelectedColumnAccentColorLuminosity.ToString();
			// Five colour buttons share _Option[6]. The same string is used later for the
			// extension colour buttons, the group colour button and the preview colour buttons.
			this.btnColorViewBGActive.Text = StringResources.Option._Option[6];
			this.btnColorViewBGInactive.Text = StringResources.Option._Option[6];
			this.btnColorViewTextActive.Text = StringResources.Option._Option[6];
			this.btnColorViewTextInactive.Text = StringResources.Option._Option[6];
			this.btnColorChooseCmptblVwSelClmnBg.Text = StringResources.Option._Option[6];
			this.cgCmptblVwExtColors.Text = StringResources.Option.FolderView[39];
			// Three entries: FolderView 40, 41 and 83.
			this.cbcCustomColorOpt.DataSource = new string[]
			{
				StringResources.Option.FolderView[40],
				StringResources.Option.FolderView[41],
				StringResources.Option.FolderView[83]
			};
			this.clmnViewColorLV.Text = StringResources.Option.FolderView[42];
			// FolderView[43] is shown twice, as this column header and as the conditions label
			// further down.
			this.clmnViewColorCnd.Text = StringResources.Option.FolderView[43];
			this.lblViewExAddPathOrExt.Text = StringResources.Option.FolderView[44];
			this.cgViewForeColor.Text = StringResources.Option.FolderView[47];
			this.cgViewBackColor.Text = StringResources.Option.FolderView[48];
			this.btnChooseViewExtColorFore.Text = StringResources.Option._Option[6];
			this.btnChooseViewExtColorBack.Text = StringResources.Option._Option[6];
			this.lblViewExtColorConditions.Text = StringResources.Option.FolderView[43];
			this.gpViewColorTypes.Text = StringResources.Option.FolderView[49];
			this.gpViewColorLines.Text = StringResources.Option.FolderView[50];
			this.gpViewColorViews.Text = StringResources.Option.FolderView[51];
			this.gpViewColorPath.Text = StringResources.Option.FolderView[52];
			this.gpViewColorLocation.Text = StringResources.Option.FolderView[57];
			this.btnViewColorsDefaultStripes.Text = StringResources.Option.FolderView[71];
			// ViewColorManager.LocalizedStrings is consumed in one ordered run. Entries 0 to 2 go
			// here, 3 to 8 to the view list, 9 and 10 to the odd/even radios, 11 and 12 to the
			// subject list, and 13 to 15 to the location list.
			this.cbcViewColorTypes.DataSource = new string[]
			{
				ViewColorManager.LocalizedStrings[0],
				ViewColorManager.LocalizedStrings[1],
				ViewColorManager.LocalizedStrings[2]
			};
			this.cbcViewColorViews.DataSource = new string[]
			{
				ViewColorManager.LocalizedStrings[3],
				ViewColorManager.LocalizedStrings[4],
				ViewColorManager.LocalizedStrings[5],
				ViewColorManager.LocalizedStrings[6],
				ViewColorManager.LocalizedStrings[7],
				ViewColorManager.LocalizedStrings[8]
			};
			this.rbColorLineCondOdd.Text = ViewColorManager.LocalizedStrings[9];
			this.rbColorLineCondEven.Text = ViewColorManager.LocalizedStrings[10];
			this.cbcViewColorSubject.DataSource = new string[]
			{
				ViewColorManager.LocalizedStrings[11],
				ViewColorManager.LocalizedStrings[12]
			};
			this.cbcViewColorLocation.DataSource = new string[]
			{
				ViewColorManager.LocalizedStrings[13],
				ViewColorManager.LocalizedStrings[14],
				ViewColorManager.LocalizedStrings[15]
			};
			this.tabPageCmptblVw1.Text = StringResources.Option.FolderView[74];
			this.tabPageCmptblVw2.Text = StringResources.Option.FolderView[75];
			this.tabPageCmptblVw3.Text = StringResources.Option.FolderView[87];
			this.lblWatermarkFolderType.Text = StringResources.Option.FolderView[88];
			// Each call passes a Windows indirect string reference of the form "@module,-id" that
			// points into shell32.dll, together with an English text. Reading from shell32 gives
			// these labels text from the shell itself rather than from the language file.
			this.lblWatermark_Def.Text = StringResources.LoadIndirectString("@shell32.dll,-29990", "General items", true);
			this.lblWatermark_Doc.Text = StringResources.LoadIndirectString("@shell32.dll,-29984", "Documents", true);
			this.lblWatermark_Pct.Text = StringResources.LoadIndirectString("@shell32.dll,-29998", "Pictures", true);
			this.lblWatermark_Msc.Text = StringResources.LoadIndirectString("@shell32.dll,-30000", "Music", true);
			this.lblWatermark_Mov.Text = StringResources.LoadIndirectString("@shell32.dll,-29999", "Videos", true);
			// The chained assignment stores FolderView[100] on both dynamic colour buttons.
			this.btnDynamicColorFore.Text = (this.btnDynamicColorBack.Text = StringResources.Option.FolderView[100]);
			// The ExtraView[0] and [1] pairing runs crosswise here. The second-view radio and the
			// bottom group share ExtraView[0], and the third-view radio and the left group share
			// ExtraView[1].
			this.rbPriority2ndView.Text = StringResources.Option.ExtraView[0];
			this.rbPriority3rdView.Text = StringResources.Option.ExtraView[1];
			this.gbExtraViewPriority.Text = StringResources.Option.ExtraView[2];
			this.gbExtraViewLeft.Text = StringResources.Option.ExtraView[1];
			this.gbExtraViewBottom.Text = StringResources.Option.ExtraView[0];
			// Left and bottom get two separate but identical six-entry arrays: ExtraView 19, 3, 4,
			// 6, 14 and 15. Positions therefore mean the same in both lists.
			this.cbcExtraViewLeft.DataSource = new string[]
			{
				StringResources.Option.ExtraView[19],
				StringResources.Option.ExtraView[3],
				StringResources.Option.ExtraView[4],
				StringResources.Option.ExtraView[6],
				StringResources.Option.ExtraView[14],
				StringResources.Option.ExtraView[15]
			};
			this.cbcExtraViewBottom.DataSource = new string[]
			{
				StringResources.Option.ExtraView[19],
				StringResources.Option.ExtraView[3],
				StringResources.Option.ExtraView[4],
				StringResources.Option.ExtraView[6],
				StringResources.Option.ExtraView[14],
				StringResources.Option.ExtraView[15]
			};
			this.lcExtraViewAddressBarLeft.LabelText = StringResources.Option.ExtraView[7];

// The address-bar lists for left and bottom have the same three entries. The third is the shared
// _Option[1].
this.lcExtraViewAddressBarLeft.Items.AddRange(new string[]
	{
		StringResources.Option.ExtraView[9],
		StringResources.Option.ExtraView[10],
		StringResources.Option._Option[1]
	});
			this.lcExtraViewAddressBarBottom.LabelText = StringResources.Option.ExtraView[7];

this.lcExtraViewAddressBarBottom.Items.AddRange(new string[]
	{
		StringResources.Option.ExtraView[9],
		StringResources.Option.ExtraView[10],
		StringResources.Option._Option[1]
	});
			this.lcExtraViewNavButtonLeft.LabelText = StringResources.Option.ExtraView[8];

// The navigation-button lists put ExtraView[12] before ExtraView[11]. Position 0 is therefore the
// higher index.
this.lcExtraViewNavButtonLeft.Items.AddRange(new string[]
	{
		StringResources.Option.ExtraView[12],
		StringResources.Option.ExtraView[11],
		StringResources.Option._Option[1]
	});
			this.lcExtraViewNavButtonBottom.LabelText = StringResources.Option.ExtraView[8];

this.lcExtraViewNavButtonBottom.Items.AddRange(new string[]
	{
		StringResources.Option.ExtraView[12],
		StringResources.Option.ExtraView[11],
		StringResources.Option._Option[1]
	});
			// Three entries: ExtraView 13, 16 and 18.
			this.cbcExtraViewGeneral.DataSource = new string[]
			{
				StringResources.Option.ExtraView[13],
				StringResources.Option.ExtraView[16],
				StringResources.Option.ExtraView[18]
			};
			this.lcExtraViewTabLocBottom.LabelText = StringResources.Option.ExtraView[5];

// The tab-location lists repeat the address-bar entries ExtraView 9 and 10 and _Option[1], so
// position 1 means the same text in all four lists of this kind.
this.lcExtraViewTabLocBottom.Items.AddRange(new string[]
	{
		StringResources.Option.ExtraView[9],
		StringResources.Option.ExtraView[10],
		StringResources.Option._Option[1]
	});
			this.lcExtraViewTabLocLeft.LabelText = StringResources.Option.ExtraView[5];

this.lcExtraViewTabLocLeft.Items.AddRange(new string[]
	{
		StringResources.Option.ExtraView[9],
		StringResources.Option.ExtraView[10],
		StringResources.Option._Option[1]
	});
			// Both default lists pair ExtraView[17] with Window[12], which also captions the
			// do-not-close-default-tab checkbox.
			this.cbcExtraViewLeftDefault.DataSource = new string[]
			{
				StringResources.Option.ExtraView[17],
				StringResources.Option.Window[12]
			};
			this.cbcExtraViewBottomDefault.DataSource = new string[]
			{
				StringResources.Option.ExtraView[17],
				StringResources.Option.Window[12]
			};
			this.gpTabSize.Text = StringResources.Option.Appearance[0];
			this.lcTabSizeMode.LabelText = StringResources.Option.Appearance[1];

// Three entries: Appearance 17, 5 and 18. Appearance[5] at position 1 is also the tab width label
// just below.
this.lcTabSizeMode.Items.AddRange(new string[]
	{
		StringResources.Option.Appearance[17],
		StringResources.Option.Appearance[5],
		StringResources.Option.Appearance[18]
	});
			this.lnTabHeight.LabelText = StringResources.Option.Appearance[2];
			this.lnTabWidth.LabelText = StringResources.Option.Appearance[5];
			// Appearance 3 and 4 label the maximum and minimum widths. Appearance[47] labels the
			// padding, far from the rest of this run.
			this.lnTabWidthMax.LabelText = StringResources.Option.Appearance[3];
			this.lnTabWidthMin.LabelText = StringResources.Option.Appearance[4];
			this.lnTabPadding.LabelText = StringResources.Option.Appearance[47];
			this.gpTabText.Text = StringResources.Option.Appearance[6];
			// Both choose-font buttons share Appearance[7].
			this.btnChooseTabFont.Text = StringResources.Option.Appearance[7];
			this.btnChooseMenuFont.Text = StringResources.Option.Appearance[7];
			this.lcTabTextAlignment.LabelText = StringResources.Option.Appearance[8];

// Two entries, Appearance 19 and 20.
this.lcTabTextAlignment.Items.AddRange(new string[]
	{
		StringResources.Option.Appearance[19],
		StringResources.Option.Appearance[20]
	});
			this.gpTabTextClr.Text = StringResources.Option.Appearance[9];
			this.btnActTxtClr.Text = StringResources.Option.Appearance[10];
			this.btnInactTxtClr.Text = StringResources.Option.Appearance[11];
			this.cgTabShadowClr.Text = StringResources.Option.Appearance[12];
			// The shadow colour buttons reuse the active/inactive captions Appearance 10 and 11
			// from the text colour buttons.
			this.btnShadowAct.Text = StringResources.Option.Appearance[10];
			this.btnShadowIna.Text = StringResources.Option.Appearance[11];
			this.btnTabTextDefault.Text = StringResources.Option._Option[2];
			this.btnMenuFontDefault.Text = StringResources.Option._Option[2];
			this.lnTabTextOffsetX.LabelText = StringResources.Option.Appearance[14];
			this.gbActiveTabFontStyle.Text = StringResources.Option.Appearance[60];
			// Four entries, Appearance 61 to 64, after the group title Appearance[60].
			this.cbcActiveTabFontStyle.DataSource = new string[]
			{
				StringResources.Option.Appearance[61],
				StringResources.Option.Appearance[62],
				StringResources.Option.Appearance[63],
				StringResources.Option.Appearance[64]
			};
			this.gbTabIcon.Text = StringResources.Option.Appearance[65];
			this.lnTabIconOffsetX.LabelText = StringResources.Option.Appearance[66];
			this.gpTabBackGround.Text = StringResources.Option.Appearance[15];
			this.lcTabDrawMode.LabelText = StringResources.Option.Appearance[16];

// The first two entries are literal strings, not table lookups, so they read the same in every
// language. Positions 2 and 3 come from Appearance 22 and 23.
this.lcTabDrawMode.Items.AddRange(new string[]
	{
		"Visual Style / GDI",
		"Visual Style / GDI+",
		StringResources.Option.Appearance[22],
		StringResources.Option.Appearance[23]
	});
			this.lblTabSkinPath.Text = StringResources.Option.Appearance[24];
			this.lblClassicHilight.Text = StringResources.Option.Appearance[25];
			this.btnChooseClassicHiliteColor.Text = StringResources.Option.Appearance[26];
			this.btnDownloadTabSkin.Text = StringResources.Option.Appearance[46];
			this.gbTabCloseButton.Text = StringResources.Option.Appearance[51];
			this.chbTabCloseButtonSkin.Text = StringResources.Option.Appearance[52];
			this.lnTabCloseButtonOffsetX.LabelText = StringResources.Option.Appearance[53];
			this.gbTabLockImage.Text = StringResources.Option.Appearance[57];
			this.chbTabLockSkin.Text = StringResources.Option.Appearance[58];
			this.lnTabLockImageOffsetX.LabelText = StringResources.Option.Appearance[59];
			// The assignment chain puts _Option[9] on both sizing-margin labels.
			this.lblSizingMarginExpl.Text = (this.lblDeskTopToolSizingMargin.Text = StringResources.Option._Option[9]);
			this.cgToolBarColor.Text = StringResources.Option.Appearance[28];
			this.cgVerticalBarColor.Text = StringResources.Option.Appearance[29];
			this.cgBottomBarColor.Text = StringResources.Option.Appearance[30];
			// Three colour buttons receive Appearance[26] through one chain. The classic highlight
			// button and both navigation pane buttons use the same string.
			this.btnChooseToolbarColor.Text = (this.btnVertVBarBGColor.Text = (this.btnBottomBarBGColor.Text = StringResources.Option.Appearance[26]));
			this.cgToolbarImage.Text = StringResources.Option.Appearance[31];
			this.lcToolbarImageMode.LabelText = StringResources.Option.Appearance[32];

// Four entries, Appearance 38 to 41, after the mode label Appearance[32].
this.lcToolbarImageMode.Items.AddRange(new string[]
	{
		StringResources.Option.Appearance[38],
		StringResources.Option.Appearance[39],
		StringResources.Option.Appearance[40],
		StringResources.Option.Appearance[41]
	});
			this.lcMenuRenderer.LabelText = StringResources.Option.Appearance[34];

// Six entries whose first three run backwards: Appearance 44, 43, 42, then 45, 67 and 68. Position
// 0 holds the highest of the first three indices.
this.lcMenuRenderer.Items.AddRange(new string[]
	{
		StringResources.Option.Appearance[44],
		StringResources.Option.Appearance[43],
		StringResources.Option.Appearance[42],
		StringResources.Option.Appearance[45],
		StringResources.Option.Appearance[67],
		StringResources.Option.Appearance[68]
	});
			// Appearance[35] also labels the desktop menu opacity further down.
			this.lcMenuOpacity.LabelText = StringResources.Option.Appearance[35];
			this.lnMenuMaxChar.LabelText = StringResources.Option.Appearance[36];
			this.chbMenuKeyDisplayString.Text = StringResources.Option.Appearance[37];
			this.tabPageAppearanceTab.Text = StringResources.Option.Appearance[48];
			this.tabPageAppearanceTabButtons.Text = StringResources.Option.Appearance[49];
			this.tabPageAppearanceToolbar.Text = StringResources.Option.Appearance[27];
			this.tabPageAppearanceMenu.Text = StringResources.Option.Appearance[33];
			// The folder view appearance page takes its caption from OptionGenre[7] rather than
			// from the Appearance table.
			this.tabPageAppearanceFolderView.Text = StringResources.Option.OptionGenre[7];
			this.tabPageAppearanceTree.Text = StringResources.Option.Appearance[54];
			this.cgNavPaneBkClr.Text = StringResources.Option.Appearance[55];
			this.cgNavPaneTxtClr.Text = StringResources.Option.Appearance[56];
			this.btnChooseNavPaneBkColor.Text = StringResources.Option.Appearance[26];
			this.btnChooseNavPaneTxtColor.Text = StringResources.Option.Appearance[26];
			this.btnAddPlaceToGroup.Text = StringResources.Option.Group[0];
			this.btnNewGroupItem.Text = StringResources.Option.Group[1];
			this.btnRemoveGroup.Text = StringResources.Option.Group[2];
			this.btnAddGroupSeparator.Text = StringResources.Option.Group[3];
			this.btnStartUpGroup.Text = StringResources.Option.Group[4];
			this.chbGroupKey.Text = StringResources.Option.Group[5];
			// Three entries, Group 6 to 8.
			this.cbcGroup.DataSource = new string[]
			{
				StringResources.Option.Group[6],
				StringResources.Option.Group[7],
				StringResources.Option.Group[8]
			};
			this.cgGroupSubItems.Text = StringResources.Option.Group[9];
			this.chbGroupItemSubFolderMenu.Text = StringResources.Option.Group[10];
			this.lcGroupStartUpIndication.LabelText = StringResources.Option.Group[11];

// Two Group entries followed by the shared _Option[1].
this.lcGroupStartUpIndication.Items.AddRange(new string[]
	{
		StringResources.Option.Group[13],
		StringResources.Option.Group[14],
		StringResources.Option._Option[1]
	});
			this.lcGroupStartUpTabInsertPos.LabelText = StringResources.Option.Group[12];

this.lcGroupStartUpTabInsertPos.Items.AddRange(new string[]
	{
		StringResources.Option.Group[15],
		StringResources.Option.Group[16]
	});
			this.btnLockGroupSubItem.Text = StringResources.Option.Group[17];
			this.chbGroupColor.Text = StringResources.Option.Group[18];
			this.lcGroupColor.LabelText = StringResources.Option.Group[19];

// Four entries, Group 20 to 23. Group[24] captions the colour-to-menu checkbox below.
this.lcGroupColor.Items.AddRange(new string[]
	{
		StringResources.Option.Group[20],
		StringResources.Option.Group[21],
		StringResources.Option.Group[22],
		StringResources.Option.Group[23]
	});
			this.chbGroupColorToMenu.Text = StringResources.Option.Group[24];
			// The set and clear icon captions, _Option 7 and 8, are shared by the group page and
			// the application page.
			this.btnGroupSetIcon.Text = StringResources.Option._Option[7];
			this.btnGroupClearIcon.Text = StringResources.Option._Option[8];
			this.btnChooseColorGroup.Text = StringResources.Option._Option[6];
			this.tabPageGroup1.Text = StringResources.Option.Group[25];
			this.tabPageGroup2.Text = StringResources.Option.Group[26];
			this.btnAddApplicationFolder.Text = StringResources.Option.AppLauncher[0];
			this.btnNewApplicationItem.Text = StringResources.Option.AppLauncher[1];
			this.btnRemoveApplication.Text = StringResources.Option.AppLauncher[2];
			this.btnAddApplicationSeparator.Text = StringResources.Option.AppLauncher[3];
			this.lblApps_Path.Text = StringResources.Option.AppLauncher[4];
			this.lblApps_Args.Text = StringResources.Option.AppLauncher[5];
			this.lblApps_Working.Text = StringResources.Option.AppLauncher[6];
			this.chbApplicationKey.Text = StringResources.Option.AppLauncher[7];
			this.btnAppSetIcon.Text = StringResources.Option._Option[7];
			this.btnAppClearIcon.Text = StringResources.Option._Option[8];
			this.lblCommandBar.Text = StringResources.Option.Commandbar[0];
			this.lblCommandBarImage.Text = StringResources.Option.Commandbar[4];
			this.btnEditCommand.Text = StringResources.Dialogs.Buttons[16];
			this.btnBrowsePlugin.Text = StringResources.Option.Plugin[0];
			// These PluginView captions are static members. The assignments affect every
			// PluginView, not only views in this dialog.
			PluginView.BTN_OPTION = StringResources.Option.Plugin[1];
			PluginView.BTN_DISABLE = StringResources.Option.Plugin[2];
			PluginView.BTN_ENABLE = StringResources.Option.Plugin[3];
			PluginView.BTN_REMOVE = StringResources.Option.Plugin[4];
			PluginView.MNU_PLUGINABOUT = StringResources.Option.Plugin[5];
			this.chb3rdPartyPlugin.Text = StringResources.Option.Plugin[7];
			this.btnCopyKeys.Text = StringResources.Option.KeyShortcut[0];
			this.btnCollapseAll.Text = StringResources.Option.KeyShortcut[1];
			this.clmKeys_Action.Text = StringResources.Option.KeyShortcut[2];
			this.clmKeys_Key.Text = StringResources.Option.KeyShortcut[3];
			// Ten group names: KeyShortcut 4 to 10, then 16 to 18. They are kept in a field rather
			// than placed on a control here. KeyShortcut 11 and 15 caption the one-key checkbox
			// and the pass-through label instead.
			this.keyShortcutGroupNames = new string[]
			{
				StringResources.Option.KeyShortcut[4],
				StringResources.Option.KeyShortcut[5],
				StringResources.Option.KeyShortcut[6],
				StringResources.Option.KeyShortcut[7],
				StringResources.Option.KeyShortcut[8],
				StringResources.Option.KeyShortcut[9],
				StringResources.Option.KeyShortcut[10],
				StringResources.Option.KeyShortcut[16],
				StringResources.Option.KeyShortcut[17],
				StringResources.Option.KeyShortcut[18]
			};
			this.chbAllowOnekey.Text = StringResources.Option.KeyShortcut[11];
			this.lblKeyshortcutsPassThru.Text = StringResources.Option.KeyShortcut[15];
			this.cgPreview.Text = StringResources.Option.Preview[0];
			// Twelve entries: Preview 1 to 9 at positions 0 to 8, then Preview 35, 41 and 47.
			// Position 5 holds Preview[6], the entry that later gets its own tooltip.
			this.cbcPreview.DataSource = new string[]
			{
				StringResources.Option.Preview[1],
				StringResources.Option.Preview[2],
				StringResources.Option.Preview[3],
				StringResources.Option.Preview[4],
				StringResources.Option.Preview[5],
				StringResources.Option.Preview[6],
				StringResources.Option.Preview[7],
				StringResources.Option.Preview[8],
				StringResources.Option.Preview[9],
				StringResources.Option.Preview[35],
				StringResources.Option.Preview[41],
				StringResources.Option.Preview[47]
			};
			this.lnPreviewSlideShow.LabelText = StringResources.Option.Preview[42];
			this.gpPreviewWnd.Text = StringResources.Option.Preview[10];
			this.lnPreviewMaxWidth.LabelText = StringResources.Option.Preview[11];
			this.lnPreviewMovieMaxWidth.LabelText = StringResources.Option.Preview[12];
			this.lnTextPreviewMaxWidth.LabelText = StringResources.Option.Preview[13];
			this.lnTextPreviewSizeKB.LabelText = StringResources.Option.Preview[14];
			this.gpPreviewFullScreenMonitor.Text = StringResources.Option.Preview[28];
			this.lcPreviewFullScreenMonitor.LabelText = StringResources.Option.Preview[29];

// Four entries, Preview 31 to 34. The fixed-monitor combo below only gets its label here.
this.lcPreviewFullScreenMonitor.Items.AddRange(new string[]
	{
		StringResources.Option.Preview[31],
		StringResources.Option.Preview[32],
		StringResources.Option.Preview[33],
		StringResources.Option.Preview[34]
	});
			this.lcPreviewFullScreenFixedMonitor.LabelText = StringResources.Option.Preview[30];
			this.lcPreviewFullScreenInfo.LabelText = StringResources.Option.Preview[38];

// Preview 39 and 40 followed by _Option[1].
this.lcPreviewFullScreenInfo.Items.AddRange(new string[]
	{
		StringResources.Option.Preview[39],
		StringResources.Option.Preview[40],
		StringResources.Option._Option[1]
	});
			this.gpPreviewExt.Text = StringResources.Option.Preview[17];
			this.rbPreviewPicture.Text = StringResources.Option.Preview[18];
			this.rbPreviewMedia.Text = StringResources.Option.Preview[19];
			this.rbPreviewText.Text = StringResources.Option.Preview[20];
			this.lnPreviewDelay.LabelText = StringResources.Option.Preview[27];
			this.lcPreviewOpacity.LabelText = StringResources.Option.Preview[23];
			this.lnPreviewMaxCacheSize.LabelText = StringResources.Option.Preview[24];
			this.btnClearPreviewCache.Text = StringResources.Option.Preview[25];
			// Preview[26] serves twice. This label shows it bare, and the title label further down
			// appends a spaced colon.
			this.lblPreviewVol.Text = StringResources.Option.Preview[26];
			this.gpPreviewFont.Text = StringResources.Option.Preview[15];
			this.btnChoosePreviewFont.Text = StringResources.Option.Preview[16];
			this.btnPreviewFontDefault.Text = StringResources.Option._Option[2];
			this.lblPreviewVolTitle.Text = StringResources.Option.Preview[26] + " : ";
			this.cgPreviewForeColor.Text = StringResources.Option.Preview[36];
			this.cgPreviewBackColor.Text = StringResources.Option.Preview[37];
			this.btnPreviewForeColor.Text = StringResources.Option._Option[6];
			this.btnPreviewBackColor.Text = StringResources.Option._Option[6];
			this.lblPreviewFullscreen.Text = StringResources.Option.Preview[43];
			this.tabPagePreview1.Text = StringResources.Option.Preview[44];
			this.tabPagePreview2.Text = StringResources.Option.Preview[45];
			this.tabPagePreview3.Text = StringResources.Option.Preview[46];
			this.cgSubFolderMenu.Text = StringResources.Option.SubFolderMenu[0];
			// Twelve entries: SubFolderMenu 1 to 11, then 22. Position 9 holds SubFolderMenu[10],
			// which later receives an image.
			this.cbcSubFolderMenu.DataSource = new string[]
			{
				StringResources.Option.SubFolderMenu[1],
				StringResources.Option.SubFolderMenu[2],
				StringResources.Option.SubFolderMenu[3],
				StringResources.Option.SubFolderMenu[4],
				StringResources.Option.SubFolderMenu[5],
				StringResources.Option.SubFolderMenu[6],
				StringResources.Option.SubFolderMenu[7],
				StringResources.Option.SubFolderMenu[8],
				StringResources.Option.SubFolderMenu[9],
				StringResources.Option.SubFolderMenu[10],
				StringResources.Option.SubFolderMenu[11],
				StringResources.Option.SubFolderMenu[22]
			};
			this.chbSubDirTipForVersatileBarH.Text = StringResources.Option.SubFolderMenu[12];
			this.chbSubDirTipForVersatileBarV.Text = StringResources.Option.SubFolderMenu[13];
			this.lcSubDirTipMenuOpacity.LabelText = StringResources.Option.SubFolderMenu[14];
			this.lnDragHoverMenuDelay.LabelText = StringResources.Option.SubFolderMenu[15];
			this.lnPreviewDelayOnMenu.LabelText = StringResources.Option.SubFolderMenu[16];
			this.lcSubDirTipSorting.LabelText = StringResources.Option.SubFolderMenu[17];

this.lcSubDirTipSorting.Items.AddRange(new string[]
	{
		StringResources.Option.SubFolderMenu[18],
		StringResources.Option.SubFolderMenu[19],
		StringResources.Option.SubFolderMenu[20],
		StringResources.Option.SubFolderMenu[21],
		StringResources.Option._Option[1]
	});
			// The desktop tool strings come from StringResources.DesktopTool._DesktopTool, a table
			// separate from Option.DesktopTool used further down.
			this.cgbDesktopTool.Text = StringResources.DesktopTool._DesktopTool[1];

// Only items are added to this combo here. Its four entries are _DesktopTool 16, 12 and 13 and
// then _Option[1].
this.lcbDesktopMenu.Items.AddRange(new string[]
	{
		StringResources.DesktopTool._DesktopTool[16],
		StringResources.DesktopTool._DesktopTool[12],
		StringResources.DesktopTool._DesktopTool[13],
		StringResources.Option._Option[1]
	});
			// Five entries in the order _DesktopTool 7, 8, 10, 9, 11. Positions 2 and 3 are
			// swapped relative to table order.
			this.cbcDesktopMenu.DataSource = new string[]
			{
				StringResources.DesktopTool._DesktopTool[7],
				StringResources.DesktopTool._DesktopTool[8],
				StringResources.DesktopTool._DesktopTool[10],
				StringResources.DesktopTool._DesktopTool[9],
				StringResources.DesktopTool._DesktopTool[11]
			};
			this.cgDesktopToolTitleImage.Text = StringResources.Option.DesktopTool[1];
			this.lblDesktopToolTitleImage.Text = StringResources.Option.DesktopTool[2];
			this.btnDownloadDesktopSkin.Text = StringResources.Option.DesktopTool[3];
			// Three entries from two tables: Option.DesktopTool 4 and 6, then _DesktopTool[5].
			this.cbcDesktopTool.DataSource = new string[]
			{
				StringResources.Option.DesktopTool[4],
				StringResources.Option.DesktopTool[6],
				StringResources.DesktopTool._DesktopTool[5]
			};
			this.lcbDesktopMenuOpacity.LabelText = StringResources.Option.Appearance[35];
			this.chbPlaySound.Text = StringResources.Option.Sounds[0];
			this.chbNavSound.Text = StringResources.Option.Sounds[1];
			// Sounds 2 to 6 label the operation sound explanation and its four groups. The session
			// checkbox skips to Sounds[10].
			this.lblOperationSounds.Text = StringResources.Option.Sounds[2];
			this.cgOperationSoundCopy.Text = StringResources.Option.Sounds[3];
			this.cgOperationSoundCut.Text = StringResources.Option.Sounds[4];
			this.cgOperationSoundPaste.Text = StringResources.Option.Sounds[5];
			this.cgOperationSoundDelete.Text = StringResources.Option.Sounds[6];
			this.chbSoundSystemSession.Text = StringResources.Option.Sounds[10];
			// The Miscs entries 0 to 4 and 8 onward are used here, apart from 3 and 13, which went
			// to the export and import buttons near the top.
			this.cgSaveSettings.Text = StringResources.Option.Miscs[0];
			this.lnSaveSettingInterval.LabelText = StringResources.Option.Miscs[1];
			this.lblSaveSettingDir.Text = StringResources.Option.Miscs[2];
			this.btnLoadDefaultSetting.Text = StringResources.Option.Miscs[4];
			this.gpDon.Text = StringResources.Option.Miscs[8];
			this.btnClearNoDialogFlags.Text = StringResources.Option.Miscs[9];
			this.gpBugReport.Text = StringResources.Option.Miscs[12];
			this.btnDelACSource.Text = StringResources.Option.Miscs[14];
			this.btnRebuildShellIconCache.Text = StringResources.Option.Miscs[15];
			this.btnClearFolderSettings.Text = StringResources.Option.Miscs[16];
			this.btnSaveDesktopIconPos.Text = StringResources.Option.Miscs[17];
			this.btnLoadDesktopIconPos.Text = StringResources.Option.Miscs[18];
			this.gbDeleteMRUs.Text = StringResources.Option.Miscs[19];
			this.btnDeleteMRU_RunMRU.Text = StringResources.Option.Miscs[20];
			this.btnDeleteMRU_TypedPaths.Text = StringResources.Option.Miscs[21];
			this.btnDeleteMRU_WordWheelQuery.Text = StringResources.Option.Miscs[22];
			this.btnDeleteMRU_RecentDocs.Text = StringResources.Option.Miscs[23];
			this.btnDeleteMRU_StartMenu.Text = StringResources.Option.Miscs[24];
			// The first misc tab page takes OptionGenre[20]; the other two take Miscs 25 and 26.
			this.tabPage1Miscs.Text = StringResources.Option.OptionGenre[20];
			this.tabPage2Miscs.Text = StringResources.Option.Miscs[25];
			this.tabPage3Miscs.Text = StringResources.Option.Miscs[26];
			this.lcScriptingDefaultView.LabelText = StringResources.Option.Miscs[27];

// Two entries, Miscs 28 and 29.
this.lcScriptingDefaultView.Items.AddRange(new string[]
	{
		StringResources.Option.Miscs[28],
		StringResources.Option.Miscs[29]
	});
			// These three captions are not looked up in the string tables. QEnvironment.IsJapanese
			// selects one of two built-in sentences, so a language file cannot change them.
			this.chbAllCopyCreationTime.Text = (QEnvironment.IsJapanese ? "(実験的) ファイルの「作成日時」を変更せずにコピーします。これはEvbeTecの機能を介してコピーしたときのみ有効です。タブやコマンドボタン、メニューにドロップしたとき。Ctrl+Vキーを押下したとき、コマンドボタンのアドバンストコマンドでコピーしたときなど。ビュー間でドラッグ＆ドロップしたときは有効になりません。" : "(experimental) Copies without changing \"Date created\" of files and folders. This is effective only when copy is done using EvbeTec functions — drop & drop to tabs / command buttons / menus, Ctrl+V, advanced commands, etc. This will be not effective when copied by drag & drop between views or by other applications.");
			this.chbLogFileOperation.Text = (QEnvironment.IsJapanese ? "(実験的) ファイル操作のログを記録します。現在はキーボードからの操作と、いくつかのコンテキストメニューのコマンドのみを対象としています。" : "(experimental) Traces file operations and records log. Currently it records file operations done by keyboard.");
			this.chbHashOnFileOperation.Text = (QEnvironment.IsJapanese ? "(実験的) ファイルのコピー / 移動時に、ファイルのハッシュを計算して比較します。" : "(experimental) Check file hashes on copying or moving files.");
			// Only the Japanese case sets this caption. In every other language the button keeps
			// the text it already had.
			if (QEnvironment.IsJapanese)
			{
				this.btnOpenLogWindow.Text = "ログウィンドウを表示";
			}
			// SetToolTip holds one text per control, so a later call for the same control replaces
			// an earlier one.
			this.toolTip.SetToolTip(this.lblVer, StringResources.Option.OptionTooltip[0]);
			this.toolTip.SetToolTip(this.btnUpGroup, StringResources.Option.OptionTooltip[1]);
			this.toolTip.SetToolTip(this.btnUpApplication, StringResources.Option.OptionTooltip[1]);
			this.toolTip.SetToolTip(this.btnDownGroup, StringResources.Option.OptionTooltip[2]);
			this.toolTip.SetToolTip(this.btnDownApplication, StringResources.Option.OptionTooltip[2]);
			this.toolTip.SetToolTip(this.btnStartUpGroup, StringResources.Option.OptionTooltip[3]);
			this.toolTip.SetToolTip(this.btnCreateQTGFile, StringResources.Option.OptionTooltip[4]);
			this.toolTip.SetToolTip(this.btnLoadDefaultSetting, StringResources.Option.OptionTooltip[5]);
			this.toolTip.SetToolTip(this.chbDoNotCloseDefaultTab, StringResources.Option.OptionTooltip[7]);
			this.toolTip.SetToolTip(this.lnTextPreviewMaxWidth, StringResources.Option.OptionTooltip[8]);
			this.toolTip.SetToolTip(this.nudTextPreviewMaxHeight, StringResources.Option.OptionTooltip[8]);
			// OptionTooltip[9] is shared by nine file-choose buttons, and OptionTooltip[10] by the
			// three browse buttons that follow.
			this.toolTip.SetToolTip(this.btnSelectLanguageFile, StringResources.Option.OptionTooltip[9]);
			this.toolTip.SetToolTip(this.btnSelectApplicationFile, StringResources.Option.OptionTooltip[9]);
			this.toolTip.SetToolTip(this.btnSelectTabImage, StringResources.Option.OptionTooltip[9]);
			this.toolTip.SetToolTip(this.btnSelectToolbarImage, StringResources.Option.OptionTooltip[9]);
			this.toolTip.SetToolTip(this.btnSelectDesktopToolTitleImage, StringResources.Option.OptionTooltip[9]);
			this.toolTip.SetToolTip(this.btnChooseCopySound, StringResources.Option.OptionTooltip[9]);
			this.toolTip.SetToolTip(this.btnChooseCutSound, StringResources.Option.OptionTooltip[9]);
			this.toolTip.SetToolTip(this.btnChoosePasteSound, StringResources.Option.OptionTooltip[9]);
			this.toolTip.SetToolTip(this.btnChooseDeleteSound, StringResources.Option.OptionTooltip[9]);
			this.toolTip.SetToolTip(this.btnBrowseApplicationFolder, StringResources.Option.OptionTooltip[10]);
			this.toolTip.SetToolTip(this.btnBrowseDefaultTab, StringResources.Option.OptionTooltip[10]);
			this.toolTip.SetToolTip(this.btnBrowseSaveSetting, StringResources.Option.OptionTooltip[10]);
			this.toolTip.SetToolTip(this.btnAddToken_Arg, StringResources.Option.OptionTooltip[11]);
			this.toolTip.SetToolTip(this.btnAddToken_Wrk, StringResources.Option.OptionTooltip[11]);
			this.toolTip.SetToolTip(this.lblPreviewVol, StringResources.Option.OptionTooltip[12]);
			this.toolTip.SetToolTip(this.btnClearPreviewCache, StringResources.Option.OptionTooltip[13]);
			this.toolTip.SetToolTip(this.btnLockGroupSubItem, StringResources.Option.OptionTooltip[18]);
			this.toolTip.SetToolTip(this.btnViewColorRemoveItem, StringResources.Option.OptionTooltip[19]);
			this.toolTip.SetToolTip(this.btnPreviewRemoveExt, StringResources.Option.OptionTooltip[19]);
			this.toolTip.SetToolTip(this.btnBrowseViewExtColorTarget, StringResources.Option.OptionTooltip[20]);
			// This tooltip is attached to the group box itself, not to a control inside it.
			this.toolTip.SetToolTip(this.gbTabCloseButton, StringResources.Option.OptionTooltip[21]);
			// These calls come after the earlier OptionTooltip[1] and [2] tooltips, so the up and
			// down buttons for groups and applications end up showing the Dialogs.Buttons 12 and
			// 13 text returned by RemoveMnemonicChar.
			this.toolTip.SetToolTip(this.btnUpGroup, OptionDialog.RemoveMnemonicChar(StringResources.Dialogs.Buttons[12]));
			this.toolTip.SetToolTip(this.btnDownGroup, OptionDialog.RemoveMnemonicChar(StringResources.Dialogs.Buttons[13]));
			this.toolTip.SetToolTip(this.btnUpApplication, OptionDialog.RemoveMnemonicChar(StringResources.Dialogs.Buttons[12]));
			this.toolTip.SetToolTip(this.btnDownApplication, OptionDialog.RemoveMnemonicChar(StringResources.Dialogs.Buttons[13]));
			this.toolTip.SetToolTip(this.btnViewColorUp, OptionDialog.RemoveMnemonicChar(StringResources.Dialogs.Buttons[12]));
			this.toolTip.SetToolTip(this.btnViewColorDown, OptionDialog.RemoveMnemonicChar(StringResources.Dialogs.Buttons[13]));
			// The help button belongs to the option control and gets its tooltip from
			// OptionTooltip[23].
			this.toolTip.SetToolTip(this.optionControl.HelpButton, StringResources.Option.OptionTooltip[23]);
			// Appearance[46] is also the tab skin download caption, so both download controls
			// share one string.
			this.toolTip.SetToolTip(this.btnDownloadCommandBarImage, StringResources.Option.Appearance[46]);
			// The array size comes from Items.Count after the DataSource set earlier, so it must
			// hold at least six entries for the store at index 5. The other entries stay null,
			// which leaves only the sixth preview entry, Preview[6], with a tooltip.
			string[] previewToolTips = new string[this.cbcPreview.Items.Count];
			previewToolTips[5] = StringResources.Option.OptionTooltip[6];
			this.cbcPreview.SetToolTipStrings(previewToolTips);
			// Only position 9 receives an image; every other slot stays null. This relies on the
			// subfolder list holding at least ten items, which its twelve-entry DataSource
			// provides.
			Bitmap[] subFolderMenuImages = new Bitmap[this.cbcSubFolderMenu.Items.Count];
			subFolderMenuImages[9] = Resources_Image.subDirTipGhost;
			this.cbcSubFolderMenu.Images = subFolderMenuImages;
			// The shield image is read from the shared static image cache and placed at position
			// 0, next to the first capturing entry. The other three slots stay null.
			Bitmap[] capturingImages = new Bitmap[this.cbcCapturing.Items.Count];
			capturingImages[0] = OptionDialog.imageCache[BmpCacheKey.Shield16];
			this.cbcCapturing.Images = capturingImages;
		}
	}
}
