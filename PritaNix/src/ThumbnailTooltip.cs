/*
 * Shows a borderless, tooltip-style preview window for a file path. It can show an image (decoded
 * directly or taken from the shell thumbnail cache), an excerpt of a text file with its encoding
 * detected, or audio/video in a hosted player, and it has a separate full-screen player for images
 * and media. The public static entry points queue a PreviewAction through BackgroundThreadInvoker,
 * and InvokePreviewCommand then runs each action against one lazily created instance, so every
 * caller shares the static window handles, flags and image cache. On a show, a PreviewInfoBucket
 * is built, TryCreateThumbnail chooses a loader by extension and fills the matching content panel,
 * and ShowForInfoBucket sizes and displays the window. Key presses map onto the same actions, and
 * decoded images are kept in a size-bounded cache keyed by path and modification time.
 */
global using PreviewTip = PritaNix.ThumbnailTooltip;
using PritaNix.Interop;
using Microsoft.Win32;
using QTPlugin.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Collections.ObjectModel;

namespace PritaNix {
    /// <summary>
    /// Implements IThumbnailHost so the nested panels can call back through ResizableTo and ShowMe
    /// to resize and place the window. Only InvokePreviewCommand creates an instance, and the
    /// static members all refer to that single instance.
    /// </summary>
    internal sealed class ThumbnailTooltip : Form, IThumbnailHost {
        // Constants
        private const int MAX_FILESIZE = 0x8000000;
        /// <summary>
        /// 4096 bytes. This is the least that is read from a text file, so the encoding detectors
        /// get enough input. It is also the chunk size used when copying a shell stream into memory
        /// for an image.
        /// </summary>
        private const int MIN_TEXTREADSIZE_DETECTENCODING = 0x1000;
        /// <summary>
        /// 1024 bytes. Multiplied by TextPreviewReadFactor, it gives the number of bytes that are
        /// decoded and shown. ImageCacheStore squares it (1,048,576) to turn the cache-size setting
        /// into bytes.
        /// </summary>
        private const int DEFAULT_TEXTREADSIZE = 0x400;
        /// <summary>
        /// Used as the tip's initial client width. Also, when a scaled image has either side below
        /// this value, the EXIF-capable path asks GDI+ for a thumbnail image instead of a full
        /// resample.
        /// </summary>
        private const int THRESHOLD_BUILTIN_THUMBNAIL = 256;
        /// <summary>
        /// Milliseconds that fThumbnailPending stays set after the tip is hidden, before
        /// timerThumbnailMode clears it.
        /// </summary>
        private const int THUMBNAILMODE_INTERVAL = 1500;
        /// <summary>
        /// Together with ENORMOUS_IMAGE_HEIGHT, this is the bounding box that LoadImageFromStream
        /// scales an enormous image into when a full-size image is requested.
        /// </summary>
        private const int ENORMOUS_IMAGE_WIDTH = 5120;
        private const int ENORMOUS_IMAGE_HEIGHT = 3200;
        /// <summary>
        /// 16,384,000 pixels. A 6000×4000 image (24,000,000 pixels) is above this, so it is
        /// downscaled even in full-size mode and is never kept as an animated original.
        /// </summary>
        private const int ENORMOUS_IMAGE_PIXELS = 1024000 * 16;
        public const int MAX_SHOW_DELAY = 150;
        public const int MAX_SHOW_DELAY_EXPLICIT = 3000;

        // Static Fields
        private static readonly string[] defaultMediaExts = new string[] { ".3gp", ".3g2", ".asf", ".asx", ".au", ".avi", ".dvr-ms", ".fla", ".flac", ".flv", 
            ".m1v", ".m3u", ".m3u8", ".m4a", ".m4v", ".mid", ".midi", ".mka", ".mkv", ".mov", ".mp2", ".mp3", ".mp4", ".mpeg", ".mpg", 
            ".oga", ".ogg", ".ogv", ".ogx", ".pls", ".rm", ".snd", ".spx", ".vob", ".wav", ".webm", ".wma", ".wmv", ".wpl" };
        /// <summary>
        /// These and defaultMediaExts are only handed out as defaults by the MakeDefault*Exts
        /// methods. The actual type checks read the extension lists in Config.
        /// </summary>
        private static readonly string[] defaultTextExts = new string[] { ".aspx", ".bat", ".c", ".cpp", ".cs", ".css", ".h", ".htm", ".html", ".inf", 
            ".ini", ".js", ".log", ".reg", ".txt", ".vb", ".vbs", ".xaml", ".xml" };
        /// <summary>
        /// Appended to the GDI+ extension list in MakeDefaultImgExts. The trailing separator keeps
        /// the combined string in the same semicolon-separated form.
        /// </summary>
        public const string defaultImageExts = ".wdp;";
        /// <summary>
        /// The separator used to trim and split the default image extension list.
        /// </summary>
        private static readonly char[] SEPARATOR_CHAR = new char[] { ';' };
        /// <summary>
        /// ExtCanHaveExif runs a substring search on this single concatenated string, not a list
        /// lookup.
        /// </summary>
        private static string exifImages = ".jpg.jpe.jpeg.tif.tiff.hdp.wdp.jxr";
        /// <summary>
        /// Shared by every caller, including the public static CreateImageCache. Lookups lock its
        /// SyncObject, and the overridden insert, remove and clear methods take the same lock.
        /// </summary>
        private static ImageCacheStore imageCacheStore = new ImageCacheStore();
        /// <summary>
        /// Paths whose image load returned nothing. CreateImageCache gives up on them at once. The
        /// list is cleared only when the configured preview maximum size changes.
        /// </summary>
        private static List<string> lstPathFailedThumbnail = new List<string>();
        /// <summary>
        /// The preview maximum size the cached scaled bitmaps were made for.
        /// TryCreateThumbnail_Image compares it with Config and flushes the cache when it differs.
        /// </summary>
        private static int maxWidth = Config.PreviewMaxWidth;
        private static int maxHeight = Config.PreviewMaxHeight;

        // Static Variables
        private static bool fNowFullSizeRequired;

        // Fields
        private Font fntText;
        /// <summary>
        /// Second window used for full-screen images and media. Its PlayerClosing event puts
        /// ScreenMode back to Normal.
        /// </summary>
        private FullscreenPlayer fullscreenPlayer;
        /// <summary>
        /// Describes what the tip currently shows. HideTip sets it to null, and Source reads it.
        /// </summary>
        private PreviewInfoBucket currentInfoBucket;
        /// <summary>
        /// Describes what the full-screen player shows. FullscreenSource reads it without a null
        /// check; the callers in this class consult it only after checking that the player is
        /// visible.
        /// </summary>
        private PreviewInfoBucket fullscreenInfoBucket;
        /// <summary>
        /// The single window instance, created on the first Show command.
        /// </summary>
        private static ThumbnailTooltip instance;
        /// <summary>
        /// The opacity last applied. It starts at 255, so SetTransparency does nothing until the
        /// configured opacity differs.
        /// </summary>
        private byte alpha = 255;
        /// <summary>
        /// Captured when the instance is created, so IsVisible can query the window through its
        /// handle.
        /// </summary>
        private static IntPtr hwndThumbnail;
        /// <summary>
        /// Handle returned by fullscreenPlayer.Start. IsFullscreenVisible tests it.
        /// </summary>
        private static IntPtr hwndFullscreen;
        /// <summary>
        /// This and the next three handles are set together from the PreviewWindowBucket on each
        /// Show and cleared together in HideTip. Being volatile, a read sees the latest write from
        /// any thread.
        /// </summary>
        private static volatile IntPtr hwndCurrentSourceWindow;
        private static volatile IntPtr hwndSourceFocusingWindow;
        private static volatile IntPtr hwndTopLevelOwnerWindow;
        private static volatile IntPtr hwndEventListener;
        /// <summary>
        /// True when the tip was opened by a key. While it is set, the next HideTip call only
        /// clears it and leaves the tip open.
        /// </summary>
        public static volatile bool fCurrentSourceByKey;
        public static volatile bool fCurrentSourceIsMenu;
        /// <summary>
        /// Set while the tip has just been hidden and read through CurrentPreviewMode. The Hide
        /// command sets it, and timerThumbnailMode clears it 1500 ms later. A successful Show also
        /// clears it.
        /// </summary>
        public static volatile bool fThumbnailPending;
        /// <summary>
        /// True while a Show, Hide or HideAll command is running. IsBusyFor pairs it with the
        /// source window so that Hide can act even before the tip becomes visible.
        /// </summary>
        public static volatile bool fBusy;
        /// <summary>
        /// This and fCurrentlySkipping are set by HandleBuiltinKeyDown before the command is
        /// queued, and cleared when InvokePreviewCommand finishes it. Repeated keys are dropped
        /// until the pending command has run.
        /// </summary>
        private static volatile bool fCurrentlyResizing;
        private static volatile bool fCurrentlySkipping;
        /// <summary>
        /// Created with the instance. It is started by each Hide command and stops itself on its
        /// first tick.
        /// </summary>
        private static Timer timerThumbnailMode;

        private IContainer components;
        /// <summary>
        /// The three content views overlap in the form. The one for the current source is brought
        /// to front by its Start method or, for media, by TryCreateThumbnail_Movie.
        /// </summary>
        private PicturePanel picturePanel;
        private TextPanel textPanel;
        private MediaPreviewControlHost mediaPreviewControlHost;

        #region Constructor, Destructor

        /// <summary>
        /// The rounded window region is hooked up only when visual styles are on. In classic mode
        /// OnPaintBackground draws a square border instead.
        /// </summary>
        private ThumbnailTooltip() {
            this.DoubleBuffered = true;
            this.InitializeComponent();
            this.Font = Graphic.CreateDefaultFont();

            fullscreenPlayer = new FullscreenPlayer();
            fullscreenPlayer.PlayerClosing += fullscreenPlayer_PlayerClosing;

            if(VisualStyleRenderer.IsSupported) {
                SizeChanged += thumbnailTooltipForm_SizeChanged;
            }
        }

