/*
 * Runs the workspace executable in a separate AppDomain with shadow copying, passing along the
 * command-line arguments. When it returns, the launcher reads a "restart" flag from that domain; a
 * true value unloads it and runs the executable again in a fresh domain.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Policy;
using System.Windows.Forms;

namespace PeltaLinStarter {
	static class Program {
		static bool restart = false;
		static AppDomain mainAppDomain = null;
		static readonly string workspaceAssemblyName = "PeltaLin.Workspace.exe";

		[STAThread]
		static void Main(string[] args) {
			bool restart = true;

			while (restart) {
				restart = false;

				if (mainAppDomain != null) {
					AppDomain.Unload(mainAppDomain);
				}
				mainAppDomain = null;

				AppDomainSetup setup = new AppDomainSetup();
				// Shadow copying loads copies of the assemblies, so the files on disk can be
				// replaced before a restart.
				setup.ShadowCopyFiles = "true";
				setup.ApplicationName = "PeltaLin";

				mainAppDomain = AppDomain.CreateDomain("PeltaLin.Workspace", AppDomain.CurrentDomain.Evidence, setup);
				AppDomain.CurrentDomain.SetData("restart", false);

				try {
					String assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
					assemblyPath = Path.Combine(assemblyPath, workspaceAssemblyName);
					mainAppDomain.ExecuteAssembly(assemblyPath, mainAppDomain.Evidence, args);
				} catch (Exception e) {
					MessageBox.Show("Error Occurred - Unable to load PeltaLin Workspace" + e.Message, "PeltaLin");
				}

				if (mainAppDomain != null) {
					object value = mainAppDomain.GetData("restart");
					if (value != null) {
						// Restart the application in a different appdomain
						try {
							// A non-bool value makes the cast throw, which is handled as no
							// restart.
							restart = (bool)value;
						} catch {
							restart = false;
						}
					} else {
						restart = false;
					}
				}
			}
		}
	}
}
