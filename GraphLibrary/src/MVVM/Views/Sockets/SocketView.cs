/*
 * Control for one socket that computes the center of its PART_Slot element in graph view
 * coordinates and publishes it as SlotCenterInView. It recomputes that point whenever its
 * SocketPresenter raises BoundsInViewChanged. Every change to the point is pushed to each
 * connection of the socket view model through OnSocketMoved, and the enclosing GraphView is asked
 * to PerformSpecialLayout. Connections added later get the current point at once. A right mouse
 * button release raises the bubbling SocketContextMenu routed event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GraphLibrary.MVVM.ViewModels.Connections;
using GraphLibrary.MVVM.ViewModels.Sockets;
using BelraLor;

namespace GraphLibrary.MVVM.Views.Sockets
{
    public class SocketView : Control
    {
        public static readonly DependencyProperty HighlightedBackgroundProperty = DependencyProperty.Register(nameof(HighlightedBackground), typeof(Brush), typeof(SocketView), new PropertyMetadata(Brushes.Transparent));
        /// <summary>
        /// The metadata has no default value, so the point starts as Point's default (0,0) until
        /// the first slot update.
        /// </summary>
        public static readonly DependencyProperty SlotCenterInViewProperty = DependencyProperty.Register(nameof(SlotCenterInView), typeof(Point), typeof(SocketView), new PropertyMetadata(SlotCenterInViewPropertyChanged));
        
        /// <summary>
        ///     This event will be raised whenever the right mouse button is released over the socket.
        /// </summary>
        public static readonly RoutedEvent SocketContextMenuEvent = EventManager.RegisterRoutedEvent("SocketContextMenu", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SocketView));
        
        /// <summary>
        ///     This event will be raised whenever the right mouse button is released over the socket.
        /// </summary>
        public event RoutedEventHandler SocketContextMenu
        {
            add { AddHandler(SocketContextMenuEvent, value); }
            remove { RemoveHandler(SocketContextMenuEvent, value); }
        }

        /// <summary>
        /// Set from the template; non-null only when the template contains PART_Slot.
        /// </summary>
        private FrameworkElement slot;

        /// <summary>
        /// Caches the GraphView ancestor for the GraphView property below; a failed search leaves
        /// it null and is retried later.
        /// </summary>
        private GraphView graphView;

        static SocketView()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SocketView), new FrameworkPropertyMetadata(typeof(SocketView)));
        }

        public SocketView()
        {
            // Sockets do not take keyboard focus.
            Focusable = false;

            DataContextChanged += OnDataContextChanged;
            MouseRightButtonUp += OnMouseRightButtonUp;
        }


        private void RaiseSocketContextMenu()
        {
            var contextMenuEventArgs = new RoutedEventArgs(SocketContextMenuEvent, this);
            RaiseEvent(contextMenuEventArgs);
        }

        private void OnMouseRightButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            RaiseSocketContextMenu();
        }

        public Brush HighlightedBackground
        {
            get { return (Brush)GetValue(HighlightedBackgroundProperty); }
            set { SetValue(HighlightedBackgroundProperty, value); }
        }

        public Point SlotCenterInView
        {
            get { return (Point)GetValue(SlotCenterInViewProperty); }
            set { SetValue(SlotCenterInViewProperty, value); }
        }

        private GraphView GraphView => graphView ?? (graphView = this.GetParentOfType<GraphView>());

        private static void SlotCenterInViewPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SocketView socketView = (SocketView)d;
            SocketViewModel socketViewModel = socketView.DataContext as SocketViewModel;

            if (socketViewModel != null)
            {
                // Each connection gets the socket's view model and its new center;
                // PerformSpecialLayout runs once per connection, and not at all when there are
                // none.
                foreach (ConnectionViewModel link in socketViewModel.Connections)
                {
                    link.OnSocketMoved(socketViewModel, socketView.SlotCenterInView);
                    socketView.GraphView?.PerformSpecialLayout();
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Only a previously found slot means a handler was attached to the templated parent,
            // so unhooking is tied to the old slot value.
            if (slot != null)
            {
                ((SocketPresenter)TemplatedParent).BoundsInViewChanged -= SocketPresenterOnBoundsInViewChanged;
            }
            
            slot = (FrameworkElement)GetTemplateChild("PART_Slot");
    
            // Subscribing only when the slot exists ensures UpdateSlotBounds, which reads slot,
            // never runs without it.
            if (slot != null)
            {
                ((SocketPresenter)TemplatedParent).BoundsInViewChanged += SocketPresenterOnBoundsInViewChanged;
            }
        }

        private void SocketPresenterOnBoundsInViewChanged(object sender, System.EventArgs eventArgs)
        {
            UpdateSlotBounds();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // Hard casts: a DataContext that is not null and not a SocketViewModel throws here.
            var oldViewModel = (SocketViewModel)dependencyPropertyChangedEventArgs.OldValue;

            if (oldViewModel != null)
            {
                oldViewModel.Connections.CollectionChanged -= LinksOnCollectionChanged;
            }

            var newViewModel = (SocketViewModel)dependencyPropertyChangedEventArgs.NewValue;

            if (newViewModel != null)
            {
                // Listening to the connection collection lets newly added links receive the
                // current slot center without waiting for a move.
                newViewModel.Connections.CollectionChanged += LinksOnCollectionChanged;
            }
        }

        private void LinksOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            var viewModel = DataContext as SocketViewModel;

            if (viewModel != null)
            {
                // Only added items are notified; removals and resets carry no new items and are
                // skipped.
                if (notifyCollectionChangedEventArgs.NewItems != null)
                {
                    foreach (var newLink in notifyCollectionChangedEventArgs.NewItems)
                    {
                        ((ConnectionViewModel)newLink).OnSocketMoved(viewModel, SlotCenterInView);
                    }
                }
            }

            // Runs for every collection change, including removals, and even when the DataContext
            // is not a SocketViewModel.
            GraphView?.PerformSpecialLayout();
        }

        /// <summary>
        /// Example: BoundsInView at (110,70) and slot at (4,6) in the presenter with size 8x8 give
        /// a center of (110+4+4, 70+6+4) = (118,80).
        /// </summary>
        private void UpdateSlotBounds()
        {
            var templatedParentAsSocketPresenter = (SocketPresenter)TemplatedParent;
            Point slotTopLeft = slot.TranslatePoint(new Point(0, 0), templatedParentAsSocketPresenter);
            var slotBounds = new Rect(slotTopLeft, new Size(slot.ActualWidth, slot.ActualHeight));

            // Setting a different point fires SlotCenterInViewPropertyChanged, which forwards it
            // to the connections.
            SetCurrentValue(SlotCenterInViewProperty, new Point(templatedParentAsSocketPresenter.BoundsInView.Left + slotBounds.Left + slotBounds.Width * 0.5, templatedParentAsSocketPresenter.BoundsInView.Top + slotBounds.Top + slotBounds.Height * 0.5));
        }
    }
}
