using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace NodeGraph
{
    /// <summary>
    /// Representation of a node in the graph
    /// </summary>
    [Serializable]
    [DataContract]
    public class Node : UIElement, IDisposable 
    {
        /// <summary>
        /// Written only through Name and RefreshName; RefreshName replaces it from DisplayName or
        /// OriginalName.
        /// </summary>
        private string m_Name;
        [DataMember]
        internal List<NodeConnector> m_Inputs;
        [DataMember]
        internal List<NodeConnector> m_Outputs;

        /// <summary>
        /// Changing width or height through Bounds drops the cached connector names image; moving
        /// the rectangle keeps it.
        /// </summary>
        protected RectangleF m_Bounds;
        [DataMember] [Browsable( false )] public RectangleF DummyInputBounds;
        [DataMember] [Browsable( false )] public RectangleF DummyOutputBounds;

        [Browsable( false )] public object Tag;

        /// <summary>
        /// Occurs on the node is double clicked
        /// </summary>
        public event EventHandler<NodeEventArgs> DoubleClick;

        /// <summary>
        /// Gets a value indicating the node's UIElementType
        /// </summary>
        [Browsable( false )]
        public UIElementType UIElementType { get { return UIElementType.Node; } }

        /// <summary>
        /// Gets or sets the node's name
        /// </summary>
        [DataMember]
        [Browsable( false )]
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
                // Clearing the measured size makes the renderer measure the new text again.
                NameSize = SizeF.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the location of the node in graph space
        /// </summary>
        [DataMember]
        [Browsable( false )]
        public virtual PointF Location { get; set; }

        /// <summary>
        /// Gets a list of the node's inputs
        /// </summary>
        [Browsable( false )]
        public IEnumerable<NodeConnector> Inputs { get { return m_Inputs; } }

        /// <summary>
        /// Gets a list of the node's outputs
        /// </summary>
        [Browsable( false )]
        public IEnumerable<NodeConnector> Outputs { get { return m_Outputs; } }

        /// <summary>
        /// Saved with the node and copied by the copy constructor.
        /// </summary>
        [DataMember]
        [Browsable( false )]
        public RenderFlag RenderFlag { get; set; }

        /// <summary>
        /// Gets the bounds of the node in graph space
        /// </summary>
        [Browsable( false )]
        public virtual RectangleF Bounds
        {
            get
            {
                return m_Bounds;
            }
            set
            {
                // A size change makes the cached names image the wrong size; a pure move, for
                // example the same 100 by 50 box at another location, keeps it.
                if ( m_Bounds.Width != value.Width || m_Bounds.Height != value.Height )
                {
                    ConnectorNamesImage = null;
                }

                m_Bounds = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the name of the node
        /// </summary>
        [DataMember]
        [Browsable( false )]
        public SizeF NameSize { get; set; }		// used to determine the quick-reject box for the node name

        /// <summary>
        /// Gets or sets a value indicating whether this state of the node is collapsed
		/// </summary>
        [DataMember]
        [Browsable( false )]
        public bool Collapsed { get; set; }

        /// <summary>
        /// Gets or sets the color of the node
        /// </summary>
        [Browsable( false )]
        public Color Color { get; set; }

        /// <summary>
        /// Gets or sets the border color of the node
		/// </summary>
        [Browsable( false )]
        public virtual Color BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the name of the image
        /// </summary>
        [DataMember]
        [Browsable( false )]
        public string ImageFileName { get; set; }

        /// <summary>
        /// Gets or sets the images to display
        /// </summary>
        [Browsable( false )]
        public Bitmap Image { get; set; }

        /// <summary>
        /// Gets or sets the location of the rendered image in graph space
		/// </summary>
        internal PointF ImageLocation { get; set; }

        /// <summary>
        /// Gets or sets the image of the connector names
		/// </summary>
        [DataMember]
        [Browsable( false )]
        public Bitmap ConnectorNamesImage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to refresh the connector's name image
		/// </summary>
        [DataMember]
        [Browsable( false )]
        public bool RefreshConnectorNamesImage { get; set; }

        /// <summary>
        /// Gets or sets display's name, This is what will be displayed in the UI
        /// </summary>
        #region DisplayName
        [DataMember]
        [Description( "The node's display name" )]
        [DisplayName( "Display Name" )]
        public string DisplayName
        {
            get { return m_DisplayName; }
            set
            {
                // Null, empty and whitespace all become empty, so RefreshName falls back to
                // OriginalName.
                m_DisplayName = string.IsNullOrWhiteSpace( value ) ? string.Empty : value;
                RefreshName();
            }
        }
        private string m_DisplayName;
        #endregion

        /// <summary>
        /// Gets or sets the original name of the node
        /// </summary>
        [DataMember]
        [Browsable( false )]
        public string OriginalName { get; set; }

        /// <summary>
        /// Creates a new node 
        /// </summary>
        /// <param name="name">The name of the node</param>
        public Node( string name )
        {
            // Initialize must run first because it creates the connector lists and sets defaults
            // that the lines below overwrite.
            Initialize( new StreamingContext() );
            Name = name;
            // OriginalName is what the name returns to when DisplayName is cleared.
            OriginalName = name;
        }

        /// <summary>
        /// Creates a new node from a different node
        /// </summary>
        /// <param name="src">The node being used as the source of the new node</param>
        public Node( Node src )
        {
            // basic properties
            Initialize( new StreamingContext() );
            // Name is set before anything else; DisplayName stays empty from Initialize, so the
            // copy has no display name of its own.
            Name = src.Name;
            OriginalName = src.OriginalName;
            Location = src.Location;
            RenderFlag = src.RenderFlag;

            // rendering data
            Bounds = src.Bounds;
            NameSize = src.NameSize;
            DummyInputBounds = src.DummyInputBounds;
            DummyOutputBounds = src.DummyOutputBounds;
            Collapsed = src.Collapsed;
            Color = src.Color;
            BorderColor = src.BorderColor;

            // Tag is shared by reference with the source node, not cloned.
            Tag = src.Tag;

            // images
            ImageFileName = src.ImageFileName;
            // The bitmap is not shared, so disposing either node cannot free the other's image.
            Image = null;
            ImageLocation = src.ImageLocation;

            // connector names
            ConnectorNamesImage = null;
            RefreshConnectorNamesImage = src.RefreshConnectorNamesImage;

            // copy all input connectors
            foreach( NodeConnector nodeConnector in src.Inputs )
            {
                // Each connector is cloned, and AddConnector sets the clone's Node to this node.
                // The clone's connections still refer to the source's From and To connectors.
                AddConnector( new NodeConnector( nodeConnector ) );
            }

            // copy all output connectors
            foreach ( NodeConnector nodeConnector in src.Outputs )
            {
                AddConnector( new NodeConnector( nodeConnector ) );
            }
        }

        /// <summary>
        /// Called to initialize the node
        /// </summary>
        /// <param name="context">The streaming context associated with this initialization</param>
        [OnDeserializing]
        private void Initialize( StreamingContext context )
        {
            // Runs before deserialization fills the members, so any member missing from the stream
            // keeps these defaults.
            Name = "Node";
            OriginalName = string.Empty;
            DisplayName = string.Empty;

            // Without this the lists would be null after deserialization, because constructors do
            // not run then.
            m_Inputs = new List<NodeConnector>();
            m_Outputs = new List<NodeConnector>();

            Collapsed = false;
            ImageFileName = null;
            RenderFlag = RenderFlag.Default;
            Color = NodeGraphConstants.DefaultNodeColor;
            BorderColor = Color.Black;
        }

        /// <summary>
        /// Called after the node is deserialized
        /// </summary>
        /// <param name="context">The streaming context associated with this method</param>
        [OnDeserialized]
        private void InitializeSecondStage( StreamingContext context )
        {
            // fall back to the name when no original name was saved
            OriginalName = string.IsNullOrEmpty( OriginalName ) ? Name : OriginalName;
            // Recomputes m_Name from DisplayName or OriginalName, so a saved Name is replaced when
            // a DisplayName was saved.
            RefreshName();
        }

        /// <summary>
        /// Adds a connector to the node
        /// </summary>
        /// <param name="connector">The connector to add to the node</param>
        public void AddConnector( NodeConnector connector )
        {
            // A connector belongs to at most one node. Adding it to a second node first removes it
            // from the first. Adding it twice to the same list does nothing.
            switch ( connector.ConnectorType )
            {
                case ConnectorType.Input:
                {
                    if ( m_Inputs.Contains( connector ) )
                        return;

                    // This must come before Node is set to this node, or the old owner could not
                    // find and remove it.
                    if ( connector.Node != null )
                        connector.Node.RemoveConnector( connector );

                    m_Inputs.Add( connector );
                    connector.Node = this;
                }
                break;

                case ConnectorType.Output:
                {
                    if ( m_Outputs.Contains( connector ) )
                        return;

                    if ( connector.Node != null )
                        connector.Node.RemoveConnector( connector );

                    m_Outputs.Add( connector );
                    connector.Node = this;
                }
                break;
            }			
        }

        /// <summary>
        /// Removes a connector from a node
        /// </summary>
        /// <param name="connector">The connecter to remove from a node</param>
        public void RemoveConnector( NodeConnector connector )
        {
            switch ( connector.ConnectorType )
            {
                case ConnectorType.Input:
                {
                    if ( !m_Inputs.Contains( connector ) )
                        return;

                    // Connections on the connector are left in place; only its ownership is
                    // cleared.
                    connector.Node = null;
                    m_Inputs.Remove( connector );
                }
                break;

                case ConnectorType.Output:
                {
                    if ( !m_Outputs.Contains( connector ) )
                        return;

                    connector.Node = null;
                    m_Outputs.Remove( connector );
                }
                break;
            }			
        }

        /// <summary>
        /// Retrieves a connector from a node
        /// </summary>
        /// <param name="type">The type of the connector</param>
        /// <param name="name">The name of the connector</param>
        /// <returns>The NodeConnector if it exists, null if there is no match</returns>
        public NodeConnector GetConnector( ConnectorType type, string name )
        {
            switch ( type )
            {
                case ConnectorType.Input:
                    // The first connector with a matching name is returned; duplicate names hide
                    // the later ones. The match is case sensitive.
                    return m_Inputs.Find( x => ( x.Name == name ) );

                case ConnectorType.Output:
                    return m_Outputs.Find( x => ( x.Name == name ) );
            }

            // Reached only for a ConnectorType outside Input and Output.
            return null;
        }

        /// <summary>
        /// Checks if all node inputs are connected
        /// </summary>
        /// <returns>true if all node inputs are connected, false otherwise</returns>
        public bool AllInputsConnected()
        {
            // A node with no inputs counts as fully connected.
            foreach ( var input in m_Inputs )
            {
                if ( !input.Connected )
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if all node outputs are connected
        /// </summary>
        /// <returns>true if all node outputs are connected, false otherwise</returns>
        public bool AllOutputsConnected()
        {
            foreach ( var output in m_Outputs )
            {
                if ( !output.Connected )
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the nodes directly connected to the inputs of this node
        /// </summary>
        /// <returns>The HashSet containing the directly connected nodes</returns>
        public HashSet<Node> GetChildNodes()
        {
            // Only the first level is collected; see GetAllChildNodes for the whole tree.
            HashSet<Node> nodes = new HashSet<Node>();
            GetChildNodes( this, nodes );

            return nodes;
        }

        /// <summary>
        /// Returns the nodes directly connected to the inputs of a root node
        /// </summary>
        /// <param name="root">The root node to start retrieving the child nodes </param>
        /// <param name="childNodes">The list of child nodes to populate</param>
        private void GetChildNodes( Node root, HashSet<Node> childNodes )
        {
            foreach ( NodeConnector connector in root.Inputs )
            {
                foreach ( NodeConnection conn in connector.Connections )
                {
                    // The node on the far side is taken relative to this node, not to root; during
                    // recursion the From side is used unless it is this node.
                    Node childNode = ( this.Equals( conn.From.Node ) ) ? conn.To.Node : conn.From.Node;

                    // make sure the node isn't null (we are deleting it)
                    if ( childNode != null )
                    {
                        childNodes.Add( childNode );
                    }
                }
            }
        }

        /// <summary>
        /// Returns all the branch and leaf nodes based on the passed in node
        /// </summary>
        /// <returns>The HashSet containing all of the child nodes</returns>
        public HashSet<Node> GetAllChildNodes()
        {
            HashSet<Node> nodes = new HashSet<Node>();
            GetAllChildNodes( this, nodes );

            return nodes;
        }

        /// <summary>
        /// Returns all the branch and leaf nodes based on a root node
        /// </summary>
        /// <param name="root">The root node to start retrieving the child nodes </param>
        /// <param name="childNodes">The list of child nodes to populate</param>
        private void GetAllChildNodes( Node root, HashSet<Node> childNodes )
        {
            foreach ( NodeConnector connector in root.Inputs )
            {
                foreach ( NodeConnection conn in connector.Connections )
                {
                    Node childNode = ( this.Equals( conn.From.Node ) ) ? conn.To.Node : conn.From.Node;

                    // make sure the node isn't null (we are deleting it)
                    if ( childNode != null )
                    {
                        // don't visit the same node twice
                        if ( childNodes.Add( childNode ) )
                            GetAllChildNodes( childNode, childNodes );
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the node has a cyclic structure based on the passed node
        /// </summary>
        /// <returns>The Node where the cyclic node is occuring, null if there is no cyclic structure</returns>
        public Node HasCyclicStructure()
        {
            // Only nodes on the current path are kept, so a diamond, where two inputs reach the
            // same node, is not reported as a cycle.
            HashSet<Node> nodesPassedThrough = new HashSet<Node>();
            return HasCyclicStructure( this, nodesPassedThrough );
        }

        /// <summary>
        /// Checks if the node has a cyclic structure based on the passed node
        /// </summary>
        /// <param name="root">The root node of the graph to determine if there is a cycle structure</param>
        /// <param name="nodesPassedThrough">The set of nodes that have been passed through</param>
        /// <returns>The Node where the cyclic node is occuring, null if there is no cyclic structure</returns>
        private Node HasCyclicStructure( Node root, HashSet<Node> nodesPassedThrough )
        {
            foreach ( NodeConnector connector in root.Inputs )
            {
                foreach ( NodeConnection conn in connector.Connections )
                {
                    // Follows the connection back to the node that drives this input.
                    Node node = conn.From.Node;

                    // add the node, if it can't be added, then we have already pased through the node
                    if ( !nodesPassedThrough.Add( node ) )
                        return node;

                    // check if the node has a cyclic structure
                    Node offendingNode = HasCyclicStructure( node, nodesPassedThrough );

                    // if the node doesn't have a cyclic structure, then we can remove it from the set
                    if ( offendingNode == null )
                        nodesPassedThrough.Remove( node );
                    else
                        return offendingNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Called when the node has been double clicked
        /// </summary>
        /// <param name="p">The location of the node in graph space</param>
        /// <returns>true if the double click is handled, false otherwise</returns>
        public virtual bool OnDoubleClick( Point p )
        {
            if ( DoubleClick != null )
                DoubleClick( this, new NodeEventArgs( this ) );

            // Always reports unhandled, even after DoubleClick handlers run.
            return false;
        }

        /// <summary>
        /// Called when the node has been extended double clicked (space double clicked)
        /// </summary>
        /// <param name="p">The location of the extended double click in graph space</param>
        public virtual void OnExtendedDoubleClick( Point p )
        {
        }

        /// <summary>
        /// Called when the node collapse state changes
        /// </summary>
        public virtual void OnCollapseChanged()
        {
        }

        /// <summary>
        /// Checks if the passed in location is within the bounds of the node
        /// </summary>
        /// <param name="location">The location to check in graph space</param>
        /// <returns>true if the location is within the bounds of the node, false otherwise</returns>
        public bool IsLocationInBounds( PointF location )
        {
            return Bounds.Contains( location );
        }

        /// <summary>
        /// Refreshes the name of the node
        /// </summary>
        protected virtual void RefreshName()
        {
            // if they DisplayName is empty, use the OriginalName, it is the best we can do
            m_Name = string.IsNullOrEmpty( m_DisplayName ) ? OriginalName : m_DisplayName;
        }

        /// <summary>
        /// Releases the two bitmaps. Calling this again is harmless because both are set to null.
        /// </summary>
        public void Dispose()
        {
            if ( Image != null )
            {
                Image.Dispose();
                Image = null;
            }

            if ( ConnectorNamesImage != null )
            {
                ConnectorNamesImage.Dispose();
                ConnectorNamesImage = null;
            }
        }
    }
}
