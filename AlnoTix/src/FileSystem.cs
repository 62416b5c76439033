/*
 * Static path helpers: a recursive check for whether a directory tree holds any files, and two
 * splitters that return either the last folder name above a file or that file's parent path.
 */
using System;
using System.IO;

namespace AlnoTix
{
    public class FileSystem
    {
        public static bool DirectoryIsEmpty(string path)
        {
            int fileCount = System.IO.Directory.GetFiles(path).Length;

            if (fileCount > 0)
            {
                return false;
            }

            string[] dirs = System.IO.Directory.GetDirectories(path);

            // Subfolders are searched depth-first, and empty subfolders do not count, so a tree
            // that holds only folders is reported as empty.
            foreach (string s in dirs)
            {
                if (!DirectoryIsEmpty(s))
                {
                    return false;
                }
            }

            return true;
        }

        public static string GetDirectoryName(string path)
        {
            string directoryPath = null;
            directoryPath = Path.GetDirectoryName(path);

            // For "C:\games\data\map.xml" the parent is "C:\games\data", so the text after the
            // last separator, "data", is returned.
            int directoryNameIndex = directoryPath.LastIndexOf(Path.DirectorySeparatorChar);
            string directory = directoryPath.Substring(directoryNameIndex + 1, directoryPath.Length - directoryNameIndex - 1);
            return directory;
        }

        public static string GetPath(string fileName)
        {
            string filePath = null;
            filePath = Path.GetFullPath(fileName);

            int directoryNameIndex = filePath.LastIndexOf(Path.DirectorySeparatorChar);
            string path;
            // A separator at index 0 leaves nothing before it, so the result is an empty string.
            if (directoryNameIndex > 0)
            {
                path = filePath.Substring(0, directoryNameIndex);
            }
            else
            {
                path = "";
            }
            return path;
        }
    }
}
