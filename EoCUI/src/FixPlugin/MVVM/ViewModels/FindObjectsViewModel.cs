/*
 * Backs the Find objects tab, whose property text, value text and whole-word flag are bound
 * properties. FindObjects walks every entity in the EntityRegistry and hands each one to
 * FindEntity together with the output file and a StringBuilder. The gathered text ends up in the
 * owner's Output and, when the write succeeds, in FindOutput.txt under the editor data path.
 */
using EoCPlugin;
using EoCUI.FixPlugin.Helpers;
using BelraLor.Commands;
using DortaLor;
using LSFrameworkPluginCSharp;
using AlnoTix;
using BelraLor;
using System.Text;
using System.Windows.Input;

namespace EoCUI.FixPlugin.MVVM.ViewModels
{
    public partial class FindObjectsViewModel : AbstractViewModel
    {
        public string TabName { get; } = "Find objects";

        private string m_PropertyText = "";
        private string m_ValueText = "";
        private bool m_SearchWholeWord = false;

        public FixomaticViewModel Owner { get; private set; }

        public ICommand FindObjectsCommand { get { return new DelegateCommand((execute) => { FindObjects(); }); } }
        /// <summary>
        /// The clear commands go through the setters, so bound views are notified.
        /// </summary>
        public ICommand ClearPropertyTextCommand { get { return new DelegateCommand((execute) => { PropertyText = ""; }); } }
        public ICommand ClearValueTextCommand { get { return new DelegateCommand((execute) => { ValueText = ""; }); } }

        public FindObjectsViewModel(FixomaticViewModel owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// The setter raises PropertyChanged only when the value actually changes. ValueText and
        /// SearchWholeWord follow the same pattern.
        /// </summary>
        public string PropertyText
        {
            get { return m_PropertyText; }
            set
            {
                if (value != m_PropertyText)
                {
                    m_PropertyText = value;
                    OnPropertyChanged(nameof(PropertyText));
                }
            }
        }

        public string ValueText
        {
            get { return m_ValueText; }
            set
            {
                if (value != m_ValueText)
                {
                    m_ValueText = value;
                    OnPropertyChanged(nameof(ValueText));
                }
            }
        }

        public bool SearchWholeWord
        {
            get { return m_SearchWholeWord; }
            set
            {
                if (m_SearchWholeWord != value)
                {
                    m_SearchWholeWord = value;
                    OnPropertyChanged(nameof(SearchWholeWord));
                }
            }
        }

        /// <summary>
        /// An IOException anywhere in the walk is reported as a failure to write the file. Output
        /// is still set from whatever text was gathered, and the progress bar is still closed.
        /// </summary>
        private void FindObjects()
        {
            IMessageService messageService = ToolFramework.Instance.MessageService;

            var outputPath = ToolFramework.Instance.EditorDataPath + "FindOutput.txt";
            ProgressBarWindowWrapper progressBar = ProgressBarWindow.CreateThreaded();

            StringBuilder output = new StringBuilder();
            try
            {
                progressBar.SetProgressValuePercentage(0.0f);

                var writeToFile = BelraLor.IO.File.CreateText((BelraLor.Path)outputPath);

                // Progress is counter over the registry's count. For example, 3 of 12 entities
                // gives 0.25.
                int total = EntityRegistry.Instance.GetEntityCount(), counter = 0;
                foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
                {
                    FindEntity(writeToFile, output, entity);
                    progressBar.SetProgressValuePercentage((float)(++counter)/(float)total);
                }

                writeToFile.Close();

                messageService.PostWarningMessage("[Fix-o-matic] Output written to " + outputPath);
                // On success "Done!" is posted here as a warning and again as info below.
                messageService.PostWarningMessage("Done!");
            }
            catch (System.IO.IOException)
            {
                messageService.PostErrorMessage(string.Format("Failed to write output to file '{0}'!", outputPath));
            }

            Owner.Output = output.ToString();
            progressBar.Close();

            messageService.PostInfoMessage("Done!");
        }
    }
}
