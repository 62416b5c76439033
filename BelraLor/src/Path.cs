using System;
using CEFIO = System.IO;

namespace BelraLor
{
    /// <summary>
    /// A file or folder path kept as text. Two paths are equal when they name the same location,
    /// whatever the case of the letters and the kind of separator.
    /// </summary>
    [Serializable]
    public class Path : IEquatable<Path>
    {
        /// <summary>
        /// Prefix that lifts the length limit of Windows file calls.
        /// </summary>
        private const string s_ExtendedPrefix = @"\\?\";

        public static Path Empty
        {
            get { return new Path(string.Empty); }
        }

        private readonly string m_Path;

        public Path(string path)
        {
            m_Path = path;
        }

        /// <summary>
        /// The path as it was given.
        /// </summary>
        public string StringPath
        {
            get { return m_Path; }
        }

        /// <summary>
        /// The full path in the form that file calls take, long paths included.
        /// </summary>
        public string ExtendedPath
        {
            get { return GetExtendedPath(m_Path); }
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(m_Path); }
        }

        public string GetExtension()
        {
            return GetExtension(m_Path);
        }

        public string GetFileName()
        {
            return GetFileName(m_Path);
        }

        public string GetFileNameWithoutExtension()
        {
            return GetFileNameWithoutExtension(m_Path);
        }

        public string GetDirectoryName()
        {
            return GetDirectoryName(m_Path);
        }

        #region Static helpers

        public static string Combine(params string[] paths)
        {
            return CEFIO.Path.Combine(paths);
        }

        public static string GetFileName(string path)
        {
            return CEFIO.Path.GetFileName(Native(path));
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            return CEFIO.Path.GetFileNameWithoutExtension(Native(path));
        }

        public static string GetExtension(string path)
        {
            return CEFIO.Path.GetExtension(Native(path));
        }

        public static string GetDirectoryName(string path)
        {
            return CEFIO.Path.GetDirectoryName(Native(path));
        }

        public static string GetFullPath(string path)
        {
            return CEFIO.Path.GetFullPath(Native(path));
        }

        /// <summary>
        /// True when the text is not empty and holds no character that paths may not contain.
        /// </summary>
        public static bool CheckIsPathValid(string path)
        {
            return !string.IsNullOrWhiteSpace(path) && path.IndexOfAny(CEFIO.Path.GetInvalidPathChars()) < 0;
        }

        /// <summary>
        /// Full path for file calls. On Windows it carries the long-path prefix; elsewhere it is
        /// the full path itself.
        /// </summary>
        public static string GetExtendedPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            if (path.StartsWith(s_ExtendedPrefix))
                return path;
            string fullPath = CEFIO.Path.GetFullPath(Native(path));
            if (CEFIO.Path.DirectorySeparatorChar != '\\')
                return fullPath;
            if (fullPath.StartsWith(@"\\"))
                return s_ExtendedPrefix + @"UNC\" + fullPath.Substring(2);
            return s_ExtendedPrefix + fullPath;
        }

        /// <summary>
        /// Drops the long-path prefix, for calls that take plain paths.
        /// </summary>
        public static string RemoveExtendedPrefix(string path)
        {
            if (path != null && path.StartsWith(s_ExtendedPrefix))
            {
                path = path.Substring(s_ExtendedPrefix.Length);
                if (path.StartsWith(@"UNC\"))
                    path = @"\\" + path.Substring(4);
            }
            return path;
        }

        /// <summary>
        /// Separators of this system, so that "a\b" names the same file everywhere.
        /// </summary>
        private static string Native(string path)
        {
            if (path == null || CEFIO.Path.DirectorySeparatorChar == '\\')
                return path;
            return path.Replace('\\', CEFIO.Path.DirectorySeparatorChar);
        }

        #endregion

        #region Comparison

        /// <summary>
        /// Key that equal paths share: separators unified, trailing separators dropped, lower case.
        /// </summary>
        private string Key
        {
            get
            {
                if (m_Path == null)
                    return string.Empty;
                string key = m_Path.Replace('/', '\\');
                if (key.Length > 1)
                    key = key.TrimEnd('\\');
                return key.ToLowerInvariant();
            }
        }

        public bool Equals(Path other)
        {
            if (ReferenceEquals(other, null))
                return false;
            return string.Equals(Key, other.Key, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Path);
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        public static bool operator ==(Path a, Path b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(Path a, Path b)
        {
            return !(a == b);
        }

        #endregion

        public static implicit operator Path(string path)
        {
            return new Path(path);
        }

        public static implicit operator string(Path path)
        {
            return ReferenceEquals(path, null) ? null : path.m_Path;
        }

        public override string ToString()
        {
            return m_Path;
        }
    }
}

namespace BelraLor
{
    public static class PathExtension
    {
        /// <summary>
        /// True for a null path and for a path with no text.
        /// </summary>
        public static bool IsNullOrEmpty(this Path path)
        {
            return ReferenceEquals(path, null) || path.IsEmpty;
        }
    }
}
