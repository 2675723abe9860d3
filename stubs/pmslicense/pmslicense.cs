// Stand-in for pmslicense, the legacy licence validator (not available here): it converts ids between
// hex text and bytes, and refuses every licence (status 1: no installation id, no valid activation).
using System;
using System.Text;

public static class pmslicense
{
    private const ushort NotLicensed = 1;

    public static bool IsValid(string application, byte[] licenseId, byte[] key, ref ushort status)
    {
        status = NotLicensed;
        return false;
    }

    public static byte[] StringToByteArray(string hex)
    {
        hex = (hex ?? string.Empty).Replace("-", string.Empty);
        byte[] bytes = new byte[hex.Length / 2];
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
        return bytes;
    }

    public static string ByteArrayToString(byte[] bytes)
    {
        var text = new StringBuilder();
        foreach (byte b in bytes ?? new byte[0])
            text.Append(b.ToString("X2"));
        return text.ToString();
    }
}
