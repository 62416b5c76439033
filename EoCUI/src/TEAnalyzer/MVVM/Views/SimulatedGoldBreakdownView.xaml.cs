/*
 * Code-behind for a WPF user control whose filter handler hides ChartData items with a Y value of
 * zero.
 */
using System.Windows.Controls;
using System.Windows.Data;
using EoCPlugin;

namespace EoCUI.TEAnalyzer.MVVM.Views {
	public partial class SimulatedGoldBreakdownView : UserControl {
		public SimulatedGoldBreakdownView() {
			InitializeComponent();
		}
		private void CollectionFilter(object sender, FilterEventArgs e) {
			ChartData chartData = e.Item as ChartData;
			// Non-ChartData items return early, keeping their current Accepted value.
			if (chartData == null) {
				return;
			}
			if (chartData.Y == 0) {
				e.Accepted = false;
			}
		}
	}
}
