/*
 * Condition-rule graph node in the "Transitions" category with the default name "Get Transition
 * Crossfade Duration". It declares no sockets or fields of its own, so its outputs and persisted
 * data come from its base classes.
 */
namespace Genome.DataModel.TransitionControlGraph.Nodes.Transitions
{
    using Genome.DataModel.Attributes;
    using Genome.DataModel.Resources;
    using Genome.DataModel.TransitionControlGraph.Nodes.DependentBase;
    using BelraLor.Graph;
    using System.Runtime.CompilerServices;

    [Category("Transitions"), DefaultName("Get Transition Crossfade Duration"), GraphItemUsage(GraphTypes.ConditionRule)]
    public sealed class TransitionCrossfadeDurationNode : FloatResultRuleStateDependentNode
    {
        public TransitionCrossfadeDurationNode()
        {
        }

        public TransitionCrossfadeDurationNode(TransitionCrossfadeDurationNode node) : base(node)
        {
        }

        /// <summary>
        /// Clone hands this node to the base copy constructors, which copy the inherited state.
        /// </summary>
        public override GraphItem Clone() => 
            new TransitionCrossfadeDurationNode(this);

        public override string TextDescription =>
            GraphItemsTextDescriptions.TransitionCrossfadeDurationNodeDescription;
    }
}
