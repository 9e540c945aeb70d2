/*
 * A ComboBox in flat style that draws a rectangular border over its client area after the base
 * control processes message 0xf. Setting BorderColor replaces the pen with a 2-pixel pen in that
 * color and invalidates the control. A resize also invalidates it, so the border is redrawn to the
 * new size.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Ixledor.UiElements
{
    [ToolboxBitmap(typeof(ComboBox))]
    public class FlatComboBox : ComboBox
    {
        private Color borderColor;
        private Pen borderPen = new Pen(Color.Black);

        public FlatComboBox()
        {
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == 0xf)
            {
                using (Graphics g = CreateGraphics())
                    g.DrawRectangle(borderPen, ClientRectangle);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                borderPen.Dispose();
                borderPen = new Pen(borderColor, 2);
                this.Invalidate();
            }
        }

    }
}
