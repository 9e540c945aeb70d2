using System.Drawing;
using System.Windows.Forms;

public partial class AppSession
{
    internal static readonly LicenseEntry bmm = new LicenseEntry();
}

/// <summary>
/// The licence entry: asks for a code and activates it.
/// </summary>
internal sealed class LicenseEntry
{
    public void alr()
    {
        Form form = new Form();
        form.Name = "LicenseEntry";
        form.Text = ThemeProvider.GetTheme().NameLong;
        form.ClientSize = new Size(360, 70);
        form.FormBorderStyle = FormBorderStyle.FixedDialog;
        form.StartPosition = FormStartPosition.CenterScreen;
        TextBox code = new TextBox { Location = new Point(10, 10), Width = 340 };
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(194, 38) };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 38) };
        form.Controls.AddRange(new Control[] { code, ok, cancel });
        form.AcceptButton = ok;
        form.CancelButton = cancel;
        if (form.ShowDialog() == DialogResult.OK)
        {
            ActivationService.atz(code.Text, null);
        }
        form.Dispose();
    }
}
