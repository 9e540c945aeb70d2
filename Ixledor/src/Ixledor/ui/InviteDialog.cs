using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shown after files were offered to a device that does not run the file share service: the
/// offer waits there until the device runs it.
/// </summary>
internal sealed class InviteDialog : Form
{
    public InviteDialog(String ip, bool apple)
    {
        String name = ThemeProvider.GetTheme().NameShort;
        Text = name + " File Transfer";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = new Size(340, 120);

        Label message = new Label();
        message.Dock = DockStyle.Fill;
        message.Padding = new Padding(8);
        message.Text = "The device at " + ip + " does not run the " + name + " file share. " +
                       (apple ? "Install the " + name + " app from the App Store on it"
                              : "Install " + name + " on it") +
                       " to receive the files offered to it.";

        Button ok = new Button();
        ok.Text = "OK";
        ok.DialogResult = DialogResult.OK;
        ok.Dock = DockStyle.Bottom;
        AcceptButton = ok;

        Controls.Add(message);
        Controls.Add(ok);
    }
}
