/*
 * Defines the SET node for Vector3 variables, extending SetNode's exec sockets and variable link
 * with one Vector3 input socket and one Vector3 output socket. The default constructor gives the
 * sockets new Guid Ids, and the copy constructor builds them from the source's sockets. Load
 * restores the variable through the base load and then finds the sockets again by their role tags.
 * Names and descriptions come from the variable name and a resource string per role.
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
    [VariableType(typeof(Vector3Variable))]
	public sealed class SetVector3VariableNode : SetNode
    {
        private const string ParameterTag = "SetVector3VariableNodeParameterSocket";

        private const string ResultTag = "SetVector3VariableNodeResultSocket";

        public Vector3InputSocket Parameter { get; private set; }

        public Vector3OutputSocket Result { get; private set; }

        /// <summary>
        /// GetSocketName does not read this constant and returns string.Empty for Result on its
        /// own.
        /// </summary>
        public const string ResultDefaultName = "";

        public SetVector3VariableNode()
        {
            Parameter = new Vector3InputSocket(ParameterTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Parameter);

            Result = new Vector3OutputSocket(ResultTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }

        public SetVector3VariableNode(SetVector3VariableNode setVector3VariableNode)
            : base(setVector3VariableNode)
        {
            // The copies are built from the source's typed sockets and added after the base copy
            // constructor has set the Variable.
            Parameter = new Vector3InputSocket(setVector3VariableNode.Parameter);
            InputSockets.Add(Parameter);

            Result = new Vector3OutputSocket(setVector3VariableNode.Result);
            OutputSockets.Add(Result);
            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new SetVector3VariableNode(this);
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

            // Each lookup throws InvalidOperationException if its role is absent, and each cast
            // throws if the socket found is not a Vector3 socket.
            Parameter = (Vector3InputSocket)InputSockets.First(s => s.FullRole == ParameterTag);
            Result = (Vector3OutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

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
            // For a variable named Offset, both sockets read "Offset", a line break, then the
            // resource string for the first word of the role; no variable, manager or key leaves
            // that part empty.
            if (s.Equals(Parameter) || s.Equals(Result))
                return GetSocketName(Parameter) + "\r\n" + Resources.SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            return base.GetSocketDescription(s);
        }
    }
}
