/*
 * Defines a SET node for a boolean variable: a boolean input for the value to assign and a boolean
 * output for the result, on top of the SetNode base's sockets. Both constructors add the pair and
 * then assign owners; Load finds them again by role once the base has rebuilt the lists. The
 * socket name and description lookups use the bound variable's name for the input.
 */
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.Resources;
using Genome.DataModel.Variables;
using System;
using System.Linq;

namespace Genome.DataModel.EventGraph.Nodes.Variables
{
    [DefaultName("SET")]
    [VariableType(typeof(BooleanVariable))]
    public sealed class SetBooleanVariableNode : SetNode
    {
        #region Const fields 

        /// <summary>
        /// Prefixed with the class name so these roles differ from the matching sockets of the
        /// other SET nodes.
        /// </summary>
        private const string ParameterTag = nameof(SetBooleanVariableNode) + "ParameterSocket";
        private const string ResultTag = nameof(SetBooleanVariableNode) + "ResultSocket";

        public const string ResultDefaultName = "";

        #endregion

        #region Node sockets

        public BooleanInputSocket Parameter { get; private set; }
        
        public BooleanOutputSocket Result { get; private set; }

        #endregion

        public SetBooleanVariableNode()
            : base()
        {
            Parameter = new BooleanInputSocket(ParameterTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Parameter);
			
            Result = new BooleanOutputSocket(ResultTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Result);
			
            AssignOwnerToSockets();
        }

        public SetBooleanVariableNode(SetBooleanVariableNode setBooleanVariableNode)
            : base(setBooleanVariableNode)
        {
            Parameter = new BooleanInputSocket(setBooleanVariableNode.Parameter);
            InputSockets.Add(Parameter);
			
            Result = new BooleanOutputSocket(setBooleanVariableNode.Result);
            OutputSockets.Add(Result);
			
            AssignOwnerToSockets();
        }

        /// <see cref="GraphItem.Clone"/>
        public override BelraLor.Graph.GraphItem Clone()
        {
            return new SetBooleanVariableNode(this);
        }

        /// <see cref="GraphItem.Clear"/>
        public override void Clear()
        {
            base.Clear();
			
            Parameter = null;
            Result = null;
        }

        /// <see cref="GraphItem.Load"/>
        public override BelraLor.Graph.GraphItem Load(System.Xml.Linq.XElement item)
        {
            base.Load(item);
            // Requires base.Load to have restored the lists; a missing role makes First throw, and
            // a socket of another type makes the cast throw.
            Parameter = (BooleanInputSocket)InputSockets.First(s => s.FullRole == ParameterTag);
            Result = (BooleanOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);
            return this;
        }

        public override string GetSocketName(BelraLor.Graph.Socket s)
        {
            if (s.Equals(Parameter))
            {
                // With no variable bound this is null, so the input shows no name.
                return Variable?.Name;
            }
            if (s.Equals(Result))
            {
                // The output is left unnamed.
                return string.Empty;
            }
            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(BelraLor.Graph.Socket s)
        {
            // The label of the input is used for both sockets, followed by CRLF and the resource
            // text for the socket's role. A null name or a missing resource each concatenate as
            // empty, so with neither present the result is just the line break.
            if (s.Equals(Parameter) || s.Equals(Result))
            {
                return GetSocketName(Parameter) + "\r\n" + SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            }
            return base.GetSocketDescription(s);
        }
    }
}
