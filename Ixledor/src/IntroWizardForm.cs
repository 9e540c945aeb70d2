/*
 * Runs a borderless, fixed-size, topmost slide wizard built from the theme's usage slides and/or
 * upgrade slides. Load shows the first slide, or closes the form at once when no slides were
 * added. Next steps forward, and once the last slide is reached the buttons change: in upgrade
 * mode to buy, license and trial, otherwise to a relabelled Next that closes the form. The last
 * constructed form sits in a static field for GetInstance.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Resources;
using Microsoft.Win32;
using log4net;

internal sealed class IntroWizardForm : Form {
	bool showUpgrade;
	bool reachedEnd;
	/// <summary>
	/// Starts at -1 so the first ShowNextSlide lands on slide 0.
	/// </summary>
	int slideIndex = -1;
	List<Bitmap> slides = new List<Bitmap>();
	bool activated;
	static readonly ILog log = LogManager.GetLogger(typeof(IntroWizardForm));
	static IntroWizardForm instance = null;
	IContainer components;
	TableLayoutPanel layoutTable;
	FlowLayoutPanel buttonPanel;
	Button trialButton;
	Button buyButton;
	Button licenseButton;
	Button nextButton;
	PictureBox slidePicture;
	/// <summary>
	/// Upgrade slides and buttons appear only when IsEditionAllowed(11) returns false.
	/// </summary>
	public IntroWizardForm(bool showUsage) : this(showUsage, !LicenseManager.GetInstance().IsEditionAllowed(11)) {
	}
	public IntroWizardForm(bool showUsage, bool showUpgrade) {
		IntroWizardForm.instance = this;
		InitializeComponent();
		this.showUpgrade = showUpgrade;
		var theme = ThemeProvider.GetTheme();
		BackColor = theme.ColorBackDark;
		nextButton.BackColor = theme.ColorButton;
		buyButton.BackColor = theme.ColorButton;
		licenseButton.BackColor = theme.ColorButton;
		trialButton.BackColor = theme.ColorButton;
		Text = theme.NameLong;
		buyButton.Text = StringDecoder.GetString(-892077188) + Ixledor.Branding.ThemeFactory.GetNewTheme(Ixledor.BuildProps.Props.beta ? StringDecoder.GetString(-892077300) : string.Empty, StringDecoder.GetString(-892077311)).NameLong;
		if (showUsage) {
			slides.AddRange(theme.IntroSlides_Usage);
		}
		if (showUpgrade) {
			slides.AddRange(theme.IntroSlides_Pro);
		}
	}
	public bool IsActivated() {
		return this.activated;
	}
	public void SetActivated(bool value) {
		this.activated = value;
	}
	public static IntroWizardForm GetInstance() {
		return IntroWizardForm.instance;
	}
	void HandleFormLoad(object sender, EventArgs e) {
		if (slides.Count < 1) {
			Close();
			return;
		}
		ShowNextSlide();
	}
	void ShowPreviousSlide() {
		ShowSlide(slideIndex - 1);
	}
	void ShowNextSlide() {
		ShowSlide(slideIndex + 1);
	}
	/// <summary>
	/// The index is clamped to 0..Count-1, so Next past the end stays on the last slide.
	/// </summary>
	void ShowSlide(int index) {
		slideIndex = index;
		if (slideIndex < 0) {
			slideIndex = 0;
		} else {
			if (slideIndex >= slides.Count) {
				slideIndex = slides.Count - 1;
			}
		}
		// reachedEnd is never cleared, so going back to an earlier slide keeps the end-state
		// buttons.
		if (slideIndex == slides.Count - 1) {
			reachedEnd = true;
		}
		UpdateView();
	}
	void UpdateView() {
		if (slideIndex >= 0 && slideIndex < slides.Count) {
			slidePicture.Image = slides[slideIndex];
		}
		if (reachedEnd) {
			if (this.showUpgrade) {
				buyButton.Visible = true;
				licenseButton.Visible = true;
				trialButton.Visible = true;
				nextButton.Visible = false;
			} else {
				buyButton.Visible = false;
				licenseButton.Visible = false;
				trialButton.Visible = false;
				nextButton.Visible = true;
				nextButton.Text = StringDecoder.GetString(-892077289);
			}
		} else {
			buyButton.Visible = false;
			licenseButton.Visible = false;
			trialButton.Visible = false;
			nextButton.Visible = true;
			nextButton.Text = StringDecoder.GetString(-892087001);
		}
	}
	void HandleNextClick(object sender, EventArgs e) {
		if (reachedEnd) {
			Close();
		} else {
			ShowNextSlide();
		}
	}
	/// <summary>
	/// The wizard hides while the store dialog is open; on OK the returned license code and email
	/// go to ActivationService and the wizard closes, otherwise it is shown again.
	/// </summary>
	void HandleBuyClick(object sender, EventArgs e) {
		AppSession.getInstance();
		try {
			Hide();
			StoreForm store = new StoreForm();
			var result = store.ShowDialog();
			if (result == DialogResult.OK) {
				string licenseCode = store.GetLicenseCode();
				string email = store.GetCustomerEmail();
				ActivationService.atz(licenseCode, email);
				Close();
			} else {
				Show();
			}
		} catch (Exception ex) {
			Ixledor.Errors error = new Ixledor.Errors();
			error.errorText = StringDecoder.GetString(-892087241);
			error.errorCode = 3473956865U;
			Ixledor.ui.Exceptions.ShowErrorForException(error, StringDecoder.GetString(-892087077), log, ex);
		}
	}
	void HandleTrialClick(object sender, EventArgs e) {
		var session = AppSession.getInstance();
		if (session != null) {
			ActivationService.atz();
		}
		Close();
	}
	/// <summary>
	/// The activated flag is set from outside through SetActivated; when set, LicenseStore.bkc()
	/// runs and the flag is cleared before closing.
	/// </summary>
	void HandleLicenseClick(object sender, EventArgs e) {
		if (activated) {
			LicenseStore.bkc();
			activated = false;
		}
		Close();
		AppSession.bmm.alr();
	}
	void HandleFormClosed(object sender, FormClosedEventArgs e) {
		TelemetryReporter.byi();
	}
	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	/// <summary>
	/// Minimum and maximum sizes both equal the client size, which pins the form at 486 by 434.
	/// </summary>
	void InitializeComponent() {
		ComponentResourceManager resources = new ComponentResourceManager(typeof(IntroWizardForm));
		layoutTable = new TableLayoutPanel();
		buttonPanel = new FlowLayoutPanel();
		trialButton = new Button();
		buyButton = new Button();
		licenseButton = new Button();
		nextButton = new Button();
		slidePicture = new PictureBox();
		layoutTable.SuspendLayout();
		buttonPanel.SuspendLayout();
		((ISupportInitialize)slidePicture).BeginInit();
		SuspendLayout();

		layoutTable.ColumnCount = 1;
		layoutTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		layoutTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
		layoutTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
		layoutTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
		layoutTable.Controls.Add(buttonPanel, 0, 1);
		layoutTable.Controls.Add(slidePicture, 0, 0);
		layoutTable.Dock = DockStyle.Fill;
		layoutTable.Location = new Point(0, 0);
		layoutTable.Name = StringDecoder.GetString(-892091721);
		layoutTable.RowCount = 2;
		layoutTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
		layoutTable.RowStyles.Add(new RowStyle());
		layoutTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		layoutTable.Size = new Size(486, 434);
		layoutTable.TabIndex = 0;

		buttonPanel.Anchor = AnchorStyles.Bottom;
		buttonPanel.AutoSize = true;
		buttonPanel.Controls.Add(trialButton);
		buttonPanel.Controls.Add(buyButton);
		buttonPanel.Controls.Add(licenseButton);
		buttonPanel.Controls.Add(nextButton);
		buttonPanel.FlowDirection = FlowDirection.RightToLeft;
		buttonPanel.Location = new Point(18, 336);
		buttonPanel.Margin = new Padding(0);
		buttonPanel.Name = StringDecoder.GetString(-892086804);
		buttonPanel.Size = new Size(450, 98);
		buttonPanel.TabIndex = 1;

		trialButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		trialButton.AutoSize = true;
		trialButton.Font = new Font(StringDecoder.GetString(-892090570), 9F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
		trialButton.Location = new Point(309, 12);
		trialButton.Margin = new Padding(3, 12, 9, 12);
		trialButton.Name = StringDecoder.GetString(-892077269);
		trialButton.Size = new Size(132, 25);
		trialButton.TabIndex = 6;
		trialButton.Text = StringDecoder.GetString(-892077257);
		trialButton.UseVisualStyleBackColor = true;
		trialButton.Click += new EventHandler(HandleTrialClick);

		buyButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		buyButton.AutoSize = true;
		buyButton.Font = new Font(StringDecoder.GetString(-892090570), 9F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
		buyButton.Location = new Point(130, 12);
		buyButton.Margin = new Padding(3, 12, 3, 12);
		buyButton.Name = StringDecoder.GetString(-892084902);
		buyButton.Size = new Size(173, 25);
		buyButton.TabIndex = 5;
		buyButton.Text = StringDecoder.GetString(-892077089);
		buyButton.UseVisualStyleBackColor = true;
		buyButton.Click += new EventHandler(HandleBuyClick);

		licenseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		licenseButton.AutoSize = true;
		licenseButton.Font = new Font(StringDecoder.GetString(-892090570), 9F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
		licenseButton.Location = new Point(3, 12);
		licenseButton.Margin = new Padding(3, 12, 3, 12);
		licenseButton.Name = StringDecoder.GetString(-892077087);
		licenseButton.Size = new Size(121, 25);
		licenseButton.TabIndex = 4;
		licenseButton.Text = StringDecoder.GetString(-892077071);
		licenseButton.UseVisualStyleBackColor = true;
		licenseButton.Click += new EventHandler(HandleLicenseClick);

		nextButton.AutoSize = true;
		nextButton.Dock = DockStyle.Bottom;
		nextButton.Font = new Font(StringDecoder.GetString(-892090570), 9F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
		nextButton.Location = new Point(321, 61);
		nextButton.Margin = new Padding(12);
		nextButton.Name = StringDecoder.GetString(-892077161);
		nextButton.Size = new Size(117, 25);
		nextButton.TabIndex = 7;
		nextButton.Text = StringDecoder.GetString(-892087001);
		nextButton.UseVisualStyleBackColor = true;
		nextButton.Click += new EventHandler(HandleNextClick);

		slidePicture.Dock = DockStyle.Fill;
		slidePicture.Location = new Point(3, 3);
		slidePicture.Name = StringDecoder.GetString(-892092403);
		slidePicture.Size = new Size(480, 330);
		slidePicture.TabIndex = 2;
		slidePicture.TabStop = false;

		AutoScaleDimensions = new SizeF(6F, 13F);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new Size(486, 434);
		Controls.Add(layoutTable);
		FormBorderStyle = FormBorderStyle.None;
		Icon = (Icon)resources.GetObject(StringDecoder.GetString(-892091574));
		MaximizeBox = false;
		MaximumSize = new Size(486, 434);
		MinimizeBox = false;
		MinimumSize = new Size(486, 434);
		Name = StringDecoder.GetString(-892077144);
		SizeGripStyle = SizeGripStyle.Hide;
		StartPosition = FormStartPosition.CenterScreen;
		Text = StringDecoder.GetString(-892077144);
		TopMost = true;
		Load += new EventHandler(HandleFormLoad);
		FormClosed += new FormClosedEventHandler(HandleFormClosed);
		layoutTable.ResumeLayout(false);
		layoutTable.PerformLayout();
		buttonPanel.ResumeLayout(false);
		buttonPanel.PerformLayout();
		((ISupportInitialize)slidePicture).EndInit();
		ResumeLayout(false);
	}
}
