using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using BelraLor.Win32;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace BelraLor.IO
{
    #region FileInfoBase

    /// <summary>
    /// A base class for <see cref="FileInfo"/> and <see cref="FakeFileInfo"/>.
    /// </summary>
    public abstract class FileInfoBase
    {
        /// <summary>
        /// Set by Refresh; until then FileData triggers a lazy refresh on first read, and later
        /// reads return the cached data without touching the disk again.
        /// </summary>
        private bool m_Initialized;
        private Win32Structs.Win32FindData m_FileData;

        /// <summary>
        /// Gets a flag indicating whether the file evaluated by this instance exists.
        /// </summary>
        public abstract bool Exists { get; }

        /// <summary>
        /// Gets <see cref="Win32Structs.Win32FindData"/> property.
        /// </summary>
        protected Win32Structs.Win32FindData FileData
        {
            get
            {
                if (!m_Initialized)
                {
                    // Lazy load, so constructing an instance does not call FindFirstFileW until
                    // find data is first needed.
                    Refresh();
                }
                return m_FileData;
            }
        }

        /// <summary>
        /// Gets a value representing the creation time of the current file in UTC.
        /// </summary>
        public DateTime CreationTimeUtc
        {
            get
            {
                var time = FileData.ftCreationTime;
                // FILETIME splits a 64-bit count of 100-nanosecond ticks into two 32-bit halves;
                // the mask keeps a negative low half from sign-extending into the high bits. For
                // example, high 1 and low 0 give 4294967296 ticks.
                long fileTime = (((long)time.dwHighDateTime) << 32) + (time.dwLowDateTime & 0xFFFFFFFF);
                return DateTime.FromFileTimeUtc(fileTime);
            }
        }

        /// <summary>
        /// Gets a value representing the creation time of the current file in local time.
        /// </summary>
        public DateTime CreationTime
        {
            get { return CreationTimeUtc.ToLocalTime(); }
        }

        /// <summary>
        /// Gets the full path of the file.
        /// </summary>
        public Path FullPath { get; private set; }

        #region Attributes

        /// <summary>
        /// Gets or sets the win32 file attributes of the current file.
        /// </summary>
        public Win32Structs.Win32FileAttributes FileAttributes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets full name of the file.
        /// </summary>
        public string FullName
        {
            get { return FullPath.StringPath; }
        }

        /// <summary>
        /// Gets a string representing the extension part of the file.
        /// </summary>
        public string Extension
        {
            get { return FullPath.GetExtension(); }
        }

        /// <summary>
        /// Creates <see cref="FileInfoBase"/> class instance.
        /// </summary>
        /// <param name="path">File path.</param>
        protected FileInfoBase(Path path)
        {
            FullPath = path;
            // Attributes are read here and re-read by Refresh; between reads FileAttributes
            // keeps this snapshot plus any changes made through RaiseAttribute or ClearAttribute.
            FileAttributes = Win32Helper.GetFileAttributes(path.ExtendedPath);
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the current file is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return FileAttributes.HasAttribute(Win32Enums.EFileAttributes.FILE_ATTRIBUTE_READONLY); }
            set
            {
                if (value)
                {
                    RaiseAttribute(Win32Enums.EFileAttributes.FILE_ATTRIBUTE_READONLY);
                }
                else
                {
                    ClearAttribute(Win32Enums.EFileAttributes.FILE_ATTRIBUTE_READONLY);
                }
            }
        }

        /// <summary>
        /// Raises the input <paramref name="attribute"/>, e.g. without touching the others.
        /// </summary>
        /// <param name="attribute">attribute.</param>
        /// <returns></returns>
        protected bool RaiseAttribute(Win32Enums.EFileAttributes attribute)
        {
            // OR adds the requested bits and keeps every other bit. If nothing changes, the method
            // returns true without calling the OS.
            var attr = (uint)FileAttributes | (uint)attribute;
            if (attr == (uint)FileAttributes)
            {
                return true;
            }

            // The change is refused when any requested bit lies outside CHANGEABLE_ATTRIBUTES.
            // This check runs only after the no-op case, so asking for a bit that is already set
            // succeeds even if it is not changeable.
            if ((attribute & Win32Enums.EFileAttributes.CHANGEABLE_ATTRIBUTES) != attribute)
            {
                throw new ArgumentException(string.Format("Can not change file attribute {0}", attribute.ToString()));
            }

            if (Win32Helper.SetFileAttributes(FullPath.ExtendedPath, (Win32Structs.Win32FileAttributes)attr))
            {
                // The cached attributes are updated only after the OS call succeeds, so on failure
                // the cache still matches the file.
                FileAttributes = (Win32Structs.Win32FileAttributes)attr;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the input <paramref name="attribute"/>, e.g. without touching the others.
        /// </summary>
        /// <param name="attribute">attribute.</param>
        /// <returns></returns>
        protected bool ClearAttribute(Win32Enums.EFileAttributes attribute)
        {
            // AND with the complement clears only the requested bits. For example, 0x21 with 0x01
            // removed gives 0x20.
            var attr = (uint)FileAttributes & (~(uint)attribute);
            if (attr == (uint)FileAttributes)
            {
                return true;
            }

            // As in RaiseAttribute, clearing a bit that is already clear returns true before this
            // check runs.
            if ((attribute & Win32Enums.EFileAttributes.CHANGEABLE_ATTRIBUTES) != attribute)
            {
                throw new ArgumentException(string.Format("Can not change file attribute {0}", attribute.ToString()));
            }

            if (Win32Helper.SetFileAttributes(FullPath.ExtendedPath, (Win32Structs.Win32FileAttributes)attr))
            {
                FileAttributes = (Win32Structs.Win32FileAttributes)attr;
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Refreshes state of the current instance to get latest modifications of the underlying file.
        /// </summary>
        public virtual void Refresh()
        {
            // The returned attributes replace the cached FileAttributes.
            FileAttributes = Win32Helper.GetFileAttributes(FullPath.ExtendedPath);

            // Trailing separators are removed from the path passed to FindFirstFileW.
            string path = FullPath.ExtendedPath.TrimEnd(System.IO.Path.DirectorySeparatorChar,
                System.IO.Path.AltDirectorySeparatorChar);

            var handle = Win32Wrapper.s_InvalidHandle;
            try
            {
                // m_FileData is filled by the out parameter even if no file is found, and
                // m_Initialized is set either way, so a missing file is not retried until Refresh
                // is called again.
                handle = Win32Wrapper.FindFirstFileW(path, out m_FileData);
            }
            finally
            {
                // The find handle is closed only when one was actually opened, including when the
                // call throws.
                if (handle != Win32Wrapper.s_InvalidHandle)
                {
                    Win32Wrapper.FindClose(handle);
                }
            }

            m_Initialized = true;
        }
    }

    #endregion
}
