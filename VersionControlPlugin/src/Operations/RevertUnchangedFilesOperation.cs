/*
 * Asks the version control to revert unchanged files among the given ones and collects the
 * reverted paths. ExecuteAsync appends them to RevertedFiles; ExecuteSync passes that list to the
 * callback, skipped when null, and ExecuteSyncGeneric returns it.
 */
using System;
using System.Collections.Generic;
using BelraLor;
using Path = BelraLor.Path;
namespace VCPlugin.Operations
{
    public class RevertUnchangedFilesOperation : IAsyncOperationGeneric<List<Path>>
    {
        private ICollection<Path> FilesToRevert { get; }
        private Action<List<Path>> Delegate { get; }
        private List<Path> RevertedFiles { get; }

        public RevertUnchangedFilesOperation(ICollection<Path> filesToRevert, Action<List<Path>> del)
        {
            FilesToRevert = filesToRevert;
            Delegate = del;
            RevertedFiles = new List<Path>();
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            // AddRange keeps the list created in the constructor, so a reference taken earlier
            // sees the new paths.
            RevertedFiles.AddRange(versionControl.RevertUnchangedFiles(FilesToRevert));
        }

        public void ExecuteSync(VersionControlException exception)
        {
            Delegate?.Invoke(RevertedFiles);
        }

        public List<Path> ExecuteSyncGeneric(VersionControlException exception)
        {
            return RevertedFiles;
        }
    }
}
