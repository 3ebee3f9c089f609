namespace PeltaLin
{
    using System;

    public static class Constants
    {
        public const string STR_SHORTCUT_LINK_EXTENSION = "lnk";
        public const string STR_CABINET_FILE_RENAME = "";
        public const string STR_DIRECTORY_CHANGE_UP = "..";
        public const string STR_REG_CAB_SETTINGS_SEPARATOR = "0x";
        public const string STR_CSPS_QUOTE = "\"";
        public const string STR_BINARY_VALUE_DATA_FORMAT_FOR_SCRIPT = "{0:x2}";
    }

    public static class ResourceDialogStrings
    {
        public const string NewProject = "New Project";
    }

    /// <summary>
    /// Formats device paths for the package configuration text.
    /// </summary>
    public static class PathFormatter
    {
        // Longest folders first, so "\Windows\StartUp" is not taken for "\Windows".
        static readonly string[,] ceiFolders = new string[,] {
            { @"\Windows\Start Menu\Programs", "{PROGRAMSDIR}" },
            { @"\Windows\StartUp", "{STARTUPDIR}" },
            { @"\Program Files", "{PROGRAMFILESDIR}" },
            { @"\My Documents", "{MYDOCUMENTSDIR}" },
            { @"\Windows", "{WINDOWSDIR}" }
        };

        /// <summary>
        /// A '|' separates the fields of a configuration line, so one inside a value is escaped.
        /// </summary>
        public static string EscapeTokenSplitChars(string value)
        {
            return value == null ? string.Empty : value.Replace("|", "%7C");
        }

        /// <summary>
        /// Turns a known device folder at the start of the path into its token, for example
        /// "\Program Files\App" gives "{PROGRAMFILESDIR}\App".
        /// </summary>
        public static string TranslateStringToCeiExpression(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            for (int i = 0; i < ceiFolders.GetLength(0); i++)
            {
                string folder = ceiFolders[i, 0];
                if (path.StartsWith(folder, StringComparison.InvariantCultureIgnoreCase)
                    && (path.Length == folder.Length || path[folder.Length] == '\\'))
                {
                    return ceiFolders[i, 1] + path.Substring(folder.Length);
                }
            }
            return path;
        }
    }
}

namespace PeltaLin.Localization
{
    public static class Strings
    {
        public const string ShortcutDefName = "Shortcut.";
        // action id and index, folder, shortcut name, target, arguments
        public const string ShortCutRptAddActionFormat = "{0}{1}|{2}|{3}|{4}|{5}";
        // action id and index, action kind, root key, subkey, value type, value name, data
        public const string RegistryRptAddRegValueActionFormat = "{0}{1}|{2}|{3}|{4}|{5}|{6}|{7}";
        // root, subkey, value name, flags, data: one AddReg line of the CAB setup script
        public const string RegistryRptAddRegValueASetupScriptTextFormat = "\"{0}\",\"{1}\",\"{2}\",{3},{4}";
        public const string RegistryEntryToStringFormat = "({0}) {1}";
        public const string RegistryDataTypes_StringSign = "REG_SZ";
        public const string RegistryDataTypes_DWordSign = "REG_DWORD";
        public const string RegistryDataTypes_BinSign = "REG_BINARY";
        public const string RegistryDataTypes_MultiStrSign = "REG_MULTI_SZ";
        public const string RegSetupText_ClassRoot = "HKCR";
        public const string RegSetupText_CurrentUser = "HKCU";
        public const string RegSetupText_LocalMachine = "HKLM";
    }
}
