/*
 * Hosts connection items and wraps each one in a ConnectionPresenter container. Callers can walk
 * the generated containers to reach the ConnectionView inside each. Lookups go through the
 * ItemContainerGenerator, so they see only the containers that exist at the moment of the call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BelraLor;

namespace GraphLibrary.MVVM.Views.Connections
{
    public partial class ConnectionsControl : ItemsControl
    {
        static ConnectionsControl()
        {
            // Makes the default style lookup use this type as its key instead of the key inherited
            // from ItemsControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionsControl), new FrameworkPropertyMetadata(typeof(ConnectionsControl)));
        } 
        public ConnectionsControl()
        {
            InitializeComponent();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ConnectionPresenter();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ConnectionPresenter;
        }

        private IEnumerable<ConnectionPresenter> GetConnectionPresenters()
        {
            var index = 0;
            ConnectionPresenter presenter;
            // Stops at the first index that returns no container. The cast holds because the two
            // overrides above only ever produce ConnectionPresenter containers.
            while ((presenter = (ConnectionPresenter)ItemContainerGenerator.ContainerFromIndex(index++)) != null)
            {
                yield return presenter;
            }
        }

        public IEnumerable<ConnectionView> GetConnectionViews()
        {
            // The result is deferred, so the presenters are read again each time it is enumerated.
            return GetConnectionPresenters().Select(item => item.GetChildOfType<ConnectionView>());
        }

    }
}
