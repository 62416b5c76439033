/*
 * Defines the SET node for fixed-string variables, adding one typed input socket and one typed
 * output socket to what SetNode provides. The default constructor builds both sockets with fresh
 * Guid Ids, and the copy constructor builds them from the source node's sockets. Load rebinds the
 * typed properties by role after the base load. Socket names and descriptions come from the bound
 * variable's name plus a resource string keyed by the socket role.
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
    [VariableType(typeof(FixedStringVariable))]
	public sealed class SetFixedStringVariableNode : SetNode
    {
        /// <summary>
        /// Load looks sockets up by a FullRole equal to these tags, so a tag must match the role of
        /// a socket already in the collections.
        /// </summary>
        private const string ParameterTag = "SetFixedStringVariableNodeParameterSocket";

        private const string ResultTag = "SetFixedStringVariableNodeResultSocket";

        public FixedStringInputSocket Parameter { get; private set; }

        public FixedStringOutputSocket Result { get; private set; }
		
		/// <summary>
		/// GetSocketName returns string.Empty for Result directly and does not read this field.
		/// </summary>
		public readonly string ResultDefaultName = string.Empty;
        public SetFixedStringVariableNode()
        {
            Parameter = new FixedStringInputSocket(ParameterTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Parameter);

            Result = new FixedStringOutputSocket(ResultTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Result);

            AssignOwnerToSockets();
        }

        public SetFixedStringVariableNode(SetFixedStringVariableNode setFixedStringVariableNode)
            : base(setFixedStringVariableNode)
        {
            Parameter = new FixedStringInputSocket(setFixedStringVariableNode.Parameter);
            InputSockets.Add(Parameter);

            Result = new FixedStringOutputSocket(setFixedStringVariableNode.Result);
            OutputSockets.Add(Result);
            AssignOwnerToSockets();
        }

        public override GraphItem Clone()
        {
            return new SetFixedStringVariableNode(this);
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

            // First throws InvalidOperationException when no socket carries the tag, and the cast
            // throws if the matching socket has another type.
            Parameter = (FixedStringInputSocket)InputSockets.First(s => s.FullRole == ParameterTag);
            Result = (FixedStringOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);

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
            // Both sockets are headed by the variable name, then a line break, then the resource
            // text for the first space-separated word of the role; a null variable, a null manager
            // or a missing key adds nothing for that part.
            if (s.Equals(Parameter) || s.Equals(Result))
                return GetSocketName(Parameter) + "\r\n" + Resources.SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            return base.GetSocketDescription(s);
        }
    }
}
