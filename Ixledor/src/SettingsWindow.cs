/*
 * Builds an auto-sized two-column form: a bold header spanning both columns for each collection,
 * then a label and text box for each setting, followed by a red error label and the buttons. Save
 * first parses and validates every box and lists all failures together. Once all pass, it writes
 * the values, pushes every setting through ClientManager.Call, runs the handlers and closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using Ixledor.Plugin.Settings;
using Ixledor.Plugin.Settings.Validation;

/// <summary>
/// Edits the plugin settings of an adapter. Save checks every value with its setting's
/// validation; only when all pass are the values written into the collections, sent to the
/// service and the saved handlers told.
/// </summary>
internal sealed class SettingsWindow : Form
{
    private static readonly ILog log = LogManager.GetLogger(typeof(SettingsWindow));
    public delegate void SettingsSavedHandler(string guid, PluginSettingCollection[] settings);

    private SettingsSavedHandler saved;
    private string guid;
    private PluginSettingCollection[] collections;
    /// <summary>
    /// Each setting's box, keyed by the setting object itself; Save walks these pairs rather than
    /// the collections.
    /// </summary>
    private Dictionary<PluginSetting, TextBox> boxes = new Dictionary<PluginSetting, TextBox>();
    private Label errorLabel;

    public SettingsWindow(string title, string guid, PluginSettingCollection[] collections)
    {
        this.guid = guid;
        this.collections = collections;
        Name = "SettingsWindow";
        Text = title;
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        StartPosition = FormStartPosition.Manual;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        TableLayoutPanel layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
        foreach (PluginSettingCollection collection in collections)
        {
            Label header = new Label { Text = collection.name, AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            layout.Controls.Add(header);
            layout.SetColumnSpan(header, 2);
            foreach (PluginSetting setting in collection.settings.Values)
            {
                TextBox box = new TextBox { Text = Convert.ToString(setting.Value), Width = 180 };
                // Settings validated as passwords get a masked box.
                box.UseSystemPasswordChar = setting.Validation is ValidationPassword;
                boxes[setting] = box;
                layout.Controls.Add(new Label { Text = setting.Name, AutoSize = true, Anchor = AnchorStyles.Left });
                layout.Controls.Add(box);
            }
        }
        errorLabel = new Label { AutoSize = true, ForeColor = Color.Red, MaximumSize = new Size(300, 0) };
        layout.Controls.Add(errorLabel);
        layout.SetColumnSpan(errorLabel, 2);
        FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
        Button save = new Button { Text = "Save" };
        Button cancel = new Button { Text = "Cancel" };
        save.Click += new EventHandler(OnSaveClick);
        cancel.Click += delegate { Close(); };
        buttons.Controls.AddRange(new Control[] { save, cancel });
        layout.Controls.Add(buttons);
        layout.SetColumnSpan(buttons, 2);
        Controls.Add(layout);
        AcceptButton = save;
        CancelButton = cancel;
    }

    public void AddSettingsSavedHandler(SettingsSavedHandler handler)
    {
        saved += handler;
    }

    private void OnSaveClick(object sender, EventArgs e)
    {
        string errors = string.Empty;
        Dictionary<PluginSetting, object> values = new Dictionary<PluginSetting, object>();
        foreach (KeyValuePair<PluginSetting, TextBox> pair in boxes)
        {
            int number;
            // A setting whose current value is an int gets its text parsed as an int, while text
            // that does not parse stays a string. So "42" becomes 42, while "4x" reaches
            // validation as the string "4x".
            object value = pair.Key.Value is int && int.TryParse(pair.Value.Text, out number) ? (object)number : pair.Value.Text;
            // A null reason means valid, and a setting without validation always passes.
            string reason = pair.Key.Validation == null ? null : pair.Key.Validation.IsValid(value);
            if (reason != null)
            {
                errors += pair.Key.Name + ": " + reason + Environment.NewLine;
            }
            values[pair.Key] = value;
        }
        errorLabel.Text = errors;
        if (errors.Length > 0)
        {
            // Returns with every failure listed and no setting changed, leaving the window open.
            return;
        }
        foreach (KeyValuePair<PluginSetting, object> pair in values)
        {
            // Values are applied only after all have passed, so a save never leaves some settings
            // changed and others not.
            pair.Key.Value = pair.Value;
        }
        try
        {
            ClientManager.Call(client =>
            {
                foreach (PluginSettingCollection collection in collections)
                {
                    foreach (PluginSetting setting in collection.settings.Values)
                    {
                        // Every setting of every collection is sent, not only the edited ones,
                        // keyed by the collection's guid, or by its name when the guid is null.
                        client.SetPluginSetting(collection.guid ?? collection.name, setting);
                    }
                }
            });
        }
        catch (Exception ex)
        {
            // A failed send is only logged: the values stay applied, the handlers still run and
            // the window still closes.
            log.Error("The plugin settings could not be sent to the service.", ex);
        }
        if (saved != null)
        {
            saved(guid, collections);
        }
        Close();
    }
}
