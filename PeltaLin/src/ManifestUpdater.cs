using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using PeltaLin.ServiceClients.ApplicationServiceClient;
using PeltaLin.Core;

/// <summary>
///  Class for checking and applying updates
/// </summary>
internal sealed class ManifestUpdater
{
    // Initialize
    private XmlDocument manifest;
    /// <summary>
    /// ApplyUpdates reads this before each entry and during downloads, whose wait loop pumps window
    /// messages so a UI handler can set it meanwhile.
    /// </summary>
    private bool cancelled = false;
    /// <summary>
    /// Keeps its default value until LoadManifest or the constructor's failure path sets it.
    /// </summary>
    private UpdateStatus status;
    /// <summary>
    /// ApplyUpdates invokes these delegates without null checks, so each one needs at least one
    /// listener before ApplyUpdates is called.
    /// </summary>
    private TotalCountHandler totalCount;
    private ItemStartedHandler itemStarted;
    private DownloadProgressHandler downloadProgress;
    private ItemCompletedHandler itemCompleted;
    private UpdateFinishedHandler finished;

    // Methods
    [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
    public static extern bool FreeLibrary(IntPtr hModule);
    [DllImport("kernel32.dll", EntryPoint = "GetModuleHandle")]
    public static extern IntPtr GetModuleHandle(string moduleName);
    /// <summary>
    /// Fetches and parses the update manifest during construction. Any failure while parsing or
    /// comparing versions sets Unavailable, is reported, and is then swallowed, so callers learn
    /// the outcome only through GetStatus.
    /// </summary>
    public ManifestUpdater()
    {
        // checkForUpdates
        ApplicationService client = ServiceClientFactory.Create();
        var result = client.GetUpdateManifest(string.Empty, string.Empty, string.Empty);

        try
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(result);

            // We got an update manifest, perform version check
            this.LoadManifest(doc);
        }
        catch (Exception ex)
        {
            // Status is set before reporting so it holds even when the report call throws; that
            // exception is dropped.
            try
            {
                status = UpdateStatus.Unavailable;

                client.ReportError(string.Empty, string.Empty, ex.Message);
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Synchronized locks on this instance, so concurrent add and remove calls cannot lose a
    /// handler from the combined delegate.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddTotalCountListener(TotalCountHandler value)
    {
        this.totalCount += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveTotalCountListener(TotalCountHandler value)
    {
        this.totalCount -= value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddItemStartedListener(ItemStartedHandler value)
    {
        this.itemStarted += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveItemStartedListener(ItemStartedHandler value)
    {
        this.itemStarted -= value;
    }

    /// <summary>
    /// Event for updating the monitor progress bar
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddDownloadProgressListener(DownloadProgressHandler value)
    {
        this.downloadProgress += value;
    }

    /// <summary>
    /// Event for updating the monitor progress bar
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveDownloadProgressListener(DownloadProgressHandler value)
    {
        this.downloadProgress -= value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddItemCompletedListener(ItemCompletedHandler value)
    {
        this.itemCompleted += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveItemCompletedListener(ItemCompletedHandler value)
    {
        this.itemCompleted -= value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddFinishedListener(UpdateFinishedHandler value)
    {
        this.finished += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveFinishedListener(UpdateFinishedHandler value)
    {
        this.finished -= value;
    }

    /// <summary>
    /// Process the manifest
    /// </summary>
    /// <returns></returns>
    private bool LoadManifest(XmlDocument manifestdoc)
    {
        // Kept for ApplyUpdates, which reads the file entries from this same document.
        manifest = manifestdoc;

        if (manifestdoc.DocumentElement.HasAttribute(StringTable.Get(468013999)))
        {
            // A value that Version cannot parse throws here; the constructor catches it and sets
            // Unavailable.
            string newestversion = manifestdoc.DocumentElement.Attributes[StringTable.Get(468013999)].Value.Trim();
            if (!string.IsNullOrEmpty(newestversion))
            {
                // Create latest version
                Version latestVersion = new Version(newestversion);

                // Grab current version
                Version currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                // Compare the two
                switch (latestVersion.CompareTo(currentVersion))
                {
                    case 0:
                        {
                            // Already updated
                            status = UpdateStatus.UpToDate;
                            break;
                        }
                    case 1:
                        {
                            // Needs update
                            status = UpdateStatus.UpdateAvailable;
                            break;
                        }
                    // A manifest older than the running build, e.g. 1.2 against 1.3, offers
                    // nothing to install.
                    case -1:
                        {
                            status = UpdateStatus.Unavailable;
                            break;
                        }
                    // Reached only if CompareTo returns something other than -1, 0 or 1.
                    default:
                        {
                            status = UpdateStatus.Unknown;
                            break;
                        }
                }
            }
            else
            {
                status = UpdateStatus.Unavailable;
            }
        }
        else
        {
            status = UpdateStatus.Unavailable;
        }

        // Always true; the outcome is held in status.
        return true;
    }

    /// <summary>
    /// Undoes the renames made by ApplyUpdates. Each entry holds two paths joined by '|': [0] is
    /// the target and [1] its moved-aside copy. Whatever now sits at the target is deleted and the
    /// copy is moved back. Entries that do not split into exactly two parts are skipped. Errors
    /// from Delete or Move are not caught here.
    /// </summary>
    private bool RestoreFiles(List<string> backuppath, List<string> backupfailed)
    {
        foreach (string value in backuppath)
        {
            string[] rejected = value.Split('|');
            if (rejected.Length == 2)
            {
                // Check exists
                if (File.Exists(rejected[0]))
                {
                    // Remove file
                    File.Delete(rejected[0]);
                }

                File.Move(rejected[1], rejected[0]);
            }
        }

        return true;
    }

    /// <summary>
    /// Deletes the moved-aside copy ([1]) of each entry after a successful run. Errors are ignored
    /// per file, so one locked file does not stop the rest.
    /// </summary>
    private bool CleanupBackups(List<string> backupfailed)
    {
        foreach (string value in backupfailed)
        {
            string[] rejected = value.Split('|');
            if (rejected.Length == 2)
            {
                // Check exists
                try
                {
                    if (File.Exists(rejected[1]))
                    {
                        // Remove file
                        File.Delete(rejected[1]);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        return true;
    }

    /// <summary>
    ///  Checks if user cancelled
    /// </summary>
    /// <returns></returns>
    public bool IsCancelled()
    {
        return cancelled;
    }

    /// <summary>
    ///  Marks that the use has cancelled the update process
    /// </summary>
    public void SetCancelled(bool value)
    {
        cancelled = value;
    }

    public UpdateStatus GetStatus()
    {
        return status;
    }

    /// <summary>
    /// Runs every file entry of the manifest in document order. Returns the number of entries
    /// handled, or -1 when an entry failed or the run was cancelled; in both of those cases the
    /// earlier entries are rolled back.
    /// </summary>
    public int ApplyUpdates()
    {
        bool updated = true;
        Int32 steps = 0;

        // Initialize
        List<string> processedpath = new List<string>();
        List<string> rejectedfiles = new List<string>();

        XmlNodeList filenodelist = manifest.SelectNodes(StringTable.Get(468014020));
        // The count includes nodes that are not elements, which are later skipped without
        // advancing the step.
        totalCount(filenodelist.Count);

        // Grab current version
        Version currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

        foreach (XmlNode node in filenodelist)
        {
            if (IsCancelled())
            {
                // Upgrade was cancelled
                break;
            }

            // Step numbers passed to listeners are 1-based.
            itemStarted(steps + 1);

            XmlElement element = node as XmlElement;
            if (element != null)
            {
                // Initialize default values
                string action = string.Empty;
                string path = string.Empty;
                string backup = string.Empty;
                string downloadUri = string.Empty;
                string version = string.Empty;

                bool allowAction = true;
                // Action, path, backup and version are lowercased so comparisons ignore case; the
                // download address keeps its case.
                if (element.HasAttribute(StringTable.Get(468014043)))
                {
                    action = element.Attributes[StringTable.Get(468014043)].Value.ToLower();
                }

                if (element.HasAttribute(StringTable.Get(468014056)))
                {
                    path = element.Attributes[StringTable.Get(468014056)].Value.ToLower();
                }

                if (element.HasAttribute(StringTable.Get(468013064)))
                {
                    backup = element.Attributes[StringTable.Get(468013064)].Value.ToLower();
                }

                if (element.HasAttribute(StringTable.Get(468014071)))
                {
                    downloadUri = element.Attributes[StringTable.Get(468014071)].Value;
                }

                if (element.HasAttribute(StringTable.Get(468013083)))
                {
                    version = element.Attributes[StringTable.Get(468013083)].Value.ToLower();
                }

                // Check for version
                if (!string.IsNullOrEmpty(version))
                {
                    // An entry applies only when its version is newer than the running assembly;
                    // equal, older or unparsable versions skip it. An entry without a version
                    // always applies.
                    try
                    {
                        Version newVersion = new Version(version);
                        if (currentVersion.CompareTo(newVersion) >= 0)
                        {
                            allowAction = false;
                        }
                    }
                    catch
                    {
                        // Invalid version, stop
                        allowAction = false;
                    }
                }

                // Check relative paths
                Uri uri = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                // Relative paths are resolved against the directory of the running assembly, e.g.
                // "lib\a.dll" becomes <appdir>\lib\a.dll.
                if (!Path.IsPathRooted(path))
                {
                    path = Path.Combine(Path.GetDirectoryName(uri.LocalPath), path);
                }

                // Check 
                if ((!string.IsNullOrEmpty(action)) && (!string.IsNullOrEmpty(path)))
                {
                    if ((allowAction) && (action.Trim().Length > 0) && (path.Trim().Length > 0))
                    {
                        // The file is only renamed with a suffix, not removed, so a later failure
                        // can restore it. CleanupBackups deletes the renamed copy once every entry
                        // has succeeded.
                        if (action == StringTable.Get(468013100))
                        {
                            // Delete the old file only
                            if (File.Exists(path))
                            {
                                WaitForModuleUnload(path, backup);

                                // Now delete the file
                                try
                                {
                                    // Clears a leftover copy from an earlier run first, because
                                    // File.Move fails when the destination exists. File.Delete
                                    // does not throw when the file is absent.
                                    File.Delete(path + StringTable.Get(468013113));

                                    // Rename to a temporary file
                                    File.Move(path, path + StringTable.Get(468013113));

                                    // Update processed list
                                    processedpath.Add(string.Format(StringTable.Get(468013124), path));
                                }
                                catch (Exception ex)
                                {
                                    // Any failure rolls back all earlier entries and ends the
                                    // loop; the remaining entries are not attempted.
                                    ErrorReporter.Report(ex, true);
                                    updated = false;

                                    // Process back list
                                    RestoreFiles(processedpath, rejectedfiles);

                                    // Exit
                                    break;
                                }
                            }
                        }
                        else if (action == StringTable.Get(468013142))
                        {
                            WaitForModuleUnload(path, backup);

                            // Update the local file, automatically overwrite the file
                            if ((!string.IsNullOrEmpty(downloadUri)) && (downloadUri.Trim().Length > 0))
                            {
                                try
                                {
                                    // Delete the rejected file
                                    File.Delete(path + StringTable.Get(468013113));
                                    // Only a file that already existed is recorded for rollback.
                                    if (File.Exists(path))
                                    {
                                        // Move temporarily to restore back the file if an error occurred
                                        File.Move(path, path + StringTable.Get(468013113));

                                        // Processed list
                                        processedpath.Add(string.Format(StringTable.Get(468013124), path));
                                    }

                                    // Download file
                                    DownloadFile(downloadUri, path);

                                    // Process path to see if this was cancelled
                                    if (IsCancelled())
                                    {
                                        // Leaves the loop at once; the cancel check after the loop
                                        // performs the rollback.
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Failed to download or overwrite the file(s), prepare to rollback
                                    ErrorReporter.Report(ex, true);
                                    updated = false;

                                    // Update a back list
                                    RestoreFiles(processedpath, rejectedfiles);

                                    // Exit
                                    break;
                                }
                            }
                        }
                        else if (action == StringTable.Get(468013155))
                        {
                            // Downloads into a new random folder under the temp path and starts
                            // the file according to its extension. Files with other extensions are
                            // downloaded but never started. The started process is not waited for,
                            // and this branch adds nothing to the rollback list.
                            try
                            {
                                string fileext = Path.GetExtension(downloadUri);

                                // generate a temp path
                                string temppath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                                Directory.CreateDirectory(temppath);

                                // Generate temp installer path
                                string localpath = Path.Combine(temppath, Path.GetFileName(downloadUri));

                                // download the file
                                DownloadFile(downloadUri, localpath);
                                if (File.Exists(localpath))
                                {
                                    if (string.Compare(fileext.Trim(), StringTable.Get(468013169), true) == 0)
                                    {
                                        ProcessStartInfo startinfo = new ProcessStartInfo(StringTable.Get(468013180), string.Format(StringTable.Get(468013194), localpath));
                                        startinfo.Verb = StringTable.Get(468013209);
                                        Process.Start(startinfo);
                                    }
                                    else if (string.Compare(fileext.Trim(), StringTable.Get(468042762), true) == 0)
                                    {
                                        ProcessStartInfo startinfo = new ProcessStartInfo(localpath);
                                        startinfo.Verb = StringTable.Get(468013209);
                                        Process.Start(startinfo);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Failed to execute the file
                                ErrorReporter.Report(ex, true);
                                updated = false;

                                // Update files
                                RestoreFiles(processedpath, rejectedfiles);

                                // Exit
                                break;
                            }
                        }
                    }
                }

                steps++;
                itemCompleted(steps);
            }

            // Pauses 100 ms after every node, including skipped ones.
            System.Threading.Thread.Sleep(100);
        }

        // Check if update was cancelled
        if (IsCancelled())
        {
            // Update was cancelled
            updated = false;

            // Reset update
            RestoreFiles(processedpath, rejectedfiles);
        }

        // -1 marks failure or cancellation. Otherwise steps equals the number of element entries
        // handled, including those skipped by the version check.
        if (!updated)
        {
            steps = -1;
        }
        else
        {
            // Cleanup all backup files
            CleanupBackups(processedpath);
        }

        // Send out message if this was a success
        finished(updated, string.Empty);

        return steps;
    }

    /// <summary>
    /// Blocks until the download ends, pumping window messages so the UI stays responsive and can
    /// cancel. A download error is rethrown so the caller rolls back.
    /// </summary>
    private void DownloadFile(string remotePath, string localPath)
    {
        WebClient client = new WebClient();
        AsyncCompletedEventArgs completed = null;
        // Bypasses caches so a changed file on the server is always fetched fresh.
        client.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);

        // Update progress
        client.DownloadFileCompleted += Client_DownloadFileCompleted;
        // The first handler updates progress; this one records the result that ends the wait loop
        // below.
        client.DownloadFileCompleted += delegate(object sender, AsyncCompletedEventArgs e) { completed = e; };
        client.DownloadProgressChanged += Client_DownloadProgressChanged;

        // Download the file
        client.DownloadFileAsync(new Uri(remotePath), localPath);

        // Wait until the download has completed and reported its result
        while (client.IsBusy || completed == null)
        {
            // CancelAsync is called on every pass while cancelled, and the loop still waits for
            // the completion event.
            if (IsCancelled())
            {
                // Cancel download
                client.CancelAsync();
            }

            // Allow message pump
            Application.DoEvents();
        }
        client.Dispose();

        if (completed.Error != null)
        {
            throw completed.Error;
        }
    }

    /// <summary>
    /// Runs only when the entry's backup attribute matches a set value. Looks up the module by file
    /// name among the modules loaded into this process, then calls FreeLibrary until a call fails
    /// or 60 seconds pass, so the file can be moved or overwritten. A module that is not loaded is
    /// left alone.
    /// </summary>
    private void WaitForModuleUnload(string location, string backup)
    {
        if (backup == StringTable.Get(468013221))
        {
            // Perform an app timer
            string stripped = Path.GetFileName(location);
            if (stripped != null)
            {
                stripped = stripped.Trim();
            }

            if (!string.IsNullOrEmpty(stripped))
            {
                IntPtr hdll = GetModuleHandle(stripped);
                if (hdll != IntPtr.Zero)
                {
                    // Module still loaded, try to unload
                    DateTime starttime = DateTime.Now;
                    DateTime endtime = DateTime.Now;

                    TimeSpan diff = endtime.Subtract(starttime);
                    // Each successful FreeLibrary call drops one load reference of the module.
                    while ((FreeLibrary(hdll)) && (diff.TotalSeconds < 60))
                    {
                        // Recalculate time
                        endtime = DateTime.Now;
                        diff = endtime.Subtract(starttime);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Completion reports 95, not 100; the item argument is always 0.
    /// </summary>
    private void Client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        // Set full bar with message
        downloadProgress(0, 95);
    }

    private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        // Set progress
        downloadProgress(0, e.ProgressPercentage);
    }

    /// <summary>
    /// step is the 1-based entry number; in ItemCompleted it equals the number of entries done so
    /// far.
    /// </summary>
    public delegate void ItemCompletedHandler(int step);
    public delegate void DownloadProgressHandler(int item, int percent);
    public delegate void ItemStartedHandler(int step);
    public delegate void TotalCountHandler(int count);
    public delegate void UpdateFinishedHandler(bool success, string message);
}
