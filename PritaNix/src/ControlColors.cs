using System.Drawing;
using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The colours of the option dialog's striped rows and disabled rows.
    /// </summary>
    internal static class ControlColors {
        /// <summary>
        /// The stripe of every other row: a very light tint of the accent colour.
        /// </summary>
        public static Color StripeBackground {
            get { return QEnvironment.InNightMode ? Color.FromArgb(43, 43, 43) : ColorTranslator.FromWin32(ViewColorManager.SetColorLuminosity(ViewColorManager.AccentColorCache.ColorRef, 0.98)); }
        }

        /// <summary>
        /// A slightly stronger stripe, for rows that stand out from the stripes.
        /// </summary>
        public static Color StripeBackground2 {
            get { return QEnvironment.InNightMode ? Color.FromArgb(55, 55, 55) : ColorTranslator.FromWin32(ViewColorManager.SetColorLuminosity(ViewColorManager.AccentColorCache.ColorRef, 0.94)); }
        }

        public static Color DisabledColor {
            get { return QEnvironment.InNightMode ? Color.FromArgb(32, 32, 32) : SystemColors.Control; }
        }

        /// <summary>
        /// Whether the control lies on a tab page, whose background is plain.
        /// </summary>
        public static bool TabPageInAncestor(Control control) {
            for(Control c = control.Parent; c != null; c = c.Parent) {
                if(c is TabPage) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The colour laid over the parent's background by its alpha, for a stripe on a parent
        /// that is not plain.
        /// </summary>
        public static Color CreateParentBackColor(Control control, Color color) {
            Color parentBack = control.Parent != null ? control.Parent.BackColor : SystemColors.Control;
            return Graphic.Blend(parentBack, color);
        }
    }
}
