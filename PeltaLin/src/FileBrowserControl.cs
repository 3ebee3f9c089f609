/*
 * Shows entries, each with text, destination and source, in three parts: a folder tree built from
 * their destinations, a list of the entries of the selected folder, and a property grid for the
 * selected entry. The entries list is the one store. BuildTree rebuilds every folder node from it,
 * and ShowCurrentFolder refills the list by matching each destination, normalised by FolderKey,
 * against the selected node's path. Removal and file drops go to handlers the owner sets. Most
 * changes select the previous folder again by its path, since rebuilding the tree replaces its
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PeltaLin;

/// <summary>
/// A folder of the device, in the folder tree of a FileBrowserControl. Its path ends with a
/// backslash; the root folder's path is "\".
/// </summary>
public class FolderTreeNode : TreeNode
{
    public FolderTreeNode(string text, string path) : base(text)
    {
        Path = path;
    }

    /// <summary>
    /// Compared case-insensitively with the FolderKey of entry destinations to decide which entries
    /// the folder lists.
    /// </summary>
    public string Path { get; private set; }
}

/// <summary>
/// Shows file or shortcut entries in a tree of the device folders they go to, a list of the
/// entries of the selected folder and the properties of the selected entry.
/// </summary>
public class FileBrowserControl : UserControl
{
    /// <summary>
    /// Gets the entries being removed while they are still in this control's list.
    /// </summary>
    public delegate void ShortcutRemoveHandler(List<IFileBrowserEntry> entries);
    /// <summary>
    /// Gets the selected folder's path, or "\" when none is selected, and the dropped paths;
    /// returns the entries to insert, or null.
    /// </summary>
    public delegate List<IFileBrowserEntry> ShortcutFindHandler(string destination, List<string> sources);

    readonly SplitContainer treeSplit = new SplitContainer();
    readonly SplitContainer listSplit = new SplitContainer();
    readonly TreeView folderTree = new TreeView();
    readonly ListView entryList = new ListView();
    readonly PropertyGrid propertyGrid = new PropertyGrid();
    readonly ToolTip toolTip = new ToolTip();
    readonly List<IFileBrowserEntry> entries = new List<IFileBrowserEntry>();
    /// <summary>
    /// Replaced on every BuildTree; its Path is always "\", and only its text shows rootPath.
    /// </summary>
    FolderTreeNode rootNode;
    /// <summary>
    /// Kept apart from the tree's own selection; see GetCurrentFolder.
    /// </summary>
    FolderTreeNode selectedFolder;
    ShortcutRemoveHandler removeHandler;
    ShortcutFindHandler findHandler;
    string rootPath;
    string searchPattern;
    string listFilter;
    string initialDirectory;
    string currentPath;
    /// <summary>
    /// Set by ShowAllEntries and cleared by SetSolutionShortcuts; while set, ShowCurrentFolder
    /// lists every entry.
    /// </summary>
    bool showAll;
    bool deleteMode;

    public FileBrowserControl()
    {
        folderTree.Dock = DockStyle.Fill;
        folderTree.HideSelection = false;
        // The node is stored before listing, so GetCurrentPath already returns the new folder.
        folderTree.AfterSelect += delegate(object sender, TreeViewEventArgs e) { selectedFolder = e.Node as FolderTreeNode; ShowCurrentFolder(); };
        entryList.Dock = DockStyle.Fill;
        entryList.View = View.Details;
        entryList.FullRowSelect = true;
        entryList.HideSelection = false;
        entryList.Columns.Add("Name", 180);
        entryList.Columns.Add("Destination", 180);
        entryList.Columns.Add("Source", 260);
        entryList.SelectedIndexChanged += delegate { ShowSelectedProperties(); };
        entryList.ItemChecked += EntryListItemChecked;
        propertyGrid.Dock = DockStyle.Fill;
        propertyGrid.ToolbarVisible = false;
        // An edit may change an entry's destination, so the tree is rebuilt and the folder
        // selected again.
        propertyGrid.PropertyValueChanged += delegate { RefreshView(); };
        listSplit.Dock = DockStyle.Fill;
        listSplit.Orientation = Orientation.Horizontal;
        listSplit.Panel1.Controls.Add(entryList);
        listSplit.Panel2.Controls.Add(propertyGrid);
        treeSplit.Dock = DockStyle.Fill;
        treeSplit.Panel1.Controls.Add(folderTree);
        treeSplit.Panel2.Controls.Add(listSplit);
        Controls.Add(treeSplit);
        // Tree and list both take file drops and hand them to AddPaths.
        foreach (Control target in new Control[] { folderTree, entryList })
        {
            target.DragEnter += FileDragEnter;
            target.DragDrop += FileDragDrop;
        }
        ForbidDrag(false);
        // Building here makes rootNode exist before SetRootPath or any insert is called.
        BuildTree();
    }

    public void ShowToolTips(string text)
    {
        toolTip.SetToolTip(folderTree, text);
        toolTip.SetToolTip(entryList, text);
    }

    public void SetRootPath(string path)
    {
        rootPath = path;
        if (rootNode != null)
        {
            // Only the label changes; the root's Path stays "\".
            rootNode.Text = string.IsNullOrEmpty(path) ? "\\" : path;
        }
    }

    public void SetSearchPattern(string pattern)
    {
        searchPattern = pattern;
    }

    public void SetListFilter(string filter)
    {
        listFilter = filter;
    }

    public void SetNormalIcons(ImageList icons)
    {
        folderTree.ImageList = icons;
        entryList.SmallImageList = icons;
    }

    public void ForbidDrag(bool forbid)
    {
        folderTree.AllowDrop = !forbid;
        entryList.AllowDrop = !forbid;
    }

    public void SetInitialDirectory(string path)
    {
        initialDirectory = path;
    }

    public void SetCurrentPath(string path)
    {
        currentPath = path;
    }

    public void SetShortcutRemoveHandler(ShortcutRemoveHandler handler)
    {
        removeHandler = handler;
    }

    public void SetShortcutFindHandler(ShortcutFindHandler handler)
    {
        findHandler = handler;
    }

    /// <summary>
    /// Loads the entries, each under the folder of its destination.
    /// </summary>
    public void SetSolutionShortcuts(List<IFileBrowserEntry> list)
    {
        // The path is read before BuildTree, because the old nodes are thrown away.
        string selected = GetCurrentPath();
        entries.Clear();
        // Null entries are left out.
        entries.AddRange(list.FindAll(delegate(IFileBrowserEntry entry) { return entry != null; }));
        showAll = false;
        BuildTree();
        // With no folder selected, this goes to the folder of currentPath when it exists, else to
        // the root; for example, currentPath "\Windows" with no such folder gives "\".
        SelectFolder(selected ?? FindFolder(currentPath, false).Path);
    }

    public void ShowFolderView(List<IFileBrowserEntry> list)
    {
        SetSolutionShortcuts(list);
    }

    /// <summary>
    /// One flat list of every entry with its destination folder.
    /// </summary>
    public void ShowAllEntries()
    {
        showAll = true;
        FillList(entries);
    }

    /// <summary>
    /// Only the folders, for picking a destination.
    /// </summary>
    public void ShowEmbeddedView()
    {
        // Hides the list and property grid, leaving only the tree.
        treeSplit.Panel2Collapsed = true;
    }

    public void StartDelete(List<IFileBrowserEntry> list)
    {
        SetSolutionShortcuts(list);
        deleteMode = true;
        // CheckBoxes is set before ShowCurrentFolder refills the list, so every row can be checked
        // for removal.
        entryList.CheckBoxes = true;
        ShowCurrentFolder();
    }

    public void CancelDelete()
    {
        deleteMode = false;
        // The list is not refilled, so its rows stay as they are until the next redraw.
        entryList.CheckBoxes = false;
    }

    public void RefreshView()
    {
        string selected = GetCurrentPath();
        BuildTree();
        SelectFolder(selected);
    }

    public void InsertSolutionShortcut(IFileBrowserEntry entry)
    {
        if (entry == null)
        {
            return;
        }
        entries.Add(entry);
        string selected = GetCurrentPath();
        // Adds the node for the new destination without rebuilding the tree, then selects the
        // previous folder again, or the root when none was selected.
        EnsureFolder(entry.GetDestination());
        SelectFolder(selected);
        ShowCurrentFolder();
    }

    /// <summary>
    /// Adds the sub-folder name under the folder; with no folder, selects the path given as name.
    /// </summary>
    public void InsertSolutionFolder(FolderTreeNode folder, string name)
    {
        if (folder == null)
        {
            // The path is made in the tree when it is missing, then selected.
            SelectFolder(EnsureFolder(name).Path);
            return;
        }
        if (!string.IsNullOrEmpty(name))
        {
            // For folder "\Windows\" and name "\Fonts\", this gives "\Windows\Fonts", which
            // FolderKey turns into "\Windows\Fonts\". An empty name adds nothing.
            EnsureFolder(folder.Path + name.Trim('\\'));
        }
    }

    /// <summary>
    /// The folder last selected; Mono's tree view can drop its selection when a dialog closes.
    /// </summary>
    public FolderTreeNode GetCurrentFolder()
    {
        // After BuildTree an old node no longer belongs to folderTree, and its TreeView is null,
        // so a stale selectedFolder falls back to the tree's selection.
        return selectedFolder != null && selectedFolder.TreeView == folderTree ? selectedFolder : folderTree.SelectedNode as FolderTreeNode;
    }

    public string GetCurrentPath()
    {
        FolderTreeNode folder = GetCurrentFolder();
        return folder != null ? folder.Path : null;
    }

    public IFileBrowserEntry GetSelectedEntry()
    {
        List<IFileBrowserEntry> selected = GetSelectedEntries();
        return selected.Count > 0 ? selected[0] : null;
    }

    public List<IFileBrowserEntry> GetSelectedEntries()
    {
        List<IFileBrowserEntry> selected = new List<IFileBrowserEntry>();
        foreach (ListViewItem item in entryList.SelectedItems)
        {
            // Each Tag is set to its entry by FillList.
            selected.Add((IFileBrowserEntry)item.Tag);
        }
        return selected;
    }

    public void RemoveSelectedEntries()
    {
        RemoveEntries(GetSelectedEntries());
    }

    /// <summary>
    /// Redraws the folder after its selected entries moved one place up or down in the project,
    /// moving them the same way here and keeping them selected.
    /// </summary>
    public void ReloadCurrentFolder(bool movedUp)
    {
        // Example: entries A,B,C,D with B and C moved down go in the order C then B. C goes from 2
        // to 3, giving A,B,D,C; then B goes from 1 to 2, giving A,D,B,C.
        List<IFileBrowserEntry> moved = GetSelectedEntries();
        List<IFileBrowserEntry> ordered = new List<IFileBrowserEntry>(moved);
        if (!movedUp)
        {
            // The last one moves first, so a moved neighbour is not swapped back.
            ordered.Reverse();
        }
        foreach (IFileBrowserEntry entry in ordered)
        {
            int index = entries.IndexOf(entry);
            // The new index is clamped to the list, so the last entry moving down or the first
            // moving up stays where it is.
            int next = Math.Max(0, Math.Min(entries.Count - 1, index + (movedUp ? -1 : 1)));
            entries.RemoveAt(index);
            entries.Insert(next, entry);
        }
        ShowCurrentFolder();
        // Refilling the list clears the selection, so the moved entries are selected again.
        foreach (ListViewItem item in entryList.Items)
        {
            item.Selected = moved.Contains((IFileBrowserEntry)item.Tag);
        }
    }

    void RemoveEntries(List<IFileBrowserEntry> removed)
    {
        if (removed.Count == 0)
        {
            return;
        }
        if (removeHandler != null)
        {
            // The handler runs before the local removal, so it sees the entries still listed here.
            removeHandler(removed);
        }
        entries.RemoveAll(delegate(IFileBrowserEntry entry) { return removed.Contains(entry); });
        ShowCurrentFolder();
    }

    /// <summary>
    /// In delete mode, checking an entry removes it.
    /// </summary>
    void EntryListItemChecked(object sender, ItemCheckedEventArgs e)
    {
        if (deleteMode && e.Item.Checked)
        {
            // Unchecking does nothing. A checked entry is removed and the list redrawn, so its row
            // disappears.
            RemoveEntries(new List<IFileBrowserEntry>(new IFileBrowserEntry[] { (IFileBrowserEntry)e.Item.Tag }));
        }
    }

    static string FolderKey(string destination)
    {
        // Null gives "\"; "\Windows" and "\Windows\\" both give "\Windows\".
        return (destination ?? string.Empty).TrimEnd('\\') + "\\";
    }

    void BuildTree()
    {
        folderTree.BeginUpdate();
        folderTree.Nodes.Clear();
        // The root's label shows rootPath, or "\" when that is empty.
        rootNode = new FolderTreeNode(string.IsNullOrEmpty(rootPath) ? "\\" : rootPath, "\\");
        folderTree.Nodes.Add(rootNode);
        foreach (IFileBrowserEntry entry in entries)
        {
            EnsureFolder(entry.GetDestination());
        }
        rootNode.Expand();
        folderTree.EndUpdate();
    }

    /// <summary>
    /// The folder node of a destination, made with its parents when missing.
    /// </summary>
    FolderTreeNode EnsureFolder(string destination)
    {
        return FindFolder(destination, true);
    }

    FolderTreeNode FindFolder(string destination, bool create)
    {
        string key = FolderKey(destination);
        FolderTreeNode node = rootNode;
        // A leading backslash is kept. A destination without one makes child paths without one, so
        // "Windows" gives "Windows\".
        string path = key.StartsWith("\\") ? "\\" : string.Empty;
        foreach (string segment in key.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
        {
            path += segment + "\\";
            FolderTreeNode child = null;
            foreach (FolderTreeNode candidate in node.Nodes)
            {
                // There is no break, so among nodes with equal paths the last one wins.
                if (string.Compare(candidate.Path, path, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    child = candidate;
                }
            }
            if (child == null)
            {
                // In lookup mode a missing folder gives the root, not the nearest parent; "\A\B"
                // with only "\A\" present returns "\".
                if (!create)
                {
                    return rootNode;
                }
                child = new FolderTreeNode(segment, path);
                node.Nodes.Add(child);
            }
            node = child;
        }
        return node;
    }

    void SelectFolder(string path)
    {
        FolderTreeNode node = rootNode;
        // A null or empty path selects the root; any other path is made in the tree when it is
        // missing.
        if (!string.IsNullOrEmpty(path))
        {
            node = EnsureFolder(path);
        }
        folderTree.SelectedNode = node;
        selectedFolder = node;
        node.EnsureVisible();
        ShowCurrentFolder();
    }

    void ShowCurrentFolder()
    {
        if (showAll)
        {
            FillList(entries);
            return;
        }
        // With nothing selected, the root's entries are listed.
        string key = GetCurrentPath() ?? "\\";
        FillList(entries.FindAll(delegate(IFileBrowserEntry entry)
        {
            // The match ignores case and trailing backslashes, so destination "\windows" is listed
            // under "\Windows\".
            return string.Compare(FolderKey(entry.GetDestination()), key, StringComparison.OrdinalIgnoreCase) == 0;
        }));
    }

    void FillList(List<IFileBrowserEntry> shown)
    {
        entryList.BeginUpdate();
        entryList.Items.Clear();
        foreach (IFileBrowserEntry entry in shown)
        {
            ListViewItem item = new ListViewItem(new string[] { entry.GetText(), entry.GetDestination(), entry.GetSource() });
            item.Tag = entry;
            entryList.Items.Add(item);
        }
        entryList.EndUpdate();
        // The new rows are unselected, so this clears the property grid.
        ShowSelectedProperties();
    }

    void ShowSelectedProperties()
    {
        propertyGrid.SelectedObject = GetSelectedEntry();
    }

    void FileDragEnter(object sender, DragEventArgs e)
    {
        // Only file-system drops are accepted, as a copy.
        e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
    }

    /// <summary>
    /// Dropped files and folders are handed to the find handler with the selected folder.
    /// </summary>
    void FileDragDrop(object sender, DragEventArgs e)
    {
        string[] paths = e.Data.GetData(DataFormats.FileDrop) as string[];
        if (paths != null)
        {
            AddPaths(new List<string>(paths));
        }
    }

    internal void AddPaths(List<string> paths)
    {
        // Without a find handler, drops are ignored.
        if (findHandler == null)
        {
            return;
        }
        List<IFileBrowserEntry> found = findHandler(GetCurrentPath() ?? "\\", paths);
        if (found != null)
        {
            foreach (IFileBrowserEntry entry in found)
            {
                // Each insert selects the folder again and redraws the list.
                InsertSolutionShortcut(entry);
            }
        }
    }
}
