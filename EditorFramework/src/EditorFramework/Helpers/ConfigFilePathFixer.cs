/*
 * Moves config-looking files from the top level of one folder into another, creating the target
 * folder if needed. The regex is tested against the full path. It matches config, controls or meta
 * (case-insensitive) followed later by ".xml", or any ".config". Files whose name already exists
 * in the target stay where they are. A failure on one file is swallowed, so the remaining files
 * are still processed.
 */
using System.IO;
using System.Text.RegularExpressions;
using BelraLor;

namespace EditorFramework.Helpers
{
  public sealed class ConfigFilePathFixer
  {
    internal static Regex ConfigFileRegex => new Regex(@"((((?i)(config|controls|meta))(.*)(\.xml))|(\.config))");

    public static void MoveConfigFiles(BelraLor.Path oldConfigFolder, BelraLor.Path newConfigFolder)
    {
      if (!BelraLor.IO.Directory.Exists(newConfigFolder))
      {
        BelraLor.IO.Directory.CreateDirectory(newConfigFolder);
      }

      foreach (string path in BelraLor.IO.Directory.EnumerateFiles(oldConfigFolder, "*", SearchOption.TopDirectoryOnly))
      {
        if (ConfigFileRegex.IsMatch(path))
        {
          try
          {
            BelraLor.Path newPath = (BelraLor.Path)BelraLor.Path.Combine(newConfigFolder, BelraLor.Path.GetFileName(path));
            if (!BelraLor.IO.File.Exists(newPath))
              BelraLor.IO.File.Move((BelraLor.Path)path, newPath);
          }
          catch
          {
          }
        }
      }

    }
  }
}
