/*
 * Defines a SET node for a short-name reference variable. It adds an input for the reference to
 * assign and an output for the result, alongside the sockets the SetNode base creates.
 * Constructors create or copy this pair, Load binds the properties back to the restored sockets by
 * role, and the lookups name the input after the bound variable. Load must follow base.Load,
 * because the lookup reads the lists the base fills.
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
    [VariableType(typeof(ShortNameReferenceVariable))]
    public sealed class SetShortNameReferenceVariableNode : SetNode
    {
        #region Const fields 

        /// <summary>
        /// Carrying the class name, these roles cannot collide with the same-suffixed roles of the
        /// other SET nodes.
        /// </summary>
        private const string ParameterTag = nameof(SetShortNameReferenceVariableNode) + "ParameterSocket";
        private const string ResultTag = nameof(SetShortNameReferenceVariableNode) + "ResultSocket";

        #endregion

        #region Node sockets

        public ShortNameReferenceInputSocket Parameter { get; private set; }
        
        public ShortNameReferenceOutputSocket Result { get; private set; }

        #endregion

        public SetShortNameReferenceVariableNode()
            : base()
        {
            Parameter = new ShortNameReferenceInputSocket(ParameterTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Parameter);
			
            Result = new ShortNameReferenceOutputSocket(ResultTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(Result);
			
            AssignOwnerToSockets();
        }

        public SetShortNameReferenceVariableNode(SetShortNameReferenceVariableNode setShortNameReferenceVariableNode)
            : base(setShortNameReferenceVariableNode)
        {
            // Each socket is copied from the source node and added after the base's sockets, so
            // the list order matches a newly built node.
            Parameter = new ShortNameReferenceInputSocket(setShortNameReferenceVariableNode.Parameter);
            InputSockets.Add(Parameter);
			
            Result = new ShortNameReferenceOutputSocket(setShortNameReferenceVariableNode.Result);
            OutputSockets.Add(Result);
			
            AssignOwnerToSockets();
        }

        /// <see cref="GraphItem.Clone"/>
        public override BelraLor.Graph.GraphItem Clone()
        {
            return new SetShortNameReferenceVariableNode(this);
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
            // First throws if the restored lists lack either role, and the cast throws if the
            // socket found has another type.
            Parameter = (ShortNameReferenceInputSocket)InputSockets.First(s => s.FullRole == ParameterTag);
            Result = (ShortNameReferenceOutputSocket)OutputSockets.First(s => s.FullRole == ResultTag);
            return this;
        }

        public override string GetSocketName(BelraLor.Graph.Socket s)
        {
            if (s.Equals(Parameter))
            {
                // Returns null while no variable is bound.
                return Variable?.Name;
            }
            if (s.Equals(Result))
            {
                return string.Empty;
            }
            return base.GetSocketName(s);
        }

        public override string GetSocketDescription(BelraLor.Graph.Socket s)
        {
            // Both sockets describe themselves under the input's label, so a bound variable
            // "Target" yields "Target", CRLF, then the resource text keyed by the role; when
            // unbound, the text starts with the line break.
            if (s.Equals(Parameter) || s.Equals(Result))
            {
                return GetSocketName(Parameter) + "\r\n" + SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            }
            return base.GetSocketDescription(s);
        }
    }
}
