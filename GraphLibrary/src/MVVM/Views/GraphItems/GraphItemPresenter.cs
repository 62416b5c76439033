/*
 * Hosts one graph item and works out its rectangle in view coordinates from the view model's
 * position and its own rendered size.
 */
using System.Windows;
using System.Windows.Controls;
using GraphLibrary.MVVM.ViewModels.GraphItems;

namespace GraphLibrary.MVVM.Views.GraphItems
{
    public class GraphItemPresenter : ContentPresenter
    {
        public Rect Bounds
        {
            get
            {
                // This is a hard cast, so a DataContext of another type throws. A null DataContext
                // falls through to default(Rect), which is 0,0 with size 0.
                GraphItemViewModel viewModel = (GraphItemViewModel)DataContext;
                if (viewModel != null)
                {
                    return new Rect(viewModel.XInView, viewModel.YInView, ActualWidth, ActualHeight);
                }

                return default(Rect);
            }
        }
        
        static GraphItemPresenter()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GraphItemPresenter), new FrameworkPropertyMetadata(typeof(GraphItemPresenter)));
        }
    }
}
