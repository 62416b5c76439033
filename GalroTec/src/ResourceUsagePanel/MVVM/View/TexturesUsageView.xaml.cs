/*
 * WPF control code-behind: a right-click on a grid data cell selects the row containing that cell.
 */
namespace GalroTec.ResourceUsagePanel.MVVM.View
{
    using System.Windows.Input;
    using System.Windows.Controls;
    using Xceed.Wpf.DataGrid;

    public partial class TexturesUsageView : UserControl
    {
        #region Constructors and Destructor

        public TexturesUsageView()
        {
            this.InitializeComponent();
        }

        #endregion Constructors and Destructor

        #region Methods

        private void OnRightMouseButtonClick(object sender, MouseButtonEventArgs e)
        {
            // Events from anything other than a DataCell are ignored.
            DataCell dataCell = sender as DataCell;
            if (dataCell == null)
            {
                return;
            }
            
            Row parentRow = dataCell.ParentRow;
            DataGridControl dataGridControl = this.DataGrid;
            object item = dataGridControl.GetItemFromContainer(parentRow);
            // The row's item is looked up in ItemsSource, which must be an IList, so its position
            // there becomes the grid's selected index.
            int itemIndex = ((System.Collections.IList)dataGridControl.ItemsSource).IndexOf(item);

            this.DataGrid.SelectedIndex = itemIndex;
            // Marking the event handled stops it routing further.
            e.Handled = true;
        }

        #endregion Methods
    }
}
