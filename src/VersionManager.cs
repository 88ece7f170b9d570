/*
 * One lazily made shared instance holds a string-to-string table, Newversionlist, which other code
 * fills and reads.
 */
using System.Collections.Generic;

public class VersionManager
{
    static VersionManager instance;

    public Dictionary<string, string> Newversionlist = new Dictionary<string, string>();

    public static VersionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new VersionManager();
            }
            return instance;
        }
    }
}
