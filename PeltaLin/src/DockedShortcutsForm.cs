/*
 * Hosts a dockable favorites panel: a toolbar above a FileBrowserControl that shows and edits the
 * active project's shortcuts. The constructor builds the controls and then, if a host and an
 * active project exist, points the browser at the images folder under the startup path. On load,
 * the view receives the project's Shortcuts list and the remove and find callbacks. The toolbar
 * adds a shortcut, creates a folder, refreshes, or toggles a delete mode whose chosen entries come
 * back through RemoveShortcuts.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Workspace.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

public sealed class DockedShortcutsForm : DockContent
{
    private IContainer components;
    private ToolStrip favoritesViewToolStrip;
    private ToolStripButton refreshButton;
    private ToolStripButton renameButton;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton removeButton;
    private ToolStripSeparator toolStripSeparator2;
    private FileBrowserControl favoritesView;
    private ToolStripButton addButton;

    public DockedShortcutsForm()
    {
        this.InitializeComponent();
        this.Text = Resources.FavoritesForm_FavoritesForm_Favorites;
        this.favoritesView.ShowToolTips(Resources.FavoritesForm_FavoritesForm_Favorites);
        this.favoritesView.ForbidDrag(false);
        // InitializeComponent has just set the root, initial and current paths to null, so these
        // calls must come after it to replace them; with no project, the view keeps those null
        // paths.
        if ((AppHost.GetInstance() != null) && (AppHost.GetInstance().GetActiveProject() != null))
        {
            this.favoritesView.SetNormalIcons(AppHost.GetInstance().GetMainView().Images);
            this.favoritesView.SetRootPath(Application.StartupPath + @"\images");
            this.favoritesView.SetSearchPattern("*.gif;*.jpg;*.jpeg;*.bmp");
            this.favoritesView.SetInitialDirectory(Application.StartupPath + @"\images");
            this.favoritesView.SetCurrentPath(Application.StartupPath + @"\images");
        }
    }

    /// <summary>
    /// Runs on the form's Load event. The view gets the project's live Shortcuts list only when a
    /// project is open, but the callbacks are registered in every case.
    /// </summary>
    private void OnLoadFavoritesForm(object sender, EventArgs e)
    {
        if (AppHost.GetInstance().GetActiveProject() != null)
        {
            this.favoritesView.SetSolutionShortcuts(AppHost.GetInstance().GetActiveProject().Shortcuts);
        }
        this.favoritesView.SetShortcutRemoveHandler(new FileBrowserControl.ShortcutRemoveHandler(this.RemoveShortcuts));
        this.favoritesView.SetShortcutFindHandler(new FileBrowserControl.ShortcutFindHandler(this.FindShortcuts));
    }

    private void OnRefreshButtonClick(object sender, EventArgs e)
    {
        this.favoritesView.RefreshView();
    }

    private void OnAddButtonClick(object sender, EventArgs e)
    {
        IProject activeProject = AppHost.GetInstance().GetActiveProject();
        if (activeProject == null)
        {
            return;
        }
        string entryName = this.favoritesView.GetCurrentPath();
        // Appends the resource name under the current folder, adding a backslash only when needed;
        // for example, "C:\app\images" and "C:\app\images\" both become "C:\app\images\" followed
        // by that name.
        entryName = entryName + (entryName.EndsWith(@"\") ? string.Empty : @"\") + Resources.FavoritesForm_OnAddButtonClick_New_shortcut;
        IFileBrowserEntry solutionShortcut = activeProject.AddShortcut(entryName, string.Empty, string.Empty);
        this.favoritesView.InsertSolutionShortcut(solutionShortcut);
    }

    private void OnRemoveButtonClick(object sender, EventArgs e)
    {
        if (AppHost.GetInstance().GetActiveProject() == null)
        {
            return;
        }
        // The button's Checked state records whether delete mode is on. The first click starts it
        // with the project's shortcuts, the next click cancels it, and the flag is flipped after
        // either call.
        if (this.removeButton.Checked)
        {
            this.favoritesView.CancelDelete();
        }
        else
        {
            this.favoritesView.StartDelete(AppHost.GetInstance().GetActiveProject().Shortcuts);
        }
        this.removeButton.Checked = !this.removeButton.Checked;
    }

    /// <summary>
    /// Called back by the view with the entries chosen for deletion; each is removed from the
    /// active project, and nothing happens if no project is open.
    /// </summary>
    private void RemoveShortcuts(List<IFileBrowserEntry> solutionShortcuts)
    {
        if (AppHost.GetInstance().GetActiveProject() != null)
        {
            foreach (IFileBrowserEntry entry in solutionShortcuts)
            {
                AppHost.GetInstance().GetActiveProject().RemoveShortcut(entry);
            }
        }
    }

    private List<IFileBrowserEntry> FindShortcuts(string path, List<string> extensions)
    {
        return null;
    }

    /// <summary>
    /// Despite its name, this handler creates a folder: the entered name is inserted under the
    /// current folder, which is then expanded. The dialog is disposed in finally whether it is
    /// accepted, canceled or throws.
    /// </summary>
    private void OnRenameButtonClick(object sender, EventArgs e)
    {
        PathInputDialog form = new PathInputDialog();
        try
        {
            if ((form.ShowDialog() == DialogResult.OK) && (this.favoritesView.GetCurrentFolder() != null))
            {
                this.favoritesView.InsertSolutionFolder(this.favoritesView.GetCurrentFolder(), form.GetResult());
                this.favoritesView.GetCurrentFolder().Expand();
            }
        }
        finally
        {
            form.Dispose();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out the toolbar and browser and wires the Click and Load handlers; the browser's paths
    /// start as null until the constructor sets them.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(DockedShortcutsForm));
        this.favoritesViewToolStrip = new ToolStrip();
        this.addButton = new ToolStripButton();
        this.refreshButton = new ToolStripButton();
        this.toolStripSeparator1 = new ToolStripSeparator();
        this.removeButton = new ToolStripButton();
        this.toolStripSeparator2 = new ToolStripSeparator();
        this.favoritesView = new FileBrowserControl();
        this.renameButton = new ToolStripButton();
        this.favoritesViewToolStrip.SuspendLayout();
        base.SuspendLayout();
        this.favoritesViewToolStrip.Items.AddRange(new ToolStripItem[] { this.addButton, this.renameButton, this.refreshButton, this.toolStripSeparator1, this.removeButton, this.toolStripSeparator2 });
        this.favoritesViewToolStrip.Location = new Point(10, 10);
        this.favoritesViewToolStrip.Name = "favoritesViewToolStrip";
        this.favoritesViewToolStrip.RenderMode = ToolStripRenderMode.System;
        this.favoritesViewToolStrip.Size = new Size(0x245, 0x19);
        this.favoritesViewToolStrip.TabIndex = 3;
        this.addButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.addButton.Image = (Image) resources.GetObject("addButton.Image");
        this.addButton.ImageTransparentColor = Color.Magenta;
        this.addButton.Name = "addButton";
        this.addButton.Size = new Size(0x17, 0x16);
        this.addButton.Text = "Add toolbar button";
        this.addButton.Click += new EventHandler(this.OnAddButtonClick);
        this.refreshButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.refreshButton.Image = (Image) resources.GetObject("refreshButton.Image");
        this.refreshButton.ImageTransparentColor = Color.Magenta;
        this.refreshButton.Name = "refreshButton";
        this.refreshButton.Size = new Size(0x17, 0x16);
        this.refreshButton.Text = "Refresh toolbar button";
        this.refreshButton.ToolTipText = "Update workspace";
        this.refreshButton.Click += new EventHandler(this.OnRefreshButtonClick);
        this.toolStripSeparator1.Name = "toolStripSeparator1";
        this.toolStripSeparator1.Size = new Size(6, 0x19);
        this.removeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.removeButton.Image = (Image) resources.GetObject("removeButton.Image");
        this.removeButton.ImageTransparentColor = Color.Magenta;
        this.removeButton.Name = "removeButton";
        this.removeButton.Size = new Size(0x17, 0x16);
        this.removeButton.Text = "Remove items";
        this.removeButton.Click += new EventHandler(this.OnRemoveButtonClick);
        this.toolStripSeparator2.Name = "toolStripSeparator2";
        this.toolStripSeparator2.Size = new Size(6, 0x19);
        this.favoritesView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.favoritesView.ShowToolTips(Resources.FileBrowser_FileBrowser_Browse_Shortcut);
        this.favoritesView.SetRootPath(null);
        this.favoritesView.SetSearchPattern(null);
        this.favoritesView.SetListFilter("*.*");
        this.favoritesView.SetNormalIcons(null);
        this.favoritesView.Location = new Point(10, 0x26);
        this.favoritesView.Name = "favoritesView";
        this.favoritesView.ForbidDrag(false);
        this.favoritesView.Size = new Size(0x245, 0x1ee);
        this.favoritesView.SetInitialDirectory(null);
        this.favoritesView.SetCurrentPath(null);
        this.favoritesView.TabIndex = 2;
        this.renameButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.renameButton.Image = (Image) resources.GetObject("renameButton.Image");
        this.renameButton.ImageTransparentColor = Color.Magenta;
        this.renameButton.Name = "renameButton";
        this.renameButton.Size = new Size(0x17, 0x16);
        this.renameButton.Text = "Create new folder";
        this.renameButton.Click += new EventHandler(this.OnRenameButtonClick);
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.ClientSize = new Size(0x259, 0x221);
        base.Controls.Add(this.favoritesViewToolStrip);
        base.Controls.Add(this.favoritesView);
        this.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        base.Icon = (Icon) resources.GetObject("$this.Icon");
        base.Name = "FavoritesForm";
        base.Padding = new Padding(10);
        this.Text = "Favorites";
        this.Load += new EventHandler(this.OnLoadFavoritesForm);
        this.favoritesViewToolStrip.ResumeLayout(false);
        this.favoritesViewToolStrip.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
