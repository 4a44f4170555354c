/*
 * Carries the state of one preview. PreviewInfoBucket holds where and how a preview is shown along
 * with its playback state, PreviewCommandBucket packs the arguments of a single preview command,
 * and PreviewWindowBucket groups the window handles involved. PreviewHelper.AdjustBounds and
 * GetFullscreenBounds read Point, AnchorPoint, ForbiddenRegion, ByKey, FromMenu and PreviewSource
 * from the info bucket, and write back Point, RestoreBounds, PrimaryScreen and ScalingAbsolute.
 */
using System;
using System.IO;
using System.Drawing;

namespace PritaNix {
    /// <summary>
    /// ByKey and FromMenu are set only by the constructor; Path, Paths and IsPlayList also change
    /// in Clone(String).
    /// </summary>
    internal sealed class PreviewInfoBucket {
        public long ReadSize;

        public Point Point { get; set; }
        public Point AnchorPoint { get; set; }
        public String Path { get; private set; }
        public Boolean PrimaryScreen { get; set; }
        public Rectangle ForbiddenRegion { get; set; }
        public Rectangle RestoreBounds { get; set; }
        public Boolean ByKey { get; private set; }
        public PreviewSource PreviewSource { get; set; }
        public Boolean FromMenu { get; private set; }
        public String Text { get; set; }
        public Bitmap Image { get; set; }
        public Boolean IsH264 { get; set; }
        public Int64 Length { get; set; }
        public Boolean Replacing { get; set; }
        public Boolean Paused { get; set; }
        public Boolean IsMuted { get; set; }
        public Double SpeedRatio { get; set; }
        /// <summary>
        /// Starts at the system scaling; GetFullscreenBounds replaces it with the target monitor's
        /// DPI divided by 96.
        /// </summary>
        public Single ScalingAbsolute { get; set; } = DpiManager.SystemScaling;
        public System.Windows.Size ImageSize { get; set; }
        public Boolean IsPlayList { get; private set; }
        public String[] Paths { get; set; }
        public ExifOrientaion Orientation { get; set; }
        public IPreviewSourceWindow SourceWindow { get; set; }

        public PreviewInfoBucket(String path, Point pntStart, Point pntAnchor, Boolean fByKey, Boolean fFromMenu, Rectangle forbiddenRegion) {
            this.Path = path;
            this.Point = pntStart;
            this.AnchorPoint = pntAnchor;
            this.ByKey = fByKey;
            this.FromMenu = fFromMenu;
            this.ForbiddenRegion = forbiddenRegion;
            this.SpeedRatio = 1.0;

            String[] strs;
            // Construction checks whether the path is a playlist, which reads the file for .m3u,
            // .m3u8, .wpl and .pls paths; otherwise Paths stays null and IsPlayList false.
            if(PreviewHelper.TryParsePlayList(path, out strs)) {
                Paths = strs;
                IsPlayList = true;
            }
        }

        public PreviewInfoBucket Clone(MediaPreviewControlHost media) {
            // MemberwiseClone is shallow, so the clone shares Image and the Paths array with this
            // bucket. Playback state is taken from the media host when one is given; without one
            // only SpeedRatio is reset, and Paused and IsMuted keep their copied values.
            PreviewInfoBucket cln = (PreviewInfoBucket)this.MemberwiseClone();
            if(media != null) {
                cln.Paused = media.Paused;
                cln.IsMuted = media.IsMuted;
                cln.SpeedRatio = media.SpeedRatio;
            }
            else {
                cln.SpeedRatio = 1.0;
            }
            return cln;
        }

        /// <summary>
        /// Copy for a different file: playlist detection is redone for the new path and playback
        /// state starts fresh.
        /// </summary>
        public PreviewInfoBucket Clone(String path) {
            PreviewInfoBucket cln = (PreviewInfoBucket)this.MemberwiseClone();
            cln.Path = path;
            String[] strs;
            if(PreviewHelper.TryParsePlayList(path, out strs)) {
                cln.Paths = strs;
                cln.IsPlayList = true;
            }
            else {
                cln.Paths = null;
                cln.IsPlayList = false;
            }
            cln.Paused = false;
            cln.IsMuted = false;
            cln.SpeedRatio = 1.0;
            return cln;
        }

        public void ClearFlags() {
            // Resets playback state and the Replacing flag; position, path and image are kept.
            this.Paused = false;
            this.IsMuted = false;
            this.SpeedRatio = 1.0;
            this.Replacing = false;
        }

        public Int32 Token { get; set; }
    }

    /// <summary>
    /// Each constructor fills only the properties its command uses, and the rest keep their default
    /// values; e.g. Path stays null with the Boolean constructor.
    /// </summary>
    internal sealed class PreviewCommandBucket {
        public PreviewCommandBucket(String path, Point pnt, Point pntAnchor, Rectangle rct, PreviewOptions options, PreviewWindowBucket windows) {
            this.Path = path;
            this.Point = pnt;
            this.AnchorPoint = pntAnchor;
            this.Rectangle = rct;
            this.PreviewOptions = options;
            this.Windows = windows;
        }

        public PreviewCommandBucket(Boolean bl) {
            this.Bool = bl;
        }

        public PreviewCommandBucket(Int32 i, Boolean bl = false) {
            this.Int = i;
            this.Bool = bl;
        }

        public PreviewCommandBucket(PreviewCommandTarget target) {
            this.Target = target;
        }

        public PreviewCommandBucket(PreviewSource source) {
            this.Source = source;
        }

        public String Path { get; set; }
        public Point Point { get; set; }
        public Point AnchorPoint { get; set; }
        public Rectangle Rectangle { get; set; }
        public PreviewWindowBucket Windows { get; set; }
        public PreviewOptions PreviewOptions { get; set; }
        public Boolean Bool { get; set; }
        public Int32 Int { get; set; }
        public PreviewCommandTarget Target { get; private set; }
        public PreviewSource Source { get; private set; }
    }

    internal sealed class PreviewWindowBucket {
        /// <summary>
        /// SourceWindow is not set by the constructor and stays null until it is assigned.
        /// </summary>
        public PreviewWindowBucket(IntPtr hwndID, IntPtr hwndFocus, IntPtr hwndTopLevelOwner, IntPtr hwndEventListener) {
            this.Identifier = hwndID;
            this.Focus = hwndFocus;
            this.ToplevelOwner = hwndTopLevelOwner;
            this.EventListener = hwndEventListener;
        }

        public IntPtr Identifier { get; set; }
        public IntPtr Focus { get; set; }
        public IntPtr ToplevelOwner { get; set; }
        public IntPtr EventListener { get; set; }
        public IPreviewSourceWindow SourceWindow { get; set; }
    }
}
