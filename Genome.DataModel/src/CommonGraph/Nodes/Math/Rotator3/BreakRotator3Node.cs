/*
 * Describes a graph node that takes one rotator input and offers three float outputs, labelled
 * roll, pitch and yaw. Each socket is held in a property and is also added to the node's
 * InputSockets or OutputSockets list. The private tag constants are the roles that tie each
 * property to its list entry. The constructors build or copy the sockets, Load re-binds the
 * properties from the loaded lists by role, and the two socket-text overrides map the four known
 * sockets to display text and pass any other socket to the base node.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using BelraLor.Graph;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;

namespace Genome.DataModel.CommonGraph.Nodes.Math.Rotator3
{
    [GraphItemUsage(GraphTypes.EventGraph|GraphTypes.Conduit| GraphTypes.AnimationGraph | GraphTypes.State | GraphTypes.ConditionRule)]
    [Category("Math")]
    [DefaultName("Break Rotator3")]
    public sealed class BreakRotator3Node : Node
    {
        /// <summary>
        /// Load finds sockets by an exact FullRole match against these strings, so changing a value
        /// means sockets that carry the old role are no longer found.
        /// </summary>
        private const string ParameterTag = "BreakRotator3NodeParameterSocket";
        private const string XResultTag = "BreakRotator3NodeXResultSocket";
        private const string YResultTag = "BreakRotator3NodeYResultSocket";
        private const string ZResultTag = "BreakRotator3NodeZResultSocket";

        public override string TextDescription { get { return GraphItemsTextDescriptions.BreakRotator3NodeDescription; } }

        public Rotator3InputSocket Parameter { get; private set; }
        public FloatOutputSocket XResult { get; private set; }
        public FloatOutputSocket YResult { get; private set; }
        public FloatOutputSocket ZResult { get; private set; }

        public BreakRotator3Node()
        {
            // Every socket gets a new Guid as its Id, so a freshly built node shares no socket Ids
            // with another one.
            Parameter = new Rotator3InputSocket(ParameterTag) { Id = Guid.NewGuid() };
            XResult = new FloatOutputSocket(XResultTag) { Id = Guid.NewGuid() };
            YResult = new FloatOutputSocket(YResultTag) { Id = Guid.NewGuid() };
            ZResult = new FloatOutputSocket(ZResultTag) { Id = Guid.NewGuid() };

            InputSockets.Add(Parameter);

            OutputSockets.Add(XResult);
            OutputSockets.Add(YResult);
            OutputSockets.Add(ZResult);

            // Runs only after every socket has been added to one of the two lists.
            AssignOwnerToSockets();
        }

        public BreakRotator3Node(BreakRotator3Node breakRotator3Node)
            : base(breakRotator3Node)
        {
            // New socket objects are built from the source's sockets, so the clone holds its own
            // instances and not references to the original's.
            Parameter = new Rotator3InputSocket(breakRotator3Node.Parameter);
            XResult = new FloatOutputSocket(breakRotator3Node.XResult);
            YResult = new FloatOutputSocket(breakRotator3Node.YResult);
            ZResult = new FloatOutputSocket(breakRotator3Node.ZResult);

            InputSockets.Add(Parameter);

            OutputSockets.Add(XResult);
            OutputSockets.Add(YResult);
            OutputSockets.Add(ZResult);

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new BreakRotator3Node(this);
        }

        public override void Clear()
        {
            base.Clear();

            // The properties are nulled after base.Clear; Load is what sets them again.
            Parameter = null;

            XResult = null;
            YResult = null;
            ZResult = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // First throws if no socket has the role, and the cast throws if the matching socket
            // is of a different type.
            Parameter = (Rotator3InputSocket)InputSockets.First(s => s.FullRole == ParameterTag);

            XResult = (FloatOutputSocket)OutputSockets.First(s => s.FullRole == XResultTag);
            YResult = (FloatOutputSocket)OutputSockets.First(s => s.FullRole == YResultTag);
            ZResult = (FloatOutputSocket)OutputSockets.First(s => s.FullRole == ZResultTag);

            return this;
        }

        public override string GetSocketName(Socket s)
        {
            if (s.Equals(Parameter))
            {
                return "Rotation";
            }

            if (s.Equals(XResult))
            {
                return " X (Roll)";
            }

            if (s.Equals(YResult))
            {
                return "Y (Pitch)";
            }

            if (s.Equals(ZResult))
            {
                return "Z (Yaw)";
            }

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            if (s.Equals(XResult) || 
                s.Equals(YResult) || 
                s.Equals(ZResult) ||
                s.Equals(Parameter))
            {
                // The resource key is the part of FullRole before the first space, which is the
                // whole tag when the role equals it. If ResourceManager is null, the
                // null-conditional gives null, and the result is the name followed by a bare line
                // break.
                return (GetSocketName(s) + "\r\n" + SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]));
            }

            return base.GetSocketDescription(s);
        }
    }
}
