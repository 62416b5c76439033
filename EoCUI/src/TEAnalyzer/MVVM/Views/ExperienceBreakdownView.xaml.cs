/*
 * Filters the items shown by the view: chart points whose Y value is zero are hidden, and all
 * other items are left as they arrive.
 */
using EoCPlugin;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace EoCUI.TEAnalyzer.MVVM.Views
{
    /// <summary>
    /// Interaction logic for ExperienceBreakdownView.xaml
    /// </summary>
    public partial class ExperienceBreakdownView : UserControl
    {
        public ExperienceBreakdownView()
        {
            InitializeComponent();
        }

        private void CollectionFilter(object sender, System.Windows.Data.FilterEventArgs e)
        {
            var point = e.Item as ChartData;
            // Items that are not ChartData return without setting e.Accepted, so they keep
            // whatever value it already holds.
            if (point == null)
            {
                return;
            }

            // Only an exact zero is rejected; a point with Y of 3 keeps its existing acceptance.
            if (point.Y == 0)
            {
                e.Accepted = false;
            }
        }
    }
}
