// Stand-in for the Xceed DataGrid views (Views.ViewBase, TableView, TableflowView and its rows panel).
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.DataGrid.Views
{
    /// <summary>How a grid shows its rows. FixedHeaders are the templates of the rows above the data (a column manager row when empty).</summary>
    public abstract class ViewBase : DependencyObject
    {
        public ObservableCollection<DataTemplate> FixedHeaders { get; } = new ObservableCollection<DataTemplate>();
    }

    /// <summary>A table; the first FixedColumnCount columns are the fixed ones.</summary>
    public class TableView : ViewBase
    {
        public static readonly DependencyProperty FixedColumnCountProperty = DependencyProperty.Register(
            "FixedColumnCount", typeof(int), typeof(TableView), new PropertyMetadata(0));

        public int FixedColumnCount
        {
            get { return (int)GetValue(FixedColumnCountProperty); }
            set { SetValue(FixedColumnCountProperty, value); }
        }
    }

    public class TableflowView : TableView
    {
    }

    /// <summary>The panel that stacks a grid's data rows.</summary>
    public class TableflowViewItemsHost : StackPanel
    {
    }
}
