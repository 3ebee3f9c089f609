/*
 * CABProject adds the names the CAB installer shows to a Project and renders the project as INF
 * text. GetSetupText makes a first pass over the FileCopyAction items to collect the distinct
 * source folders and destination folders in order of first appearance, then writes the sections in
 * a fixed order. A folder's 1-based position in these lists numbers its SourceDisksNames entry or
 * its Files section. Actions that are not file copies are skipped.
 */
namespace PeltaLin.CABManagement
{
    using System;
    using Action = PeltaLin.Actions.Action;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Text;
    using PeltaLin.Actions;
    using PeltaLin.Core;

    /// <summary>
    /// A project built into a CAB file, with the names the CAB installer shows.
    /// </summary>
    public class CABProject : Project, IProject
    {
        public const string SetupCategory = "Setup";

        /// <summary>
        /// The list of additional CAB files starts empty, not null.
        /// </summary>
        public CABProject()
        {
            AdditionalCABFiles = new List<CABFile>();
        }

        /// <summary>
        /// The setter ignores its value, so the type is always Cab.
        /// </summary>
        ProjectType IProject.ProjectType
        {
            get { return ProjectType.Cab; }
            set { }
        }

        [Category(SetupCategory)]
        [DisplayName("Company Name")]
        public string CompanyName { get; set; }

        [Category(SetupCategory)]
        [DisplayName("Application Name")]
        public string AppName { get; set; }

        [Category(SetupCategory)]
        [DisplayName("Install Folder")]
        public string InstallDir { get; set; }

        [Category(SetupCategory)]
        [DisplayName("Compress CAB")]
        public bool EnableCompression { get; set; }

        [Browsable(false)]
        public List<CABFile> AdditionalCABFiles { get; set; }

        /// <summary>
        /// The INF text the CAB tool reads: the files grouped by destination folder, the registry
        /// values and the shortcuts.
        /// </summary>
        public string GetSetupText()
        {
            // Both lists keep first-appearance order, and position + 1 becomes the number that
            // links entries across sections.
            List<string> sourceFolders = new List<string>();
            List<string> destinations = new List<string>();
            StringBuilder sourceFiles = new StringBuilder();
            StringBuilder fileSections = new StringBuilder();
            foreach (Action action in Actions)
            {
                FileCopyAction copy = action as FileCopyAction;
                if (copy == null)
                {
                    continue;
                }
                string folder = Path.GetDirectoryName(copy.SourceFilePath);
                if (!sourceFolders.Contains(folder))
                {
                    sourceFolders.Add(folder);
                }
                string destination = DestinationFolder(copy.DestinationFilePath);
                if (!destinations.Contains(destination))
                {
                    destinations.Add(destination);
                }
                // For example, sources C:\a\x.exe, C:\b\y.dll and C:\a\z.txt give folders C:\a = 1
                // and C:\b = 2. The lines are then "x.exe"=1, "y.dll"=2 and "z.txt"=1.
                sourceFiles.AppendFormat("\"{0}\"={1}", Path.GetFileName(copy.SourceFilePath), sourceFolders.IndexOf(folder) + 1).AppendLine();
            }
            StringBuilder text = new StringBuilder();
            text.AppendLine("[Version]").AppendLine("Signature=\"$Windows NT$\"").AppendFormat("Provider=\"{0}\"", CompanyName).AppendLine().AppendLine("CESignature=\"$Windows CE$\"").AppendLine();
            text.AppendLine("[CEStrings]").AppendFormat("AppName=\"{0}\"", AppName).AppendLine().AppendFormat("InstallDir={0}", InstallDir).AppendLine().AppendLine();
            StringBuilder copyFiles = new StringBuilder();
            for (int i = 0; i < destinations.Count; i++)
            {
                // Three destinations give "Files1,Files2,Files3". With no file copies the line is
                // just "CopyFiles=".
                copyFiles.Append(i > 0 ? "," : string.Empty).Append("Files" + (i + 1));
            }
            text.AppendLine("[DefaultInstall]").AppendLine("CopyFiles=" + copyFiles).AppendLine("AddReg=RegKeys").AppendLine("CEShortcuts=Shortcuts").AppendLine();
            text.AppendLine("[SourceDisksNames]");
            for (int i = 0; i < sourceFolders.Count; i++)
            {
                text.AppendFormat("{0}=,\"Source{0}\",,\"{1}\"", i + 1, sourceFolders[i]).AppendLine();
            }
            text.AppendLine().AppendLine("[SourceDisksFiles]").Append(sourceFiles).AppendLine();
            text.AppendLine("[DestinationDirs]");
            for (int i = 0; i < destinations.Count; i++)
            {
                // Section names Files1…FilesN match the CopyFiles list above and the section
                // headers written below.
                text.AppendFormat("Files{0}=0,\"{1}\"", i + 1, destinations[i]).AppendLine();
            }
            text.AppendLine("Shortcuts=0,%CE2%\\Start Menu").AppendLine();
            for (int i = 0; i < destinations.Count; i++)
            {
                text.AppendFormat("[Files{0}]", i + 1).AppendLine();
                // Each destination scans the actions again and calls DestinationFolder the same
                // way as the first pass, so every file lands in the section its destination was
                // counted under.
                foreach (Action action in Actions)
                {
                    FileCopyAction copy = action as FileCopyAction;
                    if (copy != null && DestinationFolder(copy.DestinationFilePath) == destinations[i])
                    {
                        text.AppendFormat("\"{0}\",\"{0}\",,0", Path.GetFileName(copy.SourceFilePath)).AppendLine();
                    }
                }
                text.AppendLine();
            }
            text.AppendLine("[RegKeys]");
            foreach (RegistryEntry entry in RegistryEntries)
            {
                text.AppendLine(entry.GetRegSetupText());
            }
            text.AppendLine().AppendLine("[Shortcuts]");
            foreach (ShortCutEntry shortcut in ShortCuts)
            {
                // The shortcut name loses its extension, so "App.lnk" is written as "App".
                text.AppendFormat("\"{0}\",0,\"{1}\",\"{2}\"", Path.GetFileNameWithoutExtension(shortcut.ShortcutName), shortcut.TargetPath, ((IFileBrowserEntry)shortcut).GetDestination()).AppendLine();
            }
            return text.ToString();
        }

        /// <summary>
        /// The install folder stands for the default destination of a file.
        /// </summary>
        string DestinationFolder(string destination)
        {
            // For example, null, "" and "{PROGRAMFILESDIR}" all become "%InstallDir%", and
            // "\Windows\\" becomes "\Windows". The match is exact and case-sensitive, so
            // "\windows" and "\Windows" count as two destinations.
            return string.IsNullOrEmpty(destination) || destination == "{PROGRAMFILESDIR}" ? "%InstallDir%" : destination.TrimEnd('\\');
        }
    }
}
