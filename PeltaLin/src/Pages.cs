/*
 * Defines commands that open a view through a single Launch call. Pages.Get builds a launcher with
 * its parameterless constructor. ManualPage asks for a new project and hands it to
 * ProjectEditor.OpenProject. ProjectEditor reads a project file from a given path, or from a file
 * dialog when it has none, and then uses the same OpenProject. OpenProject makes the project
 * active on AppHost and then tells the main view.
 */
using System;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Core;

public interface IViewLauncher
{
    void Launch();
}

internal static class Pages
{
    /// <summary>
    /// The new() constraint admits only launchers with a parameterless constructor. ProjectEditor
    /// qualifies and will ask for a path; ItemPage has no such constructor and cannot be created
    /// here.
    /// </summary>
    public static T Get<T>() where T : IViewLauncher, new()
    {
        return new T();
    }
}

/// <summary>
/// File > New: asks for the new project and opens it.
/// </summary>
internal sealed class ManualPage : IViewLauncher
{
    public void Launch()
    {
        using (NewProjectForm form = new NewProjectForm())
        {
            // The main window owns the dialog, and a project opens only when the result is OK.
            if (form.ShowDialog(AppHost.GetInstance().GetMainView().Instance) == DialogResult.OK)
            {
                ProjectEditor.OpenProject(form.GetProject());
            }
        }
    }
}

/// <summary>
/// File > Open: opens a project file, asking for it when no path is given.
/// </summary>
internal sealed class ProjectEditor : IViewLauncher
{
    readonly string projectFilePath;

    /// <summary>
    /// With this constructor the path stays null, so Launch shows the file dialog.
    /// </summary>
    public ProjectEditor()
    {
    }

    public ProjectEditor(string projectFilePath)
    {
        this.projectFilePath = projectFilePath;
    }

    public void Launch()
    {
        string path = projectFilePath;
        if (path == null)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "PeltaLin projects|*.mpkgproj|All files|*.*";
                // If the user cancels the dialog, Launch returns and nothing is opened.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                path = dialog.FileName;
            }
        }
        Project project = Project.ReadProjectFile(path);
        // ReadProjectFile returning null counts as "not a project". The user gets a message, and
        // the active project is left unchanged.
        if (project == null)
        {
            MessageBox.Show(string.Format("'{0}' is not a PeltaLin project.", path), StringTable.Get(468043704));
            return;
        }
        OpenProject(project);
    }

    internal static void OpenProject(IProject project)
    {
        // The project becomes active even when there is no main view; the view is told only when
        // it exists.
        AppHost.GetInstance().SetActiveProject(project);
        if (AppHost.GetInstance().GetMainView() != null)
        {
            AppHost.GetInstance().GetMainView().ProcessOpenProject(project);
        }
    }
}

/// <summary>
/// Shows a topic of the manual on the start page.
/// </summary>
internal sealed class ItemPage : IViewLauncher
{
    readonly string topic;

    public ItemPage(string topic)
    {
        this.topic = topic;
    }

    public void Launch()
    {
        AppHost.GetInstance().GetMainView().ShowHelp(AppPaths.GetManualPath(), topic);
    }
}
