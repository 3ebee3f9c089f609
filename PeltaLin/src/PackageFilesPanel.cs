using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System.IO;
using PeltaLin;
using PeltaLin.Core;
using System.Text;

/// <summary>
///  Class for the files tool window
/// </summary>
public sealed class PackageFilesPanel : DockContent
{
    private IContainer components;
    private FileBrowserControl fileBrowser;
    private ToolStrip toolStrip;
    private ToolStripButton removeButton;
    private ToolStripButton moveDownButton;
    private ToolStripSeparator separator1;
    private ToolStripButton moveUpButton;
    private ToolStripSeparator separator2;
    private ToolStripButton addFilesButton;
    private ToolStripButton showAllButton;
    private ToolStripButton addFolderButton;
    private Button okButton;
    private Button cancelButton;
    private bool isLoaded;

    public PackageFilesPanel()
    {
        InitializeComponent();
        Text = StringTable.Get(468026390);
        // Without an active project, the browser keeps the null settings from InitializeComponent.
        if (AppHost.GetInstance() != null && AppHost.GetInstance().GetActiveProject() != null)
        {
            fileBrowser.SetNormalIcons(AppHost.GetInstance().GetMainView().Images);
            fileBrowser.SetRootPath(StringTable.Get(468025630));
            fileBrowser.SetSearchPattern(StringTable.Get(468025615));
            fileBrowser.SetInitialDirectory(StringTable.Get(468029929));
            fileBrowser.SetCurrentPath(StringTable.Get(468029105));
        }
        addFilesButton.ToolTipText = StringTable.Get(468011450);
        addFolderButton.ToolTipText = StringTable.Get(468011465);
    }

