using System.Collections.Generic;
using System.Linq;

namespace UiLibrary.Controls
{
    /// <summary>
    /// Node of a UiLibrary TreeView: Text identifies it (for example a path), DisplayText is shown.
    /// </summary>
    public class TreeViewNode
    {
        private bool isSelected;

        public TreeViewNode(string text, string displayText, params TreeViewNode[] children)
        {
            Text = text;
            DisplayText = displayText;
            Children = children?.Where(child => child != null).ToList() ?? new List<TreeViewNode>();
            Children.ForEach(child => child.Parent = this);
        }

        public string Text { get; }

        public string DisplayText { get; }

        public List<TreeViewNode> Children { get; }

        public TreeViewNode Parent { get; private set; }

        public bool IsExpanded { get; set; }

        internal TreeView Tree { get; set; }

        /// <summary>
        /// Selecting a node deselects every other node of its tree.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (value && Tree != null)
                {
                    Tree.DeselectAll();
                }
                isSelected = value;
                Tree?.Invalidate();
            }
        }

        internal int Level => Parent == null ? 0 : Parent.Level + 1;
    }
}
