/*
 * Loads ApplicationSettings into a fixed-size options form when it is built, and writes the
 * controls back to the same settings when OK is pressed. The proxy password is decrypted into its
 * text box on load and encrypted again on save. The default-proxy check box turns the three proxy
 * text boxes on and off through SetProxyEnabled, which runs once after loading and again on each
 * change of the box. Cancel closes the form without writing anything.
 */
using System.Drawing;
using System.Windows.Forms;
using PeltaLin;

/// <summary>
/// Tools > Options: updates, error reports and the proxy of the application service.
/// </summary>
public sealed class OptionsDialog : Form
{
    internal readonly CheckBox checkForUpdatesCheckBox = new CheckBox();
    internal readonly CheckBox showErrorReportCheckBox = new CheckBox();
    internal readonly CheckBox useDefaultProxyCheckBox = new CheckBox();
    internal readonly TextBox proxyServerTextBox = new TextBox();
    internal readonly TextBox proxyUserTextBox = new TextBox();
    internal readonly TextBox proxyPasswordTextBox = new TextBox();
    /// <summary>
    /// One settings instance is created with the form, and both the constructor and SaveOptions use
    /// it.
    /// </summary>
    readonly ApplicationSettings settings = new ApplicationSettings();

    public OptionsDialog()
    {
        Text = "Options";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new Size(400, 230);
        checkForUpdatesCheckBox.Text = "Check for updates at start";
        checkForUpdatesCheckBox.SetBounds(10, 10, 380, 20);
        showErrorReportCheckBox.Text = "Offer to send an error report";
        showErrorReportCheckBox.SetBounds(10, 35, 380, 20);
        useDefaultProxyCheckBox.Text = "Use the default proxy settings";
        useDefaultProxyCheckBox.SetBounds(10, 60, 380, 20);
        // CheckedChanged fires only when the value changes. If the stored setting is false,
        // setting Checked later raises no event, so the constructor also calls SetProxyEnabled
        // itself at the end.
        useDefaultProxyCheckBox.CheckedChanged += delegate { SetProxyEnabled(); };
        proxyPasswordTextBox.UseSystemPasswordChar = true;
        string[] labels = { "Proxy server:", "User name:", "Password:" };
        TextBox[] boxes = { proxyServerTextBox, proxyUserTextBox, proxyPasswordTextBox };
        // Each row is 28 pixels below the last, and the box sits 2 pixels above its label. Row 0
        // puts its label at y 92 and its box at 90; row 2 puts them at 148 and 146.
        for (int i = 0; i < boxes.Length; i++)
        {
            Label label = new Label();
            label.Text = labels[i];
            label.SetBounds(10, 92 + i * 28, 100, 20);
            boxes[i].SetBounds(110, 90 + i * 28, 280, 20);
            Controls.Add(label);
            Controls.Add(boxes[i]);
        }
        Button okButton = new Button();
        okButton.Text = "OK";
        okButton.SetBounds(234, 195, 75, 23);
        // The OK button has no DialogResult of its own, so the form closes only through this
        // handler, after SaveOptions has run.
        okButton.Click += delegate { SaveOptions(); DialogResult = DialogResult.OK; };
        Button cancelButton = new Button();
        cancelButton.Text = "Cancel";
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.SetBounds(315, 195, 75, 23);
        Controls.AddRange(new Control[] { checkForUpdatesCheckBox, showErrorReportCheckBox, useDefaultProxyCheckBox, okButton, cancelButton });
        AcceptButton = okButton;
        CancelButton = cancelButton;

        checkForUpdatesCheckBox.Checked = settings.CheckForUpdates;
        showErrorReportCheckBox.Checked = settings.ShowErrorReportDialogOnError;
        useDefaultProxyCheckBox.Checked = settings.UseDefaultProxySettings;
        proxyServerTextBox.Text = settings.ProxyServer;
        proxyUserTextBox.Text = settings.ProxyServerUserName;
        // Settings hold the password encrypted; it is decrypted to a SecureString and then turned
        // into plain text for the box.
        proxyPasswordTextBox.Text = ApplicationSettings.ToInsecureString(ApplicationSettings.DecryptString(settings.ProxyServerPassword));
        SetProxyEnabled();
    }

    void SetProxyEnabled()
    {
        // The three boxes are editable only when the default proxy is not used.
        proxyServerTextBox.Enabled = proxyUserTextBox.Enabled = proxyPasswordTextBox.Enabled = !useDefaultProxyCheckBox.Checked;
    }

    /// <summary>
    /// All six controls are written back, including the proxy boxes while they are disabled; Save
    /// then persists the values.
    /// </summary>
    internal void SaveOptions()
    {
        settings.CheckForUpdates = checkForUpdatesCheckBox.Checked;
        settings.ShowErrorReportDialogOnError = showErrorReportCheckBox.Checked;
        settings.UseDefaultProxySettings = useDefaultProxyCheckBox.Checked;
        settings.ProxyServer = proxyServerTextBox.Text;
        settings.ProxyServerUserName = proxyUserTextBox.Text;
        // This reverses the conversion in the constructor: plain text goes to a SecureString and
        // is then encrypted for storage.
        settings.ProxyServerPassword = ApplicationSettings.EncryptString(ApplicationSettings.ToSecureString(proxyPasswordTextBox.Text));
        settings.Save();
    }
}
