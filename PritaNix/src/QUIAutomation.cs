/*
 * Runs Windows UI Automation queries against Explorer views, the breadcrumb bar, the search box
 * and toolbars, each on one dedicated STA thread. StartMessageLoop creates that thread and a
 * SyncControl on it, and every public query posts its work there with BeginInvoke. The caller then
 * waits at most UITHREAD_TIMEOUT milliseconds before reading results from captured locals or the
 * shared QHitTestInfo. Classic SysListView32 views skip automation and are queried through window
 * messages and CompatibleView. SetTipPoint and SetTipPointForSysListView32 turn an item's bounds
 * into the points used to place the tip and its thumbnail.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Runtime.InteropServices;
using PritaNix.Interop;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Automation;
using System.Text.RegularExpressions;
using Point = System.Drawing.Point;
using Application = System.Windows.Forms.Application;

namespace PritaNix
{
    internal static class QUIAutomation
    {
        /// <summary>
        /// Finds the child cell with the name AutomationId, which SetTipPoint uses to get the label
        /// rectangle in details view.
        /// </summary>
        private static PropertyCondition pcItemNameDisplay =
            new PropertyCondition(AutomationElement.AutomationIdProperty, "System.ItemNameDisplay");
        /// <summary>
        /// Finds the icon child of an item, which SetTipPoint uses in every non-details view to get
        /// the icon rectangle and size.
        /// </summary>
        private static PropertyCondition pcUIImage =
            new PropertyCondition(AutomationElement.ClassNameProperty, "UIImage");

        /// <summary>
        /// Created on the automation thread, so its handle belongs to that thread and Invoke or
        /// BeginInvoke on it runs delegates there. It stays null until that thread has started.
        /// </summary>
        private static SyncControl c;
        /// <summary>
        /// Cached item-status pattern that RegexForItemIndex builds on first use. It is reused for
        /// every later index lookup.
        /// </summary>
        private static Regex reItemStatus;

        /// <summary>
        /// Milliseconds each public query waits for its posted delegate. Once the wait ends, the
        /// caller reads whatever the delegate has written so far.
        /// </summary>
        private const int UITHREAD_TIMEOUT = 1000;

        #region Public Methods

        /// <summary>
        /// Must be called before any query. Until the thread has built the SyncControl and its
        /// handle exists, Alive is false and every query returns its default result without doing
        /// any work.
        /// </summary>
        public static void StartMessageLoop()
        {
            // The SyncControl is created inside the thread body, not by the caller, so that its
            // window handle and message loop belong to the new thread.
            Thread thread = new Thread(() =>
            {
                c = new SyncControl();
                Application.Run();
            });
            // The thread is set to STA before it starts, which the message loop and automation
            // calls need. As a background thread it does not keep the process alive.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Synchronously disposes the control and ends the message loop on its own thread. It then
        /// clears c so that Alive turns false for all later calls.
        /// </summary>
        public static void Exit()
        {
            if (Alive)
            {
                c.Invoke((Action)delegate
                {
                    c.Dispose();
                    Application.ExitThread();
                });
                c = null;
            }
        }

        /// <summary>
        /// True only after StartMessageLoop's thread has created the control and its handle, and
        /// before Exit clears it.
        /// </summary>
        private static bool Alive { get { return c != null && c.IsHandleCreated; } }

        /// <summary>
        /// Fills hitTestInfo with the item under hitTestInfo.pnt and returns fSuccess. Classic list
        /// views are handled at once on the calling thread. Other views are handled by posting an
        /// automation lookup and waiting up to one timeout.
        /// </summary>
        public static bool HitTestOnView(QHitTestInfo hitTestInfo)
        {
            // SysListView32 views are hit-tested with window messages and need neither the
            // automation thread nor the window-rectangle check below.
            if (hitTestInfo.fSysListView32)
            {
                HitTestSysListView32(hitTestInfo);
                return hitTestInfo.fSuccess;
            }

            // The lookup is skipped when the point lies outside the view window, while
            // ShellFileOperation reports a deletion in progress, or before the automation thread
            // is ready. In those cases fSuccess keeps the value the caller set.
            if (PInvoke.GetWindowRect(hitTestInfo.hwnd).Contains(hitTestInfo.pnt) &&
                 !ShellFileOperation.NowDeleting && Alive)
            {
                c.BeginInvoke((Action)delegate
                {
                    IntPtr hwndTop = IntPtr.Zero;
                    try
                    {
                        // UI Automation hit-tests by screen coordinates, so pnt is expected in
                        // screen space.
                        AutomationElement ae = GetElementFromPoint(hitTestInfo.pnt, out hwndTop);
                        if (ae != null)
                        {
                            hitTestInfo.AutomationId = ae.Current.AutomationId;
                            hitTestInfo.ClassName = ae.Current.ClassName;

                            // A hit on the view background or on a group header still counts as
                            // success. Index -1 means no item was hit.
                            if (hitTestInfo.ClassName == "UIItemsView" || hitTestInfo.ClassName == "UIGroupItem")
                            {
                                hitTestInfo.index = -1;
                                hitTestInfo.fSuccess = true;
                                return;
                            }
                            if (hitTestInfo.ClassName == "UIItem")
                            {
                                // The index is read from the item's status text rather than from
                                // its position in the tree. UIItemBounds must be set before
                                // SetTipPoint, because the content view uses it to place the
                                // thumbnail point.
                                hitTestInfo.index = GetIndexFromUIItem(ae);
                                hitTestInfo.UIItemBounds = RectToRectangle(ae.Current.BoundingRectangle);
                                SetTipPoint(ae, hitTestInfo);
                                hitTestInfo.fSuccess = true;
                                return;
                            }

                            // The hit may land on a child of an item, such as its name cell or
                            // image. In that case the enclosing UIItem supplies the index and
                            // bounds.
                            AutomationElement aeParent = TreeWalker.ContentViewWalker.GetParent(ae);
                            if (aeParent != null && aeParent.Current.ClassName == "UIItem")
                            {
                                hitTestInfo.index = GetIndexFromUIItem(aeParent);
                                hitTestInfo.UIItemBounds = RectToRectangle(aeParent.Current.BoundingRectangle);
                                SetTipPoint(aeParent, hitTestInfo);
                                hitTestInfo.fSuccess = true;
                            }
                        }
                    }
                    catch (ElementNotAvailableException) { }
                    catch (Exception) { }
                    finally
                    {
                        // Puts hwndTop back on top when the lookup set a non-zero handle, without
                        // moving, resizing, redrawing or activating it.
                        if (hwndTop != IntPtr.Zero)
                        {
                            PInvoke.SetWindowPos(hwndTop, W32.HWND_TOPMOST, 0, 0, 0, 0,
                                SWP.NOSIZE | SWP.NOMOVE | SWP.NOREDRAW | SWP.NOACTIVATE | SWP.NOSENDCHANGING | SWP.ASYNCWINDOWPOS);
                        }
                    }
                }).AsyncWaitHandle.WaitOne(UITHREAD_TIMEOUT);
            }

            // If the timeout ran out first, this still returns the value fSuccess held when the
            // wait ended.
            return hitTestInfo.fSuccess;
        }

        /// <summary>
        /// Uses the first element of the view's selection and fills its bounds and tip points. The
        /// index is filled only when fRetrieveIndex is set. Classic list views use the
        /// message-based path instead.
        /// </summary>
        public static bool GetSelectedItemBounds(QHitTestInfo hitTestInfo)
        {
            if (hitTestInfo.fSysListView32)
            {
                GetFirstSelectedItemSysListView32(hitTestInfo);
                return hitTestInfo.fSuccess;
            }

            if (Alive)
            {
                c.BeginInvoke((Action)delegate
                {
                    try
                    {
                        // A zero hwnd skips the lookup, so fSuccess keeps the caller's value.
                        if (hitTestInfo.hwnd != IntPtr.Zero)
                        {
                            AutomationElement aeShellTab = AutomationElement.FromHandle(hitTestInfo.hwnd);
                            if (aeShellTab != null)
                            {
                                object o;
                                if (aeShellTab.TryGetCurrentPattern(SelectionPattern.Pattern, out o))
                                {
                                    AutomationElement[] selectedElements = ((SelectionPattern)o).Current.GetSelection();
                                    // With nothing selected, fSuccess and the bounds stay
                                    // unchanged.
                                    if (selectedElements.Length != 0)
                                    {
                                        AutomationElement ae = selectedElements[0];
                                        if (hitTestInfo.fRetrieveIndex)
                                        {
                                            hitTestInfo.index = GetIndexFromUIItem(ae);
                                        }
                                        hitTestInfo.UIItemBounds = RectToRectangle(ae.Current.BoundingRectangle);
                                        SetTipPoint(ae, hitTestInfo);
                                        hitTestInfo.fSuccess = true;
                                    }
                                }
                            }
                        }
                    }
                    catch (ElementNotAvailableException) { }
                    catch (Exception) { }
                }).AsyncWaitHandle.WaitOne(UITHREAD_TIMEOUT);
            }

            return hitTestInfo.fSuccess;
        }

        /// <summary>
        /// Finds the element of class FolderBandModuleInner one level below the DUIViewWndClassName
        /// child of the given window and returns its height.
        /// </summary>
        public static int GetFolderBandModuleInnerHeight(IntPtr hwndShellTab)
        {
            // The QHitTestInfo is used only as a holder for the bounds the delegate writes. If the
            // lookup fails or times out, the height comes from whatever the new instance's
            // UIItemBounds already holds.
            QHitTestInfo hitTestInfo = new QHitTestInfo();
            if(Alive)
            {
                c.BeginInvoke((Action)delegate
                {
                    try
                    {
                        AutomationElement aeShellTab = AutomationElement.FromHandle(hwndShellTab);
                        if(aeShellTab != null)
                        {
                            AutomationElement aeDuiViewWndClassName = aeShellTab.FindFirst(
                                TreeScope.Children,
                                new PropertyCondition(AutomationElement.ClassNameProperty, "DUIViewWndClassName"));
                            if(aeDuiViewWndClassName != null)
                            {
                                AutomationElement aeFolderBandModuleInner = aeDuiViewWndClassName.FindFirst(
                                    TreeScope.Children,
                                    new PropertyCondition(AutomationElement.ClassNameProperty, "FolderBandModuleInner"));
                                if(aeFolderBandModuleInner != null)
                                {
                                    hitTestInfo.UIItemBounds = RectToRectangle(
                                        aeFolderBandModuleInner.Current.BoundingRectangle);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }).AsyncWaitHandle.WaitOne(UITHREAD_TIMEOUT);
            }
            return hitTestInfo.UIItemBounds.Height;
        }
        /// <summary>
        /// Returns -3 when the point is on the drop-down part of a split button. It returns -2 when
        /// the point is on the first child in tree order, and -1 when nothing is hit or the
        /// automation thread is not ready. Otherwise it returns the hit child's position counted
        /// from the last child. For example, with children A, B, C and D, a point on B returns 2
        /// and a point on A returns -2.
        /// </summary>
        public static int HitTestOnBreadcrumbsBar(IntPtr hwndBreadcrumbParent, Point pnt)
        {
            if(hwndBreadcrumbParent != IntPtr.Zero)
            {
                // The base width of 17 is scaled by the window's DPI factor. For example, in a
                // left-to-right layout where a split button's right edge is at x=200, a point
                // counts as the drop-down when x is greater than 200 minus the scaled width.
                int DROPDOWNBUTTON_WIDTH = Graphic.ScaleBy(DpiManager.GetScalingForWindow(hwndBreadcrumbParent), 17);
                if(Alive)
                {
                    int retVal = -1;
                    bool fDropDownButton = false;
                    c.BeginInvoke((Action)delegate
                    {
                        try
                        {
                            AutomationElement ae = AutomationElement.FromHandle(hwndBreadcrumbParent);
                            if(ae != null)
                            {
                                int indexFound = -1;
                                int count = 0;
                                // Children are walked from last to first, so count becomes the
                                // position from the end. If more than one child contains the
                                // point, the one earliest in tree order wins, because it is
                                // visited last.
                                AutomationElement aeChild = TreeWalker.ContentViewWalker.GetLastChild(ae);
                                if(aeChild != null)
                                {
                                    AutomationElement aePrevious;
                                    do
                                    {
                                        if(aeChild != null)
                                        {
                                            Rect rc = aeChild.Current.BoundingRectangle;
                                            if(rc.Contains(new System.Windows.Point(pnt.X, pnt.Y)))
                                            {
                                                // drop-down button
                                                if(aeChild.Current.ControlType == ControlType.SplitButton)
                                                {
                                                    // In right-to-left layouts the drop-down part sits
                                                    // at the left edge of the button, so the test is
                                                    // measured from rc.X instead of from rc.Right.
                                                    if(QEnvironment.RightToLeft && (rc.X + DROPDOWNBUTTON_WIDTH > pnt.X))
                                                    {
                                                        fDropDownButton = true;
                                                        // Leaves the do-while loop at once. fDropDownButton
                                                        // then takes priority over any index found earlier
                                                        // in the walk.
                                                        break;
                                                    }
                                                    if(!QEnvironment.RightToLeft && (rc.Right - DROPDOWNBUTTON_WIDTH < pnt.X))
                                                    {
                                                        fDropDownButton = true;
                                                        break;
                                                    }
                                                }
                                                indexFound = count;
                                            }
                                            count++;
                                        }
                                        aePrevious = TreeWalker.ContentViewWalker.GetPreviousSibling(aeChild);
                                        aeChild = aePrevious;
                                    } while(aePrevious != null);
                                }
                                if(fDropDownButton)
                                {
                                    retVal = -3;
                                }
                                else if((indexFound == count - 1) && (count > 0))
                                {
                                    retVal = -2;
                                }
                                else
                                {
                                    retVal = indexFound;
                                }
                            }

                        }
                        catch { }
                    }).AsyncWaitHandle.WaitOne(UITHREAD_TIMEOUT);
                    return retVal;
                }
            }
            return -1;
        }
        /// <summary>
        /// The editable element is reached two levels down, as the first control-view child of the
        /// first child of the search box window. If any level is missing or has no value pattern,
        /// nothing is written.
        /// </summary>
        public static void SetSearchBoxText(IntPtr hwndSearchBox, string text)
        {
            if(Alive)
            {
                c.BeginInvoke((Action)delegate
                {
                    try
                    {
                        AutomationElement ae = AutomationElement.FromHandle(hwndSearchBox);
                        if(ae != null)
                        {
                            AutomationElement aeChild = TreeWalker.ControlViewWalker.GetFirstChild(ae);
                            if(aeChild != null)
                            {
                                AutomationElement aeEditBox = TreeWalker.ControlViewWalker.GetFirstChild(aeChild);
                                if(aeEditBox != null)
                                {
                                    object o;
                                    if(aeEditBox.TryGetCurrentPattern(ValuePattern.Pattern, out o))
                                    {
                                        ((ValuePattern)o).SetValue(text);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }).AsyncWaitHandle.WaitOne(UITHREAD_TIMEOUT);
            }
        }
        /// <summary>
        /// Reads the value through the same two-level path that SetSearchBoxText uses. It returns
        /// an empty string when the path or pattern is missing, when the lookup fails, or when the
        /// timeout runs out first.
        /// </summary>
        public static string GetSearchBoxText(IntPtr hwndSearchBox)
        {
            string text = string.Empty;
            if(Alive)
            {
                c.BeginInvoke((Action)delegate
                {
                    try
                    {
                        AutomationElement ae = AutomationElement.FromHandle(hwndSearchBox);
                        if(ae != null)
                        {
                            AutomationElement aeChild = TreeWalker.ControlViewWalker.GetFirstChild(ae);
                            if(aeChild != null)
                            {
                                AutomationElement aeEditBox = TreeWalker.ControlViewWalker.GetFirstChild(aeChild);
                                if(aeEditBox != null)
                                {
                                    object o;
                                    if(aeEditBox.TryGetCurrentPattern(ValuePattern.Pattern, out o))
                                    {
                                        text = ((ValuePattern)o).Current.Value;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }).AsyncWaitHandle.WaitOne(UITHREAD_TIMEOUT);
            }
            return text;
        }
        /// <summary>
        /// Returns Icon unless the view supports the multiple-view pattern. The pattern's numeric
        /// view id is cast straight to QFolderViewMode, so the enum values must match the ids the
        /// view reports.
        /// </summary>
        public static QFolderViewMode GetExactViewMode(IntPtr hwndListView)
        {
            QFolderViewMode fvm = QFolderViewMode.Icon;
            if(Alive)
            {
                c.BeginInvoke((Action)delegate
                {
                    try
                    {
                        AutomationElement ae = AutomationElement.FromHandle(hwndListView);
                        object o;
                        if(ae != null && ae.TryGetCurrentPattern(MultipleViewPattern.Pattern, out o))
                        {
                            fvm = (QFolderViewMode)((MultipleViewPattern)o).Current.CurrentView;
                        }
                    }
                    catch
                    {
                    }
                }).AsyncWaitHandle.WaitOne(UITHREAD_TIMEOUT);
            }
            return fvm;
        }
        /// <summary>
        /// Returns 1 when the element at pnt is a pane of class DUIViewWndClassName or XElement,
        /// and 0 otherwise. It also returns 0 when hwnd is zero, when the thread is not ready, or
        /// when the lookup fails.
        /// </summary>
        public static int HitTestOnControlPanel(IntPtr hwnd, Point pnt)
        {
            int retval = 0;
            if (hwnd != IntPtr.Zero)
            {
                if (Alive)
                {
                    c.BeginInvoke((Action)delegate
                    {
                        IntPtr hwndTop = IntPtr.Zero;
                        try
                        {
                            AutomationElement ae = GetElementFromPoint(pnt, out hwndTop);
                            if (ae != null)
                            {
                                string cn = ae.Current.ClassName;
                                retval = ((cn == "DUIViewWndClassName" || cn == "XElement") &&
                                    ae.Current.ControlType == ControlType.Pane) ? 1 : 0;
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            if (hwndTop != IntPtr.Zero)
                            {
                                PInvoke.SetWindowPos(hwndTop, W32.HWND_TOPMOST, 0, 0, 0, 0,
                                    SWP.NOSIZE | SWP.NOMOVE | SWP.NOREDRAW | SWP.NOACTIVATE | SWP.NOSENDCHANGING | SWP.ASYNCWINDOWPOS);
                            }
                        }
                    }).AsyncWaitHandle.WaitOne(UITHREAD_TIMEOUT);
                }
            }
            return retval;
        }

        /// <summary>
        /// Searches only the direct children of the command bar for the AutomationId. It invokes
        /// the match only when it is enabled and supports the invoke pattern; otherwise nothing
        /// happens.
        /// </summary>
        public static void PressToolbarButton(IntPtr hwnd, string automationID)
        {
            if (hwnd != IntPtr.Zero)
            {
                if (Alive)
                {
                    c.BeginInvoke((Action)delegate
                    {
                        try
                        {
                        AutomationElement aeCommandBar = AutomationElement.FromHandle(hwnd);
                        if (aeCommandBar != null)
                        {
                            AutomationElement aeButton = aeCommandBar.FindFirst(TreeScope.Children,
                              new PropertyCondition(AutomationElement.AutomationIdProperty, automationID));
                            if (aeButton != null)
                            {
                                object o;
                                if (aeButton.Current.IsEnabled && aeButton.TryGetCurrentPattern(InvokePattern.Pattern, out o))
                                {
                                    ((InvokePattern)o).Invoke();
                                }
                            }
                        }
                        }
                        catch
                        {
                        }
                    }).AsyncWaitHandle.WaitOne(UITHREAD_TIMEOUT);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// In a grouped view, aeParent is the current group, and the result is the last item of the
        /// group before it. Before the first group it wraps around to the last group. In an
        /// ungrouped view it is simply the last child of the list view.
        /// </summary>
        private static AutomationElement GetLastElementInPreviousGroup(AutomationElement aeListView,
                                                                       AutomationElement aeParent, bool fGrouped)
        {
            if (fGrouped)
            {
                AutomationElement aePrevGroup = TreeWalker.ContentViewWalker.GetPreviousSibling(aeParent);
                if (aePrevGroup == null)
                {
                    aePrevGroup = TreeWalker.ContentViewWalker.GetLastChild(aeListView);
                }
                if (aePrevGroup != null)
                {
                    return TreeWalker.ContentViewWalker.GetLastChild(aePrevGroup);
                }
                return null;
            }

            return TreeWalker.ContentViewWalker.GetLastChild(aeListView);
        }

        /// <summary>
        /// Mirror of GetLastElementInPreviousGroup. It returns the first item of the next group and
        /// wraps from the last group back to the first; in an ungrouped view it returns the list
        /// view's first child.
        /// </summary>
        private static AutomationElement GetFirstElementInNextGroup(AutomationElement aeListView,
                                                                    AutomationElement aeParent, bool fGrouped)
        {
            if (fGrouped)
            {
                AutomationElement aeNextGroup = TreeWalker.ContentViewWalker.GetNextSibling(aeParent);
                if (aeNextGroup == null)
                {
                    aeNextGroup = TreeWalker.ContentViewWalker.GetFirstChild(aeListView);
                }
                if (aeNextGroup != null)
                {
                    return TreeWalker.ContentViewWalker.GetFirstChild(aeNextGroup);
                }
                return null;
            }

            return TreeWalker.ContentViewWalker.GetFirstChild(aeListView);
        }


        /// <summary>
        /// Returns the first selected element and sets aeParent to its content-view parent, which
        /// is the group in a grouped view. On every failure path, including exceptions, both the
        /// result and aeParent are null.
        /// </summary>
        private static AutomationElement GetFirstSelectedElement(AutomationElement aeListView,
                                                                 out AutomationElement aeParent)
        {
            try
            {
                object o;
                if (aeListView != null && aeListView.TryGetCurrentPattern(SelectionPattern.Pattern, out o))
                {
                    AutomationElement[] selectedElements = ((SelectionPattern)o).Current.GetSelection();
                    if (selectedElements.Length != 0)
                    {
                        aeParent = TreeWalker.ContentViewWalker.GetParent(selectedElements[0]);
                        return selectedElements[0];
                    }
                }
            }
            catch (ElementNotAvailableException) { }
            catch (Exception) { }

            aeParent = null;
            return null;
        }

        /// <summary>
        /// Scans one column for the first cell that has a name. It goes bottom-up when fUp is set
        /// and top-down otherwise. For example, with RowCount 3 and fUp, rows 2, 1 and 0 are tried
        /// in that order. It returns null when the column is out of range or every cell in it is
        /// empty.
        /// </summary>
        private static AutomationElement GetGridItemInColumn(GridPattern gridPattern, int column, bool fUp)
        {
            GridPattern.GridPatternInformation gpInfo = gridPattern.Current;
            if (gpInfo.ColumnCount > column)
            {
                if (fUp)
                {
                    for (int row = gpInfo.RowCount - 1; row > -1; row--)
                    {
                        AutomationElement cell = gridPattern.GetItem(row, column);
                        if (!IsEmptryCell(cell))
                        {
                            return cell;
                        }
                    }
                }
                else
                {
                    for (int row = 0; row < gpInfo.RowCount; row++)
                    {
                        AutomationElement cell = gridPattern.GetItem(row, column);
                        if (!IsEmptryCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// A cell counts as empty when its automation name is null or empty.
        /// </summary>
        private static bool IsEmptryCell(AutomationElement cell)
        {
            return string.IsNullOrEmpty(cell.Current.Name);
        }

        /// <summary>
        /// Converts the item's status text into a zero-based index, clamped to the total. Using the
        /// fallback pattern, "3 of 10" gives Index 3 and Total 10, so it returns 2. A text such as
        /// "12 of 10" returns 9. It returns -1 when the text does not match or either number fails
        /// to parse.
        /// </summary>
        private static int GetIndexFromUIItem(AutomationElement ae)
        {
            Match m = RegexForItemIndex.Match(ae.Current.ItemStatus);
            if (m.Success)
            {
                GroupCollection groups = m.Groups;
                // Group 0 is the whole match, so a count of 3 means both named groups exist in the
                // pattern.
                if (groups.Count == 3)
                {
                    int index,
                        total;
                    if (int.TryParse(groups["Index"].Value, out index) &&
                        int.TryParse(groups["Total"].Value, out total))
                    {
                        index = Math.Min(index, total);
                        return index - 1;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Builds the pattern once from a localized format string loaded from a resource. Only if
        /// that load returns null does it use a pattern that accepts any two numbers separated by
        /// non-digits.
        /// </summary>
        private static Regex RegexForItemIndex
        {
            get
            {
                if (reItemStatus == null)
                {
                    string format = StringResources.LoadIndirectString(
                                "@explorerframe.dll,-41237", null, false);
                    if (format != null)
                    {
                        // Regex.Escape leaves '%' and '!' unchanged, so the placeholders can still
                        // be found and replaced by digit captures in the escaped text.
                        reItemStatus = new Regex(Regex.Escape(format)
                            .Replace("%1!d!", @"(?<Index>\d+)")
                            .Replace("%2!d!", @"(?<Total>\d+)"));
                    }
                    else
                    {
                        reItemStatus = new Regex(@"(?<Index>\d+)[^0-9]+(?<Total>\d+)");
                    }
                }
                return reItemStatus;
            }
        }

        /// <summary>
        /// Sets pnt to where the tip should appear, pntForThumbnail to the anchor for the
        /// thumbnail, and iconSize, all based on the view mode in hitTestInfo.fvm. In details view
        /// it also replaces UIItemBounds with the label bounds. The content view reads
        /// UIItemBounds, so callers must set it before calling this.
        /// </summary>
        private static void SetTipPoint(AutomationElement ae, QHitTestInfo hitTestInfo)
        {
            Rect r = default(Rect);
            // Details view anchors on the name cell. The tip is centered vertically and placed at
            // the label's trailing edge, and the thumbnail sits just below the label.
            if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_DETAILS)
            {
                AutomationElement aeItemNameDisplay = ae.FindFirst(TreeScope.Children, pcItemNameDisplay);
                if (aeItemNameDisplay != null)
                {
                    r = aeItemNameDisplay.Current.BoundingRectangle;
                    hitTestInfo.LabelBounds = hitTestInfo.UIItemBounds =
                        RectToRectangle(r);

                    if (hitTestInfo.fRetrieveDisplayText)
                    {
                        hitTestInfo.DisplayText = ae.Current.Name;
                    }
                }
                else
                {
                    r = ae.Current.BoundingRectangle;
                }

                Rectangle rtmp = RectToRectangle(r);
                // The tip size comes from SubDirTip for the item's location, and every offset
                // below is computed from it.
                int edge = SubDirTip.GetTipSize(rtmp.Location);

                // Example: a label 20 high with a tip edge of 16 gives vCenter 2, so the tip's top
                // is at r.Y + 3.
                double vCenter = (r.Height - (double)edge) / 2;
                if (QEnvironment.RightToLeft)
                {
                    hitTestInfo.pnt = new Point((int)r.Left + 1, (int)r.Y + (int)vCenter + 1);
                    hitTestInfo.pntForThumbnail = new Point((int)r.Left, (int)r.Bottom + 1);
                }
                else
                {
                    hitTestInfo.pnt = new Point((int)r.Right - (edge + 1), (int)r.Y + (int)vCenter + 1);
                    hitTestInfo.pntForThumbnail = new Point((int)r.Right, (int)r.Bottom + 1);
                }
                hitTestInfo.iconSize = 16;
            }
            else
            {
                // Other views anchor on the icon image. When the icon is found, its width becomes
                // iconSize; otherwise the whole item is used and 32 is assumed.
                AutomationElement aeUIImage = ae.FindFirst(TreeScope.Children, pcUIImage);
                if (aeUIImage != null)
                {
                    r = aeUIImage.Current.BoundingRectangle;
                    hitTestInfo.iconSize = (int)r.Width;
                }
                else
                {
                    r = ae.Current.BoundingRectangle;
                    hitTestInfo.iconSize = 32;
                }

                Rectangle rtmp = RectToRectangle(r);
                int edge = SubDirTip.GetTipSize(rtmp.Location);

                // List and small-icon views center the tip on the icon, with small-icon raised by
                // one extra pixel. The thumbnail anchor goes 8 pixels beyond the item's outer
                // edge, 16 pixels below the tip's top.
                if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_LIST || hitTestInfo.fvm == FOLDERVIEWMODE.FVM_SMALLICON)
                {
                    int hCenter = (int)(r.Width - edge) / 2;
                    int vCenter = (int)(r.Height - edge) / 2;
                    if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_SMALLICON)
                    {
                        vCenter--;
                    }
                    hitTestInfo.pnt = new Point((int)r.X + (int)hCenter, (int)r.Y + (int)vCenter);
                    if (QEnvironment.RightToLeft)
                    {
                        hitTestInfo.pntForThumbnail = new Point(
                            (int)ae.Current.BoundingRectangle.Left - 8, (int)r.Y + (int)vCenter + 16);
                    }
                    else
                    {
                        hitTestInfo.pntForThumbnail = new Point(
                            (int)ae.Current.BoundingRectangle.Right + 8, (int)r.Y + (int)vCenter + 16);
                    }
                }
                else
                {
                    // In content view the bottom 16 pixels of the rectangle are left out before
                    // the tip is placed in the bottom corner.
                    if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_CONTENT)
                    {
                        r.Height -= 16;
                    }

                    // In the remaining views the tip goes in the icon's bottom corner: leading in
                    // right-to-left, trailing otherwise. The thumbnail anchor sits 8 pixels
                    // outside the whole item in tile view, outside UIItemBounds in content view,
                    // and outside the icon in the other views.
                    if (QEnvironment.RightToLeft)
                    {
                        hitTestInfo.pnt = new Point((int)r.Left + 1, (int)r.Bottom - (edge + 1));
                        if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_TILE)
                        {
                            hitTestInfo.pntForThumbnail = new Point((int)ae.Current.BoundingRectangle.Left - 8, (int)r.Bottom);
                        }
                        else if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_CONTENT)
                        {
                            hitTestInfo.pntForThumbnail = new Point((int)hitTestInfo.UIItemBounds.Left - 8, (int)r.Bottom);
                        }
                        else
                        {
                            hitTestInfo.pntForThumbnail = new Point((int)r.Left - 8, (int)r.Bottom);
                        }
                    }
                    else
                    {
                        hitTestInfo.pnt = new Point((int)r.Right - (edge + 1), (int)r.Bottom - (edge + 1));
                        if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_TILE)
                        {
                            hitTestInfo.pntForThumbnail = new Point((int)ae.Current.BoundingRectangle.Right + 8, (int)r.Bottom);
                        }
                        else if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_CONTENT)
                        {
                            hitTestInfo.pntForThumbnail = new Point((int)hitTestInfo.UIItemBounds.Right + 8, (int)r.Bottom);
                        }
                        else
                        {
                            hitTestInfo.pntForThumbnail = new Point((int)r.Right + 8, (int)r.Bottom);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Casting each component to int truncates toward zero, so for example X 10.7 becomes 10.
        /// </summary>
        private static Rectangle RectToRectangle(System.Windows.Rect r)
        {
            return new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
        }

        /// <summary>
        /// fSuccess is set whether or not an item was hit. When the hit test returns -1,
        /// SetTipPointForSysListView32 leaves the points untouched.
        /// </summary>
        private static void HitTestSysListView32(QHitTestInfo hitTestInfo)
        {
            hitTestInfo.index = new CompatibleView(hitTestInfo.hwnd).HitTest(hitTestInfo.pnt);
            hitTestInfo.fSuccess = true;
            SetTipPointForSysListView32(hitTestInfo);
        }

        /// <summary>
        /// Walks items with GETNEXTITEM, starting from -1 and feeding each result back in, until it
        /// returns -1. It stops at the first item whose state query returns the requested bit and
        /// records that item as the index. If no item qualifies, the index stays -1.
        /// </summary>
        private static void GetFirstSelectedItemSysListView32(QHitTestInfo hitTestInfo)
        {
            int item = -1;
            hitTestInfo.index = -1;
            while ((item = (int)PInvoke.SendMessage(hitTestInfo.hwnd,
                LVM.GETNEXTITEM, new IntPtr(item), (IntPtr)0x40)) != -1)
            {
                if (0x00000002 == (int)PInvoke.SendMessage(hitTestInfo.hwnd, LVM.GETITEMSTATE,
                    new IntPtr(item), (IntPtr)0x00000002))
                {
                    hitTestInfo.index = item;
                    break;
                }
            }
            hitTestInfo.fSuccess = true;
            SetTipPointForSysListView32(hitTestInfo);
        }

        /// <summary>
        /// Message-based counterpart of SetTipPoint, laid out by the same rules but using
        /// CompatibleView item rectangles. It needs unsafe code to pass the address of a stack
        /// LVITEM, and it does nothing when index is -1.
        /// </summary>
        private unsafe static void SetTipPointForSysListView32(QHitTestInfo hitTestInfo)
        {
            if (hitTestInfo.index != -1)
            {
                CompatibleView cv = new CompatibleView(hitTestInfo.hwnd);
                int edge;
                if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_DETAILS || hitTestInfo.fvm == FOLDERVIEWMODE.FVM_LIST)
                {
                    if (hitTestInfo.fRetrieveDisplayText)
                    {
                        // The buffer holds 260 UTF-16 characters, which is why it is 260 * 2
                        // bytes. The text is copied into a managed string before the buffer is
                        // freed.
                        IntPtr pBuffer = Marshal.AllocCoTaskMem(260 * 2);
                        LVITEM lvi = new LVITEM();
                        lvi.iItem = hitTestInfo.index;
                        lvi.pszText = pBuffer;
                        lvi.cchTextMax = 260;
                        lvi.mask = 1;
                        PInvoke.SendMessage(hitTestInfo.hwnd, LVM.GETITEMW, IntPtr.Zero, (IntPtr)(&lvi));
                        hitTestInfo.DisplayText = Marshal.PtrToStringUni(lvi.pszText);
                        Marshal.FreeCoTaskMem(pBuffer);
                    }

                }
                // Details view uses the label of column 0 as both UIItemBounds and LabelBounds.
                if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_DETAILS)
                {
                    Rectangle rcLabel = hitTestInfo.UIItemBounds =
                        hitTestInfo.LabelBounds = cv.GetItemBounds(hitTestInfo.index, 0, ListViewItemPortion.Label, false);
                    edge = SubDirTip.GetTipSize(rcLabel.Location);

                    int vCenter = (rcLabel.Height - edge) / 2;

                    // When the original point is over column 0, AutomationId is set to the same
                    // value the automation path reports for the name cell. This must run before
                    // pnt is overwritten below.
                    if (cv.HitTestSubItem(hitTestInfo.pnt) == 0)
                    {
                        hitTestInfo.AutomationId = "System.ItemNameDisplay";
                    }
                    if (QEnvironment.RightToLeft)
                    {
                        hitTestInfo.pnt = new Point(rcLabel.Left + 1, rcLabel.Y + vCenter + 1);
                        hitTestInfo.pntForThumbnail = new Point(rcLabel.Left, rcLabel.Bottom + 1);
                    }
                    else
                    {
                        hitTestInfo.pnt = new Point(rcLabel.Right - (edge + 1), rcLabel.Y + vCenter + 1);
                        hitTestInfo.pntForThumbnail = new Point(rcLabel.Right, rcLabel.Bottom + 1);
                    }
                    hitTestInfo.iconSize = 16;
                }
                else
                {
                    // Other views use the full item bounds as UIItemBounds and the icon width as
                    // iconSize. LabelBounds is filled only in list view.
                    Rectangle rcBounds = cv.GetItemBounds(hitTestInfo.index, 0, ListViewItemPortion.Bounds, false);
                    Rectangle rcIcon = cv.GetItemBounds(hitTestInfo.index, 0, ListViewItemPortion.Icon, false);
                    hitTestInfo.UIItemBounds = rcBounds;
                    hitTestInfo.iconSize = rcIcon.Width;
                    edge = SubDirTip.GetTipSize(rcBounds.Location);
                    if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_LIST)
                    {
                        hitTestInfo.LabelBounds = cv.GetItemBounds(hitTestInfo.index, 0, ListViewItemPortion.Label, false);
                    }
                    // Same placement as SetTipPoint. The tip is centered on the icon in list and
                    // small-icon views, and placed in the icon's bottom corner in all other views.
                    if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_LIST || hitTestInfo.fvm == FOLDERVIEWMODE.FVM_SMALLICON)
                    {
                        int hCenter = (rcIcon.Width - edge) / 2,
                            vCenter = (rcIcon.Height - edge) / 2;
                        if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_SMALLICON)
                        {
                            vCenter--;
                        }
                        hitTestInfo.pnt = new Point(rcIcon.X + hCenter, rcIcon.Y + vCenter);
                        if (QEnvironment.RightToLeft)
                        {
                            hitTestInfo.pntForThumbnail = new Point(rcBounds.Left - 8, rcIcon.Y + vCenter + 16);
                        }
                        else
                        {
                            hitTestInfo.pntForThumbnail = new Point(rcBounds.Right + 8, rcIcon.Y + vCenter + 16);
                        }
                    }
                    else
                    {
                        if (QEnvironment.RightToLeft)
                        {
                            hitTestInfo.pnt = new Point(rcIcon.Left + 1, rcIcon.Bottom - (edge + 1));
                            if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_TILE)
                            {
                                hitTestInfo.pntForThumbnail = new Point(rcBounds.Left - 8, rcIcon.Bottom);
                            }
                            else
                            {
                                hitTestInfo.pntForThumbnail = new Point(rcIcon.Left - 8, rcIcon.Bottom);
                            }
                        }
                        else
                        {
                            hitTestInfo.pnt = new Point(rcIcon.Right - (edge + 1), rcIcon.Bottom - (edge + 1));
                            if (hitTestInfo.fvm == FOLDERVIEWMODE.FVM_TILE)
                            {
                                hitTestInfo.pntForThumbnail = new Point(rcBounds.Right + 8, rcIcon.Bottom);
                            }
                            else
                            {
                                hitTestInfo.pntForThumbnail = new Point(rcIcon.Right + 8, rcIcon.Bottom);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the element at a screen point through UI Automation. hwndTop starts at zero, and
        /// the callers' finally blocks restore window order only when it is non-zero.
        /// </summary>
        private static AutomationElement GetElementFromPoint(Point pnt, out IntPtr hwndTop)
        {
            hwndTop = IntPtr.Zero;
            return AutomationElement.FromPoint(
                new System.Windows.Point(pnt.X, pnt.Y));
        }
        #endregion
    }
}