    /// <summary>
    ///  Clean up any resources being used
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(PackageFilesPanel));
        toolStrip = new ToolStrip();
        addFilesButton = new ToolStripButton();
        addFolderButton = new ToolStripButton();
        removeButton = new ToolStripButton();
        separator1 = new ToolStripSeparator();
        showAllButton = new ToolStripButton();
        moveDownButton = new ToolStripButton();
        moveUpButton = new ToolStripButton();
        separator2 = new ToolStripSeparator();
        okButton = new Button();
        cancelButton = new Button();
        fileBrowser = new FileBrowserControl();
        toolStrip.SuspendLayout();
        SuspendLayout();
        // 
        // toolStrip
        // 
        toolStrip.Items.AddRange(new ToolStripItem[] {
            addFilesButton,
            addFolderButton,
            removeButton,
            separator1,
            showAllButton,
            moveDownButton,
            moveUpButton,
            separator2});
        toolStrip.Location = new Point(10, 10);
        toolStrip.Name = StringTable.Get(468033037);
        toolStrip.RenderMode = ToolStripRenderMode.System;
        toolStrip.Size = new Size(626, 25);
        toolStrip.TabIndex = 1;
        // 
        // addFilesButton
        // 
        addFilesButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        addFilesButton.Image = (Image)resources.GetObject(StringTable.Get(468033058));
        addFilesButton.ImageTransparentColor = Color.Magenta;
        addFilesButton.Name = StringTable.Get(468033093);
        addFilesButton.Size = new Size(23, 22);
        addFilesButton.Text = StringTable.Get(468011450);
        addFilesButton.Click += new EventHandler(AddFilesButton_Click);
        // 
        // addFolderButton
        // 
        addFolderButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        addFolderButton.Image = (Image)resources.GetObject(StringTable.Get(468033398));
        addFolderButton.ImageTransparentColor = Color.Magenta;
        addFolderButton.Name = StringTable.Get(468033435);
        addFolderButton.Size = new Size(23, 22);
        addFolderButton.Text = StringTable.Get(468026714);
        addFolderButton.Click += new EventHandler(AddFolderButton_Click);
        // 
        // removeButton
        // 
        removeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        removeButton.Image = (Image)resources.GetObject(StringTable.Get(468033141));
        removeButton.ImageTransparentColor = Color.Magenta;
        removeButton.Name = StringTable.Get(468033175);
        removeButton.Size = new Size(23, 22);
        removeButton.Text = StringTable.Get(468033228);
        removeButton.ToolTipText = StringTable.Get(468033228);
        removeButton.Click += new EventHandler(RemoveButton_Click);
        // 
        // separator1
        // 
        separator1.Name = StringTable.Get(468033247);
        separator1.Size = new Size(6, 25);
        // 
        // showAllButton
        // 
        showAllButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        showAllButton.Image = (Image)resources.GetObject(StringTable.Get(468033273));
        showAllButton.ImageTransparentColor = Color.Magenta;
        showAllButton.Name = StringTable.Get(468033313);
        showAllButton.Size = new Size(23, 22);
        showAllButton.Text = StringTable.Get(468011486);
        showAllButton.Click += new EventHandler(ShowAllButton_Click);
        // 
        // moveDownButton
        // 
        moveDownButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        moveDownButton.Enabled = false;
        moveDownButton.Image = (Image)resources.GetObject(StringTable.Get(468011507));
        moveDownButton.ImageTransparentColor = Color.Magenta;
        moveDownButton.Name = StringTable.Get(468014615);
        moveDownButton.Size = new Size(23, 22);
        moveDownButton.Text = StringTable.Get(468038438);
        moveDownButton.ToolTipText = StringTable.Get(468038438);
        moveDownButton.Click += new EventHandler(MoveDownButton_Click);
        // 
        // moveUpButton
        // 
        moveUpButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        moveUpButton.Enabled = false;
        moveUpButton.Image = (Image)resources.GetObject(StringTable.Get(468014645));
        moveUpButton.ImageTransparentColor = Color.Magenta;
        moveUpButton.Name = StringTable.Get(468014679);
        moveUpButton.Size = new Size(23, 22);
        moveUpButton.Text = StringTable.Get(468037878);
        moveUpButton.ToolTipText = StringTable.Get(468037878);
        moveUpButton.Click += new EventHandler(MoveUpButton_Click);
        // 
        // separator2
        // 
        separator2.Name = StringTable.Get(468033372);
        separator2.Size = new Size(6, 25);
        // 
        // okButton
        // 
        okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okButton.Location = new Point(480, 416);
        okButton.Name = StringTable.Get(468056635);
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 2;
        okButton.Text = StringTable.Get(468056650);
        okButton.UseVisualStyleBackColor = true;
        okButton.Visible = false;
        okButton.Click += new EventHandler(OkButton_Click);
        // 
        // cancelButton
        // 
        cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(561, 416);
        cancelButton.Name = StringTable.Get(468056659);
        cancelButton.Size = new Size(75, 23);
        cancelButton.TabIndex = 3;
        cancelButton.Text = StringTable.Get(468056678);
        cancelButton.UseVisualStyleBackColor = true;
        cancelButton.Visible = false;
        cancelButton.Click += new EventHandler(CancelButton_Click);
        // 
        // fileBrowser
        // 
        fileBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        fileBrowser.ShowToolTips(StringTable.Get(468026390));
        fileBrowser.SetRootPath((string)null);
        fileBrowser.SetSearchPattern((string)null);
        fileBrowser.SetListFilter(StringTable.Get(468027247));
        fileBrowser.SetNormalIcons((ImageList)null);
        fileBrowser.Location = new Point(10, 38);
        fileBrowser.Name = StringTable.Get(468029996);
        fileBrowser.ForbidDrag(false);
        fileBrowser.Size = new Size(626, 401);
        fileBrowser.SetInitialDirectory((string)null);
        fileBrowser.SetCurrentPath((string)null);
        fileBrowser.TabIndex = 0;
        // 
        // PackageFilesPanel
        // 
        AcceptButton = okButton;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new Size(646, 447);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        Controls.Add(toolStrip);
        Controls.Add(fileBrowser);
        Font = new Font(StringTable.Get(468045778), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        Icon = (System.Drawing.Icon)resources.GetObject(StringTable.Get(468043658));
        Name = StringTable.Get(468014707);
        Padding = new Padding(10);
        Text = StringTable.Get(468026390);
        Load += new EventHandler(PackageFilesPanel_Load);
        toolStrip.ResumeLayout(false);
        toolStrip.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    private bool IsLoaded()
    {
        return isLoaded;
    }

    private void SetLoaded(bool value)
    {
        isLoaded = value;
    }

    private void PackageFilesPanel_Load(object sender, EventArgs e)
    {
        LoadFiles();
    }

    /// <summary>
    /// Reload the files for the active project
    /// </summary>
    public void LoadFiles()
    {
        // This runs once per panel. Later calls do nothing, so the shortcuts come from the project
        // that was active at the first load.
        if (!IsLoaded())
        {
            if (AppHost.GetInstance().GetActiveProject() != null)
            {
                fileBrowser.SetSolutionShortcuts(AppHost.GetInstance().GetActiveProject().Files);
                // Leaves the flat view off and the move buttons enabled.
                SetShowAll(false);
            }

            // The handlers are registered even without an active project, because both callbacks
            // check for one themselves.
            fileBrowser.SetShortcutRemoveHandler(new FileBrowserControl.ShortcutRemoveHandler(RemoveFiles));
            fileBrowser.SetShortcutFindHandler(new FileBrowserControl.ShortcutFindHandler(AddFilesToProject));

            SetLoaded(true);
        }
    }

    private void RemoveFiles(List<IFileBrowserEntry> files)
    {
        if (AppHost.GetInstance().GetActiveProject() != null)
        {
            foreach (IFileBrowserEntry file in files)
            {
                AppHost.GetInstance().GetActiveProject().RemoveFile(file);
            }
        }
    }

    private List<IFileBrowserEntry> AddFilesToProject(string destination, List<string> sources)
    {
        if (AppHost.GetInstance().GetActiveProject() != null)
        {
            return AddFiles(destination, sources);
        }
        return null;
    }

    private void RemoveButton_Click(object sender, EventArgs e)
    {
        fileBrowser.RemoveSelectedEntries();
    }

    /// <summary>
    /// Add files in the tree
    /// </summary>
    private void AddFilesButton_Click(object sender, EventArgs e)
    {
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
            dialog.Multiselect = true;
            dialog.Title = StringTable.Get(468014728);
            dialog.Filter = StringTable.Get(468014777);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = fileBrowser.GetCurrentPath();
                // With no folder selected, files go to a fixed default location.
                if (string.IsNullOrEmpty(selectedPath))
                {
                    selectedPath = StringTable.Get(468043762);
                }

                List<string> paths = new List<string>();
                paths.AddRange(dialog.FileNames);

                AddFiles(selectedPath, paths);
            }
        } 
    }

    private List<IFileBrowserEntry> AddFiles(string destination, List<string> sources)
    {
        // Initialize
        List<IFileBrowserEntry> entryList = new List<IFileBrowserEntry>();
        IProject activeProject = AppHost.GetInstance().GetActiveProject();
        if (activeProject == null)
        {
            return entryList;
        }

        List<string> dupedFiles = new List<string>();

        foreach (string selectedPath in sources)
        {
            bool added = false;
            string addedFolder = string.Empty;
            List<string> addedSubFiles = new List<string>();
            if (Directory.Exists(selectedPath))
            {
                added = true;
                // Only the last non-empty segment of the folder path is kept, so a trailing
                // separator makes no difference. For example, "C:\data\img\" gives the folder name
                // "img".
                string[] segments = selectedPath.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                if (segments.Length > 0)
                {
                    addedFolder = segments[segments.Length-1];
                }
                // The search covers every subdirectory, so nested files land in matching
                // subfolders through the step below.
                addedSubFiles.AddRange(Directory.GetFiles(selectedPath, StringTable.Get(468014857), SearchOption.AllDirectories));
            }
            else
            {
                addedSubFiles.Add(selectedPath);
            }

            foreach (string addedSubFile in addedSubFiles)
            {
                if (string.IsNullOrEmpty(addedSubFile)) // skip empty files
                {
                    continue;
                }

                // Check if the file path already exists
                if (activeProject.FileExists(addedSubFile) == false)
                {
                    // The destination and folder name are joined with no separator in between. For
                    // a single file addedFolder is empty, so the file goes straight into the
                    // destination.
                    string currentdestination = destination + addedFolder;
                    if (added)
                    {
                        string currentDirName = Path.GetDirectoryName(addedSubFile).Trim();
                        // This finds the part of a file's directory below the chosen folder. For
                        // example, with "C:\data\img" and file "C:\data\img\a\x.png", subFolder is
                        // "\a" and the target becomes destination + "img\a". Files directly in the
                        // chosen folder compare equal, so nothing is appended for them.
                        if (string.Compare(currentDirName, selectedPath, true) > 0 &&
                            currentDirName.StartsWith(selectedPath))
                        {
                            string subFolder = currentDirName.Remove(0, selectedPath.Length);
                            currentdestination += subFolder;
                        }
                    }

                    // Add the file by specifying folder or local path
                    IFileBrowserEntry entry = activeProject.AddFile(addedSubFile, currentdestination);
                    fileBrowser.InsertSolutionShortcut(entry);
                }
                else if (dupedFiles != null)
                {
                    dupedFiles.Add(addedSubFile);
                }
            }
        }
        
        ShowDuplicateFiles(dupedFiles);
        
        return entryList;
    }

    private void ShowDuplicateFiles(List<string> paths)
    {
        // The message box appears only when at least one file was already in the project.
        if (paths.Count > 0)
        {
            StringBuilder messageBuilder = new StringBuilder();
            messageBuilder.Append(string.Format(StringTable.Get(468014867), paths.Count));
            for (Int32 index = 0; index < paths.Count; index++)
            {
                string filename = paths[index];
                messageBuilder.AppendLine(filename);
                // At most 12 names are listed (indices 0 to 11), followed by one marker line when
                // more remain. With 20 duplicates the marker follows the 12th name. With exactly
                // 12, all of them are shown and there is no marker.
                if (index > 10 && index < paths.Count - 1)
                {
                    messageBuilder.AppendLine(StringTable.Get(468042387));
                    break;
                }
            }
            
            MessageBox.Show(messageBuilder.ToString(), StringTable.Get(468014954));
        }
    }

    /// <summary>
    ///  Show the full path of folders and files
    /// </summary>
    private void ShowAllButton_Click(object sender, EventArgs e)
    {
        SetShowAll(!showAllButton.Checked);
    }

    /// <summary>
    ///  Show the full path of folders and files
    /// </summary>
    public void SetShowAll(bool value)
    {
        if (value)
        {
            fileBrowser.ShowAllEntries();
        }
        else if (AppHost.GetInstance().GetActiveProject() != null)
        {
            fileBrowser.ShowFolderView(AppHost.GetInstance().GetActiveProject().Files);
        }

        // Reordering is only offered in the folder view, never while all entries are shown.
        moveUpButton.Enabled = !value;
        moveDownButton.Enabled = !value;
        showAllButton.Checked = value;

        // Adding a folder needs a current path to insert under.
        addFolderButton.Enabled = (fileBrowser.GetCurrentPath() != null);
    }

    /// <summary>
    ///  Remove toolbar buttons
    /// </summary>
    public void ShowEmbeddedView()
    {
        Text = StringTable.Get(468015013);

        addFilesButton.Visible = false;
        showAllButton.Visible = false;
        removeButton.Visible = false;

        fileBrowser.ShowEmbeddedView();
    }

    /// <summary>
    ///  Togle toolbar off
    /// </summary>
    public void HideToolStrip()
    {
        // Hide toolbar
        toolStrip.Visible = false;
    }

    private void MoveDownButton_Click(object sender, EventArgs e)
    {
        List<IFileBrowserEntry> selectedfiles = fileBrowser.GetSelectedEntries();

        if (selectedfiles != null && selectedfiles.Count > 0)
        {
            // This reorders the entries in the project first, then reloads the view so it shows
            // the new order.
            AppHost.GetInstance().GetActiveProject().MoveFiles(selectedfiles, FileMoveDirection.Down);

            // Reload selected treeview node
            fileBrowser.ReloadCurrentFolder(false);
        }
    }

    private void MoveUpButton_Click(object sender, EventArgs e)
    {
        List<IFileBrowserEntry> selectedfiles = fileBrowser.GetSelectedEntries();

        if (selectedfiles != null && selectedfiles.Count > 0)
        {
            AppHost.GetInstance().GetActiveProject().MoveFiles(selectedfiles, FileMoveDirection.Up);

            // Reload selected treeview node
            fileBrowser.ReloadCurrentFolder(true);
        }
    }

    private void AddFolderButton_Click(object sender, EventArgs e)
    {
        using (PathInputDialog dialog = new PathInputDialog())
        {
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // User has entered a new path
                if (fileBrowser.GetCurrentFolder() != null)
                {
                    fileBrowser.InsertSolutionFolder(fileBrowser.GetCurrentFolder(), dialog.GetResult());
                    fileBrowser.GetCurrentFolder().Expand();
                }
            }
        }
    }

    public string GetSelectedPath()
    {
        return fileBrowser.GetCurrentPath();
    }

    public string GetSelectedEntryPath()
    {
        string returnpath = string.Empty;

        IFileBrowserEntry node = fileBrowser.GetSelectedEntry();
        if (node != null)
        {
            // The returned path is built from the entry's destination and its display text. When
            // nothing is selected, it is empty.
            returnpath = AppPaths.CombineDevicePath(node.GetDestination(), node.GetText());
        }
        
        return returnpath;
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
        // DialogResult is set before Close so a caller of ShowDialog receives it.
        DialogResult = DialogResult.OK;
        Close();
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    public bool AreButtonsVisible()
    {
        return okButton.Visible;
    }

    /// <summary>
    ///  Shows or hides the dialog OK, Cancel buttons
    /// </summary>
    public void SetButtonsVisible(bool visible)
    {
        okButton.Visible = visible;
        cancelButton.Visible = visible;
        if (visible)
        {
            // Set size of editor
            fileBrowser.Height = okButton.Top - 15 - fileBrowser.Top;
        }
        else
        {
            // Set size of editor
            fileBrowser.Height = okButton.Top + okButton.Height + 15 - fileBrowser.Top;
        }
    }

    public void SetRootFolder(string newpath)
    {
        // Check if path is a file or folder
        if (!string.IsNullOrEmpty(newpath))
        {
            string[] splittedpath = newpath.Split('\\');
            // A last segment containing '.' is treated as a file name and dropped, so the parent
            // path is used as the folder.
            if (splittedpath.Length > 0 && splittedpath[splittedpath.Length - 1].IndexOf('.') >= 0)
            {
                // This is a file, trim to get the parent path
                newpath = string.Join(StringTable.Get(468055074), splittedpath, 0, splittedpath.Length - 1);
            }
        }

        // Selected a specific path if it exists
        fileBrowser.InsertSolutionFolder((FolderTreeNode)null, newpath);
    }
}
