/*
 * Code-behind for the resource usage panel: each instance loads its XAML and binds to its own new
 * ResourceUsageViewModel.
 */
using GalroTec.ResourceUsagePanel.MVVM.ViewModels;
using System.Windows.Controls;

namespace GalroTec.ResourceUsagePanel.MVVM.View
{
    public partial class ResourceUsagePanelUserControl : UserControl
    {
        public ResourceUsagePanelUserControl()
        {
            InitializeComponent();
            this.DataContext = new ResourceUsageViewModel();
        }
    }
}
