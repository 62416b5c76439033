/*
 * Graph link typed for animation poses: it hides the base ends with casts so Begin reads as a pose
 * output socket and End as a pose input socket, and clones itself through its copy constructor.
 */
using Genome.DataModel.AnimGraph.Sockets;
using BelraLor.Graph;

namespace Genome.DataModel.AnimGraph.Links
{
    public class AnimationPoseLink : Link
    {
        public AnimationPoseLink(Graph graph)
            : base(graph)
        {
        }

        public AnimationPoseLink(AnimationPoseLink link)
            : base(link)
        {
        }

        public new AnimationPoseOutputSocket Begin
        {
            // The cast throws if the stored begin socket is of another kind.
            get { return (AnimationPoseOutputSocket)base.Begin; }
            set { base.Begin = value; }
        }

        public new AnimationPoseInputSocket End
        {
            get { return (AnimationPoseInputSocket)base.End; }
            set { base.End = value; }
        }

        public override Connection Clone()
        {
            return new AnimationPoseLink(this);
        }
    }
}
