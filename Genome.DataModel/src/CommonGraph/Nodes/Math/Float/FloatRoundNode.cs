/*
 * Declares a node type with one Float input and one Integer output under Math. GetSocketName gives
 * the input and output sockets fixed display names from two constants, and any other socket keeps
 * the base naming. Cloning goes through the copy constructor.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Float
{
    using Resources;
    using Sockets;
    using Attributes;


    /// <summary>
    /// Returns value rounded.
    /// Float to Integer
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Math")]
    [DefaultName("Round")]
    public sealed class FloatRoundNode : OneInOneOutNode<FloatInputSocket, IntegerOutputSocket>
    {
        /// <summary>
        /// These constants are the labels GetSocketName returns for the input and output sockets.
        /// </summary>
        private const string parameterDefaultName = "A";
        private const string resultDefaultName = "Return value";

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.FloatRoundNodeDescription; }
        }

        public FloatRoundNode()
        {

        }

        public FloatRoundNode(FloatRoundNode other)
            : base(other)
        {

        }

        public override BelraLor.Graph.GraphItem Clone()
        {
            return new FloatRoundNode(this);
        }

        /// <summary>
        /// Compares s with the input first and then the output. The input shows as "A", the output
        /// as "Return value", and any other socket gets the base name. s must not be null, because
        /// Equals is called on it.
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
