/*
 * A browser tree with a search box. Typing while focus is elsewhere in the view sends keyboard
 * focus to the search box. Enter or a double-click on a tree item passes that item's data context
 * to a bindable open command. A button click pops up that button's own context menu.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Stats.StatsEditor.MVVM.Views.StatsBrowser
{
    public sealed partial class StatsBrowserView : UserControl
    {
        /// <summary>
        /// A bindable command for opening items. Its default is null, and in that case Enter and
        /// double-click do nothing.
        /// </summary>
        public static readonly DependencyProperty OpenProjectItemCommandProperty
            = DependencyProperty.Register(
                nameof(OpenProjectItemCommand),
                typeof(ICommand),
                typeof(StatsBrowserView),
                new PropertyMetadata(null));

        public ICommand OpenProjectItemCommand
        {
            get { return (ICommand)GetValue(OpenProjectItemCommandProperty); }
            set { SetValue(OpenProjectItemCommandProperty, value); }
        }

        public StatsBrowserView()
        {
            InitializeComponent();

            PreviewKeyDown += OnStatsBrowserPreviewKeyDown;
        }

        private void OnStatsBrowserPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are ignored when focus is outside this view or is already in the search box, so
            // normal typing there is not disturbed.
            if (!IsKeyboardFocusWithin || Equals(Keyboard.FocusedElement, SearchTextBox))
            {
                return;
            }

            // OEM punctuation keys and the numpad multiply key count as search input, alongside
            // letters and digits.
            bool isPunctuation = e.Key == Key.Oem102
                                 || e.Key == Key.Oem6
                                 || e.Key == Key.OemComma
                                 || e.Key == Key.Oem4
                                 || e.Key == Key.Oem2
                                 || e.Key == Key.Oem7
                                 || e.Key == Key.Oem1
                                 || e.Key == Key.Multiply;

            // Uses the contiguous Key enum ranges A–Z, D0–D9 and NumPad0–NumPad9, so each range
            // check covers every key in it.
            bool isLetterOrDigit = (e.Key >= Key.A && e.Key <= Key.Z)
                                   || (e.Key >= Key.D0 && e.Key <= Key.D9)
                                   || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9);

            // Space and Backspace also redirect focus, so a search can be edited without clicking
            // the box first. Arrow keys and Enter are left for tree navigation.
            if (isLetterOrDigit || isPunctuation || e.Key == Key.Space || e.Key == Key.Back)
            {
                Keyboard.Focus(SearchTextBox);
            }
        }

        private void ClearSearchTextOnClick(object sender, RoutedEventArgs e)
        {
            SearchTextBox.Clear();
        }

        private void TreeViewItemOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                OpenProjectItem((sender as FrameworkElement)?.DataContext);
            }
        }

        private void TreeViewItemOnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            OpenProjectItem((sender as FrameworkElement)?.DataContext);
        }

        /// <summary>
        /// CanExecute is checked with the same data context that Execute then receives, so a bound
        /// command can reject items it cannot open.
        /// </summary>
        private void OpenProjectItem(object projectIemDataContext)
        {
            var command = OpenProjectItemCommand;
            if (command != null && command.CanExecute(projectIemDataContext))
            {
                command.Execute(projectIemDataContext);
            }
        }

        /// <summary>
        /// Opens the element's context menu on a normal click, anchored to that element. The
        /// placement target is only reassigned when it differs.
        /// </summary>
        private void AddNewProjectItemOnClick(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var contextMenu = element.ContextMenu;

            if (!ReferenceEquals(contextMenu.PlacementTarget, element))
                contextMenu.PlacementTarget = element;

            contextMenu.IsOpen = true;
        }
    }
}
