using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VCPlugin.Panel.Presentation.Events;

namespace VCPlugin.Panel.Presentation.Controls
{
    /// <summary>
    /// Tree whose rows are TreeListViewItems, so the behaviours see item changes and drop targets.
    /// </summary>
    public class TreeListView : TreeView
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }
    }

    /// <summary>
    /// A row of the TreeListView. It raises ItemsChanged when its children change, and offers
    /// DragDropCommand for items dropped on it.
    /// </summary>
    public class TreeListViewItem : TreeViewItem
    {
        public static readonly RoutedEvent ItemsChangedEvent = EventManager.RegisterRoutedEvent(
            "ItemsChanged", RoutingStrategy.Bubble, typeof(RoutedNotifyCollectionChangedEventHandler), typeof(TreeListViewItem));

        public static readonly DependencyProperty DragDropCommandProperty =
            DependencyProperty.Register("DragDropCommand", typeof(ICommand), typeof(TreeListViewItem));

        public ICommand DragDropCommand
        {
            get { return (ICommand)GetValue(DragDropCommandProperty); }
            set { SetValue(DragDropCommandProperty, value); }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            RaiseEvent(new RoutedNotifyCollectionChangedEventArgs(ItemsChangedEvent, e));
            base.OnItemsChanged(e);
        }
    }
}
