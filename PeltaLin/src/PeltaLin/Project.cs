/*
 * Holds one installer project (its actions, file copies among them, plus shortcuts, registry
 * entries and options) and stores it as XML through XmlSerializer. ReadProjectFile builds an
 * instance from a file and then records that file's path in DestinationPath, which is never
 * serialized. Save writes the current state back. The explicit IProject members are the editing
 * surface: they expose Actions and ShortCuts as IFileBrowserEntry lists and add, remove, test and
 * reorder entries in those same lists, so each edit is exactly what the next Save writes. Public
 * read/write properties, including the two Setup paths at the end, become part of the XML.
 */
namespace PeltaLin
{
    using PeltaLin.Core;
    using PeltaLin.Actions;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Project Root Class
    /// </summary>
    [XmlRoot]
    [XmlInclude(typeof(PeltaLin.CABManagement.CABProject))]
    public class Project : IProject
    {
        /// <summary>
        /// Backing value for Name; when it is null or empty the getter derives a name from
        /// DestinationPath instead.
        /// </summary>
        private string _name;
        /// <summary>
        /// Location of the project file; never read from the XML, set by ReadProjectFile after
        /// loading or through IProject.DestinationPath.
        /// </summary>
        private string _destinationPath;

        /// <summary>
        /// Ordered list of actions; Files, AddFile, RemoveFile, MoveFiles and FileCopyActionExists
        /// all work on this one list, and MoveFiles changes its order.
        /// </summary>
        private List<Action> _actions;
        private List<ShortCutEntry> _shortCuts;
        private List<RegistryEntry> _registryEntries;
        private ProjectOptions _options;
        /// <summary>
        /// Not serialized, and only settable from inside the assembly.
        /// </summary>
        private LicenseKind _licenseLevel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        public Project()
        {
            // set initial project name and path fields
            Name = ResourceDialogStrings.NewProject;
            // Starts empty until the project is loaded or given a path.
            _destinationPath = string.Empty;
            // All lists and options start non-null so a new project can be edited and serialized
            // before anything is loaded.
            Actions = new List<Action>();

            _registryEntries = new List<RegistryEntry>();
            _shortCuts = new List<ShortCutEntry>();
            _options = new ProjectOptions();
        }
        #region IProject Members

        /// <summary>
        /// Always Native for this class; values assigned through the interface are ignored.
        /// </summary>
        ProjectType IProject.ProjectType
        {
            get { return ProjectType.Native; }
            set { }
        }

        /// <summary>
        /// Gets or sets the action entries.
        /// </summary>
        /// <value>The actions.</value>
        public List<Action> Actions
        {
            get
            {
                return _actions;
            }
            set
            {
                _actions = value;
            }
        }

        /// <summary>
        /// Gets or sets the shortcut entries.
        /// </summary>
        /// <value>The short cuts.</value>
        public List<ShortCutEntry> ShortCuts
        {
            get
            {
                return _shortCuts;
            }
            set
            {
                _shortCuts = value;
            }
        }

        /// <summary>
        /// Gets or sets the registry entries.
        /// </summary>
        /// <value>The registry entries.</value>
        public List<RegistryEntry> RegistryEntries
        {
            get
            {
                return _registryEntries;
            }
            set
            {
                _registryEntries = value;
            }
        }
        /// <summary>
        /// Gets or sets the project options.
        /// </summary>
        /// <value>The project options.</value>
        [XmlElement]
        public ProjectOptions Options
        {
            get
            {
                return _options;
            }
            set
            {
                _options = value;
            }
        }

        /// <summary>
        /// Gets or sets the project name.
        /// </summary>
        /// <value>The name.</value>
        [XmlAttribute]
        public string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(_name))
                {
                    return _name;
                }
                else
                {
                    // Fallback when no name is set: for DestinationPath "C:\Setups\Demo.xml" the
                    // name is "Demo". XmlSerializer reads this getter, so a derived name is what
                    // gets written into the Name attribute on Save.
                    return Path.GetFileNameWithoutExtension(DestinationPath);
                }
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets the desintation path.
        /// </summary>
        /// <value>The desintation path.</value>
        [XmlIgnore()]
        public string DestinationPath
        {
            get
            {
                return _destinationPath;
            }
            // Internal setter; from outside the assembly the path can only be changed through the
            // explicit IProject.DestinationPath.
            internal set
            {
                _destinationPath = value;
            }
        }

