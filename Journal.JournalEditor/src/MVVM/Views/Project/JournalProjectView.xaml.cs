using System.Windows;
using System.Windows.Controls;
using Journal.JournalEditor.MVVM.ViewModels;

namespace Journal.JournalEditor.MVVM.Views.Project
{
    /// <summary>
    /// The browser: each project with its journal containers; a button opens the editor page of its
    /// container. DataContext is the JournalBrowser.
    /// </summary>
    public partial class JournalProjectView : UserControl
    {
        public JournalProjectView()
        {
            InitializeComponent();
        }

        private void OnOpenEditor(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement)?.Tag as AbstractItemViewModel)?.OpenEditor();
        }
    }
}
