// Stand-in for the CAB builder winceCabs_edu.exe: reads the INF of a CAB project, collects the
// source files it lists and writes <output>/<INF name>.cab with gcab, compressed with -cmpr.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2 || !File.Exists(args[0]))
        {
            Console.WriteLine("Usage: winceCabs_edu <inf file> <output folder> [-cmpr]");
            return 1;
        }
        Dictionary<string, string> folders = new Dictionary<string, string>();
        List<string> files = new List<string>();
        string section = string.Empty;
        foreach (string rawLine in File.ReadAllLines(args[0]))
        {
            string line = rawLine.Trim();
            Match match;
            if (line.StartsWith("["))
            {
                section = line;
            }
            else if (section == "[SourceDisksNames]" && (match = Regex.Match(line, "^(\\d+)=.*,\"([^\"]*)\"$")).Success)
            {
                folders[match.Groups[1].Value] = match.Groups[2].Value;
            }
            else if (section == "[SourceDisksFiles]" && (match = Regex.Match(line, "^\"([^\"]+)\"=(\\d+)$")).Success)
            {
                files.Add(Path.Combine(folders[match.Groups[2].Value], match.Groups[1].Value));
            }
        }
        Console.WriteLine("Reading " + args[0]);
        string cab = Path.Combine(args[1], Path.GetFileNameWithoutExtension(args[0]) + ".cab");
        string arguments = "-c -n" + (Array.IndexOf(args, "-cmpr") > 1 ? " -z" : string.Empty) + " \"" + cab + "\"";
        foreach (string file in files)
        {
            Console.WriteLine("Adding " + file);
            arguments += " \"" + file + "\"";
        }
        ProcessStartInfo startInfo = new ProcessStartInfo("gcab", arguments);
        startInfo.UseShellExecute = false;
        startInfo.RedirectStandardError = true;
        Process gcab = Process.Start(startInfo);
        string errors = gcab.StandardError.ReadToEnd();
        gcab.WaitForExit();
        Console.WriteLine(gcab.ExitCode == 0 ? "Created " + cab : "Failed: " + errors);
        Console.WriteLine("The tool has finished.");
        return gcab.ExitCode;
    }
}
