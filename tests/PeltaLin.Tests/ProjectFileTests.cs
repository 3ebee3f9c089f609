/*
 * Covers the project file format and the action lines written into packages. Projects are saved
 * and read back with ReadProjectFile, which returns a CABProject for CAB projects, and single
 * actions are turned into their pipe-separated lines and setup text.
 */
using System.IO;
using PeltaLin;
using PeltaLin.Actions;
using PeltaLin.CABManagement;
using PeltaLin.Core;
using Xunit;

public class ProjectFileTests
{
    [Fact]
    public void SavedProjectComesBackWithItsParts()
    {
        // The random folder is not created here, so Save has to make it.
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Demo.mpkgproj");
        Project project = new Project();
        IProject view = project;
        view.AddFile("/data/app.exe", @"\Program Files\Demo");
        view.AddShortcut(@"\Windows\Start Menu\Demo.lnk", @"\Program Files\Demo\app.exe", "-x");
        project.ImportRegistryEntry(new RegistryEntry { RootKey = RegistryRootKeys.HKLM, RegSubKey = @"Software\Demo", RegValueName = "Level", RegValueType = RegistryValueType.REG_DWORD, RegValueData = "42" }, false);
        project.Options.ShowEula = true;
        project.Options.EulaTextFilePath = "/data/eula.rtf";
        project.Save(path);

        Project read = Project.ReadProjectFile(path);

        // ReadProjectFile keeps the path it read from as DestinationPath.
        Assert.Equal(path, read.DestinationPath);
        Assert.Equal(@"\Program Files\Demo", ((FileCopyAction)read.Actions[0]).DestinationFilePath);
        Assert.Equal("-x", read.ShortCuts[0].TargetArguments);
        Assert.Equal("42", read.RegistryEntries[0].RegValueData);
        Assert.True(read.Options.ShowEula);
        Assert.Equal("/data/eula.rtf", read.Options.EulaTextFilePath);
    }

    [Fact]
    public void CabProjectIsReadBackAsCabProject()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Cab.mpkgproj");
        CABProject project = new CABProject { AppName = "Demo", InstallDir = @"\Program Files\Demo" };
        project.AdditionalCABFiles.Add(new CABFile { FilePath = "/data/extra.cab" });
        project.Save(path);

        IProject read = Project.ReadProjectFile(path);

        Assert.Equal(ProjectType.Cab, read.ProjectType);
        Assert.Equal("/data/extra.cab", ((CABProject)read).AdditionalCABFiles[0].FilePath);
        Assert.Equal(ProjectType.Native, ((IProject)new Project()).ProjectType);
    }

    [Fact]
    public void ActionLinesCarryIdIndexAndFields()
    {
        FileCopyAction copy = new FileCopyAction { SourceFilePath = "/data/app.exe", DestinationFilePath = "{PROGRAMFILESDIR}|x", ActivateAfterCopy = true };
        ShortCutEntry shortcut = new ShortCutEntry { ShortcutPath = @"\Windows\App.lnk", TargetPath = @"\Program Files\App\app.exe" };
        RegistryEntry entry = new RegistryEntry { RootKey = RegistryRootKeys.HKCU, RegSubKey = "Software", RegValueName = "Name", RegValueType = RegistryValueType.REG_SZ, RegValueData = "v" };

        // A | inside a field is written as %7C since | separates the fields; 12 is kind 1 with
        // index 2, and the 1 in the fourth field comes from ActivateAfterCopy.
        Assert.Equal("12|{PROGRAMFILESDIR}%7Cx|0|1|0|0||0", copy.GetLineText(2));
        // Known device folders become placeholders, \Windows as {WINDOWSDIR} and \Program Files as
        // {PROGRAMFILESDIR}, the link name is split off, and the empty last field stands for no
        // arguments.
        Assert.Equal(@"33|{WINDOWSDIR}|App.lnk|{PROGRAMFILESDIR}\App\app.exe|", shortcut.GetActionLineText(3));
        // 2147483649 is 0x80000001, the Win32 HKEY_CURRENT_USER value, and 1 is REG_SZ.
        Assert.Equal("44|2|2147483649|Software|1|Name|v", entry.GetActionLineText(4));
        Assert.Equal(@"""HKCU"",""Software"",""Name"",0x00000002,""v""", entry.GetRegSetupText());
    }

    [Fact]
    public void CabInstalledAfterCopyCarriesItsFileInfoAndFlags()
    {
        string cab = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cab");
        File.WriteAllText(cab, "not a real cabinet");
        FileCopyAction copy = new FileCopyAction { SourceFilePath = cab, ActivateAfterCopy = true, IgnoreIfAlreadyInstalled = true };

        // For a .cab with ActivateAfterCopy the fourth field is 2 where an exe gets 1; the file
        // only needs to exist, as field 6 is compared with what FileInfoReader reads from it.
        string[] fields = copy.GetLineText(0).Split('|');

        Assert.Equal("2", fields[3]);
        Assert.Equal("1", fields[5]);
        Assert.Equal(FileInfoReader.ReadFileInfo(cab), fields[6]);
        Assert.Equal("0", fields[7]);
    }
}
