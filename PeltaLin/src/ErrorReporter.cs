/*
 * Writes exceptions to error.log in a PeltaLin folder under the user's application data, and can
 * send them to the service. Report logs every non-null exception first. It asks the user only when
 * the caller passes report and the settings turn the dialog on, and it sends only on Yes. When
 * sending fails, Send logs that failure too and returns false.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PeltaLin;

/// <summary>
/// Logs errors to the user's application data and, when the user agrees, reports them to the
/// application service.
/// </summary>
internal static class ErrorReporter
{
    public static string GetLogPath()
    {
        return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PeltaLin"), "error.log");
    }

    public static void LogException(Exception ex)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(GetLogPath()));
            // Each record is one append: a universal sortable timestamp, then ex.ToString() with
            // type, message and stack.
            File.AppendAllText(GetLogPath(), DateTime.Now.ToString("u") + " " + ex + Environment.NewLine);
        }
        catch (IOException)
        {
        }
    }

    public static void Report(Exception ex, bool report)
    {
        Report(ex, report, null);
    }

    public static void Report(Exception ex, bool report, IWin32Window owner)
    {
        if (ex == null)
        {
            return;
        }
        LogException(ex);
        // The settings are read anew on each report.
        if (report && new ApplicationSettings().ShowErrorReportDialogOnError
            && MessageBox.Show(owner, ex.Message + Environment.NewLine + Environment.NewLine + "Send an error report?", "PeltaLin", MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
            Send(ex);
        }
    }

    public static bool Send(Exception ex)
    {
        try
        {
            // An empty first argument, the machine fingerprint and the full exception text go to
            // the service.
            return ServiceClientFactory.Create().ReportError(string.Empty, ActivationLicenseProvider.GetMachineFingerprint(), ex.ToString());
        }
        catch (Exception sendError)
        {
            LogException(sendError);
            return false;
        }
    }
}
