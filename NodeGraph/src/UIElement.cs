namespace NodeGraph
{
    /// <summary>
    /// A representation for a user interface element: Node, NodeConnector, or NodeConnection.
    /// </summary>
    public interface UIElement
    {
        /// <summary>
        /// Lets handlers tell element kinds apart without type checks or casts.
        /// </summary>
        UIElementType UIElementType { get; }
    }

    public enum UIElementType
    {
        Node,
        NodeConnector,
        NodeConnection,
        NodeSelection,
        NodeGroup,
    }
}
