/*
 * Exposes the shared helper's formatted total experience and total experience percentage strings
 * to the Experience Breakdown tab, reading them from the helper on every get.
 */
using EoCPlugin;
using BelraLor;

namespace EoCUI.TEAnalyzer.MVVM.ViewModels
{
    internal class ExperienceBreakdownViewModel : AbstractViewModel
    {
        public TEAnalyzerHelper Helper { get; }

        public string TotalExp { get { return Helper.UITotalExp; } private set { } }

        public string TotalExpPercentage { get { return Helper.UITotalExpPercentage; } private set { } }

        public string TabName { get; } = "Experience Breakdown";

        public ExperienceBreakdownViewModel(TEAnalyzerHelper helper)
        {
            Helper = helper;
        }
    }
}
