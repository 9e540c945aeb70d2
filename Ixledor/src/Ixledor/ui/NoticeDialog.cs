/*
 * Builds a fixed-size, centred notice with a message, a check box and an OK button, and passes
 * each change of the check box to whoever set CheckedCallback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A notice with a "do not show again" style check box; CheckedCallback hears each change of it.
/// </summary>
internal sealed class NoticeDialog : Form
{
    public delegate void ActionCallback(bool isChecked);

    /// <summary>
    /// This is a public field, so a caller assigns it after construction; while it is null, check
    /// box changes are ignored.
    /// </summary>
    public ActionCallback CheckedCallback;

    public NoticeDialog(String title, String message, String checkText)
    {
        Text = title;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = new Size(340, 140);

        Label text = new Label();
        text.Dock = DockStyle.Fill;
        text.Padding = new Padding(8);
        text.Text = message;

        CheckBox check = new CheckBox();
        check.Text = checkText;
        check.Dock = DockStyle.Bottom;
        check.CheckedChanged += (s, e) =>
        {
            if (CheckedCallback != null) CheckedCallback(check.Checked);
        };

        Button ok = new Button();
        ok.Text = "OK";
        ok.DialogResult = DialogResult.OK;
        ok.Dock = DockStyle.Bottom;
        AcceptButton = ok;

        // Docked controls are laid out from the last one added, so OK takes the bottom edge, the
        // check box sits just above it, and the label fills the rest.
        Controls.Add(text);
        Controls.Add(check);
        Controls.Add(ok);
    }
}
