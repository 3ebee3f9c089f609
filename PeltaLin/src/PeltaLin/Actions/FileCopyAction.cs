/*
 * Describes one file to package and copy to a target device, exposes its settings to a property
 * grid, and turns them into one pipe-separated text line. The source file's extension, checked
 * case-insensitively against .exe and .cab, steers three things together: which options the grid
 * shows, how the run/install option is labelled and described, and which numeric flags GetLineText
 * writes. Each of these reads SourceFilePath, so it should be set before the grid refreshes or the
 * line is built.
 */
using PeltaLin.CABManagement;
using PeltaLin.DevicePlatformManagement;
using PeltaLin.PropertyGrid.TypeDescriptors;
using PeltaLin.PropertyGrid.UITypeEditors;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;

namespace PeltaLin.Actions
{
    /// <summary>
    /// Also serves as an IFileBrowserEntry, so file browser views read its name, source,
    /// destination and extension through the explicit members below; it never reports itself as a
    /// shortcut.
    /// </summary>
    public class FileCopyAction : Action, IFileBrowserEntry
    {
        #region FIELDS
        /// <summary>
        /// Compared with EndsWith ignoring case, so "Setup.CAB" and "setup.cab" both count as CAB
        /// files.
        /// </summary>
        private const string CAB_EXTENSION = ".cab";
        private const string EXE_EXTENSION = ".exe";
        private string _sourceFilePath;
        private string _destinationFilePath;
        private FileCopyCondition _copyCondition;
        private bool _activateAfterCopy;
        private string _alternateInstallDestination;
        #endregion

