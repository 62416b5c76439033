/*
 * Backs the "Shaders" tab. RefreshData loads shader statistics from
 * ResourceManager.CollectShaderStats into Items. Search filters them by Path into a second list,
 * which Items returns while SearchString is non-empty. Assigning Items clears the search through
 * OnItemsChange before the view is notified. The three commands copy the selected row or all shown
 * rows to the clipboard, or save all shown rows to a text file; GetFormatedStringMessage turns
 * each row into a ten-field block.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using BelraLor.Commands;

using DortaLor;
using BelraLor.IO;

namespace GalroTec.ResourceUsagePanel.MVVM.ViewModels
{
    class ShadersUsageViewModel : ResourceUsageBaseItemViewModel
    {
        /// <summary>
        /// Full shader list from the last refresh; it is null until RefreshData runs.
        /// </summary>
        ObservableCollection<MShaderInfo> m_Items;
        /// <summary>
        /// Holds the rows of m_Items whose Path contains every search tag.
        /// </summary>
        ObservableCollection<MShaderInfo> m_FoundItems;
        MShaderInfo m_SelectedItem;


        /// <summary>
        /// Each read wraps the handler in a new DelegateCommand, as do the other command properties
        /// here.
        /// </summary>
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

        public ObservableCollection<MShaderInfo> Items
        {
            get
            {
                // The filtered list is used only while SearchString is non-empty.
                if( !string.IsNullOrEmpty(SearchString) )
                {
                    return m_FoundItems;
                }
                return m_Items;
            }
            set
            {
                m_Items = value;

                // Clears the search before the Items notification, so bindings read the new full
                // list.
                OnItemsChange();

                OnPropertyChanged("Items");
            }
        }

        public override bool IsSearchAvailable
        {
            // Counts the rows currently shown; a null list gives false.
            get { return (Items?.Count ?? 0) > 0; }
        }

        public override bool IsSaveDataAvailable
        {
            get
            {
                return (Items?.Count ?? 0) > 0;
            }
        }

        public MShaderInfo SelectedItem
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

        public ShadersUsageViewModel() : base("Shaders")
        {
        }

        public override void RefreshData(object obj)
        {
            // The setter, not the field, resets the search and raises the availability
            // notifications.
            Items = new ObservableCollection<MShaderInfo>(ResourceManager.CollectShaderStats());
        }
        protected override void Search(string searchString)
        {
            m_FoundItems = new ObservableCollection<MShaderInfo>();

            // Matching uses Path, not Name: "water ps" matches "Shaders/Water_PS.fx" because both
            // tags occur after lowercasing. A doubled space adds an empty tag that matches
            // everything.
            string[] searchTags = searchString.Split(' ');
            foreach (var item in m_Items)
            {
                if (searchTags.All((kw) =>
                {
                    return item.Path.ToLower().Contains(kw.ToLower());
                }))
                {
                    m_FoundItems.Add(item);
                }
            }


            // The view re-reads Items and gets the filtered list while the search text is
            // non-empty.
            OnPropertyChanged("Items");
        }

        protected override void CopySelectedRowStatsToClipboard(object obj)
        {
            // Formats only the selected row.
            var totalText = GetFormatedStringMessage(SelectedItem);

            System.Windows.Clipboard.Clear();
            System.Windows.Clipboard.SetText(totalText);
        }

        protected override void CopyStatsToClipboard(object obj)
        {
            // Uses Items, so an active search copies only the filtered rows.
            var totalText = GetResourceStats();

            System.Windows.Clipboard.Clear();
            System.Windows.Clipboard.SetText(totalText);
        }

        protected string GetFormatedStringMessage(MShaderInfo statObject)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(string.Format("Name = {0}", statObject.Name));
            stringBuilder.AppendLine(string.Format("Path = {0}", statObject.Path));
            stringBuilder.AppendLine(string.Format("ID = {0}", statObject.Id));
            // N0 prints whole numbers with culture group separators, such as 12,345.
            stringBuilder.AppendLine(string.Format("Count = {0:N0}", statObject.RefCount));
            stringBuilder.AppendLine(string.Format("VS instr. = {0:N0}", statObject.VertexInstructionCount));
            stringBuilder.AppendLine(string.Format("PS instr. = {0:N0}", statObject.PixelInstructionCount));
            stringBuilder.AppendLine(string.Format("Constants = {0:N0}", statObject.ConstantCount));
            stringBuilder.AppendLine(string.Format("Samplers = {0:N0}", statObject.SamplerCount));
            stringBuilder.AppendLine(string.Format("VS Samplers = {0:N0}", statObject.VertexSamplerCount));
            stringBuilder.AppendLine(string.Format("PS Samplers = {0:N0}", statObject.PixelSamplerCount));

            // Separates blocks when rows are concatenated.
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
            m_FoundItems = new ObservableCollection<MShaderInfo>();

            // The base setter calls Search(""), which copies every row of the new m_Items into
            // m_FoundItems, while Items keeps returning m_Items.
            SearchString = string.Empty;

            OnPropertyChanged("IsSearchAvailable");
            OnPropertyChanged("IsSaveDataAvailable");
        }
    }
}
