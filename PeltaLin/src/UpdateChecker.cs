using System;
using PeltaLin.Core;
using System.Web.Services.Protocols;

internal sealed class UpdateChecker
{
    public static bool IsUpdateAvailable()
    {
        string availableVersion = string.Empty;
        bool result = false;

        // Service and network failures read as no update without a report; any other error is
        // reported and still gives false.
        try
        {
            PeltaLin.ServiceClients.ApplicationServiceClient.ApplicationService client = ServiceClientFactory.Create();
            availableVersion = client.GetUpdateVersion();
            
            if (!string.IsNullOrEmpty(availableVersion))
            {
                availableVersion = availableVersion.Trim();
                // A string that does not parse throws an ArgumentException or FormatException,
                // which is reported rather than ignored.
                Version latestVersion = new Version(availableVersion);
                Version currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                // Compare the two
                if (latestVersion.CompareTo(currentVersion) == 1)
                {
                    result = true;
                }
            }
        }
        catch (SoapException)
        { }
        catch (System.Net.WebException)
        { }
        catch (InvalidOperationException)
        { }
        catch (Exception ex)
        {
            ErrorReporter.Report(ex, true);
        }

        return result;
    }
}
