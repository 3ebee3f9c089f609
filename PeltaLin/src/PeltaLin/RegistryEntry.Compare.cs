namespace PeltaLin
{
    using System;

    public partial class RegistryEntry
    {
        /// <summary>
        /// Two entries are the same value when root key, subkey and value name match, ignoring case.
        /// </summary>
        public static bool IsEqual(RegistryEntry first, RegistryEntry second)
        {
            return first.RootKey == second.RootKey
                && string.Equals(first.RegSubKey, second.RegSubKey, StringComparison.OrdinalIgnoreCase)
                && string.Equals(first.RegValueName, second.RegValueName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
