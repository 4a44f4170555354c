/*
 * Wraps non-public members of Windows Forms types behind static methods that reach them through
 * reflection. These include the tool strip modal menu filter, ToolStrip and its drop-down menus
 * and items, the menu timer, ToolTip, VisualStyleRenderer, ListViewGroup, Label and control
 * scaling. Each wrapper resolves its MethodInfo, PropertyInfo or FieldInfo on first use and keeps
 * it in a static field, so later calls skip the lookup; these fields are shared by every caller
 * and no lock guards them. Internal and nested types are loaded by assembly-qualified name
 * strings. A few wrappers catch every exception and return quietly or false; most others let
 * lookup or invocation failures reach the caller.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PritaNix {
    static class ReflectionUtil {
        /// <summary>
        /// Assembly-qualified so that Type.GetType can load this internal type from the Windows
        /// Forms assembly; Type.GetType returns null when a name like this does not resolve.
        /// </summary>
        const string TYPESTR_MOUSEHOVERTIMER = "System.Windows.Forms.MouseHoverTimer, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        // Used to stop modal mode when opening OpenWith menu.
        const string TYPESTR_MODALMENUFILTER = "System.Windows.Forms.ToolStripManager+ModalMenuFilter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        // Used to capture the bounds of the ToolStripItem image
        const string TYPESTR_INTERNALLAYOUT = "System.Windows.Forms.ToolStripItemInternalLayout, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        // Used to clear Delay
        const string TYPESTR_MENUTIMER = "System.Windows.Forms.MenuTimer, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";

        /// <summary>
        /// Looked up with an explicit single ToolStrip parameter signature, so only the overload
        /// taking one ToolStrip matches.
        /// </summary>
        static MethodInfo miSetActiveToolStrip;
        public static void SetActiveToolStrip(ToolStrip toolStrip) {
            if(miSetActiveToolStrip == null) {
                miSetActiveToolStrip = Type.GetType(TYPESTR_MODALMENUFILTER)
                    .GetMethod("SetActiveToolStrip", BindingFlags.Static | BindingFlags.NonPublic, null, new Type[] { typeof(ToolStrip) }, null);
            }
            // The method is static, so the target is null and the strip travels as the single
            // argument.
            miSetActiveToolStrip.Invoke(null, new object[] { toolStrip });
        }

        static MethodInfo miExitMenuMode;
        /// <summary>
        /// Leaves menu mode through the filter's static ExitMenuMode; any exception, from an
        /// unresolved type or member or from the call itself, is caught and dropped, so this
        /// wrapper does not throw.
        /// </summary>
        public static void ExitMenuMode() {
            try {
                if(miExitMenuMode == null) {
                    miExitMenuMode = Type.GetType(TYPESTR_MODALMENUFILTER)
                        .GetMethod("ExitMenuMode", BindingFlags.Static | BindingFlags.NonPublic);
                }
                miExitMenuMode.Invoke(null, null);
            }
            catch(Exception) { }
        }

        static MethodInfo miSuspendMenuMode;
        /// <summary>
        /// Unlike ExitMenuMode, this and ResumeMenuMode have no try block, so a failed lookup or
        /// call throws to the caller.
        /// </summary>
        public static void SuspendMenuMode() {
            if(miSuspendMenuMode == null) {
                miSuspendMenuMode = Type.GetType(TYPESTR_MODALMENUFILTER)
                    .GetMethod("SuspendMenuMode", BindingFlags.Static | BindingFlags.NonPublic);
            }
            miSuspendMenuMode.Invoke(null, null);
        }

        static MethodInfo miResumeMenuMode;
        public static void ResumeMenuMode() {
            if(miResumeMenuMode == null) {
                miResumeMenuMode = Type.GetType(TYPESTR_MODALMENUFILTER)
                    .GetMethod("ResumeMenuMode", BindingFlags.Static | BindingFlags.NonPublic);
            }
            miResumeMenuMode.Invoke(null, null);
        }

        static PropertyInfo piInMenuMode;
        /// <summary>
        /// Reads the filter's static InMenuMode flag; any exception from the lookup, read or cast
        /// ends in false, so false means either not in menu mode or not readable.
        /// </summary>
        public static bool InMenuMode {
            get {
                try {
                    if(piInMenuMode == null) {
                        piInMenuMode = Type.GetType(TYPESTR_MODALMENUFILTER)
                            .GetProperty("InMenuMode", BindingFlags.Static | BindingFlags.NonPublic);
                    }
                    return (bool)piInMenuMode.GetValue(null, null);
                }
                catch(Exception) { }
                return false;
            }
        }

        static PropertyInfo piModalMenuFilterInstance;
        static PropertyInfo piShowUnderlines;
        /// <summary>
        /// Fetches the filter object from its static Instance property and sets that object's
        /// ShowUnderlines property to true.
        /// </summary>
        public static void SetShowUnderlines() {
            if(piModalMenuFilterInstance == null) {
                piModalMenuFilterInstance = Type.GetType(TYPESTR_MODALMENUFILTER)
                    .GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static);
                // Resolved under the same null check as Instance, so both handles are filled on
                // the first call. The single-argument GetProperty overload searches only public
                // members.
                piShowUnderlines = Type.GetType(TYPESTR_MODALMENUFILTER)
                    .GetProperty("ShowUnderlines");
            }
            piShowUnderlines.SetValue(piModalMenuFilterInstance.GetValue(null, null), true, null);
        }

        static MethodInfo miClearAllSelectionsExcept;
        /// <summary>
        /// Calls the strip's non-public ClearAllSelectionsExcept with item as its one argument;
        /// GetMethod by name alone throws AmbiguousMatchException if that name is overloaded.
        /// </summary>
        public static void ClearAllSelectionsExcept(ToolStrip toolStrip, ToolStripItem item) {
            if(miClearAllSelectionsExcept == null) {
                miClearAllSelectionsExcept = typeof(ToolStrip)
                    .GetMethod("ClearAllSelectionsExcept", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            miClearAllSelectionsExcept.Invoke(toolStrip, new object[] { item });
        }

        static MethodInfo miUpdateToolTip;
        /// <summary>
        /// Calls the strip's non-public UpdateToolTip with item as its one argument.
        /// </summary>
        public static void UpdateToolTip(ToolStrip toolStrip, ToolStripItem item) {
            if(miUpdateToolTip == null) {
                miUpdateToolTip = typeof(ToolStrip)
                    .GetMethod("UpdateToolTip", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            miUpdateToolTip.Invoke(toolStrip, new object[] { item });
        }

        static PropertyInfo piMouseHoverTimer;
        static MethodInfo miCancel;
        /// <summary>
        /// Reaches the strip's timer through its non-public MouseHoverTimer property, then calls
        /// that timer's public parameterless Cancel; the two handles are cached separately, and any
        /// failure is swallowed.
        /// </summary>
        public static void MouseHoverTimer_Cancel(ToolStrip toolStrip) {
            try {
                if(piMouseHoverTimer == null) {
                    piMouseHoverTimer = typeof(ToolStrip)
                        .GetProperty("MouseHoverTimer", BindingFlags.NonPublic | BindingFlags.Instance);
                }
                if(miCancel == null) {
                    miCancel = Type.GetType(TYPESTR_MOUSEHOVERTIMER).GetMethod("Cancel", Type.EmptyTypes);
                }
                // The property is read on each call because each strip holds its own timer object;
                // only the reflection handles are shared.
                miCancel.Invoke(piMouseHoverTimer.GetValue(toolStrip, null), null);
            }
            catch(Exception) { }
        }

        static PropertyInfo piToolTip;
        /// <summary>
        /// Returns the strip's non-public ToolTip property value; the as cast yields null when the
        /// value is not a ToolTip.
        /// </summary>
        public static ToolTip ToolStrip_ToolTip(ToolStrip toolStrip) {
            if(piToolTip == null) {
                piToolTip = typeof(ToolStrip)
                    .GetProperty("ToolTip", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            return piToolTip.GetValue(toolStrip, null) as ToolTip;
        }

        /// <summary>
        /// Shared by the setter and getter below; whichever runs first resolves it.
        /// </summary>
        static FieldInfo fiCurrentlyActiveTooltipItem;
        public static void SetCurrentlyActiveTooltipItem(ToolStrip toolStrip, ToolStripItem item) {
            if(fiCurrentlyActiveTooltipItem == null) {
                fiCurrentlyActiveTooltipItem = typeof(ToolStrip)
                    .GetField("currentlyActiveTooltipItem", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            fiCurrentlyActiveTooltipItem.SetValue(toolStrip, item);
        }
        public static ToolStripItem GetCurrentlyActiveTooltipItem(ToolStrip toolStrip) {
            if(fiCurrentlyActiveTooltipItem == null) {
                fiCurrentlyActiveTooltipItem = typeof(ToolStrip)
                    .GetField("currentlyActiveTooltipItem", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            return (ToolStripItem)fiCurrentlyActiveTooltipItem.GetValue(toolStrip);
        }

        /// <summary>
        /// Shared by GetLastMouseActiveItem and SetLastMouseActiveItem; whichever runs first
        /// resolves it.
        /// </summary>
        static FieldInfo fiLastMouseActiveItem;
        public static ToolStripItem GetLastMouseActiveItem(ToolStrip toolStrip) {
            if(fiLastMouseActiveItem == null) {
                fiLastMouseActiveItem = typeof(ToolStrip)
                    .GetField("lastMouseActiveItem", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            return (ToolStripItem)fiLastMouseActiveItem.GetValue(toolStrip);
        }
        public static void SetLastMouseActiveItem(ToolStrip toolStrip, ToolStripItem tsi) {
            if(fiLastMouseActiveItem == null) {
                fiLastMouseActiveItem = typeof(ToolStrip)
                    .GetField("lastMouseActiveItem", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            fiLastMouseActiveItem.SetValue(toolStrip, tsi);
        }

        static MethodInfo miGetDropDownBounds;
        /// <summary>
        /// Packs the four numbers into one Rectangle, passes it to the drop-down's non-public
        /// GetDropDownBounds(Rectangle) and unboxes the returned Rectangle; x 10, y 20, width 200,
        /// height 300 goes in as Rectangle(10, 20, 200, 300).
        /// </summary>
        public static Rectangle GetDropDownBounds(ToolStripDropDown toolStripDropDown, int x, int y, int width, int height) {
            if(miGetDropDownBounds == null) {
                miGetDropDownBounds = typeof(ToolStripDropDown)
                    .GetMethod("GetDropDownBounds", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(Rectangle) }, null);
            }
            return (Rectangle)miGetDropDownBounds.Invoke(toolStripDropDown, new object[] { new Rectangle(x, y, width, height) });
        }

        static MethodInfo miChangeSelection;
        /// <summary>
        /// Calls the menu's non-public ChangeSelection with item as its one argument.
        /// </summary>
        public static void ChangeSelection(ToolStripDropDownMenu toolStripDropDownMenu, ToolStripItem item) {
            if(miChangeSelection == null) {
                miChangeSelection = typeof(ToolStripDropDownMenu)
                    .GetMethod("ChangeSelection", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            miChangeSelection.Invoke(toolStripDropDownMenu, new object[] { item });
        }

        // this is a ToolStripDropDownMenu member, not ToolStripDropDown.
        static MethodInfo miScroll;
        /// <summary>
        /// Looked up with ExactBinding and a single bool parameter type so that only
        /// ScrollInternal(bool) matches; fUp is boxed as the argument.
        /// </summary>
        public static void ScrollInternal(ToolStripDropDownMenu toolStripDropDownMenu, bool fUp) {
            if(miScroll == null) {
                miScroll = typeof(ToolStripDropDownMenu)
                    .GetMethod("ScrollInternal", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.ExactBinding, null, new Type[] { typeof(bool) }, null);
            }
            miScroll.Invoke(toolStripDropDownMenu, new object[] { fUp });
        }

        static PropertyInfo piRequiresScrollButtons;
        /// <summary>
        /// Reads the menu's non-public RequiresScrollButtons and unboxes it to bool.
        /// </summary>
        public static bool RequiresScrollButtons(ToolStripDropDownMenu toolStripDropDownMenu) {
            if(piRequiresScrollButtons == null) {
                piRequiresScrollButtons = typeof(ToolStripDropDownMenu)
                    .GetProperty("RequiresScrollButtons", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            return (bool)piRequiresScrollButtons.GetValue(toolStripDropDownMenu, null);
        }

        // ToolStripControlHost
        static PropertyInfo piUpScrollButton;
        // ToolStripControlHost
        static PropertyInfo piDownScrollButton;
        // ToolStripControlHost
        public static ToolStripControlHost UpDownScrollButton(ToolStripDropDownMenu toolStripDropDownMenu, bool fUp) {
            // fUp picks the handle: true reads UpScrollButton, false falls through to
            // DownScrollButton; each handle is resolved only the first time its own branch runs.
            if(fUp) {
                if(piUpScrollButton == null) {
                    piUpScrollButton = typeof(ToolStripDropDownMenu)
                        .GetProperty("UpScrollButton", BindingFlags.NonPublic | BindingFlags.Instance);
                }
                return (ToolStripControlHost)piUpScrollButton.GetValue(toolStripDropDownMenu, null);
            }
            if(piDownScrollButton == null) {
                piDownScrollButton = typeof(ToolStripDropDownMenu)
                    .GetProperty("DownScrollButton", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            return (ToolStripControlHost)piDownScrollButton.GetValue(toolStripDropDownMenu, null);
        }

        static MethodInfo miUnselect;
        /// <summary>
        /// Calls the item's non-public Unselect with no arguments.
        /// </summary>
        public static void Unselect(ToolStripItem toolStripItem) {
            if(miUnselect == null) {
                miUnselect = typeof(ToolStripItem)
                    .GetMethod("Unselect", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            miUnselect.Invoke(toolStripItem, null);
        }

        // ToolStripItemInternalLayout
        static PropertyInfo piInternalLayout;
        // ToolStripItemInternalLayout
        static PropertyInfo piImageRectangle;
        /// <summary>
        /// Two-step read: the item's non-public InternalLayout property yields a layout object of
        /// the internal type, and that object's public ImageRectangle property yields the image
        /// bounds, unboxed to Rectangle.
        /// </summary>
        public static Rectangle ImageRectangle(ToolStripItem toolStripItem) {
            if(piInternalLayout == null) {
                piInternalLayout = typeof(ToolStripItem)
                    .GetProperty("InternalLayout", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            if(piImageRectangle == null) {
                piImageRectangle = Type.GetType(TYPESTR_INTERNALLAYOUT)
                    .GetProperty("ImageRectangle", BindingFlags.Public | BindingFlags.Instance);
            }
            return (Rectangle)piImageRectangle.GetValue(piInternalLayout.GetValue(toolStripItem, null), null);
        }

        static FieldInfo fiCachedTextSize;
        /// <summary>
        /// Overwrites the item's private cachedTextSize with a fresh measurement of its current
        /// Text and Font.
        /// </summary>
        public static void RefreshCachedTextSizeWithTabsExpanded(ToolStripItem toolStripItem) {
            if(fiCachedTextSize == null) {
                fiCachedTextSize = typeof(ToolStripItem)
                    .GetField("cachedTextSize", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            // ExpandTabs makes tab characters count at their expanded width; the 1024 by 1024 size
            // is the proposed area the text is measured within.
            fiCachedTextSize.SetValue(toolStripItem, TextRenderer.MeasureText(toolStripItem.Text,
                toolStripItem.Font, new Size(1024, 1024), TextFormatFlags.ExpandTabs));
        }

        static FieldInfo fiToolStripMenuTimer;
        // MenuTimer
        static FieldInfo fiToolStripMenuTimerSlowShow;
        /// <summary>
        /// Sets slowShow on the menu timer held in ToolStripMenuItem's static menuTimer field to
        /// the shell's menu show delay, clamped to at least 1: a delay of 0 becomes 1 and 400 stays
        /// 400.
        /// </summary>
        public static void RefreshMenuShowTimer() {
            if(fiToolStripMenuTimer == null) {
                fiToolStripMenuTimer = typeof(ToolStripMenuItem)
                    .GetField("menuTimer", BindingFlags.NonPublic | BindingFlags.Static);
            }
            if(fiToolStripMenuTimerSlowShow == null) {
                fiToolStripMenuTimerSlowShow = Type.GetType(TYPESTR_MENUTIMER)
                    .GetField("slowShow", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            // menuTimer is static, so it is read with a null target; the write below lands on that
            // one timer object.
            var menuTimer = fiToolStripMenuTimer.GetValue(null);
            fiToolStripMenuTimerSlowShow.SetValue(menuTimer, Math.Max(1, ShellSettings.MenuShowDelay));
        }

        static MethodInfo miVisualStyleRendererRefreshCache;
        /// <summary>
        /// Calls VisualStyleRenderer's non-public static RefreshCache with no arguments.
        /// </summary>
        public static void RendererRefreshCache() {
            if(miVisualStyleRendererRefreshCache == null) {
                miVisualStyleRendererRefreshCache = typeof(VisualStyleRenderer)
                    .GetMethod("RefreshCache", BindingFlags.NonPublic | BindingFlags.Static);
            }
            miVisualStyleRendererRefreshCache.Invoke(null, null);
        }

        static MethodInfo miSetTrackPosition;
        public static void SetTrackPosition(ToolTip toolTip, Point pntScreen) {
            if(miSetTrackPosition == null) {
                miSetTrackPosition = typeof(ToolTip).GetMethod("SetTrackPosition",
                    BindingFlags.NonPublic | BindingFlags.Instance);
            }
            // The screen point is split into two arguments, X then Y, rather than passed as a
            // Point.
            miSetTrackPosition.Invoke(toolTip, new object[] { pntScreen.X, pntScreen.Y });
        }

        static MethodInfo miSetTool;
        /// <summary>
        /// Forwards the window, text, int type code and point unchanged as the four arguments of
        /// ToolTip's non-public SetTool.
        /// </summary>
        public static void SetTool(ToolTip toolTip, IWin32Window win, String text, int type, Point pnt) {
            if(miSetTool == null) {
                miSetTool = typeof(ToolTip).GetMethod("SetTool",
                    BindingFlags.NonPublic | BindingFlags.Instance);
            }
            miSetTool.Invoke(toolTip, new object[] { win, text, type, pnt });
        }

        static MethodInfo miStartTimer;
        /// <summary>
        /// Forwards owner and interval as the two arguments of ToolTip's non-public StartTimer.
        /// </summary>
        public static void StartTimer(ToolTip toolTip, IWin32Window owner, int interval) {
            if(miStartTimer == null) {
                miStartTimer = typeof(ToolTip).GetMethod("StartTimer",
                    BindingFlags.NonPublic | BindingFlags.Instance);
            }
            miStartTimer.Invoke(toolTip, new object[] { owner, interval });
        }

        static PropertyInfo piTooltipHandle;
        /// <summary>
        /// Reads ToolTip's non-public Handle property and unboxes it to IntPtr.
        /// </summary>
        public static IntPtr GetToolTipHandle(ToolTip toolTip) {
            if(piTooltipHandle == null) {
                piTooltipHandle = typeof(ToolTip).GetProperty("Handle",
                    BindingFlags.NonPublic | BindingFlags.Instance);
            }
            return (IntPtr)piTooltipHandle.GetValue(toolTip, null);
        }

        static FieldInfo fiListViewGrouID;
        /// <summary>
        /// While the field stays unresolved the cache holds null, so the GetField lookup runs again
        /// on every call.
        /// </summary>
        public static int ListViewGroupID(ListViewGroup lvg) {
            if(fiListViewGrouID == null) {
                fiListViewGrouID = typeof(ListViewGroup)
                    .GetField("id", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            // Where the field is absent (Mono's ListViewGroup has none), the group's position in its
            // ListView's Groups stands for the id.
            if(fiListViewGrouID == null) {
                // The index is zero-based: the third group in Groups yields 2.
                return lvg.ListView.Groups.IndexOf(lvg);
            }
            return (int)fiListViewGrouID.GetValue(lvg);
        }

        /// <summary>
        /// Looks showToolTip up on every call rather than caching it.
        /// </summary>
        public static void SetShowToolTip(Label label, bool showToolTip) {
            FieldInfo tmp = typeof(Label).GetField("showToolTip", BindingFlags.NonPublic | BindingFlags.Instance);

            if(tmp != null) { //just incase it doesn't exist
                tmp.SetValue(label, showToolTip);
            }
        }

        static MethodInfo miScaleDockPadding;
        /// <summary>
        /// Passes the one factor as both arguments of ScrollableControl's non-public
        /// ScaleDockPadding, so 1.5 goes in as (1.5, 1.5).
        /// </summary>
        public static void ScaleDockPadding(ScrollableControl sc, float scaling) {
            if(miScaleDockPadding == null) {
                miScaleDockPadding = typeof(ScrollableControl)
                    .GetMethod("ScaleDockPadding", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            miScaleDockPadding.Invoke(sc, new object[] { scaling, scaling });
        }

        static MethodInfo miScaleChildControls;
        /// <summary>
        /// Invokes ScaleChildControls on requestingControl itself, passing factor twice and then
        /// that same control as the third argument.
        /// </summary>
        public static void ScaleChildControls(SizeF factor, Control requestingControl) {
            if(miScaleChildControls == null) {
                miScaleChildControls = typeof(Control).GetMethod("ScaleChildControls",
                    BindingFlags.NonPublic | BindingFlags.Instance);
            }
            miScaleChildControls.Invoke(requestingControl, new object[] { factor, factor, requestingControl });
        }

    }
}
