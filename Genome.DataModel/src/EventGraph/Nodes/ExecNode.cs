/*
 * Base for event-graph nodes that take part in execution flow: each gets one exec input and one
 * exec output socket, whose role tags a subclass may override. The tags are kept in fields so that
 * Load can find the two sockets again by role once base.Load has restored the socket lists. The
 * copy constructor carries the tags over, so clones resolve the same roles.
 */
using Genome.DataModel.Attributes;
using Genome.DataModel.CommonGraph.Nodes;
using Genome.DataModel.EventGraph.Sockets;
using Genome.DataModel.Resources;
using System;
using System.Linq;

namespace Genome.DataModel.EventGraph.Nodes
{
    [GraphItemUsage(GraphTypes.EventGraph)]
    public abstract class ExecNode : Node
    {
        #region Const fields 

        private const string ExecInputDefaultTag = "ExecInputSocket";
        private const string ExecOutputDefaultTag = "ExecOutputSocket";

        #endregion

        #region Private fields 

        /// <summary>
        /// Set only by the constructors and read by Load, so a node must be built by one of them
        /// before it is loaded.
        /// </summary>
        private string ExecInputTag;
        private string ExecOutputTag;

        #endregion

        #region Node sockets

        public ExecInputSocket ExecInput { get; private set; }
        
        public ExecOutputSocket ExecOutput { get; private set; }

        #endregion

        /// <summary>
        /// Owners are not assigned here; the derived nodes shown call AssignOwnerToSockets once
        /// their own sockets are added.
        /// </summary>
        protected ExecNode(string execInputTag = ExecInputDefaultTag, string execOutputTag = ExecOutputDefaultTag)
        {
            ExecInputTag = execInputTag;
            ExecInput = new ExecInputSocket(execInputTag) { Id = Guid.NewGuid() };
            InputSockets.Add(ExecInput);
			
            ExecOutputTag = execOutputTag;
            ExecOutput = new ExecOutputSocket(execOutputTag) { Id = Guid.NewGuid() };
            OutputSockets.Add(ExecOutput);
        }

        protected ExecNode(ExecNode node) : base(node)
        {
            ExecInputTag = node.ExecInputTag;
            ExecInput = new ExecInputSocket(node.ExecInput);
            InputSockets.Add(ExecInput);
			
            ExecOutputTag = node.ExecOutputTag;
            ExecOutput = new ExecOutputSocket(node.ExecOutput);
            OutputSockets.Add(ExecOutput);
        }

        /// <see cref="GraphItem.Clear"/>
        public override void Clear()
        {
            base.Clear();
			
            ExecInput = null;
            ExecOutput = null;
        }

        /// <see cref="GraphItem.Load"/>
        public override BelraLor.Graph.GraphItem Load(System.Xml.Linq.XElement item)
        {
            base.Load(item);

            ExecInput = (ExecInputSocket)InputSockets.First(s => s.FullRole == ExecInputTag);
            ExecOutput = (ExecOutputSocket)OutputSockets.First(s => s.FullRole == ExecOutputTag);

            return this;
        }

        /// <summary>
        /// Returns an empty name for every socket; derived nodes check their own sockets first and
        /// fall back here.
        /// </summary>
        public override string GetSocketName(BelraLor.Graph.Socket s)
        {
            return string.Empty;
        }

        public override string GetSocketDescription(BelraLor.Graph.Socket s)
        {
            if (s.Equals(ExecInput) || s.Equals(ExecOutput))
            {
                // The resource key is the role up to the first space, so a role without spaces
                // such as "ExecInputSocket" is looked up unchanged; a missing key or resource
                // manager yields null.
                return SocketsTextDescriptions.ResourceManager?.GetString(s.FullRole.Split(' ')[0]);
            }
            return base.GetSocketDescription(s);
        }
    }
}
