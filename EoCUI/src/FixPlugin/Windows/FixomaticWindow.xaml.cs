using System.Windows;
using EoCUI.FixPlugin.MVVM.ViewModels;

namespace EoCUI.FixPlugin.Windows
{
    /// <summary>
    /// The Fix-o-matic window: one tab per tool and the shared output below; closing it cleans up
    /// what its tools left in the level.
    /// </summary>
    public partial class FixomaticWindow : Window
    {
        public FixomaticWindow()
        {
            DataContext = new FixomaticViewModel();
            InitializeComponent();
            Closed += (sender, e) => (DataContext as FixomaticViewModel)?.Dispose();
        }
    }
}
