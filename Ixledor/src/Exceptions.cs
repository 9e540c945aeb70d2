using System;
using System.Windows.Forms;
using log4net;

namespace Ixledor.ui
{
    /// <summary>
    /// Logs an error or warning and shows it in a message box on the main window's thread.
    /// </summary>
    internal static class Exceptions
    {
        public static void ShowErrorForException(Errors error, string title, ILog log, Exception ex)
        {
            log.Error(title + ": " + error.errorText, ex);
            Show(error.errorText + Environment.NewLine + "(0x" + error.errorCode.ToString("X8") + ")", title, MessageBoxIcon.Error);
        }

        public static void ShowError(Errors error, string title, ILog log)
        {
            log.Error(title + ": " + error.errorText + " (0x" + error.errorCode.ToString("X8") + ")");
            Show(error.errorText + Environment.NewLine + "(0x" + error.errorCode.ToString("X8") + ")", title, MessageBoxIcon.Error);
        }

        public static void ShowWarning(ILog log, string title, string text)
        {
            log.Warn(title + ": " + text);
            Show(text, title, MessageBoxIcon.Warning);
        }

        private static void Show(string text, string title, MessageBoxIcon icon)
        {
            AppSession.OnUiThread(() => MessageBox.Show(text, title, MessageBoxButtons.OK, icon));
        }
    }
}
