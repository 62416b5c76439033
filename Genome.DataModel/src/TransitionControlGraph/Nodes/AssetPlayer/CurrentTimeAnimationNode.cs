/*
 * Declares the Current Time node for condition rule graphs, tagged with the Asset Player category
 * and built on FloatResultPlayAnimationDependentNode, with its description text taken from the
 * resources.
 */
using Genome.DataModel.Attributes;
using Genome.DataModel.TransitionControlGraph.Nodes.DependentBase;
using BelraLor.Graph;

namespace Genome.DataModel.TransitionControlGraph.Nodes.AssetPlayer
{
    [Category("Asset Player"), GraphItemUsage(GraphTypes.ConditionRule), DefaultName("Current Time")]
    public sealed class CurrentTimeAnimationNode : FloatResultPlayAnimationDependentNode
    {
        #region ctors

        public CurrentTimeAnimationNode()
        {
        }

        public CurrentTimeAnimationNode(CurrentTimeAnimationNode node)
            : base(node)
        {
        }

        #endregion

        #region PublicMethods

        #endregion

        #region Properties

        public override string TextDescription
        {
            get { return Resources.GraphItemsTextDescriptions.CurrentTimeAnimationNodeDescription; }
        }

        #endregion

        #region P

        public override GraphItem Clone()
        {
            // Calling the copy constructor keeps the sealed type, so cloning through a GraphItem
            // reference returns a CurrentTimeAnimationNode.
            return new CurrentTimeAnimationNode(this);
        }

        #endregion
    }
}
