/*
 * Turns a loader result's raw bytes into a UTF-8 string, and gives null when the info or its data
 * is missing.
 */
using System.Text;

public static class Encryptor
{
    public static string LoaderDecode(LoaderInfo info)
    {
        if (info == null || info.ResData == null)
        {
            return null;
        }
        return Encoding.UTF8.GetString(info.ResData);
    }
}
