/*
 * Backs the Experience Gains tab: a double-click command finds the scene object whose GUID matches
 * the experience-gains row selected in the helper, selects it and focuses the view on it.
 */
using EoCPlugin;
using BelraLor;
using BelraLor.Commands;
using DortaLor;
using AlnoTix;
using System.Windows.Input;

namespace EoCUI.TEAnalyzer.MVVM.ViewModels
{
    internal class ExperienceGainsViewModel : AbstractViewModel
    {
        public TEAnalyzerHelper Helper { get; }
        public string TabName { get; } = "Experience Gains";


        public ExperienceGainsViewModel(TEAnalyzerHelper helper)
        {
            Helper = helper;
        }

        public ICommand DoubleClickedCommand
        {
            get
            {
                // A new command is built on each read of the property, and the command parameter
                // is ignored.
                return new DelegateCommand(execute =>
                {
                    FocusItemInScene();
                });
            }
        }

        public void FocusItemInScene()
        {
            // Every registered object is scanned, and each one with a matching GUID is selected
            // and focused in turn; the helper must have a selected row when the command runs.
            foreach (var item in EntityRegistry.Instance.RegisteredObjects)
            {
                if (item.GUID == Helper.SelectedExperienceGains.GUID)
                {
                    SelectionManager.Instance.Select(item, true);
                    SelectionManager.Instance.FocusSelected(4f);
                }
            }
        }
    }
}
