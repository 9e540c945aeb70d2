/*
 * Shows a modal warning with OK, Cancel and a "don't show again" check box. It returns both the
 * button chosen and the box's state. NewDialog builds the auto-sizing dialog, and Show passes in
 * the check box as the control placed between the text and the buttons.
 */
using System.Drawing;
using System.Windows.Forms;

internal sealed class WarningResult
{
    /// <summary>
    /// OK or Cancel from the buttons. Closing the window or pressing Escape also gives Cancel.
    /// </summary>
    public DialogResult Result;
    public bool DontShowAgain;
}

/// <summary>
/// A warning with OK and Cancel and a "don't show again" box.
/// </summary>
internal static class WarningPrompt
{
    public static WarningResult Show(string title, string text)
    {
        // The dialog is built, shown and read inside the delegate passed to AppSession.OnUiThread,
        // whose result is returned.
        return AppSession.OnUiThread(() =>
        {
            CheckBox dontShow = new CheckBox { Text = "Don't show this again", AutoSize = true };
            using (Form form = NewDialog("WarningPrompt", title, text, 360, dontShow))
            {
                WarningResult result = new WarningResult();
                result.Result = form.ShowDialog();
                // Read inside the using block, after the dialog closes but before the form and its
                // check box are disposed.
                result.DontShowAgain = dontShow.Checked;
                return result;
            }
        });
    }

    /// <summary>
    /// A fixed dialog sized to its content: the text, the given control, then OK and Cancel.
    /// </summary>
    internal static Form NewDialog(string name, string title, string text, int width, Control body)
    {
        Form form = new Form();
        form.Name = name;
        form.Text = title;
        form.FormBorderStyle = FormBorderStyle.FixedDialog;
        form.StartPosition = FormStartPosition.CenterScreen;
        // AutoSize with GrowAndShrink makes the form fit the layout panel in both directions.
        form.AutoSize = true;
        form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        form.MaximizeBox = form.MinimizeBox = false;
        FlowLayoutPanel layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
        // A maximum height of 0 leaves the height unlimited, so the text wraps at the width (360
        // pixels from Show) and grows downwards.
        Label label = new Label { Text = text, AutoSize = true, MaximumSize = new Size(width, 0) };
        FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        buttons.Controls.AddRange(new Control[] { ok, cancel });
        layout.Controls.AddRange(new Control[] { label, body, buttons });
        form.Controls.Add(layout);
        // Enter presses OK and Escape presses Cancel.
        form.AcceptButton = ok;
        form.CancelButton = cancel;
        return form;
    }
}
