/*
 * Declares the Math node labelled "Floor". It turns one float input into an integer output through
 * OneInOneOutNode and overrides the display names of those two sockets.
 */
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes.Math.Float
{
    [GraphItemUsage(GraphTypes.AnimationGraph
                  | GraphTypes.ConditionRule
                  | GraphTypes.Conduit
                  | GraphTypes.State
                  | GraphTypes.EventGraph)]
    [Category("Math")]
    [DefaultName("Floor")]
    public sealed class FloatFloorNode : OneInOneOutNode<FloatInputSocket, IntegerOutputSocket>
    {
        /// <summary>
        /// These are the labels for the base class's Parameter and Result sockets, returned by
        /// GetSocketName.
        /// </summary>
        private const string parameterDefaultName = "A";
        private const string resultDefaultName = "Return value";
        public override string TextDescription => GraphItemsTextDescriptions.FloatFloorNodeDescription;

        public FloatFloorNode()
        {
        }

        public FloatFloorNode(FloatFloorNode other)
            : base(other)
        {
        }

        public override GraphItem Clone()
        {
            return new FloatFloorNode(this);
        }

        public override string GetSocketName(Socket s)
        {
            // Sockets are compared with Equals against Parameter and Result. Any other socket is
            // named by the base class.
            if (s.Equals(Parameter)) return parameterDefaultName;
            if (s.Equals(Result)) return resultDefaultName;
            return base.GetSocketName(s);
        }
    }
}
