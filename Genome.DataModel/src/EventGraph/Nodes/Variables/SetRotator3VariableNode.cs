/*
 * Defines the SET node for Rotator3 variables: it adds one Rotator3 input socket and one Rotator3
 * output socket to SetNode's exec sockets and variable link. The sockets get fresh Guid Ids in a
 * new node and are built from the source's sockets in a copy. Load reattaches the typed properties
 * to the sockets whose roles equal the two tags. Socket names and descriptions come from the
 * variable's name and a resource lookup by role.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Variables;
using BelraLor.Graph;

namespace Genome.DataModel.EventGraph.Nodes.Variables
{
    [DefaultName("SET")]
    [VariableType(typeof(Rotator3Variable))]
	public sealed class SetRotator3VariableNode : SetNode
    {
        /// <summary>
        /// These tags are the roles Load searches for, so each loaded socket list must hold a
        /// socket with exactly this FullRole.
        /// </summary>
        private const string ParameterTag = "SetRotator3VariableNodeParameterSocket";

        private const string ResultTag = "SetRotator3VariableNodeResultSocket";

        public Rotator3InputSocket Parameter { get; private set; }

        public Rotator3OutputSocket Result { get; private set; }

        public const string ResultDefaultName = "";

        public SetRotator3VariableNode()
        {
            Parameter = new Rotator3InputSocket(ParameterTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Parameter);

            Result = new Rotator3OutputSocket(ResultTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }

        public SetRotator3VariableNode(SetRotator3VariableNode setRotator3VariableNode)
            : base(setRotator3VariableNode)
        {
            // Sockets are built from the source's sockets, and the Variable itself comes from the
            // base copy constructor.
            Parameter = new Rotator3InputSocket(setRotator3VariableNode.Parameter);
            InputSockets.Add(Parameter);

            Result = new Rotator3OutputSocket(setRotator3VariableNode.Result);
            OutputSockets.Add(Result);
            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new SetRotator3VariableNode(this);
        }

        public override void Clear()
        {
            base.Clear();
            Parameter = null;
            Result = null;
        }

        public override GraphItem Load(XElement item)
        {
            base.Load(item);

            // First throws if a role is absent, and the casts throw if a socket with that role is
            // not a Rotator3 socket.
            Parameter = (Rotator3InputSocket)InputSockets.First(s => s.FullRole == ParameterTag);
            Result = (Rotator3OutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

            return this;
        }

        public override string GetSocketName(Socket s)
        {
            if (s.Equals(Parameter))
                return Variable?.Name;
            if (s.Equals(Result))
                return string.Empty;
            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            // For a variable named Aim, Parameter and Result both read "Aim", a line break, then
            // the resource string for the role's first word; a null Variable leaves only the line
            // break and the resource text.
            if (s.Equals(Parameter) || s.Equals(Result))
                return GetSocketName(Parameter) + "\r\n" + Resources.SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            return base.GetSocketDescription(s);
        }
    }
}
