namespace UiLibrary.Controls
{
    /// <summary>
    /// Row of a VerticalCategoryList: either a category header, which collapses and expands its
    /// children, or an item under a category.
    /// </summary>
    public class VerticalCategoryListItem
    {
        public VerticalCategoryListItem(object data, string text, VerticalCategoryList list, bool isCategory = false, bool isDraggable = false,
            bool isCollapsed = false, VerticalCategoryListItem parent = null, bool enabled = true)
        {
            Data = data;
            Text = text;
            List = list;
            IsCategory = isCategory;
            IsDraggable = isDraggable;
            IsCollapsed = isCollapsed;
            Parent = parent;
            Enabled = enabled;
        }

        public object Data { get; }

        public string Text { get; }

        public VerticalCategoryList List { get; }

        public bool IsCategory { get; }

        public bool IsDraggable { get; }

        public bool IsCollapsed { get; set; }

        public VerticalCategoryListItem Parent { get; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Nesting depth: 0 for a row without parent.
        /// </summary>
        internal int Level => Parent == null ? 0 : Parent.Level + 1;
    }
}
