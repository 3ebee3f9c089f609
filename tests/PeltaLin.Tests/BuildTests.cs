/*
 * Builds small projects end to end with PackageBuilder and checks what comes out. MakeProject
 * writes each named source file into a fresh temp folder, adds it under \Program Files\Demo with
 * one Start Menu shortcut and one HKLM DWORD value, and saves the project there. Build gathers
 * every status callback as a "status: message" line. The device test parses the package with
 * ReadPackage, the CAB test lists the cabinet with cabextract, and the last test runs the build
 * through BuildView on a real MainForm handle.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.CABManagement;
using PeltaLin.Core;
using Xunit;

public class BuildTests
{
    static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        return folder;
    }

    static T MakeProject<T>(string folder, params string[] files) where T : Project, new()
    {
        T project = new T();
        project.Name = "Demo";
        foreach (string name in files)
        {
            string source = Path.Combine(folder, name);
            // The content "data of <name>" is what the device test later expects as the data of
            // that file's record in the package.
            File.WriteAllText(source, "data of " + name);
            ((IProject)project).AddFile(source, @"\Program Files\Demo");
        }
        ((IProject)project).AddShortcut(@"\Windows\Start Menu\Programs\Demo.lnk", @"\Program Files\Demo\a.exe", string.Empty);
        project.ImportRegistryEntry(new RegistryEntry { RootKey = RegistryRootKeys.HKLM, RegSubKey = @"Software\Demo", RegValueName = "Level", RegValueType = RegistryValueType.REG_DWORD, RegValueData = "7" }, false);
        project.Save(Path.Combine(folder, "Demo.mpkgproj"));
        ((IProject)project).DestinationPath = Path.Combine(folder, "Demo.mpkgproj");
        return project;
    }

    static List<string> Build(IProject project, out bool result)
    {
        List<string> log = new List<string>();
        PackageBuilder builder = new PackageBuilder();
        // The percentage is ignored; status and message are joined, so a FileNotFound status with
        // message a.exe logs "FileNotFound: a.exe", the form the assertions search for.
        builder.AddStatusHandler(delegate(string message, double percentage, BuildStatus status) { log.Add(status + ": " + message); });
        result = builder.BuildProject(project);
        return log;
    }

    /// <summary>
    /// Reads the records of a package: tag, index, name and data.
    /// </summary>
    static List<KeyValuePair<string, byte[]>> ReadPackage(string path)
    {
        // Layout read here: the ASCII magic PLPK, then records up to the end of the stream, each a
        // one-byte tag, an Int32 index, an Int32 length with that many UTF-8 name bytes, then an
        // Int64 length and the data, all little-endian as BinaryReader reads them. Tag 'I', index
        // 0 and name a.exe give the key "I0:a.exe".
        List<KeyValuePair<string, byte[]>> records = new List<KeyValuePair<string, byte[]>>();
        using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
        {
            Assert.Equal("PLPK", Encoding.ASCII.GetString(reader.ReadBytes(4)));
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                char tag = (char)reader.ReadByte();
                int index = reader.ReadInt32();
                string name = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                byte[] data = reader.ReadBytes((int)reader.ReadInt64());
                records.Add(new KeyValuePair<string, byte[]>(tag + "" + index + ":" + name, data));
            }
        }
        return records;
    }

    [Fact]
    public void DeviceProjectBuildsPackageAndDesktopInstaller()
    {
        string folder = NewFolder();
        Project project = MakeProject<Project>(folder, "a.exe", "b.txt");

        bool result;
        List<string> log = Build(project, out result);

        Assert.True(result, string.Join("\n", log));
        Assert.Contains("None: Build Success", log);
        string output = Path.Combine(folder, "Output");
        Assert.True(File.Exists(Path.Combine(output, "Demo.exe")), string.Join("\n", log));
        // The package read is the copy in Output/WithoutDigitalSignature; record 0 holds text
        // ending in the action lines, and the file records follow in the order the files were
        // added.
        List<KeyValuePair<string, byte[]>> records = ReadPackage(Path.Combine(Path.Combine(output, "WithoutDigitalSignature"), "Demo.exe"));
        // Splitting on both CRLF and LF with empty entries dropped makes the last four entries the
        // last four non-empty lines, whichever line ending was written.
        string[] lines = Encoding.UTF8.GetString(records[0].Value).Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        // Each action line starts with its kind digit followed by its index across all actions:
        // the two copies are 10 and 11, the shortcut 32 and the registry value 43, so indices run
        // on from one kind to the next.
        Assert.Equal(@"10|\Program Files\Demo|0|0|0|0||0", lines[lines.Length - 4]);
        Assert.Equal(@"11|\Program Files\Demo|0|0|0|0||0", lines[lines.Length - 3]);
        Assert.StartsWith("32|{PROGRAMSDIR}|Demo.lnk|", lines[lines.Length - 2]);
        // 2147483650 is 0x80000002, the Win32 HKEY_LOCAL_MACHINE value, and 4 is REG_DWORD in
        // Win32 numbering.
        Assert.Equal(@"43|2|2147483650|Software\Demo|4|Level|7", lines[lines.Length - 1]);
        Assert.Equal("I0:a.exe", records[1].Key);
        Assert.Equal("data of a.exe", Encoding.UTF8.GetString(records[1].Value));
        Assert.Equal("I1:b.txt", records[2].Key);
    }

    [Fact]
    public void MissingSourceFileGivesWarning()
    {
        string folder = NewFolder();
        Project project = MakeProject<Project>(folder, "a.exe");
        // The source is deleted after the project was saved, so the build logs a FileNotFound
        // warning for a.exe and still ends as success with warning.
        File.Delete(Path.Combine(folder, "a.exe"));

        bool result;
        List<string> log = Build(project, out result);

        Assert.Contains("FileNotFound: a.exe", log);
        Assert.Contains("BuildSuccessWithWarning: Build Success with warning", log);
    }

    [Fact]
    public void OutputFolderThatCannotBeMadeFailsTheBuild()
    {
        string folder = NewFolder();
        Project project = MakeProject<Project>(folder, "a.exe");
        // A plain file named Output stands where the output folder must go, so making the folder
        // fails and the last status is BuildFailed with the error text appended.
        File.WriteAllText(Path.Combine(folder, "Output"), "a file in the way");

        bool result;
        List<string> log = Build(project, out result);

        Assert.False(result);
        Assert.StartsWith("BuildFailed: Failed. Error: ", log.Last());
    }

    [Fact]
    public void CabProjectBuildsCabWithItsFiles()
    {
        string folder = NewFolder();
        CABProject project = MakeProject<CABProject>(folder, "a.exe", "b.txt");
        project.AppName = "Demo";
        project.InstallDir = @"\Program Files\Demo";

        string setup = project.GetSetupText();
        bool result;
        List<string> log = Build(project, out result);

        Assert.Contains(@"""HKLM"",""Software\Demo"",""Level"",0x00010003,7", setup);
        Assert.Contains("Files1=0,\"\\Program Files\\Demo\"", setup);
        string cab = Path.Combine(Path.Combine(folder, "Output"), "Demo.cab");
        Assert.True(File.Exists(cab), string.Join("\n", log));
        // cabextract is started without the shell, so it must be on the PATH; its -l listing only
        // names the files in the cabinet.
        System.Diagnostics.ProcessStartInfo list = new System.Diagnostics.ProcessStartInfo("cabextract", "-l \"" + cab + "\"");
        list.UseShellExecute = false;
        list.RedirectStandardOutput = true;
        string listing = System.Diagnostics.Process.Start(list).StandardOutput.ReadToEnd();
        Assert.Contains("a.exe", listing);
        Assert.Contains("b.txt", listing);
    }

    [Fact]
    public void BuildDocumentShowsEveryLineOfTheToolLogWithItsTime()
    {
        CABProject project = MakeProject<CABProject>(NewFolder(), "a.exe", "b.txt");
        MainForm main = new MainForm();
        // CreateDefaultLayout is private, so it is reached through reflection to set up the
        // window's layout without showing it.
        typeof(MainForm).GetMethod("CreateDefaultLayout", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);
        // As when the window is shown: the build posts its rows and progress to the window's handle.
        Assert.NotEqual(System.IntPtr.Zero, main.Handle);
        AppHost.GetInstance().SetMainView(main);
        AppHost.GetInstance().SetActiveProject(project);
        BuildView view = new BuildView();

        view.Launch();
        DataGridView grid = Ui.Field<DataGridView>(view, "logGrid");
        List<string> rows = new List<string>();
        // Rows arrive as messages posted to the window, so the loop pumps them with DoEvents every
        // 100 ms and stops once an "Output:" row shows up or after 300 tries, about 30 seconds.
        for (int wait = 0; wait < 300 && !rows.Contains("Output:"); wait++)
        {
            System.Threading.Thread.Sleep(100);
            Application.DoEvents();
            rows = grid.Rows.Cast<DataGridViewRow>().Select(row => (string)row.Cells[0].Value).ToList();
        }

        Assert.Contains("Output:", rows);
        Assert.Contains(rows, row => row.StartsWith("Adding ") && row.EndsWith("b.txt"));
        // Each tool log line needs its own row: no line break inside the text cell and a non-empty
        // time in the second cell.
        Assert.All(grid.Rows.Cast<DataGridViewRow>(), row => Assert.False(((string)row.Cells[0].Value).Contains("\n") || string.IsNullOrEmpty((string)row.Cells[1].Value)));
        main.Dispose();
    }
}
