/*
 * Shows an embedded web store for buying a license and captures the license code from the
 * completed order. The constructor hides the intro wizard, builds StoreParameters from the coupon,
 * order type, product ID, current UI language and a registry referrer, wires the store controller
 * to the WebBrowser, and starts loading. While pages load, the navigation events show the progress
 * bar. When the controller reports an order, OnDidReceiveOrder takes the license code of the
 * matching item, sets DialogResult to OK if it found one, and closes the form. Callers read
 * GetLicenseCode and GetCustomerEmail after the dialog returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FsprgEmbeddedStore;
using FsprgEmbeddedStore.Model;

internal sealed class StoreForm : Form
{
    private StoreParameters storeParameters;
    private Controller controller;
    private Order order;
    private string licenseCode;
    private string customerEmail;
    private IContainer components;
    private TableLayoutPanel tableLayoutPanel;
    private WebBrowser webBrowser;
    private ProgressBar progressBar;

    #region Methods

    /// <summary>
    /// Uses no coupon and the same default string for both the order type and the product ID.
    /// </summary>
    public StoreForm() : this(null, StringDecoder.GetString(-892132144), StringDecoder.GetString(-892087907))
    {
    }

    public StoreForm(String c, String type, String pid) {
        InitializeComponent();
        IntroWizardForm mf = IntroWizardForm.GetInstance();
        if( mf != null ) {
            mf.Hide();
        }

        storeParameters = new StoreParameters();
        // One specific type string selects the Detail order process. Any other value, including
        // null, selects Instant.
        if (type == StringDecoder.GetString(-892132126))
        {
            storeParameters.OrderProcessType = OrderProcessType.Detail;
        }
        else
        {
            storeParameters.OrderProcessType = OrderProcessType.Instant;
        }
        storeParameters.StoreId = StringDecoder.GetString(-892087907);
        // A null or empty product ID falls back to the same default ID used for the store.
        if (pid != null && !pid.Equals(string.Empty))
        {
            storeParameters.ProductId = pid;
        }
        else
        {
            storeParameters.ProductId = StringDecoder.GetString(-892087907);
        }

        storeParameters.Mode = Mode.Active;
        storeParameters.Language = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

        //Get the referrer string from where the user came from.
        String referrerId = Ixledor.Library.Registry.ReadString(Microsoft.Win32.Registry.LocalMachine, StringDecoder.GetString(-892101419), StringDecoder.GetString(-892132107));
        // A missing or empty registry value falls back to a default referrer.
        if (String.IsNullOrEmpty(referrerId))
        {
            //Use the default string
            referrerId = StringDecoder.GetString(-892132216);
        }
        storeParameters.Referrer = referrerId;

        storeParameters.Coupon = c;

        controller = new FsprgEmbeddedStore.Controller();
        controller.DidLoadStore += new DidLoadStoreHandler(OnDidLoadStore);
        controller.DidReceiveOrder += new DidReceiveOrderEventHandler(OnDidReceiveOrder);

        // The WebBrowser must be attached to the controller before LoadWithParameters is called,
        // so this comes before the load.
        controller.WebView = webBrowser;
        webBrowser.Navigating += OnNavigatingStarted;
        webBrowser.DocumentCompleted += OnNavigatingDone;

        controller.LoadWithParameters(storeParameters);
    }

    void OnNavigatingDone(object sender, WebBrowserDocumentCompletedEventArgs e) {
        progressBar.Visible = false;
    }

    void OnNavigatingStarted(object sender, WebBrowserNavigatingEventArgs e) {
        progressBar.Visible = true;
    }

    internal string GetLicenseCode()
    {
        return licenseCode;
    }

    internal string GetCustomerEmail()
    {
        return customerEmail;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(StoreForm));
        tableLayoutPanel = new TableLayoutPanel();
        webBrowser = new WebBrowser();
        progressBar = new ProgressBar();
        tableLayoutPanel.SuspendLayout();
        this.SuspendLayout();

        tableLayoutPanel.ColumnCount = 1;
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        tableLayoutPanel.Controls.Add(webBrowser, 0, 0);
        tableLayoutPanel.Controls.Add(progressBar, 0, 1);
        tableLayoutPanel.Dock = DockStyle.Fill;
        tableLayoutPanel.Location = new Point(0, 0);
        tableLayoutPanel.Name = StringDecoder.GetString(-892091721);
        tableLayoutPanel.RowCount = 2;
        tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.Size = new Size(674, 662);
        tableLayoutPanel.TabIndex = 0;

        webBrowser.AllowWebBrowserDrop = false;
        webBrowser.Dock = DockStyle.Fill;
        webBrowser.IsWebBrowserContextMenuEnabled = false;
        webBrowser.Location = new Point(3, 3);
        webBrowser.MinimumSize = new Size(20, 20);
        webBrowser.Name = StringDecoder.GetString(-892132187);
        webBrowser.ScriptErrorsSuppressed = true;
        webBrowser.Size = new Size(668, 627);
        webBrowser.TabIndex = 1;
        webBrowser.WebBrowserShortcutsEnabled = false;

        progressBar.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        progressBar.Location = new Point(3, 636);
        progressBar.Name = StringDecoder.GetString(-892093526);
        progressBar.Size = new Size(668, 23);
        progressBar.Style = ProgressBarStyle.Marquee;
        progressBar.TabIndex = 7;
        progressBar.Visible = false;

        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(674, 662);
        this.Controls.Add(tableLayoutPanel);
        this.DoubleBuffered = true;
        this.Icon = (Icon)resources.GetObject(StringDecoder.GetString(-892091574));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new Size(690, 500);
        this.Name = StringDecoder.GetString(-892132172);
        this.SizeGripStyle = SizeGripStyle.Hide;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = StringDecoder.GetString(-892131512);
        tableLayoutPanel.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion

    #region Events

    private void OnDidReceiveOrder(Object sender, DidReceiveOrderEventArgs e)
    {
        order = e.Order;

        // Both values are cleared on every order event, so an order without a matching item leaves
        // them null.
        customerEmail = null;
        licenseCode = null;

        if (order != null)
        {
            string productKeys = null;

            // If more than one item matches, the license code of the last one wins.
            foreach (OrderItem o in order.OrderItems)
            {
                if (o.ProductName.Equals(StringDecoder.GetString(-892132198)))
                {
                    //The license associated with this order item
                    FsprgEmbeddedStore.Model.License li = o.License;
                    productKeys = li.FirstLicenseCode;
                }
            }

            if (productKeys != null)
            {
                customerEmail = order.CustomerEmail;
                licenseCode = productKeys;
                // DialogResult is set to OK only when a code was found. In every case the form
                // closes afterwards.
                this.DialogResult = DialogResult.OK;
            }
        }

        this.Close();
    }

    private void OnDidLoadStore(Object sender, DidLoadStoreEventArgs e)
    {
        // Each store load discards any order held from an earlier page.
        order = null;
    }

    private void ReloadStore(Object sender, EventArgs e)
    {
        controller.LoadWithParameters(storeParameters);
    }

    #endregion
}
