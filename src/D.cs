/*
 * Logs warnings and errors through Unity's Debug, formatting with string.Format only when
 * arguments are given, so a bare message containing braces is logged as it stands.
 */
using UnityEngine;

public static class D
{
    public static int Level = 2;
    public static string Filter = string.Empty;

    public static void warn(string format, params object[] args)
    {
        Debug.LogWarning(args.Length == 0 ? format : string.Format(format, args));
    }

    public static void error(string format, params object[] args)
    {
        Debug.LogError(args.Length == 0 ? format : string.Format(format, args));
    }
}
