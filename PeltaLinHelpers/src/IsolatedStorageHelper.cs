/*
 * Opens isolated storage scoped by machine and assembly, shared across users.
 */
using System.IO.IsolatedStorage;

namespace PeltaLin.Helpers
{
	public class IsolatedStorageHelper
	{
		/// <summary>
		/// Each call returns a new disposable store that the caller should dispose.
		/// </summary>
		public static IsolatedStorageFile GetStorage()
		{
			return IsolatedStorageFile.GetMachineStoreForAssembly();
		}
	}
}
