using System;
using System.Drawing;
using System.Windows.Forms;
using Scannify;

/// <summary>
/// One service of a client under its DeviceListItem: icon, text and an action link. Clicking the
/// tile or its link runs the action; files dropped on a file-share tile are sent. The flag is set
/// while the action runs, and the link is disabled meanwhile.
/// </summary>
internal sealed class DeviceTile : FlagControl
{
    private DeviceListItem owner;
    private string key;
    private string iconName;
    private bool shown = true;
    private CategoryServiceData category;
    private PictureBox iconBox = new PictureBox();
    private Label textLabel = new Label();
    private LinkLabel actionLink = new LinkLabel();

    public DeviceTile(string action, string key, DeviceListItem owner, string description, CategoryServiceData category)
    {
        this.owner = owner;
        this.key = key;
        this.category = category;
        Height = 40;
        Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        iconBox.SetBounds(4, 4, 32, 32);
        iconBox.SizeMode = PictureBoxSizeMode.Zoom;
        textLabel.SetBounds(40, 3, Width - 44, 17);
        textLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        textLabel.AutoEllipsis = true;
        textLabel.Text = description;
        actionLink.SetBounds(40, 21, Width - 44, 17);
        actionLink.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        actionLink.Text = action;
        actionLink.LinkClicked += new LinkLabelLinkClickedEventHandler(OnActionClicked);
        Controls.Add(iconBox);
        Controls.Add(textLabel);
        Controls.Add(actionLink);
        iconBox.Click += new EventHandler(OnActionClicked);
        textLabel.Click += new EventHandler(OnActionClicked);
        this.Click += new EventHandler(OnActionClicked);
        this.DragEnter += new DragEventHandler(OnDragEnter);
        this.DragDrop += new DragEventHandler(OnDragDrop);
    }

    public void setText(string text)
    {
        textLabel.Text = text;
    }

    public string getIconName()
    {
        return iconName;
    }

    public void setIconImage(Bitmap image)
    {
        iconBox.Image = image;
    }

    public void setIconName(string name)
    {
        iconName = name;
    }

    public void setAction(string action)
    {
        actionLink.Text = action;
    }

    /// <summary>
    /// A tile hidden here stays hidden when its owner later sets Visible.
    /// </summary>
    public void setVisible(bool visible)
    {
        shown = visible;
        Visible = visible;
    }

    protected override void SetVisibleCore(bool value)
    {
        base.SetVisibleCore(value && shown);
    }

    protected override void ApplyStateChanged(bool running)
    {
        if (InvokeRequired)
        {
            Invoke(new MethodInvoker(delegate() { actionLink.Enabled = !running; }));
        }
        else
        {
            actionLink.Enabled = !running;
        }
    }

    private void OnActionClicked(object sender, EventArgs e)
    {
        owner.StartServiceAction(this, key);
    }

    private void OnDragEnter(object sender, DragEventArgs e)
    {
        if (category == CategoryServiceData.FileShare && e.Data.GetDataPresent(DataFormats.FileDrop))
        {
            e.Effect = DragDropEffects.Copy;
        }
        else
        {
            e.Effect = DragDropEffects.None;
        }
    }

    private void OnDragDrop(object sender, DragEventArgs e)
    {
        owner.StartServiceActionWithArgs(this, key, (string[])e.Data.GetData(DataFormats.FileDrop, false));
    }
}
