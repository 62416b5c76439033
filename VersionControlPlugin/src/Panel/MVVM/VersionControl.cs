/*
 * Top-level view model that owns the user configuration and the pending changelist container,
 * creating both with itself as parent. Its reload command starts an asynchronous refresh on each
 * of them, one after the other.
 */
using System.Windows.Input;
using BelraLor;
using BelraLor.Commands;
using RoutedEventArgs = System.Windows.RoutedEventArgs;


namespace VCPlugin.Panel.MVVM
{
    public sealed class VersionControl
    {
        #region Members

        /// <summary>
        /// User related changelist and file list.
        /// </summary>
        public VCPlugin.Panel.MVVM.User.VCConfiguration UserConfiguration { get; private set; }

        /// <summary>
        /// Pending changelist and file list.
        /// </summary>
        public VCPlugin.Panel.MVVM.Pending.VCChangelistContainer PendingItemContainer { get; private set; }

        #endregion

        /// <summary>
        /// Reload stuff.
        /// </summary>
        public ICommand ReloadCommand
        {
            get
            {
                return new DelegateCommand(
                    obj =>
                    {
                        // Both refreshes are only started here, so the command returns before
                        // either finishes.
                        UserConfiguration.StartRefreshAsync();
                        PendingItemContainer.StartRefreshItemsAsync();
                    }
                );
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public VersionControl()
        {
            // Init members.
            UserConfiguration = new VCPlugin.Panel.MVVM.User.VCConfiguration(this);
            // Both children receive this instance, so they exist for the object's whole lifetime.
            PendingItemContainer = new VCPlugin.Panel.MVVM.Pending.VCChangelistContainer(this);
        }
    }
}
