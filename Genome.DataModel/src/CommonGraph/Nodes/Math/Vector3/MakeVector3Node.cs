/*
 * Describes a graph node that joins three float inputs named X, Y and Z into one Vector3 output.
 * The socket properties mirror entries in InputSockets and OutputSockets. The tag constants are
 * the roles Load matches to re-bind the properties after loading. The copy constructor backs Clone
 * and builds fresh sockets from the source, and the name and description overrides cover the three
 * inputs and the result, deferring other sockets to the base class.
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
    [DefaultName("Make Vector3")]
    public sealed class MakeVector3Node : Node
    {
        /// <summary>
        /// Load finds each socket by comparing FullRole to these exact strings.
        /// </summary>
        private const string XParameterTag = "MakeVector3NodeXParameterSocket";
        private const string YParameterTag = "MakeVector3NodeYParameterSocket";
        private const string ZParameterTag = "MakeVector3NodeZParameterSocket";
        private const string ResultTag = "MakeVector3NodeResultSocket";


        public override string TextDescription { get { return GraphItemsTextDescriptions.MakeVector3NodeDescription; } }

        public FloatInputSocket XParameter { get; private set; }
        public FloatInputSocket YParameter { get; private set; }
        public FloatInputSocket ZParameter { get; private set; }

        public Vector3OutputSocket Result { get; private set; }

        public MakeVector3Node()
        {
            XParameter = new FloatInputSocket(XParameterTag) { Id = Guid.NewGuid() };
            YParameter = new FloatInputSocket(YParameterTag) { Id = Guid.NewGuid() };
            ZParameter = new FloatInputSocket(ZParameterTag) { Id = Guid.NewGuid() };

            // Each of the four sockets gets its own new Guid as its Id.
            Result = new Vector3OutputSocket(ResultTag){ Id = Guid.NewGuid() };

            // Inputs are added in X, Y, Z order, which is the order they take in InputSockets.
            InputSockets.Add(XParameter);
            InputSockets.Add(YParameter);
            InputSockets.Add(ZParameter);

            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }

        public MakeVector3Node(MakeVector3Node makeVector3Node)
            : base(makeVector3Node)
        {
            XParameter = new FloatInputSocket(makeVector3Node.XParameter);
            YParameter = new FloatInputSocket(makeVector3Node.YParameter);
            ZParameter = new FloatInputSocket(makeVector3Node.ZParameter);

            // The result socket is copied from the source's result, so the clone and the original
            // do not share an output socket object.
            Result = new Vector3OutputSocket(makeVector3Node.Result);

            InputSockets.Add(XParameter);
            InputSockets.Add(YParameter);
            InputSockets.Add(ZParameter);

            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }
        
        public override GraphItem Clone()
        {
            return new MakeVector3Node(this);
        }

        public override void Clear()
        {
            base.Clear();

            // The properties are nulled only after base.Clear has run.
            XParameter = null;
            YParameter = null;
            ZParameter = null;

            Result = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // Each lookup throws if no input has the role, and the cast throws if the found socket
            // is not a FloatInputSocket.
            XParameter = (FloatInputSocket)InputSockets.First(s => s.FullRole == XParameterTag);
            YParameter = (FloatInputSocket)InputSockets.First(s => s.FullRole == YParameterTag);
            ZParameter = (FloatInputSocket)InputSockets.First(s => s.FullRole == ZParameterTag);

            Result = (Vector3OutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

            return this;
        }

        public override string GetSocketName(Socket s)
        {
            if (s.Equals(XParameter))
            {
                return "X";
            }

            if (s.Equals(YParameter))
            {
                return "Y";
            }

            if (s.Equals(ZParameter))
            {
                return "Z";
            }

            if (s.Equals(Result))
            {
                return "Out Vec";
            }

            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            if (s.Equals(Result)||
                s.Equals(XParameter) ||
                s.Equals(YParameter) ||
                s.Equals(ZParameter))
            {
                // The description is the display name, a CR LF, and the resource string keyed by
                // the part of FullRole before any space; for Result with a role equal to
                // ResultTag, the key is "MakeVector3NodeResultSocket".
                return (GetSocketName(s) + "\r\n" + SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]));
            }

            return base.GetSocketDescription(s);
        }
    }
}
