/*
 * Tests the tab control two ways. One is direct, pressing tabs through a subclass that exposes
 * OnMouseDown. The other is inside a Windows Forms design surface, where Designed creates the
 * control through the designer host and drives its designer's verbs and window messages.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using LorriMex.Utilities.UI.Controls;
using LorriMex.Utilities.UI.Controls.Design;
using Xunit;

public class TabControlTests
{
	/// <summary>
	/// Exposes the protected mouse handler, so a click can be simulated without a window handle.
	/// </summary>
	class ClickableTabs : YaTabControl
	{
		public void Press(Point p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
	}

	/// <summary>
	/// Integer division, so a 75x20 rectangle at (0,0) gives (37,10).
	/// </summary>
	static Point Center(Rectangle r) { return new Point(r.X + r.Width / 2, r.Y + r.Height / 2); }

	static ClickableTabs TwoPages()
	{
		ClickableTabs tabs = new ClickableTabs { Size = new Size(300, 200) };
		tabs.Controls.Add(new YaTabPage { Text = "One" });
		tabs.Controls.Add(new YaTabPage { Text = "Two" });
		return tabs;
	}

	[Fact]
	public void ClickOnTabSelectsItsPage()
	{
		ClickableTabs tabs = TwoPages();
		tabs.Press(Center(tabs.GetTabBounds(1)));
		Assert.Equal(1, tabs.SelectedIndex);
		Assert.Same(tabs.Controls[1], tabs.SelectedTab);
		// The page that is no longer selected is hidden.
		Assert.False(tabs.Controls[0].Visible);
	}

	[Fact]
	public void SelectedIndexShowsOnlyThatPageUnderTheStrip()
	{
		ClickableTabs tabs = TwoPages();
		// Selecting 1 first hides page 0, so the next line has to bring it back.
		tabs.SelectedIndex = 1;
		tabs.SelectedIndex = 0;
		Assert.True(tabs.Controls[0].Visible);
		Assert.False(tabs.Controls[1].Visible);
		// The shown page fills exactly the display rectangle below the tab strip.
		Assert.Equal(tabs.DisplayRectangle, tabs.Controls[0].Bounds);
	}

	[Fact]
	public void TabPageRefusesNestedTabPage()
	{
		YaTabPage page = new YaTabPage();
		ArgumentException e = Assert.Throws<ArgumentException>(() => page.Controls.Add(new YaTabPage()));
		// A tab page inside a tab page is refused with ParamName "value", while other controls are
		// accepted.
		Assert.Equal("value", e.ParamName);
		page.Controls.Add(new Button());
		Assert.Single(page.Controls);
	}

	[Fact]
	public void TabPageStaysDockedFill()
	{
		YaTabPage page = new YaTabPage();
		page.Dock = DockStyle.Left;
		// Another dock style is overridden, so the page keeps Fill.
		Assert.Equal(DockStyle.Fill, page.Dock);
	}

	sealed class Designed : IDisposable
	{
		public DesignSurface Surface = new DesignSurface(typeof(Form));
		public IDesignerHost Host;
		public YaTabControl Tabs;
		public TabControlDesigner Designer;
		Form window;

		public Designed()
		{
			Host = (IDesignerHost)Surface.GetService(typeof(IDesignerHost));
			// CreateComponent sites the control in the host's container, which is what lets
			// GetDesigner return its designer.
			Tabs = (YaTabControl)Host.CreateComponent(typeof(YaTabControl));
			Tabs.Size = new Size(300, 200);
			((Form)Host.RootComponent).Controls.Add(Tabs);
			Designer = (TabControlDesigner)Host.GetDesigner(Tabs);
		}

		public void AddTab()
		{
			// The first verb adds a page and selects it. AddTab relies on that when it reads
			// SelectedTab.
			Designer.Verbs[0].Invoke();
			// Mono's Control.Name does not fall back to Site.Name as .NET's does; the designer reads page.Name.
			Control page = Tabs.SelectedTab;
			page.Name = page.Site.Name;
		}

		// Shows the design view so the control has a handle; messages then go through the designer's WndProc.
		public void Press(Point p)
		{
			window = new Form();
			window.Controls.Add((Control)Surface.View);
			window.Show();
			// lParam carries Y in the high 16 bits and X in the low 16, so the point (37, 10)
			// becomes 655397.
			Message m = Message.Create(Tabs.Handle, 0x0201, IntPtr.Zero, (IntPtr)((p.Y << 16) | p.X));
			// Passing the message through WindowTarget lets the designer's hook see it before the
			// control does.
			Tabs.WindowTarget.OnMessage(ref m);
		}

		public void Dispose()
		{
			Surface.Dispose();
			if (window != null)
				window.Dispose();
		}
	}

	[Fact]
	public void AddTabVerbAddsUniquelyNamedSelectedPages()
	{
		using (Designed d = new Designed())
		{
			d.AddTab();
			d.AddTab();
			Assert.Equal(2, d.Tabs.Controls.Count);
			// The designer gives the two pages distinct site names, and the page added last is the
			// selected one.
			Assert.Equal("-8921314281", d.Tabs.Controls[0].Site.Name);
			Assert.Equal("-8921314282", d.Tabs.Controls[1].Site.Name);
			Assert.Same(d.Tabs.Controls[1], d.Tabs.SelectedTab);
		}
	}

	[Fact]
	public void RemoveTabVerbDestroysSelectedPage()
	{
		using (Designed d = new Designed())
		{
			d.AddTab();
			d.AddTab();
			Control removed = d.Tabs.SelectedTab;
			d.Designer.Verbs[1].Invoke();
			Assert.Single(d.Tabs.Controls);
			// The removed page is also taken out of the container, so it loses its site.
			Assert.Null(removed.Site);
			Assert.Null(d.Host.Container.Components[removed.Name]);
			// Extra invocations, first with one page and then with none, must not throw; the last
			// one leaves the control empty.
			d.Designer.Verbs[1].Invoke();
			d.Designer.Verbs[1].Invoke();
			Assert.Empty(d.Tabs.Controls);
		}
	}

	[Fact]
	public void DesignerClickOnTabSelectsIt()
	{
		using (Designed d = new Designed())
		{
			d.AddTab();
			d.AddTab();
			d.Press(Center(d.Tabs.GetTabBounds(0)));
			Assert.Equal(0, d.Tabs.SelectedIndex);
		}
	}

	[Fact]
	public void DesignerClickOnRightArrowScrollsTabs()
	{
		using (Designed d = new Designed())
		{
			for (int i = 0; i < 4; i++)
				d.AddTab();
			// Narrowed after four pages are added, so the tabs no longer fit and the scroll arrows
			// come into play.
			d.Tabs.Width = 150;
			int x = d.Tabs.GetTabBounds(0).X;
			d.Press(Center(d.Tabs.GetRightArrowBounds()));
			Assert.Equal(x - 10, d.Tabs.GetTabBounds(0).X);
			// The arrow scrolls the strip by 10 pixels without changing the selection, which stays
			// on the last page added.
			Assert.Equal(3, d.Tabs.SelectedIndex);
		}
	}

	[Fact]
	public void PageTextEditGoesThroughPageDesigner()
	{
		using (Designed d = new Designed())
		{
			d.AddTab();
			PropertyDescriptor text = TypeDescriptor.GetProperties(d.Tabs.SelectedTab)["Text"];
			// The page designer shadows Text, so edits through the property descriptor go through
			// it.
			Assert.Equal(typeof(YaTabPageDesigner), text.ComponentType);
			text.SetValue(d.Tabs.SelectedTab, "Page");
			Assert.Equal("Page", d.Tabs.SelectedTab.Text);
		}
	}
}
