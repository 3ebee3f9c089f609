using System.Globalization;

/// <summary>
/// Texts of the program stored under numeric ids. The id is given back as its text.
/// </summary>
internal static class StringTable
{
    public static string Get(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
