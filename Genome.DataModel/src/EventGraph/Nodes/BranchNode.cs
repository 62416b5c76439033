/*
 * Defines a flow-control node with one boolean condition input and two execution outputs. The
 * inherited exec output serves as the true branch, and a separate socket is added for the false
 * branch. The constructors build or copy the sockets. Load re-binds the typed properties to the
 * sockets the base restored, matching each by its role string. The name and description lookups
 * map these sockets to fixed labels and resource text.
 */
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Sockets;
using Genome.DataModel.EventGraph.Sockets;
using Genome.DataModel.Resources;
using System;
using System.Linq;

namespace Genome.DataModel.EventGraph.Nodes
{
    [DefaultName("Branch")]
    [Category("Flow Control")]
    public sealed class BranchNode : ExecNode
    {
        #region Const fields 

        /// <summary>
        /// Only the condition role carries the class-name prefix; the two exec output roles are
        /// plain strings, and Load needs each role to match exactly.
        /// </summary>
        private const string ConditionTag = nameof(BranchNode) + "ConditionSocket";

        private const string ExecOutputTrueTag = "ExecOutputTrueSocket";
        private const string ExecOutputFalseTag = "ExecOutputFalseSocket";

        private const string ConditionDefaultName = "Condition";

        private const string ExecSocketDefaultName = "True";
        private const string ExecSocketFalseDefaultName = "False";

        #endregion

        #region Node sockets

        public BooleanInputSocket Condition { get; private set; }
        
        public ExecOutputSocket ExecOutputFalse { get; private set; }

        #endregion

        public override string TextDescription
        {
            get { return GraphItemsTextDescriptions.BranchNodeDescription; }
        }

        /// <summary>
        /// Passing the true tag makes the base's ExecOutput the true branch. The input list ends up
        /// as exec input then Condition, and the output list as true then false.
        /// </summary>
        public BranchNode()
            : base(execOutputTag: ExecOutputTrueTag)
        {
            Condition = new BooleanInputSocket(ConditionTag) { Id = Guid.NewGuid() };
            InputSockets.Add(Condition);

            ExecOutputFalse = new ExecOutputSocket(ExecOutputFalseTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(ExecOutputFalse);
			
            // Runs last, after the base's two sockets and this node's two are all in the lists.
            AssignOwnerToSockets();
        }

        public BranchNode(BranchNode branchNode)
            : base(branchNode)
        {
            Condition = new BooleanInputSocket(branchNode.Condition);
            InputSockets.Add(Condition);

            ExecOutputFalse = new ExecOutputSocket(branchNode.ExecOutputFalse);
            OutputSockets.Add(ExecOutputFalse);
			
            AssignOwnerToSockets();
        }

        /// <see cref="GraphItem.Clone"/>
        public override BelraLor.Graph.GraphItem Clone()
        {
            return new BranchNode(this);
        }

        /// <see cref="GraphItem.Clear"/>
        public override void Clear()
        {
            base.Clear();
			
            Condition = null;
            ExecOutputFalse = null;
        }

        /// <see cref="GraphItem.Load"/>
        public override BelraLor.Graph.GraphItem Load(System.Xml.Linq.XElement item)
        {
            base.Load(item);
            // base.Load must run first because it restores the socket lists; First throws if no
            // socket carries the role, and the cast throws if that socket has another type.
            Condition = (BooleanInputSocket)InputSockets.First(s => s.FullRole == ConditionTag);
            ExecOutputFalse= (ExecOutputSocket)OutputSockets.First(s => s.FullRole == ExecOutputFalseTag);
            return this;
        }

        public override string GetSocketName(BelraLor.Graph.Socket s)
        {
            if (s.Equals(Condition))
            {
                return ConditionDefaultName;
            }
            // ExecOutput here is the true branch; any socket not matched above falls to ExecNode,
            // which returns an empty string.
            if (s.Equals(ExecOutput))
            {
                return ExecSocketDefaultName;
            }
            if (s.Equals(ExecOutputFalse))
            {
                return ExecSocketFalseDefaultName;
            }
            return base.GetSocketName(s);
        }
        
        public override string GetSocketDescription(BelraLor.Graph.Socket s)
        {
            // The exec input and true output are described by the base with the same lookup: the
            // resource key is the role text before the first space, and the result is null when
            // there is no resource manager or no such key.
            if (s.Equals(Condition)|| s.Equals(ExecOutputFalse))
            {
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            }
            return base.GetSocketDescription(s);
        }
    }
}
