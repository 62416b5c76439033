/*
 * Backs the "Models" tab. RefreshData loads model statistics from
 * ResourceManager.CollectModelStats and sums their vertex and index buffer sizes into
 * TotalMemoryBytes. Search filters the rows by Name into a second list, which Items returns while
 * SearchString is non-empty; assigning Items clears that search first. Commands on the selected
 * row either pass its Name to ResourceUsageHelper or look for a VisualResource that has an object
 * whose ObjectID equals that Name, then select that resource in the content browser. Exports join
 * one text block per shown row and end with the memory total.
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
    class ModelsUsageViewModel : ResourceUsageBaseItemViewModel
    {
        /// <summary>
        /// Full model list from the last refresh; it is null until RefreshData runs.
        /// </summary>
        ObservableCollection<MModelInfo> m_Items;
        /// <summary>
        /// Holds the rows of m_Items whose Name contains every search tag.
        /// </summary>
        ObservableCollection<MModelInfo> m_FoundItems;
        MModelInfo m_SelectedItem;


        /// <summary>
        /// Each read wraps the handler in a new DelegateCommand, as do the other command properties
        /// here.
        /// </summary>
        public ICommand SelectFirstRelatedVisualsCommand
        {
            get
            {
                return new DelegateCommand(SelectFirstRelatedVisualsForModel);
            }
        }

        public ICommand SelectRelatedVisualsCommand
        {
            get
            {
                return new DelegateCommand(SelectRelatedVisualsInResMan);
            }
        }

        public ICommand ListAllRelatedVisualsCommand
        {
            get
            {
                return new DelegateCommand(ListAllRelatedVisualsForModel);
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

        public ObservableCollection<MModelInfo> Items
        {
            get
            {
                // SearchString never returns null, so the full list is returned until a non-empty
                // search is set.
                if (!string.IsNullOrEmpty(SearchString))
                {
                    return m_FoundItems;
                }
                return m_Items;
            }
            set
            {
                m_Items = value;

                // Clears the search before the Items notification, so bindings pick up the new
                // full list.
                OnItemsChange();
                OnPropertyChanged("Items");
            }
        }

        public override bool IsSearchAvailable
        {
            // Reflects the rows currently shown, filtered or not; a null list gives false.
            get { return (Items?.Count ?? 0) > 0; }
        }

        public override bool IsSaveDataAvailable
        {
            get
            {
                return (Items?.Count ?? 0) > 0;
            }
        }

        public MModelInfo SelectedItem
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


        public ModelsUsageViewModel() : base("Models")
        {
        }
        public override void RefreshData(object obj)
        {
            // The setter clears the search before the loop below, so Items returns the full list
            // and the total covers every collected model.
            Items = new ObservableCollection<MModelInfo>(ResourceManager.CollectModelStats());
            
            // Reset because the loop accumulates, and each += raises a notification. Models with
            // VB 1,000/IB 200 and VB 3,000/IB 600 give 4,800 bytes, which TotalMemoryKilobytes
            // shows as 4. The uint total holds at most 4,294,967,295.
            TotalMemoryBytes = 0;
            foreach (var item in Items)
            {
                TotalMemoryBytes += item.IndexBufferSize;
                TotalMemoryBytes += item.VertexBufferSize;
            }
        }

        public void SelectFirstRelatedVisualsForModel(object obj)
        {
            // Same helper call as ListAllRelatedVisualsForModel, but with the false flag.
            ResourceUsageHelper.GetRelatedVisualsForModel(SelectedItem.Name, false);
        }

        public void SelectRelatedVisualsInResMan(object obj)
        {
            var resBank = ResourceManager.Instance.ResourceBank;
            var msgSrvc = ToolFramework.Instance.MessageService;
            // Creates the Resource Manager plugin panel before the ContentBrowser is requested.
            MacrosHelper.GetPlugin<ResourceManagerPlugin>().CreatePanel(this);

            var panelSrvc = MacrosHelper.GetService<PanelService>();
            ContentBrowser panel = null;
            if (panelSrvc != null)
            {
                panel = panelSrvc.GetPanel<ContentBrowser>();
            }
            else
            {
                // The panel stays null, so the Content Browser error below follows this one.
                msgSrvc.PostErrorMessage("Panel Service must not be a null!");
            }

            if( panel != null )
            {
                // Search resource in content browser
                foreach (var resource in resBank.GetResources().Values.OfType<VisualResource>())
                {
                    // Every object of every VisualResource is checked. The first ObjectID equal to
                    // the selected Name, in the bank's enumeration order, decides which visual is
                    // selected, even when other visuals use the same model.
                    foreach (var modelDesc in resource.Objects)
                    {
                        if(modelDesc.ObjectID.Equals(SelectedItem.Name) )
                        {
                            panel.SelectPackage(resource.PackageName);
                            panel.SelectResource(resource.Name);
                            return;
                        }
                    }
                }

                // Posted when no visual object carries the selected Name.
                msgSrvc.PostWarningMessage(string.Format("Visual for {0} was not found at Resource Manager", SelectedItem.Name));
            }
            else
            {
                msgSrvc.PostErrorMessage("Content Browser must not be a null!");
            }
        }

        public void ListAllRelatedVisualsForModel(object obj)
        {
            ResourceUsageHelper.GetRelatedVisualsForModel(SelectedItem.Name, true);
        }

        protected override void Search(string searchString)
        {
            m_FoundItems = new ObservableCollection<MModelInfo>();

            // All space-separated tags must occur in the Name, ignoring case: "rock large" matches
            // "Large_Rock_A". An empty string keeps every row.
            string[] searchTags = searchString.Split(' ');
            foreach (var item in m_Items)
            {
                if (searchTags.All((kw) =>
                {
                    return item.Name.ToLower().Contains(kw.ToLower());
                }))
                {
                    m_FoundItems.Add(item);
                }
            }


            // The view re-reads Items and gets m_FoundItems while the search text is non-empty.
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
            var totalText = GetResourceStats();

            System.Windows.Clipboard.Clear();
            System.Windows.Clipboard.SetText(totalText);
        }

        protected string GetFormatedStringMessage(MModelInfo statObject)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(string.Format("Name = {0}", statObject.Name));
            stringBuilder.AppendLine(string.Format("Count = {0:N0}", statObject.RefCount));
            stringBuilder.AppendLine(string.Format("VertexCount = {0:N0}", statObject.VertexCount));
            stringBuilder.AppendLine(string.Format("TriangleCount = {0:N0}", statObject.TriangleCount));
            // N0 adds culture group separators: 1048576 bytes prints as 1,048,576 under en-US.
            stringBuilder.AppendLine(string.Format("VB Size = {0:N0}", statObject.VertexBufferSize));
            stringBuilder.AppendLine(string.Format("IB Size = {0:N0}", statObject.IndexBufferSize));

            // Separates blocks when rows are concatenated.
            stringBuilder.AppendLine(string.Format("========================================"));

            return stringBuilder.ToString();
        }
        protected override string GetResourceStats()
        {
            var stringBuilder = new StringBuilder();

            // Uses Items, so an active search exports only the filtered rows.
            foreach (var item in Items)
            {
                stringBuilder.Append(GetFormatedStringMessage(item));
            }

            // The total comes from the last RefreshData over all models, so during a search it can
            // exceed the sum of the rows listed above it.
            stringBuilder.AppendLine(string.Format("Total memory count = {0:N0} bytes", TotalMemoryBytes));

            return stringBuilder.ToString();
        }

        protected override void SaveAllStatsToFile(object obj)
        {
            var totalText = GetResourceStats();
            SaveToFile(totalText);
        }

        void OnItemsChange()
        {
            m_FoundItems = new ObservableCollection<MModelInfo>();

            // The base setter calls Search(""), which refills m_FoundItems with every row; Items
            // still returns m_Items.
            SearchString = string.Empty;


            OnPropertyChanged("IsSearchAvailable");
            OnPropertyChanged("IsSaveDataAvailable");
        }
    }
}
