/*
 * Deletes each listed changelist on the backend in ExecuteAsync and then, in ExecuteSync, runs a
 * parameterless callback. There is no result to pass on, so ExecuteSyncGeneric always returns
 * null.
 */
using System;
using System.Collections.Generic;
using BelraLor;

namespace VCPlugin.Operations
{
    /// <summary>
    /// Deletes pending changelists one by one; the first failure stops the rest. The callback runs
    /// either way.
    /// </summary>
    public sealed class DeletePendingChangelistsCommand : IAsyncOperationGeneric<object>
    {
        private ICollection<int> ChangelistIds { get; }
        private Action Delegate { get; }

        public DeletePendingChangelistsCommand(ICollection<int> changelistIds, Action del)
        {
            ChangelistIds = changelistIds;
            Delegate = del;
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            // Ids are deleted in the collection's enumeration order, so that order decides which
            // ids are left after a failure. An empty collection makes no backend calls.
            foreach (int changelistId in ChangelistIds)
            {
                versionControl.DeletePendingChangelist(changelistId);
            }
        }

        public void ExecuteSync(VersionControlException exception)
        {
            Delegate?.Invoke();
        }

        public object ExecuteSyncGeneric(VersionControlException exception)
        {
            return null;
        }
    }
}
