/*
 * Condition-rule graph node tagged with the "States" category and the default name "Current State
 * Time". It adds no sockets or state of its own, clones through its copy constructor and takes its
 * description text from the resource class.
 */
namespace Genome.DataModel.TransitionControlGraph.Nodes.State
{
    using Genome.DataModel.Attributes;
    using Genome.DataModel.Resources;
    using Genome.DataModel.TransitionControlGraph.Nodes.DependentBase;
    using BelraLor.Graph;

    [Category("States"), DefaultName("Current State Time"), GraphItemUsage(GraphTypes.ConditionRule)]
    public sealed class CurrentTimeStateNode : FloatResutlStateMachineGraphDependentNode
    {
        public CurrentTimeStateNode()
        {
        }

        public CurrentTimeStateNode(CurrentTimeStateNode node) : base(node)
        {
        }

        public override GraphItem Clone() => 
            new CurrentTimeStateNode(this);

        public override string TextDescription =>
            GraphItemsTextDescriptions.CurrentTimeStateNodeDescription;
    }
}
