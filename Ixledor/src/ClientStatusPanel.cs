using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Ixledor.UiElements;
using Ixledor.Branding;
using log4net;
using Ixledor.ServiceComms.IxledorNOWServiceClient;

internal partial class ClientStatusPanel : FlagControl {

    private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    protected object syncRoot = new object();

    IntPtr hWnd;
    protected IxledorNOWClientData clientData;
    private bool panelVisible = true;

    private EventHandler _rowCenterClick;
    /// <summary>
    /// Registers a handler that is called when the row is clicked.
    /// </summary>
    /// <param name="r">The handler to register</param>
    [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddStateChangedHandler(EventHandler r) {
        _rowCenterClick += r;
    }
    /// <summary>
    /// Unregisters a handler that is called when the row is clicked.
    /// </summary>
    /// <param name="r">The handler to unregister</param>
    [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveStateChangedHandler(EventHandler r) {
        _rowCenterClick -= r;
    }

    private void SetImages() {
        Theme t = ThemeProvider.GetTheme();
        this.toggleButton.HoverImage = t.BoxOver;
        this.toggleButton.Image = t.BoxDefault;
        this.toggleButton.PressedImage = t.BoxDown;
        this.toggleButton.RestImage = t.BoxDefault;
        this.toggleButton.ActiveImage = t.RowProgress;
    }

    public ClientStatusPanel()
        : this(null) {
    }

    public ClientStatusPanel(IxledorNOWClientData d) {
        InitializeComponent();
        SetImages();
        this.DoubleBuffered = true;
        // Reading Handle forces the window to be created here, which the Invoke in
        // ApplyStateChanged relies on when called before the row is shown.
        hWnd = this.Handle;
        clientData = d;
        Theme t = ThemeProvider.GetTheme();
        titleLabel.ForeColor = t.ColorFontDark;
        subtitleLabel.ForeColor = t.ColorFontMedium;
    }

    internal virtual void RefreshItem() {
    }

    protected virtual void OnSelfDoubleClick(object sender, EventArgs e) {
    }

    protected virtual void OnIconButtonDoubleClick(object sender, EventArgs e) {
    }

    protected virtual void OnTitleDoubleClick(object sender, EventArgs e) {
    }

    protected virtual void OnSubtitleDoubleClick(object sender, EventArgs e) {
    }

    protected virtual void OnBackgroundClick(object sender, EventArgs e) {
    }

    protected virtual void OnLayoutDoubleClick(object sender, EventArgs e) {
    }

    /// <summary>
    /// Single clicks on the icon, title, subtitle, layout, toggle and text buttons all raise the
    /// same row click; the two action buttons do not.
    /// </summary>
    protected virtual void OnIconButtonClick(object sender, EventArgs e) {
        RaiseStateChanged(sender, e);
    }

    protected virtual void OnTitleClick(object sender, EventArgs e) {
        RaiseStateChanged(sender, e);
    }

    protected virtual void OnSubtitleClick(object sender, EventArgs e) {
        RaiseStateChanged(sender, e);
    }

    /// <summary>
    /// The designer wires both Click and DoubleClick of the toggle button here, so a double click
    /// raises the row click twice.
    /// </summary>
    protected virtual void OnToggleButtonClick(object sender, EventArgs e) {
        RaiseStateChanged(sender, e);
    }

    protected virtual void OnLayoutClick(object sender, EventArgs e) {
        RaiseStateChanged(sender, e);
    }

    protected virtual void OnTextButtonClick(object sender, EventArgs e) {
        RaiseStateChanged(sender, e);
    }

    protected virtual void OnActionButtonTwoClick(object sender, EventArgs e) {
    }

    protected virtual void OnActionButtonOneClick(object sender, EventArgs e) {
    }

    protected override void ApplyStateChanged(bool state) {
        // Invoke runs the update on the thread that owns the handle and blocks until it finishes,
        // so SetFlag may be called from any thread.
        this.Invoke(new UpdateDelegate(delegate() {
            Theme t = ThemeProvider.GetTheme();
            // A set flag (an action or scan in progress, the toggle showing its progress image) turns
            // both labels white; a cleared one gives back the theme's colours the constructor sets.
            if (!state) {
                titleLabel.ForeColor = t.ColorFontDark;
                subtitleLabel.ForeColor = t.ColorFontMedium;
            } else {
                titleLabel.ForeColor = Color.White;
                subtitleLabel.ForeColor = Color.White;
            }
        }));
    }

    /// <summary>
    /// Returns whether the toggle button should be visible.
    /// </summary>
    /// <returns></returns>
    public bool IsPanelVisible() {
        return panelVisible;
    }
    /// <summary>
    /// Sets whether the toggle button should be visible.
    /// </summary>
    /// <param name="visible">Whether the toggle button should be visible.</param>
    public void SetPanelVisible(bool visible) {
        panelVisible = visible;
        // The flag and the button's visibility are kept in step only through this setter.
        toggleButton.Visible = panelVisible;
    }

    protected virtual void UpdateToggleToolTip() {
    }

    protected void RaiseStateChanged(object sender, EventArgs e) {
        // Reads the field twice, so a handler removed on another thread between the check and the
        // call can leave it null.
        if (_rowCenterClick != null) {
            _rowCenterClick(sender, e);
        }
    }

    protected delegate void UpdateDelegate();
}
