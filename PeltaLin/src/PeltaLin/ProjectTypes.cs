namespace PeltaLin
{
    /// <summary>
    /// An entry shown by the file browser: a file copied to the device or a shortcut.
    /// </summary>
    public interface IFileBrowserEntry
    {
        string GetText();
        string GetSource();
        string GetDestination();
        string GetFileTypeExtension();
        bool IsShortcut();
    }

    public enum RegistryValueType
    {
        REG_NONE = 0,
        REG_SZ = 1,
        REG_BINARY = 3,
        REG_DWORD = 4,
        REG_MULTI_SZ = 7
    }

    public enum RegistryRootKeys : long
    {
        HKCR = 0x80000000,
        HKCU = 0x80000001,
        HKLM = 0x80000002
    }

    /// <summary>
    /// Position and size of a control on the device screen.
    /// </summary>
    public class ControlLocation
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
