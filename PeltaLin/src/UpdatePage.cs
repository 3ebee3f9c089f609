/*
 * Runs the update check as a chain of message boxes. GetStatus asks a ManifestUpdater for the
 * status and turns any exception into Unavailable; only an available update leads to the install
 * question. Install wires progress listeners to the main view's progress bar and reports what the
 * finished callback said. A yes to restart sets a flag on the domain and closes the main window.
 */
using System;
using System.Windows.Forms;
using PeltaLin.Core;

/// <summary>
/// Help > Check for updates: shows the update status and installs an offered update.
/// </summary>
internal sealed class UpdatePage : IViewLauncher
{
    public void Launch()
    {
        ManifestUpdater updater = null;
        UpdateStatus status = GetStatus(ref updater);
        string title = StringTable.Get(468043704);
        if (status == UpdateStatus.UpToDate)
        {
            MessageBox.Show("PeltaLin is up to date.", title);
        }
        else if (status != UpdateStatus.UpdateAvailable)
        {
            MessageBox.Show("No update is available now: the update service is unavailable.", title);
        }
        else if (MessageBox.Show("An update is available. Install it now?", title, MessageBoxButtons.YesNo) == DialogResult.Yes
            && Install(updater)
            && MessageBox.Show("The update is installed. Restart PeltaLin now?", title, MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
            AppDomain.CurrentDomain.SetData("restart", true);
            AppHost.GetInstance().GetMainView().Instance.Close();
        }
    }

    internal static UpdateStatus GetStatus(ref ManifestUpdater updater)
    {
        try
        {
            updater = new ManifestUpdater();
            return updater.GetStatus();
        }
        catch (Exception ex)
        {
            ErrorReporter.LogException(ex);
            return UpdateStatus.Unavailable;
        }
    }

    static bool Install(ManifestUpdater updater)
    {
        IMainView view = AppHost.GetInstance().GetMainView();
        int total = 1;
        bool success = false;
        // total is kept at least 1 so the divisions below never divide by zero. With total 4, step
        // 2 starts at 25 and completes at 50 percent.
        updater.AddTotalCountListener(delegate(int count) { total = Math.Max(count, 1); view.SetProgressBarVisibility(true); });
        updater.AddItemStartedListener(delegate(int step) { view.SetProgressBarValue((step - 1) * 100 / total); });
        // Pumps pending window messages on each download progress report.
        updater.AddDownloadProgressListener(delegate(int item, int percent) { Application.DoEvents(); });
        updater.AddItemCompletedListener(delegate(int step) { view.SetProgressBarValue(step * 100 / total); });
        updater.AddFinishedListener(delegate(bool updated, string message) { success = updated; view.SetProgressBarVisibility(false); });
        updater.ApplyUpdates();
        // success stays false unless the finished listener ran during ApplyUpdates with updated
        // true.
        return success;
    }
}
