using System;
using System.Windows.Forms;
using PeltaLin;

internal static class Program
{
    /// <summary>
    /// Shows the splash, then runs the main window, opening the project given as first argument.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
        Application.EnableVisualStyles();
        Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { ErrorReporter.Report(e.Exception, true, null); };
        SplashForm.ShowSplash();
        SplashForm.StatusText = "Starting ...";
        MainForm mainForm = new MainForm(args.Length > 0 ? args[0] : string.Empty);
        AppHost.GetInstance().SetMainView(mainForm);
        Application.Run(mainForm);
    }
}
