/*
 * Mirrors the backend's workspace, server address and user name for bindings. StartRefreshAsync
 * asks the plugin for the active configuration, and its callback sets all three properties, each
 * of which raises PropertyChanged.
 */
using System.ComponentModel;
using UiLibrary;

namespace VCPlugin.Panel.MVVM.User
{
    /// <summary>
    /// The workspace, server and user that the panel works with, as the backend reports them.
    /// </summary>
    public sealed class VCConfiguration : INotifyPropertyChanged
    {
        private string m_Workspace;
        private string m_ServerAddress;
        private string m_UserName;

        public event PropertyChangedEventHandler PropertyChanged;

        public VersionControl Owner { get; }

        /// <summary>
        /// The setters are private, so only the refresh changes these values, and they notify even
        /// when the new value equals the old one.
        /// </summary>
        public string Workspace { get { return m_Workspace; } private set { m_Workspace = value; NotifyPropertyChanged("Workspace"); } }

        public string ServerAddress { get { return m_ServerAddress; } private set { m_ServerAddress = value; NotifyPropertyChanged("ServerAddress"); } }

        public string UserName { get { return m_UserName; } private set { m_UserName = value; NotifyPropertyChanged("UserName"); } }

        public VCConfiguration(VersionControl owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// A failed read leaves the previous values.
        /// </summary>
        public void StartRefreshAsync()
        {
            MacrosHelper.GetPlugin<VersionControlPlugin>().GetActiveConfigurationAndCallback(config =>
            {
                if (config != null)
                {
                    // A successful read replaces all three values, and a null field in the
                    // configuration becomes a null property here.
                    Workspace = config.Workspace;
                    ServerAddress = config.ServerAddress;
                    UserName = config.UserName;
                }
            });
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
