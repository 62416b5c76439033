/*
 * Defines the SET node for float variables: on top of SetNode's exec sockets and variable link, it
 * owns one float input socket and one float output socket behind typed properties. New nodes
 * create both sockets with fresh Guid Ids, and copies build them from the source node's sockets.
 * Load rebinds the properties by role after the base load has restored the variable. Clear drops
 * the typed references after the base clear.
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
    [VariableType(typeof(FloatVariable))]
	public sealed class SetFloatVariableNode : SetNode
    {
        private const string ParameterTag = "SetFloatVariableNodeParameterSocket";

        private const string ResultTag = "SetFloatVariableNodeResultSocket";

        public FloatInputSocket Parameter { get; private set; }

        public FloatOutputSocket Result { get; private set; }

        public const string ResultDefaultName = "";

        public SetFloatVariableNode()
        {
            // Both sockets are added to their collections before AssignOwnerToSockets runs below.
            Parameter = new FloatInputSocket(ParameterTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Parameter);

            Result = new FloatOutputSocket(ResultTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }

        public SetFloatVariableNode(SetFloatVariableNode setFloatVariableNode)
            : base(setFloatVariableNode)
        {
            Parameter = new FloatInputSocket(setFloatVariableNode.Parameter);
            InputSockets.Add(Parameter);

            Result = new FloatOutputSocket(setFloatVariableNode.Result);
            OutputSockets.Add(Result);
            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new SetFloatVariableNode(this);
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

            // Either lookup throws if no socket has the expected role, and the casts throw if the
            // socket found is of another type.
            Parameter = (FloatInputSocket)InputSockets.First(s => s.FullRole == ParameterTag);
            Result = (FloatOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

            return this;
        }

        public override string GetSocketName(Socket s)
        {
            // With no variable bound, Variable?.Name gives null here.
            if (s.Equals(Parameter))
                return Variable?.Name;
            if (s.Equals(Result))
                return string.Empty;
            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(Socket s)
        {
            // Example: for a variable named Speed, the text is "Speed", a line break, then the
            // resource string for this role; Result also takes the Parameter's name, not its own
            // empty one.
            if (s.Equals(Parameter) || s.Equals(Result))
                return GetSocketName(Parameter) + "\r\n" + Resources.SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            return base.GetSocketDescription(s);
        }
    }
}
