/*
 * Declares a node type with one Float input and one Float output under Math. It overrides
 * GetSocketName to return constant labels for its input and output sockets, and any other socket
 * keeps the base name. The type also supplies a resource-backed description and clones through its
 * copy constructor.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Float
{
    using Resources;
    using Sockets;
    using Attributes;


    /// <summary>
    /// Returns the trigonometric tangent of a Float value
    /// Radians to Float
    /// Angle - Radians value.
    /// Result - Float value.
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Math")]
    [DefaultName("Tan")]
    public sealed class FloatTangentNode : OneInOneOutNode<FloatInputSocket, FloatOutputSocket>
    {
        /// <summary>
        /// These constants are the labels GetSocketName returns for the input and output sockets,
        /// the same pair used by FloatSineNode.
        /// </summary>
        private const string parameterDefaultName = "Angle";
        private const string resultDefaultName = "Return value";

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.FloatTangentNodeDescription; }
        }

        public FloatTangentNode()
        {

        }

        public FloatTangentNode(FloatTangentNode other)
            : base(other)
        {

        }

        public override BelraLor.Graph.GraphItem Clone()
        {
            return new FloatTangentNode(this);
        }

        /// <summary>
        /// Tests the input socket first, then the output. The input is shown as "Angle", the output
        /// as "Return value", and any other socket falls through to the base name. s must not be
        /// null, because Equals is called on it.
        /// </summary>
        public override string GetSocketName(BelraLor.Graph.Socket s)
        {
            if (s.Equals(Parameter))
            {
                return parameterDefaultName;
            }

            if (s.Equals(Result))
            {
                return resultDefaultName;
            }

            return base.GetSocketName(s);
        }

    }
}
