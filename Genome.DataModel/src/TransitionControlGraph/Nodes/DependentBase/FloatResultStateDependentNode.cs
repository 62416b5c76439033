using Genome.DataModel.StateMachine.States;

namespace Genome.DataModel.TransitionControlGraph.Nodes.DependentBase
{
    /// <summary>
    /// Base class for all float result nodes which are dependent on a State
    /// </summary>
    public abstract class FloatResultStateDependentNode : FloatResultDependentNode<StateMachine.States.State>
    {
        #region ctors

        /// <summary>
        /// A default constructor for the StateDependentNode
        /// </summary>
        public FloatResultStateDependentNode()
        {
        }

        /// <summary>
        /// A copy constructor for the StateDependentNode
        /// </summary>
        /// <param name="node">A source node from which properties will be copied</param>
        public FloatResultStateDependentNode(FloatResultStateDependentNode node)
            : base(node)
        {
        }

        #endregion
    }
}
