/*
 * Declares a node type with one Float input and one Float output under Math. It overrides
 * GetSocketName to label its two sockets from constants, leaving any other socket to the base
 * naming. Its description comes from a resource, and Clone goes through the copy constructor.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Float
{
    using Resources;
    using Sockets;
    using Attributes;


    /// <summary>
    /// Returns the trigonometric sine of a Float value.
    /// Radians to Float
    /// Angle - Radians value.
    /// Result - Float value.
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Math")]
    [DefaultName("Sin")]
    public sealed class FloatSineNode : OneInOneOutNode<FloatInputSocket, FloatOutputSocket>
    {
        /// <summary>
        /// These constants are the display names GetSocketName returns for the input and output
        /// sockets.
        /// </summary>
        private const string parameterDefaultName = "Angle";
        private const string resultDefaultName = "Return value";

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.FloatSineNodeDescription; }
        }

        public FloatSineNode()
        {

        }

        public FloatSineNode(FloatSineNode other)
            : base(other)
        {

        }

        public override BelraLor.Graph.GraphItem Clone()
        {
            return new FloatSineNode(this);
        }

        /// <summary>
        /// Tests the input socket before the output socket. The input reads "Angle", the result
        /// reads "Return value", and any other socket is named by the base class. s must not be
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
