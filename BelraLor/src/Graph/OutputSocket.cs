using System.Linq;
using System.Windows.Controls;

namespace BelraLor.Graph
{
    /// <summary>
    /// Socket where something can be transmitted out of the owner item.
    /// </summary>
    public abstract class OutputSocket : Socket
    {
        /// <summary>
        /// The role must be non-empty, as the Socket constructor enforces.
        /// </summary>
        protected OutputSocket( string role ) : base( role )
        {
        }

        protected OutputSocket( OutputSocket outputSocket ) : base( outputSocket )
        {
        }

        /// <summary>
        /// Any (remaining) amount can be used.
        /// </summary>
        public override int MaxConnections => int.MaxValue;

        /// <summary>
        /// Creates a new <see cref="Link"/> connection and connects the <see cref="Begin"/> of the connection to this instance.
        /// </summary>
        /// <returns>The newly created connection.</returns>
        public override Connection CreateConnection()
        {
            // Owner must be set, because the graph is reached through it. Only the Begin is filled
            // in, and the End is set when the link is completed.
            return new Link( Owner.Owner ) { Begin = this };
        }
        public override bool CanConnectTo( Socket other )
        {
            // Accepts only input sockets, and refuses one this socket already links to, so the
            // same pair is never joined twice.
            return base.CanConnectTo( other ) && other is InputSocket && Connections.All( c => c.End != other );
        }
    }
}
