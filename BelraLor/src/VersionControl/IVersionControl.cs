/*
 * Declares what a version-control backend offers: start-up and connection checks, per-file state
 * and operations, changelist management, and lookup of file content and history. Changelists cross
 * the interface either as int ids or as Changelist objects. Most file operations take a collection
 * of Path values and return a List<Path>. Because the interface is IDisposable, every instance,
 * including one returned by Clone, must be disposed by its owner.
 */
using System;
using System.Collections.Generic;

namespace BelraLor
{
    /// <summary>
    /// A version-control backend: file state, file operations and changelists.
    /// </summary>
    public interface IVersionControl : IDisposable
    {
        bool ShowProgress { get; }

        bool Initialize();
        /// <summary>
        /// Returns nothing, so completion is signalled only by the onFinished callback.
        /// IsInitialized is the member left for reading the state afterwards.
        /// </summary>
        void InitializeAsync(Action onFinished);
        bool IsInitialized();
        bool IsConnected();
        IVersionControl Clone();
        VersionControl.Configuration GetActiveConfiguration();

        List<FileInfo> GetFilesStats(ICollection<Path> files);
        List<Path> MoveFile(int changelistId, Path from, Path to, FileType fileType, bool exclusiveOpen);
        List<Path> AddFiles(int changelistId, ICollection<Path> files, FileType fileType, bool exclusiveOpen);
        List<Path> EditFiles(int changelistId, ICollection<Path> files, bool exclusiveOpen);
        List<Path> RevertFiles(ICollection<Path> files);
        List<Path> RevertUnchangedFiles(ICollection<Path> files);
        List<Path> DeleteFiles(int changelistId, ICollection<Path> files);
        List<Path> SyncFiles(ICollection<Path> files);
        List<Path> LockFiles(ICollection<Path> files);
        List<Path> UnlockFiles(ICollection<Path> files);
        Path GetWorkspaceRoot();

        List<Path> SubmitChangelist(int changelistId);
        int RevertChangelist(int changelistId, bool unchangedOnly);
        VersionControl.Changelist CreateChangelist(string changelistDescription);
        VersionControl.Changelist GetChangelist(int changelistId);
        VersionControl.Changelist GetOrCreateChangelist(int changelistId, string changelistDescription);
        List<VersionControl.Changelist> GetChangelists(ICollection<Path> files, VersionControl.ChangelistStatus clStatus);
        List<VersionControl.Changelist> DescribeChangelists(ICollection<int> changelistIds);
        void DeletePendingChangelist(int changelistId);
        bool RenamePendingChangelist(int changelistId, string newDescription);
        List<Path> GetOpenedFiles(Path root, int changelistId);
        List<Path> MoveFilesToChangelist(ICollection<Path> files, int changelistId);

        bool ExportFileContent(Path file, int changeListId, Path destination, bool checkShelvedFiles);
        /// <summary>
        /// This is the overload above without the checkShelvedFiles argument, and the
        /// implementation decides which value it implies.
        /// </summary>
        bool ExportFileContent(Path file, int changeListId, Path destination);
        List<VersionControl.FileVersionInfo> GetFileHistory(Path file);
        bool IsUnderVersionControl(Path file);
    }
}
