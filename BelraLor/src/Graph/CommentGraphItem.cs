namespace BelraLor.Graph
{
    /// <summary>
    /// Represents a comment graph item.
    /// </summary>
    public abstract class CommentGraphItem : GraphItem
    {
        #region Construction

        private const string defaultTitle = "Comment";

        /// <summary>
        /// Minimal width of the comment.
        /// </summary>
        public const float MinWidth = 200;

        /// <summary>
        /// Minimal height of the comment.
        /// </summary>
        public const float MinHeight = 200;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentGraphItem"/> class.
        /// </summary>
        protected CommentGraphItem()
        {
            // A new comment starts with the default title and minimum size, and Clear restores the
            // same values, so both stay in step.
            Name = defaultTitle;
            Width = MinWidth;
            Height = MinHeight;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentGraphItem"/> class.
        /// </summary>
        /// <param name="other">The other <see cref="CommentGraphItem"/>.</param>
        protected CommentGraphItem(CommentGraphItem other)
            : base(other)
        {
        }

        #endregion

        #region GraphItem overrides

        /// <inheritdoc />
        public override bool IsNameValid(string newName)
        {
            // True if name wasn't changed
            if (Name == newName)
            {
                // Keeping the current name is always valid, even when that name would not pass the
                // checks below.
                return true;
            }

            // If the specified string is null, empty or consists only of white-space characters
            if (string.IsNullOrWhiteSpace(newName))
            {
                // Comments need visible text, so a null, empty or whitespace-only name is rejected
                // before the base check runs.
                return false;
            }

            return base.IsNameValid(newName);
        }

        /// <inheritdoc />
        public override void Clear()
        {
            base.Clear();
            // This runs after base.Clear so that the empty name and cleared state set there are
            // replaced with the comment defaults.
            Name = defaultTitle;
            Width = MinWidth;
            Height = MinHeight;
        }

        #endregion
    }
}
