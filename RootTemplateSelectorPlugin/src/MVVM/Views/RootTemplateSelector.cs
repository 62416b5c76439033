namespace RootTemplateSelectorPlugin.MVVM.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using BelraLor;
    using AlnoTix;
    using UiLibrary;
    using ViewModels;

    /// <summary>
    /// Provides an API that's consumed by the XAML engine to adapt to the usage of the tool.
    /// </summary>
    [TemplatePart(Name = "PART_RootTemplateTreeView", Type = typeof(TreeView))]
    [TemplatePart(Name = "PART_QuickAccessPanel", Type = typeof(RootTemplateQuickAccessPanel))]
    [TemplatePart(Name = "PART_SearchTextBox", Type = typeof(TextBox))]
    public sealed class RootTemplateSelector : Control
    {
        // TreeView that lists the available RootTemplates
        private TreeView elementsTree;

        // Quick Access Filtered Panel: List of favourites and recently used Root Templates
        private RootTemplateQuickAccessPanel quickAccessPanel;

        // Search Bar
        private TextBox searchTextBox;

        // Properties
        public TextBox SearchTextBox
        {
            // Null until OnApplyTemplate finds PART_SearchTextBox.
            get => searchTextBox;
        }

        // Events
        public event EventHandler SelectionCompleted;
        /// <summary>
        /// Raised on Escape. Nothing is recorded as recent.
        /// </summary>
        public event EventHandler SelectionCanceled;

        // Dependency Properties
        public static readonly DependencyProperty SelectedRootTemplateProperty = DependencyProperty.Register(nameof(SelectedRootTemplate), typeof(Entity), typeof(RootTemplateSelector), new PropertyMetadata(null));
        /// <summary>
        /// Executed with the tree's new selected item. It is the only path from the tree to the
        /// view model.
        /// </summary>
        public static readonly DependencyProperty SelectedChangedCommandProperty = DependencyProperty.Register(nameof(SelectedChangedCommand), typeof(ICommand), typeof(RootTemplateSelector), new PropertyMetadata(null));

        // DependencyProperty Getter and Setter for Selected Entity Template
        public Entity SelectedRootTemplate
        {
            get => (Entity)GetValue(SelectedRootTemplateProperty);
            set => SetValue(SelectedRootTemplateProperty, value);
        }
        public ICommand SelectedChangedCommand
        {
            get => (ICommand)GetValue(SelectedChangedCommandProperty);
            set => SetValue(SelectedChangedCommandProperty, value);
        }

        static RootTemplateSelector() => DefaultStyleKeyProperty.OverrideMetadata(typeof(RootTemplateSelector), new FrameworkPropertyMetadata(typeof(RootTemplateSelector)));

        // Setup an event handler that will record every completed selection as a use.
        public RootTemplateSelector()
        {
            // Set before any binding resolves so template bindings find the view model
            // immediately.
            DataContext = new RootTemplateSelectorViewModel();

            // Every completion route (Return, double click, quick-access pick) goes through this
            // event, so each one records a usage. A completion with nothing selected records
            // nothing.
            SelectionCompleted += (sender, args) =>
            {
                if (SelectedRootTemplate != null)
                {
                    QuickAccessPanelRootTemplatesProvider.Instance.RegisterUsage(SelectedRootTemplate);
                }
            };
        }
        /// <summary>
        /// Can run more than once when the template is reapplied. Handlers are detached from the
        /// old parts first so none is subscribed twice or keeps an old part alive.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Remove the event callback on each event pair before reassigning the elements.
            if (elementsTree != null)
            {
                elementsTree.SelectedItemChanged -= ElementsTreeOnSelectedItemChanged;
                elementsTree.MouseDoubleClick -= ElementsTreeOnMouseDoubleClick;
            }

            if (quickAccessPanel != null)
            {
                quickAccessPanel.SelectedChanged -= QuickAccessPanelOnSelectedChanged;
            }

            // Missing parts yield null and the matching features are simply not wired up.
            elementsTree = GetTemplateChild("PART_RootTemplateTreeView") as TreeView;
            quickAccessPanel = GetTemplateChild("PART_QuickAccessPanel") as RootTemplateQuickAccessPanel;
            searchTextBox = GetTemplateChild("PART_SearchTextBox") as TextBox;

            if (elementsTree != null)
            {
                elementsTree.SelectedItemChanged += ElementsTreeOnSelectedItemChanged;
                elementsTree.MouseDoubleClick += ElementsTreeOnMouseDoubleClick;
            }

            if (quickAccessPanel != null)
            {
                quickAccessPanel.SelectedChanged += QuickAccessPanelOnSelectedChanged;
            }
        }

        /// <summary>
        /// A quick-access pick confirms at once, with no separate Return or double click needed.
        /// </summary>
        private void QuickAccessPanelOnSelectedChanged(object sender, EventArgs eventArgs)
        {
            // Forward the Quick Access List's selected Root Template.
            SelectedRootTemplate = quickAccessPanel.SelectedRootTemplate;
            SelectionCompleted?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Double clicks bubble up from nested trees, which is why the owner check follows.
        /// </summary>
        private void ElementsTreeOnMouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            // Only process left-mouse button
            if (args.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // Only double clicks on an item's text complete the selection.
            if (args.OriginalSource.GetType() == typeof(TextBlock))
            {
                // Double clicks on expander glyphs or item padding are ignored, because only a
                // TextBlock source passes the check above.
                var sourceElement = args.OriginalSource as DependencyObject;
                var ownerTreeView = sourceElement?.GetParentOfType<TreeView>();

                // Only emit if the selection matches the template's element tree and not the favourite lists's.
                if (ownerTreeView == elementsTree)
                {
                    SelectionCompleted?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Selection in the tree only previews; it does not complete the choice.
        /// </summary>
        private void ElementsTreeOnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> args)
        {
            // Commands may not be assigned in critical scenarios such as initialization and closing the tool.
            // ReSharper disable once PossibleNullReferenceException
            if (SelectedChangedCommand?.CanExecute(args.NewValue) ?? false)
            {
                // The null case was already excluded by CanExecute above.
                SelectedChangedCommand.Execute(args.NewValue);
            }
        }

        // Handle the confirm, focus-navigation and cancel keys before the child elements do.
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Match the desired special keys
            switch (e.Key)
            {
                // Confirm
                case Key.Return:
                    // Marked handled so child controls such as the tree do not also act on Return.
                    e.Handled = true;
                    SelectionCompleted?.Invoke(this, EventArgs.Empty);
                    break;

                // Move focus
                case Key.Tab:
                    
                    // Tab is handled by hand, so default traversal cannot leave the selector's
                    // bounds.
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        MoveFocus(FocusNavigationDirection.Previous);
                    }
                    else
                    {
                        MoveFocus(FocusNavigationDirection.Next);
                    }

                    // Always handled, even when MoveFocus declines to move, so focus never escapes
                    // the control.
                    e.Handled = true;
                    break;

                // Cancel
                case Key.Escape:
                    e.Handled = true;
                    SelectionCanceled?.Invoke(this, EventArgs.Empty);
                    break;
            }

            // base runs after the switch for every key; the keys handled above are already marked
            // handled.
            base.OnPreviewKeyDown(e);
        }

        // Performs the Tab key functionality of going through the UIElements
        private void MoveFocus(FocusNavigationDirection direction)
        {
            // Focus stops at both ends of the control instead of wrapping: forward stops at a tree
            // item, backward stops at the search box.
            var request = new TraversalRequest(direction);

            // Apply focus
            var focusedElement = Keyboard.FocusedElement as UIElement;

            // Don't request focus changes without a focused element, forward from a tree item or backward from the search box
            if (focusedElement == null
                || (focusedElement is TreeViewItem && direction == FocusNavigationDirection.Next)
                || (Equals(focusedElement, searchTextBox) && direction == FocusNavigationDirection.Previous))
            {
                // Returning leaves focus where it is.
                return;
            }

            // ReSharper disable once PossibleNullReferenceException
            focusedElement.MoveFocus(request);
        }
    }
}
