// Stand-in for the Xceed DataGrid collection view and its XAML source, over the WPF ListCollectionView and CollectionViewSource.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Xceed.Wpf.DataGrid
{
    public class DataGridCollectionView : ListCollectionView
    {
        public DataGridCollectionView(IEnumerable source)
            : base(source as IList ?? new List<object>(source.Cast<object>()))
        {
        }
    }

    /// <summary>A collection view source whose View is a DataGridCollectionView.</summary>
    public class DataGridCollectionViewSource : CollectionViewSource
    {
        public DataGridCollectionViewSource()
        {
            CollectionViewType = typeof(DataGridCollectionView);
        }
    }
}
