/*
 * Shows a help text in a separate non-modal window titled with the theme's NameLong, so the call
 * returns at once. The text sits in a read-only scrolling box that fills the window. Below it is a
 * row with Close and, when showUpgrade is set, an Upgrade button that opens an IntroWizardForm.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shows a help text in its own window, with an upgrade button for editions that lack the
/// feature.
/// </summary>
internal static class StatusReporter
{
    public static void ShowHelp(string text, bool showUpgrade)
    {
        Form form = new Form();
        form.Name = "StatusReporter";
        form.Text = ThemeProvider.GetTheme().NameLong;
        form.ClientSize = new Size(420, 300);
        TextBox box = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Text = text };
        // With right-to-left flow, the first button added (Close) sits at the right edge and
        // Upgrade goes to its left.
        FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
        Button close = new Button { Text = "Close" };
        close.Click += delegate { form.Close(); };
        buttons.Controls.Add(close);
        if (showUpgrade)
        {
            Button upgrade = new Button { Text = "Upgrade", AutoSize = true };
            upgrade.Click += delegate { new IntroWizardForm(false).Show(); };
            buttons.Controls.Add(upgrade);
        }
        // The fill box is added before the bottom panel so the panel docks first and the box fills
        // only the space left above it.
        form.Controls.Add(box);
        form.Controls.Add(buttons);
        // Setting an empty selection once the window is shown stops the whole text from appearing
        // selected when the box gets focus.
        form.Shown += delegate { box.Select(0, 0); };
        form.Show();
    }
}
