/*
 * Stands in for a version control backend by answering from the local disk and an in-memory set of
 * paths, with no server involved. AddFiles and EditFiles record paths that are missing on disk in
 * that set. GetFilesStats reports both existing and recorded paths as in the client, and
 * RevertFiles, RevertUnchangedFiles and DeleteFiles drop paths from the set. Lock, sync, submit,
 * history and changelist calls do no work and return empty lists, false, zero or new changelist
 * objects. The set belongs to each instance, so a clone starts with no recorded paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraLor
{
    public class NullVersionControl : IVersionControl
    {
        /// <summary>
        /// Holds paths that were added while absent from disk, so GetFilesStats keeps reporting
        /// them until a revert or delete removes them.
        /// </summary>
        private HashSet<Path> m_VirtualFiles = new HashSet<Path>();

        public bool Initialize()
        {
            return true;
        }

        public bool IsConnected()
        {
            return true;
        }

        public bool ShowProgress { get { return false; } }

        /// <summary>
        /// Calls onFinished before returning and skips it when it is null, since there is nothing
        /// to wait for.
        /// </summary>
        public void InitializeAsync(Action onFinished)
        {
            if (onFinished != null)
                onFinished();
        }

        public IVersionControl Clone()
        {
            return new NullVersionControl();
        }

        public bool IsInitialized()
        {
            return true;
        }

        public VersionControl.Configuration GetActiveConfiguration()
        {
            return new VersionControl.Configuration();
        }

        /// <summary>
        /// Builds one entry for each path that exists on disk or was recorded by AddFiles and skips
        /// the rest, so the result can be shorter than the input and its positions need not match
        /// the input's.
        /// </summary>
        public List<FileInfo> GetFilesStats(ICollection<Path> files)
        {
            List<FileInfo> fileInfos = new List<FileInfo>();
            foreach (var file in files)
            {
                IO.FileInfo fileInfo = new IO.FileInfo(file.StringPath);
                bool isVirtualFile = false;

                // The set is checked only for files missing on disk, so an existing file is judged
                // by its attributes alone.
                if(fileInfo.Exists == false && m_VirtualFiles.Contains(file))
                {
                    isVirtualFile = true;
                }

                    
                // For example, given a read-only file on disk, a recorded missing path and an
                // unrecorded missing path, two entries come back: the first keeps the default
                // Action and the second gets Edit.
                if (fileInfo.Exists || isVirtualFile)
                {
                    FileInfo curInfo = new FileInfo();
                    curInfo.ClientPath = file;
                    curInfo.IsInClient = true;
                    //A writable file is treated as already checked out.
                    if (isVirtualFile || fileInfo.IsReadOnly == false)
                        curInfo.Action = FileAction.Edit;

                    fileInfos.Add(curInfo);
                }
            }
            return fileInfos;
        }

        /// <summary>
        /// Returns a one-item list holding the destination when IO.File.Move reports success, or an
        /// empty list otherwise. The virtual set is not updated, so a recorded source path stays
        /// recorded.
        /// </summary>
        public List<Path> MoveFile(int changelistId, Path from, Path to, FileType fileType, bool exclusiveOpen)
        {
            if (IO.File.Move(from, to))
            {
                return new List<Path>(new[] { to});
            }

            return new List<Path>();

        }

        /// <summary>
        /// Records only the paths that are missing on disk, and the set absorbs duplicates. Every
        /// input path is returned, whether it was recorded or not.
        /// </summary>
        public List<Path> AddFiles(int changelistId, ICollection<Path> files, FileType fileType, bool exclusiveOpen)
        {
            foreach (var file in files)
            {
                var local = new IO.FileInfo(file.StringPath);
                if(local.Exists == false)
                {
                    m_VirtualFiles.Add(file);
                }
            }
            return files.ToList();
        }

        /// <summary>
        /// Records paths as AddFiles does, but always returns an empty list, so no path is reported
        /// as opened.
        /// </summary>
        public List<Path> EditFiles(int changelistId, ICollection<Path> files, bool exclusiveOpen)
        {
            AddFiles(changelistId, files, FileType.Text, exclusiveOpen);
            return new List<Path>();
        }

        public List<Path> RevertFiles(ICollection<Path> files)
        {
            foreach (var file in files)
            {
                m_VirtualFiles.Remove(file);
            }
            return files.ToList();
        }

        /// <summary>
        /// Returns only the paths that were in the virtual set. Files on disk that were never
        /// recorded are not counted.
        /// </summary>
        public List<Path> RevertUnchangedFiles(ICollection<Path> files)
        {
            List<Path> revertedPath = new List<Path>();
            foreach (var file in files)
            {
                if (m_VirtualFiles.Remove(file))
                {
                    revertedPath.Add(file);
                }
            }
            return revertedPath;
        }

        /// <summary>
        /// Removes nothing from disk. It only forgets recorded paths and returns every input path.
        /// </summary>
        public List<Path> DeleteFiles(int changelistId, ICollection<Path> files)
        {
            foreach (var file in files)
            {
                m_VirtualFiles.Remove(file);
            }
            return files.ToList();
        }

        public List<Path> SyncFiles(ICollection<Path> files)
        {
            return new List<Path>();
        }

        public List<Path> LockFiles(ICollection<Path> files)
        {
            return new List<Path>();
        }

        public List<Path> UnlockFiles(ICollection<Path> files)
        {
            return new List<Path>();
        }

        public List<Path> SubmitFiles(ICollection<Path> files, string comment)
        {
            return new List<Path>();
        }

        public List<Path> GetOpenFiles(string changelist)
        {
            return new List<Path>();
        }

        public Path GetWorkspaceRoot()
        {
            return (Path) "";
        }

        public void Dispose()
        {
        }


        public List<Path> SubmitChangelist(int changelistId)
        {
            return new List<Path>();
        }

        public int RevertChangelist(int changelistId, bool unchangedOnly)
        {
            return 0;
        }

        /// <summary>
        /// Ignores the description and uses the default changelist id, as GetOrCreateChangelist
        /// does.
        /// </summary>
        public VersionControl.Changelist CreateChangelist(string changelistDescription)
        {
            return new VersionControl.Changelist(VersionControl.Changelist.s_ChangelistIdDefault);
        }

        public VersionControl.Changelist GetChangelist(int changelistId)
        {
            return new VersionControl.Changelist(changelistId);
        }

        public VersionControl.Changelist GetOrCreateChangelist(int changelistId, string changelistDescription)
        {
            return new VersionControl.Changelist(VersionControl.Changelist.s_ChangelistIdDefault);
        }

        public List<VersionControl.Changelist> GetChangelists(ICollection<Path> files, VersionControl.ChangelistStatus clStatus)
        {
            return new List<VersionControl.Changelist>();
        }

        public List<VersionControl.Changelist> DescribeChangelists(ICollection<int> changelistIds)
        {
            return new List<VersionControl.Changelist>();
        }

        public void DeletePendingChangelist(int changelistId)
        {
        }

        public bool RenamePendingChangelist(int changelistId, string newDescription)
        {
            return true;
        }

        public List<Path> GetOpenedFiles(Path root, int changelistId)
        {
            return new List<Path>();
        }

        public List<Path> MoveFilesToChangelist(ICollection<Path> files, int changelistId)
        {
            return new List<Path>();
        }

        public bool ExportFileContent(Path file, int changeListId, Path destination, bool checkShelvedFiles)
        {
            return false;
        }

        public bool ExportFileContent(Path file, int changeListId, Path destination)
        {
            return false;
        }

        public List<VersionControl.FileVersionInfo> GetFileHistory(Path file)
        {
            return new List<VersionControl.FileVersionInfo>();
        }

        public bool IsUnderVersionControl(Path file)
        {
            return false;
        }
    }
}
