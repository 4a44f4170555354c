/*
 * Shows a borderless, topmost, full-screen window that displays either a single still picture in
 * pictureInfoPanel or any other media in mediaPreviewControlHost. Start picks the path, stores the
 * PreviewInfoBucket that MoveToScreen and the info-panel click handler later read, and shows the
 * window, so Start must run before those. Three lazily created WinForms timers drive the
 * behaviour: one advances a slide show, one hides the mouse cursor after inactivity, and one
 * clears the picture caption. Keys, wheel and clicks are turned into PreviewTip commands. The
 * window is never closed by messages; HidePlayer only hides it so it can be reused.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PritaNix.Interop;
using RenderOptions = System.Windows.Media.RenderOptions;
namespace PritaNix;

#pragma warning disable
internal class FullscreenPlayer : DpiAwareForm
{
    PreviewInfoBucket infoBucket;
    bool fLocked;
    System.Windows.Forms.Timer? timerSlideShow;
    System.Windows.Forms.Timer? timerHideCursor;
    System.Windows.Forms.Timer? timerInfoAutoHide;
    const int DELAY_HIDECURSOR = 4000;
    bool fMouseCursorHidden;
    Point pntPrevMouseMoveOnPict;

    const int WM_CLOSE = 0x0010;
    const int APPCOMMAND_BROWSER_BACKWARD = 1;
    const int APPCOMMAND_BROWSER_FORWARD = 2;
    const int APPCOMMAND_CLOSE = 31;

    const float UNSCALED_FONTSIZE = 9f;
    /// <summary>
    /// Per-thread scale factor (DPI / 96), written by the constructor and by OnDpiChanged.
    /// </summary>
    [ThreadStatic]
    public static float WindowScaling;

    System.ComponentModel.IContainer? components;
    internal MediaPreviewControlHost mediaPreviewControlHost;
    internal PictureInfoPanel pictureInfoPanel;

    public event EventHandler? PlayerClosing;

    public FullscreenPlayer()
    {
        InitializeComponent();

        Font = Graphic.CreateDefaultFont();
        WindowScaling = DpiManager.SystemScaling;
    }

    /// <summary>
    /// Lets Show display the window without taking focus from the active window; Start's
    /// SetWindowPos call also passes NOACTIVATE.
    /// </summary>
    protected override bool ShowWithoutActivation => true;

    protected override void WndProc(ref Message m)
    {
        // WM_APPCOMMAND is acted on and still passed to the base. A WM_CLOSE returns before the
        // base sees it, so the system close path never disposes the form; HidePlayer is the way
        // out.
        switch (m.Msg)
        {
            case Win32.WM_APPCOMMAND:
                switch (MCR.GET_APPCOMMAND_LPARAM(m.LParam))
                {
                    case APPCOMMAND_BROWSER_BACKWARD:
                        PreviewTip.InvokePreviewCommand(PreviewAction.PreviousTrack,
                            new PreviewCommandBucket(PreviewCommandTarget.Fullscreen));
                        break;
                    case APPCOMMAND_BROWSER_FORWARD:
                        PreviewTip.InvokePreviewCommand(PreviewAction.NextTrack,
                            new PreviewCommandBucket(PreviewCommandTarget.Fullscreen));
                        break;
                    case APPCOMMAND_CLOSE:
                        HidePlayer();
                        break;
                }
                break;
            case WM_CLOSE:
                return;
        }
        base.WndProc(ref m);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (msg.Msg == Win32.WM_KEYDOWN)
        {
            // Bit 30 of a WM_KEYDOWN lParam is the previous key state, so dup is true for
            // auto-repeat messages from a key held down.
            bool dup = ((long)msg.LParam & (1 << 30)) == 1 << 30;
            // The cursor-key handler is tried only when HandleKeyDown declines the key; returning
            // true marks the key handled, so the base never sees it.
            if (PreviewTip.HandleKeyDown((int)keyData, dup)
                || PreviewTip.HandleCursorKey((int)keyData, dup, PreviewCommandTarget.NotSpecified))
            {
                return true;
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        // With the right button held, the wheel skips within the media instead of changing volume.
        // A positive Delta (wheel pushed forward) means forward or louder.
        if (MouseButtons.HasFlag(MouseButtons.Right))
        {
            PreviewTip.InvokePreviewCommand(PreviewAction.Skip,
                new PreviewCommandBucket(e.Delta > 0));
        }
        else
        {
            PreviewTip.InvokePreviewCommand(PreviewAction.Volume,
                new PreviewCommandBucket(e.Delta > 0 ? PreviewChangeKind.IncreaseHard : PreviewChangeKind.DecreaseHard, false));
        }
        base.OnMouseWheel(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        // Hiding Mouse Cursor
        if (timerHideCursor is null)
        {
            // Created on the first move and reused; with a 4000 ms interval, the cursor hides 4
            // seconds after the last movement because the timer is restarted on every move.
            timerHideCursor = new()
            {
                Interval = DELAY_HIDECURSOR,
            };
            timerHideCursor.Tick += timerHideCursor_Tick;
        }
        timerHideCursor.Restart();
        // Cursor.Show and Cursor.Hide adjust a counted display state, so the flag keeps each Hide
        // paired with exactly one Show.
        if (fMouseCursorHidden)
        {
            fMouseCursorHidden = false;
            Cursor.Show();
        }

        base.OnMouseMove(e);
        // The info overlay is re-shown only when it isn't already visible and waiting to
        // auto-hide.
        if (!mediaPreviewControlHost.FullscreenInfoVisibleWaitingForAutoHiding)
        {
            mediaPreviewControlHost.ShowInfo();
        }
    }

    void timerHideCursor_Tick(object? sender, EventArgs e)
    {
        // Disabled first so the timer acts once per idle period; the next mouse move restarts it.
        timerHideCursor!.Enabled = false;
        fMouseCursorHidden = true;
        Cursor.Hide();
    }

    void mediaPreviewControlHost_PlayerMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // A left press shows the info and the matching left release in PlayerMouseUp pauses, so
        // one left click does both. A middle press pauses at once.
        if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
        {
            mediaPreviewControlHost.ShowInfo();
        }
        else if (e.ChangedButton == System.Windows.Input.MouseButton.Middle)
        {
            Pause();
        }
    }
    void mediaPreviewControlHost_PlayerMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
        {
            Pause();
        }
    }
    void mediaPreviewControlHost_DoubleClick(object? sender, EventArgs e)
    {
        HidePlayer();
    }
    void mediaPreviewControlHost_PlayerMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
    {
        // Movement over the hosted player is forwarded with empty arguments so it also resets
        // cursor hiding and shows the info. OnMouseMove ignores the coordinates.
        OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
    }
    void mediaPreviewControlHost_LockButtonClicked(object? sender, EventArgs e)
    {
        Locked = !Locked;
        // The screen mode reported to PreviewTip follows the new lock state.
        PreviewTip.ScreenMode = Locked ? FullScreenMode.Locked : FullScreenMode.Fullscreen;
    }

    void pictureInfoPanel_MouseClick(object? sender, MouseEventArgs e)
    {
        // A left click brings the caption back only in info mode 0, the same mode in which Start
        // shows the caption and then hides it again after a delay.
        if (e.Button == MouseButtons.Left
            && Config.Get(Scts.PreviewFullscreenInfo) == 0)
        {
            pictureInfoPanel.InfoText = infoBucket.Text;
            StartInfoAutoHide();
        }
        else if (e.Button == MouseButtons.Middle)
        {
            Pause();
        }
    }
    void pictureInfoPanel_DoubleClick(object? sender, EventArgs e)
    {
        HidePlayer();
    }
    void pictureInfoPanel_MouseMove(object? sender, MouseEventArgs e)
    {
        // This event occurs rapidly without actual mouse move
        if (pntPrevMouseMoveOnPict != e.Location)
        {
            pntPrevMouseMoveOnPict = e.Location;
            OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
        }
    }

    void mediaPreviewControlHost_MediaOpening(object? sender, QMediaEventArgs e)
    {
        OnMediaOpening();
    }
    void mediaPreviewControlHost_MediaOpened(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        OnMediaOpened();
    }
    void mediaPreviewControlHost_MediaEnded(object? sender, EventArgs e)
    {
        OnMediaEnded();
    }
    void timerSlideShow_Tick(object? sender, EventArgs e)
    {
        // One-shot: the timer stays off until the next OnMediaOpened. No next track is requested
        // if the player was hidden meanwhile.
        timerSlideShow!.Enabled = false;
        if (Visible)
        {
            PreviewTip.InvokePreviewCommand(PreviewAction.NextTrack,
                new PreviewCommandBucket(PreviewCommandTarget.Fullscreen));
        }
    }

    void OnMediaOpening()
    {
        if (timerSlideShow is not null)
        {
            timerSlideShow.Enabled = false;
        }
    }
    void OnMediaOpened()
    {
        // The timer only drives pictures and media whose Duration is zero. Media with a real
        // duration advance through OnMediaEnded instead.
        if (Config.Bool(Scts.PreviewPlayNextOnEnd)
            && (NowDisplayingImage || mediaPreviewControlHost.Duration == TimeSpan.Zero))
        {
            timerSlideShow ??= new();
            // Removing before adding keeps exactly one subscription even though this runs for
            // every opened item on the same reused timer.
            timerSlideShow.Tick -= timerSlideShow_Tick;
            timerSlideShow.Tick += timerSlideShow_Tick;
            // Turning the timer off and on again around the interval change makes the countdown
            // restart from zero for the new item.
            timerSlideShow.Enabled = false;
            // An animated picture stays for at least one full play-through. For example, a
            // configured 3000 ms and a 4500.2 ms animation give Ceiling 4501, so the interval is
            // 4501. For media, Start has reset ImageDuration to zero, so the configured interval
            // wins.
            timerSlideShow.Interval = Math.Max(Config.PreviewSlideShowInterval, (int)Math.Ceiling(ImageDuration.TotalMilliseconds));
            timerSlideShow.Enabled = true;
        }

    }
    void OnMediaEnded()
    {
        if (timerSlideShow is not null)
        {
            timerSlideShow.Enabled = false;
        }

        // Zero-duration media are left to the slide-show timer. Other media go to the next track
        // when that option is on, or else close the player unless it is locked.
        if (mediaPreviewControlHost.Duration != TimeSpan.Zero)
        {
            if (Config.Bool(Scts.PreviewPlayNextOnEnd))
            {
                PreviewTip.InvokePreviewCommand(PreviewAction.NextTrack,
                    new PreviewCommandBucket(PreviewCommandTarget.Fullscreen));
            }
            else if (!Locked)
            {
                HidePlayer();
            }
        }
    }

    public nint Start(PreviewInfoBucket infoBucket, bool fLocked)
    {
        this.infoBucket = infoBucket;
        // The fields for the previous item are reset before either path runs, so nothing carries
        // over from the previous item.
        Locked = fLocked;
        NowDisplayingImage = false;
        ImageDuration = TimeSpan.Zero;
        CurrentSource = this.infoBucket.Path;
        StopAutoHideTimer();
        Bounds = PreviewHelper.GetFullscreenBounds(this.infoBucket, out bool fIsPrimaryMonitor);
        this.infoBucket.PrimaryScreen = fIsPrimaryMonitor;

        // The picture panel is used only for a single, non-playlist picture whose Image is already
        // loaded. Everything else goes to the media host.
        if (infoBucket.IsPlayList is false && infoBucket.PreviewSource == PreviewSource.Picture && this.infoBucket.Image is not null)
        {
            NowDisplayingImage = true;
            // Any running slide-show timer is stopped and the media host is stopped, so nothing
            // keeps playing behind the picture.
            OnMediaOpening();
            mediaPreviewControlHost.Stop();
            int previewFullscreenInfo = Config.Get(Scts.PreviewFullscreenInfo);
            pictureInfoPanel.Dock = DockStyle.Fill;
            pictureInfoPanel.Paused = false;
            pictureInfoPanel.BringToFront();
            // The panel's previous image is released before the new one is assigned.
            pictureInfoPanel.DisposeImage();
            pictureInfoPanel.Image = (Image)this.infoBucket.Image;
            // The 9 pt base size is scaled by monitor DPI / 96. For example, 144 DPI gives a
            // factor of 1.5.
            pictureInfoPanel.Font = new Font(Font.FontFamily, Graphic.ScaleBy(DpiManager.GetDpiFromPoint(Location) / 96f, UNSCALED_FONTSIZE));
            pictureInfoPanel.Orientation = this.infoBucket.Orientation;
            // Info mode 0 shows the caption and starts its auto-hide, mode 1 shows it permanently,
            // and 2 or above leaves it empty.
            if (previewFullscreenInfo < 2)
            {
                pictureInfoPanel.InfoText = this.infoBucket.Text;
                if (previewFullscreenInfo == 0)
                {
                    StartInfoAutoHide();
                }
            }
            else
            {
                pictureInfoPanel.InfoText = string.Empty;
            }

            // ImageDuration must be set before OnMediaOpened, which uses it for the slide-show
            // interval.
            ImageDuration = Graphic.GetGifDurationTime(this.infoBucket.Image);
            OnMediaOpened();
        }
        else
        {
            // The panel is un-docked and the media host is brought to the front to fill the
            // window; the host is started before its lock state is applied.
            pictureInfoPanel.Dock = DockStyle.None;
            mediaPreviewControlHost.Dock = DockStyle.Fill;
            mediaPreviewControlHost.BringToFront();
            mediaPreviewControlHost.Start(this.infoBucket);
            mediaPreviewControlHost.SetLocked(fLocked);
        }

        // This only raises the window to the topmost band; the flags keep its size, position and
        // activation unchanged.
        PInvoke.SetWindowPos(Handle, W32.HWND_TOPMOST,
            0, 0, 0, 0, SWP.NOSIZE | SWP.NOMOVE | SWP.NOACTIVATE);

        Show();
        return Handle;
    }
    public void HidePlayer()
    {
        // The form is hidden rather than closed. Playback stops, the lock is cleared, the cursor
        // is restored, and listeners are told through PlayerClosing.
        Visible = false;
        if (mediaPreviewControlHost.NowPlaying)
        {
            mediaPreviewControlHost.Stop();
        }
        Locked = false;
        timerHideCursor?.Stop();
        if (fMouseCursorHidden)
        {
            fMouseCursorHidden = false;
            Cursor.Show();
        }
        PlayerClosing?.Invoke(this, EventArgs.Empty);
        mediaPreviewControlHost.Moved = false;
    }

    public void Pause()
    {
        mediaPreviewControlHost.Pause();
        // For a picture slide show, Pause toggles the slide-show timer, and the panel's Paused
        // flag shows whether the timer is now off.
        if (NowDisplayingImage && Config.Bool(Scts.PreviewPlayNextOnEnd) && timerSlideShow is not null)
        {
            timerSlideShow.Enabled = !timerSlideShow.Enabled;
            pictureInfoPanel.Paused = !timerSlideShow.Enabled;
        }
    }

    public void MoveToScreen(bool fNext)
    {
        SuspendLayout();
        mediaPreviewControlHost.Moved = true;

        // Reads infoBucket, so Start must have run first. The bucket is updated with the new
        // monitor's primary flag, origin and scaling.
        var nextBounds = PreviewHelper.GetNextFullscreenBounds(Location, fNext, out bool isPrimary);
        infoBucket.PrimaryScreen = isPrimary;
        infoBucket.Point = nextBounds.Location;
        infoBucket.ScalingAbsolute = DpiManager.GetScalingFromPoint(nextBounds.Location);
        if (infoBucket.PreviewSource == PreviewSource.AudioVideo
            && infoBucket.IsH264 && isPrimary is false
            && Config.Bool(Scts.PreviewSoftwareRenderingH264OnSubMonitor))
        {
            mediaPreviewControlHost.SetHardwareRendered(false);
            // The process-wide WPF render mode is switched to software only while the window is
            // re-shown; it is set back to Default near the end of this method.
            RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
        }
        // The window is hidden while the bounds change and then shown and raised to topmost again.
        // This is a second, nested SuspendLayout/ResumeLayout pair inside the outer one.
        Visible = false;
        SuspendLayout();
        Bounds = nextBounds;
        if (infoBucket.PreviewSource == PreviewSource.AudioVideo)
        {
            mediaPreviewControlHost.FitToScreen(nextBounds.Size);
        }
        else
        {
            // Pictures need only a DPI-scaled caption font for the new monitor; audio and video
            // are refitted to the new size instead.
            pictureInfoPanel.Font = new Font(Font.FontFamily, Graphic.ScaleBy((float)DpiManager.GetDpiFromPoint(Location) / DpiManager.DefaultDpi, UNSCALED_FONTSIZE));
            if (Config.Get(Scts.PreviewFullscreenInfo) == 0)
            {
                pictureInfoPanel.InfoText = infoBucket.Text;
                StartInfoAutoHide();
            }
        }
        ResumeLayout();
        Visible = true;
        PInvoke.SetWindowPos(Handle, W32.HWND_TOPMOST,
            0, 0, 0, 0, SWP.NOSIZE | SWP.NOMOVE | SWP.NOACTIVATE);
        mediaPreviewControlHost.ShowInfo();

        // Moving H.264 content back to the primary monitor turns hardware rendering on again,
        // unless software rendering is forced by the global setting.
        if (infoBucket.IsH264 && isPrimary
            && Config.Bool(Scts.PreviewSoftwareRenderingH264OnSubMonitor) && !Config.Bool(Scts.PreviewSoftwareRendering))
        {
            mediaPreviewControlHost.SetHardwareRendered(true);
        }
        RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.Default;
        ResumeLayout();
    }

    // properties
    public bool Locked
    {
        get => fLocked;
        set
        {
            // The XOR is true only when the value actually changes, so the host and panel are not
            // notified again when the same value is set.
            if (fLocked ^ value)
            {
                fLocked = value;
                mediaPreviewControlHost.SetLocked(value);
                pictureInfoPanel.Locked = value;
            }
        }
    }
    public string? CurrentSource { get; private set; }
    /// <summary>
    /// True only after Start has taken the picture path; cleared on the next Start.
    /// </summary>
    bool NowDisplayingImage { get; set; }
    TimeSpan ImageDuration { get; set; }

    // auto-hide timer
    void StartInfoAutoHide()
    {
        if (timerInfoAutoHide is null)
        {
            timerInfoAutoHide = new()
            {
                Interval = 7000,
            };
            timerInfoAutoHide.Tick += timerInfoAutoHide_Tick;
        }
        timerInfoAutoHide.Restart();
    }
    void StopAutoHideTimer()
    {
        timerInfoAutoHide?.Stop();
    }
    void timerInfoAutoHide_Tick(object? sender, EventArgs e)
    {
        // Stopped so the caption is cleared once; StartInfoAutoHide restarts it.
        timerInfoAutoHide!.Stop();
        pictureInfoPanel.InfoText = string.Empty;
    }

    // DPI
    protected override void OnDpiChanged(DpiChangedEventArgs e)
    {
        // For example, a new DPI of 120 gives 1.25. infoBucket is null until the first Start, so
        // the bucket and host are only updated after that.
        WindowScaling = e.NewDpi / 96f;
        if (infoBucket is not null)
        {
            infoBucket.ScalingAbsolute = WindowScaling;
            mediaPreviewControlHost.OnDpiChanged();
        }
        pictureInfoPanel.Font = new Font(Font.FontFamily, Graphic.ScaleBy(WindowScaling, UNSCALED_FONTSIZE));
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components is not null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Both child controls are created here and their WPF and WinForms mouse events are wired to
    /// the handlers above. Start later chooses which one fills the window and sits on top.
    /// </summary>
    void InitializeComponent()
    {
        mediaPreviewControlHost = new MediaPreviewControlHost(null, true);
        pictureInfoPanel = new PictureInfoPanel();
        SuspendLayout();
        // mediaPreviewControlHost
        mediaPreviewControlHost.Dock = DockStyle.Fill;
        mediaPreviewControlHost.Location = new Point(0, 0);
        mediaPreviewControlHost.Name = "mediaPreviewControlHost";
        mediaPreviewControlHost.Size = new Size(512, 512);
        mediaPreviewControlHost.TabIndex = 0;
        mediaPreviewControlHost.Text = "mediaPreviewControlHost1";
        mediaPreviewControlHost.MediaOpening += mediaPreviewControlHost_MediaOpening;
        mediaPreviewControlHost.MediaOpened += mediaPreviewControlHost_MediaOpened;
        mediaPreviewControlHost.MediaEnded += mediaPreviewControlHost_MediaEnded;
        mediaPreviewControlHost.PlayerMouseDown += mediaPreviewControlHost_PlayerMouseDown;
        mediaPreviewControlHost.PlayerMouseUp += mediaPreviewControlHost_PlayerMouseUp;
        mediaPreviewControlHost.PlayerDoubleClick += mediaPreviewControlHost_DoubleClick;
        mediaPreviewControlHost.PlayerMouseMove += mediaPreviewControlHost_PlayerMouseMove;
        mediaPreviewControlHost.ButtonClicked += mediaPreviewControlHost_LockButtonClicked;
        // pictureInfoPanel
        pictureInfoPanel.SizeMode = PictureBoxSizeMode.Zoom;
        pictureInfoPanel.Location = new Point(0, 0);
        pictureInfoPanel.DoubleClick += pictureInfoPanel_DoubleClick;
        pictureInfoPanel.MouseClick += pictureInfoPanel_MouseClick;
        pictureInfoPanel.MouseMove += pictureInfoPanel_MouseMove;
        // FullscreenPlayer
        AutoScaleDimensions = new SizeF(96f, 96f);
        AutoScaleMode = AutoScaleMode.Dpi;
        BackColor = Color.Black;
        ClientSize = new Size(512, 512);
        Controls.Add(mediaPreviewControlHost);
        Controls.Add(pictureInfoPanel);
        Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
        FormBorderStyle = FormBorderStyle.None;
        KeyPreview = true;
        Name = "FullscreenPlayer";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.Manual;
        Text = "EvbeTec Fullscreen Player";
        ResumeLayout(false);
    }
}
#pragma warning restore
