/*
 * Holds an array of nodes, copied from the given sequence when constructed, and identifies itself
 * as a NodeSelection element.
 */
using System.Collections.Generic;
using System.Linq;

namespace NodeGraph
{
    public class NodeSelection : UIElement
    {
        public NodeSelection(IEnumerable<Node> nodes)
        {
            Nodes = nodes.ToArray();
        }

        public UIElementType UIElementType { get { return UIElementType.NodeSelection; } }

        public readonly Node[] Nodes;
    }
}
