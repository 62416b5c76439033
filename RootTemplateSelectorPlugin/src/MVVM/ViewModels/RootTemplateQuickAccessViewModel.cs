/*
 * Mirrors the favourite and recently used root templates held by the
 * QuickAccessPanelRootTemplatesProvider singleton into two bindable collections. It also turns
 * list commands into a selected template or a change of favourites. The constructor fills both
 * lists once and then refills them whenever the provider raises RootTemplatesUpdated. The provider
 * stays the only owner of the data, and this view model never edits the lists directly.
 */
namespace RootTemplateSelectorPlugin.MVVM.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using AlnoTix;
    using BelraLor;
    using BelraLor.Commands;

    /// <summary>
    /// Data of the quick-access panel: the favourite and the recently used root templates of the
    /// project, kept in step with <see cref="QuickAccessPanelRootTemplatesProvider"/>.
    /// </summary>
    public sealed class RootTemplateQuickAccessViewModel : AbstractViewModel
    {
        private Entity selectedRootTemplate;

        public RootTemplateQuickAccessViewModel()
        {
            Refresh();
            QuickAccessPanelRootTemplatesProvider.Instance.RootTemplatesUpdated += (sender, args) => Refresh();
        }

        public ObservableCollection<RootTemplateQuickAccessItemViewModel> Favourites { get; } = new ObservableCollection<RootTemplateQuickAccessItemViewModel>();

        public ObservableCollection<RootTemplateQuickAccessItemViewModel> Recents { get; } = new ObservableCollection<RootTemplateQuickAccessItemViewModel>();

        /// <summary>
        /// The template picked in one of the lists.
        /// </summary>
        public Entity SelectedRootTemplate
        {
            get => selectedRootTemplate;
            set
            {
                // Notification is raised only on a real change, so picking the template that is
                // already selected raises nothing.
                if (selectedRootTemplate != value)
                {
                    selectedRootTemplate = value;
                    OnPropertyChanged();
                }
            }
        }

        public ICommand SelectCommand => new DelegateCommand(item => SelectedRootTemplate = (item as RootTemplateQuickAccessItemViewModel)?.RootTemplate);

        /// <summary>
        /// Removes a favourite from the favourites, or makes a recent one a favourite.
        /// </summary>
        public ICommand ModifyFavouriteCommand => new DelegateCommand(item =>
        {
            // Anything other than an item view model, including a null parameter, gives null and
            // the command does nothing.
            Entity rootTemplate = (item as RootTemplateQuickAccessItemViewModel)?.RootTemplate;
            if (rootTemplate == null)
                return;
            var provider = QuickAccessPanelRootTemplatesProvider.Instance;
            // Membership decides the direction: a template already among the favourites is removed
            // and any other one is added; the provider's update event then refreshes both lists.
            if (provider.FavouriteRootTemplates.Items.Contains(rootTemplate))
                provider.RemoveFromFavourite(rootTemplate);
            else
                provider.MakeFavourite(rootTemplate);
        });

        private void Refresh()
        {
            Fill(Favourites, QuickAccessPanelRootTemplatesProvider.Instance.FavouriteRootTemplates.Items);
            Fill(Recents, QuickAccessPanelRootTemplatesProvider.Instance.LastUsedRootTemplated.Items);
        }

        private static void Fill(ObservableCollection<RootTemplateQuickAccessItemViewModel> list, IEnumerable<Entity> rootTemplates)
        {
            // The list is emptied and rebuilt with new item view models in the provider's order
            // rather than patched, so old item instances are never reused.
            list.Clear();
            foreach (var rootTemplate in rootTemplates)
                list.Add(new RootTemplateQuickAccessItemViewModel { RootTemplate = rootTemplate });
        }
    }
}
