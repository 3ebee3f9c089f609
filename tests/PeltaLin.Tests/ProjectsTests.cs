/*
 * Creates projects through NewProjectForm, opens them with ProjectEditor and checks the active
 * project in AppHost, then covers refused locations, the recent project list, saving changes and
 * renaming through the main window's name box. CreateWithForm fills the form's name, path and
 * kind, presses OK, closes any message shown and returns the form's project, which is null when
 * the form refused.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.CABManagement;
using PeltaLin.Core;
using Xunit;

public class ProjectsTests
{
    static IProject CreateWithForm(string path, bool cab)
    {
        NewProjectForm form = new NewProjectForm();
        Ui.Field<TextBox>(form, "txtProjectName").Text = Path.GetFileNameWithoutExtension(path);
        Ui.Field<TextBox>(form, "txtPath").Text = path;
        Ui.Field<RadioButton>(form, cab ? "btnCreateCabProject" : "btnCreateNormalProject").Checked = true;
        Ui.WithDialog(delegate { Ui.Click(form, "BtnOK_Click"); }, delegate(Form message) { message.Close(); });
        return form.GetProject();
    }

    [Fact]
    public void NewProjectsOfEachKindAreSavedAndOpenAsTheirKind()
    {
        AppHost.GetInstance().SetMainView(null);
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        foreach (bool cab in new[] { false, true })
        {
            string path = Path.Combine(folder, (cab ? "Cab" : "Device") + ".mpkgproj");
            CreateWithForm(path, cab);
            Assert.True(File.Exists(path));

            // Launch reads the file back and makes it the active project, whose type and class
            // must match the kind chosen.
            new ProjectEditor(path).Launch();

            IProject opened = AppHost.GetInstance().GetActiveProject();
            Assert.Equal(path, opened.DestinationPath);
            Assert.Equal(cab ? ProjectType.Cab : ProjectType.Native, opened.ProjectType);
            Assert.Equal(cab, opened is CABProject);
        }
        // After the loop the active project is the CAB one, which carries the default install
        // folder.
        Assert.Equal(@"\Program Files\YOUR_APPLICATION", ((CABProject)AppHost.GetInstance().GetActiveProject()).InstallDir);
    }

    [Fact]
    public void InvalidLocationAndFileThatIsNotAProjectAreRefused()
    {
        AppHost.GetInstance().SetMainView(null);
        AppHost.GetInstance().SetActiveProject(null);
        string notProject = Path.GetTempFileName();
        File.WriteAllText(notProject, "not a project");

        // A relative path gives no project; a folder under /proc cannot be created, so no project
        // file appears there.
        Assert.Null(CreateWithForm("relative.mpkgproj", false));
        CreateWithForm("/proc/none/Device.mpkgproj", false);
        Assert.False(File.Exists("/proc/none/Device.mpkgproj"));
        bool told = false;
        // A file that is not a project brings up a message and leaves no active project.
        Ui.WithDialog(delegate { new ProjectEditor(notProject).Launch(); }, delegate(Form message) { told = true; message.Close(); });

        Assert.True(told);
        Assert.Null(AppHost.GetInstance().GetActiveProject());
    }

    [Fact]
    public void RecentProjectsAreNewestFirstWithoutDuplicates()
    {
        Project first = new Project { Name = "First" };
        Project second = new Project { Name = "Second" };
        ((IProject)first).DestinationPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mpkgproj");
        ((IProject)second).DestinationPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mpkgproj");

        RecentFiles.Add(first);
        RecentFiles.Add(second);
        // Adding first again moves it to the front instead of adding a second entry; each entry
        // holds the name, then the path. The list is shared static state, so only its top two
        // entries and its size of at most 10 are checked.
        RecentFiles.Add(first);

        Assert.Equal(new[] { "First", first.DestinationPath }, RecentFiles.GetAll()[0]);
        Assert.Equal(second.DestinationPath, RecentFiles.GetAll()[1][1]);
        Assert.Single(RecentFiles.GetAll(), entry => entry[1] == first.DestinationPath);
        Assert.True(RecentFiles.GetAll().Count <= 10);
    }

    [Fact]
    public void SaveWritesTheChangedProject()
    {
        string path = Path.Combine(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), "Renamed.mpkgproj");
        IProject project = new Project();
        project.DestinationPath = path;
        // Save without a path writes to DestinationPath, making the random folder; the second save
        // must overwrite the first with the new name and option.
        project.Save();

        project.Name = "Renamed project";
        ((Project)project).Options.ShowFullScreen = true;
        project.Save();

        Project read = Project.ReadProjectFile(path);
        Assert.Equal("Renamed project", read.Name);
        Assert.True(read.Options.ShowFullScreen);
    }

    [Fact]
    public void NameBoxRenamesTheProjectAndRefusesInvalidCharacters()
    {
        Project project = Ui.Open<Project>();
        ((IProject)project).DestinationPath = Path.Combine(Path.GetTempPath(), "Named.mpkgproj");
        // What MainForm_Load prepares before a project opens: the base title and the dock layout.
        Ui.MainView.Tag = "PeltaLin";
        typeof(MainForm).GetMethod("CreateDefaultLayout", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Ui.MainView, null);
        // Opening the project fills the name box; typing in it renames the project, and the box
        // must be at least 200 pixels wide.
        Ui.MainView.ProcessOpenProject(project);
        ToolStripTextBox nameBox = Ui.Field<ToolStripTextBox>(Ui.MainView, "projectNameTextBox");

        nameBox.Text = "Renamed";
        Assert.True(nameBox.GetPreferredSize(Size.Empty).Width >= 200);
        bool told = false;
        // A name with / brings up a message and the project keeps its last valid name.
        Ui.WithDialog(delegate { nameBox.Text = "Re/named"; }, delegate(Form message) { told = true; message.Close(); });

        Assert.True(told);
        Assert.Equal("Renamed", project.Name);
    }
}
