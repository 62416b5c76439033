/*
 * Provides static helpers: a GUID parse that reports success instead of throwing, a recursive walk
 * that mirrors a Resources folder tree into Content, and a pass-through to the framework resource
 * manager. The walk copies each folder's lone ResourceBank.lsb into a prefixed, uniquely named
 * package folder. The knownPackages list is shared across the whole recursion, so a name taken
 * earlier forces later duplicates to get numeric suffixes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.IO;

namespace DortaLor
{
internal partial class Module1
{
    /// <summary>
    /// Returns false and leaves guid unchanged on empty or malformed input, because guid is
    /// assigned only after the constructor succeeds.
    /// </summary>
    internal static bool TryParseGuid(string str, ref Guid guid)
    {
        bool parsed = false;
        if (!string.IsNullOrEmpty(str))
        {
            try
            {
                Guid parsedGuid = new Guid(str);
                guid = parsedGuid;
                parsed = true;
            }
            catch (FormatException)
            {
            }
        }
        return parsed;
    }

    internal static void RecurseFix(string path, List<string> knownPackages)
    {
        string[] preChopDirs = Directory.GetDirectories(path);
        foreach (var dir in preChopDirs)
        {
            string resDirName = dir;
            string contentDirPath, contentFilePath;
            string[] currFiles = Directory.GetFiles(dir);
            // A folder counts as a package only when its sole file is the bank; a folder with any
            // other files is mirrored and descended into instead.
            if (currFiles.Length == 1 && currFiles[0].EndsWith("ResourceBank.lsb"))
            {
                string pakname = AlnoTix.FileSystem.GetDirectoryName(dir + @"\");
                string basename = pakname;
                if (knownPackages.Contains(pakname))
                {
                    // Suffixes start at 0: if "Foo" and "Foo_0" are both taken, the loop ends with
                    // "Foo_1".
                    int suffix = 0;
                    do
                    {
                        pakname = basename + "_" + suffix;
                        suffix++;

                    } while (knownPackages.Contains(pakname));
                }
                knownPackages.Add(pakname);
                contentDirPath = dir.Replace(@"Public\Main\Resources", @"Public\Main\Content");
                // Only the last occurrence of basename (the package folder itself) is renamed.
                int baseIndex = contentDirPath.LastIndexOf(basename);
                contentDirPath = contentDirPath.Substring(0, baseIndex) + ResourcePackage.FolderPrefix + pakname + contentDirPath.Substring(baseIndex + basename.Length);
                if (!Directory.Exists(contentDirPath))
                    Directory.CreateDirectory(contentDirPath);
                contentFilePath = contentDirPath + @"\" + pakname + ".lsb";
                // A read-only file at the target is left as it is; any other existing file is
                // deleted first, because File.Copy without overwrite throws when the target
                // exists.
                if (!(File.Exists(contentFilePath) && (File.GetAttributes(contentFilePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
                {
                    if (File.Exists(contentFilePath))
                        File.Delete(contentFilePath);
                    File.Copy(currFiles[0], contentFilePath);

                }
            }
            else
            {
                contentDirPath = dir.Replace(@"Public\Main\Resources", @"Public\Main\Content");
                if (!Directory.Exists(contentDirPath))
                    Directory.CreateDirectory(contentDirPath);
                // Only folders are mirrored at this level; loose files in a non-package folder are
                // not copied.
                RecurseFix(dir, knownPackages);
            }
        }
    }

    internal static unsafe ls.ResourceManager* GetResourceManager()
    {
        return LSFrameworkInstances.GetResourceManager();
    }

}
}
