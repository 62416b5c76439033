/*
 * Defines one typed link per socket value kind: float, integer, rotator, short-name reference,
 * fixed string, string and vector. Each derives from Link and repeats the same shape. There is a
 * constructor taking the owning graph and a copy constructor, and Begin and End are re-declared to
 * cast the base endpoints to the matching output and input socket types. Clone calls the copy
 * constructor, so a cloned connection keeps its concrete link type.
 */
using BelraLor.Graph;
using Genome.DataModel.CommonGraph.Sockets;

namespace Genome.DataModel.CommonGraph.Links
{
    public class FloatLink : Link
    {
        /// <summary>
        /// Forwards the owning graph to the base Link, and every link type below has the same
        /// constructor.
        /// </summary>
        public FloatLink(Graph graph)
            : base(graph)
        {
        }

        /// <summary>
        /// Copy constructor used by Clone, and the base Link decides what is copied.
        /// </summary>
        public FloatLink(FloatLink link)
            : base(link)
        {
        }

        /// <summary>
        /// The new modifier hides, not overrides, the base Begin. Code holding a plain Link
        /// reference still gets the untyped socket, and only code typed as FloatLink sees this
        /// cast. A null base.Begin comes back as null, while a socket of another type throws
        /// InvalidCastException.
        /// </summary>
        public new FloatOutputSocket Begin
        {
            get { return (FloatOutputSocket)base.Begin; }
            set { base.Begin = value; }
        }

        /// <summary>
        /// End works like Begin, but for the receiving side, with a FloatInputSocket instead of an
        /// output socket.
        /// </summary>
        public new FloatInputSocket End
        {
            get { return (FloatInputSocket)base.End; }
            set { base.End = value; }
        }

        /// <summary>
        /// Returning a new FloatLink, rather than relying on the base, keeps the clone's type so
        /// its typed Begin and End casts still apply.
        /// </summary>
        public override Connection Clone()
        {
            return new FloatLink(this);
        }
    }

    /// <summary>
    /// Same pattern as FloatLink, with integer sockets at both ends.
    /// </summary>
    public class IntegerLink : Link
    {
        public IntegerLink(Graph graph)
            : base(graph)
        {
        }

        public IntegerLink(IntegerLink link)
            : base(link)
        {
        }

        public new IntegerOutputSocket Begin
        {
            get { return (IntegerOutputSocket)base.Begin; }
            set { base.Begin = value; }
        }

        public new IntegerInputSocket End
        {
            get { return (IntegerInputSocket)base.End; }
            set { base.End = value; }
        }

        public override Connection Clone()
        {
            return new IntegerLink(this);
        }
    }

    /// <summary>
    /// Sealed, unlike the other link types here, so no type can derive from it; otherwise it
    /// follows the same pattern with rotator sockets.
    /// </summary>
    public sealed class Rotator3Link : Link
    {
        public Rotator3Link(Graph graph)
            : base(graph)
        {
        }

        public Rotator3Link(Rotator3Link link)
            : base(link)
        {
        }

        public new Rotator3OutputSocket Begin
        {
            get { return (Rotator3OutputSocket)base.Begin; }
            set { base.Begin = value; }
        }

        public new Rotator3InputSocket End
        {
            get { return (Rotator3InputSocket)base.End; }
            set { base.End = value; }
        }

        public override Connection Clone()
        {
            return new Rotator3Link(this);
        }
    }

    /// <summary>
    /// Same pattern, connecting short-name reference output and input sockets.
    /// </summary>
    public class ShortNameReferenceLink : Link
    {
        public ShortNameReferenceLink(Graph graph)
            : base(graph)
        {
        }

        public ShortNameReferenceLink(ShortNameReferenceLink link)
            : base(link)
        {
        }

        public new ShortNameReferenceOutputSocket Begin
        {
            get { return (ShortNameReferenceOutputSocket)base.Begin; }
            set { base.Begin = value; }
        }

        public new ShortNameReferenceInputSocket End
        {
            get { return (ShortNameReferenceInputSocket)base.End; }
            set { base.End = value; }
        }

        public override Connection Clone()
        {
            return new ShortNameReferenceLink(this);
        }
    }

    /// <summary>
    /// Same pattern with fixed-string sockets, a type separate from StringLink, so the two kinds of
    /// string socket are typed apart.
    /// </summary>
    public class FixedStringLink : Link
    {
        public FixedStringLink(Graph graph)
            : base(graph)
        {
        }

        public FixedStringLink(FixedStringLink link)
            : base(link)
        {
        }

        public new FixedStringOutputSocket Begin
        {
            get { return (FixedStringOutputSocket)base.Begin; }
            set { base.Begin = value; }
        }

        public new FixedStringInputSocket End
        {
            get { return (FixedStringInputSocket)base.End; }
            set { base.End = value; }
        }

        public override Connection Clone()
        {
            return new FixedStringLink(this);
        }
    }

    /// <summary>
    /// Same pattern with plain string sockets.
    /// </summary>
    public class StringLink : Link
    {
        public StringLink(Graph graph)
            : base(graph)
        {
        }

        public StringLink(StringLink link)
            : base(link)
        {
        }

        public new StringOutputSocket Begin
        {
            get { return (StringOutputSocket)base.Begin; }
            set { base.Begin = value; }
        }

        public new StringInputSocket End
        {
            get { return (StringInputSocket)base.End; }
            set { base.End = value; }
        }

        public override Connection Clone()
        {
            return new StringLink(this);
        }
    }

    /// <summary>
    /// Same pattern with vector sockets, the last link type in the set.
    /// </summary>
    public class Vector3Link : Link
    {
        public Vector3Link(Graph graph)
            : base(graph)
        {
        }

        public Vector3Link(Vector3Link link)
            : base(link)
        {
        }

        public new Vector3OutputSocket Begin
        {
            get { return (Vector3OutputSocket)base.Begin; }
            set { base.Begin = value; }
        }

        public new Vector3InputSocket End
        {
            get { return (Vector3InputSocket)base.End; }
            set { base.End = value; }
        }

        public override Connection Clone()
        {
            // Clone again goes through the copy constructor, so the result is a Vector3Link and
            // not a bare Link.
            return new Vector3Link(this);
        }
    }
}
