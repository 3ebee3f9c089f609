/*
 * Builds the active project on a new thread and lists the builder's status messages in a grid, one
 * row for each line of text. Launch reads the project and main view from AppHost, docks this view,
 * calls UpdateView(false) and shows the progress bar, then starts Build on a new thread. Build
 * sends status to AddLogRow and progress to the main view, and turns any exception into a failed
 * row. It then posts UpdateView(true) and the hiding of the progress bar back to the UI thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using PeltaLin.Core;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// Builds the active project off the UI thread and shows the build log.
/// </summary>
public sealed class BuildView : DockContent, IViewLauncher
{
    readonly DataGridView logGrid = new DataGridView();

    public BuildView()
    {
        Text = "Build";
        logGrid.Dock = DockStyle.Fill;
        logGrid.ReadOnly = true;
        logGrid.AllowUserToAddRows = false;
        logGrid.RowHeadersVisible = false;
        logGrid.Columns.Add("message", "Message");
        logGrid.Columns.Add("time", "Time");
        // The message column takes the spare width and wraps, and rows grow to fit their cells.
        logGrid.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        logGrid.Columns[0].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
        logGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
        Controls.Add(logGrid);
    }

    public void Launch()
    {
        IProject project = AppHost.GetInstance().GetActiveProject();
        IMainView view = AppHost.GetInstance().GetMainView();
        if (project == null)
        {
            MessageBox.Show("Open a project before building it.", StringTable.Get(468043704));
            return;
        }
        view.ShowDockContent(this);
        view.UpdateView(false);
        view.SetProgressBarVisibility(true);
        // The thread gets the project and view from these locals and does not read AppHost again.
        new Thread(delegate() { Build(project, view); }).Start();
    }

    internal bool Build(IProject project, IMainView view)
    {
        bool result = false;
        PackageBuilder builder = new PackageBuilder();
        builder.AddStatusHandler(AddLogRow);
        // The percentage is cut to an int, so 42.9 shows as 42.
        builder.AddProgressHandler(delegate(double percentage) { view.SetProgressBarValue((int)percentage); });
        try
        {
            result = builder.BuildProject(project);
        }
        catch (Exception ex)
        {
            // The failure becomes a log row with percentage 0, and result stays false.
            AddLogRow("Build Failed: " + ex.Message, 0, BuildStatus.BuildFailed);
        }
        // Build runs on the worker thread, so the view is reset through BeginInvoke on this
        // control's UI thread.
        BeginInvoke(new MethodInvoker(delegate
        {
            view.UpdateView(true);
            view.SetProgressBarVisibility(false);
        }));
        return result;
    }

    void AddLogRow(string message, double percentage, BuildStatus status)
    {
        // Only FileNotFound gets a prefix; every other status shows the message as given.
        string text = status == BuildStatus.FileNotFound ? "File not found: " + message : message;
        // "T" is the long time pattern of the current culture, taken when the status arrives.
        string time = DateTime.Now.ToString("T");
        // One row a line: Mono's grid shows only the first line of a cell and does not grow the row.
        BeginInvoke(new MethodInvoker(delegate
        {
            foreach (string line in text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                logGrid.Rows.Add(line, time);
            }
        }));
    }
}
