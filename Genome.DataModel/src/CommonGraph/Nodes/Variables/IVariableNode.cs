/*
 * Contract for graph nodes that expose a variable that can be read and replaced.
 */
using Genome.DataModel.Variables;

namespace Genome.DataModel.CommonGraph.Nodes.Variables
{
    public interface IVariableNode
    {
        Variable Variable { get; set; }
    }
}
