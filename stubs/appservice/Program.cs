// Stand-in for the vendor's application service: a SOAP 1.1 server on 127.0.0.1 that answers the
// operations the workspace calls. GetUpdateVersion and GetUpdateManifest serve version.txt and
// manifest.xml from the folder it is given, ReportError appends to errors.log in that folder, and
// ActivateInstallation always refuses (answers an empty licence).
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

public static class AppService
{
    public const string Namespace = "http://www.updates-service.example/";

    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("Usage: appservice <port> <folder>");
            return 1;
        }
        HttpListener listener = Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("Application service on http://127.0.0.1:" + args[0] + "/, serving " + args[1]);
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        return 0;
    }

    public static HttpListener Start(int port, string folder)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        listener.BeginGetContext(OnRequest, new object[] { listener, folder });
        return listener;
    }

    static void OnRequest(IAsyncResult result)
    {
        object[] state = (object[])result.AsyncState;
        HttpListener listener = (HttpListener)state[0];
        HttpListenerContext context;
        try
        {
            context = listener.EndGetContext(result);
            listener.BeginGetContext(OnRequest, state);
        }
        catch (Exception)
        {
            return;
        }
        string response;
        int status = 200;
        try
        {
            XmlDocument request = new XmlDocument();
            request.XmlResolver = null;
            request.Load(context.Request.InputStream);
            XmlNamespaceManager names = new XmlNamespaceManager(request.NameTable);
            names.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
            XmlElement operation = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", names);
            response = Answer(operation, (string)state[1]);
        }
        catch (Exception ex)
        {
            status = 500;
            response = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>";
        }
        byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
            + response + "</soap:Body></soap:Envelope>");
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/xml; charset=utf-8";
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    static string Parameter(XmlElement operation, string name)
    {
        XmlNode node = operation[name, Namespace];
        return node == null ? string.Empty : node.InnerText;
    }

    static string ReadFile(string folder, string name)
    {
        string path = Path.Combine(folder, name);
        return File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
    }

    static string Answer(XmlElement operation, string folder)
    {
        string value;
        switch (operation.LocalName)
        {
            case "GetUpdateVersion":
                value = ReadFile(folder, "version.txt");
                break;
            case "GetUpdateManifest":
                value = ReadFile(folder, "manifest.xml");
                break;
            case "ReportError":
                File.AppendAllText(Path.Combine(folder, "errors.log"), DateTime.Now.ToString("u") + " "
                    + Parameter(operation, "installationInfo") + " " + Parameter(operation, "errorText") + Environment.NewLine);
                value = "true";
                break;
            case "ActivateInstallation":
                value = string.Empty;
                break;
            default:
                // Operations the client can call beyond these four, such as UpdateInstallationInfo
                // and ReportUpdateSuccess, get a SOAP fault with status 500 here instead of an
                // answer.
                throw new InvalidOperationException("Unknown operation " + operation.LocalName);
        }
        return "<" + operation.LocalName + "Response xmlns=\"" + Namespace + "\"><" + operation.LocalName + "Result>"
            + SecurityElement.Escape(value) + "</" + operation.LocalName + "Result></" + operation.LocalName + "Response>";
    }
}
