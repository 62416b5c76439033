/*
 * A graph link whose two ends are typed as component-space pose sockets: Begin and End hide the
 * base properties, casting the stored socket on get and storing it unchanged on set. Clone goes
 * through the copy constructor, so a duplicated link keeps this concrete type instead of becoming
 * a plain Link.
 */
using BelraLor.Graph;

using Genome.DataModel.AnimGraph.Sockets;

namespace Genome.DataModel.AnimGraph.Links
{
    public sealed class ComponentSpaceAnimationPoseLink : Link
    {
        public new ComponentSpaceAnimationPoseOutputSocket Begin
        {
            get
            {
                // The cast throws InvalidCastException when base.Begin holds a socket of another
                // type, for example one assigned through the base Link property.
                return (ComponentSpaceAnimationPoseOutputSocket)base.Begin;
            }
            set
            {
                base.Begin = value;
            }
        }

        public new ComponentSpaceAnimationPoseInputSocket End
        {
            get
            {
                return (ComponentSpaceAnimationPoseInputSocket)base.End;
            }
            set
            {
                base.End = value;
            }
        }

        public ComponentSpaceAnimationPoseLink(BelraLor.Graph.Graph graph) : base(graph)
        {

        }

        public ComponentSpaceAnimationPoseLink(ComponentSpaceAnimationPoseLink link) : base(link)
        {


        }

        /// <summary>
        /// The return type stays Connection to match the base override, and callers that need the
        /// typed Begin and End must cast the result.
        /// </summary>
        public override Connection Clone()
        {
            return new ComponentSpaceAnimationPoseLink(this);
        }
    }
}
