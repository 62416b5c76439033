using AlnoTix;
using BelraLor;
using BelraLor.VersionControl;

namespace VCPlugin.Operations
{
    /// <summary>
    /// Finds the pending changelist with the given id, or else one with the given description, and
    /// creates it when there is none. Without an id only the description is matched. The args
    /// carry null when the call failed.
    /// </summary>
    public sealed class GetOrCreatePendingChangelistOperation : IAsyncOperationGeneric<GetChangelistEventArgs>
    {
        private int ChangelistId { get; }
        private string Description { get; }
        private GetChangelistDelegate Delegate { get; }
        private Changelist Changelist { get; set; }

        public GetOrCreatePendingChangelistOperation(string changelistDescription, GetChangelistDelegate del)
            : this(Changelist.s_ChangelistIdInvalid, changelistDescription, del)
        {
        }

        public GetOrCreatePendingChangelistOperation(int changelistId, string changelistDescription, GetChangelistDelegate del)
        {
            ChangelistId = changelistId;
            Description = changelistDescription;
            Delegate = del;
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            Changelist = versionControl.GetOrCreateChangelist(ChangelistId, Description);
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
