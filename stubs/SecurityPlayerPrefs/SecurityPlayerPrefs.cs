// Stand-in for the SecurityPlayerPrefs helper: makes a save key from a name as its hex SHA-256 hash.
using System;
using System.Security.Cryptography;
using System.Text;

public static class SecurityPlayerPrefs
{
    public static string MakeHash(string original)
    {
        return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(original)));
    }
}
