/*
 * Builds installer packages for two kinds of project and reports progress through callbacks that
 * callers register. BuildProject first clears old output. A native project then drives
 * packagemanager.dll: it begins an update, writes a configuration section, adds the banner, EULA
 * and action files, and renames the result to .exe. Otherwise the CAB setup text is written to a
 * temp file and an external CAB builder is run on it. Both paths then write an instruction script
 * and run it through ExecuteCSScript, forwarding its text as status messages. Apart from a
 * read-only template, the callback delegates are the only instance state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;


using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;



using PeltaLin;
using PeltaLin.CABManagement;
using PeltaLin.Core;
using System.Threading;
using System.Threading.Tasks;
using PeltaLin.Properties;
using System.Reflection;

internal sealed class PackageBuilder
{
    #region [ Events ]

    /// <summary>
    /// Carries a message, a number and a BuildStatus; BuildStandardProject passes a 0 to 1 ratio
    /// for each stored action, and every other call passes 0.
    /// </summary>
    public delegate void StatusHandler(string actionName, double percentage, BuildStatus status);
    private StatusHandler OnUpdateProcessInfo;

    public delegate void ProgressHandler(double percentage);
    private ProgressHandler OnUpdateProcessInfoPercent;

    public delegate void CompletedHandler();
    private CompletedHandler OnCompleted;

    /// <summary>
    /// Synchronized locks on this instance, so adds and removes from different threads cannot lose
    /// a delegate combine; the same holds for each add and remove method below.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddStatusHandler(StatusHandler handler)
    {
        OnUpdateProcessInfo += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveStatusHandler(StatusHandler handler)
    {
        OnUpdateProcessInfo -= handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddProgressHandler(ProgressHandler handler)
    {
        OnUpdateProcessInfoPercent += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveProgressHandler(ProgressHandler handler)
    {
        OnUpdateProcessInfoPercent -= handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCompletedHandler(CompletedHandler handler)
    {
        OnCompleted += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCompletedHandler(CompletedHandler handler)
    {
        OnCompleted -= handler;
    }

    #endregion

    #region [ Functions ]

    /// <summary>
    /// BuildStandardProject calls _BeginUpdate2, then _UpdateSectionInfo2, then _UpdateItem2 once
    /// per stored file, in that order.
    /// </summary>
    [DllImport("packagemanager.dll", SetLastError = true, EntryPoint = "EndUpdate", CallingConvention = CallingConvention.Cdecl)]
    static extern bool _EndUpdate(IntPtr pContext);

    /// <summary>
    /// Fills szTimestamp with the path of the working package file that later calls write to; the
    /// caller supplies a 1000-character buffer.
    /// </summary>
    [DllImport("packagemanager.dll", SetLastError = true, EntryPoint = "BeginUpdate2", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    static extern bool _BeginUpdate2(System.Text.StringBuilder szTimestamp);

    /// <summary>
    /// totalVal is passed by reference and read back after the call; BuildStandardProject compares
    /// it with the source file length to get a per-action ratio.
    /// </summary>
    [DllImport("packagemanager.dll", SetLastError = true, EntryPoint = "UpdateItem2", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    static extern bool _UpdateItem2([MarshalAs(UnmanagedType.LPWStr)]string szSourcePath, [MarshalAs(UnmanagedType.LPWStr)]string szDestinationFolder, Int32 iDestLangId, Int32 iPlatformId, ref Int64 totalVal);

    [DllImport("packagemanager.dll", SetLastError = true, EntryPoint = "EndUpdate3", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    static extern bool _EndUpdate3([MarshalAs(UnmanagedType.LPWStr)]string szSavePath, System.Text.StringBuilder szTimestamp, [MarshalAs(UnmanagedType.LPWStr)] string hicoPath);

    [DllImport("packagemanager.dll", EntryPoint = "UpdateSectionInfo2", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, SetLastError = true)]
    static extern System.IntPtr _UpdateSectionInfo2([MarshalAsAttribute(UnmanagedType.LPWStr)]string szSectionName, [MarshalAsAttribute(UnmanagedType.LPWStr)]string szLnkFilePath);

    [DllImport("packagemanager.dll", EntryPoint = "UpdatePackageResource", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, SetLastError = true)]
    static extern System.IntPtr _UpdatePackageResource([MarshalAsAttribute(UnmanagedType.LPWStr)]string szConfigurationFile, int langId, int platformId, [MarshalAsAttribute(UnmanagedType.LPWStr)]string szEULATextFilePath);

    #endregion

    #region [ Private Members ]

    /// <summary>
    /// Read once per instance and formatted with two arguments in ExportRegSection.
    /// </summary>
    private readonly string _templateFileContent = Resource.MetaFileTextTemplate;

    #endregion


    internal bool BuildProject(IProject project)
    {
        bool result = false;

        // Old output must be gone first; if a locked .exe or .cab survives deletion, the build is
        // reported failed and neither builder runs.
        bool updated = DeleteOutputFiles(project);

        if (updated)
        {
            // Any project that is not native is treated as a CABProject.
            if (project.ProjectType == PeltaLin.Core.ProjectType.Native)
            {
                result = BuildStandardProject(project as Project);
            }
            else
            {
                result = BuildCabProject(project as CABProject);
            }
        }
        else
        {
            OnUpdateProcessInfo("Build Failed!", 0, BuildStatus.BuildFailed);
        }

        return result;
    }

    /// <summary>
    /// Progress goes 0, 10, 50, 60, 100 and back to 0 in the outer finally. Unlike
    /// BuildStandardProject, which returns false on errors, exceptions here are reported through
    /// the status callback and then rethrown.
    /// </summary>
    internal bool BuildCabProject(CABProject project)
    {
        bool success = false;
        string output = string.Empty;
        string instructions = string.Empty;
        try
        {
            if (OnUpdateProcessInfoPercent != null)
            {
                OnUpdateProcessInfoPercent(0);
            }
            // The setup text goes to a uniquely named temp file; the result is later looked for
            // under that same name with a .cab extension in the Output folder.
            string metaFilePath = Path.GetTempFileName();
            string setupText = project.GetSetupText();
            File.WriteAllText(metaFilePath, setupText);

            string fileName = project.Name;

            if (string.IsNullOrEmpty(fileName))
            {
                fileName = "Noname";
            }

            // Example: a project named "My:App" becomes "My_App.cab", and an empty name becomes
            // "Noname.cab".
            foreach (char ch in Path.GetInvalidFileNameChars())
            {
                fileName = fileName.Replace(ch, '_');
            }

            fileName += ".cab";//distribution unit with .cab extension

            string outputFilePath = Path.Combine(Path.GetDirectoryName(project.DestinationPath), "Output");

            if (!Directory.Exists(outputFilePath))
                Directory.CreateDirectory(outputFilePath);

            if (OnUpdateProcessInfoPercent != null)
            {
                OnUpdateProcessInfoPercent(10);
            }

            ProcessStartInfo startInfo = new ProcessStartInfo();
            // Arguments are the quoted meta file path and output folder, such as
            // "C:\Temp\tmp3A.tmp" "D:\Proj\Output", with -cmpr appended when compression is
            // enabled.
            startInfo.Arguments = "\"" + metaFilePath + "\" \"" + outputFilePath + "\"";

            if (project.EnableCompression)//add compression arg
            {
                startInfo.Arguments = startInfo.Arguments + " -cmpr";
            }

            startInfo.RedirectStandardOutput = true;
            startInfo.FileName = Path.Combine(Path.GetDirectoryName(AppPaths.GetExecutablePath()), "winceCabs_edu.exe");
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            Process cabBuilderProcess = Process.Start(startInfo);

            cabBuilderProcess.OutputDataReceived += CABBuilderOutputReceived;

            // ReadToEnd returns only when the builder closes its output stream, so this call waits
            // for the build.
            output = cabBuilderProcess.StandardOutput.ReadToEnd();
            cabBuilderProcess.Close();


            output = FormatOutPut(output);


            if (OnUpdateProcessInfoPercent != null)
            {
                OnUpdateProcessInfoPercent(50);
            }

            try
            {
                //delete the temporary metafile, it will only confuse the user
                if (File.Exists(metaFilePath))
                    File.Delete(metaFilePath);

                // Example: temp file tmp3A.tmp leads to Output\tmp3A.cab, which is then moved to
                // Output\My_App.cab.
                string resultFilePath = Path.ChangeExtension(Path.Combine(outputFilePath, Path.GetFileName(metaFilePath)), ".cab");

                string cabFilePath = Path.Combine(outputFilePath, fileName);

                // File.Move fails when the target exists, so an older CAB of the same name is
                // removed first.
                if (File.Exists(cabFilePath))
                    File.Delete(cabFilePath);

                // success is set only when the builder's result file appears.
                if (File.Exists(resultFilePath))
                {
                    File.Move(resultFilePath, cabFilePath);

                    string outputFolder = string.Empty;

                    try
                    {
                        Uri folderUri = new Uri(Path.GetDirectoryName(cabFilePath));
                        outputFolder = folderUri.AbsolutePath;
                    }
                    catch
                    {

                    }

                    OnUpdateProcessInfo(output, 0, BuildStatus.None);
                    // If the path cannot be turned into a URI, outputFolder stays empty and the
                    // message is shown without a folder.
                    OnUpdateProcessInfo(string.Format("{0} has been created successfully in the output folder {1}", cabFilePath, outputFolder), 0, BuildStatus.None);
                    OnUpdateProcessInfo("CAB compiled successfully", 0, BuildStatus.BuildSuccess);

                    success = true;
                }
                if (OnUpdateProcessInfoPercent != null)
                {
                    OnUpdateProcessInfoPercent(60);
                }

                // The list handed to the instruction script holds the new CAB, only if it was
                // built, plus each additional CAB that exists and has a .cab extension, compared
                // case-insensitively.
                List<string> files = new List<string>();

                if (success)
                {
                    files.Add(cabFilePath);
                }

                foreach (CABFile addFile in project.AdditionalCABFiles)
                {
                    if (addFile != null)
                    {
                        if (!string.IsNullOrEmpty(addFile.FilePath))
                        {
                            //confirm if CAB file exist 
                            if (File.Exists(addFile.FilePath))
                            {
                                // confirm if this is CAB file
                                if (string.Compare(Path.GetExtension(addFile.FilePath), ".cab", true) == 0)
                                {
                                    files.Add(addFile.FilePath);
                                }
                            }
                        }
                    }
                }

                // A 100-character rule separates the builder output from the instruction script's
                // output.
                output += Environment.NewLine + Environment.NewLine + new string('=', 100) + Environment.NewLine + Environment.NewLine + "Output:" + Environment.NewLine;

                instructions += ExportInstructions(project, files);
                output += instructions;

                if (OnUpdateProcessInfoPercent != null)
                {
                    OnUpdateProcessInfoPercent(100);
                }
            }
            catch
            {
                // Inner failures clear success and rethrow to the outer catch, while the inner
                // finally still reports whatever output was gathered.
                success = false;
                throw;
            }
            finally
            {

                if (!string.IsNullOrEmpty(output))
                {
                    if (OnUpdateProcessInfo != null)
                    {
                        OnUpdateProcessInfo(output.Trim(), 0, BuildStatus.None);
                        // If the CAB was made and the instruction script printed nothing, a plain
                        // success status is added.
                        if (success && string.IsNullOrEmpty(instructions.Trim()))
                        {
                            OnUpdateProcessInfo("Success", 0, BuildStatus.BuildSuccess);
                        }
                    }
                }
            }


        }
        catch (Exception ex)
        {
            success = false;

            if (OnUpdateProcessInfo != null)
                OnUpdateProcessInfo(string.Format("Failed. Error: {0}", ex.Message), 0, BuildStatus.BuildFailed);
            throw;
        }
        finally
        {
            // Runs even when an exception is rethrown: pending UI messages are processed, the last
            // progress value stays visible for two seconds, and then the bar is reset to 0.
            Application.DoEvents();
            Thread.Sleep(2000);
            if (OnUpdateProcessInfoPercent != null)
                OnUpdateProcessInfoPercent(0);
        }
        return success;
    }

    /// <summary>
    /// Deletion errors are swallowed, and the result only reflects whether each file is still
    /// present afterwards. Native projects check Output\&lt;Name&gt;.exe, CAB projects check
    /// Output\&lt;Name&gt;.cab, and both check Preview\&lt;Name&gt;.exe.
    /// </summary>
    internal bool DeleteOutputFiles(IProject project)
    {
        bool result = true;

        if (project.ProjectType == PeltaLin.Core.ProjectType.Native)
        {
            Project mProject = project as Project;

            string outputFile = Path.Combine(Path.Combine(Path.GetDirectoryName(mProject.DestinationPath), "Output"), project.Name + ".exe");

            try
            {
                if (File.Exists(outputFile))
                    File.Delete(outputFile);
            }
            catch
            {

            }

            result = result && (!File.Exists(outputFile));

        }
        else
        {
            CABProject mProject = project as CABProject;
            string outputFile = Path.Combine(Path.Combine(Path.GetDirectoryName(mProject.DestinationPath), "Output"), project.Name + ".cab");

            try
            {
                if (File.Exists(outputFile))
                    File.Delete(outputFile);
            }
            catch
            {

            }
            result = result && (!File.Exists(outputFile));
        }


        string previewFile = Path.Combine(Path.Combine(Path.GetDirectoryName(project.DestinationPath), "Preview"), project.Name + ".exe");

        try
        {
            if (File.Exists(previewFile))
                File.Delete(previewFile);
        }
        catch
        {

        }



        result = result && (!File.Exists(previewFile));

        return result;
    }

    /// <summary>
    /// The build methods in this class do not raise this themselves, so the caller decides when
    /// completion is signalled.
    /// </summary>
    internal void NotifyCompleted()
    {
        if (OnCompleted != null)
            OnCompleted();
    }

    /// <summary>
    /// Formats one chunk of builder output and forwards it as a plain status message.
    /// </summary>
    private void CABBuilderOutputReceived(object sender, DataReceivedEventArgs e)
    {
        if (OnUpdateProcessInfo != null)
            OnUpdateProcessInfo(FormatOutPut(e.Data), 0, BuildStatus.None);
    }

    /// <summary>
    /// The finished marker is removed and the text is split on Environment.NewLine, dropping empty
    /// lines. Known lines are shortened to labels, and repeats are dropped while first-seen order
    /// is kept. Example: three "Update binary resources with cmd:" lines become a single "Process
    /// resources".
    /// </summary>
    private string FormatOutPut(string output)
    {
        List<string> outputs = new List<string>();

        output = output.Replace("The tool has finished.", string.Empty);
        string[] lines = output.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

        foreach (string s in lines)
        {
            string value = s;

            bool useful = true;

            // Among lines starting with "running C:", the two helper-script lines are dropped and
            // section data lines are relabelled; any other such line is kept unchanged.
            if (value.StartsWith("running C:", StringComparison.InvariantCultureIgnoreCase))
            {
                if (value.Contains("UpdateBuildPackageInfo.js") || value.Contains("UpdateMetaFile.js"))
                {
                    useful = false;
                }
                else if (value.Contains("\\sectiondata"))
                {
                    value = ("Process cab section data");
                }
            }
            else if (value.Contains("Update binary resources with cmd:"))
            {
                value = ("Process resources");
            }
            else if (value.Contains("running cscript BuildPackageInfoGenerator.wsf"))
            {
                value = ("Process cab config file");
            }
            else if (value.Contains("microsoft.ActivateLaunchManifest.wsf"))
            {
                value = ("Create cab section file");
            }
            else if (value.Contains(StringTable.Get(468049541)))
            {
                value = StringTable.Get(468049593);
            }

            // Duplicates are checked after relabelling, so different raw lines that map to the
            // same label appear once.
            if (useful && !outputs.Contains(value))
            {
                outputs.Add(value);
            }
        }

        return string.Join(Environment.NewLine, outputs.ToArray());
    }

    /// <summary>
    /// Errors are reported and turned into a false result rather than rethrown. Success means the
    /// renamed .exe exists, and it is then copied to
    /// Output\WithoutDigitalSignature\&lt;Name&gt;.exe; a failed copy turns the result back to
    /// false.
    /// </summary>
    internal bool BuildStandardProject(Project project)
    {
        bool success = false;
        bool warning = false;
        string output = string.Empty;
        StringBuilder timeStamp = new StringBuilder(1000);
        StringBuilder outPut = new StringBuilder(1000);

        try
        {
            double percentage = 0;
            double actionPercentage = 0;
            // actionPercentage is set only when a progress callback exists. The total is split
            // into Actions.Count + 2 equal steps: one after _BeginUpdate2, one after the images
            // and EULA, and one per action. Example: 3 actions give 20 per step, so progress
            // reaches 20, 40, 60, 80 and 100.
            if (OnUpdateProcessInfoPercent != null)
            {
                OnUpdateProcessInfoPercent(percentage);
                //calculate peraction percentage
                actionPercentage = (double)100 / (project.Actions.Count + 2);
            }

            // The returned path is used as the working package file by every later call.
            _BeginUpdate2(timeStamp);

            output = timeStamp.ToString();

            if (OnUpdateProcessInfoPercent != null)
            {
                percentage = percentage + actionPercentage;
                OnUpdateProcessInfoPercent(percentage);
            }

            // GetConfigurationText runs before the banner loop below, so its
            // AddBackgroundImagePath call with BannerImagePath takes effect before
            // AdditionalBannerImagePaths is read.
            _UpdateSectionInfo2(output, GetConfigurationText(project));

            // count numbers each stored file. It advances for each existing banner image, for the
            // EULA when shown and present, and for every action, matching the index
            // GetConfigurationText writes into the configuration lines.
            int count = 0;

            Int64 actionDoneValue = 0;

            foreach (string backgroundImage in project.Options.AdditionalBannerImagePaths)
            {
                if (File.Exists(backgroundImage))
                {
                    actionDoneValue = 0;
                    _UpdateItem2(output, backgroundImage, count, 0, ref actionDoneValue);
                    count++;
                }
            }

            Int64 totalValue = 0;

            if ((project.Options.ShowEula) && File.Exists(project.Options.EulaTextFilePath))
            {
                totalValue = 0;
                _UpdateItem2(output, project.Options.EulaTextFilePath, count, 0, ref totalValue);
                count++;
            }

            if (OnUpdateProcessInfoPercent != null)
            {
                percentage = percentage + actionPercentage;
                OnUpdateProcessInfoPercent(percentage);
            }

            foreach (PeltaLin.Actions.Action act in project.Actions)
            {
                // An action is stored only while the working package file exists; count still
                // advances for a skipped action, so numbering stays aligned with the
                // configuration.
                var fi = new FileInfo(output);
                if (fi.Exists)
                {
                    fi.Refresh();
                    Int64 fileSize = 0;
                    Int64 outFileSize = fi.Length;

                    _UpdateItem2(output, act.ResourceLocation, count, 0, ref fileSize);
                    fi.Refresh();
                    outFileSize = fi.Length;
                    if (OnUpdateProcessInfoPercent != null)
                    {
                        percentage = percentage + actionPercentage;
                        OnUpdateProcessInfoPercent(percentage);
                    }

                    double processPercentage = 0;

                    FileInfo actionFileInfo = new FileInfo(act.ResourceLocation);

                    // A zero-length resource reports nothing, while a missing one sets warning so
                    // the final status becomes BuildSuccessWithWarning.
                    if (actionFileInfo.Exists)
                    {
                        if (actionFileInfo.Length > 0)
                        {
                            // Example: a 1000-byte file with fileSize 400 gives (1000 - 400) /
                            // 1000 = 0.6; a negative result is replaced by 0.001.
                            processPercentage = actionFileInfo.Length - fileSize;
                            processPercentage = processPercentage / (actionFileInfo.Length);

                            if (processPercentage < 0)
                            {
                                processPercentage = 0.001;
                            }

                            if (OnUpdateProcessInfo != null)
                                OnUpdateProcessInfo(act.DisplayName, processPercentage, BuildStatus.Success);
                        }
                    }
                    else
                    {
                        warning = true;
                        if (OnUpdateProcessInfo != null)
                        {
                            OnUpdateProcessInfo(string.Format("{0}", act.DisplayName), 0, BuildStatus.FileNotFound);
                        }

                    }
                }
                count++;
            }

            OnUpdateProcessInfo("Building Package...", 0, BuildStatus.BuildSuccess);


            if (File.Exists(output))
            {
                OnUpdateProcessInfo("Exporting archive files..", 0, BuildStatus.None);

                // The working file keeps its name but gets the .exe extension, and output follows
                // the rename.
                string outPath = Path.ChangeExtension(output, ".exe");

                File.Move(output, outPath);
                output = outPath;

                string executeOutPut = ExportPackage(project, output);

                OnUpdateProcessInfo(executeOutPut.Trim(), 0, BuildStatus.None);
                // ExecuteCSScript always appends a newline and the error text, so only the trimmed
                // text shows whether the script printed anything.
                if (string.IsNullOrEmpty(executeOutPut.Trim()))
                {
                    OnUpdateProcessInfo("Success", 0, BuildStatus.BuildSuccess);
                }
            }

            success = File.Exists(output);

            if (success && warning)
            {
                if (OnUpdateProcessInfo != null)
                {
                    OnUpdateProcessInfo("Build Success with warning", 0, BuildStatus.BuildSuccessWithWarning);
                }
            }
            else if (success)
            {
                if (OnUpdateProcessInfo != null)
                    OnUpdateProcessInfo("Build Success", 0, BuildStatus.None);
            }
            else
            {
                if (OnUpdateProcessInfo != null)
                    OnUpdateProcessInfo("Build Failed", 0, BuildStatus.BuildFailed);

            }
        }
        catch (Exception ex)
        {
            if (OnUpdateProcessInfo != null)
                OnUpdateProcessInfo(string.Format("Failed. Error: {0}", ex.Message), 0, BuildStatus.BuildFailed);
        }

        // The copy step runs outside the main try and only when the build succeeded; the existing
        // copy is deleted and then overwritten.
        if (success)
        {
            try
            {
                if (File.Exists(output))
                {
                    string desPath = Path.Combine(Path.GetDirectoryName(project.DestinationPath), "Output");
                    desPath = Path.Combine(desPath, "WithoutDigitalSignature");

                    if (!Directory.Exists(desPath))
                        Directory.CreateDirectory(desPath);

                    if (Directory.Exists(desPath))
                    {
                        desPath = Path.Combine(desPath, project.Name + ".exe");
                        if (File.Exists(desPath))
                        {
                            File.Delete(desPath);
                        }
                        File.Copy(output, desPath, true);
                    }


                }

                string instructionsOutput = outPut.ToString();

                if (File.Exists(instructionsOutput))
                {
                    string desPath = Path.Combine(Path.GetDirectoryName(project.DestinationPath), "Output");
                    desPath = Path.Combine(desPath, "Instructions");

                    if (!Directory.Exists(desPath))
                        Directory.CreateDirectory(desPath);

                    if (Directory.Exists(desPath))
                    {
                        desPath = Path.Combine(desPath, project.Name + ".exe");
                        if (File.Exists(desPath))
                        {
                            File.Delete(desPath);
                        }
                        File.Copy(instructionsOutput, desPath, true);
                    }

                }
            }
            catch (Exception ex)
            {
                success = false;
                if (OnUpdateProcessInfo != null)
                    OnUpdateProcessInfo(string.Format("Failed. Error: {0}", ex.Message), 0, BuildStatus.BuildFailed);
            }
        }

        return success;
    }

    /// <summary>
    /// The default icon and banner come from the application's Template\Desktop folder. The
    /// project's paths replace them whenever those paths are non-empty, whether or not the files
    /// exist.
    /// </summary>
    private string ExportPackage(Project project, string packageOutput)
    {
        string script = Resource.InstructionsTemplate;

        string outputPath = Path.Combine(Path.GetDirectoryName(project.DestinationPath), "Output");

        string outputFile = Path.Combine(outputPath, project.Name + ".exe");

        string defaultIconPath = Path.Combine(AppPaths.GetApplicationFolder(), @"Template\Desktop\MSIDefaultIcon.ico");
        string defaultImagePath = Path.Combine(AppPaths.GetApplicationFolder(), @"Template\Desktop\HorBanner.bmp");
        string setupFilePath = Path.Combine(AppPaths.GetApplicationFolder(), StringTable.Get(468051344));

        if (!string.IsNullOrEmpty(project.DesktopInstallerIconPath))
        {
            defaultIconPath = project.DesktopInstallerIconPath;
        }

        if (!string.IsNullOrEmpty(project.DesktopInstallerImagePath))
        {
            defaultImagePath = project.DesktopInstallerImagePath;
        }


        string outputFileName = Path.GetFileName(setupFilePath);

        string outputFileNameWOE = Path.GetFileNameWithoutExtension(outputFileName);

        string appName = Path.GetFileName(packageOutput);

        ActivationLicense license = (ActivationLicense)LicenseManager.Validate(typeof(MainForm), this);

        // Template placeholders by position: {0} project name, {1} icon, {2} banner, {3} built
        // package, {4} Output\<Name>.exe, {5} "3" for trial or invalid licenses and "1" otherwise,
        // {6} setup file path, {7} package file name, {8} setup file name, {9} that name without
        // extension.
        script = string.Format(script, project.Name, defaultIconPath, defaultImagePath, packageOutput, outputFile,
                                            license.GetLicenseType() == LicenseKind.Trial || license.GetLicenseType() == LicenseKind.Invalid ? "3" : "1",
                                            setupFilePath, appName, outputFileName, outputFileNameWOE);

        if (!Directory.Exists(outputPath))
            Directory.CreateDirectory(outputPath);

        // The script goes into a fresh random folder under the temp path with a random .airi name.
        // The finally deletes the file before the folder because the non-recursive
        // Directory.Delete needs an empty folder.
        String path = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        string filePath = Path.ChangeExtension(Path.Combine(path, Path.GetRandomFileName()), ".airi");
        File.WriteAllText(filePath, script);

        string execute;
        try
        {
            execute = ExecuteCSScript(filePath);
        }
        finally
        {
            File.Delete(filePath);
            Directory.Delete(path);
        }

        return execute;

    }

    /// <summary>
    /// Lines come in a fixed order: font, full screen, background images, app name, wait-for-tap,
    /// EULA, layout, one line per action, shortcut and registry entry, then soft reset. index
    /// numbers the image, EULA, action, shortcut and registry lines continuously in that order.
    /// </summary>
    private string GetConfigurationText(Project project)
    {
        StringBuilder sb = new StringBuilder();
        int index = 0;
        string backgroundLines = string.Empty;

        project.Options.AddBackgroundImagePath(project.Options.BannerImagePath);

        // index advances only for images that exist, so missing files leave no gap in the
        // numbering; the Trim below removes leading and trailing blank lines from the joined text.
        foreach (string imagePath in project.Options.AdditionalBannerImagePaths)
        {
            string line = GetBackgroundImageLine(imagePath, index);
            if (!string.IsNullOrEmpty(line))
            {
                index++;
            }
            backgroundLines = backgroundLines + Environment.NewLine + line;
        }

        // The EULA takes the next number after the last existing image.
        string eulaLine = GetEulaLine(project, index);
        if (!string.IsNullOrEmpty(eulaLine))
        {
            index++;
        }

        AppendIfNotEmpty(sb, GetFontLine(project));
        AppendIfNotEmpty(sb, GetFullScreenLine(project));
        AppendIfNotEmpty(sb, backgroundLines.Trim());
        AppendIfNotEmpty(sb, GetAppNameSection(project));
        AppendIfNotEmpty(sb, GetWaitForTapLine(project));
        AppendIfNotEmpty(sb, eulaLine);
        AppendIfNotEmpty(sb, GetLayoutLine(project));

        foreach (PeltaLin.Actions.Action act in project.Actions)
        {
            sb.AppendLine(act.GetLineText(index));
            index++;
        }

        foreach (ShortCutEntry shortCut in project.ShortCuts)
        {
            sb.AppendLine(shortCut.GetActionLineText(index));
            index++;
        }

        foreach (RegistryEntry entry in project.RegistryEntries)
        {
            sb.AppendLine(entry.GetActionLineText(index));
            index++;
        }

        AppendIfNotEmpty(sb, GetSoftResetLine(project));

        return sb.ToString();
    }

    private void AppendIfNotEmpty(StringBuilder sb, string line)
    {
        if (!string.IsNullOrEmpty(line))
        {
            sb.AppendLine(line);
        }
    }

    private string GetAppNameSection(Project project)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(GetAppNameLine(project));
        return sb.ToString();
    }

    private string GetAppNameLine(Project project)
    {
        return string.Format(StringTable.Get(468050449), project.Name);
    }

    private string GetWaitForTapLine(Project project)
    {
        if (project.Options.WaitForUserTap)
        {
            return StringTable.Get(468050465);
        }
        return string.Empty;
    }

    private string GetSoftResetLine(Project project)
    {
        if (project.Options.SoftResetAfterInstallation)
        {
            return StringTable.Get(468050475);
        }
        return string.Empty;
    }

    private string GetFullScreenLine(Project project)
    {
        if (project.Options.ShowFullScreen)
        {
            return StringTable.Get(468050485);
        }
        return string.Empty;
    }

    private string GetEulaLine(Project project, int index)
    {
        if (project.Options.ShowEula && File.Exists(project.Options.EulaTextFilePath))
        {
            return string.Format(StringTable.Get(468050495), index.ToString(), project.Options.EulaTextFontSize);
        }
        return string.Empty;
    }

    /// <summary>
    /// Produces the same line as GetBackgroundImageLine, using the project's banner path.
    /// </summary>
    private string GetBannerImageLine(Project project, int index)
    {
        if (File.Exists(project.Options.BannerImagePath))
        {
            return StringTable.Get(468050513) + index.ToString();
        }
        return string.Empty;
    }

    private string GetBackgroundImageLine(string imagePath, int index)
    {
        if (File.Exists(imagePath))
        {
            return StringTable.Get(468050513) + index.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Font sizes below 9 are raised to 9, so 7 becomes 9 while 12 stays 12.
    /// </summary>
    private string GetFontLine(Project project)
    {
        return string.Format(StringTable.Get(468050524), project.Options.StatusInfoTextFontSize >= 9 ? project.Options.StatusInfoTextFontSize : 9);
    }

    /// <summary>
    /// The status area is split into a 15-unit strip at its top and the remainder below it.
    /// Example: a status area at Y 200 with height 100 gives a strip at Y 200 of height 15 and a
    /// second area at Y 215 of height 85. CenterHorizontally is passed as 1 or 0.
    /// </summary>
    private string GetLayoutLine(Project project)
    {
        int fontSize = project.Options.StatusInfoTextFontSize >= 9 ? project.Options.StatusInfoTextFontSize : 9;

        return string.Format(StringTable.Get(468050538), new object[]
        {
            project.Options.BannerLocation.X,
            project.Options.BannerLocation.Y,
            project.Options.BannerLocation.Width,
            project.Options.BannerLocation.Height,
            project.Options.StatusInfoLocation.X,
            project.Options.StatusInfoLocation.Y,
            project.Options.StatusInfoLocation.Width,
            15,
            project.Options.StatusInfoLocation.X,
            project.Options.StatusInfoLocation.Y + 15,
            project.Options.StatusInfoLocation.Width,
            project.Options.StatusInfoLocation.Height - 15,
            project.Options.CenterHorizontally ? 1 : 0,
            fontSize
        });
    }

    /// <summary>
    /// Returns the instruction script's output, or a fixed string-table message when the old .exe
    /// cannot be removed or the Output folder cannot be created, in which case no script runs. The
    /// temp work folder, with the companion files and script inside, is deleted recursively either
    /// way.
    /// </summary>
    private string ExportInstructions(CABProject project, List<string> files)
    {
        List<string> sectionFiles = new List<string>();
        string result = string.Empty;
        string tempPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));

        try
        {
            string outputPath = Path.Combine(Path.GetDirectoryName(project.DestinationPath), "Output");
            string outputFile = Path.Combine(outputPath, project.AppName + ".exe");

            string iconPath = Path.Combine(Path.GetDirectoryName(AppPaths.GetExecutablePath()), @"Template\Desktop\MSIDefaultIcon.ico");
            string imagePath = Path.Combine(Path.GetDirectoryName(AppPaths.GetExecutablePath()), @"Template\Desktop\HorBanner.bmp");

            // Unlike ExportPackage, the project's icon and image replace the defaults only when
            // those files exist.
            if (File.Exists(project.DesktopInstallerIconPath))
            {
                iconPath = project.DesktopInstallerIconPath;
            }

            if (File.Exists(project.DesktopInstallerImagePath))
            {
                imagePath = project.DesktopInstallerImagePath;
            }

            try
            {
                if (File.Exists(outputFile))
                    File.Delete(outputFile);

                if (!Directory.Exists(outputPath))
                    Directory.CreateDirectory(outputPath);
            }
            catch (Exception)
            {
                result = string.Format(StringTable.Get(468050608));
                return result;
            }

            if (!Directory.Exists(tempPath))
                Directory.CreateDirectory(tempPath);

            sectionFiles.Clear();
            result = ExecuteCSScript(WriteInstructionsFile(tempPath, iconPath, files, sectionFiles, project, imagePath));
        }
        finally
        {
            if (Directory.Exists(tempPath))
                Directory.Delete(tempPath, true);
        }

        return result;
    }

    /// <summary>
    /// Runs the script runner from ExternalTools\CsScript with the quoted script path. It returns
    /// standard output, a newline, then standard error, so the result is never empty even when the
    /// script prints nothing.
    /// </summary>
    private string ExecuteCSScript(string filePath)
    {
        string output = string.Empty;
        Process process = new Process();
        try
        {
            process.StartInfo.FileName = Path.Combine(AppPaths.GetApplicationFolder(), @"ExternalTools\CsScript\csscript.exe");
            process.StartInfo.Arguments = String.Format("\"{0}\"", filePath);

            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.RedirectStandardInput = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.Start();

            // Standard error is read while standard output is read fully, so a script that fills
            // the error pipe first cannot block both processes.
            Task<string> error = process.StandardError.ReadToEndAsync();
            output = process.StandardOutput.ReadToEnd();
            output = output + Environment.NewLine + error.Result;
            // WaitForExit comes after both streams are read to the end, so it cannot wait on a
            // full pipe.
            process.WaitForExit();
        }
        finally
        {
            process.Dispose();
            process.Close();
        }

        return output;
    }

    /// <summary>
    /// Writes a companion file named after the given file, with a .php extension, into workFolder
    /// and records its path in files. Example: C:\Out\My App.cab yields workFolder\My App.php,
    /// formatted with "My_App" and "My App.cab".
    /// </summary>
    private string ExportRegSection(string metaPath, string workFolder, List<string> files)
    {
        string sectionFile = Path.Combine(workFolder, Path.GetFileName(metaPath));
        sectionFile = Path.ChangeExtension(sectionFile, ".php");

        files.Add(sectionFile);

        File.WriteAllText(sectionFile, string.Format(_templateFileContent, Path.GetFileNameWithoutExtension(metaPath).Replace(' ', '_'), Path.GetFileName(metaPath)));

        return sectionFile;
    }

    /// <summary>
    /// Concatenates &lt;File&gt;"name"&lt;/File&gt; for each entry in list order, using only the
    /// file name; entries are not compared with one another.
    /// </summary>
    private string RemoveDuplicate(List<string> files)
    {
        string finalOutput = string.Empty;

        foreach (string file in files)
        {
            finalOutput += string.Format("<File>\"{0}\"</File>", Path.GetFileName(file));
        }

        return finalOutput;
    }

    /// <summary>
    /// Formats a string-table line with a path under the executable's folder.
    /// </summary>
    private string GetToolPathLine()
    {
        return string.Format(StringTable.Get(468050807), Path.Combine(Path.GetDirectoryName(AppPaths.GetExecutablePath()), StringTable.Get(468050902)));
    }

    /// <summary>
    /// Each file adds two section entries, one for itself and one for the companion file
    /// ExportRegSection writes, and the companion's name is appended to fileList, which is closed
    /// with a quote. The template takes {0} app name, {1} icon, {2} Output\&lt;Name&gt;.exe, {3}
    /// company, {4} sections, {5} file list, {6} image, and {7} "3" for trial or invalid licenses,
    /// otherwise "1".
    /// </summary>
    private string WriteInstructionsFile(string workFolder, string iconPath, List<string> files, List<string> sectionFiles, CABProject project, string imagePath)
    {
        string instructionsPath = string.Empty;
        string template = StringTable.Get(468050922);
        StringBuilder sections = new StringBuilder();
        StringBuilder fileList = new StringBuilder(StringTable.Get(468052199));

        foreach (string file in files)
        {
            sections.AppendLine();
            sections.Append(string.Format(StringTable.Get(468052217), file));
            sections.AppendLine();

            string regSection = ExportRegSection(file, workFolder, sectionFiles);
            sections.Append(string.Format(StringTable.Get(468052217), regSection));
            fileList.Append(string.Format(StringTable.Get(468052234), Path.GetFileName(regSection)));
        }

        fileList.Append('"');

        string outputPath = Path.Combine(Path.GetDirectoryName(project.DestinationPath), "Output");
        string outputFile = Path.Combine(outputPath, project.Name + ".exe");

        ActivationLicense license = (ActivationLicense)LicenseManager.Validate(typeof(MainForm), this);

        string content = string.Format(template, project.AppName, iconPath, outputFile, project.CompanyName, sections.ToString(), fileList.ToString(), imagePath,
                                       license.GetLicenseType() == LicenseKind.Trial || license.GetLicenseType() == LicenseKind.Invalid ? "3" : "1");

        // The script gets a random .airi name inside workFolder, so the recursive cleanup in
        // ExportInstructions removes it together with the companion files.
        instructionsPath = Path.ChangeExtension(Path.Combine(workFolder, Path.GetRandomFileName()), ".airi");
        File.WriteAllText(instructionsPath, content);

        return instructionsPath;
    }
}
