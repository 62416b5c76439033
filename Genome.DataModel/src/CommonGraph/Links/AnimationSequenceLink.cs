/*
 * Defines a graph link whose two ends are typed as animation sequence sockets. It layers typed
 * Begin and End properties over the untyped ones kept by Link, and it clones itself through its
 * copy constructor.
 */
namespace Genome.DataModel.CommonGraph.Links
{
    using BelraLor.Graph;
    using Attributes;
    using Sockets;

    public class AnimationSequenceLink : Link
    {
        #region Constructors
        public AnimationSequenceLink(Graph graph)
            : base(graph)
        {

        }
        public AnimationSequenceLink(AnimationSequenceLink link)
            : base(link)
        {

        }
        #endregion
        #region Properties
        /// <summary>
        /// Hides the base property rather than overriding it, so code that holds this object as a
        /// plain Link still sees the untyped end.
        /// </summary>
        public new AnimationSequenceOutputSocket Begin
        {
            get
            {
                // The cast throws InvalidCastException if the base holds a socket of another type,
                // while a null end comes back as null.
                return (AnimationSequenceOutputSocket)base.Begin;
            }
            set
            {
                base.Begin = value;
            }
        }

        public new AnimationSequenceInputSocket End
        {
            get
            {
                return (AnimationSequenceInputSocket)base.End;
            }
            set
            {
                base.End = value;
            }
        }
        #endregion
        #region Methods
        public override Connection Clone()
        {
            return new AnimationSequenceLink(this);
        }
        #endregion
    }
}
