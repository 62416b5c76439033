using System.Collections.Generic;
using System.Windows.Controls;

namespace WorldOutlinerPlugin.WorldOutliner.MVVM.Controls
{
    /// <summary>
    /// Parameter of MultiSelectTreeView.SelectionChangedCommand: the items that the change
    /// selected, the ones it deselected, and whether it replaced the whole selection.
    /// </summary>
    public sealed class MultiSelectTreeViewSelectionArgs
    {
        public MultiSelectTreeViewSelectionArgs(MultiSelectTreeView treeView, List<TreeViewItem> selectedItems, List<TreeViewItem> deselectedItems, bool replacesSelection)
        {
            TreeView = treeView;
            SelectedItems = selectedItems;
            DeselectedItems = deselectedItems;
            ReplacesSelection = replacesSelection;
        }

        public MultiSelectTreeView TreeView { get; }

        public List<TreeViewItem> SelectedItems { get; }

        public List<TreeViewItem> DeselectedItems { get; }

        public bool ReplacesSelection { get; }
    }
}
