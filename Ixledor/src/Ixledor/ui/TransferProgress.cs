/*
 * Builds a small always-on-top progress window with no control box. It shows either a stepped bar
 * or a marquee, which the caller advances with SetValue and ends with Finish.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shown while dropped items are compressed before they are offered. A maximum of 0 shows a
/// bar without steps.
/// </summary>
internal sealed class TransferProgress : Form
{
    private readonly Label label = new Label();
    private readonly ProgressBar bar = new ProgressBar();

    public TransferProgress(String text, int maximum)
    {
        Text = ThemeProvider.GetTheme().NameShort + " File Transfer";
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        ControlBox = false;
        ShowInTaskbar = false;
        TopMost = true;
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = new Size(300, 64);

        label.Text = text;
        label.Dock = DockStyle.Top;
        label.Height = 32;
        bar.Dock = DockStyle.Bottom;
        // Minimum stays at its default of 0, so SetValue accepts 0 through maximum; ProgressBar
        // throws ArgumentOutOfRangeException outside that range.
        if (maximum > 0)
        {
            bar.Maximum = maximum;
        }
        else
        {
            bar.Style = ProgressBarStyle.Marquee;
        }
        Controls.Add(label);
        Controls.Add(bar);
    }

    public void SetValue(int value)
    {
        bar.Value = value;
    }

    public void Finish(String text)
    {
        // Switching to Blocks stops a marquee so the full bar shows.
        bar.Style = ProgressBarStyle.Blocks;
        bar.Value = bar.Maximum;
        label.Text = text;
    }
}
