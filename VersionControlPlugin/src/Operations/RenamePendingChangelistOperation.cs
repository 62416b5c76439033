/*
 * Changes the description of a pending changelist and reports whether the version control call
 * succeeded. ExecuteAsync stores the boolean result, which ExecuteSync passes to the callback and
 * ExecuteSyncGeneric returns.
 */
using System;
using BelraLor;

namespace VCPlugin.Operations
{
    public class RenamePendingChangelistOperation : IAsyncOperationGeneric<bool>
    {
        private int ChangelistId { get; }
        private string NewDescription { get; }
        private Action<bool> Delegate { get; }
        private bool Success { get; set; }

        public RenamePendingChangelistOperation(int changelistId, string newDescription, Action<bool> del)
        {
            ChangelistId = changelistId;
            NewDescription = newDescription;
            Delegate = del;
            // Starts false, so a result read before ExecuteAsync has run reads as failure.
            Success = false;
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            Success = versionControl.RenamePendingChangelist(ChangelistId, NewDescription);
        }

        public void ExecuteSync(VersionControlException exception)
        {
            Delegate?.Invoke(Success);
        }

        public bool ExecuteSyncGeneric(VersionControlException exception)
        {
            return Success;
        }
    }
}
