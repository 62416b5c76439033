/*
 * Defines the SET node for string variables, holding one string input socket and one string output
 * socket alongside SetNode's exec sockets and variable link. A new node creates the sockets with
 * fresh Guid Ids, and a copy builds them from the source node's sockets. Load runs the base load
 * first, which resolves the variable, then rebinds the typed properties by role. Clear calls the
 * base clear and then sets both properties to null.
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
    [VariableType(typeof(StringVariable))]
	public sealed class SetStringVariableNode : SetNode
    {
        private const string ParameterTag = "SetStringVariableNodeParameterSocket";

        private const string ResultTag = "SetStringVariableNodeResultSocket";

        public StringInputSocket Parameter { get; private set; }

        public StringOutputSocket Result { get; private set; }

        public const string ResultDefaultName = "";

        public SetStringVariableNode()
        {
            // Each socket gets a new Guid Id, so two new nodes never share socket Ids.
            Parameter = new StringInputSocket(ParameterTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Parameter);

            Result = new StringOutputSocket(ResultTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }

        public SetStringVariableNode(SetStringVariableNode setStringVariableNode)
            : base(setStringVariableNode)
        {
            Parameter = new StringInputSocket(setStringVariableNode.Parameter);
            InputSockets.Add(Parameter);

            Result = new StringOutputSocket(setStringVariableNode.Result);
            OutputSockets.Add(Result);
            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new SetStringVariableNode(this);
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

            // Rebinding by role is what connects the properties to the loaded sockets; a missing
            // role makes First throw, and a socket of another type makes the cast throw.
            Parameter = (StringInputSocket)InputSockets.First(s => s.FullRole == ParameterTag);
            Result = (StringOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

            return this;
        }

        public override string GetSocketName(Socket s)
        {
            // Returns null when no variable is set.
            if (s.Equals(Parameter))
                return Variable?.Name;
            if (s.Equals(Result))
                return string.Empty;
            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            // Both sockets share the Parameter's name as the first line, followed by the resource
            // text for the role's first space-separated word, which is empty when the lookup finds
            // nothing.
            if (s.Equals(Parameter) || s.Equals(Result))
                return GetSocketName(Parameter) + "\r\n" + Resources.SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            return base.GetSocketDescription(s);
        }
    }
}
