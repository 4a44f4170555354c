/*
 * Handles drag-and-drop onto the command toolbar, mouse-wheel rotation and icon resizing, and
 * per-item context menus. DragOver hit-tests the item under the cursor. It then chooses between
 * inserting at a position, shown through toolStrip.InsertionPoint, and dropping onto an item,
 * recorded in idlDropTarget and tsiDropTarget, and caches that result for unchanged events. Drop
 * consults those fields before falling back to the data formats, and RefreshAfterDragEnd resets
 * every per-drag field at the end of both Drop and DragLeave. While the cursor rests on a
 * folder-like item, hover timers open a sub-directory tip or drop-down. The wheel either rotates
 * non-fixed buttons, with a delayed save, or steps the icon size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

using PritaNix.Interop;

namespace PritaNix
{
    internal sealed partial class CommandControl : DpiAwareControl  // The content of the toolstrip control.
    {
        /// <summary>
        /// Runs on every drag movement over the bar. Each non-cached call recomputes the insertion
        /// index, the effect and the item target, then publishes them and stores the inputs for the
        /// cache check below.
        /// </summary>
        void qdropTarget_DragOver(object sender, QDragEventArgs e)
        {
            // A disallowed data format, or a source that allows no effect, refuses the drop
            // without any hit testing.
            if (!fAllowedDropFormat || e.AllowedEffect == DragDropEffects.None)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Pins the cross-axis coordinate to the middle of the strip, so only the position
            // along the bar matters; a cursor near the edge of a horizontal bar still finds the
            // item in its column.
            Point pntCommandBarItemCenter = toolStrip.PointToClient(new Point(e.X, e.Y));
            if (IsVertical)
                pntCommandBarItemCenter.X = toolStrip.Width / 2;
            else
                pntCommandBarItemCenter.Y = toolStrip.Height / 2;
            ToolStripItem tsi = toolStrip.GetItemAt(pntCommandBarItemCenter);
            // dragPart decides the insertion side for items that can take the data,
            // dragPartNoCenter for items that cannot, so plain buttons never have a middle zone.
            DragOverPart dragPart = tsi == null ?
                DragOverPart.None : QDragDropHelper.MakeDragOverPart(tsi.Bounds, pntCommandBarItemCenter, IsVertical);
            DragOverPart dragPartNoCenter = tsi == null ?
                DragOverPart.None : QDragDropHelper.MakeDragOverPartNoCenter(tsi.Bounds, pntCommandBarItemCenter, IsVertical);
            // When the item, key state and both parts are unchanged since the last event, the
            // cached effect is reused. This skips the shell query and avoids restarting the hover
            // timers.
            if (tsi == tsiHovered && previousKeyState == e.KeyState &&
                previousDragPart == dragPart && previousDragPartNoCenter == dragPartNoCenter)
            {
                e.Effect = previousDropEffects;
                return;
            }

            // Targets are collected in temporaries and only published at the end, when no
            // insertion point wins, so Drop never sees a file target together with an insertion
            // mark.
            DragDropEffects effect = DragDropEffects.None;
            int insertionPoint = -1;
            byte[] tempIDLDropTarget = null;
            ToolStripItem tempTsiDropTarget = null;
            bool fNoDropBecauseOfFrozen = false;
            bool fDropToRecentTabBtn = false;
            bool fDroppingToDisabled = false;
            // Clears the previous target before recomputing, so a stale target cannot survive
            // moving off an item.
            tsiDropTarget = null;
            idlDropTarget = null;
            fDropToAppLauncherBtn = false;

            if (tsi != null)
            {
                // Hovering the item that is itself being dragged leaves insertionPoint at -1, so
                // no drop is offered there.
                if (tsiDragStart == tsi || separatorDragStart == tsi)
                {
                    HideSubDirTip();
                }
                else
                {
                    bool fIsItemFile = false;
                    CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
                    bool fIsDropTargetFixed = cbi != null && cbi.Fixation != CommandButtonFixation.None;
                    // True for every AppLauncher built-in, whether or not the item is enabled, so
                    // a disabled launcher still takes part below.
                    bool fIsAppLauncherBtnAndLocked = cbi != null && cbi.Type == CommandType.BuiltIn && cbi.BuiltinCommand == BuiltinCommandID.AppLauncher;

                    // Except for rearrangement, when dragging to Disabled ToolStripButton, the Filename is reflected in the cursor changes, but drop is disallowed.
                    if (cbi != null && (tsi.Enabled || fIsAppLauncherBtnAndLocked))
                    {
                        // Dropping into the target is refused when the button forbids it, or when
                        // a toolbar button from this or another bar is being dragged and the
                        // no-sibling-drop option is set.
                        bool fDropNotAllowed2 = cbi.DropNotAllowed ||
                            ((tsiDragStart != null || explorerManager.CommandBarDragStartItem != null)
                             && Config.Bool(Scts.CommandBar_NoDropSiblings));

                        // Groups count as file-like, so their centre opens a menu after a delay
                        // instead of inserting.
                        if (cbi.Type == CommandType.Group || cbi.IsGroupFile)
                            fIsItemFile = true;
                        else if (cbi.Type == CommandType.File)
                        {
                            // A File button is only queried when the dragged data contains files.
                            if (fDataSourceContainsFile)
                            {
                                using (ShellItem shi = cbi.CreateShellItemNoResolution())
                                {
                                    if (shi.Available)
                                    {
                                        if (!fDropNotAllowed2)
                                        {
                                            // The shell item's IDL and effect are recorded only
                                            // when drops are allowed. The button is still kept as
                                            // tempTsiDropTarget with effect None, which blocks
                                            // insertion at its centre.
                                            tempIDLDropTarget = shi.IDL;
                                            ShellMethods.CanDropTo(e.Data, shi, e.KeyState, e.AllowedEffect, out effect, true);
                                        }
                                        fIsItemFile = shi.IsFolder;
                                        tempTsiDropTarget = tsi;
                                    }
                                }
                            }
                        }
                        else if (cbi.Type == CommandType.BuiltIn)
                        {
                            if (cbi.BuiltinCommand == BuiltinCommandID.RecentTab || cbi.BuiltinCommand == BuiltinCommandID.AppLauncher)
                            {
                                // RecentTab and AppLauncher are file-like only for file data, and
                                // the flag makes SetDropDescription show its waiting label.
                                fIsItemFile = fDataSourceContainsFile;
                                fDropToRecentTabBtn = true;

                                if (cbi.BuiltinCommand == BuiltinCommandID.AppLauncher)
                                {
                                    fDropToAppLauncherBtn = true;
                                    // The launcher always reports Copy; when it is disabled,
                                    // fDroppingToDisabled switches the label to a different
                                    // message.
                                    effect = DragDropEffects.Copy;
                                    if (!tsi.Enabled)
                                        fDroppingToDisabled = true;
                                }
                            }
                        }
                        else if (cbi.Type == CommandType.ScriptingCommand && !fDropNotAllowed2 &&
                                 IsDropTarget(cbi) && cbiDragSource != null && cbiDragSource.Type != CommandType.PlugIn)
                        {
                            // A scripting command accepts only a dragged command button that is
                            // not a plugin; holding Control picks Copy.
                            effect = (e.KeyState & 8) != 0 ? DragDropEffects.Copy : DragDropEffects.Move;  // MK_CONTROL
                            tempTsiDropTarget = tsi;
                        }
                    }

                    // Over the overflow button, the insertion goes after the last item still in
                    // the main area, found by scanning from the end.
                    if (tsi is ToolStripOverflowButton)
                    {
                        if( !IsFrozen )
                        {
                            for (int i = toolStrip.Items.Count - 1; i > -1; i--)
                            {
                                if( toolStrip.Items[i].Placement == ToolStripItemPlacement.Main )
                                {
                                    CommandButtonInfo cbiLast = GetCommandButtonInfoFromItem( toolStrip.Items[i] );
                                    if (cbiLast != null)
                                        fToggleSourceFixationOnDrop = (cbiLast.Fixation != CommandButtonFixation.None) ^ fDragSourceButtonIsFixed;
                                    insertionPoint = i + 1;
                                    break;
                                }
                            }
                        }
                    }
                    else if (effect == DragDropEffects.None && !fIsItemFile)
                    {
                        // Items that neither accept the data nor act as folders always insert. The
                        // near half goes before the item and the far half after it: at index 3,
                        // near gives 3 and far gives 4.
                        fToggleSourceFixationOnDrop = fIsDropTargetFixed ^ fDragSourceButtonIsFixed;
                        insertionPoint = toolStrip.Items.IndexOf(tsi) + (dragPartNoCenter == DragOverPart.Near ? 0 : 1);
                    }
                    else if( dragPart != DragOverPart.None )
                    {
                        // Items that can take the data only insert at their edges; their centre
                        // falls through to the branch below.
                        fToggleSourceFixationOnDrop = fIsDropTargetFixed ^ fDragSourceButtonIsFixed;
                        insertionPoint = toolStrip.Items.IndexOf(tsi) + (dragPart == DragOverPart.Near ? 0 : 1);
                    }
                    else
                    {
                        // At the centre of an accepting item, it is selected and a hover timer
                        // starts. Moving to another item first hides the tip left open on the
                        // previous one.
                        if (tsi != tsiSubDirTipped && tsiSubDirTipped != null)
                            HideSubDirTip();
                        tsi.Select();
                        if (fIsItemFile)
                            StartDropHiliteTimer(tsi, cbi);
                        else
                            StopDropHiliteTimer();
                    }
                    // A frozen bar allows no rearranging. When no shell effect is available
                    // either, the frozen message is requested.
                    if (IsFrozen && insertionPoint != -1)
                    {
                        fNoDropBecauseOfFrozen = effect == DragDropEffects.None;
                        insertionPoint = -1;
                    }
                }
            }
            else
            {
                // With no item under the cursor, the drop lands after the last main-area item if
                // the overflow button shows, or otherwise at the very end.
                if (toolStrip.OverflowButton != null && toolStrip.OverflowButton.Visible)
                {
                    for (int i = toolStrip.Items.Count - 1; i > -1; i--)
                    {
                        if ( toolStrip.Items[i].Placement == ToolStripItemPlacement.Main )
                        {
                            CommandButtonInfo cbiLast = GetCommandButtonInfoFromItem(toolStrip.Items[i]);
                            if (cbiLast != null)
                                fToggleSourceFixationOnDrop = (cbiLast.Fixation != CommandButtonFixation.None) ^ fDragSourceButtonIsFixed;
                            insertionPoint = i + 1;
                            break;
                        }
                    }
                }
                else
                {
                    if (toolStrip.Items.Count > 0)
                    {
                        ToolStripItem lastTSI = toolStrip.Items[toolStrip.Items.Count - 1];
                        // The last item is skipped for fixation when it is the one being dragged
                        // in from another bar.
                        if (lastTSI != explorerManager.CommandBarDragStartItem)
                        {
                            CommandButtonInfo cbiLast = GetCommandButtonInfoFromItem(lastTSI);
                            if (cbiLast != null)
                                fToggleSourceFixationOnDrop = (cbiLast.Fixation != CommandButtonFixation.None) ^ fDragSourceButtonIsFixed;
                        }
                    }
                    insertionPoint = toolStrip.Items.Count;
                }
                if (IsFrozen)
                {
                    fNoDropBecauseOfFrozen = true;
                    insertionPoint = -1;
                }
            }
            // The adjacency check below only applies when dragging within this bar. With Control
            // held the drag copies, so the slots next to the original remain meaningful.
            if (insertionPoint != -1 && (tsiDragStart != null || separatorDragStart != null))
            {
                if (!Control.ModifierKeys.HasFlag(Keys.Control))
                {
                    // If the insertion point is before or after the dragging separator, it is judged as the previous state.
                    int curDragPos = toolStrip.Items.IndexOf(tsiDragStart ?? separatorDragStart);
                    // For example, with the dragged item at index 2, an insertion index of 2 or 3
                    // would leave the order unchanged.
                    if (insertionPoint == curDragPos || insertionPoint == curDragPos + 1)
                        insertionPoint = -1;
                }
            }

            // When duplication is forbidden, or only moving is allowed and Control asks for a
            // copy, both the effect and the insertion mark are cleared.
            if (fNotAllowedDuplicaton ||
                (fOnlyMoveAllowedDuplication && Control.ModifierKeys == Keys.Control))
            {
                e.Effect = DragDropEffects.None;
                insertionPoint = -1;
                toolStrip.InsertionPoint = insertionPoint;
            }
            else
            {
                toolStrip.InsertionPoint = insertionPoint;
                if (insertionPoint != -1)
                {
                    // Control prefers Copy, otherwise Move, with makeInsertionEffects falling back
                    // to what the source allows.
                    e.Effect = makeInsertionEffects(e.AllowedEffect, Control.ModifierKeys == Keys.Control ? DragDropEffects.Copy : DragDropEffects.Move);
                    // Clears item highlights so only the insertion mark shows.
                    ReflectionUtil.ClearAllSelectionsExcept(toolStrip, null);
                }
                else
                {
                    e.Effect = effect;
                    idlDropTarget = tempIDLDropTarget;
                    tsiDropTarget = tempTsiDropTarget;
                }
            }
            SetDropDescription(e, insertionPoint, fNoDropBecauseOfFrozen, fDropToRecentTabBtn, fDroppingToDisabled);
            // Stores this event's inputs and result for the cache check at the top.
            tsiHovered = tsi;
            previousKeyState = e.KeyState;
            previousDropEffects = e.Effect;
            previousDragPart = dragPart;
            previousDragPartNoCenter = dragPartNoCenter;
        }

        /// <summary>
        /// When DragOver found a shell target, the drop is handed on through TargetIDL and
        /// Continue. The return still runs the finally block, which resets the drag state.
        /// </summary>
        void qdropTarget_Drop(object sender, QDragEventArgs e)
        {
            try
            {
                if (!ShellMethods.IsIDLNullOrEmpty(idlDropTarget))
                {
                    e.TargetIDL = idlDropTarget;
                    e.Continue = true;
                    return;
                }
                ushort cfNativeFormat;
                if (e.Data.QueryDataFormats(new ushort[] { ClipboardFormats.CommandButtonInfo, ClipboardFormats.ShellIDList,
                    ClipboardFormats.CF_HDROP, ClipboardFormats.Tab, ClipboardFormats.CommandOptionItemInfo }, out cfNativeFormat))
                {
                    if (cfNativeFormat == ClipboardFormats.CommandButtonInfo)
                    {
                        using (GlobalMemoryObject gbl = e.Data.Extract(cfNativeFormat))
                        {
                            // The first four bytes of the block are read as an Int32 button id,
                            // and 0 is treated as no id.
                            int id = 0;
                            if (gbl != null && gbl.Pointer != IntPtr.Zero)
                            {
                                byte[] bytes = new byte[4];
                                System.Runtime.InteropServices.Marshal.Copy(gbl.Pointer, bytes, 0, 4);
                                id = BitConverter.ToInt32(bytes, 0);
                            }
                            if (id != 0)
                                AddDroppedItemsFromID(id, e.Effect);
                        }
                    }
                    else if (cfNativeFormat == ClipboardFormats.ShellIDList || cfNativeFormat == ClipboardFormats.CF_HDROP)
                    {
                        // A ShellIDList or HDROP payload is converted to PIDLs; the AppLauncher
                        // target appends them to the launcher, and any other target adds them as
                        // buttons.
                        List<nint> lstPIDLs = e.Data.ExtractToPidl();
                        if (lstPIDLs != null && lstPIDLs.Count > 0)
                        {
                            if (fDropToAppLauncherBtn)
                                AppendToApplauncher(lstPIDLs);
                            else
                                AddItemsFromPIDLs(lstPIDLs);
                        }
                    }
                    else if (cfNativeFormat == ClipboardFormats.Tab)
                    {
                        using (GlobalMemoryObject gbl = e.Data.Extract(cfNativeFormat))
                        {
                            if (gbl != null && gbl.Pointer != IntPtr.Zero)
                            {
                                // Only the tab's current location is used: it becomes a
                                // one-element PIDL list.
                                QTabItem tab = QTabItem.Deserialize(gbl.Pointer, false, TargetView.Second);
                                if (tab != null)
                                    AddItemsFromPIDLs(new List<nint>() { ShellMethods.CreateIDL(tab.CurrentIDL) });
                            }
                        }
                    }
                    else if (cfNativeFormat == ClipboardFormats.CommandOptionItemInfo)
                        OnOptionItemDrop(e);
                }
            }
            catch (Exception)
            {
                // Any exception ends the drop silently, and the finally block still runs.
                return;
            }
            finally
            {
                // Runs on every path, so the mark, state, tip and timers are always reset after a
                // drop.
                toolStrip.InsertionPoint = -1;
                RefreshAfterDragEnd();
                HideSubDirTip();
                StopDropHiliteTimer();
            }
        }

        void qdropTarget_DragLeave(object sender, EventArgs e)
        {
            // Repaints only when a mark was actually shown.
            if (toolStrip.InsertionPoint != -1)
            {
                toolStrip.InsertionPoint = -1;
                toolStrip.Refresh();
            }
            RefreshAfterDragEnd();
            StopDropHiliteTimer();
        }

        // ------
        private void RefreshAfterDragEnd()
        {
            // Item selections are cleared only when a file target had been hovered.
            if( idlDropTarget != null )
            {
                idlDropTarget = null;
                ReflectionUtil.ClearAllSelectionsExcept(toolStrip, null);
            }
            cbiDragSource = null;
            fDataSourceContainsFile = false;
            fNotAllowedDuplicaton = false;
            fOnlyMoveAllowedDuplication = false;
            fDragSourceButtonIsFixed = false;
            fToggleSourceFixationOnDrop = false;
            fAllowedDropFormat = false;
            fDropToAppLauncherBtn = false;

            tsiDropTarget = tsiHovered = null;
            previousKeyState = -1;
            previousDropEffects = DragDropEffects.None;
            previousDragPart = previousDragPartNoCenter = DragOverPart.None;
        }

        /// <summary>
        /// Builds a button from dropped option data and inserts it at the mark, or at the end when
        /// there is no mark. After a non-null button, settings are saved and synced to other bars
        /// even if no item could be created.
        /// </summary>
        private void OnOptionItemDrop(QDragEventArgs e)
        {
            using (GlobalMemoryObject gbl = e.Data.Extract(ClipboardFormats.CommandOptionItemInfo))
            {
                if (gbl != null && gbl.Pointer != IntPtr.Zero)
                {
                    CommandOptionItemInfo info = PInvoke.PtrToStructure<CommandOptionItemInfo>(gbl.Pointer);
                    CommandButtonInfo cbi = null;

                    // Resolution order: a nonzero pool id first, then a plugin id string, and
                    // otherwise the built-in command id.
                    if (info.id != 0)
                        cbi = CommandButtonManager.FindInPool(info.id);
                    else if (!string.IsNullOrEmpty(info.pluginID))
                        cbi = CommandButtonInfo.FromPluginID(info.pluginID,null);
                    else
                        cbi = CommandButtonInfo.FromBuiltinID((BuiltinCommandID)info.commandID);

                    if (cbi != null)
                    {
                        // Fixation is overwritten from the toggle computed in DragOver: RightAlign
                        // when set, None otherwise.
                        cbi.Fixation = fToggleSourceFixationOnDrop ? CommandButtonFixation.RightAlign : CommandButtonFixation.None;
                        ToolStripItem tsi = CreateItemFromInfo(cbi, false);

                        if (tsi != null)
                        {
                            toolStrip.Items.Insert(toolStrip.InsertionPoint == -1 ? toolStrip.Items.Count : toolStrip.InsertionPoint, tsi);
                            RebuildCommandButtonInfosFromToolStrip(false);
                        }
                        QCommandBar.SaveSettings(CommandBarSyncGenres.Items, BarType);
                        QCommandBar.Sync(CommandBarSyncGenres.Items, BarType, explorerManager.Handle);
                        if (cbi.Type == CommandType.PlugIn)
                        {
                            NotifyToOptionWindow(0x8000, cbi);
                            if (explorerManager.PluginManager.TryGetPlugin(cbi.PluginID, out Plugin p))
                                explorerManager.PluginManager.FireEvent(new PluginEventInfo(PluginEvents.ButtonItemAddedToBar, p.Instance));
                        }
                    }
                }
            }
        }

        //My return value is relative to the argument order
        //return if sourceAllowedEffects is not allow argument, it returns the value in the order of Copy, Move, Link, None
        private static DragDropEffects makeInsertionEffects(DragDropEffects sourceAllowedEffects, DragDropEffects preferredEffect)
        {
            // For example, with Copy|Link allowed and Move preferred, Move fails and Copy is
            // returned; with only Link allowed, Link is returned.
            if ((sourceAllowedEffects & preferredEffect) != DragDropEffects.None)
                return preferredEffect;
            if ((sourceAllowedEffects & DragDropEffects.Copy) != DragDropEffects.None)
                return DragDropEffects.Copy;
            if ((sourceAllowedEffects & DragDropEffects.Move) != DragDropEffects.None)
                return DragDropEffects.Move;
            if ((sourceAllowedEffects & DragDropEffects.Link) != DragDropEffects.None)
                return DragDropEffects.Link;
            return DragDropEffects.None;
        }

        /// <summary>
        /// Starts the delay that opens a hovered item's drop-down menu or sub-directory tip. Timers
        /// are created lazily inside components, and Index stores the button id so each tick can
        /// confirm the same button is still under the mouse.
        /// </summary>
        private void StartDropHiliteTimer(ToolStripItem tsi, CommandButtonInfo cbi)
        {
            // Moving to a different item drops any pending toggle belonging to the previous item.
            if (tsiDropTarget == null || tsiDropTarget != tsi)
                fDropTargetMenuTogglingTimerPending = false;

            // DragOver clears tsiDropTarget before calling this method, so each uncached DragOver
            // at an item's centre restarts the countdown; the cache in DragOver keeps a still
            // cursor from resetting it.
            if (tsiDropTarget == null || tsiDropTarget != tsi || fDropTargetMenuTogglingTimerPending)
            {
                tsiDropTarget = tsi;
                StopDropHiliteTimer();
                if (cbi.DropDownType == DropDownType.DropDownMenu)
                {
                    // The menu timer only runs for items that really host a drop-down.
                    if ( tsi is ToolStripDropDownItem )
                    {
                        if (timerDragOverDropDown == null)
                        {
                            timerDragOverDropDown = new IndexedTimer(components);
                            timerDragOverDropDown.Tick += new EventHandler(timerDragOverDropDown_Tick);
                        }
                        timerDragOverDropDown.Interval = Config.HoverMenuDelay;
                        timerDragOverDropDown.Index = cbi.ID;
                        timerDragOverDropDown.Restart();
                    }
                }
                else if (cbi.DropDownType == DropDownType.SubDirTip)
                {
                    if (timerDragOver == null)
                    {
                        timerDragOver = new IndexedTimer(components);
                        timerDragOver.Tick += new EventHandler(timerDragOver_Tick);
                    }
                    timerDragOver.Index = cbi.ID;
                    timerDragOver.Interval = Config.HoverMenuDelay;
                    timerDragOver.Restart();
                }
                // Cleared after restarting so the next toggle waits for a fresh tick.
                fDropTargetMenuTogglingTimerPending = false;
            }
        }

        private void StopDropHiliteTimer()
        {
            if (timerDragOver != null)
                timerDragOver.Stop();
            if (timerDragOverDropDown != null)
                timerDragOverDropDown.Stop();
        }

        private void timerDragOver_Tick(object sender, EventArgs e)
        {
            // Runs once per start, because the timer is disabled on its first tick.
            timerDragOver.Enabled = false;
            // Does nothing while the mouse is over the tip's own menus.
            if (subDirTip != null && subDirTip.IsMouseOnMenus)
                return;
            ToolStripItem tsi = toolStrip.GetItemAt(toolStrip.PointToClient(Control.MousePosition));
            // The tip is shown or toggled only if the button under the mouse is still the drop
            // target and has the id captured at start.
            if (tsi != null && tsi == tsiDropTarget)
            {
                CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
                if (cbi != null && cbi.ID == timerDragOver.Index)
                {
                    // A visible tip is hidden and a hidden one is shown, so resting on the item
                    // toggles the menu on each restarted tick. The group tip is tried first and
                    // the sub-directory tip second.
                    if (subDirTip != null && subDirTip.MenuIsVisible)
                    {
                        HideSubDirTip();
                    }
                    else
                    {
                        if (subDirTip != null)
                            subDirTip.HideMenu();
                        if (ShowSubDirTipForGroup(tsi, cbi, false) ||
                            ShowSubDirTip(tsi, cbi, false))
                        {
                            WindowUtil.BringExplorerToFront(hwndExplorer);
                            subDirTip.ShowMenuForDropHilited(IconSize, cbi.TargetView);
                        }
                    }
                    // Marks a toggle as done so StartDropHiliteTimer restarts the timer for the
                    // next toggle.
                    fDropTargetMenuTogglingTimerPending = true;
                }
            }
        }

        private void timerDragOverDropDown_Tick(object sender, EventArgs e)
        {
            // The same one-shot toggle, but checked only by button id through ICommandButton, not
            // against tsiDropTarget.
            timerDragOverDropDown.Enabled = false;
            ToolStripItem tsi = toolStrip.GetItemAt(toolStrip.PointToClient(Control.MousePosition));
            if (tsi != null)
            {
                ICommandButton icb = tsi as ICommandButton;
                if (icb != null && icb.ButtonInfo != null && icb.ButtonInfo.ID == timerDragOverDropDown.Index)
                {
                    ToolStripDropDownItem tsddi = tsi as ToolStripDropDownItem;
                    if (tsddi != null)
                    {
                        if (tsddi.DropDown.Visible)
                            tsddi.HideDropDown();
                        else
                            tsddi.ShowDropDown();
                        fDropTargetMenuTogglingTimerPending = true;
                    }
                }
            }
        }

        //ref:
        //http://msdn2.microsoft.com/en-us/library/ms632599.aspx
        //http://msdn2.microsoft.com/en-us/library/ms686358.aspx
        //http://msdn2.microsoft.com/en-us/library/ms678882.aspx
        private void SetDropDescription(QDragEventArgs e, int insertionPoint,
            bool fNoDropBecauseOfFrozen, bool fWaitingDropdown, bool fDroppingToDisabled)
        {
            // Picks the drag image and label by priority: waiting label, refusal, insertion, file
            // target, then button target. With none of these, the existing description is left as
            // it is. Any exception is ignored.
            try
            {
                DROPDESCRIPTION dd = new DROPDESCRIPTION();

                // fWaitingDropdown carries fDropToRecentTabBtn from DragOver.
                if (fWaitingDropdown)
                {
                    dd.type = DROPIMAGETYPE.LABEL;
                    if (fDroppingToDisabled)
                        dd.szMessage = StringResources.Global.DropHelper[2];
                    else
                        dd.szMessage = StringResources.CommandBar.DragDrop[6];
                }
                else if (e.Effect == DragDropEffects.None)
                {
                    // The frozen refusal shows a message without the no-drop image; other refusals
                    // use the invalid image.
                    if (fNoDropBecauseOfFrozen)
                    {
                        dd.type = DROPIMAGETYPE.NONE;
                        dd.szMessage = StringResources.CommandBar.DragDrop[3];
                    }
                    else
                        dd.type = DROPIMAGETYPE.INVALID;
                }
                else if (insertionPoint != -1)
                {
                    // Buttons dragged from a toolbar get move or copy wording; any other data gets
                    // a generic add label.
                    if (cbiDragSource != null || explorerManager.CommandBarDragStartItem != null)
                    {
                        bool fCopy = e.Effect == DragDropEffects.Copy;
                        dd.szMessage = fCopy ? StringResources.CommandBar.DragDrop[2] : StringResources.CommandBar.DragDrop[1];
                        dd.type = fCopy ? DROPIMAGETYPE.COPY : DROPIMAGETYPE.MOVE;
                    }
                    else
                    {
                        dd.szMessage = StringResources.CommandBar.DragDrop[0];
                        dd.type = DROPIMAGETYPE.COPY;
                    }
                }
                else if (idlDropTarget != null)
                    dd = QDragDropHelper.CreateFileDropDescription((ItemIDList)idlDropTarget, e.Effect);
                else if (tsiDropTarget != null)
                {
                    if (cbiDragSource != null || explorerManager.CommandBarDragStartItem != null)
                    {
                        bool fCopy = e.Effect == DragDropEffects.Copy;
                        dd.szMessage = fCopy ? StringResources.CommandBar.DragDrop[5] : StringResources.CommandBar.DragDrop[4];
                        dd.type = fCopy ? DROPIMAGETYPE.COPY : DROPIMAGETYPE.MOVE;
                    }
                    else
                    {
                        dd.szMessage = StringResources.CommandBar.DragDrop[0];
                        dd.type = DROPIMAGETYPE.LABEL;
                    }
                }
                else
                    return;
                e.SetDescription(dd);
            }
            catch (Exception) { }
        }

        // ------
        public void HandleMouseWheel(MouseEventArgs e)
        {
            // Only Control on its own resizes icons; any other modifier combination scrolls.
            if (Control.ModifierKeys == Keys.Control)
                WheelIconSize(e);
            else
                ScrollToolStrip(e);
        }

        // Iterate the items in a loop.
        // Move on the toolbar on rotating the mouse wheel with no modifiers.
        private void ScrollToolStrip(MouseEventArgs e)
        {
            if (toolStrip.Items.Count <= 1 || IsFrozen)
                return;

            // Layout is suspended during the remove and insert, and hover and tooltips are dropped
            // so none sticks to an item that moves; the finally block restores both.
            toolStrip.SuspendLayout();
            toolStrip.RaiseOnMouseLeave();
            toolStrip.ShowItemToolTipsEx = false;
            bool fMoved = false;
            try
            {
                if( e.Delta > 0 )   // The mouse wheel is rotated away from the user
                {
                    ToolStripItem tsi = toolStrip.Items[toolStrip.Items.Count - 1];
                    CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
                    // A fixed last item blocks the rotation, so nothing moves.
                    if (cbi != null && cbi.Fixation == CommandButtonFixation.None)
                    {
                        toolStrip.Items.RemoveAt(toolStrip.Items.Count - 1);
                        InsertBeforeFirstNotFixed(tsi, true, true, false);
                        fMoved = true;
                        // A drop-down left open on the moved item is closed.
                        if( tsi is ToolStripDropDownItem && ((ToolStripDropDownItem)tsi).HasDropDownItems && ((ToolStripDropDownItem)tsi).DropDown.Visible )
                            ((ToolStripDropDownItem)tsi).HideDropDown();
                    }
                }
                else    // The mouse wheel is rotated toward the user
                {
                    // Wheel down moves the item returned by FirstNotFixedOrDefault to the end, so
                    // A B C becomes B C A. The button info list is then rebuilt from the strip.
                    Tuple<ToolStripItem, CommandButtonInfo> ctb = FirstNotFixedOrDefault();
                    if( ctb != null )
                    {
                        ToolStripItem tsiFirstNotFixed = ctb.Item1;
                        CommandButtonInfo cbiFirstNotFixed = ctb.Item2;
                        toolStrip.Items.Remove(tsiFirstNotFixed);
                        toolStrip.Items.Add(tsiFirstNotFixed);
                        RebuildCommandButtonInfosFromToolStrip(true);
                        fMoved = true;
                        if (tsiFirstNotFixed is ToolStripDropDownItem && ((ToolStripDropDownItem)tsiFirstNotFixed).HasDropDownItems && ((ToolStripDropDownItem)tsiFirstNotFixed).DropDown.Visible)
                            ((ToolStripDropDownItem)tsiFirstNotFixed).HideDropDown();
                    }
                }
            
                // Any open overflow menu is closed, since its contents may have changed.
                if (toolStrip.OverflowButton != null && toolStrip.OverflowButton.Visible)
                {
                    if (toolStrip.OverflowButton.HasDropDownItems && toolStrip.OverflowButton.DropDown.Visible)
                        toolStrip.OverflowButton.DropDown.Close();
                }
            }
            finally
            {
 
                toolStrip.ShowItemToolTipsEx = Config.Bool(Scts.ShowTooltip);
                toolStrip.ResumeLayout();

                // Hide the open drop down of an item placed on the overflow
                if (e.Delta > 0)
                {
                    // After layout resumes, items can move into overflow; the last one there with
                    // an open drop-down has it closed.
                    for (int i = toolStrip.Items.Count - 1; i > -1; i--)
                    {
                        if (toolStrip.Items[i] is ToolStripDropDownItem && ((ToolStripDropDownItem)toolStrip.Items[i]).HasDropDownItems &&
                            ((ToolStripDropDownItem)toolStrip.Items[i]).DropDown.Visible && toolStrip.Items[i].IsOnOverflow)
                        {
                            ((ToolStripDropDownItem)toolStrip.Items[i]).HideDropDown();
                            break;
                        }
                    }
                }
            }
            if (fMoved)
            {
                // The save is deferred and restarted on each step, so a burst of wheel notches
                // saves once, SAVEDELAY_AFTERWHEELED after the last.
                if (timerWheel == null)
                {
                    timerWheel = new Timer(components);
                    timerWheel.Interval = SAVEDELAY_AFTERWHEELED;
                    timerWheel.Tick += new EventHandler(timerWheel_Tick);
                }
                timerWheel.Restart();
            }
        }

        private void WheelIconSize(MouseEventArgs e)
        {
            // Stops a pending rotation save before resizing.
            if (timerWheel != null)
                timerWheel.Stop();

            if (IsFrozen)
            {
                SystemSounds.Asterisk.Play();
                return;
            }
            int newIconSize = IconSize;
            bool fSmaller = e.Delta < 0;
            // Steps through Small16, Small24, Small32 and Medium, then in steps of 4 beyond
            // Medium, and the result is clamped. Wheel down at Small16 stays at Small16; wheel
            // down at Medium+4 takes the default branch back to Medium.
            switch (newIconSize)
            {
                case IconSizeSmall16:
                    if (!fSmaller)
                        newIconSize = IconSizeSmall24;
                    break;
                case IconSizeSmall24:
                    newIconSize = fSmaller ? IconSizeSmall16 : IconSizeSmall32;
                    break;
                case IconSizeSmall32:
                    newIconSize = fSmaller ? IconSizeSmall24 : IconSizeMedium;
                    break;
                case IconSizeMedium:
                    newIconSize = fSmaller ? IconSizeSmall32 : newIconSize + 4;
                    break;
                default:
                    newIconSize += fSmaller ? -4 : 4;
                    break;
            }
            newIconSize = Math.Min(IconSizeExtraLarge, Math.Max(IconSizeSmall16, newIconSize));

            // The flag is set and any tip hidden before the new size is applied.
            fIconSizeUpdating = true;
            HideSubDirTip();
            SetIconSize(newIconSize);
        }

        void timerWheel_Tick( object sender, EventArgs e )
        {
            // Runs once; no save happens when the explorer is closing or disposed.
            timerWheel.Enabled = false;
            if( !explorerManager.IsClosing && !explorerManager.IsDisposed )
                SaveAndSync(false, CommandBarType.Bottom);
        }

        private void ShowItemContextMenu(ToolStripItem tsi, System.Drawing.Point pnt, bool fByKey, ContextMenuMessageHandler contextMenuMessageHandler)
        {
            // Items without button info get no menu.
            CommandButtonInfo cbi = GetCommandButtonInfoFromItem(tsi);
            if (cbi == null)
                return;
            // The item stays marked while its menu is shown. OnContextMenuForItemInvoked clears
            // the mark and repaints.
            SetContextMenuedItem(tsi, true);
            PopupMenuInfo pmi = new PopupMenuInfo( pnt, hwndExplorer, fByKey, IsFrozen, contextMenuMessageHandler, tsi);
            CommandButtonPopupMenu cbpm = new CommandButtonMenuFactory(cbi, null).Create() as CommandButtonPopupMenu;
            PopupMenuCommand cmdInvoked = cbpm.Show(pmi);
            if( cmdInvoked != PopupMenuCommand.UserCancel )
            {
                // Any chosen command closes the hosting drop-down menu before it runs.
                if (tsi.Owner is DropDownMenuEx)
                    ((DropDownMenuEx)tsi.Owner).ForceClose();
            }
            OnContextMenuForItemInvoked(tsi, cbi, cmdInvoked, fByKey, cbpm.InvokedSubItem);
        }

        void OnContextMenuForItemInvoked(ToolStripItem tsi, CommandButtonInfo cbi, PopupMenuCommand pmc,
            bool fByKey, ItemIDList invokedIDL)
        {
            switch (pmc)
            {
                case PopupMenuCommand.Execute:
                case PopupMenuCommand.OpenBackground:
                case PopupMenuCommand.OpenInPlace:
                case PopupMenuCommand.OpenNewWindow:
                case PopupMenuCommand.OpenParent:
                    // Every open variant runs the command as a left click, passing the chosen
                    // variant along.
                    InvokeCommand(cbi, tsi, MouseButtons.Left, pmc);
                    break;
                case PopupMenuCommand.OpenNewTab:
                    System.Windows.Forms.MessageBox.Show("NOT IMPLEMENTED");
                    break;
                case PopupMenuCommand.ToggleTextLabel:
                    ToggleItemText(tsi, fByKey);
                    break;
                case PopupMenuCommand.RenameItem:
                    RenameItem(tsi, fByKey);
                    break;
                case PopupMenuCommand.RemoveThis:
                    RemoveItem(tsi, fByKey);
                    break;
                case PopupMenuCommand.SetIcon:
                    SetIcon(tsi);
                    break;
                case PopupMenuCommand.RemoveIcon:
                    ResetIcon(tsi);
                    break;
                case PopupMenuCommand.EditThis:
                    StartEditItem(cbi, tsi);
                    break;
                case PopupMenuCommand.ExportThis:
                    ExportCommandInfo(cbi);
                    break;
                case PopupMenuCommand.GroupSubItemInvoked:
                    // The invoked group entry is opened as a new tab.
                    if (invokedIDL != null)
                        explorerManager.InvokeCommand(new CommandInfo(BarCommand.NewTab, (byte[])invokedIDL, BarCommandOptions.None));
                    break;
                case PopupMenuCommand.ReplaceWithGroup:
                    break;
                case PopupMenuCommand.EditColor:
                    break;
                case PopupMenuCommand.ClearColor:
                    break;
                case PopupMenuCommand.CreateNewItem:
                    break;
            }
            SetContextMenuedItem(tsi, false);
            toolStrip.Refresh();
        }

        private void ExportCommandInfo(CommandButtonInfo cbi)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = CommandButtonInfo.FilterString;
                // Falls back to a fixed default file name when the button has no display text.
                dlg.FileName = string.IsNullOrEmpty(cbi.DisplayText)
                    ? "New Command Button File.EvbeTecCommand"
                    : cbi.DisplayText;
                if (DialogResult.OK == dlg.ShowDialog(new Win32Window(hwndExplorer)))
                {
                    cbi.Save(dlg.FileName);
                }
            }
        }

        private void SetContextMenuedItem(ToolStripItem tsi, bool fSet)
        {
            // Command buttons and extended separators can show the mark; other items are ignored.
            ICommandButton icb = tsi as ICommandButton;
            if (icb != null)
                icb.ContextMenued = fSet;
            else
            {
                ToolStripSeparatorEx sep = tsi as ToolStripSeparatorEx;
                if (sep != null)
                    sep.ContextMenued = fSet;
            }
        }

        public void AddItemsFromPIDLs(List<nint> lstPIDLs, bool fNoCheckCount = false)
        {
            // More than 12 items ask for confirmation unless fNoCheckCount or the suppression
            // option is set; any result other than 6 adds nothing.
            if (!fNoCheckCount && lstPIDLs.Count > 12 && !Config.Bool(Scts.NoDialogForCommandButtonAddMany))
            {
                if (6 != (int)MessageForm.Show(hwndExplorer,
                    StringResources.Format(StringResources.CommandBar.Dialog[0], StringResources.PluralizeWithFormat(StringResources.Global._Global[0], lstPIDLs.Count)),
                    "EvbeTec", System.Windows.Forms.MessageBoxIcon.Question, -1, Scts.NoDialogForCommandButtonAddMany))
                {
                    return;
                }
            }
            // The strip's insertion mark is used as an index into CommandButtonItems, or the end
            // when there is no mark.
            int insertionPoint = toolStrip.InsertionPoint == -1 ? CommandButtonItems.Count : toolStrip.InsertionPoint;
            bool fNewButtonHasText = DefaultLabelVisible;
            foreach (nint h in lstPIDLs)
            {
                using (ShellItem rpi = new ShellItem(h, true))
                {
                    if (rpi.Available)
                    {
                        // The post-increment keeps the dropped order, so three items at mark 2
                        // land at 2, 3 and 4. Unavailable items are skipped without using an
                        // index.
                        CommandButtonItems.Insert(insertionPoint++,
                            CommandButtonInfo.FromIDL(rpi, null, fNewButtonHasText, fToggleSourceFixationOnDrop));
                    }
                }
            }
            // Saved and synced once after the whole batch.
            SaveAndSync(true, CommandBarType.Bottom);
        }
    }
}
