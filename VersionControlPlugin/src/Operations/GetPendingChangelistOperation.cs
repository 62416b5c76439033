/*
 * Fetches one changelist by id in ExecuteAsync and keeps it. ExecuteSync gives it to the callback
 * and ExecuteSyncGeneric returns it, so ExecuteAsync must come first.
 */
using AlnoTix;
using BelraLor;
using BelraLor.VersionControl;

namespace VCPlugin.Operations
{
    /// <summary>
    /// Fetches one changelist by id. The args carry null when the fetch failed.
    /// </summary>
    public sealed class GetPendingChangelistOperation : IAsyncOperationGeneric<GetChangelistEventArgs>
    {
        private int ChangelistId { get; }
        private GetChangelistDelegate Delegate { get; }
        private Changelist Changelist { get; set; }

        public GetPendingChangelistOperation(int changelistId, GetChangelistDelegate del)
        {
            ChangelistId = changelistId;
            Delegate = del;
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            // An exception from GetChangelist skips this assignment and leaves Changelist null for
            // the later calls, each of which builds its own event args around it.
            Changelist = versionControl.GetChangelist(ChangelistId);
        }

        public void ExecuteSync(VersionControlException exception)
        {
            Delegate?.Invoke(new GetChangelistEventArgs(Changelist));
        }

        public GetChangelistEventArgs ExecuteSyncGeneric(VersionControlException exception)
        {
            return new GetChangelistEventArgs(Changelist);
        }
    }
}
