using System.Text;

namespace QTPlugin {
    /// <summary>
    /// A plugin that tells the preview which encoding a text buffer has.
    /// </summary>
    public interface IEncodingDetector {
        Encoding GetEncoding(ref byte[] buffer);
    }
}
