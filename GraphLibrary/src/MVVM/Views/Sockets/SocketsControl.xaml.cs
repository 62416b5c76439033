/*
 * Lists sockets and gives each item a SocketPresenter as its container. The control gets its
 * default style from its own type key.
 */
using System.Windows;
using System.Windows.Controls;
using BelraLor;

namespace GraphLibrary.MVVM.Views.Sockets
{
    public partial class SocketsControl : ItemsControl
    {
        static SocketsControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SocketsControl), new FrameworkPropertyMetadata(typeof(SocketsControl)));
        }
        
        public SocketsControl()
        {
            InitializeComponent();
        }
        
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SocketPresenter();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // An item that is already a SocketPresenter is shown directly rather than wrapped in a
            // second presenter.
            return item is SocketPresenter;
        }

    }
}
