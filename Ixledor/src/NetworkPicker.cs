using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Lets the user choose one of the named networks: its index, or -1 when cancelled.
/// </summary>
internal static class NetworkPicker
{
    public static int Pick(string title, string text, string[] names)
    {
        ListBox list = new ListBox { Size = new Size(300, 120) };
        list.Items.AddRange(names);
        list.SelectedIndex = 0;
        using (Form form = WarningPrompt.NewDialog("NetworkPicker", title, text, 300, list))
        {
            list.DoubleClick += delegate { form.DialogResult = DialogResult.OK; };
            return form.ShowDialog() == DialogResult.OK ? list.SelectedIndex : -1;
        }
    }
}
