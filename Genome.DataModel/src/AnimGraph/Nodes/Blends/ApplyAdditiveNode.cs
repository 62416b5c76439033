/*
 * Defines an animation-graph node with two pose inputs (base and additive), a float alpha input,
 * one pose output and an integer LOD threshold property. The default constructor builds fresh
 * sockets with new ids, and the copy constructor rebuilds them from another node's sockets. Load
 * does neither: after base loading it rebinds the socket properties to sockets already in the
 * lists, matched by role string. Save and Load carry the LOD threshold as an extra XML attribute
 * using one shared number format, so a saved value reads back unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Property;
using Genome.DataModel.Resources;
using BelraLor.Graph;
using BelraLor.Helpers;

namespace Genome.DataModel.AnimGraph.Nodes.Blends
{
    [DefaultName("Apply Additive")]
    [Category("Blends")]
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
    public sealed class ApplyAdditiveNode : Node
    {
        // ReSharper disable InconsistentNaming
        private const string BaseTag = "ApplyAdditiveNodeBaseSocket";
            /// <summary>
            /// The constructors set the socket properties and Load rebinds them from the socket
            /// lists; Clear sets all four to null.
            /// </summary>
            public AnimationPoseInputSocket Base { get; set; }

            /// <summary>
            /// Each tag is both the role passed to its socket's constructor and the string Load
            /// compares with FullRole to find that socket again.
            /// </summary>
            private const string AdditiveTag = "ApplyAdditiveNodeAdditiveSocket";
            public AnimationPoseInputSocket Additive { get; set; }

            private const string AlphaTag = "ApplyAdditiveNodeNodeAlphaSocket";
            public FloatInputSocket Alpha { get; set; }

            private const string PoseTag = "ApplyAdditiveNodePoseSocket";
            public AnimationPoseOutputSocket Pose { get; set; }

            /// <summary>
            /// Attribute name under which Save writes, and Load reads, the LOD threshold on the
            /// node's XML element.
            /// </summary>
            private const string LodThresholdTag = "lod_threshold";
            public IntegerProperty LodThreshold { get; }
        // ReSharper restore InconsistentNaming

        private const string BaseDefaultName = "Base";
        private const string AdditiveDefaultName = "Additive";
        private const string AlphaDefaultName = "Alpha";
        /// <summary>
        /// The output pose socket is deliberately shown with an empty display name.
        /// </summary>
        private const string PoseDefaultName = "";

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.ApplyAdditiveNodeDescription; }
        }

        public ApplyAdditiveNode()
        {
            Base = new AnimationPoseInputSocket(BaseTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Base);

            Additive = new AnimationPoseInputSocket(AdditiveTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Additive);
            // Alpha starts with a default value of 0.
            Alpha = new FloatInputSocket(AlphaTag) { Id = Guid.NewGuid(), DefaultValue = 0 };
            InputSockets.Add(Alpha);
            Pose = new AnimationPoseOutputSocket(PoseTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Pose);

            AssignOwnerToSockets();

            LodThreshold = new IntegerProperty(this, "LOD Threshold");
        }

        /// <summary>
        /// Rebuilds each socket from the matching socket of the source node, adding them in the
        /// same order as the default constructor. The copy ends up with its own LodThreshold
        /// property holding the source's value.
        /// </summary>
        public ApplyAdditiveNode(ApplyAdditiveNode node)
            : base(node)
        {
            LodThreshold = node.LodThreshold;

            Base = new AnimationPoseInputSocket(node.Base);
            InputSockets.Add(Base);
            Additive = new AnimationPoseInputSocket(node.Additive);
            InputSockets.Add(Additive);
            Alpha = new FloatInputSocket(node.Alpha);
            InputSockets.Add(Alpha);
            Pose = new AnimationPoseOutputSocket(node.Pose);
            OutputSockets.Add(Pose);

            AssignOwnerToSockets();

            LodThreshold = new IntegerProperty(this, "LOD Threshold") { Value = node.LodThreshold.Value };
        }

        public override GraphItem Clone()
        {
            return new ApplyAdditiveNode(this);
        }

        /// <summary>
        /// After the base clear, this resets the threshold to 0 and drops the socket references.
        /// Until Load rebinds them, GetSocketName no longer matches these sockets and falls through
        /// to the base.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            LodThreshold.Value = 0;
            Base = null;
            Additive = null;
            Alpha = null;
            Pose = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // First throws InvalidOperationException when no socket has the role, and the cast
            // throws when the socket found has another type. So the loaded lists must hold all
            // four sockets.
            Base = (AnimationPoseInputSocket)InputSockets.First(s => s.FullRole == BaseTag);
            Additive = (AnimationPoseInputSocket)InputSockets.First(s => s.FullRole == AdditiveTag);

            Alpha = (FloatInputSocket)InputSockets.First(s => s.FullRole == AlphaTag);

            Pose = (AnimationPoseOutputSocket)OutputSockets.First(s => s.FullRole == PoseTag);

            // The attribute is optional. If it is missing or doesn't parse as an integer,
            // LodThreshold keeps its current value: lod_threshold="3" sets 3, while "x" leaves it
            // unchanged.
            int lodThreshold;
            if ((item.Attribute(LodThresholdTag) != null) &&
                Int32.TryParse(item.Attribute(LodThresholdTag).Value,
                    NumberStyles.Integer, GlobalizationHelper.NumberFormatInfo, out lodThreshold))
            {
                LodThreshold.Value = lodThreshold;
            }

            return this;
        }

        public override XElement Save()
        {
            XElement xElement = base.Save();
            // Written with the same number format Load parses with, so a value such as -1
            // round-trips.
            xElement.Add(new XAttribute(LodThresholdTag, LodThreshold.Value.ToString(GlobalizationHelper.NumberFormatInfo)));
            return xElement;
        }

        public override String GetSocketName(Socket s)
        {
            if (s.Equals(Base))
            {
                return BaseDefaultName;
            }
            if (s.Equals(Additive))
            {
                return AdditiveDefaultName;
            }
            if (s.Equals(Alpha))
            {
                return AlphaDefaultName;
            }
            return s.Equals(Pose)
                ? PoseDefaultName
                : base.GetSocketName(s);
        }

        public override String GetSocketDescription(Socket s)
        {
            if (s.Equals(Base) || s.Equals(Additive) || s.Equals(Pose))
            {
                // The resource key is the socket's full role; if ResourceManager is null, the ?.
                // yields null.
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole);
            }
            if (s.Equals(Alpha))
            {
                // Puts Alpha's display name on its own line before the resource text, giving
                // "Alpha", a CRLF, then the looked-up string. A null lookup interpolates as empty,
                // leaving just "Alpha" and the line break.
                return $"{GetSocketName(s)}\r\n{SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole)}";
            }
            return base.GetSocketDescription(s);
        }
    }
}
