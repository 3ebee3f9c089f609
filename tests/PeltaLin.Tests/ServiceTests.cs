/*
 * Integration tests that run the application's client code against a local HTTP service serving
 * files from a fresh temporary folder. The constructor creates the folder, finds a free loopback
 * port, starts the service on it and points the client's settings at it, and Dispose closes the
 * service. Each test writes a file such as version.txt or manifest.xml into the folder, calls the
 * client, then checks the result or the folder's errors.log.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using PeltaLin;
using Xunit;

public class ServiceTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    readonly HttpListener service;

    public ServiceTests()
    {
        Directory.CreateDirectory(folder);
        // Port 0 lets the OS pick a free port, and the probe is stopped so the service can bind
        // that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        service = AppService.Start(port, folder);
        // Redirects the web service client from its configured address to the local service.
        PeltaLin.Properties.Settings.Default["PeltaLin_ServiceClients_ApplicationServiceClient_ApplicationService"] = "http://127.0.0.1:" + port + "/ApplicationService.asmx";
    }

    public void Dispose()
    {
        service.Close();
    }

    [Fact]
    public void UpdateIsOfferedOnlyForANewerVersion()
    {
        File.WriteAllText(Path.Combine(folder, "version.txt"), "99.0");
        Assert.True(UpdateChecker.IsUpdateAvailable());

        // The running assembly's own version must not count as newer.
        File.WriteAllText(Path.Combine(folder, "version.txt"), typeof(MainForm).Assembly.GetName().Version.ToString());
        Assert.False(UpdateChecker.IsUpdateAvailable());

        // With the service stopped, the test expects the failed request to report no update.
        service.Stop();
        Assert.False(UpdateChecker.IsUpdateAvailable());
    }

    [Fact]
    public void ManifestThatIsNotXmlIsReportedAndUnavailable()
    {
        File.WriteAllText(Path.Combine(folder, "manifest.xml"), "not xml");
        ManifestUpdater updater = null;

        Assert.Equal(PeltaLin.Core.UpdateStatus.Unavailable, UpdatePage.GetStatus(ref updater));
        Assert.Contains("Data at the root level is invalid", File.ReadAllText(Path.Combine(folder, "errors.log")));
    }

    [Fact]
    public void ErrorReportReachesTheService()
    {
        Assert.True(ErrorReporter.Send(new InvalidOperationException("broken build")));
        Assert.Contains("broken build", File.ReadAllText(Path.Combine(folder, "errors.log")));
    }

    [Fact]
    public void RefusedActivationLeavesTheLicenceMissing()
    {
        Assert.Equal("Enter the activation code first.", LicenseDialog.Activate("  "));
        Assert.Equal("The activation was refused.", LicenseDialog.Activate("ABCD-1234"));
        // A refused code must not leave a stored licence.
        Assert.Equal(LicenseFault.Missing, LicenseDialog.GetStatus(this));
    }
}
