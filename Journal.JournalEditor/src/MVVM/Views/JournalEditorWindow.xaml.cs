/*
 * Binds the window to the editor view model and forwards its save, reload and close handlers to
 * that model's page commands, passing false from the single-page handlers and true from the All
 * handlers.
 */
using System.ComponentModel;
using System.Windows;

namespace Journal.JournalEditor.MVVM.Views
{
    /// <summary>
    /// The journal editor window: the project browser beside the open pages. DataContext is the
    /// JournalEditor view model; closing asks it to close its pages first.
    /// </summary>
    public partial class JournalEditorWindow : Window
    {
        public JournalEditorWindow(global::Journal.JournalEditor.MVVM.ViewModels.Editor.JournalEditor editor)
        {
            Editor = editor;
            // DataContext is set before InitializeComponent, so the bindings in the markup find
            // the editor as soon as they are created.
            DataContext = editor;
            InitializeComponent();
        }

        public global::Journal.JournalEditor.MVVM.ViewModels.Editor.JournalEditor Editor { get; }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The editor gets the same CancelEventArgs first, so any Cancel it sets is already in
            // place when base.OnClosing runs.
            Editor.EditorClosing(e);
            base.OnClosing(e);
        }

        private void OnSavePage(object sender, RoutedEventArgs e) => Editor.SavePagesCommand.Execute(false);

        private void OnSaveAll(object sender, RoutedEventArgs e) => Editor.SavePagesCommand.Execute(true);

        private void OnReloadPage(object sender, RoutedEventArgs e) => Editor.ReloadPagesCommand.Execute(false);

        private void OnReloadAll(object sender, RoutedEventArgs e) => Editor.ReloadPagesCommand.Execute(true);

        private void OnClosePage(object sender, RoutedEventArgs e) => Editor.ClosePagesCommand.Execute(false);

        private void OnCloseAll(object sender, RoutedEventArgs e) => Editor.ClosePagesCommand.Execute(true);
    }
}
