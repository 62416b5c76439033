using System.Linq;

namespace BelraLor.Graph
{
    /// <summary>
    /// Socket where nothing can be transmitted to the outside of the owner item.
    /// </summary>
    public abstract class InputSocket : Socket
    {
        /// <summary>
        /// The role must be non-empty, as the Socket constructor enforces.
        /// </summary>
        protected InputSocket( string role ) : base( role )
        {
        }

        protected InputSocket( InputSocket inputSocket ) : base( inputSocket )
        {
        }

        /// <summary>
        /// Only one connection can exist at a time for this type of socket.
        /// </summary>
        public override int MaxConnections => 1;

        /// <summary>
        /// Creates a new <see cref="Link"/> connection and connects the <see cref="End"/> of the connection to this instance.
        /// </summary>
        /// <returns>The newly created connection.</returns>
        public override Connection CreateConnection()
        {
            // The link belongs to the graph of the owning item, so Owner must be set before this
            // is called. Only the End is filled in; the Begin is set when the link is completed.
            return new Link( Owner.Owner ) { End = this };
        }

        public override bool CanConnectTo( Socket other )
        {
            // Accepts only output sockets, and refuses one that already has a link ending at this
            // socket, so the same pair is never joined twice.
            return base.CanConnectTo(other) && other is OutputSocket && other.Connections.All( c => c.End != this );
        }
    }
}
