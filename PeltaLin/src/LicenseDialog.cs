/*
 * A fixed-size dialog that shows the licence fault, the machine fingerprint as read-only text and
 * a field for an activation code. Activate checks the code, sends it with the fingerprint to the
 * service in a small XML request, and saves any licence returned. It always returns a message for
 * the user rather than throwing. After each attempt, the dialog reads the status again so the
 * label follows a newly saved licence.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PeltaLin;

/// <summary>
/// Shows the licence status and the machine id, and sends an activation request.
/// </summary>
public sealed class LicenseDialog : Form
{
    readonly Label statusLabel = new Label();
    readonly TextBox machineIdTextBox = new TextBox();
    readonly TextBox codeTextBox = new TextBox();

    public LicenseDialog()
    {
        Text = "License";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(420, 170);
        statusLabel.SetBounds(10, 10, 400, 20);
        // The status is read once here and again after each Activate click.
        statusLabel.Text = "License status: " + GetStatus(this);
        Label machineLabel = new Label();
        machineLabel.Text = "Machine id:";
        machineLabel.SetBounds(10, 40, 100, 20);
        machineIdTextBox.SetBounds(110, 38, 300, 20);
        machineIdTextBox.ReadOnly = true;
        machineIdTextBox.Text = ActivationLicenseProvider.GetMachineFingerprint();
        Label codeLabel = new Label();
        codeLabel.Text = "Activation code:";
        codeLabel.SetBounds(10, 70, 100, 20);
        codeTextBox.SetBounds(110, 68, 300, 20);
        Button activateButton = new Button();
        activateButton.Text = "Activate";
        activateButton.SetBounds(254, 130, 75, 23);
        // The result message is shown first, then the status is read again.
        activateButton.Click += delegate { MessageBox.Show(this, Activate(codeTextBox.Text), Text); statusLabel.Text = "License status: " + GetStatus(this); };
        Button closeButton = new Button();
        closeButton.Text = "Close";
        closeButton.DialogResult = DialogResult.Cancel;
        closeButton.SetBounds(335, 130, 75, 23);
        Controls.AddRange(new Control[] { statusLabel, machineLabel, machineIdTextBox, codeLabel, codeTextBox, activateButton, closeButton });
        // Escape and the Close button both close the dialog with Cancel.
        CancelButton = closeButton;
    }

    internal static LicenseFault GetStatus(object owner)
    {
        // The licence that LicenseManager grants for MainForm is read as an ActivationLicense and
        // asked for its fault.
        return ((ActivationLicense)LicenseManager.Validate(typeof(MainForm), owner)).GetStatus();
    }

    /// <summary>
    /// Sends the machine id and the code; a licence comes back only when the service grants one.
    /// </summary>
    internal static string Activate(string code)
    {
        // A blank or whitespace-only code never reaches the service.
        if (string.IsNullOrEmpty(code) || code.Trim().Length == 0)
        {
            return "Enter the activation code first.";
        }
        try
        {
            // Only the code is XML-escaped, so characters such as <, > and & in it keep the
            // request well-formed.
            string request = string.Format("<ActivationRequest><MachineId>{0}</MachineId><Code>{1}</Code></ActivationRequest>",
                ActivationLicenseProvider.GetMachineFingerprint(), System.Security.SecurityElement.Escape(code.Trim()));
            string licence = ServiceClientFactory.Create().ActivateInstallation(request, string.Empty);
            // An empty reply and a licence that cannot be saved both count as a refusal.
            if (string.IsNullOrEmpty(licence) || !new ActivationLicenseProvider().SaveLicense(new ActivationLicense(licence), true))
            {
                return "The activation was refused.";
            }
            return "The product is activated.";
        }
        catch (Exception ex)
        {
            // Any failure, including a failed service call, is logged and becomes a refusal
            // message.
            ErrorReporter.LogException(ex);
            return "The activation was refused: " + ex.Message;
        }
    }
}
