using UiLibrary.Documents;

namespace UiLibrary.Views
{
    /// <summary>
    /// Document view that keeps the scroll offset of the expandable lists inside it, so the offset
    /// survives the lists being rebuilt.
    /// </summary>
    public abstract class ScrollableDocumentView : DocumentView
    {
        protected ScrollableDocumentView(Document document)
            : base(document)
        {
        }

        public virtual int ExpandableListScrollOffset { get; set; }
    }
}
