/*
 * Defines a skeletal-control node that takes a component-space pose plus translation, rotation,
 * scale and alpha inputs, and outputs a component-space pose. Besides its six sockets it carries
 * an editable property tree: a bone choice and, for each of translation, rotation and scale, a
 * mode and a space that starts at component space. Sockets are rebound by role tag when loading,
 * and the property tree is written into and read back from the node's XML. The socket labels also
 * serve as prefixes of the socket descriptions.
 */
using Genome.DataModel.AnimGraph.Sockets;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Property;
using Genome.DataModel.Property.TransformModifyBone;
using Genome.DataModel.Resources;
using BelraLor.Graph;
using System;
using System.Linq;
using System.Xml.Linq;
using GraphItemsTextDescriptions = Genome.DataModel.Resources.GraphItemsTextDescriptions;

namespace Genome.DataModel.AnimGraph.Nodes.Additional
{
    [DefaultName("Transform (Modify) Bone")]
    [Category("Additional")]
    [GraphItemUsage(GraphTypes.AnimationGraph | GraphTypes.State)]
    public sealed class TransformModifyBoneNode : Node
    {
        /// <summary>
        /// Role tags are stored in each socket's FullRole, and Load finds the sockets again by
        /// them, so renaming one makes previously saved XML fail to match in Load.
        /// </summary>
        private const string ResultTag = "TransformModifyBoneNodeResultSocket";
        private const string TranslationParameterTag = "TransformModifyBoneNodeTranslationParameterSocket";
        private const string RotationParameterTag = "TransformModifyBoneNodeRotationParameterSocket";
        private const string ScaleParameterTag = "TransformModifyBoneNodeScaleParameterSocket";
        private const string ComponentPoseParameterTag = "TransformModifyBoneNodeComponentPoseParameterSocket";
        private const string AlphaParameterTag = "TransformModifyBoneNodeAlphaParameterSocket";

        /// <summary>
        /// Display labels. The trailing spaces in the rotation and scale labels are part of the
        /// returned name and are trimmed only in GetSocketDescription. Result's label is empty.
        /// </summary>
        private const string resultSocketName = "";
        private const string translationSocketName = "Translation";
        private const string rotationSocketName = "Rotation    ";
        private const string scaleSocketName = "Scale         ";
        private const string componentPoseSocketName = "Pose";
        private const string alphaSocketName = "Alpha";

