using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Lets the user choose one of the named networks: its index, or -1 when cancelled.
/// </summary>
internal static class NetworkPicker
{
    public static int Pick(string title, string text, string[] names)
    {
        using (Form form = new Form())
        {
            form.Name = "NetworkPicker";
            form.Text = title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            form.MaximizeBox = form.MinimizeBox = false;
            FlowLayoutPanel layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
            Label label = new Label { Text = text, AutoSize = true, MaximumSize = new Size(300, 0) };
            ListBox list = new ListBox { Size = new Size(300, 120) };
            list.Items.AddRange(names);
            list.SelectedIndex = 0;
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            list.DoubleClick += delegate { form.DialogResult = DialogResult.OK; };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            layout.Controls.AddRange(new Control[] { label, list, buttons });
            form.Controls.Add(layout);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            return form.ShowDialog() == DialogResult.OK ? list.SelectedIndex : -1;
        }
    }
}
