/*
 * Fetches pending changelists for a set of files, then hands them back. ExecuteAsync fills a
 * shared list from the version control, and ExecuteSync or ExecuteSyncGeneric wrap that same list
 * in event args, so they return results only after ExecuteAsync has run.
 */
using System;
using System.Collections.Generic;
using BelraLor;
using BelraLor.VersionControl;
using AlnoTix;

namespace VCPlugin.Operations
{
    public sealed class GetPendingChangelistsOperation : IAsyncOperationGeneric<GetChangelistsEventArgs>
    {
        private GetChangelistsDelegate Delegate { get; }

        private ICollection<Path> Files { get; }

        private List<Changelist> ChangeLists { get; }

        public GetPendingChangelistsOperation( ICollection<Path> files, GetChangelistsDelegate del )
        {
            Files = files;
            Delegate = del;
            ChangeLists = new List<Changelist>();
        }


        public void ExecuteAsync( IVersionControl versionControl )
        {
            // The list is appended to, not replaced, so each further call adds its results after
            // earlier ones.
            ChangeLists.AddRange( versionControl.GetChangelists( Files, ChangelistStatus.Pending ) );
        }

        public void ExecuteSync( VersionControlException exception )
        {
            // With no delegate given, nothing is invoked.
            Delegate?.Invoke( new GetChangelistsEventArgs( ChangeLists ) );
        }

        public GetChangelistsEventArgs ExecuteSyncGeneric( VersionControlException exception )
        {
            return new GetChangelistsEventArgs( ChangeLists );
        }
    }
}
