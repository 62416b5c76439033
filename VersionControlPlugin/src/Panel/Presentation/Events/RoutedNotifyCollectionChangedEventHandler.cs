/*
 * Declares the handler signature for routed collection-change notifications and their event args.
 */
namespace VCPlugin.Panel.Presentation.Events
{
	public delegate void RoutedNotifyCollectionChangedEventHandler(object sender, RoutedNotifyCollectionChangedEventArgs e);
}
