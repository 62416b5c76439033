/*
 * Backs the "Materials" tab of the resource usage panel. RefreshData loads material statistics
 * from ResourceManager.CollectMaterialStats into Items, and the commands work on SelectedItem or
 * on the rows currently shown. While SearchString is non-empty, Items returns a filtered copy that
 * Search builds; assigning Items clears the search through OnItemsChange, so a fresh load is never
 * shown filtered. The selected material's Id is passed to ResourceUsageHelper for visual lookups,
 * or is parsed as a GUID to find the matching MaterialResource in the content browser.
 * GetFormatedStringMessage formats text exports row by row, and the result goes to the clipboard
 * or, through the base class, to a text file.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Media;

using BelraLor.Commands;
using DortaLor;
using UiLibrary;
using AlnoTix;
using BelraLor.IO;

namespace GalroTec.ResourceUsagePanel.MVVM.ViewModels
{
    class MaterialsUsageViewModel : ResourceUsageBaseItemViewModel
    {
        /// <summary>
        /// Full list from the last refresh; it stays null until RefreshData first runs.
        /// </summary>
        ObservableCollection<MMaterialInfo> m_Items;
        /// <summary>
        /// Holds the rows of m_Items whose Id contains every search tag; Search rebuilds it and
        /// OnItemsChange empties it.
        /// </summary>
        ObservableCollection<MMaterialInfo> m_FoundItems;
        MMaterialInfo m_SelectedItem;


        /// <summary>
        /// Each read of a command property wraps the handler in a new DelegateCommand; the other
        /// command properties below do the same.
        /// </summary>
        public ICommand SelectFirstRelatedVisualsForMaterialsCommand
        {
            get
            {
                return new DelegateCommand(SelectFirstRelatedVisualsForMaterial);
            }
        }

        public ICommand SelectRelatedVisualsCommand
        {
            get
            {
                return new DelegateCommand(SelectRelatedVisualsInResMan);
            }
        }

        public ICommand ListAllRelatedVisualsForMaterialsCommand
        {
            get
            {
                return new DelegateCommand(ListAllRelatedVisualsForMaterial);
            }
        }

        public ICommand CopySelectedRowStatsToClipboardCommand
        {
            get
            {
                return new DelegateCommand(CopySelectedRowStatsToClipboard);
            }
        }

        public ICommand CopyStatsToClipboardCommand
        {
            get
            {
                return new DelegateCommand(CopyStatsToClipboard);
            }
        }

        public ICommand SaveAllStatsToFileCommand
        {
            get
            {
                return new DelegateCommand(SaveAllStatsToFile);
            }
        }

        public ObservableCollection<MMaterialInfo> Items
        {
            get
            {
                // A non-empty SearchString selects the filtered list; SearchString never returns
                // null, so m_Items is returned before any search.
                if( !string.IsNullOrEmpty(SearchString) )
                {
                    return m_FoundItems;
                }
                return m_Items;
            }
            set
            {
                m_Items = value;

                // Runs before the Items notification, so the search is already cleared when
                // bindings re-read Items and receive the new full list.
                OnItemsChange();
                OnPropertyChanged("Items");
            }
        }

        public override bool IsSearchAvailable
        {
            // Counts whatever Items returns, so an active search is judged by its filtered rows,
            // and a null list before the first refresh gives false.
            get { return (Items?.Count ?? 0) > 0; }
        }

        public override bool IsSaveDataAvailable
        {
            get
            {
                return (Items?.Count ?? 0) > 0;
            }
        }

        public MMaterialInfo SelectedItem
        {
            get
            {
                return m_SelectedItem;
            }
            set
            {
                // Selecting the same row again raises no notification.
                if (m_SelectedItem == value)
                    return;

                m_SelectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public MaterialsUsageViewModel() : base("Materials")
        {
        }

        public override void RefreshData(object obj)
        {
            // Assigning through the Items setter rather than m_Items is what resets the search and
            // raises the availability notifications.
            Items = new ObservableCollection<MMaterialInfo>(ResourceManager.CollectMaterialStats());
        }

        public void SelectFirstRelatedVisualsForMaterial(object obj)
        {
            // Differs from ListAllRelatedVisualsForMaterial only in the false flag passed to the
            // helper.
            ResourceUsageHelper.GetRelatedVisualsForMaterial(SelectedItem.Id, false);
        }

        public void SelectRelatedVisualsInResMan(object obj)
        {
            var resBank = ResourceManager.Instance.ResourceBank;
            var msgSrvc = ToolFramework.Instance.MessageService;
            // Creates the Resource Manager plugin panel before PanelService is asked for the
            // ContentBrowser.
            MacrosHelper.GetPlugin<ResourceManagerPlugin>().CreatePanel(this);

            var panelSrvc = MacrosHelper.GetService<PanelService>();
            ContentBrowser panel = null;
            if (panelSrvc != null)
            {
                panel = panelSrvc.GetPanel<ContentBrowser>();
            }
            else
            {
                // The panel stays null here, so the Content Browser error below is posted as well.
                msgSrvc.PostErrorMessage("Panel Service must not be a null!");
            }

            if (panel != null)
            {
                // Search resource in content browser
                foreach (var resource in resBank.GetResources().Values.OfType<MaterialResource>())
                {
                    System.Guid guid;
                    
                    // The Id is parsed again for each resource; if it is not a GUID, one error is
                    // posted per MaterialResource (three errors for three material resources),
                    // followed by the not-found warning.
                    bool parsed = Guid.TryParse(SelectedItem.Id, out guid);
                    if (parsed)
                    {
                        if (!resource.GUID.Equals(guid))
                            continue;

                        // The first resource whose GUID equals the parsed Id is selected by
                        // package, then by name, and the method returns without posting the
                        // warning.
                        panel.SelectPackage(resource.PackageName);
                        panel.SelectResource(resource.Name);
                        return;
                    }
                    else
                    {
                        msgSrvc.PostErrorMessage(string.Format("Can't convert {0} to GUID. Use valid value!", SelectedItem.Id));
                    }
                }

                // Reached when no material resource matched, which includes a bank that holds
                // none.
                msgSrvc.PostWarningMessage(string.Format("Visual for {0} was not found at Resource Manager", SelectedItem.Id));
            }
            else
            {
                msgSrvc.PostErrorMessage("Content Browser must not be a null!");
            }
        }

        public void ListAllRelatedVisualsForMaterial(object obj)
        {
            ResourceUsageHelper.GetRelatedVisualsForMaterial(SelectedItem.Id, true);
        }

        protected override void Search(string searchString)
        {
            m_FoundItems = new ObservableCollection<MMaterialInfo>();

            // Tags come from splitting on single spaces, and all of them must appear in the Id,
            // ignoring case: "brick wall" matches "Wall_Brick_01". A doubled space adds an empty
            // tag that matches every row.
            string[] searchTags = searchString.Split(' ');
            foreach (var item in m_Items)
            {
                if (searchTags.All((kw) =>
                {
                    return item.Id.ToLower().Contains(kw.ToLower());
                }))
                {
                    m_FoundItems.Add(item);
                }
            }


            // Notifies Items so the view re-reads it; the getter returns m_FoundItems only while
            // SearchString is non-empty.
            OnPropertyChanged("Items");
        }

        protected override void CopySelectedRowStatsToClipboard(object obj)
        {
            var totalText = GetFormatedStringMessage(SelectedItem);

            System.Windows.Clipboard.Clear();
            System.Windows.Clipboard.SetText(totalText);
        }

        protected override void CopyStatsToClipboard(object obj)
        {
            // Reads Items, so an active search copies only the filtered rows.
            var totalText = GetResourceStats();

            System.Windows.Clipboard.Clear();
            System.Windows.Clipboard.SetText(totalText);
        }

        protected string GetFormatedStringMessage(MMaterialInfo statObject)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(string.Format("Id = {0}", statObject.Id));
            // N0 prints whole numbers with the current culture's group separators: a RefCount of
            // 12345 shows as 12,345 under en-US.
            stringBuilder.AppendLine(string.Format("Count = {0:N0}", statObject.RefCount));
            stringBuilder.AppendLine(string.Format("TextureMaps = {0:N0}", statObject.TextureMapCount));

            // Each block ends with this line, so rows stay apart when they are concatenated.
            stringBuilder.AppendLine(string.Format("========================================"));

            return stringBuilder.ToString();
        }
        protected override string GetResourceStats()
        {
            var stringBuilder = new StringBuilder();

            // An empty list yields an empty string.
            foreach (var item in Items)
            {
                stringBuilder.Append(GetFormatedStringMessage(item));
            }

            return stringBuilder.ToString();
        }

        protected override void SaveAllStatsToFile(object obj)
        {
            var totalText = GetResourceStats();
            SaveToFile(totalText);
        }

        void OnItemsChange()
        {
            m_FoundItems = new ObservableCollection<MMaterialInfo>();

            // The base setter runs Search(""), whose single empty tag copies every row of the new
            // m_Items into m_FoundItems, while Items keeps returning m_Items.
            SearchString = string.Empty;


            OnPropertyChanged("IsSearchAvailable");
            OnPropertyChanged("IsSaveDataAvailable");
        }
    }
}
