/*
 * Builds a rotation from three float inputs labelled pitch, yaw and roll, and manages its own four
 * sockets rather than relying on a generic base. The constructors create the sockets and register
 * them. Load runs base.Load and then re-finds each socket by matching its FullRole against the
 * fixed tags. Clear drops the typed references, and GetSocketName and GetSocketDescription turn
 * the four sockets into labels and tooltip text.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using BelraLor.Graph;

namespace Genome.DataModel.CommonGraph.Nodes.Math.Rotator3
{
    [GraphItemUsage(GraphTypes.AnimationGraph 
                  | GraphTypes.ConditionRule
                  | GraphTypes.Conduit
                  | GraphTypes.State
                  | GraphTypes.EventGraph)]
    [Category("Math")]
    [DefaultName("Make Rotator3")]
    public sealed class MakeRotator3Node : Node
    {
        /// <summary>
        /// Each tag is passed to a socket constructor and matched against FullRole in Load. If a
        /// tag were changed, Load's First calls would fail on XML written with the old tag.
        /// </summary>
        private const string XParameterTag = "MakeRotator3NodeXParameterSocket";
        private const string YParameterTag = "MakeRotator3NodeYParameterSocket";
        private const string ZParameterTag = "MakeRotator3NodeZParameterSocket";
        private const string ResultTag = "MakeRotator3NodeResultSocket";

        public override string TextDescription => GraphItemsTextDescriptions.MakeRotator3NodeDescription;

        public FloatInputSocket XParameter { get; private set; }

        public FloatInputSocket YParameter { get; private set; }

        public FloatInputSocket ZParameter { get; private set; }

        public Rotator3OutputSocket Result { get; private set; }
        

        public MakeRotator3Node()
        {
            // Each new socket gets a fresh Guid, so nodes built with this constructor never share
            // socket ids.
            this.XParameter = new FloatInputSocket(XParameterTag) { Id = Guid.NewGuid() };
            this.YParameter = new FloatInputSocket(YParameterTag) { Id = Guid.NewGuid() };
            this.ZParameter = new FloatInputSocket(ZParameterTag) { Id = Guid.NewGuid() };
            this.Result = new Rotator3OutputSocket(ResultTag) { Id = Guid.NewGuid() };
            
            this.InputSockets.Add(XParameter);
            this.InputSockets.Add(YParameter);
            this.InputSockets.Add(ZParameter);
            this.OutputSockets.Add(Result);
            // Runs only after all four sockets are in InputSockets and OutputSockets.
            this.AssignOwnerToSockets();
        }

        public MakeRotator3Node(MakeRotator3Node makeRotator3Node) : base(makeRotator3Node)
        {
            // New socket instances are made from the source node's sockets with the socket copy
            // constructors, not shared with it, and are then registered as in the default
            // constructor.
            this.XParameter = new FloatInputSocket(makeRotator3Node.XParameter);
            this.YParameter = new FloatInputSocket(makeRotator3Node.YParameter);
            this.ZParameter = new FloatInputSocket(makeRotator3Node.ZParameter);
            this.Result = new Rotator3OutputSocket(makeRotator3Node.Result);
            
            this.InputSockets.Add(XParameter);
            this.InputSockets.Add(YParameter);
            this.InputSockets.Add(ZParameter);
            this.OutputSockets.Add(Result);
            this.AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new MakeRotator3Node(this);
        }

        public override void Clear()
        {
            base.Clear();
            // After base.Clear the typed properties are nulled too, so they stop referring to the
            // old sockets.
            XParameter = null;
            YParameter = null;
            ZParameter = null;
            Result = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);
            // First throws InvalidOperationException when no loaded socket has the tag as its
            // FullRole. The cast throws if the matching socket is of another type.
            XParameter = (FloatInputSocket)InputSockets.First(s => s.FullRole == XParameterTag);
            YParameter = (FloatInputSocket)InputSockets.First(s => s.FullRole == YParameterTag);
            ZParameter = (FloatInputSocket)InputSockets.First(s => s.FullRole == ZParameterTag);
            Result = (Rotator3OutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);
            return this;
        }

        public override string GetSocketName(Socket s)
        {
            if (s.Equals(XParameter)) return "X (Pitch)";
            if (s.Equals(YParameter)) return "Y (Yaw)";
            if (s.Equals(ZParameter)) return "Z (Roll)";
            if (s.Equals(Result)) return "Rotation";
            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            if (s.Equals(Result) ||
                s.Equals(XParameter) ||
                s.Equals(YParameter) ||
                s.Equals(ZParameter))
            {
                // The resource key is FullRole up to its first space. A FullRole equal to a tag
                // has no space, so the whole tag is the key. If ResourceManager is null the lookup
                // gives null, and the text is just the name followed by a line break.
                return GetSocketName(s) + "\r\n" + SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            }
            return base.GetSocketDescription(s);
        }
    }
}
