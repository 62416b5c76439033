/*
 * Provides attribute, folder and full-path calls that take strings which may carry the extended
 * long-path prefix. Each call strips the prefix with Path.RemoveExtendedPrefix and then uses
 * managed System.IO, except RemoveDirectory, which passes the string on unchanged. For the
 * exception types caught, failures come back as the invalid attribute word or false instead of
 * exceptions.
 */
using System;
using System.IO;

namespace BelraLor.Win32
{
    /// <summary>
    /// Attribute and folder calls on top of managed IO; paths may carry the long-path prefix.
    /// </summary>
    public static class Win32Helper
    {
        /// <summary>
        /// Longest path the extended form allows.
        /// </summary>
        public static readonly int s_LongPathMax = 32767;

        /// <summary>
        /// The attributes of a file or folder; an invalid word when it does not exist.
        /// </summary>
        public static Win32Structs.Win32FileAttributes GetFileAttributes(string path)
        {
            try
            {
                string plainPath = Path.RemoveExtendedPrefix(path);
                // Checking existence first turns a missing path into Invalid without relying on an
                // exception. Both files and folders pass this check.
                if (!System.IO.File.Exists(plainPath) && !System.IO.Directory.Exists(plainPath))
                    return Win32Structs.Win32FileAttributes.Invalid;
                return new Win32Structs.Win32FileAttributes((uint)System.IO.File.GetAttributes(plainPath));
            }
            catch (IOException)
            {
                return Win32Structs.Win32FileAttributes.Invalid;
            }
            catch (UnauthorizedAccessException)
            {
                return Win32Structs.Win32FileAttributes.Invalid;
            }
            catch (ArgumentException)
            {
                return Win32Structs.Win32FileAttributes.Invalid;
            }
        }

        public static bool SetFileAttributes(string path, Win32Structs.Win32FileAttributes attributes)
        {
            try
            {
                // The struct's word is cast straight to FileAttributes, which relies on both types
                // using the Windows bit values.
                System.IO.File.SetAttributes(Path.RemoveExtendedPrefix(path), (FileAttributes)(uint)attributes);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static bool CreateDirectory(string path)
        {
            try
            {
                // Creates any missing parent folders, and also succeeds when the folder already
                // exists.
                System.IO.Directory.CreateDirectory(Path.RemoveExtendedPrefix(path));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static bool RemoveDirectory(string path)
        {
            return Win32Wrapper.RemoveDirectoryW(path);
        }

        public static string GetFullPathName(string path)
        {
            // A relative path resolves against the process's current directory, and the result
            // carries no extended prefix.
            return System.IO.Path.GetFullPath(Path.RemoveExtendedPrefix(path));
        }
    }
}
