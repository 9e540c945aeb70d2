partial class DeviceListItem
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.imageList = new System.Windows.Forms.ImageList(this.components);
        this.cmDevelopmentTools = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.forceNameChangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.connectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.internetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.allowDataExchangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.copyIpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.serviceListPanel = new Ixledor.UiElements.ListPanel();
        this.cmDevelopmentTools.SuspendLayout();
        this.SuspendLayout();
        // 
        // imageList
        // 
        this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
        this.imageList.ImageSize = new System.Drawing.Size(16, 16);
        this.imageList.TransparentColor = System.Drawing.Color.Transparent;
        // 
        // cmDevelopmentTools
        // 
        this.cmDevelopmentTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.forceNameChangeToolStripMenuItem,
        this.connectMenuItem,
        this.internetMenuItem,
        this.allowDataExchangeToolStripMenuItem,
        this.copyIpToolStripMenuItem});
        this.cmDevelopmentTools.Name = "cmDevelopmentTools";
        this.cmDevelopmentTools.Size = new System.Drawing.Size(161, 114);
        this.cmDevelopmentTools.Opening += new System.ComponentModel.CancelEventHandler(this.cmDevelopmentTools_Opening);
        // 
        // forceNameChangeToolStripMenuItem
        // 
        this.forceNameChangeToolStripMenuItem.Name = StringDecoder.GetString(-892087411);
        this.forceNameChangeToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
        this.forceNameChangeToolStripMenuItem.Text = StringDecoder.GetString(-892087377);
        this.forceNameChangeToolStripMenuItem.Click += new System.EventHandler(this.forceRenameClient);
        // 
        // connectMenuItem
        // 
        this.connectMenuItem.Name = StringDecoder.GetString(-892087390);
        this.connectMenuItem.Size = new System.Drawing.Size(160, 22);
        this.connectMenuItem.Text = StringDecoder.GetString(-892087735);
        this.connectMenuItem.Click += new System.EventHandler(this.connectToolStripMenuItem_Click);
        // 
        // internetMenuItem
        // 
        this.internetMenuItem.Name = StringDecoder.GetString(-892087716);
        this.internetMenuItem.Size = new System.Drawing.Size(160, 22);
        this.internetMenuItem.Text = StringDecoder.GetString(-892087685);
        this.internetMenuItem.Click += new System.EventHandler(this.allowInternetToolStripMenuItem_Click);
        // 
        // allowDataExchangeToolStripMenuItem
        // 
        this.allowDataExchangeToolStripMenuItem.Name = StringDecoder.GetString(-892087803);
        this.allowDataExchangeToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
        this.allowDataExchangeToolStripMenuItem.Text = StringDecoder.GetString(-892087769);
        this.allowDataExchangeToolStripMenuItem.Click += new System.EventHandler(this.allowDataExchangeToolStripMenuItem_Click);
        // 
        // copyIpToolStripMenuItem
        // 
        this.copyIpToolStripMenuItem.Name = StringDecoder.GetString(-892087756);
        this.copyIpToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
        this.copyIpToolStripMenuItem.Text = StringDecoder.GetString(-892087589);
        this.copyIpToolStripMenuItem.Click += new System.EventHandler(this.copyIpToolStripMenuItem_Click);
        // 
        // serviceListPanel
        // 
        this.serviceListPanel.AutoSize = true;
        this.serviceListPanel.ColumnCount = 1;
        this.serviceListPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.serviceListPanel.Dock = System.Windows.Forms.DockStyle.Top;
        this.serviceListPanel.Location = new System.Drawing.Point(0, 0);
        this.serviceListPanel.Name = "serviceListPanel";
        this.serviceListPanel.Size = new System.Drawing.Size(200, 100);
        this.serviceListPanel.Sorted = true;
        this.serviceListPanel.TabIndex = 0;
        // 
        // DeviceListItem
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        this.ContextMenuStrip = this.cmDevelopmentTools;
        this.MinimumSize = new System.Drawing.Size(150, 42);
        this.Name = "ClientListItem";
        this.Size = new System.Drawing.Size(206, 42);
        base.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.QueryContinueDrag);
        this.DragOver += new System.Windows.Forms.DragEventHandler(this.sendCOMResetCursor);
        this.DragDrop += new System.Windows.Forms.DragEventHandler(this.sendCOMDropFile);
        this.DragLeave += new System.EventHandler(this.sendCOMStopDrag);
        this.DragEnter += new System.Windows.Forms.DragEventHandler(this.sendCOMShowFileRequirements);
        this.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.GiveFeedBack);
        this.cmDevelopmentTools.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion

    protected System.Windows.Forms.ImageList imageList;
    private System.Windows.Forms.ContextMenuStrip cmDevelopmentTools;
    private Ixledor.UiElements.ListPanel serviceListPanel;
    protected System.Windows.Forms.ToolStripMenuItem connectMenuItem;
    protected System.Windows.Forms.ToolStripMenuItem internetMenuItem;
    private System.Windows.Forms.ToolStripMenuItem allowDataExchangeToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem forceNameChangeToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem copyIpToolStripMenuItem;
}
