/*
 * Keeps a fixed extension string at the start or end of a TextBox's text, and keeps the caret and
 * selection out of it. SetExtension, SetPrepend and OnTextChanged each run ModifyText and then
 * MaintainSelection. The key and mouse overrides run MaintainSelection after the base handler, so
 * a click or arrow key that lands inside the extension is pulled back out. While disabled, the
 * control is read-only and gray and skips its input handlers. A border is drawn over the client
 * area with a pen whose color BorderColor sets.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixledor.UiElements
{
    [ToolboxBitmap(typeof(TextBox))]
    public class ExtensionedTextBox : TextBox
    {
        /// <summary>
        /// Receives the exceptions caught in ModifyText.
        /// </summary>
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ExtensionedTextBox));
        private Color borderColor;

        /// <summary>
        /// With the default empty extension, StartsWith and EndsWith are always true, so ModifyText
        /// leaves the text unchanged.
        /// </summary>
        private string extension = string.Empty;
        private string priorText = string.Empty;
        /// <summary>
        /// True puts the extension in front of the text; false puts it after.
        /// </summary>
        private bool prepend = true;

        /// <summary>
        /// Black 1-pixel pen used until BorderColor replaces it with a 2-pixel pen.
        /// </summary>
        private Pen borderPen = new Pen(Color.Black);

        public ExtensionedTextBox()
        {
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // The border is drawn only after the base control has processed message 0xf, so the
            // base painting cannot cover it.
            if (m.Msg == 0xf)
            {
                using (Graphics g = CreateGraphics())
                    g.DrawRectangle(borderPen, ClientRectangle);
            }
        }

        /// <summary>
        /// The old extension is not stripped first. For example, changing "ab:" to "cd:" on the
        /// text "ab:x" gives "cd:ab:x", because the first characters differ and nothing is cut.
        /// </summary>
        public void SetExtension(string extension)
        {
            this.extension = extension;
            ModifyText();
            MaintainSelection();
        }

        public void SetPrepend(bool prepend)
        {
            this.prepend = prepend;
            ModifyText();
            MaintainSelection();
        }

        /// <summary>
        /// Setting Text inside ModifyText raises TextChanged again. The nested call finds the
        /// extension already in place and stops, so the recursion is one level deep.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ModifyText();
            MaintainSelection();
        }

        private void ModifyText()
        {
            try
            {
                if (prepend)
                {
                    if (!this.Text.StartsWith(extension))
                    {
                        // Counts how many leading characters still match the extension, cuts them
                        // off and puts the full extension back. For example, with extension "ID-"
                        // and text "ID5" after the dash is deleted, the counter stops at 2 and the
                        // result is "ID-5".
                        int diffIndex = 0;
                        for (diffIndex = 0; diffIndex < extension.Length && diffIndex < this.Text.Length; diffIndex++)
                        {
                            if (extension[diffIndex] != this.Text[diffIndex])
                                break;
                        }
                        string newText = this.Text.Substring(diffIndex);
                        this.Text = extension + newText;
                    }
                }
                else
                {
                    if (!this.Text.EndsWith(extension))
                    {
                        // Mirrors the prefix case from the right end. The count of trailing
                        // characters that match the tail of the extension is removed before the
                        // full extension is appended.
                        int diffIndex = 0;
                        for (diffIndex = 0; diffIndex < extension.Length && diffIndex < this.Text.Length; diffIndex++)
                        {
                            if (extension[extension.Length - diffIndex - 1] != this.Text[this.Text.Length - diffIndex - 1])
                                break;
                        }
                        string newText = this.Text.Substring(0, this.Text.Length - diffIndex);
                        this.Text = newText + extension;
                    }
                }
                // Only assigned here.
                priorText = this.Text;
            }
            catch (Exception ex)
            {
                // The error is logged with the control's name and not rethrown, so the text stays
                // as it was when the exception occurred.
                log.Error(Name + " ExtText Changed", ex);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Returning before base while disabled means MouseDown handlers are not raised either.
            // The overrides below follow the same pattern.
            if (!this.Enabled) return;
            base.OnMouseDown(e);
            MaintainSelection();
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (!this.Enabled) return;
            base.OnMouseUp(mevent);
            MaintainSelection();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (!this.Enabled) return;
            base.OnMouseClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (!this.Enabled) return;
            base.OnMouseWheel(e);
            MaintainSelection();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (!this.Enabled) return;
            base.OnMouseDoubleClick(e);
            MaintainSelection();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (!this.Enabled) return;
            base.OnKeyUp(e);
            MaintainSelection();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!this.Enabled) return;
            base.OnKeyDown(e);
            MaintainSelection();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (this.Enabled)
            {
                this.BackColor = Color.White;
                this.ReadOnly = false;
            }
            else
            {
                this.ReadOnly = true;
                this.BackColor = SystemColors.Control;
                // Releases any mouse capture so a disabled control does not keep receiving mouse
                // input.
                this.Capture = false;
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            // Returning before base while disabled suppresses the Enter event. OnGotFocus does the
            // same for GotFocus.
            if (!this.Enabled) return;
            base.OnEnter(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            if (!this.Enabled) return;
            base.OnGotFocus(e);
        }

        protected override void OnClick(EventArgs e)
        {
            if (!this.Enabled) return;
            base.OnClick(e);
        }

        /// <summary>
        /// In prefix mode, only the caret start is pushed to just after the extension. In suffix
        /// mode, both start and length are clamped to end at Text.Length minus the extension
        /// length. For example, with "abc.txt" and extension ".txt", a selection from 2 with length
        /// 5 becomes length 1, and a start of 6 moves to 3.
        /// </summary>
        private void MaintainSelection()
        {
            if (prepend)
            {
                if (this.SelectionStart < extension.Length) this.SelectionStart = extension.Length;
            }
            else
            {
                if (this.SelectionStart > this.Text.Length - extension.Length) this.SelectionStart = this.Text.Length - extension.Length;
                if (this.SelectionStart + this.SelectionLength > this.Text.Length - extension.Length)
                    this.SelectionLength = this.Text.Length - extension.Length - this.SelectionStart;
            }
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
                // The previous pen is disposed before the replacement is created. Invalidate
                // forces a repaint so the new border appears. Until this setter runs, the getter
                // returns an empty Color even though the pen is black.
                borderPen.Dispose();
                borderPen = new Pen(borderColor, 2);
                this.Invalidate();
            }
        }
    }
}
