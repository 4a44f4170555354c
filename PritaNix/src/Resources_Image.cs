/*
 * Serves the program's embedded images and icons through one resource manager, built the first
 * time any entry is read. Each property passes its entry key to that manager and casts the result
 * to Bitmap or Icon.
 */
using System.Drawing;
using System.Resources;

namespace PritaNix {
    /// <summary>
    /// The images of Resources/Resources_Image.resx. Each read gives a new object, which the
    /// caller owns.
    /// </summary>
    internal static class Resources_Image {
        private static ResourceManager resourceManager;

        /// <summary>
        /// Built lazily, so nothing is looked up until an image is first needed.
        /// </summary>
        private static ResourceManager ResourceManager {
            get {
                if(resourceManager == null) {
                    // The base name must be the default namespace plus the resx file name under
                    // which the resources are embedded. A mismatch shows up as a
                    // MissingManifestResourceException at the first GetObject call, not here.
                    resourceManager = new ResourceManager("PritaNix.Resources_Image", typeof(Resources_Image).Assembly);
                }
                return resourceManager;
            }
        }

        /// <summary>
        /// Each string is the resx entry key and must match it exactly, since the lookup is case
        /// sensitive. The lookup uses the current UI culture and falls back to the neutral
        /// resources. A missing key yields null, and an entry of another type throws
        /// InvalidCastException at the cast.
        /// </summary>
        internal static Bitmap ButtonStrip16 { get { return (Bitmap)ResourceManager.GetObject("ButtonStrip16"); } }
        internal static Bitmap ButtonStrip24 { get { return (Bitmap)ResourceManager.GetObject("ButtonStrip24"); } }
        internal static Bitmap ButtonStrip256 { get { return (Bitmap)ResourceManager.GetObject("ButtonStrip256"); } }
        internal static Bitmap DekstopArrowDown { get { return (Bitmap)ResourceManager.GetObject("DekstopArrowDown"); } }
        internal static Bitmap DesktopArrowUp { get { return (Bitmap)ResourceManager.GetObject("DesktopArrowUp"); } }
        internal static Bitmap MenuSelection { get { return (Bitmap)ResourceManager.GetObject("MenuSelection"); } }
        internal static Bitmap MenuSelection_Disabled { get { return (Bitmap)ResourceManager.GetObject("MenuSelection_Disabled"); } }
        internal static Bitmap MenuSelection_Hot { get { return (Bitmap)ResourceManager.GetObject("MenuSelection_Hot"); } }
        internal static Bitmap Unknown256 { get { return (Bitmap)ResourceManager.GetObject("Unknown256"); } }
        internal static Bitmap Unknown32 { get { return (Bitmap)ResourceManager.GetObject("Unknown32"); } }
        internal static Bitmap Unknown48 { get { return (Bitmap)ResourceManager.GetObject("Unknown48"); } }
        internal static Bitmap UnknownFolder16 { get { return (Bitmap)ResourceManager.GetObject("UnknownFolder16"); } }
        internal static Bitmap UnknownFolder24 { get { return (Bitmap)ResourceManager.GetObject("UnknownFolder24"); } }
        internal static Bitmap UnknownFolder256 { get { return (Bitmap)ResourceManager.GetObject("UnknownFolder256"); } }
        internal static Bitmap UnknownFolder32 { get { return (Bitmap)ResourceManager.GetObject("UnknownFolder32"); } }
        internal static Bitmap UnknownFolder48 { get { return (Bitmap)ResourceManager.GetObject("UnknownFolder48"); } }
        internal static Bitmap arrows { get { return (Bitmap)ResourceManager.GetObject("arrows"); } }
        internal static Bitmap arrows120 { get { return (Bitmap)ResourceManager.GetObject("arrows120"); } }
        internal static Bitmap arrows144 { get { return (Bitmap)ResourceManager.GetObject("arrows144"); } }
        internal static Bitmap certificated { get { return (Bitmap)ResourceManager.GetObject("certificated"); } }
        internal static Bitmap check120 { get { return (Bitmap)ResourceManager.GetObject("check120"); } }
        internal static Bitmap check144 { get { return (Bitmap)ResourceManager.GetObject("check144"); } }
        internal static Bitmap check96 { get { return (Bitmap)ResourceManager.GetObject("check96"); } }
        internal static Bitmap cursorNone { get { return (Bitmap)ResourceManager.GetObject("cursorNone"); } }
        /// <summary>
        /// The drag and drop entries are stored as icons and cast to Icon, unlike the bitmaps above
        /// and below.
        /// </summary>
        internal static Icon dragDropCopy { get { return (Icon)ResourceManager.GetObject("dragDropCopy"); } }
        internal static Icon dragDropCopy120 { get { return (Icon)ResourceManager.GetObject("dragDropCopy120"); } }
        internal static Icon dragDropCopy144 { get { return (Icon)ResourceManager.GetObject("dragDropCopy144"); } }
        internal static Icon dragDropCreateNew { get { return (Icon)ResourceManager.GetObject("dragDropCreateNew"); } }
        internal static Icon dragDropCreateNew120 { get { return (Icon)ResourceManager.GetObject("dragDropCreateNew120"); } }
        internal static Icon dragDropCreateNew144 { get { return (Icon)ResourceManager.GetObject("dragDropCreateNew144"); } }
        internal static Icon dragDropLink { get { return (Icon)ResourceManager.GetObject("dragDropLink"); } }
        internal static Icon dragDropLink120 { get { return (Icon)ResourceManager.GetObject("dragDropLink120"); } }
        internal static Icon dragDropLink144 { get { return (Icon)ResourceManager.GetObject("dragDropLink144"); } }
        internal static Icon dragDropMove { get { return (Icon)ResourceManager.GetObject("dragDropMove"); } }
        internal static Icon dragDropMove120 { get { return (Icon)ResourceManager.GetObject("dragDropMove120"); } }
        internal static Icon dragDropMove144 { get { return (Icon)ResourceManager.GetObject("dragDropMove144"); } }
        internal static Bitmap dummy16 { get { return (Bitmap)ResourceManager.GetObject("dummy16"); } }
        internal static Bitmap fileOperations16 { get { return (Bitmap)ResourceManager.GetObject("fileOperations16"); } }
        internal static Bitmap fileOperations24 { get { return (Bitmap)ResourceManager.GetObject("fileOperations24"); } }
        internal static Bitmap filterBox32 { get { return (Bitmap)ResourceManager.GetObject("filterBox32"); } }
        internal static Bitmap filterBoxClose120 { get { return (Bitmap)ResourceManager.GetObject("filterBoxClose120"); } }
        internal static Bitmap filterBoxClose144 { get { return (Bitmap)ResourceManager.GetObject("filterBoxClose144"); } }
        internal static Bitmap filterBoxClose96 { get { return (Bitmap)ResourceManager.GetObject("filterBoxClose96"); } }
        internal static Bitmap focusRectangle7 { get { return (Bitmap)ResourceManager.GetObject("focusRectangle7"); } }
        internal static Bitmap groupCircle { get { return (Bitmap)ResourceManager.GetObject("groupCircle"); } }
        internal static Bitmap mediaBack11 { get { return (Bitmap)ResourceManager.GetObject("mediaBack11"); } }
        internal static Bitmap mediaBack11Inv { get { return (Bitmap)ResourceManager.GetObject("mediaBack11Inv"); } }
        internal static Bitmap mediaFaster11 { get { return (Bitmap)ResourceManager.GetObject("mediaFaster11"); } }
        internal static Bitmap mediaFaster11Inv { get { return (Bitmap)ResourceManager.GetObject("mediaFaster11Inv"); } }
        internal static Bitmap mediaFwrd11 { get { return (Bitmap)ResourceManager.GetObject("mediaFwrd11"); } }
        internal static Bitmap mediaFwrd11Inv { get { return (Bitmap)ResourceManager.GetObject("mediaFwrd11Inv"); } }
        internal static Bitmap mediaLock11 { get { return (Bitmap)ResourceManager.GetObject("mediaLock11"); } }
        internal static Bitmap mediaLock11Gray { get { return (Bitmap)ResourceManager.GetObject("mediaLock11Gray"); } }
        internal static Bitmap mediaMute15 { get { return (Bitmap)ResourceManager.GetObject("mediaMute15"); } }
        internal static Bitmap mediaMute15inv { get { return (Bitmap)ResourceManager.GetObject("mediaMute15inv"); } }
        internal static Bitmap mediaPause11 { get { return (Bitmap)ResourceManager.GetObject("mediaPause11"); } }
        internal static Bitmap mediaPause11Inv { get { return (Bitmap)ResourceManager.GetObject("mediaPause11Inv"); } }
        internal static Bitmap mediaPlay11 { get { return (Bitmap)ResourceManager.GetObject("mediaPlay11"); } }
        internal static Bitmap mediaPlay11Inv { get { return (Bitmap)ResourceManager.GetObject("mediaPlay11Inv"); } }
        internal static Bitmap mediaSlower11 { get { return (Bitmap)ResourceManager.GetObject("mediaSlower11"); } }
        internal static Bitmap mediaSlower11Inv { get { return (Bitmap)ResourceManager.GetObject("mediaSlower11Inv"); } }
        internal static Bitmap mediaStop11 { get { return (Bitmap)ResourceManager.GetObject("mediaStop11"); } }
        internal static Bitmap mediaStop11Inv { get { return (Bitmap)ResourceManager.GetObject("mediaStop11Inv"); } }
        internal static Bitmap mediaVolume15 { get { return (Bitmap)ResourceManager.GetObject("mediaVolume15"); } }
        internal static Bitmap mediaVolume15inv { get { return (Bitmap)ResourceManager.GetObject("mediaVolume15inv"); } }
        internal static Bitmap menuBack { get { return (Bitmap)ResourceManager.GetObject("menuBack"); } }
        internal static Bitmap menuCheck10_16 { get { return (Bitmap)ResourceManager.GetObject("menuCheck10_16"); } }
        internal static Bitmap menuCheck10_16_dark { get { return (Bitmap)ResourceManager.GetObject("menuCheck10_16_dark"); } }
        internal static Bitmap menuCheck10_18 { get { return (Bitmap)ResourceManager.GetObject("menuCheck10_18"); } }
        internal static Bitmap menuCheck10_18_dark { get { return (Bitmap)ResourceManager.GetObject("menuCheck10_18_dark"); } }
        internal static Bitmap menuCheck10_25 { get { return (Bitmap)ResourceManager.GetObject("menuCheck10_25"); } }
        internal static Bitmap menuCheck10_25_dark { get { return (Bitmap)ResourceManager.GetObject("menuCheck10_25_dark"); } }
        internal static Bitmap menuCheck7_16 { get { return (Bitmap)ResourceManager.GetObject("menuCheck7_16"); } }
        internal static Bitmap menuCheck7_18 { get { return (Bitmap)ResourceManager.GetObject("menuCheck7_18"); } }
        internal static Bitmap menuCheck8_16 { get { return (Bitmap)ResourceManager.GetObject("menuCheck8_16"); } }
        internal static Bitmap menuCheck8_18 { get { return (Bitmap)ResourceManager.GetObject("menuCheck8_18"); } }
        internal static Bitmap menuCheck8_25 { get { return (Bitmap)ResourceManager.GetObject("menuCheck8_25"); } }
        internal static Bitmap menuCheckBackground7 { get { return (Bitmap)ResourceManager.GetObject("menuCheckBackground7"); } }
        internal static Bitmap menuCheckBackground8 { get { return (Bitmap)ResourceManager.GetObject("menuCheckBackground8"); } }
        internal static Bitmap menuForward { get { return (Bitmap)ResourceManager.GetObject("menuForward"); } }
        internal static Bitmap menuNewTab { get { return (Bitmap)ResourceManager.GetObject("menuNewTab"); } }
        internal static Bitmap menuNewWnd { get { return (Bitmap)ResourceManager.GetObject("menuNewWnd"); } }
        internal static Bitmap menuSelection8 { get { return (Bitmap)ResourceManager.GetObject("menuSelection8"); } }
        internal static Bitmap menuSelectionDisabled8 { get { return (Bitmap)ResourceManager.GetObject("menuSelectionDisabled8"); } }
        internal static Bitmap menuSelectionHot8 { get { return (Bitmap)ResourceManager.GetObject("menuSelectionHot8"); } }
        internal static Bitmap newOption { get { return (Bitmap)ResourceManager.GetObject("newOption"); } }
        internal static Bitmap optionImageStrip16 { get { return (Bitmap)ResourceManager.GetObject("optionImageStrip16"); } }
        internal static Bitmap optionImageStrip24 { get { return (Bitmap)ResourceManager.GetObject("optionImageStrip24"); } }
        internal static Bitmap overlayQTG_10 { get { return (Bitmap)ResourceManager.GetObject("overlayQTG_10"); } }
        internal static Bitmap overlayQTG_16 { get { return (Bitmap)ResourceManager.GetObject("overlayQTG_16"); } }
        internal static Bitmap overlayQTG_64 { get { return (Bitmap)ResourceManager.GetObject("overlayQTG_64"); } }
        internal static Bitmap rotate180 { get { return (Bitmap)ResourceManager.GetObject("rotate180"); } }
        internal static Bitmap rotate270 { get { return (Bitmap)ResourceManager.GetObject("rotate270"); } }
        internal static Bitmap rotate90 { get { return (Bitmap)ResourceManager.GetObject("rotate90"); } }
        internal static Bitmap search16 { get { return (Bitmap)ResourceManager.GetObject("search16"); } }
        internal static Bitmap separator32 { get { return (Bitmap)ResourceManager.GetObject("separator32"); } }
        internal static Bitmap subDirTipGhost { get { return (Bitmap)ResourceManager.GetObject("subDirTipGhost"); } }
        internal static Bitmap tabCloseButtons { get { return (Bitmap)ResourceManager.GetObject("tabCloseButtons"); } }
        internal static Bitmap tabCloseButtons120 { get { return (Bitmap)ResourceManager.GetObject("tabCloseButtons120"); } }
        internal static Bitmap tabCloseButtons144 { get { return (Bitmap)ResourceManager.GetObject("tabCloseButtons144"); } }
        internal static Bitmap tabLocked { get { return (Bitmap)ResourceManager.GetObject("tabLocked"); } }
        internal static Bitmap transParency32 { get { return (Bitmap)ResourceManager.GetObject("transParency32"); } }
        internal static Bitmap unknown16 { get { return (Bitmap)ResourceManager.GetObject("unknown16"); } }
        internal static Bitmap unknown24 { get { return (Bitmap)ResourceManager.GetObject("unknown24"); } }
        internal static Bitmap watermark_movie { get { return (Bitmap)ResourceManager.GetObject("watermark_movie"); } }
        internal static Bitmap watermark_music { get { return (Bitmap)ResourceManager.GetObject("watermark_music"); } }
        internal static Bitmap watermark_picture { get { return (Bitmap)ResourceManager.GetObject("watermark_picture"); } }
    }
}
