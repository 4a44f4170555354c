/*
 * Works out where preview windows appear and which files they show. AdjustBounds places a preview
 * next to the pointer or in a screen corner, calls MoveRectangle to steer it off a forbidden
 * region, clips it to the working area and records the result in the PreviewInfoBucket.
 * GetFullscreenBounds and GetNextFullscreenBounds pick a monitor for fullscreen mode. The playlist
 * readers expand .m3u, .m3u8, .wpl and .pls files into flat path lists, recursing through nested
 * playlists while one shared list of visited playlists stops loops. The remaining helpers scale
 * sizes to fit, classify file extensions against configured lists and convert colours for WPF.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;

namespace PritaNix {
    internal static class PreviewHelper {
        public static Rectangle AdjustBounds(IPreviewContent content, PreviewInfoBucket infoBucket, Size compoundSize) {
            Point MousePos = Control.MousePosition;
            // Starts at the bucket's Point; in right-to-left layouts that point marks the right
            // edge, so the rectangle is shifted left by its width.
            Rectangle rctThumbnail = new Rectangle((QEnvironment.RightToLeft ? new Point(infoBucket.Point.X - compoundSize.Width, infoBucket.Point.Y) : infoBucket.Point), compoundSize);
            // The monitor is chosen from AnchorPoint, not Point, and only its working area is used
            // for fitting.
            Rectangle screenBounds = Screen.FromPoint(infoBucket.AnchorPoint).WorkingArea;
            if(Config.Bool(Scts.PreviewOnScreenCorner)) {
                // Corner mode puts the preview at the bottom-right of the working area, or
                // bottom-left in right-to-left layouts.
                rctThumbnail.Location = new Point((QEnvironment.RightToLeft ? screenBounds.Left : screenBounds.Right - rctThumbnail.Width),
                                                       screenBounds.Bottom - rctThumbnail.Height);
                // Only pointer-triggered previews are moved out from under the mouse;
                // keyboard-triggered ones stay in the corner even when the pointer is over them.
                if(!infoBucket.ByKey && rctThumbnail.Contains(MousePos)) {
                    if(infoBucket.PreviewSource == PreviewSource.Text) {
                        // Text previews get the area from 8 pixels past the pointer to the screen
                        // edge; e.g. in left-to-right layout, a pointer at X 1000 on a 1920-wide
                        // area at X 0 gives X 1008 and width 912. The height is measured from the
                        // top of the area, so the clipping step below trims what passes the
                        // bottom.
                        rctThumbnail = (QEnvironment.RightToLeft
                                                     ? (new Rectangle(screenBounds.Left, MousePos.Y + 8, MousePos.X - screenBounds.Left - 8, screenBounds.Bottom - screenBounds.Y - 8))
                                                     : (new Rectangle(MousePos.X + 8, MousePos.Y + 8, screenBounds.Right - MousePos.X - 8, screenBounds.Bottom - screenBounds.Y - 8)));
                    }
                    else {
                        // Other previews keep their size and are only offset 8 pixels right and
                        // down from the pointer, or left and down in right-to-left layouts.
                        rctThumbnail.Location = new Point((QEnvironment.RightToLeft ? MousePos.X - compoundSize.Width - 8 : MousePos.X + 8),
                                                               MousePos.Y + 8);
                    }
                }
            }
            else {
                // MoveRectangle changes the rectangle only when it leaves the screen or overlaps
                // ForbiddenRegion.
                MoveRectangle(infoBucket, screenBounds, ref rctThumbnail);
                if(!infoBucket.ByKey && rctThumbnail.Contains(MousePos)) {
                    // Overwrites the bucket's Point with the mouse position before the second
                    // pass, so MoveRectangle's side placements use the pointer's Y and later
                    // readers of Point see the new value.
                    infoBucket.Point = MousePos;
                    MoveRectangle(infoBucket, screenBounds, ref rctThumbnail);
                }
            }
            if(!screenBounds.Contains(rctThumbnail)) {
                // bl records whether the rectangle spilled past the leading edge (left, or right
                // in right-to-left layouts); that is the side clipped below, and it decides
                // whether X is shifted once the content picks its size.
                Boolean bl = (QEnvironment.RightToLeft ? rctThumbnail.Right > screenBounds.Right : rctThumbnail.Left < screenBounds.Left);
                // The working area is shrunk by 2 pixels on each side before intersecting, which
                // leaves a small margin to the screen edge.
                screenBounds.Inflate(-2, -2);
                rctThumbnail.Intersect(screenBounds);
                if(content != null) {
                    // The clipped size is handed to the content, and the size it returns replaces
                    // the rectangle's size.
                    Size sz = content.RecalculateBounds(rctThumbnail.Size);
                    if(bl) {
                        if(QEnvironment.RightToLeft) {
                            rctThumbnail.X -= rctThumbnail.Width - sz.Width;
                        }
                        else {
                            // Moves X by the unused width so the right edge stays where clipping
                            // left it; e.g. X 2, width 300 and a returned width of 250 give X 52
                            // with the right edge still at 302.
                            rctThumbnail.X += rctThumbnail.Width - sz.Width;
                        }
                    }
                    rctThumbnail.Size = sz;
                }
            }
            // RestoreBounds and PrimaryScreen are written back on every call, so the bucket holds
            // the last computed placement.
            infoBucket.RestoreBounds = rctThumbnail;
            // Whether the preview is on the primary monitor is decided by the monitor under its
            // top-left corner.
            infoBucket.PrimaryScreen = Screen.FromPoint(rctThumbnail.Location).Primary;
            return rctThumbnail;
        }

        /// <summary>
        /// Moves the thumbnail to the first candidate spot around ForbiddenRegion that can hold it.
        /// In left-to-right layouts it tries right of the region aligned to the screen bottom, then
        /// below, then left, then above, then a fallback based on which side has more room;
        /// right-to-left layouts swap left and right. Spots above and below are skipped for menu
        /// previews.
        /// </summary>
        private static void MoveRectangle(PreviewInfoBucket infoBucket, Rectangle rctScreen, ref Rectangle rctThumbnail) {
            Rectangle forbiddenRegion = infoBucket.ForbiddenRegion;
            // Menu previews keep an 8-pixel gap from the region; others sit flush against it.
            Int32 offset = (infoBucket.FromMenu ? 8 : 0);
            if(QEnvironment.RightToLeft) {
                // Right-to-left: moving starts when the rectangle crosses the left edge, the
                // bottom or the forbidden region.
                if((rctScreen.Left > rctThumbnail.Left) || (rctScreen.Bottom < rctThumbnail.Bottom) || (rctThumbnail.IntersectsWith(forbiddenRegion))) {
                    // First choice: the strip left of the region, which is the region's left minus
                    // the screen's left minus the gap wide and the full screen height, with the
                    // thumbnail bottom-aligned.
                    if(new Size(forbiddenRegion.Left - rctScreen.Left - offset, rctScreen.Height).Contains(rctThumbnail)) {
                        rctThumbnail.Location = new Point(forbiddenRegion.Left - rctThumbnail.Width - offset,
                                                               rctScreen.Bottom - rctThumbnail.Height);
                    }
                    else {
                        Size size1 = new Size(rctScreen.Width, rctScreen.Bottom - forbiddenRegion.Bottom - offset);
                        if(!infoBucket.FromMenu && size1.Contains(rctThumbnail)) {
                            // Below the region, aligned with the left screen edge plus the gap.
                            rctThumbnail.Location = new Point(rctScreen.Left + offset,
                                                                   forbiddenRegion.Bottom + offset);
                        }
                        else if(new Size(rctScreen.Right - forbiddenRegion.Right - offset, rctScreen.Height).Contains(rctThumbnail)) {
                            // Right of the region; Y follows the preview's starting point but is
                            // raised so the bottom stays on screen.
                            rctThumbnail.Location = new Point(forbiddenRegion.Right + offset, Math.Min(infoBucket.Point.Y, rctScreen.Bottom - rctThumbnail.Height));
                        }
                        else {
                            Size size2 = new Size(rctScreen.Width, forbiddenRegion.Y - rctScreen.Y - offset);
                            if(!infoBucket.FromMenu && size2.Contains(rctThumbnail)) {
                                rctThumbnail.Location = new Point(rctScreen.Left, (forbiddenRegion.Y - rctThumbnail.Height) - offset);
                            }
                            else {
                                // blRight is true when the region has more room on its left, which
                                // is where this branch then places the thumbnail.
                                Boolean blRight = (rctScreen.Right - forbiddenRegion.Right) < (forbiddenRegion.X - rctScreen.X);
                                Boolean blBottom = (rctScreen.Bottom - forbiddenRegion.Bottom) < (forbiddenRegion.Y - rctScreen.Y);
                                if(rctThumbnail.Width <= ((blRight) ? (forbiddenRegion.X - rctScreen.X - offset) : (rctScreen.Right - forbiddenRegion.Right - offset))) {
                                    rctThumbnail.X = (blRight) ? ((forbiddenRegion.X - rctThumbnail.Width) - offset) : (forbiddenRegion.Right + offset);
                                    rctThumbnail.Y = rctScreen.Y;
                                }
                                else if(!infoBucket.FromMenu && (rctThumbnail.Height <= ((blBottom) ? (forbiddenRegion.Y - rctScreen.Y - offset) : (rctScreen.Bottom - forbiddenRegion.Bottom - offset)))) {
                                    rctThumbnail.X = rctScreen.X;
                                    rctThumbnail.Y = (blBottom) ? ((forbiddenRegion.Y - rctThumbnail.Height) - offset) : (forbiddenRegion.Bottom + offset);
                                }
                                else {
                                    // Same last resort as the left-to-right branch below; the
                                    // region-bottom placement uses no gap, even for menus.
                                    rctThumbnail.X = (blRight) ? ((forbiddenRegion.X - rctThumbnail.Width) - offset) : (forbiddenRegion.Right + offset);
                                    if((forbiddenRegion.Bottom + rctThumbnail.Height) < rctScreen.Bottom) {
                                        rctThumbnail.Y = forbiddenRegion.Bottom;
                                    }
                                    else if(rctThumbnail.Height < rctScreen.Height) {
                                        rctThumbnail.Y = rctScreen.Y + ((rctScreen.Height - rctThumbnail.Height) / 2);
                                    }
                                    else {
                                        rctThumbnail.Y = rctScreen.Y;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if((rctScreen.Right < rctThumbnail.Right) || (rctScreen.Bottom < rctThumbnail.Bottom) || (rctThumbnail.IntersectsWith(forbiddenRegion))) {
                // First choice: the strip right of the region at full height, bottom-aligned. With
                // the region at X 1200–1600 on a 1920-wide screen and no gap, that strip is 320
                // wide, too narrow for a 400-wide box, so the next choice is tried.
                if(new Size(rctScreen.Right - forbiddenRegion.Right - offset, rctScreen.Height).Contains(rctThumbnail)) {
                    rctThumbnail.Location = new Point(forbiddenRegion.Right + offset,
                                                           rctScreen.Bottom - rctThumbnail.Height);
                }
                else {
                    // Second choice, not used for menus: below the region, aligned with the right
                    // screen edge.
                    Size size1 = new Size(rctScreen.Width, rctScreen.Bottom - forbiddenRegion.Bottom - offset);
                    if(!infoBucket.FromMenu && size1.Contains(rctThumbnail)) {
                        rctThumbnail.Location = new Point(rctScreen.Right - rctThumbnail.Width,
                                                               forbiddenRegion.Bottom + offset);
                    }
                    else if(new Size(forbiddenRegion.X - rctScreen.X - offset, rctScreen.Height).Contains(rctThumbnail)) {
                        // Third choice: left of the region; Y is the starting point's Y unless
                        // that would push the bottom off screen.
                        rctThumbnail.Location = new Point(forbiddenRegion.X - rctThumbnail.Width - offset,
                                                               Math.Min(infoBucket.Point.Y, rctScreen.Bottom - rctThumbnail.Height));
                    }
                    else {
                        // Fourth choice, not used for menus: above the region, right-aligned.
                        Size size2 = new Size(rctScreen.Width, forbiddenRegion.Y - rctScreen.Y - offset);
                        if(!infoBucket.FromMenu && size2.Contains(rctThumbnail)) {
                            rctThumbnail.Location = new Point(rctScreen.Right - rctThumbnail.Width,
                                                                   (forbiddenRegion.Y - rctThumbnail.Height) - offset);
                        }
                        else {
                            // Nothing fits cleanly: blLeft picks the side with more room
                            // horizontally and blTop the side with more room vertically.
                            Boolean blLeft = (rctScreen.Right - forbiddenRegion.Right) < (forbiddenRegion.X - rctScreen.X);
                            Boolean blTop = (rctScreen.Bottom - forbiddenRegion.Bottom) < (forbiddenRegion.Y - rctScreen.Y);
                            // If the width fits beside the region on the roomier side, the
                            // thumbnail goes there at the top of the screen.
                            if(rctThumbnail.Width <= ((blLeft) ? (forbiddenRegion.X - rctScreen.X - offset) : (rctScreen.Right - forbiddenRegion.Right - offset))) {
                                rctThumbnail.X = (blLeft) ? ((forbiddenRegion.X - rctThumbnail.Width) - offset) : (forbiddenRegion.Right + offset);
                                rctThumbnail.Y = rctScreen.Y;
                            }
                            else if(!infoBucket.FromMenu && (rctThumbnail.Height <= ((blTop) ? (forbiddenRegion.Y - rctScreen.Y - offset) : (rctScreen.Bottom - forbiddenRegion.Bottom - offset)))) {
                                // Otherwise, if the preview is not from a menu and the height fits
                                // on the roomier vertical side, it is placed there at the screen's
                                // left edge.
                                rctThumbnail.X = rctScreen.X;
                                rctThumbnail.Y = (blTop) ? ((forbiddenRegion.Y - rctThumbnail.Height) - offset) : (forbiddenRegion.Bottom + offset);
                            }
                            else {
                                // Last resort: beside the region on the roomier side even if it
                                // overlaps. It starts at the region's bottom when it fits below,
                                // is centred vertically when shorter than the screen, and is
                                // pinned to the top otherwise.
                                rctThumbnail.X = (blLeft) ? ((forbiddenRegion.X - rctThumbnail.Width) - offset) : (forbiddenRegion.Right + offset);
                                if((forbiddenRegion.Bottom + rctThumbnail.Height) < rctScreen.Bottom) {
                                    rctThumbnail.Y = forbiddenRegion.Bottom;
                                }
                                else if(rctThumbnail.Height < rctScreen.Height) {
                                    rctThumbnail.Y = rctScreen.Y + ((rctScreen.Height - rctThumbnail.Height) / 2);
                                }
                                else {
                                    rctThumbnail.Y = rctScreen.Y;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the fullscreen monitor from the PreviewFullscreenMonitor setting. 1 moves to the
        /// next monitor and 2 to the previous one relative to the screen under Point, 3 uses a
        /// stored device ID, and any other value, or a failed ID lookup, uses the screen under
        /// Point.
        /// </summary>
        public static Rectangle GetFullscreenBounds(PreviewInfoBucket infoBucket, out Boolean fPrimary) {
            Point pntTarget = infoBucket.Point;
            Rectangle bounds;

            Int32 mode = Config.Get(Scts.PreviewFullscreenMonitor);
            switch(mode) {
                case 1:  case 2:
                    bounds = GetNextFullscreenBounds(pntTarget, (Config.Get(Scts.PreviewFullscreenMonitor) == 1), out fPrimary);
                    Int32 currentDpi = DpiManager.GetDpiFromPoint(bounds.Location);
                    // ScalingAbsolute becomes the target monitor's DPI divided by 96, e.g. 144 DPI
                    // gives 1.5; the default branch leaves it unchanged.
                    infoBucket.ScalingAbsolute = currentDpi / 96f;
                    return bounds;
                case 3:
                    if(!String.IsNullOrEmpty(Config.PreviewFullScreenMonitorID) && DisplayMonitor.GetRectangleFromDeviceID(Config.PreviewFullScreenMonitorID, out bounds, out fPrimary)) {
                        Int32 currentDpi2 = DpiManager.GetDpiFromPoint(bounds.Location);
                        infoBucket.ScalingAbsolute = currentDpi2 / 96f;
                        return bounds;
                    }
                    // An empty ID, or a device that cannot be found, falls back to the screen
                    // under Point.
                    goto default;
                default:
                    Screen current = Screen.FromPoint(pntTarget);
                    fPrimary = current.Primary;
                    return current.Bounds;
            }
        }
        /// <summary>
        /// Returns the bounds of the monitor after (fNext) or before the one containing pntCurrent
        /// in Screen.AllScreens order, wrapping around; e.g. with three screens and the current one
        /// at index 2, next gives index 0 and previous gives index 1.
        /// </summary>
        public static Rectangle GetNextFullscreenBounds(Point pntCurrent, Boolean fNext, out Boolean fPrimary) {
            Screen[] screens = Screen.AllScreens;
            // With a single monitor there is nothing to cycle through, so it is returned and
            // reported as primary.
            if(screens.Length == 1) {
                fPrimary = true;
                return screens[0].Bounds;
            }
            Screen current = Screen.FromPoint(pntCurrent);
            Int32 index = -1;
            for(Int32 i = 0; i < screens.Length; ++i) {
                // Screens are matched by equal bounds rather than by reference.
                if(screens[i].Bounds == current.Bounds) {
                    index = i;
                    break;
                }
            }
            // If no screen matches, the primary monitor is used.
            if(index == -1) {
                fPrimary = true;
                return Screen.PrimaryScreen.Bounds;
            }
            if(fNext) {
                if(index == (screens.Length - 1)) {
                    fPrimary = screens[0].Primary;
                    return screens[0].Bounds;
                }
                fPrimary = screens[++index].Primary;
                return screens[index].Bounds;
            }
            if(index == 0) {
                fPrimary = screens[screens.Length - 1].Primary;
                return screens[screens.Length - 1].Bounds;
            }
            fPrimary = screens[--index].Primary;
            return screens[index].Bounds;
        }

        /// <summary>
        /// Scales size down to fit inside sizeMax, keeping its aspect ratio, and never enlarges.
        /// Height is fitted first, then width if the result is still too wide; e.g. 4000×3000 into
        /// 800×800 gives 1066×800 and then 800×600. Casts truncate the fractions.
        /// </summary>
        public static Boolean IsResizingRequired(Size size, Size sizeMax, out Size sizeResized) {
            Int32 width = size.Width;
            Int32 height = size.Height;
            if((height > sizeMax.Height) || (width > sizeMax.Width)) {
                if(height > sizeMax.Height) {
                    width = (Int32)(((Double)sizeMax.Height / (Double)height) * width);
                    height = sizeMax.Height;
                    if(width > sizeMax.Width) {
                        height = (Int32)(((Double)sizeMax.Width / (Double)width) * height);
                        width = sizeMax.Width;
                    }
                }
                else {
                    height = (Int32)(((Double)sizeMax.Width / (Double)width) * height);
                    width = sizeMax.Width;
                }
                sizeResized = new Size(width, height);
                return true;
            }
            sizeResized = size;
            return false;
        }

        /// <summary>
        /// Same fit as IsResizingRequired without the flag; a size that already fits comes back
        /// unchanged.
        /// </summary>
        public static Size Resize(Size size, Size sizeMax) {
            Size sizeResized;
            IsResizingRequired(size, sizeMax, out sizeResized);
            return sizeResized;
        }

        public static String SizeToString(Size size) {
            // E.g. 640 by 480 gives "( 640 × 480 )", with a multiplication sign between the
            // numbers.
            return ("( " + size.Width.ToString() + " × " + size.Height.ToString() + " )");
        }

        /// <summary>
        /// A single concatenated string, not a list: ExtCanHaveExif searches it as a substring, so
        /// any lowercase extension text that occurs anywhere in it counts as a match.
        /// </summary>
        private static readonly String exifImages = (".jpg" + ".jpe" + ".jpeg" + ".tif" + ".tiff" + ".hdp" + ".wdp" + ".jxr");




        //////////////////////////////////////////////////////////////////////////////////////////
        //      m3u   wpl   pls       Playlist

        public static Boolean TryParsePlayList(String path, out String[] paths) {
            // Passing null starts a fresh visited list. The result is true only when the path has
            // a recognised playlist extension and yields at least one entry; a missing, unreadable
            // or empty playlist gives false.
            paths = ParsePlaylist(path, null);
            return ((paths != null) && (paths.Length != 0));
        }

        private static String[] ParsePlaylist(String path, List<String> lstPlaylists) {
            // Dispatches on the extension, ignoring case; the null returned for any other
            // extension is what tells addToList to keep a path as a plain entry.
            String extl = PathString.GetExtension(path);

            if(String.Equals(extl, ".m3u", StringComparison.OrdinalIgnoreCase)) {
                return ParseM3u(path, false, lstPlaylists);
            }
            if(String.Equals(extl, ".m3u8", StringComparison.OrdinalIgnoreCase)) {
                return ParseM3u(path, true, lstPlaylists);
            }
            if(String.Equals(extl, ".wpl", StringComparison.OrdinalIgnoreCase)) {
                return ParseWpl(path, lstPlaylists);
            }
            if(String.Equals(extl, ".pls", StringComparison.OrdinalIgnoreCase)) {
                return ParsePls(path, lstPlaylists);
            }
            return null;
        }

        /// <summary>
        /// Reads one entry per line from an M3U file, using UTF-8 for .m3u8 and the system default
        /// code page for .m3u.
        /// </summary>
        private static String[] ParseM3u(String path, Boolean fUTF8, List<String> lstPlaylists) {
            // Avoid circular reference.
            if(lstPlaylists == null) {
                // lstPlaylists is shared across the whole recursion and entries are never removed
                // from it, so a playlist reached a second time, through a loop or a second
                // reference, contributes nothing.
                lstPlaylists = new List<String>();
                lstPlaylists.Add(path);
            }
            else {
                // Paths are compared as text, ignoring case.
                if(lstPlaylists.Contains(path, StringComparer.CurrentCultureIgnoreCase)) {
                    return new String[0]; // Circular reference found.
                }
                lstPlaylists.Add(path);
            }

            try {
                if(File.Exists(path)) {
                    using(StreamReader reader = new StreamReader(path, fUTF8 ? Encoding.UTF8 : Encoding.Default)) {
                        // Relative entries are later resolved against this playlist's own folder.
                        String dir = Path.GetDirectoryName(path);
                        List<String> lst = new List<String>();

                        String strLine;
                        while((strLine = reader.ReadLine()) != null) {
                            // The lines of url/file start with # are treated as extended information and should be ignored.
                            if(!String.IsNullOrWhiteSpace(strLine) && !strLine.StartsWith("#")) {
                                addToList(lst, dir, strLine, lstPlaylists);
                            }
                        }
                        // Entries of nested playlists have already been spliced in by addToList.
                        return lst.ToArray();
                    }
                }
            }
            catch { }
            // A missing file or any read error yields null, so a nested playlist that cannot be
            // read is listed by its parent as a plain path.
            return null;
        }

        /// <summary>
        /// Reads a PLS file by taking the value of each FileN= line; e.g. "File2 = music\b.mp3"
        /// gives "music\b.mp3". Other keys, such as titles and lengths, are ignored.
        /// </summary>
        private static String[] ParsePls(String path, List<String> lstPlaylists) {
            // Avoid circular reference
            if(lstPlaylists == null) {
                lstPlaylists = new List<String>();
                lstPlaylists.Add(path);
            }
            else {
                if(lstPlaylists.Contains(path, StringComparer.CurrentCultureIgnoreCase)) {
                    return new String[0]; // Circular reference found
                }
                lstPlaylists.Add(path);
            }

            try {
                if(File.Exists(path)) {
                    using(StreamReader reader = new StreamReader(path, Encoding.Default)) {
                        String dir = Path.GetDirectoryName(path);
                        // The pattern is unanchored and case-insensitive, so the key may appear
                        // anywhere in the line, in any letter case.
                        Regex regex = new Regex(@"File\d+\s*=\s*(.+)", RegexOptions.IgnoreCase);
                        List<String> lst = new List<String>();

                        String strLine;
                        while((strLine = reader.ReadLine()) != null) {
                            if(!String.IsNullOrWhiteSpace(strLine)) {
                                Match mc = regex.Match(strLine);
                                if(mc.Success && (mc.Groups.Count > 1)) {
                                    addToList(lst, dir, mc.Groups[1].Value, lstPlaylists);
                                }
                            }
                        }
                        return lst.ToArray();
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Reads a WPL file as XML and takes the src attribute of every element whose local name is
        /// exactly media, at any depth.
        /// </summary>
        private static String[] ParseWpl(String path, List<String> lstPlaylists) {
            // Avoid circular reference.
            if(lstPlaylists == null) {
                lstPlaylists = new List<String>();
                lstPlaylists.Add(path);
            }
            else {
                if(lstPlaylists.Contains(path, StringComparer.CurrentCultureIgnoreCase)) {
                    return new String[0]; // Circular reference found.
                }
                lstPlaylists.Add(path);
            }

            try {
                if(File.Exists(path)) {
                    String dir = Path.GetDirectoryName(path);
                    List<String> lst = new List<String>();

                    using(var reader = new System.Xml.XmlTextReader(path)) {
                        // DTDs are ignored and no resolver is set, so reading does not fetch
                        // external entities or documents.
                        reader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
                        reader.XmlResolver = null;
                        while(reader.Read()) {
                            if((reader.NodeType == System.Xml.XmlNodeType.Element)
                                    && reader.LocalName.Equals("media")) {
                                // A media element without src gives null, and addToList drops it.
                                addToList(lst, dir, reader.GetAttribute("src"), lstPlaylists);
                            }
                        }
                    }
                    return lst.ToArray();
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Adds one playlist entry: relative local paths are made absolute against the playlist
        /// folder, internet paths are kept as written, and nested playlists are expanded in place
        /// with the shared visited list. Blank paths and any exception drop the entry silently.
        /// </summary>
        private static void addToList(List<String> lst, String folder, String path, List<String> lstPlaylists) {
            try {
                if(!String.IsNullOrWhiteSpace(path)) {
                    if(!Path.IsPathRooted(path) && !PathString.IsInternetPath(path)) {
                        path = PathString.GetFullPath(folder, path);
                    }

                    // A non-playlist path gives null and is added as is; an already visited
                    // playlist gives an empty array and adds nothing.
                    String[] strs = ParsePlaylist(path, lstPlaylists);
                    if(strs != null) {
                        lst.AddRange(strs);
                    }
                    else {
                        lst.Add(path);
                    }
                }
            }
            catch { }
        }



        /// <summary>
        /// ext is lowercased and looked up in the configured image extensions; it must not be null,
        /// and an empty string returns false.
        /// </summary>
        public static Boolean ExtIsImage(String ext) {
            if(ext.Length == 0) {
                return false;
            }
            return Config.PreviewImageExtensions.Contains(ext.ToLower());
        }

        public static Boolean ExtIsPlayable(String ext) {
            // Same rule as ExtIsImage, checked against the configured movie extensions.
            return ((ext.Length > 0) && Config.PreviewMovieExtensions.Contains(ext.ToLower()));
        }

        public static Boolean ExtIsText(String ext) {
            if(ext.Length == 0) {
                return false;
            }
            return Config.PreviewTextExtensions.Contains(ext.ToLower());
        }

        public static Boolean ExtIsFlac(String ext) {
            // Case-sensitive, unlike the other checks: only lowercase ".flac" and ".fla" match.
            return ((ext == ".flac") || (ext == ".fla"));
        }
        public static Boolean ExtIsDefaultImage(String ext) {
            // Looked up, lowercased, in the list returned by Graphic.GetImagesSupportedByGDIPlus.
            return Graphic.GetImagesSupportedByGDIPlus().Contains(ext.ToLower());
        }

        public static Boolean ExtCanHaveExif(String ext) {
            return exifImages.Contains(ext.ToLower());
        }

        public static SolidColorBrush SolidColorBrushFromColor(System.Drawing.Color color) {
            // Copies alpha, red, green and blue unchanged from a GDI+ colour into a new WPF brush.
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }
    }
}
