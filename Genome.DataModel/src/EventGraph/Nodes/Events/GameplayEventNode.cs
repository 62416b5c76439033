/*
 * Builds a gameplay-event graph node. Its blueprint component name joins the node's Name and the
 * chosen event's name. A new node starts with GameplayEvent.None, and Clear resets the event to
 * GameplayEvent.None.
 */
using Genome.DataModel.Attributes;
using Genome.DataModel.Events;
using Genome.DataModel.Resources;

namespace Genome.DataModel.EventGraph.Nodes.Events
{
    [DefaultName("Gameplay Event")]
    [Category("Events")]
    public sealed class GameplayEventNode : IncomingEventNode
    {
        /// <summary>
        /// With Name "OnEvent" and an event named "Jump", this yields "OnEvent Jump".
        /// </summary>
        public override string BlueprintComponentName => Name + " " + EventValue.Name;

        public override string TextDescription => GraphItemsTextDescriptions.GameplayEventNodeDescription;

        public GameplayEventNode()
        {
            EventValue = GameplayEvent.None;
            AssignOwnerToSockets();
        }

        public GameplayEventNode(GameplayEventNode node) : base(node)
        {
            AssignOwnerToSockets();
        }

        public override BelraLor.Graph.GraphItem Clone()
        {
            return new GameplayEventNode(this);
        }

        public override void Clear()
        {
            base.Clear();
            EventValue = GameplayEvent.None;
        }
    }
}