        public Vector3InputSocket Translation { get; private set; }
        public Rotator3InputSocket Rotation { get; private set; }
        public Vector3InputSocket Scale { get; private set; }
        public ComponentSpaceAnimationPoseInputSocket ComponentPose { get; private set; }
        public FloatInputSocket Alpha { get; private set; }
        public ComponentSpaceAnimationPoseOutputSocket Result { get; private set; }

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.TransfromModifyBoneNodeDescription; }
        }

        public TransformModifyBoneNode()
        {
            Translation = new Vector3InputSocket(TranslationParameterTag) { Id = Guid.NewGuid() };
            Rotation = new Rotator3InputSocket(RotationParameterTag) { Id = Guid.NewGuid() };
            Scale = new Vector3InputSocket(ScaleParameterTag) { Id = Guid.NewGuid() };
            ComponentPose = new ComponentSpaceAnimationPoseInputSocket(ComponentPoseParameterTag) { Id = Guid.NewGuid() };
            // Alpha is the only socket given a DefaultValue here, 1.0.
            Alpha = new FloatInputSocket(AlphaParameterTag) { Id = Guid.NewGuid(), DefaultValue = 1.0f };

            Result = new ComponentSpaceAnimationPoseOutputSocket(ResultTag) { Id = Guid.NewGuid() };

            // Each property is constructed with its parent, either the node or a category, as its
            // first argument, and the instance is not kept. Only the three space properties are
            // held in locals, so their Value can be set to ComponentSpace.
            new BoneProperty(new CategoryProperty(this, "Skeletal Control"), "Bone to Modify");

            // This category is titled with translationSocketName ("Translation"), while the
            // rotation and scale categories use literal titles rather than their padded socket
            // labels.
            CategoryProperty translationCategory = new CategoryProperty(this, translationSocketName);
            new BoneModeProperty(translationCategory, "Translation Mode");
            BoneSpaceProperty tspace = new BoneSpaceProperty(translationCategory, "Translation Space");
            tspace.Value = BoneSpace.ComponentSpace;

            CategoryProperty rotationCategory = new CategoryProperty(this, "Rotation");
            new BoneModeProperty(rotationCategory, "Rotation Mode");
            BoneSpaceProperty rspace = new BoneSpaceProperty(rotationCategory, "Rotation Space");
            rspace.Value = BoneSpace.ComponentSpace;

            CategoryProperty scaleCategory = new CategoryProperty(this, "Scale");
            new BoneModeProperty(scaleCategory, "Scale Mode");
            BoneSpaceProperty scaleSpace = new BoneSpaceProperty(scaleCategory, "Scale Space");
            scaleSpace.Value = BoneSpace.ComponentSpace;

            // Sockets are added after the properties are built, and AssignOwnerToSockets runs last
            // so that it covers every added socket.
            InputSockets.Add(Translation);
            InputSockets.Add(Rotation);
            InputSockets.Add(Scale);
            InputSockets.Add(ComponentPose);
            InputSockets.Add(Alpha);

            OutputSockets.Add(Result);
            AssignOwnerToSockets();
        }

        public TransformModifyBoneNode(TransformModifyBoneNode transformModifyBoneNode)
            : base(transformModifyBoneNode)
        {
            // Each socket is built from its counterpart on the source through the socket copy
            // constructors.
            Translation = new Vector3InputSocket(transformModifyBoneNode.Translation);
            Rotation = new Rotator3InputSocket(transformModifyBoneNode.Rotation);
            Scale = new Vector3InputSocket(transformModifyBoneNode.Scale);
            ComponentPose = new ComponentSpaceAnimationPoseInputSocket(transformModifyBoneNode.ComponentPose);
            Alpha = new FloatInputSocket(transformModifyBoneNode.Alpha);

            Result = new ComponentSpaceAnimationPoseOutputSocket(transformModifyBoneNode.Result);

            InputSockets.Add(Translation);
            InputSockets.Add(Rotation);
            InputSockets.Add(Scale);
            InputSockets.Add(ComponentPose);
            InputSockets.Add(Alpha);

            OutputSockets.Add(Result);
            // The property tree is not rebuilt as in the default constructor. Instead,
            // PropertyContainer.CreateCopy is given the source's container.
            PropertyContainer.CreateCopy(transformModifyBoneNode.PropertyContainer);
            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new TransformModifyBoneNode(this);
        }

        public override void Clear()
        {
            base.Clear();
            Translation = null;
            Rotation = null;
            Scale = null;
            ComponentPose = null;
            Alpha = null;
            Result = null;
        }

        public override XElement Save()
        {
            // The property container's XML is appended as a child of the base element, so that it
            // travels with the node.
            XElement element = base.Save();
            element.Add(PropertyContainer.Save());
            return element;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // These lookups read InputSockets and OutputSockets after base.Load has run. First
            // throws if a tag is absent, and each as-cast gives null for a socket of another type.
            Translation = InputSockets.First(s => s.FullRole == TranslationParameterTag) as Vector3InputSocket;
            Rotation = InputSockets.First(s => s.FullRole == RotationParameterTag) as Rotator3InputSocket;
            Scale = InputSockets.First(s => s.FullRole == ScaleParameterTag) as Vector3InputSocket;
            ComponentPose = InputSockets.First(s => s.FullRole == ComponentPoseParameterTag) as ComponentSpaceAnimationPoseInputSocket;
            Alpha = InputSockets.First(s => s.FullRole == AlphaParameterTag) as FloatInputSocket;

            Result = OutputSockets.First(s => s.FullRole == ResultTag) as ComponentSpaceAnimationPoseOutputSocket;

            // Without a properties child, PropertyContainer.Load is skipped and the current
            // property values stay as they are.
            XElement propertiesItem = item.Element("properties");
            if (propertiesItem != null)
            {
                PropertyContainer.Load(propertiesItem);
            }

            return this;
        }

        public override string GetSocketName(Socket s)
        {
            // Sockets are matched by Equals against the bound properties, and any other socket
            // falls through to the base name.
            if (s.Equals(Translation))
            {
                return translationSocketName;
            }
            if (s.Equals(Rotation))
            {
                return rotationSocketName;
            }
            if (s.Equals(Scale))
            {
                return scaleSocketName;
            }
            if (s.Equals(ComponentPose))
            {
                return componentPoseSocketName;

            }
            if (s.Equals(Alpha))
            {
                return alphaSocketName;
            }
            if (s.Equals(Result))
            {
                return resultSocketName;
            }

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            // For the node's six sockets, the description is the trimmed label, then a line break,
            // then the resource text. Example: Rotation yields "Rotation" + "\r\n" + the text
            // stored under RotationParameterTag. Result's empty label adds no prefix, so its
            // description is the resource text alone.
            if (s.Equals(Translation) || s.Equals(Rotation) || s.Equals(Scale) || s.Equals(ComponentPose) || s.Equals(Alpha) || s.Equals(Result))
            {
                string prefix = GetSocketName(s).TrimEnd();
                if (!string.IsNullOrEmpty(prefix))
                {
                    prefix += "\r\n";
                }

                // Only the part of FullRole before the first space is used as the resource key.
                return prefix + SocketsTextDescriptions.ResourceManager.GetString(s.FullRole.Split(' ')[0]);
            }

            return base.GetSocketDescription(s);
        }
    }
}
