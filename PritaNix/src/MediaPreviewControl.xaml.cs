/*
 * Hosts a WPF MediaElement that previews one media file, either as a small bordered preview or as
 * a black full-screen layout chosen once in the constructor. Assigning Source resets the overlays,
 * sets Busy and starts playback. The element's opened, failed and ended handlers then fill in the
 * title, time, size or error text, raise this control's own events and clear Busy again. The host
 * reports pause, mute, volume, speed, skip and size changes through the On* methods, which update
 * the PlayerStatus bit set. That bit set drives the status icon transitions, the info overlays and
 * the full-screen panel fades. Three DispatcherTimers do the timed work: one refreshes elapsed
 * time and counts overlays down, one closes media left loading after Stop, and one raises
 * MediaWaitElapsed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Bitmap = System.Drawing.Bitmap;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PritaNix {

    internal partial class MediaPreviewControl : UserControl {
        /// <summary>
        /// Ticks once per second by default; OnSpeedChanged rescales it to one media second. Each
        /// tick refreshes the elapsed text and counts cInfoVisible down.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Created lazily by StartIdleTimer; it closes the media WAIT_IDLE seconds after a Stop
        /// that happened while loading was still under way.
        /// </summary>
        private DispatcherTimer timerIdle;
        /// <summary>
        /// Created lazily, and only outside full screen; it fires MediaWaitElapsed once,
        /// WAIT_HARDWAREACCELERATION seconds after a media opens.
        /// </summary>
        private DispatcherTimer timerHardwareAcceleration;
        /// <summary>
        /// Remaining timer ticks before the volume and info overlays fade; UpdateInfoBlock sets it
        /// from InfoVisibleSpanToCount.
        /// </summary>
        private int cInfoVisible;
        /// <summary>
        /// Bit set of the playback state plus the transient overlays still to show; assigning
        /// Source resets it to Stopped.
        /// </summary>
        private PlayerStatus playerStatus;
        
        /// <summary>
        /// Milliseconds the full-screen info panel stays opaque before its 700 ms fade-out begins.
        /// </summary>
        private const int FullScreenAutoHideDelay = 7000;
        /// <summary>
        /// Seconds timerIdle waits before closing the media.
        /// </summary>
        private const int WAIT_IDLE = 10;
        /// <summary>
        /// Seconds timerHardwareAcceleration waits before raising MediaWaitElapsed.
        /// </summary>
        private const int WAIT_HARDWAREACCELERATION = 2;
        /// <summary>
        /// Font size given to FormattedText in the Measure methods, before any division by window
        /// scaling.
        /// </summary>
        public const double UNSCALED_FONTSIZE = 12;

        /// <summary>
        /// storyBoard fades imageStatus and storyBoardFullScreen fades stackPanelInfo; each is
        /// built once, then stopped and refilled on every new transition.
        /// </summary>
        private Storyboard storyBoard, storyBoardFullScreen;

        public event EventHandler<QMediaEventArgs> MediaOpening;
        public event EventHandler<QMediaEventArgs> MediaOpened;
        public event EventHandler<QMediaEventArgs> MediaFailed;
        public event EventHandler<QMediaEventArgs> MediaEnded;
        /// <summary>
        /// Raised by buttons_Click with a null path.
        /// </summary>
        public event EventHandler<QMediaEventArgs> ButtonClicked;
        public event EventHandler MediaWaitElapsed;

        /// <summary>
        /// Bitmaps looked up by BmpCacheKey; every lookup here is turned into a BitmapSource
        /// through MediaPreviewControlHost.CreateBitmapSource.
        /// </summary>
        internal ResourceCache<BmpCacheKey, Bitmap> imageCache = new ResourceCache<BmpCacheKey, Bitmap>(KeyResourceConverters.ToBitmap, true);
        public double StartUpScaling { get; set; } = 1.0d;

        /// <summary>
        /// fFullscreen fixes the layout for the control's lifetime, because the FullScreen setter
        /// is private and only this constructor assigns it.
        /// </summary>
        public MediaPreviewControl(bool fFullscreen) {
            InitializeComponent();

            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += timer_Tick;

            mediaElement.Volume = Config.PreviewSoundVolume;
            // The mediaVolumeInv icon is used on the black full-screen background and mediaVolume
            // otherwise; OnMuted swaps between the same pairs.
            imageVolume.Source = MediaPreviewControlHost.CreateBitmapSource(imageCache[fFullscreen ? BmpCacheKey.mediaVolumeInv : BmpCacheKey.mediaVolume]);

            if(fFullscreen) {
                FullScreen = true;
                Foreground = Brushes.White;
                Background = Brushes.Black;
                // In full screen the title is drawn by olTitleFullScreen, so tbTitle and the
                // loading label stay hidden.
                lblNowLoading.Visibility = Visibility.Hidden;
                tbTitle.Visibility = Visibility.Hidden;
                olTitleFullScreen.Visibility = Visibility.Visible;
                olTitleFullScreen.DrawShadow = true;
                olTimeAndDim.DrawShadow = true;
                olInformation.DrawShadow = true;
                olVolume.DrawShadow = true;
                olElapsed.DrawShadow = true;
                olPlaylist.DrawShadow = true;
                gridTextArea.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
                imgLock.Source = MediaPreviewControlHost.CreateBitmapSource(imageCache[BmpCacheKey.PreviewLockGrayed]);
            }
            else { BorderThickness = new Thickness(1); }
        }

        public MediaPreviewControlHost FullscreenHost { get; set; }
        /// <summary>
        /// Evaluates to None while no full-screen host is set, so the Picture checks below fail and
        /// the media overlays and timer run as usual.
        /// </summary>
        PreviewSource PreviewSource => (FullscreenHost != null) ? FullscreenHost.PreviewSource : PreviewSource.None;

        #region event proc

        private void mediaElement_MediaOpened(object sender, RoutedEventArgs e) {
            try {
                // The wait timer only starts when software rendering is not forced and the
                // H264-on-sub-monitor option is on; StartTimerHardwareSupport itself does nothing
                // in full screen.
                if(!(Config.Bool(Scts.PreviewSoftwareRendering)) && Config.Bool(Scts.PreviewSoftwareRenderingH264OnSubMonitor)) {
                    StartTimerHardwareSupport();
                }
                string path = Source;
                lblNowLoading.Visibility = Visibility.Hidden;
                // Internet paths are shown whole; local paths are shown by file name only.
                tbTitle.Text = PathString.IsInternetPath(path) ? path : PathString.GetFileName(path);
                olTitleFullScreen.Text = tbTitle.Text;
                // Example: a 1 h 5 min 3 s video of 1920x1080 gives "1:05:03 (1920x1080)", and a
                // three-minute audio file gives "03:00".
                String strDim = DurationToStr(mediaElement.NaturalDuration);
                if(mediaElement.IsMuted) { OnMuted(); }
                if(mediaElement.HasVideo) {
                    strDim += " (" + mediaElement.NaturalVideoWidth.ToString() + "x" + mediaElement.NaturalVideoHeight.ToString() + ")";
                }
                olTimeAndDim.Text = strDim;
                // A MediaOpened subscriber can set Paused on the event args. That only selects the
                // PausedStart status shown below; this handler does not pause the element.
                bool fPause = false;
                RefreshElapsed();

                if(PreviewSource != PreviewSource.Picture) { imageStatus.Visibility = Visibility.Visible; }
                if(MediaOpened != null) {
                    QMediaEventArgs qmevent = new QMediaEventArgs(path);
                    MediaOpened(this, qmevent);
                    fPause = qmevent.Paused;
                }

                // Picture previews never start the elapsed timer.
                if(PreviewSource != PreviewSource.Picture) { timer.Start(); }
                ShowPlayerStatus(fPause ? PlayerAction.PausedStart : PlayerAction.Start);

                if(FullScreen) { btnLock.Visibility = Visibility.Visible; }
            }
            catch(Exception) { return; }
            finally {
                Busy = false;
            }
        }

        /// <summary>
        /// Also called directly with a null e from OnMediaFailed, which has already set tbTitle.
        /// </summary>
        private void mediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e) {
            try {
                string path = Source;
                lblNowLoading.Visibility = Visibility.Hidden;
                imageVolume.Visibility = Visibility.Hidden;
                olVolume.Visibility = Visibility.Hidden;
                // When e is null, the title that OnMediaFailed set is kept instead of being
                // overwritten from Source.
                if(e != null) {
                    tbTitle.Text = PathString.IsInternetPath(path) ? path : PathString.GetFileName(path);
                }
                olTitleFullScreen.Text = tbTitle.Text;
                StopTimerHardwareSupport();

                // A null e gets a generic message, and UpdateLayout forces a layout pass at once.
                if(e == null) {
                    tbError.Text = "Failed to load media file.";
                    tbError.Visibility = Visibility.Visible;
                    UpdateLayout();
                }
                else if(e.ErrorException != null) {
                    if(e.ErrorException is SecurityException) { tbError.Text = "Access denied."; }
                    else if(e.ErrorException is FileNotFoundException) { tbError.Text = "Failed to load media file."; }
                    else if(e.ErrorException is FileFormatException) { tbError.Text = "The format is not supported."; }
                    else if(e.ErrorException is NotSupportedException) { tbError.Text = "Not supported."; }
                    else if(e.ErrorException is COMException) { tbError.Text = "Error. Code is 0x" + ((COMException)e.ErrorException).ErrorCode.ToString("X"); }
                    else { tbError.Text = "Error. " + e.ErrorException.Message; }
                    tbError.Visibility = Visibility.Visible;
                }
                if(MediaFailed != null) {
                    // The args carry ErrorException, a plain Exception when that is null, or a
                    // FileNotFoundException when called with no event args.
                    MediaFailed(this, new QMediaEventArgs(path, e != null ? e.ErrorException ?? new Exception() : new FileNotFoundException()));
                }
            }
            catch(Exception) { return; }
            finally {
                Busy = false;
            }
        }

        private void mediaElement_MediaEnded(object sender, RoutedEventArgs e) {
            try {
                StopTimerHardwareSupport();
                if(MediaEnded != null) {
                    MediaEnded(this, new QMediaEventArgs(this.Source));
                }
                // Stop shows the stop icon and, in full screen, shows the info panel without
                // auto-hide.
                ShowPlayerStatus(PlayerAction.Stop);
            }
            catch(Exception) { return; }
            finally {
                Busy = false;
            }
        }

        private void tbError_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // The error text and the time/dimension text take the same spot, so only one of them
            // is visible at a time.
            if(tbError.Visibility == Visibility.Visible) { olTimeAndDim.Visibility = Visibility.Hidden; }
            else { olTimeAndDim.Visibility = Visibility.Visible; }
        }

        private void timer_Tick(object sender, EventArgs e) {
            // While the count is positive the overlays stay. Once it reaches zero, every tick
            // clears the transient flags and starts the fades; BeginInfoBlockAnimation skips a
            // target that is already animating.
            if(cInfoVisible > 0) { cInfoVisible--; }
            else {
                // SpeedChanged covers both Faster and Slower, so both speed bits are cleared here.
                playerStatus &= ~(PlayerStatus.VolumeChanged | PlayerStatus.SpeedChanged | PlayerStatus.SizeChanged);
                if(olVolume.Visibility != Visibility.Collapsed) { BeginInfoBlockAnimation(false); }
                if(olInformation.Visibility != Visibility.Collapsed) { BeginInfoBlockAnimation(true); }
                if(tbError.Visibility != Visibility.Collapsed) { tbError.Visibility = Visibility.Hidden; }
            }
            RefreshElapsed();
        }

        private void buttons_Click(object sender, RoutedEventArgs e) {
            if(ButtonClicked != null) {
                ButtonClicked(this, new QMediaEventArgs(null));
            }
        }

        private void timerIdle_Tick(object sender, EventArgs e) {
            // One-shot timer. The media is closed only if no new Source assignment has set Busy
            // again in the meantime.
            timerIdle.Stop();
            if(!Busy) { mediaElement.Close(); }
        }

        #endregion

        public string Source {
            // Returns an empty string when no source is set, never null.
            get => (mediaElement.Source == null) ? string.Empty : mediaElement.Source.OriginalString;
            set {
                // MediaOpening is raised before any state changes.
                if(MediaOpening != null) { MediaOpening(this, new QMediaEventArgs(value)); }
                if(!FullScreen) {
                    // Outside full screen, either rendering option switches the window to
                    // SoftwareOnly before loading starts.
                    if(Config.Bool(Scts.PreviewSoftwareRendering) || Config.Bool(Scts.PreviewSoftwareRenderingH264OnSubMonitor)) {
                        SetHardwareRendered(false);
                    }
                }
                // Stops a pending idle close so it cannot close the media that is about to load.
                if(timerIdle != null) { timerIdle.Stop(); }
                // Busy stays true until the MediaOpened, MediaFailed or MediaEnded handler
                // finishes.
                Busy = true;
                playerStatus = PlayerStatus.Stopped;
                ClearText();
                timer.Stop();
                // Resets the interval because SpeedRatio is reset to 1.0 below.
                timer.Interval = new TimeSpan(0, 0, 1);
                image.Visibility = Visibility.Hidden;
                olPlaylist.Visibility = Visibility.Hidden;
                // Passing null removes the panel's opacity animation, so Opacity goes back to its
                // base value.
                stackPanelInfo.BeginAnimation(OpacityProperty, null);
                imageVolume.Visibility = Visibility.Hidden;
                imageStatus.Visibility = Visibility.Hidden;
                btnLock.Visibility = Visibility.Hidden;

                mediaElement.InvalidateVisual();
                mediaElement.SpeedRatio = 1.0d;
                mediaElement.ScrubbingEnabled = false;
                // A null value clears the source; any other value becomes a Uri built with the
                // escaping flag set to true.
                mediaElement.Source = (value == null) ? null : new Uri(value, true);
                // Play starts loading; the MediaOpened or MediaFailed handler runs later.
                mediaElement.Play();
            }
        }

        public void Stop() {
            // While loading is still in progress, the close is left to the idle timer; otherwise
            // the media is closed and the source cleared at once.
            if(Busy) {
                mediaElement.Stop();
                StartIdleTimer();
            }
            else {
                mediaElement.Close();
                mediaElement.Source = null;
            }
            timer.Stop();
            // The "now loading" label comes back only in the small preview.
            if(!this.FullScreen) { lblNowLoading.Visibility = Visibility.Visible; }
            olInformation.Visibility = Visibility.Hidden;
            image.Visibility = Visibility.Hidden;
            imageStatus.Visibility = Visibility.Hidden;
            imageVolume.Visibility = Visibility.Hidden;
            olVolume.Visibility = Visibility.Hidden;
        }

        public Size VideoSize => new Size(mediaElement.NaturalVideoWidth, mediaElement.NaturalVideoHeight);

        public TimeSpan Position {
            get => mediaElement.Position;
            set {
                try {
                    // A seek to within 3 seconds of the end, or past it, wraps to the start. For
                    // example, with a 1:00 duration, a value of 0:58 leaves 2 s, so Position
                    // becomes zero.
                    if(mediaElement.NaturalDuration.HasTimeSpan && mediaElement.NaturalDuration.TimeSpan - value < new TimeSpan(0, 0, 3)) {
                        mediaElement.Position = TimeSpan.Zero;
                    }
                    else {
                        mediaElement.Position = value;
                    }
                }
                catch(Exception) { }
            }
        }

        public void OnPaused(bool fPaused) {
            if(fPaused) {
                // While paused, video scrubbing is on, so seeks update the displayed frame.
                if(mediaElement.HasVideo) { mediaElement.ScrubbingEnabled = true; }
                ShowPlayerStatus(PlayerAction.Pause);
            }
            else {
                if(mediaElement.HasVideo) { mediaElement.ScrubbingEnabled = false; }
                // 1.5 / 1 / 100 is 0.015. A nonzero volume below that, for example 0.005, is
                // raised to 0.015 for about 200 ms and then set back to 0.005.
                if(mediaElement.Volume < 1.5 / 1 / 100 && mediaElement.Volume != 0) {
                    double vol = mediaElement.Volume;
                    mediaElement.Volume = 1.5 / 1 / 100;
                    // The wait runs on the thread pool. The continuation is scheduled on the
                    // captured UI context because it touches mediaElement.
                    Task.Factory.StartNew(() => {
                        Thread.Sleep(200);
                    }).ContinueWith((Task t) => {
                        try { mediaElement.Volume = vol; }
                        catch { }
                    }, TaskScheduler.FromCurrentSynchronizationContext());                    
                }
                // On resume, the Play icon is shown if the Playing bit is set, and the Stop icon
                // otherwise.
                ShowPlayerStatus((playerStatus & PlayerStatus.Playing) != 0 ? PlayerAction.Play : PlayerAction.Stop);
            }
        }

        public void OnMuted() {
            if(mediaElement.IsMuted) {
                // Clears VolumeChanged so the percentage is not shown while muted.
                // animation_Volume_Completed keeps the mute icon visible.
                playerStatus &= ~PlayerStatus.VolumeChanged;
                imageVolume.Source = MediaPreviewControlHost.CreateBitmapSource(imageCache[FullScreen ? BmpCacheKey.mediaMuteInv : BmpCacheKey.mediaMute]);
                imageVolume.Visibility = Visibility.Visible;
                olVolume.Visibility = Visibility.Hidden;
                UpdateInfoBlock();
            }
            else {
                // On unmute the icon is hidden and its source is set back to the volume image.
                imageVolume.Visibility = Visibility.Hidden;
                imageVolume.Source = MediaPreviewControlHost.CreateBitmapSource(imageCache[FullScreen ? BmpCacheKey.mediaVolumeInv : BmpCacheKey.mediaVolume]);
            }
            BeginFullScreenAnimation(false);
        }

        public void OnVolumeChanged() {
            playerStatus |= PlayerStatus.VolumeChanged;
            UpdateInfoBlock();
            BeginFullScreenAnimation(false);
        }

        public void OnSkipped(bool fBack) {
            RefreshElapsed();
            ShowPlayerStatus(fBack ? PlayerAction.Back : PlayerAction.Forward);
        }

        public void OnSpeedChanged() {
            // The interval is 1000 / ratio ms: 500 ms at 2.0 and 2000 ms at 0.5. Combined with 5 ×
            // ratio ticks from InfoVisibleSpanToCount, overlays stay for about 5 seconds of wall
            // time at any speed.
            timer.Interval = new TimeSpan(0, 0, 0, 0, QMath.Round(1000 / mediaElement.SpeedRatio));
            // ShowPlayerStatus recomputes the Faster and Slower bits from SpeedRatio;
            // UpdateInfoBlock must run after it to read them.
            ShowPlayerStatus((playerStatus & PlayerStatus.Playing) != 0 ? PlayerAction.Play : PlayerAction.Stop);
            UpdateInfoBlock();
            BeginFullScreenAnimation(false);
        }

        public void OnSizeChanged() {
            playerStatus |= PlayerStatus.SizeChanged;
            this.UpdateInfoBlock();
        }

        public void OnLockedChanged() {
            this.BeginFullScreenAnimation(false);
        }

        public void OnMediaFailed(string pathFailed) {
            // The title is set before the handler is called with a null e, which keeps this text.
            tbTitle.Text = PathString.IsInternetPath(pathFailed) ? pathFailed : PathString.GetFileName(pathFailed);
            mediaElement_MediaFailed(mediaElement, null);
            if(FullScreen) { btnLock.Visibility = Visibility.Visible; }
        }


        #region player status

        /// <summary>
        /// Start and PausedStart are only passed to ShowPlayerStatus. Slow and Fast are produced
        /// inside BeginStatusTransition to pick the icon.
        /// </summary>
        enum PlayerAction {
            None, Play, Start, Stop, Pause, Back, Forward, Mute, Slow, Fast, PausedStart
        }

        [Flags]
        enum PlayerStatus {
            Stopped = 0,
            Playing = 1 << 0,
            Paused = 1 << 1,
            Muted = 1 << 2,
            VolumeChanged = 1 << 4,
            SizeChanged = 1 << 5,
            Faster = 1 << 6,
            Slower = 1 << 7,
            /// <summary>
            /// A mask of both speed bits: a test against it succeeds if either bit is set, and
            /// clearing it removes both.
            /// </summary>
            SpeedChanged = Faster | Slower
        }

        #endregion


        #region timer hardware acceleration

        /// <summary>
        /// True from a Source assignment until an opened, failed or ended handler finishes.
        /// </summary>
        bool Busy { get; set; }

        private void StartTimerHardwareSupport() {
            if(!this.FullScreen) {
                if(timerHardwareAcceleration == null) {
                    timerHardwareAcceleration = new DispatcherTimer();
                    timerHardwareAcceleration.Interval = new TimeSpan(0, 0, WAIT_HARDWAREACCELERATION);
                    timerHardwareAcceleration.Tick += new EventHandler(timerHardwareAcceleration_Tick);
                }
                // Stopping before Start makes the wait count from the latest open.
                timerHardwareAcceleration.Stop();
                timerHardwareAcceleration.Start();
            }
        }

        private void StopTimerHardwareSupport() {
            if(!this.FullScreen) {
                if(timerHardwareAcceleration != null) { timerHardwareAcceleration.Stop(); }
                // On failure or end in the small preview, the window also returns to software
                // rendering when this option is on.
                if(Config.Bool(Scts.PreviewSoftwareRenderingH264OnSubMonitor)) {
                   SetHardwareRendered(false);
                }
            }
        }

        private void timerHardwareAcceleration_Tick(object sender, EventArgs e) {
            // One-shot: the timer is stopped before the event is raised.
            timerHardwareAcceleration.Stop();
            if(MediaWaitElapsed != null) { MediaWaitElapsed(this, EventArgs.Empty); }
        }

        public void SetHardwareRendered(bool fOn) {
            if(timerHardwareAcceleration != null) { timerHardwareAcceleration.Stop(); }
            // Does nothing when mediaElement is not in an HwndSource yet. The render mode belongs
            // to the whole hosting window, not just this element.
            HwndSource hsrc = PresentationSource.FromVisual(mediaElement) as HwndSource;
            if(hsrc != null) {
                HwndTarget htrg = hsrc.CompositionTarget;
                // Changes the mode only when it differs from the request: with fOn true,
                // SoftwareOnly becomes Default; with fOn false, any other mode becomes
                // SoftwareOnly.
                if((htrg.RenderMode == RenderMode.SoftwareOnly) == fOn) {
                    htrg.RenderMode = fOn ? RenderMode.Default : RenderMode.SoftwareOnly;
                }
            }
        }

        #endregion

        public bool FullScreen { get; private set; }

        #region status transition

        private void StartIdleTimer() {
            if(timerIdle == null) {
                timerIdle = new DispatcherTimer();
                timerIdle.Interval = new TimeSpan(0, 0, WAIT_IDLE);
                timerIdle.Tick += new EventHandler(timerIdle_Tick);
            }
            timerIdle.Start();
        }

        private void ShowPlayerStatus(PlayerAction playerAction) {
            // Picture previews show no status icon; the status is reset and only the full-screen
            // panel is refreshed.
            if(this.PreviewSource == PreviewSource.Picture) {
                this.playerStatus = PlayerStatus.Stopped;
                this.BeginFullScreenAnimation(false);
                return;
            }

            imageStatus.Visibility = Visibility.Visible;
            bool fNoFadeOut = false;

            // Start behaves like Play, but the icon fades in from 0 without first fading out the
            // old one.
            if(playerAction == PlayerAction.Start) {
                fNoFadeOut = true;
                playerAction = PlayerAction.Play;
            }

            switch(playerAction) {
                case PlayerAction.None:
                    playerStatus = PlayerStatus.Stopped;
                    imageStatus.Source = null;
                    break;

                case PlayerAction.Play: {
                        playerStatus |= PlayerStatus.Playing;
                        playerStatus &= ~PlayerStatus.Paused;
                        double ratio = mediaElement.SpeedRatio;
                        // Exactly one speed bit is set when the ratio is not 1.0, and both are
                        // cleared at 1.0.
                        if(ratio > 1.0d) {
                            playerStatus |= PlayerStatus.Faster;
                            playerStatus &= ~PlayerStatus.Slower;
                        }
                        else if(ratio < 1.0d) {
                            playerStatus &= ~PlayerStatus.Faster;
                            playerStatus |= PlayerStatus.Slower;
                        }
                        else { playerStatus &= ~PlayerStatus.SpeedChanged; }
                        this.BeginFullScreenAnimation(false);
                        this.BeginStatusTransition(PlayerAction.Play, fNoFadeOut, false, 0);
                    }
                    break;

                case PlayerAction.Stop:
                    playerStatus &= ~(PlayerStatus.Playing | PlayerStatus.Paused);
                    // Stop and Pause show the full-screen panel without its auto-hide.
                    this.BeginFullScreenAnimation(true);
                    this.BeginStatusTransition(PlayerAction.Stop, false, false, 0);
                    break;

                case PlayerAction.Pause:
                    playerStatus |= PlayerStatus.Paused;
                    this.BeginFullScreenAnimation(true);
                    this.BeginStatusTransition(PlayerAction.Pause, false, false, 0);
                    break;

                case PlayerAction.PausedStart:
                    // PausedStart sets both Playing and Paused and shows the pause icon without a
                    // fade-out.
                    playerStatus |= PlayerStatus.Playing | PlayerStatus.Paused;
                    this.BeginFullScreenAnimation(true);
                    this.BeginStatusTransition(PlayerAction.Pause, true, false, 0);
                    break;

                case PlayerAction.Back:
                    playerStatus |= PlayerStatus.Playing;
                    this.BeginFullScreenAnimation(false);
                    // With fReturnToPlaying set, the skip icon is followed by the Pause or Play
                    // icon after a 3000 ms delay.
                    this.BeginStatusTransition(PlayerAction.Back, false, true, 0);
                    break;

                case PlayerAction.Forward:
                    playerStatus |= PlayerStatus.Playing;
                    this.BeginFullScreenAnimation(false);
                    this.BeginStatusTransition(PlayerAction.Forward, false, true, 0);
                    break;
            }
        }

        public void UpdateFullscreenPanels() {
            // Setting values: 0 starts the panel transparent for fading, 1 keeps it visible, and 2
            // or above hides it.
            int fullscreenInfo = Config.Get(Scts.PreviewFullscreenInfo);
            if(fullscreenInfo < 2) {
                stackPanelInfo.Visibility = Visibility.Visible;
                // With setting 0, only BeginFullScreenAnimation raises the panel's opacity.
                if(fullscreenInfo == 0) { stackPanelInfo.Opacity = 0; }
            }
            else {
                stackPanelInfo.Visibility = Visibility.Hidden;
            }
        }

        public void UpdateTipWindowPanels(bool fShow) {
            // Collapsed, unlike Hidden, gives the panel's space back to the layout.
            this.stackPanelInfo.Visibility = fShow ? Visibility.Visible : Visibility.Collapsed;
        }

        private void UpdateInfoBlock() {
            olInformation.Text = string.Empty;
            olVolume.Text = string.Empty;

            // Playing alone already makes the status nonzero, so any state other than Stopped
            // restarts the overlay countdown.
            if(playerStatus != 0) {
                cInfoVisible = InfoVisibleSpanToCount();
                if((playerStatus & PlayerStatus.VolumeChanged) != 0) {
                    // The percentage is floored: a volume of 0.456 gives "45% ".
                    olVolume.Text = Math.Floor(mediaElement.Volume * 100).ToString() + "% ";
                    imageVolume.Visibility = Visibility.Visible;
                    olVolume.Visibility = Visibility.Visible;
                }

                // Speed and size text appear only when the control is wider than 256 units. With
                // G3, a speed of 1.5 gives "x 150% " and a speed of 1/3 gives "x 33.3% ".
                if(ActualWidth > 256) {
                    string info = string.Empty;
                    if((playerStatus & PlayerStatus.SpeedChanged) != 0) {
                        info += (FullScreen ? "  " : string.Empty) + "x " + (mediaElement.SpeedRatio * 100).ToString("G3") + "% ";
                        olInformation.Visibility = Visibility.Visible;
                    }

                    if((playerStatus & PlayerStatus.SizeChanged) != 0) {
                        // Shows the element size scaled by DpiManager.SystemScaling; for example,
                        // 640 wide at 1.5 shows 960.
                        info += "(" + ((int)this.ActualWidthDpiAware).ToString() + "x" + ((int)this.ActualHeightDpiAware).ToString() + ")";
                        olInformation.Visibility = Visibility.Visible;
                    }
                    olInformation.Text = info;
                }

                if((playerStatus & PlayerStatus.SizeChanged) != 0) {
                    // The status icon is collapsed when the control is 192 units wide or narrower.
                    imageStatus.Visibility = ActualWidth > 192 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            else {
                olInformation.Visibility = Visibility.Hidden;
            }
        }

        public double MeasureInfoWidth(double maxWidth) {
            // Measures the title at the unscaled font size wrapped at maxWidth, then divides by
            // the full-screen player's or the preview tip's window scaling.
            FormattedText formattedTitle = new FormattedText(tbTitle.Text, System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight, new Typeface(tbTitle.FontFamily, tbTitle.FontStyle, tbTitle.FontWeight, tbTitle.FontStretch), UNSCALED_FONTSIZE, Brushes.Black) { MaxTextWidth = maxWidth };
            double width = formattedTitle.Width;
            return width / (this.FullScreen ? FullscreenPlayer.WindowScaling : PreviewTip.WindowScaling);
        }

        public double MeasureInfoHeight(double width) {
            FormattedText formattedTitle = new FormattedText(tbTitle.Text, System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight, new Typeface(tbTitle.FontFamily, tbTitle.FontStyle, tbTitle.FontWeight, tbTitle.FontStretch), UNSCALED_FONTSIZE, Brushes.Black) { MaxTextWidth = width };
            double height = formattedTitle.Height;
            // The scaled title height plus the current height of the text grid, which is not
            // divided by the scaling.
            return height / (this.FullScreen ? FullscreenPlayer.WindowScaling : PreviewTip.WindowScaling) + gridTextArea.ActualHeight;
        }

        /// <summary>
        /// Unscaled variant; with noWrapping, MaxTextWidth is never set, so the title wraps only at
        /// its own line breaks.
        /// </summary>
        public double MeasureInfoLogicalHeight(double width, bool noWrapping = false) {
            FormattedText formattedTitle = new FormattedText(tbTitle.Text, System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight, new Typeface(tbTitle.FontFamily, tbTitle.FontStyle, tbTitle.FontWeight, tbTitle.FontStretch), UNSCALED_FONTSIZE, Brushes.Black);
            if(!noWrapping) {
                formattedTitle.MaxTextWidth = width;
            }
            return formattedTitle.Height + gridTextArea.ActualHeight;
        }

        private void RefreshElapsed() {
            if(PreviewSource != PreviewSource.Picture) {
                // Duration() gives the absolute value before formatting.
                olElapsed.Text = DurationToStr(mediaElement.Position.Duration());
            }
        }

        private void ClearText() {
            tbError.Visibility = Visibility.Hidden;
            olElapsed.Text = string.Empty;
            tbTitle.Text = string.Empty;
            olTimeAndDim.Text = string.Empty;
            olTitleFullScreen.Text = string.Empty;
            this.UpdateInfoBlock();
        }

        private static string DurationToStr(Duration duration) {
            string ret = string.Empty;
            // Automatic or Forever durations give an empty string. The hour part is left out when
            // it is zero, so 65 seconds gives "01:05".
            if(duration.HasTimeSpan) {
                TimeSpan span = duration.TimeSpan;
                if(span.Hours > 0) { ret += span.Hours.ToString() + ":"; }
                ret += span.Minutes.ToString("D2") + ":" + span.Seconds.ToString("D2");
            }
            return ret;
        }

        private int InfoVisibleSpanToCount() {
            // With QMath.Round applied: 5 ticks at normal speed and 10 ticks at 2.0.
            return QMath.Round(5 * mediaElement.SpeedRatio);
        }

        public void OnForeColorChanged() {
            tbTitle.Foreground = tbTitle.Foreground = olTimeAndDim.Foreground = olInformation.Foreground = olVolume.Foreground = olElapsed.Foreground = olPlaylist.Foreground = this.Foreground;
        }

        /// <summary>
        /// mediaElement width in WPF units multiplied by DpiManager.SystemScaling.
        /// </summary>
        public double ActualWidthDpiAware => mediaElement.ActualWidth * DpiManager.SystemScaling;
        public double ActualHeightDpiAware => mediaElement.ActualHeight * DpiManager.SystemScaling;

        public void UpdateImageScalings(float scaling) {
            // Base heights of 11 and 15 are multiplied through Graphic.ScaleBy.
            imageStatus.Height = Graphic.ScaleBy(scaling, 11d);
            imageVolume.Height = Graphic.ScaleBy(scaling, 15d);
        }

        #endregion

        #region animation

        private void BeginInfoBlockAnimation(bool fInfo) {
            // A 700 ms fade from 1 to 0. A target that already has an animation is left alone, so
            // repeated timer ticks do not restart the fade.
            DoubleAnimation animation = new DoubleAnimation(1.0d, 0.0d, new Duration(new TimeSpan(TimeSpan.TicksPerMillisecond * 700)));
            if(fInfo) {
                if(!(olInformation.HasAnimatedProperties)) {
                    animation.Completed += new EventHandler(this.animation_Info_Completed);
                    olInformation.BeginAnimation(OpacityProperty, animation);
                }
            }
            else {
                if(!(gridVolume.HasAnimatedProperties)) {
                    animation.Completed += new EventHandler(this.animation_Volume_Completed);
                    gridVolume.BeginAnimation(OpacityProperty, animation);
                }
            }
        }

        /// <summary>
        /// Two-phase icon swap: fade the current icon out over 150 ms (instantly when fNoOut, since
        /// it starts from 0), then set the new bitmap and fade it in over 150 ms. beginTime delays
        /// the first phase.
        /// </summary>
        private void BeginStatusTransition(PlayerAction actionTo, bool fNoOut, bool fReturnToPlaying, int beginTime) {
            if(storyBoard == null) {
                storyBoard = new Storyboard();
            }
            else {
                // Stops the previous swap and removes any direct opacity animation so the new
                // storyboard starts cleanly.
                storyBoard.Stop(this);
                imageStatus.BeginAnimation(OpacityProperty, null);
            }

            Duration duration200 = new Duration(TimeSpan.FromMilliseconds(150));
            DoubleAnimation doubleAnimation = new DoubleAnimation(fNoOut ? 0 : 1, 0, duration200) {
                BeginTime = TimeSpan.FromMilliseconds(beginTime)
            };
            doubleAnimation.Completed += delegate (object s, EventArgs e) {
                // Play is resolved to the Fast or Slow icon from the speed ratio at the moment the
                // fade-out completes.
                if(actionTo == PlayerAction.Play) {
                    double ratio = mediaElement.SpeedRatio;
                    if(ratio > 1.0d) { actionTo = PlayerAction.Fast; }
                    else if(ratio < 1.0d) { actionTo = PlayerAction.Slow; }
                }
                imageStatus.Source = MakeBitmapSourceFrom(actionTo);
                DoubleAnimation animation2 = new DoubleAnimation(0, 1, duration200);
                if(fReturnToPlaying) {
                    animation2.Completed += delegate (object s2, EventArgs e2) {
                        // Chains a further transition back to the Pause or Play icon; its fade-out
                        // begins 3000 ms later.
                        BeginStatusTransition((playerStatus & PlayerStatus.Paused) != 0 ? PlayerAction.Pause : PlayerAction.Play, false, false, 3000);
                    };
                }
                Storyboard.SetTargetProperty(animation2, new PropertyPath(OpacityProperty));
                Storyboard.SetTargetName(animation2, imageStatus.Name);
                storyBoard.Children.Clear();
                storyBoard.Children.Add(animation2);
                // Begun as controllable, so a later Stop(this) can halt it.
                storyBoard.Begin(this, true);
            };
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(OpacityProperty));
            Storyboard.SetTargetName(doubleAnimation, imageStatus.Name);
            storyBoard.Children.Clear();
            storyBoard.Children.Add(doubleAnimation);
            storyBoard.Begin(this, true);
        }

        private void animation_Volume_Completed(object sender, EventArgs e) {
            olVolume.Visibility = Visibility.Hidden;
            if(!(mediaElement.IsMuted)) { imageVolume.Visibility = Visibility.Hidden; }
            this.gridVolume.BeginAnimation(OpacityProperty, null);
        }

        private void animation_Info_Completed(object sender, EventArgs e) {
            olInformation.Visibility = Visibility.Hidden;
            olInformation.BeginAnimation(OpacityProperty, null);
        }

        private BitmapSource MakeBitmapSourceFrom(PlayerAction action) {
            // The icons with the Inv suffix are used in full screen unless the setting is 3, and
            // in the small preview in night mode. Actions without a case return null, which leaves
            // the icon blank.
            if(FullScreen && Config.Get(Scts.PreviewFullscreenInfo) != 3 || !FullScreen && QEnvironment.InNightMode) {
                switch(action) {
                    case PlayerAction.Play: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaPlayInv]);
                    case PlayerAction.Stop: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaStopInv]);
                    case PlayerAction.Pause: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaPauseInv]);
                    case PlayerAction.Back: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaBackInv]);
                    case PlayerAction.Forward: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaForwardInv]);
                    case PlayerAction.Slow: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaSlowerInv]);
                    case PlayerAction.Fast: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaFasterInv]);
                }
            }
            else {
                switch(action) {
                    case PlayerAction.Play: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaPlay]);
                    case PlayerAction.Stop: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaStop]);
                    case PlayerAction.Pause: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaPause]);
                    case PlayerAction.Back: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaBack]);
                    case PlayerAction.Forward: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaForward]);
                    case PlayerAction.Slow: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaSlower]);
                    case PlayerAction.Fast: return MediaPreviewControlHost.CreateBitmapSource(this.imageCache[BmpCacheKey.mediaFaster]);
                }
            }
            return null;
        }

        private void BeginFullScreenAnimation(bool fNoFadeOut) {
            if(this.FullScreen) {
                int fullscreenInfo = Config.Get(Scts.PreviewFullscreenInfo);
                // Setting values below 2 use a white foreground and the others use black; values
                // of 2 or above change nothing else here.
                this.Foreground = fullscreenInfo < 2 ? Brushes.White : Brushes.Black;

                // Setting 1 keeps the panel opaque with no animation.
                if(fullscreenInfo == 1) {
                    this.stackPanelInfo.Opacity = 1;
                    return;
                }

                if(fullscreenInfo == 0) {
                    if(storyBoardFullScreen == null) { storyBoardFullScreen = new Storyboard(); }
                    else { storyBoardFullScreen.Stop(this); }

                    // Fades up from the current opacity over 300 ms, so repeated calls do not
                    // flash. Unless fNoFadeOut is set, a 700 ms fade to 0 follows after
                    // FullScreenAutoHideDelay.
                    DoubleAnimation animation = new DoubleAnimation(stackPanelInfo.Opacity, 1, new Duration(TimeSpan.FromMilliseconds(300)));
                    if(!fNoFadeOut) {
                        animation.Completed += delegate (object s, EventArgs e) {
                            DoubleAnimation animation2 = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromMilliseconds(700))) {
                                BeginTime = TimeSpan.FromMilliseconds(FullScreenAutoHideDelay)
                            };

                            Storyboard.SetTargetProperty(animation2, new PropertyPath(OpacityProperty));
                            Storyboard.SetTargetName(animation2, stackPanelInfo.Name);
                            storyBoardFullScreen.Children.Clear();
                            storyBoardFullScreen.Children.Add(animation2);
                            storyBoardFullScreen.Begin(this, true);
                        };
                    }
                    Storyboard.SetTargetProperty(animation, new PropertyPath(OpacityProperty));
                    Storyboard.SetTargetName(animation, stackPanelInfo.Name);
                    storyBoardFullScreen.Children.Clear();
                    storyBoardFullScreen.Children.Add(animation);
                    storyBoardFullScreen.Begin(this, true);
                }
            }
        }

        public void ShowFullscreenInfo(bool fNoFadeOut) {
            this.BeginFullScreenAnimation(fNoFadeOut);
        }


        /// <summary>
        /// True unless the setting is 0 and the panel has already faded to fully transparent.
        /// </summary>
        public bool FullscreenInfoVisibleWaitingForAutoHiding => Config.Get(Scts.PreviewFullscreenInfo) != 0 || stackPanelInfo.Opacity != 0;

        #endregion
    }
}
