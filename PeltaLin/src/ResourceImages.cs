using System.Drawing;

internal static class ResourceImages
{
    /// <summary>
    /// The logo of the tool strip: a blank placeholder.
    /// </summary>
    public static Image GetLogo()
    {
        return new Bitmap(180, 32);
    }
}
