using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BelraLor.Graph
{
    /// <summary>
    /// Represents a container for connections(<see cref="Connection"/>) of a graph.
    /// </summary>
    public sealed class ConnectionContainer
    {
        /// <summary>
        /// The element is used for parsing.
        /// </summary>
        public static readonly string Tag = "links";

        /// <summary>
        /// Gets the list of <see cref="Connection"/>s.
        /// </summary>
        public List<Connection> Connections { get; } = new List<Connection>();

        /// <summary>
        /// The <see cref="Graph"/> owning the connections.
        /// </summary>
        public readonly Graph Graph;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionContainer"/> class.
        /// </summary>
        public ConnectionContainer(Graph graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            Graph = graph;
        }

        /// <summary>
        /// Removes all data from the current instance.
        /// </summary>
        public void Clear()
        {
            Connections.Clear();
        }

        /// <summary>
        /// Loads connections from the input model.
        /// </summary>
        /// <param name="item">XML element.</param>
        /// <returns>Loaded connections.</returns>
        public ConnectionContainer Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.Name.ToString() != Tag)
            {
                throw new InvalidDataException("Cannot load a connection container because item is invalid");
            }

            Clear();
            // Any existing connections are dropped first, so the container holds exactly what the
            // XML lists.
            item.Elements(Connection.Tag).ToList().ForEach(e =>
            {
                // Passing true makes an unknown type name throw instead of returning null.
                var connectionType = Type.GetType(e.Attribute(Connection.FullTypeTag).Value, true);
                if (!typeof(Connection).IsAssignableFrom(connectionType))
                {
                    throw new InvalidDataException("Cannot load a link because its type is invalid");
                }
                // Each connection type needs a public constructor that takes a Graph, which
                // Activator uses here. Sockets must already exist in the graph because Load
                // resolves them.
                Connections.Add(((Connection)Activator.CreateInstance(connectionType, Graph)).Load(e));
            });

            return this;
        }

        /// <summary>
        /// Saves the input connections into the output model.
        /// </summary>
        /// <returns>XML element.</returns>
        public XElement Save()
        {
            return new XElement(Tag, Connections.Select(l => l.Save()));
        }
    }
}
