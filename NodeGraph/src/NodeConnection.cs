using System;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;


namespace NodeGraph
{
    /// <summary>
    /// Representation of a connection between two node connectors
    /// </summary>
    [Serializable]
    [DataContract]
    public class NodeConnection : UIElement
    {
        /// <summary>
        /// Event that occurs when the connection was double clicked
        /// </summary>
        public event EventHandler<NodeConnectionEventArgs> DoubleClick;

        /// <summary>
        /// Gets a value indicating the node connection's rendering flag
        /// </summary>
        [DataMember]
        public RenderFlag RenderFlag;

        /// <summary>
        /// Gets a value indicating the node connection's UIElementType
        /// </summary>
        public UIElementType UIElementType { get { return UIElementType.NodeConnection; } }

        /// <summary>
        /// Gets or sets the output node connector
        /// </summary>
        [DataMember]
        public NodeConnector From { get; set; }

        /// <summary>
        /// Gets or sets the input node connector
        /// </summary>
        [DataMember]
        public NodeConnector To { get; set; }

        /// <summary>
        /// Gets or sets the color of the connection
        /// </summary>
        public Color Color { get; set; }

        // used to help determine the distance from the node connection to the cursor
        internal RectangleF Bounds;

        // used to help determine the distance from the node connection's text to the cursor
        internal RectangleF TextBounds;

        /// <summary>
        /// Called when a double click has occured
        /// </summary>
        internal void DoDoubleClick()
        {
            // The handler list is read once, so the check and the call use the same value.
            if ( DoubleClick != null )
                DoubleClick( this, new NodeConnectionEventArgs( this ) );
        }

        /// <summary>
        /// Creates a new NodeConnection
        /// </summary>
        public NodeConnection()
        {
            Color = NodeGraphConstants.DefaultConnectionColor;
        }

        /// <summary>
        /// Creates a new NodeConnection based on a different NodeConnection
        /// </summary>
        /// <param name="src">The NodeConnection object to use as the source</param>
        public NodeConnection( NodeConnection src )
        {
            // From and To are copied by reference; the copy is joined to the same connectors as
            // the source.
            From = src.From;
            To = src.To;
            Color = src.Color;
            RenderFlag = src.RenderFlag;
            // The cached bounds are copied so hit testing works before the copy is drawn again.
            Bounds = src.Bounds;
            TextBounds = src.TextBounds;
        }
    }	
}
