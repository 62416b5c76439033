/*
 * Declares a Float-to-Float conversion node type that relabels its sockets. GetSocketName returns
 * constant display names for the input and output sockets and leaves any other socket to the base
 * naming. The type also supplies a description resource and a type-preserving Clone.
 */
namespace Genome.DataModel.CommonGraph.Nodes.Math.Conversion
{
    using Resources;
    using Sockets;
    using Attributes;


    /// <summary>
    /// Performs a conversion to Degrees(Float) from Radians
    /// </summary>
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.ConditionRule | GraphTypes.Conduit | GraphTypes.State | GraphTypes.EventGraph)]
    [Category("Conversion")]
    [DefaultName("ToDegrees(Radians)")]
    public sealed class RadiansToDegreesNode : OneInOneOutNode<FloatInputSocket, FloatOutputSocket>
    {
        /// <summary>
        /// These constants are the labels GetSocketName returns for the input and output sockets,
        /// swapped relative to DegreesToRadiansNode.
        /// </summary>
        private const string parameterDefaultName = "Radians";
        private const string resultDefaultName = "Degrees";


        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.RadToDegNodeDescription; }
        }


        public RadiansToDegreesNode()
        {

        }


        public RadiansToDegreesNode(RadiansToDegreesNode other)
            : base(other)
        {

        }


        public override BelraLor.Graph.GraphItem Clone()
        {
            return new RadiansToDegreesNode(this);
        }

        /// <summary>
        /// Checks the input socket first and then the output. The input therefore reads "Radians",
        /// the output reads "Degrees", and any other socket falls back to the base name. s must not
        /// be null, because Equals is called on it.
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
