/*
 * Builds the application service client with a proxy chosen from the application settings. When
 * the default-proxy option is on, it uses the system default proxy. Otherwise it uses the
 * configured server with the stored user name and decrypted password, and it changes nothing when
 * no server is set.
 */
using System.Net;
using PeltaLin;
using PeltaLin.ServiceClients.ApplicationServiceClient;

internal static class ServiceClientFactory
{
    /// <summary>
    /// The application service client, going through the proxy of the options.
    /// </summary>
    public static ApplicationService Create()
    {
        ApplicationService client = new ApplicationService();
        ApplicationSettings settings = new ApplicationSettings();
        if (settings.UseDefaultProxySettings)
        {
            client.Proxy = WebRequest.DefaultWebProxy;
        }
        else if (!string.IsNullOrEmpty(settings.ProxyServer))
        {
            WebProxy proxy = new WebProxy(settings.ProxyServer);
            proxy.Credentials = new NetworkCredential(settings.ProxyServerUserName,
                ApplicationSettings.ToInsecureString(ApplicationSettings.DecryptString(settings.ProxyServerPassword)));
            client.Proxy = proxy;
        }
        return client;
    }
}
