/*
 * Drives the find panel's focus. Its text box is focused each time its visibility changes, and its
 * text is selected when it gains focus. Focus goes back to the plugin window when the view
 * unloads.
 */
using System.Windows;
using System.Windows.Controls;
using UiLibrary;

namespace Stats.StatsEditor.MVVM.Views.Find
{
    public partial class FindView : UserControl
    {
        public FindView()
        {
            InitializeComponent();

            FindTextBox.IsVisibleChanged += OnFindTextBoxVisibleChanged;

            Unloaded += (sender, args) =>
            {
                MacrosHelper.GetPlugin<StatsEditorPlugin>().FocusWindow();
            };
        }

        private void OnFindTextBoxVisibleChanged(object sender, DependencyPropertyChangedEventArgs eventArgs)
        {
            // Focusing is queued on the dispatcher rather than done inside the visibility
            // callback, so it runs after the pending layout and visibility work.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                FindTextBox.Focus();
            }));
        }

        /// <summary>
        /// Selecting all of the existing text lets the next keystroke replace the previous query.
        /// </summary>
        private void OnFindTextBoxGotFocus(object sender, RoutedEventArgs eventArgs)
        {
            var textBox = (TextBox)sender;
            if (textBox != null)
            {
                textBox.Focus();
                textBox.SelectAll();
            }
        }
    }
}
