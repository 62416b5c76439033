/*
 * Asks the backend to create a changelist in ExecuteAsync and keeps what comes back. ExecuteSync
 * then gives it to the callback, if there is one, and ExecuteSyncGeneric returns it, so
 * ExecuteAsync has to run before either of them.
 */
using AlnoTix;
using BelraLor;
using BelraLor.VersionControl;

namespace VCPlugin.Operations
{
    /// <summary>
    /// Creates a new pending changelist. The args carry null when the creation failed.
    /// </summary>
    public sealed class CreatePendingChangelistOperation : IAsyncOperationGeneric<GetChangelistEventArgs>
    {
        private string Description { get; }
        private GetChangelistDelegate Delegate { get; }
        private Changelist Changelist { get; set; }

        public CreatePendingChangelistOperation(string changelistDescription, GetChangelistDelegate del)
        {
            Description = changelistDescription;
            Delegate = del;
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            // If CreateChangelist throws, this assignment never happens and Changelist keeps its
            // default null, which the later calls then report.
            Changelist = versionControl.CreateChangelist(Description);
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
