/*
 * Exposes the drag rectangle's position, size and visibility as dependency properties that a
 * style, template or binding can read and set. The static constructor makes the control look up
 * its own default style, so its appearance comes from the style keyed by this type rather than
 * from ContentControl's.
 */
using System.Windows;
using System.Windows.Controls;

namespace GraphLibrary.MVVM.Controls
{
    /// <summary>
    /// Hosts the graph view and draws the rubber-band rectangle of a drag selection over it; the
    /// rectangle is in this control's coordinates.
    /// </summary>
    public class DragSelectionControl : ContentControl
    {
        /// <summary>
        /// Position and size are float values, and all of them start at 0.
        /// </summary>
        public static readonly DependencyProperty DragSelectionRectangleXProperty =
            DependencyProperty.Register(nameof(DragSelectionRectangleX), typeof(float), typeof(DragSelectionControl), new PropertyMetadata(0f));

        public static readonly DependencyProperty DragSelectionRectangleYProperty =
            DependencyProperty.Register(nameof(DragSelectionRectangleY), typeof(float), typeof(DragSelectionControl), new PropertyMetadata(0f));

        public static readonly DependencyProperty DragSelectionRectangleWidthProperty =
            DependencyProperty.Register(nameof(DragSelectionRectangleWidth), typeof(float), typeof(DragSelectionControl), new PropertyMetadata(0f));

        public static readonly DependencyProperty DragSelectionRectangleHeightProperty =
            DependencyProperty.Register(nameof(DragSelectionRectangleHeight), typeof(float), typeof(DragSelectionControl), new PropertyMetadata(0f));

        /// <summary>
        /// Starts hidden, so no rectangle shows until something sets this property to Visible.
        /// </summary>
        public static readonly DependencyProperty DragSelectionRectangleVisibilityProperty =
            DependencyProperty.Register(nameof(DragSelectionRectangleVisibility), typeof(Visibility), typeof(DragSelectionControl), new PropertyMetadata(Visibility.Hidden));

        static DragSelectionControl()
        {
            // Without this override the control would use the ContentControl style; with it, WPF
            // looks for a style keyed by DragSelectionControl in the theme resources.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DragSelectionControl), new FrameworkPropertyMetadata(typeof(DragSelectionControl)));
        }

        /// <summary>
        /// The CLR wrappers only call GetValue and SetValue. Bindings and templates bypass them, so
        /// any logic placed here would not run for those.
        /// </summary>
        public float DragSelectionRectangleX
        {
            get { return (float)GetValue(DragSelectionRectangleXProperty); }
            set { SetValue(DragSelectionRectangleXProperty, value); }
        }

        public float DragSelectionRectangleY
        {
            get { return (float)GetValue(DragSelectionRectangleYProperty); }
            set { SetValue(DragSelectionRectangleYProperty, value); }
        }

        public float DragSelectionRectangleWidth
        {
            get { return (float)GetValue(DragSelectionRectangleWidthProperty); }
            set { SetValue(DragSelectionRectangleWidthProperty, value); }
        }

        public float DragSelectionRectangleHeight
        {
            get { return (float)GetValue(DragSelectionRectangleHeightProperty); }
            set { SetValue(DragSelectionRectangleHeightProperty, value); }
        }

        public Visibility DragSelectionRectangleVisibility
        {
            get { return (Visibility)GetValue(DragSelectionRectangleVisibilityProperty); }
            set { SetValue(DragSelectionRectangleVisibilityProperty, value); }
        }
    }
}
