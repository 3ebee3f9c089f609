// Stand-in for the CS-Script runner (ExternalTools/CsScript/csscript.exe): compiles the C# script
// file it is given with the C# CodeDom provider, runs its Main and passes its output through.
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length == 0 || !File.Exists(args[0]))
        {
            Console.WriteLine("Usage: csscript <script file>");
            return 1;
        }
        CompilerParameters parameters = new CompilerParameters(new string[] { "System.dll" });
        parameters.GenerateExecutable = true;
        parameters.GenerateInMemory = true;
        CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, File.ReadAllText(args[0]));
        if (results.Errors.HasErrors)
        {
            foreach (CompilerError error in results.Errors)
            {
                Console.WriteLine("Error: ({0},{1}) {2}", error.Line, error.Column, error.ErrorText);
            }
            return 1;
        }
        MethodInfo main = results.CompiledAssembly.EntryPoint;
        object result = main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { new string[0] });
        return result is int ? (int)result : 0;
    }
}
