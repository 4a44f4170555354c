using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// The menu renderer of the chosen menu style (MenuRenderer, and MenuRendererEx for the
    /// Windows 10 and 11 styles); each call gives a new renderer, as a renderer keeps the DPI and
    /// modifier keys of its menu.
    /// </summary>
    internal static class RendererProvider {
        private static MenuRenderingMode Mode {
            get {
                switch(Config.Get(Scts.MenuRendererEx)) {
                    case 1: return MenuRenderingMode.Windows10;
                    case 2: return MenuRenderingMode.Windows11;
                }
                return (MenuRenderingMode)Config.Get(Scts.MenuRenderer);
            }
        }

        public static ToolStripRenderer Renderer {
            get {
                switch(Mode) {
                    case MenuRenderingMode.Windows7: return new Win7MenuRenderer();
                    case MenuRenderingMode.Windows8: return new Win8MenuRenderer();
                    case MenuRenderingMode.Windows10: return new Win10MenuRenderer();
                    case MenuRenderingMode.Windows11: return new Win11MenuRenderer();
                    case MenuRenderingMode.WindowsXP: return new ToolStripSystemRenderer();
                }
                return new ToolStripProfessionalRenderer();
            }
        }

        /// <summary>
        /// The stock renderers draw check marks in a margin of their own; the Windows styles
        /// draw them in the image margin.
        /// </summary>
        public static bool RequiresCheckMargin {
            get { return Mode == MenuRenderingMode.Net || Mode == MenuRenderingMode.WindowsXP; }
        }
    }
}
