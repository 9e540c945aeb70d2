/*
 * An IconComboBox with double buffering, flat style and a drawn border, plus an item type for it.
 * The border is painted after message 0xf. Setting BorderColor replaces the pen with a 2-pixel one
 * and invalidates the control, and so does a resize. SelectedItem hides the base property and
 * returns the selection cast to ImagedComboBoxItem, or null when nothing is selected. A selected
 * item of any other type makes the cast throw InvalidCastException.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Ixledor.UiElements.vbAccelerator.Components.Controls;

namespace Ixledor.UiElements
{
    public class ImagedComboBox : IconComboBox
    {
        private Color borderColor;
        private Pen borderPen = new Pen(Color.Black);

        public ImagedComboBox()
        {
            this.DoubleBuffered = true;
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

        public new ImagedComboBoxItem SelectedItem
        {
            get
            {
                ImagedComboBoxItem item = null;
                if (base.SelectedItem != null) item = (ImagedComboBoxItem)base.SelectedItem;
                return item;
            }
        }
    }

    /// <summary>
    /// Adds nothing to IconComboItem. It is the type the ImagedComboBox SelectedItem property casts
    /// to.
    /// </summary>
    public class ImagedComboBoxItem : IconComboItem
    {
        public ImagedComboBoxItem()
            : base()
        {
        }
    }
}
