/*
 * A Panel that can take keyboard focus. It is marked selectable and a tab stop, and it takes focus
 * on mouse down. Arrow keys count as input keys, so they reach its key events instead of moving
 * focus to another control. Entering and leaving invalidate the panel so paint code can reflect
 * focus, and ShowFocusCues returning false suppresses the standard focus rectangle.
 */
using System;
using System.Windows.Forms;

namespace Ixledor.UiElements
{
    public class SelectablePanel : Panel
    {
        public SelectablePanel()
            : base()
        {
            this.SetStyle(ControlStyles.Selectable, true);
            this.TabStop = true;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Focus();
            base.OnMouseDown(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Up || keyData == Keys.Down) return true;
            if (keyData == Keys.Left || keyData == Keys.Right) return true;
            return base.IsInputKey(keyData);
        }

        protected override void OnEnter(EventArgs e)
        {
            this.Invalidate();
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            this.Invalidate();
            base.OnLeave(e);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        protected override bool ShowFocusCues
        {
            get { return false; }
        }
    }
}
