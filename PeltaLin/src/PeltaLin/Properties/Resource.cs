namespace PeltaLin.Properties
{
    internal static class Resource
    {
        /// <summary>
        /// The application manager .ini of one CAB: {0} component name, {1} CAB file name.
        /// </summary>
        public const string MetaFileTextTemplate =
            "[CEAppManager]\r\nVersion      = 1.0\r\nComponent    = {0}\r\n\r\n[{0}]\r\nDescription  = {0}\r\nCabFiles     = {1}\r\n";

        /// <summary>
        /// The script that makes the desktop installer: {0} project name, {1} icon, {2} banner,
        /// {3} package, {4} installer to write, {5} licence flag, {6} setup program, {7} package
        /// name, {8} setup file name, {9} setup name without extension.
        /// </summary>
        public const string InstructionsTemplate = @"using System;
using System.IO;

class Instructions
{{
    static void Main()
    {{
        string installer = @""{4}"";
        Directory.CreateDirectory(Path.GetDirectoryName(installer));
        using (BinaryWriter writer = new BinaryWriter(File.Create(installer)))
        {{
            if (File.Exists(@""{6}""))
            {{
                writer.Write(File.ReadAllBytes(@""{6}""));
            }}
            writer.Write(""{0}"");
            writer.Write(""{5}"");
            foreach (string part in new string[] {{ @""{1}"", @""{2}"", @""{3}"" }})
            {{
                byte[] data = File.Exists(part) ? File.ReadAllBytes(part) : new byte[0];
                writer.Write(Path.GetFileName(part));
                writer.Write(data.Length);
                writer.Write(data);
            }}
        }}
        Console.WriteLine(""Desktop installer of {0} written to "" + installer + "" with package {7}"");
    }}
}}
";
    }
}
