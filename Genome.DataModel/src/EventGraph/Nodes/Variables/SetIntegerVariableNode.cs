/*
 * Defines the SET node for integer variables, pairing one integer input socket with one integer
 * output socket on top of SetNode's exec sockets and variable link. The default constructor gives
 * both sockets new Guid Ids, and the copy constructor derives them from the source node's sockets.
 * After base.Load has restored the variable, Load finds both sockets again by role. Names and
 * descriptions shown for the sockets are derived from the bound variable's name.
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
    [VariableType(typeof(IntegerVariable))]
	public sealed class SetIntegerVariableNode : SetNode
    {
        private const string ParameterTag = "SetIntegerVariableNodeParameterSocket";

        private const string ResultTag = "SetIntegerVariableNodeResultSocket";

        public IntegerInputSocket Parameter { get; private set; }

        public IntegerOutputSocket Result { get; private set; }

        /// <summary>
        /// Unused by GetSocketName, which returns string.Empty for Result itself.
        /// </summary>
        public const string ResultDefaultName = "";

        public SetIntegerVariableNode()
        {
            Parameter = new IntegerInputSocket(ParameterTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Parameter);

            Result = new IntegerOutputSocket(ResultTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }

        public SetIntegerVariableNode(SetIntegerVariableNode setIntegerVariableNode)
            : base(setIntegerVariableNode)
        {
            // The new sockets are built from the source's sockets and appended after the base copy
            // constructor has run.
            Parameter = new IntegerInputSocket(setIntegerVariableNode.Parameter);
            InputSockets.Add(Parameter);

            Result = new IntegerOutputSocket(setIntegerVariableNode.Result);
            OutputSockets.Add(Result);
            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new SetIntegerVariableNode(this);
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

            // Throws when a role tag is missing from the loaded sockets or when the matching
            // socket is not of the integer type.
            Parameter = (IntegerInputSocket)InputSockets.First(s => s.FullRole == ParameterTag);
            Result = (IntegerOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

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
            // Both sockets use the Parameter's name as the first line; the second line is the
            // resource text keyed by the part of FullRole before its first space, or nothing if no
            // text is found.
            if (s.Equals(Parameter) || s.Equals(Result))
                return GetSocketName(Parameter) + "\r\n" + Resources.SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            return base.GetSocketDescription(s);
        }
    }
}
