/*
 * Declares the Math node labelled "Cos", with one float input and one float output from
 * OneInOneOutNode. The input is named "Angle" and the output "Return value" wherever sockets are
 * labelled.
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
    [DefaultName("Cos")]
    public sealed class FloatCosineNode : OneInOneOutNode<FloatInputSocket, FloatOutputSocket>
    {
        /// <summary>
        /// These are the fixed labels GetSocketName returns for the base class's Parameter and
        /// Result sockets.
        /// </summary>
        private const string parameterDefaultName = "Angle";
        private const string resultDefaultName = "Return value";
        public override string TextDescription => GraphItemsTextDescriptions.FloatCosineNodeDescription;

        public FloatCosineNode()
        {
        }

        public FloatCosineNode(FloatCosineNode other)
            : base(other)
        {
        }

        public override GraphItem Clone()
        {
            return new FloatCosineNode(this);
        }

        public override string GetSocketName(Socket s)
        {
            // Only Parameter and Result are renamed. Any other socket keeps whatever name the base
            // class gives it.
            if (s.Equals(Parameter)) return parameterDefaultName;
            if (s.Equals(Result)) return resultDefaultName;
            return base.GetSocketName(s);
        }
    }
}
