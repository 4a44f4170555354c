/*
 * Positions forms on screen. ConstrainToBounds pulls a rectangle back inside a bounding area,
 * ConstrainToScreenBounds applies it with the bounds of the screen Screen.FromRectangle picks, and
 * the owner methods center a form over a window rectangle. DisableCompatibleTextRenderings walks a
 * control tree and turns off UseCompatibleTextRendering.
 */
using System;
using System.Windows.Forms;
using Drawing = System.Drawing;
using PritaNix.Interop;

namespace PritaNix {
    internal static class WindowsFormsUtils {
        public static Drawing::Rectangle ConstrainToScreenBounds(Drawing::Rectangle bounds) {
            return ConstrainToBounds(Screen.FromRectangle(bounds).Bounds, bounds);
        }

        public static Drawing::Rectangle ConstrainToBounds(Drawing::Rectangle constrainingBounds, Drawing::Rectangle bounds) {
            if(!constrainingBounds.Contains(bounds)) {
                // The size is capped at the area less two pixels, then the rectangle is shifted to
                // the edge it overflowed. Example: with area (0, 0, 1920, 1080) and bounds (1800,
                // 1000, 300, 200), X becomes 1620 and Y becomes 1080 - 1 - 200 = 879.
                bounds.Size = new Drawing::Size(Math.Min(constrainingBounds.Width - 2, bounds.Width),
                    Math.Min(constrainingBounds.Height - 2, bounds.Height));

                if(bounds.Right > constrainingBounds.Right)
                    bounds.X = constrainingBounds.Right - bounds.Width;
                else if(bounds.Left < constrainingBounds.Left)
                    bounds.X = constrainingBounds.Left;

                if(bounds.Bottom > constrainingBounds.Bottom) {
                    // Bottom overflow sets Y one pixel above the bottom edge and returns without
                    // the top check.
                    bounds.Y = constrainingBounds.Bottom - 1 - bounds.Height;
                    return bounds;
                }

                if(bounds.Top < constrainingBounds.Top)
                    bounds.Y = constrainingBounds.Top;
            }
            return bounds;
        }

        public static void DisableCompatibleTextRenderings(Control root) {
            // Recursion goes only into GroupBox and ContainerControl children, so controls inside
            // a Panel or any other parent that is not a ContainerControl are not reached.
            foreach(Control ctl in root.Controls) {
                var buttonBase = ctl as ButtonBase;
                if(buttonBase != null) {
                    buttonBase.UseCompatibleTextRendering = false;
                    continue;
                }
                var label = ctl as Label;
                if(label != null) {
                    label.UseCompatibleTextRendering = false;
                    continue;
                }
                var checkedListBox = ctl as CheckedListBox;
                if(checkedListBox != null) {
                    checkedListBox.UseCompatibleTextRendering = false;
                    continue;
                }
                var groupBox = ctl as GroupBox;
                if(groupBox != null) {
                    groupBox.UseCompatibleTextRendering = false;
                    DisableCompatibleTextRenderings(groupBox);
                    continue;
                }
                var containerControl = ctl as ContainerControl;
                if(containerControl != null) {
                    DisableCompatibleTextRenderings(containerControl);
                }
            }
        }

        public static Drawing::Point GetLocationFromOwner(IWin32Window window, Drawing::Size formSize) {
            return GetLocationFromOwnerRect(PInvoke.GetWindowRect(window.Handle), formSize);
        }
        public static Drawing::Point GetLocationFromOwnerRect(Drawing::Rectangle rctWindow, Drawing::Size formSize) {
            // Integer division centers the form over the rectangle: (100, 100, 800, 600) with a
            // 400 by 300 form gives (300, 250). The result is not kept on screen.
            var center = new Drawing::Point(rctWindow.Left + rctWindow.Width / 2, rctWindow.Top + rctWindow.Height / 2);
            return new Drawing::Point(center.X - formSize.Width / 2, center.Y - formSize.Height / 2);
        }
    }
}
