/*
 * Serves Win32-style file calls with managed System.IO while keeping the Win32 return conventions:
 * an invalid handle, 0 or false on failure. A search runs completely inside FindFirstFileW. Every
 * match becomes a Win32FindData, the first is returned at once, and the rest wait in s_Searches
 * under a new handle. FindNextFileW takes entries from that queue and FindClose drops it, so each
 * handle must be closed or its queue stays in the table. s_Searches and s_NextHandle are only
 * touched under a lock on s_Searches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace BelraLor.Win32
{
    /// <summary>
    /// The file calls that BelraLor.IO is written against. Searches, deletes and the current folder
    /// are served by managed IO, so they work on every system; a search handle is a key into the
    /// table of pending search results.
    /// </summary>
    public static class Win32Wrapper
    {
        /// <summary>
        /// Failure result of FindFirstFileW; real handles count up from 1.
        /// </summary>
        public static readonly IntPtr s_InvalidHandle = new IntPtr(-1);

        private static readonly Dictionary<IntPtr, Queue<Win32Structs.Win32FindData>> s_Searches = new Dictionary<IntPtr, Queue<Win32Structs.Win32FindData>>();
        /// <summary>
        /// Only incremented under the lock, so handles are not handed out twice.
        /// </summary>
        private static long s_NextHandle = 1;

        /// <summary>
        /// Starts a search for the entries of a folder that match the last part of the path
        /// ("*" and "?" wildcards). A folder-wide "*" also lists "." and "..".
        /// </summary>
        public static IntPtr FindFirstFileW(string lpFileName, out Win32Structs.Win32FindData lpFindFileData)
        {
            lpFindFileData = new Win32Structs.Win32FindData();
            var results = new Queue<Win32Structs.Win32FindData>();
            try
            {
                string path = Path.RemoveExtendedPrefix(lpFileName);
                string directory = System.IO.Path.GetDirectoryName(path);
                string pattern = System.IO.Path.GetFileName(path);
                if (string.IsNullOrEmpty(directory))
                    directory = ".";

                // Without wildcards the path is looked up directly, which gives at most one entry,
                // named exactly as the caller wrote it.
                if (pattern.IndexOfAny(new[] { '*', '?' }) < 0)
                {
                    if (System.IO.File.Exists(path) || System.IO.Directory.Exists(path))
                        results.Enqueue(ToFindData(path, pattern));
                }
                else if (System.IO.Directory.Exists(directory))
                {
                    // Only these two patterns add "." and ".."; both carry the listed folder's own
                    // attributes and times.
                    if (pattern == "*" || pattern == "*.*")
                    {
                        results.Enqueue(ToFindData(directory, "."));
                        results.Enqueue(ToFindData(directory, ".."));
                    }
                    // Sorted ordinal and case-insensitive, so the order does not depend on how the
                    // file system lists entries.
                    foreach (string entry in System.IO.Directory.GetFileSystemEntries(directory, pattern).OrderBy(e => e, StringComparer.OrdinalIgnoreCase))
                    {
                        results.Enqueue(ToFindData(entry, System.IO.Path.GetFileName(entry)));
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (ArgumentException)
            {
            }

            // Failures are swallowed above. A bad path, an unreadable folder or a time
            // ToFileTimeUtc cannot convert (its ArgumentOutOfRangeException is an
            // ArgumentException) leaves whatever was queued before the failure, often nothing, and
            // so the invalid handle.
            if (results.Count == 0)
                return s_InvalidHandle;

            // The handle is registered even when this leaves the queue empty, so FindNextFileW
            // then returns 0 and FindClose is still needed.
            lpFindFileData = results.Dequeue();
            lock (s_Searches)
            {
                IntPtr handle = new IntPtr(s_NextHandle++);
                s_Searches[handle] = results;
                return handle;
            }
        }

        /// <summary>
        /// Gives the next entry of a search; 0 when there is none left.
        /// </summary>
        public static int FindNextFileW(IntPtr hFindFile, out Win32Structs.Win32FindData lpFindFileData)
        {
            lock (s_Searches)
            {
                Queue<Win32Structs.Win32FindData> results;
                // Unknown or already closed handles behave like an exhausted search.
                if (s_Searches.TryGetValue(hFindFile, out results) && results.Count > 0)
                {
                    lpFindFileData = results.Dequeue();
                    return 1;
                }
            }
            lpFindFileData = new Win32Structs.Win32FindData();
            return 0;
        }

        public static bool FindClose(IntPtr hFindFile)
        {
            lock (s_Searches)
            {
                return s_Searches.Remove(hFindFile);
            }
        }

        public static bool DeleteFileW(string lpFileName)
        {
            try
            {
                string path = Path.RemoveExtendedPrefix(lpFileName);
                // Only files count; a folder or a missing path gives false without throwing.
                if (!System.IO.File.Exists(path))
                    return false;
                System.IO.File.Delete(path);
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

        /// <summary>
        /// Removes an empty folder.
        /// </summary>
        public static bool RemoveDirectoryW(string lpPathName)
        {
            try
            {
                // Non-recursive, so a folder that still has entries throws IOException and gives
                // false; the DirectoryNotFoundException for a missing folder is an IOException
                // too.
                System.IO.Directory.Delete(Path.RemoveExtendedPrefix(lpPathName), false);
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

        /// <summary>
        /// Writes the current folder into lpBuffer and returns its length; when the buffer is
        /// too small, nothing is written and the needed size is returned.
        /// </summary>
        public static uint GetCurrentDirectoryW(uint nBufferLength, StringBuilder lpBuffer)
        {
            string current = System.IO.Directory.GetCurrentDirectory();
            // The needed size counts the terminating zero and the success value does not. For a
            // 7-character path, a buffer length of 7 returns 8 and writes nothing, while a length
            // of 8 writes the path and returns 7.
            if (current.Length + 1 > nBufferLength)
                return (uint)current.Length + 1;
            lpBuffer.Length = 0;
            lpBuffer.Append(current);
            return (uint)current.Length;
        }

        [DllImport("user32.dll", EntryPoint = "MessageBoxW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int MessageBox(HandleRef hWnd, string text, string caption, int type);

        private static Win32Structs.Win32FindData ToFindData(string path, string name)
        {
            var data = new Win32Structs.Win32FindData();
            data.cFileName = name;
            // Folders get DirectoryInfo and keep both size fields at 0; everything else is read as
            // FileInfo.
            var info = System.IO.Directory.Exists(path) ? (FileSystemInfo)new DirectoryInfo(path) : new System.IO.FileInfo(path);
            data.dwFileAttributes = (Win32Enums.EFileAttributes)(uint)info.Attributes;
            data.ftCreationTime = ToFileTime(info.CreationTimeUtc);
            data.ftLastAccessTime = ToFileTime(info.LastAccessTimeUtc);
            data.ftLastWriteTime = ToFileTime(info.LastWriteTimeUtc);
            var file = info as System.IO.FileInfo;
            if (file != null)
            {
                long length = file.Length;
                // 5,000,000,000 bytes gives nFileSizeHigh 1 and nFileSizeLow 705,032,704.
                data.nFileSizeHigh = (uint)(length >> 32);
                data.nFileSizeLow = (uint)(length & 0xFFFFFFFF);
            }
            return data;
        }

        private static FILETIME ToFileTime(DateTime timeUtc)
        {
            long fileTime = timeUtc.ToFileTimeUtc();
            // ToFileTimeUtc gives 100-nanosecond intervals since 1601 UTC. The int casts keep each
            // 32-bit half's bits even when that half reads as negative.
            return new FILETIME { dwHighDateTime = (int)(fileTime >> 32), dwLowDateTime = (int)(fileTime & 0xFFFFFFFF) };
        }
    }
}
