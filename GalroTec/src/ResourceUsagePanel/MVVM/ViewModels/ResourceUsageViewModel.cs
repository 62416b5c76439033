/*
 * Holds the four resource tab view models in a fixed order; each stays empty until its RefreshData
 * runs.
 */
using System.Collections.ObjectModel;
using BelraLor;

namespace GalroTec.ResourceUsagePanel.MVVM.ViewModels
{
    public class ResourceUsageViewModel : AbstractViewModel
    {
        public ObservableCollection<ResourceUsageBaseItemViewModel> Items { get; } = new ObservableCollection<ResourceUsageBaseItemViewModel>();

        public ResourceUsageViewModel()
        {
            Items.Add(new TexturesUsageViewModel());
            Items.Add(new ModelsUsageViewModel());
            Items.Add(new ShadersUsageViewModel());
            Items.Add(new MaterialsUsageViewModel());
        }
    }
}
