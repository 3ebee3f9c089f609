using System.Resources;

/// <summary>
/// Texts of the dialogs, read by name from Localization.resx.
/// </summary>
internal static class Localization
{
    public static readonly ResourceManager RESOURCEMANAGER = new ResourceManager(typeof(Localization));
}
