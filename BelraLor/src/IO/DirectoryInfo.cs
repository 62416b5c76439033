/*
 * Describes one folder by its Path. Exists, Parent and the file listings call Directory afresh
 * each time, so nothing is cached and results reflect the disk at the moment of the call. Listing
 * files wraps each found path in a FileInfo.
 */
using System.Linq;
using IOSO = System.IO.SearchOption;

namespace BelraLor.IO
{
    /// <summary>
    /// State of one folder on disk.
    /// </summary>
    public class DirectoryInfo : FileInfoBase
    {
        public DirectoryInfo(Path path) : base(path)
        {
        }

        public DirectoryInfo(string path) : this(new Path(path))
        {
        }

        public override bool Exists
        {
            get { return Directory.Exists(FullPath); }
        }

        public string Name
        {
            get { return FullPath.GetFileName(); }
        }

        public DirectoryInfo Parent
        {
            get { return Directory.GetParent(FullPath); }
        }

        public FileInfo[] GetFiles()
        {
            // The shorter overloads default to every file ("*") of this folder only, without
            // subfolders.
            return GetFiles("*", IOSO.TopDirectoryOnly);
        }

        public FileInfo[] GetFiles(string searchPattern)
        {
            return GetFiles(searchPattern, IOSO.TopDirectoryOnly);
        }

        public FileInfo[] GetFiles(string searchPattern, IOSO searchOption)
        {
            // ToArray finishes the enumeration here, so the whole listing is read before
            // returning.
            return Directory.EnumerateFiles(FullPath, searchPattern, searchOption).Select(file => new FileInfo(file)).ToArray();
        }

        public void Create()
        {
            Directory.CreateDirectory(FullPath);
        }

        public override string ToString()
        {
            return FullName;
        }
    }
}
