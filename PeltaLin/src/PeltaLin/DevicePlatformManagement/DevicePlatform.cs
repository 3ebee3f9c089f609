namespace PeltaLin.DevicePlatformManagement
{
    /// <summary>
    /// The values are powers of two, with All as zero; Action.TargetPlatform holds one of them.
    /// </summary>
    public enum DevicePlatform : ulong
    {
        All = 0,
        PocketPC = 1,
        Smartphone = 2,
        WindowsCE = 4
    }
}
