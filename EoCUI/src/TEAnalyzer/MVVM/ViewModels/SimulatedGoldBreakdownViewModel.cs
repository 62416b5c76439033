/*
 * Exposes the shared helper's formatted total gold and total value strings to the Simulated Gold
 * Breakdown tab, reading them from the helper on every get.
 */
using EoCPlugin;
using BelraLor;

namespace EoCUI.TEAnalyzer.MVVM.ViewModels
{
    internal class SimulatedGoldBreakdownViewModel : AbstractViewModel
    {
        public TEAnalyzerHelper Helper { get; }

        public string TotalGold { get { return Helper.UITotalGold; } private set { } }

        public string TotalValue { get { return Helper.UITotalValue; } private set { } }

        public string TabName { get; } = "Simulated Gold Breakdown";

        public SimulatedGoldBreakdownViewModel(TEAnalyzerHelper helper)
        {
            Helper = helper;
        }
    }
}
