namespace BelraLor.Helpers
{
    public static class PathHelper
    {
        /// <summary>
        /// The path without trailing separators; a bare root keeps its separator.
        /// </summary>
        public static string GetPathWithoutBackslash(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            string trimmed = path.TrimEnd('\\', '/');
            if (trimmed.Length == 0 || trimmed.EndsWith(":"))
                return trimmed + path[path.Length - 1];
            return trimmed;
        }

        /// <summary>
        /// The full path of a path given relative to a folder; a rooted path is kept.
        /// </summary>
        public static string FindAbsolutePath(string basePath, string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
                return Path.GetFullPath(basePath);
            if (System.IO.Path.IsPathRooted(relativePath.Replace('\\', System.IO.Path.DirectorySeparatorChar)))
                return Path.GetFullPath(relativePath);
            return Path.GetFullPath(Path.Combine(basePath, relativePath));
        }
    }
}
