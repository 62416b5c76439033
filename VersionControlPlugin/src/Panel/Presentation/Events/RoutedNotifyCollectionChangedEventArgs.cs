/*
 * Carries a collection change notification through the routed event system. Each constructor
 * copies the action, the new and old item lists and their starting indexes from a
 * NotifyCollectionChangedEventArgs into read-only properties. The three constructors differ only
 * in what they pass to the RoutedEventArgs base: nothing, the routed event, or the routed event
 * and its source.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;


namespace VCPlugin.Panel.Presentation.Events
{
    /// <summary>
    /// It extends the functionallity of <see cref="RoutedEventArgs"/> and adds <see cref="NotifyCollectionChangedEventArgs"/> to it.
    /// </summary>
    public class RoutedNotifyCollectionChangedEventArgs: RoutedEventArgs
    {
        /// <summary>
        /// The routed event is left unset here, so it has to be set through the RoutedEvent
        /// property before these arguments are raised.
        /// </summary>
        public RoutedNotifyCollectionChangedEventArgs(NotifyCollectionChangedEventArgs originalEventArgs)
        {
            // A null originalEventArgs fails here with a NullReferenceException. The item lists
            // are assigned by reference, so these properties expose the same IList objects that
            // the original arguments returned.
            Action           = originalEventArgs.Action;
            NewItems         = originalEventArgs.NewItems;
            NewStartingIndex = originalEventArgs.NewStartingIndex;
            OldItems         = originalEventArgs.OldItems;
            OldStartingIndex = originalEventArgs.OldStartingIndex;
        }

        public RoutedNotifyCollectionChangedEventArgs(RoutedEvent routedEvent, NotifyCollectionChangedEventArgs originalEventArgs)
            : base(routedEvent)
        {
            Action           = originalEventArgs.Action;
            NewItems         = originalEventArgs.NewItems;
            NewStartingIndex = originalEventArgs.NewStartingIndex;
            OldItems         = originalEventArgs.OldItems;
            OldStartingIndex = originalEventArgs.OldStartingIndex;
        }

        public RoutedNotifyCollectionChangedEventArgs(RoutedEvent routedEvent, object source,
                                                      NotifyCollectionChangedEventArgs originalEventArgs)
            : base(routedEvent, source)
        {
            Action           = originalEventArgs.Action;
            NewItems         = originalEventArgs.NewItems;
            NewStartingIndex = originalEventArgs.NewStartingIndex;
            OldItems         = originalEventArgs.OldItems;
            OldStartingIndex = originalEventArgs.OldStartingIndex;
        }

        public NotifyCollectionChangedAction Action { get; }
        public IList                         NewItems { get; }
        /// <summary>
        /// Indexes keep the original's values, including -1 when the source reported no position.
        /// </summary>
        public int                           NewStartingIndex { get; }
        public IList                         OldItems { get; }
        public int                           OldStartingIndex { get; }
    }
}
