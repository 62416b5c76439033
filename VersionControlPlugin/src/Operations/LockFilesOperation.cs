/*
 * Locks or unlocks a set of files through the version control interface and collects the paths it
 * returns as changed. ExecuteAsync must run first; ExecuteSync passes the collected list to the
 * callback and ExecuteSyncGeneric returns it, so either one called earlier yields the empty list
 * from the constructor.
 */
using System;
using System.Collections.Generic;
using BelraLor;
using Path = BelraLor.Path;
namespace VCPlugin.Operations
{
    public class LockFilesOperation : IAsyncOperationGeneric<List<Path>>
    {
        private ICollection<Path> Files { get; }
        private bool LockFiles { get; }
        private Action<List<Path>> Delegate { get; }
        private List<Path> ChangedFiles { get; }

        public LockFilesOperation(ICollection<Path> files, bool lockFiles, Action<List<Path>> del)
        {
            Files = files;
            LockFiles = lockFiles;
            Delegate = del;
            ChangedFiles = new List<Path>();
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            // True calls LockFiles and false calls UnlockFiles; either result is appended, so a
            // second run adds its paths after the first.
            if (LockFiles)
                ChangedFiles.AddRange(versionControl.LockFiles(Files));
            else
                ChangedFiles.AddRange(versionControl.UnlockFiles(Files));
        }

        public void ExecuteSync(VersionControlException exception)
        {
            // A null callback is skipped.
            Delegate?.Invoke(ChangedFiles);
        }

        public List<Path> ExecuteSyncGeneric(VersionControlException exception)
        {
            return ChangedFiles;
        }
    }
}
