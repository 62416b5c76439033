/*
 * Hosts one socket and keeps BoundsInView, the socket's rectangle in graph view coordinates, up to
 * date. Each time BoundsInView changes, it raises BoundsInViewChanged. The rectangle is recomputed
 * when the presenter resizes, when the owning GraphItemView resizes, and when the owner's view
 * model reports a new XInView or YInView. The owner is the nearest GraphItemView ancestor, found
 * once and then cached.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.Views.GraphItems;
using BelraLor;

namespace GraphLibrary.MVVM.Views.Sockets
{
    public class SocketPresenter : ContentPresenter
    {
        /// <summary>
        /// The change callback only fires BoundsInViewChanged, and only when the new Rect differs
        /// from the old one.
        /// </summary>
        public static readonly DependencyProperty BoundsInViewProperty = DependencyProperty.Register(nameof(BoundsInView), typeof(Rect), typeof(SocketPresenter), new FrameworkPropertyMetadata(BoundsInViewPropertyChangedCallback));

        public event EventHandler BoundsInViewChanged;

        public Rect BoundsInView
        {
            get { return (Rect)GetValue(BoundsInViewProperty); }
            set { SetValue(BoundsInViewProperty, value); }
        }

        private GraphItemView cachedOwner;
        
        /// <summary>
        /// The ancestor is searched on first use and then reused, so a later move to a different
        /// item is not picked up. A null result is not cached and is searched again on the next
        /// access.
        /// </summary>
        private GraphItemView Owner => cachedOwner ?? (cachedOwner = this.GetParentOfType<GraphItemView>());

        static SocketPresenter()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SocketPresenter), new FrameworkPropertyMetadata(typeof(SocketPresenter)));
        }

        private static void BoundsInViewPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SocketPresenter)d).BoundsInViewChanged?.Invoke(d, EventArgs.Empty);
        }

        public SocketPresenter()
        {
            SizeChanged += (sender, args) => { UpdateBounds(); };
            // The Initialized handler casts Owner.DataContext to GraphItemViewModel without
            // checks. It therefore expects the owner and its view model to exist when the
            // presenter initializes.
            Initialized += (sender, args) =>
                           {
                               UpdateBounds();
                               Owner.SizeChanged += (o, eventArgs) => { UpdateBounds(); };
                               ((GraphItemViewModel)Owner.DataContext).PropertyChanged += GraphItemViewModelOnPropertyChanged;
                           };
        }

        private void UpdateBounds()
        {
            if (Owner != null)
            {
                GraphItemViewModel viewModel = Owner.DataContext as GraphItemViewModel;
                
                if (viewModel == null)
                {
                    return;
                }

                // Example: socket at (10,20) inside its owner and owner at XInView 100, YInView 50
                // gives a top-left of (110,70).
                Point topLeft = TranslatePoint(new Point(0, 0), Owner);
                Rect bounds = new Rect(topLeft, new Size(ActualWidth, ActualHeight));
                Rect boundsInView = new Rect(new Point(bounds.Left + viewModel.XInView, bounds.Top + viewModel.YInView), bounds.Size);
                // SetCurrentValue changes the value without replacing any binding or style setter
                // on BoundsInView.
                SetCurrentValue(BoundsInViewProperty, boundsInView);
            }
        }

        private void GraphItemViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            switch (propertyChangedEventArgs.PropertyName)
            {
                // Only position changes matter here; size changes arrive through the owner's
                // SizeChanged handler.
                case nameof(GraphItemViewModel.XInView):
                case nameof(GraphItemViewModel.YInView):
                    UpdateBounds();
                    break;
            }
        }
    }
}
