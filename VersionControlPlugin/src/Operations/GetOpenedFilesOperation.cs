/*
 * Collects the paths of opened files under Root in ExecuteAsync. ExecuteSync wraps that list in
 * new event args for the callback, and ExecuteSyncGeneric wraps it for its return value.
 * ExecuteAsync has to run first; before it runs, or after it fails, the list is empty.
 */
using System.Collections.Generic;
using AlnoTix;
using BelraLor;
using BelraLor.VersionControl;

using Path = BelraLor.Path;

namespace VCPlugin.Operations
{
    /// <summary>
    /// Lists the files opened under a root folder, in one changelist or, without an id, in all of
    /// them. A failed call reports an empty list.
    /// </summary>
    public sealed class GetOpenedFilesOperation : IAsyncOperationGeneric<GetChangelistsFilesEventArgs>
    {
        private Path Root { get; }
        private int ChangelistId { get; }
        private GetChangelistsFilesDelegate Delegate { get; }
        private List<Path> OpenedFiles { get; }

        /// <summary>
        /// Chains to the full constructor with Changelist.s_ChangelistIdInvalid, which is the id
        /// the backend then receives in GetOpenedFiles.
        /// </summary>
        public GetOpenedFilesOperation(Path root, GetChangelistsFilesDelegate del)
            : this(root, Changelist.s_ChangelistIdInvalid, del)
        {
        }

        public GetOpenedFilesOperation(Path root, int changelistId, GetChangelistsFilesDelegate del)
        {
            Root = root;
            ChangelistId = changelistId;
            Delegate = del;
            OpenedFiles = new List<Path>();
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            // Appends to the list built in the constructor, so a second run on one instance would
            // repeat every path.
            OpenedFiles.AddRange(versionControl.GetOpenedFiles(Root, ChangelistId));
        }

        public void ExecuteSync(VersionControlException exception)
        {
            Delegate?.Invoke(new GetChangelistsFilesEventArgs(OpenedFiles));
        }

        public GetChangelistsFilesEventArgs ExecuteSyncGeneric(VersionControlException exception)
        {
            return new GetChangelistsFilesEventArgs(OpenedFiles);
        }
    }
}
