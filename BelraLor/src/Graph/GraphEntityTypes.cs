namespace BelraLor.Graph
{
    /// <summary>
    /// What lies under a point of a graph view.
    /// </summary>
    public enum GraphEntityTypes
    {
        Default,
        None,
        Graph,
        GraphItem,
        GraphView
    }

    /// <summary>
    /// Which part of a graph item lies under a point of a graph view.
    /// </summary>
    public enum GraphItemElementTypes
    {
        Default,
        GraphItem,
        Socket
    }
}
