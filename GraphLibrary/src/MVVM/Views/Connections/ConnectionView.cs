/*
 * Control that draws one connection and exposes styling values for its template: a base thickness,
 * a highlighted thickness and an active thickness. It also carries a highlight flag. When that
 * flag changes, its change callback copies the new value into the connection view model found in
 * the DataContext. The copy goes only from this control to the view model; changes made on the
 * view model do not flow back here.
 */
using System.Windows;
using System.Windows.Controls;
using BelraLor;
using GraphLibrary.MVVM.ViewModels.Connections;

namespace GraphLibrary.MVVM.Views.Connections
{
    public class ConnectionView : Control
    {
        /// <summary>
        /// All three thickness properties default to 1.0, so the three states look the same until a
        /// style or setter gives them different values.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register(nameof(Thickness), typeof(double), typeof(ConnectionView), new PropertyMetadata(1.0));
        public static readonly DependencyProperty HighlightedThicknessProperty = DependencyProperty.Register(nameof(HighlightedThickness), typeof(double), typeof(ConnectionView), new PropertyMetadata(1.0));
        public static readonly DependencyProperty ActiveThicknessProperty = DependencyProperty.Register(nameof(ActiveThickness), typeof(double), typeof(ConnectionView), new PropertyMetadata(1.0));
        /// <summary>
        /// The change callback runs only when the value actually changes, for example from the
        /// default false to true.
        /// </summary>
        public static readonly DependencyProperty HighlightedProperty = DependencyProperty.Register(nameof(Highlighted), typeof(bool), typeof(ConnectionView), new PropertyMetadata(false, HighlightedPropertyChangedCallback));
        
        private static void HighlightedPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // When the DataContext is null or not a ConnectionViewModel, the as-cast yields null
            // and the new highlight value is dropped.
            ConnectionViewModel viewModel = ((Control)dependencyObject).DataContext as ConnectionViewModel;
            if (viewModel != null)
            {
                viewModel.IsHighlighted = (bool)e.NewValue;
            }
        }

        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        public double HighlightedThickness
        {
            get { return (double)GetValue(HighlightedThicknessProperty); }
            set { SetValue(HighlightedThicknessProperty, value); }
        }

        public double ActiveThickness
        {
            get { return (double)GetValue(ActiveThicknessProperty); }
            set { SetValue(ActiveThicknessProperty, value); }
        }

        public bool Highlighted
        {
            get { return (bool)GetValue(HighlightedProperty); }
            set { SetValue(HighlightedProperty, value); }
        }

        static ConnectionView()
        {
            // Points the default style lookup at a style keyed by this type, not the Control
            // style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionView), new FrameworkPropertyMetadata(typeof(ConnectionView)));
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports automatic layout.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance supports automatic layout; otherwise, <c>false</c>.
        /// </value>
        public virtual bool SupportsAutoLayout => false;
    }
}
