/*
 * Turns bytes into their SHA-1 digest written as 40 upper-case hex characters.
 */
using System.Security.Cryptography;
using System.Text;

internal static class Hasher
{
    /// <summary>
    /// SHA-1 of the data as upper-case hex.
    /// </summary>
    public static string ComputeHashString(byte[] data)
    {
        StringBuilder hash = new StringBuilder();
        using (SHA1 sha = SHA1.Create())
        {
            foreach (byte b in sha.ComputeHash(data))
            {
                // "X2" writes each byte as exactly two digits, zero-padded.
                hash.Append(b.ToString("X2"));
            }
        }
        return hash.ToString();
    }
}
