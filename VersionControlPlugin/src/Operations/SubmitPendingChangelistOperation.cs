/*
 * Submits a pending changelist by id and holds the list of submitted paths returned by the version
 * control. ExecuteAsync stores that list, then ExecuteSync passes it to the callback and
 * ExecuteSyncGeneric returns it.
 */
using System;
using System.Collections.Generic;
using BelraLor;
using Path = BelraLor.Path;

namespace VCPlugin.Operations
{
    public class SubmitPendingChangelistOperation : IAsyncOperationGeneric<List<Path>>
    {
        private int ChangelistId { get; }
        private Action<List<Path>> Delegate { get; }
        private List<Path> SubmittedFiles { get; set; }

        public SubmitPendingChangelistOperation(int changelistId, Action<List<Path>> del)
        {
            ChangelistId = changelistId;
            Delegate = del;
            SubmittedFiles = new List<Path>();
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            // This replaces the list rather than appending to it, so a caller reading before
            // ExecuteAsync runs gets the empty constructor list.
            SubmittedFiles = versionControl.SubmitChangelist(ChangelistId);
        }

        public void ExecuteSync(VersionControlException exception)
        {
            Delegate?.Invoke(SubmittedFiles);
        }

        public List<Path> ExecuteSyncGeneric(VersionControlException exception)
        {
            return SubmittedFiles;
        }
    }
}
