/*
 * Lets the user pick a skeleton bone from a searchable tree while a preview highlights the current
 * bone. DataContext is expected to be a SkeletonViewModel. Each DataContext change rebuilds a
 * TreeViewItemsFilter over its skeleton, and setting SearchText runs that filter and then calls
 * SyncToModel. Typing outside the search box moves focus into it. Enter or a double-click on the
 * selected tree item raises SelectingCompleted. Both tree selection changes and the
 * SelectedBoneName setter repaint the highlight. Initialize empties and focuses the search box.
 */
using Genome.AnimEditor.Controls.SkeletonBoneSelector;
using Genome.AnimEditor.MVVM.ViewModels.SkeletonBoneSelector;
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace Genome.AnimEditor.MVVM.Views.SkeletonBoneSelector
{
    /// <summary>
    /// Interaction logic for SkeletonBoneSelector.xaml
    /// </summary>
    internal partial class SkeletonBoneSelector
    {
        /// <summary>
        /// Occurs when skeleton bone is selected.
        /// </summary>
        public event EventHandler SelectingCompleted;

        /// <summary>
        /// Gets <see cref="SkeletonPreviewPanel"/>.
        /// </summary>
        public SkeletonPreviewPanel SkeletonPreview
        {
            get
            {
                // The host's Child must be a SkeletonPreviewer; the cast throws otherwise.
                return ((SkeletonPreviewer) SkeletonPreviewerHost.Child).RenderFrame;
            }
        }

        private SkeletonViewModel skeletonViewModel
        {
            // Null when DataContext is unset or of another type, which is why every use below
            // guards with ?. or a null check.
            get { return DataContext as SkeletonViewModel; }
        }

        public string SelectedBoneName
        {
            get
            {
                return skeletonViewModel?.GetSelectedBoneName();
            }
            set
            {
                skeletonViewModel?.SelectBone(value);
                // The highlight is applied even with no view model; BoneNameClearOnClick passes an
                // empty name through here.
                SkeletonPreview.AnimationRenderFrame.HighlightSkeletonBone(value, highlightedBoneColor);
            }
        }

        private TreeViewItemsFilter filter;
        private string searchText = string.Empty;
        /// <summary>
        /// The one color used for every bone highlight in this control.
        /// </summary>
        private readonly Color highlightedBoneColor = Color.FromArgb(0, 1, 0, 0);

        /// <summary>
        /// Initializes a new instance of the <see cref="SkeletonBoneSelector"/> class.
        /// </summary>
        public SkeletonBoneSelector()
        {
            InitializeComponent();
            // DataContext can be set after construction, so the filter is built in the change
            // handler rather than here.
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Initializes. Makes <view cref="SkeletonBoneSelector"/> ready to use.
        /// </summary>
        public void Initialize()
        {
            SearchTextBox.Text = string.Empty;
            Keyboard.Focus(SearchTextBox);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // With no view model or no children the filter is null, and SearchText then skips
            // filtering.
            filter = skeletonViewModel != null && skeletonViewModel.Children.Any() ? new TreeViewItemsFilter(skeletonViewModel.Skeleton) : null;
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                // Filtering runs before SyncToModel, so the sync sees the tree state for the new
                // text.
                filter?.Run(searchText);
                skeletonViewModel?.SyncToModel();
            }
        }

        private void SkeletonBoneSelectorOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only redirects when focus is elsewhere; keys pressed inside the search box reach it
            // as usual.
            if (!Equals(Keyboard.FocusedElement, SearchTextBox))
            {
                var someSymbolKeys = e.Key == Key.Oem102 || e.Key == Key.Oem6 || e.Key == Key.OemComma || e.Key == Key.Oem4 || e.Key == Key.Oem2 || e.Key == Key.Oem7 || e.Key == Key.Oem1 || e.Key == Key.Multiply;
                // Letter and digit keys are tested by their key ranges.
                var letterOrDigitKeys = (e.Key >= Key.A && e.Key <= Key.Z) || (e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.Divide);
                // The NumPad0..Divide range also covers the keypad operator and decimal keys;
                // e.Handled is not set, so the key event continues its route.
                if (letterOrDigitKeys || someSymbolKeys || e.Key == Key.Space || e.Key == Key.Back)
                {
                    Keyboard.Focus(SearchTextBox);
                }
            }
        }

        private void SkeletonBoneSelectorOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // Left and Right are marked handled here, so elements above this control don't
                // receive them.
                e.Handled = true;
            }
        }

        private void ClearSearchTextOnClick(object sender, RoutedEventArgs e)
        {
            SearchTextBox.Clear();
        }

        private void TreeViewItemOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter only completes selection on an item that is already selected.
                SelectItem((TreeViewItem) sender);
            }
        }

        private void TreeViewItemOnMouseDblClick(object sender, MouseButtonEventArgs e)
        {
            SelectItem((TreeViewItem) sender);
        }

        private void SelectItem(TreeViewItem item)
        {
            // MouseDoubleClick is raised on each enclosing TreeViewItem as well; the IsSelected
            // test lets only the selected item complete the selection.
            if (item != null && item.IsSelected)
            {
                SelectingCompleted?.Invoke(this, System.EventArgs.Empty);
            }
        }

        private void BoneNameClearOnClick(object sender, RoutedEventArgs e)
        {
            // Goes through the setter, so the view model and the preview both get an empty bone
            // name.
            SelectedBoneName = string.Empty;
        }

        private void SkeletonTreeOnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Reads the bone from the view model rather than from e.NewValue; with no view model,
            // an empty name is highlighted.
            var boneName = skeletonViewModel != null ? skeletonViewModel.GetSelectedBoneName() : string.Empty;
            SkeletonPreview.AnimationRenderFrame.HighlightSkeletonBone(boneName, highlightedBoneColor);
        }
    }
}
