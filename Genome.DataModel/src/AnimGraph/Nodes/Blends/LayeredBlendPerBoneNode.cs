/*
 * Layered blend node with one base pose, a list of blend poses each paired with a float weight at
 * the same position, and one pose output. Each blend pose also has a layer setting in the node's
 * property container, linked to it by the socket Id stored in LayerReferenceId, so socket identity
 * and properties must be kept in step. The constructors, Load and AttachPropertiesToNode create or
 * repair that link; UpdateInputSockets renumbers the paired sockets after edits, and
 * GetPairedSocket, CanRemoveSocket and CanRemoveAnySockets support adding and removing pose/weight
 * pairs. Save adds the property container to the base element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Property.LayeredBlendPerBoneNode;
using Genome.DataModel.Resources;
using BelraLor.Graph;
using BelraLor.Property;

namespace Genome.DataModel.AnimGraph.Nodes.Blends
{
    [DefaultName("Layered Blend per Bone")]
    [Category("Blends")]
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
    public sealed class LayeredBlendPerBoneNode : Node
    {
        public const string BasePoseTag = "LayeredBlendPerBoneNodeBaseSocket";
        /// <summary>
        /// Numbered roles are built by ToNumberedString as tag, space, index, e.g.
        /// "LayeredBlendPerBoneNodeBlendPoseSocket 0"; the base pose tag does not share this
        /// prefix.
        /// </summary>
        public const string BlendPoseTag = "LayeredBlendPerBoneNodeBlendPoseSocket";
        public const string BlendWeightsTag = "LayeredBlendPerBoneNodeBlendWeightsSocket";
        public const string PoseTag = "LayeredBlendPerBoneNodePoseSocket";

        public const string BasePoseDefaultName = "Base Pose";
        public const string BlendPoseDefaultName = "Blend Pose";
        public const string BlendWeigthsDefaultName = "Blend Weights";
        public const string PoseDefaultName = "";

        /// <summary>
        /// A new node starts with one pose/weight pair, and CanRemoveAnySockets allows removal only
        /// above this count.
        /// </summary>
        public const int MinimalBlendSocketNumber = 1;

        public AnimationPoseInputSocket BasePose { get; set; }
        public List<AnimationPoseInputSocket> BlendPoses { get; }
        public List<FloatInputSocket> BlendWeights { get; }
        public AnimationPoseOutputSocket Pose { get; private set; }

        public LayerSetupCategoryProperty LayerSetupCategory { get; private set; }

        public override string TextDescription => GraphItemsTextDescriptions.LayeredBlendPerBoneNodeDescription;

        public LayeredBlendPerBoneNode()
        {
            LayerSetupCategory = new LayerSetupCategoryProperty(this);

            BasePose = new AnimationPoseInputSocket(BasePoseTag) { Id = Guid.NewGuid() };
            BlendPoses = new List<AnimationPoseInputSocket>(MinimalBlendSocketNumber);
            BlendWeights = new List<FloatInputSocket>(MinimalBlendSocketNumber);

            InputSockets.Add(BasePose);

            for (int index = 0; index < MinimalBlendSocketNumber; ++index)
            {
                AnimationPoseInputSocket animationPoseSocket = new AnimationPoseInputSocket(ToNumberedString(BlendPoseTag, index)) { Id = Guid.NewGuid() };
                BlendPoses.Add(animationPoseSocket);

                // The layer property is created under LayerSetupCategory and pointed at the new
                // socket's Id, giving one layer setting per blend pose.
                LayerCategoryProperty layerCategoryProperty = new LayerCategoryProperty(LayerSetupCategory);
                layerCategoryProperty.LayerReferenceId = animationPoseSocket.Id;
            }
            InputSockets.AddRange(BlendPoses);

            for (int index = 0; index < MinimalBlendSocketNumber; ++index)
            {
                BlendWeights.Add(new FloatInputSocket(ToNumberedString(BlendWeightsTag, index)) { Id = Guid.NewGuid() });
            }

            InputSockets.AddRange(BlendWeights);

            Pose = new AnimationPoseOutputSocket(PoseTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Pose);
            AssignOwnerToSockets();
        }

        public LayeredBlendPerBoneNode(LayeredBlendPerBoneNode node)
            : base(node)
        {
            BasePose = new AnimationPoseInputSocket(node.BasePose);
            BlendPoses = new List<AnimationPoseInputSocket>(MinimalBlendSocketNumber);
            BlendWeights = new List<FloatInputSocket>(MinimalBlendSocketNumber);

            InputSockets.Add(BasePose);

            // Maps each source blend pose Id to the Id of its copy, so the copied layer settings
            // can be re-pointed at this node's sockets.
            Dictionary<Guid,Guid> blendPosesIdsMapping = new Dictionary<Guid, Guid>();

            for (int index = 0; index < node.BlendPoses.Count; ++index)
            {
                AnimationPoseInputSocket animationPoseSocket = new AnimationPoseInputSocket(node.BlendPoses[index]);
                BlendPoses.Add(animationPoseSocket);
                blendPosesIdsMapping.Add(node.BlendPoses[index].Id, animationPoseSocket.Id);
            }
            InputSockets.AddRange(BlendPoses);

            node.BlendWeights.ForEach(blendWeights =>
            {
                BlendWeights.Add(new FloatInputSocket(blendWeights));
            });

            InputSockets.AddRange(BlendWeights);

            Pose = new AnimationPoseOutputSocket(node.Pose);
            OutputSockets.Add(Pose);
            AssignOwnerToSockets();

            // Properties are copied only after the sockets exist; AttachPropertiesToNode then
            // picks the copied setup category out of the container.
            PropertyContainer.CreateCopy(node.PropertyContainer);
            AttachPropertiesToNode();

            foreach (LayerCategoryProperty layerCategoryProperty in LayerSetupCategory.PropertyContainer.Properties.OfType<LayerCategoryProperty>())
            {
                // Every copied layer must refer to an Id among the source's blend poses; otherwise
                // the dictionary lookup throws.
                layerCategoryProperty.LayerReferenceId = blendPosesIdsMapping[layerCategoryProperty.LayerReferenceId];
            }
        }

        private string ToNumberedString(string str, int number)
        {
            return $"{str} {number}";
        }

        public override GraphItem Clone()
        {
            return new LayeredBlendPerBoneNode(this);
        }

        public override void Clear()
        {
            base.Clear();

            BasePose = null;
            Pose = null;
            BlendPoses.Clear();
            BlendWeights.Clear();
            // Load restores the setup category from the property container or, failing that,
            // rebuilds it.
            LayerSetupCategory = null;

            PropertyContainer.Clear();
        }

        public override XElement Save()
        {
            XElement itemElement = base.Save();
            itemElement.Add(PropertyContainer.Save());
            return itemElement;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // First throws if the base or output socket role is absent; the list AddRange calls
            // append, so the lists are expected to be empty, as Clear leaves them.
            BasePose = (AnimationPoseInputSocket)InputSockets.First(s => s.FullRole == BasePoseTag);
            BlendPoses.AddRange(InputSockets.Where(s => s.FullRole.StartsWith(BlendPoseTag)).Select(s => (AnimationPoseInputSocket)s));
            BlendWeights.AddRange(InputSockets.Where(s => s.FullRole.StartsWith(BlendWeightsTag)).Select(s => (FloatInputSocket)s));
            Pose = (AnimationPoseOutputSocket)OutputSockets.First(s => s.FullRole == PoseTag);

            // A node saved without a properties element still loads; AttachPropertiesToNode then
            // creates default layer settings.
            XElement properties = item.Element("properties");
            if (properties != null)
            {
                PropertyContainer.Load(properties);
            }

            AttachPropertiesToNode();

            return this;
        }

        /// <summary>
        /// Uses the first setup category found in the container. If none exists, it creates one
        /// with a layer setting for each current blend pose, so BlendPoses must already be filled
        /// when this runs.
        /// </summary>
        private void AttachPropertiesToNode()
        {
            LayerSetupCategory = (LayerSetupCategoryProperty)PropertyContainer.Properties.FirstOrDefault(p => p is LayerSetupCategoryProperty);
            if(LayerSetupCategory == null)
            {
                LayerSetupCategory = new LayerSetupCategoryProperty(this);
                for (int index = 0; index < BlendPoses.Count; ++index)
                {
                    LayerCategoryProperty layerCategoryProperty = new LayerCategoryProperty(LayerSetupCategory);
                    layerCategoryProperty.LayerReferenceId = BlendPoses[index].Id;
                }
            }
           
        }

        public override string GetSocketName(Socket s)
        {
            if (s.Equals(BasePose)) return BasePoseDefaultName;
            if (s.Equals(Pose)) return PoseDefaultName;

            for (int index = 0; index < BlendPoses.Count; ++index)
            {
                // Labels follow list position: the first blend pose shows as "Blend Pose 0".
                if (s.Equals(BlendPoses[index])) return ToNumberedString(BlendPoseDefaultName, index);
            }

            for (int index = 0; index < BlendWeights.Count; ++index)
            {
                if (s.Equals(BlendWeights[index])) return ToNumberedString(BlendWeigthsDefaultName, index);
            }

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            // The split drops the numeric suffix so every blend pose shares one description string
            // with its unnumbered tag.
            if (s.Equals(BasePose) || BlendPoses.Exists(s.Equals) || Pose.Equals(s))
            {
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ').First());
            }
            if (BlendWeights.Exists(s.Equals))
            {
                // Weight descriptions put the numbered socket name on the first line above the
                // shared text.
                return $"{GetSocketName(s)}\r\n{SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ').First())}";
            }
            return base.GetSocketDescription(s);
        }

        /// <summary>
        /// Rebuilds the pose and weight lists from InputSockets by type, excluding the base pose,
        /// which is also a pose input. Roles are renumbered from 0 in list order and the socket
        /// order reset to base, poses, weights. The loop indexes BlendWeights by pose index, so it
        /// needs at least as many weight sockets as blend poses. Layer settings keep their socket
        /// Ids and are not touched here.
        /// </summary>
        public void UpdateInputSockets()
        {
            BlendPoses.Clear();
            BlendPoses.AddRange(InputSockets.OfType<AnimationPoseInputSocket>().Where(socket => !socket.Equals(BasePose)));

            BlendWeights.Clear();
            BlendWeights.AddRange(InputSockets.OfType<FloatInputSocket>());

            for (int index = 0; index < BlendPoses.Count; ++index)
            {
                BlendPoses[index].FullRole = ToNumberedString(BlendPoseTag, index);
                BlendWeights[index].FullRole = ToNumberedString(BlendWeightsTag, index);
            }

            InputSockets.Clear();
            InputSockets.Add(BasePose);
            InputSockets.AddRange(BlendPoses);
            InputSockets.AddRange(BlendWeights);
        }

        /// <summary>
        /// Pairs by position: a blend pose maps to the weight at its index, any other socket is
        /// cast as a weight and maps to the pose at its index. A socket in neither list gives index
        /// -1 and the lookup throws.
        /// </summary>
        public Socket GetPairedSocket(Socket socket)
        {
            if (socket is AnimationPoseInputSocket)
            {
                int index = BlendPoses.IndexOf((AnimationPoseInputSocket)socket);
                return BlendWeights[index];
            }

            int weightIndex = BlendWeights.IndexOf((FloatInputSocket)socket);
            return BlendPoses[weightIndex];
        }

        public bool CanRemoveSocket(Socket socket)
        {
            // The base pose and the output never match these prefixes, so only paired sockets are
            // removable.
            return socket.FullRole.StartsWith(BlendPoseTag) || socket.FullRole.StartsWith(BlendWeightsTag);
        }

        public bool CanRemoveAnySockets()
        {
            return BlendPoses.Count > MinimalBlendSocketNumber;
        }
    }
}
