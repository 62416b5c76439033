// Stand-in for the Xceed WPF Toolkit Chart: a chart holding its plot areas (the parts only declare them).
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>Lays its areas out side by side.</summary>
    [ContentProperty("Areas")]
    public class Chart : ItemsControl
    {
        public Chart()
        {
            ItemsSource = Areas;
        }

        public ObservableCollection<Area> Areas { get; } = new ObservableCollection<Area>();
    }

    /// <summary>One plot area of a chart.</summary>
    public class Area : ContentControl
    {
    }
}
