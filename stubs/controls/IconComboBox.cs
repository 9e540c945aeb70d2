// Stand-in for the outside vbAccelerator icon combo box (vbAccelerator.Components.Controls IconComboBox and
// IconComboItem): an owner-drawn combo box that draws each item's image from its ImageList and then its text.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixledor.UiElements.vbAccelerator.Components.Controls
{
    public class IconComboBox : ComboBox
    {
        public enum DrawingStyle
        {
            Simple,
            RaisedInner
        }

        public DrawingStyle BorderStyle { get; set; }
        public DrawingStyle HighlightStyle { get; set; }
        public bool AutoComplete { get; set; }
        public bool FullRowSelect { get; set; }
        public bool GridLines { get; set; }
        public bool TextBoxIcon { get; set; } = true;
        public ImageList ImageList { get; set; }
        public int IndentationSize { get; set; }

        public IconComboBox()
        {
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            if (ImageList != null) e.ItemHeight = Math.Max(e.ItemHeight, ImageList.ImageSize.Height);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0 || e.Index >= Items.Count) return;
            IconComboItem item = Items[e.Index] as IconComboItem;
            int x = e.Bounds.Left;
            bool edit = (e.State & DrawItemState.ComboBoxEdit) != 0;
            if (item != null && ImageList != null && item.Icon >= 0 && item.Icon < ImageList.Images.Count && (TextBoxIcon || !edit))
            {
                e.Graphics.DrawImage(ImageList.Images[item.Icon], x, e.Bounds.Top + (e.Bounds.Height - ImageList.ImageSize.Height) / 2, ImageList.ImageSize.Width, ImageList.ImageSize.Height);
                x += ImageList.ImageSize.Width + 2;
            }
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, new Rectangle(x, e.Bounds.Top, e.Bounds.Right - x, e.Bounds.Height), e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            e.DrawFocusRectangle();
        }
    }

    public class IconComboItem
    {
        public string Text { get; set; }
        public object Tag { get; set; }
        public int Icon { get; set; } = -1;

        public override string ToString()
        {
            return Text;
        }
    }
}
