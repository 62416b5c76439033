/*
 * Adds no members to FloatResultDependentNode; both constructors pass straight through, and
 * subclasses inherit the single float result socket.
 */
namespace Genome.DataModel.TransitionControlGraph.Nodes.DependentBase
{
    using BelraLor.Graph;

    public abstract class FloatResultPlayAnimationDependentNode : FloatResultDependentNode
    {
        protected FloatResultPlayAnimationDependentNode()
        {
        }

        protected FloatResultPlayAnimationDependentNode(FloatResultPlayAnimationDependentNode node) : base(node)
        {
        }
    }
}
