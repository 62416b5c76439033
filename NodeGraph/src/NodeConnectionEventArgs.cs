using System;
using System.ComponentModel;

namespace NodeGraph
{
    /// <summary>
    /// A class that provides data about the NodeConnection of each event related to the node connection
	/// </summary>
    public sealed class NodeConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the NodeConnectionEventArgs class.
        /// </summary>
        /// <param name="connection">The NodeConnection associated with this event</param>
        public NodeConnectionEventArgs( NodeConnection connection )
        {
            // The connection is stored as given, and a handler may change it.
            Connection = connection;
        }

        /// <summary>
        /// Gets a value indicating the node connection associated with this event
        /// </summary>
        public NodeConnection Connection { get; private set; }
    }

    /// <summary>
    /// A class that provides data about the NodeConnection that will be deleted or created
    /// </summary>
    public sealed class AcceptNodeConnectionEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the AcceptNodeConnectionEventArgs class.
        /// </summary>
        /// <param name="connection">The NodeConnection that will be deleted</param>
        public AcceptNodeConnectionEventArgs( NodeConnection connection )
        {
            // Cancel starts false, so the operation goes ahead unless a handler sets Cancel.
            Connection = connection;
        }

        /// <summary>
        /// Initializes a new instance of the AcceptNodeConnectionEventArgs class.
        /// </summary>
        /// <param name="connection">The NodeConnection that will be deleted</param>
        /// <param name="cancel">True to cancel the event</param>
        public AcceptNodeConnectionEventArgs( NodeConnection connection, bool cancel )
            : base( cancel )
        {
            // The caller's default for Cancel is passed to the base class.
            Connection = connection;
        }


        /// <summary>
        /// Gets a value indicating the node connection that will be deleted
        /// </summary>
        public NodeConnection Connection { get; private set; }
    }
}
