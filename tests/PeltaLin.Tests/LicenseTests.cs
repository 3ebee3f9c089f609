/*
 * Checks that the licence provider behind MainForm grants nothing: Validate gives a Missing
 * licence of Unknown kind with or without a licence file in the Packager_Mobile application data
 * folder, and showing the main window without a licence brings up LicenseDialog and closes the
 * splash.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using Xunit;

public class LicenseTests
{
    [Fact]
    public void NoLicenceIsGrantedEvenWithALicenceFileInPlace()
    {
        ActivationLicense none = (ActivationLicense)LicenseManager.Validate(typeof(MainForm), new object());
        Assert.Equal(LicenseFault.Missing, none.GetStatus());
        Assert.Equal(LicenseKind.Unknown, none.GetLicenseType());

        string folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Packager_Mobile");
        Directory.CreateDirectory(folder);
        // The file holds only a licensee name; the status still stays Missing and SaveLicense
        // returns false.
        File.WriteAllText(Path.Combine(folder, "C41978CE-66B5-4787-A83E-CD1CD7C427DA.dat"), "<License><LicenseeName>a</LicenseeName></License>");
        ActivationLicense withFile = (ActivationLicense)LicenseManager.Validate(typeof(MainForm), new object());

        Assert.Equal(LicenseFault.Missing, withFile.GetStatus());
        Assert.False(new ActivationLicenseProvider().SaveLicense(withFile, true));
    }

    [Fact]
    public void LoadWithoutLicenceAsksForActivationAndClosesTheSplash()
    {
        SplashForm.ShowSplash();
        MainForm form = new MainForm(string.Empty);
        AppHost.GetInstance().SetMainView(form);
        bool asked = false;

        // Showing the window runs its Load handler, as Application.Run does.
        Ui.WithDialog(delegate { form.Show(); }, delegate(Form dialog) { asked = dialog is LicenseDialog; dialog.Close(); });

        Assert.True(asked);
        // The splash shown at the start must no longer be among the open forms once Load has run.
        Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), open => open is SplashForm);
        form.Dispose();
    }
}
