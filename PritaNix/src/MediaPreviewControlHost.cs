/*
 * Wraps the WPF media player in a Windows Forms panel for the preview tip or the full-screen
 * player, and raises the player's events again with this panel as sender. Start takes a preview
 * bucket, applies mute, source and speed, and sizes the panel for loading; when the media opens,
 * the handler restores any position remembered for that path and pauses if the bucket asks for it.
 * Positions live in one static dictionary shared by every instance: SaveCurrentPosition writes to
 * it, and playing a file to its end removes that file's entry. PlayNext walks the sorted,
 * supported files of the current folder and restarts through Start with the same mute and speed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms.Integration;
using System.Windows.Media.Imaging;

namespace PritaNix {
    /// <summary>
    /// Hosts the media player of the preview tip (or of the full-screen player) in a Windows
    /// Forms window, and plays through it: start, pause, skip, speed, volume, the next file of
    /// the folder, and resuming where a file was left. The player sits in an ElementHost made
    /// here, so the class itself loads without WPF (under Mono, ThumbnailTooltip names it).
    /// </summary>
    internal sealed class MediaPreviewControlHost : System.Windows.Forms.Panel, IPreviewContent {
        /// <summary>
        /// Shared by every host and keyed by path without regard to case, so a file resumes even in
        /// another preview window.
        /// </summary>
        private static readonly Dictionary<string, TimeSpan> dicPositions = new Dictionary<string, TimeSpan>(StringComparer.OrdinalIgnoreCase);
        private readonly MediaPreviewControl control;
        private PreviewInfoBucket bucket;

        /// <summary>
        /// The panel size used by Start until the media reports its real size, and the base of
        /// Widen's lower width limit.
        /// </summary>
        public static readonly Size SizeWhileLoading = new Size(360, 64);

        public MediaPreviewControlHost(ThumbnailTooltip owner, bool fFullscreen) {
            control = new MediaPreviewControl(fFullscreen);
            if(fFullscreen) {
                // Only the full-screen player gets a back reference to this host.
                control.FullscreenHost = this;
            }
            // The ElementHost fills the panel, so resizing the panel resizes the player.
            Controls.Add(new ElementHost { Dock = System.Windows.Forms.DockStyle.Fill, Child = control });
            control.MediaOpening += (s, e) => MediaOpening?.Invoke(this, e);
            control.MediaOpened += (s, e) => {
                Error = false;
                NowPlaying = true;
                // Restores the position saved for this path before handlers run, so they see the
                // resumed position.
                if(bucket != null && dicPositions.TryGetValue(bucket.Path, out TimeSpan position)) {
                    control.Position = position;
                }
                // Handlers can change e.Paused; Paused is false right after Start, so the toggling
                // Pause call then pauses the player.
                e.Paused = bucket != null && bucket.Paused;
                MediaOpened?.Invoke(this, e);
                if(e.Paused) {
                    Pause();
                }
            };
            control.MediaEnded += (s, e) => {
                NowPlaying = false;
                // A null path is mapped to the empty string because Dictionary.Remove throws on a
                // null key.
                dicPositions.Remove(e.Path ?? string.Empty);
                MediaEnded?.Invoke(this, e);
            };
            control.MediaFailed += (s, e) => {
                // After a failure, Error stays true until the next open or Start clears it.
                Error = true;
                NowPlaying = false;
            };
            control.ButtonClicked += (s, e) => ButtonClicked?.Invoke(this, e);
            control.MouseDown += (s, e) => PlayerMouseDown?.Invoke(this, e);
            control.MouseUp += (s, e) => PlayerMouseUp?.Invoke(this, e);
            control.MouseMove += (s, e) => PlayerMouseMove?.Invoke(this, e);
            control.MouseDoubleClick += (s, e) => PlayerDoubleClick?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<QMediaEventArgs> MediaOpening, MediaOpened, MediaEnded, ButtonClicked;
        public event EventHandler PlayerDoubleClick;
        public event System.Windows.Input.MouseButtonEventHandler PlayerMouseDown, PlayerMouseUp;
        public event System.Windows.Input.MouseEventHandler PlayerMouseMove;

        /// <summary>
        /// A bitmap of this program's images as a WPF image source.
        /// </summary>
        public static BitmapSource CreateBitmapSource(Bitmap bmp) {
            if(bmp == null) {
                return null;
            }
            // GetHbitmap makes a GDI bitmap this method owns; the finally block frees it even if
            // the conversion throws.
            IntPtr hBitmap = bmp.GetHbitmap();
            try {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally {
                DeleteObject(hBitmap);
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public bool NowPlaying { get; private set; }
        public bool Error { get; private set; }
        public bool Moved { get; set; }
        public PreviewSource PreviewSource => bucket?.PreviewSource ?? PreviewSource.None;
        public bool FullscreenInfoVisibleWaitingForAutoHiding => control.FullscreenInfoVisibleWaitingForAutoHiding;
        public bool Paused { get; private set; }
        public bool IsMuted => control.mediaElement.IsMuted;

        /// <summary>
        /// Zero until the player knows the natural length, which keeps SaveCurrentPosition from
        /// storing positions for media with no known length.
        /// </summary>
        public TimeSpan Duration => control.mediaElement.NaturalDuration.HasTimeSpan ? control.mediaElement.NaturalDuration.TimeSpan : TimeSpan.Zero;

        /// <summary>
        /// The volume, 0 to 1.
        /// </summary>
        public double Volume {
            get { return control.mediaElement.Volume; }
            set {
                // Out-of-range values are clamped, so 1.5 becomes 1 and -0.2 becomes 0.
                control.mediaElement.Volume = Math.Max(0, Math.Min(1, value));
                control.OnVolumeChanged();
            }
        }

        public double SpeedRatio {
            get { return control.mediaElement.SpeedRatio; }
            set {
                control.mediaElement.SpeedRatio = value;
                control.OnSpeedChanged();
            }
        }

        /// <summary>
        /// Starts playing the bucket's file; the bounds are those of the player while it loads.
        /// </summary>
        public Rectangle Start(PreviewInfoBucket infoBucket) {
            // Start resets the size, pause and error state, so a file started by PlayNext does not
            // inherit the previous file's state.
            bucket = infoBucket;
            FullSized = false;
            Paused = false;
            Error = false;
            control.mediaElement.IsMuted = infoBucket.IsMuted;
            control.Source = infoBucket.Path;
            // A speed of 0 or less keeps the player's current speed.
            if(infoBucket.SpeedRatio > 0) {
                control.mediaElement.SpeedRatio = infoBucket.SpeedRatio;
            }
            // The bounds come from the bucket's point and the loading size, and the panel takes
            // only their size; the caller places the window.
            Rectangle bounds = PreviewHelper.AdjustBounds(this, infoBucket, SizeWhileLoading);
            Size = bounds.Size;
            return bounds;
        }

        public bool FullSized { get; private set; }
        public bool CanFullScreen => true;

        /// <summary>
        /// The video's size fitted into the given size (the given size for audio).
        /// </summary>
        public Size RecalculateBounds(Size size) {
            var video = control.VideoSize;
            // For example, a 1920 by 1080 video is fitted into the given size by
            // PreviewHelper.Resize; audio or a video of unknown size reports 0 by 0 and gets the
            // size unchanged.
            return video.Width > 0 && video.Height > 0 ? PreviewHelper.Resize(new Size((int)video.Width, (int)video.Height), size) : size;
        }

        /// <summary>
        /// Each step widens the player by 8 pixels, keeping its aspect ratio.
        /// </summary>
        public void Widen(int delta, bool fRepeat) {
            // For example, at 360 by 202 a delta of 2 gives width 376 and height 202 * 376 / 360 =
            // 210 with integer division; the width never falls below 90.
            int width = Math.Max(SizeWhileLoading.Width / 4, Width + delta * 8);
            Size = new Size(width, Width == 0 ? Height : Height * width / Width);
            control.OnSizeChanged();
        }

        public void FullSize() {
            var video = control.VideoSize;
            // Does nothing until the video size is known, so FullSized stays false for audio.
            if(video.Width > 0 && video.Height > 0) {
                Size = new Size((int)video.Width, (int)video.Height);
                FullSized = true;
                control.OnSizeChanged();
            }
        }

        public void Stop() {
            NowPlaying = false;
            control.Stop();
        }

        /// <summary>
        /// Toggles pausing.
        /// </summary>
        public void Pause() {
            // Playing and pausing follow the new flag, so two calls bring the player back to its
            // first state.
            Paused = !Paused;
            if(Paused) {
                control.mediaElement.Pause();
            }
            else {
                control.mediaElement.Play();
            }
            control.OnPaused(Paused);
        }

        public void Mute() {
            control.mediaElement.IsMuted = !control.mediaElement.IsMuted;
            control.OnMuted();
        }

        public void Skip(int seconds) {
            // Skip adds a signed offset to the current position; a negative number of seconds
            // moves backwards.
            control.Position = control.Position + TimeSpan.FromSeconds(seconds);
            control.OnSkipped(seconds < 0);
        }

        /// <summary>
        /// Remembers where the current file is, so it resumes there next time.
        /// </summary>
        public void SaveCurrentPosition() {
            // A position is saved only while playing and when the length is known, so a failed or
            // unopened file leaves no entry.
            if(bucket != null && NowPlaying && Duration > TimeSpan.Zero) {
                dicPositions[bucket.Path] = control.Position;
            }
        }

        /// <summary>
        /// Plays the next (or previous) file of the folder that the preview shows; false when
        /// there is none.
        /// </summary>
        public bool PlayNext(bool fNext) {
            string path = bucket?.Path;
            string folder = string.IsNullOrEmpty(path) ? null : System.IO.Path.GetDirectoryName(path);
            if(string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) {
                return false;
            }
            // The candidates are the files with supported and enabled extensions, sorted without
            // regard to case, so the order does not depend on the file system.
            var files = Directory.EnumerateFiles(folder).Where(f => PreviewTip.ExtIsSupportedAndEnabled(PathString.GetExtension(f).ToLower()))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
            // If the current file is not in the list, FindIndex gives -1, so next plays the first
            // file (index 0) and previous gives -2 and returns false.
            int index = files.FindIndex(f => string.Equals(f, path, StringComparison.OrdinalIgnoreCase)) + (fNext ? 1 : -1);
            if(index < 0 || index >= files.Count) {
                return false;
            }
            // The new bucket keeps the anchor, key and menu details of the current one and carries
            // over the current mute and speed.
            var next = new PreviewInfoBucket(files[index], bucket.Point, bucket.AnchorPoint, bucket.ByKey, bucket.FromMenu, bucket.ForbiddenRegion) {
                PreviewSource = bucket.PreviewSource,
                IsMuted = IsMuted,
                SpeedRatio = SpeedRatio
            };
            Start(next);
            return true;
        }

        public void FitToScreen(Size size) {
            Size = size;
            control.OnSizeChanged();
        }

        public void SetHardwareRendered(bool fOn) {
            control.SetHardwareRendered(fOn);
        }

        public void SetLocked(bool fLocked) {
            control.OnLockedChanged();
        }

        public void ShowInfo() {
            control.ShowFullscreenInfo(false);
        }

        public void OnDpiChanged() {
            // The image scale is the ratio of the DPI at the panel's location to
            // DpiManager.DefaultDpi.
            control.UpdateImageScalings(DpiManager.GetDpiFromPoint(Location) / (float)DpiManager.DefaultDpi);
        }
    }
}
