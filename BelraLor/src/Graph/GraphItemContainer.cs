using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BelraLor.Graph
{
    /// <summary>
    /// Represents a container for <see cref="GraphItem"/>s.
    /// </summary>
    public class GraphItemContainer
    {
        /// <summary>
        /// The tag used for serialization.
        /// </summary>
        public const string Tag = "nodes";

        /// <summary>
        /// Gets the list of <see cref="GraphItem"/>s.
        /// </summary>
        public IList<GraphItem> Items { get; } = new List<GraphItem>();

        /// <summary>
        /// The <see cref="Graph"/> owning the items.
        /// </summary>
        private readonly Graph graph;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphItemContainer"/> class.
        /// </summary>
        public GraphItemContainer(Graph graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            this.graph = graph;
        }

        /// <summary>
        /// Removes all data from the current instance.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
        }

        /// <summary>
        /// Loads graph items from the input model.
        /// </summary>
        /// <param name="item">XML element.</param>
        /// <returns>Loaded graph items.</returns>
        public GraphItemContainer Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.Name.ToString() != Tag)
            {
                throw new InvalidDataException("Cannot load a graph item container because item is invalid");
            }

            Clear();
            item.Elements(GraphItem.Tag).ToList().ForEach(e =>
            {
                var itemType = Type.GetType(e.Attribute(GraphItem.FullTypeTag).Value, true);
                if (!typeof(GraphItem).IsAssignableFrom(itemType))
                {
                    throw new InvalidDataException("Cannot load a graph item because its type is invalid");
                }
                // Item types need a public parameterless constructor.
                GraphItem graphItem = (GraphItem)Activator.CreateInstance(itemType);
                // Setting Owner before Load adds the item to Items, because the setter inserts it
                // into the graph. Loading first would leave the item outside the container.
                graphItem.Owner = graph;
                graphItem.Load(e);
            });

            return this;
        }

        /// <summary>
        /// Saves the input graph items into the output model.
        /// </summary>
        /// <returns>XML element.</returns>
        public XElement Save()
        {
            // Items that cannot be saved are left out, so they disappear after a save and load.
            return new XElement(Tag, Items.Where(item => item.CanBeSaved).Select(s => s.Save()));
        }
    }
}