        #endregion
        #region Project Load/Save methods
        /// <summary>
        /// Reads a project file and converts it to a new Project instance.
        /// </summary>
        /// <param name="projectFilePath">Project file path.</param>
        /// <returns>A new project instance.</returns>
        public static Project ReadProjectFile(string projectFilePath)
        {
            // Stays null when the file does not exist or both read attempts fail, so callers get
            // null rather than an exception.
            Project project = null;
            if (File.Exists(projectFilePath))
            {
                FileStream fileStream = null;
                try
                {
                    XmlSerializer projectSerializer = new XmlSerializer(typeof(Project));
                    fileStream = new FileStream(projectFilePath, FileMode.Open, FileAccess.Read);
                    // If the root does not deserialize as a Project the cast yields null, the next
                    // line throws, and control goes to the fallback below.
                    project = projectSerializer.Deserialize(fileStream) as Project;
                    project.DestinationPath = projectFilePath;

                }
                catch
                {
                    // drill into document since its likely that there are invalid nodes.
                    if (fileStream != null)
                    {
                        // Second attempt: load the whole file into an XmlDocument and deserialize
                        // from its root element through an XmlNodeReader; any failure here is
                        // swallowed and null is returned.
                        try
                        {
                            XmlSerializer projectSerializer = new XmlSerializer(typeof(Project));
                            // Rewind, because the first Deserialize call has already consumed part
                            // of the stream.
                            fileStream.Seek(0, SeekOrigin.Begin);
                            XmlDocument doc = new XmlDocument();
                            // No resolver, so external resources such as DTDs are not fetched
                            // while loading.
                            doc.XmlResolver = null;
                            doc.Load(fileStream);
                            project = projectSerializer.Deserialize(new XmlNodeReader(doc.DocumentElement)) as Project;
                            project.DestinationPath = projectFilePath;
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    // Runs on success and failure alike, so the project file is never left open by
                    // this method.
                    if (fileStream != null)
                    {
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                }
            }
            return project;
        }

        /// <summary>
        /// Saves the specified project file path.
        /// </summary>
        /// <param name="projectFilePath">The project file path.</param>
        /// <returns></returns>
        public bool Save(string projectFilePath)
        {
            bool result = false;
            MemoryStream memoryStream = null;
            FileStream fileStream = null;
            try
            {
                string directory = System.IO.Path.GetDirectoryName(projectFilePath);
                if (!System.IO.Directory.Exists(directory))
                {
                    System.IO.Directory.CreateDirectory(directory);
                }
                // Serializes into memory first and only then opens the target with
                // FileMode.Create, so a serialization error leaves any existing file as it was
                // instead of truncating it.
                memoryStream = new MemoryStream();
                XmlSerializer projectSerializer = new XmlSerializer(typeof(Project));
                projectSerializer.Serialize(memoryStream, this);
                // FileShare.None keeps other readers and writers out while the bytes are written.
                fileStream = new FileStream(projectFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
                memoryStream.WriteTo(fileStream);

                result = true;
            }
            catch
            {
                result = false;
                // Failures are rethrown, so callers see an exception; when the method does return,
                // the result is true.
                throw;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
                if (memoryStream != null)
                {
                    memoryStream.Close();
                    memoryStream.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the license level.
        /// </summary>
        /// <value>The license level.</value>
        [XmlIgnore()]
        public LicenseKind LicenseLevel
        {
            get
            {
                return _licenseLevel;
            }
            internal set
            {
                _licenseLevel = value;
            }
        }

        #endregion
        #region Normal Actions
        /// <summary>
        /// Seeks if the newFilePath has a copy action entry
        /// </summary>
        /// <returns>True if there is one</returns>
        public bool FileCopyActionExists(string newFilePath)
        {
            // Only FileCopyAction entries are checked, comparing source paths while ignoring case,
            // so "C:\A.dll" matches "c:\a.dll"; stops at the first match.
            foreach (FileCopyAction copyAction in this.Actions.OfType<FileCopyAction>())
            {
                if (string.Compare(copyAction.SourceFilePath, newFilePath, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region IProject Members

        #region Files
        List<IFileBrowserEntry> IProject.Files
        {
            get
            {
                // Built anew on every read; actions that do not implement IFileBrowserEntry come
                // through as null entries, keeping positions aligned with Actions.
                return this.Actions.ConvertAll<IFileBrowserEntry>(ConvertToIFileBrowserEntry);
            }
        }

        IFileBrowserEntry IProject.AddFile(string sourceFilePath, string destinationFolderPath)
        {
            // Appends at the end of Actions without a duplicate check (FileExists is the separate
            // test); the folder path is stored as the action's DestinationFilePath.
            FileCopyAction copyAction = new FileCopyAction();

            copyAction.SourceFilePath = sourceFilePath;
            copyAction.DestinationFilePath = destinationFolderPath;

            this.Actions.Add(copyAction);

            return copyAction;
        }

        void IProject.RemoveFile(IFileBrowserEntry removedFile)
        {
            // Removes the first equal entry; an entry that is not an Action is passed on as null.
            this.Actions.Remove(removedFile as Action);
        }

        bool IProject.FileExists(string sourceFilePath)
        {
            return FileCopyActionExists(sourceFilePath);
        }

        /// <summary>
        /// Each selected file moves one slot, handled in the order of filesList, or in reverse
        /// order when moving down, so a selected neighbour is not swapped back. Entries that are
        /// not FileCopyAction are skipped.
        /// </summary>
        void IProject.MoveFiles(List<IFileBrowserEntry> filesList, FileMoveDirection direction)
        {
            // Works on a copy so reversing for a downward move leaves the caller's list unchanged.
            List<IFileBrowserEntry> ordered = new List<IFileBrowserEntry>(filesList);
            if (direction == FileMoveDirection.Down)
            {
                ordered.Reverse();
            }
            foreach (IFileBrowserEntry item in ordered)
            {
                FileCopyAction copyAction = item as FileCopyAction;

                if (copyAction != null)
                {
                    // The index is taken in the whole Actions list, so a file can trade places
                    // with a neighbouring action of any type.
                    int index = this.Actions.IndexOf(copyAction);
                    if ((index < this.Actions.Count && direction == FileMoveDirection.Down) || (index > 0 && direction == FileMoveDirection.Up))
                    {
                        this.Actions.RemoveAt(index);
                        int moveDirection = (direction == FileMoveDirection.Up) ? -1 : 1;
                        // Example moving Up: Actions [A,B,C], selection [B,C]. B at 1 is removed
                        // and reinserted at 0, giving [B,A,C]; C at 2 then goes to 1, giving
                        // [B,C,A].
                        int nextIndex = index + moveDirection;
                        if (nextIndex < 0)
                        {
                            nextIndex = 0;
                        }
                        // Clamp for the last item moving Down: in [A,B,C], C at 2 is removed,
                        // leaving two items, and nextIndex 3 is cut to 2, so C returns to the end.
                        if (nextIndex > this.Actions.Count)
                        {
                            nextIndex = this.Actions.Count;
                        }
                        this.Actions.Insert(nextIndex, copyAction);
                    }
                }
            }
        }
        #endregion
        #region Shortcuts
        List<IFileBrowserEntry> IProject.Shortcuts
        {
            get
            {
                // Same kind of view as Files, built over ShortCuts.
                return this.ShortCuts.ConvertAll<IFileBrowserEntry>(ConvertToIFileBrowserEntry);
            }
        }

        IFileBrowserEntry IProject.AddShortcut(string shortcutDestinationPath, string shortcutTargetFilePath, string shortcutTargetArgument)
        {
            // Added without a duplicate check; ShortcutExists is the test, comparing by
            // ShortcutPath.
            ShortCutEntry shortcut = new ShortCutEntry()
            {
                ShortcutPath = shortcutDestinationPath,
                TargetPath = shortcutTargetFilePath,
                TargetArguments = shortcutTargetArgument
            };
            this.ShortCuts.Add(shortcut);

            return shortcut;
        }

        void IProject.RemoveShortcut(IFileBrowserEntry removedShortcut)
        {
            this.ShortCuts.Remove(removedShortcut as ShortCutEntry);
        }

        bool IProject.ShortcutExists(IFileBrowserEntry shortcutEntry)
        {
            var result = false;

            if (shortcutEntry != null)
            {
                foreach (var shortCut in this.ShortCuts)
                {
                    // Compares each stored ShortcutPath with the entry's GetDestination(),
                    // ignoring case; a null entry yields false.
                    if (string.Compare(shortCut.ShortcutPath, shortcutEntry.GetDestination(), true) == 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        #endregion
        #region Other
        /// <summary>
        /// Unlike the class property, this interface view lets any caller set the path.
        /// </summary>
        string IProject.DestinationPath
        {
            get
            {
                return this.DestinationPath;
            }
            set
            {
                this.DestinationPath = value;
            }
        }

        bool IProject.Save(string filePath)
        {
            return this.Save(filePath);
        }

        bool IProject.Save()
        {
            // Saves to the path the project was loaded from or last given.
            return this.Save(this.DestinationPath);
        }

        #endregion
        #region IProject Members
        /// <summary>
        /// Conversion helpers for ConvertAll; a failed cast gives null instead of throwing.
        /// </summary>
        static IFileBrowserEntry ConvertToIFileBrowserEntry(Action action)
        {
            return action as IFileBrowserEntry;
        }
        static IFileBrowserEntry ConvertToIFileBrowserEntry(ShortCutEntry shortcut)
        {
            return shortcut as IFileBrowserEntry;
        }
        #endregion
        #region Registry Methods
        /// <summary>
        /// Imports the registry entry and optionally overwrites it in the project.
        /// </summary>
        /// <param name="newRegistryEntry">The new registry entry.</param>
        /// <param name="overwrite">if set to <c>true</c> [overwrite].</param>
        /// <returns>Returns true if import is good, false otherwise</returns>
        public bool ImportRegistryEntry(RegistryEntry newRegistryEntry, bool overwrite)
        {
            // Delegates to RegistryEntry's static import, passing this project and the overwrite
            // flag, and returns its result unchanged.
            return RegistryEntry.ImportRegistryEntry(this, newRegistryEntry, overwrite);
        }

        #endregion



        #endregion

        /// <summary>
        /// Public read/write, so both Setup paths are written to and read from the project XML; the
        /// Category attribute only groups them in a property grid.
        /// </summary>
        [System.ComponentModel.Category("Setup")]
        public string DesktopInstallerIconPath {get;set;}
        [System.ComponentModel.Category("Setup")]
        public string DesktopInstallerImagePath { get; set; }
    }

}
