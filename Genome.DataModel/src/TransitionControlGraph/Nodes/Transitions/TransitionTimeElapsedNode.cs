/*
 * Condition-rule graph node in the "Transitions" category with the default name "Get Transition
 * Time Elapsed (ratio)". It declares no sockets or fields, clones through its copy constructor,
 * and takes its description from the resource class; its data all comes from its base classes.
 */
namespace Genome.DataModel.TransitionControlGraph.Nodes.Transitions
{
    using Genome.DataModel.Attributes;
    using Genome.DataModel.Resources;
    using Genome.DataModel.TransitionControlGraph.Nodes.DependentBase;
    using BelraLor.Graph;
    using System.Runtime.CompilerServices;

    [Category("Transitions"), DefaultName("Get Transition Time Elapsed (ratio)"), GraphItemUsage(GraphTypes.ConditionRule)]
    public sealed class TransitionTimeElapsedNode : FloatResultRuleStateDependentNode
    {
        public TransitionTimeElapsedNode()
        {
        }

        public TransitionTimeElapsedNode(TransitionTimeElapsedNode node) : base(node)
        {
        }

        public override GraphItem Clone() => 
            new TransitionTimeElapsedNode(this);

        public override string TextDescription =>
            GraphItemsTextDescriptions.TransitionTimeElapsedNodeDescription;
    }
}
