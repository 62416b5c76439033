/*
 * Declares a conversion node type with one Float input and one Float output. It adds socket
 * display names to its base: GetSocketName labels the input and output sockets from two constants
 * and passes any other socket to the base naming.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Conversion
{
    using Resources;
    using Sockets;
    using Attributes;


    /// <summary>
    /// Performs a conversion to Radians from Degrees(Float)
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Conversion")]
    [DefaultName("ToRadians(Degrees)")]
    public sealed class DegreesToRadiansNode : OneInOneOutNode<FloatInputSocket, FloatOutputSocket>
    {
        /// <summary>
        /// These constants are the labels GetSocketName returns for the input and output sockets
        /// instead of the base names.
        /// </summary>
        private const string parameterDefaultName = "Degrees";
        private const string resultDefaultName = "Radians";


        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.DegToRadNodeDescription; }
        }


        public DegreesToRadiansNode()
        {

        }


        public DegreesToRadiansNode(DegreesToRadiansNode other)
            : base(other)
        {

        }


        public override BelraLor.Graph.GraphItem Clone()
        {
            return new DegreesToRadiansNode(this);
        }

        /// <summary>
        /// Checks the input socket first, then the output. For example, the input reads "Degrees",
        /// the output reads "Radians", and any other socket gets the base name. s must not be null,
        /// because Equals is called on it.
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
