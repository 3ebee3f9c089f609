/*
 * Saves options through OptionsDialog and reads them back through ApplicationSettings and a new
 * dialog, checking that the stored proxy password differs from the typed text while the dialog
 * shows it in clear.
 */
using PeltaLin;
using Xunit;

public class OptionsTests
{
    [Fact]
    public void SavedOptionsAreReadBackWithThePasswordEncrypted()
    {
        OptionsDialog dialog = new OptionsDialog();
        dialog.checkForUpdatesCheckBox.Checked = false;
        dialog.useDefaultProxyCheckBox.Checked = false;
        dialog.proxyServerTextBox.Text = "http://proxy.invalid:8080";
        dialog.proxyPasswordTextBox.Text = "s3cret";
        dialog.SaveOptions();
        try
        {
            ApplicationSettings settings = new ApplicationSettings();
            Assert.False(settings.CheckForUpdates);
            Assert.Equal("http://proxy.invalid:8080", settings.ProxyServer);
            Assert.DoesNotContain("s3cret", settings.ProxyServerPassword);
            Assert.Equal("s3cret", new OptionsDialog().proxyPasswordTextBox.Text);
        }
        finally
        {
            // Turns the update check and default proxy back on even when an assertion failed.
            dialog.checkForUpdatesCheckBox.Checked = true;
            dialog.useDefaultProxyCheckBox.Checked = true;
            dialog.SaveOptions();
        }
    }
}
