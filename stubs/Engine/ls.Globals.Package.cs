using System.IO;
using System.IO.Compression;

// Stand-in for the engine's package writer: the files of the given folders go into one archive
// (a zip archive here; the engine writes its own package format).
namespace ls
{
    public static unsafe partial class Globals
    {
        public static bool Package_Create(string[] folders, string packageFile, bool compress)
        {
            string directory = System.IO.Path.GetDirectoryName(packageFile);
            if (!string.IsNullOrEmpty(directory))
                System.IO.Directory.CreateDirectory(directory);
            if (System.IO.File.Exists(packageFile))
                System.IO.File.Delete(packageFile);
            using (ZipArchive archive = ZipFile.Open(packageFile, ZipArchiveMode.Create))
            {
                foreach (string folder in folders)
                {
                    if (!System.IO.Directory.Exists(folder))
                        continue;
                    string root = System.IO.Path.GetDirectoryName(folder.TrimEnd(System.IO.Path.DirectorySeparatorChar, '\\', '/'));
                    foreach (string file in System.IO.Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        string entry = file.Substring(root.Length).TrimStart(System.IO.Path.DirectorySeparatorChar, '\\', '/').Replace('\\', '/');
                        archive.CreateEntryFromFile(file, entry, compress ? CompressionLevel.Optimal : CompressionLevel.NoCompression);
                    }
                }
            }
            return true;
        }
    }
}
