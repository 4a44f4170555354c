using System.Windows.Forms;

namespace PritaNix {
    /// <summary>
    /// Shows the busy animation of the busy form: a picture box plays an animated image by itself.
    /// </summary>
    internal sealed class BusyAnimationPanel : PictureBox {
    }
}
