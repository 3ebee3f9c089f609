/*
 * A modal form asks for a single name. OK and Cancel set DialogResult directly, and AcceptButton
 * and CancelButton map Enter and Escape to them. The caller reads GetResult after ShowDialog
 * returns.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Asks for the name of a new folder or key.
/// </summary>
public sealed class PathInputDialog : Form
{
    readonly TextBox nameTextBox = new TextBox();

    public PathInputDialog()
    {
        Text = "New folder";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(320, 80);
        nameTextBox.SetBounds(10, 12, 300, 20);
        Button okButton = new Button();
        okButton.Text = "OK";
        okButton.DialogResult = DialogResult.OK;
        okButton.SetBounds(154, 46, 75, 23);
        Button cancelButton = new Button();
        cancelButton.Text = "Cancel";
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.SetBounds(235, 46, 75, 23);
        Controls.AddRange(new Control[] { nameTextBox, okButton, cancelButton });
        AcceptButton = okButton;
        CancelButton = cancelButton;
    }

    public string GetResult()
    {
        // Trimming means input made only of spaces returns an empty string, so the caller has to
        // check for that.
        return nameTextBox.Text.Trim();
    }
}