        /// <summary>
        /// The panels get this form as their IThumbnailHost. Mouse moves over the picture and text
        /// panels go to thumbnail_MouseMove, which closes a mouse-opened tip.
        /// </summary>
        private void InitializeComponent() {
            picturePanel = new PicturePanel(this);
            textPanel = new TextPanel(this);
            mediaPreviewControlHost = new MediaPreviewControlHost(this, false);
            this.SuspendLayout();

            picturePanel.MouseMove += thumbnail_MouseMove;
            textPanel.MouseMove += thumbnail_MouseMove;

            mediaPreviewControlHost.Location = new Point(0, 0);
            mediaPreviewControlHost.Size = new Size(360, 64);
            mediaPreviewControlHost.MediaOpened += mediaPreviewControlHost_MediaOpened;
            mediaPreviewControlHost.MediaEnded += mediaPreviewControlHost_MediaEnded;

            AutoScaleMode = AutoScaleMode.None;
            BackColor = SystemColors.Info;
            ClientSize = new Size(THRESHOLD_BUILTIN_THUMBNAIL, 128);
            Controls.Add(picturePanel);
            Controls.Add(mediaPreviewControlHost);
            Controls.Add(textPanel);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A click on the tip neither activates it nor reaches it, and it closes the tip.
        /// fCurrentSourceByKey is cleared first so that HideTip really hides a key-opened tip.
        /// </summary>
        protected override void WndProc(ref Message m) {
            switch(m.Msg) {
                case (int)W32.WM_MOUSEACTIVATE:
                    m.Result = (IntPtr)4;   // MA_NOACTIVATEANDEAT
                    fCurrentSourceByKey = false;
                    HideTip();
                    return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Draws the themed tooltip background. If the renderer throws, it falls back to the
        /// default background.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {
            if(VisualStyleRenderer.IsSupported) {
                try {
                    var vsr = new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal);
                    vsr.DrawBackground(e.Graphics, new Rectangle(0, 0, Width, Height));
                }
                catch {
                    base.OnPaintBackground(e);
                }
            }
            else {
                // DrawRectangle covers one pixel more than its size, so Width - 1 and Height - 1
                // keep the border inside the client area.
                e.Graphics.FillRectangle(SystemBrushes.Info, new Rectangle(0, 0, Width, Height));
                e.Graphics.DrawRectangle(SystemPens.InfoText, new Rectangle(0, 0, Width - 1, Height - 1));
            }
        }

        /// <summary>
        /// Adds the drop-shadow class style to the window class used by this form.
        /// </summary>
        protected override CreateParams CreateParams {
            get {
                var parms = base.CreateParams;
                parms.ClassStyle |= 0x20000;    // CS_DROPSHADOW
                return parms;
            }
        }

        /// <summary>
        /// The tip appears without taking focus from the window that asked for it.
        /// </summary>
        protected override bool ShowWithoutActivation {
            get { return true; }
        }

        #endregion

        #region Global Events

        /// <summary>
        /// Regions from CreateRoundRectRgn leave out their right and bottom edge, so Width + 1 and
        /// Height + 1 make the region cover the last column and row.
        /// </summary>
        private void thumbnailTooltipForm_SizeChanged(object sender, EventArgs e) {
            PInvoke.SetWindowRgn(Handle, PInvoke.CreateRoundRectRgn(0, 0, Width + 1, Height + 1, 3, 3), true);
        }

        /// <summary>
        /// Moving the mouse over a mouse-opened tip closes it. The event listener, if one is
        /// registered, is always told, with wParam 1.
        /// </summary>
        private void thumbnail_MouseMove(object sender, MouseEventArgs e) {
            if(!fCurrentSourceByKey) {
                HideTip();
            }
            if(hwndEventListener != IntPtr.Zero) {
                PInvoke.PostMessage(hwndEventListener, RegisteredMessage.NotifyPreviewTipEvent, (IntPtr)1, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Opening media takes time. If the cursor has left the bucket's forbidden region in the
        /// meantime, the tip is hidden and the open is cancelled through e.Cancel.
        /// </summary>
        private void mediaPreviewControlHost_MediaOpened(object sender, CancelEventArgs e) {
            if(currentInfoBucket != null && !fCurrentSourceByKey) {
                if(!currentInfoBucket.ForbiddenRegion.Contains(Control.MousePosition)) {
                    HideTip();
                    e.Cancel = true;
                }
            }
        }

        private void mediaPreviewControlHost_MediaEnded(object sender, EventArgs e) {

        }

        private void fullscreenPlayer_PlayerClosing(object sender, EventArgs e) {
            ScreenMode = FullScreenMode.Normal;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Only queues the request. The window work happens later, when InvokePreviewCommand runs
        /// the Show action.
        /// </summary>
        public static void Show(string path, Point pntToShow, Point pntAnchor, Rectangle rctExclude, PreviewOptions previewOptions, PreviewWindowBucket windows) {
            BackgroundThreadInvoker.InvokePreview(PreviewAction.Show,
                new PreviewCommandBucket(path, pntToShow, pntAnchor, rctExclude, previewOptions, windows));
        }

        /// <summary>
        /// Acts only when the tip is showing, or being shown, for hwndSource, and returns whether
        /// it did. The OR assignment means this call never clears a waiting state that is already
        /// set.
        /// </summary>
        public static bool Hide(IntPtr hwndSource, bool fThumbnailMode = true) {
            if(IsVisibleFor(hwndSource) || IsBusyFor(hwndSource)) {
                fThumbnailPending |= fThumbnailMode;
                BackgroundThreadInvoker.InvokePreview(PreviewAction.Hide, null);
                return true;
            }
            return false;
        }

        public static void HideAll(PreviewSource source) {
            BackgroundThreadInvoker.InvokePreview(PreviewAction.HideAll, new PreviewCommandBucket(source));
        }

        /// <summary>
        /// Runs one queued action against the single instance. Most actions do nothing while the
        /// instance is null. Show, Hide and HideAll hold fBusy for their whole run, and the finally
        /// blocks reset it even if an exception is thrown.
        /// </summary>
        public static void InvokePreviewCommand(PreviewAction action, PreviewCommandBucket pb) {
            switch(action) {
                case PreviewAction.Show:
                    fBusy = true;
                    try {
                        hwndCurrentSourceWindow = pb.Windows.Identifier;
                        hwndSourceFocusingWindow = pb.Windows.Focus;
                        hwndTopLevelOwnerWindow = pb.Windows.ToplevelOwner;
                        hwndEventListener = pb.Windows.EventListener;
                        fCurrentSourceByKey = ((pb.PreviewOptions & PreviewOptions.ByKey) != 0);
                        fCurrentSourceIsMenu = ((pb.PreviewOptions & PreviewOptions.ForMenu) != 0);
                        // The first Show creates the form, forces its handle into existence to
                        // keep it in hwndThumbnail, and creates the waiting timer.
                        if(instance == null) {
                            instance = new ThumbnailTooltip();
                            hwndThumbnail = instance.Handle;
                            timerThumbnailMode = new Timer();
                            timerThumbnailMode.Interval = THUMBNAILMODE_INTERVAL;
                            timerThumbnailMode.Tick += timerThumbnailMode_Tick;
                        }
                        // When nothing could be previewed, the Hide branch runs so the tip does
                        // not stay open showing the previous file.
                        if(instance.Show(pb.Path, pb.Point, pb.AnchorPoint, pb.Rectangle)) {
                            fThumbnailPending = false;
                        }
                        else {
                            InvokePreviewCommand(PreviewAction.Hide, null);
                        }
                    }
                    catch(Exception ex) {
                        // The exception is logged and swallowed, so the dispatcher returns
                        // normally after a file that fails.
                        DebugUtil.AppendToCriticalExceptionLog(ex, null);
                    }
                    finally {
                        fBusy = false;
                    }
                    break;
                case PreviewAction.Hide:
                    fBusy = true;
                    try {
                        // Ignored while the full-screen player is in Fullscreen mode. Otherwise it
                        // starts the 1500 ms waiting window and then hides the tip.
                        if(instance != null && instance.Visible && ScreenMode != FullScreenMode.Fullscreen) {
                            fThumbnailPending = true;
                            timerThumbnailMode.Enabled = true;
                            instance.HideTip();
                        }
                    }
                    finally {
                        fBusy = false;
                    }
                    break;
                case PreviewAction.HideAll:
                    fBusy = true;
                    try {
                        if(instance != null) {
                            // Inline playback is stopped even when the source filter below does
                            // not match the tip.
                            instance.mediaPreviewControlHost.Stop();
                            if(instance.Visible) {
                                // PreviewSource.None acts as a wildcard and matches any source.
                                if(pb.Source == PreviewSource.None || pb.Source == instance.Source) {
                                    fCurrentSourceByKey = false;
                                    instance.HideTip();
                                }
                            }
                            if(instance.fullscreenPlayer.Visible) {
                                if(pb.Source == PreviewSource.None || pb.Source == instance.FullscreenSource) {
                                    instance.fullscreenPlayer.HidePlayer();
                                }
                            }
                        }
                    }
                    finally {
                        fBusy = false;
                    }
                    break;
                case PreviewAction.Volume:
                    if(instance != null) {
                        // Bit 0 clear means up, and bit 1 means a key repeat. Add with repeat
                        // arrives as 0 | 2 = 2, which gives fUp = true and fRepeat = true.
                        bool fUp = ((pb.Int & 0x1) == 0);
                        bool fRepeat = ((pb.Int & 0x2) != 0);
                        if(instance.Visible && instance.Source == PreviewSource.AudioVideo) {
                            SetVolume(fRepeat, fUp);
                            // SetVolume has already updated the setting. Here it is pushed to
                            // whichever player is showing audio/video.
                            instance.mediaPreviewControlHost.Volume = Config.PreviewSoundVolume;
                        }
                        else if(instance.fullscreenPlayer.Visible && instance.FullscreenSource == PreviewSource.AudioVideo) {
                            SetVolume(fRepeat, fUp);
                            instance.fullscreenPlayer.mediaPreviewControlHost.Volume = Config.PreviewSoundVolume;
                        }
                    }
                    return;
                case PreviewAction.Skip:
                    if(instance != null) {
                        if(instance.Visible) {
                            if(instance.Source == PreviewSource.AudioVideo) {
                                // The sign of the step follows pb.Bool. A text tip scrolls
                                // instead, one step of three lines.
                                instance.mediaPreviewControlHost.Skip(pb.Bool ? 10 : -10);
                            }
                            else if(instance.Source == PreviewSource.Text) {
                                instance.textPanel.ScrollText(pb.Bool);
                            }
                        }
                        else if(instance.fullscreenPlayer.Visible && instance.FullscreenSource == PreviewSource.AudioVideo) {
                            instance.fullscreenPlayer.mediaPreviewControlHost.Skip(pb.Bool ? 10 : -10);
                        }
                    }
                    // Cleared even when there is no instance, so the next skip key is never
                    // blocked.
                    fCurrentlySkipping = false;
                    return;
                case PreviewAction.FullSize:
                    // Text cannot go full size. The toggle is refused with a sound in Fullscreen
                    // mode or when full-size mode is on. GetCurrentContent(true) loads a full-size
                    // image first, and the window is hidden with layout suspended while the
                    // content resizes itself.
                    if(instance != null && instance.Visible && instance.Source != PreviewSource.Text) {
                        if(ScreenMode != FullScreenMode.Fullscreen && !Config.Bool(Scts.PreviewFullSizeMode)) {
                            instance.Visible = false;
                            instance.SuspendLayout();
                            instance.GetCurrentContent(true).FullSize();
                            instance.ResumeLayout();
                            instance.Visible = true;
                        }
                        else
                            QExtensionMethods.Play2(SystemSounds.Asterisk);
                    }
                    break;
                case PreviewAction.FullSizeMode:
                    if(instance != null && instance.Visible && instance.Source != PreviewSource.Text) {
                        if(ScreenMode != FullScreenMode.Fullscreen) {
                            // Flips the saved setting. The content toggles only when its state
                            // equals the old setting: with the mode off (enable false) and the
                            // content not full sized, FullSize() runs and the content then matches
                            // the new setting.
                            bool enable = Config.Bool(Scts.PreviewFullSizeMode);
                            Config.Set(Scts.PreviewFullSizeMode, !enable);
                            Config.Save();
                            var content = instance.GetCurrentContent(false);
                            if(enable == content.FullSized) {
                                instance.Visible = false;
                                instance.SuspendLayout();
                                instance.GetCurrentContent(true).FullSize();
                                instance.ResumeLayout();
                                instance.Visible = true;
                            }
                        }
                        else
                            QExtensionMethods.Play2(SystemSounds.Asterisk);
                    }
                    break;
                case PreviewAction.Resize:
                    if(instance != null && instance.Visible && instance.Source != PreviewSource.Text && ScreenMode != FullScreenMode.Fullscreen) {
                        // pb.Int is the signed step built by HandleBuiltinKeyDown: ±1, or ±4 on
                        // key repeat.
                        instance.GetCurrentContent(true).Widen(pb.Int);
                        instance.Refresh();
                    }
                    // Releases the flag so the next resize key is accepted.
                    fCurrentlyResizing = false;
                    return;
                case PreviewAction.SendToCornerMode:
                    if(instance != null && instance.Visible && ScreenMode != FullScreenMode.Fullscreen) {
                        // Flips the corner setting. When it is being turned off, the tip moves
                        // back to the location saved in RestoreBounds.
                        bool enable = Config.Bool(Scts.PreviewOnScreenCorner);
                        Config.Set(Scts.PreviewOnScreenCorner, !enable);
                        Config.Save();
                        if(enable)
                            instance.Location = instance.currentInfoBucket.RestoreBounds.Location;
                    }
                    break;
                case PreviewAction.Speed:
                    if(instance != null) {
                        if(instance.Visible && instance.Source == PreviewSource.AudioVideo) {
                            double speedRatio = instance.mediaPreviewControlHost.SpeedRatio;
                            // -1 slows by 10% and 0 resets to 1.0. Any other value speeds up by
                            // 10%, so 1.0 becomes 0.9 and then 0.81, or 1.1 and then 1.21. A
                            // non-positive result is not applied.
                            speedRatio = (pb.Int == -1 ? speedRatio * 0.9 : pb.Int == 0 ? 1.0 : speedRatio * 1.1);
                            if(speedRatio > 0.0) {
                                instance.mediaPreviewControlHost.SpeedRatio = speedRatio;
                            }
                        }
                        else if(instance.fullscreenPlayer.Visible && instance.FullscreenSource == PreviewSource.AudioVideo) {
                            double speedRatio = instance.fullscreenPlayer.mediaPreviewControlHost.SpeedRatio;
                            speedRatio = (pb.Int == -1 ? speedRatio * 0.9 : pb.Int == 0 ? 1.0 : speedRatio * 1.1);
                            if(speedRatio > 0.0) {
                                instance.fullscreenPlayer.mediaPreviewControlHost.SpeedRatio = speedRatio;
                            }
                        }
                    }
                    return;
                case PreviewAction.Pause:
                    if(instance != null) {
                        // The full-screen player is paused regardless of the type of content it
                        // holds.
                        if(instance.Visible && instance.Source == PreviewSource.AudioVideo) {
                            instance.mediaPreviewControlHost.Pause();
                        }
                        else if(instance.fullscreenPlayer.Visible) {
                            instance.fullscreenPlayer.Pause();
                        }
                    }
                    return;
                case PreviewAction.Mute:
                    if(instance != null) {
                        if(instance.Visible && instance.Source == PreviewSource.AudioVideo) {
                            instance.mediaPreviewControlHost.Mute();
                        }
                        else if(instance.fullscreenPlayer.Visible && instance.FullscreenSource == PreviewSource.AudioVideo) {
                            instance.fullscreenPlayer.mediaPreviewControlHost.Mute();
                        }
                    }
                    return;
                case PreviewAction.ClearCache:
                    // Hides both windows, then disposes every cached image through
                    // ImageCacheStore.ClearItems.
                    if(instance != null) {
                        fCurrentSourceByKey = false;
                        instance.HideTip();
                        instance.fullscreenPlayer.HidePlayer();
                        imageCacheStore.Clear();
                    }
                    return;
                case PreviewAction.FullScreen:
                    if(instance != null) {
                        instance.ToggleFullScreen();
                    }
                    return;
                case PreviewAction.Escape:
                    if(instance != null) {
                        // Escape leaves full screen first. Otherwise it hides the tip, and a
                        // key-opened tip only has its key flag cleared on the first press.
                        if(ScreenMode == FullScreenMode.Fullscreen)
                            instance.ToggleFullScreen();
                        else
                            instance.HideTip();
                    }
                    return;
                case PreviewAction.Lock:
                    if(instance != null) {
                        instance.ToggleLock();
                    }
                    return;
                case PreviewAction.PreviousTrack:
                case PreviewAction.NextTrack:
                    if(instance != null) {
                        // Goes to the previous or next item. pb.Target can force the full-screen
                        // player even while the tip is showing a playlist.
                        instance.PlayNext(action == PreviewAction.NextTrack, pb.Target);
                    }
                    return;
                case PreviewAction.PreviousScreen:
                case PreviewAction.NextScreen:
                    if(instance != null) {
                        if(instance.fullscreenPlayer.Visible) {
                            // Only acts while the full-screen player is showing.
                            instance.fullscreenPlayer.MoveToScreen(action == PreviewAction.NextScreen);
                        }
                    }
                    return;
            }
        }

        /// <summary>
        /// Steps by 0.004, or 0.008 on key repeat, clamped to 0..1. Values between 0 and 0.01 snap:
        /// 0.005 up gives 0.009, which becomes 0.01, while 0.012 down gives 0.008, which becomes 0.
        /// The result is written to the user registry key as a string.
        /// </summary>
        private static void SetVolume(bool fRepeat, bool fUp) {
            double increment = (fRepeat ? 0.008 : 0.004) * (fUp ? +1.0 : -1.0);
            Config.PreviewSoundVolume += increment;
            if(Config.PreviewSoundVolume > 1.0) {
                Config.PreviewSoundVolume = 1.0;
            }
            else if(Config.PreviewSoundVolume <= 0.0) {
                Config.PreviewSoundVolume = 0.0;
            }
            else if(Config.PreviewSoundVolume < 0.01) {
                if(fUp) {
                    Config.PreviewSoundVolume = 0.01;
                }
                else {
                    Config.PreviewSoundVolume = 0.0;
                }
            }

            using(var key = RegistryUtil.OpenUserRoot(true)) {
                key.SetValue("PreviewSoundVolume", Config.PreviewSoundVolume.ToString());
            }
        }

        /// <summary>
        /// Keys are handled only while the tip or the full-screen player is visible. Built-in keys
        /// are tried before user shortcuts.
        /// </summary>
        public static bool HandleKeyDown(int key, bool fRepeat) {
            return IsVisible && (HandleBuiltinKeyDown(key, fRepeat) || HandleUserKeyDown(key, fRepeat));
        }

        /// <summary>
        /// A return of true means the key was consumed, even when a repeat suppressed the command.
        /// Escape is not consumed while the mode is Locked.
        /// </summary>
        public static bool HandleBuiltinKeyDown(int key, bool fRepeat) {
            switch((Keys)key) {
                case Keys.Add:
                case Keys.Subtract:
                    BackgroundThreadInvoker.InvokePreview(PreviewAction.Volume,
                        new PreviewCommandBucket((key == (int)Keys.Add ? 0 : 1) | (fRepeat ? 2 : 0)));
                    return true;
                case Keys.NumPad0:
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.Mute, null);
                    }
                    return true;
                case Keys.NumPad1:
                case Keys.NumPad2:
                case Keys.NumPad3:
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.Speed,
                            new PreviewCommandBucket(key == (int)Keys.NumPad2 ? 0 : key == (int)Keys.NumPad1 ? -1 : 1));
                    }
                    return true;
                case Keys.NumPad4:
                case Keys.NumPad6:
                    if(!fCurrentlySkipping) {
                        fCurrentlySkipping = true;
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.Skip, new PreviewCommandBucket(key == (int)Keys.NumPad6));
                    }
                    return true;
                case Keys.NumPad5:
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.Pause, null);
                    }
                    return true;
                case Keys.NumPad7:
                case Keys.NumPad9:
                    // Resizing applies only to audio/video and picture tips, but the key is still
                    // reported as consumed.
                    if(instance.Source == PreviewSource.AudioVideo || instance.Source == PreviewSource.Picture) {
                        if(!fCurrentlyResizing) {
                            fCurrentlyResizing = true;
                            BackgroundThreadInvoker.InvokePreview(PreviewAction.Resize,
                                new PreviewCommandBucket((fRepeat ? 4 : 1) * (key == (int)Keys.NumPad9 ? +1 : -1)));
                        }
                    }
                    return true;
                case Keys.NumPad8:
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.FullSize, null);
                    }
                    return true;
                case Keys.Divide:
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.FullSizeMode, null);
                    }
                    return true;
                case Keys.Multiply:
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.SendToCornerMode, null);
                    }
                    return true;
                case Keys.Decimal:
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.FullScreen, null);
                    }
                    return true;
                case Keys.Escape:
                    if(ScreenMode != FullScreenMode.Locked) {
                        if(!fRepeat) {
                            BackgroundThreadInvoker.InvokePreview(PreviewAction.Escape, null);
                        }
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs when the key code has bits above the low 16, or when bare keys are allowed by the
        /// setting. The code is combined with 0x100000 and compared with the stored shortcuts. Most
        /// shortcuts reuse the built-in key handling, so the same repeat rules apply.
        /// </summary>
        public static bool HandleUserKeyDown(int key, bool fRepeat) {
            if((key & 0xffff) != key || Config.Bool(Scts.AllowShortcutsWithoutModKeys)) {
                key |= 0x100000;
                if(key == Config.ShortcutKeys[Scid.PreviewVolumeUp]) {
                    return HandleBuiltinKeyDown((int)Keys.Add, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewVolumeDown]) {
                    return HandleBuiltinKeyDown((int)Keys.Subtract, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewMute]) {
                    return HandleBuiltinKeyDown((int)Keys.NumPad0, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewSpeedDown]) {
                    return HandleBuiltinKeyDown((int)Keys.NumPad1, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewSpeedNormal]) {
                    return HandleBuiltinKeyDown((int)Keys.NumPad2, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewSpeedUp]) {
                    return HandleBuiltinKeyDown((int)Keys.NumPad3, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewSkipBack]) {
                    return HandleBuiltinKeyDown((int)Keys.NumPad4, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewPause]) {
                    return HandleBuiltinKeyDown((int)Keys.NumPad5, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewSkipForward]) {
                    return HandleBuiltinKeyDown((int)Keys.NumPad6, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewSizeDown]) {
                    return HandleBuiltinKeyDown((int)Keys.NumPad7, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewSizeNormal]) {
                    return HandleBuiltinKeyDown((int)Keys.NumPad8, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewSizeUp]) {
                    return HandleBuiltinKeyDown((int)Keys.NumPad9, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewFullSizeMode]) {
                    return HandleBuiltinKeyDown((int)Keys.Divide, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewOnScreenCornerMode]) {
                    return HandleBuiltinKeyDown((int)Keys.Multiply, fRepeat);
                }
                if(key == Config.ShortcutKeys[Scid.PreviewFullScreen]) {
                    return HandleBuiltinKeyDown((int)Keys.Decimal, fRepeat);
                }
                // Lock, track and screen shortcuts have no built-in key, so they queue their
                // actions directly and ignore repeats.
                if(key == Config.ShortcutKeys[Scid.PreviewLock]) {
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.Lock, null);
                    }
                    return true;
                }
                if(key == Config.ShortcutKeys[Scid.PreviewPrev]) {
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.PreviousTrack,
                            new PreviewCommandBucket(PreviewCommandTarget.NotSpecified));
                    }
                    return true;
                }
                if(key == Config.ShortcutKeys[Scid.PreviewNext]) {
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.NextTrack,
                            new PreviewCommandBucket(PreviewCommandTarget.NotSpecified));
                    }
                    return true;
                }
                if(key == Config.ShortcutKeys[Scid.PreviewMoveToPreviousScreen]) {
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.PreviousScreen, null);
                    }
                    return true;
                }
                if(key == Config.ShortcutKeys[Scid.PreviewMoveToNextScreen]) {
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.NextScreen, null);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Up/Left go to the previous item and Down/Right to the next. Any other key returns false
        /// so the caller can handle it.
        /// </summary>
        public static bool HandleCursorKey(int key, bool fRepeat, PreviewCommandTarget target = PreviewCommandTarget.NotSpecified) {
            switch(key) {
                case (int)Keys.Up:
                case (int)Keys.Left:
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.PreviousTrack, new PreviewCommandBucket(target));
                    }
                    return true;
                case (int)Keys.Down:
                case (int)Keys.Right:
                    if(!fRepeat) {
                        BackgroundThreadInvoker.InvokePreview(PreviewAction.NextTrack, new PreviewCommandBucket(target));
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// On one monitor, every key counts as handled, and cursor keys drive the full-screen
        /// player. On several monitors, keys are taken this way only when the focused window
        /// overlaps the player. Otherwise they are taken only if no edit box has focus and a
        /// preview key matches, and everything else passes through.
        /// </summary>
        public static KeyProcResult HandleFullScreenPreviewKeys(int key, bool fRepeat, bool fDesktop = false) {
            if(QEnvironment.MultiMonitor) {
                // For multi monitor environment
                var foregroundRect = PInvoke.GetWindowRect(PInvoke.GetFocus());
                if(!fDesktop) {
                    // Check if focus hwnd is in full-screen player
                    if(foregroundRect.IntersectsWith(FullScreenBounds)) {
                        // Then process matching keys
                        if(!HandleKeyDown(key, fRepeat)) {
                            HandleCursorKey(key, fRepeat, PreviewCommandTarget.Fullscreen);
                        }
                        return KeyProcResult.Handled;
                    }
                }
                // Check if Edit control is focused
                if(!WindowUtil.EditHasFocus() && HandleKeyDown(key, fRepeat)) {
                    return KeyProcResult.Handled;
                }
                return KeyProcResult.PassThrough;
            }
            if(!HandleKeyDown(key, fRepeat)) {
                HandleCursorKey(key, fRepeat, PreviewCommandTarget.Fullscreen);
            }
            return KeyProcResult.Handled;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Clears the previous image and text state, then describes the new request in a fresh
        /// currentInfoBucket.
        /// </summary>
        private bool Show(string path, Point pnt, Point pntAnchor, Rectangle rctExclude) {
            picturePanel.ImageData = null;
            textPanel.Error = textPanel.Disabled = false;
            currentInfoBucket = new PreviewInfoBucket(path, pnt, pntAnchor, fCurrentSourceByKey, fCurrentSourceIsMenu, rctExclude);
            return ShowForInfoBucket(currentInfoBucket, false);
        }

        /// <summary>
        /// Loads the content for infoBucket and, if it is still the tip's current bucket, places
        /// and shows the tip. A full-screen bucket is shown by the player inside the loaders.
        /// Returns false when nothing could be loaded.
        /// </summary>
        private bool ShowForInfoBucket(PreviewInfoBucket infoBucket, bool fNoCloseWindow) {
            try {
                // && binds tighter than ||, so this reads as Fullscreen, or Locked with Replacing
                // set. The player's position is saved before its content changes.
                if(ScreenMode == FullScreenMode.Fullscreen || ScreenMode == FullScreenMode.Locked && infoBucket.Replacing) {
                    if(fullscreenPlayer.mediaPreviewControlHost.NowPlaying) {
                        fullscreenPlayer.mediaPreviewControlHost.SaveCurrentPosition();
                    }
                }
                // Only PlayNextCore passes true, which leaves the tip's own media playing.
                if(!fNoCloseWindow) {
                    if(mediaPreviewControlHost.NowPlaying || mediaPreviewControlHost.Error) {
                        mediaPreviewControlHost.Stop();
                    }
                }
                if(TryCreateThumbnail(infoBucket)) {
                    // A full-screen bucket is a different object, so the tip is not placed or
                    // shown for it.
                    if(ReferenceEquals(infoBucket, currentInfoBucket)) {
                        var content = GetCurrentContent(ScreenMode != FullScreenMode.Normal);
                        
                        // Text always goes to the tip, so the mode falls back to Normal unless it
                        // is Locked.
                        if(infoBucket.PreviewSource == PreviewSource.Text && ScreenMode != FullScreenMode.Locked) {
                            ScreenMode = FullScreenMode.Normal;
                        }

                        // Audio/video has already sized and shown itself in
                        // TryCreateThumbnail_Movie. Pictures are placed here only when they were
                        // not sent to the player.
                        if(infoBucket.PreviewSource != PreviewSource.AudioVideo) {
                            if(infoBucket.PreviewSource == PreviewSource.Picture) {
                                if(ScreenMode != FullScreenMode.Fullscreen) {
                                    ShowMe(content.Start(infoBucket), content);
                                }
                            }
                            else {
                                ShowMe(content.Start(infoBucket), content);
                            }
                        }
                        if(ScreenMode != FullScreenMode.Fullscreen) {
                            // Puts the window at the top of the z-order without moving, resizing
                            // or activating it.
                            PInvoke.SetWindowPos(Handle, W32.HWND_TOPMOST, 0, 0, 0, 0,
                                SWP.NOSIZE | SWP.NOMOVE | SWP.NOACTIVATE);
                            Show();
                            Refresh();
                        }
                    }
                    return true;
                }
                return false;
            }
            finally {
                // Runs on success, failure and exceptions alike.
                infoBucket.ClearFlags();
            }
        }

        /// <summary>
        /// The first call for a key-opened tip only clears the key flag and returns false.
        /// Otherwise it hides the window, drops the image and bucket, stops media, and clears all
        /// four source handles.
        /// </summary>
        private bool HideTip() {
            if(fCurrentSourceByKey) {
                fCurrentSourceByKey = false;
                return false;
            }
            Visible = false;
            picturePanel.ImageData = null;
            currentInfoBucket = null;
            mediaPreviewControlHost.Stop();
            hwndSourceFocusingWindow = hwndCurrentSourceWindow = hwndTopLevelOwnerWindow = hwndEventListener = IntPtr.Zero;
            return true;
        }

        /// <summary>
        /// Called back by the panels after they compute new bounds. The opacity is applied before
        /// moving.
        /// </summary>
        public void ShowMe(Rectangle rct, IPreviewContent content) {
            SetTransparency();
            Bounds = rct;
        }

        /// <summary>
        /// Normal to Fullscreen: the tip hides and a clone of its bucket goes through
        /// ShowForInfoBucket, where the loaders route it to the player. Fullscreen to Normal: the
        /// player closes. Locked: the visible tip's content moves into the player.
        /// </summary>
        private void ToggleFullScreen() {
            var content = GetCurrentContent(true);
            switch(ScreenMode) {
                case FullScreenMode.Normal:
                    if(content != null && content.CanFullScreen) {
                        Visible = false;
                        ScreenMode = FullScreenMode.Fullscreen;
                        // ScreenMode is already Fullscreen here, so ShowForInfoBucket sends this
                        // bucket to the player.
                        fullscreenInfoBucket = currentInfoBucket.Clone(mediaPreviewControlHost);
                        ShowForInfoBucket(fullscreenInfoBucket, false);
                    }
                    break;
                case FullScreenMode.Fullscreen:
                    fullscreenPlayer.HidePlayer();
                    ScreenMode = FullScreenMode.Normal;
                    // Check if cursor is in former content's region again.
                    if(fullscreenInfoBucket.ForbiddenRegion.Contains(Control.MousePosition) && currentInfoBucket != null) {
                        var point = currentInfoBucket.Point;
                        var anchor = currentInfoBucket.AnchorPoint;
                        var forbidden = currentInfoBucket.ForbiddenRegion;
                        var restore = currentInfoBucket.RestoreBounds;
                        currentInfoBucket = fullscreenInfoBucket.Clone(fullscreenPlayer.mediaPreviewControlHost);
                        currentInfoBucket.Point = point;
                        currentInfoBucket.AnchorPoint = anchor;
                        currentInfoBucket.ForbiddenRegion = forbidden;
                        currentInfoBucket.RestoreBounds = restore;
                        ShowForInfoBucket(currentInfoBucket, false);
                    }
                    break;
                case FullScreenMode.Locked:
                    if(Visible && content != null && content.CanFullScreen) {
                        // Replacing makes the loaders take the full-screen path while the mode
                        // stays Locked. After that, the inline content is stopped and the tip is
                        // hidden.
                        fullscreenInfoBucket = currentInfoBucket.Clone(mediaPreviewControlHost);
                        fullscreenInfoBucket.Replacing = true;
                        ShowForInfoBucket(fullscreenInfoBucket, false);
                        content.Stop();
                        Visible = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// From Locked: a visible tip with full-screen-capable content is sent to the player, and
        /// the mode stays Locked. Otherwise the lock is released, going to Fullscreen or Normal.
        /// From Fullscreen it locks. From Normal it locks and opens full screen, or beeps when the
        /// content cannot.
        /// </summary>
        private void ToggleLock() {
            if(ScreenMode == FullScreenMode.Locked) {
                if(Visible) {
                    var content = GetCurrentContent(true);
                    if(content != null && content.CanFullScreen) {
                        ToggleFullScreen();
                    }
                    return;
                }
                else if(fullscreenPlayer.Visible) {
                    ScreenMode = FullScreenMode.Fullscreen;
                }
                else {
                    ScreenMode = FullScreenMode.Normal;
                }
                fullscreenPlayer.Locked = false;
            }
            else if(ScreenMode == FullScreenMode.Fullscreen) {
                ScreenMode = FullScreenMode.Locked;
                fullscreenPlayer.Locked = true;
            }
            else {
                if(Visible) {
                    var content = GetCurrentContent(true);
                    if(content != null && content.CanFullScreen) {
                        ScreenMode = FullScreenMode.Locked;
                        fullscreenPlayer.Locked = true;
                        ToggleFullScreen();
                    }
                    else {
                        QExtensionMethods.Play2(SystemSounds.Beep);
                    }
                }
            }
        }

        /// <summary>
        /// True when the requested size differs from the window's current size. Widen skips the
        /// update otherwise.
        /// </summary>
        public bool ResizableTo(Size contentSize) {
            return (contentSize != Size);
        }

        public static List<string> MakeDefaultTxtExts() {
            return new List<string>(defaultTextExts);
        }

        /// <summary>
        /// Trimming the separators first avoids empty entries at either end before the split.
        /// </summary>
        public static List<string> MakeDefaultImgExts() {
            return new List<string>((Graphic.GetImagesSupportedByGDIPlus() + defaultImageExts).Trim(SEPARATOR_CHAR).Split(SEPARATOR_CHAR));
        }

        public static List<string> MakeDefaultMovExts() {
            return new List<string>(defaultMediaExts);
        }

        /// <summary>
        /// 1024 × TextPreviewReadFactor. A factor of 2 gives 2048 bytes decoded, and the ellipsis
        /// is added when the file is longer.
        /// </summary>
        private static int MaxTextReadSize {
            get { return DEFAULT_TEXTREADSIZE * Config.TextPreviewReadFactor; }
        }

        /// <summary>
        /// At least 4096 bytes. With a factor of 2, 4096 bytes are read for encoding detection, but
        /// only 2048 are decoded.
        /// </summary>
        private static int TextReadSize {
            get { return Math.Max(MIN_TEXTREADSIZE_DETECTENCODING, MaxTextReadSize); }
        }

        /// <summary>
        /// Does nothing unless PreviewOpacity changed. Below 255 the window gets the layered style
        /// and the alpha is applied. At 255 the layered bit is cleared again.
        /// </summary>
        private void SetTransparency() {
            if(alpha != Config.PreviewOpacity) {
                alpha = Config.PreviewOpacity;
                if(alpha < 255) {
                    // WS_EX_LAYERED
                    if((int)PInvoke.Ptr_OP_AND(PInvoke.GetWindowLongPtr(Handle, GWL.EXSTYLE), 0x80000u) != 0x80000) {
                        PInvoke.SetWindowLongPtr(Handle, GWL.EXSTYLE, PInvoke.Ptr_OP_OR(PInvoke.GetWindowLongPtr(Handle, GWL.EXSTYLE), 0x80000u));
                    }
                    PInvoke.SetLayeredWindowAttributes(Handle, 0, alpha, 2);
                }
                else {
                    // Clears that same bit by ANDing with its complement.
                    PInvoke.SetWindowLongPtr(Handle, GWL.EXSTYLE, PInvoke.Ptr_OP_AND(PInvoke.GetWindowLongPtr(Handle, GWL.EXSTYLE), 0xFFF7FFFFu));
                }
            }
        }

        /// <summary>
        /// Returns the panel or host for the current source, or null when hidden. For a picture,
        /// full-size mode also requires a full-size image, and null is returned if one cannot be
        /// made.
        /// </summary>
        private IPreviewContent GetCurrentContent(bool fRequireFullSize) {
            switch(Source) {
                case PreviewSource.AudioVideo:
                    return mediaPreviewControlHost;
                case PreviewSource.Picture:
                    if(!fRequireFullSize || EnsureFullSizeImage()) {
                        return picturePanel;
                    }
                    break;
                case PreviewSource.Text:
                    return textPanel;
            }
            return null;
        }

        /// <summary>
        /// Succeeds at once if the panel's image is already full size. Otherwise it reloads the
        /// path at full size.
        /// </summary>
        private bool EnsureFullSizeImage() {
            var imageData = picturePanel.ImageData;
            if(imageData != null) {
                if(imageData.FullSize || CreateFullSizeCache(imageData.Path)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The static flag makes CreateImageCache skip a scaled cache entry and makes the decoders
        /// keep the natural size. The finally block resets it.
        /// </summary>
        private bool CreateFullSizeCache(string path) {
            fNowFullSizeRequired = true;
            try {
                var imageData = CreateImageCache(path);
                if(imageData != null) {
                    picturePanel.ImageData = imageData;
                    return true;
                }
            }
            finally {
                fNowFullSizeRequired = false;
            }
            return false;
        }

        #region Properties

        /// <summary>
        /// True in both Fullscreen and Locked modes.
        /// </summary>
        public static bool IsFullScreen {
            get { return ScreenMode != FullScreenMode.Normal; }
        }

        /// <summary>
        /// Empty unless the player is open and visible. Used to match focus against the player's
        /// area.
        /// </summary>
        public static Rectangle FullScreenBounds {
            get {
                if(IsFullScreen && instance != null && instance.fullscreenPlayer.Visible) {
                    return instance.fullscreenPlayer.Bounds;
                }
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Static state shared by the instance, the key handlers and the player's closing handler.
        /// </summary>
        public static FullScreenMode ScreenMode {
            get;
            set;
        }

        private PreviewSource Source {
            get { return currentInfoBucket != null ? currentInfoBucket.PreviewSource : PreviewSource.None; }
        }

        private PreviewSource FullscreenSource {
            get { return fullscreenInfoBucket.PreviewSource; }
        }
        #endregion

        /// <summary>
        /// A playlist in the tip steps through its items. Otherwise, when the full-screen player is
        /// open, it tries its own playlist first, then the image and media files of the same folder
        /// in enumeration order. At either end it wraps around. Errors while listing files are
        /// ignored.
        /// </summary>
        public void PlayNext(bool fNext, PreviewCommandTarget target) {
            if(target != PreviewCommandTarget.Fullscreen &&
                Visible && Source == PreviewSource.AudioVideo && currentInfoBucket.IsPlayList) {
                mediaPreviewControlHost.SaveCurrentPosition();
                mediaPreviewControlHost.PlayNext(fNext);
                return;
            }
            else if(fullscreenPlayer.Visible) {
                if(fullscreenInfoBucket.IsPlayList) {
                    fullscreenPlayer.mediaPreviewControlHost.SaveCurrentPosition();
                    if(fullscreenPlayer.mediaPreviewControlHost.PlayNext(fNext)) {
                        return;
                    }
                }
                try {
                    var dirPath = Path.GetDirectoryName(fullscreenInfoBucket.Path);
                    string previous = null;
                    string first = null;
                    bool fProcessed = false;

                    // Going forward, finding the current file sets previous as a marker, and the
                    // next matching file plays. Going backward, previous tracks the last match
                    // before the current file, and if there is none the loop stops so the wrap
                    // below applies.
                    foreach(var fi in Directory.EnumerateFiles(dirPath)) {
                        string ext = PathString.GetExtension(fi);
                        if(ExtIsImage(ext) || ExtIsPlayable(ext)) {
                            if(first == null) first = fi;
                            if(string.Equals(fullscreenInfoBucket.Path, fi, StringComparison.CurrentCultureIgnoreCase)) {
                                if(fNext) {
                                    previous = fi;
                                    continue;
                                }
                                else {
                                    if(previous == null) break;
                                    PlayNextCore(previous);
                                    fProcessed = true;
                                    break;
                                }
                            }
                            else {
                                if(fNext) {
                                    if(previous != null) {
                                        PlayNextCore(fi);
                                        fProcessed = true;
                                        break;
                                    }
                                    continue;
                                }
                                previous = fi;
                            }
                        }
                    }

                    // No neighbour was found. Forward wraps to the first match unless that is the
                    // current file. Backward plays the last match that is not the current file.
                    if(!fProcessed && first != null) {
                        if(fNext) {
                            if(!string.Equals(fullscreenInfoBucket.Path, first, StringComparison.CurrentCultureIgnoreCase)) {
                                PlayNextCore(first);
                            }
                        }
                        else {
                            foreach(var fi in Directory.EnumerateFiles(dirPath).Reverse()) {
                                string ext = PathString.GetExtension(fi);
                                if((ExtIsImage(ext) || ExtIsPlayable(ext)) &&
                                    !string.Equals(fullscreenInfoBucket.Path, fi, StringComparison.CurrentCultureIgnoreCase)) {
                                    PlayNextCore(fi);
                                    break;
                                }
                            }
                        }
                    }
                }
                catch {
                }
            }
        }

        /// <summary>
        /// Copies the full-screen bucket with a new path. Replacing is set while Locked so the
        /// loaders use the player. The tip's own media is left running.
        /// </summary>
        private void PlayNextCore(string path) {
            fullscreenInfoBucket = fullscreenInfoBucket.Clone(path);
            if(ScreenMode == FullScreenMode.Locked) {
                fullscreenInfoBucket.Replacing = true;
            }
            ShowForInfoBucket(fullscreenInfoBucket, true);
        }

        #region Creating Preview
        /// <summary>
        /// Chooses the loader by lower-cased extension, respecting the global and per-type stop
        /// settings. Media is checked first. Returns false for unknown or disabled types.
        /// </summary>
        private bool TryCreateThumbnail(PreviewInfoBucket infoBucket) {
            string ext = PathString.GetExtension(infoBucket.Path).ToLower();
            if(!Config.Bool(Scts.PreviewStop)) {
                if(ExtIsPlayable(ext)) {
                    if(!Config.Bool(Scts.PreviewStopMedia)) {
                        return TryCreateThumbnail_Movie(infoBucket);
                    }
                }
                else {
                    // A non-media item replacing full-screen content stops any media the player is
                    // still running.
                    if(ScreenMode == FullScreenMode.Fullscreen || ScreenMode == FullScreenMode.Locked && infoBucket.Replacing) {
                        if(fullscreenPlayer.mediaPreviewControlHost.NowPlaying) {
                            fullscreenPlayer.mediaPreviewControlHost.Stop();
                        }
                    }
                    if(ExtIsImage(ext)) {
                        if(!Config.Bool(Scts.PreviewStopPicture)) {
                            return TryCreateThumbnail_Image(infoBucket);
                        }
                    }
                    else if(ExtIsText(ext)) {
                        if(!Config.Bool(Scts.PreviewStopText)) {
                            // Text never uses the player. It is closed in Fullscreen mode, and
                            // Replacing is cleared so the text goes to the tip.
                            if(ScreenMode == FullScreenMode.Fullscreen) {
                                fullscreenPlayer.HidePlayer();
                            }
                            infoBucket.Replacing = false;
                            return TryCreateThumbnail_Text(infoBucket, ext);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Full-screen requests go to the player unless it is already playing this same path.
        /// Otherwise the tip appears at the requested point at the loading size, with the media
        /// host in front, and the media host takes over from there.
        /// </summary>
        private bool TryCreateThumbnail_Movie(PreviewInfoBucket infoBucket) {
            infoBucket.PreviewSource = PreviewSource.AudioVideo;
            if(ScreenMode == FullScreenMode.Fullscreen || ScreenMode == FullScreenMode.Locked && infoBucket.Replacing) {
                if(!fullscreenPlayer.mediaPreviewControlHost.NowPlaying || fullscreenPlayer.CurrentSource != infoBucket.Path) {
                    fullscreenInfoBucket = infoBucket;
                    hwndFullscreen = fullscreenPlayer.Start(infoBucket, ScreenMode == FullScreenMode.Locked);
                }
            }
            else {
                SetTransparency();
                Bounds = new Rectangle(infoBucket.Point, MediaPreviewControlHost.SizeWhileLoading);
                mediaPreviewControlHost.BringToFront();
                Show();
                mediaPreviewControlHost.Start(infoBucket);
            }
            return true;
        }

        /// <summary>
        /// Decodes or fetches the image, builds the optional info text, and hands the result either
        /// to the player or to the picture panel.
        /// </summary>
        private bool TryCreateThumbnail_Image(PreviewInfoBucket infoBucket) {
            infoBucket.PreviewSource = PreviewSource.Picture;
            // Cached scaled bitmaps and past failures depend on the maximum size, so both are
            // thrown away when it changes.
            if(maxWidth != Config.PreviewMaxWidth || maxHeight != Config.PreviewMaxHeight) {
                maxWidth = Config.PreviewMaxWidth;
                maxHeight = Config.PreviewMaxHeight;
                imageCacheStore.Clear();
                lstPathFailedThumbnail.Clear();
            }

            var fFullscreen = ScreenMode == FullScreenMode.Fullscreen || 
                                ScreenMode == FullScreenMode.Locked && infoBucket.Replacing;
            // The full-screen player gets natural-size images. The finally block resets the flag.
            fNowFullSizeRequired = fFullscreen;
            try {
                ImageData imageData = CreateImageCache(infoBucket.Path);
                if(imageData != null) {
                    string infoText = string.Empty;

                    // In full screen, details appear when PreviewFullscreenInfo is below 2. In the
                    // tip, a boolean setting decides.
                    if(fFullscreen ? Config.Get(Scts.PreviewFullscreenInfo) < 2 : Config.Bool(Scts.PreviewShowImageDetails)) {
                        infoText = PathString.GetFileName(infoBucket.Path) + "\r\n";
                        if(imageData.Thumbnail && imageData.TooltipText != null) {
                            infoText += imageData.TooltipText;
                        }
                        else {
                            infoText += ShellMethods.StrFormatByteSize(imageData.FileSize);
                            // Shell thumbnails prefer their shell info tip. Other images show file
                            // size and pixel size, and the modification date is added unless the
                            // image came from an archive.
                            if(!imageData.Thumbnail) infoText += "    ( " + imageData.NaturalSize.Width + " × " + imageData.NaturalSize.Height + " )";
                            if(!imageData.Compressed) infoText += "\r\n" + imageData.ModifiedDate;
                        }
                    }

                    if(fFullscreen) {
                        infoBucket.Text = infoText;
                        // The player gets its own copy, because the cache disposes its bitmaps
                        // when it evicts or clears them.
                        infoBucket.Image = (Bitmap)imageData.Bitmap.Clone();
                        infoBucket.Orientation = imageData.Orientation;
                        fullscreenInfoBucket = infoBucket;
                        hwndFullscreen = fullscreenPlayer.Start(infoBucket, ScreenMode == FullScreenMode.Locked);
                    }
                    else {
                        picturePanel.ImageData = imageData;
                        // Apply the image and the string into the panel
                        picturePanel.InfoText = infoText;
                    }
                    return true;
                }
            }
            finally {
                fNowFullSizeRequired = false;
            }
            return false;
        }

        /// <summary>
        /// Fills infoBucket.Text and the text panel's colours and font. Missing files and
        /// unreadable archive entries return false. Any exception also returns false.
        /// </summary>
        private bool TryCreateThumbnail_Text(PreviewInfoBucket infoBucket, string ext) {
            infoBucket.PreviewSource = PreviewSource.Text;
            try {
                bool fDisabled = false;
                bool fIOError = false;
                string text = string.Empty;

                DateTime lastwritetime;
                if(Config.Bool(Scts.PreviewForCompressed) && PathIsInCompressedFolder(infoBucket.Path, ext, out lastwritetime)) {
                    text = LoadTextFileFromStream(infoBucket);
                    if(text == null) {
                        return false;
                    }
                    // An empty archive entry shows the disabled message instead of blank text.
                    if(text.Length == 0) {
                        fDisabled = true;
                        text = "   " + StringResources.Dialogs.Error[8];
                    }
                }
                else {
                    var fi = new FileInfo(infoBucket.Path);
                    if(!fi.Exists) {
                        return false;
                    }
                    lastwritetime = fi.LastWriteTime;

                    // 0バイトのファイルは無視
                    infoBucket.Length = fi.Length;
                    // Zero-length files show the disabled message instead of being read, except
                    // reparse points, which are read whatever their reported length. LoadTextFile
                    // sets ReadSize, and Length was set just above, so the text panel can compute
                    // how much was read.
                    if(infoBucket.Length > 0 || fi.Attributes.HasFlag(FileAttributes.ReparsePoint)) {
                        text = LoadTextFile(infoBucket.Path, out fIOError, out infoBucket.ReadSize);
                    }
                    else {
                        fDisabled = true;
                        text = "   " + StringResources.Dialogs.Error[8];
                    }
                }

                infoBucket.Text = text;
                textPanel.Error = fIOError;
                textPanel.Disabled = fDisabled;

                // A transparent colour setting means no override, so the form's fore colour is
                // used and the label keeps its themed drawing.
                if(!Graphic.IsTransParentColor(Config.PreviewTextForeColor)) {
                    textPanel.TextForeColor = Config.PreviewTextForeColor;
                    textPanel.ForeColorAssigned = true;
                }
                else {
                    textPanel.TextForeColor = ForeColor;
                    textPanel.ForeColorAssigned = false;
                }

                textPanel.BackColor = !Graphic.IsTransParentColor(Config.PreviewTextBackColor)
                    ? Config.PreviewTextBackColor : Color.Transparent;

                if(!string.IsNullOrEmpty(Config.PreviewFontName)) {
                    FontStyle fntStyle;
                    // A style value that does not parse leaves fntStyle at its default (Regular).
                    Enum.TryParse(Config.PreviewFontStyle.ToString(), out fntStyle);

                    if(textPanel.Font.Name != Config.PreviewFontName || textPanel.Font.Size != Config.PreviewFontSize ||
                        textPanel.Font.Style != fntStyle) {

                        try {
                            Font prevFnt = null;
                            if(fntText != null) {
                                prevFnt = fntText;
                            }
                            // The new font is assigned before the previous one is disposed, so the
                            // panel never holds a disposed font. A failed construction keeps the
                            // old font.
                            textPanel.Font = fntText = new Font(Config.PreviewFontName, Config.PreviewFontSize, fntStyle);
                            textPanel.FontAssigned = true;
                            if(prevFnt != null) {
                                prevFnt.Dispose();
                            }
                        }
                        catch {
                        }
                    }
                }
                else if(textPanel.FontAssigned) {
                    // With no font name configured, a font assigned earlier is removed and
                    // disposed.
                    textPanel.Font = null;
                    textPanel.FontAssigned = false;
                    if(fntText != null) {
                        fntText.Dispose();
                        fntText = null;
                    }
                }

                return true;
            }
            catch(Exception) {
            }
            return false;
        }

        /// <summary>
        /// Returns a cached or freshly loaded image for path, or null. Archive entries use the
        /// archive file's time. Plain files must exist and be non-empty, unless they are reparse
        /// points. A new result is added to the cache, and a failure is remembered in
        /// lstPathFailedThumbnail.
        /// </summary>
        public static ImageData CreateImageCache(string path) {
            if(string.IsNullOrEmpty(path))
                return null;
            long nLength = 0;
            bool fCompressed = false;
            DateTime lastwritetime = DateTime.MinValue;
            string ext = PathString.GetExtension(path);
            if(Config.Bool(Scts.PreviewForCompressed) && PathIsInCompressedFolder(path, ext, out lastwritetime)) {
                fCompressed = true;
            }
            else {
                try {
                    var fi = new FileInfo(path);
                    if(!fi.Exists || fi.Length == 0 && !fi.Attributes.HasFlag(FileAttributes.ReparsePoint))
                        return null;
                    lastwritetime = fi.LastWriteTime;
                    nLength = fi.Length;
                }
                catch(Exception) {
                    return null;
                }
            }

            ImageData oldData = null;
            ImageData imageData = null;

            lock(imageCacheStore.SyncObject) {
                // While a full-size image is wanted, a scaled entry for the same file counts as
                // stale.
                bool fFullSizeOverride = fNowFullSizeRequired || Config.Bool(Scts.PreviewFullSizeMode);
                foreach(var data in imageCacheStore) {
                    if(string.Equals(data.Path, path, StringComparison.OrdinalIgnoreCase)) {
                        // An entry is reused only when the path (compared case-insensitively) and
                        // the modification time both match. Otherwise it is removed, and
                        // RemoveItem disposes it.
                        if(data.ModifiedDate == lastwritetime) { // Verify the date
                            if(fFullSizeOverride && !data.FullSize) {
                                oldData = data;
                            }
                            else {
                                imageData = data;
                            }
                        }
                        else {  // Remove old cache
                            oldData = data;
                        }
                        break;
                    }
                }
                if(oldData != null) {
                    imageCacheStore.Remove(oldData);
                }
            }

            if(imageData == null) { // Create a cache
                // Paths that failed before are not retried until the list is cleared.
                if(lstPathFailedThumbnail.Contains(path)) {  // Skip
                    return null;
                }
                try {
                    if(fCompressed) {
                        byte[] bufferText;
                        MemoryStream ms;
                        long sLen;
                        // Copies the archive entry's bytes into a MemoryStream. A stream at or
                        // over MAX_FILESIZE yields false.
                        if(CreateStreamOrBuffer(path, true, out bufferText, out ms, out sLen)) {
                            imageData = LoadImageFromStream(ms, path, ext);
                            if(imageData != null) {
                                imageData.ModifiedDate = lastwritetime;
                                imageData.Compressed = true;
                            }
                        }
                    }
                    else {
                        // Extensions that GDI+ decodes, and FLAC files for their embedded picture,
                        // are read from the file. Every other image extension goes through the
                        // shell thumbnail cache.
                        if(ExtIsDefaultImage(ext) || ExtIsFlac(ext)) {
                            imageData = LoadImageFromStream(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read), path, ext);
                            if(imageData != null) {
                                imageData.ModifiedDate = lastwritetime;
                            }
                        }
                        else {
                            imageData = LoadThumbnail(path);
                            if(imageData != null) {
                                imageData.ModifiedDate = lastwritetime;
                                imageData.FileSize = nLength;
                            }
                        }
                    }
                }
                catch {
                }
                // Any exception above also leaves imageData null, which records the path as
                // failed.
                if(imageData == null) {  // Skip this time
                    lstPathFailedThumbnail.Add(path);
                }
                else {
                    imageCacheStore.Add(imageData);
                }
            }

            return imageData;
        }

        /// <summary>
        /// FLAC files yield only their embedded picture, always at its own size. Other streams over
        /// 128 MiB are rejected. The rest is decoded, rotated by EXIF, and either kept at full size
        /// or scaled to the configured maximum.
        /// </summary>
        private static ImageData LoadImageFromStream(Stream stream, string path, string ext) {
            if(ExtIsFlac(ext)) {
                using(stream) {
                    var pic = ExtractFlac(stream);
                    if(pic != null) {
                        var imageData = new ImageData(pic, null, stream.Length, path, pic.Size, pic.Size, true);
                        return imageData;
                    }
                }
            }
            else {
                // 0x8000000 is 134,217,728 bytes. The stream is disposed before the null return.
                if(stream.Length > MAX_FILESIZE) {
                    stream.Dispose();
                    return null;
                }

                // GDI+ needs the source stream alive for as long as a Bitmap built from it. The
                // data is therefore copied into a MemoryStream that ImageData can keep.
                var ms = stream as MemoryStream;
                if(ms == null) {
                    using(stream) {
                        ms = new MemoryStream();
                        stream.CopyTo(ms);
                        ms.Seek(0, SeekOrigin.Begin);
                    }
                }
                ExifOrientaion orientation;
                var image = QExtensionMethods.RotateByExif(new Bitmap(ms), out orientation);
                var imageSize = image.Size;
                // Width × height is computed in int, and the result decides the downscale below.
                bool fEnormous = imageSize.Width * imageSize.Height > ENORMOUS_IMAGE_PIXELS;

                if(fNowFullSizeRequired || Config.Bool(Scts.PreviewFullSizeMode)) {
                    // Enormous images are scaled into the 5120×3200 box, and the original and its
                    // stream are disposed. The result is marked Enormous, with FullSize false.
                    if(fEnormous) {
                        Size newsz = PreviewHelper.Resize(imageSize, new Size(ENORMOUS_IMAGE_WIDTH, ENORMOUS_IMAGE_HEIGHT));
                        using(ms) {
                            using(image) {
                                return new ImageData(new Bitmap(image, newsz.Width, newsz.Height), null, ms.Length, path,
                                    imageSize, newsz, false, orientation) { Enormous = true };
                            }
                        }
                    }

                    // Keeps the decoded original together with its stream. DataSize then counts
                    // both the stream length and the natural pixel area.
                    return new ImageData(image, ms, ms.Length, path, imageSize, imageSize, true, orientation);
                }
                else {
                    Size newsize;
                    if(PreviewHelper.IsResizingRequired(imageSize, new Size(Config.PreviewMaxWidth, Config.PreviewMaxHeight), out newsize)) {
                        // Enormous or non-animated images that exceed the maximum are resampled,
                        // and the original and stream are disposed. Animated images fall through
                        // and stay at natural size so their frames can still play.
                        if(fEnormous || !ImageAnimator.CanAnimate(image)) {
                            // Create Bitmap for unanimatable image
                            using(ms) {
                                using(image) {
                                    if(Config.Bool(Scts.PreviewTryExifThumbnail) && ExtCanHaveExif(ext)) {
                                        // When the target has a side under 256 (say 240×180), the
                                        // EXIF-capable formats use GetThumbnailImage. Otherwise a
                                        // full resample is done.
                                        if(newsize.Width < THRESHOLD_BUILTIN_THUMBNAIL || newsize.Height < THRESHOLD_BUILTIN_THUMBNAIL) {
                                            return new ImageData(
                                                (Bitmap)image.GetThumbnailImage(newsize.Width, newsize.Height, null, IntPtr.Zero),
                                                null, ms.Length, path, imageSize, newsize, false, orientation);
                                        }
                                    }
                                    return new ImageData(new Bitmap(image, newsize.Width, newsize.Height),
                                        null, ms.Length, path, imageSize, newsize, false, orientation);
                                }
                            }
                        }
                    }

                    // Create ImageData for animation
                    return new ImageData(image, ms, ms.Length, path, imageSize, imageSize, true, orientation);
                }
            }
            return null;
        }

        /// <summary>
        /// Asks the shell's thumbnail cache for path through COM. The pidl and the COM objects are
        /// released in finally on every path. Returns null whenever a step fails.
        /// </summary>
        private static ImageData LoadThumbnail(string path) {
            bool fSmallImage = false;
            IntPtr pidlParent = IntPtr.Zero;
            IShellItem shItm = null;
            IThumbnailCache ptc = null;
            ISharedBitmap bitmap = null;
            try {
                object o;
                if(PInvoke.SHParseDisplayName(path, out pidlParent) == 0 &&
                    pidlParent != IntPtr.Zero &&
                    PInvoke.SHCreateItemFromIDList(pidlParent, out shItm) == 0 &&
                    MCR.SUCCEEDED(PInvoke.CoCreateInstance(COMGUIDS.CLSID_LocalThumbnailCache, IntPtr.Zero, CLSCTX.INPROC_SERVER, COMGUIDS.IID_IThumbnailCache, out o))) {
                    ptc = o as IThumbnailCache;

                    if(ptc != null) {
                        // fSmallImage is never set true here, so the request is the smaller of
                        // 1024 and the configured maximum sides. For example, 800×600 asks for
                        // 600.
                        uint cxyRequestedThumbSize = Math.Min(1024, (uint)Math.Min(Config.PreviewMaxWidth, Config.PreviewMaxHeight));
                        cxyRequestedThumbSize = fSmallImage ? Math.Min(256, cxyRequestedThumbSize) : cxyRequestedThumbSize;
                        uint flags = fSmallImage ? 1u : 0u;
                        uint pdwOutFlags = 0;
                        var pThumbnailID = new WTS_THUMBNAILID();
                        if(ptc.GetThumbnail(shItm, cxyRequestedThumbSize, flags, out bitmap, ref pdwOutFlags, ref pThumbnailID) == (int)W32.S_OK
                            && bitmap != null) {
                            IntPtr pBitmap;
                            // Detach hands over the HBITMAP. FromHbitmap makes a GDI+ copy, so the
                            // handle is deleted right away.
                            if(bitmap.Detach(out pBitmap) == (int)W32.S_OK) {
                                Bitmap bmp = Image.FromHbitmap(pBitmap);
                                PInvoke.DeleteObject(pBitmap);
                                ImageData imageData;

                                var bmpSize = bmp.Size;
                                // A shell thumbnail has no stream and a file size of 0 here.
                                // CreateImageCache sets the real size afterwards.
                                if(fNowFullSizeRequired || Config.Bool(Scts.PreviewFullSizeMode)) {
                                    imageData = new ImageData(bmp, null, 0, path, bmpSize, bmpSize, true);
                                }
                                else {
                                    Size newsize;
                                    if(PreviewHelper.IsResizingRequired(bmpSize, new Size(Config.PreviewMaxWidth, Config.PreviewMaxHeight), out newsize)) {
                                        using(bmp) {
                                            imageData = new ImageData(new Bitmap(bmp, newsize), null, 0, path, bmpSize, newsize, false);
                                        }
                                    }
                                    else {
                                        imageData = new ImageData(bmp, null, 0, path, bmpSize, bmpSize, true);
                                    }
                                }

                                imageData.Thumbnail = true;

                                try {
                                    // The info tip is optional; a failure leaves TooltipText null,
                                    // and the details fall back to size and date.
                                    imageData.TooltipText = ShellMethods.GetShellInfoTipText(pidlParent, false);
                                }
                                catch {
                                }

                                return imageData;
                            }
                        }
                    }
                }
            }
            finally {
                if(pidlParent != IntPtr.Zero) PInvoke.CoTaskMemFree(pidlParent);
                if(shItm != null) Marshal.ReleaseComObject(shItm);
                if(ptc != null) Marshal.ReleaseComObject(ptc);
                if(bitmap != null) Marshal.ReleaseComObject(bitmap);
            }
            return null;
        }

        /// <summary>
        /// Reads at most TextReadSize bytes and decodes at most MaxTextReadSize of them. IO and
        /// access errors are not thrown: they return a message, with fIOError set.
        /// </summary>
        private static string LoadTextFile(string path, out bool fIOError, out long readSize) {
            fIOError = false;
            readSize = 0;
            try {
                // Shares read, write and delete so that files held open by other processes can
                // still be previewed.
                using(var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Delete | FileShare.Read | FileShare.Write)) {
                    var fileLen = fs.Length;
                    var buffer = new byte[fileLen < TextReadSize ? fileLen : TextReadSize];
                    fs.Read(buffer, 0, buffer.Length);
                    var text = BufferToString(buffer, out readSize);
                    // Add ellipsis mark if it doesn't read entire file
                    if(fileLen > MaxTextReadSize) {
                        // Marks that the text was cut off, because the file is longer than the
                        // part decoded.
                        text += "...";
                    }
                    return text;
                }
            }
            catch(IOException) {
                fIOError = true;
                return "   " + StringResources.Dialogs.Error[9];
            }
            catch(UnauthorizedAccessException) {
                fIOError = true;
                return "   " + StringResources.Dialogs.Error[10];
            }
        }

        /// <summary>
        /// Returns null when the path is not a readable shell stream. An empty entry gives an empty
        /// string with Length 0.
        /// </summary>
        private static string LoadTextFileFromStream(PreviewInfoBucket infoBucket) {
            byte[] bufferText;
            MemoryStream ms;
            long streamLength;
            if(CreateStreamOrBuffer(infoBucket.Path, false, out bufferText, out ms, out streamLength)) {
                infoBucket.Length = streamLength;
                return BufferToString(bufferText, out infoBucket.ReadSize);
            }
            return null;
        }

        /// <summary>
        /// Binds the shell item for path to a COM IStream. For images it copies the whole stream
        /// into ms, provided it is under MAX_FILESIZE. For text it reads one block of up to
        /// TextReadSize bytes into bufferText. Returns false when the item is not a stream, binding
        /// fails, or an image is too large.
        /// </summary>
        private static bool CreateStreamOrBuffer(string path, bool fImage, out byte[] bufferText, out MemoryStream ms, out long streamLength) {
            bufferText = null;
            ms = null;
            streamLength = 0;
            using(var si = new ShellItem(path)) {
                if(si.Available && si.IsStream) {
                    IShellFolder psf = null;
                    object pStrm = null;

                    try {
                        IntPtr pidlLast;
                        if(ShellMethods.TryBindToParent((IntPtr)si, out psf, out pidlLast)
                            && psf.BindToObject(pidlLast, IntPtr.Zero, COMGUIDS.IID_IStream, out pStrm) == (int)W32.S_OK) {
                            var stream = pStrm as System.Runtime.InteropServices.ComTypes.IStream;
                            if(stream != null) {
                                System.Runtime.InteropServices.ComTypes.STATSTG pStatstg;
                                // cbSize is the full stream length, reported to callers through
                                // streamLength.
                                stream.Stat(out pStatstg, (int)System.Runtime.InteropServices.ComTypes.STATFLAG.STATFLAG_NONAME);
                                streamLength = pStatstg.cbSize;

                                // IStream.Read reports the bytes read through this unmanaged int.
                                IntPtr pcbRead = Marshal.AllocCoTaskMem(4);
                                try {
                                    if(fImage) {
                                        if(pStatstg.cbSize < MAX_FILESIZE) {
                                            var buffer = new byte[MIN_TEXTREADSIZE_DETECTENCODING];
                                            ms = new MemoryStream((int)pStatstg.cbSize);
                                            if(pStatstg.cbSize > 0) {
                                                do {
                                                    // Reads 4096-byte chunks until a read returns less
                                                    // than a full chunk. A 10,000-byte stream takes
                                                    // reads of 4096, 4096 and 1808.
                                                    stream.Read(buffer, MIN_TEXTREADSIZE_DETECTENCODING, pcbRead);
                                                    var br = Marshal.ReadInt32(pcbRead);
                                                    ms.Write(buffer, 0, br);
                                                }
                                                while(MIN_TEXTREADSIZE_DETECTENCODING <= Marshal.ReadInt32(pcbRead));
                                                ms.Seek(0L, SeekOrigin.Begin);
                                            }
                                            return true;
                                        }
                                    }
                                    else {
                                        if(pStatstg.cbSize > 0) {
                                            var buffer = new byte[pStatstg.cbSize < TextReadSize ? pStatstg.cbSize : TextReadSize];
                                            stream.Read(buffer, buffer.Length, pcbRead);
                                            var br = Marshal.ReadInt32(pcbRead);
                                            // Trims the buffer when the single read returned fewer
                                            // bytes than requested.
                                            if(br < buffer.Length) {
                                                bufferText = new byte[br];
                                                Array.Copy(buffer, bufferText, br);
                                            }
                                            else {
                                                bufferText = buffer;
                                            }
                                        }
                                        else {
                                            bufferText = new byte[0];
                                        }
                                        return true;
                                    }
                                }
                                finally {
                                    Marshal.FreeCoTaskMem(pcbRead);
                                }
                            }
                        }
                    }
                    finally {
                        if(psf != null) Marshal.ReleaseComObject(psf);
                        if(pStrm != null) Marshal.ReleaseComObject(pStrm);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses an encoding in this order: the plugin detector, MLang detection, the system
        /// default, and ASCII as a last fallback. It then decodes at most MaxTextReadSize bytes and
        /// reports how many it used in readSize. Null or empty input gives an empty string and 0.
        /// </summary>
        private static string BufferToString(byte[] buffer, out long readSize) {
            // Must be >= 1 for detecting an encoding
            if(buffer != null && buffer.Length > 0) {
                var encoding = default(Encoding);
                if(PluginManager.IEncodingDetector != null) {
                    try {
                        // The detector takes the buffer by ref and may replace it. Its exceptions
                        // are reported and logged, and the next method is tried.
                        encoding = PluginManager.IEncodingDetector.GetEncoding(ref buffer);
                    }
                    catch(Exception ex) {
                        PluginManager.HandlePluginException(ex, IntPtr.Zero, "Unknown IEncodingDetector", "Getting Enconding object.");
                        DebugUtil.AppendToCriticalExceptionLog(ex, null);
                    }
                }
                if(encoding == null && !TryGetEncoding(buffer, out encoding)) {
                    encoding = Encoding.Default;
                }
                if(encoding == null) {
                    encoding = Encoding.ASCII;
                }
                string returnValue;
                // With MaxTextReadSize 2048 and a 4096-byte buffer, only the first 2048 bytes are
                // decoded, and readSize is 2048.
                if(buffer.Length > MaxTextReadSize) {
                    var arr = new byte[MaxTextReadSize];
                    Array.Copy(buffer, arr, arr.Length);
                    readSize = arr.Length;
                    returnValue = encoding.GetString(arr);
                }
                else {
                    readSize = buffer.Length;
                    returnValue = encoding.GetString(buffer);
                }
                return returnValue;
            }
            else {
                readSize = 0;
                return string.Empty;
            }
        }

        /// <summary>
        /// Runs the IMultiLanguage2 code-page detector over a copy of buffer in COM memory, which
        /// is freed in finally. Fails when detection fails or .NET cannot map the code page.
        /// </summary>
        private static unsafe bool TryGetEncoding(byte[] buffer, out Encoding encoding) {
            object ml = null;
            var ptrLang = IntPtr.Zero;
            var ptrBuffer = IntPtr.Zero;
            try {
                if(buffer != null && MCR.SUCCEEDED(PInvoke.CoCreateInstance(COMGUIDS.CLSID_CMultiLanguage, IntPtr.Zero,
                    CLSCTX.INPROC_SERVER, COMGUIDS.IID_IMultiLanguage2, out ml))) {
                    var inst = ml as IMultiLanguage2;
                    if(inst != null) {
                        ptrLang = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(DetectEncodingInfo)));
                        ptrBuffer = Marshal.AllocCoTaskMem(buffer.Length);
                        Marshal.Copy(buffer, 0, ptrBuffer, buffer.Length);
                        // Room for exactly one detection result.
                        var scores = 1;
                        var size = buffer.Length;
                        if(inst.DetectInputCodepage(0, 0, (byte*)ptrBuffer, ref size, (DetectEncodingInfo*)ptrLang, ref scores) == (int)W32.S_OK) {
                            var info = PInvoke.PtrToStructure<DetectEncodingInfo>(ptrLang);
                            try {
                                encoding = Encoding.GetEncoding(info.nCodePage);
                                return true;
                            }
                            catch {
                            }
                        }
                    }
                }
            }
            finally {
                if(ml != null) Marshal.ReleaseComObject(ml);
                if(ptrLang != IntPtr.Zero) Marshal.FreeCoTaskMem(ptrLang);
                if(ptrBuffer != IntPtr.Zero) Marshal.FreeCoTaskMem(ptrBuffer);
            }
            encoding = null;
            return false;
        }

        /// <summary>
        /// Scans the first 64 KiB for a fixed four-byte marker, then walks the metadata blocks
        /// after it. Returns the first type-6 block whose data decodes as an image, or null when
        /// the marker is missing, the image is not found, or anything throws.
        /// </summary>
        public static Bitmap ExtractFlac(Stream stream) {
            try {
                bool fFlac = false;
                var buffer = new byte[4];
                while(stream.Read(buffer, 0, 1) > 0 && stream.Position < 0x10000) {
                    if(buffer[0] == 0x66) {
                        if(3 != stream.Read(buffer, 1, 3)) break;
                        if(buffer[1] == 0x4c && buffer[2] == 0x61 && buffer[3] == 0x43) {
                            fFlac = true;
                            break;
                        }
                        // Only the first byte matched, so the stream rewinds the three bytes just
                        // read.
                        stream.Seek(-3, SeekOrigin.Current);
                    }
                }

                if(!fFlac) {
                    return null;
                }

                long pos = 0;
                // pos is the length of the block just passed. It is 0 on the first pass, so the
                // first header is read right after the marker.
                while(stream.Position + pos <= stream.Length) {
                    stream.Seek(pos, SeekOrigin.Current);
                    if(4 != stream.Read(buffer, 0, 4)) break;
                    // In each 4-byte header, the top bit of the first byte flags the last block,
                    // its low 7 bits give the type, and the remaining 3 bytes hold the block
                    // length.
                    int type = buffer[0] & 0x7f;
                    bool islast = ((buffer[0] & 0x80) != 0);
                    if(type == 0x06) {
                        // ブロック内容の参照
                        var buffer2 = new byte[4];
                        // Skips one 4-byte field, then two length-prefixed fields, then 16 more
                        // bytes, and reads the length of the image data that follows. All fields
                        // are big-endian.
                        stream.Seek(4, SeekOrigin.Current);
                        stream.Read(buffer2, 0, 4);
                        stream.Seek(ConvertToLittleEndian(buffer2), SeekOrigin.Current);
                        stream.Read(buffer2, 0, 4);
                        stream.Seek(ConvertToLittleEndian(buffer2) + 16, SeekOrigin.Current);
                        stream.Read(buffer2, 0, 4);
                        int jpgsize = ConvertToLittleEndian(buffer2);
                        var jpgdata = new byte[jpgsize];
                        stream.Read(jpgdata, 0, jpgsize);

                        // BMP/JPEG/PNGのデータ本体として認識されるならピクチャブロック成功
                        var memory = new MemoryStream(jpgdata.Length);
                        try {
                            memory.Write(jpgdata, 0, jpgdata.Length);
                            memory.Seek(0, SeekOrigin.Begin);
                            // Clone keeps the bitmap valid after the MemoryStream it was decoded
                            // from is disposed in finally.
                            return (Bitmap)Image.FromStream(memory, false, false).Clone();
                        }
                        finally {
                            if(memory != null) ((IDisposable)memory).Dispose();
                        }
                    }

                    if(islast) break;
                    // Clears the flag/type byte so that only the three length bytes count. For
                    // example, 0x84 00 01 00 gives pos = 256.
                    buffer[0] = 0;
                    pos = ConvertToLittleEndian(buffer);
                }
            }
            catch {
            }
            return null;
        }

        /// <summary>
        /// Reverses the four bytes before BitConverter reads them, so on a little-endian machine 00
        /// 00 01 00 reads as 256.
        /// </summary>
        private static int ConvertToLittleEndian(byte[] buffer) {
            return BitConverter.ToInt32(new byte[] { buffer[3], buffer[2], buffer[1], buffer[0] }, 0);
        }
        #endregion

        /// <summary>
        /// Checks the types in the same order as TryCreateThumbnail: media first, then image, then
        /// text. It ignores the global stop setting.
        /// </summary>
        public static bool ExtIsSupportedAndEnabled(string ext) {
            if(ExtIsPlayable(ext)) {
                return !Config.Bool(Scts.PreviewStopMedia);
            }
            if(ExtIsImage(ext)) {
                return !Config.Bool(Scts.PreviewStopPicture);
            }
            if(ExtIsText(ext)) {
                return !Config.Bool(Scts.PreviewStopText);
            }
            return false;
        }

        /// <summary>
        /// Only GDI+ image, text and FLAC extensions qualify. The path counts as inside an archive
        /// when the archive file before the first ".zip\" (or else ".lzh\") exists, and that file's
        /// write time is returned.
        /// </summary>
        public static bool PathIsInCompressedFolder(string path, string ext, out DateTime dtLastWriteTime) {
            dtLastWriteTime = DateTime.MinValue;
            if(ExtIsDefaultImage(ext) || ExtIsText(ext) || ExtIsFlac(ext)) {
                int iArchivePathLen = path.IndexOf(".zip\\", StringComparison.OrdinalIgnoreCase);
                if(iArchivePathLen == -1) {
                    iArchivePathLen = path.IndexOf(".lzh\\", StringComparison.OrdinalIgnoreCase);
                }
                if(iArchivePathLen != -1) {
                    try {
                        // The +4 keeps the extension. In C:\a\b.zip\c.txt the match is at 6, so
                        // the archive path is C:\a\b.zip.
                        var zipFilePath = path.Substring(0, iArchivePathLen + 4);
                        var fi = new FileInfo(zipFilePath);
                        if(fi.Exists) {
                            dtLastWriteTime = fi.LastWriteTime;
                            return true;
                        }
                    }
                    catch {
                    }
                }
            }
            return false;
        }

        private static bool ExtIsImage(string ext) {
            // These lookups lower-case the extension first, so the Config lists are expected in
            // lower case.
            return !string.IsNullOrEmpty(ext) && Config.PreviewImageExtensions.Contains(ext.ToLower());
        }
        private static bool ExtIsPlayable(string ext) {
            return ext.Length > 0 && Config.PreviewMovieExtensions.Contains(ext.ToLower());
        }
        private static bool ExtIsText(string ext) {
            return !string.IsNullOrEmpty(ext) && Config.PreviewTextExtensions.Contains(ext.ToLower());
        }
        private static bool ExtIsFlac(string ext) {
            // Compared exactly, with no lower-casing.
            return ext == ".flac" || ext == ".fla";
        }
        private static bool ExtIsDefaultImage(string ext) {
            return Graphic.GetImagesSupportedByGDIPlus().Contains(ext.ToLower());
        }

        private static bool ExtCanHaveExif(string ext) {
            return exifImages.Contains(ext.ToLower());
        }
        #endregion

        #region Static Events
        /// <summary>
        /// Ends the waiting window started by the last Hide.
        /// </summary>
        private static void timerThumbnailMode_Tick(object sender, EventArgs e) {
            timerThumbnailMode.Enabled = false;
            fThumbnailPending = false;
        }
        #endregion

        #region Static properties

        public static bool IsVisible {
            get {
                // True while either the tip or the full-screen player is visible.
                return (hwndThumbnail != IntPtr.Zero && PInvoke.IsWindowVisible(hwndThumbnail) || IsFullscreenVisible);
            }
        }

        private static bool IsFullscreenVisible {
            get {
                return (hwndFullscreen != IntPtr.Zero && PInvoke.IsWindowVisible(hwndFullscreen));
            }
        }

        /// <summary>
        /// True while a Show, Hide or HideAll command runs for a tip tied to hwndSource.
        /// </summary>
        public static bool IsBusyFor(IntPtr hwndSource) {
            return (hwndCurrentSourceWindow == hwndSource && fBusy);
        }

        public static IntPtr CurrentSourceWindow {
            get { return hwndCurrentSourceWindow; }
        }

        public static IntPtr WindowToBeFocused {
            get { return hwndSourceFocusingWindow; }
        }

        public static IntPtr TopLevelOwnerWindow {
            get { return hwndTopLevelOwnerWindow; }
        }

        /// <summary>
        /// True only when the visible preview belongs to hwndSource. The visible window may be the
        /// full-screen player.
        /// </summary>
        public static bool IsVisibleFor(IntPtr hwndSource) {
            return (hwndCurrentSourceWindow == hwndSource) && IsVisible;
        }

        /// <summary>
        /// The user's preview setting.
        /// </summary>
        public static bool IsEnabled {
            get { return Config.Bool(Scts.Preview); }
        }

        /// <summary>
        /// Waiting while a tip hidden a moment ago keeps the next one showing at once.
        /// </summary>
        public static PreviewWaitingMode CurrentPreviewMode {
            get { return fThumbnailPending ? PreviewWaitingMode.Waiting : PreviewWaitingMode.None; }
        }

        /// <summary>
        /// The scaling of the monitor the tip is on (the system's before it is first shown).
        /// </summary>
        public static float WindowScaling {
            get { return instance != null && instance.IsHandleCreated ? DpiManager.GetScalingForWindow(instance.Handle) : DpiManager.SystemScaling; }
        }

        /// <summary>
        /// True when the current tip for hwndSource was opened by a key.
        /// </summary>
        public static bool IsByKey(IntPtr hwndSource) {
            return (hwndCurrentSourceWindow == hwndSource) && fCurrentSourceByKey;
        }
        #endregion

        public static void ClearChache() {
            BackgroundThreadInvoker.InvokePreview(PreviewAction.ClearCache, null);
        }
        public static long GetCurrentCacheSize() {
            return imageCacheStore.GetTotalSize();
        }
        public static int GetCurrentCacheCount() {
            return imageCacheStore.Count;
        }

        #region Dispose
        /// <summary>
        /// The text font made for the text panel is detached from the panel before it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(fntText != null) {
                textPanel.Font = null;
                fntText.Dispose();
                fntText = null;
            }

            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Nested ImageData class
        /// <summary>
        /// One decoded image plus the data the cache needs. DataSize is what ImageCacheStore counts
        /// against its limit. Dispose releases the bitmap and any kept stream exactly once, and the
        /// cache calls it on eviction.
        /// </summary>
        internal sealed class ImageData : IDisposable {
            public Bitmap Bitmap;
            private MemoryStream ms;
            public long FileSize;
            public long DataSize;
            public string Path;
            public DateTime ModifiedDate;
            public Size NaturalSize;
            public string TooltipText;
            public bool Thumbnail;
            public bool Compressed;
            public bool FullSize;
            public bool Enormous { get; set; }

            private bool disposed;

            private const int BYTESPERPIXEL = 3;
            public ImageData(Bitmap bmp, MemoryStream memoryStream, long fileSize, string path, Size naturalSize,
                Size actualSize, bool fFullSize, ExifOrientaion orientation = ExifOrientaion.Horizontal) {
                this.Bitmap = bmp;
                this.ms = memoryStream;
                this.Path = path;
                this.NaturalSize = naturalSize;
                this.FullSize = fFullSize;
                this.FileSize = fileSize;
                this.Orientation = orientation;
                // Estimates 3 bytes per pixel plus the kept stream. A scaled 800×600 image with no
                // stream counts 1,440,000 bytes. A full-size entry counts its natural area.
                this.DataSize = (memoryStream != null ? memoryStream.Length : 0) +
                            (fFullSize ? naturalSize.Width * naturalSize.Height : actualSize.Width * actualSize.Height) * BYTESPERPIXEL;
            }

            public ExifOrientaion Orientation;

            public void Dispose() {
                if(!disposed) {
                    try {
                        if(Bitmap != null) {
                            Bitmap.Dispose();
                            Bitmap = null;
                        }
                        if(ms != null) {
                            ms.Dispose();
                            ms = null;
                        }
                    }
                    catch(Exception) {
                    }
                    finally {
                        disposed = true;
                    }
                }
            }
        }
        #endregion
        #region Nested ImageCacheStore class
        /// <summary>
        /// Keeps the cached images in insertion order, oldest first. Every insert, remove, replace
        /// and clear takes syncObject, and removed items are disposed.
        /// </summary>
        private sealed class ImageCacheStore : Collection<ImageData> {
            private object syncObject;

            public ImageCacheStore() {
                syncObject = new object();
            }

            protected override void InsertItem(int index, ImageData item) {
                lock(this.syncObject) {
                    long total = GetTotalSize() + item.DataSize;
                    // PreviewCacheSize is in MiB: a setting of 64 allows 67,108,864 bytes.
                    long totalThreshold = Config.PreviewCacheSize * DEFAULT_TEXTREADSIZE * DEFAULT_TEXTREADSIZE;
                    // Evicts the oldest items until the new one fits. If the new item alone
                    // exceeds the limit, everything else is evicted and it is still inserted. The
                    // decrement keeps an append at the end of the shortened list.
                    while(Count > 0 && total > totalThreshold) {
                        total -= this[0].DataSize;
                        this[0].Dispose();
                        base.RemoveItem(0);
                        index--;
                    }
                    base.InsertItem(index, item);
                }
            }

            /// <summary>
            /// Disposes the item before removing it, so Remove(oldData) in CreateImageCache frees
            /// its bitmap.
            /// </summary>
            protected override void RemoveItem(int index) {
                lock(this.syncObject) {
                    this[index].Dispose();
                    base.RemoveItem(index);
                }
            }

            protected override void SetItem(int index, ImageData item) {
                lock(this.syncObject) {
                    base.SetItem(index, item);
                }
            }

            protected override void ClearItems() {
                lock(this.syncObject) {
                    foreach(var item in this) {
                        item.Dispose();
                    }
                    base.ClearItems();
                }
            }

            public object SyncObject {
                get {
                    return this.syncObject;
                }
            }

            /// <summary>
            /// Sums DataSize without taking the lock itself. InsertItem calls it while already
            /// holding the lock.
            /// </summary>
            public long GetTotalSize() {
                long size = 0;
                foreach(var item in this) {
                    size += item.DataSize;
                }

                return size;
            }
        }
        #endregion
        #region Nested FileInfoLabel class
        /// <summary>
        /// A self-painted label used in two ways. In text mode it shows scrollable file text and a
        /// position bar. Otherwise it shows the image info line, with an optional sub-text and an
        /// orientation badge.
        /// </summary>
        private sealed class FileInfoLabel : Control {
            private const int PADDING_X = 6;
            private const int PADDING_Y = 3;
            private TextFormatFlags formatFlags;
            private Font fnt;
            private bool fDisabled = false;
            private bool fError = false;
            private bool fFontAssigned = false;
            private bool fText;

            private Bitmap bmpRotate90;
            private Bitmap bmpRotate270;
            private Bitmap bmpRotate180;

            public FileInfoLabel(bool fText) {
                this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor |
                    ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                this.SetStyle(ControlStyles.Selectable, false);
                ForeColor = SystemColors.InfoText;
                BackColor = Color.Transparent;
                TabStop = false;
                Margin = Padding.Empty;

                this.fText = fText;
                formatFlags = TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl |
                                TextFormatFlags.WordBreak | TextFormatFlags.NoPadding;

                if(QEnvironment.RightToLeft) {
                    formatFlags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }
                // The text-mode label keeps the inherited font and loads no rotation icons.
                if(fText) {
                    return;
                }
                Font = fnt = SystemFonts.SmallCaptionFont;
                bmpRotate90 = Resources_Image.rotate90;
                bmpRotate270 = Resources_Image.rotate270;
                bmpRotate180 = Resources_Image.rotate180;
            }

            /// <summary>
            /// Returns 0 for empty text. Otherwise it measures within the width minus 12 and adds
            /// 6.
            /// </summary>
            public int MeasureHeight(int width) {
                if(string.IsNullOrEmpty(Text)) {
                    return 0;
                }
                return MeasureSizeInternal(Text, new Size(width - PADDING_X * 2, int.MaxValue), formatFlags).Height + PADDING_X;
            }

            public int MeasureWidth(string text, int maxWidth) {
                return Math.Min(maxWidth, MeasureSizeInternal(text, new Size(maxWidth, int.MaxValue), formatFlags).Width);
            }

            /// <summary>
            /// The themed measurement is used unless a custom font is assigned, and falls back to
            /// TextRenderer if it throws. Both paths add 24 pixels of width.
            /// </summary>
            private Size MeasureSizeInternal(string text, Size proposedSize, TextFormatFlags textFormatFlags) {
                if(string.IsNullOrEmpty(text)) {
                    return Size.Empty;
                }
                if(!fFontAssigned && VisualStyleRenderer.IsSupported) {
                    try {
                        using(var g = CreateGraphics()) {
                            var vsr = new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal);
                            Rectangle rt = vsr.GetTextExtent(g, new Rectangle(Point.Empty, proposedSize), text, textFormatFlags);
                            return new Size(rt.Width + PADDING_X * 4, rt.Height);
                        }
                    }
                    catch(Exception) {

                    }
                }
                var ret = TextRenderer.MeasureText(text, Font, proposedSize, textFormatFlags);
                ret.Width += PADDING_X * 4;
                return ret;
            }

            /// <summary>
            /// Single-line height of a fixed sample string. TextPanel scrolls by three of these
            /// lines.
            /// </summary>
            public int GetLineHeight() {
                var flags = TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding;
                return MeasureSizeInternal("fyjkapl.", new Size(512, int.MaxValue), flags).Height;
            }

            #region Drawing
            protected override void OnPaint(PaintEventArgs e) {
                using(var brush = new SolidBrush(BackColor)) {
                    e.Graphics.FillRectangle(brush, e.ClipRectangle);
                }

                // The bar is drawn only for text that does not fit, and only when no error is
                // shown and the percentages are finite. A zero file length makes them NaN or
                // infinite.
                if(fText && DisplayedPercentage < 1 && !fError && !fDisabled && !double.IsNaN(ScrollPercentage) && !double.IsInfinity(ScrollPercentage)) {
                    int x = Width - (PADDING_Y + 1);
                    int h = Height - PADDING_X;
                    // With a drawable height of 100, DisplayedPercentage 0.25, ScrollPercentage
                    // 0.1 and ReadPercentage 0.5, the read track is 50 pixels long and the thumb
                    // is 25 pixels long, starting 10 pixels down.
                    int contentLen = Math.Max(2, (int)(h * DisplayedPercentage));
                    int haveReadPos = (int)(h * ScrollPercentage);
                    int haveReadLen = (int)(h * ReadPercentage);
                    using(var penTop = new Pen(Color.Gray, 3)) {
                        using(var penBottom = new Pen(Color.Silver, 3)) {
                            e.Graphics.DrawLine(penBottom, new Point(x, PADDING_Y), new Point(x, PADDING_Y + haveReadLen - 1));
                            e.Graphics.DrawLine(penTop, new Point(x, PADDING_Y + haveReadPos), new Point(x, PADDING_Y + haveReadPos + contentLen));
                        }
                    }
                }

                // Position is zero or negative in text mode. Subtracting it lengthens the
                // rectangle so that text scrolled upward still reaches the bottom.
                var rt = new Rectangle(PADDING_X, PADDING_Y + Position, Width - PADDING_X * 2,
                    fError || fDisabled || !fText ? Height - PADDING_X : -Position + Height - PADDING_Y);

                // Themed drawing applies only when neither font nor colour is overridden. Errors
                // are drawn in red and disabled text in grey, using the default font.
                if(!fFontAssigned && !ForeColorAssigned && VisualStyleRenderer.IsSupported) {
                    try {
                        if(fError || fDisabled) {
                            using(var fontDefault = Graphic.CreateDefaultFont()) {
                                TextRenderer.DrawText(e.Graphics, Text, fontDefault == null ? Font : fontDefault, rt,
                                    (fError ? Color.Red : SystemColors.GrayText), formatFlags);
                            }
                        }
                        else {
                            var vsr = new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal);
                            vsr.DrawText(e.Graphics, rt, Text, false, formatFlags);
                            if(!string.IsNullOrEmpty(SubText)) {
                                // The sub-text goes bottom-right on one line. Under right-to-left
                                // the Right flag is removed.
                                var sz = formatFlags | TextFormatFlags.Right | TextFormatFlags.Bottom | TextFormatFlags.SingleLine;
                                if(QEnvironment.RightToLeft) sz &= ~TextFormatFlags.Right;

                                vsr.DrawText(e.Graphics, rt, SubText, true, sz);
                            }
                        }
                    }
                    catch(Exception) {
                    }
                }
                else {
                    TextRenderer.DrawText(e.Graphics, Text, Font, rt, (fError ? Color.Red : fDisabled ? SystemColors.GrayText : ForeColor), formatFlags);
                }

                // A 24×24 badge in the top-right corner shows the EXIF rotation applied.
                if(!fText && Orientation != ExifOrientaion.Horizontal) {
                    e.Graphics.DrawImage(Orientation == ExifOrientaion.Rotate90 ? bmpRotate90 :
                        Orientation == ExifOrientaion.Rotate180 ? bmpRotate180 : bmpRotate270, Width - 24, 0, 24, 24);
                }
            }
            #endregion

            protected override void Dispose(bool disposing) {
                if(fnt != null) {
                    Font = null;
                    fnt.Dispose();
                    fnt = null;
                }

                if(bmpRotate90 != null) {
                    bmpRotate90.Dispose();
                    bmpRotate90 = null;
                }
                if(bmpRotate270 != null) {
                    bmpRotate270.Dispose();
                    bmpRotate270 = null;
                }
                if(bmpRotate180 != null) {
                    bmpRotate180.Dispose();
                    bmpRotate180 = null;
                }
                base.Dispose(disposing);
            }

            public bool Disabled {
                get { return fDisabled; }
                set { this.fDisabled = value; }
            }

            public bool Error {
                get { return fError; }
                set { this.fError = value; }
            }

            public bool FontAssigned {
                get { return fFontAssigned; }
                set { this.fFontAssigned = value; }
            }

            public bool ForeColorAssigned {
                get; set;
            }

            /// <summary>
            /// Setting new text resets the scroll position and all the percentages, so the old
            /// scroll state never carries over.
            /// </summary>
            public override string Text {
                get { return base.Text; }
                set {
                    Position = 0;
                    LoadedTextHeight = 0;
                    ScrollPercentage = 0;
                    DisplayedPercentage = 1.0;
                    ReadPercentage = 1.0;
                    base.Text = value;
                }
            }

            public string SubText {
                get;
                set;
            }

            /// <summary>
            /// Vertical text offset in pixels: 0 at the top, and more negative as the text scrolls
            /// down.
            /// </summary>
            public int Position {
                get;
                set;
            }

            public ExifOrientaion Orientation {
                get;
                set;
            }

            public double DisplayedPercentage {
                get;
                set;
            }

            public double ScrollPercentage {
                get;
                set;
            }

            public double ReadPercentage {
                get;
                set;
            }

            public int LoadedTextHeight {
                get;
                set;
            }

        }
        #endregion

        #region Nested TextPanel class
        /// <summary>
        /// Shows the text in a docked FileInfoLabel, sized from the measured text and the
        /// configured limits. The forward and back skip keys scroll it by three lines at a time.
        /// </summary>
        private sealed class TextPanel : Panel, IPreviewContent {
            private const int MIN_WIDTH = 64;
            private FileInfoLabel lblText = new FileInfoLabel(true);
            private PreviewInfoBucket infoBucket;
            /// <summary>
            /// Replaced by SetScrollHeight on each Start.
            /// </summary>
            private int scrollHeight = 32;


            public TextPanel(IThumbnailHost host) {
                InitializeComponent();
            }

            private void InitializeComponent() {
                lblText.Dock = DockStyle.Fill;

                this.SuspendLayout();
                BackColor = Color.Transparent;
                Controls.Add(lblText);
                Size = new Size(256, 128);
                this.ResumeLayout(false);
            }

            public bool Error {
                get { return lblText.Error; }
                set { lblText.Error = value; }
            }
            public bool Disabled {
                get { return lblText.Disabled; }
                set { lblText.Disabled = value; }
            }
            public bool FontAssigned {
                get { return lblText.FontAssigned; }
                set { lblText.FontAssigned = value; }
            }

            public bool ForeColorAssigned {
                get { return lblText.ForeColorAssigned; }
                set { lblText.ForeColorAssigned = value; }
            }

            public Color TextForeColor {
                get { return lblText.ForeColor; }
                set { lblText.ForeColor = value; }
            }

            /// <summary>
            /// Going forward moves Position down by one step, clamped at Height - LoadedTextHeight.
            /// Going back moves it up, clamped at 0. With Height 200, LoadedTextHeight 500 and a
            /// step of 45, forward goes 0, -45, … and stops at -300. The bar is redrawn only when
            /// Position changed.
            /// </summary>
            public void ScrollText(bool fForward) {
                if(!Error && !Disabled) {
                    if(fForward) {  // 下
                        var prevPos = lblText.Position;
                        if(lblText.Position - scrollHeight > lblText.Height - lblText.LoadedTextHeight) {
                            lblText.Position -= scrollHeight;
                        }
                        else {
                            lblText.Position = lblText.Height - lblText.LoadedTextHeight;
                        }
                        if(prevPos != lblText.Position) {
                            lblText.ScrollPercentage = makeScollPercentage();
                            lblText.Invalidate();
                        }
                    }
                    else {  // 上
                        var prevPos = lblText.Position;
                        if(lblText.Position + scrollHeight < 0) {
                            lblText.Position += scrollHeight;
                        }
                        else {
                            lblText.Position = 0;
                        }
                        if(prevPos != lblText.Position) {
                            lblText.ScrollPercentage = makeScollPercentage();
                            lblText.Invalidate();
                        }
                    }
                }
            }

            /// <summary>
            /// A width or height setting of 0 means no limit, and error or disabled text ignores
            /// the width limit. The width is then capped at 1920 and fitted to the text. The height
            /// is the smaller of the limit and the full measured height.
            /// </summary>
            private Size CompoundBounds() {
                lblText.Text = infoBucket.Text;

                // テキストプレビュー サイズ制限
                int width = Config.TextPreviewMaxWidth;
                int height = Config.TextPreviewMaxHeight;

                if(width == 0 || Disabled || Error) width = int.MaxValue;
                if(height == 0) height = int.MaxValue;

                width = lblText.MeasureWidth(infoBucket.Text, Math.Min(width, 1920));
                var actualHeight = lblText.MeasureHeight(width);
                height = Math.Min(height, actualHeight);

                lblText.LoadedTextHeight = actualHeight;
                // The fraction of the file that was read, for example 2048 / 10000 = 0.2048. It is
                // infinite or NaN for a zero length.
                lblText.ReadPercentage = (double)infoBucket.ReadSize / infoBucket.Length;

                return new Size(width, height);
            }

            private void SetScrollHeight() {
                scrollHeight = lblText.GetLineHeight() * 3;
                // The visible share of the loaded text, scaled by the share of the file that was
                // read.
                lblText.DisplayedPercentage = ((double)lblText.Height / lblText.LoadedTextHeight) * infoBucket.ReadSize / infoBucket.Length;
            }

            /// <summary>
            /// With Length 10000, ReadSize 2048, LoadedTextHeight 1000 and Position -200, the
            /// result is 0.2 × 0.2048 = 0.04096.
            /// </summary>
            private double makeScollPercentage() {
                return (double)Math.Abs(lblText.Position) * infoBucket.ReadSize / lblText.LoadedTextHeight / infoBucket.Length;
            }

            /// <summary>
            /// Stores the bucket, computes the text-fitted size, lets PreviewHelper.AdjustBounds
            /// turn it into window bounds, and then sets up scrolling for the new height.
            /// </summary>
            public Rectangle Start(PreviewInfoBucket infoBucket) {
                this.infoBucket = infoBucket;
                BringToFront();
                Rectangle rct = PreviewHelper.AdjustBounds(this, infoBucket, CompoundBounds());
                Size = rct.Size;
                SetScrollHeight();
                return rct;
            }
            public void Stop() {

            }

            public Size RecalculateBounds(Size size) {
                return size;
            }
            #region Unused Methods
            public void Widen(int delta, bool fRepeat) {
            }

            public void FullSize() {
            }

            public bool FullSized {
                get { return false; }
            }
            public bool CanFullScreen {
                get { return false; }
            }

            #endregion
        }
        #endregion

        #region Nested PicturePanel class
        /// <summary>
        /// Shows the image in a zoom-mode picture box with an info label docked beneath it. It
        /// works out window sizes from the image's aspect ratio, and supports step resizing and a
        /// full-size toggle through the host.
        /// </summary>
        private sealed class PicturePanel : Panel, IPreviewContent {
            /// <summary>
            /// 128 pixels scaled for the current DPI. Widen refuses to shrink the panel, or the
            /// displayed image width, to this size or below.
            /// </summary>
            private static readonly int MIN_WINDOW_WIDTH = Graphic.ScaleX(0x80);
            private sealed class PictureBoxEx : PictureBox {
                /// <summary>
                /// Painting a damaged image, or one whose stream is gone, can throw. In that case
                /// the control is filled and an error message is drawn instead.
                /// </summary>
                protected override void OnPaint(PaintEventArgs pe) {
                    try {
                        base.OnPaint(pe);
                    }
                    catch {
                        // Something wrong.....
                        // tried to draw an corrupt image. and more source stream is disposed.
                        pe.Graphics.FillRectangle(SystemBrushes.Control, pe.ClipRectangle);
                        using(var fontError = SystemFonts.IconTitleFont) {
                            pe.Graphics.DrawString("Drawing Error", fontError, Brushes.Red, 16, 16);
                        }
                    }
                }
            }

            /// <summary>
            /// The 8-pixel margin around the content. Padding and the size calculations each use
            /// half on each side.
            /// </summary>
            private const int nMargin = 0x8;
            private PictureBoxEx pictureBoxEx;
            private FileInfoLabel lblInfo;
            private ImageData imageData;
            private bool fNowRecalculating;
            private IThumbnailHost host;
            private PreviewInfoBucket infoBucket;

            public PicturePanel(IThumbnailHost host) {
                this.DoubleBuffered = true;
                this.host = host;
                InitializeComponents();
            }

            private void InitializeComponents() {
                pictureBoxEx = new PictureBoxEx();
                lblInfo = new FileInfoLabel(false);

                ((System.ComponentModel.ISupportInitialize)pictureBoxEx).BeginInit();
                SuspendLayout();

                pictureBoxEx.Dock = DockStyle.Fill;
                pictureBoxEx.BackColor = Color.Transparent;
                pictureBoxEx.Size = new Size(256, 128);
                pictureBoxEx.SizeMode = PictureBoxSizeMode.Zoom;
                pictureBoxEx.TabStop = false;
                pictureBoxEx.MouseMove += controls_MouseMove;

                lblInfo.Dock = DockStyle.Bottom;
                lblInfo.Location = new Point(nMargin / 2, nMargin / 2);
                lblInfo.MouseMove += controls_MouseMove;

                BackColor = Color.Transparent;
                Controls.Add(pictureBoxEx);
                Controls.Add(lblInfo);
                Padding = new Padding(nMargin / 2);
                Size = new Size(256, 128);

                ((System.ComponentModel.ISupportInitialize)pictureBoxEx).EndInit();
                ResumeLayout(false);
            }

            private void controls_MouseMove(object sender, MouseEventArgs e) {
                OnMouseMove(e);
            }

            /// <summary>
            /// Natural width over height. It throws or misbehaves when imageData is null or has a
            /// zero height.
            /// </summary>
            private double Ratio {
                get { return (double)imageData.NaturalSize.Width / imageData.NaturalSize.Height; }
            }

            /// <summary>
            /// Setting the data also updates the displayed bitmap and the orientation badge. Null
            /// clears both.
            /// </summary>
            public ImageData ImageData {
                get { return imageData; }
                set {
                    imageData = value;
                    if(imageData != null) {
                        pictureBoxEx.Image = imageData.Bitmap;
                        lblInfo.Orientation = imageData.Orientation;
                    }
                    else {
                        pictureBoxEx.Image = null;
                        lblInfo.Orientation = ExifOrientaion.Horizontal;
                    }
                }
            }

            public string InfoText {
                get { return lblInfo.Text; }
                set { lblInfo.Text = value; }
            }
            #region Show/Hide
            /// <summary>
            /// Each start leaves full size off. The label height is measured for the final width,
            /// minus the margin.
            /// </summary>
            public Rectangle Start(PreviewInfoBucket infoBucket) {
                this.infoBucket = infoBucket;
                FullSized = false;

                Rectangle rct = PreviewHelper.AdjustBounds(this, infoBucket, CompoundBounds(imageData.NaturalSize, 0));
                lblInfo.Height = lblInfo.MeasureHeight(rct.Width - nMargin);
                Size = rct.Size;
                BringToFront();

                return rct;
            }

            public void Stop() {

            }
            #region Utility
            /// <summary>
            /// Returns the panel size for an image. With always-max-sized on, the image fills the
            /// maximum box at its aspect ratio. Otherwise it uses the given size, or scales it to
            /// the maximum. A delta adds 8 pixels of width per step. The width may grow so the info
            /// line fits, and the margin and label height are then added.
            /// </summary>
            private Size CompoundBounds(Size sizeImage, int delta) {
                Size newsize;
                if(delta == 0 && !fNowRecalculating && !FullSized && Config.Bool(Scts.PreviewAlwaysMaxSized)) {
                    newsize = new Size(Config.PreviewMaxWidth, Config.PreviewMaxHeight);
                    var ratio = (double)newsize.Width / newsize.Height;
                    // For a 640×480 box (1.333) and a square image (ratio 1.0), the image is
                    // height-bound and becomes 480×480.
                    if(ratio > Ratio) {
                        newsize = new Size((int)(newsize.Height * Ratio), newsize.Height);
                    }
                    else {
                        newsize = new Size(newsize.Width, (int)(newsize.Width / Ratio));
                    }
                }
                else {
                    newsize = FullSized || fNowRecalculating || delta != 0 || Config.Bool(Scts.PreviewFullSizeMode) ?
                        sizeImage : PreviewHelper.Resize(sizeImage, new Size(Config.PreviewMaxWidth, Config.PreviewMaxHeight));
                    if(delta != 0) {
                        // The height follows the new width through the aspect ratio. A
                        // 400-pixel-wide 2:1 image with delta 4 becomes 432×216.
                        newsize = new Size(newsize.Width + delta * 8, (int)((newsize.Width + delta * 8) / Ratio));
                    }
                }

                if(string.IsNullOrEmpty(InfoText)) {
                    return new Size(newsize.Width + nMargin, newsize.Height + nMargin);
                }
                // Braces in the info text are doubled so that string.Format treats them literally.
                // The pixel size is appended after a tab.
                var sInfo = string.Format(InfoText.Replace("{", "{{").Replace("}", "}}") + "\t ( {0} )", PreviewHelper.SizeToString(newsize));

                // LabelがEllipsisを表示せずに済む幅
                var measureWidth = lblInfo.MeasureWidth(sInfo, 1920);
                lblInfo.SubText = PreviewHelper.SizeToString(newsize);
                // Widens the image to the measured line width, at most 350 scaled pixels, so the
                // info line is not cut short.
                if(newsize.Width < measureWidth) {
                    newsize.Width = Math.Min(measureWidth, Graphic.ScaleX(0x15e));
                }
                return new Size(newsize.Width + nMargin, newsize.Height + lblInfo.MeasureHeight(newsize.Width) + nMargin);
            }

            /// <summary>
            /// Shrinks the width by one pixel and recomputes the height from the ratio.
            /// </summary>
            private static Size DeflateWithAspectRatio(Size size, double ratio) {
                return new Size(size.Width - 1, (int)((size.Width - 1) / ratio));
            }

            /// <summary>
            /// Starts from the parent's width minus the margin and shrinks one pixel at a time
            /// until the compound size, label included, fits inside the parent size.
            /// fNowRecalculating makes CompoundBounds use the size as given.
            /// </summary>
            public Size RecalculateBounds(Size parentClientSize) {
                fNowRecalculating = true;
                var sSmall = new Size(parentClientSize.Width - nMargin, (int)((parentClientSize.Width - nMargin) / Ratio));
                var sActual = new Size(parentClientSize.Width, parentClientSize.Height);
                while(!QExtensionMethods.Contains(sActual, CompoundBounds(sSmall, 0))) {
                    sSmall = DeflateWithAspectRatio(sSmall, Ratio);
                }
                var sRet = CompoundBounds(sSmall, 0);
                fNowRecalculating = false;
                return sRet;
            }

            // Widen/Narrow
            public void Widen(int delta, bool fRepeat) {
                // Both the new width and, when narrowing, the displayed image width must stay
                // above the minimum. The step starts from the image's displayed size, not from its
                // natural size.
                if(Width + delta * 8 > MIN_WINDOW_WIDTH) {
                    if(delta > 0 || pictureBoxEx.Height * Ratio > MIN_WINDOW_WIDTH) {
                        var bnd = PreviewHelper.AdjustBounds(this, infoBucket, CompoundBounds(GetCurrentImageDisplaySize(pictureBoxEx.Size), delta));
                        if(host.ResizableTo(bnd.Size)) {
                            Size = bnd.Size;
                            Refresh();
                            host.ShowMe(bnd, this);
                        }
                    }
                }
            }

            // Set FullSize mode
            public void FullSize() {
                // Turning full size on sizes the panel to the natural image. Turning it off goes
                // back to the bounds kept in infoBucket.RestoreBounds.
                FullSized = !FullSized;
                if(FullSized) {
                    var bnd = PreviewHelper.AdjustBounds(this, infoBucket, CompoundBounds(ImageData.NaturalSize, 0));
                    Size = bnd.Size;
                    host.ShowMe(bnd, this);
                }
                else {
                    PreviewHelper.AdjustBounds(this, infoBucket, CompoundBounds(ImageData.NaturalSize, 0));
                    Size = infoBucket.RestoreBounds.Size;
                    host.ShowMe(infoBucket.RestoreBounds, this);
                }
            }

            public bool FullSized {
                get; private set;
            }

            public bool CanFullScreen {
                get { return true; }
            }

            /// <summary>
            /// In zoom mode a 400×300 box showing a 2:1 image displays it at 400×200. A box that is
            /// wider than the image is height-bound instead.
            /// </summary>
            private Size GetCurrentImageDisplaySize(Size contentSize) {
                var csRatio = (double)contentSize.Width / contentSize.Height;
                if(csRatio > Ratio) {
                    return new Size((int)(contentSize.Height * Ratio), contentSize.Height);
                }
                return new Size(contentSize.Width, (int)(contentSize.Width / Ratio));
            }
            #endregion
            #endregion
        }
        #endregion
    }
}
