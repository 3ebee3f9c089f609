/*
 * Fills a tree with the parts of the active project, read from AppHost, and opens a part when its
 * node is double-clicked or Enter is pressed. Part nodes carry a MethodInvoker in Tag that
 * OpenNode runs. Registry value nodes carry their RegistryEntry and open the value editor. Key
 * nodes are not stored in the project: SwitchToMainView makes them from the sub-keys of the
 * project's entries, so a key added with New key and left without values is not made again on the
 * next rebuild. A context menu on key and value nodes adds, edits and deletes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.CABManagement;
using PeltaLin.Core;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// The project tree on the left: each node opens a part of the active project.
/// </summary>
public sealed class ListContent : DockContent
{
    readonly TreeView projectTree = new TreeView();
    readonly Label hintLabel = new Label();
    readonly ContextMenuStrip registryMenu = new ContextMenuStrip();
    /// <summary>
    /// The image keys are read only when SwitchToMainView builds nodes, so they must be set before
    /// it runs.
    /// </summary>
    readonly List<string> fileImageKeys = new List<string>();
    string projectImageKey;
    string folderImageKey;
    string openFolderImageKey;
    string referenceImageKey;
    string documentImageKey;
    string settingsImageKey;
    string scriptImageKey;
    string outputImageKey;
    string buildImageKey;

    /// <summary>
    /// A registry key of the tree, under one of the root keys.
    /// </summary>
    internal sealed class RegistryKeyNode : TreeNode
    {
        /// <summary>
        /// Root nodes have an empty SubKey. Deeper nodes hold the backslash-joined path from the
        /// root, such as "Software\Vendor".
        /// </summary>
        public RegistryKeyNode(string text, RegistryRootKeys root, string subKey) : base(text)
        {
            Root = root;
            SubKey = subKey;
        }

        public RegistryRootKeys Root { get; private set; }
        public string SubKey { get; private set; }
    }

    public ListContent()
    {
        projectTree.Dock = DockStyle.Fill;
        projectTree.HideSelection = false;
        projectTree.ShowNodeToolTips = true;
        // A click of any button selects the node, so the context menu and Enter act on the clicked
        // node.
        projectTree.NodeMouseClick += delegate(object sender, TreeNodeMouseClickEventArgs e) { projectTree.SelectedNode = e.Node; };
        projectTree.NodeMouseDoubleClick += delegate(object sender, TreeNodeMouseClickEventArgs e) { OpenNode(e.Node); };
        projectTree.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Return) OpenNode(projectTree.SelectedNode); };
        hintLabel.Dock = DockStyle.Top;
        hintLabel.Height = 40;
        hintLabel.Text = "Create or open a project to see its parts here.";
        registryMenu.Items.Add("New key", null, delegate { NewRegistryKey(projectTree.SelectedNode as RegistryKeyNode); });
        registryMenu.Items.Add("New value", null, delegate { NewRegistryValue(projectTree.SelectedNode as RegistryKeyNode); });
        registryMenu.Items.Add("Edit", null, delegate { EditRegistryValue(projectTree.SelectedNode); });
        registryMenu.Items.Add("Delete", null, delegate { DeleteRegistryNode(projectTree.SelectedNode); });
        registryMenu.Opening += delegate(object sender, CancelEventArgs e)
        {
            // The menu acts on the node under the mouse; when none is there, as when opened from
            // the keyboard, it acts on the selected node.
            TreeNode node = projectTree.GetNodeAt(projectTree.PointToClient(Control.MousePosition)) ?? projectTree.SelectedNode;
            projectTree.SelectedNode = node;
            bool isKey = node is RegistryKeyNode;
            bool isValue = node != null && node.Tag is RegistryEntry;
            // Part nodes get no menu at all.
            e.Cancel = !isKey && !isValue;
            registryMenu.Items[0].Enabled = isKey;
            registryMenu.Items[1].Enabled = isKey;
            registryMenu.Items[2].Enabled = isValue;
            // Root keys, whose SubKey is empty, cannot be deleted.
            registryMenu.Items[3].Enabled = isValue || (isKey && ((RegistryKeyNode)node).SubKey.Length > 0);
        };
        projectTree.ContextMenuStrip = registryMenu;
        Controls.Add(projectTree);
        Controls.Add(hintLabel);
    }

    public void SetImageList(ImageList images) { projectTree.ImageList = images; }
    public void SetProjectImageKey(string key) { projectImageKey = key; }
    public void SetFolderImageKey(string key) { folderImageKey = key; }
    public void AddFileImageKey(string key) { fileImageKeys.Add(key); }
    public void SetOpenFolderImageKey(string key) { openFolderImageKey = key; }
    public void SetReferenceImageKey(string key) { referenceImageKey = key; }
    public void SetDocumentImageKey(string key) { documentImageKey = key; }
    public void SetSettingsImageKey(string key) { settingsImageKey = key; }
    public void SetScriptImageKey(string key) { scriptImageKey = key; }
    public void SetOutputImageKey(string key) { outputImageKey = key; }
    public void SetBuildImageKey(string key) { buildImageKey = key; }

    internal TreeView Tree
    {
        get { return projectTree; }
    }

    static IProject Project
    {
        get { return AppHost.GetInstance().GetActiveProject(); }
    }

    /// <summary>
    /// Shows the parts of the active project.
    /// </summary>
    public void SwitchToMainView()
    {
        IProject project = Project;
        // The hint shows only while no project is open.
        hintLabel.Visible = project == null;
        projectTree.BeginUpdate();
        projectTree.Nodes.Clear();
        if (project != null)
        {
            TreeNode projectNode = AddNode(projectTree.Nodes, project.Name, projectImageKey, null);
            AddNode(projectNode.Nodes, "Files", folderImageKey, new MethodInvoker(delegate { Show(new PackageFilesPanel()); })).SelectedImageKey = openFolderImageKey;
            AddNode(projectNode.Nodes, "Shortcuts", referenceImageKey, new MethodInvoker(delegate { Show(new DockedShortcutsForm()); }));
            TreeNode registryNode = AddNode(projectNode.Nodes, "Registry", documentImageKey, null);
            // All three root keys are added even with no entries, so New key and New value always
            // have a place to start.
            foreach (RegistryRootKeys root in new RegistryRootKeys[] { RegistryRootKeys.HKCR, RegistryRootKeys.HKCU, RegistryRootKeys.HKLM })
            {
                RegistryKeyNode rootNode = new RegistryKeyNode(root.ToString(), root, string.Empty);
                rootNode.ImageKey = rootNode.SelectedImageKey = folderImageKey;
                registryNode.Nodes.Add(rootNode);
            }
            // Each value is hung under key nodes that FindKeyNode makes on demand from its
            // sub-key.
            foreach (RegistryEntry entry in project.RegistryEntries)
            {
                AddRegistryValueNode(entry);
            }
            AddNode(projectNode.Nodes, "Settings", settingsImageKey, new MethodInvoker(ShowSettings));
            // The CAB files part is offered only for Cab projects.
            if (project.ProjectType == ProjectType.Cab)
            {
                AddNode(projectNode.Nodes, "CAB files", scriptImageKey, new MethodInvoker(delegate { Show(new CabFileListPanel()); }));
            }
            AddNode(projectNode.Nodes, "Build", buildImageKey, new MethodInvoker(delegate { Pages.Get<BuildView>().Launch(); }));
            AddNode(projectNode.Nodes, "Output", outputImageKey, new MethodInvoker(OpenOutputFolder));
            projectNode.Expand();
        }
        projectTree.EndUpdate();
    }

    static TreeNode AddNode(TreeNodeCollection nodes, string text, string imageKey, MethodInvoker open)
    {
        TreeNode node = nodes.Add(text);
        // Tag stays null for nodes that open nothing, such as the project and Registry nodes.
        node.ImageKey = node.SelectedImageKey = imageKey;
        node.Tag = open;
        return node;
    }

    internal void OpenNode(TreeNode node)
    {
        if (node == null)
        {
            return;
        }
        // Nodes with any other Tag, such as key nodes, are ignored.
        if (node.Tag is MethodInvoker)
        {
            ((MethodInvoker)node.Tag)();
        }
        else if (node.Tag is RegistryEntry)
        {
            EditRegistryValue(node);
        }
    }

    static void Show(DockContent content)
    {
        AppHost.GetInstance().GetMainView().ShowDockContent(content);
    }

    static void ShowSettings()
    {
        // Cab projects get a property grid of their setup properties in a new docked page; other
        // projects get EulaSettingsPanel.
        if (Project.ProjectType == ProjectType.Cab)
        {
            DockContent content = new DockContent();
            content.Text = "Settings";
            PropertyGrid grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            grid.SelectedObject = new SetupProperties(Project);
            content.Controls.Add(grid);
            Show(content);
        }
        else
        {
            Show(new EulaSettingsPanel());
        }
    }

    /// <summary>
    /// The properties of a CAB project that its setup uses, for the Settings grid.
    /// </summary>
    internal sealed class SetupProperties : CustomTypeDescriptor
    {
        readonly object project;

        /// <summary>
        /// Wraps the project's own type descriptor, so property values still come from the project.
        /// </summary>
        public SetupProperties(object project) : base(TypeDescriptor.GetProvider(project).GetTypeDescriptor(project))
        {
            this.project = project;
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> setup = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor property in base.GetProperties(attributes))
            {
                // Only properties in CABProject.SetupCategory are kept.
                if (property.Category == CABProject.SetupCategory)
                {
                    setup.Add(property);
                }
            }
            return new PropertyDescriptorCollection(setup.ToArray());
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The grid reads and writes every property on the project object itself.
            return project;
        }
    }

    static void OpenOutputFolder()
    {
        if (string.IsNullOrEmpty(Project.DestinationPath))
        {
            MessageBox.Show("Save the project first.", StringTable.Get(468043704));
            return;
        }
        // The Output folder sits beside the project file: C:\Work\App.proj gives C:\Work\Output.
        string output = Path.Combine(Path.GetDirectoryName(Project.DestinationPath), "Output");
        // The folder is made when missing, so a project never built still opens a folder.
        Directory.CreateDirectory(output);
        try
        {
            // Process.Start opens the folder through the shell; on failure, the path and message
            // are shown.
            Process.Start(output);
        }
        catch (Exception ex)
        {
            MessageBox.Show(output + Environment.NewLine + ex.Message, StringTable.Get(468043704));
        }
    }

    RegistryKeyNode FindKeyNode(RegistryRootKeys root, string subKey)
    {
        RegistryKeyNode node = null;
        // Finds the root-key node for root under the project's parts; with equal roots the last
        // one wins.
        foreach (TreeNode projectNode in projectTree.Nodes)
        {
            foreach (TreeNode part in projectNode.Nodes)
            {
                foreach (TreeNode rootNode in part.Nodes)
                {
                    RegistryKeyNode keyNode = rootNode as RegistryKeyNode;
                    if (keyNode != null && keyNode.Root == root)
                    {
                        node = keyNode;
                    }
                }
            }
        }
        string path = string.Empty;
        // Walks the sub-key one name at a time, making missing nodes: "Software\Vendor\App" passes
        // "Software", "Software\Vendor" and "Software\Vendor\App". A null or empty sub-key returns
        // the root node.
        foreach (string name in (subKey ?? string.Empty).Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
        {
            path = path.Length == 0 ? name : path + "\\" + name;
            RegistryKeyNode child = null;
            foreach (TreeNode candidate in node.Nodes)
            {
                RegistryKeyNode keyNode = candidate as RegistryKeyNode;
                // Sub-keys are matched without regard to case.
                if (keyNode != null && string.Equals(keyNode.SubKey, path, StringComparison.OrdinalIgnoreCase))
                {
                    child = keyNode;
                }
            }
            if (child == null)
            {
                child = new RegistryKeyNode(name, root, path);
                child.ImageKey = child.SelectedImageKey = folderImageKey;
                node.Nodes.Add(child);
            }
            node = child;
        }
        return node;
    }

    TreeNode AddRegistryValueNode(RegistryEntry entry)
    {
        // An unnamed value shows a localized default name.
        TreeNode valueNode = new TreeNode(string.IsNullOrEmpty(entry.RegValueName) ? Localization.RESOURCEMANAGER.GetString("Main_Form_NodeName_Registry_Entry") : entry.RegValueName);
        valueNode.Tag = entry;
        valueNode.ToolTipText = entry.ToString();
        // String types (REG_SZ and REG_MULTI_SZ) use image 9, every other type image 8.
        valueNode.ImageIndex = valueNode.SelectedImageIndex =
            entry.RegValueType == RegistryValueType.REG_SZ || entry.RegValueType == RegistryValueType.REG_MULTI_SZ ? 9 : 8;
        FindKeyNode(entry.RootKey, entry.RegSubKey).Nodes.Add(valueNode);
        return valueNode;
    }

    void NewRegistryKey(RegistryKeyNode parent)
    {
        using (PathInputDialog dialog = new PathInputDialog())
        {
            // Nothing happens without a parent, on Cancel or with an empty name.
            if (parent != null && dialog.ShowDialog() == DialogResult.OK && dialog.GetResult().Length > 0)
            {
                // A root key has an empty SubKey, so the new path gets no leading backslash.
                string subKey = parent.SubKey.Length == 0 ? dialog.GetResult() : parent.SubKey + "\\" + dialog.GetResult();
                // Only tree nodes are made; the project gets nothing until a value is added.
                projectTree.SelectedNode = FindKeyNode(parent.Root, subKey);
            }
        }
    }

    internal TreeNode NewRegistryValue(RegistryKeyNode parent)
    {
        RegistryEntry entry = new RegistryEntry();
        entry.RootKey = parent.Root;
        entry.RegSubKey = parent.SubKey;
        entry.RegValueType = RegistryValueType.REG_SZ;
        // The new entry has no name, so a false result is reported as the key already having an
        // unnamed value.
        if (!((Project)Project).ImportRegistryEntry(entry, false))
        {
            MessageBox.Show("The key already holds a value without a name.", StringTable.Get(468043704));
            return null;
        }
        TreeNode valueNode = AddRegistryValueNode(entry);
        projectTree.SelectedNode = valueNode;
        // The editor opens at once on the new value.
        EditRegistryValue(valueNode);
        return valueNode;
    }

    static void EditRegistryValue(TreeNode node)
    {
        using (RegistryValueForm form = new RegistryValueForm())
        {
            // The form gets the tree node itself, and the dialog is disposed when it closes.
            form.SetTreeNode(node);
            form.ShowDialog();
        }
    }

    void DeleteRegistryNode(TreeNode node)
    {
        RegistryEntry entry = node.Tag as RegistryEntry;
        RegistryKeyNode key = node as RegistryKeyNode;
        if (entry != null)
        {
            Project.RegistryEntries.Remove(entry);
        }
        else if (key != null)
        {
            // Removes the entries of the key and of every key below it. The check adds a backslash
            // to the prefix, so "Software\A" removes "Software\A" and "Software\A\B" but not
            // "Software\AB".
            Project.RegistryEntries.RemoveAll(delegate(RegistryEntry item)
            {
                return item.RootKey == key.Root && (string.Equals(item.RegSubKey, key.SubKey, StringComparison.OrdinalIgnoreCase)
                    || item.RegSubKey.StartsWith(key.SubKey + "\\", StringComparison.OrdinalIgnoreCase));
            });
        }
        // The node leaves the tree with all its children.
        node.Remove();
    }
}
