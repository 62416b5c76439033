/*
 * Defines operations whose version-control work runs in ExecuteAsync and whose result ExecuteSync
 * or ExecuteSyncGeneric then delivers.
 */
using BelraLor;

namespace VCPlugin
{
    public interface IAsyncOperation
    {
        void ExecuteAsync(IVersionControl versionControl);
        void ExecuteSync(VersionControlException exception);
    }
}

namespace VCPlugin.Operations
{
    public interface IAsyncOperationGeneric<T> : IAsyncOperation
    {
        T ExecuteSyncGeneric(VersionControlException exception);
    }
}
