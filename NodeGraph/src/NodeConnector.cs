using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;


namespace NodeGraph
{
    /// <summary>
    /// Provides state data for double clicking a node connector
	/// </summary>
    public sealed class NodeConnectorEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the NodeConnectorEventArgs class.
        /// </summary>
        /// <param name="connection">The connector associated with this event</param>
        public NodeConnectorEventArgs( NodeConnector connection )
        {
            Connector = connection;
        }

        /// <summary>
        /// Gets a value indicating the connector associated with this event
        /// </summary>
        public NodeConnector Connector { get; private set; }
    }

    /// <summary>
    /// Representation of a node connector
    /// </summary>
    [Serializable]
    [DataContract]
    public class NodeConnector : UIElement
    {
        #region Helper Variables
        private string m_Name;
        /// <summary>
        /// Kept as a field so the setter can stay private and still be serialized.
        /// </summary>
        [DataMember] private ConnectorType m_ConnectorType;
        [DataMember] public object Tag;
        #endregion

        /// <summary>
        /// Occurs when the connector is double clicked
        /// </summary>
        public event EventHandler<NodeConnectorEventArgs> DoubleClick;

        /// <summary>
        /// Gets a value indicating the node connector's UIElementType
        /// </summary>
        public UIElementType UIElementType { get { return UIElementType.NodeConnector; } }

        /// <summary>
        /// Gets or sets the connectors rendering flag
        /// </summary>
        public RenderFlag RenderFlag { get; set; }

        /// <summary>
        /// Gets or sets the location of the node connector, in graph space
        /// </summary>
        public PointF Location { get; set; }

        /// <summary>
        /// Gets or sets the bounds of the connector in graph space
		/// </summary>
        public RectangleF Bounds { get; set; }

        /// <summary>
        /// Gets or sets the size of the name of the connector
        /// </summary>
        internal SizeF NameSize { get; set; }	// used to determine the quick-reject box for the connector name

        /// <summary>
        /// Gets the center of the node connector in node graph space
		/// </summary>
        internal PointF Center { get { return new PointF( Bounds.Left + Bounds.Width / 2.0f, Bounds.Top + Bounds.Height / 2.0f ); } }

        /// <summary>
        /// Gets or sets the name of the connector
        /// </summary>
        [DataMember]
        public string Name
        {
            get
            {
                return m_Name;
            }

            set
            {
                m_Name = value;
                // Changing the name also marks the owning node's names image as stale. Before a
                // node owns the connector, only the size is cleared.
                NameSize = SizeF.Empty;
                if ( Node != null )
                    Node.RefreshConnectorNamesImage = true;
            }
        }

        /// <summary>
        /// Gets the type of the connector
		/// </summary>
        public ConnectorType ConnectorType
        {
            get
            {
                return m_ConnectorType;
            }

            private set
            {
                m_ConnectorType = value;
            }
        }

        /// <summary>
        /// Gets or sets the owning node of the connector
        /// </summary>
        [DataMember]
        public Node Node { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the connector is enabled
        /// </summary>
        [DataMember]
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the color of the node connector
		/// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Returns a list of NodeConnections
        /// </summary>
        public IEnumerable<NodeConnection> Connections { get { return m_Connections; } }

        // helpers
        [DataMember]
        internal List<NodeConnection>   m_Connections;

        /// <summary>
        /// Gets a value indicating whether the connector is connected
        /// </summary>
        public bool Connected { get { return ( m_Connections.Count > 0 ); } }

        /// <summary>
        /// Creates a new NodeConnector
        /// </summary>
        /// <param name="name">The name of the node connector</param>
        /// <param name="type">The type of the node connector</param>
        public NodeConnector( string name, ConnectorType type )
        {
            Initialize( new StreamingContext() );
            Name = name;
            // Type is set after Initialize, which resets it to Input.
            ConnectorType = type;
        }

        /// <summary>
        /// Creates a new NodeConnector
		/// </summary>
		/// <param name="src">The node connector to use as the source</param>
        public NodeConnector( NodeConnector src )
        {
            Initialize( new StreamingContext() );
            Name = src.Name;
            ConnectorType = src.ConnectorType;
            RenderFlag = src.RenderFlag;
            Color = src.Color;
            Tag = src.Tag;

            // Initialize has already created this list; making it again is harmless. Each
            // connection is copied, but the copies keep the source's From and To.
            m_Connections = new List<NodeConnection>();
            foreach ( var nodeConn in src.m_Connections )
                m_Connections.Add( new NodeConnection( nodeConn ) );

        }

        /// <summary>
        /// Initializes the connector
        /// </summary>
		/// <param name="context">The streaming context associated with this method</param>
        [OnDeserializing]
        private void Initialize( StreamingContext context )
        {
            RenderFlag = RenderFlag.Default;
            Name = "Connector";
            ConnectorType = ConnectorType.Input;
            Node = null;
            Enabled = true;
            // Connectors take the default node color, not a connector color.
            Color = NodeGraphConstants.DefaultNodeColor;
            Tag = null;

            // Connected reads this list's Count, so it must exist even after deserialization.
            m_Connections = new List<NodeConnection>();
        }

        /// <summary>
        /// Called when a double click event has occurred
        /// </summary>
        public void DoDoubleClick()
        {
            if ( DoubleClick != null )
                DoubleClick( this, new NodeConnectorEventArgs( this ) );
        }
    }	
}
