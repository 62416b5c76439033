using System;

namespace NodeGraph
{
    /// <summary>
    /// A class that provides data for all events related to a Node
    /// </summary>
    public sealed class NodeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the NodeEventArgs class.
        /// </summary>
        /// <param name="node">The Node associated with this event</param>
        public NodeEventArgs( Node node )
        {
            // The node is stored as given, so a null node is passed on to handlers unchanged.
            Node = node;
        }

        /// <summary>
        /// Gets a value indicating the Node associated with this event
        /// </summary>
        public Node Node { get; private set; }
    }

    /// <summary>
    /// A class that provides data about the child nodes that will be deleted from
    /// a node, when the parent node is deleted
    /// </summary>
    public sealed class AcceptNodeEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the AcceptNodeEventArgs class.
        /// </summary>
        /// <param name="nodes">The Nodes that will be deleted</param>
        public AcceptNodeEventArgs( System.Collections.Generic.IEnumerable<Node> nodes )
        {
            // The sequence is kept as given and not copied, so a lazy query is evaluated again
            // each time a handler enumerates it.
            Nodes = nodes;
        }

        /// <summary>
        /// Initializes a new instance of the AcceptNodeEventArgs class.
        /// </summary>
        /// <param name="nodes">The Nodes that will be deleted</param>
        /// <param name="cancel">True, to cancel the event</param>
        public AcceptNodeEventArgs( System.Collections.Generic.IEnumerable<Node> nodes, bool cancel ) : base( cancel )
        {
            // Cancel starts at the passed value, so a handler sees the caller's default and can
            // still change it.
            Nodes = nodes;
        }


        /// <summary>
        /// Gets a value indicating the Nodes that will be deleted
        /// </summary>
        public System.Collections.Generic.IEnumerable<Node> Nodes { get; private set; }
    }
}
