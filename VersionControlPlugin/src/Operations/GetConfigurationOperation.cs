/*
 * Reads the active configuration in ExecuteAsync. ExecuteSync passes it to the Action callback and
 * ExecuteSyncGeneric returns it, and both give the same object.
 */
using System;
using BelraLor;
using BelraLor.VersionControl;

namespace VCPlugin.Operations
{
    /// <summary>
    /// Reads the backend's active configuration (workspace, server, user). A failed read reports
    /// null.
    /// </summary>
    public sealed class GetConfigurationOperation : IAsyncOperationGeneric<Configuration>
    {
        private Action<Configuration> Delegate { get; }
        private Configuration Configuration { get; set; }

        public GetConfigurationOperation(Action<Configuration> del)
        {
            Delegate = del;
        }

        public void ExecuteAsync(IVersionControl versionControl)
        {
            // Stays null when GetActiveConfiguration throws, because the property is assigned only
            // after the call returns.
            Configuration = versionControl.GetActiveConfiguration();
        }

        public void ExecuteSync(VersionControlException exception)
        {
            Delegate?.Invoke(Configuration);
        }

        public Configuration ExecuteSyncGeneric(VersionControlException exception)
        {
            return Configuration;
        }
    }
}
