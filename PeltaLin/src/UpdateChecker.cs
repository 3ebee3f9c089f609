using System;
using PeltaLin.Core;
using System.Web.Services.Protocols;

internal sealed class UpdateChecker
{
    public static bool IsUpdateAvailable()
    {
        string availablever = string.Empty;
        bool result = false;

        try
        {
            PeltaLin.ServiceClients.ApplicationServiceClient.ApplicationService client = ServiceClientFactory.Create();
            availablever = client.GetUpdateVersion();
            
            if (!string.IsNullOrEmpty(availablever))
            {
                availablever = availablever.Trim();
                Version latestVersion = new Version(availablever);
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