        #region CONSTRUCTORS
        public FileCopyAction() : base()
        {
            // Starts empty rather than null so the EndsWith checks and Path calls below can run
            // before a source is chosen.
            this._sourceFilePath = string.Empty;
            /// sets the default value for copy destionation in the property grid. *
            this._destinationFilePath = @"{PROGRAMFILESDIR}";
            this._copyCondition = FileCopyCondition.CopyAlways;
            this._activateAfterCopy = false;
            this._alternateInstallDestination = string.Empty;
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Gets or sets the source file path.
        /// </summary>
        /// <value>The source file path.</value>
        [DisplayName("Source Path")]
        [Description("The source location of the file you are packaging.")]
        public string SourceFilePath
        {
            get { return this._sourceFilePath; }
            set { this._sourceFilePath = value; }
        }

        /// <summary>
        /// Gets or sets the destination file path.
        /// </summary>
        /// <value>The destination file path.</value>
        [Editor(typeof(DestinationPathEditor), typeof(UITypeEditor))]
        [Description("The destination location of the file on the target system/device.")]
        [DisplayName("Copy To")]
        public string DestinationFilePath
        {
            get { return this._destinationFilePath; }
            set { this._destinationFilePath = value; }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore()]
        public override string DisplayName
        {
            // The file name part of the source, so an empty source gives an empty name; it is
            // derived, so it is not serialized.
            get { return Path.GetFileName(this.SourceFilePath); }
        }

        /// <summary>
        /// Gets the resource location.
        /// </summary>
        /// <value>The resource location.</value>
        [System.Xml.Serialization.XmlIgnore()]
        [Browsable(false)]
        public override string ResourceLocation
        {
            get { return this.SourceFilePath; }
        }

        /// <summary>
        /// Gets or sets the copy condition.
        /// </summary>
        /// <value>The copy condition.</value>
        [Description("Condition that must be satisfied before the file is copied to its destination folder.")]
        [DisplayName("Copy Condition")]
        public FileCopyCondition CopyCondition
        {
            get { return this._copyCondition; }
            set { this._copyCondition = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [activate after copy].
        /// </summary>
        /// <value><c>true</c> if [activate after copy]; otherwise, <c>false</c>.</value>
        [DisplayName("Run(exe) or Install(CAB) After Copying")]
        [Editor(typeof(BooleanFlagEditor), typeof(UITypeEditor))]
        public bool ActivateAfterCopy
        {
            get { return this._activateAfterCopy; }
            set { this._activateAfterCopy = value; }
        }

        /// <summary>
        /// Gets or sets the alternate install destination.
        /// </summary>
        /// <value>The alternate install destination.</value>
        [Browsable(false)]
        public string AlternateInstallDestination
        {
            get { return _alternateInstallDestination; }
            set { _alternateInstallDestination = value; }
        }

        /// <summary>
        /// Only shown in the grid, and only written as 1 by GetLineText, when the source ends in
        /// .cab; AttemptSilentInstallation below follows the same rule.
        /// </summary>
        [Editor(typeof(BooleanFlagEditor), typeof(UITypeEditor))]
        [Description("Checks to see if CAB is already installed on the target device."
            +" It will ingore the instllation process if CAB is already installed, it will not try to re-install again.")]
        [DisplayName("Ignore CAB Installation If Already Installed")]
        public bool IgnoreIfAlreadyInstalled
        { get; set; }

        [Description("Installer will try to install the CAB file silently.")]
        [Editor(typeof(BooleanFlagEditor), typeof(UITypeEditor))]
        [DisplayName("Attempt Silent Installation")]
        public bool AttemptSilentInstallation
        { get; set; }

        #endregion

        #region METHODS
        /// <summary>
        /// Builds the line as the FileCopy action id immediately followed by index with no
        /// separator, then seven pipe-separated fields: escaped destination, copy condition as int,
        /// activate mode, target platform as ulong, ignore flag, CAB info and silent flag. Example:
        /// source "App.cab" with ActivateAfterCopy and AttemptSilentInstallation true and
        /// IgnoreIfAlreadyInstalled false gives activate mode 2, the text FileInfoReader reads from
        /// the CAB, ignore 0 and silent 1.
        /// </summary>
        internal override string GetLineText(int index)
        {
            string cabInfo = string.Empty;
            int activateMode = 0;
                // Activate mode is 0 when nothing runs afterwards, 1 to run an .exe and 2 to
                // install a .cab; a source with any other extension stays 0 even with
                // ActivateAfterCopy set, and CAB info is read from the file only in the install
                // case, leaving that field empty otherwise.
                if (this.ActivateAfterCopy)
                {
                    if (this.SourceFilePath.EndsWith(EXE_EXTENSION, StringComparison.InvariantCultureIgnoreCase))
                             activateMode= 1;
                     else if (this.SourceFilePath.EndsWith(CAB_EXTENSION, StringComparison.InvariantCultureIgnoreCase))
                   {
                        activateMode = 2;
                        cabInfo = FileInfoReader.ReadFileInfo(this.SourceFilePath);

                   }
                }

               // The ignore and silent flags depend only on the CAB extension and their own
               // setting, not on ActivateAfterCopy, so a CAB copied without being installed can
               // still write 1 here.
               int ignoreIfInstalled = 0;
               if (this.SourceFilePath.EndsWith(CAB_EXTENSION, StringComparison.InvariantCultureIgnoreCase)&& this.IgnoreIfAlreadyInstalled)
                   ignoreIfInstalled = 1;

                int silentInstall = 0;
            if (this.SourceFilePath.EndsWith(CAB_EXTENSION, StringComparison.InvariantCultureIgnoreCase) && this.AttemptSilentInstallation)
                   silentInstall = 1;



            // The destination passes through PathFormatter.EscapeTokenSplitChars before being
            // joined with '|'; the other fields are written as they are.
            return string.Format(
                    "{0}{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}", (int)ActionId.FileCopy, index, PathFormatter.EscapeTokenSplitChars(this.DestinationFilePath), (int)this.CopyCondition, activateMode, (ulong)this.TargetPlatform,ignoreIfInstalled,cabInfo,silentInstall);
        }
        #endregion

        #region IFileBrowserEntry Members

        string IFileBrowserEntry.GetText()
        {
            return this.DisplayName;
        }

        string IFileBrowserEntry.GetSource()
        {
            return this.SourceFilePath;
        }

        string IFileBrowserEntry.GetDestination()
        {
            return this.DestinationFilePath;
        }

        string IFileBrowserEntry.GetFileTypeExtension()
        {
            // Returns the extension with its leading dot, or an empty string when the source has
            // none.
            return Path.GetExtension(this.SourceFilePath);
        }

        bool IFileBrowserEntry.IsShortcut()
        {
            return false;
        }

        #endregion
        /// <summary>
        /// Called per property name to set how the grid shows it: reuses the stored PropertyCommand
        /// for that name or creates and registers one, then adjusts it before handing on to the
        /// base class. Destination is made read-only; ActivateAfterCopy is visible only for .exe or
        /// .cab sources, and the two install options only for .cab sources. Visibility is computed
        /// from SourceFilePath at the time of the call.
        /// </summary>
        public override void UpdateDynamicPropertyDescriptor(string name)
        {
            PeltaLin.PropertyGrid.TypeDescriptors.PropertyCommand propertyCommand = PropertyCommands.GetProperty(name);
          
            if (propertyCommand == null)
            {
                propertyCommand = new PeltaLin.PropertyGrid.TypeDescriptors.PropertyCommand(name, true, false);
                PropertyCommands.Add(propertyCommand);
            }
            if (propertyCommand != null)
            {
                if (propertyCommand.Name == "DestinationFilePath")
                {
                    propertyCommand.ReadOnly = true;
                }
                if (propertyCommand.Name == "ActivateAfterCopy")
                    propertyCommand.Visible = (this.SourceFilePath.EndsWith(CAB_EXTENSION, StringComparison.InvariantCultureIgnoreCase)|| this.SourceFilePath.EndsWith(EXE_EXTENSION, StringComparison.InvariantCultureIgnoreCase));
                if (propertyCommand.Name == "IgnoreIfAlreadyInstalled")
                    propertyCommand.Visible = (this.SourceFilePath.EndsWith(CAB_EXTENSION, StringComparison.InvariantCultureIgnoreCase));
                if (propertyCommand.Name == "AttemptSilentInstallation")
                    propertyCommand.Visible = (this.SourceFilePath.EndsWith(CAB_EXTENSION, StringComparison.InvariantCultureIgnoreCase));
            }
           
            base.UpdateDynamicPropertyDescriptor(name);

        }
        /// <summary>
        /// Gives ActivateAfterCopy a label matching the source type, checking .exe before .cab; any
        /// other name, or a source of another type, falls back to the base label.
        /// </summary>
        public override string GetLocalizedName(string name)
        {
            if (name == "ActivateAfterCopy")
            {
                if (this.SourceFilePath.EndsWith(EXE_EXTENSION, StringComparison.InvariantCultureIgnoreCase))
                {

                    return "Run exe After copy";
                }
               else if (this.SourceFilePath.EndsWith(CAB_EXTENSION, StringComparison.InvariantCultureIgnoreCase))
                {

                    return " Launch CAB Installer After Copying";
                }
            }
            return base.GetLocalizedName(name);
        }

        /// <summary>
        /// Mirrors GetLocalizedName for ActivateAfterCopy descriptions; every other case returns an
        /// empty string here rather than asking the base class.
        /// </summary>
        public override string GetLocalizedDescription(string name)
        {
            if (name == "ActivateAfterCopy")
            {
                if (this.SourceFilePath.EndsWith(EXE_EXTENSION, StringComparison.InvariantCultureIgnoreCase))
                {

                    return "Run the executable after the copy process is completed.";
                }
                else if (this.SourceFilePath.EndsWith(CAB_EXTENSION, StringComparison.InvariantCultureIgnoreCase))
                {

                    return "Launch CAB installer silently after CAB transfer. The application installation is done after the restart.";
                }
               
            }
            return string.Empty;
        }
    }
}
