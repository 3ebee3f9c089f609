/*
 * Keeps the recent-projects list in a text file in isolated storage. GetAll parses that file, and
 * Add rewrites it in full after moving the given project to the front. Add reads the list through
 * GetAll, so any line that GetAll skips is lost at the next Add.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using PeltaLin.Core;
using PeltaLin.Helpers;

/// <summary>
/// Recently opened projects, newest first, kept in isolated storage as "name?path" lines.
/// </summary>
internal static class RecentFiles
{
    const string FileName = "RecentProjects.txt";
    const int MaxCount = 10;

    public static List<string[]> GetAll()
    {
        List<string[]> entries = new List<string[]>();
        try
        {
            using (IsolatedStorageFile storage = IsolatedStorageHelper.GetStorage())
            {
                if (storage.FileExists(FileName))
                {
                    using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream(FileName, FileMode.Open, storage)))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // A name or path containing '?' splits into more than two parts, so
                            // its line is skipped here and dropped at the next Add.
                            string[] entry = line.Split('?');
                            if (entry.Length == 2)
                            {
                                entries.Add(entry);
                            }
                        }
                    }
                }
            }
        }
        catch (IsolatedStorageException)
        {
        }
        // A storage error keeps whatever lines were read before it, which may be none.
        return entries;
    }

    public static void Add(IProject project)
    {
        if (string.IsNullOrEmpty(project.DestinationPath))
        {
            return;
        }
        List<string[]> entries = GetAll();
        // Removing any entry with the same path, ignoring case, keeps each path listed once, and
        // the name is refreshed from the project.
        entries.RemoveAll(delegate(string[] entry) { return string.Compare(entry[1], project.DestinationPath, StringComparison.OrdinalIgnoreCase) == 0; });
        entries.Insert(0, new string[] { project.Name, project.DestinationPath });
        // Example: with 10 entries stored and a new path, Count becomes 11, so one entry from
        // index 10, the oldest, is removed.
        if (entries.Count > MaxCount)
        {
            entries.RemoveRange(MaxCount, entries.Count - MaxCount);
        }
        // FileMode.Create truncates the file, so the written list fully replaces the old one.
        using (IsolatedStorageFile storage = IsolatedStorageHelper.GetStorage())
        using (StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(FileName, FileMode.Create, storage)))
        {
            foreach (string[] entry in entries)
            {
                writer.WriteLine(entry[0] + "?" + entry[1]);
            }
        }
    }
}
