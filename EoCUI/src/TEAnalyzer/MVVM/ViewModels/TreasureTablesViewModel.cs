/*
 * Holds the shared helper and the tab title for the Treasure Tables tab, with no commands or logic
 * of its own.
 */
using EoCPlugin;
using BelraLor;

namespace EoCUI.TEAnalyzer.MVVM.ViewModels
{
    internal class TreasureTablesViewModel : AbstractViewModel
    {
        public TEAnalyzerHelper Helper { get; }
        public string TabName { get; } = "Treasure Tables";


        public TreasureTablesViewModel(TEAnalyzerHelper helper)
        {
            Helper = helper;
        }
    }
}
