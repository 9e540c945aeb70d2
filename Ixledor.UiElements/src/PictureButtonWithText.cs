/*
 * Paints a caption centered on a PictureButton, over whatever the base paint draws, in bold white
 * 10-point Microsoft Sans Serif. setText stores the caption and invalidates the control so the
 * next paint shows it. The format, font and brush are created and disposed on every paint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixledor.UiElements
{
    public class PictureButtonWithText : PictureButton
    {
        string text = "";

        public PictureButtonWithText()
            : base()
        {
        }

        public void setText(string text)
        {
            this.text = text;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            DrawText(pe.Graphics, text);
        }

        private void DrawText(Graphics g, string t)
        {
            using (StringFormat f = new StringFormat())
            using (Font font = new System.Drawing.Font("Microsoft Sans Serif", 10, System.Drawing.FontStyle.Bold))
            using (SolidBrush brush = new SolidBrush(Color.White))
            {
                f.Alignment = StringAlignment.Center;
                f.LineAlignment = StringAlignment.Center;
                g.DrawString(t, font, brush, this.DisplayRectangle, f);
            }
        }
    }
}
