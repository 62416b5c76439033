using System.Windows;
using System.Windows.Controls;

namespace GraphLibrary.MVVM.Controls
{
    /// <summary>
    /// The viewport of the graph surface: it clips its content and tells how much of the content
    /// its size shows at the current scale. IsPanning is set while a pan or zoom gesture updates
    /// the view model, so that the intermediate values are not taken as a user pan.
    /// </summary>
    public class ZoomAndPanControl : ContentControl
    {
        public static readonly DependencyProperty ContentScaleProperty =
            DependencyProperty.Register(nameof(ContentScale), typeof(double), typeof(ZoomAndPanControl), new FrameworkPropertyMetadata(1.0));

        public ZoomAndPanControl()
        {
            ClipToBounds = true;
        }

        /// <summary>
        /// The scale of the content, 1.0 showing it at its own size.
        /// </summary>
        public double ContentScale
        {
            get { return (double)GetValue(ContentScaleProperty); }
            set { SetValue(ContentScaleProperty, value); }
        }

        public bool IsPanning { get; set; }

        public double ViewportWidth => ActualWidth;

        public double ViewportHeight => ActualHeight;

        /// <summary>
        /// The width of the viewport in content units.
        /// </summary>
        public double ContentViewportWidth => ViewportWidth / ContentScale;

        public double ContentViewportHeight => ViewportHeight / ContentScale;
    }
}
