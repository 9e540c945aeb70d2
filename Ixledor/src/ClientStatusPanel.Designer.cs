partial class ClientStatusPanel {
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

	#region Component Designer generated code

	private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        this.pictureBackground = new System.Windows.Forms.Panel();
        this.layoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.iconButton = new Ixledor.UiElements.PictureButton();
        this.titleLabel = new System.Windows.Forms.Label();
        this.subtitleLabel = new System.Windows.Forms.Label();
        this.buttonPanel = new System.Windows.Forms.TableLayoutPanel();
        this.actionButtonOne = new Ixledor.UiElements.PictureButton();
        this.actionButtonTwo = new Ixledor.UiElements.PictureButton();
        this.textButton = new Ixledor.UiElements.PictureButtonWithText();
        this.toggleButton = new Ixledor.UiElements.PictureButton();
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.pictureBackground.SuspendLayout();
        this.layoutPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.iconButton)).BeginInit();
        this.buttonPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.actionButtonOne)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.actionButtonTwo)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.textButton)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.toggleButton)).BeginInit();
        this.SuspendLayout();
        // 
        // pictureBackground
        // 
        this.pictureBackground.Controls.Add(this.layoutPanel);
        this.pictureBackground.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pictureBackground.Location = new System.Drawing.Point(0, 0);
        this.pictureBackground.Name = "pictureBackground";
        this.pictureBackground.Size = new System.Drawing.Size(206, 42);
        this.pictureBackground.TabIndex = 3;
        // 
        // layoutPanel
        // 
        this.layoutPanel.ColumnCount = 3;
        this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
        this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.layoutPanel.Controls.Add(this.iconButton, 0, 0);
        this.layoutPanel.Controls.Add(this.titleLabel, 1, 0);
        this.layoutPanel.Controls.Add(this.subtitleLabel, 1, 1);
        this.layoutPanel.Controls.Add(this.buttonPanel, 2, 0);
        this.layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.layoutPanel.Location = new System.Drawing.Point(0, 0);
        this.layoutPanel.Margin = new System.Windows.Forms.Padding(0);
        this.layoutPanel.Name = "tableLayoutPanel";
        this.layoutPanel.RowCount = 2;
        this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.layoutPanel.Size = new System.Drawing.Size(206, 42);
        this.layoutPanel.TabIndex = 1;
        this.layoutPanel.DoubleClick += new System.EventHandler(this.OnLayoutDoubleClick);
        this.layoutPanel.Click += new System.EventHandler(this.OnLayoutClick);
        // 
        // iconButton
        // 
        this.iconButton.ActiveImage = null;
        this.iconButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.iconButton.BackColor = System.Drawing.Color.Transparent;
        this.iconButton.DisabledImage = null;
        this.iconButton.HoverImage = null;
        this.iconButton.Location = new System.Drawing.Point(5, 6);
        this.iconButton.Name = "pbApp";
        this.iconButton.PressedImage = null;
        this.iconButton.RestImage = null;
        this.layoutPanel.SetRowSpan(this.iconButton, 2);
        this.iconButton.Size = new System.Drawing.Size(30, 30);
        this.iconButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.iconButton.TabIndex = 0;
        this.iconButton.TabStop = false;
        this.iconButton.UseNativeDraw = false;
        this.iconButton.DoubleClick += new System.EventHandler(this.OnIconButtonDoubleClick);
        this.iconButton.Click += new System.EventHandler(this.OnIconButtonClick);
        // 
        // titleLabel
        // 
        this.titleLabel.AutoEllipsis = true;
        this.titleLabel.AutoSize = true;
        this.titleLabel.BackColor = System.Drawing.Color.Transparent;
        this.titleLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.titleLabel.ForeColor = System.Drawing.SystemColors.InfoText;
        this.titleLabel.Location = new System.Drawing.Point(43, 0);
        this.titleLabel.Name = "lblSubText";
        this.titleLabel.Size = new System.Drawing.Size(35, 21);
        this.titleLabel.TabIndex = 1;
        this.titleLabel.Text = "LblText";
        this.titleLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.titleLabel.DoubleClick += new System.EventHandler(this.OnTitleDoubleClick);
        this.titleLabel.Click += new System.EventHandler(this.OnTitleClick);
        // 
        // subtitleLabel
        // 
        this.subtitleLabel.AutoEllipsis = true;
        this.subtitleLabel.AutoSize = true;
        this.subtitleLabel.BackColor = System.Drawing.Color.Transparent;
        this.subtitleLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this.subtitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.subtitleLabel.ForeColor = System.Drawing.SystemColors.InfoText;
        this.subtitleLabel.Location = new System.Drawing.Point(43, 21);
        this.subtitleLabel.Name = "lblSubSubText";
        this.subtitleLabel.Size = new System.Drawing.Size(35, 21);
        this.subtitleLabel.TabIndex = 2;
        this.subtitleLabel.Text = "SSLblText";
        this.subtitleLabel.DoubleClick += new System.EventHandler(this.OnSubtitleDoubleClick);
        this.subtitleLabel.Click += new System.EventHandler(this.OnSubtitleClick);
        // 
        // buttonPanel
        // 
        this.buttonPanel.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.buttonPanel.AutoSize = true;
        this.buttonPanel.ColumnCount = 2;
        this.buttonPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.buttonPanel.Controls.Add(this.actionButtonOne, 0, 0);
        this.buttonPanel.Controls.Add(this.actionButtonTwo, 0, 1);
        this.buttonPanel.Controls.Add(this.textButton, 1, 1);
        this.buttonPanel.Controls.Add(this.toggleButton, 1, 0);
        this.buttonPanel.Location = new System.Drawing.Point(163, 0);
        this.buttonPanel.Margin = new System.Windows.Forms.Padding(0);
        this.buttonPanel.Name = "tableLayoutPanel1";
        this.buttonPanel.RowCount = 2;
        this.layoutPanel.SetRowSpan(this.buttonPanel, 2);
        this.buttonPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.buttonPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.buttonPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.buttonPanel.Size = new System.Drawing.Size(43, 42);
        this.buttonPanel.TabIndex = 3;
        // 
        // actionButtonOne
        // 
        this.actionButtonOne.ActiveImage = null;
        this.actionButtonOne.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.actionButtonOne.BackColor = System.Drawing.Color.Transparent;
        this.actionButtonOne.DisabledImage = null;
        this.actionButtonOne.HoverImage = null;
        this.actionButtonOne.Location = new System.Drawing.Point(3, 3);
        this.actionButtonOne.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
        this.actionButtonOne.Name = "pbStatus";
        this.actionButtonOne.PressedImage = null;
        this.actionButtonOne.RestImage = null;
        this.actionButtonOne.Size = new System.Drawing.Size(16, 16);
        this.actionButtonOne.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.actionButtonOne.TabIndex = 7;
        this.actionButtonOne.TabStop = false;
        this.actionButtonOne.UseNativeDraw = false;
        this.actionButtonOne.Visible = false;
        this.actionButtonOne.Click += new System.EventHandler(this.OnActionButtonOneClick);
        // 
        // actionButtonTwo
        // 
        this.actionButtonTwo.ActiveImage = null;
        this.actionButtonTwo.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.actionButtonTwo.BackColor = System.Drawing.Color.Transparent;
        this.actionButtonTwo.DisabledImage = null;
        this.actionButtonTwo.HoverImage = null;
        this.actionButtonTwo.Location = new System.Drawing.Point(3, 23);
        this.actionButtonTwo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 3);
        this.actionButtonTwo.Name = "pbKill";
        this.actionButtonTwo.PressedImage = null;
        this.actionButtonTwo.RestImage = null;
        this.actionButtonTwo.Size = new System.Drawing.Size(16, 16);
        this.actionButtonTwo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.actionButtonTwo.TabIndex = 6;
        this.actionButtonTwo.TabStop = false;
        this.actionButtonTwo.UseNativeDraw = false;
        this.actionButtonTwo.Visible = false;
        this.actionButtonTwo.Click += new System.EventHandler(this.OnActionButtonTwoClick);
        // 
        // textButton
        // 
        this.textButton.ActiveImage = null;
        this.textButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.textButton.BackColor = System.Drawing.Color.Transparent;
        this.textButton.DisabledImage = null;
        this.textButton.HoverImage = null;
        this.textButton.Location = new System.Drawing.Point(25, 23);
        this.textButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 3);
        this.textButton.Name = "pbStop";
        this.textButton.PressedImage = null;
        this.textButton.RestImage = null;
        this.textButton.Size = new System.Drawing.Size(15, 16);
        this.textButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.textButton.TabIndex = 5;
        this.textButton.TabStop = false;
        this.toolTip.SetToolTip(this.textButton, "Stop your internet share");
        this.textButton.UseNativeDraw = false;
        this.textButton.Visible = false;
        this.textButton.Click += new System.EventHandler(this.OnTextButtonClick);
        // 
        // toggleButton
        // 
        this.toggleButton.ActiveImage = null;
        this.toggleButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.toggleButton.BackColor = System.Drawing.Color.Transparent;
        this.toggleButton.DisabledImage = null;
        this.toggleButton.HoverImage = null;
        this.toggleButton.Location = new System.Drawing.Point(25, 3);
        this.toggleButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
        this.toggleButton.Name = "bttnExpandColapse";
        this.toggleButton.PressedImage = null;
        this.toggleButton.RestImage = null;
        this.toggleButton.Size = new System.Drawing.Size(15, 16);
        this.toggleButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.toggleButton.TabIndex = 4;
        this.toggleButton.TabStop = false;
        this.toggleButton.UseNativeDraw = false;
        this.toggleButton.DoubleClick += new System.EventHandler(this.OnToggleButtonClick);
        this.toggleButton.Click += new System.EventHandler(this.OnToggleButtonClick);
        // 
        // toolTip
        // 
        this.toolTip.ShowAlways = true;
        // 
        // ClientStatusPanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.Transparent;
        this.Controls.Add(this.pictureBackground);
        this.Margin = new System.Windows.Forms.Padding(0);
        this.MinimumSize = new System.Drawing.Size(150, 42);
        this.Name = "IxledorRow";
        this.Size = new System.Drawing.Size(206, 42);
        this.DoubleClick += new System.EventHandler(this.OnSelfDoubleClick);
        this.pictureBackground.ResumeLayout(false);
        this.layoutPanel.ResumeLayout(false);
        this.layoutPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.iconButton)).EndInit();
        this.buttonPanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.actionButtonOne)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.actionButtonTwo)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.textButton)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.toggleButton)).EndInit();
        this.ResumeLayout(false);

    }

    #endregion
    private System.Windows.Forms.Panel pictureBackground;
    protected System.Windows.Forms.TableLayoutPanel layoutPanel;
    protected System.Windows.Forms.ToolTip toolTip;
    protected Ixledor.UiElements.PictureButton iconButton;
    protected System.Windows.Forms.Label titleLabel;
    protected System.Windows.Forms.Label subtitleLabel;
    protected Ixledor.UiElements.PictureButton toggleButton;
    public System.Windows.Forms.TableLayoutPanel buttonPanel;
    protected Ixledor.UiElements.PictureButton actionButtonOne;
    protected Ixledor.UiElements.PictureButton actionButtonTwo;
    protected Ixledor.UiElements.PictureButtonWithText textButton;

}
