using System.IO;
using System.Linq;
using System.Xml.Linq;
using System;

namespace BelraLor.Graph
{
    /// <summary>
    /// Represents an oriented connection between <see cref="Socket"/>s.
    /// </summary>
    public abstract class Connection
    {
        #region Construction

        private Graph graph;

        /// <summary>
        /// The element is used for parsing.
        /// </summary>
        public const string Tag = "link";
        /// <summary>
        /// This is the assembly-qualified type name that ConnectionContainer.Load uses to recreate
        /// the right Connection subclass.
        /// </summary>
        public const string FullTypeTag = "full_type";
        const string TypeTag = "type";
        const string FromTag = "from_id";
        const string ToTag = "to_id";
        const string IdTag = "id";

        /// <summary>
        /// Initializes a new instance of the <see cref="Connection"/> class.
        /// </summary>
        protected Connection(Graph graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            this.graph = graph;
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Connection"/> class.
        /// </summary>
        /// <param name="connection">Connection to be cloned.</param>
        protected Connection(Connection connection)
        {
            // The copy constructor does not copy the graph, sockets or id. The caller sets Graph,
            // Begin and End, as ResolveConnections does, and the copy gets a fresh id.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Clones an instance.
        /// </summary>
        /// <returns>A new instance that is based on the current one.</returns>
        public abstract Connection Clone();

        /// <summary>
        /// Gets or sets the graph owning this connection <see cref="Connection"/>.
        /// </summary>
        virtual public Graph Graph
        {
            get { return graph; }
            set { graph = value; }
        }

        /// <summary>
        /// Gets or sets the unique id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the socket for which the connection begins.
        /// </summary>
        public Socket Begin { get; set; }

        /// <summary>
        /// Gets or sets the socket for which the connection ends.
        /// </summary>
        public Socket End { get; set; }

        /// <summary>
        /// Removes all data from the current instance.
        /// </summary>
        protected virtual void Clear()
        {
            // Empty id and null sockets mark the cleared state. Load then replaces all three from
            // XML.
            Id = Guid.Empty;
            Begin = null;
            End = null;
        }

        #endregion

        #region Serializations

        /// <summary>
        /// Loads connection from the input model.
        /// </summary>
        /// <param name="item">XML element.</param>
        /// <returns>Loaded connection.</returns>
        public virtual Connection Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.Name.ToString() != Tag)
            {
                throw new InvalidDataException("Cannot load a link because item is invalid");
            }

            Clear();
            // id, from_id and to_id are required; a missing attribute throws a
            // NullReferenceException and a malformed GUID throws a FormatException.
            Id = Guid.Parse(item.Attribute(IdTag).Value);
            var fromId = Guid.Parse(item.Attribute(FromTag).Value);
            var toId = Guid.Parse(item.Attribute(ToTag).Value);

            // Restore references
            Begin = Graph.Items.SelectMany(graphItem => graphItem.AllSockets).First(s => s.Id == fromId);
            // Sockets are found by id among the items already in the owning graph, so items must
            // be loaded before connections. First throws if no socket matches.
            End = Graph.Items.SelectMany(graphItem => graphItem.AllSockets).First(s => s.Id == toId);
            return this;
        }

        /// <summary>
        /// Saves the input connection into the output model.
        /// </summary>
        /// <returns>XML element.</returns>
        public virtual XElement Save()
        {
            // Begin and End must be set, otherwise reading their Id throws.
            return new XElement(Tag,
                new XAttribute(IdTag, Id.ToString()),
                new XAttribute(TypeTag, GetType().Name),
                new XAttribute(FullTypeTag, GetType().AssemblyQualifiedName),
                new XAttribute(FromTag, Begin.Id.ToString()),
                new XAttribute(ToTag, End.Id.ToString()));
        }

        #endregion

        /// <summary>
        /// Checks whether the input connection has the same sockets as this one.
        /// </summary>
        public bool IsDirectedAs(Connection other)
        {
            // Sockets are compared by reference, so two connections with equal ids on different
            // socket instances do not match.
            return Begin == other.Begin && End == other.End;
        }
    }
}
