/*
 * Lets a plugin item supply an image for a requested size and index.
 */
using System.Drawing;

namespace QTPlugin {
    public interface IPluginItemWithImage {
        Image GetItemImage(int size, int index);
    }
}
