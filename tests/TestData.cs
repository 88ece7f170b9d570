using System.IO;

static class TestData
{
    // Copies the server stand-in's data folder (stubs/Server/data) into a test's own folder.
    public static void CopyServerData(string data)
    {
        string source = Path.Combine(UnityEngine.Resources.Root, "..", "stubs", "Server", "data");
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(data, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }
}
