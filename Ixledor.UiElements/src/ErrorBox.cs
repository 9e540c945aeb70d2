using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Ixledor.UiElements
{
    /// <summary>
    /// Error or warning icon: shown with its message as tooltip while there is a message, hidden
    /// otherwise. A click opens the help link given with the message, if any.
    /// </summary>
    public class ErrorBox : PictureBox
    {
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ErrorBox));

        private ToolTip toolTip = new ToolTip();
        private string url;

        public void SetError(string text)
        {
            SetError(text, null);
        }

        public void SetError(string text, string url)
        {
            this.url = url;
            toolTip.SetToolTip(this, text);
            this.Cursor = string.IsNullOrEmpty(url) ? Cursors.Default : Cursors.Hand;
            this.Visible = !string.IsNullOrEmpty(text);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (string.IsNullOrEmpty(url)) return;
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                log.Error("ErrorBox link " + url, ex);
            }
        }
    }
}
