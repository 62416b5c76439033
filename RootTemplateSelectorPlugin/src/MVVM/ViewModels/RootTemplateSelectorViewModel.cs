namespace RootTemplateSelectorPlugin.MVVM.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using AlnoTix;
    using BelraLor;
    using BelraLor.Commands;

    /// <summary>
    /// Data of the root template selector: the template tree, filtered by the search text, and the
    /// template picked in it.
    /// </summary>
    public sealed class RootTemplateSelectorViewModel : AbstractViewModel
    {
        private readonly RootTemplateItemAllPaletteViewModel allPalette = new RootTemplateItemAllPaletteViewModel();
        private string searchText = string.Empty;
        private Entity selectedRootTemplate;

        public RootTemplateSelectorViewModel()
        {
            Items.Add(allPalette);
        }

        /// <summary>
        /// Top-level nodes of the tree.
        /// </summary>
        public ObservableCollection<TreeViewItemViewModel> Items { get; } = new ObservableCollection<TreeViewItemViewModel>();

        /// <summary>
        /// Templates whose name holds every space-separated word of the text, case-insensitively;
        /// an empty text lists all templates.
        /// </summary>
        public string SearchText
        {
            get => searchText;
            set
            {
                searchText = value ?? string.Empty;
                OnPropertyChanged();
                Filter();
            }
        }

        public Entity SelectedRootTemplate
        {
            get => selectedRootTemplate;
            set
            {
                if (selectedRootTemplate != value)
                {
                    selectedRootTemplate = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Takes the tree's new selected node; nodes that are no template select nothing.
        /// </summary>
        public ICommand SelectedChangedCommand => new DelegateCommand(item => SelectedRootTemplate = (item as TreeViewItemRootTemplateViewModel)?.RootTemplate);

        /// <summary>
        /// Adds the selected template to the favourites, or removes it when it is one already.
        /// </summary>
        public ICommand ModifyFavouriteCommand => new DelegateCommand(item =>
        {
            if (SelectedRootTemplate == null)
                return;
            var provider = QuickAccessPanelRootTemplatesProvider.Instance;
            if (provider.FavouriteRootTemplates.Items.Contains(SelectedRootTemplate))
                provider.RemoveFromFavourite(SelectedRootTemplate);
            else
                provider.MakeFavourite(SelectedRootTemplate);
        });

        private void Filter()
        {
            var keyWords = searchText.ToLower().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            Items.Clear();
            if (keyWords.Length == 0)
            {
                Items.Add(allPalette);
                return;
            }
            foreach (var item in allPalette.Children.OfType<TreeViewItemRootTemplateViewModel>())
            {
                string name = (item.Name ?? string.Empty).ToLower();
                if (keyWords.All(name.Contains))
                    Items.Add(item);
            }
        }
    }
}
