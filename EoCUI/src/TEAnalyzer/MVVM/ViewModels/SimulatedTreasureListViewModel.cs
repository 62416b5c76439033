/*
 * Backs the Simulated Treasure List tab. Its double-click command selects the registered scene
 * object whose GUID matches the simulated treasure selected in the helper. It only selects the
 * object and does not call FocusSelected.
 */
using EoCPlugin;
using BelraLor;
using BelraLor.Commands;
using AlnoTix;
using System.Windows.Input;

namespace EoCUI.TEAnalyzer.MVVM.ViewModels
{
    internal class SimulatedTreasureListViewModel : AbstractViewModel
    {
        public TEAnalyzerHelper Helper { get; }
        public string TabName { get; } = "Simulated Treasure List";


        public SimulatedTreasureListViewModel(TEAnalyzerHelper helper)
        {
            Helper = helper;
        }

        public ICommand DoubleClickedCommand
        {
            get
            {
                return new DelegateCommand(execute =>
                {
                    FocusItemInScene();
                });
            }
        }

        public void FocusItemInScene()
        {
            // Each registered object is compared against the helper's current selection, which
            // must be non-null when the command runs.
            foreach (var item in EntityRegistry.Instance.RegisteredObjects)
            {
                if (item.GUID == Helper.SelectedSimulatedTreasure.GUID)
                {
                    SelectionManager.Instance.Select(item, true);
                }
            }
        }
    }
}
