using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

/// <summary>
/// Paths of the program and checks of the paths a user types.
/// </summary>
internal static class AppPaths
{
    /// <summary>
    /// The file the workspace was started from; the starter runs a shadow copy of it elsewhere.
    /// </summary>
    public static string GetExecutablePath()
    {
        return new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
    }

    public static string GetApplicationFolder()
    {
        return Path.GetDirectoryName(GetExecutablePath());
    }

    public static string GetManualPath()
    {
        return Path.Combine(GetApplicationFolder(), "Manual.rtf");
    }

    /// <summary>
    /// Joins a device folder and a name with one backslash between them.
    /// </summary>
    public static string CombineDevicePath(string folder, string name)
    {
        if (string.IsNullOrEmpty(folder))
        {
            return name;
        }
        return folder.TrimEnd('\\') + "\\" + name;
    }

    public static bool ValidateFileNameOnly(string name)
    {
        return !string.IsNullOrEmpty(name) && name.Trim().Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }

    public static bool ValidateRelativePath(string path)
    {
        return !string.IsNullOrEmpty(path) && path.IndexOfAny(Path.GetInvalidPathChars()) < 0;
    }

    public static bool ValidateNetPath(string path)
    {
        Uri uri;
        return ValidateRelativePath(path) && (!path.StartsWith(@"\\") || Uri.TryCreate(path, UriKind.Absolute, out uri));
    }

    /// <summary>
    /// The domain owner is an e-mail address; an empty one passes when allowEmpty is set.
    /// </summary>
    public static bool IsValidTraceDomainOwner(string address, bool allowEmpty)
    {
        if (string.IsNullOrEmpty(address) || address.Trim().Length == 0)
        {
            return allowEmpty;
        }
        return Regex.IsMatch(address.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }
}
