/*
 * Shared base for each resource tab: it keeps the tab name, the search text and a byte total, and
 * offers refresh and clear-search commands. Every write to SearchString raises a notification and
 * then calls the derived Search, so each assignment, including clearing, runs the filter again.
 * SaveToFile writes export text to a .txt file the user picks and asks before replacing an
 * existing file.
 */
using System.Windows.Input;

using BelraLor;
using BelraLor.Commands;
using BelraLor.IO;

namespace GalroTec.ResourceUsagePanel.MVVM.ViewModels
{
    public abstract class ResourceUsageBaseItemViewModel : AbstractViewModel
    {
        uint m_TotalMemoryBytes;
        string m_SearchString;

        // data description properties
        public abstract bool IsSearchAvailable { get; }

        public abstract bool IsSaveDataAvailable { get; }

        // commands
        public abstract void RefreshData(object obj);

        /// <summary>
        /// Called from the SearchString setter with the value just assigned; implementations
        /// rebuild their filtered list and notify Items.
        /// </summary>
        protected abstract void Search(string searchString);
        protected abstract void CopySelectedRowStatsToClipboard(object obj);
        protected abstract void CopyStatsToClipboard(object obj);

        protected abstract string GetResourceStats();
        protected abstract void SaveAllStatsToFile(object obj);

        // ui tags
        public string TabName
        {
            get;
            private set;
        }

        public string SearchString
        {
            get
            {
                // Reads never return null.
                return m_SearchString != null ? m_SearchString : string.Empty;
            }
            set
            {
                m_SearchString = value;
                OnPropertyChanged("SearchString");
                // Search runs even when the new value equals the old one.
                Search(m_SearchString);
            }
        }

        public uint TotalMemoryBytes
        {
            get
            {
                return m_TotalMemoryBytes;
            }
            set
            {
                m_TotalMemoryBytes = value;

                OnPropertyChanged("TotalMemoryBytes");
            }
        }
        public uint TotalMemoryKilobytes
        {
            get
            {
                // Computed on each read with integer division, which truncates: 2,047 bytes reads
                // as 1.
                return TotalMemoryBytes / 1024;
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new DelegateCommand(RefreshData);
            }
        }

        public ICommand ClearTextCommand
        {
            get
            {
                return new DelegateCommand(ClearSearchField);
            }
        }

        protected ResourceUsageBaseItemViewModel(string name)
        {
            TabName = name;
            // Goes through the property, so a notification is raised during construction;
            // SearchString is left unset, so Search does not run here.
            TotalMemoryBytes = 0;
        }

        protected void SaveToFile(string dataString)
        {
            var dlg = new SaveFileDialog();
            dlg.Filter = "Text documents (.txt)|*.txt";
            dlg.DefaultExt = ".txt";
            var result = dlg.ShowDialog();
            var fileName = dlg.FileName;

            // Any other dialog result ends without writing.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                if (File.Exists(fileName))
                {
                    System.Windows.Forms.DialogResult messageBoxResult = System.Windows.Forms.MessageBox.Show("The file already exits. Overwrite it?", "Warning", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    // On Yes the existing file is deleted before writing; on No nothing is
                    // written.
                    if (messageBoxResult == System.Windows.Forms.DialogResult.Yes)
                    {
                        File.Delete(fileName);
                    }
                    else
                    {
                        return;
                    }
                }
                File.WriteAllText(fileName, dataString);
            }
        }
        protected void ClearSearchField(object obj)
        {
            // The setter reruns the derived Search, and Items falls back to the full list.
            SearchString = string.Empty;
        }
    }
}
