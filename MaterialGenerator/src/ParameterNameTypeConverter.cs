using System.ComponentModel;
using System.Linq;
using NodeGraph;

namespace MaterialGenerator
{
    /// <summary>
    /// Offers the parameter names already used in the node's graph, so nodes can share a
    /// parameter; any other name may still be typed.
    /// </summary>
    public class ParameterNameTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            Node node = context == null ? null : context.Instance as Node;
            if (node == null)
                return new StandardValuesCollection(new string[0]);

            // the graph is everything that feeds the roots this node feeds
            var roots = new System.Collections.Generic.HashSet<Node> { node };
            var pending = new System.Collections.Generic.Stack<Node>(roots);
            while (pending.Count > 0)
            {
                foreach (NodeConnector output in pending.Pop().Outputs)
                {
                    foreach (NodeConnection connection in output.Connections)
                    {
                        if (connection.To != null && connection.To.Node != null && roots.Add(connection.To.Node))
                            pending.Push(connection.To.Node);
                    }
                }
            }

            var names = roots.SelectMany(root => root.GetAllChildNodes().Concat(new[] { root }))
                             .OfType<MaterialFragmentParameterNode>()
                             .Where(p => p.Parameter && !string.IsNullOrEmpty(p.ParameterName))
                             .Select(p => p.ParameterName)
                             .Distinct()
                             .OrderBy(n => n)
                             .ToArray();
            return new StandardValuesCollection(names);
        }
    }
}
