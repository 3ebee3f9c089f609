/*
 * Describes one shortcut for a setup: where it is placed, what it points at and its arguments. Its
 * file name is derived from ShortcutPath by GetShortCutName, which the setter, ShortcutName and
 * the file-browser members rely on. GetActionLineText repeats the same parsing to split the path
 * into folder and name and emit a numbered script line.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using PeltaLin.ProjectBase;
using PeltaLin.Core;

namespace PeltaLin
{   
    public class ShortCutEntry : PeltaLin.IFileBrowserEntry
    {

        private string _shortcutPath;
        private string _targetPath;
        private string _shortCutName;
        private string _targetArguments;

        /// <summary>
        /// Fields start empty rather than null, so GetShortCutName can parse ShortcutPath before
        /// anything is assigned.
        /// </summary>
        public ShortCutEntry()
        {
            _targetPath = string.Empty;
            _shortcutPath = string.Empty;
            _shortCutName = string.Empty;
            _targetArguments = string.Empty;
        }

        [Editor(typeof(DestinationPathEditor), typeof(System.Drawing.Design.UITypeEditor))]
        
        public string ShortcutPath
        {
            get
            {
                return _shortcutPath;
            }
            set
            {
                // A value with no dot after its last backslash counts as a folder, such as
                // Desktop. The old name is kept, or the default name plus the link extension if
                // there was none, and it is appended after a backslash. The old name comes from
                // GetShortCutName, so it already carries the added suffixes. A null value throws
                // inside GetShortCutName.
                string newShortCutName = GetShortCutName(value);

                if (string.IsNullOrEmpty(newShortCutName))
                {
                    // Keep existing file name if set path is only a folder

                    string existingShortCutName = GetShortCutName(_shortcutPath);

                    if (string.IsNullOrEmpty(existingShortCutName))
                        existingShortCutName = PeltaLin.Localization.Strings.ShortcutDefName + Constants.STR_SHORTCUT_LINK_EXTENSION;

                    _shortcutPath = value;

                    if (!_shortcutPath.EndsWith(@"\"))
                        _shortcutPath = _shortcutPath + @"\";

                    _shortcutPath = _shortcutPath + existingShortCutName;

                }
                else                
                    _shortcutPath = value;                             

            }
        }


        
        [Editor(typeof(ShortcutTargetPathUrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string TargetPath
        {
            get
            {
                return _targetPath;
            }
            set
            {                
                _targetPath = value;
            }
        }

        public string TargetArguments
        {
            get
            {
                return _targetArguments;
            }
            set
            {
                _targetArguments = value;
            }
        }


        // Get only
        public string ShortcutName
        {
            get
            {
                // This is recomputed from the path on every read.
                return GetShortCutName(this.ShortcutPath);
            }
        }

        /// <summary>
        /// The name is the text after the last backslash up to and including the last dot, so
        /// Programs\App.lnk gives "App.". The link extension is appended unless the name already
        /// ends with it, followed by the cabinet rename suffix. With no dot after the last
        /// backslash, the result is empty.
        /// </summary>
        private string GetShortCutName(string shortCutFullPath)
        {
            // Parse shortcutPath for shortcut name

            string deducedShortCutName = string.Empty;

            int extensionBeginIndex = shortCutFullPath.LastIndexOf('.');
            int shortCutNameBeginIndex = shortCutFullPath.LastIndexOf('\\');

            if (extensionBeginIndex > shortCutNameBeginIndex)
            {
                deducedShortCutName = shortCutFullPath.Substring(shortCutNameBeginIndex + 1, extensionBeginIndex - shortCutNameBeginIndex);
            }

            if (deducedShortCutName.Length > 0 && !deducedShortCutName.EndsWith(Constants.STR_SHORTCUT_LINK_EXTENSION))
                deducedShortCutName = deducedShortCutName + Constants.STR_SHORTCUT_LINK_EXTENSION;

            if (deducedShortCutName.Length > 0)
                deducedShortCutName = deducedShortCutName + Constants.STR_CABINET_FILE_RENAME;

            return deducedShortCutName;
        }

        public string GetActionLineText(int actionIndex)
        {
            string retVal = string.Empty;

            try
            {
                // A blank path, or any exception thrown below, leaves the result empty.
                if (!string.IsNullOrEmpty(this.ShortcutPath) && !string.IsNullOrEmpty(this.ShortcutPath.Trim()))
                {
                    // Parse shortcutPath for shortcut name
                    int extensionBeginIndex = ShortcutPath.LastIndexOf('.');
                    int shortCutNameBeginIndex = ShortcutPath.LastIndexOf('\\');

                    // Both a backslash and a dot must occur, so a path with no folder part
                    // produces no line.
                    if (extensionBeginIndex >= 0 && shortCutNameBeginIndex >= 0 
                        && extensionBeginIndex < ShortcutPath.Length && shortCutNameBeginIndex < ShortcutPath.Length)
                    {
                        string deducedShortCutName = string.Empty;

                        if (extensionBeginIndex > shortCutNameBeginIndex)
                        {
                            deducedShortCutName = ShortcutPath.Substring(shortCutNameBeginIndex + 1, extensionBeginIndex - shortCutNameBeginIndex);
                        }

                        // Unlike in GetShortCutName, a dot before the last backslash leaves the
                        // name empty, yet it still gets both suffixes and a line is produced.
                        if (!deducedShortCutName.EndsWith(Constants.STR_SHORTCUT_LINK_EXTENSION))
                            deducedShortCutName = deducedShortCutName + Constants.STR_SHORTCUT_LINK_EXTENSION;

                        deducedShortCutName = deducedShortCutName + Constants.STR_CABINET_FILE_RENAME;

                        string deducedShortCutFolder = string.Empty;

                        // For Programs\App.lnk the folder is Programs. A path that starts with its
                        // backslash has an empty folder, which is replaced by the directory-up
                        // constant.
                        deducedShortCutFolder = ShortcutPath.Substring(0, shortCutNameBeginIndex);

                        if (deducedShortCutFolder.Trim().Length == 0)
                            deducedShortCutFolder = Constants.STR_DIRECTORY_CHANGE_UP;

                        // INFO: these CEI variables are parsed by 'PathFormatter.TranslateStringToCeiExpression(...)'
                        string format = PeltaLin.Localization.Strings.ShortCutRptAddActionFormat;
                        retVal = string.Format(format
                            , 3, actionIndex.ToString()
                            , PathFormatter.TranslateStringToCeiExpression(deducedShortCutFolder)
                            , deducedShortCutName
                            , PathFormatter.TranslateStringToCeiExpression(this.TargetPath)
                            , this.TargetArguments
                            );
                    }
                }
            }
            catch (Exception) { }

            return retVal;

        }

        #region IFileBrowserEntry Members

        string IFileBrowserEntry.GetText()
        {
            return this.ShortcutName;
        }

        string IFileBrowserEntry.GetSource()
        {
            return string.Empty;
        }

        /// <summary>
        /// Cuts the derived name off the path, ignoring case. Because that name carries the
        /// appended suffixes, the result is empty unless the path literally ends with them.
        /// </summary>
        string IFileBrowserEntry.GetDestination()
        {
            string retVal = string.Empty;
            string deducedShortcutName = this.ShortcutName;

            if (this.ShortcutPath.EndsWith(deducedShortcutName, StringComparison.InvariantCultureIgnoreCase))
                retVal = this.ShortcutPath.Remove(this.ShortcutPath.Length - deducedShortcutName.Length, deducedShortcutName.Length);
            
            return retVal;
        }

        /// <summary>
        /// A null target counts as empty, and any exception from Path.GetExtension gives an empty
        /// extension.
        /// </summary>
        string IFileBrowserEntry.GetFileTypeExtension()
        {
            try
            {
                return System.IO.Path.GetExtension(this.TargetPath ?? string.Empty);
            }
            catch
            {
                return string.Empty;
            }
        }

        bool IFileBrowserEntry.IsShortcut()
        {
            return true;
        }

        #endregion
    }


}
