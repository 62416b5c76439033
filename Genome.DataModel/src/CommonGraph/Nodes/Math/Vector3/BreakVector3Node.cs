/*
 * Describes a graph node that splits one Vector3 input into three float outputs named X, Y and Z.
 * The properties and the InputSockets and OutputSockets lists hold the same socket objects. The
 * tag constants let Load find each socket again after the lists are loaded. Clone goes through the
 * copy constructor so the copy has its own sockets, and the name and description overrides handle
 * only these four sockets, passing anything else to the base node.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using BelraLor.Graph;

using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;

namespace Genome.DataModel.CommonGraph.Nodes.Math.Vector3
{
    [GraphItemUsage(GraphTypes.EventGraph|GraphTypes.Conduit| GraphTypes.AnimationGraph | GraphTypes.State | GraphTypes.ConditionRule)]
    [Category("Math")]
    [DefaultName("Break Vector3")]
    public sealed class BreakVector3Node : Node
    {
        /// <summary>
        /// These are the roles matched by Load; each socket must keep the role it was created with,
        /// or the lookup there fails.
        /// </summary>
        private const string ParameterTag = "BreakVector3NodeParameterSocket";
        private const string XResultTag = "BreakVector3NodeXResultSocket";
        private const string YResultTag = "BreakVector3NodeYResultSocket";
        private const string ZResultTag = "BreakVector3NodeZResultSocket";


        public override string TextDescription { get { return GraphItemsTextDescriptions.BreakVector3NodeDescription; } }

        public Vector3InputSocket Parameter { get; private set; }
        public FloatOutputSocket XResult { get; private set; }
        public FloatOutputSocket YResult { get; private set; }
        public FloatOutputSocket ZResult { get; private set; }

        public BreakVector3Node()
        {
            Parameter = new Vector3InputSocket(ParameterTag) {Id = Guid.NewGuid()};
            XResult = new FloatOutputSocket(XResultTag) { Id = Guid.NewGuid() };
            YResult = new FloatOutputSocket(YResultTag) { Id = Guid.NewGuid() };
            ZResult = new FloatOutputSocket(ZResultTag) { Id = Guid.NewGuid() };

            InputSockets.Add(Parameter);

            OutputSockets.Add(XResult);
            OutputSockets.Add(YResult);
            OutputSockets.Add(ZResult);

            // Called last, once the input and all three outputs are in their lists.
            AssignOwnerToSockets();
        }

        public BreakVector3Node(BreakVector3Node breakVector3Node)
            : base(breakVector3Node)
        {
            // Each socket is rebuilt from the source node's matching socket, not shared with it.
            Parameter = new Vector3InputSocket(breakVector3Node.Parameter);
            XResult = new FloatOutputSocket(breakVector3Node.XResult);
            YResult = new FloatOutputSocket(breakVector3Node.YResult);
            ZResult = new FloatOutputSocket(breakVector3Node.ZResult);

            InputSockets.Add(Parameter);

            OutputSockets.Add(XResult);
            OutputSockets.Add(YResult);
            OutputSockets.Add(ZResult);

            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new BreakVector3Node(this);
        }

        public override void Clear()
        {
            base.Clear();

            // After Clear, every socket property is null until Load assigns it again.
            Parameter = null;

            XResult = null;
            YResult = null;
            ZResult = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // Load relies on base.Load having filled the socket lists; First throws when a role is
            // missing, and the cast throws on a type mismatch.
            Parameter = (Vector3InputSocket) InputSockets.First(s => s.FullRole == ParameterTag);

            XResult = (FloatOutputSocket)OutputSockets.First(s => s.FullRole == XResultTag);
            YResult = (FloatOutputSocket)OutputSockets.First(s => s.FullRole == YResultTag);
            ZResult = (FloatOutputSocket)OutputSockets.First(s => s.FullRole == ZResultTag);

            return this;
        }

        public override string GetSocketName(Socket s)
        {
            if (s.Equals(Parameter))
            {
                return "In Vec";
            }

            if (s.Equals(XResult))
            {
                return "X";
            }

            if (s.Equals(YResult))
            {
                return "Y";
            }

            if (s.Equals(ZResult))
            {
                return "Z";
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
                // For XResult the text is "X", a CR LF pair, then the resource string stored under
                // the role's first space-separated word, for example
                // "BreakVector3NodeXResultSocket" when FullRole equals the tag.
                return (GetSocketName(s) + "\r\n" + SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]));
            }

            return base.GetSocketDescription(s);
        }
    }
}
