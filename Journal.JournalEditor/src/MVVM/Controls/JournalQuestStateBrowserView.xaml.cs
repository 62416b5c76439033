/*
 * Code-behind for a list of quest states: selecting an item opens its editor, and pressing Delete
 * on a quest state asks its quest page to remove it.
 */
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Quest;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Quest;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Journal.JournalEditor.MVVM.Controls
{
    public partial class JournalQuestStateBrowserView : UserControl
    {
        public JournalQuestStateBrowserView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Callback function for list box item selected, to open the page editor.
        /// </summary>
        private void OnListBoxItemSelected(object sender, RoutedEventArgs e)
        {
            // Only reacts when the item becomes selected, and only for items whose data context is
            // an AbstractItemViewModel.
            if(sender is ListBoxItem listBoxItem && listBoxItem.IsSelected)
            {
                AbstractItemViewModel itemViewModel = listBoxItem.DataContext as AbstractItemViewModel;
                if (itemViewModel != null)
                    itemViewModel.OpenEditor();
            }
        }

        /// <summary>
        /// Callback function for list box item keydowns, to detect the DELETE key (removal).
        /// </summary>
        private void OnListBoxItemKeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Delete)
            {
                JournalQuestState questState = (sender as FrameworkElement)?.DataContext as JournalQuestState;
                if(questState != null)
                {
                    if(questState.AbstractPage is JournalQuestPage questPage)
                    {
                        // Comparing with true treats a missing command as unable to run; states on
                        // any page other than a JournalQuestPage are never removed.
                        if(questPage.RemoveQuestStateCommand?.CanExecute(questState) == true)
                        {
                            questPage.RemoveQuestStateCommand.Execute(questState);
                        }
                    }
                }
                else
                {
                    // Delete on an element that carries no quest state is marked handled, which
                    // stops it from routing further; after a removal attempt the event stays
                    // unhandled.
                    e.Handled = true;
                }
            }
        }
    }
}
