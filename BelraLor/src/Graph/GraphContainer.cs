using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BelraLor.Graph
{
    /// <summary>
    /// Represents the group of the graphs <see cref="Graph"/> for <see cref="GraphItem"/>.
    /// </summary>
    public class GraphContainer
    {
        #region Construction

        /// <summary>
        /// The element is used for parsing.
        /// </summary>
        public static readonly string Tag = "graphs";

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphContainer"/> class.
        /// </summary>
        /// <param name="graphs">Selected graphs of the <see cref="GraphContainer"/> class.</param>
        public GraphContainer(params Graph[] graphs)
        {
            if (graphs == null)
            {
                throw new ArgumentNullException("graphs");
            }
            // At least one graph is required, because First and Load assume Children is not empty.
            if (graphs.Length == 0)
            {
                throw new ArgumentException("Graph container should contain at least one element");
            }
            foreach (var graph in graphs)
            {
                Children.Add(graph);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphContainer"/> class.
        /// </summary>
        /// <param name="other">Other graph container.</param>
        protected GraphContainer(GraphContainer other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // Each child graph is deep-copied through Clone, so the copy shares no graphs with
            // other.
            other.Children.ForEach(g => Children.Add(g.Clone()));
            IsCollapsed = other.IsCollapsed;
        }

        /// <summary>
        /// Clones an instance.
        /// </summary>
        /// <returns>A new instance that is based on the current one.</returns>
        public virtual GraphContainer Clone()
        {
            return new GraphContainer(this);
        }

        /// <summary>
        /// Gets a list of <see cref="Graph"/>.
        /// </summary>
        public List<Graph> Children { get; } = new List<Graph>();

        /// <summary>
        /// Gets or sets a value that indicates whether <see cref="GraphContainer"/> should be collapsed.
        /// </summary>
        public bool IsCollapsed { get; set; }

        /// <summary>
        /// Gets the first graph of the container.
        /// </summary>
        public Graph First
        {
            get { return Children.First(); }
        }

        /// <summary>
        /// Gets all graphs of the container together with their descendants.
        /// </summary>
        public List<Graph> Descendants
        {
            get
            {
                // Direct children come first, each followed by its nested graphs in depth-first
                // order.
                return Children.SelectMany(g => g.ThisAndDescendants.Select(g1 => g1)).ToList();
            }
        }

        /// <summary>
        /// Filling entity  data from the model stored.
        /// </summary>
        /// <param name="item">Node of source.</param>
        public GraphContainer Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.Name.ToString() != Tag)
            {
                throw new InvalidDataException("Cannot load graphs because item is invalid");
            }

            // Children are cleared in place, not replaced, so the graph instances and their owners
            // are kept.
            Clear();
            var childElements = item.Elements(Graph.Tag).ToList();

            // GraphContainer may have many graphs in intances but single graph in XML for compatibility purposes
            if (childElements.Count != Children.Count)
            {
                // With two graphs but one XML element, only the first graph is filled and the
                // second stays cleared.
                if (Children.Count == 2 && childElements.Count == 1)
                {
                    Children[0].Load(childElements[0]);
                }
                else
                {
                    // Any other count mismatch stops the load, which leaves the graphs already
                    // cleared.
                    throw new ApplicationException("The number of XML elements doesn't coincide the number of the graphs in GraphContainer");
                }
            }
            else
            {
                // XML elements are matched to graphs by position, so Save and Load must keep the
                // same order.
                for (int i = 0; i < Children.Count; i++)
                {
                    Children[i].Load(childElements[i]);
                }
            }

            return this;
        }

        /// <summary>
        /// Saves all the children into the output model.
        /// </summary>
        public XElement Save()
        {
            return new XElement(Tag, Children.Select(g => g.Save()).ToArray());
        }

        /// <summary>
        /// Removes all data from the current instance.
        /// </summary>
        public void Clear()
        {
            Children.ForEach(g => g.Clear());
        }

        /// <summary>
        /// Sets the parent object for all graphs of the <see cref="GraphContainer" />
        /// </summary>
        /// <param name="owner">Parent object.</param>
        public void SetOwnerForGraphs(GraphItem owner)
        {
            Children.ForEach(g => g.Owner = owner);
        }
    }

    #endregion
}
