/*
 * Declares the Get Relevant Anim Time node for condition rule graphs, tagged with the Asset Player
 * category. As a FloatResultStateDependentNode it is a FloatResultDependentNode tied to State, and
 * its description comes from the resources.
 */
using Genome.DataModel.Attributes;
using Genome.DataModel.TransitionControlGraph.Nodes.DependentBase;
using BelraLor.Graph;

namespace Genome.DataModel.TransitionControlGraph.Nodes.AssetPlayer
{
    [Category("Asset Player"), GraphItemUsage(GraphTypes.ConditionRule), DefaultName("Get Relevant Anim Time")]
    public sealed class RelevantAnimationTimeNode : FloatResultStateDependentNode
    {
        #region ctors

        public RelevantAnimationTimeNode()
        {
        }

        public RelevantAnimationTimeNode(RelevantAnimationTimeNode node)
            : base(node)
        {
        }

        #endregion

        #region PublicMethods

        #endregion

        #region Properties

        public override string TextDescription
        {
            get { return Resources.GraphItemsTextDescriptions.RelevantAnimationTimeNodeDescription; }
        }

        #endregion

        #region P

        public override GraphItem Clone()
        {
            // Copies through the copy constructor, so the clone keeps this exact node type.
            return new RelevantAnimationTimeNode(this);
        }

        #endregion
    }
}
