/*
 * Declares the project kinds, build and update states, and the two interfaces that views and
 * launchers use: IProject for a project's files, shortcuts, registry entries and saving, and
 * IMainView for the main window. IMainView exposes docking through the WeifenLuo DockContent type.
 */
namespace PeltaLin.Core
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;

    /// <summary>
    /// Kind of project: a device installer project or a CAB project.
    /// </summary>
    public enum ProjectType
    {
        Native,
        Cab
    }

    public enum FileMoveDirection
    {
        Up,
        Down
    }

    public enum BuildStatus
    {
        None,
        Success,
        FileNotFound,
        BuildSuccess,
        BuildSuccessWithWarning,
        BuildFailed
    }

    public enum UpdateStatus
    {
        Unknown,
        UpToDate,
        UpdateAvailable,
        Unavailable
    }

    /// <summary>
    /// A project as the workspace sees it.
    /// </summary>
    public interface IProject
    {
        string Name { get; set; }
        string DestinationPath { get; set; }
        ProjectType ProjectType { get; set; }
        List<RegistryEntry> RegistryEntries { get; set; }

        List<IFileBrowserEntry> Files { get; }
        IFileBrowserEntry AddFile(string sourceFilePath, string destinationFolderPath);
        void RemoveFile(IFileBrowserEntry removedFile);
        bool FileExists(string sourceFilePath);
        void MoveFiles(List<IFileBrowserEntry> filesList, FileMoveDirection direction);

        List<IFileBrowserEntry> Shortcuts { get; }
        IFileBrowserEntry AddShortcut(string shortcutDestinationPath, string shortcutTargetFilePath, string shortcutTargetArgument);
        void RemoveShortcut(IFileBrowserEntry removedShortcut);
        bool ShortcutExists(IFileBrowserEntry shortcutEntry);

        bool Save(string filePath);
        bool Save();
    }

    /// <summary>
    /// The main window, as the views and launchers use it.
    /// </summary>
    public interface IMainView
    {
        /// <summary>
        /// ManualPage uses this form as the owner of its modal dialog.
        /// </summary>
        Form Instance { get; }
        ImageList Images { get; }
        void ShowDockContent(DockContent content);
        void ShowHelp(string helpFilePath, string helpContentURI);
        /// <summary>
        /// ProjectEditor.OpenProject calls this after it has set the active project on AppHost.
        /// </summary>
        void ProcessOpenProject(IProject project);
        void UpdateView(bool enable);
        void SetProgressBarVisibility(bool visible);
        void SetProgressBarValue(int value);
    }
}
