using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace BelraLor.Graph
{
    /// <summary>
    /// The base type of each socket in the <see cref="Graph"/>.<br/>
    /// Can be an input and output type of socket, affecting what connection a socket can have.<br/>
    /// Most importantly, only input sockets can be connected to output sockets and vice versa.
    /// </summary>
    public abstract class Socket
    {
        /// <summary>
        /// The tag identifying this type in an <see cref="XML"/> form.
        /// </summary>
        public const string Tag = "socket";

        /// <summary>
        /// The tags used for the XML serialization, defined in the <see cref="Tag"/>.
        /// </summary>
        private const string IdTag          = "id";

        /// <summary>
        /// Short type name, written for readability. The full type tag carries the
        /// assembly-qualified name.
        /// </summary>
        private const string TypeTag        = "type";
        public const  string FullTypeTag        = "full_type";
        private const string RoleTag        = "role";
        public const  string FullRoleTag        = "full_role";
        protected const string DefaultValueTag   = "default";

        /// <summary>
        /// Determines the maximum amount of connections for this socket type.
        /// </summary>
        public abstract int MaxConnections { get; }

        /// <summary>
        /// The <see cref="GraphItem"/> this socket belongs to.<br/>
        /// Is used to identify this socket.
        /// </summary>
        public GraphItem Owner { get; set; }

        /// <summary>
        /// Returns the name of this socket from the <see cref="Owner"/> object, if any.<br/>
        /// This is used to get the translated names of sockets from the <see cref="GraphItem"/>.
        /// </summary>
        public string Name => Owner?.GetSocketName( this );

        /// <summary>
        /// Amount of sockets will not be specified, instead dynamic collections can be used. Based on this unique ID, the sockets are distinguished.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Returns an optional description from the <see cref="Owner"/> object.<br/>
        /// This is displayed, amongst others, in the <see cref="ToolTip"/> of the <see cref="BelraLor.UI.SocketView"/> instance.
        /// </summary>
        public string Description => Owner?.GetSocketDescription( this );

        /// <summary>
        /// Role is only written by Save and is never read back on Load.
        /// </summary>
        private string Role
        {
            get
            {
                // Remove namespace and socket extension
                string typeName = FullRole;

                int lastIndexOf;
                // Removes everything up to and including the first "Node", e.g.
                // "Ns.NodeFloatSocket" becomes "FloatSocket".
                if( ( lastIndexOf = typeName.IndexOf( "Node" ) ) != -1 ) typeName = typeName.Substring( lastIndexOf + "Node".Length );
                // Then cuts the first "Socket" out of the remainder, e.g. "FloatSocket" becomes
                // "Float".
                if( ( lastIndexOf = typeName.IndexOf( "Socket" ) ) != -1 ) typeName = typeName.Substring( 0, lastIndexOf ) + typeName.Substring( lastIndexOf + "Socket".Length );

                return typeName;
            }
        }

        /// <summary>
        /// An enumerable of connections that connects this socket. Note each time it is read out it uses LINQ on all connections of the <see cref="Graph"/>.
        /// </summary>
        public List<Connection> Connections => Owner?.Owner?.Connections.Connections.Where( c => c.Begin == this || c.End == this ).ToList();

        /// <summary>
        /// The full <see cref="Type.FullName"/> of this instance.
        /// </summary>
        public string FullRole { get; set; } = string.Empty;

        /// <summary>
        /// Construct a new instance, specifying the type of socket connect check at runtime.
        /// </summary>
        protected Socket( string role )
        {
            // Null and empty roles are both rejected, because Role and Save depend on a usable
            // FullRole.
            if( string.IsNullOrEmpty( role ) ) throw new ArgumentNullException( RoleTag );

            FullRole = role;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="socket">The instance to be copied.</param>
        protected Socket( Socket socket )
        {
            
            // A copy gets a fresh Id, so that it never clashes with the original socket within the
            // same graph.
            Id       = Guid.NewGuid();
            // Owner is not copied; the cloned item must assign it.
            FullRole = socket.FullRole;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public virtual void Clear()
        {
            // Guid.Empty marks the socket as having no identity until Load assigns one.
            Id = Guid.Empty;
        }

        /// <summary>
        /// Loads an XML representation into the socket.
        /// This will assign the same GUID as specified in the XML.
        /// </summary>
        /// <param name="item">The XML representation.</param>
        /// <returns>Itself.</returns>
        public virtual Socket Load( XElement item )
        {
            if( item == null )                 throw new ArgumentNullException( nameof(item) );
            // Only the element name is checked. A missing id attribute throws a
            // NullReferenceException, and a malformed id throws a FormatException.
            if( item.Name.ToString() != Tag ) throw new InvalidDataException( "Cannot load a node socket because item is invalid" );

            Clear();

            // The saved Id is restored, so that connections which refer to this socket by Id can
            // be resolved after loading.
            Id = new Guid( item.Attribute( IdTag ).Value );

            return this;
        }

        /// <summary>
        /// Saves this instance into an XML representation.
        /// </summary>
        /// <returns>The XML representation.</returns>
        public virtual XElement Save()
        {
            // Writes both the short and the full forms of the role and the type. Load reads back
            // only the Id.
            return new XElement( Tag,
                                 new XAttribute( RoleTag, Role ),
                                 new XAttribute( FullRoleTag, FullRole ),
                                 new XAttribute( IdTag, Id.ToString() ),
                                 new XAttribute( TypeTag, GetType().Name ),
                                 new XAttribute( FullTypeTag, GetType().AssemblyQualifiedName ) );
        }

        /// <summary>
        /// Checks if this instance can connect to the given socket by doing general sanity checks.<br/>
        /// Can be overridden to add additional checks for subclasses.
        /// </summary>
        /// <param name="other">The socket to possibly connect to.</param>
        /// <returns><see langword="true"/> if this and the other socket can be connected without any issues.</returns>
        public virtual bool CanConnectTo( Socket other )
        {
            // Refuses a self-link, a null socket, an unowned socket, sockets in different graphs,
            // and two sockets on the same item, so an item can never be linked to itself.
            return !(    ReferenceEquals( this, other )
                         || other == null
                         || Owner == null
                         || other.Owner == null
                         || Owner.Owner != other.Owner.Owner
                         || Owner == other.Owner  );
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Connection"/> that is a valid candidate for connecting this socket.
        /// </summary>
        /// <returns>A new <see cref="Connection"/> instance.</returns>
        public abstract Connection CreateConnection();
    }
}
