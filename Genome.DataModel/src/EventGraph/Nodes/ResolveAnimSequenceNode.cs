/*
 * Describes a flow-control node that takes a short-name reference, a weapon set number and a
 * fallback flag, and produces an animation sequence result. It keeps the exec sockets from
 * ExecNode and adds three inputs and one output, each identified by a unique role. Two inputs get
 * defaults at creation: WeaponSet starts at -1 and AllowFallback at true. New nodes get fresh
 * Guids, Clone copies each socket through the copy constructor, and Load finds each socket again
 * by role after base.Load.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.EventGraph.Nodes
{
    [DefaultName("ResolveAnimSequence")]
    [Category("Flow Control")]
    public sealed class ResolveAnimSequenceNode : ExecNode
    {
        public ShortNameReferenceInputSocket ShortNameRef { get; private set; }
        public IntegerInputSocket WeaponSet { get; private set; }
        public BooleanInputSocket AllowFallback { get; private set; }
        public AnimationSequenceOutputSocket Result { get; private set; }

        /// <summary>
        /// Load matches these roles exactly; none contains a space, so each is also the resource
        /// key for its description.
        /// </summary>
        private const string ShortNameRefTag = "ResolveAnimSequenceNodeShortNameRefSocket";
        private const string WeaponSetTag = "ResolveAnimSequenceNodeWeaponSetSocket";
        private const string AllowFallbackTag = "ResolveAnimSequenceNodeAllowFallbackSocket";
        private const string ResultTag = "ResolveAnimSequenceNodeResultSocket";

        private const string ShortNameRefDefaultName = "Short Name";
        private const string WeaponSetDefaultName = "Weapon Set";
        private const string AllowFallbackDefaultName = "Allow Fallback";
        private const string ResultDefaultName = "Result";

        public override string TextDescription => GraphItemsTextDescriptions.ResolveAnimSequenceNodeDescription;

        public ResolveAnimSequenceNode()
            : base("ExecInputSocket", "ExecOutputSocket")
        {

            ShortNameRef = new ShortNameReferenceInputSocket(ShortNameRefTag)
            {
                Id = Guid.NewGuid()
            };
            InputSockets.Add(ShortNameRef);

            // The -1 and true defaults are set only in this constructor, not in the copy
            // constructor or in Load.
            WeaponSet = new IntegerInputSocket(WeaponSetTag)
            {
                Id = Guid.NewGuid(),
                DefaultValue = -1
            };
            InputSockets.Add(WeaponSet);

            AllowFallback = new BooleanInputSocket(AllowFallbackTag)
            {
                Id = Guid.NewGuid(),
                DefaultValue = true
            };
            InputSockets.Add(AllowFallback);

            Result = new AnimationSequenceOutputSocket(ResultTag)
            {
                Id = Guid.NewGuid()
            };
            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }

        /// <summary>
        /// Copy constructor behind Clone; sockets are copied and added in the same order as the
        /// default constructor creates them.
        /// </summary>
        public ResolveAnimSequenceNode(ResolveAnimSequenceNode branchNode)
            : base(branchNode)
        {
            ShortNameRef = new ShortNameReferenceInputSocket(branchNode.ShortNameRef);
            InputSockets.Add(ShortNameRef);

            WeaponSet = new IntegerInputSocket(branchNode.WeaponSet);
            InputSockets.Add(WeaponSet);

            AllowFallback = new BooleanInputSocket(branchNode.AllowFallback);
            InputSockets.Add(AllowFallback);

            Result = new AnimationSequenceOutputSocket(branchNode.Result);
            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new ResolveAnimSequenceNode(this);
        }

        public override void Clear()
        {
            // The properties are nulled after base.Clear, so later name and description requests
            // for any socket go to the base class.
            base.Clear();

            ShortNameRef = null;
            WeaponSet = null;
            AllowFallback = null;
            Result = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);
            // A saved node missing any of these four roles makes First throw, and loading stops
            // there.
            ShortNameRef = (ShortNameReferenceInputSocket)InputSockets.First(s => s.FullRole == ShortNameRefTag);
            WeaponSet = (IntegerInputSocket)InputSockets.First(s => s.FullRole == WeaponSetTag);
            AllowFallback = (BooleanInputSocket)InputSockets.First(s => s.FullRole == AllowFallbackTag);
            Result = (AnimationSequenceOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);
            return this;
        }

        public override string GetSocketName(Socket s)
        {
            // The first matching property decides the label; the exec sockets fall through to the
            // base class.
            if (s.Equals(ShortNameRef))
                return ShortNameRefDefaultName;

            if (s.Equals(WeaponSet))
                return WeaponSetDefaultName;

            if (s.Equals(AllowFallback))
                return AllowFallbackDefaultName;

            if (s.Equals(Result))
                return ResultDefaultName;

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            // For example, WeaponSet looks up the key ResolveAnimSequenceNodeWeaponSetSocket; a
            // missing ResourceManager gives null.
            if (s.Equals(ShortNameRef) || s.Equals(WeaponSet) || s.Equals(AllowFallback) || s.Equals(Result))
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);

            return base.GetSocketDescription(s);
        }
    }

}
