/*
 * Draws a picture box whose image follows the user's interaction. Mouse and focus events set a
 * hovering flag, and key and mouse button events set a pressed flag. Each handler invalidates the
 * control, so OnPaint chooses an image from those flags and Enabled, and DrawImage places it
 * according to SizeMode. The state images are plain properties read at paint time, and
 * UseNativeDraw turns the state logic off so the control paints as an ordinary PictureBox.
 */
using log4net;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixledor.UiElements
{
    /// <summary>
    /// Picture box that swaps images for the pressed, hover, disabled and rest states; when no
    /// state image applies it uses normal PictureBox drawing.
    /// </summary>
    public class PictureButton : PictureBox
    {
        /// <summary>
        /// One logger shared by all instances; OnPaint's catch block writes to it.
        /// </summary>
        protected static readonly ILog log = LogManager.GetLogger(typeof(PictureButton));

        private Image _hoverImage;
        private Image _pressedImage;
        private Image _restImage;
        private Image _activeImage;
        private Image _disabledImage;

        /// <summary>
        /// Set both when the mouse pointer enters and when keyboard focus arrives; either leave
        /// event clears it, even if the other source still applies.
        /// </summary>
        private bool hovering;

        /// <summary>
        /// Set by any key or mouse button going down and cleared by the next up event; OnPaint
        /// reads it only while the control is enabled.
        /// </summary>
        private bool pressed;

        /// <summary>
        /// When true, OnPaint goes straight to the base paint and no state image is drawn.
        /// </summary>
        private bool useNativeDraw;

        public PictureButton()
        {
            // With Zoom as the default, DrawImage draws state images over the whole
            // DisplayRectangle.
            this.SizeMode = PictureBoxSizeMode.Zoom;
            // Double buffering keeps the repaints caused by each hover or press change from
            // flickering.
            this.DoubleBuffered = true;
        }

        [Description("Icon during mouveover")]
        [Category("Appearance")]
        [Localizable(true)]
        [Browsable(true)]
        [AmbientValue((string)null)]
        public Image HoverImage
        {
            get
            {
                return _hoverImage;
            }
            set
            {
                // The image setters only store the value and do not invalidate, so a new image
                // shows at the next repaint.
                _hoverImage = value;
            }
        }

        [Category("Appearance")]
        [Localizable(true)]
        [Browsable(true)]
        [AmbientValue((string)null)]
        [Description("Icon while pressed")]
        public Image PressedImage
        {
            get
            {
                return _pressedImage;
            }
            set
            {
                _pressedImage = value;
            }
        }

        [Category("Appearance")]
        [Localizable(true)]
        [Browsable(true)]
        [AmbientValue((string)null)]
        [Description("Icon while control is at rest")]
        public Image RestImage
        {
            get
            {
                return _restImage;
            }
            set
            {
                _restImage = value;
            }
        }

        [Category("Appearance")]
        [Localizable(true)]
        [Browsable(true)]
        [AmbientValue((string)null)]
        [Description("Icon while control is active")]
        public Image ActiveImage
        {
            get
            {
                return _activeImage;
            }
            set
            {
                _activeImage = value;
            }
        }

        [Category("Appearance")]
        [Localizable(true)]
        [Browsable(true)]
        [AmbientValue((string)null)]
        [Description("Icon while control is disabled")]
        public Image DisabledImage
        {
            get
            {
                return _disabledImage;
            }
            set
            {
                _disabledImage = value;
            }
        }

        public bool UseNativeDraw
        {
            get
            {
                return useNativeDraw;
            }
            set
            {
                useNativeDraw = value;
            }
        }

        /// <summary>
        /// Priority order: pressed, hover, disabled, rest, then the base paint. Pressed and hover
        /// images are used only while the control is enabled.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                // The base paint draws the Image property and raises the Paint event; the
                // state-image branches below skip it, so Paint handlers run only on this path and
                // on the final fallback.
                if (useNativeDraw)
                {
                    base.OnPaint(pe);
                    return;
                }
                // Example: the control is enabled, pressed with no PressedImage set, and hovering
                // with a HoverImage set; the first test fails and the hover image is drawn.
                if (this.Enabled && pressed && _pressedImage != null) DrawImage(pe.Graphics, _pressedImage);
                else if (this.Enabled && hovering && _hoverImage != null)
                    DrawImage(pe.Graphics, _hoverImage);
                else if (!this.Enabled && _disabledImage != null)
                    DrawImage(pe.Graphics, _disabledImage);
                else if (_restImage != null) DrawImage(pe.Graphics, _restImage);
                else base.OnPaint(pe);
            }
            catch (Exception ex)
            {
                // Paint errors are logged and swallowed, so a failed image draw never throws out
                // of OnPaint.
                log.Error("PictureButton error " + this.Name, ex);
            }
        }

        /// <summary>
        /// Every size mode except Normal draws the image stretched to DisplayRectangle; Normal
        /// draws it unscaled at the origin.
        /// </summary>
        private void DrawImage(Graphics g, Image img)
        {
            switch (this.SizeMode)
            {
                case PictureBoxSizeMode.StretchImage:
                    g.DrawImage(img, this.DisplayRectangle);
                    break;
                case PictureBoxSizeMode.Zoom:
                    g.DrawImage(img, this.DisplayRectangle);
                    break;
                case PictureBoxSizeMode.AutoSize:
                    g.DrawImage(img, this.DisplayRectangle);
                    break;
                case PictureBoxSizeMode.CenterImage:
                    g.DrawImage(img, this.DisplayRectangle);
                    break;
                // Default shares the Normal branch, so any SizeMode value not listed draws the
                // image unscaled at the top-left corner.
                default:
                case PictureBoxSizeMode.Normal:
                    g.DrawImage(img, 0, 0);
                    break;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hovering = true;
            this.Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Clearing the flag and invalidating makes the next paint fall back from the hover
            // image to the disabled or rest image.
            hovering = false;
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Keyboard focus shows the hover image, just as the mouse pointer does.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            hovering = true;
            this.Invalidate();
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            hovering = false;
            this.Invalidate();
            base.OnLeave(e);
        }

        /// <summary>
        /// Any key down shows the pressed image until the matching key up.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            pressed = true;
            this.Invalidate();
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            pressed = false;
            this.Invalidate();
            base.OnKeyUp(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Any mouse button counts, not just the left one.
            pressed = true;
            this.Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            this.Invalidate();
            base.OnMouseUp(e);
        }
    }
}
