/*
 * Holds the bindable state of one node in the root template tree: its name, whether it is expanded
 * and whether it is selected, plus its child nodes. Each setter raises OnPropertyChanged only when
 * the value actually changes.
 */
namespace RootTemplateSelectorPlugin.MVVM.ViewModels
{
    using System.Collections.Generic;
    using BelraLor;

    /// <summary>
    /// Node of the selector's template tree: a named, expandable item with child nodes.
    /// </summary>
    public class TreeViewItemViewModel : AbstractViewModel
    {
        private string name;
        private bool isExpanded;
        private bool isSelected;

        public string Name
        {
            get => name;
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// A plain List raises no collection-change notifications, so a bound view shows only the
        /// children present when it read the list.
        /// </summary>
        public List<TreeViewItemViewModel> Children { get; } = new List<TreeViewItemViewModel>();
    }
}
