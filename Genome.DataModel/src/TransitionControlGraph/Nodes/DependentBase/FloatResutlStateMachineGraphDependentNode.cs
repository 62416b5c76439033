using Genome.DataModel.StateMachine;

namespace Genome.DataModel.TransitionControlGraph.Nodes.DependentBase
{
    /// <summary>
    /// Base class for all float result nodes which are dependent on StateMachineGraph
    /// </summary>
    public abstract class FloatResutlStateMachineGraphDependentNode : FloatResultDependentNode<StateMachineGraph>
    {
        #region ctors

        /// <summary>
        /// A default constructor for the StateMachineGraphDependentNode
        /// </summary>
        protected FloatResutlStateMachineGraphDependentNode()
        {
        }

        /// <summary>
        /// A copy constructor for the StateMachineGraphDependentNode
        /// </summary>
        /// <param name="node">A source node from which properties will be copied</param>
        protected FloatResutlStateMachineGraphDependentNode(FloatResutlStateMachineGraphDependentNode node)
            : base(node)
        {
        }

        #endregion
    }
}
