/*
 * Reports whether a path names an existing file, along with its name, folder, size and last write
 * time, all read from the attribute and find data that the base type supplies. It also opens the
 * file or copies it by its full path. A path that names a folder does not count as an existing
 * file.
 */
using System;
using System.IO;

namespace BelraLor.IO
{
    /// <summary>
    /// State of one file on disk.
    /// </summary>
    public class FileInfo : FileInfoBase
    {
        public FileInfo(Path path) : base(path)
        {
        }

        public FileInfo(string path) : this(new Path(path))
        {
        }

        public override bool Exists
        {
            get { return FileAttributes.IsValid && !FileAttributes.HasAttribute(Win32.Win32Enums.EFileAttributes.FILE_ATTRIBUTE_DIRECTORY); }
        }

        public string Name
        {
            get { return FullPath.GetFileName(); }
        }

        public string DirectoryName
        {
            get { return FullPath.GetDirectoryName(); }
        }

        public DirectoryInfo Directory
        {
            get { return new DirectoryInfo(DirectoryName); }
        }

        /// <summary>
        /// Size in bytes, as found by the last refresh.
        /// </summary>
        public long Length
        {
            // The size comes in two 32-bit halves, joined as high shifted left by 32 OR low; e.g.
            // high 1 and low 5 give 4294967301 bytes.
            get { return ((long)FileData.nFileSizeHigh << 32) | FileData.nFileSizeLow; }
        }

        public DateTime LastWriteTimeUtc
        {
            get
            {
                var time = FileData.ftLastWriteTime;
                // The mask keeps the low part as unsigned 32 bits, so a low part with its top bit
                // set cannot subtract from the high part.
                return DateTime.FromFileTimeUtc((((long)time.dwHighDateTime) << 32) + (time.dwLowDateTime & 0xFFFFFFFF));
            }
        }

        public DateTime LastWriteTime
        {
            get { return LastWriteTimeUtc.ToLocalTime(); }
        }

        public FileStream Open(FileMode mode, FileAccess access)
        {
            return File.Open(FullPath, mode, access);
        }

        /// <summary>
        /// Copies the file to destination, replacing an existing file when overwrite is set.
        /// </summary>
        public FileInfo CopyTo(Path destination, bool overwrite)
        {
            System.IO.File.Copy(FullPath.ToString(), destination.ToString(), overwrite);
            // The returned object describes the copy, not this file.
            return new FileInfo(destination);
        }
    }
}
