/*
 * Backs the World Items tab. Double-clicking runs FocusItemInScene, which selects each registered
 * scene object whose GUID matches the world item selected in the helper and then calls
 * FocusSelected(4f).
 */
using EoCPlugin;
using BelraLor;
using BelraLor.Commands;
using AlnoTix;
using System.Windows.Input;

namespace EoCUI.TEAnalyzer.MVVM.ViewModels
{
    internal class WorldItemsViewModel : AbstractViewModel
    {
        public TEAnalyzerHelper Helper { get; }
        public string TabName { get; } = "World Items";


        public WorldItemsViewModel(TEAnalyzerHelper helper)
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
            // The helper's SelectedWorldItem is read on each pass, so it must be non-null whenever
            // the command runs.
            foreach (var item in EntityRegistry.Instance.RegisteredObjects)
            {
                if (item.GUID == Helper.SelectedWorldItem.GUID)
                {
                    SelectionManager.Instance.Select(item, true);
                    SelectionManager.Instance.FocusSelected(4f);
                }
            }
        }
    }
}
