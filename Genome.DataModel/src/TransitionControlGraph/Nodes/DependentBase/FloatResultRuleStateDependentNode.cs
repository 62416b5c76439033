using Genome.DataModel.StateMachine;
using Genome.DataModel.StateMachine.States;

namespace Genome.DataModel.TransitionControlGraph.Nodes.DependentBase
{
    /// <summary>
    /// Base class for all float result nodes which are dependent on RuleState
    /// </summary>
    public abstract class FloatResultRuleStateDependentNode : FloatResultDependentNode<RuleState>
    {
        #region ctors

        /// <summary>
        /// A default constructor for the RuleStateDependentNode
        /// </summary>
        protected FloatResultRuleStateDependentNode()
        {
        }

        /// <summary>
        /// A copy constructor for the RuleStateDependentNode
        /// </summary>
        /// <param name="node">A source node from which properties will be copied</param>
        protected FloatResultRuleStateDependentNode(FloatResultRuleStateDependentNode node)
            : base(node)
        {
        }

        #endregion
    }
}
