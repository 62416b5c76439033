/*
 * Code-behind for a view whose right-click handler makes the clicked cell's row the grid's
 * selected row.
 */
namespace GalroTec.ResourceUsagePanel.MVVM.View
{
    #region Using Directives

    using System.Collections;
    using System.Windows.Controls;
    using System.Windows.Input;


    #endregion

    public partial class ModelsUsageView : UserControl
    {
        public ModelsUsageView()
        {
            this.InitializeComponent();
        }

        private void OnRightMouseButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Xceed.Wpf.DataGrid.DataCell dataCell))
                return;
            var row = dataCell.ParentRow;
            // The row container maps back to its data item, and that item's position in
            // ItemsSource, read through IList, is the index to select.
            int newIndex = ((IList)DataGrid.ItemsSource).IndexOf(DataGrid.GetItemFromContainer(row));

            DataGrid.SelectedIndex = newIndex;
            // Setting Handled stops the click from routing on to further handlers.
            e.Handled = true;

        }
    }
}
