/*
 * Lets the rest of the program do file work through Path objects. Each wrapper turns its Path into
 * a plain string with Plain and passes it to the System.IO.File call of the same name, so results
 * and exceptions come back unchanged. The CEFIO alias is needed because inside this namespace the
 * name File means this class, so the managed calls can only be reached through the alias. Exists
 * is the exception: it goes through Win32Helper and reports only files. Move turns IO and access
 * failures into false, while every other member lets exceptions reach the caller.
 */
using System.IO;
using System.Text;
using CEFIO = System.IO;

namespace BelraLor.IO
{
    /// <summary>
    /// File calls that take a <see cref="Path"/>; paths of any length are accepted.
    /// </summary>
    public static class File
    {
        /// <summary>
        /// Every wrapper except Exists uses this. It reads path.ExtendedPath, so a null path throws
        /// NullReferenceException here instead of reaching System.IO.
        /// </summary>
        private static string Plain(Path path)
        {
            return Path.RemoveExtendedPrefix(path.ExtendedPath);
        }

        public static bool Exists(Path path)
        {
            if (path == null || path.IsEmpty)
                return false;
            // Win32Helper answers a missing or unreadable path with the invalid attribute word, so
            // IsValid below is false for it.
            var attributes = Win32.Win32Helper.GetFileAttributes(path.ExtendedPath);
            // An existing folder has FILE_ATTRIBUTE_DIRECTORY set and reports false, so only an
            // existing file gives true.
            return attributes.IsValid && !attributes.HasAttribute(Win32.Win32Enums.EFileAttributes.FILE_ATTRIBUTE_DIRECTORY);
        }

        public static FileStream Open(Path path, FileMode mode)
        {
            return CEFIO.File.Open(Plain(path), mode);
        }

        public static FileStream Open(Path path, FileMode mode, FileAccess access)
        {
            return CEFIO.File.Open(Plain(path), mode, access);
        }

        public static FileStream Open(Path path, FileMode mode, FileAccess access, FileShare share)
        {
            return CEFIO.File.Open(Plain(path), mode, access, share);
        }

        public static StreamWriter CreateText(Path path)
        {
            return CEFIO.File.CreateText(Plain(path));
        }

        public static string ReadAllText(Path path)
        {
            return CEFIO.File.ReadAllText(Plain(path));
        }

        public static byte[] ReadAllBytes(Path path)
        {
            return CEFIO.File.ReadAllBytes(Plain(path));
        }

        public static void WriteAllText(Path path, string contents)
        {
            CEFIO.File.WriteAllText(Plain(path), contents);
        }

        public static void WriteAllText(Path path, string contents, Encoding encoding)
        {
            CEFIO.File.WriteAllText(Plain(path), contents, encoding);
        }

        public static void WriteAllBytes(Path path, byte[] bytes)
        {
            CEFIO.File.WriteAllBytes(Plain(path), bytes);
        }

        public static void AppendAllText(Path path, string contents)
        {
            CEFIO.File.AppendAllText(Plain(path), contents);
        }

        /// <summary>
        /// Deletes the file; a missing file is not an error.
        /// </summary>
        public static void Delete(Path path)
        {
            CEFIO.File.Delete(Plain(path));
        }

        /// <summary>
        /// Moves or renames a file. False when the source is missing, the target exists or the
        /// move fails.
        /// </summary>
        public static bool Move(Path from, Path to)
        {
            try
            {
                CEFIO.File.Move(Plain(from), Plain(to));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static FileAttributes GetAttributes(Path path)
        {
            return CEFIO.File.GetAttributes(Plain(path));
        }

        public static void SetAttributes(Path path, FileAttributes attributes)
        {
            CEFIO.File.SetAttributes(Plain(path), attributes);
        }
    }
}
