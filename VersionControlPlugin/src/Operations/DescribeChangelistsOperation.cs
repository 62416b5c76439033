/*
 * Fetches the descriptions of several changelists in ExecuteAsync. ExecuteSync hands the gathered
 * list to the callback and ExecuteSyncGeneric returns it, each in new event args around the same
 * list.
 */
using System.Collections.Generic;
using AlnoTix;
using BelraLor;
using BelraLor.VersionControl;

namespace VCPlugin.Operations
{
    /// <summary>
    /// Describes the changelists with the given ids; a failed call reports an empty list.
    /// </summary>
    public sealed class DescribeChangelistsOperation : IAsyncOperationGeneric<GetChangelistsEventArgs>
    {
        private ICollection<int> ChangelistIds { get; }
        private GetChangelistsDelegate Delegate { get; }
        private List<Changelist> ChangeLists { get; }

        public DescribeChangelistsOperation(ICollection<int> changelistIds, GetChangelistsDelegate del)
        {
            ChangelistIds = changelistIds;
            Delegate = del;
            // The list exists from construction, so a failing ExecuteAsync still leaves an empty,
            // non-null list for the later calls.
            ChangeLists = new List<Changelist>();
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            // Results are appended rather than assigned, so a second ExecuteAsync on the same
            // instance would list each changelist twice.
            ChangeLists.AddRange(versionControl.DescribeChangelists(ChangelistIds));
        }

        public void ExecuteSync(VersionControlException exception)
        {
            Delegate?.Invoke(new GetChangelistsEventArgs(ChangeLists));
        }

        public GetChangelistsEventArgs ExecuteSyncGeneric(VersionControlException exception)
        {
            return new GetChangelistsEventArgs(ChangeLists);
        }
    }
}
