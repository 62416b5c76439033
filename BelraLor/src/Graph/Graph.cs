using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BelraLor.Graph
{
    /// <summary>
    /// Represents a graph of <see cref="GraphItem"/>s and <see cref="Connection"/>s.
    /// </summary>
    public abstract class Graph
    {
        #region Fields

        /// <summary>
        /// The tag used for xml-serialization.
        /// </summary>
        public const string Tag = "graph";

        // Xml property names
        private const string idTag = "id";
        /// <summary>
        /// Separates the names of nested graphs in FullName. For example, graph "B" inside an item
        /// of graph "A" has full name "A B".
        /// </summary>
        private const char fullNameSeparator = ' ';
        public readonly GraphItemContainer ItemsContainer;
        private string name;

        #endregion

        /// <summary>
        /// Gets the <see cref="Id"/> of the current instance.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets or sets the owner of this <see cref="Graph"/>.
        /// </summary>
        public GraphItem Owner { get; set; }

        /// <summary>
        /// Gets or sets the x-coord of graph item.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Gets or sets the y-coord of graph item.
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Name"/> of the current instance.
        /// </summary>
        public string Name
        {
            get
            {
                if (name == null)
                {
                    // The name is filled on first read, so Name never returns null unless
                    // SetDefaultName leaves it null.
                    SetDefaultName();
                }
                return name;
            }
            set {
                name = value;
            }
        }

        #region Connections


        /// <summary>
        /// Gets the <see cref="Connection"/>.
        /// </summary>
        public ConnectionContainer Connections { get; }

        #endregion

        #region Items

        /// <summary>
        /// Gets the list of <see cref="GraphItem"/>s.
        /// </summary>
        public System.Collections.Generic.IList<GraphItem> Items
        {
            get { return ItemsContainer.Items; }
        }

        /// <summary>
        /// Gets a flag indicating whether this is the root <see cref="Graph"/>.
        /// </summary>
        public bool IsRoot
        {
            get { return Owner == null; }
        }

        /// <summary>
        /// Gets the full name of the instance preceded by the full name of the owning graph.
        /// </summary>
        public string FullName
        {
            get
            {
                if (Owner != null)
                {
                    // Owner is the item that holds this graph, and Owner.Owner is the graph that
                    // holds that item. This relies on the owning item being attached to a graph; a
                    // detached item throws here.
                    return Owner.Owner.FullName + fullNameSeparator + Name;
                }
                return Name;
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Graph"/> class.
        /// </summary>
        protected Graph()
        {
            // The containers are created before any item or connection can be attached, because
            // both need this graph.
            ItemsContainer = new GraphItemContainer(this);
            Connections = new ConnectionContainer(this);
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Graph"/> class.
        /// </summary>
        /// <param name="graph">Graph from which it is necesssary to create the instance.</param>
        protected Graph(Graph graph) : this()
        {
            var socketsInfo = new Dictionary<Socket, Socket>();

            graph.Items.ToList().ForEach(graphItem =>
            {
                // Items that cannot be saved are not copied, and connections that touched them are
                // not copied in ResolveConnections.
                if (graphItem.CanBeSaved)
                {
                    var newItem = graphItem.Clone();
                    // Setting Owner adds the copy to this graph's Items.
                    newItem.Owner = this;

                    for (int i = 0; i < newItem.AllSockets.Count; i++) {
                        // This pairs sockets by position, so Clone must keep the same socket order
                        // and count. A socket shared by two items makes Add throw on the duplicate
                        // key.
                        socketsInfo.Add(graphItem.AllSockets[i], newItem.AllSockets[i]);
                    }
                }
            });

            ResolveConnections(graph, socketsInfo);

        }

        /// <summary>
        /// Clones an instance.
        /// </summary>
        /// <returns>A new instance that is based on the current one.</returns>
        public abstract Graph Clone();

        #endregion

        /// <summary>
        /// Gets the <see cref="GraphSelection"/> of the current instance.
        /// </summary>
        public GraphSelection Selection
        {
            get
            {
                // A connection counts as selected only when the items at both of its ends are
                // selected.
                var nodes = new HashSet<GraphItem>(Items.Where(item => item.Selected));
                // ReSharper disable once PossibleUnintendedReferenceComparison
                var connections = Connections.Connections.Where(con =>
                    con.Begin != null && nodes.Contains(con.Begin.Owner) &&
                    con.End != null && nodes.Contains(con.End.Owner));

                return new GraphSelection(nodes.ToList(), connections.ToList());
            }
        }

        /// <summary>
        /// Gets a list of all descendants of this graph and the graph itself.
        /// </summary>
        public IList<Graph> ThisAndDescendants
        {
            get
            {
                // Add this
                List<Graph> result = new List<Graph> { this };

                // Add all descendants recursively
                var res = Items.Where(item => item.ChildGraph != null)
                    .SelectMany(item => item.ChildGraph.ThisAndDescendants);
                result.AddRange(res);

                return result;
            }
        }

        /// <summary>
        /// Removes all data from the current instance.
        /// </summary>
        public virtual void Clear()
        {
            // Name, position, items and connections are reset, but Id and Owner are kept.
            SetDefaultName();
            X = 0;
            Y = 0;
            ItemsContainer.Clear();
            Connections.Clear();
        }

        #region Serializations

        /// <summary>
        /// Loads graph from the model stored. 
        /// </summary>
        /// <param name="item">Graph element.</param>
        public virtual Graph Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            Clear();

            // Id, items and connections are optional in the XML. When missing, the fresh Id is
            // kept and the containers stay empty.
            if (item.Attribute(idTag) != null)
            {
                Id = Guid.Parse(item.Attribute(idTag).Value);
            }
            if (item.Element(GraphItemContainer.Tag) != null)
            {
                // Items must be loaded before connections, because Connection.Load looks up
                // sockets among the loaded items.
                ItemsContainer.Load(item.Element(GraphItemContainer.Tag));
            }
            if (item.Element(ConnectionContainer.Tag) != null)
            {
                Connections.Load(item.Element(ConnectionContainer.Tag));
            }

            return this;
        }

        /// <summary>
        /// Saves the current graph to the source. 
        /// </summary>
        /// <returns>Graph element in XML format with all child elements.</returns>
        public virtual XElement Save()
        {
            return new XElement(Tag, 
                new XAttribute(idTag, Id),
                ItemsContainer.Save(),
                Connections.Save());
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets new name for the selected type that is unique in the context of the contained list items of type <see cref="Type"/> 
        /// <param name="nodeType">Name for the desired type of <see cref="Type"/>.</param> 
        /// <param name="excludedNames">Excluded names.</param> 
        /// </summary>
        public virtual string GenerateUniqueName(Type nodeType, IEnumerable<string> excludedNames = null)
        {
            // The base returns null; subclasses supply real names.
            return null;
        }

        /// <summary>
        /// Returns a value indicating whether the <see cref="Graph" /> contains a specific graph among its descendants.
        /// </summary>
        /// <param name="graph">
        /// The object to locate.
        /// </param>
        /// <returns>
        /// true if item is found in the current <see cref="Graph" />; otherwise, false.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// The exception is thrown when the graph is null.
        /// </exception>
        public bool ContainsGraph(Graph graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException(Tag);
            }

            // A graph does not count as containing itself.
            if (this == graph)
            {
                return false;
            }

            var link = graph;
            // This walks up the ownership chain, graph to owning item to its graph, until it
            // reaches the root.
            while (link.Owner?.Owner != null)
            {
                link = link.Owner.Owner;
                if (this == link)
                {
                    return true;
                }
            }
            return false;
        }

        void ResolveConnections(Graph sourceGraph, Dictionary<Socket, Socket> socketsInfo)
        {
            // Only this graph's connections are replaced; the source keeps its own.
            Connections.Connections.Clear();

            // Clone connections from the source node
            sourceGraph.Connections.Connections.ForEach(connection =>
            {
                if ((connection.Begin != null && !socketsInfo.ContainsKey(connection.Begin)) ||
                    (connection.End != null && !socketsInfo.ContainsKey(connection.End)))
                {
                    return;
                }
                var newConnection = connection.Clone();
                newConnection.Graph = this;

                // Point new connections to the new sockets
                if (connection.Begin != null)
                {
                    Socket value;
                    // A socket not in the map, for example one on an item that cannot be saved,
                    // is skipped above, so the lookup always succeeds here.
                    socketsInfo.TryGetValue(connection.Begin, out value);
                    newConnection.Begin = value;
                }
                if (connection.End != null)
                {
                    Socket value;
                    socketsInfo.TryGetValue(connection.End, out value);
                    newConnection.End = value;
                }
                Connections.Connections.Add(newConnection);
            });
        }

        /// <summary>
        /// Sets the default name of the graph.
        /// </summary>
        public abstract void SetDefaultName();

        #endregion

        public abstract bool CanBeRenamed { get; }

        public abstract bool IsReadOnly { get; }
    }
}
