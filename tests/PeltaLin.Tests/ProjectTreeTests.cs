/*
 * Drives the project editing panels as a user would and checks the project behind them. Files and
 * shortcuts are added through FileBrowserControl, whose inserted folder decides the destination,
 * then moved, removed and listed across folders. The tests also cover which FileCopyAction
 * properties a property grid shows, the destination picker dialog and the nodes of the project
 * tree.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Actions;
using PeltaLin.CABManagement;
using PeltaLin.Core;
using Xunit;

public class ProjectTreeTests
{
    static string SourceFile(string name)
    {
        // The random part comes first so the given name, and with it the extension, stays at the
        // end; the content is the name itself.
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + name);
        File.WriteAllText(path, name);
        return path;
    }

    [Fact]
    public void FilesDroppedOnAFolderAreAddedMovedAndRemovedThroughThePanel()
    {
        Project project = Ui.Open<Project>();
        PackageFilesPanel panel = new PackageFilesPanel();
        panel.Show();
        FileBrowserControl browser = panel.Controls.OfType<FileBrowserControl>().Single();
        string first = SourceFile("a.exe"), second = SourceFile("b.txt"), third = SourceFile("c.dll");

        // Paths added next go to the folder inserted here, stored with a trailing backslash.
        browser.InsertSolutionFolder(null, @"\Program Files\Demo");
        browser.AddPaths(new List<string> { first, second, third });
        bool refused = false;
        // Adding a file already in the folder brings up a dialog, which the callback notes and
        // closes, and no second action is added.
        Ui.WithDialog(delegate { browser.AddPaths(new List<string> { first }); }, delegate(Form dialog) { refused = true; dialog.Close(); });

        Assert.True(refused);
        Assert.Equal(new[] { first, second, third }, project.Actions.Cast<FileCopyAction>().Select(a => a.SourceFilePath));
        Assert.All(project.Actions.Cast<FileCopyAction>(), a => Assert.Equal(@"\Program Files\Demo\", a.DestinationFilePath));

        ListView list = Ui.Field<ListView>(browser, "entryList");
        list.Items[0].Selected = true;
        list.Items[1].Selected = true;
        // With items 0 and 1 (first and second) selected, moving down shifts the pair below third,
        // giving third, first, second in both the project and the list.
        Ui.Click(panel, "MoveDownButton_Click");
        Assert.Equal(new[] { third, first, second }, project.Actions.Cast<FileCopyAction>().Select(a => a.SourceFilePath));
        Assert.Equal(new[] { third, first, second }, list.Items.Cast<ListViewItem>().Select(i => ((IFileBrowserEntry)i.Tag).GetSource()));

        list.SelectedItems.Clear();
        list.Items[2].Selected = true;
        // Moving second up puts it before first at index 1, and it stays selected, so Remove then
        // deletes it.
        Ui.Click(panel, "MoveUpButton_Click");
        Assert.Equal(second, ((FileCopyAction)project.Actions[1]).SourceFilePath);
        Assert.Equal(second, browser.GetSelectedEntry().GetSource());

        Ui.Click(panel, "RemoveButton_Click");
        Assert.Equal(new[] { third, first }, project.Actions.Cast<FileCopyAction>().Select(a => a.SourceFilePath));

        ((IProject)project).AddFile(second, @"\Windows");
        browser.InsertSolutionShortcut(project.Actions[2] as IFileBrowserEntry);
        // The first click lists the files of every folder, including the copy to \Windows; the
        // second goes back to the two files of the current folder.
        Ui.Click(panel, "ShowAllButton_Click");
        Assert.Equal(new[] { @"\Program Files\Demo\", @"\Program Files\Demo\", @"\Windows" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
        Ui.Click(panel, "ShowAllButton_Click");
        Assert.Equal(2, list.Items.Count);

        // With no active project the toggle and AddPaths must still run without throwing.
        AppHost.GetInstance().SetActiveProject(null);
        Ui.Click(panel, "ShowAllButton_Click");
        Ui.Click(panel, "ShowAllButton_Click");
        browser.AddPaths(new List<string> { second });
        panel.Close();
    }

    [Fact]
    public void ShortcutIsAddedInTheSelectedFolderAndRemovedInDeleteMode()
    {
        Project project = Ui.Open<Project>();
        DockedShortcutsForm form = new DockedShortcutsForm();
        form.Show();
        FileBrowserControl view = Ui.Field<FileBrowserControl>(form, "favoritesView");

        view.InsertSolutionFolder(null, @"\Windows\StartUp");
        Ui.Click(form, "OnAddButtonClick");

        ShortCutEntry shortcut = project.ShortCuts.Single();
        Assert.Equal("New shortcut.lnk", shortcut.ShortcutName);
        Assert.Equal(@"\Windows\StartUp\", ((IFileBrowserEntry)shortcut).GetDestination());

        // Remove switches the view to delete mode, where checking the shortcut's item in the
        // reopened folder takes it out of the project.
        Ui.Click(form, "OnRemoveButtonClick");
        view.InsertSolutionFolder(null, @"\Windows\StartUp");
        Ui.Field<ListView>(view, "entryList").Items[0].Checked = true;
        Assert.Empty(project.ShortCuts);

        AppHost.GetInstance().SetActiveProject(null);
        Ui.Click(form, "OnAddButtonClick");
        Ui.Click(form, "OnRemoveButtonClick");
        form.Close();
    }

    [Fact]
    public void PropertyGridShowsOnlyTheFlagsOfTheFileType()
    {
        System.Attribute[] browsable = { BrowsableAttribute.Yes };
        PropertyDescriptorCollection text = TypeDescriptor.GetProperties(new FileCopyAction { SourceFilePath = "readme.txt" }, browsable);
        PropertyDescriptorCollection program = TypeDescriptor.GetProperties(new FileCopyAction { SourceFilePath = "app.EXE" }, browsable);

        // Browsable properties depend on the source file's extension, and app.EXE counts as an
        // exe, so the match ignores case; a text file hides the exe flags and has a read-only
        // destination.
        Assert.Null(text["ActivateAfterCopy"]);
        Assert.Null(text["IgnoreIfAlreadyInstalled"]);
        Assert.True(text["DestinationFilePath"].IsReadOnly);
        Assert.Equal("Run exe After copy", program["ActivateAfterCopy"].DisplayName);
        Assert.Null(program["AttemptSilentInstallation"]);
        Assert.Equal("The source location of the file you are packaging.", program["SourceFilePath"].Description);
    }

    [Fact]
    public void DestinationPickerReturnsTheChosenFolder()
    {
        Project project = Ui.Open<Project>();
        ((IProject)project).AddFile(SourceFile("a.exe"), @"\Program Files\Demo");
        object chosen = null;

        // EditValue gets no context or service provider; the callback inserts \My Documents and
        // presses accept, and the folder comes back with a trailing backslash.
        Ui.WithDialog(delegate { chosen = new DestinationPathEditor().EditValue(null, null, @"\Program Files\Demo\a.exe"); }, delegate(Form dialog)
        {
            dialog.Controls.OfType<FileBrowserControl>().Single().InsertSolutionFolder(null, @"\My Documents");
            ((Button)dialog.AcceptButton).PerformClick();
        });

        Assert.Equal(@"\My Documents\", chosen);
    }

    [Fact]
    public void TreeListsThePartsOfEachProjectKind()
    {
        ListContent tree = new ListContent();
        Ui.Open<Project>();
        // SwitchToMainView rebuilds the tree for the current kind; a CAB project adds CAB files
        // before Build, and the Registry node holds the three root keys.
        tree.SwitchToMainView();
        Assert.Equal(new[] { "Files", "Shortcuts", "Registry", "Settings", "Build", "Output" }, tree.Tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

        Ui.Open<CABProject>();
        tree.SwitchToMainView();
        Assert.Equal(new[] { "Files", "Shortcuts", "Registry", "Settings", "CAB files", "Build", "Output" }, tree.Tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.Equal(new[] { "HKCR", "HKCU", "HKLM" }, tree.Tree.Nodes[0].Nodes[2].Nodes.Cast<TreeNode>().Select(n => n.Text));
    }
}
