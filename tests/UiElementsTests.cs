/*
 * Drives the custom WinForms controls inside real, shown forms. Host shows the controls and pumps
 * messages so handles and layout exist, and small subclasses expose protected handlers so tests
 * can fake mouse input and paint offscreen. Each control is judged by what can be observed:
 * PictureButton and ImagedComboBox by pixels, ExtensionedTextBox by text and caret position,
 * ListPanel by row order, and CollapsibleBox and ErrorBox by visibility and size.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ixledor.UiElements;
using Xunit;

// Controls of Ixledor.UiElements in a real Form (run under xvfb-run mono).
public class UiElementsTests
{
    static Form Host(params Control[] controls)
    {
        // The caller owns the returned form and disposes it with a using block, which also
        // disposes the controls it hosts.
        Form f = new Form();
        f.Controls.AddRange(controls);
        f.Show();
        // Processes the messages queued by Show, so handles exist and layout has run before the
        // test looks at anything.
        Application.DoEvents();
        return f;
    }

    static Bitmap Solid(Color c)
    {
        // Every pixel of the 4x4 bitmap has the colour, so any stretching still gives that colour
        // at the sampled point.
        Bitmap b = new Bitmap(4, 4);
        using (Graphics g = Graphics.FromImage(b)) g.Clear(c);
        return b;
    }

    class Btn : PictureButton
    {
        public void Enter() { OnMouseEnter(EventArgs.Empty); }
        public void Leave() { OnMouseLeave(EventArgs.Empty); }
        public void Down() { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)); }
        public void Up() { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)); }
        /// <summary>
        /// Paints the button into an offscreen bitmap cleared to white, then samples the centre,
        /// for example (5,5) on a 10x10 button. White would mean nothing was drawn there.
        /// </summary>
        public Color Shown()
        {
            using (Bitmap b = new Bitmap(Width, Height))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    // Calls OnPaint directly, so the result shows the current state without
                    // waiting for a repaint message.
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                }
                return b.GetPixel(Width / 2, Height / 2);
            }
        }
    }

    [Fact]
    public void PictureButtonShowsTheImageOfItsState()
    {
        Btn b = new Btn { Size = new Size(10, 10), RestImage = Solid(Color.Red), HoverImage = Solid(Color.Lime), PressedImage = Solid(Color.Blue), DisabledImage = Solid(Color.Gray) };
        using (Host(b))
        {
            Assert.Equal(Color.Red.ToArgb(), b.Shown().ToArgb());
            b.Enter();
            Assert.Equal(Color.Lime.ToArgb(), b.Shown().ToArgb());
            // A press while hovered shows the pressed image.
            b.Down();
            Assert.Equal(Color.Blue.ToArgb(), b.Shown().ToArgb());
            // Releasing while the pointer is still over the button goes back to the hover image,
            // not the rest image.
            b.Up();
            Assert.Equal(Color.Lime.ToArgb(), b.Shown().ToArgb());
            b.Enabled = false;
            // While disabled, a press still shows the disabled image.
            b.Down();
            Assert.Equal(Color.Gray.ToArgb(), b.Shown().ToArgb());
            b.Enabled = true;
            b.Up();
            b.Leave();
            Assert.Equal(Color.Red.ToArgb(), b.Shown().ToArgb());
        }
    }

    [Fact]
    public void PictureButtonWithoutStateImagesOrNativeDrawPaintsItsImage()
    {
        // There are no state images, so the button draws its plain Image stretched over the whole
        // client area.
        Btn b = new Btn { Size = new Size(10, 10), SizeMode = PictureBoxSizeMode.StretchImage, Image = Solid(Color.Green) };
        using (Host(b))
        {
            Assert.Equal(Color.Green.ToArgb(), b.Shown().ToArgb());
            b.RestImage = Solid(Color.Red);
            // Even with a rest image set, native drawing keeps showing the plain Image.
            b.UseNativeDraw = true;
            Assert.Equal(Color.Green.ToArgb(), b.Shown().ToArgb());
        }
    }

    [Fact]
    public void ExtensionedTextBoxKeepsItsPrefix()
    {
        ExtensionedTextBox t = new ExtensionedTextBox();
        using (Host(t))
        {
            // SetExtension puts the prefix in front of the text, so an empty box reads "ID-".
            t.SetExtension("ID-");
            Assert.Equal("ID-", t.Text);
            // Text assigned with only part of the prefix is rewritten to start with the full
            // prefix: "I-42" ends up as "ID--42".
            t.Text = "I-42";
            Assert.Equal("ID--42", t.Text);
            t.SelectionStart = 0;
            // Calling SetExtension again moves a caret that sits inside the prefix to just after
            // it, position 3.
            t.SetExtension("ID-");
            Assert.Equal(3, t.SelectionStart);
        }
    }

    [Fact]
    public void ExtensionedTextBoxKeepsItsSuffixAndCaretBeforeIt()
    {
        ExtensionedTextBox t = new ExtensionedTextBox();
        using (Host(t))
        {
            // Suffix mode: the extension is kept at the end instead.
            t.SetPrepend(false);
            t.SetExtension(".com");
            t.Text = "host";
            Assert.Equal("host.com", t.Text);
            t.SelectionStart = 7;
            // A caret inside the suffix (7 of 8 characters) is moved back to just before it,
            // position 4.
            t.SetExtension(".com");
            Assert.Equal(4, t.SelectionStart);
        }
    }

    [Fact]
    public void DisabledExtensionedTextBoxKeepsItsPrefixAndRaisesTextChanged()
    {
        ExtensionedTextBox t = new ExtensionedTextBox();
        int changes = 0;
        t.TextChanged += delegate { changes++; };
        using (Host(t))
        {
            t.SetExtension("ID-");
            // Disabling makes the box read-only, as the last assertion checks, yet a Text
            // assignment from code still gets the prefix.
            t.Enabled = false;
            // Reset after setup, so only events from the single assignment below are counted.
            changes = 0;
            t.Text = "x";
            Assert.Equal("ID-x", t.Text);
            // That single assignment raises TextChanged twice.
            Assert.Equal(2, changes);
            Assert.True(t.ReadOnly);
        }
    }

    /// <summary>
    /// A Label ordered by Key, so ListPanel's sorting can be checked through Key. CompareTo assumes
    /// the other object is a Row.
    /// </summary>
    class Row : Label, IComparable
    {
        public int Key;
        public int CompareTo(object o) { return Key.CompareTo(((Row)o).Key); }
    }

    /// <summary>
    /// Reads Key from column 0 of each row, top to bottom.
    /// </summary>
    static int[] Keys(ListPanel p)
    {
        int[] k = new int[p.RowCount];
        for (int i = 0; i < k.Length; i++) k[i] = ((Row)ListPanel.GetAnyControlAt(p, 0, i)).Key;
        return k;
    }

    [Fact]
    public void ListPanelKeepsRowsSortedOnAddRemoveAndUpdate()
    {
        ListPanel p = new ListPanel();
        Row r3 = new Row { Key = 3 }, r1 = new Row { Key = 1 }, r2 = new Row { Key = 2 };
        using (Host(p))
        {
            p.Add(r3);
            p.Add(r1);
            p.Add(r2);
            Assert.Equal(new[] { 1, 2, 3 }, Keys(p));
            r1.Key = 5;
            // Update moves a row after its key changes: key 5 goes from first place to last, then
            // key 0 goes back to first.
            p.Update(r1);
            Assert.Equal(new[] { 2, 3, 5 }, Keys(p));
            r1.Key = 0;
            p.Update(r1);
            Assert.Equal(new[] { 0, 2, 3 }, Keys(p));
            p.Remove(r2);
            Assert.Equal(new[] { 0, 3 }, Keys(p));
            // Removing a row also removes its row style, leaving one style per remaining row.
            Assert.Equal(2, p.RowStyles.Count);
            p.Clear();
            Assert.Equal(0, p.RowCount);
            Assert.Empty(p.Controls);
        }
    }

    [Fact]
    public void UnsortedListPanelKeepsInsertionOrder()
    {
        // With Sorted off, rows stay in the order added, even though Row is comparable.
        ListPanel p = new ListPanel { Sorted = false };
        using (Host(p))
        {
            p.Add(new Row { Key = 3 });
            p.Add(new Row { Key = 1 });
            Assert.Equal(new[] { 3, 1 }, Keys(p));
        }
    }

    [Fact]
    public void ImagedComboBoxGivesTypedSelectedItemAndDrawsItsBorder()
    {
        ImagedComboBox c = new ImagedComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Size = new Size(120, 21), Location = new Point(10, 10) };
        ImagedComboBoxItem a = new ImagedComboBoxItem { Text = "a", Tag = 1 }, b = new ImagedComboBoxItem { Text = "b", Tag = 2 };
        c.Items.Add(a);
        c.Items.Add(b);
        using (Form f = Host(c))
        {
            // Nothing is selected yet, and the typed SelectedItem returns null.
            Assert.Null(c.SelectedItem);
            c.SelectedIndex = 1;
            Assert.Same(b, c.SelectedItem);
            Assert.Equal("b", c.Text);
            c.BorderColor = Color.Red;
            c.Refresh();
            Application.DoEvents();
            using (Bitmap shot = new Bitmap(c.Width, c.Height))
            {
                // Copies the control from the screen, so this needs a real display. The pixel on
                // the left edge at half height must be the border colour.
                using (Graphics g = Graphics.FromImage(shot)) g.CopyFromScreen(c.PointToScreen(Point.Empty), Point.Empty, shot.Size);
                Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(0, c.Height / 2).ToArgb());
            }
            c.Items.Add("plain");
            c.SelectedIndex = 2;
            // The typed SelectedItem throws InvalidCastException when the selected entry is a
            // plain string rather than an ImagedComboBoxItem.
            Assert.Throws<InvalidCastException>(() => c.SelectedItem);
        }
    }

    class Box : CollapsibleBox
    {
        /// <summary>
        /// Holds the last argument passed to setExpanderImages; it stays null until the first call.
        /// </summary>
        public bool? Images;
        protected override void setExpanderImages(bool open) { Images = open; }
        /// <summary>
        /// Raises Click on the expander button as a user click would, without a window message.
        /// </summary>
        public void ClickExpander() { InvokeOnClick(bttnExpander, EventArgs.Empty); }
    }

    [Fact]
    public void CollapsibleBoxOpensAndClosesRaisingOpened()
    {
        // With AutoSize on and a 100-pixel panel in Panel2, the open height depends on Panel2, so
        // collapsing must shrink the box.
        Box box = new Box { AutoSize = true, HeaderHeight = 20, Width = 200 };
        box.Panel2.Controls.Add(new Panel { Height = 100, Dock = DockStyle.Top });
        box.Panel2.AutoSize = true;
        bool? raised = null;
        box.Opened += new CollapsibleBox.OpenedHandler((s, open) => { Assert.Same(box, s); raised = open; });
        using (Host(box))
        {
            // Taken after Host has laid the box out, so this is the open height.
            int openHeight = box.Height;
            // The expander click closes the box: Opened is raised with false, the closed images
            // are set, the content panel hides and the header panel stays.
            box.ClickExpander();
            Assert.False(box.Open);
            Assert.False(raised);
            Assert.False(box.Images);
            Assert.False(box.Panel2.Visible);
            Assert.True(box.Panel1.Visible);
            Assert.True(box.Height < openHeight);
            // Setting Open directly also raises Opened and restores the exact open height.
            box.Open = true;
            Assert.True(raised);
            Assert.True(box.Images);
            Assert.True(box.Panel2.Visible);
            Assert.Equal(openHeight, box.Height);
        }
    }

    [Fact]
    public void ErrorBoxShowsWithTooltipWhileItHasAMessage()
    {
        ErrorBox e = new ErrorBox { Visible = false };
        // The tooltip is a private field, read by reflection to check the text it shows for the
        // box.
        ToolTip tip = (ToolTip)typeof(ErrorBox).GetField("toolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(e);
        using (Host(e))
        {
            // A message shows the box, with that message as its tooltip; the second argument is an
            // optional link.
            e.SetError("bad", "http://127.0.0.1/help");
            Assert.True(e.Visible);
            Assert.Equal("bad", tip.GetToolTip(e));
            // Null and the empty string both hide the box again.
            e.SetError(null);
            Assert.False(e.Visible);
            e.SetError("worse");
            Assert.True(e.Visible);
            e.SetError("");
            Assert.False(e.Visible);
        }
    }
}
