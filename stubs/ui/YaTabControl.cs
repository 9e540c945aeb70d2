// Stand-in for the outside LorriMex YaTabControl (LorriMex.Utilities.UI.Controls.YaTabControl) and its
// ShapeRendererBase: an owner-drawn tab control whose pages are YaTabPage child controls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public class ShapeRendererBase
{
	// Draws one tab at the origin of g, size wide and high; the control translates g to the tab.
	public virtual void Render(Color topColor, Color bottomColor, Color bevelColor, Color bevelHighlightColor, Color focusColor, bool selected, DockStyle ds, Graphics g, SizeF size)
	{
		using (Brush b = new SolidBrush(selected ? topColor : bottomColor))
			g.FillRectangle(b, 0, 0, size.Width, size.Height);
		using (Pen p = new Pen(focusColor))
			g.DrawRectangle(p, 0, 0, size.Width - 1, size.Height);
	}
}

namespace LorriMex.Utilities.UI.Controls
{
	[Designer(typeof(TabControlDesigner))]
	public class YaTabControl : Control
	{
		private const int Indent = 8, ArrowWidth = 16;
		private Control selected;
		private int scrollOffset;
		private int scrollButtonStyle;
		private ShapeRendererBase tabRenderer = new ShapeRendererBase();

		public YaTabControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		// 0: scroll arrows are shown while the tabs do not fit; any other value: never.
		public int ScrollButtonStyle
		{
			get { return scrollButtonStyle; }
			set { scrollButtonStyle = value; Invalidate(); }
		}

		public ShapeRendererBase TabRenderer
		{
			get { return tabRenderer; }
			set { tabRenderer = value ?? new ShapeRendererBase(); Invalidate(); }
		}

		public int SelectedIndex
		{
			get { return selected == null ? -1 : Controls.IndexOf(selected); }
			set
			{
				selected = value < 0 ? null : Controls[value];
				foreach (Control c in Controls)
					c.Visible = c == selected;
				Invalidate();
			}
		}

		public YaTabPage SelectedTab
		{
			get { return selected as YaTabPage; }
			set { SelectedIndex = value == null ? -1 : Controls.IndexOf(value); }
		}

		private int StripHeight
		{
			get { return Font.Height + 10; }
		}

		public override Rectangle DisplayRectangle
		{
			get { return new Rectangle(0, StripHeight, Width, Math.Max(0, Height - StripHeight)); }
		}

		private int TabWidth(int i)
		{
			return TextRenderer.MeasureText(Controls[i].Text, Font).Width + 2 * Indent;
		}

		private int Overflow()
		{
			int w = Indent;
			for (int i = 0; i < Controls.Count; i++)
				w += TabWidth(i);
			return Math.Max(0, w + Indent - Width);
		}

		private bool ArrowsShown
		{
			get { return scrollButtonStyle == 0 && Overflow() > 0; }
		}

		public Rectangle GetTabBounds(int index)
		{
			int x = Indent - scrollOffset;
			for (int i = 0; i < index; i++)
				x += TabWidth(i);
			return new Rectangle(x, 0, TabWidth(index), StripHeight);
		}

		public Rectangle GetLeftArrowBounds()
		{
			return ArrowsShown ? new Rectangle(Width - 2 * ArrowWidth, 2, ArrowWidth, StripHeight - 4) : Rectangle.Empty;
		}

		public Rectangle GetRightArrowBounds()
		{
			return ArrowsShown ? new Rectangle(Width - ArrowWidth, 2, ArrowWidth, StripHeight - 4) : Rectangle.Empty;
		}

		// Moves the tab strip by delta pixels (negative towards the first tab), within the overflow.
		public void ScrollTabs(int delta)
		{
			int max = Overflow();
			if (max > 0)
				max += 2 * ArrowWidth;
			scrollOffset = Math.Max(0, Math.Min(max, scrollOffset + delta));
			Invalidate();
		}

		public EventArgs GetTabEventArgs()
		{
			return EventArgs.Empty;
		}

		public void NotifyTabTextChanged(EventArgs e)
		{
			ScrollTabs(0);
		}

		private void OnPageTextChanged(object sender, EventArgs e)
		{
			NotifyTabTextChanged(GetTabEventArgs());
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			e.Control.TextChanged += OnPageTextChanged;
			if (selected == null)
				SelectedIndex = Controls.IndexOf(e.Control);
			else
				e.Control.Visible = false;
			ScrollTabs(0);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			e.Control.TextChanged -= OnPageTextChanged;
			if (e.Control == selected)
				SelectedIndex = Controls.Count > 0 ? 0 : -1;
			ScrollTabs(0);
		}

		// Hidden pages keep the page area too, so their contents lay out before they are shown.
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			foreach (Control c in Controls)
				c.Bounds = DisplayRectangle;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (GetLeftArrowBounds().Contains(e.Location))
				ScrollTabs(-10);
			else if (GetRightArrowBounds().Contains(e.Location))
				ScrollTabs(10);
			else
				for (int i = 0; i < Controls.Count; i++)
					if (GetTabBounds(i).Contains(e.Location))
						SelectedIndex = i;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			int sel = SelectedIndex;
			Color page = selected == null ? BackColor : selected.BackColor;
			using (Pen p = new Pen(SystemColors.ControlDark))
				g.DrawLine(p, 0, StripHeight - 1, Width, StripHeight - 1);
			for (int n = 0; n <= Controls.Count; n++)
			{
				// The selected tab is drawn last, over its neighbours.
				int i = n == Controls.Count ? sel : n;
				if (i < 0 || (n < Controls.Count && i == sel))
					continue;
				Rectangle r = GetTabBounds(i);
				g.TranslateTransform(r.X, r.Y + 1);
				tabRenderer.Render(page, SystemColors.ControlLight, SystemColors.ControlDark, SystemColors.ControlLightLight, SystemColors.ControlDark, i == sel, DockStyle.Top, g, new SizeF(r.Width, r.Height - 2));
				g.ResetTransform();
				TextRenderer.DrawText(g, Controls[i].Text, Font, r, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
			}
			if (ArrowsShown)
			{
				ControlPaint.DrawScrollButton(g, GetLeftArrowBounds(), ScrollButton.Left, scrollOffset > 0 ? ButtonState.Normal : ButtonState.Inactive);
				ControlPaint.DrawScrollButton(g, GetRightArrowBounds(), ScrollButton.Right, ButtonState.Normal);
			}
			base.OnPaint(e);
		}
	}
}
