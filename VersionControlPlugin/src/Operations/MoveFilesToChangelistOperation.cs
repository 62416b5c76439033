/*
 * Moves files into the changelist with the given id and reports the paths the version control
 * returns as moved. ExecuteAsync appends those paths to MovedFiles; ExecuteSync builds a
 * GetChangelistsFilesEventArgs from that list for the callback, and ExecuteSyncGeneric returns a
 * newly built one.
 */
using AlnoTix;
using System.Collections.Generic;
using BelraLor;

using Path = BelraLor.Path;

namespace VCPlugin.Operations
{
    public sealed class MoveFilesToChangelistOperation : IAsyncOperationGeneric<GetChangelistsFilesEventArgs>
    {
        private ICollection<Path> Files { get; }
        private int ChangelistId { get; }
        private GetChangelistsFilesDelegate Delegate { get; }
        private List<Path> MovedFiles { get; }

        public MoveFilesToChangelistOperation(ICollection<Path> files, int changelistId, GetChangelistsFilesDelegate del)
        {
            Files = files;
            ChangelistId = changelistId;
            Delegate = del;
            MovedFiles = new List<Path>();
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            MovedFiles.AddRange(versionControl.MoveFilesToChangelist(Files, ChangelistId));
        }

        public void ExecuteSync(VersionControlException exception)
        {
            // Each call constructs a new event args object from MovedFiles, and the callback is
            // skipped when null.
            Delegate?.Invoke(new GetChangelistsFilesEventArgs(MovedFiles));
        }

        public GetChangelistsFilesEventArgs ExecuteSyncGeneric(VersionControlException exception)
        {
            return new GetChangelistsFilesEventArgs(MovedFiles);
        }
    }
}
