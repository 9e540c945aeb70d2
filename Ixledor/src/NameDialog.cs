/*
 * Shows a small fixed rename dialog prefilled with the current name, with Enter and Escape bound
 * to OK and Cancel, and keeps the typed text only when it closes with OK.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Asks for a client's new name. NewName is the entered text after OK and empty otherwise.
/// </summary>
internal sealed class NameDialog : Form
{
    private TextBox nameBox = new TextBox();
    private Button okButton = new Button();
    private Button cancelButton = new Button();
    private string newName = string.Empty;

    public NameDialog(string name)
    {
        Text = "Rename Device";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        ClientSize = new System.Drawing.Size(260, 70);
        nameBox.SetBounds(10, 10, 240, 20);
        nameBox.Text = name;
        okButton.SetBounds(94, 38, 75, 23);
        okButton.Text = "OK";
        // The buttons close the form by setting DialogResult, which OnFormClosed then reads.
        okButton.DialogResult = DialogResult.OK;
        cancelButton.SetBounds(175, 38, 75, 23);
        cancelButton.Text = "Cancel";
        cancelButton.DialogResult = DialogResult.Cancel;
        Controls.Add(nameBox);
        Controls.Add(okButton);
        Controls.Add(cancelButton);
        AcceptButton = okButton;
        CancelButton = cancelButton;
    }

    public string NewName
    {
        get { return newName; }
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        // The text is copied once here, so NewName keeps the text from the moment of OK. Closing
        // through the title bar sets DialogResult to Cancel and copies nothing.
        if (DialogResult == DialogResult.OK)
        {
            newName = nameBox.Text;
        }
        base.OnFormClosed(e);
    }
}
